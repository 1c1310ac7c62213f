/*
 * Computes and holds one shared similarity transform that lays a pair of landmarks on an image
 * onto a reference pair. AdjustBitmaps derives scale, rotation and offset from two point pairs.
 * RecalculateMatrix reloads a stored matrix from an image's settings, and RestartAdjustBitmaps
 * resets it to identity. Each of them overwrites the same static field that LastTransform exposes,
 * so the most recent call decides what every reader sees.
 */
#region

using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Editing.AuxClasses;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Point = System.Windows.Point;
using Matrix = System.Windows.Media.Matrix;
using Image = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.CalibratedImage;
#endregion

namespace Zenvidor.Panacea.Gioconda.Editing
{
    public class Ajustes
    {
        /// <summary>
        /// Static, so one matrix is shared by every caller; each method below replaces it outright
        /// rather than combining with the previous value.
        /// </summary>
        private static Matrix _previousTransform;

        public static Matrix LastTransform
        {
            get { return _previousTransform; }
        }

        public static void RestartAdjustBitmaps()
        {
            _previousTransform = Matrix.Identity;   
        }

        
        public static void AdjustBitmaps(Point RefPoint1, Point RefPoint2, Point AdjPoint1, Point AdjPoint2)
        {
            Vector refVectorPol = System.Windows.Point.Subtract(RefPoint1,RefPoint2);
            Vector adjVectorPol = System.Windows.Point.Subtract(AdjPoint1, AdjPoint2);

            // The scale is the ratio of the reference distance to the adjusted distance, and the
            // angle is signed, in degrees, from the adjusted vector to the reference vector. For
            // example, Ref (0,0)-(10,0) and Adj (5,5)-(5,10) give lengths 10 and 5, so the scale
            // is 2 and the angle is -90.
            double escale = refVectorPol.Length/adjVectorPol.Length;
            double angle = Vector.AngleBetween(adjVectorPol, refVectorPol);

            TransformGroup group = new TransformGroup();

            RotateTransform rotateTransform = new RotateTransform(angle, AdjPoint1.X, AdjPoint1.Y);
            ScaleTransform scaleTransform = new ScaleTransform(escale, escale, AdjPoint1.X,
                                                                  AdjPoint1.Y);
            TranslateTransform translateTransform =
                new TranslateTransform(RefPoint1.X - AdjPoint1.X, RefPoint1.Y - AdjPoint1.Y);


            // Scale and rotation both pivot on AdjPoint1 so that point stays fixed, then the
            // translation moves it onto RefPoint1; by construction AdjPoint2 then lands on
            // RefPoint2.
            group.Children.Add(scaleTransform);
            group.Children.Add(rotateTransform);

            group.Children.Add(translateTransform);
            

            _previousTransform = group.Value;

        }

        internal static void RecalculateMatrix(Image image)
        {
            // Only M11 is checked, so an image that holds M11 must also hold M12, M21, M22,
            // OffsetX and OffsetY; without M11 the identity is used.
            if(image.ImageSettings.ContainsKey("M11"))
                _previousTransform = new Matrix(image.ImageSettings["M11"],image.ImageSettings["M12"] ,
                    image.ImageSettings["M21"], image.ImageSettings["M22"],
                    image.ImageSettings["OffsetX"], image.ImageSettings["OffsetY"]);
            else
            {
                RestartAdjustBitmaps();
            }
          
        }
    }
}

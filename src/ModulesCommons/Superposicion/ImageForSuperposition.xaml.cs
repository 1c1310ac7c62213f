/*
 * Shows one image with its name and scales it through a ScaleTransform used as the
 * LayoutTransform, so zooming changes the space the control takes in layout. The Zoom dependency
 * property drives the scale through OnZoomChanged, which lets a binding from a parent control set
 * it.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.ModulesCommons.Superposicion
{
    /// <summary>
    /// Lógica de interacción para ImageForSuperposition.xaml
    /// </summary>
    public partial class ImageForSuperposition : UserControl
    {
        public static DependencyProperty ZoomProperty = DependencyProperty.Register("Zoom", typeof(double), typeof(ImageForSuperposition), new PropertyMetadata(0.5, OnZoomChanged));

        public ScaleTransform _scaleTransform = new ScaleTransform();

        public ImageForSuperposition()
        {
            this.InitializeComponent();

            this._scaleTransform.CenterX = this.Width / 2;
            this._scaleTransform.CenterY = this.Height / 2;
            this.LayoutTransform = this._scaleTransform;
        }

        /// <summary>
        /// A calibrated image takes priority; without one, the image type's pattern image is shown,
        /// and when both are null the Source is left unchanged.
        /// </summary>
        internal void Initialize(NewImageType imageType, CalibratedImage calibratedImage)
        {
            if (calibratedImage == null)
            {
                if (imageType != null) this.Image.Source = new System.Windows.Media.Imaging.BitmapImage(imageType.PatternImage);
            } else this.Image.Source = calibratedImage.GetCalibrateBitmap();

            if (imageType != null) this.ImageName.Text = imageType.Name;
        }

        /// <summary>
        /// The setter maps the zoom value exponentially and only updates the transform, while the
        /// getter reads the dependency property, which the setter does not write. Zoom 0 gives a
        /// scale of 0.25, the default 0.5 gives about 0.97 and 1 gives about 3.79.
        /// </summary>
        public double Zoom
        {
            get
            {
                return (double)this.GetValue(ZoomProperty);
            }
            set
            {
                double result = 0.25 * Math.Pow(System.Math.E, Math.E * value);
                _scaleTransform.ScaleX = result;
                _scaleTransform.ScaleY = result;
            }
        }

        /// <summary>
        /// Runs when the dependency property value changes, and forwards the new value to the
        /// setter so that the transform follows it.
        /// </summary>
        private static void OnZoomChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            if (arg.NewValue != null)
            {
                ((ImageForSuperposition)obj).Zoom = (double)arg.NewValue;
            }
        }
    }
}

/*
 * Packs a treatment and PNG copies of its images into a Gio object and writes it to disk, or reads
 * one back. GenerateGio gets each image's bitmap from the supplied delegate, encodes it as PNG
 * bytes keyed by the image Id, converts the treatment to a TreatmentDescriptor in the Gio
 * constructor, creates the target folder if needed and serializes the result. Save reuses the path
 * kept in TreatmentData.Notes when that file exists and otherwise calls SaveAs. SaveAs asks for a
 * path and, on success, stores it in Notes so the next Save writes to the same file. Most failures
 * are shown to the user or logged and reported as false, null or a list entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Data.Treatment.Converters;
using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;
using Path = System.IO.Path;
using System.Linq;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    [Serializable]
    public class Gio
    {
        public Gio()
        {
        }

        public Gio(Dictionary<Guid,byte[]> imagenes, Treatment treatment)
        {
            Imagenes = imagenes;
            ConvertTreatmentToDescriptor converter = new ConvertTreatmentToDescriptor();
            // The converter gets only the value argument, with the other three passed as null, and
            // its result is cast to TreatmentDescriptor.
            Treatment = (TreatmentDescriptor)converter.Convert(treatment, null, null, null);
        }

        public Dictionary<Guid, byte[]> Imagenes { get; set; }
        public TreatmentDescriptor Treatment { get; set; }

        public static Gio GetGio(String ruta)
        {
            try
            {
                // Any failure while reading or casting shows an error message and returns null to
                // the caller.
                return (Gio)GlobalCommonFunctions.DeserializeObject(ruta);
            }
            catch (Exception)
            {
                CustomMessage.Show("Error al cargar el GIO", "No se ha podido cargar el archivo " + ruta, MessageBoxButton.OK, CustomMessageType.Error, "", null, true);
                return null;
            }
        }
        /// <summary>
        /// The caller chooses which bitmap is saved for each image, so GenerateGio never renders
        /// images itself.
        /// </summary>
        public delegate BitmapSource GetCalibrateImageEvent(CalibratedImage calibratedImage);
        public static Boolean GenerateGio(ImageCollection imagenes, Treatment treatment, String path, GetCalibrateImageEvent originalImageEvent)
        {
            try
            {
                Log.AddEntry("Generando archivo GIO", LogType.Info, VerboseMode.Medium);
                Dictionary<Guid, byte[]> collection = new Dictionary<Guid,byte[]>();
                foreach (CalibratedImage element in imagenes)
                {
                    BitmapEncoder encoder = new PngBitmapEncoder();
                    
                    // Each image becomes a single-frame PNG in a memory stream. The stream is
                    // rewound to 0 so that all of its encoded bytes are copied into img.
                    Stream stream = new MemoryStream();
                    encoder.Frames.Add(BitmapFrame.Create(originalImageEvent(element)));
                    encoder.Save(stream);
                    stream.Flush();
                    stream.Position = 0;
                    byte[] img = new byte[stream.Length];
                    stream.Read(img, 0, (int)stream.Length);
                    stream.Close();
                    stream = null;
                    // Add throws on a repeated Id, and the catch below turns that into a false
                    // result.
                    collection.Add(element.Id, img);
                }
                var gio = new Gio(collection, treatment);
                // The folder is created first so that writing to a new location does not fail.
                if(!Directory.Exists(Path.GetDirectoryName(path)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                }
                GlobalCommonFunctions.SerializeObject(gio, path);
                return true;
            }
            catch (Exception exc)
            {
                GenericLog<Log>.AddException(exc, -1001, "Error al generar archivo GIO");
                return false;
            }
        }
       public static List<Exception> Save(ImageCollection images, Treatment treatment, GetCalibrateImageEvent calibratedImages)
        {
            List<Exception> exceptionsList = new List<Exception>();

            // Notes holds the path of the saved .gio file. If that file does not exist, the user
            // is asked for a path, and the returned list stays empty because SaveAs reports its
            // own errors.
            if (File.Exists(treatment.TreatmentData.Notes))
            {
                Boolean estado = GenerateGio(images, treatment, treatment.TreatmentData.Notes, calibratedImages);
                if(!estado)
                {
                    exceptionsList.Add(new Exception("No se ha podido guardar"));
                    CustomMessage.Show("Error al guardar el GIO", "No se ha podido guardar el estudio", MessageBoxButton.OK, CustomMessageType.Error, "", null, true);
                }
            }
            else
            {
                SaveAs(treatment, calibratedImages);
            }
            return exceptionsList;
        }

       public static void SaveAs(Treatment treatment, GetCalibrateImageEvent calibratedImage)
       {
           List<Exception> exceptionsList = new List<Exception>();
           System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
           
           try
           {
            
               dialog.Filter = "gio files (*.gio)|*.gio";
               dialog.AddExtension = true;
               dialog.FilterIndex = 2;
               dialog.RestoreDirectory = true;
               dialog.OverwritePrompt = true;
               dialog.Title = "Guardar tratamiento de Gioconda (.gio)";
               if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
               {
                   String path = dialog.FileName;
                   // Only the images of the first study are saved. With no studies, First throws
                   // and the catch below handles it. Notes changes only after a successful write.
                   if (GenerateGio(treatment.StudyCollection.First().Images, treatment, path, calibratedImage))
                    treatment.TreatmentData.Notes = path;
                   else
                    CustomMessage.Show("Error al guardar el GIO", "No se ha podido guardar el estudio", MessageBoxButton.OK, CustomMessageType.Error, "", null, true);
               }
           }
           catch (Exception excep)
           {
               CustomMessage.Show("Error al guardar el GIO", "No se ha podido guardar el estudio", MessageBoxButton.OK, CustomMessageType.Error, "", null, true);
               GenericLog<Log>.AddException(excep, "Se ha producido un error al guardar el fichero .gio en Guardar Como de la ventana de Edicion");
               exceptionsList.Add(excep);
           }
          
       }
    }
}

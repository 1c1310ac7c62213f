/*
 * Saves a Case as a serializable Gio object, holding a descriptor of the case and a dictionary of
 * image bytes keyed by Guid, and loads it back from a file path or a byte array. Saving runs
 * GenerateGio and then serializes the result, either to disk through Save and SaveAs or to memory
 * through GetBytesFromCase. Loading first tries this format through GetGio and, when that yields
 * null, falls back to GetCaseFromOldGio, which reads the older Models.Treatment.Gio and converts
 * it into a new Case. Failures are reported with message boxes or log entries and returned as null
 * or as a list of exceptions rather than thrown.
 */
namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;

    using Zenvidor.Panacea.Gioconda.Commons;
    using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;
    using Zenvidor.Panacea.Gioconda.FenraNix;
    using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Converters;
    using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

    [Serializable]
    public sealed class Gio
    {
        private Gio()
        {
        }

        public Dictionary<Guid, byte[]> Imagenes { get; set; }

        public CaseDescriptor CaseDescriptor { get; set; }

        /// <summary>
        /// The argument is a file path when it is a string and is otherwise cast to byte[]. A
        /// throwing deserialization shows an error and returns null. Content that deserializes to
        /// some other type also gives null, through the as cast, but shows no message.
        /// </summary>
        private static Gio GetGio(object rutaOrFile)
        {
            try
            {
                // Turned off while the object graph is rebuilt, and turned back on in the finally
                // block on every path, including the failing one.
                Entity.CalculateDependants = false;

                Gio gio;
                if (rutaOrFile is string)
                {
                    gio = GlobalCommonFunctions.DeserializeObject(rutaOrFile as string) as Gio;
                }
                else
                {
                    gio = GlobalCommonFunctions.DeserializeObject(rutaOrFile as byte[]) as Gio;
                }

                return gio;
            }
            catch
            {
                CustomMessage.Show(
                    "Cargar archivo GIO",
                    "No se ha podido cargar el archivo " + rutaOrFile,
                    MessageBoxButton.OK,
                    CustomMessageType.Error);
                return null;
            }
            finally
            {
                Entity.CalculateDependants = true;
            }
        }

        /// <summary>
        /// A path argument also saves its folder as LastGioFolder in the Folders settings node; a
        /// byte array skips that step and is deserialized directly.
        /// </summary>
        private static Case GetCaseFromOldGio(object rutaOrFile)
        {
            var file = rutaOrFile as string;
            if (file != null)
            {
                var fileInfo = new System.IO.FileInfo(file);
                Preferences.EasyPreferences.Settings.GetNode("Folders").SetAttribute("LastGioFolder", fileInfo.DirectoryName);
            }

            var archivoGio = file == null ? GlobalCommonFunctions.DeserializeObject((byte[])rutaOrFile) as Models.Treatment.Gio : Models.Treatment.Gio.GetGio(file);
            if (archivoGio != null)
            {
                Cargando.SetMensajeCargando("Convirtiendo gio antiguo...");
                var dumpPatient = new Models.Treatment.ExplorationPatientClinic();

                var converter = new global::Zenvidor.Panacea.Gioconda.Data.Treatment.Converters.ConvertTreatmentToDescriptor();
                var modelVersion = new Models.Taxonomy.ModelVersion(
                    archivoGio.Treatment.ModelVersion.Id,
                    archivoGio.Treatment.ModelVersion.Version,
                    archivoGio.Treatment.ModelVersion.SubVersion,
                    archivoGio.Treatment.ModelVersion.CreationDate,
                    archivoGio.Treatment.ModelVersion.HashMd5,
                    archivoGio.Treatment.ModelVersion.Description);
                modelVersion.GetModelXML(); // Descargar manualmente el modelo
                // The order matters: the model version is fetched, then the treatment is converted
                // back with it, then the configuration derived from its studies is registered as a
                // temporary configuration before the new case is built from all three.
                var treatment = (Models.Treatment.Treatment)converter.ConvertBack(archivoGio.Treatment, null, modelVersion, null);

                NewTaxonomy.Configuration theconfOld = CaseCommonFunctions.ConvertConfigurationOldTreatment(treatment.StudyCollection);
                NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel(false, true).AddTempConfiguration(theconfOld); // Añadir Configuración convertida

                return CaseCommonFunctions.ConvertOlsTreatment_NewCase(treatment, theconfOld, dumpPatient, archivoGio.Imagenes);
            }
            else
            {
                CustomMessage.Show(
                    "Archivo Gio antiguo dañado",
                    "El archivo gio antiguo esta dañado o no puede ser cargado",
                    MessageBoxButton.OK,
                    CustomMessageType.Warning);
                return null;
            }
        }

        /// <summary>
        /// Imagenes starts as an empty dictionary here, so the image lookup in GetCaseFromGio finds
        /// no bytes for files written through this method. An exception while building the
        /// descriptor is logged under code -1001 and null is returned.
        /// </summary>
        public static Gio GenerateGio(Case caso)
        {
            Gio gio = null;
            try
            {
                Log.AddEntry("Generando archivo GIO");

                var imagenes = new Dictionary<Guid, byte[]>();
                gio = new Gio { Imagenes = imagenes, CaseDescriptor = Converts.DescriptorFromObject(caso) };
            }
            catch (Exception ex)
            {
                GenericLog<Log>.AddException(ex, -1001, "Error al generar archivo GIO");
            }

            return gio;
        }

        /// <summary>
        /// An empty path means the case's own FileName. When that is null too, SaveAs asks for a
        /// name and, with doSave true, calls back into Save with it, so the nested call does the
        /// writing. The local path stays null, so this call does not write the file again.
        /// </summary>
        public static List<Exception> Save(Case caso, string path = null)
        {
            var listaErrores = new List<Exception>();
            try
            {
                Cargando.MostrarVentanaCargando("Guardando Caso");
                if (caso == null)
                {
                    listaErrores.Add(new Exception("El caso es null"));
                    return listaErrores;
                }

                path = string.IsNullOrEmpty(path) ? caso.FileName : path;

                Gio gio = GenerateGio(caso);

                if (gio != null)
                {
                    try
                    {
                        if (path == null)
                        {
                            listaErrores.AddRange(SaveAs(caso, true));
                        }
                        else
                        {
                            var dir = System.IO.Path.GetDirectoryName(path);
                            if (dir != null && !System.IO.Directory.Exists(dir))
                            {
                                // Creates a missing parent folder before writing. GetDirectoryName
                                // gives null for a root path, and that case is skipped.
                                System.IO.Directory.CreateDirectory(dir);
                            }
                        }

                        if (path != null)
                        {
                            GlobalCommonFunctions.SerializeObject(gio, path);
                        }
                    }
                    catch
                    {
                        listaErrores.Add(new Exception("No se ha podido guardar / Error al escribir en disco"));
                    }
                }
                else
                {
                    listaErrores.Add(new Exception("No se ha podido guardar / Error al genera el .gio"));
                }

                // A MissingFieldException in first place stands for a cancelled dialog in SaveAs,
                // so a cancel returns its error without showing the message box.
                if (listaErrores.Count > 0 && !(listaErrores[0] is MissingFieldException))
                {
                    CustomMessage.Show("Error", "No se ha podido guardar el estudio.", MessageBoxButton.OK, CustomMessageType.Error);
                }
            }
            finally
            {
                Cargando.OcultarVentanaCargando();
            }

            return listaErrores;
        }

        /// <summary>
        /// With doSave false this only picks a name. FileName is set on the case when the list
        /// stays empty, and nothing is written.
        /// </summary>
        public static List<Exception> SaveAs(Case caso, bool doSave = false)
        {
            var listaErrores = new List<Exception>();
            var saveDialog = new System.Windows.Forms.SaveFileDialog();
            try
            {
                saveDialog.Filter = "gio files (*.gio)|*.gio";
                saveDialog.FileName = caso.Patient.FullName;
                saveDialog.AddExtension = true;
                saveDialog.FilterIndex = 2;
                saveDialog.RestoreDirectory = true;
                saveDialog.OverwritePrompt = true;
                saveDialog.Title = "Guardar tratamiento de Gioconda (.gio)";

                if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var fileName = saveDialog.FileName;

                    if (doSave)
                    {
                        listaErrores.AddRange(Save(caso, fileName));
                    }

                    // The case takes the new name only when the nested Save reported no errors, so
                    // a failed write keeps the old FileName.
                    if (listaErrores.Count == 0)
                    {
                        caso.FileName = fileName;
                    }
                }
                else
                {
                    // Stands for a user cancel; Save checks for this exception type to stay
                    // silent.
                    listaErrores.Add(new MissingFieldException("Save canceled by user", "FileName"));
                }
            }
            catch (Exception ex)
            {
                CustomMessage.Show(
                    "Error",
                    "No se ha podido guardar el estudio.",
                    MessageBoxButton.OK,
                    CustomMessageType.Error);
                GenericLog<Log>.AddException(ex, "Se ha producido un error al guardar el fichero .gio en Guardar Como de la ventana de Edicion");
                listaErrores.Add(ex);
            }

            return listaErrores;
        }

        /// <summary>
        /// Serializes into memory instead of a file. A null case throws inside the try, so the
        /// caller gets a message box and null, never an exception.
        /// </summary>
        public static byte[] GetBytesFromCase(Case caso)
        {
            byte[] res = null;

            try
            {
                if (caso == null)
                {
                    throw new Exception("El caso es null");
                }

                Gio gio = GenerateGio(caso);

                if (gio != null)
                {
                    res = GlobalCommonFunctions.SerializeObject(gio);
                }
            }
            catch (Exception)
            {
                CustomMessage.Show("Error", "No se ha podido guardar el estudio.", MessageBoxButton.OK, CustomMessageType.Error);
            }

            return res;
        }

        /// <summary>
        /// The bytes are read as the current format first and as the old format only when that
        /// gives null.
        /// </summary>
        public static Case GetCaseFromGioBytes(byte[] file)
        {
            Gio archivoGio = GetGio(file);
            return archivoGio == null ? GetCaseFromOldGio(file) : GetCaseFromGio(archivoGio);
        }

        public static Case GetCaseFromGioPath(string file)
        {
            Gio archivoGio = GetGio(file);
            return archivoGio == null ? GetCaseFromOldGio(file) : GetCaseFromGio(archivoGio);
        }

        /// <summary>
        /// Rebuilds the case from its descriptor and then gives each image of every study its
        /// stored bytes. Lookup is by the image's own Id first and then by the Guid of its bound
        /// taxonomy element, so an entry stored under either key is found. Images with neither key
        /// keep their current content.
        /// </summary>
        private static Case GetCaseFromGio(Gio archivoGio)
        {
            Case caso = null;
            if (archivoGio != null)
            {
                if (archivoGio.CaseDescriptor != null)
                {
                    caso = Converts.ObjectFromDescriptor(archivoGio.CaseDescriptor);
                }

                if (caso != null)
                {
                    var allImages = (from i in caso.GetStudiesList()
                                     from j in i.Images
                                     select j);

                    foreach (var calib in allImages)
                    {
                        byte[] res = null;
                        if (archivoGio.Imagenes.ContainsKey(calib.Id))
                        {
                            res = archivoGio.Imagenes[calib.Id];
                        }
                        else if (calib.BoundTaxonomyElement != null && archivoGio.Imagenes.ContainsKey(calib.BoundTaxonomyElement.Guid))
                        {
                            res = archivoGio.Imagenes[calib.BoundTaxonomyElement.Guid];
                        }

                        if (res != null)
                        {
                            calib.SetOriginalBytesIntoStream(res);
                        }
                    }
                }
            }

            return caso;
        }

        /// <summary>
        /// Takes a .dat path and always returns null, without reading the file.
        /// </summary>
        public static Case OldVersionDatConverter(string rutaDat)
        {
            return null;
        }
    }
}

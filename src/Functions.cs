/*
 * Static helpers that open cases, build treatments and keep clinic data. ProcessArgs turns the
 * second command-line argument into a case, either by reading a local file or by parsing a
 * custom-scheme link into a patient GUID and asking the practice-management service for the case
 * bytes. GetModelVersion loads the analysis model file once and caches it in a static field; on
 * that first load FixModelWithWaterMarks stamps every report page with a watermark, clinic text
 * and logo, and InitializeTreatment builds new treatments on the cached version. Get, Set and
 * Clean share one isolated-storage file named "cif": the tax id on line one, an address on line
 * two.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Data.Treatment.Converters;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.LicenseLinkService;
using Zenvidor.Panacea.Gioconda.LicenseLinkService.ServiceLicenseReference;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy.Reports;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using ExceptionDescriptor = Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.ExceptionDescriptor;
using FicheroDescriptor = Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.FicheroDescriptor;
using GestionaFunctions = Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaFunctions;
using GestionaRequest = Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaRequest;
using Log = Zenvidor.Panacea.Gioconda.Commons.Log;
using Page = Zenvidor.Panacea.Gioconda.Models.Taxonomy.Page;
using Path = System.IO.Path;
using Point = System.Windows.Point;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Report = Zenvidor.Panacea.Gioconda.Models.Taxonomy.Reports.Report;

namespace Zenvidor.Panacea.Gioconda {
    public static class Functions {
        /// <summary>
        /// Compared case-insensitively by IsFileImage, so ".JPG" matches but ".jpeg" does not, as
        /// it is not listed.
        /// </summary>
        private static readonly string[] ImageExtensions = {".jpg", ".bmp", ".png", ".gif"};
        /// <summary>
        /// Lazily filled by GetModelVersion and then reused for the process lifetime, so the model
        /// file is read and watermarked only once.
        /// </summary>
        private static ModelVersion _lastmodelVersion;

        /// <summary>
        /// Only args[1] is examined; with zero or one element the result is null.
        /// </summary>
        public static Models.OrthodonticModel.Case ProcessArgs(String[] args) {
            Models.OrthodonticModel.Case caseFromArgs = null;
            if (args.Length > 1) {
                string arg = args[1];
                // A licence of type ProfesionalSesion skips the file branch, so a plain path then
                // falls through to the link test and, not matching it, yields null.
                if (File.Exists(arg) &&
                    App.TipoLicencia != LicenseType.ProfesionalSesion) {
                    caseFromArgs = Models.OrthodonticModel.Gio.GetCaseFromGioPath(arg);
                    if (caseFromArgs != null) caseFromArgs.FileName = arg;

                }
                else if (arg.StartsWith("gioconda://")) {
                    arg = arg.Substring(11);
                    int ampersandIndex = arg.IndexOf('&');
                    string patientIdText = arg.Substring(0, ampersandIndex);
                    string requestParameters = arg.Substring(ampersandIndex + 1);
                    Guid guid = new Guid(patientIdText);
                    GestionaRequest request = new GestionaRequest(20000);
                    Object response =
                        request.StartSyncRequest(
                            "GetGioByIdPaciente&" + requestParameters, new object[] {guid},
                            typeof(FicheroDescriptor));
                    new PantallaCargandoInicial();
                    // Three outcomes: file bytes become the case, null means the patient has no
                    // case yet, and an exception descriptor is only logged, leaving the result
                    // null.
                    if (response is FicheroDescriptor) {
                        App.MountedSession = true;
                        FicheroDescriptor fichero = response as FicheroDescriptor;
                        caseFromArgs = Models.OrthodonticModel.Gio.GetCaseFromGioBytes(fichero.BinaryFile);
                        // The folder, file and patient ids are kept on the case so it stays tied
                        // to its record in the practice-management system.
                        caseFromArgs.GestionaIdCarpeta = fichero.IdCarpetaAlmacenFichero;
                        caseFromArgs.GestionaIdFichero = fichero.IdFichero;
                        caseFromArgs.GestionaIdPaciente = guid;
                    }
                    else if (response == null) {
                        App.MountedSession = true;
                        // With no stored file, a new case is generated for the same patient id;
                        // the session is marked mounted as in the file path.
                        caseFromArgs = GestionaFunctions.GenerateGioInGestiona(guid);
                    }
                    else if (response is ExceptionDescriptor) {
                        ExceptionDescriptor descriptor = response as ExceptionDescriptor;
                        // Walks the InnerException chain, writing one log entry per level, all
                        // with code -1001.
                        while (descriptor != null) {
                            string message = "Error al procesar los argumentos pasados a Gioconda desde Gestiona:" +
                                             "\nException:" +
                                             descriptor.Message + "\nStackTrace:" + descriptor.StackTrace + "\nsource:" +
                                             descriptor.Source + "\n";
                            Log.AddEntry(message, -1001);
                            descriptor = descriptor.InnerException;
                        }
                    }
                    else {
                        Log.AddEntry(
                            "Error al procesar los argumentos pasados a Gioconda desde Gestiona:" +
                            response.ToString(), -1001);
                    }
                }
            }
            return caseFromArgs;
        }

        /// <summary>
        /// Writes a C# constant declaration: the comment line, then "public const string NAMEGUID =
        /// \"&lt;guid&gt;\";" and a blank line. A name "Punto A" becomes "PUNTO_AGUID", with no
        /// separator before GUID.
        /// </summary>
        private static void WriteElement(GiocondaElement giocondaElement, StreamWriter dpFile, string comment)
        {
            dpFile.WriteLine(comment);
            dpFile.Write("public const string ");
            dpFile.Write(ProcessName(giocondaElement.Name));
            dpFile.Write("GUID = \"");
            dpFile.Write(giocondaElement.Guid);
            dpFile.WriteLine("\";");
            dpFile.WriteLine();
        }

        /// <summary>
        /// Turns a display name into an identifier. FormD splits accented letters into base letter
        /// plus combining mark, the marks are dropped, and FormC recomposes. Example: "Ángulo
        /// (ANB)" → "Angulo (ANB)" → "ANGULO (ANB)" → "ANGULO_(ANB)" → "ANGULO_ANB".
        /// </summary>
        private static string ProcessName(string inputString)
        {
            var normalizedString = inputString.Normalize(NormalizationForm.FormD);
            StringBuilder stringBuilder = new StringBuilder();

            foreach (char c in normalizedString)
            {
                UnicodeCategory unicodeCategory = CharUnicodeInfo.GetUnicodeCategory(c);
                if (unicodeCategory != UnicodeCategory.NonSpacingMark)
                {
                    stringBuilder.Append(c);
                }
            }

            var newString = stringBuilder.ToString().Normalize(NormalizationForm.FormC);
            
            // The spacing acute accent is not a NonSpacingMark, so it survives the filtering above
            // and is replaced here by "_BLANDO".
            return newString.ToUpper().Replace(" ", "_").Replace(".", "_").Replace("(", "").Replace(")", "").Replace("´", "_BLANDO");
        }

        /// <summary>
        /// Mutates the model in place and is called only from GetModelVersion's first load, so each
        /// page gets exactly one watermark.
        /// </summary>
        private static void FixModelWithWaterMarks(GiocondaModel giocondaModel) {
            // The replacement logo is looked up as <program path>imagenes\<current user>.jpg, not
            // at the path held in RutaLogo.
            string logoImage = EasyPreferences.Settings.RutaGioconda + @"imagenes\" +
                               EasyPreferences.Settings.GetCurrentUser() + ".jpg";
            foreach (Report reportAnalysis in giocondaModel.ReportsAnalysis) {
                foreach (Page page in reportAnalysis.PageCollection) {
                    // The caller is GetModelVersion in this class, so the pack URI resolves the
                    // watermark images in this class's own assembly.
                    string appname = Assembly.GetCallingAssembly().GetName().Name;
                    FixPrintableImage fixPrintableImage = new FixPrintableImage();
                    // Landscape pages get 297×210 and the horizontal watermark; all other
                    // orientations get 210×297 and the vertical one.
                    if (page.Orientation == OrientationType.Horizontal) {
                        fixPrintableImage.Height = 210;
                        fixPrintableImage.Width = 297;
                        fixPrintableImage.ImageUri = new Uri("pack://application:,,,/" + appname + ";component/img/marcah.jpg");
                    }
                    else {
                        fixPrintableImage.Height = 297;
                        fixPrintableImage.Width = 210;
                        fixPrintableImage.ImageUri = new Uri("pack://application:,,,/" + appname + ";component/img/marcav.jpg");
                    }
                    fixPrintableImage.Position = new Point(0, 0);
                    // Inserted at index 0, ahead of every element already on the page.
                    page.Content.Insert(0, fixPrintableImage);
                    // The watermark URIs do not contain "Diagnostico1", so this finds the page's
                    // own image even after the insert.
                    FixPrintableImage diagnostico1 =
                        (page.Content.OfType<FixPrintableImage>()).FirstOrDefault(e => e.ImageUri.OriginalString.Contains("Diagnostico1"));
                    // Only vertical pages holding that image lose it and receive the clinic name
                    // at (150, 14) and the clinic data just below at (150, 18).
                    if(page.Orientation == OrientationType.Vertical && diagnostico1 != null)
                    {
                        page.Content.Remove(diagnostico1);
                        PrintableText clinicName = new PrintableText
                        {
                            Position = new Point(150, 14),
                            Text = "<FlowDocument FontFamily=\"Trebuchet MS\" FontSize=\"10\" PagePadding=\"5\" AllowDrop=\"True\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"><Paragraph Foreground=\"Blue\"><Run xml:lang=\"es-es\" xml:space=\"preserve\">"+System.Security.SecurityElement.Escape(EasyPreferences.Settings.GetNode<LogoSettings>().NombreClinica)+"</Run></Paragraph></FlowDocument>"
                        };
                        page.Content.Add(clinicName);
                        PrintableText clinicData = new PrintableText
                        {
                            Position = new Point(150, 18),
                            Text = "<FlowDocument FontFamily=\"Trebuchet MS\" FontSize=\"10\" PagePadding=\"5\" AllowDrop=\"True\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"><Paragraph Foreground=\"Blue\"><Run xml:lang=\"es-es\" xml:space=\"preserve\">" + System.Security.SecurityElement.Escape(EasyPreferences.Settings.GetNode<LogoSettings>().DatosClinica) + "</Run></Paragraph></FlowDocument>"
                        };
                        page.Content.Add(clinicData);

                    }
                    // When a logo path is set and the user's file exists, the page's image whose URI
                    // contains "logo.jpg" is replaced; pages without such an image are left as they are.
                    if (!string.IsNullOrEmpty(EasyPreferences.Settings.GetNode<LogoSettings>().RutaLogo) &&
                        File.Exists(logoImage)) {
                        FixPrintableImage logo = page.Content.OfType<FixPrintableImage>().FirstOrDefault(e => e.ImageUri.OriginalString.Contains("logo.jpg"));
                        if (logo != null) logo.ImageUri = new Uri(logoImage, UriKind.RelativeOrAbsolute);
                    }
                }
            }
        }

        private static ModelVersion GetModelVersion() {
            if (_lastmodelVersion == null) {
                _lastmodelVersion = new ModelVersion();
                // The pattern has no wildcard, so at most one file from the top directory matches,
                // and the newest-first ordering picks among those matches.
                string[] patches = Directory.GetFiles((string) Application.Current.Properties["RutaGioconda"],
                    "giocondamodel.xml");
                var modelFiles = patches.OrderByDescending(File.GetLastWriteTime);
                var modelFile = modelFiles.FirstOrDefault();
                _lastmodelVersion.SetModelFile(GiocondaModel.GetBytesFromFile(modelFile));
                // The MD5 hash is taken from the model bytes before the watermark fix-up changes
                // the parsed model.
                _lastmodelVersion.HashMd5 = GlobalCommonFunctions.HashString(_lastmodelVersion.GetModelFile());
                _lastmodelVersion.CreationDate = File.GetCreationTime(modelFile);
                FixModelWithWaterMarks(_lastmodelVersion.GetGiocondaModel());
            }
            return _lastmodelVersion;
        }

        internal static Treatment InitializeTreatment(int idpacienteexploracion, string titlestudy, Patient paciente,
            Prescriptor prescriptor, string titletreatment, int idexploracion, Guid consultant) {
            // Every new treatment gets a fresh id and starts unlocked.
            Treatment treatment = new Treatment {Id = Guid.NewGuid(), IsLocked = false};
            // The first study type of the cached model is used, or null if it defines none.
            var studyType =
                GetModelVersion().GetGiocondaModel().StudyTypes.FirstOrDefault();
            Study study = new Study(studyType)
            {
                IdPatient_ExplorationClinic = idpacienteexploracion,
                Title = titlestudy
            };
            treatment.StudyCollection.Add(study);
            treatment.TreatmentData.SetPatient(paciente);
            treatment.TreatmentData.SetPrescriptor(prescriptor);
            // The treatment title comes from titletreatment.
            treatment.TreatmentData.Title = titletreatment;
            treatment.TreatmentData.Consultant.Id = consultant;
            treatment.SetModelVersion(GetModelVersion());
            // Set after SetModelVersion, so the date applies to the version the treatment now
            // holds.
            treatment.ModelVersion.CreationDate = DateTime.Now;
            Log.AddEntry("Tratamiento Cargado", LogType.Information, VerboseMode.Basic);
            return treatment;
        }

        public static Boolean VerificarFirmaImagen(String imagen) {
            return TreatmentCommonFunctions.VerificarFirmaImagenJpg(imagen);
        }

        public static Treatment GetCaseFromGio(Models.OrthodonticModel.Gio objetoGio) {
            ConvertTreatmentToDescriptor converter = new ConvertTreatmentToDescriptor();
            ModelVersion modelVersion = Functions.GetModelVersion();

            return null;

        }

        public static bool IsFileImage(FileInfo file) {
            // Only the extension is checked; the file's content is never read.
            return ImageExtensions.Any(extension => String.Equals(file.Extension, extension, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// A null case or one with no images gives an empty list; each image becomes one entry with
        /// its thumbnail, the image itself and the delete-button flag.
        /// </summary>
        public static List<Ficha> GetFichas(Models.OrthodonticModel.Case caso, bool isDeleteVisiBle = true) {
            List<Ficha> resultado = new List<Ficha>();
            if (caso!=null) {
                if (caso.GetImageList().Count > 0) {
                    foreach (Models.OrthodonticModel.CalibratedImage calibratedImage in caso.GetImageList()) {
                        var thumbnail = calibratedImage.GetThumbnail(2048, 100);

                        Ficha ficha = new Ficha();
                        ficha.IsDeleteVisible = isDeleteVisiBle;
                        ficha.ImagenFicha = thumbnail;
                        ficha.CalibratedBitmapForVisorImagenes = calibratedImage;
                        resultado.Add(ficha);
                    }
                }
            }
            return resultado;
        }

        public static void GetGestionaCIFandAddress(out string cif, out string address) {
            // Per-user, per-assembly isolated storage, so each user keeps a separate tax id.
            IsolatedStorageFile storageUsuario = IsolatedStorageFile.GetUserStoreForAssembly();

            using (StreamReader reader = new StreamReader(
                new IsolatedStorageFileStream("cif", FileMode.OpenOrCreate, storageUsuario))) {
                try {
                    cif = reader.ReadLine();
                    address = reader.ReadLine();
                    // The address kept by SetGestionaCIFandAddress at sign-in is the business's
                    // own; only a missing one falls back to the Credenciales/URLBase preference.
                    if (String.IsNullOrWhiteSpace(address))
                        address = EasyPreferences.Settings.GetNode("Credenciales").GetAttribute("URLBase");
                    // The tax id is also put in application properties, even when it is null.
                    Application.Current.Properties["CIF"] = cif;
                }
                catch (Exception) {
                    cif = null;
                    address = null;
                }
                // An empty, blank or unreadable stored value makes the licence service supply the
                // tax id, and the address is then the remote store's, from the
                // Credenciales/URLBase preference.
                if (String.IsNullOrWhiteSpace(cif)) {
                    cif = LicenseServiceCaller.GetCif();
                    address = EasyPreferences.Settings.GetNode("Credenciales").GetAttribute("URLBase");
                }
            }
        }

        public static void CleanCIFandAddress() {
            IsolatedStorageFile storageUsuario = IsolatedStorageFile.GetUserStoreForAssembly();
            try {
                using (StreamWriter writer = new StreamWriter(
                new IsolatedStorageFileStream("cif", FileMode.Create, storageUsuario))) {
                    writer.Flush();
                }
            }
            catch (Exception) {
               
            }
        }

        /// <summary>
        /// Null and any tier not listed, including the educational one, map to "Versión educativa".
        /// </summary>
        public static string GetNameFromLicense(LicenseType? value) {
            string type = "";
            switch (value) {
                    case LicenseType.MasterAlumno:
                    type = "Master alumno";
                    break;
                    case LicenseType.MasterPuesto:
                    type = "Master puesto";
                    break;
                    case LicenseType.MasterProfesor:
                    type = "Master profesor";
                    break;
                    case LicenseType.ProfesionalLocal:
                    type = "Profesional Local";
                    break;
                    case LicenseType.ProfesionalSesion:
                    type = "Profesional Gestion";
                    break;
                default:
                    type = "Versión educativa";
                    break;
            }
            return type;
        }

        public static string SetGestionaCIFandAddress(string cif, string address) {
            IsolatedStorageFile storageUsuario = IsolatedStorageFile.GetUserStoreForAssembly();
            string result = "";
            using (StreamWriter writer = new StreamWriter(
                new IsolatedStorageFileStream("cif", FileMode.OpenOrCreate, storageUsuario))) {
                // Line order matches GetGestionaCIFandAddress: tax id first, address second.
                writer.WriteLine(cif);
                writer.WriteLine(address);
            }
            return result;
        }
    }
}

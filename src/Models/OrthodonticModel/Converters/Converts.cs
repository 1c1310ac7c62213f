/*
 * Translates an orthodontic case and everything it holds between the in-memory model and the
 * descriptor objects sent to and received from the service, through static, paired
 * DescriptorFromObject and ObjectFromDescriptor overloads. Export walks down from the case through
 * patient, studies, images, treatments, cephalometries, structures and points. Import walks the
 * same tree: each ObjectFromDescriptor creates an object and a matching FillObjectFromDescriptor
 * copies the descriptor's fields into it. Importing a case first compares the case's report and
 * configuration versions with the installed ones and may load the case's own reports into memory.
 * It then snapshots the model's elements into a static list that resolves taxonomy Guids, and
 * clears that list at the end. Host code supplies report bytes, versions and comparisons through
 * static delegate fields, which must be assigned before conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;
using System.IO;
using CephalometryDescriptor = Zenvidor.Panacea.Gioconda.GiocondaServiceReference.CephalometryDescriptor;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Converters
{
    using Configuration = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Configuration;

    /// <summary>
    /// Every member is static, so every conversion uses the same element snapshot, image naming
    /// counter and delegate hooks.
    /// </summary>
    public class Converts
    {
        #region Delegados

        /// <summary>
        /// Receives the deduplicated report descriptors of a case while they are loaded into
        /// memory. The DataFile of the commons, images and report entries is read right after the
        /// call, so the handler has to leave those bytes filled.
        /// </summary>
        public delegate void FillReportsBytesEvent(IEnumerable<NewReportDescriptor> reports);

        /// <summary>
        /// Answers whether one report descriptor stored in a case matches the installed version;
        /// ChangedReports stops at the first false answer.
        /// </summary>
        public delegate bool IsSameAsCurrentReportEvent(NewReportDescriptor report);

        /// <summary>
        /// Answers whether a configuration Guid together with its report Guids matches the current
        /// setup; the version checks on case open run only when this hook is assigned.
        /// </summary>
        public delegate bool IsSameAsCurrentConfigurationEvent(Guid configurationId, IEnumerable<Guid> reportsId);

        public delegate BitmapSource GetCalibrateImageEvent(CalibratedImage calibratedImage);

        /// <summary>
        /// Yields the bytes, version and hash of a report file by its name; the report argument is
        /// null when only a file name such as commonsdata.dat is known.
        /// </summary>
        public delegate void GetReportValuesEvent(String reportName, Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Report report, out byte[] bytes, out DateTime version, out string hash);
        #endregion Delegados
        #region Eventos

        /// <summary>
        /// The hooks are plain static fields, so assigning one replaces whatever handler was set
        /// before rather than adding to it.
        /// </summary>
        public static FillReportsBytesEvent FillReportsBytes;

        /// <summary>
        /// Study export includes report descriptors only when this is assigned;
        /// DescriptorFromObject for a Report and ReportDescriptorFromName invoke it directly.
        /// </summary>
        public static GetReportValuesEvent GetReportValues;

        public static IsSameAsCurrentReportEvent IsSameAsCurrentReport;

        public static IsSameAsCurrentConfigurationEvent IsSameAsCurrentConfiguration;

        #endregion Eventos

        #region Lista temporal
        /// <summary>
        /// Snapshot of every model element, taken at the start of a case import and emptied at its
        /// end. Structures, distinctive points and text boxes in descriptors are matched to
        /// taxonomy elements through it by Guid.
        /// </summary>
        private static List<GiocondaElement> _listaTemporal;
        /// <summary>
        /// Returns the first snapshot element of type T with the given Guid, or null when none
        /// matches; callers treat null as an unknown element. It only finds anything while
        /// ObjectFromDescriptor(CaseDescriptor) runs: before the first import the field is null,
        /// and after an import the list is empty.
        /// </summary>
        public static T GetObjectFromGuid<T>(Guid id)
            where T : GiocondaElement
        {
            return _listaTemporal.OfType<T>().FirstOrDefault(e => e.Guid == id);
        }
        /// <summary>
        /// Exposes the same list instance, so callers see it being filled and cleared with each
        /// import.
        /// </summary>
        public static List<GiocondaElement> ListaTemporal
        {
            get
            {
                return _listaTemporal;
            }
        }

        #endregion Lista temporal

        #region Reports

        /// <summary>
        /// Convierte un caso en un descriptor de caso para mandar al servicio
        /// </summary>
        /// <param name="objeto"></param>
        /// <returns></returns>
        public static CaseDescriptor DescriptorFromObject(Case objeto)
        {
            // Builds the case descriptor by copying the scalar fields and converting the patient,
            // each study and each case-level image through the matching overloads.
            Guid guid = objeto.Id;
            string fileName = objeto.FileName;
            bool isLocked = objeto.IsLocked;
            PatientDescriptor patient = DescriptorFromObject(objeto.Patient);
            string notes = objeto.Notes;
            string observaciones = objeto.Observaciones;
            int? gestionaIdCarpeta = objeto.GestionaIdCarpeta;
            int? gestionaIdFichero = objeto.GestionaIdFichero;
            Guid? gestionaIdPaciente = objeto.GestionaIdPaciente;

            List<NewStudyDescriptor> newStudies = new List<NewStudyDescriptor>();
            // Each study brings its own images, treatments, cephalometry and report descriptors;
            // see the Study overload.
            foreach (var study in objeto.GetStudiesList())
            {
                newStudies.Add(DescriptorFromObject(study));
            }

            List<SuperpositionDescriptor> newSuperpositions = new List<SuperpositionDescriptor>();
            foreach (var superposition in objeto.GetSuperpositionsList())
            {
            }

            List<CalibratedImageDescriptor> images = new List<CalibratedImageDescriptor>();
            // These are images attached to the case itself, separate from the images each study
            // holds.
            foreach (CalibratedImage image in objeto.GetImageList())
            {
                var x = DescriptorFromObject(image);
                images.Add(x);
            }
            var caseDescriptor = new CaseDescriptor
            {
                Guid = guid,
                FileName = fileName,
                IsLocked = isLocked,
                Patient = patient,
                Notes = notes,
                NewStudiesDescriptor = newStudies.ToArray(),
                NewSuperpositionsDescriptor = newSuperpositions.ToArray(),
                Observaciones = observaciones,
                Images = images.ToArray(),
                GestionaIdCarpeta = gestionaIdCarpeta,
                GestionaIdFichero = gestionaIdFichero,
                GestionaIdPaciente = gestionaIdPaciente
            };
            return caseDescriptor;
        }


        /// <summary>
        /// Convierte un descriptor de caso de una respuesta desde el servicio en un caso
        /// </summary>
        /// <param name="descriptor"></param>
        /// <returns></returns>
        public static Case ObjectFromDescriptor(CaseDescriptor descriptor)
        {
            // The entry written here and the one at the end bracket the whole import in the log.
            GenericLog<Zenvidor.Panacea.Gioconda.Commons.Log>.AddEntry("ObjectFromDescriptor CaseDescriptor", 101);
            // The version check, with its possible dialog, runs only while the application has no
            // LicenseType property; once that is set, the case opens against the installed reports
            // without asking. A cancelled dialog makes the method return null before the snapshot
            // or the image counter is touched.
            if (Application.Current.Properties["LicenseType"] == null)
            {
                var resultado = VerifyReportVersions(descriptor);

                if (!resultado)
                {
                    return null;
                }
            }
            // Restarts the counter used to name images without an identifier, so each imported
            // case numbers them from Imagen 1.
            _calibratedIndex = 1;

            // The snapshot has to exist before the studies are converted, because structure, point
            // and text box descriptors resolve their Guids against it.
            _listaTemporal = NewGiocondaModel.GetNewGiocondaModel(false, false).GetElements<GiocondaElement>().ToList();

            // The patient is converted first because the Case constructor takes it.
            Case objeto = new Case(ObjectFromDescriptor(descriptor.Patient));

            // False means a study could not get any report, not even the fallback, so the caller
            // receives null instead of a half-built case.
            if (!FillObjectFromDescriptor(descriptor, objeto))
            {
                objeto = null;
            }

            // Empties the snapshot once the case is built; the model's own element collection is
            // not affected, since the list was produced by ToList.
            _listaTemporal.Clear();

            GenericLog<Zenvidor.Panacea.Gioconda.Commons.Log>.AddEntry("ObjectFromDescriptor CaseDescriptor", 102);

            return objeto;
        }

        private static bool VerifyReportVersions(CaseDescriptor descriptor)
        {
            // Returns false only when the user cancels the dialog. With no studies, no report
            // arrays, no configuration hook or no differences, it returns true without asking.
            bool isNotCanceled = true;

            if (descriptor.NewStudiesDescriptor.Any())
            {
                // Groups the studies' report arrays by configuration Guid, so two studies sharing
                // a configuration contribute two arrays under one key.
                var configurations = descriptor.NewStudiesDescriptor.ToLookup(e => e.Configuration, e => e.Reports);
                // Studies saved without any report array skip the whole comparison.
                if (configurations.Any(e => e.Any(innere => innere != null)))
                {
                    var isChangedConfiguration = false;
                    var isChangedReports = false;
                    if (IsSameAsCurrentConfiguration != null)
                    {
                        foreach (var config in configurations.Where(e => e.Any(innere => innere != null)))
                        {
                            // Flattens every array under this configuration key into one sequence
                            // of report descriptors; a configuration whose studies hold no array is
                            // skipped, as a case with none is.
                            var reports = config.Where(e => e != null).SelectMany(e => e);
                            // The flags are OR-ed across configurations, so one differing
                            // configuration or report anywhere in the case is enough to raise the
                            // dialog.
                            isChangedConfiguration |= ChangedConfiguration(config.Key, reports);
                            isChangedReports |= ChangedReports(config.Key, reports);
                        }

                    }
                    if (isChangedReports || isChangedConfiguration)
                    {
                        var resultado = AskForReportsToUse(isChangedReports, isChangedConfiguration);

                        if (resultado == MessageBoxResult.Cancel)
                        {
                            isNotCanceled = false;
                        }
                        else if (resultado == MessageBoxResult.Yes)
                        {
                            // Only Yes, labelled as opening with the case's version, loads the
                            // stored reports; No continues with the installed reports unchanged.
                            LoadReportsIntoMemory(configurations);
                        }

                    }

                }
            }

            return isNotCanceled;
        }

        private static void LoadReportsIntoMemory(ILookup<Guid, NewReportDescriptor[]> configurations)
        {
            // Replaces the in-memory model with the reports stored in the case, then adds the
            // installed report files from disk that the case does not carry. The flag makes the
            // later study conversion trim each configuration to the case's own report list.
            NewGiocondaModel.IsReportsLoadedForCase = true;
            NewGiocondaModel.ClearCurrentModel();
            // All report descriptors of all studies are flattened. Grouping by file name and
            // keeping the first of each group leaves one descriptor per name, so a report used by
            // three studies is loaded once.
            var reports = configurations.SelectMany(e => e).Where(e => e != null).SelectMany(e => e).Distinct();
            var groupedReports = reports.GroupBy(e => e.IdNewReportName);
            var configurationReports = groupedReports.Select(e => e.FirstOrDefault()).ToList();
            // The host fills DataFile for these descriptors, and the deserialization below reads
            // those bytes.
            FillReportsBytes(configurationReports);

            // The commons and images data files are taken out of the list so that the loop below
            // deserializes only report files; their bytes feed the model's commons and image types
            // first.
            var commonsReport = configurationReports.FirstOrDefault(e => e.IdNewReportName == "commonsdata.dat");

            configurationReports.Remove(commonsReport);

            NewGiocondaModel.GetCommonsFromByteArray(commonsReport.DataFile);
            var imagesDataReport = configurationReports.FirstOrDefault(e => e.IdNewReportName == "imagesdata.dat");
            configurationReports.Remove(imagesDataReport);
            NewGiocondaModel.GetImagesFromByteArray(imagesDataReport.DataFile);

            foreach (var report in configurationReports)
            {

                // Each remaining descriptor is deserialized and added to the model for memory use
                // only.
                NewGiocondaModel.AddReportOnlyOnModelForMemoryUse(NewGiocondaModel.GetReportFromByteArray(report.DataFile));
            }



            // The reports folder comes from the preferences and is normalized: a trailing
            // backslash is ensured, and a path starting with one backslash, but not a UNC double
            // backslash, is made relative to the application's RutaGioconda property. For example
            // \Reports becomes \Reports\ and then RutaGioconda followed by Reports\.
            var folder = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences.Settings.GetNode("ReportsConfiguration").GetAttribute("folder");
            if (!folder.EndsWith(@"\"))
            {
                folder += @"\";
            }
            if (folder.StartsWith(@"\") && !folder.StartsWith(@"\\"))
            {
                folder = (string)Application.Current.Properties["RutaGioconda"] + folder.Substring(1, folder.Length - 1);
            }
            List<Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Report> reportFromDisk = new List<Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Report>();

            // A missing folder means no disk reports are added; the case's reports are still in
            // the model.
            if (Directory.Exists(folder))
            {
                var files = Directory.GetFiles(folder, "*.rpt");
                foreach (var item in files)
                {
                    byte[] localReport = File.ReadAllBytes(item);
                    // Each local file's hash is computed from its raw bytes and kept on the
                    // deserialized report as FileHash.
                    string hash = GlobalCommonFunctions.HashString(localReport);

                    var localReportDesciptor = NewGiocondaModel.GetReportFromByteArray(localReport);
                    localReportDesciptor.FileHash = hash;


                    reportFromDisk.Add(localReportDesciptor);
                }
            }

            // A disk report is added only when its Guid is not among the case's reports (commons
            // and images were already removed from that list), so the case's versions win and the
            // other installed reports stay available.
            foreach (var item in reportFromDisk.Where(e => !configurationReports.Any(innerE => innerE.IdNewReport == e.Guid)))
            {
                NewGiocondaModel.AddReportOnlyOnModelForMemoryUse(item);
            }

        }



        private static bool ChangedReports(Guid configuration, IEnumerable<NewReportDescriptor> reports)
        {
            // Returns true as soon as the hook reports one descriptor as different; an empty
            // sequence returns false.
            bool isEqual = true;

            foreach (var report in reports)
            {
                isEqual = IsSameAsCurrentReport(report);
                if (!isEqual)
                {
                    break;
                }
            }

            return !isEqual;
        }

        private static bool ChangedConfiguration(Guid configuration, IEnumerable<NewReportDescriptor> reports)
        {
            // Descriptors with Guid.Empty are dropped; commonsdata.dat and imagesdata.dat get that
            // Guid because their names do not parse in ReportDescriptorFromName. Only real report
            // Guids are then compared with the configuration.
            var newreports = reports.Where(e => e.IdNewReport != Guid.Empty).ToList();
            return !IsSameAsCurrentConfiguration(configuration, newreports.Select(e => e.IdNewReport));
        }

        private static MessageBoxResult AskForReportsToUse(bool isChangedReports, bool isChangedConfiguration)
        {
            // The report-version text takes priority: when both flags are set, the report message
            // and title are shown.
            var message = isChangedReports
                              ? "La versión utilizadas en la creación de uno o varios de los estudio no coincide con la almacenada actualmente.\n ¿Que desea hacer?\n- Abrir con versión en programa (mi cefalometría): abrirá el caso respetando las configuraciones cefalométricas en su Gioconda OrthoCeph\n - Abrir con versión en caso (cefalometría del caso,  recomendado): abrirá el caso manteniendo las configraciones de páginas, medidas, puntos... que se utilizarón para crearlo."
                              : "La configuración utilizadas en la creación del estudio no coincide con la del prescriptor ha añadido o eliminado alguna cefaloemtría manualmente.\n ¿Que desea hacer?\n- Abrir con versión en programa : abrirá el caso con la configuración actual del prescriptor\n - Abrir con versión en caso (cefalometría del caso,  recomendado): abrirá el caso manteniendo las cefalometrías utilizadas para crearlo.";
            var title = isChangedReports
                            ? "Cambios de configuración"
                            : "Añadidas/Eliminadas cefalometrías as caso";
            // The Yes and No buttons are relabelled; the caller loads the case's reports only for
            // Yes.
            var yesStr = "Abrir con versión en caso";
            var noStr = "Abrir con versión en programa";
            var resultado = CustomMessage.Show(
                title,
                message,
                MessageBoxButton.YesNoCancel,
                CustomMessageType.Warning, buttonTexts: new Dictionary<MessageBoxResult, string>() { { MessageBoxResult.Yes, yesStr }, { MessageBoxResult.No, noStr } }
                );
            return resultado;
        }

        /// <summary>
        /// Rellena un caso con los datos del descriptor de caso enviado por el servicio
        /// </summary>
        /// <param name="descriptor"></param>
        /// <param name="objeto"></param>
        /// <returns></returns>
        protected static bool FillObjectFromDescriptor(CaseDescriptor descriptor, Case objeto)
        {
            // Copies the scalar fields, converts every study and every case-level image, and warns
            // when a study had to fall back to a default report. Returns false only when that
            // fallback does not exist either, after telling the user the case will not open.
            objeto.Id = descriptor.Guid;
            objeto.FileName = descriptor.FileName;
            objeto.IsLocked = descriptor.IsLocked;
            objeto.Notes = descriptor.Notes;
            objeto.Observaciones = descriptor.Observaciones;
            objeto.GestionaIdCarpeta = descriptor.GestionaIdCarpeta;
            objeto.GestionaIdFichero = descriptor.GestionaIdFichero;
            objeto.GestionaIdPaciente = descriptor.GestionaIdPaciente;
            List<CalibratedImage> images = new List<CalibratedImage>();
            bool mostrarError = false;
            bool noExisteRicketts = false;
            // Each study reports through its out flags whether its own reports were missing and
            // whether the fallback report was missing too.
            foreach (NewStudyDescriptor studyDescriptor in descriptor.NewStudiesDescriptor)
            {
                bool mostrarErrorEstudio;
                bool noExisteRickettsEstudio;
                objeto.AddStudy(ObjectFromDescriptor(studyDescriptor, objeto, out mostrarErrorEstudio, out noExisteRickettsEstudio));
                mostrarError |= mostrarErrorEstudio;
                noExisteRicketts |= noExisteRickettsEstudio;
            }
            // Without any fallback report the user is told to create one and the import stops with
            // false; otherwise the studies open with the fallback and the import goes on.
            if (mostrarError)
            {
                if (noExisteRicketts)
                {
                    CustomMessage.Show("Cefalometría no disponible", "Se está intentando abrir un caso de un paciente que contiene tipos de estudios cefalométricos no disponibles. Se han intentado abrir con el tipo de estudio cefalométrico de Ricketts pero tampoco existe. No se abrira el caso cree primero un estudio cefalométrico de Ricketts y vuelva a intentarlo", MessageBoxButton.OK, CustomMessageType.Warning);
                    return false;
                }
                else
                {
                    CustomMessage.Show("Cefalometría no disponible", "Se está intentando abrir un caso de un paciente que contiene tipos de estudios cefalométricos no disponibles. Se abrirán con el tipo de estudio cefalométrico de Ricketts.", MessageBoxButton.OK, CustomMessageType.Warning);
                }
            }
            foreach (SuperpositionDescriptor superDescriptor in descriptor.NewSuperpositionsDescriptor)
            {
            }
            foreach (Study study in objeto.GetStudiesList())
            {
                images.AddRange(study.Images.ToList());
            }
            // Cases without case-level images may carry a null array, which is skipped.
            if (descriptor.Images != null)
                foreach (CalibratedImageDescriptor imagen in descriptor.Images)
                {
                    CalibratedImage image = ObjectFromDescriptor(imagen);
                    objeto.AddImage(image);
                }
            return true;
        }

        #endregion Reports

        #region StructureEntity

        /// <summary>
        /// Convierte un TextBoxEntity en un descriptor de TextBoxEntity para mandar al servicio, el TextBoxEntity pertenecerá a una cefalometría
        /// </summary>
        /// <param name="objeto"></param>
        /// <returns></returns>
        public static NewStructureEntityDescriptor DescriptorFromObject(StructureEntity objeto)
        {
            // The bound element must be a StructureDraw, or the cast throws. Its NewStructure Guid
            // identifies the structure on import, and free structures carry Guid.Empty.
            Guid guid = ((StructureDraw)objeto.BoundTaxonomyElement).NewStructure.Guid;
            List<Point> points = new List<Point>();
            List<Point[]> severalPoints = new List<Point[]>();
            bool isHidden = objeto.IsHidden;
            // A structure holds either several point lists or one. Several lists become an array
            // of arrays, with the buffer renewed after each so lists do not accumulate; a null
            // single list becomes an empty array.
            if (objeto.IsServeralPointAssigned)
            {
                foreach (var pointCollection in objeto.SeveralPointCollection)
                {
                    foreach (var point in pointCollection)
                    {
                        points.Add(point);
                    }
                    severalPoints.Add(points.ToArray());
                    points = new List<Point>();
                }
            }
            else
            {
                foreach (Point item in objeto.PointCollection ?? new PointCollection())
                {
                    points.Add(item);
                }
            }

            // Control points are copied key by key into a new dictionary for the descriptor.
            var controlPoints = new Dictionary<string, Point>();
            foreach (var item in objeto.ControlPoints)
            {
                controlPoints.Add(item.Key, item.Value);
            }

            NewStructureEntityDescriptor desc = new NewStructureEntityDescriptor
                                               {
                                                   BoundTaxonomyElementGuid = guid,
                                                   PointCollection = points.ToArray(),
                                                   ControlPoints = controlPoints,
                                                   IsHidden = isHidden,
                                                   SeveralPointCollection = severalPoints.ToArray(),
                                               };






            return desc;

        }

        /// <summary>
        /// Convierte un descriptor de TextBoxEntity de una respuesta desde el servicio en una TextBoxEntity que pertenecerá a una cefalometría
        /// </summary>
        /// <param name="descriptor"></param>
        /// <param name="ceph"></param>
        /// <returns></returns>
        public static StructureEntity ObjectFromDescriptor(NewStructureEntityDescriptor descriptor, Cephalometry ceph)
        {
            // The structure is looked up in the element snapshot. An unknown Guid, including the
            // Guid.Empty written for free structures, leads to a new structure named Estructura
            // Libre with Guid.Empty, so the traced points are still kept.
            NewStructure structure = GetObjectFromGuid<NewStructure>(descriptor.BoundTaxonomyElementGuid);

            StructureEntity objeto = null;
            if (structure != null)
            {
                StructureDraw structureDraw = new StructureDraw(structure);
                objeto = new StructureEntity(structureDraw, ceph);

                FillObjectFromDescriptor(descriptor, objeto);
            }
            else //se trata de una estructura libre
            {
                NewStructure newStructure = new NewStructure
                {
                    Guid = Guid.Empty,
                    Name = "Estructura Libre"
                };
                StructureDraw structureDraw = new StructureDraw(newStructure);
                objeto = new StructureEntity(structureDraw, ceph);
                FillObjectFromDescriptor(descriptor, objeto);
            }


            return objeto;
        }

        /// <summary>
        /// Rellena un TextBoxEntity con los datos del descriptor de TextBoxEntity enviado por el servicio
        /// </summary>
        /// <param name="descriptor"></param>
        /// <param name="objeto"></param>
        protected static void FillObjectFromDescriptor(NewStructureEntityDescriptor descriptor, StructureEntity objeto)
        {
            // Control points are restored only for a calculated structure whose descriptor carries
            // a control point dictionary that is non-empty, or whose structure Guid is one of the
            // five listed here, for which an empty dictionary is also accepted. Otherwise the
            // structure is marked not calculated and rebuilt from its stored points.
            if (objeto.IsCalculatedStructure && descriptor.ControlPoints != null && ((descriptor.ControlPoints.Count > 0) || ((StructureDraw)objeto.BoundTaxonomyElement).NewStructure.Guid.Equals(new Guid("78f1e845-508f-438f-8f46-9e51cdd8c5b2")) || ((StructureDraw)objeto.BoundTaxonomyElement).NewStructure.Guid.Equals(new Guid("b0eda496-8f5f-4f6a-88ca-cd979f5cb7bd")) || ((StructureDraw)objeto.BoundTaxonomyElement).NewStructure.Guid.Equals(new Guid("edb48919-bac7-45a8-892e-5989d75bba00")) || ((StructureDraw)objeto.BoundTaxonomyElement).NewStructure.Guid.Equals(new Guid("c1305c48-5afe-4fe5-a3cf-0d346c73179d")) || ((StructureDraw)objeto.BoundTaxonomyElement).NewStructure.Guid.Equals(new Guid("39e2bc77-4b8e-4710-85a2-3d58c0f994b5"))))
                objeto.ControlPoints = descriptor.ControlPoints;
            else
            {
                    objeto.IsCalculatedStructure = false;
                // Several point lists take precedence over the single list whenever they are
                // present and non-empty.
                if ((descriptor.SeveralPointCollection != null) && (descriptor.SeveralPointCollection.Any()))
                {
                    List<PointCollection> points = new List<PointCollection>();

                    foreach (var item in descriptor.SeveralPointCollection)
                    {
                        points.Add(new PointCollection(item.ToList()));
                    }
                    objeto.SeveralPointCollection = points;
                }
                else
                {
                    // A single list is applied only with more than three points; with three or
                    // fewer, for example a two-point list, the entity keeps whatever points it
                    // already had.
                    if (descriptor.PointCollection.Count() > 3)
                        objeto.PointCollection = new PointCollection(descriptor.PointCollection.ToList());
                }

            }
            // Visibility is applied in every branch.
            objeto.IsHidden = descriptor.IsHidden;
        }

        #endregion StructureEntity

        #region Study

        /// <summary>
        /// Convierte un Study en un descriptor de Study para mandar al servicio
        /// </summary>
        /// <param name="objeto"></param>
        /// <returns></returns>
        public static NewStudyDescriptor DescriptorFromObject(Study objeto)
        {
            // Only the Guids of the consultant, prescriptor and exploration are not read here;
            // each is converted by its own overload, and the cephalometry is exported in full.
            Consultant consultant = objeto.Consultant;

            List<CalibratedImageDescriptor> images = new List<CalibratedImageDescriptor>();
            foreach (CalibratedImage image in objeto.Images)
            {
                images.Add(DescriptorFromObject(image));
            }

            var treatments = new List<NewTreatmentDescriptor>();

            foreach (Treatment treatment in objeto.GetTreatmentsList())
            {
                treatments.Add(DescriptorFromObject(treatment));
            }

            List<NewReportDescriptor> reports = new List<NewReportDescriptor>();

            List<Guid> guids = new List<Guid>();
            // Report descriptors are produced only when GetReportValues is assigned: first the
            // commons and images data files, then one per configuration report. The report Guids
            // also form GuidConfiguration_Reports, the pair of configuration Guid and report
            // Guids. Without the hook, both the reports array and the pair's value are empty.
            if (GetReportValues != null)
            {
                reports.Add(ReportDescriptorFromName("commonsdata.dat"));
                reports.Add(ReportDescriptorFromName("imagesdata.dat"));
                foreach (Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Report report in objeto.Configuration.Reports)
                {
                    reports.Add(DescriptorFromObject(report));
                    guids.Add(report.Guid);
                }
            }


            Prescriptor prescriptor = objeto.Prescriptor;
            Exploration exploration = objeto.Exploration;

            Cephalometry ceph = objeto.Cephalometry;
            int idPatient_ExplorationClinic = objeto.IdPatient_ExplorationClinic;
            Guid id = objeto.Id;
            string name = objeto.Name;
            string notes = objeto.Notes;
            DateTime date = objeto.Date;
            // The configuration Guid goes out three times: as BoundTaxonomyElementGuid, as
            // Configuration and as the key of GuidConfiguration_Reports; import tries
            // Configuration first and the pair's key second.
            Guid guidConfiguration = objeto.Configuration.Guid;
            Guid? gestionaIdPlanTratamiento = objeto.GestionaIdPlanTratamiento;
            bool licensed = objeto.Licensed;
            NewStudyDescriptor desc = new NewStudyDescriptor
                                      {
                                          BoundTaxonomyElementGuid = guidConfiguration,
                                          ConsultantDescriptor = DescriptorFromObject(consultant),
                                          ImgesDescriptor = images.ToArray(),
                                          TreatmentsDescriptor = treatments.ToArray(),
                                          PrescriptorDescriptor = DescriptorFromObject(prescriptor),
                                          ExplorationDescriptor = DescriptorFromObject(exploration),
                                          CephalometryDescriptor = DescriptorFromObject(ceph),
                                          IdPatient_ExplorationClinic = idPatient_ExplorationClinic,
                                          Id = id,
                                          Name = name,
                                          Date = date,
                                          Configuration = guidConfiguration,
                                          Notes = notes,
                                          Reports = reports.ToArray(),
                                          GestionaIdPlanTratamiento = gestionaIdPlanTratamiento,
                                          GuidConfiguration_Reports = new KeyValuePair<Guid, Guid[]>(objeto.Configuration.Guid, guids.ToArray()),
                                          Licensed = licensed
                                      };
            return desc;
        }

        /// <summary>
        /// Convierte un descriptor de Study de una respuesta desde el servicio en un Study
        /// </summary>
        /// <param name="descriptor"></param>
        /// <param name="caso"></param>
        /// <returns></returns>
        public static Study ObjectFromDescriptor(NewStudyDescriptor descriptor, Case caso, out bool mostrarError, out bool noExisteRicketts)
        {
            // Shows a loading message with the study name and date, then resolves a configuration
            // for the study before creating it.
            Zenvidor.Panacea.Gioconda.FenraNix.Cargando.SetMensajeCargando("Cargando estudio " + descriptor.Name + " | " + descriptor.Date.ToShortDateString());
            // Miramos si la configuracion que tioene el caso ya está cargada en memoria, lo primero de todo buscando normalmente
            var configurationElement = NewGiocondaModel.GetNewGiocondaModel(false, false).GetCurrentConfigurations().FirstOrDefault(e => e.Guid.Equals(descriptor.Configuration));
            if (configurationElement == null)
            {
                // Como no hemos encontrado la configuración la buscamos por la configuración asociada a los informes
                configurationElement = NewGiocondaModel.GetNewGiocondaModel(false, false).GetCurrentConfigurations().FirstOrDefault(e => e.Guid == descriptor.GuidConfiguration_Reports.Key);
            }
            // This ends up true whenever the study's own reports could not be used and a fallback
            // report replaced them; it is copied to mostrarError only at the end.
            bool mostrarErrorTemporal = false;
            noExisteRicketts = false;
            if (configurationElement == null) // Si seguimos sin encontrar la configuración vemos como tiene el informe
            {
                // Neither configuration Guid is installed, so a temporary configuration is built
                // from whichever of the study's reports are installed.
                Configuration temporal = new Configuration();
                mostrarErrorTemporal = descriptor.GuidConfiguration_Reports.Value == null;// Si no tiene informes de configuración miramos la lista de informes del estudio
                try
                {
                    // Buscamos los informes originales del caso entre los informes actuales
                    if (!mostrarErrorTemporal)
                    {
                        foreach (Guid reportGuid in descriptor.GuidConfiguration_Reports.Value)
                        {

                            Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Report report = NewGiocondaModel.GetNewGiocondaModel(false, false).GetCurrentReports().FirstOrDefault(e => e.Guid == reportGuid);
                            if (report != null)
                            {
                                temporal.Reports.Add(report);
                            }

                        }
                        // In the pair path a partial match is accepted: if the pair lists A and B
                        // and only B is installed, the configuration holds B alone. The exception
                        // is raised only when none of the listed reports is installed.
                        if (!temporal.Reports.Any() && descriptor.GuidConfiguration_Reports.Value.Any())
                        {
                            throw new Exception("Se está intentando cargar un caso con una cefalometría de la que no dispone");
                        }
                        configurationElement = temporal;
                    }
                    else
                    {
                        mostrarErrorTemporal = descriptor.Reports == null || !descriptor.Reports.Any() ? true : false;
                        // Vemos enla lista en caso de que tenga report entramos sino lo dejamos en blanco por defecto
                        if (!mostrarErrorTemporal)
                        {
                            // A veces en esta lista aparecen ficheros que nos son reports ni configuraciones, los de commons y imagesdata los omitimos
                            foreach (Guid reportGuid in descriptor.Reports.Where(e => !e.IdNewReportName.EndsWith(".dat")).Select(e => e.IdNewReport))
                            {
                                // Unlike the pair path, here a single missing report raises an
                                // exception, which sends control to the fallback.
                                var report = NewGiocondaModel.GetNewGiocondaModel(false, false).GetCurrentReports().FirstOrDefault(e => e.Guid == reportGuid);

                                if (report != null)
                                {
                                    temporal.Reports.Add(report);
                                }
                                else
                                {
                                    throw new Exception("Se está intentando cargar un caso con una cefalometría de la que no dispone");
                                }
                            }
                            configurationElement = temporal;
                        }

                    }
                }
                catch
                {
                    // Any failure while matching reports becomes the fallback instead of
                    // propagating to the case import.
                    mostrarErrorTemporal = true;


                }
                finally
                {
                    // Fallback order: the report with this fixed Guid, then one named RICKETTS in
                    // any letter case, then the first normal report. When all three are absent,
                    // noExisteRicketts is set, which makes the case import stop. The temporary
                    // configuration then holds only the fallback.
                    if (mostrarErrorTemporal)
                    {
                        var ricketts = NewGiocondaModel.GetNewGiocondaModel(false, false).GetCurrentReports().FirstOrDefault(e => e.Guid == new Guid("74735dd2-a38b-42cb-b806-dcfb3f4cde71"));
                        if (ricketts == null)
                            ricketts = NewGiocondaModel.GetNewGiocondaModel(false, false).GetCurrentReports().FirstOrDefault(e => string.Equals(e.Name, "RICKETTS", StringComparison.InvariantCultureIgnoreCase));
                        if (ricketts == null)
                            ricketts = NewGiocondaModel.GetNewGiocondaModel(false, false).GetNormalCurrentReports().FirstOrDefault();
                        if (ricketts == null)
                            noExisteRicketts = true;
                        temporal.Reports.Clear();
                        temporal.Reports.Add(ricketts);
                        configurationElement = temporal;
                    }
                }

            }
            // Por si deja la configuración sin informes añadimos el ricketts
            if (!configurationElement.Reports.Any())
            {
                // A configuration that still has no reports gets the normal report with
                // NewGiocondaModel.RikettsGuid.
                var ricketts = NewGiocondaModel.GetNewGiocondaModel(false, false).GetNormalCurrentReports().FirstOrDefault(e => e.Guid == NewGiocondaModel.RikettsGuid);
                configurationElement.Reports.Add(ricketts);
            }
            // Si los informes del caso están cargados en memoria ajustamos la configuración a los informes del caso
            if (NewGiocondaModel.IsReportsLoadedForCase && descriptor.GuidConfiguration_Reports.Value != null)
            {
                // Copying to a list first allows removing from Reports while iterating. Afterwards
                // the configuration holds exactly the pair's reports: for a configuration with A
                // and C and a pair listing A and B, C is removed and B is added from the normal
                // reports.
                var reports = configurationElement.Reports.ToList();
                foreach (var item in reports)
                {
                    if (!descriptor.GuidConfiguration_Reports.Value.Contains(item.Guid))
                    {
                        configurationElement.Reports.Remove(item);
                    }
                }
                foreach (var reportGuid in descriptor.GuidConfiguration_Reports.Value)
                {
                    if (!configurationElement.Reports.Any(e => e.Guid == reportGuid))
                    {
                        configurationElement.Reports.Add(NewGiocondaModel.GetNewGiocondaModel(false, false).GetNormalCurrentReports().FirstOrDefault(e => e.Guid == reportGuid));

                    }
                }
            }
            // The study is created on the resolved configuration and then filled; the out flag is
            // set last, after the whole resolution.
            Study objeto = new Study(configurationElement, caso);

            FillObjectFromDescriptor(descriptor, objeto);
            mostrarError = mostrarErrorTemporal;
            return objeto;
        }

        /// <summary>
        /// Rellena un Study con los datos del descriptor de Study enviado por el servicio
        /// </summary>
        /// <param name="descriptor"></param>
        /// <param name="objeto"></param>
        protected static void FillObjectFromDescriptor(NewStudyDescriptor descriptor, Study objeto)
        {
            // Fills the study's existing consultant and cephalometry in place, while images,
            // treatments, prescriptor and exploration are converted and attached.
            FillObjectFromDescriptor(descriptor.ConsultantDescriptor, objeto.Consultant);

            foreach (CalibratedImageDescriptor imageDescriptor in descriptor.ImgesDescriptor)
            {
                // Of two images with the same type, only the first one converted is kept; later
                // ones are dropped.
                CalibratedImage image = ObjectFromDescriptor(imageDescriptor);

                // si no hay una imagen del mismo tipo en este estudio añade la imagen
                if (!objeto.Images.Any(e => e.ImageType == image.ImageType))
                {
                    objeto.Images.Add(image);
                }
            }

            // A failing treatment is skipped and listed by date and name, so the rest of the study
            // still loads and the user gets one message for all failures.
            List<string> treatmentsError = new List<string>();
            foreach (NewTreatmentDescriptor treatmentDescriptor in descriptor.TreatmentsDescriptor)
            {
                try
                {
                    objeto.AddTreatment(ObjectFromDescriptor(treatmentDescriptor, objeto));
                }
                catch (Exception)
                {
                    treatmentsError.Add(treatmentDescriptor.Date.ToShortDateString() + " | " + treatmentDescriptor.Name + "\n");
                }
            }

            if (treatmentsError.Count > 0)
            {
                var tempError = string.Concat(treatmentsError);
                CustomMessage.Show("Error en tratamiento", "El caso tiene " + treatmentsError.Count + " tratamiento(s) con errores que no será(n) cargado(s):\n" + tempError,
                                                                MessageBoxButton.OK, CustomMessageType.Error);
            }

            // A prescriptor clinic id of zero or less counts as no prescriptor, and the study
            // keeps the one it had.
            if (descriptor.PrescriptorDescriptor.IdPrescriptorClinic > 0)
            {
                objeto.SetPrescriptor(ObjectFromDescriptor(descriptor.PrescriptorDescriptor));
            }

            // The exploration is always replaced by the converted one.
            objeto.SetExploration(ObjectFromDescriptor(descriptor.ExplorationDescriptor));

            // The cephalometry is filled into the object the study already owns rather than
            // replaced.
            FillObjectFromDescriptor(descriptor.CephalometryDescriptor, objeto.Cephalometry);

            objeto.IdPatient_ExplorationClinic = descriptor.IdPatient_ExplorationClinic;
            objeto.Id = descriptor.Id;
            objeto.Name = descriptor.Name;
            objeto.Date = descriptor.Date;
            objeto.Notes = descriptor.Notes;
            objeto.GestionaIdPlanTratamiento = descriptor.GestionaIdPlanTratamiento;

            // A missing Licensed value loads as false.
            objeto.Licensed = descriptor.Licensed.HasValue ? descriptor.Licensed.Value : false;
        }

        #endregion Study

        #region Prescriptor

        /// <summary>
        /// Convierte un Prescriptor en un descriptor de Prescriptor para mandar al servicio
        /// </summary>
        /// <param name="objeto"></param>
        /// <returns></returns>
        public static PrescriptorDescriptor DescriptorFromObject(Prescriptor objeto)
        {
            string clave = objeto.Clave;
            string email = objeto.Email;
            int idPrescriptorClinic = objeto.IdPrescriptorClinic;
            // Only the key, the email and the clinic id travel, and the same three fields are
            // copied back on import.
            PrescriptorDescriptor desc = new PrescriptorDescriptor
                                         {
                                             Clave = clave,
                                             Email = email,
                                             IdPrescriptorClinic = idPrescriptorClinic
                                         };
            return desc;
        }

        /// <summary>
        /// Convierte un descriptor de Prescriptor de una respuesta desde el servicio en un Prescriptor que pertenecerá a una cefalometría
        /// </summary>
        /// <param name="descriptor"></param>
        /// <returns></returns>
        public static Prescriptor ObjectFromDescriptor(PrescriptorDescriptor descriptor)
        {
            Prescriptor objeto = new Prescriptor();
            FillObjectFromDescriptor(descriptor, objeto);
            return objeto;
        }

        /// <summary>
        /// Rellena un Prescriptor con los datos del descriptor de Prescriptor enviado por el servicio
        /// </summary>
        /// <param name="descriptor"></param>
        /// <param name="objeto"></param>
        protected static void FillObjectFromDescriptor(PrescriptorDescriptor descriptor, Prescriptor objeto)
        {
            objeto.Clave = descriptor.Clave;
            objeto.Email = descriptor.Email;
            objeto.IdPrescriptorClinic = descriptor.IdPrescriptorClinic;
        }

        #endregion Prescriptor

        #region Exploration

        /// <summary>
        /// Convierte un Exploration en un descriptor de Exploration para mandar al servicio
        /// </summary>
        /// <param name="objeto"></param>
        /// <returns></returns>
        public static ExplorationDescriptor DescriptorFromObject(Exploration objeto)
        {
            string explorationType = objeto.ExplorationType;
            int idExplorationClinic = objeto.IdExplorationClinic;
            string name = objeto.Name;
            ExplorationDescriptor desc = new ExplorationDescriptor
                                         {
                                             IdExplorationClinic = idExplorationClinic,
                                             ExplorationType = explorationType,
                                             Name = name
                                         };

            return desc;
        }

        /// <summary>
        /// Convierte un descriptor de Exploration de una respuesta desde el servicio en un Exploration que pertenecerá a un Study
        /// </summary>
        /// <param name="descriptor"></param>
        /// <returns></returns>
        public static Exploration ObjectFromDescriptor(ExplorationDescriptor descriptor)
        {
            // The id and type go to the constructor, and the type is assigned once more
            // afterwards.
            Exploration objeto = new Exploration(descriptor.IdExplorationClinic, descriptor.ExplorationType);
            objeto.ExplorationType = descriptor.ExplorationType;
            return objeto;
        }

        #endregion Exploration

        #region Consultant

        /// <summary>
        /// Convierte un Consultant en un descriptor de Consultant para mandar al servicio. El Consultant pertenecerá a un Study
        /// </summary>
        /// <param name="objeto"></param>
        /// <returns></returns>
        public static ConsultantDescriptor DescriptorFromObject(Consultant objeto)
        {
            string nameConsultant = objeto.NameConsultant;
            string IPConsultant = objeto.IPConsultant;
            Guid gui = objeto.Id;
            ConsultantDescriptor desc = new ConsultantDescriptor
                                        {
                                            Id = gui,
                                            NameConsultant = nameConsultant,
                                            IPConsultant = IPConsultant
                                        };
            return desc;
        }

        /// <summary>
        /// Convierte un descriptor de Consultant de una respuesta desde el servicio en un Consultant que pertenecerá a un Study
        /// </summary>
        /// <param name="descriptor"></param>
        /// <returns></returns>
        public static Consultant ObjectFromDescriptor(ConsultantDescriptor descriptor)
        {
            Consultant objeto = new Consultant();
            FillObjectFromDescriptor(descriptor, objeto);
            return objeto;
        }

        /// <summary>
        /// Rellena un Consultant con los datos del descriptor de Consultant enviado por el servicio
        /// </summary>
        /// <param name="descriptor"></param>
        /// <param name="objeto"></param>
        protected static void FillObjectFromDescriptor(ConsultantDescriptor descriptor, Consultant objeto)
        {
            // Only the name and the IP are copied onto the target consultant.
            objeto.NameConsultant = descriptor.NameConsultant;
            objeto.IPConsultant = descriptor.IPConsultant;
        }

        #endregion Consultant

        #region CalibratedImage

        /// <summary>
        /// Convierte un CalibratedImage en un descriptor de CalibratedImage para mandar al servicio de update
        /// </summary>
        /// <param name="objeto"></param>
        /// <returns></returns>
        public static CalibratedImageDescriptor DescriptorFromObject(CalibratedImage objeto)
        {
            double dpi = objeto.Dpi;
            Guid idCalibratedImage = objeto.Id;
            Guid idImageType;
            // The image type Guid is chosen in this order: Guid.Empty when there is no type, the
            // Guid mapped by GetKnownImageTypes for a known type, otherwise the type's own Guid.
            // Import reverses this with the same dictionary.
            Dictionary<NewImageType, Guid> knownTypes = NewImageType.GetKnownImageTypes();
            if (objeto.ImageType == null)
            {
                idImageType = Guid.Empty;
            }
            else if (knownTypes.ContainsKey(objeto.ImageType))
            {
                idImageType = knownTypes[objeto.ImageType];
            }
            else
            {
                idImageType = objeto.ImageType.Guid;
            }
            ImageSettingsDictionary imageSettings = objeto.ImageSettings;
            string notes = objeto.Notes;
            string uriString = objeto.AssociatedId;
            // The original image bytes are embedded in the descriptor, so each image travels with
            // its data.
            byte[] bytes = objeto.GetOriginalBytesForSaveIntoGio();

            CalibratedImageDescriptor desc = new CalibratedImageDescriptor
                                             {
                                                 Dpi = dpi,
                                                 IdCalibratedImage = idCalibratedImage,
                                                 IdImageType = idImageType,
                                                 ImageSettingsDictionariesDescriptor = new ImageSettingsDictionariesDescriptor { DictionarySettings = imageSettings },
                                                 Notes = notes,
                                                 UriString = uriString,
                                                 Bytes = bytes,
                                             };

            return desc;
        }

        /// <summary>
        /// Convierte un descriptor de CalibratedImage de una respuesta desde el servicio de update en un CalibratedImage
        /// </summary>
        /// <param name="descriptor"></param>
        /// <returns></returns>
        public static CalibratedImage ObjectFromDescriptor(CalibratedImageDescriptor descriptor)
        {
            // The type Guid is looked up among all image types first, then reverse-looked up in
            // the known types dictionary. If both fail, the image is created with a null type,
            // matching the Guid.Empty written for untyped images.
            NewImageType imageType =
                NewGiocondaModel.AllImageTypesIncludingNotInModel.FirstOrDefault(e => e.Guid == descriptor.IdImageType);

            if (imageType == null)
            {
                Dictionary<NewImageType, Guid> ImageLocalTypes = NewImageType.GetKnownImageTypes();
                if (ImageLocalTypes.ContainsValue(descriptor.IdImageType))
                {
                    imageType = ImageLocalTypes.First(e => e.Value == descriptor.IdImageType).Key;
                }
            }
            CalibratedImage objeto = new CalibratedImage(imageType);
            FillObjectFromDescriptor(descriptor, objeto);
            return objeto;
        }

        /// <summary>
        /// Rellena un CalibratedImage con los datos del descriptor de CalibratedImage enviado por el servicio de update
        /// </summary>
        /// <param name="descriptor"></param>
        /// <param name="objeto"></param>
        protected static void FillObjectFromDescriptor(CalibratedImageDescriptor descriptor, CalibratedImage objeto)
        {
            objeto.Dpi = descriptor.Dpi;
            objeto.Id = descriptor.IdCalibratedImage;
            // Settings are added entry by entry onto the image's existing dictionary.
            foreach (var item in descriptor.ImageSettingsDictionariesDescriptor.DictionarySettings)
            {
                objeto.ImageSettings.Add(item.Key, item.Value);
            }
            objeto.Notes = descriptor.Notes;
            objeto.AssociatedId = descriptor.UriString;
            // Images without an identifier are named Imagen followed by a running counter; the
            // first two become Imagen 1 and Imagen 2.
            if (string.IsNullOrEmpty(objeto.AssociatedId))
            {
                objeto.AssociatedId = "Imagen " + _calibratedIndex++;
            }
            objeto.SetOriginalBytesIntoStream(descriptor.Bytes);
        }

        /// <summary>
        /// Shared by all imports and reset to 1 at the start of each case import.
        /// </summary>
        private static int _calibratedIndex = 1;

        #endregion CalibratedImage

        #region Cephalometry

        /// <summary>
        /// Convierte un Cephalometry en un descriptor de Cephalometry para mandar al servicio. La cefalometria pertecenerá a un estudio
        /// </summary>
        /// <param name="objeto"></param>
        /// <returns></returns>
        public static CephalometryDescriptor DescriptorFromObject(Cephalometry objeto)
        {
            string title = objeto.Title;
            StudyState studyState = objeto.StudyState;
            // Only the distinctive points added to the cephalometry are sent, along with its
            // structure entities and its text box values keyed by element Guid; StudyState travels
            // as its integer value.
            List<NewDistinctivePointEntityDescriptor> descDistinctivePointEntities = new List<NewDistinctivePointEntityDescriptor>();
            foreach (DistinctivePointEntity element in objeto.AddedDistinctivePoints)
            {
                descDistinctivePointEntities.Add(DescriptorFromObject(element));
            }

            List<NewStructureEntityDescriptor> descStructureEntities = new List<NewStructureEntityDescriptor>();
            foreach (StructureEntity element in objeto.GetStructureEntities())
            {
                descStructureEntities.Add(DescriptorFromObject(element));
            }

            Dictionary<System.Guid, string> textBoxEntityValues = new Dictionary<System.Guid, string>();
            foreach (KeyValuePair<TextBoxElement, string> element in objeto.TextBoxElementsValues)
            {
                textBoxEntityValues.Add(element.Key.Guid, element.Value);
            }

            CephalometryDescriptor desc = new CephalometryDescriptor
                                          {
                                              Title = title,
                                              StudyState = (int)studyState,
                                              DistinctivePointEntitiesDescriptor = descDistinctivePointEntities.ToArray(),
                                              StructureEntitiesDescriptor = descStructureEntities.ToArray(),
                                              TextBoxEntityValues = textBoxEntityValues
                                          };

            return desc;
        }

        /// <summary>
        /// Convierte un descriptor de Cephalometry de una respuesta desde el servicio en un Cephalometry que pertenecerá a un estudio
        /// </summary>
        /// <param name="descriptor"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static Cephalometry ObjectFromDescriptor(CephalometryDescriptor descriptor, IStudiable parent)
        {
            Cephalometry objeto = new Cephalometry(parent);
            FillObjectFromDescriptor(descriptor, objeto);
            return objeto;
        }

        /// <summary>
        /// Rellena un Cephalometry con los datos del descriptor de Cephalometry enviado por el servicio
        /// </summary>
        /// <param name="descriptor"></param>
        /// <param name="objeto"></param>
        protected static void FillObjectFromDescriptor(CephalometryDescriptor descriptor, Cephalometry objeto)
        {
            // Dependant recalculation is switched off globally while entities are added, done once
            // at the end with CalculateDrawDependants and CalculatePointDependants, and then
            // switched back on. A null descriptor leaves the cephalometry as it is but still turns
            // the flag back on.
            const bool actualizarCallout = false;
            Entity.CalculateDependants = false;
            if (descriptor != null)
            {
                bool found = false;
                foreach (NewDistinctivePointEntityDescriptor distinctivePointDescriptor in descriptor.DistinctivePointEntitiesDescriptor)
                {
                    // A point whose element Guid is already among the added points is skipped, so
                    // filling twice does not duplicate it.
                    if (objeto.AddedDistinctivePoints.Select(e => e.BoundTaxonomyElement).Select(e => e.Guid).Contains(distinctivePointDescriptor.BoundTaxonomyElementGuid))
                    {
                        if (!found)
                        {
                            found = true;
                        }
                    }
                    else
                    {
                        // The VV1 and VV2 guide line Guids are not entities: their positions are
                        // stored on the study's main image.
                        if (distinctivePointDescriptor.BoundTaxonomyElementGuid == NewGuideLineDescriptor.GuidVV1)
                            objeto.ParentStudy.GetMainImage().VV1 = distinctivePointDescriptor.Position;
                        else if (distinctivePointDescriptor.BoundTaxonomyElementGuid == NewGuideLineDescriptor.GuidVV2)
                            objeto.ParentStudy.GetMainImage().VV2 = distinctivePointDescriptor.Position;
                        else
                        objeto.AddDistinctivePointEntity(ObjectFromDescriptor(distinctivePointDescriptor, objeto), actualizarCallout);
                    }
                }

                foreach (NewStructureEntityDescriptor structureDescriptor in descriptor.StructureEntitiesDescriptor)
                {
                    // Every structure descriptor yields an entity; unknown structures arrive as
                    // Estructura Libre.
                    objeto.AddStructureEntitiy(ObjectFromDescriptor(structureDescriptor, objeto));
                }

                if (descriptor.TextBoxEntityValues != null)
                    foreach (var ele in descriptor.TextBoxEntityValues)
                    {
                        // Text box values are kept only for elements found in the snapshot; values
                        // with unknown Guids are dropped.
                        var element = GetObjectFromGuid<TextBoxElement>(ele.Key);
                        if (element != null)
                        {
                            objeto.TextBoxElementsValues.Add(element, ele.Value);


                        }
                    }

                objeto.Title = descriptor.Title;
                // StudyState is restored from the integer sent on export.
                objeto.StudyState = (StudyState)descriptor.StudyState;

                // Draw dependants are computed before point dependants, once all entities are in
                // place.
                objeto.CalculateDrawDependants();

                objeto.CalculatePointDependants();
            }
            Entity.CalculateDependants = true;

        }

        #endregion Cephalometry

        #region Patient

        /// <summary>
        /// Convierte un Patient en un descriptor de Patient para mandar al servicio
        /// </summary>
        /// <param name="objeto"></param>
        /// <returns></returns>
        public static PatientDescriptor DescriptorFromObject(Patient objeto)
        {
            DateTime birthDay = objeto.BirthDay;
            int idPatientClinic = objeto.IdPatientClinic;
            string observ = objeto.Observ;
            string patientLastName = objeto.PatientLastName;
            string patientName = objeto.PatientName;
            Race race = objeto.Race;
            Zenvidor.Panacea.Gioconda.Models.Taxonomy.Sex sex = objeto.Sex;
            // Race goes as its integer value and Sex as a letter produced by ToString.
            PatientDescriptor desc = new PatientDescriptor
                                     {
                                         BirthDay = birthDay,
                                         IdPatientClinic = idPatientClinic,
                                         Observ = observ,
                                         PatientLastName = patientLastName,
                                         PatientName = patientName,
                                         Race = (int)race,
                                         Sex = ToString(sex)
                                     };
            return desc;
        }

        private static string ToString(Zenvidor.Panacea.Gioconda.Models.Taxonomy.Sex sex)
        {
            // Female maps to F and Male to M; any other value gives an empty string, which
            // FromString reads back as Male.
            var res = "";
            switch (sex)
            {
                case Zenvidor.Panacea.Gioconda.Models.Taxonomy.Sex.Female:
                    res = "F";
                    break;
                case Zenvidor.Panacea.Gioconda.Models.Taxonomy.Sex.Male:
                    res = "M";
                    break;
            }
            return res;
        }

        private static Zenvidor.Panacea.Gioconda.Models.Taxonomy.Sex FromString(string sex)
        {
            // Matches F and M in either case; anything else, including an empty string or null,
            // becomes Male.
            Zenvidor.Panacea.Gioconda.Models.Taxonomy.Sex res;
            switch (sex)
            {
                case "F":
                case "f":
                    res = Zenvidor.Panacea.Gioconda.Models.Taxonomy.Sex.Female;
                    break;
                case "M":
                case "m":
                    res = Zenvidor.Panacea.Gioconda.Models.Taxonomy.Sex.Male;
                    break;
                default:
                    res = Zenvidor.Panacea.Gioconda.Models.Taxonomy.Sex.Male;
                    break;
            }
            return res;
        }

        /// <summary>
        /// Convierte un descriptor de Patient de una respuesta desde el servicio en un Patient que pertenecerá a un caso
        /// </summary>
        /// <param name="descriptor"></param>
        /// <returns></returns>
        public static Patient ObjectFromDescriptor(PatientDescriptor descriptor)
        {
            Patient objeto = new Patient();
            FillObjectFromDescriptor(descriptor, objeto);
            return objeto;
        }

        /// <summary>
        /// Rellena un Patient con los datos del descriptor de Patient enviado por el servicio
        /// </summary>
        /// <param name="descriptor"></param>
        /// <param name="objeto"></param>
        protected static void FillObjectFromDescriptor(PatientDescriptor descriptor, Patient objeto)
        {
            // A null descriptor leaves the new patient with its default values.
            if (descriptor != null)
            {
                objeto.BirthDay = descriptor.BirthDay;
                objeto.IdPatientClinic = descriptor.IdPatientClinic;
                objeto.Observ = descriptor.Observ;
                objeto.PatientLastName = descriptor.PatientLastName;
                objeto.PatientName = descriptor.PatientName;
                objeto.Race = (Race)descriptor.Race;
                objeto.Sex = FromString(descriptor.Sex);
            }
        }

        #endregion Patient

        #region DistinctivePoint

        /// <summary>
        /// Convierte un DistinctivePointEntity en un descriptor de DistinctivePointEntity para mandar al servicio. El DistinctivePointEntity pertenecerá a una cefalometría
        /// </summary>
        /// <param name="objeto"></param>
        /// <returns></returns>
        public static NewDistinctivePointEntityDescriptor DescriptorFromObject(DistinctivePointEntity objeto)
        {
            Point position = objeto.Position;
            Guid guid = objeto.BoundTaxonomyElement.Guid;

            NewDistinctivePointEntityDescriptor desc = new NewDistinctivePointEntityDescriptor
                                                       {
                                                           BoundTaxonomyElementGuid = guid,
                                                           Position = position
                                                       };

            return desc;
        }

        /// <summary>
        /// Convierte un descriptor de DistinctivePointEntity de una respuesta desde el servicio en un DistinctivePointEntity que pertenecerá a un una cefalometría
        /// </summary>
        /// <param name="descriptor"></param>
        /// <param name="ceph"></param>
        /// <returns></returns>
        public static DistinctivePointEntity ObjectFromDescriptor(NewDistinctivePointEntityDescriptor descriptor, Cephalometry ceph)
        {
            // A point not found in the snapshot falls back to the static
            // EspinaNasalSuperiorDistinctivePoint or EspinaNasalSuperiorPosteriorDistinctivePoint
            // when the Guid matches one of them; any other unknown Guid returns null.
            NewDistinctivePoint distinctive = GetObjectFromGuid<NewDistinctivePoint>(descriptor.BoundTaxonomyElementGuid);
            DistinctivePointEntity objeto = null;

            if (distinctive == null)
            {
                if (descriptor.BoundTaxonomyElementGuid == NewDistinctivePoint.EspinaNasalSuperiorDistinctivePoint.Guid)
                {
                    distinctive = NewDistinctivePoint.EspinaNasalSuperiorDistinctivePoint;
                }
                if (descriptor.BoundTaxonomyElementGuid == NewDistinctivePoint.EspinaNasalSuperiorPosteriorDistinctivePoint.Guid)
                {
                    distinctive = NewDistinctivePoint.EspinaNasalSuperiorPosteriorDistinctivePoint;
                }
            }

            if (distinctive != null)
            {
                objeto = new DistinctivePointEntity(distinctive, ceph);
                FillObjectFromDescriptor(descriptor, objeto);
            }
            return objeto;
        }

        /// <summary>
        /// Rellena un DistinctivePointEntity con los datos del descriptor de DistinctivePointEntity enviado por el servicio
        /// </summary>
        /// <param name="descriptor"></param>
        /// <param name="objeto"></param>
        protected static void FillObjectFromDescriptor(NewDistinctivePointEntityDescriptor descriptor, DistinctivePointEntity objeto)
        {
            objeto.Position = descriptor.Position;
        }

        #endregion DistinctivePoint

        #region Treatment

        /// <summary>
        /// Convierte un Treatment en un descriptor de Treatment para mandar al servicio. El Treatment pertenecerá a un angulo
        /// </summary>
        /// <param name="objeto"></param>
        /// <returns></returns>
        public static NewTreatmentDescriptor DescriptorFromObject(Treatment objeto)
        {

            string name = objeto.Name;
            DateTime date = objeto.Date;
            int treatmentType = (int)objeto.TreatmentType;
            Cephalometry cephalometry = objeto.Cephalometry;
            Cephalometry baseCephalometry = objeto.BaseCephalometry;
            // Values are re-keyed to object so that the dictionary fits the descriptor; the
            // treatment cephalometry and its base cephalometry are both exported in full.
            Dictionary<object, object> values = objeto.Values.ToDictionary(e => (object)e.Key, e => e.Value);

            NewTreatmentDescriptor desc = new NewTreatmentDescriptor
                                          {
                                              Name = name,
                                              Type = treatmentType,
                                              Date = date,
                                              Cephalometry = DescriptorFromObject(cephalometry),
                                              BaseCephalometry = DescriptorFromObject(baseCephalometry),
                                              Values = values
                                          };
            return desc;
        }

        /// <summary>
        /// Convierte un descriptor de treatment de una respuesta desde el servicio en un Treatment que pertenecerá a un angulo
        /// </summary>
        /// <param name="descriptor"></param>
        /// <param name="study"></param>
        /// <returns></returns>
        public static Treatment ObjectFromDescriptor(NewTreatmentDescriptor descriptor, Study study)
        {
            // The treatment is built with the study, null as the second argument, the stored name
            // and the type cast back from its integer; Parent is set after filling.
            Treatment objeto = new Treatment(study, null, descriptor.Name, (TreatmentTypeEnum)descriptor.Type);
            FillObjectFromDescriptor(descriptor, objeto);
            objeto.Parent = study;
            return objeto;
        }

        /// <summary>
        /// Rellena un Treatment con los datos del descriptor de Treatment enviado por el servicio
        /// </summary>
        /// <param name="descriptor"></param>
        /// <param name="objeto"></param>
        protected static void FillObjectFromDescriptor(NewTreatmentDescriptor descriptor, Treatment objeto)
        {
            objeto.Name = descriptor.Name;
            objeto.Date = descriptor.Date;

            // Keys come back as object and are cast to Enum, so every key has to be an enum value.
            // Existing keys are overwritten and new ones are added.
            foreach (KeyValuePair<object, object> valueKVP in descriptor.Values)
            {
                if (objeto.Values.ContainsKey((Enum)valueKVP.Key))
                    objeto.Values[(Enum)valueKVP.Key] = valueKVP.Value;
                else
                    objeto.Values.Add((Enum)valueKVP.Key, valueKVP.Value);
            }

            // Both cephalometries are filled into the treatment's own objects, base first.
            FillObjectFromDescriptor(descriptor.BaseCephalometry, objeto.BaseCephalometry);
            FillObjectFromDescriptor(descriptor.Cephalometry, objeto.Cephalometry);
        }

        #endregion Treatment

        #region Reports

        /// <summary>
        /// Convierte un Report en un descriptor de Report para mandar al servicio. el report pertenecerá a una configuración
        /// </summary>
        /// <param name="objeto"></param>
        /// <returns></returns>
        public static NewReportDescriptor DescriptorFromObject(Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Report objeto)
        {
            // The report file name is its Guid followed by .rpt, the form that
            // ReportDescriptorFromName parses back.
            string IdNewReportName = objeto.Guid.ToString() + ".rpt";
            Guid IdNewReport = objeto.Guid;

            DateTime Version;

            string hashString;
            byte[] DataFile;

            // The host hook supplies the bytes, the version and the hash; the hash is stored as
            // HashMD5.
            GetReportValues(IdNewReportName, objeto, out DataFile, out Version, out hashString);

            NewReportDescriptor desc = new NewReportDescriptor
                                       {
                                           IdNewReport = IdNewReport,
                                           IdNewReportName = IdNewReportName,
                                           Version = Version,
                                           HashMD5 = hashString,
                                           DataFile = DataFile
                                       };
            return desc;
        }

        public static NewReportDescriptor ReportDescriptorFromName(string name)
        {
            Guid guid;
            // The Guid is parsed from the name without .rpt. For commonsdata.dat parsing fails and
            // IdNewReport stays Guid.Empty, which ChangedConfiguration later filters out.
            Guid.TryParse(name.Replace(".rpt", string.Empty), out guid);
            string hashString;

            DateTime Version;
            byte[] DataFile;

            // Passing a null report makes the hook work from the file name alone.
            GetReportValues(name, null, out DataFile, out Version, out hashString);

            NewReportDescriptor desc = new NewReportDescriptor
                                       {
                                           IdNewReport = guid,
                                           IdNewReportName = name,
                                           Version = Version,
                                           HashMD5 = hashString,
                                           DataFile = DataFile
                                       };
            return desc;
        }
        #endregion Reports
    }
}

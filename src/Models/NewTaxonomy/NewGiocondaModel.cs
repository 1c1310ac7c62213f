/*
 * Keeps one process-wide model that is built from serialized reports, plus a shared "commons" file
 * and an "images" file. These are read from the report folder or from embedded resources, and
 * their elements are rebuilt into static registries. Queries walk the dependants of each loaded
 * report. GetNewGiocondaModel is the entry point: it looks for a current case, and only when there
 * is none may it reload from disk or sync with a server. Syncing goes through static delegate
 * handlers and compares a hash per file. Saves write bytes to disk, cache the resulting hash and
 * version in static fields, and push the bytes to the server delegate. ClearModel must run before
 * a reload refills the shared instance and the registries.
 */
namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    using Zenvidor.Panacea.Gioconda.Commons;
    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Windows;

    
    /// <summary>
    /// Instance members read only from the private _reports list. The static members create,
    /// reload, save and sync the single shared instance that GetNewGiocondaModel hands out.
    /// </summary>
    public class NewGiocondaModel
    {
        #region Guids

        /// <summary>
        /// Each of these getters parses a fixed GUID string on every call, so every call returns an
        /// equal value. GetNormalCurrentReports and RearrangeReports use them to pick out specific
        /// reports by Guid.
        /// </summary>
        public static Guid VTOGuid
        {
            get
            {
                return Guid.Parse("6711a0a8-aca5-414f-9955-30a2c61c0a91");
            }
        }

        public static Guid STOGuid
        {
            get
            {
                return Guid.Parse("8b3244ec-5e8a-4ca5-843d-d7652bcc669e");
            }
        }
        
        public static Guid CrecimientoGuid
        {
            get
            {
                return Guid.Parse("3c7cd802-43fc-44af-9b0f-4a390ec7b17c");
            }
        }

        public static Guid AuxiliarLateralGuid
        {
            get
            {
                return Guid.Parse("62ce5155-fc34-48da-87ab-de1a4d3bbdda");
            }
        }

        public static Guid AuxiliarFrontalGuid
        {
            get
            {
                return Guid.Parse("94176707-a9c5-45f4-8db0-f535efe68d96");
            }
        }

        public static Guid RikettsGuid
        {
            get
            {
                return Guid.Parse("74735dd2-a38b-42cb-b806-dcfb3f4cde71");
            }
        }

        public static Guid ConfiguracionDesastreGuid
        {
            get
            {
                return Guid.Empty;
            }
        }

        #endregion

        #region NewDistinctivePoints

        /// <summary>
        /// Every access walks all loaded reports again through GetElements and builds a new list,
        /// so the cost grows with the number of reports. Cache the result when iterating it more
        /// than once.
        /// </summary>
        public IEnumerable<NewDistinctivePoint> DistinctivePoints
        {
            get
            {
                return GetElements<NewDistinctivePoint>();
            }
        }

        #endregion

        #region Measures

        public IEnumerable<Measure> Measures
        {
            get
            {
                return GetElements<Measure>();
            }
        }

        #endregion

        #region NewStructures

        public IEnumerable<NewStructure> NewStructures
        {
            get
            {
                return GetElements<NewStructure>();
            }
        }
       
        #endregion

        #region Projections

        public IEnumerable<Projection> Projections
        {
            get
            {
                // Only resets the shared scratch list; the projections themselves are read
                // straight from the reports.
                _tempList.Clear();
                // Distinct collapses reports that share a projection. Except then drops the
                // default value of Projection, so reports with no projection set add nothing.
                return _reports.Select(e => e.Projection).Distinct().Except(new[]{default(Projection)});
            }
        }
        #endregion

        #region ImageType

        /// <summary>
        /// Unlike ImageTypes, this covers every registered image type, not only those reachable
        /// from loaded reports.
        /// </summary>
        public static IEnumerable<NewImageType> AllImageTypesIncludingNotInModel
        {
            get
            {
                // On the first access after start or after ClearModel, every public static
                // property of NewImageType is read by reflection. The values are discarded; only
                // the getters' effect on NewImageType.AllImages matters here.
                if (!_alredyLoadedImages)
                {
                    var type = typeof(NewImageType);
                    var properties = type.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.GetProperty);
                    foreach (var propertyInfo in properties)
                    {
                        propertyInfo.GetValue(null, null);//Carga todas las imagenes
                    }
                    _alredyLoadedImages = true;
                }

                // Keeps only entries that have a non-blank name, a pattern image with a source
                // string and a non-empty Guid, ordered by their customOrder field.
                return NewImageType.AllImages.Where(e => !string.IsNullOrWhiteSpace(e.Name) &&
                                                         e.PatternImage != null && e.PatternImage.OriginalString != null &&
                                                         e.Guid != Guid.Empty).OrderBy(e=>e.customOrder);
            }
        }

        /// <summary>
        /// Limited to image types reachable from the currently loaded reports.
        /// </summary>
        public IEnumerable<NewImageType> ImageTypes
        {
            get
            {
                return GetElements<NewImageType>();
               
            }
        }

        #endregion

        #region GiocondaElement

        public IEnumerable<GiocondaElement> GiocondaElements
        {
            get
            {
                return GetElements<GiocondaElement>();
            }
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// The one instance that GetNewGiocondaModel always returns. The static load, save and sync
        /// methods change its private lists directly.
        /// </summary>
        private static readonly NewGiocondaModel GiocondaModel = new NewGiocondaModel();
        /// <summary>
        /// Time of the last server check. Together with MinTimeForReload it throttles
        /// VerifyAndUpdateFromServer: with a check at 10:00, a call at 10:05 skips it and a call at
        /// 10:11 runs it.
        /// </summary>
        private static DateTime _lastTime = DateTime.Now;
        private static readonly TimeSpan MinTimeForReload = new TimeSpan(0, 10, 0);
        /// <summary>
        /// True only while ReloadNewGiocondaModel runs. GetNewGiocondaModel then starts no reload
        /// or server check of its own.
        /// </summary>
        private static bool _isRealoading = false;
        /// <summary>
        /// Holds the first loaded Type named "ReportsMenu" once found, so the assembly scan in
        /// GetNewGiocondaModel is done only until it succeeds.
        /// </summary>
        protected static Type _reportMenuAssembly = null;

        /// <summary>
        /// The loaded reports; every element query on this instance is derived from this list.
        /// </summary>
        private readonly List<Report> _reports = new List<Report>();
        /// <summary>
        /// Configurations added with AddTempConfiguration. They live only in memory and ClearModel
        /// empties them.
        /// </summary>
        private readonly List<Configuration> _tempConfiguration = new List<Configuration>();
        /// <summary>
        /// Scratch list passed by ref to Report.GetDependants and cleared before each walk. Every
        /// walk on this instance shares it, so two walks must not overlap.
        /// </summary>
        private List<GiocondaElement> _tempList = new List<GiocondaElement>();

        /// <summary>
        /// Chooses the source of the reports. Embedded resources are used when the application
        /// property "LicenseType" is absent and the resource assembly title does not contain "DBO";
        /// otherwise the report folder is used.
        /// </summary>
        private static List<CustomReport> GetLocalReportsFromDisk()
        {
            List<CustomReport> reportsList;

            var licenseType = Application.Current.Properties["LicenseType"];
            var attributes = Application.ResourceAssembly.GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), false);
            // Assumes the resource assembly carries an AssemblyTitleAttribute; with none, indexing
            // the empty array throws.
            var title = ((System.Reflection.AssemblyTitleAttribute)attributes[0]).Title;

            if (licenseType == null && !title.Contains("DBO"))
                reportsList = GetLocalReportsFromResources();
            else
                reportsList = GetLocalReportsFromDiskReal();

            return reportsList;
        }

        /// <summary>
        /// Reads the commons file, then the images file, then every .rpt file in the report folder.
        /// Any of them may be missing, and a missing folder yields an empty list.
        /// </summary>
        private static List<CustomReport> GetLocalReportsFromDiskReal()
        {
            List<CustomReport> reportsList = new List<CustomReport>();
            string reportPath = GetReportPath();

            //Recupero los comunes
            if (File.Exists(reportPath + CommonsDataFileName))
            {
                var commonBytes = File.ReadAllBytes(reportPath + CommonsDataFileName);
                GetCommonsFromByteArray(commonBytes);
            }
            //Recupero las imagenes
            if (File.Exists(reportPath + ImagesDataFileName))
            {
                var imageBytes = File.ReadAllBytes(reportPath + ImagesDataFileName);
                // Images are applied only to image types already present in
                // GiocondaElement.FullElements, so they are read after the commons.
                GetImagesFromByteArray(imageBytes);
            }

            //Recupero los informes y los hasheo
            Dictionary<string, byte[]> reportBytesList = new Dictionary<string, byte[]>();
            if (Directory.Exists(reportPath))
            {
                // Only .rpt files directly in the folder are read, not those in subfolders.
                var firstFiles = Directory.GetFiles(reportPath, "*.rpt");

                foreach (var file in firstFiles)
                {
                    var fileBytes = File.ReadAllBytes(file);
                    string hash = fileBytes.HashString();
                    // Reports are keyed by the hash of their bytes. Two files with identical
                    // content give the same key, and Add then throws ArgumentException.
                    reportBytesList.Add(hash, fileBytes);
                }
            }

            // The file name is not used; each report's identity comes from its deserialized
            // content, and HASH keeps the file hash for comparison with the server.
            foreach (var reportKey in reportBytesList)
            {
                reportsList.Add(new CustomReport()
                {
                    Report = GetReportFromByteArray(reportKey.Value),
                    HASH = reportKey.Key,
                    ReportBytes = reportKey.Value
                });
            }
            return reportsList;
        }

        /// <summary>
        /// Resource names are the file names without their four-character extension, so
        /// "commonsdata.dat" is looked up as "commonsdata".
        /// </summary>
        private static List<CustomReport> GetLocalReportsFromResources()
        {
            List<CustomReport> reportsList = new List<CustomReport>();

            //Recupero los comunes
            var commonBytes = (byte[])Gioconda.ReportResources.ResourceReports.ResourceManager.GetObject(CommonsDataFileName.Remove(CommonsDataFileName.Length - 4));
            GetCommonsFromByteArray(commonBytes);
            //Recupero las imagenes
            var imageBytes = (byte[])Gioconda.ReportResources.ResourceReports.ResourceManager.GetObject(ImagesDataFileName.Remove(ImagesDataFileName.Length - 4));
            GetImagesFromByteArray(imageBytes);


            //Recupero los informes

            //Busco mis reportes

            var lista = GlobalCommonFunctions.GetListaGuidsReportsFijos();

            // Walks the fixed list of report GUIDs from GlobalCommonFunctions. Entries equal to
            // the commons or images resource name are skipped because they were loaded above.
            foreach (var guids in lista)
            {
                if (CommonsDataFileName.Remove(CommonsDataFileName.Length - 4) == guids || ImagesDataFileName.Remove(ImagesDataFileName.Length - 4) == guids)
                {
                    continue;
                }
                //Recupero los reportes (vienen con un "_" en lugar de "-" en el nombre)
                var reportBytes = (byte[])Gioconda.ReportResources.ResourceReports.ResourceManager.GetObject(guids.Replace("-", "_"));
                //Agrego el reporte a la lista
                reportsList.Add(new CustomReport()
                {
                    Report = GetReportFromByteArray(reportBytes),
                    HASH = reportBytes.HashString(),
                    ReportBytes = reportBytes
                });
            }

            return reportsList;
        }

        /// <summary>
        /// Deserializes a Guid-to-bytes map and pushes each byte array into the NewImageType
        /// registered under that Guid. Guids that are absent, or that map to a non-image element,
        /// are skipped because the lookup or the cast yields null.
        /// </summary>
        public static void GetImagesFromByteArray(byte[] imageBytes)
        {
            ImagesForSerialize imagesFromDisk = new ImagesForSerialize { SerializedBytes = imageBytes };

            //Actualizo las imagenes en la memoria
            foreach (KeyValuePair<Guid, byte[]> keyValuePair in imagesFromDisk.Images)
            {
                NewImageType imageType = GiocondaElement.FullElements.ContainsKey(keyValuePair.Key) ? GiocondaElement.FullElements[keyValuePair.Key] as NewImageType : null;
                if (imageType != null)
                {
                    imageType.SetOriginalBytesIntoStream(keyValuePair.Value);
                }

            }
        }

        /// <summary>
        /// Null input returns without changing anything. Otherwise each descriptor list is passed
        /// through ObjectFromDescriptor in the order points, structures, measures, guide lines,
        /// image types. The returned objects are not kept here.
        /// </summary>
        public static void GetCommonsFromByteArray(byte[] commonBytes)
        {
            if (commonBytes == null)
                return;

            CommonsDataForSerialize commonelements = new CommonsDataForSerialize { SerializedBytes = commonBytes };

            //Recuerdo los comunes
            foreach (NewDistinctivePointDescriptor newDistinctivePointDescriptor in commonelements.Points)
            {
                NewDistinctivePointDescriptor.ObjectFromDescriptor(newDistinctivePointDescriptor);
            }
            foreach (NewStructureDescriptor newStructureDescriptor in commonelements.Structures)
            {
                NewStructureDescriptor.ObjectFromDescriptor(newStructureDescriptor);
            }
            foreach (MeasureDescriptor measureDescriptor in commonelements.Measures)
            {
                MeasureDescriptor.ObjectFromDescriptor(measureDescriptor);
            }
            foreach (NewGuideLineDescriptor newGuideLineDescriptor in commonelements.GuideLines)
            {
                NewGuideLineDescriptor.ObjectFromDescriptor(newGuideLineDescriptor);
            }
            foreach (NewImageTypeDescriptor newImageType in commonelements.NewImageTypes)
            {
                NewImageTypeDescriptor.ObjectFromDescriptor(newImageType);
            }
        }

        
        #region LookForElements
        /// <summary>
        /// Walks all reports and keeps the distinctive points whose GuidProjection equals the given
        /// one; an unknown projection gives an empty result.
        /// </summary>
        public IEnumerable<NewDistinctivePoint> GetDistinctivePoints(Guid guidProjection)
        {
            return GetElements<NewDistinctivePoint>().Where(e => e.GuidProjection == guidProjection);
        }

        /// <summary>
        /// Actualiza el modelo en memoria y en el informe solamente, no guarda en disco
        /// </summary>
        /// <param name="puntosDistintivos"></param>
        public void SetDistinctivePoints(IEnumerable<NewDistinctivePoint> puntosDistintivos)
        {
            // Groups the points by the report that contains them, so each report gets one
            // UpdateDependents call carrying only its own points.
            var reportes = new Dictionary<Report, Dictionary<Guid, GiocondaElement>>();
            foreach (NewDistinctivePoint newDistinctivePoint in puntosDistintivos.OfType<NewDistinctivePoint>())
            {
                // A point that no loaded report contains gives a null report, and using null as a
                // dictionary key throws ArgumentNullException. A point whose Guid already appears
                // for the same report makes Add throw.
                var reporte = GetReportContenedor(newDistinctivePoint);
                if (reportes.ContainsKey(reporte))
                {
                    reportes[reporte].Add(newDistinctivePoint.Guid, newDistinctivePoint);
                }
                else
                {
                    var dicTemp = new Dictionary<Guid, GiocondaElement>();
                    dicTemp.Add(newDistinctivePoint.Guid, newDistinctivePoint);
                    reportes.Add(reporte, dicTemp);
                }
            }

            foreach (var pair in reportes)
            {
                pair.Key.UpdateDependents(pair.Value);
            }
        }

        /// <summary>
        /// Walks the reports in list order and accumulates elements from all of them into one list.
        /// It returns the first report after whose walk that list contains the element, or null if
        /// none does. Contains uses the element's Equals.
        /// </summary>
        private Report GetReportContenedor<T>(T newDistinctivePoint) where T : GiocondaElement
        {
            List<T> elements = new List<T>();
            _tempList.Clear();
            for (int i = 0; i < _reports.Count; i++)
            {
                _reports[i].GetDependants(ref _tempList, ref elements);
                if (elements.Contains(newDistinctivePoint))
                {
                    return _reports[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Collects elements of type T from every report into one new list. The scratch list is
        /// cleared once at the start and not between reports. With no reports loaded the result is
        /// empty.
        /// </summary>
        public IEnumerable<T> GetElements<T>() where T : GiocondaElement
        {
            List<T> elements = new List<T>();
            _tempList.Clear();
            for (int i = 0; i < _reports.Count; i++)
            {
                _reports[i].GetDependants(ref _tempList, ref elements);
            }
            return elements;
        }

        public static void ResetIgnoreDependant()
        {
        }

        /// <summary>
        /// Does a full walk on each call and returns the first match in walk order, or null when no
        /// element has that Guid.
        /// </summary>
        public T FindElementByGuid<T>(Guid guid) where T : GiocondaElement
        {
            return GetElements<T>().FirstOrDefault(e => e.Guid.Equals(guid));
        }
        public GiocondaElement FindElementByGuid(Guid guid)
        {
            return FindElementByGuid<GiocondaElement>(guid);
        }
        /// <summary>
        /// Returns a copy of the list, so adding or removing items in it leaves the model
        /// unchanged; the Report objects themselves are shared.
        /// </summary>
        public List<Report> GetCurrentReports()
        {
            return _reports.ToList();
        }

        /// <summary>
        /// Returns an empty list when no GetLocalConfiguration handler has been set.
        /// </summary>
        public List<Configuration> GetCurrentConfigurations()
        {
            GetLocalConfigurationsHandler geHandler = GetLocalConfiguration;
            var currentConfigurations = new List<Configuration>();
            if (geHandler != null)
            {
                currentConfigurations = GetLocalConfiguration();
            }
            return currentConfigurations;
        }

        /// <summary>
        /// Returns the internal list itself, so changes made by the caller change the model.
        /// </summary>
        public List<Configuration> GetTempConfiguration()
        {
            return _tempConfiguration;
        }

        public void AddTempConfiguration(Configuration configuration)
        {
            _tempConfiguration.Add(configuration);

        }
        /// <summary>
        /// Finds the elements that only this report brings. It collects all elements, removes the
        /// report, collects again and returns the difference. For example, if A gives {p1,p2} and B
        /// gives {p2,p3}, removing A leaves {p2,p3} and the result is {p1}.
        /// </summary>
        public List<GiocondaElement> DeprecatedElements(Report report)
        {
            // This call can itself start a server check when more than ten minutes have passed
            // since the last one.
            NewGiocondaModel itemsReportes = NewGiocondaModel.GetNewGiocondaModel(false);
            List<GiocondaElement> itemsPrimeroTodos = itemsReportes.GiocondaElements.ToList();
            itemsReportes._reports.Remove(report);
            List<GiocondaElement> itemsSegundoTodos = itemsReportes.GiocondaElements.ToList();
            // Re-adding appends the report at the end, so report order can change after this call.
            itemsReportes._reports.Add(report);
            return itemsPrimeroTodos.Except(itemsSegundoTodos).ToList();
        }
        #endregion
        #region Load from file

        

        


       
        /// <summary>
        /// Empties the model and registries, reads every report from the configured source and adds
        /// each one to the shared instance. The flag is reset in finally even if loading throws,
        /// which leaves the model partly filled.
        /// </summary>
        private static void ReloadNewGiocondaModel()
        {
            _isRealoading = true;
            try
            {
                ClearModel();
                //Obtengo todos los informes que encuentre
                var reports = GetLocalReportsFromDisk();

                // Right after ClearModel the model has no reports, so this dictionary starts
                // empty. It is built once and passed to every report, instead of being rebuilt per
                // report as AddReportOnlyOnModel would do.
                Dictionary<Guid, GiocondaElement> elementosYaGuardados =
                    GiocondaModel.GiocondaElements.ToDictionary(e => e.Guid, e1 => e1);
                foreach (var currentReport in reports)
                {
                    // The file hash stored here is what VerifyAndUpdateFromServer later compares
                    // with the server's hash for "<guid>.rpt".
                    currentReport.Report.FileHash = currentReport.HASH;
                    AddReportOnlyOnModel(currentReport.Report, GiocondaModel, elementosYaGuardados);
                }
            }
            finally
            {
                _isRealoading = false;
            }
        }

        /// <summary>
        /// Resets the instance lists, the global element registries and the image-loaded flag. It
        /// also nulls the cached commons and images hashes, so the next GetCommonsHash or
        /// GetImagesHash reads them from disk again.
        /// </summary>
        private static void ClearModel()
        {
            GiocondaModel._reports.Clear();
            GiocondaModel._tempList.Clear();
            GiocondaModel._tempConfiguration.Clear();

            GiocondaElementDescriptor.FullElements.Clear();
            GiocondaElement.FullElements.Clear();
            NewDistinctivePoint.AllPoints.Clear();
            _alredyLoadedImages = false;
            _commonHash = null;
            _imagesHash = null;
            NewImageType.AllImages.Clear();

            // The four fixed structures survive the registry clear, so their discard lists are
            // emptied by hand.
            NewStructure.CANINO_SUPERIOR.AssociatedPointToDiscard.Clear();
            NewStructure.CANINO_INFERIOR.AssociatedPointToDiscard.Clear();
            NewStructure.PREMOLAR_INFERIOR.AssociatedPointToDiscard.Clear();
            NewStructure.PREMOLAR_SUPERIOR.AssociatedPointToDiscard.Clear();

            // Registers the two fixed distinctive points and four fixed structures again right
            // after the registry was emptied, so they exist before any report is loaded. Add
            // cannot hit an existing key here because the registry was just cleared.
            GiocondaElement.FullElements.Add(NewDistinctivePoint.EspinaNasalSuperiorDistinctivePoint.Guid, NewDistinctivePoint.EspinaNasalSuperiorDistinctivePoint);
            GiocondaElement.FullElements.Add(NewDistinctivePoint.EspinaNasalSuperiorPosteriorDistinctivePoint.Guid, NewDistinctivePoint.EspinaNasalSuperiorPosteriorDistinctivePoint);
            GiocondaElement.FullElements.Add(NewStructure.CANINO_SUPERIOR.Guid, NewStructure.CANINO_SUPERIOR);
            GiocondaElement.FullElements.Add(NewStructure.CANINO_INFERIOR.Guid, NewStructure.CANINO_INFERIOR);
            GiocondaElement.FullElements.Add(NewStructure.PREMOLAR_INFERIOR.Guid, NewStructure.PREMOLAR_INFERIOR);
            GiocondaElement.FullElements.Add(NewStructure.PREMOLAR_SUPERIOR.Guid, NewStructure.PREMOLAR_SUPERIOR);
        }
        #endregion

       
        /// <summary>
        /// While true, GetNewGiocondaModel skips the server check.
        /// </summary>
        public static bool IsUploadingReports { get; set; }

        /// <summary>
        /// While true, VerifyAndUpdateFromServer returns at once without contacting the server.
        /// </summary>
        public static bool IsReportsLoadedForCase { get; set; }

        /// <summary>
        /// Set from outside. Once GetDictionaryHashesFromServer is set, the sync path also calls
        /// GetReportsFromServer, SetReportFromServer and DeleteReportFromServer without null
        /// checks, so those must be set as well.
        /// </summary>
        public static GetDictionaryHashesFromServerHandler GetDictionaryHashesFromServer;
        public static GetReportsFromServerHandler GetReportsFromServer;
        public static SetReportFromServerHandler SetReportFromServer;
        public static DeleteReportFromServerHandler DeleteReportFromServer;
        private static bool _alredyLoadedImages;

        public static GetLocalConfigurationsHandler GetLocalConfiguration;

        /// <summary>
        /// Always returns the shared instance. It first looks for a current case: the main window's
        /// public "Case" property, or else the static "ExampleCase" property of the type named
        /// ReportsMenu. Only when no case is found and no reload is running does it reload or check
        /// the server.
        /// </summary>
        public static NewGiocondaModel GetNewGiocondaModel(bool forceReload = false, bool verifyFromServer = false)
        {
            object currentCase = null;
            try
            {
                // Reading MainWindow from a thread other than the UI thread throws
                // InvalidOperationException; the catch below then runs the same ReportsMenu
                // lookup.
                var mainWindow = Application.Current.MainWindow;
                var type = mainWindow.GetType();
                var mainProperty = type.GetProperty("Case");

                if (mainProperty != null)
                {
                    currentCase = mainProperty.GetValue(mainWindow, null);
                }

                if (currentCase == null)
                {
                    if (_reportMenuAssembly == null)
                    {
                        // GetTypes can throw for assemblies whose types fail to load. That
                        // assembly is skipped and the scan goes on until a match is found.
                        var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                        foreach (var assembly in assemblies)
                        {
                            try
                            {
                                foreach (var type1 in assembly.GetTypes())
                                {
                                    if (type1.Name == "ReportsMenu")
                                    {
                                        _reportMenuAssembly = type1;
                                        break;
                                    }
                                }
                            }
                            catch
                            {

                            }

                            if (_reportMenuAssembly != null)
                            {
                                break;
                            }
                        }
                    }

                    if (_reportMenuAssembly != null)
                    {
                        var casoEjemplo = _reportMenuAssembly.GetProperty("ExampleCase");
                        if (casoEjemplo != null)
                        {
                            currentCase = casoEjemplo.GetValue(null, null);
                        }
                    }
                }

            }
            catch (InvalidOperationException)
            {
                if (_reportMenuAssembly == null)
                {
                    var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                    foreach (var assembly in assemblies)
                    {
                        try
                        {
                            foreach (var type1 in assembly.GetTypes())
                            {
                                if (type1.Name == "ReportsMenu")
                                {
                                    _reportMenuAssembly = type1;
                                    break;
                                }
                            }
                        }
                        catch
                        {

                        }

                        if (_reportMenuAssembly != null)
                        {
                            break;
                        }
                    }
                }

                if (_reportMenuAssembly != null)
                {
                    var casoEjemplo = _reportMenuAssembly.GetProperty("ExampleCase");
                    if (casoEjemplo != null)
                    {
                        currentCase = casoEjemplo.GetValue(null, null);
                    }
                }
            }
            // With a case open, the model is returned as it is, with no reload and no server
            // check.
            if (!_isRealoading && currentCase == null)
            {
                if (forceReload)
                {
                    ReloadNewGiocondaModel();
                }
                // With forceReload, a full reload runs and the server is checked even if the last
                // check was a minute ago. _lastTime moves only when a check actually runs.
                if (!IsUploadingReports && (forceReload || verifyFromServer || DateTime.Now - _lastTime > MinTimeForReload))
                {
                    VerifyAndUpdateFromServer();
                    _lastTime = DateTime.Now;
                }
            }

            return GiocondaModel;
        }

        /// <summary>
        /// The server supplies a map of file name to hash. Only when that map contains both the
        /// commons and the images entry is it compared with the local files; otherwise whatever the
        /// server listed is deleted there and everything local is uploaded.
        /// </summary>
        private static void VerifyAndUpdateFromServer()
        {
            if (IsReportsLoadedForCase)
            {
                return;
            }
            //Busco los hash de los informes que tengo nuevos para ver cuales debo traer del servidor.
            if (GetDictionaryHashesFromServer != null)
            {
                Dictionary<string, string> dictionary = GetDictionaryHashesFromServer();
                if (dictionary != null && dictionary.Any() && dictionary.ContainsKey(CommonsDataFileName) && dictionary.ContainsKey(ImagesDataFileName))
                {
                    bool shouldReload = false;
                    //hago un dictionary con Guid y el Hash de cada .rpt y, ademas, le agrego los hash de los comunes e imagenes
                    Dictionary<string, string> myDictionary = GiocondaModel._reports.ToDictionary(e => e.Guid + ".rpt", e => e.FileHash);
                    myDictionary.Add(CommonsDataFileName, GetCommonsHash());
                    myDictionary.Add(ImagesDataFileName, GetImagesHash());

                    //Ordeno
                    myDictionary = myDictionary.OrderBy(e => e.Key).ToDictionary(e => e.Key, e => e.Value);
                    dictionary = dictionary.OrderBy(e => e.Key).ToDictionary(e => e.Key, e => e.Value);

                    Dictionary<string, string> reportsToUpdate = new Dictionary<string, string>();
                    if (!myDictionary.SequenceEqual(dictionary))
                    {
                        // Each server entry that is missing locally is fetched. One whose hash
                        // differs has its local file deleted and is fetched. An equal one is kept.
                        // Matched keys are removed from myDictionary, so it ends up holding only
                        // local-only entries. Example: local {A:h1,B:h2}, server {A:h1,C:h3}
                        // fetches C and leaves B.
                        foreach (var keyValuePair in dictionary)
                        {
                            var filePath = GetReportPath() + keyValuePair.Key;
                            //Si soy nuevo lo agrego
                            if (!myDictionary.Keys.Contains(keyValuePair.Key))
                            {
                                reportsToUpdate.Add(keyValuePair.Key, keyValuePair.Value);
                            }
                            //Si el que tengo no es igual lo borro
                            else if (myDictionary[keyValuePair.Key] != keyValuePair.Value)
                            {
                                if (File.Exists(filePath))
                                {
                                    File.Delete(filePath);
                                }
                                reportsToUpdate.Add(keyValuePair.Key, keyValuePair.Value);
                                myDictionary.Remove(keyValuePair.Key);
                            }
                            //Si es igual lo ignoro
                            else
                            {
                                myDictionary.Remove(keyValuePair.Key);
                            }
                        }
                        //Los que me queden los actualizo de nuevo si existen
                        if (reportsToUpdate.Any())
                        {
                            shouldReload = true;
                            Dictionary<string, byte[]> updatedReports = GetReportsFromServer(reportsToUpdate.Keys.ToList());
                            foreach (var keyValuePair in updatedReports)
                            {
                                Guid idReport;
                                // Keys that parse as a Guid once ".rpt" is removed are reports;
                                // the others can only be the commons or images file names.
                                if (Guid.TryParse(keyValuePair.Key.Replace(".rpt", string.Empty), out idReport))
                                {
                                    // When the downloaded bytes do not hash to the value the
                                    // server listed, they are sent back through
                                    // SetReportFromServer with the current time and no hash. The
                                    // bytes are written to disk in either case.
                                    if (reportsToUpdate[keyValuePair.Key] != keyValuePair.Value.HashString())
                                    {
                                        SetReportFromServer(keyValuePair.Value, keyValuePair.Key, DateTime.Now, null);
                                    }
                                    SaveReportOnDisk(idReport, keyValuePair.Value);
                                }
                                else
                                {
                                    if (keyValuePair.Key == CommonsDataFileName)
                                    {
                                        CommonsDataForSerialize commons = new CommonsDataForSerialize { SerializedBytes = keyValuePair.Value };
                                        if (reportsToUpdate[keyValuePair.Key] != keyValuePair.Value.HashString())
                                        {
                                            SetReportFromServer(keyValuePair.Value, keyValuePair.Key, DateTime.Now, null);
                                        }
                                        // Saved with saveIntoServer false, so the version read
                                        // from the server is kept, nothing is uploaded again, and
                                        // the cached commons hash is updated.
                                        SaveCommonsData(commons, false);
                                    }
                                    if (keyValuePair.Key == ImagesDataFileName)
                                    {
                                        ImagesForSerialize images = new ImagesForSerialize { SerializedBytes = keyValuePair.Value };
                                        // Image data is written without comparing its hash with
                                        // the server's value.
                                        SaveImagesData(images, false);
                                    }
                                }

                            }
                        }

                        //Los que me queden los borro
                        foreach (var keyValuePair in myDictionary)
                        {
                            if (File.Exists(GetReportPath() + keyValuePair.Key))
                            {
                                File.Delete(GetReportPath() + keyValuePair.Key);
                                shouldReload = true;
                            }
                        }
                        if (shouldReload)
                        {
                            // Reloading reads back the files just written or deleted, and
                            // recomputes each report's FileHash.
                            ReloadNewGiocondaModel();
                        }
                    }
                }
                else //Si no tengo nada en el server se lo envio todo
                {
                    if (dictionary != null && dictionary.Any())
                    {
                        foreach (string s in dictionary.Keys)
                        {
                            DeleteReportFromServer(s);
                        }
                    }
                    UploadAllReportsToServer();
                }
            }
        }

        /// <summary>
        /// Images are written and uploaded with a new version whether or not their hash changed.
        /// Then every report is reserialized, written and uploaded with a fresh version and hash.
        /// The commons are handled last, the same way as the images.
        /// </summary>
        private static void UploadAllReportsToServer()
        {
            string reportPath = GetReportPath();

            //Guardo las imagenes solo si no existian antes
            var imagesSaved = SaveImagesDataIfNeeded();
            if (!imagesSaved)
            {
                ImagesForSerialize images = GetImagesFromModel();
                images.Version = DateTime.Now;
                SaveImagesData(images, true);
            }
            //Guardo todos los informes. Cuando lo hago me guarda la versión y el hash
            foreach (Report report in GiocondaModel._reports)
            {
                report.Version = DateTime.Now;
                byte[] bytes = GetReportSerializedByteArray(report);
                SaveReportOnDisk(report.Guid, bytes);
                report.FileHash = bytes.HashString();

                string fileName = report.Guid + ".rpt";
                var hash = report.FileHash;
                SetReportFromServer(bytes, fileName, report.Version, hash);
            }

            //Guardo los comunes solo si no existian antes
            bool commonsSaved = SaveCommonsDataIfNeeded();
            if (!commonsSaved)
            {
                CommonsDataForSerialize commons = GetCommonsFromModel();
                commons.Version = DateTime.Now;
                SaveCommonsData(commons, true);
            }
        }

        #region Informes
        /// <summary>
        /// Adds the report to the model, writes it as "&lt;guid&gt;.rpt", records its hash and
        /// uploads it when a handler is set. The commons and images are saved only when their
        /// hashes changed. Returns the bytes that were written.
        /// </summary>
        public static byte[] AddReportAndSaveModel(Report report, byte[] bytes)
        {
            GiocondaElementDescriptor.FullElements.Clear();
            report.Version = DateTime.Now;
            // When the caller supplies bytes they are stored as given; otherwise the report is
            // serialized without embedded image bytes.
            byte[] reportBytes = bytes ?? GetReportSerializedByteArray(report); ;
            AddReportOnlyOnModel(report, GiocondaModel);
            SaveReportOnDisk(report.Guid, reportBytes);
            report.FileHash = reportBytes.HashString();
            if (SetReportFromServer != null)
            {
                SetReportFromServer(reportBytes, report.Guid + ".rpt", report.Version, report.FileHash);
            }
            // The new report may bring elements that change the commons or images, so both are
            // rechecked after it joins the model.
            SaveCommonsDataIfNeeded();
            SaveImagesDataIfNeeded();

            return reportBytes;
        }

        /// <summary>
        /// Agrega el informe al modelo
        /// </summary>
        /// <param name="report"></param>
        public static void AddReportOnModelWithoutSave(Report report)
        {
            AddReportOnlyOnModel(report, GiocondaModel);
        }
        /// <summary>
        /// Ends with the auxiliary lateral report first and the auxiliary frontal report second.
        /// Both should be in the list: FirstOrDefault gives null for a missing one, and Insert
        /// would then put null at the front.
        /// </summary>
        private static void RearrangeReports(IList<Report> allReport)
        {
            var auxiliarFrontal = allReport.FirstOrDefault(e => e.Guid.Equals(AuxiliarFrontalGuid));
            var auxiliarLateral = allReport.FirstOrDefault(e => e.Guid.Equals(AuxiliarLateralGuid));
            allReport.Remove(auxiliarFrontal);
            allReport.Insert(0, auxiliarFrontal);
            allReport.Remove(auxiliarLateral);
            allReport.Insert(0, auxiliarLateral);
        }

        /// <summary>
        /// The descriptor of the report is written with BinaryFormatter. Image bytes are embedded
        /// only when insertImages is true.
        /// </summary>
        public static byte[] GetReportSerializedByteArray(Report report, bool insertImages = false)
        {
            // A static switch read during descriptor creation and reset right after. Concurrent
            // calls would see each other's setting.
            NewImageTypeDescriptor.SerializeBytesImageInDescriptor = insertImages;
            var reportDescriptor = ReportDescriptor.DescriptorFromObject(report);
            NewImageTypeDescriptor.SerializeBytesImageInDescriptor = false;

            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            formatter.Serialize(stream, reportDescriptor);
            return stream.ToArray();
        }

        /// <summary>
        /// Reverses GetReportSerializedByteArray. ReportBinder throws SerializationException for
        /// any type it does not allow, before that type is created.
        /// </summary>
        public static Report GetReportFromByteArray(byte[] reportSerialized)
        {
            using (var stream = new MemoryStream(reportSerialized))
            {
                var formatter = new BinaryFormatter { Binder = new ReportBinder() };
                var reportDescriptorCopy = (ReportDescriptor)formatter.Deserialize(stream);
                return ReportDescriptor.ObjectFromDescriptor(reportDescriptorCopy);
            }
        }

        /// <summary>
        /// Deja leer de un informe (del servidor, de la carpeta de informes o importado) sólo los tipos
        /// que escribe GetReportSerializedByteArray: los del programa, y de .NET los primitivos, los
        /// enumerados, las listas y diccionarios y las estructuras que guardan sus descriptores.
        /// </summary>
        public sealed class ReportBinder : SerializationBinder
        {
            /// <summary>
            /// Generic types are matched by definition, so List&lt;&gt; here covers List&lt;T&gt;
            /// for any allowed T. The default string comparer's generic definition is listed
            /// because a serialized Dictionary carries its comparer. Point, Rect, Size and Vector
            /// are the System.Windows structures.
            /// </summary>
            private static readonly Type[] NetTypes =
            {
                typeof(List<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>), typeof(Nullable<>),
                EqualityComparer<string>.Default.GetType().GetGenericTypeDefinition(),
                typeof(string), typeof(decimal), typeof(DateTime), typeof(TimeSpan), typeof(Guid), typeof(Uri),
                typeof(Point), typeof(Rect), typeof(Size), typeof(Vector)
            };

            /// <summary>
            /// A name that cannot be resolved gives null and is rejected the same way as a type
            /// that is not allowed.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("Tipo no admitido en un informe: " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Arrays are checked by element type. Other types pass if they come from the assembly
            /// of ReportDescriptor, are primitive or enum, or have a listed definition, and every
            /// generic argument must pass as well. For example, Dictionary&lt;Guid,
            /// List&lt;X&gt;&gt; needs Guid, List&lt;&gt; and X to pass, and byte[] passes through
            /// byte.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }
                var definition = type.IsGenericType ? type.GetGenericTypeDefinition() : type;
                return (type.Assembly == typeof(ReportDescriptor).Assembly || type.IsPrimitive || type.IsEnum || NetTypes.Contains(definition))
                       && type.GetGenericArguments().All(IsAllowed);
            }
        }

        /// <summary>
        /// A null model means the shared instance. The same Report object added twice is ignored. A
        /// different report with the same Guid replaces the old one. The new report's dependants
        /// are linked to the existing elements before it is appended.
        /// </summary>
        private static void AddReportOnlyOnModel(Report report, NewGiocondaModel model,
                                                  Dictionary<Guid, GiocondaElement> elementosExistentes = null)
        {
            if (model == null)
            {
                model = GiocondaModel;
            }
            if (!model._reports.Contains(report))
            {
                var reporte = model._reports.FirstOrDefault(e => e.Guid == report.Guid);
                if (reporte != null)
                {
                    model._reports.Remove(reporte);
                }

                if (elementosExistentes == null)
                {
                    // Built after the old version was removed, so the report is not linked to
                    // elements that only the replaced version had. ToDictionary throws if two
                    // elements share a Guid.
                    elementosExistentes = model.GiocondaElements.ToDictionary(e => e.Guid, e1 => e1);
                }
                //Updateo las dependecias del informe
                report.UpdateDependents(elementosExistentes);

                //Creo los caninos y premolares que irian segun el informe.
                NewStructure.AddCaninosYPremolares(report);

                model._reports.Add(report);

            }
        }

        /// <summary>
        /// Changes the model in memory only; nothing is written to disk or sent to the server.
        /// </summary>
        public static void AddReportOnlyOnModelForMemoryUse(Report report)
        {
            AddReportOnlyOnModel(report, null);
        }

        /// <summary>
        /// Failure to create the folder is ignored, but a failed write propagates to the caller.
        /// The name "&lt;guid&gt;.rpt" matches what the folder loader and the server sync expect.
        /// </summary>
        private static void SaveReportOnDisk(Guid reportGuid, byte[] reportBytes)
        {
            #region SALVAR INFORME EN DISCO

            string reportPath = GetReportPath();
            try
            {
                if (!Directory.Exists(reportPath))
                {
                    Directory.CreateDirectory(reportPath);
                }
            }
            catch (Exception)
            {
            }

            string path = reportPath + reportGuid + ".rpt";
            try
            {
                File.WriteAllBytes(path, reportBytes);
            }
            catch (Exception)
            {
                throw;
            }

            #endregion
        }

        /// <summary>
        /// Reads the folder attribute of the "ReportsConfiguration" preference and makes sure it
        /// ends with a backslash. A leading single backslash makes it relative to the application
        /// property "RutaGioconda": "\Informes" becomes RutaGioconda + "Informes\". UNC paths such
        /// as "\\host\share" are left as they are.
        /// </summary>
        private static string GetReportPath()
        {
            string reportPath = Models.Preferences.EasyPreferences.Settings.GetNode("ReportsConfiguration").GetAttribute("folder");
            if (!reportPath.EndsWith("\\"))
            {
                reportPath += "\\";
            }
            if (reportPath.StartsWith("\\") && !reportPath.StartsWith("\\\\"))
            {
                // The property value is joined without a separator, so it must already end with
                // one.
                reportPath = (string)Application.Current.Properties["RutaGioconda"] + reportPath.Substring(1, reportPath.Length - 1);
            }
            return reportPath;
        }

        /// <summary>
        /// An unknown Guid does nothing. Otherwise the report leaves the model, its file is deleted
        /// and the server is told when a handler is set. The commons and images files are not
        /// rewritten.
        /// </summary>
        public static void DeleteReportAndSavelModel(Guid report)
        {
            var model = GiocondaModel;
            var aEliminar = model._reports.Where(e => e.Guid == report).FirstOrDefault();
            if (aEliminar != null)
            {
                DeleteReportOnlyFromModel(model, aEliminar);
                //Elimino el archivo del disco
                string reportPath = GetReportPath();
                string filePath = string.Format("{0}{1}.rpt", reportPath, report);
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                if (DeleteReportFromServer != null)
                {
                    DeleteReportFromServer(report + ".rpt");
                }
            }
        }

        private static void DeleteReportOnlyFromModel(NewGiocondaModel model, Report aEliminar)
        {
            model._reports.Remove(aEliminar);
        }
        #endregion    

       

        /// <summary>
        /// Excludes the VTO, STO and auxiliary lateral reports, but not the auxiliary frontal one.
        /// It also excludes any report with a sketch element that has both a superposition point
        /// and a superposition reference line set.
        /// </summary>
        public List<Report> GetNormalCurrentReports()
        {
            return _reports.Where(e => e.Guid != VTOGuid && e.Guid != STOGuid && e.Guid != AuxiliarLateralGuid && !e.GetDependants<SketchElement>().Any(e1 => e1.SuperpositionNewDistintivePoint != null && e1.SuperpositionReferenceLineDraw != null)).ToList();
        }







        #region Hash

        /// <summary>
        /// Binary-serializable holder for the commons descriptor lists and their version. Each
        /// property setter marks the object changed, so the next read of SerializedBytes serializes
        /// it again. Changing a list in place does not mark it changed: assign the property again.
        /// </summary>
        [Serializable]
        public sealed class CommonsDataForSerialize
        {
            private DateTime _version;
            private List<NewDistinctivePointDescriptor> _points;
            private List<NewStructureDescriptor> _structures;
            private List<NewGuideLineDescriptor> _guideLines;
            private List<MeasureDescriptor> _measures;
            private List<NewImageTypeDescriptor> _newImageTypes;

            public DateTime Version
            {
                get
                {
                    return _version;
                }
                set
                {
                    _version = value;
                    _changed = true;
                }
            }

            public List<NewDistinctivePointDescriptor> Points
            {
                get
                {
                    return _points;
                }
                set
                {
                    _points = value;
                    _changed = true;
                }
            }

            public List<NewStructureDescriptor> Structures
            {
                get
                {
                    return _structures;
                }
                set
                {
                    _structures = value;
                    _changed = true;
                }
            }

            public List<NewGuideLineDescriptor> GuideLines
            {
                get
                {
                    return _guideLines;
                }
                set
                {
                    _guideLines = value;
                    _changed = true;
                }
            }

            public List<MeasureDescriptor> Measures
            {
                get
                {
                    return _measures;
                }
                set
                {
                    _measures = value;
                    _changed = true;
                }
            }

            public List<NewImageTypeDescriptor> NewImageTypes
            {
                get
                {
                    return _newImageTypes;
                }
                set
                {
                    _newImageTypes = value;
                    _changed = true;
                }
            }

            /// <summary>
            /// Excluded from serialization, so a deserialized copy never carries the change flag or
            /// the cached bytes.
            /// </summary>
            [NonSerialized]
            private bool _changed = false;

            [NonSerialized]
            private byte[] _bytes;

            /// <summary>
            /// Reading serializes the whole object only when nothing is cached or a setter ran.
            /// Writing deserializes the bytes, copies the fields and keeps the given bytes as the
            /// cache, so GetHash hashes exactly the bytes that were read. Null clears the cache and
            /// leaves the fields as they are.
            /// </summary>
            public byte[] SerializedBytes
            {
                get
                {
                    if (_bytes == null || _changed)
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        MemoryStream stream = new MemoryStream();
                        formatter.Serialize(stream, this);
                        _bytes = stream.ToArray();
                    }
                    return _bytes;
                }
                set
                {
                    _bytes = value;
                    if (_bytes == null) return;
                    var formatter = new BinaryFormatter();
                    var stream = new MemoryStream(_bytes);
                    var imagesForSerialize = (CommonsDataForSerialize)formatter.Deserialize(stream);
                    _points = imagesForSerialize._points;
                    _structures = imagesForSerialize._structures;
                    _measures = imagesForSerialize._measures;
                    _guideLines = imagesForSerialize._guideLines;
                    _newImageTypes = imagesForSerialize._newImageTypes;
                    _version = imagesForSerialize._version;
                    _changed = false;
                }
            }

            /// <summary>
            /// The version is part of the serialized bytes, so stamping a new Version changes the
            /// hash even when the lists are unchanged.
            /// </summary>
            public string GetHash()
            {
                return SerializedBytes.HashString();
            }
        }

        /// <summary>
        /// Same caching and hashing scheme as CommonsDataForSerialize, holding a map of image type
        /// Guid to image bytes.
        /// </summary>
        [Serializable]
        private sealed class ImagesForSerialize
        {
            private DateTime _version;
            private Dictionary<Guid, byte[]> _images;

            public DateTime Version
            {
                get
                {
                    return _version;
                }
                set
                {
                    _version = value;
                    _changed = true;
                }
            }

            public Dictionary<Guid, byte[]> Images
            {
                get
                {
                    return _images;
                }
                set
                {
                    _images = value;
                    _changed = true;
                }
            }

            [NonSerialized]
            private bool _changed = false;

            [NonSerialized]
            private byte[] _bytes;

            public byte[] SerializedBytes
            {
                get
                {
                    if (_bytes == null || _changed)
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        MemoryStream stream = new MemoryStream();
                        formatter.Serialize(stream, this);
                        _bytes = stream.ToArray();
                    }
                    return _bytes;

                }
                set
                {
                    _bytes = value;
                    if (_bytes == null) return;
                    var formatter = new BinaryFormatter();
                    var stream = new MemoryStream(_bytes);
                    var imagesForSerialize = (ImagesForSerialize)formatter.Deserialize(stream);
                    _images = imagesForSerialize._images;
                    _version = imagesForSerialize._version;
                    _changed = false;
                }
            }

            public string GetHash()
            {
                return SerializedBytes.HashString();
            }
            
        }

        /// <summary>
        /// Used as file names in the report folder, as keys on the server and, without ".dat", as
        /// embedded resource names.
        /// </summary>
        public const string CommonsDataFileName = "commonsdata.dat";
        public const string ImagesDataFileName = "imagesdata.dat";

        /// <summary>
        /// Compares the hash of the images rebuilt from the model with the cached or on-disk hash.
        /// When they differ, it writes and uploads them with a new version and returns true. A
        /// missing file has a null hash, so it always saves.
        /// </summary>
        private static bool SaveImagesDataIfNeeded()
        {
            ImagesForSerialize images = GetImagesFromModel();

            var imageHash = images.GetHash();
            //Chequeo si los hash de las imagenes son iguales y guardo el archivo.
            if (imageHash != GetImagesHash())
            {
                SaveImagesData(images, true);
                return true;
            }
            return false;
        }

        private static ImagesForSerialize GetImagesFromModel()
        {
            // Ordered by Guid so the same image set always serializes in the same order.
            // ToDictionary throws if two image types share a Guid.
            Dictionary<Guid, byte[]> images = GiocondaModel.GetElements<NewImageType>().OrderBy(e => e.Guid).ToDictionary(e => e.Guid, e => e.GetOriginalBytesForSaveIntoReport());
            // Reuses the stored version, so an unchanged image set reproduces the stored bytes and
            // the same hash.
            return new ImagesForSerialize { Images = images, Version = GetImagesVersion() };
        }

        /// <summary>
        /// Same check as SaveImagesDataIfNeeded, applied to the commons rebuilt from the model.
        /// </summary>
        private static bool SaveCommonsDataIfNeeded()
        {
            bool result = false;
            CommonsDataForSerialize commons = GetCommonsFromModel();

            var hash = commons.GetHash();
            if (hash != GetCommonsHash())
            {
                SaveCommonsData(commons, true);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Each descriptor list is ordered by Guid so the bytes and hash do not depend on report
        /// load order. The stored version is reused for the same reason.
        /// </summary>
        private static CommonsDataForSerialize GetCommonsFromModel()
        {
            List<NewDistinctivePointDescriptor> puntosDescriptor =
                GiocondaModel.DistinctivePoints.OrderBy(e => e.Guid).Select(NewDistinctivePointDescriptor.DescriptorFromObject).ToList();
            List<NewStructureDescriptor> estructurasDescriptor =
                GiocondaModel.NewStructures.OrderBy(e => e.Guid).Select(NewStructureDescriptor.DescriptorFromObject).ToList();
            List<MeasureDescriptor> medidasDescriptor =
                GiocondaModel.Measures.OrderBy(e => e.Guid).Select(MeasureDescriptor.DescriptorFromObject).ToList();
            List<NewGuideLineDescriptor> lineasGuiasDescriptor =
                GiocondaModel.GetElements<NewGuideLine>().OrderBy(e => e.Guid).Select(NewGuideLineDescriptor.DescriptorFromObject).ToList();
            List<NewImageTypeDescriptor> newImageTypes = GiocondaModel.GetElements<NewImageType>().OrderBy(e => e.Guid).Select(NewImageTypeDescriptor.DescriptorFromObject).ToList();

            CommonsDataForSerialize result = new CommonsDataForSerialize
            {
                Points = puntosDescriptor,
                Structures = estructurasDescriptor,
                GuideLines = lineasGuiasDescriptor,
                Measures = medidasDescriptor,
                NewImageTypes = newImageTypes,
                Version = GetCommonsVersion()
            };
            return result;
        }

        /// <summary>
        /// With saveIntoServer, a new version is stamped before the bytes are read, which
        /// reserializes the object and changes its hash. The file is written, uploaded when a
        /// handler is set, and the cached hash and version are updated so later comparisons skip
        /// reading the disk.
        /// </summary>
        private static void SaveCommonsData(CommonsDataForSerialize commons, bool saveIntoServer)
        {
            var reportPath = GetReportPath();

            if (!Directory.Exists(reportPath))
            {
                Directory.CreateDirectory(reportPath);
            }

            if (saveIntoServer)
                commons.Version = DateTime.Now;

            File.WriteAllBytes(reportPath + CommonsDataFileName, commons.SerializedBytes);

            var hash = commons.GetHash();
            if (saveIntoServer && SetReportFromServer != null)
            {
                SetReportFromServer(commons.SerializedBytes, CommonsDataFileName, commons.Version, hash);
            }

            _commonHash = hash;
            _commonVersion = commons.Version;

        }

        /// <summary>
        /// Null until first read or after ClearModel; GetCommonsHash then fills it from the file.
        /// </summary>
        private static string _commonHash;

        /// <summary>
        /// Reads the file lazily and stays null when there is no commons file.
        /// </summary>
        public static string GetCommonsHash()
        {
            if (string.IsNullOrWhiteSpace(_commonHash))
            {
                SetCommonsValues();
            }

            return _commonHash;
        }

        private static DateTime? _commonVersion;

        /// <summary>
        /// With no commons file, it returns the current time, so the value differs on each call.
        /// </summary>
        public static DateTime GetCommonsVersion()
        {
            if (_commonVersion == null)
            {
                SetCommonsValues();
            }

            return _commonVersion ?? DateTime.Now;
        }

        /// <summary>
        /// Leaves both caches untouched when the folder or the file is missing.
        /// </summary>
        private static void SetCommonsValues()
        {
            string reportPath = GetReportPath();
            if (Directory.Exists(reportPath))
            {
                if (File.Exists(reportPath + CommonsDataFileName))
                {
                    var commonBytes = File.ReadAllBytes(reportPath + CommonsDataFileName);
                    CommonsDataForSerialize commons = new CommonsDataForSerialize { SerializedBytes = commonBytes };
                    _commonHash = commons.GetHash();
                    _commonVersion = commons.Version;
                }
            }
        }

        /// <summary>
        /// Same steps as SaveCommonsData, applied to the images file and its caches.
        /// </summary>
        private static void SaveImagesData(ImagesForSerialize images, bool saveIntoServer)
        {
            string reportPath = GetReportPath();

            if (!Directory.Exists(reportPath))
            {
                Directory.CreateDirectory(reportPath);
            }

            if (saveIntoServer)
                images.Version = DateTime.Now;

            File.WriteAllBytes(reportPath + ImagesDataFileName, images.SerializedBytes);

            var hash = images.GetHash();
            if (saveIntoServer && SetReportFromServer != null)
            {
                SetReportFromServer(images.SerializedBytes, ImagesDataFileName, images.Version, hash);
            }
            _imagesHash = hash;
            _imagesVersion = images.Version;
        }
        private static string _imagesHash;

        /// <summary>
        /// Reads the file lazily and stays null when there is no images file.
        /// </summary>
        public static string GetImagesHash()
        {
            if (string.IsNullOrWhiteSpace(_imagesHash))
            {
                SetImagesValues();
            }

            return _imagesHash;
        }

        private static DateTime? _imagesVersion;

        /// <summary>
        /// With no images file, it returns the current time, so the value differs on each call.
        /// </summary>
        public static DateTime GetImagesVersion()
        {
            if (_imagesVersion == null)
            {
                SetImagesValues();
            }

            return _imagesVersion ?? DateTime.Now;
        }

        /// <summary>
        /// The file name is passed as a search pattern; having no wildcards, it matches at most the
        /// one images file. Leaves both caches untouched when nothing is found.
        /// </summary>
        private static void SetImagesValues()
        {
            string reportPath = GetReportPath();
            if (Directory.Exists(reportPath))
            {
                DirectoryInfo info = new DirectoryInfo(reportPath);

                FileInfo commonFile = info.GetFiles(ImagesDataFileName).FirstOrDefault();
                if (commonFile != null)
                {
                    var imagesBytes = File.ReadAllBytes(commonFile.FullName);
                    ImagesForSerialize images = new ImagesForSerialize { SerializedBytes = imagesBytes };
                    _imagesHash = images.GetHash();
                    _imagesVersion = images.Version;
                }
            }

        }

        #endregion


        /// <summary>
        /// Reloads from the configured source without any server check.
        /// </summary>
        public static void RestoreModelFromDisk()
        {
            ReloadNewGiocondaModel();
        }
        /// <summary>
        /// Leaves the model with no reports, holding only the fixed points and structures that
        /// ClearModel registers.
        /// </summary>
        public static void ClearCurrentModel()
        {
            ClearModel();
        }

        #endregion
    }
}

/*
 * Acts as the controller behind the main window. It builds each screen on request, stores cases,
 * reports and images either on disk or on the remote store reached through GestionaRequest, and
 * reports progress for uploads that run in the background. The constructor first points static
 * hooks on model classes (CalibratedImage, Converts, NewGiocondaModel, Ficha, EdVisorImagenes) at
 * methods of this class. It then creates the window with Save and MainWindowLoadPanel as callbacks
 * and shows the first panel. Under the ConsultaGratuita licence, reports, cases and images go to
 * the server: synchronous calls for reads and deletes, asynchronous ones for uploads. Pending
 * uploads are tracked in dictionaries keyed by request, and a click-through popup stays pinned to
 * the window's top-right corner until every upload has finished.
 */
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.CephConfigModule;
using Zenvidor.Panacea.Gioconda.Editing;
using Zenvidor.Panacea.Gioconda.ReportResources;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.LicenseLinkService;
using Zenvidor.Panacea.Gioconda.LicenseLinkService.ServiceLicenseReference;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Converters;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.ReporterModule;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Drawing;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Zenvidor.Panacea.Gioconda.GestionaLinkService;
using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;
using Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService;
using Zenvidor.Panacea.Gioconda.Modules.PreferencesModulesMaster;
using Visibility = System.Windows.Visibility;
using Image = System.Windows.Controls.Image;
using System.Text;
using Colors = System.Windows.Media.Colors;
using Color = System.Windows.Media.Color;
using Brushes = System.Windows.Media.Brushes;
using Point = System.Windows.Point;
using System.Windows.Forms;
using System.Windows.Interop;

using TreeViewItem = System.Windows.Controls.TreeViewItem;
using MessageBoxResult = System.Windows.MessageBoxResult;
using MessageBoxButton = System.Windows.MessageBoxButton;
using CustomMessage = System.Windows.CustomMessage;
using CheckBox = System.Windows.Controls.CheckBox;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;
using Exception = System.Exception;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Case = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Case;
using Study = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Study;
using StudyState = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.StudyState;
using CalibratedImage = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.CalibratedImage;
using Treatment = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Treatment;
using Gio = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Gio;

namespace Zenvidor.Panacea.Gioconda
{
    public partial class MainMaster
    {
        #region static

        /// <summary>
        /// Win32 helpers for changing a window's extended style through user32 P/Invoke.
        /// </summary>
        public static class WindowsServices
        {
            /// <summary>
            /// Extended-style bit that lets mouse input fall through the window to whatever lies
            /// beneath it.
            /// </summary>
            const int WS_EX_TRANSPARENT = 0x00000020;
            /// <summary>
            /// Index passed to GetWindowLong/SetWindowLong to select the extended window style.
            /// </summary>
            const int GWL_EXSTYLE = (-20);

            [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
            static extern int GetWindowLong(IntPtr hwnd, int index);

            [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
            static extern int SetWindowLong(IntPtr hwnd, int index, int newStyle);

            /// <summary>
            /// Makes the window behind hwnd ignore mouse input. It reads the current extended style
            /// and ORs in WS_EX_TRANSPARENT, so every other style bit is kept. ShowServerSaving
            /// uses it for the notification popup so the popup never blocks clicks on the main
            /// window.
            /// </summary>
            public static void SetWindowExTransparent(IntPtr hwnd)
            {
                int extendedStyle = GetWindowLong(hwnd, GWL_EXSTYLE);
                SetWindowLong(hwnd, GWL_EXSTYLE, extendedStyle | WS_EX_TRANSPARENT);
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Builds the main window and opens the first panel. The static hooks are assigned before
        /// the window exists, so any model code the window triggers already reaches these handlers.
        /// Under the ConsultaGratuita licence, the report load, save, delete and hash hooks are
        /// pointed at the server methods below. Under any other licence they stay as they were.
        /// initPanel may be overridden when the command line yields a case.
        /// </summary>
        public MainMaster(PanelesVentanas initPanel)
        {
            // CalibratedImage asks CalibratedImageMaster for image bytes through this static
            // delegate, whatever the licence.
            CalibratedImage.GetBytesEvent = CalibratedImageMaster.GetBytes;

            EdVisorImagenes.GetFichas = Functions.GetFichas;
            Ficha.SetOriginalImageIntoClipboard += Ficha_SetOriginalImageIntoClipboard;
            
            // Lets Converts obtain a report's bytes, version and hash from
            // GetReportValuesForSaveInBdd.
            Converts.GetReportValues = GetReportValuesForSaveInBdd;
            // The model's configurations are those saved in the configuration editor this session.
            NewGiocondaModel.GetLocalConfiguration = () => GiocondaMainWindow._nuevasConfiguraciones ?? new List<Models.NewTaxonomy.Configuration>();
            if (App.TipoLicencia != null && App.TipoLicencia.Value == LicenseType.ConsultaGratuita)
            {
                NewGiocondaModel.GetReportsFromServer = getReportsFromServer;
                NewGiocondaModel.SetReportFromServer = setReportFromServer;
                NewGiocondaModel.GetDictionaryHashesFromServer = getHashesFromServer;
                NewGiocondaModel.DeleteReportFromServer = deleteReportFromServer;
                Converts.IsSameAsCurrentReport = IsSameAsCurrentReport;
                Converts.IsSameAsCurrentConfiguration = IsSameAsCurrentConfiguration;
                Converts.FillReportsBytes = FillReportsBytes;
                InfoPaciente.InvitarSalud += new InvitarSaludHandler(InfoPaciente_InvitarSalud);
            }
            // Case serialization pulls full original image bytes through this hook by default.
            // Save swaps it temporarily when uploading to the server.
            CalibratedImage.GetOrignalBytesForSaveIntoGioEvent = CalibratedImageMaster.GetOrignalBytesForSaveIntoGioFullImages;

            string nombreCarpetaForGiocondaInGestiona = Functions.GetNameFromLicense(App.TipoLicencia);

            string titleWindow = "Gioconda OrthoCeph - " + nombreCarpetaForGiocondaInGestiona + " " + App.FileVersion;
            // Save is passed as the window's save callback and MainWindowLoadPanel as the factory
            // the window calls whenever a panel must be shown.
            Window = new GiocondaMainWindow(Save, null, titleWindow, null, MainWindowLoadPanel, null)
            {
                IsLockedDatosPaciente = false,
            };

            // Set before Show so the application treats this window as its main window from the
            // start.
            Application.Current.MainWindow = Window;

            Window.AutoSave += MainWindowAutoSave;
            GiocondaMenu.ParentWindow = Window;
            Window.Show();
            Window.SaveAsClick += SaveAsClick;

            // The startup arguments are read from Application properties, so they must have been
            // stored under "args" before this runs.
            string[] args = (string[]) Application.Current.Properties["args"];

            // When ProcessArgs builds a case from the arguments, that case is loaded and the
            // editor panel replaces the requested initial panel. A start stopped on licence
            // registration reads no case from them.
            var caso = initPanel == PanelesVentanas.RegistroLicencia ? null : Functions.ProcessArgs(args);
            if (caso != null)
            {
                Window.Case = caso;
                initPanel = PanelesVentanas.MenuEditorCaso; 
            }
            else
            {
                // Under licences other than ConsultaGratuita, an existing file named in the second
                // argument only records its folder as LastGioFolder in the settings, so file
                // dialogs start there. The file itself is not opened here.
                if (App.TipoLicencia != LicenseType.ConsultaGratuita && args.Length > 1)
                {
                    if (File.Exists(args[1]))
                    {
                        string directory = System.IO.Path.GetDirectoryName(args[1]);
                        EasyPreferences.Settings.GetNode("Folders").SetAttribute("LastGioFolder", directory);
                    }
                }
            }
            Window.ShowPanel(initPanel);
        }

        /// <summary>
        /// Runs on "save as" and registers the case with LicenseServiceCaller whenever any licence
        /// type is set.
        /// </summary>
        private void SaveAsClick(object sender)
        {
            if (App.TipoLicencia != null)
            {
                LicenseServiceCaller.RegistrarGio(Window.Case);
            }
        }


        /// <summary>
        /// Handles the patient-info invite request. It sends one synchronous GET to the proxy
        /// handler with the patient id and the escaped mail text, with a 10-second timeout, while a
        /// loading window is shown. The request result is not examined.
        /// </summary>
        void InfoPaciente_InvitarSalud(Guid gestionaIdPaciente,string text)
        {
            Cargando.MostrarVentanaCargando("Generado contraseña y enviando mail de aviso...");

            GestionaRequest gestionaRequest = new GestionaRequest(10000)
            {
                GiocondaExtendURL = "Comunes/SyncProxyAccess.ashx",
                Verb = "GET"
            };


            // Uri.EscapeDataString keeps characters such as '@' or '&' in the mail text from
            // breaking the query string.
            gestionaRequest.StartSyncRequest("?type=setPassAccesoSalud20&IdPaciente=" + gestionaIdPaciente + "&Mail=" + Uri.EscapeDataString(text), null, typeof(string));
            
            Cargando.OcultarVentanaCargando();
        }


        /// <summary>
        /// Copies an image to the clipboard. When an id is given, the passed bitmap is replaced by
        /// the full original bytes decoded from CalibratedImageMaster. With an empty or null id,
        /// the bitmap supplied by the caller is copied unchanged.
        /// </summary>
        void Ficha_SetOriginalImageIntoClipboard(string id, BitmapSource bitmapSource)
        {            
            if (!string.IsNullOrEmpty(id))
            {
                var bytes = CalibratedImageMaster.GetBytes(id);
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.StreamSource = new MemoryStream(bytes);
                image.EndInit();

                bitmapSource = image;
            }

            Clipboard.SetImage(bitmapSource);
        }

        #region Gestiona

        /// <summary>
        /// Folder name searched for and, if missing, created on the server to hold report files.
        /// </summary>
        private const string NombreCarpetaForGiocondaInGestiona = "Gioconda";
        /// <summary>
        /// Cache for the report folder id, shared by all instances because it is static.
        /// </summary>
        private static int? _idCarpetaReports;
        /// <summary>
        /// Lazily resolves the report folder id. Only a successful lookup is cached. When
        /// GetDirectoryIdForReports returns null, the next access calls the server again.
        /// </summary>
        private static int? IdCarpetaReports
        {
            get
            {
                if (!_idCarpetaReports.HasValue)
                {
                    _idCarpetaReports = GetDirectoryIdForReports();
                }
                return _idCarpetaReports;
            }
        }

        /// <summary>
        /// Finds the system folder that stores report files. The server returns a non-negative id
        /// when the folder exists and -1 when it does not. In the second case a private system
        /// folder is created with parent id 1, and the id returned by that call is used. Any other
        /// reply, or a failed creation, shows an error, and the method returns null or the unusable
        /// value it received.
        /// </summary>
        private static int? GetDirectoryIdForReports()
        {
            int? result = null;
            GestionaRequest gestionaRequest = new GestionaRequest(30000);
            
            object res = gestionaRequest.StartSyncRequest("GetCarpetaSistema", new object[] { NombreCarpetaForGiocondaInGestiona }, typeof(int));

            if (res is int && (int)res > -1)
            {
                result = (int)res;
            }
            else if (res is int && (int)res == -1)
            {
                //No se ha encontrado la carpeta de reporters, la creamos.
                var descriptor = new CarpetaAlmacenFicherosDescriptor
                {
                    EsPublica = false,
                    CarpetaType = TipoCarpetaType.sistema,
                    IdCarpetaAlmacenFichero = -1,
                    IdMembershipCreadorCarpeta = GestionaRequest.GetProfesionalLogadoId,
                    IdCarpetaAlmacenFicheroPadre = 1,
                    IdPropietarioCarpeta = null,
                    NombreCarpeta = NombreCarpetaForGiocondaInGestiona
                };
                // The creation reply is cast with "as int?", so any non-int reply becomes null and
                // triggers the error message below.
                result = gestionaRequest.StartSyncRequest("SetCarpetaAlmacenFichero", new object[] { descriptor }, typeof(int)) as int?;
                if (result==null || result.Value<=0)
                {
                    CustomMessage.ShowGestionaError("crear la jerarquía necesaria para guardar sus cefalometrías ", res);
                }
            }
            else
            {
                CustomMessage.ShowGestionaError("cargar carpeta para el guardado de sus cefalometrías ", res);
            }
            return result;
        }

        /// <summary>
        /// Downloads the named report files in one synchronous call and returns them keyed by file
        /// title. The timeout grows with the request: three file names allow 90000 ms. The method
        /// returns null when the folder id is unavailable or the reply has an unexpected type. A
        /// server exception is rethrown to the caller, and the finally block still hides the
        /// loading window. Two files with the same title make Dictionary.Add throw.
        /// </summary>
        private static Dictionary<string, byte[]> getReportsFromServer(List<string> filenames)
        {
            Dictionary<string, byte[]> result = null;
            Cargando.MostrarVentanaCargando("Cargando configuración cefalométrica desde el servidor...");

            try
            {
                if (IdCarpetaReports.HasValue)
                {
                    GestionaRequest gestionaRequest = new GestionaRequest(filenames.Count * 30000);
                    object res = gestionaRequest.StartSyncRequest("GetFilesByIdCarpeta", new object[] { IdCarpetaReports.Value, filenames.ToArray(), false }, typeof(List<FicheroDescriptor>));

                    if (res is List<FicheroDescriptor>)
                    {
                        result = new Dictionary<string, byte[]>();
                        var ficheros = res as List<FicheroDescriptor>;
                        foreach (FicheroDescriptor fichero in ficheros)
                        {
                            result.Add(fichero.TituloFichero, fichero.BinaryFile);
                        }
                    }
                    else if (res is Exception)
                    {
                        throw res as Exception;
                    }
                }
            }
            finally
            {
                Cargando.OcultarVentanaCargando();
            }
            return result;
        }

        /// <summary>
        /// Deletes one report file by name from the report folder. Anything other than a true reply
        /// shows an error. Exceptions are logged, not rethrown, so callers cannot tell success from
        /// failure.
        /// </summary>
        public void deleteReportFromServer(string name)
        {
            Cargando.MostrarVentanaCargando("Borrando configuración cefalométrica del servidor...");

            try
            {
                if (IdCarpetaReports.HasValue)
                {
                    GestionaRequest gestionaRequest = new GestionaRequest(10000);
                    object res = gestionaRequest.StartSyncRequest("DeleteFicheroByNombreIdCarpeta", new object[] { name, IdCarpetaReports.Value }, typeof(bool));

                    if (res is bool && (bool)res)
                    {
                        //OK
                    }
                    else
                    {
                        CustomMessage.ShowGestionaError("borrar configuración cefalométrica ", res);
                    }
                }
            }
            catch (Exception e)
            {
                GenericLog<Gioconda.Commons.Log>.AddException(e, -1001, "Excepción al cargar reports desde Gestiona");
            }
            finally
            {
                Cargando.OcultarVentanaCargando();
            }
        }

        /// <summary>
        /// Starts an asynchronous upload of one report and returns at once, before the upload
        /// finishes. The file description carries the hash of the bytes, which is what
        /// getHashesFromServer later reads back. A pending upload for the same name is aborted
        /// first, so only the newest bytes remain queued. The request is recorded in
        /// _requestsForSaveReportAndNames so SavedReportInGestiona can tell when the last upload
        /// has ended. If the report folder id is unresolved, IdCarpetaReports.Value throws, and the
        /// exception is logged.
        /// </summary>
        public bool setReportFromServer(byte[] bytes, string name, DateTime version, string hash = null)
        {
            bool result = false;

            Cargando.MostrarVentanaCargando("Guardando configuraciones cefalométricas...");
            try
            {
                // Shows the click-through progress popup before the upload starts. The popup stays
                // visible until SavedReportInGestiona sees no pending uploads.
                ShowServerSaving();
                var fileDesc = new FicheroDescriptor
                {
                    BinaryFile = bytes,
                    DescripcionFichero = GlobalCommonFunctions.HashString(bytes),
                    FechaAltaFichero = DateTime.Now,
                    FechaFichero = DateTime.Now,
                    IdCarpetaAlmacenFichero = IdCarpetaReports.Value,
                    IdFichero = -1,
                    IdMembershipCreadorFichero = GestionaRequest.GetProfesionalLogadoId,
                    NivelMaximoAccesoJerarquiaRol = 0,
                    TamanyoFichero = bytes.Length,
                    TipoFichero = FicheroType.dato,
                    TituloFichero = name
                };
                GestionaRequest gestionaRequest;

                if (_requestsForSaveReportAndNames.ContainsValue(name))
                {
                    GestionaRequest toAbort =
                        _requestsForSaveReportAndNames.FirstOrDefault(e => e.Value == name).Key;
                    toAbort.Abort();
                }

                // Marks the model as busy uploading. SavedReportInGestiona clears the flag once
                // the dictionary is empty.
                NewGiocondaModel.IsUploadingReports = true;
                gestionaRequest = new GestionaRequest(60000);
                // The callback is dispatched on the popup's dispatcher, so SavedReportInGestiona
                // can touch the popup directly.
                gestionaRequest.StartRequest("SetFicheroOverrideByName", new object[] { fileDesc }, SavedReportInGestiona, typeof(int), _popupForNotify.Dispatcher);

                _requestsForSaveReportAndNames.Add(gestionaRequest, name);

            }
            catch (Exception e)
            {
                GenericLog<Gioconda.Commons.Log>.AddException(e, -1001, "Excepción al guardar reports en Gestiona");
            }
            finally
            {
                Cargando.OcultarVentanaCargando();
            }
            return result;
        }

        /// <summary>
        /// Pending report uploads mapped to their report names. It is used to abort an older upload
        /// of the same name and to detect when all uploads are done.
        /// </summary>
        private readonly Dictionary<GestionaRequest, string> _requestsForSaveReportAndNames = new Dictionary<GestionaRequest, string>();
  
        /// <summary>
        /// Notification window shown during background uploads. It is created once with this
        /// controller and reused through Show and Hide.
        /// </summary>
        private PopupForNotify _popupForNotify = new PopupForNotify();
        /// <summary>
        /// Shows the notification popup. The first time only, it subscribes to the window's size,
        /// move and state events, positions the popup, and makes it click-through. The handle is
        /// read after Show because WindowInteropHelper returns a zero handle for a window that has
        /// not been created yet.
        /// </summary>
        private void ShowServerSaving()
        {
            _popupForNotify.Show();
            if (!_isFirstTimeShowPopup)
            {
                _isFirstTimeShowPopup = true;
                Window.SizeChanged += Window_SizeChanged;
                Window.LocationChanged += Window_LocationChanged;
                Window.StateChanged += Window_StateChanged;
                Window_StateChanged(null,null);
                IntPtr handle = new WindowInteropHelper(_popupForNotify).Handle;
                WindowsServices.SetWindowExTransparent(handle);
            }
        }

        /// <summary>
        /// Places the popup 3 pixels in from the top-right corner. When the window is minimized or
        /// maximized, the reference is the working area of its screen: a width of 1920 and a popup
        /// 300 wide give Left = 1617. Otherwise the reference is the window's own top-right corner.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (Window.WindowState == WindowState.Minimized || Window.WindowState == WindowState.Maximized)
            {
                System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(Window).Handle);
                _popupForNotify.Left = screen.WorkingArea.Width - _popupForNotify.Width - 3;
                _popupForNotify.Top = 3;
            }
            else
            {
                _popupForNotify.Left = Window.Left + Window.ActualWidth - _popupForNotify.Width - 3;
                _popupForNotify.Top = Window.Top + 3;
            }
            _popupForNotify.IsHitTestVisible = true;
            _popupForNotify.Background = Brushes.Transparent;          
        }

        /// <summary>
        /// Keeps the popup pinned to the window's top-right corner while the window moves.
        /// </summary>
        void Window_LocationChanged(object sender, EventArgs e)
        {
            _popupForNotify.Left = Window.Left + Window.ActualWidth - _popupForNotify.Width - 3;
            _popupForNotify.Top = Window.Top + 3;
        }

        /// <summary>
        /// Repositions the popup on resize with the same top-right rule as the move handler.
        /// </summary>
        void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {         
            _popupForNotify.Left = Window.Left + Window.Width - _popupForNotify.Width - 3;
            _popupForNotify.Top = Window.Top + 3;
        }

        /// <summary>
        /// Becomes true after the first ShowServerSaving, so the window event handlers are attached
        /// only once.
        /// </summary>
        private bool _isFirstTimeShowPopup = false;

        /// <summary>
        /// Completion callback for report uploads. It removes the finished request, and when none
        /// remain it hides the popup and clears IsUploadingReports. Any non-int reply is reported
        /// as an error. Removal happens first, so even a failed upload no longer counts as pending.
        /// </summary>
        private void SavedReportInGestiona(GestionaRequest gestionaRequest, object result)
        {
            _requestsForSaveReportAndNames.Remove(gestionaRequest);
            
            if (!_requestsForSaveReportAndNames.Any())
            {
                _popupForNotify.Hide();
                NewGiocondaModel.IsUploadingReports = false;
            }

            if (!(result is int))
            {
                CustomMessage.ShowGestionaError("guardar las cefalometrías ", result);
            }

        }

        /// <summary>
        /// Returns report titles mapped to their stored description, which setReportFromServer
        /// fills with the hash of the file bytes. It requests files matching "rpt" and "dat". It
        /// returns null when the folder id is unavailable or the reply has an unexpected type, and
        /// it rethrows a server exception. A duplicate title makes Dictionary.Add throw.
        /// </summary>
        private static Dictionary<string, string> getHashesFromServer()
        {
            Dictionary<string, string> result = null;
            Cargando.MostrarVentanaCargando("Comprobando configuraciones cefalométricas del servidor y locales...");

            try
            {
                if (IdCarpetaReports.HasValue)
                {
                    GestionaRequest gestionaRequest = new GestionaRequest(20000);
                    object res = gestionaRequest.StartSyncRequest("GetFilesByIdCarpeta", new object[] { IdCarpetaReports.Value, new[] { "rpt", "dat" }, true }, typeof(List<FicheroDescriptor>));

                    if (res is List<FicheroDescriptor>)
                    {
                        result = new Dictionary<string, string>();
                        var ficheros = res as List<FicheroDescriptor>;
                        foreach (FicheroDescriptor fichero in ficheros)
                        {
                            result.Add(fichero.TituloFichero, fichero.DescripcionFichero);
                        }
                    }
                    else if (res is Exception)
                    {
                        throw res as Exception;
                    }
                }
            }
            finally
            {
                Cargando.OcultarVentanaCargando();
            }

            return result;
        }
        #endregion

        /// <summary>
        /// The main window this controller drives. It is set once in the constructor.
        /// </summary>
        public GiocondaMainWindow Window { get; private set; }

        /// <summary>
        /// Factory the window calls to build a panel. It returns the new menu, or null when a
        /// precondition fails or the panel value has no case here. A loading window covers the
        /// whole construction. Several panels read custom, and its expected type depends on the
        /// panel: Case, List of Study, Dictionary, string or an object with Estudios and Report
        /// properties.
        /// </summary>
        private GiocondaMenu MainWindowLoadPanel(PanelesVentanas panel, object custom)
        {
            Cargando.MostrarVentanaCargando("Cargando...");

            GiocondaMenu result = null;

            switch (panel)
            {
                case PanelesVentanas.MenuInicial:
                case PanelesVentanas.PanelAccion:   // first panel of the evaluation edition
                case PanelesVentanas.Sesion:        // after signing in to the remote store
                case PanelesVentanas.MenuPrincipal: // back from the open-cases screen
                    result = CreateMenuInicial();
                    break;
                case PanelesVentanas.MenuCefalometria:
                case PanelesVentanas.MenuReCefalometria:
                    // Tracing needs a main radiograph. Without one the user is warned and sent to
                    // image selection, and this call returns null.
                    if (Window.Case.ActiveStudy.GetMainImage() == null)
                    {
                        CustomMessage.Show("Falta Rx principal",
                            "Debe seleccionar una Rx para realizar la cefometría", MessageBoxButton.OK);
                        GiocondaMenu.ShowOtherPanel(false, PanelesVentanas.MenuSeleccionImagenesEstudio, Window.Case.ActiveStudy);
                        break;
                    }
                    result = CreateEditorMenu(custom, result);
                    break;
                case PanelesVentanas.MenuConfiguracionAplicacion:
                case PanelesVentanas.MenuConfiguracionAplicacionInicial:
                    MenuPreferencesMaster menuPreferencesMaster = new MenuPreferencesMaster(Window);
                    result = menuPreferencesMaster.MenuPreferencesCommon;
                    break;

                case PanelesVentanas.MenuNuevoEstudio:
                    // A new study starts with no configuration, and superposition will return to
                    // the case editor.
                    Window.Configuration = null;
                    SuperposicionImage.PanelVovler = PanelesVentanas.MenuEditorCaso;
                    if (App.TipoLicencia == LicenseType.ConsultaGratuita)
                    {
                        // ConsultaGratuita opens the server-backed new-case screen. Other licences
                        // get the local one, which receives custom as the Case.
                        result = new AbrirNuevoGestiona(Window, EasyPreferences.Settings.GetNode<EasyPreferences.LogoSettings>().DatosPrescriptor);
                    }
                    else
                    {
                        result = new AbrirNuevoMaster(Window, (Case)custom, EasyPreferences.Settings.GetNode<EasyPreferences.LogoSettings>().DatosPrescriptor);
                    }
                    break;
                case PanelesVentanas.MenuImportarCasos:
                    // Importing clears the active study first. Imported images are stored through
                    // SetCalibrateImage.
                    Window.ActiveStudy = null;
                    var importarEstudiosGio = new ImportarEstudiosGio(Window.Case, Window);
                    importarEstudiosGio.SetCalibrateImage = SetCalibrateImage;
                    result = importarEstudiosGio;
                    break;
                case PanelesVentanas.MenuEditorCaso:
                case PanelesVentanas.Identity:      // a case opened from the open-cases screen
                case PanelesVentanas.Caso:          // back to the open case (the main menu without one)
                case PanelesVentanas.CorreccionCaso:
                case PanelesVentanas.PanelListadoStudios:
                    result = Window.Case == null ? CreateMenuInicial() : new EditorCaso(Window);
                    break;
                case PanelesVentanas.MenuDatosPaciente:
                    result = App.TipoLicencia == LicenseType.ConsultaGratuita ? new DatosPaciente(Window.Case, Window) : new DatosPaciente(Window.Case, Window);
                    break;
                case PanelesVentanas.MenuSeleccionImagenesEstudio:
                    result = CreateSelectorImagenesMenu();
                    break;
                case PanelesVentanas.MenuSuperposicionImagenes:
                    SuperposicionImage auxMenu = new SuperposicionImage(Window);
                    auxMenu.Initialize((List<Study>)custom);
                    result = auxMenu;
                    break;
                case PanelesVentanas.MenuSeleccionConfiguraciones:
                    result = CreateSeleccionConfigurationsMenu();
                    break;
                case PanelesVentanas.MenuAnadirConfiguration:          // modify button of the configuration selection
                case PanelesVentanas.Panel_Configurador_Prescriptores: // header action of the reports screen
                    // The configuration editor works on a copy of the configurations saved in this
                    // session (at first the model's local ones); saving keeps its list.
                    var configurationsMenu = new ConfigurationOfReportsNewTaxonomy(Window);
                    configurationsMenu.Initialize(new List<Models.NewTaxonomy.Configuration>(GiocondaMainWindow._nuevasConfiguraciones ?? NewGiocondaModel.GetNewGiocondaModel(false, false).GetCurrentConfigurations()));
                    configurationsMenu.BottonClickGuardarConfiguraciones += (configurations, deleteConfigurations) => GiocondaMainWindow._nuevasConfiguraciones = configurations;
                    result = configurationsMenu;
                    break;
                case PanelesVentanas.MenuSendEmail:
                    string prescriptorEmail = custom != null ? custom.ToString() : "";
                    result = SendEmail(prescriptorEmail);
                    break;
                case PanelesVentanas.MenuImpresion:
                case PanelesVentanas.MenuImpresionSuperposicion:
                    // Printing is refused only when custom is a Study and the active study has not
                    // reached Done. Any other custom goes straight to CreateImpresionMenu.
                    if (Window.Case.ActiveStudy != null)
                    {
                        if (Window.Case.ActiveStudy != null && custom is Study && (int)Window.Case.ActiveStudy.StudyState < (int)StudyState.Done)
                        {
                            CustomMessage.Show("No es posible llegar a la ventana de impresión", "El estudio debe estar finalizado para poder imprimirlo", MessageBoxButton.OK);
                        }
                        else
                        {
                            result = CreateImpresionMenu(custom);
                        }
                    }
                    else
                    {
                        result = CreateImpresionMenu(custom);
                    }
                    break;
                case PanelesVentanas.MenuDialogoImpresion:
                    // custom is read through reflection and must expose "Estudios", a Dictionary
                    // of Cephalometry to Color, and "Report". A missing property leaves
                    // estudiosProperty or reportProperty null and makes GetValue throw.
                    var estudiosProperty = custom.GetType().GetProperty("Estudios");
                    var reportProperty = custom.GetType().GetProperty("Report");
                    var dict = estudiosProperty.GetValue(custom, null) as Dictionary<Cephalometry, Color>;
                    var report = reportProperty.GetValue(custom, null) as Report;
                    result = new Editing.SuperpositionTreatments.ReportDialogSuperposition(dict, Window) { ReportForSuperposicion = report };
                    break;
                case PanelesVentanas.MenuCephConfPrincipal:
                    var menu = new ReportsMenu(Window)
                        {IsHiddenBotonConfiguracionReports = false};
                    result = menu;
                    break;
                case PanelesVentanas.MenuCephConfProjection:
                    result = new ProjectionMenu(Window);
                    break;
                case PanelesVentanas.MenuCephConfProjectionImages:
                    result = new ImagenesProjectionMenu(Window);
                    break;
                case PanelesVentanas.MenuCephConfCeph:
                    result = new CephsMenu(Window);
                    break;
                case PanelesVentanas.MenuCephConfPage:
                    result = new PagesMenu(Window);
                    break;
                case PanelesVentanas.MenuCephConfPageLayer:
                    result = new ListadoComponentesAnalisisMenu(Window, true);
                    break;
                case PanelesVentanas.MenuSelectUser:
                    result = new SelectUser(Window, (Case)custom);
                    break;
                case PanelesVentanas.MenuSelectProductGioconda:
                case PanelesVentanas.RegistroLicencia: // the start found no licence in force
                    result = new SelectProductGioconda();
                    break;
                case PanelesVentanas.MenuGestionaGioconda:
                case PanelesVentanas.Login:            // start under a Gestiona licence
                    result = new LoginGestiona(false);
                    break;
                case PanelesVentanas.MenuEvolucion:
                    result = new Evolucion(custom as Case, Window);
                    break;
                case PanelesVentanas.MenuAbrirEstudios:
                    result = new AbrirEstudios(Window);
                    break;
                case PanelesVentanas.SolicitudEstudioBuscar:
                    result = new SolicitudEstudios(Window);
                    break;
                case PanelesVentanas.MenuComparacionEstudios:
                    {
                        result = new Comparativa(Window, custom as Dictionary<Study, Color?>);
                        break;
                    }

                case PanelesVentanas.MenuMorphing:
                    {
                        result = GetMorphingMenu(custom);
                        break;
                    }
            }

            Cargando.OcultarVentanaCargando();

            return result;
        }

        /// <summary>
        /// Builds the morphing screen from custom cast to a list of IStudiable. Any other type
        /// arrives as null.
        /// </summary>
        private Morphing GetMorphingMenu(object custom)
        {
            var morphingMenu = new Morphing(Window);
            morphingMenu.Initialize(custom as List<IStudiable>);
            return morphingMenu;
        }

        /// <summary>
        /// Builds the print or report screen. A custom that is not null, Case, Study or Treatment
        /// is treated as a superposition request, read through reflection for its "Estudios" and
        /// "Report" properties. Otherwise a one-entry study dictionary is built from the active
        /// study, or from its current treatment when custom is a Treatment. That branch needs an
        /// active study with at least one image and otherwise returns null after a message.
        /// </summary>
        private GiocondaMenu CreateImpresionMenu(object custom)
        {
            ReportDialog reportDialog;
            if (custom != null && !(custom is Case) && !(custom is Study) && !(custom is Treatment))
            {
                var estudiosProperty = custom.GetType().GetProperty("Estudios");
                var reportProperty = custom.GetType().GetProperty("Report");

                var dict = estudiosProperty.GetValue(custom, null) as Dictionary<IStudiable, System.Windows.Media.Color?>;
                var report = reportProperty.GetValue(custom, null) as Report;
                
                reportDialog = new ReportDialog(dict, Window) { ReportForSuperposicion = report};
                reportDialog.BotonEnviarMail.Visibility = Visibility.Visible;

                reportDialog.Exportar += Exportar;
                
            }
            else
            {
                var studyValues = new Dictionary<IStudiable, System.Windows.Media.Color?>();
                IStudiable studiable;
                Case caso = Window.Case;
                if (caso.ActiveStudy == null)
                {
                    CustomMessage.Show("Ventana de Impresíón", "No es posible llegar a la ventana de impresión sin un estudio seleccionado", MessageBoxButton.OK);
                    return null;
                }
                // A Treatment request prints the current treatment. It gets a red secondary colour
                // unless the treatment type is Crecmiento (growth prediction), which gets none.
                if (custom is Treatment)
                {
                    studiable = caso.ActiveStudy.ActualTreatment;
                    Color? secondaryColor=null;
                    if (caso.ActiveStudy.ActualTreatment.TreatmentType != TreatmentTypeEnum.Crecmiento)
                    {
                        secondaryColor = Colors.Red;
                    }
                    studyValues.Add(studiable, secondaryColor);
                }
                else
                {
                    studiable = caso.ActiveStudy;
                    studyValues.Add(studiable,null);
                }
                if (caso.ActiveStudy.Images.Count > 0)
                {


                    reportDialog = new ReportDialog(studyValues, Window);

                    // Opening the print view raises the study's state to Printed,
                    // but never lowers a state that is already higher.
                    if ((int) caso.ActiveStudy.StudyState < (int) StudyState.Printed)
                    {
                        caso.ActiveStudy.Cephalometry.StudyState = StudyState.Printed;
                        ChangeStudyState(caso.Id, StudyState.Printed);
                    }

                    reportDialog.BotonEnviarMail.Visibility = Visibility.Visible;
                    reportDialog._isMaster = true;
                    reportDialog.Exportar += Exportar;
                    // Supplies an empty page list and an empty error list to the dialog for any
                    // prescriptor and study.
                    reportDialog.GetAllPagesForStudy += delegate(int prescriptor, Guid guidStudy, out Guid[] pages)
                    {
                        pages = new Guid[0];
                        return new List<Exception>();
                    };
                    reportDialog.ChangeStudyState += ChangeStudyState;
                    reportDialog.ReportForSuperposicion = null;
                }
                else
                {
                    CustomMessage.Show("Ventana de Impresíón", "No es posible llegar a la ventana de impresión hasta asignar imagenes al caso", MessageBoxButton.OK);
                    return null;
                }
            }
            return reportDialog;
        }

        /// <summary>
        /// Writes the chosen report pages as PNG files. When isPathDefault is false, the user picks
        /// a folder, and cancelling leaves filePath null so nothing is written. Otherwise the
        /// temporary folder from TempPath is emptied and the case is saved there as a .gio file
        /// first. Each page is rendered with its long side at LongSideInPixels and named after the
        /// patient with a two-digit counter. Only the first per-file error is shown, although every
        /// one is logged.
        /// </summary>
        private void Exportar(Dictionary<NewPageEntity, Image> selectedImages, Point offset, List<IStudiable> selectedStudiables, bool isPathDefault)
        {
            int imageNumber = 1;
            bool errorShowed = false;
            // Several studiables mean a superposition. For a patient whose FullName is P, the
            // first page with one studiable becomes "P-Trazados_01.png", and with two it becomes
            // "P-Superposicion-_01.png".
            string text = selectedStudiables.Count > 1 ? "-Superposicion-_" : "-Trazados_";

            string res = EasyPreferences.Settings.GetNode<Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences.EmailSettings>().GetAttribute("LongSideInPixels");
            // Convert.ToInt16 parses the setting, so it must fit in a 16-bit signed value. An
            // unset value falls back to 2000 pixels.
            int longSideInPixels = res != null ? System.Convert.ToInt16(res) : 2000;

            string filePath = null;
            if (!isPathDefault)
            {
                FolderBrowserDialog dialog = new FolderBrowserDialog();
                dialog.Description = "Seleccione la carpeta destino para el informe";
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    filePath = dialog.SelectedPath;
                }
            }
            else
            {
                filePath = TempPath();
                // Every file in the temporary folder is deleted before export, so only this case's
                // .gio and pages remain there.
                string[] files = Directory.GetFiles(filePath);
                foreach (string file in files)
                {
                    File.Delete(file);
                }

                var gio = Gio.GenerateGio(Window.Case);
                if (gio != null)
                {
                    // An existing .gio of the same name is removed before SerializeObject writes
                    // the new one.
                    string filename = Path.Combine(filePath, Window.Case.Patient.FullName + ".gio");
                    if (File.Exists(filename))
                    {
                        File.Delete(filename);
                    }
                    GlobalCommonFunctions.SerializeObject(gio, filename);
                }
            }

            try
            {
                // A cancelled folder dialog leaves filePath null, and the whole loop is skipped.
                if (filePath != null) foreach (var itemImage in selectedImages.Keys)
                    {
                        System.Drawing.Bitmap imageBitmap = itemImage.ExportBitmap(offset.X, offset.Y, longSideInPixels, true);
                        string fileName = Window.Case.Patient.FullName + text + imageNumber.ToString("D2") + ".png";
                        string completeName = Path.Combine(filePath, fileName);
                        try
                        {
                            using (var memoryStream = new MemoryStream())
                            {
                                // The PNG is encoded into memory first and then copied to the file
                                // created with FileMode.Create, which replaces an earlier export
                                // of the same name.
                                imageBitmap.Save(memoryStream, ImageFormat.Png);
                                memoryStream.Seek(0, SeekOrigin.Begin);
                                using (var fileStream = new FileStream(completeName, FileMode.Create))
                                {
                                    memoryStream.WriteTo(fileStream);
                                    imageBitmap.Dispose();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            if (!errorShowed)
                            {
                                CustomMessage.Show("Error", "Error al salvar el fichero " + fileName +ex.Message, MessageBoxButton.OK);
                                GenericLog<Commons.Log>.AddException(ex, "Error al salvar el fichero de exportación " + fileName);
                                errorShowed = true;
                            }
                        }
                        // The counter advances even when a file fails, so the remaining pages keep
                        // their numbers.
                        imageNumber++;
                    }
            }
            catch (Exception ex)
            {
                CustomMessage.Show("Error", "No se ha podido exportar el estudio.", MessageBoxButton.OK);
                GenericLog<Commons.Log>.AddException(ex, "Se ha producido un error al exportar el estudio");
            }
        }

        /// <summary>
        /// Resolves the temporary image folder from the email settings and guarantees a trailing
        /// backslash. A relative setting is prefixed with the application path stored under
        /// "RutaGioconda", so "temp\\" becomes RutaGioconda + "temp\\". If the folder cannot be
        /// created, it falls back to a per-patient folder under RutaGioconda\temp, which requires a
        /// case with a patient.
        /// </summary>
        private string TempPath()
        {
            string res = EasyPreferences.Settings.GetNode<Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences.EmailSettings>().TemporalDirectoryImages;
            var uriTemporalDirectoryImages = new Uri(res, UriKind.RelativeOrAbsolute);
            if (!uriTemporalDirectoryImages.IsAbsoluteUri)
            {
                res = (string)Application.Current.Properties["RutaGioconda"] + res;
            }
            
            // The check reads the raw setting, but res ends with that same text, so the result is
            // identical.
            if (!EasyPreferences.Settings.GetNode<Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences.EmailSettings>().TemporalDirectoryImages.EndsWith("\\"))
            {
                res += "\\";
            }
            if (!Directory.Exists(res))
            {
                try
                {
                    Directory.CreateDirectory(res);
                }
                catch
                {
                    res = (string) Application.Current.Properties["RutaGioconda"] + "temp\\" + Window.Case.Patient.FullName + "\\";
                    if (!Directory.Exists(res))
                    {
                        Directory.CreateDirectory(res);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Opens the email screen on the temporary folder where Exportar leaves the pages. The
        /// prescriptorEmail argument is not passed on.
        /// </summary>
        private GiocondaMenu SendEmail(string prescriptorEmail)
        {
            return new SendEmail("", TempPath());
        }

        /// <summary>
        /// Offers every normal current report as its own one-report Configuration, and beside them
        /// the configurations saved in the configuration editor, with multiple selection on and
        /// the modify button hidden. Selecting one goes through
        /// MenuSelectionConfigurationBottonClickSeleccionarConfiguracion.
        /// </summary>
        private GiocondaMenu CreateSeleccionConfigurationsMenu()
        {
            GiocondaMenu result;
            var lConfiguration = new List<Models.NewTaxonomy.Configuration>();
            foreach (var report in NewGiocondaModel.GetNewGiocondaModel(false, false).GetNormalCurrentReports())
            {
                var configuration = new Models.NewTaxonomy.Configuration
                {
                    Guid = report.Guid,
                    Name = report.Name               
                };
                configuration.Reports.Add(report);

                lConfiguration.Add(
                    configuration
                );
            }
            lConfiguration.AddRange(NewGiocondaModel.GetNewGiocondaModel(false, false).GetCurrentConfigurations());
            Models.NewTaxonomy.Configuration conf = null;

            var menuSelectionConfiguration = new SelectionConfiguration(Window, lConfiguration, conf, null, false)
            {
                IsHiddenBotonModificar = true,
                IsMultipleSeleccion = true,
            };
            menuSelectionConfiguration.BottonClickModificarConfiguracion +=
                MenuSelectionConfigurationBottonClickModificarConfiguracion;
            menuSelectionConfiguration.BottonClickSeleccionarConfiguracion +=
                MenuSelectionConfigurationBottonClickSeleccionarConfiguracion;
            result = menuSelectionConfiguration;
            return result;
        }



        /// <summary>
        /// Builds the image selection screen and plugs in the data sources it calls:
        /// configurations, application path, file check, album listing, album contents, image
        /// deletion and image storage. The configuration list wraps each current report except the
        /// one with AuxiliarLateralGuid into its own Configuration.
        /// </summary>
        private GiocondaMenu CreateSelectorImagenesMenu()
        {
            GiocondaMenu result;
            var menuSeleccionImagenes = new MenuSeleccionImagenesEstudio(Window, false);
            menuSeleccionImagenes.GetConfigurations += () => {
                var configurations = new List<Models.NewTaxonomy.Configuration>();

                foreach (var report in NewGiocondaModel.GetNewGiocondaModel(false, false).GetCurrentReports())
                {
                    if (report.Guid != NewGiocondaModel.AuxiliarLateralGuid)
                    {
                        var configuration = new Models.NewTaxonomy.Configuration
                            { 
                                Name = report.Name
                            };
                        configuration.Reports.Add(report);

                        configurations.Add(
                            configuration
                        );
                    }
                }

                return configurations;
            };

            menuSeleccionImagenes.GetMondongoPath += delegate() { return (string)Application.Current.Properties["RutaGioconda"]; };
            menuSeleccionImagenes.IsFileImage += Functions.IsFileImage;

            menuSeleccionImagenes.NewGetFichas += GetFichas;
            menuSeleccionImagenes.CancelGetFichas = CancelGetFichas;

            menuSeleccionImagenes.NewGetCarpetas += GetCarpetas;
            menuSeleccionImagenes.DeleteImage += DeleteImage;
            
            menuSeleccionImagenes.SetCalibrateImage = SetCalibrateImage;
            result = menuSeleccionImagenes;
            return result;
        }

        /// <summary>
        /// Opens the tracing editor only when the active study has images. Otherwise it warns the
        /// user and returns the giocondaMenu it was given, which MainWindowLoadPanel passes as
        /// null. The sound hook on CephalometryControlador is static, so the most recently built
        /// editor's hook is the one in effect.
        /// </summary>
        private GiocondaMenu CreateEditorMenu(object custom, GiocondaMenu giocondaMenu)
        {
            if (Window.ActiveStudy.Images.Count > 0)
            {
                var edEstudioMenu = new EdEstudio(Window);
                edEstudioMenu.ChangeStudyState += ChangeStudyState;
                CephalometryControlador.ReproducirSonido = edEstudioMenu_ReproducirSonido;
                edEstudioMenu.Treatment = custom as Treatment;
                giocondaMenu = edEstudioMenu;
            }
            else
            {
                CustomMessage.Show("Ventana de Edición", "No es posible llegar a la ventana de edición hasta asignar imagenes al caso", MessageBoxButton.OK);
            }
            return giocondaMenu;
        }

        /// <summary>
        /// Plays the guidance sound named by the snapshot. Resource names cannot start with a digit
        /// or contain quote marks, so a leading digit gets an underscore and the three quote
        /// characters become underscores: "9A's" is looked up as "_9A_s". The bytes are written to
        /// a new temp file because MP3Player opens a path. An unknown name plays nothing.
        /// </summary>
        private void edEstudioMenu_ReproducirSonido(DescriptionSnapShot descriptionSnapShot)
        {
            MP3Player player = new MP3Player(null);
            string soundName = descriptionSnapShot.SoundToPlay;
            if (!string.IsNullOrEmpty(soundName))
            {
                if (char.IsNumber(soundName[0]))
                {
                    soundName = "_" + soundName;
                }
                soundName = soundName.Replace('\'', '_');
                soundName = soundName.Replace('`', '_');
                soundName = soundName.Replace('´', '_');

                object sound = ResourceReports.ResourceManager.GetObject(soundName);
                if (sound != null)
                {
                    using (var memoryStream = new MemoryStream((byte[])sound))
                    {
                        string tempFile = Path.GetTempFileName();
                        using (var fileStream = new FileStream(tempFile, FileMode.OpenOrCreate, FileAccess.Write))
                        {
                            memoryStream.CopyTo(fileStream);
                        }
                        player.Open(tempFile);
                        player.Play();
                    }
                }
            }
        }

        private List<Exception> ChangeStudyState(Guid idTreatment, StudyState studyState)
        {
            return null;
        }

        /// <summary>
        /// Deletes a server file by id in one synchronous call. associatedId must parse as an
        /// integer, or Convert.ToInt32 throws. A false or non-bool reply shows an error naming the
        /// id.
        /// </summary>
        private void DeleteImage(string associatedId)
        {
            GestionaRequest gestionaRequest = new GestionaRequest(10000);
            object res = gestionaRequest.StartSyncRequest("DeleteFicheroById", new object[] { Convert.ToInt32(associatedId) }, typeof(bool));
            if (!(res is bool) || !(bool)res)
            {
                CustomMessage.ShowGestionaError("eliminar la imagen", associatedId);
            }
        }

        /// <summary>
        /// Lists the patient's server albums as tree items, only under ConsultaGratuita and only
        /// when the case has a patient id. If no albumSistema folder exists yet, one named
        /// "Imágenes" is created under the patient's root. A root named "~PACIENTE" is created
        /// first when no folder lacks a parent. The folder list is then fetched again. The returned
        /// items are the root's direct children, each with its subtree.
        /// </summary>
        private List<System.Windows.Controls.TreeViewItem> GetCarpetas(Study study, ExplorationPatientClinic explorationPatientClinic)
        {
            Cargando.MostrarVentanaCargando("Cargando albumes...");
            List<System.Windows.Controls.TreeViewItem> items = new List<System.Windows.Controls.TreeViewItem>();

            if (App.TipoLicencia == LicenseType.ConsultaGratuita)
            {
                GestionaRequest gestionaRequest = new GestionaRequest(10000);
                if (study.ParentCase.GestionaIdPaciente.HasValue)
                {
                    object res = getResultCarpetas(study, gestionaRequest);

                    if (res is List<CarpetaAlmacenFicherosDescriptor>)
                    {
                        List<CarpetaAlmacenFicherosDescriptor> carpetas =
                            res as List<CarpetaAlmacenFicherosDescriptor>;

                        // Creating the album on first use means every patient ends up with a
                        // system album that images can be uploaded into.
                        if (!carpetas.Any(e => e.CarpetaType == TipoCarpetaType.albumSistema))
                        {
                            int idPadre = 0;
                            if (carpetas.Any(e => !e.IdCarpetaAlmacenFicheroPadre.HasValue))
                            {
                                idPadre = carpetas.FirstOrDefault(e => !e.IdCarpetaAlmacenFicheroPadre.HasValue).IdCarpetaAlmacenFichero;
                            }
                            else
                            {
                                CarpetaAlmacenFicherosDescriptor headAlbum = new CarpetaAlmacenFicherosDescriptor
                                {
                                    IdCarpetaAlmacenFichero = -1,
                                    IdPropietarioCarpeta = study.ParentCase.GestionaIdPaciente,
                                    IdCarpetaAlmacenFicheroPadre = null,
                                    NombreCarpeta = "~PACIENTE",
                                    EsPublica = true,
                                    IdMembershipCreadorCarpeta = GestionaRequest.GetProfesionalLogadoId,
                                    CarpetaType = TipoCarpetaType.sistema
                                };
                                // The reply is cast straight to int, so a failed root creation
                                // that returns anything else throws here.
                                idPadre =(int)new GestionaRequest(10000).StartSyncRequest("SetCarpetaAlmacenFichero", new object[] { headAlbum }, typeof(int));
                            }
                            CarpetaAlmacenFicherosDescriptor carpetaAlmacenFicherosDescriptor = new CarpetaAlmacenFicherosDescriptor
                            {
                                IdCarpetaAlmacenFichero = -1,
                                IdPropietarioCarpeta = study.ParentCase.GestionaIdPaciente,
                                IdCarpetaAlmacenFicheroPadre = idPadre,
                                NombreCarpeta = "Imágenes",
                                EsPublica = true,
                                IdMembershipCreadorCarpeta = GestionaRequest.GetProfesionalLogadoId,
                                CarpetaType = TipoCarpetaType.albumSistema
                            };
                            object albumResult = new GestionaRequest(10000).StartSyncRequest("SetCarpetaAlmacenFichero", new object[] { carpetaAlmacenFicherosDescriptor }, typeof(int));
                            // A failed album creation stops the listing and returns an empty list
                            // after hiding the loading window.
                            if (!(albumResult is int))
                            {
                                CustomMessage.ShowGestionaError("cargar los álbumes del paciente", albumResult);
                                Cargando.OcultarVentanaCargando();
                                return items;
                            }

                            res = getResultCarpetas(study, gestionaRequest);
                            carpetas = res as List<CarpetaAlmacenFicherosDescriptor>;

                        }

                        // The root is the folder with no parent. Only its children become
                        // top-level tree items.
                        var idPadreX = carpetas.FirstOrDefault(e => !e.IdCarpetaAlmacenFicheroPadre.HasValue).IdCarpetaAlmacenFichero;
                        var directoriesX = carpetas.Where(e => e.IdCarpetaAlmacenFicheroPadre == idPadreX);
                        foreach (CarpetaAlmacenFicherosDescriptor carpetaAlmacenFicherosDescriptor in directoriesX)
                        {
                            items.Add(GetTreeViewItemsFromCarpeta(carpetaAlmacenFicherosDescriptor, carpetas));
                        }
                    }
                    else
                    {
                        CustomMessage.ShowGestionaError("cargar los álbumes del paciente", gestionaRequest);
                    }
                }
            }

            Cargando.OcultarVentanaCargando();
            return items;
        }

        /// <summary>
        /// Asks the remote store for every folder of the study's patient, of any type: a List of
        /// CarpetaAlmacenFicherosDescriptor, or whatever the request gave instead.
        /// </summary>
        private static object getResultCarpetas(Study study, GestionaRequest gestionaRequest)
        {
            return gestionaRequest.StartSyncRequest("GetCarpetasAlmacenFicheroDescriptorByIdPacienteIdClinica",
                new object[] { study.ParentCase.GestionaIdPaciente.Value, null, null }, typeof(List<CarpetaAlmacenFicherosDescriptor>));
        }

        /// <summary>
        /// Builds one tree item per folder, with the descriptor in Tag, and recurses into the
        /// folders whose parent id matches. The parent links must form a tree, because a cycle
        /// would recurse without end. A folder of type albumPublicoSalud20 also publishes its id in
        /// the static ControlAjustesImagenes.IdAlbumSalud20.
        /// </summary>
        private System.Windows.Controls.TreeViewItem GetTreeViewItemsFromCarpeta(CarpetaAlmacenFicherosDescriptor carpetaAlmacenFicherosDescriptor, List<CarpetaAlmacenFicherosDescriptor> carpetas)
        {
            System.Windows.Controls.TreeViewItem treeViewItem = new System.Windows.Controls.TreeViewItem() { Tag = carpetaAlmacenFicherosDescriptor };
            if (carpetaAlmacenFicherosDescriptor.CarpetaType == TipoCarpetaType.albumPublicoSalud20)
            {
                ControlAjustesImagenes.IdAlbumSalud20 = carpetaAlmacenFicherosDescriptor.IdCarpetaAlmacenFichero;
            }
            foreach (CarpetaAlmacenFicherosDescriptor item in carpetas.Where(e => e.IdCarpetaAlmacenFicheroPadre == carpetaAlmacenFicherosDescriptor.IdCarpetaAlmacenFichero))
            {
                treeViewItem.Items.Add(GetTreeViewItemsFromCarpeta(item, carpetas));
            }
            return treeViewItem;
        }

        /// <summary>
        /// Returns the image cards for a Study or for an album tree item. For a study, the case and
        /// study images are merged and duplicates with the same AssociatedId are dropped, so each
        /// card carries its thumbnail and original bytes. For an album, the cards come back before
        /// their pictures exist. Each one gets an id of "%" plus the server file id, and its
        /// thumbnail request is stored in _requestsFichas so LoadedImage can fill it in later.
        /// </summary>
        private List<Ficha> GetFichas(object carpetaRequester)
        {
            Cargando.MostrarVentanaCargando("Cargando imágenes del album...");
            List<Ficha> fichas = new List<Ficha>();

            Study study = carpetaRequester as Study;
            System.Windows.Controls.TreeViewItem treeViewItem = carpetaRequester as System.Windows.Controls.TreeViewItem;
            if (study != null)
            {
                List<CalibratedImage> res = study.ParentCase.GetImageList();

                res.AddRange(study.ImageList);
                res = res.Distinct(new AssociatedIdComparer<CalibratedImage>()).ToList();

                foreach (var img in res)
                {
                    Ficha fichaImage = new Ficha()
                    {
                        ImagenFicha = img.GetThumbnail(2048, 100),
                        NombreFicha = img.AssociatedId,
                        AssociatedId = img.AssociatedId,
                        IsPlantilla = false,
                        IsForUploading = true,
                        IsDeleteVisible = true,
                        IsRenombrar = true,
                        Bytes = img.GetOriginalBytesFromResource()
                    };
                    fichas.Add(fichaImage);
                }
            }
            else
            {
                GestionaRequest gestionaRequest = new GestionaRequest(15000);
                CarpetaAlmacenFicherosDescriptor descriptor = treeViewItem.Tag as CarpetaAlmacenFicherosDescriptor;
                object res = gestionaRequest.StartSyncRequest("GetFilesByIdCarpeta", new object[] { descriptor.IdCarpetaAlmacenFichero, new[] { "jpeg", "jpg", "png", "bmp", "gif" }, true }, typeof(List<FicheroDescriptor>));

                if (res is List<FicheroDescriptor>)
                {
                    // Entries from an earlier album are forgotten without being aborted. If their
                    // replies arrive later, LoadedImage does not find them and aborts them.
                    _requestsFichas.Clear();
                    foreach (FicheroDescriptor fichero in res as List<FicheroDescriptor>)
                    {
                        Ficha fichaImage = new Ficha()
                        {
                            NombreFicha = fichero.TituloFichero,
                            AssociatedId = "%" + fichero.IdFichero,
                            IsPlantilla = false,
                            IsForUploading = true,
                            IsDeleteVisible = true,
                            IsRenombrar = true
                        };
                        fichas.Add(fichaImage);

                        if (!string.IsNullOrEmpty(fichaImage.AssociatedId) && fichaImage.AssociatedId.StartsWith("%"))
                        {
                            // Server images are marked as already stored, so they are not offered
                            // for upload again, and each is given a size of 51200.
                            fichaImage.Kb = 50 * 1024;
                            fichaImage.IsForUploading = false;
                            string url = $"Comunes/GetFileHandler/GetImageBytes.ashx?IsThumbNail=true&Id={fichaImage.AssociatedId.Substring(1)}&rand={new Random(10000).Next()}";
                            var request = new GestionaRequest(5000) { Verb = "GET", GiocondaExtendURL = url };
                            request.StartRequest("", null, LoadedImage, typeof(byte[]), Window.Dispatcher, LoadingImage);
                            _requestsFichas.Add(request, fichaImage);
                        }
                    }
                }
                else
                {
                    CustomMessage.ShowGestionaError("cargar las imágenes del álbum " + descriptor.NombreCarpeta, res);
                }
            }
            Cargando.OcultarVentanaCargando();
            return fichas;
        }

        /// <summary>
        /// Aborts every pending thumbnail download and forgets them, so LoadedImage ignores any
        /// late reply.
        /// </summary>
        private void CancelGetFichas()
        {
            foreach (var request in _requestsFichas)
            {
                request.Key.Abort();
            }
            _requestsFichas.Clear();
        }

        private void LoadingImage(GestionaRequest gestionaRequest, long readedBytes, long totalBytes)
        {
            if (_requests.ContainsKey(gestionaRequest))
            {
                var progress = readedBytes / (double)totalBytes * 100f;
            }
            else
            {
                gestionaRequest.Abort();
            }
        }

        /// <summary>
        /// Decodes a downloaded thumbnail into the card that requested it and removes the request
        /// from the pending map. A reply for an unknown request aborts that request, and a non-byte
        /// reply is ignored.
        /// </summary>
        private void LoadedImage(GestionaRequest gestionaRequest, object result)
        {
            if (result is byte[])
            {
                if (_requestsFichas.ContainsKey(gestionaRequest))
                {
                    var bytes = result as byte[];
                    var fichaImage = _requestsFichas[gestionaRequest];
                    _requestsFichas.Remove(gestionaRequest);

                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = new MemoryStream(bytes);
                    image.EndInit();

                    fichaImage.ImagenFicha = image;
                }
                else
                {
                    gestionaRequest.Abort();
                }
            }
            else
            {

                return;
            }
        }

        /// <summary>
        /// Pending thumbnail downloads mapped to the card each one fills.
        /// </summary>
        private readonly Dictionary<GestionaRequest, Ficha> _requestsFichas = new Dictionary<GestionaRequest, Ficha>();

        /// <summary>
        /// Applies the chosen configuration to both the window and the active study before
        /// InitializeTreatmentData, which reads the study, and then moves on to image selection.
        /// </summary>
        void MenuSelectionConfigurationBottonClickSeleccionarConfiguracion(Models.NewTaxonomy.Configuration configuration)
        {
            Window.Configuration = configuration;
            Window.Case.ActiveStudy.Configuration = configuration;
            EdicionEstudio.InitializeTreatmentData(Window.ExplorationPatientClinic, Window.Case.ActiveStudy);
            Window.ShowPanel(PanelesVentanas.MenuSeleccionImagenesEstudio);
        }

        /// <summary>
        /// Asks the window for the add-configuration panel and passes it an empty prescriptor
        /// array.
        /// </summary>
        void MenuSelectionConfigurationBottonClickModificarConfiguracion(Models.NewTaxonomy.Configuration configuration)
        {
            var prescriptor = new List<PrescriptorDescriptor>();
            Window.ShowPanel(PanelesVentanas.MenuAnadirConfiguration, prescriptor.ToArray());
        }

        /// <summary>
        /// Builds the start menu with several buttons hidden and the contact image shown. The
        /// taxonomy button is visible only for the ConsultaGratuita and ConsultaPro licences.
        /// </summary>
        private GiocondaMenu CreateMenuInicial()
        {
            MenuInicial menuInicial = new MenuInicial(Window);
            menuInicial.BotonAbrirEstudio.Visibility = Visibility.Hidden;
            menuInicial.BotonSolicitar.Visibility = Visibility.Hidden;
            menuInicial.BotonSuperposiciones.Visibility = Visibility.Hidden;
            menuInicial.BotonComparativas.Visibility = Visibility.Hidden;
            menuInicial.imagenContacto.Visibility = Visibility.Visible;

            if (App.TipoLicencia == LicenseType.ConsultaGratuita || App.TipoLicencia == LicenseType.ConsultaPro)
            {
                menuInicial.BotonTaxonomias.Visibility = Visibility.Visible;
            }
            else
            {
                menuInicial.BotonTaxonomias.Visibility = Visibility.Hidden;
            }

            menuInicial.IsDefault = true;
            return menuInicial;
        }

        /// <summary>
        /// Stores one image of a batch numbered 1..totalImagesToSet. Under ConsultaGratuita, an
        /// image without a taxonomy binding is uploaded asynchronously to the given folder. The
        /// folder is either a tree item whose Tag holds the descriptor, or a value convertible to
        /// an int id. The final id arrives later in SetImage. Under other licences the image is
        /// added to the local case straight away, and the case is marked modified.
        /// </summary>
        private void SetCalibrateImage(CalibratedImage calibratedImage, string asociatedId, byte[] bytes, object folder, int imageNumber, int totalImagesToSet)
        {
            if (App.TipoLicencia == LicenseType.ConsultaGratuita)
            {
                // The first image of a batch resets the per-image progress list, so the popup
                // lists only the current batch.
                if (imageNumber == 1)
                {
                    _mensajesPorcentajeCargandoImagenes.Clear();
                    Cargando.MostrarVentanaCargando("Enviando imagenes...");
                }

                if (calibratedImage.BoundTaxonomyElement == null)
                {
                    ShowServerSaving();

                    GestionaRequest gestionaRequest = new GestionaRequest(60000);
                    int idCarpetaAlmacenFichero;
                    if (folder is System.Windows.Controls.TreeViewItem)
                    {
                        idCarpetaAlmacenFichero = ((CarpetaAlmacenFicherosDescriptor)((System.Windows.Controls.TreeViewItem)folder).Tag).IdCarpetaAlmacenFichero;
                    }
                    else
                    {
                        idCarpetaAlmacenFichero = Convert.ToInt32(folder);
                    }

                    var fileDescriptor = new FicheroDescriptor
                    {
                        IdFichero = 0,
                        BinaryFile = bytes,
                        TamanyoFichero = bytes.Length,
                        TipoFichero = FicheroType.imagen,
                        IdMembershipCreadorFichero = GestionaRequest.GetProfesionalLogadoId,
                        IdCarpetaAlmacenFichero = idCarpetaAlmacenFichero,
                        FechaAltaFichero = DateTime.Now,
                        FechaFichero = DateTime.Now,
                        DescripcionFichero = "",
                        Path = "",
                        TituloFichero =
                            asociatedId.Substring(asociatedId.LastIndexOf('\\') + 1),
                        NivelMaximoAccesoJerarquiaRol = 0
                    };

                    gestionaRequest.StartRequest("SetFichero", new object[] { fileDescriptor, true },
                        SetImage, typeof(int), Window.Dispatcher, null, WrittingImage);
                    // The progress slot is appended in call order. WrittingImage and SetImage find
                    // it again at imageNumber - 1, which relies on the images arriving numbered 1,
                    // 2, 3 and so on.
                    _mensajesPorcentajeCargandoImagenes.Add(0);
                    // Tag carries the pair (imageNumber, totalImagesToSet) to the progress and
                    // completion callbacks.
                    gestionaRequest.Tag = new KeyValuePair<int, int>(imageNumber, totalImagesToSet);
                    _requests.Add(gestionaRequest, calibratedImage);
                }
                else
                {
                    calibratedImage.AssociatedId = asociatedId;
                }

                if (bytes != null)
                {
                    calibratedImage.SetOriginalBytesIntoStream(bytes);
                }

                // The loading window closes after the last image is queued, while the uploads may
                // still be running behind the popup.
                if (imageNumber == totalImagesToSet)
                {
                    Cargando.OcultarVentanaCargando();
                }
            }
            else
            {
                calibratedImage.AssociatedId = asociatedId;

                if (calibratedImage.BoundTaxonomyElement == null)
                {
                    Window.Case.AddImage(calibratedImage);
                }

                Window.IsModifiedCase = true;

                if (bytes != null)
                {
                    calibratedImage.SetOriginalBytesIntoStream(bytes);
                }

                // After the last unbound image, the selection screen reloads if it is still the
                // current panel.
                if (imageNumber == totalImagesToSet && calibratedImage.BoundTaxonomyElement == null)
                {
                    if (Window.GetCurrentPanel() is MenuSeleccionImagenesEstudio)
                    {
                        ((MenuSeleccionImagenesEstudio)Window.GetCurrentPanel()).CargarImagenesCaso();
                    }
                }
            }
        }

        /// <summary>
        /// Pending image uploads mapped to the image whose id each one will set.
        /// </summary>
        Dictionary<GestionaRequest, CalibratedImage> _requests = new Dictionary<GestionaRequest, CalibratedImage>();

        /// <summary>
        /// Upload percentage per image of the current batch, indexed by imageNumber - 1.
        /// </summary>
        private List<double> _mensajesPorcentajeCargandoImagenes = new List<double>();

        /// <summary>
        /// Completion callback for image uploads. The image's slot goes to 100 and the request is
        /// forgotten. On an int reply the image takes "%" plus the new server id. When no uploads
        /// remain, the popup hides and an open selection screen reloads. Any other reply shows an
        /// error, and the image keeps its earlier id.
        /// </summary>
        private void SetImage(GestionaRequest gestionaRequest, object result)
        {
            var calibratedImage = _requests[gestionaRequest];
            var parametreTag = ((KeyValuePair<int, int>)gestionaRequest.Tag);
            if (_mensajesPorcentajeCargandoImagenes.Count > (parametreTag.Key - 1))
            {
                _mensajesPorcentajeCargandoImagenes[parametreTag.Key - 1] = 100;
            }
            _requests.Remove(gestionaRequest);

            if (result is int)
            {
                calibratedImage.SetAssociatedIdRespectImages("%" + (int)result);
                var menu = Window.GetCurrentPanel();
                if (!_requests.Any())
                {
                    _popupForNotify.Hide();

                    if (menu is MenuSeleccionImagenesEstudio)
                    {
                        ((MenuSeleccionImagenesEstudio)Window.GetCurrentPanel()).CargarImagenesCaso("reload");
                    }
                }
            }
            else
            {
                CustomMessage.ShowGestionaError("enviar la imagen", result);
            }
        }

        /// <summary>
        /// Updates one image's slot from upload progress and rewrites the popup text. With 512 of
        /// 2048 bytes written, the slot becomes 25.
        /// </summary>
        private void WrittingImage(GestionaRequest gestionaRequest, long writtenBytes, long totalBytes)
        {
            var progress = writtenBytes / (double)totalBytes * 100f;
            var parametreTag = ((KeyValuePair<int, int>)gestionaRequest.Tag);
            if (_mensajesPorcentajeCargandoImagenes.Count > (parametreTag.Key - 1))
            {
                _mensajesPorcentajeCargandoImagenes[parametreTag.Key - 1] = progress;
            }
            UpdateMensajeCargando(_mensajesPorcentajeCargandoImagenes, parametreTag.Value);
        }

        /// <summary>
        /// Writes one line per batch image into the popup's Tag, such as "Enviando imagen 2 de 3
        /// ...  Completado 25%". Percentages are truncated to whole numbers.
        /// </summary>
        private void UpdateMensajeCargando(List<double> _mensajesPorcentajeCargandoImagenes, int totalImages)
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < _mensajesPorcentajeCargandoImagenes.Count; i++)
            {
                stringBuilder.Append("Enviando imagen ");
                stringBuilder.Append(i + 1);
                stringBuilder.Append(" de ");
                stringBuilder.Append(totalImages);
                stringBuilder.Append(" ...  Completado ");
                stringBuilder.Append((int)_mensajesPorcentajeCargandoImagenes[i]);
                stringBuilder.Append("%\n");
            }
            _popupForNotify.Tag = stringBuilder.ToString();
        }

        /// <summary>
        /// The window's autosave hook. It always returns a one-item list whose exception says
        /// autosave is disabled.
        /// </summary>
        private static List<Exception> MainWindowAutoSave(Case caso, string invoker)
        {
            return new[] { new Exception("La versión master tiene el Autosave deshabilitado") }.ToList();
        }

        /// <summary>
        /// Saves the case. It validates the current panel and registers the case whenever a licence
        /// type is set. With no licence or one other than ConsultaGratuita, it returns the errors
        /// from Gio.Save. Otherwise the serialized case is uploaded to the server file in
        /// GestionaIdFichero, which must have a value, and null is returned at once, except that
        /// a failed upload on close returns its error.
        /// </summary>
        private List<Exception> Save(Case caso, string invoker)
        {
            var currentPanel = Window.GetCurrentPanel();
            if (currentPanel != null)
            {
                currentPanel.Validate();
            }

            if (App.TipoLicencia != null)
            {
                LicenseServiceCaller.RegistrarGio(Window.Case);
            }

            if (App.TipoLicencia == null ||
                App.TipoLicencia.Value != LicenseType.ConsultaGratuita)
            {
                return Gio.Save(Window.Case, null);
            }
            else
            {
                // While the case is serialized, the image-bytes hook is switched to the NoneImages
                // handler. It is restored straight afterwards, so only this serialization uses it
                // and later local saves still get full images.
                CalibratedImage.GetOrignalBytesForSaveIntoGioEvent = CalibratedImageMaster.GetOrignalBytesForSaveIntoGioNoneImages;
                byte[] bytes = Gio.GetBytesFromCase(Window.Case);
                CalibratedImage.GetOrignalBytesForSaveIntoGioEvent = CalibratedImageMaster.GetOrignalBytesForSaveIntoGioFullImages;
                GestionaRequest gestionaRequest = new GestionaRequest(30000);

                // For the "cerrar" invoker the upload is synchronous and finishes before Save
                // returns. Any other invoker gets an asynchronous upload with progress in the
                // loading window, and the case's modified flag is set later in SavedGio.
                if (invoker.Equals("cerrar"))
                {
                    // Only a true reply is a saved case; anything else is returned as an error, so
                    // the close asks whether to go on without saving.
                    object reply = gestionaRequest.StartSyncRequest("UpdateGio", new object[] { Window.Case.GestionaIdFichero.Value, bytes }, typeof(bool));
                    if (!(reply is bool && (bool)reply))
                    {
                        return new[] { reply as Exception ?? new Exception("No se pudo guardar el caso en el servidor") }.ToList();
                    }
                }
                else
                {
                    gestionaRequest.StartRequest("UpdateGio", new object[] { Window.Case.GestionaIdFichero.Value, bytes }, SavedGio, typeof(bool), Window.Dispatcher, null, WrittingGio);
                    Cargando.MostrarVentanaCargando("Guardando caso...  Completado 0%");
                }

                return null;
            }
        }

        /// <summary>
        /// Ends an asynchronous case upload. A true reply marks the case as saved. Anything else
        /// keeps it marked modified and shows the error.
        /// </summary>
        private void SavedGio(GestionaRequest gestionaRequest, object result)
        {
            Cargando.OcultarVentanaCargando();
            if (result is bool && (bool)result)
            {
                Window.IsModifiedCase = false;
            }
            else
            {
                Window.IsModifiedCase = true;
                CustomMessage.ShowGestionaError("guardar caso", result);
            }
        }

        /// <summary>
        /// Shows upload progress as a whole percentage in the loading message. For example, 3 of 4
        /// MB written shows 75%.
        /// </summary>
        private void WrittingGio(GestionaRequest gestionaRequest, long writtenBytes, long totalBytes)
        {
            var progress = writtenBytes / (double)totalBytes * 100f;

            Cargando.SetMensajeCargando("Guardando caso...  Completado " + (int)progress + "%");
        }

        private static BitmapSource ExcludeImages(CalibratedImage image, bool isOriginal)
        {
            return null;
        }

        #region reports

        /// <summary>
        /// Supplies bytes, version and hash for a report about to be stored. With a Report object,
        /// the bytes are serialized only for licences other than ConsultaGratuita and stay null
        /// otherwise. Without one, the name has ".rpt" removed and is parsed as a Guid to find a
        /// current report. "commonsdata.dat" and "imagesdata.dat" use the commons and images data
        /// instead. Any other unmatched name throws.
        /// </summary>
        public void GetReportValuesForSaveInBdd(string reportName, Report report, out byte[] bytes, out DateTime version, out string hash)
        {
            bytes = null;

            if (report != null)
            {
                version = report.Version;
                hash = report.FileHash;
                if (App.TipoLicencia != null && App.TipoLicencia.Value!=LicenseType.ConsultaGratuita)
                {
                    bytes = NewGiocondaModel.GetReportSerializedByteArray(report, false);
                }
            }
            else
            {
                Guid guid;
                var name = reportName.Replace(".rpt", string.Empty);
                Guid.TryParse(name, out guid);
                report = NewGiocondaModel.GetNewGiocondaModel(false, false).GetCurrentReports().FirstOrDefault(e => e.Guid == guid);
                if (report != null)
                {
                    version = report.Version;
                    hash = report.FileHash;
                }
                else if (reportName == "commonsdata.dat")
                {
                    version = NewGiocondaModel.GetCommonsVersion();
                    hash = NewGiocondaModel.GetCommonsHash();
                }
                else if (reportName == "imagesdata.dat")
                {
                    version = NewGiocondaModel.GetImagesVersion();
                    hash = NewGiocondaModel.GetImagesHash();
                }
                else
                {
                    throw new Exception("GetReportValuesForSaveInBdd: El report parece contener errores");
                }
            }
        }

        public void FillReportsBytes(IEnumerable<NewReportDescriptor> reports)
        {
        }

        /// <summary>
        /// Reports whether a report descriptor's version matches the local copy. The lookup is by
        /// Guid, with the two data files as a fallback by name. An unknown report always counts as
        /// different.
        /// </summary>
        public bool IsSameAsCurrentReport(NewReportDescriptor reportDescriptor)
        {
            var report = NewGiocondaModel.GetNewGiocondaModel(false, false).GetCurrentReports().FirstOrDefault(e => e.Guid == reportDescriptor.IdNewReport);
            var actualReportVersion = report == null ? null : report.Version as DateTime?;

            if (actualReportVersion==null)
            {
                if (reportDescriptor.IdNewReportName == "commonsdata.dat")
                {
                    actualReportVersion = NewGiocondaModel.GetCommonsVersion();
                }
                else if (reportDescriptor.IdNewReportName == "imagesdata.dat")
                {
                    actualReportVersion = NewGiocondaModel.GetImagesVersion();
                }
            }
            return actualReportVersion != null && reportDescriptor.Version == actualReportVersion.Value;
        }

        /// <summary>
        /// True when the local configuration with this id holds exactly these report ids, in any
        /// order. For example, {B, A} matches {A, B}, but a repeated id changes the result. An
        /// unknown configuration gives false.
        /// </summary>
        public bool IsSameAsCurrentConfiguration(Guid configurationId, IEnumerable<Guid> reportsId)
        {
            var configuration = NewGiocondaModel.GetNewGiocondaModel(false, false).GetCurrentConfigurations().FirstOrDefault(e => e.Guid == configurationId);
            bool result = false;
            if (configuration != null)
            {
                result =
                    configuration.Reports.Select(e => e.Guid).OrderBy(e => e).SequenceEqual(reportsId.OrderBy(e => e));
            }
            return result;
        }

        #endregion

        #endregion

        /// <summary>
        /// Treats two images as equal when their AssociatedId strings are equal. GetFichas uses it
        /// to drop duplicates, so every image compared must have a non-null AssociatedId.
        /// </summary>
        private class AssociatedIdComparer<T> : IEqualityComparer<T>
            where T : CalibratedImage
        {
            public bool Equals(T x, T y)
            {
                return x.AssociatedId.Equals(y.AssociatedId);
            }

            public int GetHashCode(T obj)
            {
                return obj.AssociatedId.GetHashCode();
            }
        }
    }
}

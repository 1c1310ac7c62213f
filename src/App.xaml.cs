/*
 * Starts the desktop program and supports it. WPF creates App, whose constructor moves a Program
 * Files install into the per-user LocalApplicationData folder and stores the version and working
 * folder in Application.Properties. AppStartup then sets that folder on the license and settings
 * code and runs the Squirrel install/update hooks behind a waiting screen. After that it registers
 * error handlers, verifies the license to pick the first panel and builds the main screen. The
 * TipoLicencia setter keeps the license type, the "Version" property and the main window title in
 * step. CalibratedImageMaster fetches image bytes that live on the clinic cloud service.
 */
using Zenvidor;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.LicenseLinkService;
using Zenvidor.Panacea.Gioconda.LicenseLinkService.ServiceLicenseReference;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Squirrel;
using Splat;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;

namespace Zenvidor.Panacea.Gioconda
{
       public partial class App
       {       // Public Vars
               public const string GiocondaWebMainPage = @"http://gioconda.example";
               /// <summary>
               /// Read only by InitGiocondaMenuInicial, which selects this user in Settings only
               /// when it matches a stored user.
               /// </summary>
               public static string UserName;
               /// <summary>
               /// When true, a Gestiona license opens the initial menu directly instead of the
               /// Login panel.
               /// </summary>
               public static bool MountedSession = false;
               /// <summary>
               /// E-mail that the evaluation edition's start error log names beside UserName.
               /// </summary>
               public static string EmailDirectorMuseo;
               /// <summary>
               /// Panel chosen in AppStartup from the license check and handed to MainMaster by
               /// InitGiocondaMenuInicial.
               /// </summary>
               private static PanelesVentanas _firstPanel;
               /// <summary>
               /// Last exception reported by AppDispatcherUnhandledException, kept so that repeats
               /// of the same error are not reported again.
               /// </summary>
               private static Exception _lastError                                     = null;
               public static string FileVersion                  = "";
               /// <summary>
               /// Set by VerifyLicense in AppStartup, then read by InitGiocondaMenuInicial to
               /// choose which license warning to show, if any.
               /// </summary>
               private static LicenseServiceCaller.ErrorType? _licenseError;

               public static readonly string UrlContratar = @"https://www.vendor.example/contacto.html";
               public static readonly string UrlContacto = @"http://wiki.vendor.example/index.php/GestionaWiki:Contacto";
               public static readonly string UrlDescargarDemo = @"http://gioconda.example/unrestricted/download/demo/setup.exe";

               static App()
               {
                       //Versionado
                       string tempFileVersion = Assembly.GetAssembly(typeof(App)).ToString();
                       int versionStart = tempFileVersion.IndexOf("Version=") + 8;
                       int versionEnd = tempFileVersion.LastIndexOf(".");
                       FileVersion = tempFileVersion.Substring(versionStart, versionEnd - versionStart);
               }

        /// <summary>
        /// Handles the Squirrel lifecycle arguments and exits the process when one is present.
        /// Otherwise it checks for a newer release and restarts into it.
        /// </summary>
        private async System.Threading.Tasks.Task Update(string[] args)
        {
            using (var mgr = new UpdateManager(@"https://gioconda-updates.example/unrestricted/download/squirrel/", "GiocondaMaster",null,null))
            {
                string App_Extension = "gio";
                string App_ShortName = "gioconda";
                string App_Exe = "Gioconda.exe";
               
                string App_Path = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GiocondaMaster");
                // Squirrel keeps each installed version in an app-<version> folder, so the
                // three-part FileVersion points at the icon of the running version.
                string App_Icon_Path = Path.Combine(App_Path, "app-" + FileVersion, "gio.ico");

                // GetCommandLineArgs puts the executable path in args[0], so the Squirrel event
                // name, when there is one, is args[1].
                if (args.Length > 1)
                {
                 
                        //This event is run after application is installed
                        bool insideSquirrelEvent = false;
                        if (args[1] == "--squirrel-install")
                        {
                        
                                // Setup icons in start menu and desktop
                                mgr.CreateShortcutForThisExe();
                                // Asociate file with the app
                                FileExtensions.SetAssociation_User(App_Extension, App_ShortName, Path.Combine(App_Path, App_Exe), App_Exe, App_Icon_Path);
                                insideSquirrelEvent = true;
                        
                        }
                        //This event is run after application is uninstalled
                        if (args[1] == "--squirrel-uninstall")
                        {
                                //Remove file asociation
                                FileExtensions.RemoveAssociation_User(App_Extension, App_ShortName, App_Exe);
                                // Remove desktop/startmenu shortcuts, and uninstall info:
                                mgr.RemoveShortcutForThisExe();
                                insideSquirrelEvent = true;
                        }
                        //This event is run after application is updated
                        if (args[1] == "--squirrel-updated" || args[1] == "--squirrel-obsolete")
                        {
                                insideSquirrelEvent = true;
                                FileExtensions.RemoveAssociation_User(App_Extension, App_ShortName, App_Exe);
                                // On update the file association is removed and then set again, so
                                // it points at the current icon path.
                                FileExtensions.SetAssociation_User(App_Extension, App_ShortName, Path.Combine(App_Path, App_Exe), App_Exe, App_Icon_Path); 
                        }
                        
                        //End program if one of those events is runned, if not this method doesn't end on any event except in updates           
                        if (insideSquirrelEvent)
                        {
                                // Lifecycle runs only register shortcuts and associations, so the
                                // process ends here and never reaches the update check or the UI.
                                Environment.Exit(0);
                        }
                }

                // UpdateApp gives null when nothing was installed. In that case startup simply
                // goes on; otherwise the app restarts into the new release.
                var entry = await mgr.UpdateApp();
                if (entry != null) UpdateManager.RestartApp();
             
            }
        }
        /// <summary>
        /// WPF builds the application through this constructor. AppStartup reads "RutaGioconda"
        /// from Properties, so that key must be added here. The (object) overload below adds
        /// neither key.
        /// </summary>
        public App()
               {
                       if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\GiocondaMaster\\"))
                       {
                               try
                               {
                                       // A Program Files install is moved into the per-user
                                       // folder. If the move throws, the contents are copied
                                       // recursively and the source is deleted. Any failure in
                                       // that fallback is swallowed, and startup continues with
                                       // whatever is in LocalApplicationData.
                                       System.IO.Directory.Move(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\GiocondaMaster\\", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\GiocondaMaster\\");
                               }
                               catch
                               {
                                       try
                                       {

                                               DirectoryCopy(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\GiocondaMaster\\", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\GiocondaMaster\\", true);
                                               System.IO.Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\GiocondaMaster\\", true);
                                       }
                                       catch(Exception)
                                       {
                                               //This directory is in Program Files and it doesn't have a userName, this user cannot be logged in the application
                                       }
                               }
                       }
                       //Versionado

                       Properties.Add("Version", FileVersion);
                       Properties.Add("RutaGioconda", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\GiocondaMaster\\");
               }
               public App(object nullConstructor)
               {
               }
               /// <summary>
               /// Recursively copies every file and subfolder. CopyTo is called with overwrite
               /// false, so a file that already exists in the destination throws and stops the
               /// copy.
               /// </summary>
               private static void DirectoryCopy(string sourceDirName, string destDirName,
                                                                                       bool copySubDirs)
               {
                       // Get the subdirectories for the specified directory.
                       DirectoryInfo dir = new DirectoryInfo(sourceDirName);
                       DirectoryInfo[] dirs = dir.GetDirectories();

                       if (!dir.Exists)
                       {
                               throw new DirectoryNotFoundException(
                                       "Source directory does not exist or could not be found: "
                                       + sourceDirName);
                       }

                       // If the destination directory doesn't exist, create it. 
                       if (!Directory.Exists(destDirName))
                       {
                               Directory.CreateDirectory(destDirName);
                       }

                       // Get the files in the directory and copy them to the new location.
                       FileInfo[] files = dir.GetFiles();
                       foreach (FileInfo file in files)
                       {
                               string temppath = Path.Combine(destDirName, file.Name);
                               file.CopyTo(temppath, false);
                       }

                       // If copying subdirectories, copy them and their contents to new location. 
                       if (copySubDirs)
                       {
                               foreach (DirectoryInfo subdir in dirs)
                               {
                                       string temppath = Path.Combine(destDirName, subdir.Name);
                                       DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                               }
                       }
               }

               /// <summary>
               /// Getter: a missing "LicenseType" key yields null from the Properties dictionary,
               /// which casts to a null license. Setter: replaces the key, adds the license name to
               /// the "Version" property and, when the main window is a GiocondaMainWindow, to its
               /// header and title.
               /// </summary>
               public static LicenseLinkService.ServiceLicenseReference.LicenseType? TipoLicencia
               {
                       get
                       {
                               return (LicenseLinkService.ServiceLicenseReference.LicenseType?)Current.Properties["LicenseType"];
                       }

                       set
                       {
                               // Properties.Add throws on a duplicate key, so the old value is
                               // removed first. The same applies to "Version" below.
                               if (Current.Properties.Contains("LicenseType"))
                                       Current.Properties.Remove("LicenseType");

                               Current.Properties.Add("LicenseType", value);
                              string type=Functions.GetNameFromLicense(value);

                              Current.Properties.Remove("Version");
                              Current.Properties.Add("Version", FileVersion + type);

                              if (Current.MainWindow is GiocondaMainWindow)
                              {
                                     GiocondaMainWindow gio = Current.MainWindow as GiocondaMainWindow;
                                     gio.Header.Titulo = "Gioconda OrthoCeph - " + type+" "+ FileVersion;
                                     gio.Title = gio.Header.Titulo;
                              }
                   }
               }

               /// <summary>
               /// async void startup handler. It awaits the update before anything else, so the
               /// main screen is built only when Update returns without exiting or restarting.
               /// </summary>
               private async void AppStartup(object sender, StartupEventArgs e)
               {
                       var rutaGioconda = (string)Current.Properties["RutaGioconda"];
                       if (!Directory.Exists(rutaGioconda))
                       {
                               Directory.CreateDirectory(rutaGioconda);
                       }
                       // Both the license code and Settings are given the working folder before
                       // the first log entry and the license check.
                       LicenseServiceCaller.RutaGioconda = rutaGioconda;
                       Settings.RutaGioconda = rutaGioconda;
                       GenericLog<Log>.AddEntry("Gioconda Iniciada", 103);

                       string[] args = Environment.GetCommandLineArgs();
                       // Stores the raw command line in Properties so other code can read it by
                       // key.
                       Current.Properties.Add("args", args);

                       var pantallaActualizando = new PantallaActualizando();
                       pantallaActualizando.Show();

                       using (var logger = new SetupLogLogger(false, null) { Level = LogLevel.Info })
                       {
                               // Splat's locator is how Squirrel finds its logger, so this
                               // registration must come before Update. The logger is disposed as
                               // soon as Update finishes.
                               Locator.CurrentMutable.Register(() => logger, typeof(Splat.ILogger));
                               await Update(args);
                       }

                       // With the default OnLastWindowClose, closing the waiting screen while it
                       // is the only window would end the app. From here on, the app ends only
                       // through an explicit shutdown.
                       Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
                       Exit += AppExit;
                       // The handlers are added only after the update step, so exceptions during
                       // the update are not routed through them.
                       AppDomain.CurrentDomain.UnhandledException += CurrentDomainUnhandledException;
                       DispatcherUnhandledException += AppDispatcherUnhandledException;
                       pantallaActualizando.Close();

                       _firstPanel = PanelesVentanas.MenuInicial;
                       TipoLicencia = LicenseServiceCaller.VerifyLicense(out _licenseError);
                       // A null license type means no valid license was found. The user goes to
                       // license registration, and Functions.CleanCIFandAddress is called.
                       if (!TipoLicencia.HasValue)
                       {
                               _firstPanel = PanelesVentanas.RegistroLicencia;
                               Functions.CleanCIFandAddress();
                       }
                       else
                       {
                               LicenseServiceCaller.RegistrarAcceso();
                               // A Gestiona license shows Login unless MountedSession is set.
                               // Every other license keeps MenuInicial and also creates a
                               // PantallaCargandoInicial.
                               if (TipoLicencia == LicenseLinkService.ServiceLicenseReference.LicenseType.Gestiona)
                                       _firstPanel = MountedSession ? PanelesVentanas.MenuInicial : PanelesVentanas.Login;
                               else
                                       new PantallaCargandoInicial();
                       }

                       InitGiocondaMenuInicial();
               }

               private static void InitGiocondaMenuInicial()
               {
                       if (UserName != null)
                       {
                               // Settings.SetUser is called only when GetUsers holds an entry
                               // equal to UserName; an unknown name leaves Settings unchanged.
                               var user = Settings.GetUsers().FirstOrDefault(el => el.Equals(UserName));
                               if (user != null) Settings.SetUser(UserName);
                       }
                       // Without a signed-in user, a machine whose preferences hold several users
                       // asks which one works before the initial menu.
                       else if (_firstPanel == PanelesVentanas.MenuInicial && Settings.GetUsers().Count() > 1)
                               _firstPanel = PanelesVentanas.MenuSelectUser;
                       
                       new MainMaster(_firstPanel);
                       // The license warnings are shown after MainMaster is created. Errors other
                       // than these three, and the no-error case, show no message.
                       if (_licenseError == LicenseServiceCaller.ErrorType.InvalidLicense)
                     
                               CustomMessage.Show("Licencia corrupta", "La licencia encontrada no es válida, puede que esté modificada o los archivos estén corruptos. Descarge la licencia de nuevo. Si no fuese posible, póngase en contacto con el distribuidor del producto.", MessageBoxButton.OK, CustomMessageType.Error);
                       else if (_licenseError == LicenseServiceCaller.ErrorType.Expired)
                               CustomMessage.Show("Licencia caducada","La licencia encontrada ha caducado. Póngase en contacto con el distribuidor del producto.", MessageBoxButton.OK, CustomMessageType.Error);
                       else if (_licenseError == LicenseServiceCaller.ErrorType.LicenseReceivedError)
                                CustomMessage.Show("Necesario decargar licencia de nuevo", "Gioconda ha cambiado la gestión de licencias por favor introduzca el mail con el que registró su licencia. Si no fuese posible, póngase en contacto con el distribuidor del producto.", MessageBoxButton.OK, CustomMessageType.Error);
               }
               private static void AppExit(object sender, ExitEventArgs e)
               {
                   GenericLog<Log>.AddEntry("Gioconda Cerrada", 103);                      
               }
               /// <summary>
               /// Catches exceptions on the UI thread and always marks them handled in the finally
               /// block, so the program keeps running. Reporting is skipped when Current is null.
               /// </summary>
               private static void AppDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
               {
                       if (Current == null) { e.Handled = true; return; }
                       try
                       {
                               var stackTraceSb = new StringBuilder();
                               // Joins the stack traces of the whole InnerException chain, so the
                               // project-name check below also sees frames from wrapped
                               // exceptions.
                               for (var ivOuterException = e.Exception;
                                       ivOuterException != null;
                                       ivOuterException = ivOuterException.InnerException)
                               {
                                       stackTraceSb.Append(ivOuterException.StackTrace);

                               }
                               var stackTrace = stackTraceSb.ToString();
                               bool sameError = _lastError != null && _lastError.Message == e.Exception.Message && _lastError.GetType() == e.Exception.GetType();
                               // An error is reported when it differs from the last one in message
                               // or type. If message and type match, it is reported only when its
                               // stack trace differs and the joined trace contains one of the
                               // three names. For example, a second identical exception thrown
                               // from the same place is ignored.
                               if (!sameError || (_lastError.StackTrace != e.Exception.StackTrace && (stackTrace.Contains("Zenvidor") || stackTrace.Contains("Panacea") || stackTrace.Contains("Gioconda"))))
                               {
                                       try
                                       {

                                               // The error is recorded before reporting starts, so
                                               // an exception raised while reporting is seen as a
                                               // repeat.
                                               _lastError = e.Exception;
                                               Cargando.MostrarVentanaCargando("Enviando informe de errores...");
                                               // Blocks the UI thread for half a second while the
                                               // "sending report" window is shown, before the
                                               // exception is logged.
                                               Thread.Sleep(500);

                                               GenericLog<Log>.AddException(e.Exception, -1001, "Gioconda ha provocado una excepción no controlada");

                                               Cargando.FullOcultar();
                                                // When the dialog returns Yes, the handler tries to
                                                // save the current work and the report, but only for
                                                // the actions whose header buttons are visible.
                                                if(CustomMessage.Show("Error inesperado", "Se ha producido un error inesperado. Gioconda continuará funcionando en caso de que el error persista póngase en contacto con el servicio técnico Tlfno(91 555 01 23)\n Disculpe las molestias.\n¿Desea intentar guardar el trabajo?", MessageBoxButton.YesNo, CustomMessageType.Critical) == MessageBoxResult.Yes)
                                                {                                         
                                                        //Intentar guardar los datos para no perderlo
                                                        GiocondaMainWindow window = (GiocondaMainWindow)Application.Current.MainWindow;
                                                        if (window.Header.IsGuardarVisible)
                                                        {
                                                                window.RaiseEventSave("button click");
                                                        }

                                                        if (window.Header.IsGuardarReportVisible)
                                                        {
                                                                window.OnSaveReportClick();
                                                        }
                                                }
                                               
                                       }
                                       catch
                                       { //Se está mostrando ya el error en la ventana de carga
                                       }

                               }

                       }
                       finally
                       {
                               e.Handled = true;

                       }
               }
               /// <summary>
               /// Handles exceptions from any thread. It does not mark them handled: it only logs
               /// the exception with the version and hides the loading window. ExceptionObject that
               /// is not an Exception is logged as null. Failures while logging are swallowed.
               /// </summary>
               private static void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
               {

                
                       if (Current == null) { return; }
                       try
                       {
                               GenericLog<Log>.AddException(e.ExceptionObject as Exception, -1001, "Error inesperado CurrentDomain en Gioconda " + FileVersion);
                               Cargando.FullOcultar();

                       }
                       catch
                       { //Se está mostrando ya el error en la ventana de carga

                       }
                       
               }
       }
       public static class CalibratedImageMaster
       {
               /// <summary>
               /// Only ids that start with '%' are fetched. The digits after it are the cloud file
               /// number, so "%1234" requests file 1234. Any other id, a null or empty id, or a
               /// result that is not a FicheroDescriptor gives null.
               /// </summary>
               public static byte[] GetBytes(string associatedId, long? maxSizeKb = null)
               {
                       byte[] imageBytes=null;
                       if (!string.IsNullOrEmpty(associatedId) && associatedId[0].Equals('%'))
                       {
                               //Es nubecita
                               var gr = new Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaRequest((maxSizeKb==null)?30000:5000);
                               var message = maxSizeKb == null ? "Cargando imagen a máxima resolución" : "Cargando thumbnail";
                               Cargando.MostrarVentanaCargando(message);

                               // Convert.ToInt32 throws FormatException when the text after '%' is
                               // not a number.
                               var result = gr.StartSyncRequest("GetFicheroById", new object[] { Convert.ToInt32(associatedId.Substring(1)) }, typeof(GestionaLinkService.GestionaService.FicheroDescriptor));
                               Cargando.OcultarVentanaCargando();

                               if (result is GestionaLinkService.GestionaService.FicheroDescriptor)
                               {
                                       imageBytes = (result as GestionaLinkService.GestionaService.FicheroDescriptor).BinaryFile;
                               }

                       }
                       return imageBytes;
               }

               /// <summary>
               /// Returns the original bytes held by the image's resource, for saving a .gio file
               /// that includes all images.
               /// </summary>
               public static byte[] GetOrignalBytesForSaveIntoGioFullImages(CalibratedImage calibratedImage)
               {
                       //Obtiene los bytes para guardarlos en el archito gio de la imagen si estamos salvando con todas las imagenes

                       return calibratedImage.GetOriginalBytesFromResource();

               }
               /// <summary>
               /// Always returns null, whatever image is passed, for saving a .gio file without
               /// images.
               /// </summary>
               public static byte[] GetOrignalBytesForSaveIntoGioNoneImages(CalibratedImage calibratedImage)
               {
                       //Obtiene los bytes para guardarlos en el archito gio de la imagen si estamos salvando sin imagenes
                       return null;
               }

       }
}

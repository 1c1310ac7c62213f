/*
 * Application class for the evaluation edition: the constructor stores the version and per-user
 * data folder in the application properties, and the startup handler then shows an updating screen
 * and runs Update. Update handles Squirrel install, uninstall and update hook arguments by
 * changing the file association and ending the process; otherwise it applies any new release and
 * restarts. After updating, startup installs the exit and unhandled-exception handlers, closes the
 * updating screen and builds the main workspace. Any startup failure is logged, shown to the user
 * and ends the application.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Threading.Tasks;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.LicenseLinkService.ServiceLicenseReference;
using Squirrel;
using System.IO;
using System.Windows.Threading;
using Zenvidor.Panacea.Gioconda;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using MessageBox = System.Windows.CustomMessage;
using MessageBoxType = System.Windows.CustomMessageType;



namespace Zenvidor.Panacea.GiocondaDemo
{
    /// <summary>
    /// Lógica de interacción para  App.xaml
    /// </summary>
    public sealed partial class AppDemo : App
    {
        public const string GiocondaWebMainPage = "http://gioconda.example";
        public static string UserName;
        /// <summary>
        /// Panel the main workspace opens on; set in AppStartup before MainMaster is constructed.
        /// </summary>
        private static PanelesVentanas _firstPanel;
        private static bool _licenseError;
        public AppDemo() : base(null)
        {
            var asm = System.Reflection.Assembly.GetAssembly(typeof(AppDemo));
            var versionstr = asm.ToString();

            int pos = versionstr.IndexOf("Version=") + 8;
            int end = versionstr.LastIndexOf(".");
            FileVersion = versionstr.Substring(pos, (end - pos));
            FileVersion = "v" + FileVersion;
            FileVersion = Zenvidor.Panacea.Gioconda.App.FileVersion;
            
            // Properties.Add throws on a key that already exists, so this constructor can run only
            // once per application.
            Application.Current.Properties.Add("Version",FileVersion);

            //All Users
            Application.Current.Properties.Add("RutaGioconda", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\GiocondaDemo\\");
        }

        /// <summary>
        /// Needs FileVersion already set, since the icon path is built from it.
        /// </summary>
        private async System.Threading.Tasks.Task Update(string[] args)
        {
            using (var mgr = new UpdateManager(
                   @"https://gioconda-updates.example/unrestricted/download/demo/squirrel/", "GiocondaDemo"))
            {
                string App_Extension = "gio";
                string App_ShortName = "gioconda";
                string App_Exe = "GiocondaEvaluacion.exe";
                string App_Path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GiocondaDemo");
                // Squirrel installs each release under an "app-" plus version folder, so the icon
                // follows the running version while the executable path stays at the install root.
                string App_Icon_Path = Path.Combine(App_Path, "app-" + FileVersion.TrimStart('v'), "gio.ico");

                // GetCommandLineArgs puts the executable path at index 0, so a Squirrel hook
                // argument is at index 1.
                if (args.Length > 1)
                {
                    bool insideSquirrelEvent = false;
                    //Install
                    if (args[1] == "--squirrel-install")
                    {
                        mgr.CreateShortcutForThisExe();
                        FileExtensions.SetAssociation_User(App_Extension, App_ShortName, Path.Combine(App_Path, App_Exe),
                            App_Exe, App_Icon_Path);
                        insideSquirrelEvent = true;
                    }

                    //Uninstall
                    if (args[1] == "--squirrel-uninstall")
                    {
                        mgr.RemoveShortcutForThisExe();
                        FileExtensions.RemoveAssociation_User(App_Extension, App_ShortName, App_Exe);
                        insideSquirrelEvent = true;
                    }

                    //Update
                    //Obsolete != v2 only
                    if (args[1] == "--squirrel-updated" || args[1] == "--squirrel-obsolete")
                    {
                        // Removing and then setting the association again points its icon at the
                        // newly installed version folder.
                        insideSquirrelEvent = true;
                        FileExtensions.RemoveAssociation_User(App_Extension, App_ShortName, App_Exe);
                        FileExtensions.SetAssociation_User(App_Extension, App_ShortName, Path.Combine(App_Path, App_Exe),
                            App_Exe, App_Icon_Path);
                    }

                    //Exit if is installing or uninstalling
                    if (insideSquirrelEvent)
                    {
                        // Hook runs end the whole process here, so no updating screen or main
                        // window follows them.
                        Environment.Exit(0);
                    }
                }

                // A non-null entry is taken as a newly applied release; RestartApp then starts
                // that release and ends this process.
                var entry = await mgr.UpdateApp();
                if (entry != null)
                {
                    UpdateManager.RestartApp();
                }
            }
        }
        /// <summary>
        /// Always yields null.
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedMember.Local")]
        public static LicenseType? TipoLicencia
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// Subscribed in AppStartup only after Update returns, so it logs only sessions that got
        /// past updating.
        /// </summary>
        private static void AppExit(object sender, ExitEventArgs e)
        {
            GenericLog<Log>.AddEntry("Gioconda Cerrada", 103);
        }

        /// <summary>
        /// The 500 ms sleep blocks the UI thread while the loading window is shown. The finally
        /// block marks the exception handled even if logging or the message box throws, so the
        /// dispatcher keeps running.
        /// </summary>
        private static void AppDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                Cargando.MostrarVentanaCargando("Enviando informe de errores...");
                System.Threading.Thread.Sleep(500);
                GenericLog<Log>.AddException(e.Exception, -1001, "Gioconda ha provocado una excepción no controlada");
                Cargando.FullOcultar();
                var result = MessageBox.Show("Error inesperado",
                        "Se ha producido un error inesperado. Gioconda continuará funcionando en caso de que el error persista póngase en contacto con el servicio técnico Tlfno(900 000 000)\n Disculpe las molestias.\n¿Desea intentar guardar el trabajo?",
                        MessageBoxButton.YesNo,
                        MessageBoxType.Error);

                // On a Yes result, the main window's save and report-save actions run, each only
                // when its header button is visible.
                if (result == MessageBoxResult.Yes)
                {
                    var mainWindow = System.Windows.Application.Current.MainWindow as GiocondaMainWindow;
                    if (mainWindow == null)
                        return;
                    if (mainWindow.Header.IsGuardarVisible)
                    {
                        mainWindow.RaiseEventSave("button click");
                    }
                    if (mainWindow.Header.IsGuardarReportVisible)
                    {
                        mainWindow.OnSaveReportClick();
                    }
                }
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Runs for exceptions on any thread and cannot keep the process alive; any failure while
        /// logging or hiding the loading window is caught so this handler does not throw itself.
        /// </summary>
        static void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            bool? retVal = null;
            try 
            {
                GenericLog<Log>.AddException(e.ExceptionObject as Exception, -1001, "Error inesperado CurrentDomain en Gioconda " + FileVersion);
                Cargando.FullOcultar();
            } 
            catch 
            {
                retVal = true;
            } 
            finally 
            { 
                retVal = false;
            }
            System.Console.Write(retVal);
        }

        /// <summary>
        /// Order matters: the hook and update check run before the handlers are attached, so
        /// failures there reach only the catch block below.
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedMember.Local")]
        private async void AppStartup(object sender, StartupEventArgs e)
        {
            try
            {
                var args = Environment.GetCommandLineArgs();
                // Stores the arguments for other code to read; a second Add with the same key
                // would throw.
                Application.Current.Properties.Add("args", args);

                _firstPanel = PanelesVentanas.PanelAccion;

                PantallaActualizando w = new PantallaActualizando();
                w.Show();
                await Update(args);

                // With the default OnLastWindowClose, closing the updating screen, the only open
                // window, would end the application before the main window exists.
                Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

                Exit += AppExit;
                AppDomain.CurrentDomain.UnhandledException += CurrentDomainUnhandledException;

                DispatcherUnhandledException += AppDispatcherUnhandledException;

                w.Close();

                //Start main Window
                PantallaCargandoInicial cargando = new PantallaCargandoInicial();

                // MainMaster builds the main workspace on the chosen first panel; MountedSession
                // becomes true only once this has succeeded.
                MainMaster mainGioconda = new MainMaster(_firstPanel);
                MountedSession = true;
            }
            catch (Exception ex)
            {
                //Save Error
                GenericLog<Log>.AddException(ex, -1001, "Error en carga inicial: " + FileVersion + " On " +  App.UserName + "  " + App.EmailDirectorMuseo);

                MessageBox.Show(string.Format(Lg.Gt("La actualización ha fallado." + Environment.NewLine +
                                                    "Ha ocurrido un error inesperado, por favor, comuniquelo a soporte técnico" + Environment.NewLine +
                                                    Environment.NewLine +
                                                    "Error: {0}" + Environment.NewLine + Environment.NewLine),
                        ex.Message),
                    Lg.Gt("Error al actualizar"),
                    MessageBoxButton.OK,
                    MessageBoxType.Exclamation);

                // Explicit shutdown ends the application whatever the shutdown mode, even while
                // the updating screen is still open.
                Application.Current.Shutdown();

            }


        }

        /// <summary>
        /// Stays false until AppStartup finishes building the main workspace.
        /// </summary>
        public static bool MountedSession = false;
    }
}

/*
 * Panel where the user browses folders and opens a saved case file; it also offers a button to
 * start a new patient. Every method reads and writes the case and the IsModifiedCase flag on the
 * GiocondaMainWindow held in the static ParentWindow, which is the state shared between them.
 * Initialize sets up the navigation control and the save buttons. The Acept handler loads the
 * chosen file, attaches the current prescriber to its studies and switches to the case-management
 * panel. The folder-change handler persists the last folder that Initialize reads back later.
 * Dispose detaches the navigation handlers.
 */
#region Using Directives
using System;
using System.Linq;
using System.Windows;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Resources;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using CaseCommonFunctions = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.CaseCommonFunctions;
using Case = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Case;
using Study = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Study;
using Gio = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Gio;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Patient = Zenvidor.Panacea.Gioconda.Models.Treatment.Patient;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using System.Reflection;
using PanelesVentanas = Zenvidor.Panacea.Gioconda.FenraNix.PanelesVentanas;

#endregion

namespace Zenvidor.Panacea.Gioconda
{
    /// <summary>
    /// Interaction logic for AbrirNuevoMaster.xaml
    /// </summary>
    public partial class AbrirNuevoMaster : GiocondaMenu
    {
        #region Fields

        private Study _study;

        private const int OffsetIncrement = 40;

        private bool _isFormularioValido = true;

        private const string Hombre = "Hombre";
        private const string Mujer = "Mujer";

        public event CaseCommonFunctions.SaveEvent Save;

        /// <summary>
        /// Prescriber text passed to the constructor. When it is not empty, every case loaded by
        /// CustomNavigation_Acept attaches it to its studies.
        /// </summary>
        private readonly string _datosPrescriptor = "";

        #endregion

        #region Constructors

        public AbrirNuevoMaster(GiocondaWindow parentWindow, Case caso, string datosPrescriptor)
            : base(parentWindow)
        {
            // ParentWindow is static and is read through the type name everywhere, including in
            // the static TextBox_TextChanged, so it must be set before any other method runs.
            ParentWindow = parentWindow;
            ((GiocondaMainWindow)AbrirNuevoMaster.ParentWindow).Case = caso;
            _datosPrescriptor = datosPrescriptor;
            InitializeComponent();

            var licenseType = Application.Current.Properties["LicenseType"];

            // Indexing attributes[0] assumes the resource assembly carries an
            // AssemblyTitleAttribute; without one this line throws.
            object[] attributes = Application.ResourceAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            string title = ((AssemblyTitleAttribute)attributes[0]).Title;

            // The new-patient button is hidden only when no "LicenseType" application property
            // exists and the assembly title lacks "DBO".
            if (licenseType == null && !title.Contains("DBO"))
            {
                BtnNuevoPaciente.Visibility = Visibility.Hidden;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Inicializa los componentes de esta ventana
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // The base initialization runs first, then the private overload with whatever case the
            // window currently holds, which may be null.
            this.Initialize(((GiocondaMainWindow)AbrirNuevoMaster.ParentWindow).Case);
        }

        /// <summary>
        /// Elimina las instancias creadas por el componente antes de salir
        /// </summary>
        public override void Dispose()
        {
            var caso = ((GiocondaMainWindow)AbrirNuevoMaster.ParentWindow).Case;
            //Eliminamos los evenListener
            CustomNavigation.Acept -= CustomNavigation_Acept;
            CustomNavigation.SelectedFilesChanged -= CustomNavigation_SelectedFilesChanged;
        }

        /// <summary>
        /// Inicializa este componente
        /// </summary>
        /// <param name="caso"></param>
        private void Initialize(Case caso)
        {
            if (caso == null)
            {
                caso = new Case(new Patient()) { Id = Guid.NewGuid() };
                // Si el caso es nulo lo creamos y marcamos una bandera que indica que estamos creando un nuevo caso.
                ((GiocondaMainWindow)AbrirNuevoMaster.ParentWindow).IsModifiedCase = false;
            }

            var window = (GiocondaMainWindow)AbrirNuevoMaster.ParentWindow;

            // Save and Save As are enabled exactly when the window reports unsaved changes, and
            // disabled otherwise.
            if (window.IsModifiedCase)
            {
                window.Header.IsEnableBotonGuardar = true;
                window.Header.IsEnableBotonGuardarComo = true;
            }
            else
            {
                window.Header.IsEnableBotonGuardar = false;
                window.Header.IsEnableBotonGuardarComo = false;
            }

            #region New gioconda

            CustomNavigation.Inicialize();
            CustomNavigation.IsCancelVisible = false;

            // A non-empty DefaultGioFolder wins. Otherwise it falls back to LastGioFolder, which
            // CustomNavigation_SelectedFilesChanged keeps current. For example, an empty default
            // with last = D:\Casos opens D:\Casos.
            string folder = EasyPreferences.Settings.GetNode("Folders").GetAttribute("DefaultGioFolder");
            folder = string.IsNullOrEmpty(folder)
                ? EasyPreferences.Settings.GetNode("Folders").GetAttribute("LastGioFolder")
                : folder;

            CustomNavigation.SelectedFolder = folder;

            window.Case = caso;
            #endregion
        }

        public override void Volver()
        {
            // Registramos un mensaje de log
            Log.AddEntry("BtnVolver_Click clicked SolicitudEstudio", LogType.Information, VerboseMode.SomeDetails);

            // The result starts as No, so with no unsaved changes or no case the panel leaves
            // directly without asking.
            MessageBoxResult result = MessageBoxResult.No;

            if (((GiocondaMainWindow)AbrirNuevoMaster.ParentWindow).IsModifiedCase && ((GiocondaMainWindow)AbrirNuevoMaster.ParentWindow).Case != null)
            {
                result = CustomMessage.Show(Gioconda.Resources.Resources.String006, Gioconda.Resources.Resources.String007,
                    MessageBoxButton.YesNoCancel, CustomMessageType.Question);

                if (result == MessageBoxResult.Yes)
                {
                    // On Yes the case is saved only if Validate passes. A failed validation shows
                    // an alert and turns the result into Cancel, which keeps the user on this
                    // panel.
                    bool isValido = Validate();
                    if (isValido)
                    {
                        ((GiocondaMainWindow)AbrirNuevoMaster.ParentWindow).RaiseEventSave("");
                    }
                    else
                    {
                        CustomMessage.Show(Gioconda.Resources.Resources.String008, Gioconda.Resources.Resources.String009,
                            MessageBoxButton.OK, CustomMessageType.Alert);
                        result = MessageBoxResult.Cancel;
                    }
                }
            }
            // Yes (saved) and No (discarded) both clear the window's case and flag and go to the
            // patient-management panel; Cancel changes nothing.
            if (result != MessageBoxResult.Cancel)
            {
                ((GiocondaMainWindow)AbrirNuevoMaster.ParentWindow).Case = null;
                ((GiocondaMainWindow)AbrirNuevoMaster.ParentWindow).IsModifiedCase = false;
                ShowOtherPanel(false, PanelesVentanas.MenuInicial, null);
            }
        }


        #region interface IFormularioValido

        public override bool CerrarEstudio()
        {
            // Closing from this panel always goes to the splash panel and reports success.
            ShowOtherPanel(false, PanelesVentanas.MenuInicial, null);
            return true;
        }

        #endregion

        #region Eventos ventana

        private void GiocondaMenu_Loaded(object sender, RoutedEventArgs e)
        {

        }

        public override void InitializeHeader()
        {
            // Header colour is parsed from an ARGB hex string.
            var colorHeader = (Color)ColorConverter.ConvertFromString("#FF2DA3DD");
            var window = (GiocondaMainWindow)AbrirNuevoMaster.ParentWindow;

            window.Header.Initialize(true, PanelesVentanas.SplashIndex, false, false, false, false);
            window.Header.InitializeSubHeader(true, Gioconda.Resources.Resources.String013, Gioconda.Resources.Resources.String014,
                colorHeader, false, null, null, new Color());
        }

        #endregion

        #region Eventos paneles

        private void BtnNuevo_Click(object sender, RoutedEventArgs e)
        {
            ((GiocondaMainWindow)AbrirNuevoMaster.ParentWindow).Case = null;
            ShowOtherPanel(false, PanelesVentanas.MenuDatosPaciente, null);
        }

        private static void TextBox_TextChanged(object sender, EventArgs e)
        {
            ((GiocondaMainWindow)AbrirNuevoMaster.ParentWindow).IsModifiedCase = true;
        }

        /// <summary>
        /// Carga el caso del archivo seleccionado
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomNavigation_Acept(object sender, EventArgs e)
        {
            // Without a selected file, nothing loads and the user only gets an alert.
            if (CustomNavigation.SelectedFile != null)
            {
                // There is no catch, so a failure while loading still propagates, but the finally
                // block always hides the loading window. If the loader returns null, nothing else
                // happens.
                try
                {
                    Cargando.MostrarVentanaCargando("Cargando caso...");
                    // Cargamos el archivo .gio en memoria
                    Case caso = Gio.GetCaseFromGioPath(this.CustomNavigation.SelectedFile.FullName);
                    if (caso != null)
                    {
                        if (!String.IsNullOrEmpty(_datosPrescriptor))
                        {
                            foreach (Study estudio in caso.GetStudiesList())
                            {
                                //Si el estudio tiene un Prescriptor asociado lo guardamos si no, no.
                                if (estudio.Prescriptor != null && estudio.Prescriptor.IdPrescriptorClinic <= 0)
                                {
                                    Prescriptor pres = new Prescriptor(1, _datosPrescriptor, "");
                                    estudio.SetPrescriptor(pres);
                                }
                            }
                        }
                        var window = (GiocondaMainWindow)AbrirNuevoMaster.ParentWindow;
                        window.Case = caso;
                        // Stores the full path of the opened file on the case.
                        caso.FileName = CustomNavigation.SelectedFile.FullName;
                        ((GiocondaMainWindow)AbrirNuevoMaster.ParentWindow).IsModifiedCase = false;
                        Cargando.MostrarVentanaCargando("Cargando caso...");
                        // ActiveStudy is cleared before the case is handed to the case-management
                        // panel as its argument.
                        caso.ActiveStudy = null;
                        ShowOtherPanel(false, PanelesVentanas.MenuEditorCaso, caso);
                        Cargando.OcultarVentanaCargando();
                    }

                }
                finally
                {
                    Cargando.OcultarVentanaCargando();
                }
            }
            else
            {
                CustomMessage.Show("Seleccione un archivo", "Debe seleccionar un archivo de gioconda para poder cargarlo",
                    MessageBoxButton.OK, CustomMessageType.Alert);
            }
        }

        /// <summary>
        /// Graba los cambios de la carpeta de gioconda en el xml
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomNavigation_SelectedFilesChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Every selection change writes the current folder as LastGioFolder and saves the
            // preferences XML, so the next Initialize reopens it when no default folder is set.
            EasyPreferences.Settings.GetNode("Folders").SetAttribute("LastGioFolder", this.CustomNavigation.SelectedFolder);
            EasyPreferences.Settings.WriteXML();
        }

        #endregion
        #endregion
    }
}

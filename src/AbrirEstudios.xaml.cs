/*
 * Lets the user pick a folder or an optical disc, reads every .gio case file in its root into
 * ExplorationPatientClinic entries, and shows them in a ListView grouped by study state through
 * the dataGroup CollectionViewSource. Explorar_Click fills _listaExplorations and binds it.
 * ComboBox_SelectionChanged later rebinds the same list in a chosen order. Clicking an entry
 * reloads its case from the stored path and hands it to the parent window. Group expanders
 * register themselves as they are created, and two repeat buttons step a ScrollViewer with hidden
 * scrollbars, enabling or disabling themselves as the offset reaches either end.
 */
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.LicenseLinkService;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using Ookii.Dialogs;
using Gio = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Gio;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Zenvidor.Panacea.Gioconda
{
    /// <summary>
    /// Lógica de interacción para AbrirEstudios.xaml
    /// </summary>
    public sealed partial class AbrirEstudios : GiocondaMenu
    {
        /// <summary>
        /// Distance the up and down repeat buttons move the vertical offset on each click.
        /// </summary>
        private const int OffsetIncrement = 40;

        protected Gio _treatmentGio;

        /// <summary>
        /// Método de apertura de CD/DVD
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2118:ReviewSuppressUnmanagedCodeSecurityUsage")]
        [DllImport("winmm.dll")]
        public static extern void mciSendStringA(
          string lpstrCommand,
          string lpstrReturnString, // notice: this should be marked as "out", not "ref"!
          // see http://pinvoke.net/default.aspx/winmm/mciSendString.html
          int uReturnLength,
          IntPtr hwndCallback);

        /// <summary>
        /// Construcutor de la ventana AbrirEstudios para magamenu
        /// </summary>
        public AbrirEstudios()
            : base(null)
        {
        }

        /// <summary>
        /// Constructor del método seleccion de imagenes
        /// </summary>
        /// <param name="parent">GiocondaWindow MenuGioconda</param>
        public AbrirEstudios(GiocondaWindow parent)
            : base(parent)
        {
            // The parameterless constructor does not call InitializeComponent, so only this
            // constructor loads the controls and the dataGroup resource that the handlers use.
            InitializeComponent();
            IsDefault = true;
        }

        #region Eventos

        /// <summary>
        /// Button Click Event: busca estudios en una carpeta o en el CD/DVD
        /// </summary>
        /// <param name="sender">Objeto que invoca al método</param>
        /// <param name="e">RoutedEventArgs</param>
        private void Explorar_Click(object sender, RoutedEventArgs e)
        {
            Log.AddEntry("Explorar_Click clicked MenuSeleccionImagenesEstudio");
            VistaFolderBrowserDialog folderBrowserDialog = new VistaFolderBrowserDialog();
            DirectoryInfo directoryInfo = null;

            // Collects the full path of every .gio file that fails to parse, each prefixed by a
            // newline, for the error message shown at the end.
            string listaficheros = "";
            folderBrowserDialog.ShowNewFolderButton = false;

            List<Ficha> fichasImportadas = new List<Ficha>();
            // The Explorar and CD/DVD buttons share this handler, and the clicked button's name
            // picks the source. directoryInfo stays null when nothing usable is chosen, which
            // skips all loading below.
            var button = (EvviFen)sender;
            if (button.Name.Equals("Todo"))
            {
                // The first browse starts at the computer root; later ones reopen the folder
                // picked last time, which is kept in rutaAnterior.
                if (string.IsNullOrEmpty(rutaAnterior))
                    folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
                else
                    folderBrowserDialog.SelectedPath = rutaAnterior;


                // Cancelling the dialog leaves directoryInfo null, so the current list stays as it
                // is.
                if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    rutaAnterior = folderBrowserDialog.SelectedPath;
                    directoryInfo = new DirectoryInfo(folderBrowserDialog.SelectedPath);
                }
            }
            else
            {
                var lpReturnString = "";
                bool showMessageBox = true;
                // With no RutaCD preference set, the first optical drive whose root directory
                // exists is used. This path does not check for .gio files, so an empty disc
                // reaches the no-files warning further down.
                if (string.IsNullOrEmpty(EasyPreferences.Settings.GetNode<RutaCDSettings>().RutaCD))
                {
                    var cdDrivesRaw = from drive in DriveInfo.GetDrives()
                                      where drive.DriveType == DriveType.CDRom
                                      select drive;

                    foreach (var cdDrive in cdDrivesRaw)
                    {
                        if (cdDrive.RootDirectory.Exists)
                        {
                            directoryInfo = cdDrive.RootDirectory;
                            showMessageBox = false;
                            break;
                        }
                    }
                }
                else
                {
                    // A configured RutaCD is accepted only if it exists and holds at least one
                    // .gio file; otherwise directoryInfo is reset to null so nothing is loaded.
                    directoryInfo = new DirectoryInfo(EasyPreferences.Settings.GetNode<RutaCDSettings>().RutaCD);
                    if (directoryInfo.Exists &&
                        directoryInfo.GetFiles("*.gio").Count() > 0)
                    {
                        showMessageBox = false;
                    }
                    else
                    {
                        directoryInfo = null;
                    }
                }

                if (showMessageBox)
                {
                    // With no usable disc the user is warned, then the MCI command string asks the
                    // CDAudio device to open its door so a disc can be inserted.
                    CustomMessage.Show("El disco no contiene archivos GIO", "Debe introducir un disco con algún estudio de Gioconda", MessageBoxButton.OK, CustomMessageType.Warning);
                    mciSendStringA("set CDAudio door open", lpReturnString, 127, IntPtr.Zero);
                }
            }

            if (directoryInfo != null)
            {
                // The previous results are dropped only once a source directory is known.
                _listaExplorations.Clear();
                Log.AddEntry("Ficheros seleccionados a importar");
                bool filesNoDetected = true;

                try
                {
                    // Only files directly in the chosen root are matched, not those in subfolders.
                    // An IOException here, such as from a drive that is not ready, or an
                    // UnauthorizedAccessException from a folder that may not be read, goes to an
                    // outer catch.
                    var listaCasosTemporales = directoryInfo.GetFiles("*.gio");
                    Cargando.MostrarVentanaCargando("Cargando estudios...");

                    foreach (var file in listaCasosTemporales)
                    {
                        try
                        {
                            filesNoDetected = false;
                            // Each file is parsed inside its own try, so a bad file is logged and
                            // listed without stopping the rest.
                            var caseTemporal = Gio.GetCaseFromGioPath(file.FullName);
                            int idSexoPaciente = 0;
                            string exploration = "";
                            int idRazaPaciente = 0;
                            string raza = "";
                            DateTime fechaExp = DateTime.Now;
                            // The entry carries file.FullName and the case notes, with sex and
                            // race ids passed as 0 and the exploration text empty.
                            // ListViewTratamientos_MouseClick later reloads the case from the path
                            // in IpConsultant.
                            ExplorationPatientClinic expPatClica = new ExplorationPatientClinic(caseTemporal.Patient.IdPatientClinic, caseTemporal.Patient.PatientName, caseTemporal.Patient.PatientLastName, caseTemporal.Patient.BirthDay, caseTemporal.Patient.Sex, caseTemporal.Patient.Race, idSexoPaciente, idRazaPaciente, exploration, idRazaPaciente, raza, fechaExp, file.FullName, caseTemporal.Notes, caseTemporal.Patient.IdPatientClinic);
                            _listaExplorations.Add(expPatClica);
                        }
                        catch (Exception ex)
                        {
                            GenericLog<Log>.AddException(ex, "El archivo " + file.FullName + " no se puede cargar.");
                            listaficheros += "\n" + file.FullName;
                        }
                    }

                    Cargando.OcultarVentanaCargando();

                    // This is true only when the folder held no .gio file at all. Files that
                    // failed to parse still count as found, so in that case the error list is
                    // shown instead.
                    if (filesNoDetected)
                    {
                        CustomMessage.Show("Seleccione una carpeta con archivos GIO", "La carpeta seleccionada no contiene ningun tratamiento(\".gio\")", MessageBoxButton.OK, CustomMessageType.Warning);
                    }
                    else
                    {
                        // Adding a blank group description and removing the one at index 1 leaves
                        // only the StudyStateEnum grouping from the XAML, while raising change
                        // notifications on GroupDescriptions. It relies on exactly one description
                        // being present beforehand. The source is then the unsorted list in load
                        // order.
                        var groupingViewSource = Resources["dataGroup"] as CollectionViewSource;
                        groupingViewSource.GroupDescriptions.Add(new PropertyGroupDescription());
                        groupingViewSource.GroupDescriptions.RemoveAt(1);
                        groupingViewSource.Source = _listaExplorations;
                    }

                    if (!string.IsNullOrEmpty(listaficheros))
                    {
                        CustomMessage.Show("Error al cargar los archivos GIO", "Los siguientes archivos no se pudieron cargar :" + listaficheros, MessageBoxButton.OK, CustomMessageType.Error);
                    }
                }
                catch (System.IO.IOException)
                {
                    CustomMessage.Show("Error de acceso", "El dispositivo no está listo", MessageBoxButton.OK, CustomMessageType.Error);
                    // The loading window is hidden here as well, because the exception skips the
                    // call above.
                    Cargando.OcultarVentanaCargando();
                }
                catch (UnauthorizedAccessException)
                {
                    // GetFiles throws before the loading window is shown, so there is none to hide.
                    CustomMessage.Show("Error de acceso", "No tiene permiso para leer la carpeta seleccionada", MessageBoxButton.OK, CustomMessageType.Error);
                }
            }
        }

        /// <summary>
        /// Evento abrirEstudio. When click in item and go to exploration.
        /// </summary>
        /// <param name="sender">Object when its call to it method.</param>
        /// <param name="e">RoutedEventArgs</param>
        private void ListViewTratamientos_MouseClick(object sender, MouseButtonEventArgs e)
        {
            // Runs on mouse-up over an item row, once the ListView has already selected that row.
            Cargando.MostrarVentanaCargando("Cargando caso...");
            Log.AddEntry("Button_Click clicked MenuSeleccionImagenesEstudio");
            LicenseServiceCaller.ErrorType? errorRecibido;
            var tipoLicencia = LicenseServiceCaller.VerifyLicense(out errorRecibido);
            var parentGioconda = ((GiocondaMainWindow)ParentWindow);

            // The clicked row is the ListView's current selection, and it is stored on the main
            // window once its case has loaded.
            var exploration = (ExplorationPatientClinic)ListViewTratamientos.SelectedItem;

            // The case is parsed again from its .gio file rather than reused from the listing, and
            // its FileName is set to that same path. With no row selected, or a file that no
            // longer loads (the loader has already told the user), the window keeps its case and
            // only the loading window is hidden.
            var casoAbrir = exploration == null ? null : Gio.GetCaseFromGioPath(exploration.IpConsultant);
            if (casoAbrir == null)
            {
                Cargando.OcultarVentanaCargando();
                return;
            }
            parentGioconda.ExplorationPatientClinic = exploration;
            parentGioconda.Case = casoAbrir;
            parentGioconda.Case.FileName = parentGioconda.ExplorationPatientClinic.IpConsultant;

            // Without an active study the main window keeps whatever Configuration it already had.
            if (casoAbrir.ActiveStudy != null)
            {
                parentGioconda.Configuration = casoAbrir.ActiveStudy.Configuration;
            }

            Cargando.OcultarVentanaCargando();

            // Switches to the identity panel, passing the loaded case.
            ShowOtherPanel(false, PanelesVentanas.Identity, casoAbrir);
        }

        /// <summary>
        /// Evento que cambia la ordenacion del listview
        /// </summary>
        /// <param name="sender">ComboBox comboBoxOrderby</param>
        /// <param name="e">RoutedEventArgs</param>
        private void ComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Grouping stays on StudyStateEnum, so each order applies inside the state groups. The
            // add and remove refresh the grouping as in Explorar_Click.
            var listaOrdenada = Resources["dataGroup"] as CollectionViewSource;
            listaOrdenada.GroupDescriptions.Add(new PropertyGroupDescription());
            listaOrdenada.GroupDescriptions.RemoveAt(1);
            switch (((ComboBox)sender).SelectedIndex)
            {
                case 0:
                    // Each case rebinds a deferred OrderBy query over _listaExplorations. Case 1
                    // sorts by last name, then first name. OrderBy is stable, so entries with
                    // equal keys keep their load order.
                    listaOrdenada.Source = _listaExplorations.OrderBy(ex => ex.ExplorationDate);
                    break;
                case 1:
                    listaOrdenada.Source = _listaExplorations.OrderBy(ex => ex.LastNamePatient).ThenBy(ex => ex.NamePatient);
                    break;
                case 2:
                    listaOrdenada.Source = _listaExplorations.OrderBy(ex => ex.SexPatient);
                    break;
                case 3:
                    listaOrdenada.Source = _listaExplorations.OrderBy(ex => ex.BirthDatePatient);
                    break;
                case 4:
                    listaOrdenada.Source = _listaExplorations.OrderBy(ex => ex.StudyStateEnum);
                    break;
            }
        }

        #endregion Eventos

        #region Métodos

        /// <summary>
        /// Despliega todos los grupos del listview
        /// </summary>
        private void ExpandAll()
        {
            // Opens every group expander recorded by groupExpander_Initialized.
            foreach (var item in _expandersListView)
            {
                item.IsExpanded = true;
            }
        }

        private readonly List<Expander> _expandersListView = new List<Expander>();

        private readonly List<ExplorationPatientClinic> _listaExplorations = new List<ExplorationPatientClinic>();

        private readonly string[] ArchivoExtensions = new[]
                {
                    ".gio"
                };

        /// <summary>
        /// Inicializar el evento expander del LlistView
        /// </summary>
        /// <param name="sender">Objeto que invoca al método</param>
        /// <param name="e">EventArgs</param>
        private void groupExpander_Initialized(object sender, EventArgs e)
        {
            Log.AddEntry("groupExpander_Initialized clicked MenuBuscarEstudioInterno");
            // Each group's Expander adds itself when it is created and starts open; entries are
            // only ever added to _expandersListView.
            _expandersListView.Add((Expander)sender);
            ((Expander)sender).IsExpanded = true;
        }

        private void RepeatButton_Click(object sender, RoutedEventArgs e)
        {
            // Example: at offset 30, a step of 40 would go below zero, so the view snaps to the
            // top instead.
            if (scrollViewer.VerticalOffset - OffsetIncrement > 0)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - OffsetIncrement);
            }
            else
            {
                scrollViewer.ScrollToTop();
            }
        }

        private void RepeatButton_Click_1(object sender, RoutedEventArgs e)
        {
            // Example: at offset 100 with ScrollableHeight 120, the target 140 is not below the
            // limit, so the view goes straight to the bottom.
            if (scrollViewer.VerticalOffset + OffsetIncrement < scrollViewer.ScrollableHeight)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + OffsetIncrement);
            }
            else
            {
                scrollViewer.ScrollToBottom();
            }
        }

        private void scrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Exact comparisons enable each arrow only away from its own end. When the content
            // fits, offset and ScrollableHeight are both 0 and both arrows are disabled.
            if (scrollViewer.VerticalOffset == 0d)
            {
                RepeatButtonSubir.IsEnabled = false;
            }
            else
            {
                RepeatButtonSubir.IsEnabled = true;
            }

            if (scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight)
            {
                RepeatButtonBajar.IsEnabled = false;
            }
            else
            {
                RepeatButtonBajar.IsEnabled = true;
            }
        }

        public override void Volver()
        {
            Log.AddEntry("BtnVolver_Click clicked AbrirEstudios");
            // The back action returns to the main menu panel.
            ShowOtherPanel(false, PanelesVentanas.MenuPrincipal);
        }

        protected string rutaAnterior = "";

        public override void InitializeHeader()
        {
            // Assumes the parent window is a GiocondaMainWindow, then sets up its header for the
            // AbrirEstudio panel.
            var myMainWindow = ParentWindow as GiocondaMainWindow;
            myMainWindow.Header.Initialize(true, PanelesVentanas.AbrirEstudio, false, false, false, false, true);
            myMainWindow.Header.InitializeSubHeader(false);
        }

        #endregion Métodos
    }
}

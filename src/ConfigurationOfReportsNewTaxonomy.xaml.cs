/*
 * Edits a list of configurations in memory and passes the result to subscribers of
 * BottonClickGuardarConfiguraciones. Initialize receives the list, whose first element is the
 * guide configuration, and fills the configuration list and the guide combo sorted by name.
 * Selecting a configuration shows its reports read-only. Nueva and Modificar switch to an edit
 * panel, where the chosen projection decides which model reports are offered. The header action
 * then either commits that edit through CrearModificar_configuracion or, outside the edit panel,
 * raises the save event with the working and deleted lists. Several handlers detach a
 * SelectionChanged handler around programmatic changes so that one refill does not overwrite
 * another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.FenraNix;
namespace Zenvidor.Panacea.Gioconda
{
    public class BoundObject
    {
        public int FileAmount { get; set; }
    }

    /// <summary>
    /// Interaction logic for ConfigurationOfReportsNewTaxonomy.xaml
    /// </summary>
    public partial class ConfigurationOfReportsNewTaxonomy 
    {
        /// <summary>
        /// Configuration being modified in the edit panel, or null while a new one is being
        /// created; this decides the header texts and whether CrearModificar_configuracion assigns
        /// a fresh Guid.
        /// </summary>
        private Models.NewTaxonomy.Configuration _selectConfiguration;

        /// <summary>
        /// Configurations removed on this screen, passed along with the working list when the save
        /// event is raised.
        /// </summary>
        private readonly List<Models.NewTaxonomy.Configuration> _deleteConfigurations = new List<Models.NewTaxonomy.Configuration>();
        /// <summary>
        /// Every report the model offers, read once when the screen is built; the projection combo
        /// and the editable report list are filled from it.
        /// </summary>
        private readonly List<Report> _modelReports = NewGiocondaModel.GetNewGiocondaModel().GetCurrentReports();
        /// <summary>
        /// Working list handed over on save; its element at index 0 is the guide configuration,
        /// kept there by comboLineaGuia_SelectionChanged.
        /// </summary>
        private List<Models.NewTaxonomy.Configuration> _configurationReports = new List<Models.NewTaxonomy.Configuration>();
        /// <summary>
        /// True while the edit panel is shown; it decides the header texts, what the header action
        /// does and what Volver returns to.
        /// </summary>
        private bool _isPanelCrearNuevaConfiguracion = false;

        /// <summary>
        /// Raised with the working list and the deleted list when the changes are saved.
        /// </summary>
        public event GuardarConfiguraciones BottonClickGuardarConfiguraciones;

        public void OnBottonClickGuardarConfiguraciones()
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // subscriber list; afterwards the screen always returns to the reports screen (MenuCephConfPrincipal).
            var handler = BottonClickGuardarConfiguraciones;
            if (handler != null) handler(_configurationReports, _deleteConfigurations);
            ((GiocondaMainWindow)ParentWindow).ShowPanel(PanelesVentanas.MenuCephConfPrincipal,null);
        }

        public override void InitializeHeader()
        {
              var color = (Color)(ColorConverter.ConvertFromString("#FFC04D8B"));
             var mainWindow = ParentWindow as GiocondaMainWindow;
            if (mainWindow != null) mainWindow.Header.Initialize(true, PanelesVentanas.ConfigurationOfReportsNewTaxonomy, false, false, false,false); 
            // Sub-header texts follow the mode: creation or modification inside the edit panel,
            // depending on _selectConfiguration, and saving all configurations in the list view;
            // the header action is then routed to Header_ActionClick.
            if (_isPanelCrearNuevaConfiguracion)
            {
                if (_selectConfiguration == null)
                {
                   
                    mainWindow.Header.InitializeSubHeader(true, "Creación de una nueva configuración cefalométrica", "Configuraciónes cefalometrías", color, true,
                        "Crear Configuración", "Crear nueva configuración", color);
                }
                else
                {
                   
                    mainWindow.Header.InitializeSubHeader(true, "Modificación de una configuración cefalométrica", "Configuraciónes cefalometrías", color, true,
                         "Modificar Configuración", "Modifique la configuración", color);
                }
                
            }
            else
            {

                mainWindow.Header.InitializeSubHeader(true, "Creación, Modificación o Eliminación de configuraciones cefalométricas",
                    "Configuraciónes cefalometrías", color, true,
                    "Guardar Configuraciones", "Configuraciones cefalométricas", color);
            }
            ((GiocondaMainWindow)ParentWindow).Header.ActionClick = Header_ActionClick;
        }

        public override void Volver()
        {
            // Asked on every Volver; answering No leaves everything as it is.
            var warningOutNoSave = CustomMessage.Show("No se guardará ningun cambio", "Si continua con la operación no se guardará ningún cambio. Para que se guarden los cambio pulse en \"Guardar Configuraciones\" ¿Deseá salir sin guardar?", MessageBoxButton.YesNo, CustomMessageType.Warning);

            if (warningOutNoSave == MessageBoxResult.Yes)
            {
                // From the edit panel, Yes only abandons the current edit and shows the list view
                // again; from the list view it leaves for MenuCephConfPrincipal without raising the
                // save event, so every change made here is dropped.
                if (_isPanelCrearNuevaConfiguracion)
                {
                    _isPanelCrearNuevaConfiguracion = false;
                    PanelBotones_Configuracion.Visibility = Visibility.Visible;
                    PanelNuevaConfiguracion.Visibility = Visibility.Hidden;
                    PanelConfiguraciones.Visibility = Visibility.Visible;
                    // Called directly to replace the projection's reports shown while editing with
                    // the selected configuration's reports, and to make the list read-only again.
                    ListBoxConfiguration_SelectionChanged(null,null);
                    ComboBoxProyecciones.IsEnabled = false;
                    TextBox_Configuracion.Text = "";
                    // Cleared before InitializeHeader so that a later Nueva shows the creation
                    // texts.
                    _selectConfiguration = null;
                    InitializeHeader();
                }
                else
                {
                    
                     ((GiocondaMainWindow)ParentWindow).ShowPanel(PanelesVentanas.MenuCephConfPrincipal, null);
                }
            }
        }

        public override void Dispose()
        {
            ((GiocondaMainWindow)ParentWindow).Header.ActionClick = null;
            // Detaches the selection handlers that the rest of the code also toggles around
            // programmatic changes.
            ListBoxConfiguration.SelectionChanged -= ListBoxConfiguration_SelectionChanged;
            ComboBoxProyecciones.SelectionChanged -= ComboBoxProyecciones_SelectionChanged;
        }

        public ConfigurationOfReportsNewTaxonomy(GiocondaMainWindow parentWindow):base(parentWindow)
        {
            InitializeComponent();
        }

        public void Initialize(List<Models.NewTaxonomy.Configuration> configurationReports)
        {
            // Detached while the items are cleared and refilled, so each Clear or Add does not run
            // the selection handler.
            ListBoxConfiguration.SelectionChanged -= ListBoxConfiguration_SelectionChanged;
            ListBoxConfiguration.Items.Clear();
            ListBoxReports.Items.Clear();
            _configurationReports = configurationReports;

            // Taken before sorting, because the guide is whichever element the caller put first.
            Models.NewTaxonomy.Configuration firstGuideplan = _configurationReports.FirstOrDefault();

            //Se rellena la lista de configuraciones y la de la linea guia
            var configruredOrderByName = _configurationReports.ToList().OrderBy(e => e.Name.Trim(), StringComparer.CurrentCultureIgnoreCase);
            // Both controls get the configurations sorted by trimmed name, ignoring case, so "
            // Beta" and "alfa" appear as alfa, Beta; the working list keeps its own order.
            foreach (var configuration in configruredOrderByName)
            {
                ListBoxConfiguration.Items.Add(configuration);
                comboLineaGuia.Items.Add(configuration);
            }

            ListBoxConfiguration.SelectionChanged += ListBoxConfiguration_SelectionChanged;

            if (ListBoxConfiguration.Items.Count > 0)
            {
                //Se selecciona y se rellena porque en la siguiente lìnea no hay cambio de selección en la lista por lo que no se ejecuta el evento
                ListBoxConfiguration.SelectedIndex = 0;
                // Selecting the guide runs comboLineaGuia_SelectionChanged, which keeps it at
                // index 0 of the working list.
                comboLineaGuia.SelectedItem = firstGuideplan;
                // The projection combo is filled with its handler detached, so the configuration's
                // reports just shown by the list handler are not replaced by every report of that
                // projection; the combo is then locked because here it only displays the
                // projection.
                ComboBoxProyecciones.SelectionChanged -= ComboBoxProyecciones_SelectionChanged;
                FillComboProyecciones(((Models.NewTaxonomy.Configuration)ListBoxConfiguration.SelectedItem).Projection);
                ComboBoxProyecciones.SelectionChanged += ComboBoxProyecciones_SelectionChanged;
                ComboBoxProyecciones.IsEnabled = false;

               
            }
            else
            {
                // With no configurations, there is nothing to show in the report list.
                ListBoxReports.Visibility = Visibility.Collapsed;
            }
        }

        private void ListBoxConfiguration_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Null when the selection was cleared, for example after the last item was removed;
            // the report list then stays empty and the projection combo loses its selection.
            var item = (Models.NewTaxonomy.Configuration)ListBoxConfiguration.SelectedItem;
             var reports = new List<Report>();
            ListBoxReports.Visibility = Visibility.Visible;
            ListBoxReports.Items.Clear();
            ListBoxReports.SelectedItems.Clear();
       
            // Finds the selected object in the working list; its reports are shown sorted by name,
            // with null entries skipped.
            var select = _configurationReports.Where(ele => ele == item).FirstOrDefault();
            if (select != null && select.Reports.Count > 0)
            {
                 reports = select.Reports.Where(ele => ele != null).ToList();
                foreach (var report in reports.OrderBy(ele => ele.Name))
                {
                    ListBoxReports.Items.Add(report);
                }
            }
            // Setting the combo with its handler detached keeps
            // RellenarReportsDependiendoProyection from replacing the configuration's reports with
            // every report of the projection.
            ComboBoxProyecciones.SelectionChanged -= ComboBoxProyecciones_SelectionChanged;
            ComboBoxProyecciones.SelectedItem = item != null ? item.Projection : null;
            ComboBoxProyecciones.SelectionChanged += ComboBoxProyecciones_SelectionChanged;
            // The list is only a view here; reports can be chosen only in the edit panel.
            ListBoxReports.IsEnabled = false;
        }

        private void BotonMostrarPanel_NuevaConfiguracion_Click(object sender, RoutedEventArgs e)
        {
            _isPanelCrearNuevaConfiguracion = true;
            // _selectConfiguration is null at this point, so the header shows the creation texts.
            InitializeHeader();
           
            // Because the combo handler is attached, selecting the first projection fills and
            // enables the report list through ComboBoxProyecciones_SelectionChanged.
            FillComboProyecciones(null);
           
            ComboBoxProyecciones.IsEnabled = true;
           
            PanelBotones_Configuracion.Visibility = Visibility.Collapsed;
            PanelNuevaConfiguracion.Visibility = Visibility.Visible;
            PanelConfiguraciones.Visibility = Visibility.Collapsed;
            TextBox_Configuracion.Focus();


        }

        private void FillComboProyecciones(Projection proyeccion)
        {
            // Clearing drops the selection, which itself raises SelectionChanged whenever the
            // handler is attached.
            ComboBoxProyecciones.Items.Clear();
            // One combo entry per distinct Projection of the model reports, in order of first
            // appearance: reports on P1, P2, P1 give P1, P2.
            var groupingByProyection = _modelReports.GroupBy(e => e.Projection);
            foreach (var group in groupingByProyection)
            {
               
                    ComboBoxProyecciones.Items.Add(group.Key);
            }
            // Null selects the first projection; otherwise the given one is selected.
            if (proyeccion == null) ComboBoxProyecciones.SelectedIndex = 0;
            else ComboBoxProyecciones.SelectedItem = proyeccion;
        }

        private void RellenarReportsDependiendoProyection(Projection proyection)
        {
            ListBoxReports.Visibility = Visibility.Visible;
            ListBoxReports.IsEnabled = true;
            ListBoxReports.Items.Clear();

            // Only model reports whose Projection equals the given one, sorted by name; clearing
            // first also drops any earlier selection.
            foreach (var report in _modelReports.OrderBy(ele=>ele.Name).Where(ele => ele.Projection == proyection))
            {
                ListBoxReports.Items.Add(report);
            }
        }

        private void BotonModificarConfiguracion_Click(object sender, RoutedEventArgs e)
        {
            _isPanelCrearNuevaConfiguracion = true;
            if (ListBoxConfiguration.SelectedItem != null)
            {
                _selectConfiguration = (Models.NewTaxonomy.Configuration)ListBoxConfiguration.SelectedItem;
                TextBox_Configuracion.Text = _selectConfiguration.Name;
                // The combo handler is attached here, so this refills the report list with the
                // model reports of the configuration's projection before they are selected below.
                FillComboProyecciones(_selectConfiguration.Projection);
                var selectedReports = _configurationReports.Where(ele => ele == _selectConfiguration).FirstOrDefault().Reports;

                // Marks the configuration's reports in that list, so the edit starts from its
                // current contents.
                foreach (Report report in selectedReports)
                {
                    ListBoxReports.SelectedItems.Add(report);
                }

                PanelBotones_Configuracion.Visibility = Visibility.Collapsed;
                PanelNuevaConfiguracion.Visibility = Visibility.Visible;
                PanelConfiguraciones.Visibility = Visibility.Collapsed;
                ComboBoxProyecciones.IsEnabled = true;
                ListBoxReports.IsEnabled = true;
                TextBox_Configuracion.Focus();
                // Called after _selectConfiguration is set, so the header shows the modification
                // texts.
                InitializeHeader();
            }
            else
            {
                CustomMessage.Show("Seleccione una configuración", "Debe seleccionar una configuración para poder ser modificada.", MessageBoxButton.OK, CustomMessageType.OkOnly);
            }


        }

        private void BotonEliminarConfiguracion_Click(object sender, RoutedEventArgs e)
        {
            var item = ((Models.NewTaxonomy.Configuration)ListBoxConfiguration.SelectedItem);
            if (item != null)
            {
                var result = CustomMessage.Show("Eliminación de configuración", "¿Desea eliminar la configuración?", MessageBoxButton.YesNoCancel, CustomMessageType.ConfirmDelete);
                if (result == MessageBoxResult.Yes)
                {
                    if (_configurationReports.Contains(item))
                    {
                        _configurationReports.Remove(item);
                        // The list handler is detached while the item is removed and reattached
                        // before SelectedIndex is set, so only the new selection refreshes the
                        // report list and shows the first remaining configuration.
                        ListBoxConfiguration.SelectionChanged -= this.ListBoxConfiguration_SelectionChanged;
                        ListBoxConfiguration.Items.Remove(item);
                        ListBoxConfiguration.SelectionChanged += this.ListBoxConfiguration_SelectionChanged;
                        ListBoxConfiguration.SelectedIndex = 0;
                        // If the removed item was the guide, the combo loses its selection, and
                        // comboLineaGuia_SelectionChanged picks the combo's first item as the new
                        // guide and moves it to the front of the working list.
                        comboLineaGuia.Items.Remove(item);
                         //Clear
                        if(ListBoxConfiguration.SelectedIndex < 0)
                        {
                         // No configuration is left, so there are no reports to show.
                         ListBoxReports.Items.Clear();
                            
                        }
                    }
                    // Recorded for the save event whether or not the working list still held the
                    // item.
                    _deleteConfigurations.Add(item);
                }
            }
            else
            {
                CustomMessage.Show("Eliminar configuración", "Debe selecionar al menos una configuración para poder eliminarla.", MessageBoxButton.OK, CustomMessageType.OkOnly);

            }

        }

        private void CrearModificar_configuracion()
        {

            var config = new Models.NewTaxonomy.Configuration();
            // A new configuration gets a fresh Guid; a modified one is the same object, so it
            // keeps its Guid and is taken out of the working list, the combo and the list box to
            // be added back below. The combo handler is detached while it is removed, so a guide
            // being modified leaves the combo with no selection and is chosen again below.
            if (_selectConfiguration == null)
            {
                config.Guid = Guid.NewGuid();
            }
            else
            {
                config = _selectConfiguration;
                _configurationReports.Remove(_selectConfiguration);
                comboLineaGuia.SelectionChanged -= comboLineaGuia_SelectionChanged;
                comboLineaGuia.Items.Remove(_selectConfiguration);
                comboLineaGuia.SelectionChanged += comboLineaGuia_SelectionChanged;
                ListBoxConfiguration.SelectionChanged -= ListBoxConfiguration_SelectionChanged;
                ListBoxConfiguration.Items.Remove(_selectConfiguration);
                ListBoxConfiguration.SelectionChanged += ListBoxConfiguration_SelectionChanged;
                _selectConfiguration = null;

            }

            // The name is stored exactly as typed, untrimmed, and the reports become exactly the
            // ones selected in the list.
            config.Name = TextBox_Configuracion.Text;
            config.Reports.Clear();
            config.Reports.AddRange(ListBoxReports.SelectedItems.OfType<Report>().ToList());


            // Appended at the end, so it becomes the guide only if chosen in the combo or it was
            // the guide before the edit, and it sits at the end of the list box rather than in
            // name order until Initialize runs again.
            _configurationReports.Add(config);

            ListBoxConfiguration.Items.Add(config);
            // Selecting it runs the list handler, which shows its reports read-only.
            ListBoxConfiguration.SelectedItem = config;

            if (!comboLineaGuia.Items.Contains(config))
            {
                comboLineaGuia.Items.Add(config);
                // With no guide chosen yet, as when the first configuration is created or the
                // guide was modified, this one becomes the guide and moves to the front of the
                // working list.
                if (comboLineaGuia.SelectedItem == null)
                {
                    comboLineaGuia.SelectedItem = config;
                }
            }


            TextBox_Configuracion.Text = "";
            PanelBotones_Configuracion.Visibility = Visibility.Visible;
            PanelNuevaConfiguracion.Visibility = Visibility.Hidden;
            PanelConfiguraciones.Visibility = Visibility.Visible;
        }

        private void comboLineaGuia_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var simpleConfiguration = (Models.NewTaxonomy.Configuration)comboLineaGuia.SelectedItem;

            if (simpleConfiguration != null)
            {
                // The chosen guide is moved to index 0 of the working list, which is how the guide
                // is handed over on save and read back by Initialize: with A, B, C and C chosen,
                // the list becomes C, A, B.
                _configurationReports.Remove(simpleConfiguration);
                _configurationReports.Insert(0, simpleConfiguration);
            }
            else if (comboLineaGuia.Items.Count > 0)
            {
                // When the guide was removed, the first remaining item is selected, which
                // re-enters this handler with a non-null item.
                comboLineaGuia.SelectedIndex = 0;
            }
        }

        private void Header_ActionClick(object sender)
        {
            // In the edit panel, the action commits the edit after checking that a name was typed
            // and at least one report is selected; in the list view, it saves everything.
            if (_isPanelCrearNuevaConfiguracion)
            {
                // Only empty text is rejected; a name made of spaces passes.
                if (String.IsNullOrEmpty(TextBox_Configuracion.Text))
                {
                    CustomMessage.Show("Crear configuración", "Debe de introducir un nombre para la configuración", MessageBoxButton.OK, CustomMessageType.Information);
                    TextBox_Configuracion.Focus();
                }
                else if (ListBoxReports.SelectedItems.Count > 0)
                {
                    
                    CrearModificar_configuracion();
                    // Back to the list view: the projection combo is locked again and the header
                    // returns to the save texts.
                    ComboBoxProyecciones.IsEnabled = false;
                    _isPanelCrearNuevaConfiguracion = false;
                    InitializeHeader();
                }
                else
                {
                    CustomMessage.Show("Crear configuración", "Debe selecionar al menos una cefalometria para crear la nueva configuración.", MessageBoxButton.OK, CustomMessageType.Information);
                }
            }
            else
            {
                this.OnBottonClickGuardarConfiguraciones();
            }
        }

        private void ComboBoxProyecciones_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null while the combo is being cleared, so the report list is then
            // refilled with the reports whose Projection is null.
            RellenarReportsDependiendoProyection((Projection)ComboBoxProyecciones.SelectedItem);
        }

        private NewReportDescriptor ConvertReportTOnewReportDescriptor(Report report)
        {
            var newReportdescriptor = new NewReportDescriptor();
            // The report is serialised to XAML, the text becomes ASCII bytes (any non-ASCII
            // character turns into '?'), and those bytes are hashed by
            // GlobalCommonFunctions.HashString; the descriptor pairs that hash with the report's
            // Guid.
            var xml = System.Windows.Markup.XamlWriter.Save(report);
            var byteArray = System.Text.Encoding.ASCII.GetBytes(xml);
            var hash = GlobalCommonFunctions.HashString(byteArray);
            newReportdescriptor.IdNewReport = report.Guid;
            newReportdescriptor.HashMD5 = hash;
            return newReportdescriptor;
        }
    }
}

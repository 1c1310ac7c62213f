/*
 * Lists saved analysis configurations grouped by projection, lets the user pick one or several,
 * and passes the choice to the host through two events. The constructor stores the list and the
 * mode, then Initialize fills the projection combo, shows the configurations of the first
 * projection, and preselects either the passed configuration or the ids remembered in the
 * preferences node "LastConfiguration". Changing the projection rebuilds the list from the stored
 * list through UpdateConfigurations. Confirming writes the chosen ids back to the preferences
 * before raising the select event. Volver removes the active study from the parent window's case
 * before showing another panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;

namespace Zenvidor.Panacea.Gioconda
{
    public delegate void ModificarConfiguracion(Models.NewTaxonomy.Configuration configuration);

    public delegate void SeleccionarConfiguracion(Models.NewTaxonomy.Configuration configuration);

    public partial class SelectionConfiguration
    {
        public event ModificarConfiguracion BottonClickModificarConfiguracion;
        public event SeleccionarConfiguracion BottonClickSeleccionarConfiguracion;
        public static PanelesVentanas? panelVolver = null;
        private readonly GiocondaWindow _parentWindow;
        /// <summary>
        /// Panel that Volver shows in DBO mode; it stays on this same panel unless the constructor
        /// receives a value.
        /// </summary>
        private PanelesVentanas _panelesVentanaVolver = PanelesVentanas.PanelSeleccionarConfiguracion;
        private List<Models.NewTaxonomy.Configuration> _configurations;
        /// <summary>
        /// When true, the list allows a single selection, preselection assigns SelectedItem, and
        /// Volver keeps a study that already has a configuration.
        /// </summary>
        private bool _isDBO;

        public SelectionConfiguration(GiocondaWindow parentWindow, List<Models.NewTaxonomy.Configuration> configurations, Models.NewTaxonomy.Configuration selectConfiguration, PanelesVentanas? panelVovler, bool isDBO = false)
            : base(parentWindow)
        {
            InitializeComponent();
            _parentWindow = parentWindow;
            _configurations = configurations;
            _isDBO = isDBO;
            // Single mode is forced before Initialize runs, so the preselection below already
            // works in single mode; a later IsMultipleSeleccion set can still change it.
            if (_isDBO)
                ListBoxConfiguration.SelectionMode = System.Windows.Controls.SelectionMode.Single;


            if (panelVovler != null)
                _panelesVentanaVolver = (PanelesVentanas)panelVovler;

            Initialize(configurations, selectConfiguration);
        }

        /// <summary>
        /// Write-only. Collapsed, unlike Hidden, also frees the button's space in the StackPanel.
        /// </summary>
        public bool IsHiddenBotonModificar
        {
            set
            {
                if (value)
                    BotonModificar.Visibility = Visibility.Collapsed;
                else
                    BotonModificar.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Write-only. In Multiple mode each click toggles an item, and selecting more than one
        /// makes the confirm button merge their reports.
        /// </summary>
        public bool IsMultipleSeleccion
        {
            set
            {
                if (value)
                    ListBoxConfiguration.SelectionMode = System.Windows.Controls.SelectionMode.Multiple;
                else ListBoxConfiguration.SelectionMode = System.Windows.Controls.SelectionMode.Single;
            }
        }

        public void OnBottonClickModificarConfiguracion(Models.NewTaxonomy.Configuration configuration)
        {
            // The delegate is copied before the null test, so a handler removed in between cannot
            // lead to a call through null.
            var handler = BottonClickModificarConfiguracion;
            if (handler != null) handler(configuration);
        }

        public void OnBottonClickSeleccionarConfiguracion(Models.NewTaxonomy.Configuration configuration)
        {
            var handler = BottonClickSeleccionarConfiguracion;
            if (handler != null) handler(configuration);
        }

        public void Initialize(List<Models.NewTaxonomy.Configuration> configurations, Models.NewTaxonomy.Configuration selectConfiguration)
        {
            // Each distinct Projection becomes one combo entry, in the order it first appears in
            // the list.
            var projections = configurations.GroupBy(e => e.Projection);

            foreach (var projection in projections)
            {
                ComboBoxProyecciones.Items.Add(projection.Key);
            }

            // The handler is detached while index 0 is set, so the list is filled once below and
            // not a second time by the event; it is attached again afterwards.
            ComboBoxProyecciones.SelectionChanged -= ComboBoxProyecciones_SelectionChanged;
            ComboBoxProyecciones.SelectedIndex = 0;
            var proyeccionSeleccionada = ComboBoxProyecciones.SelectedValue;
            ComboBoxProyecciones.SelectionChanged += ComboBoxProyecciones_SelectionChanged;

            if (configurations != null && configurations.Count > 0)
            {

                UpdateConfigurations(configurations, proyeccionSeleccionada as Projection);

                // Ids to preselect: a passed configuration is used alone, and the remembered ids
                // are read only when none is passed.
                var guids = new List<Guid>();

                if (selectConfiguration != null)
                {
                    guids.Add(selectConfiguration.Guid);
                }
                else
                {
                    // Reads the comma-separated id text written by SeleccionarConfiguracion_Click,
                    // e.g. "a,b" gives two Guids. Each part must be valid Guid text or the Guid
                    // constructor throws.
                    string lastConfig = Models.Preferences.EasyPreferences.Settings.GetNode("LastConfiguration").GetAttribute("GUID");

                    if (!string.IsNullOrEmpty(lastConfig))
                    {
                        string[] guid = lastConfig.Split(',');

                        foreach (var id in guid)
                        {
                            guids.Add(new Guid(id));
                        }
                    }
                }

                foreach (var configuration in guids)
                {
                    // Only configurations now in the list, that is, those of the first projection
                    // that passed the filter, can be matched; ids with no match are skipped.
                    var sel = ListBoxConfiguration.Items.OfType<Models.NewTaxonomy.Configuration>().FirstOrDefault(ele => ele.Guid == configuration);

                    if (sel != null)
                    {
                        // In single mode each assignment replaces the previous one, so with
                        // several ids the last match stays selected.
                        if (_isDBO)
                            ListBoxConfiguration.SelectedItem = sel;
                        else
                            ListBoxConfiguration.SelectedItems.Add(sel);

                        ListBoxConfiguration.ScrollIntoView(sel);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the list for one projection, sorted by name. Configurations with several
        /// reports are always listed and those with no reports never are. One with a single report
        /// is listed only if that report is not the VTO report and has no SketchElement dependant
        /// with both superposition fields set.
        /// </summary>
        private void UpdateConfigurations(List<Models.NewTaxonomy.Configuration> configurations, Projection proyeccionSeleccionada)
        {
            ListBoxConfiguration.Items.Clear();

            foreach (var confi in configurations.Where(e => e.Projection == proyeccionSeleccionada).OrderBy(e=>e.Name))
            {
                if ((confi.Reports.Count > 1))
                {
                    ListBoxConfiguration.Items.Add(confi);
                }
                else if (confi.Reports.Any())
                {
                    var report = confi.Reports.First();

                    if (report.Guid != NewGiocondaModel.VTOGuid && !report.GetDependants<SketchElement>().Any(e1 => e1.SuperpositionNewDistintivePoint != null && e1.SuperpositionReferenceLineDraw != null))
                        ListBoxConfiguration.Items.Add(confi);
                }
            }
        }

        /// <summary>
        /// Builds the configuration to hand on, remembers its ids in the preferences, then raises
        /// the select event; with nothing selected it only shows a message.
        /// </summary>
        private void SeleccionarConfiguracion_Click(object sender, RoutedEventArgs e)
        {
            Models.NewTaxonomy.Configuration selectedConfiguration = null;
            string guidNode = "";
            // With several items selected, a new Configuration with a fresh Guid collects every
            // report of every selected item, and guidNode gathers report Guids. E.g. two
            // configurations with 2 and 1 reports give 3 reports and "r1,r2,r3,".
            if (ListBoxConfiguration.SelectedItems.Count > 1)
            {
                selectedConfiguration = new Models.NewTaxonomy.Configuration();
                selectedConfiguration.Guid = Guid.NewGuid();
                selectedConfiguration.Name = "Configuracion de varios reports";
                foreach (Models.NewTaxonomy.Configuration conf in ListBoxConfiguration.SelectedItems)
                {
                    foreach (Report repor in conf.Reports)
                    {
                        selectedConfiguration.Reports.Add(repor);
                        guidNode = guidNode + repor.Guid + ",";
                    }
                }
            }
            else
            {
                // With one item selected, it is passed on unchanged and its own Guid is
                // remembered.
                if (ListBoxConfiguration.SelectedItem != null)
                {
                    selectedConfiguration = ((Models.NewTaxonomy.Configuration)ListBoxConfiguration.SelectedItem);
                    guidNode = guidNode + selectedConfiguration.Guid + ",";
                }
                else
                {
                    CustomMessage.Show("Seleccione una configuración", "Debe selecionar una configuración para poder continuar.", MessageBoxButton.OK, CustomMessageType.Information);
                }
            }

            if (selectedConfiguration != null)
            {
                // Remove drops the trailing comma added after each id, and WriteXML saves the
                // preferences before the host gets the event.
                Models.Preferences.EasyPreferences.Settings.GetNode("LastConfiguration").SetAttribute("GUID", guidNode.Remove(guidNode.Length-1));
                Models.Preferences.EasyPreferences.Settings.WriteXML();
            
                OnBottonClickSeleccionarConfiguracion(selectedConfiguration);
            }
        }

        private void ModificarConfiguracion_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected the handler receives null; in Multiple mode SelectedItem is
            // the first selected item.
            Models.NewTaxonomy.Configuration selectConfiguration = ((Models.NewTaxonomy.Configuration)ListBoxConfiguration.SelectedItem);
            OnBottonClickModificarConfiguracion(selectConfiguration);
        }

        public override void Volver()
        {
            if (_isDBO)
            {
                Case caso = _parentWindow.Case;
                Study study = _parentWindow.ActiveStudy;

                // In DBO mode the active study is removed only while it still has no
                // configuration, and then the panel chosen at construction is shown.
                if (caso != null && study != null && study.Configuration == null)
                {
                    caso.RemoveStudy(study);
                }                

                ShowOtherPanel(false, _panelesVentanaVolver);
            }
            else
            {
                Case caso = _parentWindow.Case;
                Study study = _parentWindow.ActiveStudy;
                // Outside DBO mode the active study is always removed, and the main menu is shown
                // with the case.
                if (caso != null && study != null)
                {
                    caso.RemoveStudy(study);
                }
                ShowOtherPanel(false, PanelesVentanas.MenuEditorCaso, caso);          
            }
        }

        public override void Dispose()
        {
            // Detaches the handler that Initialize attached.
            ComboBoxProyecciones.SelectionChanged -= ComboBoxProyecciones_SelectionChanged;
        }

        public override void InitializeHeader()
        {
            var mainwindow = ParentWindow as GiocondaMainWindow;
            mainwindow.Header.Initialize(true, PanelesVentanas.PanelSeleccionarConfiguracion, false, false, false, false, true);

            // Only the DBO flow that returns to image selection gets a different back-button
            // style.
            if(_isDBO && _panelesVentanaVolver==PanelesVentanas.PanelSeleccionarImagenes)
                mainwindow.Header.SetStyleIVolverButton("btnVolverSeleccionImagenes");

            mainwindow.Header.InitializeSubHeader(false, null, null, default(System.Windows.Media.Color), true, null, null, default(System.Windows.Media.Color));
        }

        /// <summary>
        /// Rebuilds the list from the full stored list, so earlier selections in other projections
        /// are not kept.
        /// </summary>
        private void ComboBoxProyecciones_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            object proyeccionSeleccionada = ComboBoxProyecciones.SelectedValue;
            UpdateConfigurations(_configurations, proyeccionSeleccionada as Projection);
        }
    }
}

/*
 * Lets the user pick a cephalometric report and the studies to overlay with it, and returns the
 * choice through ClosePopupSuperposiciones. Initialize must run first: it stores the candidate
 * studies and fills the combo, and each report selection rebuilds the study list from the
 * candidates. The overlay button clears the SeleccionadoSuperposicion flag on every candidate,
 * sets it on the chosen ones and raises the event with an anonymous object holding a
 * study-to-colour dictionary and the report. Volver raises the same event with null.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using System.Linq;
using System;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Easy = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.ModulesCommons.Superposicion
{
    /// <summary>
    /// Lógica de interacción para SeleccionSuperposiciones.xaml
    /// </summary>
    public partial class SeleccionSuperposiciones : GiocondaMenu
    {
        /// <summary>
        /// Every studiable passed to Initialize; filtered again for each report and used to reset
        /// the selection flags.
        /// </summary>
        private List<IStudiable> _iStudiables;

        public SeleccionSuperposiciones()
        {
            InitializeComponent();
        }

        public delegate void ClosePopupSuperposicionesHandler(object custom);
        public event ClosePopupSuperposicionesHandler ClosePopupSuperposiciones;
        public void Initialize(List<IStudiable> studiables)
        {
            _iStudiables = studiables;

            // Index 0 is a prompt item shown by its Name, so while it is selected SelectedItem is
            // not a Report and the study list stays empty.
            ComboBox_Reports.Items.Add(new { Name = "- Seleccione la superposción a realizar -" });
            foreach (Report superposition in NewGiocondaModel.GetNewGiocondaModel(false, false).GetCurrentReports())
            {
                // Only reports with at least one sketch element that carries a superposition point
                // are offered. The report whose GUID matches the saved LastConfiguration setting
                // is preselected, and that selection fills the study list through
                // SelectionChanged.
                if (superposition.GetDependants<SketchElement>().Any(e => e.SuperpositionNewDistintivePoint != null))
                {
                    ComboBox_Reports.Items.Add(superposition);
                    if (superposition.Guid.ToString() == Easy.Settings.GetNode("LastConfiguration").GetAttribute("GUIDSuperimpostition"))
                    {
                        ComboBox_Reports.SelectedItem = superposition;
                    }
                }
            }
            // With no saved match the prompt is selected, so the list stays empty until a report
            // is chosen.
            if (ComboBox_Reports.SelectedIndex < 0)
                ComboBox_Reports.SelectedIndex = 0;
        }

        private void Volver_Click(object sender, RoutedEventArgs e)
        {
            OnOcultarPanel(null);
        }

        private void SeleccionEstudios_Click(object sender, RoutedEventArgs e)
        {
            // At least two rows must be selected; with fewer the user is warned and no event is
            // raised.
            if (ListBoxEstudios.SelectedItems.Count < 2)
            {
                var boton = CustomMessage.Show("No ha seleccionado estudios suficientes",
                  "No ha seleccionado el número de estudios suficientes para poder realizar una superposión, debe de seleccionar al menos dos estudios",
                  MessageBoxButton.OK,
                  CustomMessageType.Warrning);
                return;
            }

            // Flags are cleared on every candidate, including those the current report hides, so
            // they lose any earlier selection.
            foreach (IStudiable iStudiable in _iStudiables)
            {
                iStudiable.SeleccionadoSuperposicion = false;
            }
            // Whatever this check finds, only a warning is shown and the overlay still goes ahead.
            if (ListBoxEstudios.SelectedItems.OfType<ItemSuperposicion>().Any(item => item.Estudio.PendingPointsForReportCompleted(ComboBox_Reports.SelectedItem as Report, new NavigationControl()).Any()))
            {
                CustomMessage.Show("Puntos pendientes",
               "Al menos uno de los estudios o tratamientos no dispone de todos los puntos necesarios para la cefalometría, puede que la superposición no sea perfecta",
               MessageBoxButton.OK,
               CustomMessageType.Warrning);
            }

            // Keyed by the underlying study, with the colour from its row; three selected rows
            // give three entries.
            Dictionary<IStudiable, Color?> estudios = new Dictionary<IStudiable, Color?>();
            foreach (ItemSuperposicion studiable in ListBoxEstudios.SelectedItems)
            {
                studiable.Estudio.SeleccionadoSuperposicion = true;
                estudios.Add(studiable.Estudio, studiable.ColorEstudio);
            }


            OnOcultarPanel(new { Estudios = estudios, Report = (ComboBox_Reports.SelectedItem as Report) });
        }

        /// <summary>
        /// With no subscriber the call does nothing.
        /// </summary>
        private void OnOcultarPanel(object custom)
        {
            if (ClosePopupSuperposiciones != null)
                ClosePopupSuperposiciones(custom);
        }

        /// <summary>
        /// Casts ParentWindow to GiocondaMainWindow and uses it directly, so this menu must be
        /// hosted in that window.
        /// </summary>
        public override void InitializeHeader()
        {
            var gmw = ParentWindow as GiocondaMainWindow;
            gmw.Header.Initialize(false,
                            PanelesVentanas.HeaderGioconda, // Panel actual
                            false,
                            false,
                            false,
                            false,
                            true);
            gmw.Header.InitializeSubHeader(false,
                           null, // Nombre completo del paciente
                           null, // Texto (ej "Estudios")
                           default(Color),
                           true,
                           null, // Texto (ej "periodo")
                           null,  // Nombre del combo
                           default(Color),
                           null, // UserControl también ocupa toda la parte derecha
                           false);
        }

        public override void Volver()
        {
            throw new System.NotImplementedException();
        }

        public override void Dispose()
        {
        }

        /// <summary>
        /// Runs on every combo change, including the one Initialize causes. It saves the chosen
        /// report's GUID for the next session and lists only studies whose main image is bound to
        /// the main radiograph of the report's projection. Rows for studies still flagged from an
        /// earlier overlay start selected. Choosing the prompt clears the list and leaves the
        /// setting as it was.
        /// </summary>
        private void ComboBox_Reports_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            Report selectesSuperposition = ComboBox_Reports.SelectedItem as Report;
            ListBoxEstudios.Items.Clear();
            if (selectesSuperposition != null)
            {
                Easy.Settings.GetNode("LastConfiguration").SetAttribute("GUIDSuperimpostition", selectesSuperposition.Guid.ToString());
                foreach (IStudiable studiable in _iStudiables.Where(studiable => studiable.MainImage != null &&
                                                                                  studiable.MainImage.BoundTaxonomyElement ==
                                                                                  selectesSuperposition.Projection.MainRx))
                {

                    ItemSuperposicion el = new ItemSuperposicion(studiable);
                    ListBoxEstudios.Items.Add(el);
                    if (studiable.SeleccionadoSuperposicion)
                        ListBoxEstudios.SelectedItems.Add(el);
                }
            }
        }
    }
}

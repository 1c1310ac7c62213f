/*
 * Binds pairs of radio buttons and a numeric box to the visibility flags and mark size of one
 * MeasureDraw, and writes each change straight into that object. Initialize must run first. It
 * stores the drawing and checks the radios that match its current state, and checking a radio
 * raises its Checked handler, so the handlers also run during setup. The overall visible/hidden
 * pair decides whether the reference, marks and size rows are shown at all, and the marks pair
 * decides whether the size row is shown.
 */
namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
    using System.Windows;

    /// <summary>
    /// Interaction logic for VisualMeasurePropertieDropDownMenu.xaml
    /// </summary>
    public partial class VisualMeasurePropertieDropDownMenu
    {
        /// <summary>
        /// Drawing that every handler edits; it stays null until Initialize is called.
        /// </summary>
        private MeasureDraw _measureDraw;

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="VisualMeasurePropertieDropDownMenu"/>.
        /// </summary>
        public VisualMeasurePropertieDropDownMenu()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Inicializas el fondo de los componentes visuales
        /// </summary>
        /// <param name="measureDraw">El dibujo de la medida</param>
        public void Initialize(MeasureDraw measureDraw)
        {
            _measureDraw = measureDraw;
            IsExpanded = false;
            // Checking VisualizarGeneral raises Visualizar_CheckedRepresentacion, which also sets
            // the reference and marks radios from the drawing. Checking NO_VisualizarGeneral does
            // not touch the reference pair. WPF raises Checked only when a radio goes from
            // unchecked to checked.
            if (_measureDraw.IsVisible)
            {
                VisualizarGeneral.IsChecked = true;
            }
            else
            {
                NO_VisualizarGeneral.IsChecked = true;
                this.Panel_MeasureVisible.Visibility = Visibility.Collapsed;
            }

            if (_measureDraw.IsMarkVisible)
            {
                VisualizarCotas.IsChecked = true;
                PanelTamanoCota.Visibility = Visibility.Visible;
                // The size box is filled only in this branch, because the size row is hidden when
                // marks are off.
                KayNumeric_TamanoCotas.ValueNumeric = _measureDraw.MarkSize;
            }
            else
            {
                NOVisualizarCotas.IsChecked = true;
                PanelTamanoCota.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        public override bool Validate()
        {
            return true;
        }

        #region Eventos

        private void Visualizar_CheckedRepresentacion(object sender, RoutedEventArgs e)
        {
            // Showing the measure again re-reads the marks and reference flags from the drawing,
            // so the reappearing panel matches them.
            _measureDraw.IsVisible = true;
            Panel_MeasureVisible.Visibility = Visibility.Visible;
            if (_measureDraw.IsMarkVisible)
            {
                VisualizarCotas.IsChecked = true;
                PanelTamanoCota.Visibility = Visibility.Visible;
                KayNumeric_TamanoCotas.ValueNumeric = _measureDraw.MarkSize;
            }
            else
            {
                NOVisualizarCotas.IsChecked = true;
                PanelTamanoCota.Visibility = Visibility.Collapsed;
            }

            if (_measureDraw.IsMeasureReferenceVisible)
            {
                VisualizarReferencia.IsChecked = true;
            }
            else
            {
                NOVisualizarReferencia.IsChecked = true;
            }
        }

        private void NOVisualizar_CheckedRepresentacion(object sender, RoutedEventArgs e)
        {
            _measureDraw.IsVisible = false;
            Panel_MeasureVisible.Visibility = Visibility.Collapsed;
        }

        private void Visualizar_CheckedCotas(object sender, RoutedEventArgs e)
        {
            _measureDraw.IsMarkVisible = true;
            PanelTamanoCota.Visibility = Visibility.Visible;
        }

        private void NOVisualizar_CheckedCotas(object sender, RoutedEventArgs e)
        {
            _measureDraw.IsMarkVisible = false;
            PanelTamanoCota.Visibility = Visibility.Collapsed;
        }

        private void NOVisualizarReferencia_Checked(object sender, RoutedEventArgs e)
        {
            _measureDraw.IsMeasureReferenceVisible = false;
        }

        private void VisualizarReferencia_Checked(object sender, RoutedEventArgs e)
        {
            // Skips Checked events that arrive before Initialize has stored a drawing.
            if (_measureDraw != null)
            {
                _measureDraw.IsMeasureReferenceVisible = true;
            }
        }

        private void KayNumeric_TamanoCotas_NumericValueChanged(object sender, int value)
        {
            if (_measureDraw != null)
            {
                // Reads ValueNumeric from the control instead of the value argument; the null
                // check skips changes raised before Initialize.
                _measureDraw.MarkSize = KayNumeric_TamanoCotas.ValueNumeric;
            }
        }
        #endregion
    }
}

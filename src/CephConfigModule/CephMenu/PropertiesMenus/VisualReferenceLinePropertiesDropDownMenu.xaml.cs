/*
 * Edits how one ReferenceLineDraw is shown, writing each choice to the line as soon as it is made.
 * Initialize must run first: it stores the line, sets every radio group and the pen style and
 * thickness controls from the line's current values, and highlights the matching guideline entity.
 * WPF raises Checked when IsChecked is set to true in code, so those assignments run the same
 * handlers a click would. Those handlers write the values back and show or hide the dependent
 * panels. OnHide removes the highlight and detaches the colour picker handler.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using System.Windows.Media.Effects;
using System.Windows.Ink;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu;


namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    /// <summary>
    /// Lógica de interacción para VisualReferenceLinePropertiesDropDownMenu.xaml
    /// </summary>
    public partial class VisualReferenceLinePropertiesDropDownMenu : DropDownMenu
    {
        /// <summary>
        /// Every handler writes to this line, so Initialize must be called before any control is
        /// used.
        /// </summary>
        private ReferenceLineDraw _referenceLineDraw;
        /// <summary>
        /// Kept so OnHide can turn the highlight off; null when no entity matched the line.
        /// </summary>
        private GuidelineEntity _entity;

        public VisualReferenceLinePropertiesDropDownMenu()
        {
            InitializeComponent();
        }

        public void Initialize(ReferenceLineDraw referenceLineDraw)
        {
            _referenceLineDraw = referenceLineDraw;

            this.IsExpanded = false;

            ColorPickerRecta.SelectedColorChanged += new SelectedColorChangedHandler(ColorPickerRecta_SelectedColorChanged);

            // The reference radios are set only when the line is visible. Otherwise they stay
            // unchecked until Visualizar_CheckedRepresentacion fills them.
            if (_referenceLineDraw.IsVisible)
            {
                VisualizarGeneral.IsChecked = true;
                Panel_LineasReferencia.Visibility = Visibility.Visible;
                if (_referenceLineDraw.IsMeasureReferenceVisible)
                {
                    VisualizarReferencia.IsChecked = true;
                }
                else
                {
                    NOVisualizarReferencia.IsChecked = true;
                }
            }
            else
            {
                NO_VisualizarGeneral.IsChecked = true;
                Panel_LineasReferencia.Visibility = Visibility.Collapsed;
            }
            // A null Color means the default colour. Checking Personalizado here also loads the
            // stored colour into the picker through Personalizado_Checked.
            if (_referenceLineDraw.Color.HasValue)
            {
                Personalizado.IsChecked = true;
            }
            else
            {
                PorDefecto.IsChecked = true;
            }

            if (_referenceLineDraw.IsArrowed)
            {
                IsArrowedRadio.IsChecked = true;
            }
            else
            {
                NotIsArrowedRadio.IsChecked = true;
            }

            // Combo indices match PenStyle enum values, which is the reverse of the cast in
            // PenStyle_SelectionChanged; with no stored style, index 0 is selected.
            this.PenStyle.SelectedIndex = (int?)_referenceLineDraw.PenStyle ?? 0;

            // Maps the stored thickness to the integer step shown by the control, mirroring
            // KayNumeric_Thickness_NumericValueChanged. A thickness of 1 gives 5, 1.3 gives 1.3 /
            // 0.65 + 4 = 6, and 0.5 gives 0.5 * 8 = 4. No stored thickness counts as 1. The int
            // cast drops any fraction, so 0.6 * 8 = 4.8 shows as 4.
            var thicknessValue = _referenceLineDraw.Thickness ?? 1;
            var thicknessQuintiles = (thicknessValue == 1) ? 5 : ((thicknessValue > 1) ? (thicknessValue / 0.65 + 4) : thicknessValue * 8);
            this.KayNumeric_Thickness.ValueNumeric = (int) thicknessQuintiles;

            //Resaltar la guía asociada mientras está abierta esta ventana.
            _entity = (GuidelineEntity)ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.DrawEntities.FirstOrDefault(e => e.BoundTaxonomyElement == referenceLineDraw);
            // The entity is found in the active study of ReportsMenu.ExampleCase by matching its
            // BoundTaxonomyElement against this line; with no match, nothing is highlighted.
            if (_entity != null)
            {
                _entity.Highlight(true);
            }

        }



        public override bool Validate()
        {
            return true;
        }

        #region Representacion

        /// <summary>
        /// Restores the reference radios from the line's flag, because Initialize leaves them
        /// unchecked when the line starts hidden.
        /// </summary>
        private void Visualizar_CheckedRepresentacion(object sender, RoutedEventArgs e)
        {
            _referenceLineDraw.IsVisible = true;
            if (_referenceLineDraw.IsMeasureReferenceVisible)
            {
                VisualizarReferencia.IsChecked = true;
            }
            else
            {
                NOVisualizarReferencia.IsChecked = true;
            }
            Panel_LineasReferencia.Visibility = Visibility.Visible;
        }

        private void NOVisualizar_CheckedRepresentacion(object sender, RoutedEventArgs e)
        {
            _referenceLineDraw.IsVisible = false;
            Panel_LineasReferencia.Visibility = Visibility.Collapsed;           
        }
        #endregion

        #region LibreriaReferenciasCheck

        private void NOVisualizarReferencia_Checked(object sender, RoutedEventArgs e)
        {
            _referenceLineDraw.IsMeasureReferenceVisible = false;
        }

        private void VisualizarReferencia_Checked(object sender, RoutedEventArgs e)
        {
            _referenceLineDraw.IsMeasureReferenceVisible = true;
        }

        #endregion

        #region Color

        private void Personalizado_Checked(object sender, RoutedEventArgs e)
        {
            // With no custom colour yet, the GuidelinesSettings colour becomes the starting value,
            // so Color has a value when the picker is filled below.
            if (!_referenceLineDraw.Color.HasValue)
            {
                _referenceLineDraw.Color = Settings.GetNode<GuidelinesSettings>().Color;
            }
            ColorPickerRecta.SelectedColor = _referenceLineDraw.Color.Value;
            ColorSelector.Visibility = Visibility.Visible;
        }

        private void ColorPickerRecta_SelectedColorChanged(object sender, SelectedColorEventArgs e)
        {
            _referenceLineDraw.Color = ColorPickerRecta.SelectedColor;
        }

        private void PorDefecto_Checked(object sender, RoutedEventArgs e)
        {
            ColorSelector.Visibility = Visibility.Collapsed;
            // The empty Binding has no path, so it ties SelectedColor to the picker's DataContext
            // in place of the last chosen value. Color is cleared after the rebinding, because the
            // SelectedColorChanged handler writes the rebound colour to the line.
            ColorPickerRecta.SetBinding(ColorPicker.SelectedColorProperty, new Binding());
            _referenceLineDraw.Color = null;
        }

        #endregion

        private void IsArrowedRadio_Checked(object sender, RoutedEventArgs e)
        {
            _referenceLineDraw.IsArrowed = true;
        }

        private void NotIsArrowedRadio_Checked(object sender, RoutedEventArgs e)
        {
            _referenceLineDraw.IsArrowed = false;
        }

        internal override void OnHide()
        {
            if (_entity != null)
            {
                _entity.Highlight(false);
            }
            base.OnHide();
            // Removing a new delegate for the same method and instance detaches the one added in
            // Initialize.
            ColorPickerRecta.SelectedColorChanged -= new SelectedColorChangedHandler(ColorPickerRecta_SelectedColorChanged);
        }

        private void KayNumeric_Thickness_NumericValueChanged(object sender, int value)
        {
            // Step 5 is a thickness of 1.0. Each step above adds 0.65 (6 gives 1.3, 7 gives 1.95),
            // and steps below are divided by 8 (4 gives 0.5, 2 gives 0.25); the 8.0 keeps the
            // division in floating point.
            double finalNumericValue = (value == 5) ? 1.00 : ((value > 5) ? (value - 4) * 0.65 : (value / 8.0));
            _referenceLineDraw.Thickness = finalNumericValue;
        }

        private void PenStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _referenceLineDraw.PenStyle = (PenStyle)PenStyle.SelectedIndex;
        }
    }
}

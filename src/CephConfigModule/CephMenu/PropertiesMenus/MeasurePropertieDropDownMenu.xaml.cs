/*
 * Edits how one MeasureDraw is shown and keeps two labels up to date. Initialize stores the
 * measure and the Cephalometry, hooks the measure's change events, marks the measure selected and
 * sets the visibility radios. Checking Visualizar then loads the decimals, colour and position
 * controls. The title shows the value from Measure.Calculus.GetTextValue(_ceph) and is refreshed
 * on every HasChanged, while the anchor label follows HasChangedNearPoint. The Unloaded handler
 * detaches these events and clears the selection, and OnHide also clears it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.FenraNix;
using System.Windows.Ink;
using System.Windows.Media.Effects;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using HasChangedHandler = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.GiocondaElement.HasChangedHandler;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    /// <summary>
    /// Lógica de interacción para MeasurePropertieDropDownMenu.xaml
    /// </summary>
    public partial class MeasurePropertieDropDownMenu : DropDownMenu
    {
        private MeasureDraw _measureDraw;
        private Cephalometry _ceph; // Se requiere la referencia a Ceph para poder aplicarle la taxonomia a la medida y así poder ver su valor numérico.

        public MeasurePropertieDropDownMenu()
        {
            InitializeComponent();
        }

        public void Initialize(MeasureDraw measureDraw, Cephalometry ceph)
        {
            _measureDraw = measureDraw;
            _ceph = ceph;

            // These subscriptions are removed in MeasurePropertieDropDownMenu_Unloaded, which
            // Initialize registers at its end.
            _measureDraw.HasChangedNearPoint += new HasChangedNearPointHandler(_measureDraw_HasChangedNearPoint);
            _measureDraw.HasChanged += new HasChangedHandler(_measureDraw_HasChangedForTittle);

            this.IsExpanded = false;

            KayNumeric_numDecimales.NumericValueChanged += new KayNumericUpDown.EventHandlerNumericValue(KayNumeric_numDecimales_NumericValueChanged);

            // The base text is set first because UpdateTittle appends the anchor name in brackets
            // to whatever text is already there. With no anchor, the label reads "Punto de Anclaje
            // ()".
            TextBlock_PuntoAnclaje.Text = "Punto de Anclaje";
            TextBlock_PuntoAnclaje.Width = 500;

            if (measureDraw.MeasureAnchorPoint != null)
            {
                UpdateTittle(TextBlock_PuntoAnclaje, measureDraw.MeasureAnchorPoint.Name);
            }
            else
            {
                UpdateTittle(TextBlock_PuntoAnclaje, "");
            }

            //Resaltar la medida mientras está abierta esta ventana.
            _measureDraw.IsSelected = true;
            

            // When the measure starts hidden, the options panel is collapsed and its controls stay
            // unloaded until Visualizar_CheckedMedida runs. When it is visible, setting IsChecked
            // raises that handler now.
            if (_measureDraw.IsMeasureVisible)
            {
                VisualizarMeasure.IsChecked = true;
            }
            else
            {
                NOVisualizarMeasure.IsChecked = true;
                PanelOpcionesMedida.Visibility = Visibility.Collapsed;
            }
            UpdateTittle(TittleText, _measureDraw.Measure.Calculus.GetTextValue(_ceph));

            this.Unloaded += new RoutedEventHandler(MeasurePropertieDropDownMenu_Unloaded);

        }

        private void MeasurePropertieDropDownMenu_Unloaded(object sender, RoutedEventArgs e)
        {
            _measureDraw.HasChangedNearPoint -= new HasChangedNearPointHandler(_measureDraw_HasChangedNearPoint);
            _measureDraw.HasChanged -= new HasChangedHandler(_measureDraw_HasChangedForTittle);
            _measureDraw.HasChanged -= new HasChangedHandler(_measureDraw_HasChanged);
            KayNumeric_numDecimales.NumericValueChanged -= new KayNumericUpDown.EventHandlerNumericValue(KayNumeric_numDecimales_NumericValueChanged);
            if (_measureDraw != null)
            {
                _measureDraw.IsSelected = false;
            }
        }


        private void _measureDraw_HasChangedNearPoint()
        {
            UpdateTittle(TextBlock_PuntoAnclaje, _measureDraw.NameNearPointDysplay);
        }
        #region Validation

        public override bool Validate()
        {
            return true;
        }
    #endregion

        #region Medida

        private void Visualizar_CheckedMedida(object sender, RoutedEventArgs e)
        {
            _measureDraw.IsMeasureVisible = true;
            PanelOpcionesMedida.Visibility = Visibility.Visible;
            // Loads the stored decimals into the control, whose change handler writes the value
            // back to the measure.
            KayNumeric_numDecimales.ValueNumeric = _measureDraw.MeasureDecimalPositions;

            // A null MeasureShiftPosition stands for the default position, so the radio choice
            // follows whether a shift is stored.
            if (_measureDraw.MeasureShiftPosition.HasValue)
            {
                PosicionPersonalizable.IsChecked = true;
            }
            else
            {
                PosicionDefecto.IsChecked = true;
            }

            if (_measureDraw.IsColorFijo)
            {
                ColorFijo.IsChecked = true;
                PanelColorFijo.Visibility = Visibility.Visible;
                // Without a stored colour the picker shows black. If the picker raises
                // SelectedColorChanged for this assignment, ColorMedida_SelectedColorChanged also
                // stores black as MeasureColor.
                if (_measureDraw.MeasureColor != null)
                {
                    ColorMedida.SelectedColor = _measureDraw.MeasureColor.Value;
                }
                else
                {
                    ColorMedida.SelectedColor = Colors.Black;
                }
            }
            else
            {
                ColorVariable.IsChecked = true;
                PanelColorFijo.Visibility = Visibility.Collapsed;
            }
        }

        private void NOVisualizar_CheckedMedida(object sender, RoutedEventArgs e)
        {
            _measureDraw.IsMeasureVisible = false;
            PanelOpcionesMedida.Visibility = Visibility.Collapsed;
        }

        private void ColorVariable_Checked(object sender, RoutedEventArgs e)
        {
            PanelColorFijo.Visibility = Visibility.Collapsed;
            _measureDraw.IsColorFijo = false;
        }

        /// <summary>
        /// Only the flag changes here; MeasureColor keeps its previous value until the picker
        /// reports a new colour.
        /// </summary>
        private void ColorFijo_Checked(object sender, RoutedEventArgs e)
        {
            PanelColorFijo.Visibility = Visibility.Visible;            
            _measureDraw.IsColorFijo = true;
        }

        private void ColorMedida_SelectedColorChanged(object sender, SelectedColorEventArgs e)
        {
            _measureDraw.MeasureColor = e.SelectedColor;
        }


        private void KayNumeric_numDecimales_NumericValueChanged(object sender, int value)
        {
            _measureDraw.MeasureDecimalPositions = KayNumeric_numDecimales.ValueNumeric;
        }
        #endregion

        #region PosicionMedida

        /// <summary>
        /// Starts manual repositioning by attaching a temporary HasChanged handler and showing the
        /// help text. _measureDraw_HasChanged removes both once IsRepositioningMeasure is false
        /// again.
        /// </summary>
        private void ReposicionarMedida_Click(object sender, RoutedEventArgs e)
        {
            _measureDraw.IsRepositioningMeasure = true;
            _measureDraw.HasChanged += new HasChangedHandler(_measureDraw_HasChanged);
            OnShowHelp("Posicionamiento manual de medida", "Haga click izquierdo sobre la medida y sin soltar desplacela hasta la posición deseada.", null);
        }

        private void _measureDraw_HasChanged(object sender)
        {
            // This handler runs on every change while repositioning and does nothing until the
            // flag is cleared. Then it detaches itself so it fires no more.
            if (!_measureDraw.IsRepositioningMeasure)
            {
                _measureDraw.HasChanged -= new HasChangedHandler(_measureDraw_HasChanged);
                OnHideHelp();
            }
        }
        #endregion

        #region Concatenacion del titulo menu medida con el valor de la medida
        private void _measureDraw_HasChangedForTittle(object sender)
        {
            UpdateTittle(TittleText, _measureDraw.Measure.Calculus.GetTextValue(_ceph));
        }

        /// <summary>
        /// Replaces any previous bracketed suffix. The text before the first '(' is kept minus the
        /// one character before it, which is the space added here, and " (value)" is appended.
        /// Example: "Medida" becomes "Medida (X)". Next time, "Medida (X)" has '(' at index 7, so
        /// "Medida" is kept and the text becomes "Medida (Y)". A base label containing '(' would be
        /// cut at that point.
        /// </summary>
        private void UpdateTittle(TextBlock textBlock, String newValueToConcat)
        {
            String concat_Tittle = textBlock.Text;
            if (textBlock.Text.Contains("("))
            {
                concat_Tittle = textBlock.Text.Substring(0, textBlock.Text.IndexOf('(') - 1);
            }
            textBlock.Text = concat_Tittle + " (" + newValueToConcat + ")";
        }
        #endregion

        #region Posicion de medida personalizada



        /// <summary>
        /// Clearing both the shift and the anchor returns the label to the default position; a null
        /// shift is what Visualizar_CheckedMedida reads as default.
        /// </summary>
        private void PosicionDefecto_Checked(object sender, RoutedEventArgs e)
        {
            _measureDraw.MeasureShiftPosition = null;
            _measureDraw.MeasureAnchorPoint = null;
            Panel_PosicionMedida.Visibility = Visibility.Collapsed;

        }

        private void PosicionPersonalizable_Checked(object sender, RoutedEventArgs e)
        {
            // A zero vector is stored so the position counts as custom before any shift is made.
            if (!_measureDraw.MeasureShiftPosition.HasValue)
            {
                _measureDraw.MeasureShiftPosition = new Vector(0, 0);
            }
            // The anchor radios are loaded from IsFixAnchorPoint each time the custom option is
            // chosen, and their handlers write the same value back.
            if (_measureDraw.IsFixAnchorPoint)
            {
                AnclaFija.IsChecked = true;
            }
            else
            {
                AnclaVariable.IsChecked = true;
            }
            Panel_PosicionMedida.Visibility = Visibility.Visible;

        }


        private void AnclaFija_Checked(object sender, RoutedEventArgs e)
        {
            _measureDraw.IsFixAnchorPoint = true;
        }

        private void AnclaVariable_Checked(object sender, RoutedEventArgs e)
        {
            _measureDraw.IsFixAnchorPoint = false;
        }
        #endregion


        internal override void OnHide()
        {
            // Any exception from clearing the selection is swallowed, so hiding the menu always
            // completes.
            try
            {
                _measureDraw.IsSelected = false;

            }
            catch { }

        }
    }

}

/*
 * Edits one NewDistinctivePoint through this panel's controls. Initialize fills the operation
 * list, binds the abbreviation and sets each radio group from the point. Setting each group runs
 * the matching Checked handler, which writes back into the point. The three placement choices keep
 * Calculus and ParentStructure exclusive: manual clears both, calculated clears the parent
 * structure, and on-curve clears the calculus. Picking an operation or choosing on-curve placement
 * raises SelectCalculus or SelectParentStructure so a listener can finish the setup, and OnHide
 * must run to unsubscribe from the point and drop a calculus left without an operation.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    public partial class DistinctivePropertiesDropDownMenu : DropDownMenu
    {
        /// <summary>
        /// The point being edited, set by Initialize; every handler below dereferences it, so
        /// Initialize must run before any control is touched.
        /// </summary>
        private NewDistinctivePoint _newDistinctivePoint;

        public DistinctivePropertiesDropDownMenu()
        {
            InitializeComponent();
        }

        #region Eventos

        /// <summary>
        /// Raised with the edited point after an operation is picked in SelectorCalculo.
        /// </summary>
        public event SelectCalculusHandler SelectCalculus;

        /// <summary>
        /// Raised with the edited point when on-curve placement is chosen.
        /// </summary>
        public event SelectCalculusHandler SelectParentStructure;

        public void OnSelectCalculus()
        {
            var handler = SelectCalculus;

            if (handler != null) SelectCalculus(_newDistinctivePoint);
        }

        public void OnSelectParentStructure()
        {
            var handler = SelectParentStructure;

            if (handler != null) SelectParentStructure(_newDistinctivePoint);
        }

        public void Initialize(NewDistinctivePoint newDistinctivePoint)
        {
            // Operations offered for a calculated point, added to the combo box in this order.
            var operaciones = new List<Operation>
                                  {
                                      Operation.Interseccion,
                                      Operation.InterseccionCurva,
                                      Operation.InterseccionCurva2,
                                      Operation.PuntoMedio,
                                      Operation.InicioCurva,
                                      Operation.FinCurva,
                                      Operation.AnteriorCurva,
                                      Operation.PosteriorCurva,
                                      Operation.PrimeraInflexionIzquierdaCurva,
                                      Operation.UltimaInflexionDerechaCurva,
                                      Operation.UltimaInflexionIzquierdaCurva,
                                      Operation.AnteriorCurvaAntesPunto,
                                      Operation.PrimerPuntoDeInlfexionAntesDePuntoCurva,
                                      Operation.MaxDistanciaPuntosContorno,
                                      Operation.PuntoMedioCurva,
                                      Operation.PuntoInferiorCurva,
                                      Operation.PuntoSuperiorCurva,
                                      Operation.PrimeraTgInferiorDespuesPuntoCurva,
                                      Operation.PrimeraTgSuperiorDespuesPuntoCurva,
                                      Operation.UltimaAproximacionDerecha
                                  };

            IsExpanded = true;
            _newDistinctivePoint = newDistinctivePoint;

            foreach (var operation in operaciones)
            {
                SelectorCalculo.Items.Add(operation);
            }
            // The subscription is removed in OnHide; until then the point holds a reference to
            // this panel and keeps driving its placement buttons.
            _newDistinctivePoint.HasChanged += _newDistinctivePoint_HasChanged;

            // The abbreviation is bound two-way only when the box is editable; a read-only box
            // gets no binding to the point here.
            if (AbbreviationTextBox.ReadOnly == false)
            {
                var abbreviationBinding = new Binding("Abbreviation") { Source = _newDistinctivePoint, Mode = BindingMode.TwoWay };
                AbbreviationTextBox.SetBinding(Zenvidor.Panacea.Gioconda.FenraNix.TextBoxSampled.TextProperty, abbreviationBinding);
            }

            // Setting IsChecked runs the matching Checked handler, so these lines also write to
            // the point: Personalizado seeds and binds the colour, and PorDefecto sets it to null.
            if (_newDistinctivePoint.Color.HasValue) Personalizado.IsChecked = true;
            else PorDefecto.IsChecked = true;

            if (_newDistinctivePoint.IsRecalculated) Recalcular_Si.IsChecked = true;
            else Recalcular_No.IsChecked = true;

            if (_newDistinctivePoint.TissueKind == NewDistinctivePoint.DistinctivePointTissueKind.Hard) Duro.IsChecked = true;
            else Blando.IsChecked = true;

            if (_newDistinctivePoint.Abbreviation == "")
            {
                ((VisualObjects.WrapPanelActionTwoObjects)((StackPanel)Manual.Parent).Parent).Visibility = Visibility.Hidden;
                _newDistinctivePoint.Abbreviation = "\uFEFF";
            }

            // Placement is derived from the point: no Calculus and no ParentStructure gives
            // Manual, any Calculus gives Calculado even if a ParentStructure is also set, and
            // otherwise SobreCurva. For example, a Calculus whose Operation is PuntoMedio checks
            // Calculado, whose handler then shows PuntoMedio in the combo box.
            if (_newDistinctivePoint.Calculus == null && _newDistinctivePoint.ParentStructure == null) Manual.IsChecked = true;
            else if (_newDistinctivePoint.Calculus != null) Calculado.IsChecked = true;
            else SobreCurva.IsChecked = true;
        }

        /// <summary>
        /// Re-derives the placement button with the same rule as Initialize whenever the point
        /// reports a change, so the buttons follow edits made outside this panel.
        /// </summary>
        private void _newDistinctivePoint_HasChanged(object sender)
        {
            if (_newDistinctivePoint.Calculus == null && _newDistinctivePoint.ParentStructure == null) Manual.IsChecked = true;
            else if (_newDistinctivePoint.Calculus != null) Calculado.IsChecked = true;
            else SobreCurva.IsChecked = true;
        }

        /// <summary>
        /// Fails when the abbreviation is empty or holds only the marker, showing a warning; the
        /// text box's error display is switched on for a failure and off for a pass.
        /// </summary>
        public override bool Validate()
        {
            var isConsistent = true;

            if (String.IsNullOrEmpty(AbbreviationTextBox.Text) || AbbreviationTextBox.Text == "\uFEFF")
            {
                CustomMessage.Show("Introduza la abreviatura", "Introduzca una abreviatura para el punto", MessageBoxButton.OK, CustomMessageType.Warning);
                isConsistent = false;
            }

            AbbreviationTextBox.IsErrorVisible = !isConsistent;

            return isConsistent;
        }

        /// <summary>
        /// Switching to a custom colour gives a point that has none the HaloLineColor from
        /// DistinctivePointsSettings. It then binds the picker two-way to the point's
        /// ColorProperty, so edits in the picker land on the point.
        /// </summary>
        private void Personalizado_Checked(object sender, RoutedEventArgs e)
        {
            if (_newDistinctivePoint.Color.HasValue == false)
                _newDistinctivePoint.Color = Settings.GetNode<DistinctivePointsSettings>().HaloLineColor;


            var parameterColorBinding = new Binding();
            parameterColorBinding.Path = new PropertyPath(NewDistinctivePoint.ColorProperty);
            parameterColorBinding.Source = _newDistinctivePoint;
            parameterColorBinding.Mode = BindingMode.TwoWay;
            ColorPickerPunto.SetBinding(Zenvidor.Panacea.Gioconda.FenraNix.ColorPicker.SelectedColorProperty, parameterColorBinding);

            ColorSelector.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// A null Color stands for the default colour; assigning an empty Binding replaces the
        /// picker's link to the point, so later picker changes no longer reach it.
        /// </summary>
        private void PorDefecto_Checked(object sender, RoutedEventArgs e)
        {
            ColorSelector.Visibility = Visibility.Hidden;
            _newDistinctivePoint.Color = null;
            ColorPickerPunto.SetBinding(Zenvidor.Panacea.Gioconda.FenraNix.ColorPicker.SelectedColorProperty, new Binding());
        }

        /// <summary>
        /// Hard tissue is written only when the point is not read-only.
        /// </summary>
        private void Duro_Checked(object sender, RoutedEventArgs e)
        {
            if (_newDistinctivePoint.ReadOnly == false)
                _newDistinctivePoint.TissueKind = NewDistinctivePoint.DistinctivePointTissueKind.Hard;
        }

        private void Blando_Checked(object sender, RoutedEventArgs e)
        {
            _newDistinctivePoint.TissueKind = NewDistinctivePoint.DistinctivePointTissueKind.Soft;
        }

        /// <summary>
        /// Manual placement hides the operation list and the recalculation choice and, on an
        /// editable point, clears both ParentStructure and Calculus.
        /// </summary>
        private void Manual_Checked(object sender, RoutedEventArgs e)
        {
            SelectorCalculo.Visibility = Visibility.Hidden;
            if (_newDistinctivePoint.ReadOnly == false)
            {
                _newDistinctivePoint.ParentStructure = null;
                _newDistinctivePoint.Calculus = null;
            }
            PanelRecalcular.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Calculated placement clears ParentStructure. A point without a Calculus gets an empty
        /// one, which has no Operation until one is picked. An existing Calculus without an
        /// Operation falls back to Manual, and otherwise the combo box shows the stored operation.
        /// </summary>
        private void Calculado_Checked(object sender, RoutedEventArgs e)
        {
            SelectorCalculo.Visibility = Visibility.Visible;
            _newDistinctivePoint.ParentStructure = null;

            if (_newDistinctivePoint.Calculus == null)
            {
                _newDistinctivePoint.Calculus = new Calculus();
            }
            else
                if (_newDistinctivePoint.Calculus.Operation == null)
                {
                    Manual.IsChecked = true;
                    return;
                }
                else
                {
                    // The handler is detached while the stored operation is shown; otherwise the
                    // selection would replace the Calculus with a new one and raise SelectCalculus
                    // again.
                    SelectorCalculo.SelectionChanged -= SelectorCalculo_SelectionChanged;
                    SelectorCalculo.SelectedItem = _newDistinctivePoint.Calculus.Operation;
                    SelectorCalculo.SelectionChanged += SelectorCalculo_SelectionChanged;
                }
            PanelRecalcular.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Unsubscribes from the point and drops a Calculus that never got an Operation, as when
        /// Calculado was checked but nothing was picked from the list.
        /// </summary>
        internal override void OnHide()
        {
            base.OnHide();
            _newDistinctivePoint.HasChanged -= _newDistinctivePoint_HasChanged;

            if (_newDistinctivePoint.Calculus != null && _newDistinctivePoint.Calculus.Operation == null)
            {
                _newDistinctivePoint.Calculus = null;
            }
        }

        /// <summary>
        /// Each pick discards the current Calculus and stores a new one holding only the chosen
        /// Operation. ParentStructure is cleared so the two placements stay exclusive before
        /// listeners are told. Marking the event handled stops the routed SelectionChanged from
        /// reaching ancestor elements.
        /// </summary>
        private void SelectorCalculo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var operacion = (Operation) SelectorCalculo.SelectedItem;

            _newDistinctivePoint.ParentStructure = null;

            _newDistinctivePoint.Calculus = new Calculus();
            _newDistinctivePoint.Calculus.Operation = operacion;

            OnSelectCalculus();
            e.Handled = true;
        }

        private void SobreCurva_Checked(object sender, RoutedEventArgs e)
        {
            // Listeners are notified before Calculus is cleared, so they still see any previous
            // calculus on the point.
            OnSelectParentStructure();
            SelectorCalculo.Visibility = Visibility.Hidden;

            _newDistinctivePoint.Calculus = null;
        }

        /// <summary>
        /// The Recalcular buttons are shown only in calculated mode and write IsRecalculated
        /// directly.
        /// </summary>
        private void Recalcular_Si_Checked(object sender, RoutedEventArgs e)
        {
            _newDistinctivePoint.IsRecalculated = true;
        }

        private void Recalcular_No_Checked(object sender, RoutedEventArgs e)
        {
            _newDistinctivePoint.IsRecalculated = false;
        }
        #endregion
    }
}

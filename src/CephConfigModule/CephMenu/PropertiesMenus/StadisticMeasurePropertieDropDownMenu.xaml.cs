/*
 * Edits a statistical measure whose calculus combines other measures. Initialize fills the type
 * and value-kind combos and splits the calculus parameters by PositionRepeater. The position-0
 * group supplies the type and selected-value parameters shown in the combos, and every higher
 * position gets one ComplexMeasureSelectors. The add button only raises
 * AddMeasureToComplexMeasure; the listener answers with SelectedMeasureForAdd, which appends a
 * parameter group at the next position and rebuilds the panel. Combo changes write straight into
 * the shared FixParameter objects and then ask the MeasureDraw to refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using static Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Operation;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    /// <summary>
    /// Lógica de interacción para StadisticMeasurePropertieDropDownMenu.xaml
    /// </summary>
    public partial class StadisticMeasurePropertieDropDownMenu : DropDownMenu
    {
        #region Fields
        /// <summary>
        /// Set by Initialize; its Calculus.Parameters list is read to build the panel and is
        /// appended to by SelectedMeasureForAdd.
        /// </summary>
        private Measure _measure;
        private MeasureDraw _measureDraw;
        /// <summary>
        /// Position-0 parameters found by name prefix in Initialize; the combo handlers write into
        /// these objects directly, so both must be set before the handlers are attached.
        /// </summary>
        private FixParameter _tipParameter;
        private FixParameter _selectedValueParameter;
        #endregion

        #region Event Handlers
        public event AddMeasureToComplexMeasureHandler AddMeasureToComplexMeasure;
        #endregion

        #region Properties
        public Measure Measure
        {
            get { return _measure; }
        }
        #endregion

        #region Event Triggers
        private void OnAddMeasureToComplexMeasure()
        {
            // Copying the delegate before the null test means a listener removed between the test
            // and the call cannot cause a call on null.
            AddMeasureToComplexMeasureHandler handler = AddMeasureToComplexMeasure;
            if (handler != null) handler(this);
        }
        #endregion

        #region Contructors
        public StadisticMeasurePropertieDropDownMenu()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods
        public void Initialize(Measure measure, MeasureDraw measureDraw)
        {
            _measureDraw = measureDraw;
            _measure = measure;
            // Collapses the panel; callers that want it open, such as SelectedMeasureForAdd,
            // expand it afterwards.
            IsExpanded = false;
            var calculus = _measure.Calculus;
            FillCombos();
            Parameters.Children.Clear();
            // GroupBy yields groups in the order their first member appears, and the selector
            // setup reads _selectedValueParameter, which the position-0 group sets, so position-0
            // parameters are expected ahead of repeated ones.
            foreach (var item in calculus.Parameters.GroupBy(e => e.PositionRepeater))
            {
                // Each position above 0 holds one added measure's parameters; for example,
                // positions 1 and 2 give two selectors, added in that order.
                if (item.Key > 0)
                {
                    var complexMenu = new ComplexMeasureSelectors();
                    complexMenu.MeasureChange += complexMenu_MeasureChange;
                    complexMenu.Initialize(item.ToList(), _measure);
                    complexMenu.ValorMedida = (MeasureValueType)_selectedValueParameter.Value;
                    Parameters.Children.Add(complexMenu);
                }
                else
                {
                    _tipParameter = (FixParameter)item.FirstOrDefault(e => e.ParameterBase.NameForScript.StartsWith("Tipo"));
                    ComboTipo.SelectedItem = _tipParameter.Value;
                    _selectedValueParameter = (FixParameter)item.FirstOrDefault(e => e.ParameterBase.NameForScript.StartsWith("SelectedValue"));
                    ComboValor.SelectedItem = TranslateMeasureValueTypeValue((MeasureValueType)_selectedValueParameter.Value);
                    
                }
            }
            // Handlers are attached only after the combos show the stored values, so loading never
            // writes back into the parameters.
            ComboTipo.SelectionChanged += ComboTipo_SelectionChanged;
            ComboValor.SelectionChanged += ComboValor_SelectionChanged;
        }

        void complexMenu_MeasureChange()
        {
            _measureDraw.OnChangedInnerProtperty();
        }

        protected void FillCombos()
        {
            // Detached before clearing so that emptying and refilling the items does not fire into
            // the parameters; Initialize attaches them again at its end.
            ComboTipo.SelectionChanged -= ComboTipo_SelectionChanged;
            ComboTipo.Items.Clear();
            foreach (var item in Enum.GetValues(typeof(StadisticType)))
            {
                ComboTipo.Items.Add(item);
            }
            ComboValor.SelectionChanged -= ComboValor_SelectionChanged;
            if (ComboValor.ItemsSource == null) ComboValor.Items.Clear();
            // ComboValor shows translated strings rather than enum values, so its selection has to
            // be mapped back with the string overload.
            ComboValor.ItemsSource = TranslateMeasureValueTypeValues(Enum.GetValues(typeof(MeasureValueType)));
        }

        public override bool Validate()
        {
            return true;
        }

        private void AddMeasureButton_Click(object sender, RoutedEventArgs e)
        {
            OnAddMeasureToComplexMeasure();
        }

        public void SelectedMeasureForAdd(Measure measureSelected)
        {
            // The new group goes one past the highest position in use; with positions 0, 1 and 2
            // present it gets 3.
            var pos = _measure.Calculus.Parameters.Max(e => e.PositionRepeater)+1;
            // Only script parameters whose name contains '#' and that are neither RepeaterStart nor
            // RepeaterEnd make up a repeated group.
            foreach (var item in Estadistico.Parameters.Where(e=>
                e.ParameterType != ParameterType.RepeaterStart && 
                e.ParameterType != ParameterType.RepeaterEnd && 
                e.NameForScript.Contains("#")))
            {
                // Fixed parameters start from their default value; the rest are calculated from
                // the chosen measure.
                if(item.ParameterType == ParameterType.Fix)
                {
                    _measure.Calculus.Parameters.Add(new FixParameter()
                    {
                        ParameterBase = item,
                        PositionRepeater = pos,
                        Value = item.DefaultValue,
                    });
                }
                else
                {
                    _measure.Calculus.Parameters.Add(new CalculatedParameter() { ParameterBase = item, PositionRepeater = pos, GiocondaElement = measureSelected });
                }
            }
            // Rebuilding from the updated list creates the selector for the new group; Initialize
            // collapses the panel, so it is reopened afterwards.
            Initialize(_measure, _measureDraw);
            IsExpanded = true;
        }

        private void ComboTipo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // ComboTipo holds boxed StadisticType values, so the selection casts straight back.
            _tipParameter.Value = (StadisticType) ComboTipo.SelectedItem;
            if (_measureDraw != null)
                _measureDraw.OnChangedInnerProtperty();
        }

        private void ComboValor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // For example, choosing "Norma" stores MeasureValueType.Norm; a string not in the
            // table falls back to Value.
            _selectedValueParameter.Value = TranslateMeasureValueTypeValue(ComboValor.SelectedItem.ToString());
            // Initialize adds nothing but ComplexMeasureSelectors to Parameters, so every child
            // here takes the new value kind.
            foreach (ComplexMeasureSelectors cms in Parameters.Children)
            {
                cms.ValorMedida = TranslateMeasureValueTypeValue(ComboValor.SelectedItem.ToString());
            }
            if (_measureDraw != null)
                _measureDraw.OnChangedInnerProtperty();
        }

        private static IEnumerable TranslateMeasureValueTypeValues(Array values)
        {
            var ret = new List<string>();
            foreach (MeasureValueType value in values)
            {
                ret.Add(TranslateMeasureValueTypeValue(value));
            }
            return ret;
        }

        /// <summary>
        /// Maps each value kind to the Spanish label shown in ComboValor; for these five values,
        /// the string overload below is its inverse.
        /// </summary>
        private static string TranslateMeasureValueTypeValue(MeasureValueType valor)
        {
            switch (valor)
            {
                case MeasureValueType.DC:
                    return "D.C.";
                case MeasureValueType.DS:
                    return "Desviación";
                case MeasureValueType.Intrepretation:
                    return "Interpretación";
                case MeasureValueType.Norm:
                    return "Norma";
                case MeasureValueType.Value:
                    return "Valor";
                default:
                    return valor.GetType().Name;
            }
        }

        private static MeasureValueType TranslateMeasureValueTypeValue(string valor)
        {
            switch (valor)
            {
                case "D.C.":
                    return MeasureValueType.DC;
                case "Desviación":
                    return MeasureValueType.DS;
                case "Interpretación":
                    return MeasureValueType.Intrepretation;
                case "Norma":
                    return MeasureValueType.Norm;
                case "Valor":
                    return MeasureValueType.Value;
                default:
                    return MeasureValueType.Value;
            }
        }
        #endregion

    }
}

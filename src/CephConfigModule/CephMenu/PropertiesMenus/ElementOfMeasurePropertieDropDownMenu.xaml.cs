/*
 * Lists every calculated parameter of a measure as a row, and passes each row's replacement
 * request outward paired with the measure this menu was initialized with. Initialize clears and
 * rebuilds the panel, so it can be called again for another measure. Fixed parameters get no row.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    /// <summary>
    /// Interaction logic for ElementOfMeasurePropertieDropDownMenu.xaml
    /// </summary>
    public partial class ElementOfMeasurePropertieDropDownMenu : DropDownMenu
    {
        private Measure _measure;

        public ElementOfMeasurePropertieDropDownMenu()
        {
            InitializeComponent();
        }

        public event SustituirParameterHanler SustituirParameter;

        private void OnSustituirParameter(CalculatedParameter parameter)
        {
            if (SustituirParameter != null) SustituirParameter(_measure, parameter);
        }

        public void Initialize(Measure measure)
        {
            _measure = measure;
            PanelElementos.Children.Clear();
            // Types are compared by full name, so only exact CalculatedParameter instances match
            // and subclasses are left out.
            List<Parameter> listParameterCalculated =
                measure.Calculus.Parameters.FindAll(
                    e =>
                    e.GetType().FullName == typeof (CalculatedParameter).FullName);

            // The foreach casts each item, and the filter above ensures the cast holds.
            foreach (CalculatedParameter parameter in listParameterCalculated)
            {
                var elementMenu = new ElementMeasureData();
                elementMenu.Initialize(parameter);
                elementMenu.SustituirParameter += elemetMenu_SustituirParameter;
                PanelElementos.Children.Add(elementMenu);
            }
        }

        /// <summary>
        /// The measure the row reports is ignored; OnSustituirParameter sends the stored one
        /// instead.
        /// </summary>
        void elemetMenu_SustituirParameter(Measure measure, CalculatedParameter parameter)
        {
            OnSustituirParameter(parameter);
        }

        /// <summary>
        /// Nothing here can be invalid, so the menu always accepts.
        /// </summary>
        public override bool Validate() { return true; }
    }
}

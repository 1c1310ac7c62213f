/*
 * Shows the two distances of a summed measure, found by the script names D1 and D2. Each distance
 * has a pair of radio buttons that marks it as added or subtracted through the sign parameters S1
 * and S2. Initialize reads the current signs to preselect a button. Every Checked handler writes 1
 * or -1 back into the matching fixed parameter and asks the drawing to refresh. Parameters are
 * looked up by script name on every call, so each of D1, D2, S1 and S2 must be in the calculus, or
 * First throws.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    /// <summary>
    /// Interaction logic for SumDistanceMeasurePropertieDropDownMenu.xaml
    /// </summary>
    public partial class SumDistanceMeasurePropertieDropDownMenu : DropDownMenu
    {
        /// <summary>
        /// Measure whose calculus holds the distance and sign parameters edited here.
        /// </summary>
        private Measure _measure;
        /// <summary>
        /// Drawing told to redraw after a sign changes; when it is null, only the parameter is
        /// updated.
        /// </summary>
        private MeasureDraw _measureDraw;
        public SumDistanceMeasurePropertieDropDownMenu()
        {
            InitializeComponent();

            
        }

        public void  Initialize(Measure measure,MeasureDraw measureDraw)
        {
            _measure = measure;
            _measureDraw = measureDraw;
            // The menu starts collapsed each time it is filled.
            IsExpanded = false;


            // The D parameters supply the label of each row, and the S parameters hold the sign.
            CalculatedParameter parametro1Nombre = (CalculatedParameter)_measure.Calculus.Parameters.First(e => e.ParameterBase.NameForScript == "D1");
            FixParameter parametro1 = (FixParameter)_measure.Calculus.Parameters.First(e => e.ParameterBase.NameForScript == "S1");

            // Any value above zero selects plus, and zero or below selects minus. Checking a
            // button that was not already checked fires its Checked handler, which rewrites the
            // sign. For example, a stored 5 checks plus and is saved back as 1.
            if ((int)parametro1.Value > 0)
            {
                parametro1Positivo.IsChecked = true;
            }
            else
            {
                parametro1Negativo.IsChecked = true;
            }


            // The row label is the name of the element that the distance parameter refers to.
            this.parametro1.Text = parametro1Nombre.GiocondaElement.Name;

            CalculatedParameter parametro2Nombre = (CalculatedParameter)_measure.Calculus.Parameters.First(e => e.ParameterBase.NameForScript == "D2");
            FixParameter parametro2 = (FixParameter)_measure.Calculus.Parameters.First(e => e.ParameterBase.NameForScript == "S2");

            if ((int)parametro2.Value > 0)
            {
                parametro2Positivo.IsChecked = true;
            }
            else
            {
                parametro2Negativo.IsChecked = true;
            }


            this.parametro2.Text = parametro2Nombre.GiocondaElement.Name;
        }

        public override bool Validate() { return true; }

        /// <summary>
        /// Radio buttons with no group name are grouped by their parent panel, so the plus and
        /// minus in each row exclude each other and only the Checked side needs a handler.
        /// </summary>
        private void parametro1Positivo_Checked(object sender, RoutedEventArgs e)
        {
            FixParameter parameterSigno = (FixParameter)_measure.Calculus.Parameters.First(ele => ele.ParameterBase.NameForScript == "S1");
            int value = 1;
            this.ChangeValue(parameterSigno, value);
        }

        private void parametro1Negativo_Checked(object sender, RoutedEventArgs e)
        {
            FixParameter parameterSigno = (FixParameter)_measure.Calculus.Parameters.First(ele => ele.ParameterBase.NameForScript == "S1");
            int value = -1;
            this.ChangeValue(parameterSigno, value);

        }

        private void parametro2Positivo_Checked(object sender, RoutedEventArgs e)
        {
            FixParameter parameterSigno = (FixParameter)_measure.Calculus.Parameters.First(ele => ele.ParameterBase.NameForScript == "S2");
            int value = 1;
            this.ChangeValue(parameterSigno, value);
        }

        private void parametro2Negativo_Checked(object sender, RoutedEventArgs e)
        {
            FixParameter parameterSigno = (FixParameter)_measure.Calculus.Parameters.First(ele => ele.ParameterBase.NameForScript == "S2");
            int value = -1;
            this.ChangeValue(parameterSigno, value);
        }

        /// <summary>
        /// Shared by the four handlers: it stores the sign, then notifies the drawing so the
        /// measure is redrawn with the new sign.
        /// </summary>
        private void ChangeValue(FixParameter paramenterSigno, int value)
        {
            paramenterSigno.Value = value;

            if (_measureDraw != null)
                _measureDraw.OnChangedInnerProtperty();
        }
    }
}

/*
 * Edits two fixed parameters of an angle measure, the sign ("Signo") and the point order
 * ("IsReversed"), through two radio-button groups, and asks the drawing to refresh after each
 * change. Initialize must be called first. It stores the measure and its drawing, checks the
 * buttons that match the stored values, and shows only the sign group that fits the operation. It
 * also labels the order buttons with the names of the end elements. Each Checked handler looks its
 * parameter up by script name, writes a fixed value, and calls OnChangedInnerProtperty when a
 * drawing was given.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    /// <summary>
    /// Interaction logic for AngleMeasurePropertieDropDownMenu.xaml
    /// </summary>
    public partial class AngleMeasurePropertieDropDownMenu : DropDownMenu
    {
        private Measure _measure;
        private MeasureDraw _measureDraw;

        public AngleMeasurePropertieDropDownMenu()
        {
            InitializeComponent();
        }

        
        public void Initialize(Measure measure, MeasureDraw measureDraw)
        {
            // Stored before any IsChecked is set, because checking a button raises its Checked
            // handler, which reads these fields.
            _measure = measure;
            _measureDraw = measureDraw;
            IsExpanded = false;
            
            // First throws when no parameter has this script name, so the measure must carry both
            // Signo and IsReversed.
            var parameterCondition = (FixParameter)_measure.Calculus.Parameters.First(e => e.ParameterBase.NameForScript == "Signo");
            // Checking buttons here fires their handlers, which write back a normalised value: on
            // a fresh menu a stored 5 becomes 1 and a stored -3 becomes -1, and the drawing is
            // refreshed. Both groups are set, so whichever group is visible matches.
            if ((int)parameterCondition.Value == 0)
            {
                SentidoVariado.IsChecked = true;
                SentidoPositivo2R.IsChecked = true;
            }
            else if ((int)parameterCondition.Value > 0)
            {
                SentidoPositivo.IsChecked = true;
                SentidoNorma.IsChecked = true;
            }
            else
            {
                SentidoNegativo.IsChecked = true;
                SentidoInverso.IsChecked = true;
            }

            var parameterReverse = (FixParameter)_measure.Calculus.Parameters.First(e => e.ParameterBase.NameForScript == "IsReversed");
            // Any nonzero value selects the reversed order.
            if ((int)parameterReverse.Value == 0)
            {
                DireccionP1_P3.IsChecked = true;
            }
            else
            {
                DireccionP3_p1.IsChecked = true;
            }

            string p1 = "P1";
            string p3 = "P3";
            CalculatedParameter calcParameterP1;
            CalculatedParameter calcParameterP3;

            // For Angulo3P the end elements are parameters 0 and 2, otherwise 1 and 2; these
            // parameters must be CalculatedParameter or the casts throw.
            if (_measure.Calculus.Operation == Operation.Angulo3P)
            {
                calcParameterP1 = (CalculatedParameter)_measure.Calculus.Parameters[0];
                calcParameterP3 = (CalculatedParameter)_measure.Calculus.Parameters[2];

                // Hidden keeps the group's space in the layout, unlike Collapsed.
                Angulo2R.Visibility = Visibility.Hidden;
            }
            else
            {
                calcParameterP1 = (CalculatedParameter)_measure.Calculus.Parameters[1];
                calcParameterP3 = (CalculatedParameter)_measure.Calculus.Parameters[2];

                Angulo3P.Visibility = Visibility.Hidden;
            }

            // A point shows its abbreviation and a guide line its name; any other element keeps
            // the default P1 or P3 text.
            if (calcParameterP1.GiocondaElement is NewDistinctivePoint)
            {
                p1 = ((NewDistinctivePoint)calcParameterP1.GiocondaElement).Abbreviation;
            }

            if (calcParameterP3.GiocondaElement is NewDistinctivePoint)
            {
                p3 = ((NewDistinctivePoint)calcParameterP3.GiocondaElement).Abbreviation;
            }

            if (calcParameterP1.GiocondaElement is NewGuideLine)
            {
                p1 = calcParameterP1.GiocondaElement.Name;
            }

            if (calcParameterP3.GiocondaElement is NewGuideLine)
            {
                p3 = calcParameterP3.GiocondaElement.Name;
            }

            // For ends labelled N and S, the buttons read N→S and S→N.
            LabelP1_P3.Content = p1 + "→" + p3;
            LabelP3_P1.Content = p3 + "→" + p1;
        }

        /// <summary>
        /// Accepts any state, since every change is written to the parameter at once.
        /// </summary>
        public override bool Validate()
        {
            return true;
        }

        /// <summary>
        /// All sign handlers follow one pattern: 0 for Variado and Positivo2R, 1 for Positivo and
        /// Norma, -1 for Negativo and Inverso.
        /// </summary>
        private void SentidoVariado_Checked(object sender, RoutedEventArgs e)
        {
            var parameter = (FixParameter)_measure.Calculus.Parameters.First(ele => ele.ParameterBase.NameForScript == "Signo");
            parameter.Value = 0;
            // The drawing is optional; without one the parameter still changes, but nothing is
            // redrawn.
            if (_measureDraw != null)
            {
                _measureDraw.OnChangedInnerProtperty();
            }
        }

        private void SentidoPositivo_Checked(object sender, RoutedEventArgs e)
        {
            var parameter = (FixParameter)_measure.Calculus.Parameters.First(ele => ele.ParameterBase.NameForScript == "Signo");
            parameter.Value = 1;
            if (_measureDraw != null)
            {
                _measureDraw.OnChangedInnerProtperty();
            }
        }

        private void SentidoNegativo_Checked(object sender, RoutedEventArgs e)
        {
            var parameter = (FixParameter)_measure.Calculus.Parameters.First(ele => ele.ParameterBase.NameForScript == "Signo");
            parameter.Value = -1;
            if (_measureDraw != null)
            {
                _measureDraw.OnChangedInnerProtperty();
            }
        }

        /// <summary>
        /// 0 keeps the P1 to P3 order and 1 reverses it, matching how Initialize reads the value.
        /// </summary>
        private void DireccionP1_P3_Checked(object sender, RoutedEventArgs e)
        {
            var parameter = (FixParameter)_measure.Calculus.Parameters.First(ele => ele.ParameterBase.NameForScript == "IsReversed");
            parameter.Value = 0;
            if (_measureDraw != null)
            {
                _measureDraw.OnChangedInnerProtperty();
            }
        }

        private void DireccionP3_p1_Checked(object sender, RoutedEventArgs e)
        {
            var parameter = (FixParameter)_measure.Calculus.Parameters.First(ele => ele.ParameterBase.NameForScript == "IsReversed");
            parameter.Value = 1;
            if (_measureDraw != null)
            {
                _measureDraw.OnChangedInnerProtperty();
            }
        }

        private void SentidoNorma_Checked(object sender, RoutedEventArgs e)
        {
            var parameter = (FixParameter)_measure.Calculus.Parameters.First(ele => ele.ParameterBase.NameForScript == "Signo");
            parameter.Value = 1;
            if (_measureDraw != null)
            {
                _measureDraw.OnChangedInnerProtperty();
            }
        }

        private void SentidoInverso_Checked(object sender, RoutedEventArgs e)
        {
            var parameter = (FixParameter)_measure.Calculus.Parameters.First(ele => ele.ParameterBase.NameForScript == "Signo");
            parameter.Value = -1;
            if (_measureDraw != null)
            {
                _measureDraw.OnChangedInnerProtperty();
            }
        }

        private void SentidoPositivo2R_Checked(object sender, RoutedEventArgs e)
        {
            var parameter = (FixParameter)_measure.Calculus.Parameters.First(ele => ele.ParameterBase.NameForScript == "Signo");
            parameter.Value = 0;
            if (_measureDraw != null)
            {
                _measureDraw.OnChangedInnerProtperty();
            }
        }
    }
}

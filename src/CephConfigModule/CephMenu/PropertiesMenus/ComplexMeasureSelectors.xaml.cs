/*
 * Edits one sub-measure of a composite measure. It finds the calculated parameter and the sign,
 * maximum, minimum, decimal-count and rounding FixParameters in the supplied list by script-name
 * prefix. It copies their values into the radio buttons, numeric box and text boxes, and writes
 * each user change straight back into those parameters. After every change UpdateTitle evaluates
 * the measure on the active study's cephalometry with the current settings, shows the result after
 * the measure's name and raises MeasureChange. Initialize must run before any control is touched,
 * because every handler dereferences the fields it assigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    /// <summary>
    /// Interaction logic for ComplexMeasureSelectors.xaml
    /// </summary>
    public partial class ComplexMeasureSelectors : UserControl
    {
        /// <summary>
        /// La lista de todos los parámetros que se cargan desde el FROM
        /// </summary>
        private List<Parameter> _parameters;

        /// <summary>
        /// Le medida general ala que podemos atacar para borrar etc.
        /// </summary>
        private Measure _parentMeasure;

        /// <summary>
        /// El parámetro calculado de la medida
        /// </summary>
        private CalculatedParameter _measureParameter;

        /// <summary>
        /// Signo (normal = 1, invertido = -1)
        /// </summary>
        private FixParameter _signoParameter;

        /// <summary>
        /// Valor maximo inclusive
        /// </summary>
        private FixParameter _valorMaximoParameter;

        /// <summary>
        /// Valor minimo inclusive
        /// </summary>
        private FixParameter _valorMinimoParameter;

        /// <summary>
        /// numero de decimales
        /// </summary>
        private FixParameter _numeroDecimalesParameter;

        /// <summary>
        /// El redondeo
        /// </summary>
        private FixParameter _roundTypeParameter;

        /// <summary>
        /// Measure
        /// </summary>
        private Measure _measure;

        /// <summary>
        /// Valor que acepta como medida.
        /// </summary>
        private MeasureValueType _measureValueType;

        /// <summary>
        /// Evento que envía cuando el control distinto a si mismo
        /// </summary>
        public event MeasureChangedHandler MeasureChange;

        /// <summary>
        /// Raised at the end of every UpdateTitle; with no subscriber the null-conditional call
        /// does nothing.
        /// </summary>
        private void OnMeasureChange()
        {
            MeasureChange?.Invoke();
        }

        /// <summary>
        /// Chooses which kind of value the evaluator produces. PropAnguloTriggle hides every sign,
        /// rounding, decimal and limit option, and any other value shows them. Because the setter
        /// calls UpdateTitle, which reads _measure, set it only after Initialize.
        /// </summary>
        public MeasureValueType ValorMedida
        {
            get { return _measureValueType; }
            set
            {
                _measureValueType = value;
                if (_measureValueType == MeasureValueType.PropAnguloTriggle)
                {
                    PanelOpciones.Visibility = Visibility.Collapsed;
                }
                else
                {
                    PanelOpciones.Visibility = Visibility.Visible;
                }

                UpdateTitle();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexMeasureSelectors"/> class.
        /// </summary>
        public ComplexMeasureSelectors()
        {
            InitializeComponent();
        }

        public void Initialize(List<Parameter> list, Measure parentMeasure)
        {
            _parameters = list;
            _parentMeasure = parentMeasure;
            // The first parameter whose script name starts with "M" is taken as the calculated
            // measure, and its GiocondaElement, cast to Measure, is what UpdateTitle evaluates. A
            // missing match leaves null and the next line throws.
            _measureParameter = (CalculatedParameter)_parameters.FirstOrDefault(e => e.ParameterBase.NameForScript.StartsWith("M"));
            _measure = (Measure)_measureParameter.GiocondaElement;
            //Change the name of the GroupRadioButton

            CambiarGroupNameRadioButton();

            // Only a boxed int equal to 1 counts as normal; null or any other value, including a
            // boxed double, selects Invertido.
            _signoParameter = (FixParameter)_parameters.FirstOrDefault(e => e.ParameterBase.NameForScript.StartsWith("S"));
            if (_signoParameter.Value as int? == 1)
            {
                // Each handler is detached while its button is checked, so loading stored values
                // neither writes them back nor recomputes the title; the title is computed once at
                // the end.
                Normal.Checked -= Normal_Checked;
                Normal.IsChecked = true;
                Normal.Checked += Normal_Checked;
            }
            else
            {
                Invertido.Checked -= Invertido_Checked;
                Invertido.IsChecked = true;
                Invertido.Checked += Invertido_Checked;
            }

            _valorMaximoParameter = (FixParameter)_parameters.FirstOrDefault(e => e.ParameterBase.NameForScript.StartsWith("VMax"));
            // A null limit leaves the text box as it is.
            if (_valorMaximoParameter.Value != null)
            {
                valorMaximoTextBox.Text = _valorMaximoParameter.Value.ToString();
            }

            _valorMinimoParameter = (FixParameter)_parameters.FirstOrDefault(e => e.ParameterBase.NameForScript.StartsWith("VMin"));
            if (_valorMinimoParameter.Value != null)
            {
                valorMinimoTextBox.Text = _valorMinimoParameter.Value.ToString();
            }

            _numeroDecimalesParameter = (FixParameter)_parameters.FirstOrDefault(e => e.ParameterBase.NameForScript.StartsWith("NumDec"));
            if (_numeroDecimalesParameter.Value != null)
            {
                KayNumeric_numDecimales.Width = 60;
                // Convert.ToInt32 rounds a stored double, so 2.0 becomes 2 and 2.6 becomes 3.
                KayNumeric_numDecimales.ValueNumeric = Convert.ToInt32(_numeroDecimalesParameter.Value);
            }

            _roundTypeParameter = (FixParameter)_parameters.FirstOrDefault(e => e.ParameterBase.NameForScript.StartsWith("RoundType"));
            // Anything other than Ninguno or Redondeo selects Truncado.
            if ((RoundType)_roundTypeParameter.Value == RoundType.Ninguno)
            {
                Ninguno.Checked -= Ninguno_Checked;
                Ninguno.IsChecked = true;
                Ninguno.Checked += Ninguno_Checked;

            }
            else if ((RoundType)_roundTypeParameter.Value == RoundType.Round)
            {
                Redondeo.Checked -= Redondeo_Checked;
                Redondeo.IsChecked = true;
                Redondeo.Checked += Redondeo_Checked;
            }
            else
            {
                Truncado.Checked -= Truncado_Checked;
                Truncado.IsChecked = true;
                Truncado.Checked += Truncado_Checked;
            }

            UpdateTitle();
        }

        /// <summary>
        /// A random suffix per instance gives this control its own two radio groups, so several
        /// selectors in the same window do not uncheck each other's buttons. Sign and rounding use
        /// different prefixes so the two groups stay independent. Initialize calls this before
        /// checking any button.
        /// </summary>
        private void CambiarGroupNameRadioButton()
        {

            Random rnd = new Random(Guid.NewGuid().GetHashCode());
            int randomNumber = rnd.Next();
            Normal.GroupName = "signo" + randomNumber;
            Invertido.GroupName = "signo" + randomNumber;

            Ninguno.GroupName = "tipo" + randomNumber;
            Redondeo.GroupName = "tipo" + randomNumber;
            Truncado.GroupName = "tipo" + randomNumber;
        }

        private void Normal_Checked(object sender, RoutedEventArgs e)
        {
            // The evaluator reads 1 as normal sign and -1 as inverted.
            _signoParameter.Value = 1;
            UpdateTitle();
        }

        private void Invertido_Checked(object sender, RoutedEventArgs e)
        {
            _signoParameter.Value = -1;
            UpdateTitle();
        }

        private void Ninguno_Checked(object sender, RoutedEventArgs e)
        {
            _roundTypeParameter.Value = RoundType.Ninguno;
            // With no rounding the decimal count does not apply, so its panel is hidden; the
            // stored count is kept.
            PanelDecimales.Visibility = Visibility.Collapsed;
            UpdateTitle();
        }

        private void Redondeo_Checked(object sender, RoutedEventArgs e)
        {
            _roundTypeParameter.Value = RoundType.Round;
            PanelDecimales.Visibility = Visibility.Visible;
            // Each switch to Redondeo or Truncado stores the spinner's current value, so the
            // parameter matches what the now visible spinner shows.
            _numeroDecimalesParameter.Value = Convert.ToInt32(KayNumeric_numDecimales.ValueNumeric);
            UpdateTitle();
        }

        private void Truncado_Checked(object sender, RoutedEventArgs e)
        {
            _roundTypeParameter.Value = RoundType.Truncate;
            PanelDecimales.Visibility = Visibility.Visible;
            _numeroDecimalesParameter.Value = Convert.ToInt32(KayNumeric_numDecimales.ValueNumeric);
            UpdateTitle();
        }

        private void valorMaximoTextBox_TextChanged(object sender, EventArgs e)
        {
            // The limit follows every edit, so the title previews it as the user types.
            _valorMaximoParameter.Value = valorMaximoTextBox.DoubleValue;
            UpdateTitle();
        }

        private void valorMinimoTextBox_TextChanged(object sender, EventArgs e)
        {
            _valorMinimoParameter.Value = valorMinimoTextBox.DoubleValue;
            UpdateTitle();
        }

        private void KayNumeric_numDecimales_NumericValueChanged(object sender, int value)
        {
            // Both limit boxes take the same number of decimal positions as the result, and then
            // the count itself is stored.
            valorMinimoTextBox.DecimalPositions = Convert.ToInt32(KayNumeric_numDecimales.ValueNumeric);
            valorMaximoTextBox.DecimalPositions = Convert.ToInt32(KayNumeric_numDecimales.ValueNumeric);
            _numeroDecimalesParameter.Value = Convert.ToInt32(KayNumeric_numDecimales.ValueNumeric);
            UpdateTitle();
        }

        private void BorrarButton_Click(object sender, RoutedEventArgs e)
        {
            //Tenemos que eliminar de la lista de parámetros los parámetros que corresponden al cálculo
            if (_parentMeasure.Calculus.Parameters.Count > 8)
            {
                (Parent as StackPanel).Children.Remove(this);
                // Reached only when the parent calculus holds more than 8 parameters. The control
                // has already been taken out of its parent StackPanel, and this sub-measure's
                // parameters are now removed from the parent calculus one by one.
                foreach (Parameter parameter in _parameters)
                {
                    _parentMeasure.Calculus.Parameters.Remove(parameter);
                }
                foreach (Parameter parameter in _parentMeasure.Calculus.Parameters)
                {
                    // Parameters of later sub-measures move down one repeater position to close
                    // the gap; for example, removing the group at position 1 turns positions 2 and
                    // 3 into 1 and 2.
                    if (parameter.PositionRepeater > _parameters[0].PositionRepeater)
                    {
                        parameter.PositionRepeater--;
                    }
                }


                //notify the change
                UpdateTitle();

            }
            else
            {
                // Shown when the parent calculus holds 8 or fewer parameters; in that case nothing
                // is removed.
                CustomMessage.Show("No se puede eliminar la medida", "Al ser la ultima medida no se puede eliminar, si desea eliminar todas las medidas borre la medida general");
            }
        }


        /// <summary>
        /// Actualiza el título según las diferemtes medidas
        /// </summary>
        public void UpdateTitle()
        {

            List<Line> linesTrazadoList;
            // If GetValue returns null, the measure counts as 0.
            double measureValue = TaxonomyExtends.GetValue(_measure.Calculus, ReportsMenu.ExampleCase.ActiveStudy.Cephalometry, out linesTrazadoList) as double? ?? 0;
            KeyValuePair<double?, double?> normaDesviation = CaseCommonFunctions.GetNormaDeviation(_measure.Norms, ReportsMenu.ExampleCase.ActiveStudy);
            //Calculamos la desviación real y la clínica
            double normaValue = normaDesviation.Key ?? 0;
            // A missing norm counts as 0 and a missing deviation as 1. Example: value 85, norm 82
            // and deviation 3 give (85 - 82) / 3 = 1. Since 85 is neither above 82 + 3 nor below
            // 82 - 3, the norm interpretation is chosen, while 86 would pick DesviacionPositiva.
            double desviation = normaDesviation.Value ?? 1;
            double clinicaDesviation = (measureValue - normaValue) / desviation;
            //Interpretación
            string interpretation = measureValue > normaValue + desviation ? _measure.DesviacionPositiva : measureValue < normaValue - desviation ? _measure.DesviacionNegativa : _measure.InterpetracionNorma;


            //Construimos el resultado
            string resultString = _measure.Name + " --> ";
            // A missing decimal count is set to 5 in the parameter itself, so it persists. If the
            // field is still unassigned, this step is skipped and the cast inside the try throws.
            if (_numeroDecimalesParameter != null && _numeroDecimalesParameter.Value == null)
            {
                _numeroDecimalesParameter.Value = 5;
            }

            // Any failure while building or evaluating the complex measure, such as a null or
            // differently typed parameter value hitting a cast, is caught. The title then shows
            // only the name followed by the arrow.
            try
            {
                var complexMeasure = new ComplexMeasure()
                {
                    Medida = new CustomMeasureHelper()
                    {
                        ClinicDeviation = clinicaDesviation,
                        Deviation = desviation,
                        Interpretation = interpretation,
                        StandardValue = normaValue,
                        Value = measureValue
                    },
                    NumDec = Convert.ToInt32(_numeroDecimalesParameter.Value),
                    RoundType = (RoundType)_roundTypeParameter.Value,
                    Signo = (int)_signoParameter.Value,  // normal = 1 / invertido = -1
                    VMax = (double?)_valorMaximoParameter.Value,
                    VMin = (double?)_valorMinimoParameter.Value
                };

                // ValorMedida decides how the evaluator combines the sign, rounding, decimals and
                // limits with the raw value; a null result appends a single space.
                var result = Commons.ScriptCommons.Draw.GetValueFromComplexMeasure(ValorMedida, complexMeasure);
                resultString += result != null ? result.ToString() : " ";
            }
            catch
            {
            }

            // The title is set and MeasureChange is raised even when evaluation failed, so
            // listeners hear of every edit and deletion.
            NombreMedia.Text = resultString;


            OnMeasureChange();
        }
    }
}

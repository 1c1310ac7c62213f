/*
 * Edits the calculation parameters of a distance measure through radio buttons. "Referencia" holds
 * 1 for vertical, -1 for horizontal and 0 for absolute, and "Signo", used only by the DistanciaPaR
 * operation, holds 1 or -1. Initialize must run before any button is checked, because every
 * handler reads _measure; it stores the measure and its drawing, then checks the buttons that
 * match the stored values. Each Checked handler looks the parameter up by its script name, writes
 * the value and asks the drawing, when there is one, to refresh. The swap button only raises
 * InvertirParameterMeasure and leaves the parameters to its subscriber.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Measure = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Measure;
using MeasureDraw = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.MeasureDraw;
using RadioButton = System.Windows.Controls.RadioButton;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    /// <summary>
    /// Menu desplegable de propiedades de medias
    /// </summary>
    public partial class DistanceMeasurePropertieDropDownMenu : DropDownMenu
    {
        /// <summary>
        /// Referncia a la medida para la que es este menu desplegable
        /// </summary>
        private Measure _measure;

        /// <summary>
        /// Referencia al dibujo de la medida
        /// </summary>
        private MeasureDraw _measureDraw;


        /// <summary>
        /// Delegado para indicar que se van a invertir los parametros
        /// </summary>
        /// <param name="measure"></param>
        public delegate void ChangeInvertirParameterMeasure(Measure measure);

        /// <summary>
        /// Evento para indicar que se han invertido los parametros
        /// </summary>
        public event ChangeInvertirParameterMeasure InvertirParameterMeasure;

        /// <summary>
        /// Evento que se lanza cuando tiene que inverirtir los valores de los parametros de la medida
        /// </summary>
        private void OnInvertirParameterMeasure()
        {
            // Copying the event to a local keeps a subscriber that detaches between the null test
            // and the call from causing a NullReferenceException; with no subscriber a click does
            // nothing.
            ChangeInvertirParameterMeasure handler = InvertirParameterMeasure;
            if (handler != null) handler(_measure);
        }

        /// <summary>
        /// Constructor del menu desplegable para los settings de las medias lineales.
        /// </summary>
        public DistanceMeasurePropertieDropDownMenu()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Iniciializa el objeto
        /// </summary>
        /// <param name="measure"></param>
        /// <param name="measureDraw"> </param>
        public void Initialize(Measure measure, MeasureDraw measureDraw)
        {
            _measure = measure;
            // The drawing is stored before any button is checked because the checks below fire the
            // Checked handlers at once, and those write the parameters back and refresh this
            // drawing.
            _measureDraw = measureDraw;
            IsExpanded = false;
            // First throws if the calculus has no parameter scripted as "Referencia", and the cast
            // throws if it is not a FixParameter; the same holds for every lookup in the handlers
            // below.
            var parameterReferencia = (FixParameter) _measure.Calculus.Parameters.First(e => e.ParameterBase.NameForScript == "Referencia");
            //Ponemos las referencias
            
            if ((int)parameterReferencia.Value == 1)
            {
                // Checking ConSigno runs ConSigno_Checked, which checks Referencia_Vertical and
                // stores 1. For a stored -1 the next branch's second line then checks the
                // horizontal button, which writes -1 back, so 1 stays 1 and -1 ends as -1.
                ConSigno.IsChecked = true;
                Referencia_Vertical.IsChecked = true;
            }
            else if ((int)parameterReferencia.Value == -1)
            {
                ConSigno.IsChecked = true;
                Referencia_Horizontal.IsChecked = true;
            }
            else
            {
                // Any value other than 1 or -1 is shown as absolute, and Absoluto_Checked then
                // stores 0 in Referencia and, for DistanciaPaR, 1 in Signo; for example a stored 2
                // is saved back as 0.
                Absoluto.IsChecked = true;
            }

            //Vemos si hay que sacar los parametros de signos
            if (measure.Calculus.Operation == Operation.DistanciaPaR)
            {
                var parameterSigno = (FixParameter)_measure.Calculus.Parameters.First(e => e.ParameterBase.NameForScript == "Signo");
                // A Signo of 0 leaves both sign buttons unchecked; any nonzero value except 1
                // checks the negative button, whose handler then stores -1.
                if ((int)parameterSigno.Value != 0)
                {
                    if ((int)parameterSigno.Value == 1)
                    {
                        Signo_Positivo.IsChecked = true;
                    }
                    else
                    {
                        Signo_Negativo.IsChecked = true;
                    }
                }
            }
            else
            {
                // The sign pair applies only to DistanciaPaR, so for other operations it stays
                // hidden even when the measure is signed.
                PanelSignoHack.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Valida el men si es apropiado o no.
        /// </summary>
        /// <returns>Valida el menu.</returns>
        public override bool Validate()
        {
            // No choice in this menu can be invalid, so it always validates.
            return true;
        }

        /// <summary>
        /// Referencia horizontal
        /// </summary>
        private void Referencia_Horizontal_Checked(object sender, RoutedEventArgs e)
        {
            FixParameter parameterReferencia = (FixParameter)_measure.Calculus.Parameters.First(ele => ele.ParameterBase.NameForScript == "Referencia");
            // -1 is the value Initialize reads back as horizontal.
            parameterReferencia.Value = -1;
            if (_measureDraw != null)
            {
                // Without a drawing the parameter still changes; only the redraw is skipped.
                _measureDraw.OnChangedInnerProtperty();
            }
        }

        /// <summary>
        /// Referencia Vertical
        /// </summary>
        private void Referencia_Vertical_Checked(object sender, RoutedEventArgs e)
        {
            FixParameter parameterReferencia = (FixParameter)_measure.Calculus.Parameters.First(ele => ele.ParameterBase.NameForScript == "Referencia");
            parameterReferencia.Value = 1;
            if (_measureDraw != null)
            {
                _measureDraw.OnChangedInnerProtperty();
            }
        }

        /// <summary>
        /// Pone el signo positivo
        /// </summary>
        private void Signo_Positivo_Checked(object sender, RoutedEventArgs e)
        {
            FixParameter parameterReferencia = (FixParameter)_measure.Calculus.Parameters.First(ele => ele.ParameterBase.NameForScript == "Signo");
            parameterReferencia.Value = 1;
            if (_measureDraw != null)
            {
                _measureDraw.OnChangedInnerProtperty();
            }
        }

        /// <summary>
        /// Pone el signo negativo
        /// </summary>
        private void Signo_Negativo_Checked(object sender, RoutedEventArgs e)
        {
            FixParameter parameterReferencia = (FixParameter)_measure.Calculus.Parameters.First(ele => ele.ParameterBase.NameForScript == "Signo");
            parameterReferencia.Value = -1;
            if (_measureDraw != null)
            {
                _measureDraw.OnChangedInnerProtperty();
            }

        }

        /// <summary>
        /// Cambia los valores de los parametros de la medida (es necesario que se coja el objeto medida original para inludo hacer el undo)
        /// </summary>
        private void InvertirButton_Click(object sender, RoutedEventArgs e)
        {
            // This menu leaves the parameter values untouched; any swap is done by the event's
            // subscriber on the same Measure instance.
            OnInvertirParameterMeasure();
        }

        /// <summary>
        /// Cuando se selecciona que lleve signo preguntamos lo que tenemos que habilitar
        /// </summary>
        private void ConSigno_Checked(object sender, RoutedEventArgs e)
        {
            // The reference pair is shown again after Absoluto_Checked collapsed it.
            PanelReferncia.Visibility = Visibility.Visible;
            if (_measure.Calculus.Operation == Operation.DistanciaPaR)
            {
                PanelSignoHack.Visibility = Visibility.Visible;
            }
            // Checking a button that is already checked raises no Checked event, so when vertical
            // is already on, the handler is called directly so that it still stores 1 and
            // refreshes; a null IsChecked also takes that path. Either way, switching to signed
            // always resets the reference to vertical.
            if (Referencia_Vertical.IsChecked.HasValue && (bool)!Referencia_Vertical.IsChecked)
            {
                Referencia_Vertical.IsChecked = true;
            }
            else
            {
                Referencia_Vertical_Checked(null, null);
            }
        }

        /// <summary>
        /// Sin signo absoluto
        /// </summary>
        private void Absoluto_Checked(object sender, RoutedEventArgs e)
        {
            // Both pairs are hidden because an absolute measure has neither a reference nor a
            // sign.
            PanelReferncia.Visibility = Visibility.Collapsed;
            PanelSignoHack.Visibility = Visibility.Collapsed;
            FixParameter parameterReferencia = (FixParameter)_measure.Calculus.Parameters.First(ele => ele.ParameterBase.NameForScript == "Referencia");
            parameterReferencia.Value = 0;
            if (_measure.Calculus.Operation == Operation.DistanciaPaR)
            {
                // For DistanciaPaR the sign is reset to 1, so an absolute measure keeps a positive
                // sign in the stored data.
                parameterReferencia = (FixParameter)_measure.Calculus.Parameters.First(ele => ele.ParameterBase.NameForScript == "Signo");
                parameterReferencia.Value = 1;
            }
            if (_measureDraw != null)
            {
                _measureDraw.OnChangedInnerProtperty();
            }
        }
    }
}

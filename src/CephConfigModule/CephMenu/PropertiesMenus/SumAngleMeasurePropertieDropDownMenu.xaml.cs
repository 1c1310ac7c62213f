/*
 * Lets the user set the sign of each of the two angles a measure adds together. The calculus holds
 * the angles as parameters "A1" and "A2" and their signs as "S1" and "S2", each stored as 1 or -1.
 * Initialize stores the measure and its drawing, writes each angle's element name above its pair
 * of buttons and checks the button that matches each stored sign. Every sign handler goes through
 * ChangeValue, which writes the value and asks the drawing, if any, to refresh. Initialize has to
 * run before a button is checked, because the handlers read _measure.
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
    public partial class SumAngleMeasurePropertieDropDownMenu : DropDownMenu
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
        /// Constructor del menu desplegable para los settings de las medias angulares en suma
        /// </summary>
        public SumAngleMeasurePropertieDropDownMenu()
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
            // The drawing is kept before the buttons are checked, because checking fires the
            // handlers, which write the sign back and refresh it.
            _measureDraw = measureDraw;
            IsExpanded = false;
            //Cogemos el parametro del primer angulo y si es pos o es negativo
            CalculatedParameter parametro1 = (CalculatedParameter)_measure.Calculus.Parameters.First(e => e.ParameterBase.NameForScript == "A1");
            FixParameter signo1 = (FixParameter)_measure.Calculus.Parameters.First(e => e.ParameterBase.NameForScript == "S1");
          
            // Only a value above zero counts as positive. Because the checked button's handler
            // then stores its own value, a stored 0 or -3 is written back as -1 and a stored 2 as
            // 1.
            if ((int)signo1.Value > 0)
            {
                parametro1Positivo.IsChecked = true;
            }
            else
            {
                parametro1Negativo.IsChecked = true;
            }
            // The label shows the name of the element the angle parameter refers to;
            // this.parametro1 is the TextBlock, not the local variable of the same name.
            this.parametro1.Text = parametro1.GiocondaElement.Name;
            CalculatedParameter parametro2 = (CalculatedParameter)_measure.Calculus.Parameters.First(e => e.ParameterBase.NameForScript == "A2");
            FixParameter signo2 = (FixParameter)_measure.Calculus.Parameters.First(e => e.ParameterBase.NameForScript == "S2");
            if ((int)signo2.Value > 0)
            {
                parametro2Positivo.IsChecked = true;
            }
            else
            {
                parametro2Negativo.IsChecked = true;
            }
            this.parametro2.Text = parametro2.GiocondaElement.Name;
        }
        /// <summary>
        /// Valida el men si es apropiado o no.
        /// </summary>
        /// <returns>Valida el menu.</returns>
        public override bool Validate()
        {
            // No choice here can be invalid, so this always returns true.
            return true;
        }

        /// <summary>
        /// Poner el signo positivo del parametro 1
        /// </summary>
        private void parametro1Positivo_Checked(object sender, RoutedEventArgs e)
        {
            // Each handler fixes only which parameter and which value to use and leaves the write
            // to ChangeValue.
            var paramenterSigno = (FixParameter)_measure.Calculus.Parameters.First(ele => ele.ParameterBase.NameForScript == "S1");
            int value = 1;
            ChangeValue(paramenterSigno, value);
        }

        /// <summary>
        /// Poner el signo negativo del parametro 1
        /// </summary>
        private void parametro1Negativo_Checked(object sender, RoutedEventArgs e)
        {
            var paramenterSigno = (FixParameter)_measure.Calculus.Parameters.First(ele => ele.ParameterBase.NameForScript == "S1");
            int value = -1;
            ChangeValue(paramenterSigno, value);
        }

        /// <summary>
        /// Poner el signo positivo del parametro 2
        /// </summary>
        private void parametro2Positivo_Checked(object sender, RoutedEventArgs e)
        {

            var paramenterSigno = (FixParameter)_measure.Calculus.Parameters.First(ele => ele.ParameterBase.NameForScript == "S2");
            int value = 1;
            ChangeValue(paramenterSigno, value);
           
        }
        
        /// <summary>
        /// Poner el signo negativo del parametro 2
        /// </summary>
        private void parametro2Negativo_Checked(object sender,RoutedEventArgs e)
        {
            var paramenterSigno = (FixParameter)_measure.Calculus.Parameters.First(ele => ele.ParameterBase.NameForScript == "S2");
            int value = -1;
            ChangeValue(paramenterSigno, value);
        }

        /// <summary>
        /// Helper para cuando tenemos que cambiar el menu
        /// </summary>
        /// <param name="paramenterSigno">El parametro que queremos cambiar</param>
        /// <param name="value">El cambio de valor</param>
        private void ChangeValue(FixParameter paramenterSigno, int value)
        {
            // The value goes straight into the parameter; without a drawing only the redraw is
            // skipped.
            paramenterSigno.Value = value;
            if(_measureDraw != null)
            {
                _measureDraw.OnChangedInnerProtperty();
            }
        }
    }
}

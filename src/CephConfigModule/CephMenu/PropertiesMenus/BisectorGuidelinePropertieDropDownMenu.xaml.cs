/*
 * Lets the user choose between two variants of a reference line's bisector guide line. The choice
 * is stored as 0 or 1 in the FixParameter whose script name is "type", on the calculus of the
 * guide line's PointB. Initialize reads that value to check the matching radio button. Each
 * Checked handler writes its value back and calls OnChangedInnerProtperty on the line so the line
 * can react.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

// ReSharper disable InconsistentNaming

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    /// <summary>
    /// Lógica de interacción para BisectorGuidelinePropertieDropDownMenu.xaml
    /// </summary>
    public partial class BisectorGuidelinePropertieDropDownMenu : DropDownMenu
    {
        //Special properties
        //Parameter
        ReferenceLineDraw _referenceLineDraw;


        /// <summary>
        /// Initializes a new instance of the <see cref="BisectorGuidelinePropertieDropDownMenu"/> class.
        /// </summary>
        public BisectorGuidelinePropertieDropDownMenu()
        {
            InitializeComponent();


        }

        /// <summary>
        /// Call this before either radio button is checked, since both handlers dereference
        /// _referenceLineDraw.
        /// </summary>
        public void Initialize(ReferenceLineDraw refernceLineDraw)
        {
            //Realmente hacemos referencia a la linea no a un punto
            _referenceLineDraw = refernceLineDraw;
            //Set interface menousers
            IsExpanded = false;

            // First throws if no parameter has the script name "type", and the cast assumes that
            // parameter is a FixParameter.
            FixParameter type = (FixParameter)_referenceLineDraw.GuideLine.PointB.Calculus.Parameters.First(e => e.ParameterBase.NameForScript == "type");

            int _valueType = (int)type.Value;


            // Only 0 selects Tipo1; any other value selects Tipo2. Setting IsChecked here raises
            // the matching Checked handler, so a stored 2 is written back as 1 and the change
            // notification fires during initialization.
            if (_valueType == 0)
            {
                Tipo1.IsChecked = true;
            }
            else
            {
                Tipo2.IsChecked = true;
            }
        }

        public override bool Validate()
        {
            // Always accepts, because neither choice can leave the menu invalid.
            return true;
        }

        private void Tipo1_Checked(object sender, RoutedEventArgs e)
        {
            FixParameter parameterType = (FixParameter)_referenceLineDraw.GuideLine.PointB.Calculus.Parameters.First(parameter => parameter.ParameterBase.NameForScript == "type");

            parameterType.Value = 0;

            _referenceLineDraw.OnChangedInnerProtperty();
        }

        private void Tipo2_Checked(object sender, RoutedEventArgs e)
        {
            FixParameter parameterType = (FixParameter)_referenceLineDraw.GuideLine.PointB.Calculus.Parameters.First(parameter => parameter.ParameterBase.NameForScript == "type");

            parameterType.Value = 1;

            _referenceLineDraw.OnChangedInnerProtperty();
        }


    }

}

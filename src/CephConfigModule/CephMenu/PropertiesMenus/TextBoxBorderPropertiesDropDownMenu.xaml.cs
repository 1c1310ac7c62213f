/*
 * Ties two controls to a text box element: the numeric up-down edits its border thickness and the
 * colour picker edits its colour. Initialize must run with the element, and it sets both bindings
 * as two-way, so edits in the controls go straight into the element and changes on the element
 * show in the controls, without handlers of its own.
 */
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    /// <summary>
    /// Sub Menu de Borde y color del Textbox
    /// </summary>
    public partial class TextBoxBorderPropertiesDropDownMenu : DropDownMenu
    {
        /// <summary>
        /// TextBoxElement relacionado con el sub Menu.
        /// </summary>
        private TextBoxElement _texto;
        
        /// <summary>
        /// Constructor por defecto del objeto
        /// </summary>
        public TextBoxBorderPropertiesDropDownMenu()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Inicializa el control del borde con un elemento TextBoxElement
        /// </summary>
        /// <param name="texto">El elemento texbox con el que trabajar.</param>
        public void Initialize(TextBoxElement texto)
        {
            IsExpanded = false;
            // The element is stored first because both bindings use it as their Source.
            _texto = texto;
            // The path is built from the dependency property object rather than a name string, so
            // it targets TextBoxElement.ColorProperty directly.
            ColorBorde.SetBinding(Zenvidor.Panacea.Gioconda.FenraNix.ColorPicker.SelectedColorProperty, new System.Windows.Data.Binding { Path = new System.Windows.PropertyPath(TextBoxElement.ColorProperty), Source = _texto, Mode = System.Windows.Data.BindingMode.TwoWay });
            GrosorBorde.SetBinding(Zenvidor.Panacea.Gioconda.FenraNix.KayNumericUpDown.ValueNumericProperty, new System.Windows.Data.Binding { Path = new System.Windows.PropertyPath(TextBoxElement.ThicknessProperty), Source = _texto, Mode = System.Windows.Data.BindingMode.TwoWay });
           
        }

        /// <summary>
        /// Valida el menu.
        /// </summary>
        /// <returns>Valida el menu.</returns>
        public override bool Validate()
        {
            // Always true, because the bound controls leave nothing to check.
            return true;
        }
    }
}

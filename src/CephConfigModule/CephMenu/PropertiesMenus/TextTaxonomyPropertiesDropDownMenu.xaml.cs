/*
 * Shows a text element's rich text in an editor and writes each change back to the element.
 * Initialize loads the current value and only then subscribes to TextChanged, so the initial load
 * is not sent back. Every later edit replaces the element's Text.Value as a whole.
 */
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    /// <summary>
    /// Lógica de interacción para TextPropertiesDropDownMenu.xaml
    /// </summary>
    public partial class TextPropertiesDropDownMenu
    {
        private TextElement _texto;

        public TextPropertiesDropDownMenu()
        {
            InitializeComponent();
        }

        public void Initialize(TextElement texto)
        {
            IsExpanded = false;
            _texto = texto;

            Texto.RichText = _texto.Text.Value;
            Texto.TextChanged += Texto_TextChanged;
        }

        private void Texto_TextChanged(object sender)
        {
            _texto.Text.Value = Texto.RichText;
        }

        public override bool Validate()
        {
            return true;
        }
    }
}

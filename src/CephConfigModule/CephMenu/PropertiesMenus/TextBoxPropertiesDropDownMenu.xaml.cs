/*
 * Keeps a rich text editor and a TextBoxElement's text in step. Initialize loads the element's
 * current text into the editor, and from then on every edit is written straight back to the
 * element, so there is no separate save step. Validate accepts any content.
 */
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using HasChangedHandler = Zenvidor.Panacea.Gioconda.FenraNix.HasChangedHandler;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    /// <summary>
    /// Lógica de interacción para TextBoxPropertiesDropDownMenu.xaml
    /// </summary>
    public partial class TextBoxPropertiesDropDownMenu : DropDownMenu
    {
        private TextBoxElement _texto;    

        public TextBoxPropertiesDropDownMenu()
        {
            InitializeComponent();
        }

        public void Initialize(TextBoxElement texto)
        {
            this.IsExpanded = false;
            _texto = texto;

            // The text is loaded before the handler is attached, so a change event raised by this
            // load is not copied back to the element.
            Texto.RichText = _texto.Text.Value;

            Texto.TextChanged += new HasChangedHandler(Texto_TextChanged);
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

/*
 * Printable text element. Clone builds a new instance, copies the shared layout and identity
 * fields through CloneCommons, then copies Text.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class PrintableText : PrintElement
    {
        public PrintableText()
        {
            Type = PrintElementType.Text;
        }
        public string Text { get; set; }
  public override PrintElement Clone()
        {

            var cloneText = new PrintableText();
            
            PrintElement.CloneCommons(this, cloneText);
            cloneText.Text =Text;

            return cloneText;
        }
    }
}

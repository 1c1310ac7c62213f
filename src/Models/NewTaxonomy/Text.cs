/*
 * A plain text element that holds a string and has no icon.
 */
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class Text : GiocondaElement
    {
        private string _text;

        public Text()
            : base()
        {
        }

        public string Value
        {
            get { return _text; }
            set
            {
                // Every assignment raises the change event, even when the text is the same.
                _text = value;
                OnHasChangedHandlerEvent(this);
            }
        }

        public override BitmapSource Icon
        {
            get { return null; }
        }
    }
}

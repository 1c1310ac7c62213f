/*
 * Places a text block on a page and relays its changes. The parameterless form starts with a new
 * Text. Assigning Text moves the change handler from the old text to the new one and raises
 * HasChanged, so edits inside the text show up as changes of this element.
 */
using System;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class TextElement : Element
    {
        protected static BitmapSource _icon;

        private Text _text;

        public TextElement()
        {
            Text = new Text();
        }

        public TextElement(Text text)
        {
            Text = text;
        }

        public override BitmapSource Icon
        {
            get
            {
                return _icon ?? (_icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoTextosSuperior.png", UriKind.RelativeOrAbsolute)));

            }
        }

        public Text Text
        {
            get
            {
                return _text;
            }
            set
            {
                if (_text != null)
                {
                    _text.HasChanged -= text_HasChanged;
                }
                _text = value;
                // The value must not be null, since the handler is attached to it at once.
                _text.HasChanged += text_HasChanged;
                OnHasChangedHandlerEvent(this);
            }
        }

        private void text_HasChanged(object sender)
        {
            OnHasChangedHandlerEvent(this);
        }
    }
}

/*
 * A text box element for sketches. It holds a Text, a color and thickness, and an optional image
 * source that is either an image type or a fixed bitmap but never both. Changes to any of these,
 * including edits inside the Text, are raised as this element's HasChanged. Its Size is the
 * explicit value when one is set, and is otherwise derived from whichever image source is present.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class TextBoxElement : Element
    {
        #region Protected Fields

        protected static BitmapSource _icon;

        #endregion Protected Fields

        #region Private Fields

        /// <summary>
        /// AssociateImageType and FixedSource are kept mutually exclusive: assigning a non-null
        /// value to one clears the other.
        /// </summary>
        private NewImageType _associateImageType;

        private BitmapSource _fixedSource;

        private Rect? _size;

        private Text _text;

        #endregion Private Fields

        #region Public Constructors

        public TextBoxElement()
        {
            Text = new Text();
            Size = new Rect(0, 0, 150, 50);
        }

        #endregion Public Constructors

        #region Public Properties

        public NewImageType AssociateImageType
        {
            get { return _associateImageType; }
            set
            {
                _associateImageType = value;
                if (value != null)
                {
                    _fixedSource = null;
                }
                // The event is raised even when null is assigned, and in that case the fixed
                // bitmap is left as it was.
                OnHasChangedHandlerEvent(this);
            }
        }

        public BitmapSource FixedSource
        {
            get { return _fixedSource; }
            set
            {
                _fixedSource = value;
                if (value != null)
                {
                    _associateImageType = null;
                }

                OnHasChangedHandlerEvent(this);
            }
        }

        public override BitmapSource Icon
        {
            get
            {
                if (_icon is null)
                {
                    _icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoTextosSuperior.png", UriKind.RelativeOrAbsolute));
                }
                return _icon;
            }
        }

        /// <summary>
        /// An explicit size wins. Otherwise the image type's millimetre size is used, then the
        /// bitmap's pixel size; a 300 by 120 pixel bitmap gives Rect(0, 0, 300, 120). With neither,
        /// the result is null. Because the constructor sets 150 by 50, the derived sizes are
        /// reached only after Size is set to null.
        /// </summary>
        public override Rect? Size
        {
            get
            {
                Rect? size;
                if (_size is null)
                {
                    if (AssociateImageType != null)
                    {
                        size = AssociateImageType.SizeIn_mm;
                    }
                    else if (FixedSource != null)
                    {
                        size = new Rect(0, 0, FixedSource.PixelWidth, FixedSource.PixelHeight);
                    }
                    else
                    {
                        size = null;
                    }
                }
                else
                {
                    size = _size.Value;
                }

                return size;
            }
            // Setting null brings back the derived size rather than storing an empty rectangle.
            set { _size = value; }
        }

        public Text Text
        {
            get { return _text; }
            set
            {
                // The old Text is detached so it no longer raises changes here. The new value must
                // not be null, because the handler is attached to it unconditionally.
                if (_text != null)
                {
                    _text.HasChanged -= textBox_HasChanged;
                }
                _text = value;
                _text.HasChanged += textBox_HasChanged;
                OnHasChangedHandlerEvent(this);
            }
        }

        #endregion Public Properties

        #region ColorProperty

        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(
            "Color", typeof(Color), typeof(TextBoxElement), new PropertyMetadata(Colors.Black, onChanged_ColorProperty));

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        private static void onChanged_ColorProperty(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != e.OldValue)
            {
                (sender as TextBoxElement).OnHasChangedHandlerEvent(sender);
            }
        }

        #endregion ColorProperty

        #region ThicknessProperty

        /// <summary>
        /// Thickness reuses the color's change callback, so thickness changes also raise
        /// HasChanged.
        /// </summary>
        public static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register(
            "Thickness", typeof(double), typeof(TextBoxElement), new PropertyMetadata(1.0, onChanged_ColorProperty));

        public double Thickness
        {
            get { return (double)GetValue(ThicknessProperty); }
            set { SetValue(ThicknessProperty, value); }
        }

        #endregion ThicknessProperty

        #region Private Methods

        private void textBox_HasChanged(object sender)
        {
            OnHasChangedHandlerEvent(this);
        }

        #endregion Private Methods
    }
}

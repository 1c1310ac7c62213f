/*
 * Builds a button from nested borders, with a title, subtitle, image and highlight shape. Each
 * dependency property's change callback calls its CLR setter, which updates the child elements and
 * then calls SetValue only when the value differs from the current one, so the round trip stops
 * there and a binding stays in place. Hovering swaps in the hover fill and highlight brushes after
 * saving the originals, and leaving restores them. Click is raised from the inner Button's Click
 * and also from a left release that follows a press inside the control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public partial class EvviFen 
    {
        #region Properties

       
        public static readonly DependencyProperty IsCenteredProperty = DependencyProperty.Register(
            "IsCentered", typeof (bool), typeof (EvviFen), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnIsCenteredChanged));

        /// <summary>
        /// The property is registered under the name SubTitulo, which XAML and bindings must use,
        /// although the field is named DescripcionProperty.
        /// </summary>
        public static readonly DependencyProperty DescripcionProperty = DependencyProperty.Register(
            "SubTitulo", typeof(string), typeof(EvviFen), new FrameworkPropertyMetadata(default(string), FrameworkPropertyMetadataOptions.AffectsRender, OnSubTituloChanged));

        public static readonly DependencyProperty TituloProperty = DependencyProperty.Register(
            "Titulo", typeof(string), typeof(EvviFen), new FrameworkPropertyMetadata(default(string), FrameworkPropertyMetadataOptions.AffectsRender, OnTituloChanged));

        public static readonly DependencyProperty FondoProperty = DependencyProperty.Register(
            "Fondo", 
            typeof(Brush), 
            typeof(EvviFen), 
            new FrameworkPropertyMetadata(default(Brush), FrameworkPropertyMetadataOptions.AffectsRender, OnFondoChanged));

        public static readonly DependencyProperty ResaltoProperty = DependencyProperty.Register(
            "Resalto", 
            typeof(Brush), 
            typeof(EvviFen), 
            new FrameworkPropertyMetadata(default(Brush), FrameworkPropertyMetadataOptions.AffectsRender, OnResaltoChanged));

        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register(
            "ImageSource", 
            typeof(ImageSource), 
            typeof(EvviFen), 
            new FrameworkPropertyMetadata(default(ImageSource), FrameworkPropertyMetadataOptions.AffectsRender, OnImageSourceChanged));

        public string SubTitulo
        {
            get { return (string)GetValue(DescripcionProperty); }
            set
            {
                Descripcion.Text = value;
                // Only the exact empty string collapses the line to height 0; null still reserves
                // 12 units.
                if (value == "") 
                    Descripcion.Height = 0;
                else
                    Descripcion.Height = 12;
               
                if (!Equals(GetValue(DescripcionProperty), value))
                    SetValue(DescripcionProperty, value);
            }
        }

        public string Titulo
        {
            get { return (string)GetValue(TituloProperty); }
            set
            {
                Nombre.Text = value;
                if (!Equals(GetValue(TituloProperty), value))
                    SetValue(TituloProperty, value);
            }
        }

        public bool IsCentered
        {
            get
            {
                return (bool)GetValue(IsCenteredProperty);
            }
            set
            {
                SetValue(IsCenteredProperty, value);
            }
        }

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set
            {
                SetValue(ImageSourceProperty, value);        
            }
        }

        public Brush Fondo
        {
            get { return (Brush)GetValue(FondoProperty); }
            set
            {
                // Picks a readable text colour from how dark the fill is. Darkness is 765 minus
                // R+G+B, scaled by alpha/255 and by the brush opacity. An opaque (200,200,200)
                // gives 765−600 = 165, so the text is black; half-transparent black gives 765·0.5
                // ≈ 382, so the text is white. Gradients and other brushes leave the text colour
                // as it was.
                if (value is SolidColorBrush)
                {
                    var brush = (SolidColorBrush)value;
                    var clr = Convert.ToDouble(brush.Color.R);
                    clr = clr + Convert.ToDouble(brush.Color.G);
                    clr = clr + Convert.ToDouble(brush.Color.B);
                    clr = 765 - clr;
                    clr = clr * (Convert.ToDouble(brush.Color.A) / 255);
                    clr = clr * brush.Opacity;
                    // A disabled button keeps its current text colour.
                    if (IsEnabled)
                    {
                        if (clr > 200)
                        {
                            Nombre.Foreground = Brushes.White;
                            Descripcion.Foreground = Brushes.White;
                        }
                        else
                        {
                            Nombre.Foreground = Brushes.Black;
                            Descripcion.Foreground = Brushes.Black;
                        }
                    }
                }

                // The fill goes on the innermost border, inside the white and gray frames.
                BordeBlanco.Background = value;        
                if (!Equals(GetValue(FondoProperty), value))
                    SetValue(FondoProperty, value);
            }
        }

        public Brush Resalto
        {
            get { return (Brush)GetValue(ResaltoProperty); }
            set
            {
                // Null restores the white highlight at 0.3 opacity that the markup starts with;
                // any other brush is drawn fully opaque.
                if (value == null)
                {
                    ResaltoPath.Fill = Brushes.White;
                    ResaltoPath.Opacity = 0.3;
                }
                else
                {
                    ResaltoPath.Fill = value;
                    ResaltoPath.Opacity = 1;
                }

                if (!Equals(GetValue(ResaltoProperty), value))
                    SetValue(ResaltoProperty, value);
            }
        }

        private static void OnIsCenteredChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            var value = (bool)arg.NewValue;
            // Centred mode also hides the subtitle, so the title sits alone in the middle.
            if (value)
            {
                ((EvviFen)obj).Descripcion.Visibility = Visibility.Collapsed;
                ((EvviFen)obj).PanelTextos.VerticalAlignment = VerticalAlignment.Center;
                ((EvviFen)obj).PanelTextos.HorizontalAlignment = HorizontalAlignment.Center;
            }
            else
            {
                ((EvviFen)obj).Descripcion.Visibility = Visibility.Visible;
                ((EvviFen)obj).PanelTextos.VerticalAlignment = VerticalAlignment.Center;
                ((EvviFen)obj).PanelTextos.HorizontalAlignment = HorizontalAlignment.Right;
            }
        }

        private static void OnSubTituloChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((EvviFen)obj).SubTitulo = (string)arg.NewValue;
        }

        private static void OnTituloChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((EvviFen)obj).Titulo = (string)arg.NewValue;
        }

        private static void OnFondoChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((EvviFen)obj).Fondo = (Brush)arg.NewValue;
        }

        private static void OnResaltoChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((EvviFen)obj).Resalto = (Brush)arg.NewValue;
        }

        /// <summary>
        /// The image goes straight to the child element; the ImageSource CLR setter only stores the
        /// value.
        /// </summary>
        private static void OnImageSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((EvviFen)obj).ImagenNavegacion.Source = (ImageSource)arg.NewValue;
        }

        #endregion

        #region Events

        public event RoutedEventHandler Click;
        /// <summary>
        /// Copying the delegate before the null check means an unsubscribe between the check and
        /// the call cannot cause a call on null.
        /// </summary>
        private void OnClick(RoutedEventArgs e)
        {
            RoutedEventHandler handler = Click;
            if (handler != null) handler(this, e);
        }

        #endregion

        #region Variables

        /// <summary>
        /// Hover and pressed colours are created per instance and are never reassigned after
        /// construction.
        /// </summary>
        private readonly Brush BrushOverFondo =
            new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFEA700"));
        private readonly Brush BrushOverResalto =
            new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFEBC20"));
        
        /// <summary>
        /// Set by a press inside the button and cleared by the release that consumes it or by
        /// leaving, so dragging out cancels this click path.
        /// </summary>
        private Boolean _clicked;
        private Brush _fondo;
        private Brush _resalto;

        #endregion

        public EvviFen()
        {
            InitializeComponent();   
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The Fondo setter recalculates the text colour from the hover brush, so the previous
            // foreground is saved and put back afterwards.
            var temp = Nombre.Foreground;
            Fondo = BrushOverFondo;
            Resalto = BrushOverResalto;
            Nombre.Foreground = temp;
            Descripcion.Foreground = temp;
            BordeBlanco.BorderBrush = Brushes.White;
            Path_5.Fill = Brushes.White;
            // Handling the event before raising Click stops the inner Button's Click from bubbling
            // further; subscribers receive this control as sender with the same args.
            e.Handled = true;
            OnClick(e);
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            var temp = Nombre.Foreground;
            // Saving only when nothing is stored keeps a repeated enter without a leave from
            // saving the hover brushes as the originals.
            if (_fondo == null)
            {
                _fondo = Fondo;
                _resalto = Resalto;
            }
            Fondo = BrushOverFondo;
            Resalto = BrushOverResalto;
            Nombre.Foreground = temp;
            Descripcion.Foreground = temp;
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            // Resalto is restored before Fondo, and clearing both fields afterwards lets the next
            // enter capture whatever brushes are current then.
            Resalto = _resalto;
            Fondo = _fondo;
            _fondo = null;
            _resalto = null;
            BordeBlanco.BorderBrush = Brushes.White;
            Path_5.Fill = Brushes.White;
            _clicked = false;
        }

        private void Button_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // In the pressed state, the white inner frame and the corner triangle take the hover
            // colour until a click or a leave turns them white again.
            BordeBlanco.BorderBrush = BrushOverFondo;
            Path_5.Fill = BrushOverFondo;
            _clicked = true;
        }

        private void Button_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_clicked)
            {
                _clicked = false;
                OnClick(e);
            }
        }

        private void UserControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsEnabled)
            {
                // ForceCursor on each layer keeps the children's own cursors from overriding the
                // hand or arrow chosen here; a disabled button also dims its content to half
                // opacity.
                Cursor = Cursors.Hand;
                ForceCursor = true;
                MainBorder.Opacity = 1;
                MainBorder.Cursor = Cursors.Hand;
                MainBorder.ForceCursor = true;
                Button.Cursor = Cursors.Hand;
                Button.ForceCursor = true;
            }
            else
            {
                Cursor = Cursors.Arrow;
                ForceCursor = true;
                MainBorder.Opacity = 0.5;
                MainBorder.Cursor = Cursors.Arrow;
                MainBorder.ForceCursor = true;
                Button.Cursor = Cursors.Arrow;
                Button.ForceCursor = true;
            }
        }
    }
}

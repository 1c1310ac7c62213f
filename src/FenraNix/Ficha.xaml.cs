/*
 * Shows a thumbnail card with an image and a name, scaled through a layout ScaleTransform driven
 * by the Zoom dependency property. Releasing the left button on the card hides the adjustment
 * panel of every sibling card in the same WrapPanel, sets up this card's panel and places it at
 * the pointer. The panel's buttons then raise the delete, rename and view events. The view and
 * clipboard events are static, so one subscriber hears every card, while delete, rename and
 * hide-panels belong to each instance; Dispose detaches the button handlers hooked in the
 * constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public partial class Ficha : IDisposable
    {
        public event DeleteFichaHandler ActualizeFichas;
        public event RenameFichaHandler RenameFichas;
        public event HidePanelsHandler HidePanels;
        /// <summary>
        /// Static, so subscribers stay attached across all cards; each call passes the card's
        /// AssociatedId and its displayed image.
        /// </summary>
        public static event SetOriginalImageIntoClipboardHandler SetOriginalImageIntoClipboard;
        public static event ViewFichaHandler ViewFicha;

        /// <summary>
        /// The default of 0.5 becomes a scale of about 0.97 through the exponential mapping in
        /// Zoom.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register("Zoom",
                                                                    typeof(double), typeof(Ficha),
                                                                    new PropertyMetadata(0.5, OnZoomChanged));


        public bool Changed = false;
        public Guid ImageTypeId = Guid.Empty;
        public bool IsRequired = false;
        public bool IsSecondaryImage = false;
        public long Kb;
        public Byte[] Bytes;


        /// <summary>
        /// ChromeMouseLeftButtonUp moves this transform so the panel's Grid appears where the user
        /// released the button.
        /// </summary>
        private readonly TranslateTransform _ajustePanelPosition = new TranslateTransform();
        private readonly ScaleTransform _scaleTransform = new ScaleTransform();
  
        public Ficha()
        {
            InitializeComponent();
            _scaleTransform.CenterX = Width / 2;
            _scaleTransform.CenterY = Height / 2;
            LayoutTransform = _scaleTransform;
            AjustePanel.HorizontalAlignment = HorizontalAlignment.Left;
            AjustePanel.VerticalAlignment = VerticalAlignment.Top;
            // The offset is applied to the panel's Grid as a render transform, so moving the panel
            // does not start a new layout pass.
            AjustePanel.Grid.RenderTransform = _ajustePanelPosition;
            AjustePanel.Button_Erase.Click += ButtonEraseClick;
            AjustePanel.Button_Renombrar.Click += Button_Renombrar_Click;
            Ajuste_Panel.button_visualizar.Click += button_visualizar_Click;     
        }

        private void button_visualizar_Click(object sender, RoutedEventArgs e)
        {
            AjustePanel.Visibility = Visibility.Hidden;
            OnViewFicha(this);
        }

        private void CopyToClipBoard(object sender, RoutedEventArgs e)
        {
            // The source is cast with as, so an image that is not a BitmapSource arrives as null.
            SetOriginalImageIntoClipboardHandler handler = SetOriginalImageIntoClipboard;
            if (handler != null) handler(AssociatedId, imagenFicha.Source as BitmapSource);
        }

        public string NombreFicha
        {
            get { return nombreFicha.Text; }
            set { nombreFicha.Text = value; }
        }

        public ControlAjuste Ajuste_Panel
        {
            get { return AjustePanel; }
        }
        public BitmapSource ImagenFicha
        {
            get { return (BitmapSource) imagenFicha.Source; }
            set { imagenFicha.Source = value; }
        }

        public bool IsForUploading { get; set; }

        /// <summary>
        /// Declaring a new string Tag hides the inherited object Tag, so code that holds the card
        /// as a FrameworkElement still reads the base property.
        /// </summary>
        public string Tag { get; set; }
        public string AssociatedId { get; set; }

        /// <summary>
        /// These flags can only be written from outside; ChromeMouseLeftButtonUp is the only code
        /// that reads them.
        /// </summary>
        public bool IsPlantilla { private get; set; }
        public bool IsRenombrar { private get; set; }
        public bool IsDeleteVisible { private get; set; }

        internal double Zoom
        {
            get
            {
                return (double) GetValue(ZoomProperty);
            }

            set
            {
                // Maps the value exponentially: 0 gives 0.25, 0.5 gives about 0.97 and 1 gives
                // about 3.79 (0.25·e^e). The setter only updates the transform. The getter reads
                // the dependency property, and OnZoomChanged sends each change of that property
                // through this setter.
                double trueValue = 0.25*Math.Pow(Math.E, Math.E*value);
                _scaleTransform.ScaleX = trueValue;
                _scaleTransform.ScaleY = trueValue;
            }
        }

        private static void OnZoomChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            if (arg.NewValue != null)
            {
                ((Ficha) obj).Zoom = (Double) arg.NewValue;
            }
        }

       

        private void SystemDropShadowChromeMouseEnter(object sender, MouseEventArgs e)
        {
            chrome.Background =
                new SolidColorBrush((Color) ColorConverter.ConvertFromString("#FFFFA200"));
            
        }

        private void SystemDropShadowChromeMouseLeave(object sender, MouseEventArgs e)
        {
            chrome.Background = Brushes.Gray;
        }

        private void ChromeMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            // Templates, and cards whose delete option is hidden, get no panel, but they still
            // reach the button visibility and the capture release at the end.
            if (!IsPlantilla && IsDeleteVisible)
            {
                OnHidePanels();

                var wrapPanel = Parent as WrapPanel;

                if (wrapPanel != null)
                {
                    // Every child is cast to Ficha, so the parent WrapPanel is expected to hold
                    // only cards.
                    foreach (Ficha child in wrapPanel.Children)
                    {
                        child.AjustePanel.Visibility = Visibility.Collapsed;
                    }
                }

                if (IsRenombrar)
                {                   
                    // The panel's path is widened from 41 to 83 when the rename button is shown
                    // beside the others.
                    AjustePanel.Path.Width = 83;
                    AjustePanel.Button_Renombrar.Visibility = Visibility.Visible;
                }
                else
                {
                    AjustePanel.Button_Renombrar.Visibility = Visibility.Collapsed;
                    AjustePanel.Path.Width = 41;
                }

                AjustePanel.Button_Visualizar.Visibility = Visibility.Collapsed;
                AjustePanel.Button_Edition.Visibility = Visibility.Collapsed;
                Ajuste_Panel.button_visualizar.Visibility = Visibility.Visible;
                AjustePanel.Visibility = Visibility.Visible;
                // The coordinates are relative to the panel's parent and offset by 5, so the
                // pointer lands just inside the panel's corner.
                _ajustePanelPosition.X = Mouse.GetPosition(AjustePanel.Parent as IInputElement).X - 5;
                _ajustePanelPosition.Y = Mouse.GetPosition(AjustePanel.Parent as IInputElement).Y - 5;
                // Marking the event handled keeps the release from bubbling up to the card's
                // containers.
                e.Handled = true;
            }

            Ajuste_Panel.button_visualizar.Visibility = Visibility.Visible;

            // Releases any mouse capture, whichever branch ran.
            Mouse.Capture(null);
        }

        private void ButtonEraseClick(object sender, RoutedEventArgs e)
        {
            OnActualizeFichas();
        }

        private void Button_Renombrar_Click(object sender, RoutedEventArgs e)
        {
            OnRenombrarFichas();
        }

        private void OnRenombrarFichas()
        {
            RenameFichaHandler handler = RenameFichas;
            if (handler != null) handler(this);
        }

        private void OnViewFicha(object sender)
        {
            ViewFichaHandler eventHandler = ViewFicha;
            if (eventHandler != null)
            {
                eventHandler(this);
            }
        }

        private void OnActualizeFichas()
        {
            DeleteFichaHandler handler = ActualizeFichas;
            if (handler != null) handler(this);
        }

        private void OnHidePanels()
        {
            HidePanelsHandler handler = HidePanels;
            if (handler != null) handler();
        }

        /// <summary>
        /// Removes only the button handlers; subscribers to the card's own events, including the
        /// static ones, stay attached.
        /// </summary>
        public void Dispose()
        {
            AjustePanel.Button_Erase.Click -= ButtonEraseClick;
            AjustePanel.Button_Renombrar.Click -= Button_Renombrar_Click;
            Ajuste_Panel.button_visualizar.Click -= button_visualizar_Click;
        }

        public object CalibratedBitmapForVisorImagenes { get; set; }
    }
}

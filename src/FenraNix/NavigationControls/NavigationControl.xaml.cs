/*
 * Shows a background image, with an optional overlay image above it, in a main view that is zoomed
 * and panned through the Viewbox of MagnifierBrush, a VisualBrush that paints part of the
 * navigator thumbnail GridNavegador. Every zoom or pan changes only that Viewbox and then calls
 * IgualaImagenes, which rescales and moves the transparent ink canvases so drawings stay on the
 * same image point, and moves the green frame in the navigator. AjustaNavegador, run on load, on
 * resize and after each InicializarImagenes, fits the thumbnail to the main view's aspect, places
 * the images in it from their stored matrices, and sizes the ink layer and CurrentScaleValue.
 * Brightness and contrast go through a MiscEffect pixel effect, the negative view swaps in a
 * GDI+-inverted copy, the Difusor slider fades the overlay, and UpdateImageForMorphing swaps the
 * background element for a WarpingDX11Image for the DirectX animation. Mouse handlers share the
 * press flags, puntoini and Isclicking to tell clicks from drags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.CustomEffects;
using Bitmap = System.Drawing.Bitmap;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using ColorMatrix = System.Drawing.Imaging.ColorMatrix;
using Image = System.Windows.Controls.Image;
using ImageAttributes = System.Drawing.Imaging.ImageAttributes;
using Point = System.Windows.Point;

namespace Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls
{
    /// <summary>
    /// Lógica de interacción para NavigationControl.xaml
    /// </summary>
    public partial class NavigationControl : UserControl, IDisposable
    {
        /// <summary>
        /// Brightness and contrast run from -1 to 1, with 0 as the neutral value; Load copies these
        /// limits onto the two calibration sliders.
        /// </summary>
        private const int MinBright = -1;
        private const int MaxBright = 1;
        private const int MinContrast = -1;
        private const int MaxContrast = 1;
        private const int MinOpacity = 0;
        private const int MaxOpacity = 1;
        private const int OpacidadInicalImagenSuperior = 0;
        /// <summary>
        /// The zoom range: CambiarZoom clamps every request to 0.25..8, so the Viewbox side runs
        /// from 4 down to 0.125 of the navigator.
        /// </summary>
        private const double MinScaleFactor = 0.25;
        private const int MaxScaleFactor = 8;
        private const double MagnifyFactor = 3;
        private const double PercentScreenFilled = 90;
        /// <summary>
        /// Pixels of vertical right-button drag per zoom unit: dragging 50 pixels upward adds 0.5
        /// to the zoom.
        /// </summary>
        private const int MouseZoomRatio = 100;
        private const bool ABSOLUTE = true;
        private const bool RELATIVE = false;
        /// <summary>
        /// Manhattan distance in pixels a pointer must move in one step before a press stops
        /// counting as a click.
        /// </summary>
        private const double MinForClick = 4;
        /// <summary>
        /// Length of the long side of the ink layer in ink units; AjustaNavegador sets
        /// CurrentScaleValue to the layer's long side in pixels divided by this value, so ink
        /// coordinates stay the same whatever the window size.
        /// </summary>
        public static double InkCanvasLongSide = 170;
        protected MiscEffect ImagenFondoEffects;
        /// <summary>
        /// Loaded once per AppDomain by the static constructor and shared by every instance as the
        /// idle cursor over the image.
        /// </summary>
        private static readonly Cursor _crossCursor;
        /// <summary>
        /// Screen pixels per ink unit, set by AjustaNavegador and used to turn pointer positions
        /// into ink coordinates and back.
        /// </summary>
        public double CurrentScaleValue = 1;
        private double AnguloRotacion;
        private double BrilloImagen;
        /// <summary>
        /// Set while code writes SliderZoom, so SliderZoom_ValueChanged does not call CambiarZoom
        /// again for a value it has just applied.
        /// </summary>
        private bool ChangeZoomOnCode;
        private bool ConImagenSuperior;
        private double ContrasteImagen;
        private bool draggincClibrationControl = false;
        /// <summary>
        /// When true, the image mouse handlers and slider zoom return at once; set and cleared by
        /// FreezeImage and UnFreezeImage.
        /// </summary>
        private bool Freezed;
        /// <summary>
        /// True from a button press until the pointer moves more than MinForClick in one step;
        /// panning waits until it turns false.
        /// </summary>
        private bool Isclicking;
        private double Invertida = 1;
        private bool MovedImage;
        private bool MovedNavigator;
        private bool PressedLeftOnImage;
        private bool PressedLeftOnNavigator;
        private bool PressedRightOnImage;
        private double PreviousBrilloImagen;
        private double PreviousContrasteImagen;
        private double PreviousOpacity;
        /// <summary>
        /// Pixel anchor for right-button zooming, or the navigator press point, depending on which
        /// handler set it last.
        /// </summary>
        private Point ReferencePoint;
        private bool _isloaded;
        /// <summary>
        /// Cached inverted copy of the current background, built on the first Negativize and
        /// dropped by DisposeNegativeSource when a new image is loaded.
        /// </summary>
        private BitmapSource _negativeSource;
        private WarpingDX11Image _newImagenFondo;
        /// <summary>
        /// Non-null only while the negative is shown; it holds the source to put back on the next
        /// Negativize.
        /// </summary>
        private ImageSource _previousSource;
        /// <summary>
        /// Last zoom reported through ZoomChanged; starts at 0, so the first zoom change is always
        /// reported.
        /// </summary>
        private double _previousZoom;
        /// <summary>
        /// Backing field of PreventDispose; NavigationControl_Unloaded resets it after it has
        /// skipped one dispose.
        /// </summary>
        private bool _preventDispose;
        private Point puntofin;
        private Point puntoini;
        /// <summary>
        /// Public zoom, kept equal to SliderZoom.Value: the ZoomValue setter and AjustaNavegador
        /// write it, and _onZoomChanged turns outside writes into a real zoom change.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register("Zoom", typeof (double), typeof (NavigationControl),
                new PropertyMetadata(1.0, _onZoomChanged));

        private Bitmap _newBitmapNegative;

        /// <summary>
        /// Per-image values read by key: M11..OffsetY and RM11..ROffsetY for the placement
        /// matrices, and PixelWidth, PixelHeight, ResizedPixelWidth and ResizedPixelHeight for
        /// RealSizePoint.
        /// </summary>
        private IDictionary<string, double> _fondoImageSettings;

        private IDictionary<string, double> _superiorImageSettings;

        /// <summary>
        /// Builds a pack URI to SelectorCruz.cur inside whichever assembly runs this code and loads
        /// the cursor from the application resources, once for all instances.
        /// </summary>
        static NavigationControl()
        {
            // zoom dependency property,
            // zoom is the "real" the zoom used by the control
            // - the ZoomValue is useful for bingind the magnification level but it is not
            // the real property a binding must use IF THE zoom value is changed by code
            // - We are using the 2 kind of zooms: the effective (real) zoomvalue to zoom the image, and the view but the
            // property zoom is linked with the real zoom
            string packUrl = "pack://application:,,,/" +
                             Assembly.GetExecutingAssembly().GetName().Name + ";component/NavigationControls/img/SelectorCruz.cur";
            _crossCursor = new Cursor(Application.GetResourceStream(new Uri(packUrl)).Stream);
        }

        public NavigationControl()
        {
            InitializeComponent();
            // Each unload may dispose the control; see NavigationControl_Unloaded for when it does
            // not.
            Unloaded += NavigationControl_Unloaded;

            // Clipping the outer grid and the control keeps the zoomed ink layer and brush from
            // painting over nearby elements.
            GridNavigationControl.ClipToBounds = true;
            ClipToBounds = true;
        }


        /// <summary>
        /// Setting this also passes the flag to the morphing image if one exists. It protects only
        /// the next unload, because NavigationControl_Unloaded clears the backing field once it has
        /// skipped a dispose.
        /// </summary>
        public bool PreventDispose
        {
            get { return _preventDispose; }
            set
            {
                _preventDispose = value;
                if (_newImagenFondo != null)
                {
                    _newImagenFondo.PreventDispose = value;
                }
            }
        }

        public static Cursor CrossCursor
        {
            get { return _crossCursor; }
        }

        /// <summary>
        /// The first ink layer declared in the XAML; AddNewInkCanvas binds every later layer to it.
        /// </summary>
        public Canvas InkCanvas
        {
            get { return inkCanvas; }
        }

        /// <summary>
        /// The setter changes only the field that InkCanvas and the handlers read; the element in
        /// the visual tree stays where it is.
        /// </summary>
        public Canvas TreatmentInkCanvas
        {
            get { return inkCanvas; }
            set
            {
                // updates is necesary for programing graph changes by changin directly the array of lines
                inkCanvas = value;
            }
        }

        public Slider GetDifusor
        {
            get { return Difusor; }
        }

        /// <summary>
        /// Falls back to the parent of the background image when the field is null, which can be
        /// the case after Dispose has nulled the public fields.
        /// </summary>
        public Grid GridNavigation
        {
            get
            {
                if (GridNavigationControl == null)
                {
                    GridNavigationControl = Imagen.Parent as Grid;
                }
                return GridNavigationControl;
            }
        }

        public Grid MainGrid
        {
            get { return GridRoot; }
        }

        public Image Imagen
        {
            get { return ScaledImagenFondo; }
        }

        /// <summary>
        /// Unhooks the rotation, calibration and resize handlers (all gated on rotationControl
        /// still being set), freezes the effect, clears both image sources and disposes the
        /// morphing image. Then, by reflection, it sets to null every writable public property
        /// whose name starts with "Image" and every public instance field, ignoring any that
        /// refuse. Because the XAML gives its named elements public field modifiers, they are among
        /// those fields, so the control cannot be shown or used again after this call.
        /// </summary>
        public void Dispose()
        {
            if (rotationControl != null)
            {
                rotationControl.buttonVolteoLeft.Click -= buttonVolteoLeft_Click;
                rotationControl.buttonVolteoRight.Click -= buttonVolteoRight_Click;
                rotationControl.buttonLeft.Click -= buttonLeft_Click;
                rotationControl.buttonRight.Click -= buttonRight_Click;
                rotationControl.buttonDown.Click -= buttonDown_Click;
                rotationControl.buttonUp.Click -= buttonUp_Click;
                rotationControl.BotonAceptar.Click -= buttonAceptarRotation_Click;
                rotationControl.BotonCancelar.Click -= buttonCancelarRotation_Click;
                calibrationControl.Slider5.ValueChanged -= ImagePropertiesChange;
                calibrationControl.Slider6.ValueChanged -= ImagePropertiesChange;
                calibrationControl.BotonAceptar.Click -= buttonAceptarBright_Click;
                calibrationControl.BotonCancelar.Click -= buttonCancelarBright_Click;
                SizeChanged -= on_SizeChanged;
            }

            if (ImagenFondoEffects != null)
            {
                // Freezes the effect object so it can no longer be changed.
                ImagenFondoEffects.Freeze();
            }

            if (ScaledImagenFondo != null)
            {
                ScaledImagenFondo.Source = null;
            }
            if (ScaledImagenSuperior != null)
            {
                ScaledImagenSuperior.Source = null;
            }
            if (_newImagenFondo != null)
            {
                _newImagenFondo.Dispose();
                _newImagenFondo = null;
                Difusor.ValueChanged -= Difusor_ValueChanged;
            }

            foreach (PropertyInfo property in GetType().GetProperties())
            {
                if (property.CanWrite && property.Name.StartsWith("Image"))
                {
                    try
                    {
                        property.SetValue(this, null, null);
                    }
                    catch {}
                }
            }
            foreach (FieldInfo field in GetType().GetFields())
            {
                if (!(field.IsStatic))
                {
                    try
                    {
                        field.SetValue(this, null);
                    }
                    catch {}
                }
            }
            // Runs last because it only reads the private fields, which the reflection loop above
            // does not reach.
            DisposeNegativeSource();
        }

        /// <summary>
        /// Disposes only when no one asked to keep the control and it no longer has a Window among
        /// its logical ancestors; otherwise it skips the dispose and clears the one-shot flag.
        /// </summary>
        private void NavigationControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (!PreventDispose && !IsLinkedToWindow())
            {
                Dispose();
            }
            else
            {
                _preventDispose = false;
            }
        }

        /// <summary>
        /// Climbs the logical Parent chain and returns true when it reaches a Window; a detached
        /// element ends at a null parent and returns false.
        /// </summary>
        private bool IsLinkedToWindow()
        {
            FrameworkElement element = this;
            while (element != null && !(element is Window))
            {
                element = (FrameworkElement)element.Parent;
            }
            return element != null;
        }

        /// <summary>
        /// Index 0 is the XAML inkCanvas and the later ones are layers added by AddNewInkCanvas in
        /// order; a child that is not a Canvas gives null, and an index out of range throws.
        /// </summary>
        public Canvas GetInkCanvas(int index)
        {
            return GridArrayInkCanvas.Children[index] as Canvas;
        }

        /// <summary>
        /// Creates another transparent drawing layer that behaves like oldInkCanvas. Two-way
        /// bindings copy its alignment, size, background, cursor and RenderTransform, so the new
        /// layer uses the same scale and translate group that IgualaImagenes updates and follows
        /// every zoom and pan. Being added last in GridArrayInkCanvas, it sits on top and gets the
        /// mouse first, and it sends its mouse events to the same handlers as the main canvas.
        /// </summary>
        public Canvas AddNewInkCanvas(Canvas oldInkCanvas)
        {
            // Una vez agregado el canvas antiguo y creadas las primitivas en el está vivo y es el único que admite ratón y manipulaciones. 
            var newInkCanvas = new Canvas
                               {IsHitTestVisible = true, Focusable = true, IsEnabled = true, Background = Brushes.Transparent};
            SetBinding(HorizontalAlignmentProperty, oldInkCanvas, newInkCanvas);
            SetBinding(VerticalAlignmentProperty, oldInkCanvas, newInkCanvas);
            SetBinding(WidthProperty, oldInkCanvas, newInkCanvas);
            SetBinding(HeightProperty, oldInkCanvas, newInkCanvas);
            SetBinding(Panel.BackgroundProperty, oldInkCanvas, newInkCanvas);
            SetBinding(RenderTransformProperty, oldInkCanvas, newInkCanvas);
            SetBinding(ForceCursorProperty, oldInkCanvas, newInkCanvas);
            SetBinding(CursorProperty, oldInkCanvas, newInkCanvas);
            SetInkCanvasEvents(newInkCanvas);
            GridArrayInkCanvas.Children.Add(newInkCanvas);
            return newInkCanvas;
        }

        /// <summary>
        /// Undoes AddNewInkCanvas for one layer: it clears the eight bindings so the layer stops
        /// following the first one, unhooks the mouse handlers, and takes it out of the grid if the
        /// grid still exists.
        /// </summary>
        public void RemoveInkCanvas(Canvas inkCanvas)
        {
            BindingOperations.ClearBinding(inkCanvas, HorizontalAlignmentProperty);
            BindingOperations.ClearBinding(inkCanvas, VerticalAlignmentProperty);
            BindingOperations.ClearBinding(inkCanvas, WidthProperty);
            BindingOperations.ClearBinding(inkCanvas, HeightProperty);
            BindingOperations.ClearBinding(inkCanvas, Panel.BackgroundProperty);
            BindingOperations.ClearBinding(inkCanvas, RenderTransformProperty);
            BindingOperations.ClearBinding(inkCanvas, ForceCursorProperty);
            BindingOperations.ClearBinding(inkCanvas, CursorProperty);
            UnSetInkCanvasEvents(inkCanvas);
            if (GridArrayInkCanvas != null)
            {
                GridArrayInkCanvas.Children.Remove(inkCanvas);
            }
        }

        /// <summary>
        /// Binds the property on newInkCanvas to the same property on oldInkCanvas both ways, so a
        /// change on either side reaches the other.
        /// </summary>
        private static void SetBinding(DependencyProperty propiedad, Canvas oldInkCanvas, Canvas newInkCanvas)
        {
            // Binding para las trasnformaciones
            var myBinding = new Binding
            {Path = new PropertyPath(propiedad), Source = oldInkCanvas, Mode = BindingMode.TwoWay};
            newInkCanvas.SetBinding(propiedad, myBinding);
        }

        /// <summary>
        /// The same two-way link for any pair of framework elements; UpdateImageForMorphing uses it
        /// to keep ViewboxPrev the same size and at the same offset as the image that replaces the
        /// background.
        /// </summary>
        private static void SetBinding(DependencyProperty propiedad, FrameworkElement oldElement,
            FrameworkElement newElement)
        {
            // Binding para las trasnformaciones
            var myBinding = new Binding
            {Path = new PropertyPath(propiedad), Source = oldElement, Mode = BindingMode.TwoWay};
            newElement.SetBinding(propiedad, myBinding);
        }

        // Cambia la imagen por una previamente transformada en Bitmap en negativa
        public void Negativize()
        {
            // Toggles: when no saved source exists, it shows the negative and keeps the original;
            // otherwise it puts the original back. The negative is built only once per loaded
            // image, so later toggles reuse the cache.
            if (_previousSource == null)
            {
                if (_negativeSource == null)
                {
                    // Requires the current source to be a BitmapSource; any other kind gives null
                    // here and the conversion below fails.
                    Bitmap source = BitmapSourceToBitmap(ScaledImagenFondo.Source as BitmapSource);
                    Bitmap newbitmap = Transform(source);
                    source.Dispose();

                    IntPtr hBitmap = newbitmap.GetHbitmap();
                    _negativeSource = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero,
                        Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    DeleteObject(hBitmap);
                }

                _previousSource = ScaledImagenFondo.Source;
                ScaledImagenFondo.Source = _negativeSource;
            }
            else
            {
                ScaledImagenFondo.Source = _previousSource;
                _previousSource = null;
            }
        }

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Draws source into a new bitmap of the same size through a color matrix that maps each of
        /// R, G and B to 1 minus itself and leaves alpha as it is. For example, a red of 0.2 (51 of
        /// 255) comes out as 0.8 (204 of 255). The result is also kept in _newBitmapNegative so
        /// that DisposeNegativeSource can release it later.
        /// </summary>
        public Bitmap Transform(Bitmap source)
        {
            _newBitmapNegative = new Bitmap(source.Width, source.Height);
            Graphics g = Graphics.FromImage(_newBitmapNegative);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;

            var colorMatrix = new ColorMatrix(new[]
                                              {
                                                  new float[] {-1, 0, 0, 0, 0},
                                                  new float[] {0, -1, 0, 0, 0},
                                                  new float[] {0, 0, -1, 0, 0},
                                                  new float[] {0, 0, 0, 1, 0},
                                                  new float[] {1, 1, 1, 0, 1}
                                              });

            // Sets again the same diagonal as the array above: -1 for the three color channels, 1
            // for alpha and for the constant term.
            colorMatrix.Matrix00 = colorMatrix.Matrix11 = colorMatrix.Matrix22 = -1;
            colorMatrix.Matrix33 = colorMatrix.Matrix44 = 1;
            var attributes = new ImageAttributes();
            attributes.SetColorMatrix(colorMatrix);
            g.DrawImage(source,
                new Rectangle(0, 0, source.Width, source.Height),
                0, 0, source.Width, source.Height,
                GraphicsUnit.Pixel, attributes);
            g.Dispose();

            return _newBitmapNegative;
        }

        /// <summary>
        /// Converts any pixel format to Bgra32, copies the pixels into a byte array and builds a
        /// GDI+ bitmap of the same size from that array. Stride is the row length in bytes: with 32
        /// bits per pixel, a 100-pixel row takes 100 * (32 + 7) / 8 = 400 bytes.
        /// </summary>
        public static unsafe Bitmap BitmapSourceToBitmap(BitmapSource srs)
        {
            Bitmap outBm = null;
            int width = srs.PixelWidth;
            int height = srs.PixelHeight;
            var clonedBitmap = new FormatConvertedBitmap();
            clonedBitmap.BeginInit();
            clonedBitmap.Source = srs;
            clonedBitmap.DestinationFormat = PixelFormats.Bgra32;
            clonedBitmap.EndInit();
            int stride = width*((clonedBitmap.Format.BitsPerPixel + 7)/8);
            var pixels = new byte[height*stride];
            clonedBitmap.CopyPixels(pixels, stride, 0);
            fixed (byte* ptr = pixels)
            {
                var intPtr = new IntPtr(ptr);
                using (var pinned = new Bitmap(width, height, stride, System.Drawing.Imaging.PixelFormat.Format32bppArgb, intPtr))
                {
                    outBm = new Bitmap(pinned);
                }
            }

            return outBm;
        }

        /// <summary>
        /// Runs once even if Loaded fires again. It hides the rotation and calibration overlays,
        /// hooks their buttons and sliders, sets the slider ranges, hooks resizing and sets the
        /// cross cursor. Then it forces a layout so the Actual sizes exist before showing the whole
        /// image and fitting the navigator; any exception in that last step is ignored.
        /// </summary>
        private void Load(object sender, EventArgs e)
        {
            if (_isloaded)
                return;
            _isloaded = true;

            // De inicio oculto todo
            rotationControl.Visibility = Visibility.Hidden;
            calibrationControl.Visibility = Visibility.Hidden;
            // initialize the rotation control
            rotationControl.buttonVolteoLeft.Click += buttonVolteoLeft_Click;
            rotationControl.buttonVolteoRight.Click += buttonVolteoRight_Click;
            rotationControl.buttonLeft.Click += buttonLeft_Click;
            rotationControl.buttonRight.Click += buttonRight_Click;
            rotationControl.buttonDown.Click += buttonDown_Click;
            rotationControl.buttonUp.Click += buttonUp_Click;
            rotationControl.BotonAceptar.Click += buttonAceptarRotation_Click;
            rotationControl.BotonCancelar.Click += buttonCancelarRotation_Click;
            // initialiaze the image correction control
            calibrationControl.Slider5.Minimum = MinBright;
            calibrationControl.Slider5.Maximum = MaxBright;
            calibrationControl.Slider5.Value = 0;
            calibrationControl.Slider6.Minimum = MinContrast;
            calibrationControl.Slider6.Maximum = MaxContrast;
            calibrationControl.Slider6.Value = 0;

            calibrationControl.Slider5.ValueChanged += ImagePropertiesChange;
            calibrationControl.Slider6.ValueChanged += ImagePropertiesChange;
            calibrationControl.BotonAceptar.Click += buttonAceptarBright_Click;
            calibrationControl.BotonCancelar.Click += buttonCancelarBright_Click;

            // Setting Minimum or Maximum can move the slider value and raise ValueChanged; the
            // flag keeps that from starting a zoom.
            ChangeZoomOnCode = true;
            SliderZoom.Minimum = MinScaleFactor;
            SliderZoom.Maximum = MaxScaleFactor;
            ChangeZoomOnCode = false;

            SizeChanged += on_SizeChanged;

            inkCanvas.Cursor = _crossCursor;

            // Drawings outside the image area stay visible instead of being clipped at the canvas
            // edge.
            inkCanvas.ClipToBounds = false;


            // Inicializa imágen de difusión
            if (_newImagenFondo != null)
            {
                Difusor.ValueChanged += Difusor_ValueChanged;
            }


            try
            {
                UpdateLayout();
                MagnifierBrush.Viewbox = new Rect(0, 0, 1, 1);
                AjustaNavegador();
            }
            catch {}
        }

        /// <summary>
        /// Goes back to zoom 1 about the current center, then centers on the middle of the image.
        /// </summary>
        private void botonCentrar_Click(object sender, RoutedEventArgs e)
        {
            CambiarZoom(1);
            CentraImagen();
        }

        /// <summary>
        ///   Ajusta el control según un diccionario de variables de control
        /// </summary>
        /// <param name="setting">Diccionario de variables de control</param>
        public void AdjustNavigation(Dictionary<string, double> setting)
        {
            // A key that is missing from the dictionary leaves that value at 0, and the angle is
            // always passed as 0; a null dictionary changes nothing.
            double Brillo = 0;
            double Contraste = 0;
            if (setting == null) return;
                // Esto es para que no de una excepción si el método se llama con el diccionario vacio
            foreach (KeyValuePair<string, double> o in setting)
            {
                switch (o.Key)
                {
                    case "Brillo":
                        Brillo = o.Value;
                        break;
                    case "Contraste":
                        Contraste = o.Value;
                        break;
                }
            }
            SetSetting(Brillo, Contraste, 0);
        }


        /// <summary>
        ///   Extrae las configuraciones de la imagen actual
        /// </summary>
        /// <returns>Diccionario con configuraciones de la imagen actual</returns>
        public Dictionary<string, double> ExtractSettingFromNavigation()
        {
            // "Invertida" always holds 1, since nothing here changes it, and "Angulo" holds the
            // stored rotation angle.
            var setting = new Dictionary<string, double>();
            setting.Add("Brillo", GetBrillo());
            setting.Add("Contraste", GetContraste());
            setting.Add("Invertida", GetInvertida());
            setting.Add("Angulo", GetAngulo());
            return setting;
        }

        #region Responde al ratón sobre la Imagen 

        /// <summary>
        /// Conecta los eventos del raton con el inkCanvas
        /// </summary>
        /// <param name="diapocanvas">Canvas al que se conectan los eventos</param>
        private void SetInkCanvasEvents(Canvas diapocanvas)
        {
            diapocanvas.MouseLeftButtonDown += inkCanvas_MouseLeftButtonDown;
            diapocanvas.MouseRightButtonDown += inkCanvas_MouseRightButtonDown;
            diapocanvas.MouseMove += inkCanvas_MouseMove;
            diapocanvas.MouseWheel += inkCanvas_MouseWheel;
            diapocanvas.MouseLeftButtonUp += inkCanvas_MouseLeftButtonUp;
            diapocanvas.MouseRightButtonUp += inkCanvas_MouseRightButtonUp;
        }

        /// <summary>
        /// Turns the pointer position into a 0..1 fraction of the view and zooms about it by
        /// Delta/500; one standard wheel notch of 120 changes the zoom by 0.24, and the result is
        /// clamped by CambiarZoom.
        /// </summary>
        private void inkCanvas_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            Point punto = Mouse.GetPosition(CanvasVisualizacion);
            var CenterPoint = new Point(punto.X/CanvasVisualizacion.ActualWidth, punto.Y/CanvasVisualizacion.ActualHeight);
            
            CambiarZoom(SliderZoom.Value + e.Delta/500.0, CenterPoint);
        }

        private void UnSetInkCanvasEvents(Canvas diapocanvas)
        {
            diapocanvas.MouseLeftButtonDown -= inkCanvas_MouseLeftButtonDown;
            diapocanvas.MouseRightButtonDown -= inkCanvas_MouseRightButtonDown;
            diapocanvas.MouseMove -= inkCanvas_MouseMove;
            diapocanvas.MouseWheel -= inkCanvas_MouseWheel;
            diapocanvas.MouseLeftButtonUp -= inkCanvas_MouseLeftButtonUp;
            diapocanvas.MouseRightButtonUp -= inkCanvas_MouseRightButtonUp;
        }

        /// <summary>
        /// Encodes each given image as BMP bytes (a null image gives null data) and puts a
        /// WarpingDX11Image built from them in place of the background element, in the same
        /// navigator canvas. The new element starts with the current Difusor value as the overlay's
        /// opacity and follows the slider from then on. ScaledImagenFondo then points to it, and
        /// ViewboxPrev is bound to its height, width and margin so the ink preview stays over it.
        /// </summary>
        public void UpdateImageForMorphing(BitmapSource mainSource, BitmapSource secondarySource)
        {
            byte[] mainData = null;
            if (mainSource != null)
            {
                using (var target = new MemoryStream())
                {
                    var encoder = new BmpBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(mainSource));
                    encoder.Save(target);
                    mainData = target.ToArray();
                }
            }
            byte[] secondaryData = null;
            if (secondarySource != null)
            {
                using (var target = new MemoryStream())
                {
                    var encoder = new BmpBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(secondarySource));
                    encoder.Save(target);
                    secondaryData = target.ToArray();
                }
            }
            // Clears both regular images and forgets the overlay settings, so later layout passes
            // place only the background.
            ScaledImagenFondo.Source = null;
            ScaledImagenSuperior.Source = null;
            _superiorImageSettings = null;

            Transform previousTransform = ScaledImagenFondo.RenderTransform;
            // The morphing element takes the background's place without its placement matrix.
            ScaledImagenFondo.RenderTransform = null;

            var remplaceCanvas = ScaledImagenFondo.Parent as Canvas;
            var previousImagenFondo = _newImagenFondo;
            _newImagenFondo = new WarpingDX11Image(mainData, secondaryData, Difusor.Value);

            _newImagenFondo.VerticalAlignment = VerticalAlignment.Top;
            _newImagenFondo.HorizontalAlignment = HorizontalAlignment.Left;
            remplaceCanvas.Children.Remove(ScaledImagenFondo);
            // Dispose nulls the element's fields, so the previous image leaves the canvas first.
            if (previousImagenFondo != null)
            {
                previousImagenFondo.Dispose();
                Difusor.ValueChanged -= Difusor_ValueChanged;
            }
            remplaceCanvas.Children.Add(_newImagenFondo);
            Difusor.ValueChanged += Difusor_ValueChanged;

            ScaledImagenFondo = _newImagenFondo;
            SetBinding(HeightProperty, ScaledImagenFondo, ViewboxPrev);
            SetBinding(WidthProperty, ScaledImagenFondo, ViewboxPrev);
            SetBinding(MarginProperty, ScaledImagenFondo, ViewboxPrev);
        }

        /// <summary>
        /// Passes a fixed 2000 to the morphing image; without one it tells the user that DirectX
        /// must be set up.
        /// </summary>
        public void Animate()
        {
            int delta = 2000;
            if (_newImagenFondo != null)
            {
                _newImagenFondo.Animate(delta);
            }
            else
            {
                CustomMessage.Show("No disponible",
                    "Debe tener DirectX configurado correctamente para poder ver la animación");
            }
        }

        /// <summary>
        /// Passes the triangle set to the morphing image; it does nothing when no morphing image
        /// exists.
        /// </summary>
        public void UpdateTriangles(WarpingDX11Image.TriangleComplex[] triangles)
        {
            if (_newImagenFondo != null)
            {
                _newImagenFondo.UpdateTriangles(triangles);
            }
        }

        /// <summary>
        /// Requires a morphing image; it is hooked only where one exists.
        /// </summary>
        private void Difusor_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            _newImagenFondo.OpacitySecondary = e.NewValue;
        }


        public event ImagenChangedHandler ImagenFondoCambiada;

        /// <summary>
        /// Raises ImagenFondoCambiada with the given properties when there are subscribers.
        /// </summary>
        private void onImagenFondoCambiada(ImagenProperties ImagenFondoProperties)
        {
            ImagenChangedHandler renderEvent = ImagenFondoCambiada;
            if (renderEvent != null) ImagenFondoCambiada(this, ImagenFondoProperties);
        }

        public event ClickOnImagenHandler ClickOnImagen;

        /// <summary>
        /// Raises ClickOnImagen with a point in ink units; inkCanvas_MouseLeftButtonUp calls it for
        /// a left press that never panned.
        /// </summary>
        private void onClickOnImagen(Point PuntoImagen)
        {
            ClickOnImagenHandler renderEvent = ClickOnImagen;
            if (renderEvent != null) ClickOnImagen(this, PuntoImagen);
        }

        public event HiddenControlHandler HiddenControl;
        public event ZoomChangedHandler ZoomChanged;

        private void onHiddenControl()
        {
            HiddenControlHandler handlerEVent = HiddenControl;
            if (HiddenControl != null) handlerEVent(this);
        }

        /// <summary>
        /// Reports the slider zoom only when it differs from the last one reported, so repeated
        /// calls with the same zoom raise the event once.
        /// </summary>
        private void OnZoomChanged()
        {
            ZoomChangedHandler handlerEVent = ZoomChanged;
            if (_previousZoom != SliderZoom.Value)
            {
                _previousZoom = SliderZoom.Value;
                if (handlerEVent != null)
                {
                    handlerEVent(this, SliderZoom.Value);
                }
            }
        }

        /// <summary>
        ///   Inicializa las imágenes
        /// </summary>
        /// <param name="ImagenFondoSource">Nueva imagen de Fondo</param>
        /// <param name="ImagenSuperiorSource">Nueva imagen superior</param>
        /// <returns>Devuelve true si todo se ejecuta correctamente</returns>
        public bool InicializarImagenes(BitmapSource ImagenFondoSource, BitmapSource ImagenSuperiorSource, IDictionary<string, double> fondoImageSettings, IDictionary<string, double> superiorImageSettings)
        {
            _superiorImageSettings = superiorImageSettings;
            _fondoImageSettings = fondoImageSettings;
            try
            {
                // Checks that the source is accessible
                double width2 = ImagenFondoSource.Width;
            }
            catch (Exception)
            {
                CustomMessage.Show("Imagen no disponible", "La imagen con la que está intentando trabajar no está disponible", MessageBoxButton.OK, CustomMessageType.Error);
                return false;
            }
            InkCanvas.Focusable = true;
            InkCanvas.IsEnabled = true;
            InkCanvas.Background = Brushes.Transparent;
            // The fade value is carried over only when an image was already shown; the first image
            // starts with the overlay hidden.
            var oldImageOpacity = 0.0;
            if (ScaledImagenFondo.Source != null)
            {
                oldImageOpacity = Difusor.Value;
            }
            // The old effect is frozen before being replaced, so it can no longer change.
            if (ImagenFondoEffects != null && !ImagenFondoEffects.IsFrozen)
            {
                ImagenFondoEffects.Freeze();
            }
            ImagenFondoEffects = new MiscEffect();

            //Takes the image source and places it in the main image control for use.
            ScaledImagenFondo.Effect = ImagenFondoEffects;
            DisposeNegativeSource();
            _previousSource = null;
            ScaledImagenFondo.Source = ImagenFondoSource;
            RenderOptions.SetBitmapScalingMode(ScaledImagenFondo, BitmapScalingMode.HighQuality);
            ChangeEffects(ImagenFondoEffects, BrilloImagen, ContrasteImagen);
            Difusor.Value = oldImageOpacity;

            if (ImagenSuperiorSource != null)
            {
                // Reading Width and PixelWidth throws for a source that cannot be read, which
                // sends the overlay to the catch below. The overlay settings are also read in this
                // block, so a null dictionary ends in the catch as well.
                try
                {
                    double width1 = ImagenSuperiorSource.Width;
                    int pixelWidth = ImagenSuperiorSource.PixelWidth;
                    ConImagenSuperior = true;
                    ScaledImagenSuperior.Source = ImagenSuperiorSource;
                    RenderOptions.SetBitmapScalingMode(ScaledImagenSuperior, BitmapScalingMode.NearestNeighbor);
                    Difusor.Minimum = 0.0;
                    Difusor.Maximum = 1;
                    Difusor.Value = oldImageOpacity;
                    //Takes Opacity Slider's value and applies it to the upper image's opacity. Essentially a fade slider.
                    var CustomBinding = new Binding("Value");
                    CustomBinding.Source = Difusor;
                    ScaledImagenSuperior.SetBinding(OpacityProperty, CustomBinding);
                    Difusorborder.Visibility = Visibility.Visible;
                    DifusorText.Visibility = Visibility.Visible;
                    // A stored "LastOpacity" wins over the carried-over fade value.
                    if (superiorImageSettings.ContainsKey("LastOpacity"))
                    {
                        Difusor.Value = superiorImageSettings["LastOpacity"];
                    }
                }
                catch
                {
                    ConImagenSuperior = false;
                }
            }
            else
            {
                ConImagenSuperior = false;

                // don't waste time and mem en difusor
                ScaledImagenSuperior.Source = null;
                Difusorborder.Visibility = Visibility.Collapsed;
                DifusorText.Visibility = Visibility.Collapsed;
            }

            MagnifierBrush.ViewboxUnits = System.Windows.Media.BrushMappingMode.RelativeToBoundingBox;
            // Righ after connecting the magnifier the zoom works OK but "thinks" it has a zoom of 1 so sometimes (rarely) the image is cetered and some times (often) not
            // The workaround makes a correct centered zoom by initial action (Starts the work centered in each new image)
            if (double.IsNaN(MagnifierBrush.Viewbox.Left) || MagnifierBrush.Viewbox.Width == 0)
            {
                MagnifierBrush.Viewbox = new Rect(0, 0, 1, 1);
            }
            AjustaNavegador();
            return true;
        }

        /// <summary>
        /// Places the background and overlay inside the navigator. It maps the four corners of each
        /// source through its stored matrix, takes the bounding box of all the corners, and picks
        /// the scale that fits the box into GridNavegador; the other axis is centered. Only the
        /// matrix offsets are scaled; the linear part stays and the element width and height are
        /// scaled instead. Because those sizes are multiplied in place, AjustaFondo must reset them
        /// to the source size before every call, as AjustaNavegador does, or the scale builds up.
        /// It needs a background source to be present.
        /// </summary>
        private void SetTransformsFromSettings()
        {
            var ScaledImagenFondoMatrix = ExtractMatrixFromSettings(_fondoImageSettings, ScaledImagenFondo);
            var ScaledImagenSuperiorMatrix = ExtractMatrixFromSettings(_superiorImageSettings, this.ScaledImagenSuperior);

            var p00 = ScaledImagenFondoMatrix.Transform(new Point(0, 0));
            var p11 = ScaledImagenFondoMatrix.Transform(new Point(ScaledImagenFondo.Source.Width, ScaledImagenFondo.Source.Height));
            var p10 = ScaledImagenFondoMatrix.Transform(new Point(ScaledImagenFondo.Source.Width, 0));
            var p01 = ScaledImagenFondoMatrix.Transform(new Point(0, ScaledImagenFondo.Source.Height));

            double[] xs, ys;

            if (ScaledImagenSuperior.Source != null)
            {
                var p00S = ScaledImagenSuperiorMatrix.Transform(new Point(0, 0));
                var p11S =
                    ScaledImagenSuperiorMatrix.Transform(new Point(ScaledImagenSuperior.Source.Width,
                        ScaledImagenSuperior.Source.Height));
                var p10S = ScaledImagenSuperiorMatrix.Transform(new Point(ScaledImagenSuperior.Source.Width, 0));
                var p01S = ScaledImagenSuperiorMatrix.Transform(new Point(0, ScaledImagenSuperior.Source.Height));


                xs = new[] {p00.X, p10.X, p01.X, p11.X, p00S.X, p10S.X, p01S.X, p11S.X};
                ys = new[] {p00.Y, p10.Y, p01.Y, p11.Y, p00S.Y, p10S.Y, p01S.Y, p11S.Y};
            }
            else
            {
                xs = new[] {p00.X, p10.X, p01.X, p11.X};
                ys = new[] {p00.Y, p10.Y, p01.Y, p11.Y};
            }

            // Force position of ScaledImagenFondo and ScaledImagenSuperior inside GridNavegador
            // It would be more straight to do this calculting with the corners in the original matrix
            var xmin = xs.Min();
            var ymin = ys.Min();
            var xmax = xs.Max();
            var ymax = ys.Max();

            var w = Math.Abs(xmax - xmin);
            var h = Math.Abs(ymax - ymin);

            double scale;
            Thickness margin;

            // The box fills the height when it is relatively taller than the navigator. For
            // example, a 400 x 200 box in a 200 x 100 navigator gives 2 against 2, so the else
            // branch uses scale 200 / 400 = 0.5, and with ymin 0 the top offset is -(100 + 0) *
            // 0.5 + 50 = 0.
            if (w/GridNavegador.Width < h/GridNavegador.Height)
            {
                scale = GridNavegador.Height/h;
                var x = -(w/2 + xmin)*scale;
                x += GridNavegador.Width/2;
                margin = new Thickness(x, -ymin*scale, 0, 0);
            }
            else
            {
                scale = GridNavegador.Width/w;
                var y = -(h/2 + ymin)*scale;
                y += GridNavegador.Height/2;
                margin = new Thickness(-xmin*scale, y, 0, 0);
            }

            ScaledImagenFondoMatrix.OffsetX *= scale;
            ScaledImagenFondoMatrix.OffsetY *= scale;
            ScaledImagenFondo.Height *= scale;
            ScaledImagenFondo.Width *= scale;
            this.ScaledImagenFondoMatrix.Matrix = ScaledImagenFondoMatrix;
            ScaledImagenFondo.Margin = margin;

            if (ScaledImagenSuperior.Source != null)
            {
                ScaledImagenSuperiorMatrix.OffsetX *= scale;
                ScaledImagenSuperiorMatrix.OffsetY *= scale;
                ScaledImagenSuperior.Height *= scale;
                ScaledImagenSuperior.Width *= scale;
                this.ScaledImagenSuperiorMatrix.Matrix = ScaledImagenSuperiorMatrix;
                // The overlay uses the background's margin so both images share one origin in the
                // navigator.
                ScaledImagenSuperior.Margin = this.ScaledImagenFondo.Margin;
            }
        }

        /// <summary>
        /// Builds the image's placement from two optional groups of keys: M11..OffsetY form the
        /// base matrix and RM11..ROffsetY a second matrix applied after it (original * shift, in
        /// WPF's row-vector convention). Each group is checked only by its first key, so a group
        /// missing any other key throws KeyNotFoundException. A null dictionary or no keys gives
        /// the identity.
        /// </summary>
        private Matrix ExtractMatrixFromSettings(IDictionary<string, double> imageSettings, Image image)
        {
            var shiftMatrix = System.Windows.Media.Matrix.Identity;
            var originalMatrix = System.Windows.Media.Matrix.Identity;
            if (imageSettings != null)
            {
                // The values are guarranted to exist because the order of calling is important
                if (imageSettings.ContainsKey("RM11"))
                {
                    shiftMatrix = new System.Windows.Media.Matrix(imageSettings["RM11"], imageSettings["RM12"],
                        imageSettings["RM21"], imageSettings["RM22"],
                        imageSettings["ROffsetX"], imageSettings["ROffsetY"]);
                }
                if (imageSettings.ContainsKey("M11"))
                {
                    originalMatrix.M11 = imageSettings["M11"];
                    originalMatrix.M12 = imageSettings["M12"];
                    originalMatrix.M21 = imageSettings["M21"];
                    originalMatrix.M22 = imageSettings["M22"];
                    originalMatrix.OffsetX = imageSettings["OffsetX"];
                    originalMatrix.OffsetY = imageSettings["OffsetY"];
                }
            }
            return originalMatrix*shiftMatrix;
        }

        /// <summary>
        /// Keyed on the cached source, since the GDI+ bitmap is created together with it in
        /// Negativize.
        /// </summary>
        private void DisposeNegativeSource()
        {
            if (_negativeSource != null)
            {
                _newBitmapNegative.Dispose();
                _negativeSource = null;
            }
        }

        /// <summary>
        ///   Setea brillo contrate e inversión de la imagen
        /// </summary>
        /// <param name="Brillo">Brillo de la imagen</param>
        /// <param name="Contraste">Contraste de la imagen</param>
        public void SetSetting(double Brillo, double Contraste, double Angulo)
        {
            BrilloImagen = Brillo;
            ContrasteImagen = Contraste;
            calibrationControl.Slider5.Value = BrilloImagen;
            calibrationControl.Slider6.Value = ContrasteImagen;
            ChangeEffects(ImagenFondoEffects, BrilloImagen, ContrasteImagen);

            RotarImagen(ABSOLUTE, (int) Angulo);
        }

        /// <summary>
        ///   No responde a movimientos del ratón ni al control
        /// </summary>
        public void FreezeImage()
        {
            Freezed = true;
        }

        /// <summary>
        ///   Responde a movimeintos del ratón
        /// </summary>
        public void UnFreezeImage()
        {
            Freezed = false;
        }

        public double GetBrillo()
        {
            return BrilloImagen;
        }

        public double GetContraste()
        {
            return ContrasteImagen;
        }

        public double GetAngulo()
        {
            return AnguloRotacion;
        }

        public void SetAngulo(int angulo)
        {
            RotarPresentacion(true, angulo);
        }

        public void SetVisibility(Visibility visibility)
        {
            this.Visibility = visibility;
        }

        public double GetInvertida()
        {
            return Invertida;
        }

        /// <summary>
        /// Maps a point in ink units to pixels of the original image. The resized size cancels out,
        /// leaving X * CurrentScaleValue * PixelWidth / GridArrayInkCanvas.Width. For a landscape
        /// image CurrentScaleValue equals the layer width divided by 170, so X = 85 on a
        /// 4000-pixel-wide image gives 85 * 4000 / 170 = 2000, the middle of the image. It needs
        /// _fondoImageSettings to hold the four size keys.
        /// </summary>
        public Point RealSizePoint(Point RelativePoint)
        {
            var TruePoint = new Point();


            double CurrentWidth = _fondoImageSettings["ResizedPixelWidth"];
            double CurrentHeight = _fondoImageSettings["ResizedPixelHeight"];
            double TrueWidth = _fondoImageSettings["PixelWidth"];
            double TrueHeight = _fondoImageSettings["PixelHeight"];

            // Transforma en relativo a tamaño inkCanvas real
            TruePoint.X = RelativePoint.X*CurrentScaleValue*(CurrentWidth/GridArrayInkCanvas.Width);
            TruePoint.Y = RelativePoint.Y*CurrentScaleValue*(CurrentHeight/GridArrayInkCanvas.Height);
            // Transforma en relativo a tamaño imagen real
            TruePoint.X *= TrueWidth/CurrentWidth;
            TruePoint.Y *= TrueHeight/CurrentHeight;
            return TruePoint;
        }

        public Point NewRealSizePoint(Point RelativePoint)
        {
            return RealSizePoint(RelativePoint);
        }

        /// <summary>
        ///   Muestra el control de rotación
        /// </summary>
        public void MostrarRotacion()
        {
            if (calibrationControl.Visibility == Visibility.Visible)
            {
                terminarRetoque(false);
            }
            rotationControl.Visibility = Visibility.Visible;
        }

        /// <summary>
        ///   Muestra el control de image Settings
        /// </summary>
        public void MostrarRetoque()
        {
            if (rotationControl.Visibility == Visibility.Visible)
            {
                terminarRotacion(false);
            }
            calibrationControl.Visibility = Visibility.Visible;
            PreviousBrilloImagen = BrilloImagen;
            PreviousContrasteImagen = ContrasteImagen;
            PreviousOpacity = ScaledImagenSuperior.Opacity;
        }

        /// <summary>
        ///   Oculta los controles de image settings y rotación
        /// </summary>
        public void OcultaControles()
        {
            if (calibrationControl.Visibility == Visibility.Visible)
            {
                terminarRetoque(false);
            }
            if (rotationControl.Visibility == Visibility.Visible)
            {
                terminarRotacion(false);
            }
        }


        public void CentraImagen()
        {
            CentraImagen(new Point(0.5, 0.5));
        }

        /// <summary>
        /// Goes through the button's Click routed event, so it does what pressing the center button
        /// does.
        /// </summary>
        public void Centrar()
        {
            BotonCentrar.RaiseEvent(new RoutedEventArgs(ToggleButton.ClickEvent));
        }

        /// <summary>
        /// Moves the Viewbox, keeping its size, so that its center lands on the given 0..1 point of
        /// the navigator. Width is used for both axes because every Viewbox set here is square
        /// (1/zoom on each side). For example, with side 0.5 and point (0.5, 0.5) the Viewbox
        /// becomes (0.25, 0.25, 0.5, 0.5).
        /// </summary>
        public void CentraImagen(Point PuntoACentrar)
        {
            Rect viewbox = MagnifierBrush.Viewbox;
            var FillPercent = PercentScreenFilled/100;
            // Establece en viewbox del canvas el centro PuntoACentrar
            MagnifierBrush.Viewbox = new Rect(PuntoACentrar.X - viewbox.Width/2, PuntoACentrar.Y - viewbox.Width/2,
                viewbox.Width, viewbox.Height);
            BorderNavegador.Visibility = Visibility.Visible;

            // Veirfica que no salga de la imágen
            VerificarSalidaImagen();
            IgualaImagenes();
        }

        /// <summary>
        /// Handles drag on the main view. Points are taken in window coordinates and rounded to
        /// whole pixels, and the step is the previous point minus the current one. A right drag
        /// started on the image zooms about the press point: moving up makes difY positive and
        /// zooms in. A left drag pans by the step divided by view size and zoom, so the image
        /// follows the pointer. For example, dragging 100 pixels right on an 800-pixel view at zoom
        /// 2 moves the Viewbox left by 100 / 800 / 2 = 0.0625. Nothing moves until the press stops
        /// counting as a click.
        /// </summary>
        private void inkCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            bool izquierda = Mouse.LeftButton.Equals(MouseButtonState.Pressed);
            bool derecha = Mouse.RightButton.Equals(MouseButtonState.Pressed);
            if (Freezed) return;

            // Ya guardo el último punto
            puntofin = Mouse.GetPosition(null);

            // Calcula distancia recorrida
            double difX = Convert.ToInt16(puntoini.X) - Convert.ToInt16(puntofin.X);
            double difY = Convert.ToInt16(puntoini.Y) - Convert.ToInt16(puntofin.Y);

            if (izquierda || derecha)
            {
                if (!Isclicking)
                {
                    if (derecha && PressedRightOnImage)
                    {
                        // Zooms with right mouse button pressed is:
                        // just zoom centered in the initial point (no spatial relation),
                        // faster than just mouse wheel
                        var Referencia = new Point(ReferencePoint.X/CanvasVisualizacion.ActualWidth,
                            ReferencePoint.Y/CanvasVisualizacion.ActualHeight);
                        CambiarZoom(ZoomValue + difY/MouseZoomRatio, Referencia);
                    }
                    else if (izquierda && PressedLeftOnImage)
                    {
                        // Move the viewbox
                        MoverImagen(difX/CanvasVisualizacion.ActualWidth/ZoomValue,
                            difY/CanvasVisualizacion.ActualHeight/ZoomValue);
                        MovedImage = true;
                        Cursor = Cursors.ScrollAll;
                    }
                }
                else if (Math.Abs(difX) + Math.Abs(difY) > MinForClick)
                {
                    Isclicking = false;
                }
            }
            else
            {
                Cursor = _crossCursor;
            }
            // Kept for the next event, so each step is relative to the previous one and not to the
            // press.
            puntoini.X = puntofin.X;
            puntoini.Y = puntofin.Y;
        }

        /// <summary>
        /// Starts a possible click or pan. Capturing on CanvasVisualizacion keeps the moves coming
        /// when the pointer leaves the canvas or a child layer.
        /// </summary>
        private void inkCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Radio canvas desde sólo Main (evita otros cálculos innecesarios sobre el resto de canvas)
            if (Freezed) return;
            Isclicking = true;
            puntoini = Mouse.GetPosition(null);
            Mouse.Capture(CanvasVisualizacion);
            PressedLeftOnImage = true;
            MovedImage = false;
        }

        /// <summary>
        /// Turns hit testing back on for the children of inkCanvas and ends the capture. A press
        /// that never panned counts as a click: its position in inkCanvas, divided by
        /// CurrentScaleValue, is sent through ClickOnImagen.
        /// </summary>
        private void inkCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Freezed) return;
            foreach (object o in inkCanvas.Children)
            {
                if (o != sender)
                {
                    (o as UIElement).IsHitTestVisible = true;
                }
            }

            Mouse.Capture(null);
            Cursor = _crossCursor;
            if (!MovedImage && PressedLeftOnImage)
            {
                Point PointInImage = Mouse.GetPosition(inkCanvas);
                PointInImage.X /= CurrentScaleValue;
                PointInImage.Y /= CurrentScaleValue;
                onClickOnImagen(PointInImage);
            }
            PressedLeftOnImage = false;
        }

        /// <summary>
        /// Records the press point both in window coordinates, for the step, and in view
        /// coordinates, as the fixed zoom anchor, and shows the vertical scroll cursor.
        /// </summary>
        private void inkCanvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // ref point for rigth click zooming).
            // Radio canvas desde sólo Main.
            if (Freezed) return;
            puntoini = Mouse.GetPosition(null);
            ReferencePoint = Mouse.GetPosition(CanvasVisualizacion);
            Isclicking = true;
            Mouse.Capture(CanvasVisualizacion);
            PressedRightOnImage = true;
            Cursor = Cursors.ScrollNS;
        }

        private void inkCanvas_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Freezed) return;
            Isclicking = false;
            Mouse.Capture(null);
            PressedRightOnImage = false;
            Cursor = _crossCursor;
            Isclicking = false;
        }

        // Intercambiar grid por canvas (queda mejor)
        private void GridNavegador_MouseMove(object sender, MouseEventArgs e)
        {
            if (Freezed) return;
            bool izquierda = Mouse.LeftButton.Equals(MouseButtonState.Pressed);
            bool derecha = Mouse.RightButton.Equals(MouseButtonState.Pressed);
            // Ya guardo el último punto
            puntofin = Mouse.GetPosition(null);

            // Calcula distancia recorrida
            double difX = Convert.ToInt16(puntoini.X) - Convert.ToInt16(puntofin.X);
            double difY = Convert.ToInt16(puntoini.Y) - Convert.ToInt16(puntofin.Y);
            if (izquierda && PressedLeftOnNavigator)
            {
                ReferencePoint = Mouse.GetPosition(NavegadorGrid);

                // The green frame's margins are in NavegadorGrid coordinates, so the pointer is
                // read in that grid too.
                if (ReferencePoint.X > BorderNavegador.Margin.Left &&
                    ReferencePoint.Y > BorderNavegador.Margin.Top &&
                    ReferencePoint.X < BorderNavegador.Margin.Left + BorderNavegador.ActualWidth &&
                    ReferencePoint.Y < BorderNavegador.Margin.Top + BorderNavegador.ActualHeight)
                {
                    if (!Isclicking)
                    {
                        MoverImagen(-difX/GridNavegador.ActualWidth, -difY/GridNavegador.ActualHeight);
                        MovedNavigator = true;
                        puntoini.X = puntofin.X;
                        puntoini.Y = puntofin.Y;
                    }
                    else if (Math.Abs(difX) + Math.Abs(difY) > MinForClick)
                    {
                        Isclicking = false;
                    }
                }
            }
            else
            {
                Mouse.Capture(null);
                PressedLeftOnNavigator = false;
                MovedNavigator = false;
            }
        }

        // Intercambiar grid por canvas (queda mejor)
        private void GridNavegador_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            puntoini = Mouse.GetPosition(null);
            Isclicking = true;
            ReferencePoint = Mouse.GetPosition(GridNavegador);
            Mouse.Capture(GridNavegador);
            PressedLeftOnNavigator = true;
            MovedNavigator = false;
        }

        /// <summary>
        /// Converts the release point to a 0..1 fraction of the navigator and, if the press did not
        /// pan, centers the main view on it.
        /// </summary>
        private void GridNavegador_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Freezed) return;
            ReferencePoint = Mouse.GetPosition(GridNavegador);
            ReferencePoint.X /= GridNavegador.ActualWidth;
            ReferencePoint.Y /= GridNavegador.ActualHeight;

            Mouse.Capture(null);
            PressedLeftOnNavigator = false;

            if (!MovedNavigator)
            {
                CentraImagen(ReferencePoint);
            }
        }

        #endregion

        #region ORDENES MODIFICAN MAGNIFY

        /// <summary>
        /// Ignores slider changes made by code, changes while frozen, and values that did not
        /// change; a user change zooms about the view center.
        /// </summary>
        private void SliderZoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if ((e.NewValue == e.OldValue || ChangeZoomOnCode) || Freezed) return;
            CambiarZoomCentroImagen();
        }

        private void CambiarZoomCentroImagen()
        {
            var PReferencia = new Point(0.5, 0.5);
            CambiarZoom(SliderZoom.Value, PReferencia);
        }

        #endregion

        #region Sobre el tamaño de la pantalla

        private void on_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AjustaNavegador();
        }

        /// <summary>
        /// Fits the navigator thumbnail to the aspect of the main view inside its bordered
        /// container, leaving room for the border. For example, an inner area of 210 x 158 with a
        /// main view of 1000 x 500 (aspect 2 against 1.33) gives a 210 x 105 thumbnail. Then it
        /// places the images and sizes the ink layer so that, at zoom 1, it covers the image as
        /// shown in the main view. Finally it syncs the zoom and realigns the layers. It stops
        /// before any division when the container has no height yet, and after the resize when
        /// there is no background.
        /// </summary>
        private void AjustaNavegador()
        {
            var contenedor = (Border) GridNavegador.Parent;
            // Detiene el ajuste si no hay imágen (si no, erra al dividir por cero en la siguiente instrucción)
            if (contenedor.ActualHeight == 0) return;
            if (contenedor.ActualWidth/contenedor.ActualHeight < GridNavigation.ActualWidth/GridNavigation.ActualHeight)
            {
                GridNavegador.Width = contenedor.ActualWidth - contenedor.BorderThickness.Left - contenedor.BorderThickness.Right;
                GridNavegador.Height = GridNavegador.Width* GridNavigation.ActualHeight/GridNavigation.ActualWidth;
            }
            else
            {
                GridNavegador.Height = contenedor.ActualHeight - contenedor.BorderThickness.Top - contenedor.BorderThickness.Bottom;
                GridNavegador.Width = GridNavegador.Height* GridNavigation.ActualWidth/GridNavigation.ActualHeight;
            }

            // Navigation - Grid
            AjustaFondo(ScaledImagenFondo);
            AjustaFondo(ScaledImagenSuperior);

            if (ScaledImagenFondo.Source == null) return;
            SetTransformsFromSettings();
            // InkCanvas
            if (ScaledImagenFondo.Source.Width > ScaledImagenFondo.Source.Height)
            {
                // Determine main image size = canvas
                GridArrayInkCanvas.Width = GridNavigation.ActualWidth*(ScaledImagenFondo.Width/GridNavegador.Width);
                GridArrayInkCanvas.Height = GridArrayInkCanvas.Width*ScaledImagenFondo.Source.Height/ScaledImagenFondo.Source.Width;
                CurrentScaleValue = GridArrayInkCanvas.Width/InkCanvasLongSide;
            }
            else
            {
                GridArrayInkCanvas.Height = GridNavigation.ActualHeight*(ScaledImagenFondo.Height/GridNavegador.Height);
                GridArrayInkCanvas.Width = GridArrayInkCanvas.Height*ScaledImagenFondo.Source.Width/ScaledImagenFondo.Source.Height;
                CurrentScaleValue = GridArrayInkCanvas.Height/InkCanvasLongSide;
            }
            // Por alguna extraña razón a veces actualiza el zoom y a veces no. Esto es para que lo actualice siempre (por si acaso)
            ChangeZoomOnCode = true;
            double zoomActual = SliderZoom.Value;
            SliderZoom.Value += 0.0001;
            SliderZoom.Value = zoomActual;
            ChangeZoomOnCode = false;
            // newZoom is a temporal hack workaroun due to the lack off receiving notifications when ScaledImagenFondo resizes in a Viewbox and must bbe transmited by this way
            SetValue(ZoomProperty, SliderZoom.Value);
            IgualaImagenes();
        }

        /// <summary>
        /// Moves the ink layers so they match what the brush shows. The offset is the image's left
        /// margin in the navigator minus the Viewbox left, both in navigator pixels, scaled to the
        /// view's width and then by the zoom. For example, margin 0, Viewbox left 0.25, an
        /// 800-pixel view and zoom 2 give -0.25 * 800 * 2 = -400, so the layer is shifted 400
        /// pixels left at twice its size. The same is done for Y, and then the navigator frame is
        /// moved.
        /// </summary>
        private void IgualaImagenes()
        {
            // Prveiously there as a big error computing the zoom refference by halves, now problem is solved
            double inkCanvasX = (ScaledImagenFondo.Margin.Left - MagnifierBrush.Viewbox.Left*GridNavegador.Width)/
                                GridNavegador.Width*
                                CanvasVisualizacion.ActualWidth;
            double inkCanvasY = (ScaledImagenFondo.Margin.Top - MagnifierBrush.Viewbox.Top*GridNavegador.Height)/
                                GridNavegador.Height*
                                CanvasVisualizacion.ActualHeight;
            inkCanvasTranslate.X = inkCanvasX*ZoomValue;
            inkCanvasTranslate.Y = inkCanvasY*ZoomValue;
            inkCanvasScale.ScaleX = ZoomValue;
            inkCanvasScale.ScaleY = ZoomValue;
            AdjustBorderNavegadorViewer();
        }

        private void RotarPresentacion(bool AbsolutoORelativo, int grados)
        {
            IgualaImagenes();
        }

        private void RotarImagen(bool AbsolutoORelativo, int grados)
        {
        }

        /// <summary>
        /// Zooms about the center of the current view.
        /// </summary>
        private void CambiarZoom(double escala)
        {
            var PReferencia = new Point(0.5, 0.5);
            CambiarZoom(escala, PReferencia);
        }
        /// <summary>
        /// This functions changes de magnifier brush zoom and fix the bug in this changes.
        /// From a RAW analisis it must be clear that the magnifier brush works with proportions and prepor proportion ot be changed
        /// </summary>
        /// <param name="escala"></param>
        private void CambiarZoom(double escala, Point PReferencia)
        {
            if (escala < MinScaleFactor)
            {
                escala = MinScaleFactor;
            }
            if (escala > MaxScaleFactor)
            {
                escala = MaxScaleFactor;
            }
            // SETS THE ZOOM

            // Holds on the old zoom
            double oldMagnfy = 1/MagnifierBrush.Viewbox.Width;
            // calculates according the new zoom and the wrong magnify value 
            double newCordinate = escala/oldMagnfy;

            // Punto referencia dentro del ámbito del viewbox en valor de coordenadas viewbox
            var PViewbox = new Point((MagnifierBrush.Viewbox.Right - MagnifierBrush.Viewbox.Left)*PReferencia.X,
                (MagnifierBrush.Viewbox.Bottom - MagnifierBrush.Viewbox.Top)*PReferencia.Y);

            // Añade referencia del viewbox, como es "absoluto" funciona en el zoom de la ventana de referencia
            PViewbox.X = PViewbox.X + MagnifierBrush.Viewbox.Left;
            PViewbox.Y = PViewbox.Y + MagnifierBrush.Viewbox.Top;

            // CORRECT SOLUTION OF THE GENERATED BUG *New"relation between how brush works and how we works as a relation between points
            // Calculate the real point in image coordenates
            // set the new coordinte
            // Back to the brush coordinates using the new Zoom
            double newLeft = PViewbox.X - (PViewbox.X - MagnifierBrush.Viewbox.Left)/newCordinate;
            double newTop = PViewbox.Y - (PViewbox.Y - MagnifierBrush.Viewbox.Top)/newCordinate;

            // Width and height are both 1/escala, which keeps every Viewbox square; CentraImagen
            // depends on that.
            MagnifierBrush.Viewbox = new Rect(newLeft, newTop, 1/escala, 1/escala);

            // ESTA PARTE ES PARA EVITAR LOS ERRORES ANTIGUOS
            // Vuelve a calcular el escalado en la siguiente llamada a mousemove
            ChangeZoomOnCode = true;
            SliderZoom.Value = escala;
            ChangeZoomOnCode = false;

            // Verifica que el tamaño mínimo cubre la ventana
            VerificarSalidaImagen();
            // Ajusta el resto de ventanas
            IgualaImagenes();
            OnZoomChanged();
            // Goes through the ZoomValue setter: the value is equal, so it only copies the zoom to
            // ZoomProperty, whose callback then returns because nothing changed.
            ZoomValue = ZoomValue;
        }

        /// <summary>
        /// Turns the Viewbox into margins for the green frame, adding half of the space
        /// NavegadorGrid has around the centered thumbnail. For example, a 212-pixel grid around a
        /// 200-pixel thumbnail gives 6; with Viewbox (0.25, _, 0.5, _) the left margin is 6 + 50 =
        /// 56 and the right margin is 6 + (1 - 0.75) * 200 = 56.
        /// </summary>
        private void AdjustBorderNavegadorViewer()
        {
            double margenX = (NavegadorGrid.ActualWidth - GridNavegador.ActualWidth)/2;
            double margenY = (NavegadorGrid.ActualHeight - GridNavegador.ActualHeight)/2;
            // Mueve el borde verde
            double Left = margenX + MagnifierBrush.Viewbox.Left*GridNavegador.ActualWidth;
            double Top = margenY + MagnifierBrush.Viewbox.Top*GridNavegador.ActualHeight;
            double Right = margenX + (1 - MagnifierBrush.Viewbox.Right)*GridNavegador.ActualWidth;
            double Bottom = margenY + (1 - MagnifierBrush.Viewbox.Bottom)*GridNavegador.ActualHeight;
            BorderNavegador.Margin = new Thickness(Left, Top, Right, Bottom);
            BorderNavegador.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Shifts the Viewbox by fractions of the navigator, keeping its size, and realigns the
        /// layers; nothing keeps the result within the image.
        /// </summary>
        private void MoverImagen(double X, double Y)
        {
            Rect viewbox = MagnifierBrush.Viewbox;
            MagnifierBrush.Viewbox = new Rect(viewbox.Left + X, viewbox.Top + Y, viewbox.Width, viewbox.Height);
            IgualaImagenes();
        }

        private void VerificarSalidaImagen()
        {
            double ActualWidth1 = GridNavegador.ActualWidth/1.1111111111111112;
            double ActualHeight1 = GridNavegador.ActualHeight/1.1111111111111112;
            // Limites respecto a la imagen REAL (en la complicada tienen que añadirse los márgenes)
            double limiteHorizontal = (GridNavegador.ActualWidth - ScaledImagenFondo.ActualWidth)/2;
            double limiteVertical = (GridNavegador.ActualHeight - ScaledImagenFondo.ActualHeight)/2;
            Rect viewbox = MagnifierBrush.Viewbox;
        }

        /// <summary>
        /// Copies the two values onto the pixel effect; its limits are those of the calibration
        /// sliders (-1..1).
        /// </summary>
        private static void ChangeEffects(MiscEffect effectsToChange, double brillo, double contraste)
        {
            effectsToChange.Brightness = brillo;
            effectsToChange.Contrast = contraste;
        }

        /// <summary>
        /// Gives the element the size of its source in device-independent units, ignoring any
        /// error; an element with no source is left as it is.
        /// </summary>
        private void AjustaFondo(Image imageToAdjust)
        {
            try
            {
                if (imageToAdjust.Source != null)
                {
                    imageToAdjust.Width = imageToAdjust.Source.Width;
                    imageToAdjust.Height = imageToAdjust.Source.Height;
                }
            }
            catch {}
        }

        /// <summary>
        /// Fits an image inside its parent Grid, keeping its aspect: it fills the width when the
        /// image is relatively wider than the grid, otherwise the height. Any error, such as a
        /// parent that is not a Grid, is ignored.
        /// </summary>
        private static void AjustaImagenNavegador(Image imageToAdjust)
        {
            try
            {
                if (((Grid) imageToAdjust.Parent).Width/((Grid) imageToAdjust.Parent).Height <
                    imageToAdjust.Source.Width/imageToAdjust.Source.Height)
                {
                    imageToAdjust.Width = ((Grid) imageToAdjust.Parent).Width;
                    imageToAdjust.Height = imageToAdjust.Width*
                                           imageToAdjust.Source.Height/imageToAdjust.Source.Width;
                }
                else
                {
                    imageToAdjust.Height = ((Grid) imageToAdjust.Parent).Height;
                    imageToAdjust.Width = imageToAdjust.Height*
                                          imageToAdjust.Source.Width/imageToAdjust.Source.Height;
                }
                imageToAdjust.Stretch = Stretch.Uniform;
            }
            catch {}
        }

        private void buttonUp_Click(object sender, RoutedEventArgs e)
        {
            RotarPresentacion(ABSOLUTE, 0);
        }

        private void buttonDown_Click(object sender, RoutedEventArgs e)
        {
            RotarPresentacion(ABSOLUTE, 180);
        }

        private void buttonRight_Click(object sender, RoutedEventArgs e)
        {
            RotarPresentacion(ABSOLUTE, 90);
        }

        private void buttonLeft_Click(object sender, RoutedEventArgs e)
        {
            RotarPresentacion(ABSOLUTE, 270);
        }

        private void buttonVolteoRight_Click(object sender, RoutedEventArgs e)
        {
            RotarPresentacion(RELATIVE, 90);
        }

        private void buttonVolteoLeft_Click(object sender, RoutedEventArgs e)
        {
            RotarPresentacion(RELATIVE, -90);
        }

        private void buttonAceptarRotation_Click(object sender, RoutedEventArgs e)
        {
            terminarRotacion(true);
        }

        private void buttonCancelarRotation_Click(object sender, RoutedEventArgs e)
        {
            terminarRotacion(false);
        }

        /// <summary>
        /// Hides the rotation panel and raises HiddenControl; accept and cancel both end here.
        /// </summary>
        private void terminarRotacion(bool Aceptado)
        {
            RotarPresentacion(ABSOLUTE, 0);
            rotationControl.Visibility = Visibility.Hidden;
            onHiddenControl();
        }

        private void buttonAceptarBright_Click(object sender, RoutedEventArgs e)
        {
            terminarRetoque(true);
        }

        private void buttonCancelarBright_Click(object sender, RoutedEventArgs e)
        {
            terminarRetoque(false);
        }

        /// <summary>
        /// On cancel, writes back the brightness and contrast recorded by MostrarRetoque; writing
        /// the sliders raises ImagePropertiesChange, which reapplies the effect. The fade slider
        /// returns to its recorded value whether the change is accepted or cancelled.
        /// </summary>
        private void terminarRetoque(bool Aceptado)
        {
            if (!Aceptado)
            {
                // Recupera los valores previos
                BrilloImagen = PreviousBrilloImagen;
                calibrationControl.Slider5.Value = BrilloImagen;
                ContrasteImagen = PreviousContrasteImagen;
                calibrationControl.Slider6.Value = ContrasteImagen;
            }
            Difusor.Value = PreviousOpacity;
            calibrationControl.Visibility = Visibility.Hidden;
            onHiddenControl();
        }

        /// <summary>
        /// Reads both sliders, not only the one that changed, so the effect always shows the pair
        /// of current values.
        /// </summary>
        private void ImagePropertiesChange(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            BrilloImagen = calibrationControl.Slider5.Value;
            ContrasteImagen = calibrationControl.Slider6.Value;
            ChangeEffects(ImagenFondoEffects, BrilloImagen, ContrasteImagen);
        }

        public double Zoom
        {
            get { return (double) GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

        /// <summary>
        /// Reads the slider. Writing a different value runs the full zoom about the center; any
        /// write then copies the value to ZoomProperty.
        /// </summary>
        public double ZoomValue
        {
            get { return SliderZoom.Value; }
            set
            {
                if (value != ZoomValue)
                {
                    // Realiza los cálculos
                    CambiarZoom(value);
                }
                SetValue(ZoomProperty, value);
            }
        }

        /// <summary>
        /// Handles writes to Zoom from outside. It returns when the value already matches the
        /// slider, which is what stops the loop with the ZoomValue setter. Otherwise it switches
        /// off hit testing on the collected elements while the zoom is applied and then switches it
        /// back on.
        /// </summary>
        static void _onZoomChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            var control = (NavigationControl) obj;
            //If the value is the same we don't do anything
            if (control.ZoomValue == (double) arg.NewValue) return;
            var responders = GetList<FrameworkElement>(control);
            foreach (FrameworkElement element in responders)
                element.IsHitTestVisible = false;

            control.ZoomValue = (double) arg.NewValue; //update Viewbox
            foreach (FrameworkElement element in responders)
                element.IsHitTestVisible = true;
        }

        /// <summary>
        /// Collects the T elements that are children of the Canvas children of the grid named grid.
        /// </summary>
        private static List<T> GetList<T>(NavigationControl naviagtionControl)
        {
            return naviagtionControl.grid.Children.OfType<Canvas>()
                .SelectMany(inkCanvas => inkCanvas.Children.OfType<T>())
                .ToList();
        }

        /// <summary>
        /// Shows or collapses the panel with the navigator and zoom controls.
        /// </summary>
        private void BotonZoom_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (NavedorOcultar.Visibility == Visibility.Collapsed)
            {
                NavedorOcultar.Visibility = Visibility.Visible;
            }
            else
            {
                NavedorOcultar.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Pointer position in the first ink layer multiplied by CurrentScaleValue.
        /// </summary>
        public Point GetPoistion()
        {
            Point punto = Mouse.GetPosition(InkCanvas);
            punto.X *= CurrentScaleValue;
            punto.Y *= CurrentScaleValue;
            return punto;
        }

        /// <summary>
        /// The current fade value, which is also the overlay's opacity through its binding.
        /// </summary>
        public double GetOpacity()
        {
            return Difusor.Value;
        }

        private Point point;
        /// <summary>
        /// Starts dragging the calibration panel, storing the pointer in the panel's own
        /// coordinates and capturing the mouse so the drag continues outside it.
        /// </summary>
        private void calibrationControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            draggincClibrationControl = true;
            point = Mouse.GetPosition(calibrationControl);
            Mouse.Capture(calibrationControl);
        }

        /// <summary>
        /// Adds the pointer movement, measured relative to the panel, to the panel's
        /// TranslateTransform, then measures again after the move so the next step starts from the
        /// new spot.
        /// </summary>
        private void calibrationControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (draggincClibrationControl)
            {
                TranslateTransform TranslateSetControl = calibrationControl.RenderTransform as TranslateTransform;

                double yadjust = TranslateSetControl.Y + Mouse.GetPosition(calibrationControl).Y - point.Y;
                TranslateSetControl.Y = yadjust;
                double xadjust = TranslateSetControl.X + Mouse.GetPosition(calibrationControl).X - point.X;
                TranslateSetControl.X = xadjust;
                point = Mouse.GetPosition(calibrationControl);
            }
        }

        private void calibrationControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            draggincClibrationControl = false;
            Mouse.Capture(null);
        }

        #endregion

        /// <summary>
        /// Signature of ImagenFondoCambiada, which passes the background's properties.
        /// </summary>
        public delegate void ImagenChangedHandler(object sender, ImagenProperties ImagenFondoProperties);

        /// <summary>
        /// Signature of ClickOnImagen; the point is in ink units.
        /// </summary>
        public delegate void ClickOnImagenHandler(object sender, Point PuntoImagen);

        public delegate void HiddenControlHandler(object sender);

        /// <summary>
        /// Signature of ZoomChanged; zoomScale is the slider value, between 0.25 and 8.
        /// </summary>
        public delegate void ZoomChangedHandler(object sender, double zoomScale);
    }
}

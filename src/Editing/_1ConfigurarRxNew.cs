/*
 * Lets the user set the main X-ray's date and dpi, and sends the brightness, invert, negative and
 * rotate buttons to the controller. Manual calibration fills the editor's shared action popup with
 * a _1ActionControl, hides the editor's own navigator and inserts a private NavigationControl that
 * shows the main image's original bitmap. Two clicks on that navigator place red markers. The
 * distance typed in millimetres, confirmed with the popup's accept button or Enter, turns the
 * markers' pixel separation into dpi, which is written into the dpi box, whose change handler
 * stores it on the image. Cancel, a successful accept and Dispose all remove the temporary
 * navigator and reset the point state.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Zenvidor.Panacea.Gioconda.Commons;
using System.Windows.Controls.Primitives;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using System.Windows.Ink;


namespace Zenvidor.Panacea.Gioconda.Editing
{
    /// <summary>
    /// Paso com calibração da imagem no estudio. Poderemos seleccionar la forma de calibrar la imagem.
    /// </summary>
    public partial class _1ConfigurarRx : UserControl, IDisposable
    {

        #region Variables
        // Página del estudio y controlador de las acciones
        private EdEstudio _menuEdEstudio;
        /// <summary>
        /// Supplies the study whose main image sizes and bitmap feed the calibration navigator, and
        /// receives the image-adjustment button actions.
        /// </summary>
        private CephalometryControlador _controlador;
        /// <summary>
        /// Set once DisposeObject has run, so a second Dispose or a later finalizer does nothing.
        /// </summary>
        private bool _disposed;

        // Pulgadas por milímetro
        private const double InchFormm = 0.0393700787;

        private Cursor CursorAnterior;
        private bool PuntoPulsado;

        // variables que nos dicen en que parte del proceso estamos
        private bool introducidoPunto2;
        /// <summary>
        /// While a session waits for clicks, exactly one of introduciendoPunto1 and
        /// introduciendoPunto2 is true; with both false, navigator clicks are ignored.
        /// introducidoPunto2 becomes true after the second click and is the only flag
        /// AceptadoCalibracionManual checks.
        /// </summary>
        private bool introduciendoPunto1;
        private bool introduciendoPunto2;

        // Puntos de calibración
        private DistinctivePointEntity _calibracion1;
        /// <summary>
        /// Both markers live until RestauraMetePuntos disposes them or a new click replaces them;
        /// their positions are read only when the calibration is accepted.
        /// </summary>
        private DistinctivePointEntity _calibracion2;

        // Navegador de la imagen para calibrar
        private NavigationControl _navigationControlForCalibrate;

        // Control del popup de calibración manual
        private _1ActionControl _1ActionControl = new _1ActionControl();

        /// <summary>
        /// Red marks a point still pending and green one already placed, in the popup's status
        /// texts.
        /// </summary>
        private readonly Brush brushRojo = Brushes.Red;
        private readonly Brush brushVerde = new SolidColorBrush(Color.FromArgb(255, 20, 137, 82));

        /// <summary>
        /// Reset to 1 at the start of every session and raised after each second point, so it sets
        /// the number shown in the status texts.
        /// </summary>
        private int ContadorMedidas = 1;
        #endregion

        #region Constructor/Destroyer
        /// <summary>
        /// Constructor por defecto
        /// </summary>
        public _1ConfigurarRx()
        {
            // Builds only the markup; no study is read and no handler is attached, so the buttons
            // here do nothing.
            InitializeComponent();
        }

        /// <summary>
        /// Constructor de esta clase
        /// </summary>
        /// <param name="menuEdEstudio">La página de este estudio</param>
        /// <param name="controlador">El controlador de las acciones.</param>
        public _1ConfigurarRx(EdEstudio menuEdEstudio, CephalometryControlador controlador)
        {
            // Inicializamos
            InitializeComponent();

            // Inicializamos las variables comunes a todas las funciones
            _menuEdEstudio = menuEdEstudio;
            _controlador = controlador;

            //Inicializamos el control de fecha
            FechaRx.SelectedDate = _menuEdEstudio.ActualStudy.MainImageDate;
            // The date box starts from the study's main image date, and ChangedFechaRx writes
            // every later change back to the study.
            FechaRx.ChangedDate += ChangedFechaRx;

            // Asignamos eventos
            botonCalibrarManual.Click += botonCalibrarManual_Click;
            textboxDpi.TextChanged += textboxDpi_TextChanged;
            // A stored Dpi of exactly 0 leaves the box empty (null) instead of showing 0; any
            // other value is shown as it is.
            textboxDpi.DoubleValue = (_menuEdEstudio.ActualStudy.GetMainImage().Dpi != 0.0D ? _menuEdEstudio.ActualStudy.GetMainImage().Dpi : (double?)null);
            botonRotar.Click += botonRotar_Click;
            botonNegativo.Click += botonNegativo_Click;
            botonInvertir.Click += botonInvertir_Click;
            botonBrillo.Click += botonBrillo_Click;

            // Calibración manual
            this._1ActionControl.botonAceptar.Click += botonAceptar_Click;
            this._1ActionControl.textBoxDistancia.KeyDown += textmm_KeyDown;


            botonRotar.Visibility = System.Windows.Visibility.Hidden;    // Habilitar esta función para rotar.
        }


        /// <summary>
        /// Cuando pulsamos el botón de brillo y contraste
        /// </summary>
        void botonBrillo_Click(object sender, RoutedEventArgs e)
        {
            // The toggle is unchecked at once so it never stays pressed; the work is left to the
            // controller's BrilloContraste action.
            botonBrillo.IsChecked = false;
            _controlador.ButtonClick(ButtonId.BrilloContraste);
        }

        /// <summary>
        /// Cuando pulsamos el botón de invertir imagen
        /// </summary>
        void botonInvertir_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as brightness: unchecked at once, then Invertir is sent to the
            // controller.
            botonInvertir.IsChecked = false;
            _controlador.ButtonClick(ButtonId.Invertir);
        }

        /// <summary>
        /// Cuando pulsamos el botón de negativo
        /// </summary>
        void botonNegativo_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other image buttons, this toggle is not reset, so it keeps whatever
            // checked state the click gave it.
            _controlador.ButtonClick(ButtonId.Negativo);
        }

        /// <summary>
        /// Cuando pulsamos el botón de rotar imagen
        /// </summary>
        void botonRotar_Click(object sender, RoutedEventArgs e)
        {
            // Unchecked and forwarded like the others; the constructor hides this button.
            botonRotar.IsChecked = false;
            _controlador.ButtonClick(ButtonId.Rotar);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Cuando se cambie la caja del Dpi
        /// </summary>
        void textboxDpi_TextChanged(object sender, EventArgs e)
        {
            // Si el texto se convierte en double, operamos 
            if (textboxDpi.DoubleValue != null)
            {
                // While DoubleValue is null the image keeps its last RightDpi; otherwise the
                // parsed value replaces it. Calibration results also arrive here, because
                // AceptadoCalibracionManual writes them into this box.
                _menuEdEstudio.ActualStudy.GetMainImage().RightDpi = textboxDpi.DoubleValue.GetValueOrDefault();
            }
            
        }


        /// <summary>
        /// Comenzamos la calibración manual
        /// </summary>
        void botonCalibrarManual_Click(object sender, RoutedEventArgs e)
        {
            // Clears any earlier session first: it drops old markers, removes an old navigator and
            // unchecks the button. The button is checked again at the end of this handler, so the
            // reset must run before that.
            RestauraMetePuntos();
            // The popup belongs to the editor page and is shared, so its header, step text and
            // content are overwritten on every start.
            _menuEdEstudio.CurrentActionPopup.Header.Text = "Calibración manual";        
            _menuEdEstudio.CurrentActionPopup.StepDescription.Text = "";
            _menuEdEstudio.CurrentActionPopup.BorderCustomControl.Child = this._1ActionControl;
            _menuEdEstudio.CurrentActionPopup.ShowIn(_menuEdEstudio);
            // Attached on every start and detached on accept, cancel and Dispose, so one
            // subscription is live per session.
            _menuEdEstudio.CurrentActionPopup.CancelButton.Click -= botonCancelar_Click;
            _menuEdEstudio.CurrentActionPopup.CancelButton.Click += botonCancelar_Click;
            // Arms the click state machine, so the next click on the navigator places point 1.
            introduciendoPunto1 = true;
            CreateAndConfigureNewNavigationControl();
            botonCalibrarManual.IsChecked = true;
            
        }

        /// <summary>
        /// Cuando hemos cambiado la fecha de la imagen
        /// </summary>
        private void ChangedFechaRx(DateTime dateTime)
        {
            _menuEdEstudio.ActualStudy.MainImageDate = dateTime;
        }

        //Crea un navegador de la imagen
        private void CreateAndConfigureNewNavigationControl()
        {
            // Only one calibration navigator exists at a time; once
            // DeleteNewNavigatoinControlIfNeeded nulls the field, the next call builds a fresh
            // one.
            if (_navigationControlForCalibrate == null)
            {

                // Creamos el new navigation control.
                _navigationControlForCalibrate = new NavigationControl();

                // Pasamos las imagenes al nav control.
                ImageSettingsDictionary isd = new ImageSettingsDictionary();

                // Le pasamos las propiedades necesarias
                isd["ResizedPixelWidth"] = _controlador.Study.GetMainImage().ImageSettings["ResizedPixelWidth"];
                // Only these four size entries are copied from the main image's settings; the
                // navigator gets no other settings.
                isd["ResizedPixelHeight"] = _controlador.Study.GetMainImage().ImageSettings["ResizedPixelHeight"];
                isd["PixelWidth"] = _controlador.Study.GetMainImage().ImageSettings["PixelWidth"];
                // After the sizes, the original bitmap is loaded, the editor's own navigator is
                // hidden and this one is inserted at index 0 of NavegadorYFlotantes, so later
                // children of that panel are drawn over it.
                isd["PixelHeight"] = _controlador.Study.GetMainImage().ImageSettings["PixelHeight"];

                // Le pasamos las imagenes
                _navigationControlForCalibrate.InicializarImagenes(_controlador.Study.GetMainImage().GetOriginalBitmap(), null, isd, null);

                // Establecemos la visibilidad del nav control
                _menuEdEstudio.controlNavigation.Visibility = Visibility.Hidden;

                // Inserta el control navegador en el panel de navegación y flotantes
                _menuEdEstudio.NavegadorYFlotantes.Children.Insert(0, _navigationControlForCalibrate);

                // Establece los eventos
                _navigationControlForCalibrate.ClickOnImagen += _navigationControlForCalibrate_ClickOnImagen;
            }
        }



        //Elimina un navegador sólo si existe previamente.
        private void DeleteNewNavigatoinControlIfNeeded()
        {
            // Undoes CreateAndConfigureNewNavigationControl: it shows the editor's navigator
            // again, removes this one, clears what is drawn on its ink canvas, detaches the click
            // handler and disposes it. Nulling the field lets the next session build a new
            // navigator.
            if (_navigationControlForCalibrate != null)
            {
                _menuEdEstudio.controlNavigation.Visibility = Visibility.Visible;
                _menuEdEstudio.NavegadorYFlotantes.Children.Remove(_navigationControlForCalibrate);
                _navigationControlForCalibrate.InkCanvas.Children.Clear();
                _navigationControlForCalibrate.ClickOnImagen -= _navigationControlForCalibrate_ClickOnImagen;
                _navigationControlForCalibrate.Dispose();
                _navigationControlForCalibrate = null;
            }
        }


        //-----------------------------
        // Pequeño navegador de imagen
        //-----------------------------

        private void _navigationControlForCalibrate_ClickOnImagen(object sender, Point PuntoImagen)
        {
            // Punto 1
            if (introduciendoPunto1 == true)
            {
                // First click: the status text turns green (it reads "1 Puntos introducidos" in a
                // fresh session) and point 1 is created at the clicked image position, drawn on
                // the navigator's ink canvas.
                _1ActionControl.TextIntroducido1.Text = ContadorMedidas + " Puntos introducidos";
                _1ActionControl.TextIntroducido1.Foreground = brushVerde;

                if (_calibracion1 != null)
                {
                    BindingOperations.ClearAllBindings(_calibracion1);
                    _calibracion1.Dispose();
                }

                // Primer punto
                _calibracion1 = new DistinctivePointEntity( new NewDistinctivePoint() { Guid = Guid.NewGuid(), Abbreviation = "1", Name = "Calibración 1" }, PuntoImagen, new Models.OrthodonticModel.Cephalometry(null))
                {
                    // establecemos canvas del NAVIGATION CONTROL
                    InkCanvasParent = _navigationControlForCalibrate.InkCanvas,
                    // alternativas en caso de que el color esté a null.
                    AlternativeOutlineColor = Colors.Red,
                    AlternativeFillColor = Colors.Red
                };

                // Punto rojo siempre
                _calibracion1.Color = Colors.Red;
                // Lo vamos enlazando al zoom del navControl
                var binding = new Binding() { Path = new PropertyPath(NavigationControl.ZoomProperty), Source = _navigationControlForCalibrate, Mode = BindingMode.OneWay };
                // The one-way binding keeps the marker's Zoom equal to the navigator's Zoom as the
                // user zooms; the marker never writes back.
                BindingOperations.SetBinding(_calibracion1, DistinctivePointEntity.ZoomProperty, binding);


                // Moves the state machine on, so the next click goes to the point-2 branch.
                introduciendoPunto1 = false;
                introduciendoPunto2 = true;

            }
            // Punto 2
            else if (introduciendoPunto2 == true)
            {
                // Second click: the second status text turns green with the same count as the
                // first.
                _1ActionControl.TextIntroducido2.Text = ContadorMedidas + " Puntos introducidos";
                _1ActionControl.TextIntroducido2.Foreground = brushVerde;

                if (_calibracion2 != null)
                {
                    BindingOperations.ClearAllBindings(_calibracion2);
                    _calibracion2.Dispose();
                }

                // Built the same way as point 1, apart from its name and abbreviation, and it gets
                // its own Zoom binding.
                _calibracion2 = new DistinctivePointEntity( new NewDistinctivePoint() { Guid = Guid.NewGuid(), Abbreviation = "2", Name = "Calibración 2" }, PuntoImagen, new Models.OrthodonticModel.Cephalometry(null))
                {
                    // establecemos canvas del NAVIGATION CONTROL
                    InkCanvasParent = _navigationControlForCalibrate.InkCanvas,
                    // alternativas en caso de que el color esté a null.
                    AlternativeOutlineColor = Colors.Red,
                    AlternativeFillColor = Colors.Red
                };

                // Punto rojo siempre
                _calibracion2.Color = Colors.Red;
                // Lo vamos enlazando al zoom del navControl
                var binding = new Binding() { Path = new PropertyPath(NavigationControl.ZoomProperty), Source = _navigationControlForCalibrate, Mode = BindingMode.OneWay };
                BindingOperations.SetBinding(_calibracion2, DistinctivePointEntity.ZoomProperty, binding);


                // Marks the pair complete and arms point 1 again, so a further click starts
                // placing a new first point. Focus then moves to the distance box, so the
                // millimetres can be typed and confirmed with Enter.
                introducidoPunto2 = true;
                introduciendoPunto2 = false;
                introduciendoPunto1 = true;
                IntroducirMediaPuntos_Linea();
                this._1ActionControl.textBoxDistancia.Focus();


                // introducción en la medida
                ContadorMedidas++;
            }
        }

        //------------
        // Calibrado
        //------------

        /// <summary>
        /// Restaura todas las variables para que los puntos se puedan
        /// seguir introduciendo de manera libre.
        /// </summary>
        void RestauraMetePuntos()
        {
            // Sets both status texts back to red "Pendiente".
            this._1ActionControl.TextIntroducido1.Text = "Pendiente";
            this._1ActionControl.TextIntroducido1.Foreground = brushRojo;
            this._1ActionControl.TextIntroducido2.Text = "Pendiente";
            this._1ActionControl.TextIntroducido2.Foreground = brushRojo;


            // variables que nos dicen en que parte del proceso estamos
            introduciendoPunto1 = false;
            // With all flags false, navigator clicks are ignored and AceptadoCalibracionManual
            // refuses to compute until a new session places two points.
            introduciendoPunto2 = false;
            introducidoPunto2 = false;


            //restablecemos los contadores.
            ContadorMedidas = 1;

            // Borramos texto en la caja text.
            this._1ActionControl.textBoxDistancia.Text = String.Empty;

            // The navigator is removed, and its ink canvas cleared, before the markers themselves
            // are disposed below.
            DeleteNewNavigatoinControlIfNeeded();



            // Unchecked here, so a caller that starts a session must check the button after
            // calling this method, as botonCalibrarManual_Click does.
            botonCalibrarManual.IsChecked = false;

            // eliminamos los puntos.
            if (_calibracion1 != null)
            {
                // Disposed and nulled so a later session starts with no markers.
                _calibracion1.Dispose();
                _calibracion1 = null;
            }
            if (_calibracion2 != null)
            {
                _calibracion2.Dispose();
                _calibracion2 = null;
            }
        }

        private void IntroducirMediaPuntos_Linea()
        {
        }

        /// <summary>
        /// Botón aceptar del popup
        /// </summary>
        void botonAceptar_Click(object sender, RoutedEventArgs e)
        {
            // AceptadoCalibracionManual computes the dpi, hides the shared popup and drops the
            // cancel subscription, or shows a message and leaves the session open.
            AceptadoCalibracionManual();
        }

        private void botonCancelar_Click(object sender, RoutedEventArgs e)
        {
            // Cancel closes the popup and discards the markers and the navigator without touching
            // the dpi.
            _menuEdEstudio.CurrentActionPopup.Hide();
            _menuEdEstudio.CurrentActionPopup.CancelButton.Click -= botonCancelar_Click;
            RestauraMetePuntos();
        }

        /// <summary>
        /// Cuando teclemos Enter querrá sconfirmarlo ya.
        /// </summary>
        private void textmm_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the distance box applies the calibration directly, like
            // botonAceptar_Click.
            if (e.Key == Key.Enter)
            {
                AceptadoCalibracionManual();
            }
        }

        /// <summary>
        /// Envía los datos del punto de medida a la imagen seleccionada
        /// </summary>
        private void AceptadoCalibracionManual()
        {
            // Needs a completed pair of points; otherwise only a message is shown and the session
            // is left as it is.
            if (introducidoPunto2 == true)
            {
                // Miramos si el usuario su ha equivocado.
                double distancia;

                // TryParse con TryParse, ya que si no siempre está a true
                if (Double.TryParse(this._1ActionControl.textBoxDistancia.Text, out distancia))
                {
                    // 1er Punto
                    Point p1 = _navigationControlForCalibrate.RealSizePoint(_calibracion1.Position);
                    // 2o Punto
                    Point p2 = _navigationControlForCalibrate.RealSizePoint(_calibracion2.Position);

                    // Operación
                    var modulo = Math.Sqrt(Math.Pow((p1.X - p2.X), 2) + Math.Pow((p1.Y - p2.Y), 2));
                    // Pixel separation divided by the real distance in inches gives dots per inch,
                    // and InchFormm is inches per millimetre. Example: markers 500 px apart with
                    // 50 mm typed give 50 × 0.0393700787 ≈ 1.9685 in, and 500 / 1.9685 ≈ 254.00,
                    // shown with two decimals. A typed 0 gives an infinite result, because double
                    // division does not throw. Parsing uses the current culture, so the decimal
                    // separator must match it. The result goes only to the dpi box; its
                    // TextChanged handler stores a parsed value as RightDpi.
                    textboxDpi.Text = ((modulo / (distancia * InchFormm))).ToString("0.00");

                    _menuEdEstudio.CurrentActionPopup.Hide();
                    _menuEdEstudio.CurrentActionPopup.CancelButton.Click -= botonCancelar_Click;

                    // Resetamos la calibración manual.
                    RestauraMetePuntos();
                }
                else
                {
                    // Error
                    CustomMessage.Show("Introduzca la distancia", "La distancia en mm debe ser un número.");
                }
            }
            else
            {
                // Error
                CustomMessage.Show("Calibración manual", "Para poder realizar una " +
                    "calibración manual debe intoducir dos puntos y la distancia real entre ellos.");
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Destructor
        /// </summary>
        ~_1ConfigurarRx()
        {
            // The finalizer passes false, so only the flag is set; handlers on other objects are
            // detached only by an explicit Dispose.
            DisposeObject(false);
        }

        /// <summary>
        /// Liberamos los recursos referidos a esta clase
        /// </summary>
        public void Dispose()
        {
            // Fin
            DisposeObject(true);

            // Suprimimos el método destructor, ya que no es necesario.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Método que libera los recursos referidos a esta clase
        /// </summary>
        /// <param name="disposing">Define el tipo de llamada al dispose: programada o automática</param>
        private void DisposeObject(bool disposing)
        {
            // Makes repeated calls do nothing.
            if (!_disposed)
            {
                // Reached only from an explicit Dispose: it detaches the shared popup's cancel
                // handler and every handler the constructor attached, then removes any calibration
                // navigator still open.
                if (disposing)
                {
                    // Liberamos los recursos del código manejado
                    _menuEdEstudio.CurrentActionPopup.CancelButton.Click -= botonCancelar_Click;
                    FechaRx.ChangedDate -= ChangedFechaRx;
                    botonCalibrarManual.Click -= botonCalibrarManual_Click;
                    textboxDpi.TextChanged -= textboxDpi_TextChanged;
                    botonRotar.Click -= botonRotar_Click;
                    botonNegativo.Click -= botonNegativo_Click;
                    botonInvertir.Click -= botonInvertir_Click;
                    botonBrillo.Click -= botonBrillo_Click;

                    // Calibración manual
                    this._1ActionControl.botonAceptar.Click -= botonAceptar_Click;
                    this._1ActionControl.textBoxDistancia.KeyDown -= textmm_KeyDown;
                    // Discards the markers, resets the point state and shows the editor's own
                    // navigator again if a calibration session was left open.
                    RestauraMetePuntos();
                }

                // Liberamos los recursos del código no manejado
                _disposed = true;
            }
        }
        #endregion
    }
}

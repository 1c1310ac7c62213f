/*
 * Shows the image cards of a case in one borderless window and loads the clicked card's bitmap
 * into the navigation control. On load it builds the card list and subscribes to window
 * activation. Each activation unsubscribes itself, reloads the case from the main window at render
 * priority and starts a 30-second timer that subscribes again, so reloads happen at most once per
 * timer period. Clicking a card also unsubscribes and restarts that timer. The static
 * ShowVisorImagenes keeps one instance, creating it or refilling the existing one, and the static
 * GetFichas delegate supplies the cards.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;

namespace Zenvidor.Panacea.Gioconda
{
    /// <summary>
    /// Lógica de interacción para EdVisorImagenes.xaml
    /// </summary>
    public partial class EdVisorImagenes : Window
    {
        private delegate void VoidDelegate();

        private GiocondaMainWindow _previewMainWindow;
        /// <summary>
        /// Shared by activation and card clicks: while it runs, the Activated handler stays
        /// unsubscribed, and each restart delays resubscription by another 30 seconds.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer _timer = new System.Windows.Threading.DispatcherTimer();

        public Case _caso;
        public string _title; 

        /// <summary>
        /// The one window ShowVisorImagenes reuses; it is replaced when null or when the previous
        /// window is no longer loaded.
        /// </summary>
        public static EdVisorImagenes SingleInstance;
        /// <summary>
        /// Supplies the cards for a case; Initialize calls it without a null check, so it must be
        /// assigned before the window loads.
        /// </summary>
        public static GetFichasEvent GetFichas;

        public EdVisorImagenes(Case caso, string titulo)
        {
            InitializeComponent();
            this._caso = caso;
            this._title = titulo;
            this.Loaded += new RoutedEventHandler(EdVisorImagenes_Loaded);

            // Se evita que la ventana aparezca por debajo de la barra de elementos del escritorio
            System.Drawing.Rectangle desktopWorking = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle).WorkingArea;
            this.MaxHeight = desktopWorking.Height + SystemParameters.BorderWidth * 3;

            // The header's close button goes through the handler that detaches card events before
            // closing, not a plain Close.
            this.Header.CloseGiocondaClick += this.CabeceraGiocondaGrande_PulsacionCerrar;

        }

        void EdVisorImagenes_Activated(object sender, EventArgs e)
        {            
            // Unsubscribing first means later activations do nothing until the timer's tick
            // subscribes this handler again.
            this.Activated -= new EventHandler(EdVisorImagenes_Activated);
            Cargando.MostrarVentanaCargando("Recargando imágenes del caso...");
            // The reload is queued at Render priority, so it runs after this handler returns
            // rather than inline.
            this.Dispatcher.BeginInvoke(new VoidDelegate(ActivatedEvent), System.Windows.Threading.DispatcherPriority.Render);
            Cargando.OcultarVentanaCargando();
        }

        private void ActivatedEvent() 
        {
            // The window's own case is used only when the main window is not a GiocondaMainWindow;
            // otherwise the main window's current case wins, and the title is rebuilt from its
            // patient or emptied when there is none.
            Case caseAux = this._caso;

            GiocondaMainWindow w = Application.Current.MainWindow as GiocondaMainWindow;
            if ( w!= null) // Si podemos acceder a la instancia de la ventana principal recuperamos el caso
            {
                caseAux = w.Case;
                if (caseAux != null && caseAux.Patient != null)
                {
                    _title = "Visor de imagenes - " + caseAux.Patient.FullName;
                }
                else _title = "";
            }
            this.Initialize(caseAux, _title);

            SuspenderRecargaPorActivacion();
        }
        
        private void AddActivatedEvent(object sender, EventArgs e)
        {
            // Resubscribes activation reloads and detaches itself, so the next timer start can
            // attach it again without doubling it.
            this.Activated += new EventHandler(EdVisorImagenes_Activated);
            _timer.Tick -= new EventHandler(this.AddActivatedEvent);
            _timer.Stop();
        }

        void EdVisorImagenes_Loaded(object sender, RoutedEventArgs e)
        {
            this.Initialize(this._caso, _title);
            // Removing before adding keeps a single subscription if Loaded fires more than once.
            this.Activated -= new EventHandler(EdVisorImagenes_Activated);
            this.Activated += new EventHandler(EdVisorImagenes_Activated);
        }

        public void Initialize(Case caso, string titulo)
        {
            List<Ficha> fichas = GetFichas(caso, false);

            // Computed before the fields and the viewer's list are replaced. The same case whose
            // card count goes from 5 to 6 counts as new and resets the navigation control, while
            // the same case with 5 cards again keeps the current image.
            bool nuevoCaso = caso != this._caso || fichas.Count != this.imagesViewer.Fichas.Count; //Si el caso o el numero de imagenes han cambiado
            this._caso = caso;
            this._title = titulo;

            // Recorremos las fichas que eran visibles anteriormente para quitar el evento si es que existe
            foreach (Ficha ficha in this.imagesViewer.Fichas)
            {
                // Old cards are detached before the panel is cleared so they no longer call back
                // into this window.
                ficha.MouseLeftButtonUp -= new MouseButtonEventHandler(this.ficha_MouseLeftButtonUp);
            }

            this.imagesViewer.ClearWrapPanel();

            this.Header.Initialize(false, PanelesVentanas.Foto, false, false, false, false, true);
            this.Header.Titulo = titulo;            

            this.imagesViewer.Fichas = fichas;

            if (nuevoCaso)
            {
                // Inicializamos el NavigationControl para que se recoloquen los pines y las lineas y limpiar la anterior imagen 
                RenderTargetBitmap bitmapVacio = new RenderTargetBitmap(200, 200, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
                // Freezing makes the blank bitmap read-only before it is handed to the navigation
                // control.
                bitmapVacio.Freeze();
                this.controlNavigation.InicializarImagenes(bitmapVacio, null, null, null);
            }

            // Por ultimo recorremos las fichas para darle el evento de seleccion de ficha (UI) para cargar en el NavigationControl
            foreach (Ficha fichaNew in this.imagesViewer.Fichas)
            {
                fichaNew.MouseLeftButtonUp += new MouseButtonEventHandler(this.ficha_MouseLeftButtonUp);
            }
        }

        void ficha_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A click suspends activation reloads, so returning to the window right after choosing
            // an image does not rebuild the card list; the timer below restores them 30 seconds
            // after the latest click.
            this.Activated -= new EventHandler(EdVisorImagenes_Activated);
            Ficha ficha = (Ficha)sender;

            // Calibrated images hand over their original bitmap; any other value is cast to
            // BitmapSource, which throws InvalidCastException if it is neither.
            if(ficha.CalibratedBitmapForVisorImagenes is CalibratedImage)
            {
                this.controlNavigation.InicializarImagenes(((CalibratedImage)ficha.CalibratedBitmapForVisorImagenes).GetOriginalBitmap(),
                                                           null, null, null);
            }
            else this.controlNavigation.InicializarImagenes(((BitmapSource)ficha.CalibratedBitmapForVisorImagenes),
                                                              null, null, null);

            this.controlNavigation.Centrar();

            SuspenderRecargaPorActivacion();
        }

        #region Metodos static 

        public static void ShowVisorImagenes(Case caso)
        {       
            // caso.Patient is dereferenced here, so the case must have a patient.
            string titleCase = "Visor de imagenes - " + caso.Patient.FullName;
            // A closed window is no longer loaded, so a new instance is created instead of reusing
            // it.
            if (SingleInstance == null || !SingleInstance.IsLoaded)
            {
                SingleInstance = new EdVisorImagenes(caso, titleCase);
                SingleInstance.ShowActivated = true;
                SingleInstance.Show();
                SingleInstance.Activate();
                // Switching Topmost on and straight off brings the new window to the front without
                // leaving it pinned above others.
                SingleInstance.Topmost = true;
                SingleInstance.Topmost = false;
                SingleInstance.Focus();
            }
            else
            {
                // An existing window is restored if minimised, brought forward and refilled with
                // the given case.
                SingleInstance.SuspenderRecargaPorActivacion();
                if (SingleInstance.WindowState == WindowState.Minimized)
                {
                    SingleInstance.WindowState = WindowState.Normal;
                    SingleInstance.Show();
                }
                SingleInstance.Activate();
                SingleInstance.Initialize(caso, titleCase);
            }
            SingleInstance.Title = titleCase;
        }

        void CabeceraGiocondaGrande_PulsacionCerrar(object sender)
        {
            foreach (Ficha ficha in this.imagesViewer.Fichas) // Recorremos los eventos que hemos añadido y los quitamos
            {
                ficha.MouseLeftButtonUp -= new MouseButtonEventHandler(this.ficha_MouseLeftButtonUp);
            }
            this.Loaded -= new RoutedEventHandler(this.EdVisorImagenes_Loaded);
            this.Activated -= new EventHandler(EdVisorImagenes_Activated);
            this.imagesViewer.ClearWrapPanel();
            // From here on the viewer field is null, so Initialize must not run on this instance
            // again; ShowVisorImagenes builds a fresh window once this one is unloaded.
            this.imagesViewer = null;
            Close();
        }

        /// <summary>
        /// Activation reloads stop until the timer's tick, 30 seconds on, subscribes them again.
        /// The tick handler is attached only when the timer is idle, so it is never attached
        /// twice; a running timer is restarted to count a fresh 30 seconds.
        /// </summary>
        private void SuspenderRecargaPorActivacion()
        {
            this.Activated -= new EventHandler(EdVisorImagenes_Activated);
            if (!_timer.IsEnabled)
            {
                _timer.Tick += new EventHandler(this.AddActivatedEvent);
                _timer.Interval = new TimeSpan(0, 0, 30);
                _timer.Start();
            }
            else
            {
                _timer.Stop();
                _timer.Start();
            }
        }

        private void DragForm(object sender, MouseButtonEventArgs e)
        {
            // The window has no system frame, so dragging the header is how it is moved.
            DragMove();
        }

        #endregion
        
    }
}

/*
 * Shows a reference-counted loading overlay on a separate STA thread with its own dispatcher, so
 * it keeps rendering while the main UI thread is busy. MostrarVentanaCargando and
 * OcultarVentanaCargando are meant to be paired. The first show captures the active window's
 * geometry, disables its hit testing and starts the thread, while nested shows only change the
 * text. The last hide schedules CloseCargando, which restores the parent and clears all state.
 * Shared fields are guarded by _activesCargandoWindowLock.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    /// <summary>
    /// Clase estática para mostrar y ocultar la VentanaCargando. Se puede controlar el renderizado de dicha ventana
    /// </summary>
    public static class Cargando
    {
        #region Thread Vars
        private static PopupWindow _ventanaPopup;
        private static CargandoControl _controlCargando;
        private static string _mensajeCargando;
        /// <summary>
        /// Non-null from the first show until CloseCargando runs; ShowCargando uses it to tell a
        /// first show from one that arrives while a close is still pending.
        /// </summary>
        private static Thread _newWindowThread;
        /// <summary>
        /// The close posted by OcultarVentanaCargando or FullOcultar, kept so that a show arriving
        /// before it runs can abort it and reuse the existing overlay.
        /// </summary>
        private static DispatcherOperation _currentCloseWindow;
        /// <summary>
        /// last active window when showing the cargando window
        /// </summary>
        private static Window _parentWindow;

        /// <summary>
        /// Copies of the parent's properties, read on the UI thread that owns the parent, because
        /// the overlay thread cannot read that window's properties itself.
        /// </summary>
        private static ImageSource _icon;
        private static string _title;
        private static double _width;
        private static double _height;
        private static double _top;
        private static double _left;
        private static WindowState _windowState;
        private static double _maxHeight;
        /// <summary>
        /// Shows not yet matched by a hide; the overlay is created when this goes from 0 to 1 and
        /// closed when it returns to 0.
        /// </summary>
        private static int _activesCargandoWindow = 0;
        private static object _activesCargandoWindowLock = new object();
        #endregion Thread Vars

        #region Metodos Estaticos

        /// <summary>
        /// Mostramos la ventana de Cargando y bloqueamos la venta padre
        /// </summary>
        public static void MostrarVentanaCargando(string mensaje="Cargando...")
        {
            // Not appliicable to background threads (new threads)
            if (Thread.CurrentThread.IsBackground) return;

            lock (_activesCargandoWindowLock)
            {
                _mensajeCargando = mensaje;
                // Example: two nested shows bring the count to 2, so the second only replaces the
                // text. One hide leaves 1 and the overlay stays; the second hide reaches 0 and
                // schedules the close.
                _activesCargandoWindow++;

                // More than 1, that means a window is already open
                // You should not opem another window.
                if (_activesCargandoWindow > 1)
                {
                    if (_currentCloseWindow != null)
                    {
                        _currentCloseWindow.Abort();
                        _currentCloseWindow = null;
                        _activesCargandoWindow = 1;
                    }
                    SetMensajeCargando(mensaje);
                    return;
                }
                // Else no windows is open at all, it's safe to open a new window
                else
                {
                    // Put here all the logic needed to open a window
                    ShowCargando();
                }
            }
        }

        /// <summary>
        /// Mostramos la ventana
        /// </summary>
        private static void ShowCargando()
        {
            // A thread still present here means the count fell back to 0 and a close is pending;
            // aborting it keeps the overlay open with the new text. With no pending close, an
            // exception is thrown.
            if (_newWindowThread != null)
            {
                if (_currentCloseWindow != null)
                {
                    _currentCloseWindow.Abort();
                    _currentCloseWindow = null;
                    SetMensajeCargando(_mensajeCargando);
                }
                else
                {
                    throw new Exception("La ventana de cargando sigue existiendo después de su último uso");
                }
            }
            else
            {
                // last active window when showing the cargando window
                Window lastActive = null;
                // The first active window becomes the parent, with the main window as fallback.
                foreach (Window win in Application.Current.Windows)
                {
                    if (win.IsActive == true)
                    {
                        lastActive = win;
                        break;
                    }
                }
                if (lastActive == null)
                {
                    _parentWindow = Application.Current.MainWindow;
                }
                else
                {
                    _parentWindow = lastActive;
                }

                // save properties
                _width = _parentWindow.Width;
                _height = _parentWindow.Height;
                _top = _parentWindow.Top;
                _left = _parentWindow.Left;
                _icon = _parentWindow.Icon;
                _title = _parentWindow.Title;
                _windowState = _parentWindow.WindowState;
                _maxHeight = _parentWindow.MaxHeight;

                // Blocks mouse input to the parent until CloseCargando turns it back on.
                _parentWindow.IsHitTestVisible = false;

                // STA is required for a thread that creates WPF windows. Marking the thread as
                // background keeps an open overlay from holding the process alive at exit. It also
                // makes the early return in show and hide ignore calls made from this thread.
                _newWindowThread = new Thread(ThreadStartingPoint);
                _newWindowThread.SetApartmentState(ApartmentState.STA);
                _newWindowThread.IsBackground = true;
                _newWindowThread.Start();
            }
        }

        /// <summary>
        /// Creamos el Hilo de ejecución
        /// </summary>
        private static void ThreadStartingPoint()
        {

            // Taking the same lock makes this thread wait until the caller has left
            // MostrarVentanaCargando, so it reads the saved properties and message only after they
            // are set.
            lock (_activesCargandoWindowLock)
            {
                try
                {
                    // Created here so that the control and the window belong to this thread's
                    // dispatcher.
                    _controlCargando = new CargandoControl();
                    _controlCargando.Cursor = System.Windows.Input.Cursors.Wait;
                    _controlCargando.TextoCargando.Text = _mensajeCargando;

                    System.Threading.SynchronizationContext.SetSynchronizationContext(new
                                DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher));

                    _ventanaPopup =  new PopupWindow();
                    _ventanaPopup.Cursor = System.Windows.Input.Cursors.Wait;
                    _ventanaPopup.ForceCursor = true;


                    _controlCargando.ResumeAnimation();

                    // Any failure while building or showing the overlay is swallowed; if the
                    // window was never created, the thread then ends.
                    _ventanaPopup.ShowPopup(_controlCargando, _parentWindow, null, _title,
                                                            _width,
                                                            _height,
                                                            _top,
                                                            _left,
                                                            _windowState,
                                                            _maxHeight, false);
                }
                catch (Exception e)
                {
                }
            }

            if (_ventanaPopup != null)
            {
                //Añadimos un evento para manejar las excepciones no controladas
                _ventanaPopup.Dispatcher.
                    UnhandledException += new
                    DispatcherUnhandledExceptionEventHandler
                        (CurrentDispatcher_UnhandledException);

                //Lanzamos el proceso del hilo de ejecución
                DispatcherFrame frame = new DispatcherFrame();
                try
                {
                    // Runs this thread's message loop so the overlay keeps rendering; nothing in
                    // this class ends the frame, so the loop runs for as long as the dispatcher
                    // does.
                    Dispatcher.PushFrame(frame);
                }
                catch (Exception e)
                {
                    frame.Continue = false;
                }
            }
        }

        /// <summary>
        /// Event Method de Errores no Controlados
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void CurrentDispatcher_UnhandledException(object sender,
                        DispatcherUnhandledExceptionEventArgs e)
        {
            // Marks every exception on the overlay's dispatcher as handled, so an error in the
            // overlay does not stop its message loop.
            e.Handled = true;
        }

        /// <summary>
        /// Delegado VoidCall
        /// </summary>
        private delegate void VoidDelegate();

        /// <summary>
        /// Ocultar el Cargando de la pantalla
        /// </summary>
        public static void OcultarVentanaCargando()
        {
            // Not appliicable to background threads (new threads)
            if (Thread.CurrentThread.IsBackground) return;

            lock (_activesCargandoWindowLock)
            {
                // Only reaching exactly 0 schedules a close, so hides must match shows one for
                // one.
                if (_activesCargandoWindow <= 0) return;
                _activesCargandoWindow--;

                // It's safe to close the window
                if (_activesCargandoWindow == 0)
                {
                    // Posted at Render priority on the caller's dispatcher rather than run now, so
                    // a show made before it runs finds _currentCloseWindow and aborts it instead
                    // of tearing the overlay down.
                    _currentCloseWindow = Dispatcher.CurrentDispatcher.BeginInvoke
                        (new VoidDelegate(CloseCargando), DispatcherPriority.Render);
                }
            }
        }

        /// <summary>
        /// Cerramos el Cargando
        /// </summary>
        private static void CloseCargando()
        {
            lock (_activesCargandoWindowLock)
            {
                // Reset to 0 because FullOcultar can close the overlay while shows are still
                // outstanding.
                _activesCargandoWindow = 0;

                if (_ventanaPopup != null)
                {
                    _ventanaPopup.HideAndClose();
                }

                // The parent gets focus back only if no window is active after the overlay goes,
                // so another active window keeps it.
                bool allClosed = true;
                foreach (Window win in Application.Current.Windows)
                {
                    if (win.IsActive)
                    {
                        allClosed = false;
                        break;
                    }
                }

                // Finalmente reactivamos la ventana principal si
                // no hay mas ventanas abiertas por el usuario
                if (_parentWindow != null)
                {
                    _parentWindow.IsHitTestVisible = true;
                    if (allClosed)
                    {
                        _parentWindow.Activate();
                    }
                }

                // Clearing the thread reference lets the next MostrarVentanaCargando start a fresh
                // thread and window.
                _ventanaPopup = null;
                _controlCargando = null;
                _currentCloseWindow = null;
                _newWindowThread = null;
            }
        }


        public static void SetMensajeCargando(string mensaje)
        {
            // Stored first so that an overlay still being created picks the text up in
            // ThreadStartingPoint; an existing overlay is updated on its own thread.
            _mensajeCargando = mensaje;
            if (_controlCargando != null)
            {
                // A previous update still waiting is aborted, since only the latest text matters.
                if (_lastCargandoMensaje != null && 
                    _lastCargandoMensaje.Status != DispatcherOperationStatus.Completed)
                {
                    _lastCargandoMensaje.Abort();
                }
                // SystemIdle is the lowest priority, so the text changes only after the overlay's
                // pending work is done.
                _lastCargandoMensaje = _controlCargando.Dispatcher.BeginInvoke(new VoidDelegate(SetRightDispatecherMensajeCargando),
                                    DispatcherPriority.SystemIdle);
            }
        }

        private static void SetRightDispatecherMensajeCargando()
        {
            if (_controlCargando != null)
            {
                _controlCargando.TextoCargando.Text = _mensajeCargando;
            }
            // Processes the overlay's queued render work so the new text is drawn without waiting.
            DoEvents();
        }

        private static DispatcherOperation _lastCargandoMensaje = null;

        public static void DoEvents()
        {
            // Pushes a nested frame that ends when an Input-priority callback runs, so everything
            // queued above Input, such as Render and Loaded, is processed on the calling thread's
            // dispatcher before this returns.
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Input, (SendOrPostCallback)delegate (object arg) 
            { 
                var f = arg as DispatcherFrame; f.Continue = false; }, frame);
            Dispatcher.PushFrame(frame);
        }
        #endregion Metodos Estaticos

        #region IsVisible
        /// <summary>
        /// especifíca si la ventana cargando está visible actualmente
        /// </summary>
        public static bool IsVisible
        {
            get
            {
                lock (_activesCargandoWindowLock)
                {
                    // Reflects the counter, not the window: after FullHide the overlay is hidden,
                    // but this still returns true until the count reaches 0.
                    return _activesCargandoWindow > 0;
                }
            }
        }
        #endregion IsVisible

        /// <summary>
        /// Activa la ventana de cargado
        /// </summary>
        public static void Activate()
        {
            lock (_activesCargandoWindowLock)
            {
                if (_ventanaPopup != null)
                {
                    // Posted to the overlay's own dispatcher because its window belongs to the
                    // overlay thread.
                    _ventanaPopup.Dispatcher.BeginInvoke(new VoidDelegate(ActivateDispatchec),
                                    DispatcherPriority.SystemIdle);
                }
            }
        }

        public static void ActivateDispatchec()
        {
            lock (_activesCargandoWindowLock)
            {
                if (_ventanaPopup != null)
                {
                    _ventanaPopup.Activate();
                }
            }
        }

        public static void ShowIfNeeded()
        {
            lock (_activesCargandoWindowLock)
            {
                if (_ventanaPopup != null)
                {
                    // Used by CustomMessage after a modal message closes, to bring back an overlay
                    // it had hidden.
                    _ventanaPopup.Dispatcher.BeginInvoke(new VoidDelegate(ShowIfNeededDispatchec),
                                    DispatcherPriority.Render);
                }
            }
        }
        public static void ShowIfNeededDispatchec()
        {
            lock (_activesCargandoWindowLock)
            {
                if (_ventanaPopup != null)
                {
                    _ventanaPopup.Show();
                }
            }
        }        
        
            public static void FullHide()
        {
            lock (_activesCargandoWindowLock)
            {
                if (_ventanaPopup != null)
                {
                    // Queued twice: Send runs before anything already waiting, and ApplicationIdle
                    // runs after it, so an overlay re-shown meanwhile by a Render-priority
                    // ShowIfNeeded is hidden again.
                    _ventanaPopup.Dispatcher.BeginInvoke(new VoidDelegate(FullHideDispatchec),
                                    DispatcherPriority.Send);
                    _ventanaPopup.Dispatcher.BeginInvoke(new VoidDelegate(FullHideDispatchec),
                                                        DispatcherPriority.ApplicationIdle);
                }
            }
        }
        public static void FullHideDispatchec()
        {
            lock (_activesCargandoWindowLock)
            {
                if (_ventanaPopup != null)
                {
                    _ventanaPopup.Hide();
                }
            }
        }        
        
        public static void FullOcultar()
        {
            lock (_activesCargandoWindowLock)
            {
                // Closes the overlay once the caller's dispatcher is idle, whatever the count;
                // CloseCargando then resets the count to 0, so outstanding shows need no matching
                // hides.
                _currentCloseWindow = Dispatcher.CurrentDispatcher.BeginInvoke
                    (new VoidDelegate(CloseCargando), DispatcherPriority.ApplicationIdle);
            }
        }
    }
}

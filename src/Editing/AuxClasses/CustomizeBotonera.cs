/*
 * Builds a user-customizable quick-access bar. Tool buttons in the panels of
 * _contenedorPanelesBotones can be dragged onto _contenedorPrincipalBotones, which adds a
 * reflection-made clone whose name ends in "Copia" and whose Tag is "Copia"; dragging a clone back
 * down removes it. A press captures the mouse, and movement past a small threshold spawns a
 * translucent ghost clone in _gridPrincipal that follows the pointer. On release, the ghost's
 * vertical offset decides between insert and delete, and then the ghost is discarded.
 * _customButtons holds the base names of cloned buttons and backs BotonesIniciales, while
 * CheckButton, EnableButton and ShowButton mirror a state onto a button's counterpart by adding or
 * stripping the suffix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.Editing.AuxClasses
{
    public class CustomizeBotonera
    {
        /// <summary>
        /// Upper bound on entries in _customButtons; InsertButton ignores requests once 20 names
        /// are recorded.
        /// </summary>
        private const int MaxCustomButtons = 20;
        /// <summary>
        /// Distance, in device-independent pixels, that a captured drag must exceed before a ghost
        /// is created, so small jitters during a click create nothing.
        /// </summary>
        private const double MinForPhantom = 8;
        private const double OpacidadFanstama = 0.25;
        /// <summary>
        /// Slack above the bar: a ghost of an original released with Y down to -20 still counts as
        /// dropped onto the bar.
        /// </summary>
        private const int ToleranciaPixelsBotonera = 20;
        private const double OpacidadDeshabilitado = 0.5;
        private const double OpacidadHabilitado = 1;
        /// <summary>
        /// Set at the end of the constructor, so it refers to the most recently constructed
        /// instance.
        /// </summary>
        public static CustomizeBotonera LastInstance;
        /// <summary>
        /// Base names (without "Copia") of the buttons that currently have a clone in the bar, in
        /// insertion order.
        /// </summary>
        private readonly List<string> _customButtons = new List<string>();
        private readonly Brush _brushBackground;
        private readonly Brush _brushBackgroundCopia;
        private readonly Panel _contenedorAmbosBotones;
        private readonly Panel _contenedorPanelesBotones;
        private readonly Panel _contenedorPrincipalBotones;
        private readonly Panel[] _extraPanels;
        private readonly Grid _gridPrincipal;
        /// <summary>
        /// One transform shared by every ghost. Its X and Y are reset when a ghost is created, then
        /// shifted by pointer deltas, and the release handler reads Y to choose the drop action.
        /// </summary>
        private readonly TranslateTransform _translateBotonFantasma = new TranslateTransform ();
        private ToggleButton _botonFantasma;
        /// <summary>
        /// Last window-relative pointer position seen during the drag; it starts as the press
        /// point.
        /// </summary>
        private Point _puntofin;
        private Point _referencePoint;

        public CustomizeBotonera (Grid gridPrincipal, Panel contenedorPrincipalBotoneras, Panel contenedorPanelesBotones,
                                  Panel contenedorAmbosBotones, Brush brushBackground, Brush brushBackgroundCopia,
                                  AddCustomHandlerHandler addCustomHandler, params Panel[] extraPanels)
        {
            _gridPrincipal = gridPrincipal;
            _contenedorPanelesBotones = contenedorPanelesBotones;
            _contenedorPrincipalBotones = contenedorPrincipalBotoneras;
            _contenedorAmbosBotones = contenedorAmbosBotones;
            _brushBackground = brushBackground;
            _brushBackgroundCopia = brushBackgroundCopia;
            // This must be assigned before AddButtonHandlers runs, because every registration
            // raises it, and it must not be null since it is raised without a check.
            AddCustomHandler = addCustomHandler;
            AddButtonHandlers ();
            _extraPanels = extraPanels;
            // Buttons in the extra panels get only press and release handling, so they never
            // produce a ghost and cannot be dragged into the bar.
            AddButtonHandlersExtraPanels (_extraPanels);
            LastInstance = this;
        }

        /// <summary>
        /// Registers every direct ToggleButton child of each extra panel without drag support;
        /// buttons nested deeper are not visited.
        /// </summary>
        private void AddButtonHandlersExtraPanels (Panel[] extraPanels)
        {
            if (_extraPanels != null)
                foreach (Panel panel in extraPanels)
                    foreach (var child in panel.Children)
                        if (child is ToggleButton)
                            AddButtonHandlers (child as ToggleButton, false);
        }

        private event AddCustomHandlerHandler AddCustomHandler;

        /// <summary>
        /// The getter returns a copy, so callers cannot change _customButtons through it. The
        /// setter deletes every existing clone by its "Copia" name, iterating a snapshot because
        /// DeleteButton removes from the list, then inserts each name in order; a repeated name
        /// yields one clone, and names past the twentieth are ignored.
        /// </summary>
        public List<string> BotonesIniciales
        {
            get { return _customButtons.ToList (); }
            set
            {
                foreach (string name in _customButtons.ToList ())
                    DeleteButton (name + "Copia");
                _customButtons.Clear ();
                foreach (string name in value)
                    InsertButton (name);
            }
        }

        /// <summary>
        /// Registers as draggable each ToggleButton found in the StackPanel contents of the
        /// children of _contenedorPanelesBotones.
        /// </summary>
        private void AddButtonHandlers ()
        {
            foreach (ToggleButton p in GetButtons (_contenedorPanelesBotones))
                AddButtonHandlers (p, true);
        }

        /// <summary>
        /// Used both for originals and for every clone that InsertButton creates, so clones can
        /// also be dragged back out of the bar.
        /// </summary>
        private void AddButtonHandlers (ToggleButton button, bool isMovable = true)
        {
            button.PreviewMouseLeftButtonDown += BotonesPreviewMouseLeftButtonDown;
            button.PreviewMouseLeftButtonUp += BotonesPreviewMouseLeftButtonUp;
            if (isMovable)
                button.PreviewMouseMove += ButtonMouseMove;
            AddCustomHandler (button);
        }

        private void ButtonMouseMove (object sender, MouseEventArgs e)
        {
            ToggleButton boton = (ToggleButton) sender;
            // Acts only while this button holds the capture taken on press.
            if (Mouse.Captured == boton)
            {
                e.Handled = true;
                Point puntoactual = Mouse.GetPosition (null);
                // Before a ghost exists, this waits until the pointer is more than 8 pixels from
                // the press point; afterwards it shifts the ghost by each move's delta. Example:
                // after a press at (100,50), the ghost appears on a move to (110,50). The next
                // move to (112,53) gives centrofin (-12,-3), so the ghost moves +12,+3 from where
                // it started, and _puntofin becomes (112,53).
                Vector centrofin = _puntofin - puntoactual;
                if (_botonFantasma != null)
                {
                    _translateBotonFantasma.X -= centrofin.X;
                    _translateBotonFantasma.Y -= centrofin.Y;
                    _puntofin = puntoactual;
                }
                else
                {
                    if (centrofin.Length > MinForPhantom)
                        CreaBotonFantasma (boton);
                }
            }
        }

        /// <summary>
        /// Records the press point and captures the mouse so that move and release events keep
        /// reaching this button after the pointer leaves it; marking the event handled stops it
        /// from travelling further.
        /// </summary>
        private void BotonesPreviewMouseLeftButtonDown (object sender, MouseButtonEventArgs e)
        {
            ToggleButton boton = (ToggleButton) sender;
            _puntofin = Mouse.GetPosition (null);
            Mouse.Capture (boton);
            e.Handled = true;
        }

        private void BotonesPreviewMouseLeftButtonUp (object sender, MouseButtonEventArgs e)
        {
            ToggleButton boton = (ToggleButton) sender;
            if (_botonFantasma != null)
            {
                // Y is measured from the top of _contenedorAmbosBotones, because the ghost's
                // transform started at the button's position translated into that container. A
                // clone's ghost is deleted when dropped below the bar but still inside that
                // container; an original's ghost is inserted when dropped within the bar's height
                // or up to 20 pixels above it. Example: with a bar 40 high and a container 300
                // high, a clone ghost at Y 120 is deleted, an original ghost at Y -10 is inserted,
                // and one at Y 60 changes nothing.
                if ((string) _botonFantasma.Tag == "Copia")
                {
                    if (_translateBotonFantasma.Y > _contenedorPrincipalBotones.ActualHeight &&
                        _translateBotonFantasma.Y < _contenedorAmbosBotones.ActualHeight)
                        DeleteButton (boton.Name);
                }
                else
                {
                    if (_translateBotonFantasma.Y > -ToleranciaPixelsBotonera &&
                        _translateBotonFantasma.Y < _contenedorPrincipalBotones.ActualHeight)
                        InsertButton (boton.Name);
                }
                BorraFantasma ();
                e.Handled = true;
            }
            // Capture is released after every press, dragged or not; the event is left unhandled
            // when no ghost existed.
            Mouse.Capture (null);
        }

        /// <summary>
        /// Removes the ghost from the main grid; it does nothing when no ghost exists.
        /// </summary>
        private void BorraFantasma ()
        {
            if (_botonFantasma != null)
            {
                _gridPrincipal.Children.Remove (_botonFantasma);
                _botonFantasma = null;
            }
        }

        /// <summary>
        /// Finds the last child of the bar with exactly this name. If that child is a ToggleButton,
        /// it is removed, and its name minus the final five characters is dropped from
        /// _customButtons. The name must therefore end in "Copia": "BotonACopia" removes "BotonA".
        /// </summary>
        private void DeleteButton (string nombreBoton)
        {
            object boton = null;
            foreach (object control in _contenedorPrincipalBotones.Children)
                if (((FrameworkElement) control).Name == nombreBoton)
                    boton = control;
            if (boton != null && boton is ToggleButton)
            {
                ToggleButton button = (ToggleButton) boton;
                _contenedorPrincipalBotones.Children.Remove (button);
                string nombreBotonSinCopia = nombreBoton.Remove (nombreBoton.Length - "Copia".Length,
                                                                 "Copia".Length);
                _customButtons.Remove (nombreBotonSinCopia);
            }
        }

        /// <summary>
        /// Copies each public writable property by reading it from fuente and assigning that value
        /// directly to destino; read-only properties such as a panel's Children are not touched.
        /// </summary>
        private void Clonar (object fuente, object destino)
        {
            PropertyInfo[] props = fuente.GetType ().GetProperties ();
            foreach (PropertyInfo prop in props)
            {
                if (prop.CanWrite)
                    prop.SetValue (destino, prop.GetValue (fuente, null), null);
            }
        }

        /// <summary>
        /// Copies all writable properties except Content, including Name and Tag, so the clone
        /// starts with the source's name and tag. Content is rebuilt only for Grid, StackPanel or
        /// TextBlock and is left unset for other types, because an element can have only one visual
        /// parent.
        /// </summary>
        private ToggleButton ClonarBoton (ToggleButton fuente)
        {
            ToggleButton destino = new ToggleButton ();
            PropertyInfo[] props = fuente.GetType ().GetProperties ();
            foreach (PropertyInfo prop in props)
                if (prop.CanWrite && prop.Name != "Content")
                    prop.SetValue (destino, prop.GetValue (fuente, null), null);

            //Solo tendremos content en ellos mismos
            if (fuente.Content is Grid)
                destino.Content = ClonarGrid ((Grid) (fuente.Content));

            if (fuente.Content is StackPanel)
                destino.Content = ClonarStackPanel ((StackPanel) fuente.Content);
            if (fuente.Content is TextBlock)
            {
                var textBlock = new TextBlock ();
                Clonar (fuente.Content, textBlock);
                destino.Content = textBlock;
            }
            return destino;
        }

        /// <summary>
        /// Returns a new Grid with the source's writable properties and recursively rebuilt Image,
        /// TextBlock, Grid and StackPanel children; children of other types are left out. The
        /// children are recreated because Children cannot be assigned.
        /// </summary>
        private Grid ClonarGrid (Grid fuente)
        {
            Grid destino = new Grid ();
            destino.IsHitTestVisible = true;
            PropertyInfo[] props = fuente.GetType ().GetProperties ();
            foreach (PropertyInfo prop in props)
                if (prop.CanWrite)
                    prop.SetValue (destino, prop.GetValue (fuente, null), null);
            foreach (var child in fuente.Children)
            {
                if (child is Image)
                {
                    var image2 = new Image ();
                    Clonar (child, image2);
                    destino.Children.Add (image2);
                }
                if (child is TextBlock)
                {
                    var textBlock = new TextBlock ();
                    Clonar (child, textBlock);
                    destino.Children.Add (textBlock);
                }
                if (child is Grid)
                {
                    Grid grid1 = ClonarGrid ((Grid) child);
                    destino.Children.Add (grid1);
                }
                if (child is StackPanel)
                {
                    StackPanel grid1 = ClonarStackPanel ((StackPanel) child);
                    destino.Children.Add (grid1);
                }
            }
            return destino;
        }

        /// <summary>
        /// Same scheme as ClonarGrid, but for a StackPanel; the two methods call each other for
        /// nested panels.
        /// </summary>
        private StackPanel ClonarStackPanel (StackPanel fuente)
        {
            StackPanel destino = new StackPanel ();
            destino.IsHitTestVisible = true;
            PropertyInfo[] props = fuente.GetType ().GetProperties ();
            foreach (PropertyInfo prop in props)
                if (prop.CanWrite)
                    prop.SetValue (destino, prop.GetValue (fuente, null), null);
            foreach (var child in fuente.Children)
            {
                if (child is Image)
                {
                    var image2 = new Image ();
                    Clonar (child, image2);
                    destino.Children.Add (image2);
                }
                if (child is TextBlock)
                {
                    var textBlock = new TextBlock ();
                    Clonar (child, textBlock);
                    destino.Children.Add (textBlock);
                }
                if (child is Grid)
                {
                    Grid grid1 = ClonarGrid ((Grid) child);
                    destino.Children.Add (grid1);
                }
                if (child is StackPanel)
                {
                    StackPanel grid1 = ClonarStackPanel ((StackPanel) child);
                    destino.Children.Add (grid1);
                }
            }
            return destino;
        }

        /// <summary>
        /// Replaces any previous ghost with a clone at 0.25 opacity and sets the shared transform
        /// to the button's top-left corner translated into _contenedorAmbosBotones. StackPanel or
        /// TextBlock content is tinted with the copy brush for clones and the normal brush for
        /// originals, while Grid content keeps its look. Top-left alignment makes the transform an
        /// offset from the cell's corner; the ghost goes into row 4 of the main grid and the column
        /// holding _contenedorAmbosBotones.
        /// </summary>
        private void CreaBotonFantasma (ToggleButton boton)
        {
            Point destinationPoint = new Point (0, 0);
            BorraFantasma ();
            _botonFantasma = ClonarBoton (boton);
            _botonFantasma.Opacity = OpacidadFanstama;
            _botonFantasma.Name = "Fantasma";
            _botonFantasma.VerticalAlignment = VerticalAlignment.Top;
            _botonFantasma.HorizontalAlignment = HorizontalAlignment.Left;
            _botonFantasma.FlowDirection = FlowDirection.LeftToRight;

            destinationPoint = boton.TranslatePoint (destinationPoint, _contenedorAmbosBotones);
            _translateBotonFantasma.X = destinationPoint.X;
            _translateBotonFantasma.Y = destinationPoint.Y;
            if ((string) _botonFantasma.Tag == "Copia")
            {
                if (_botonFantasma.Content is StackPanel)
                    ((StackPanel) _botonFantasma.Content).Background = _brushBackgroundCopia;
                if (_botonFantasma.Content is TextBlock)
                    ((TextBlock) _botonFantasma.Content).Background = _brushBackgroundCopia;
            }
            else
            {
                if (_botonFantasma.Content is StackPanel)
                    ((StackPanel) _botonFantasma.Content).Background = _brushBackground;
                if (_botonFantasma.Content is TextBlock)
                    ((TextBlock) _botonFantasma.Content).Background = _brushBackground;
            }
            _botonFantasma.RenderTransform = _translateBotonFantasma;
            Grid.SetRow (_botonFantasma, 4);
            Grid.SetColumn (_botonFantasma, Grid.GetColumn (_contenedorAmbosBotones));
            _gridPrincipal.Children.Add (_botonFantasma);
        }

        /// <summary>
        /// Does nothing once 20 names are recorded, or when the bar already holds a child named
        /// nombreBoton + "Copia", which keeps duplicates out. Otherwise it finds the original
        /// through the bar's name scope, clones it and appends the clone. The name is recorded in
        /// _customButtons even when the lookup returns no ToggleButton.
        /// </summary>
        private void InsertButton (string nombreBoton)
        {
            object boton = _contenedorPrincipalBotones.FindName (nombreBoton);
            object toggleButton = null;
            if (_customButtons.Count < MaxCustomButtons)
            {
                foreach (object control in _contenedorPrincipalBotones.Children)
                    if (((FrameworkElement) control).Name == nombreBoton + "Copia")
                        toggleButton = control;
                if (toggleButton == null)
                {
                    if (boton is ToggleButton)
                    {
                        ToggleButton button = (ToggleButton) boton;

                        ToggleButton botonClon = ClonarBoton (button);
                        
                        // Handlers are attached before the rename, so AddCustomHandler sees the
                        // clone while it still carries the original's name.
                        AddButtonHandlers (botonClon);
                        botonClon.Name = botonClon.Name + "Copia";
                        botonClon.Tag = "Copia";
                        botonClon.IsEnabled = button.IsEnabled;

                        botonClon.IsHitTestVisible = true;
                        _contenedorPrincipalBotones.Children.Add (botonClon);
                    }
                    _customButtons.Add (nombreBoton);
                }
            }
        }

        /// <summary>
        /// Sets IsChecked on the given button and on its counterpart. For an original, the clone is
        /// searched among the bar's children as name + "Copia"; for a clone, the suffix is stripped
        /// and the original is found through the bar's name scope. The counterpart's parent and
        /// content are cast directly, so they must be StackPanels (the content may be null). When
        /// no counterpart exists, only the given button changes.
        /// </summary>
        public void CheckButton (ToggleButton boton, bool estado)
        {
            object control = null;

            boton.IsChecked = estado;
            string search;
            if ((string) boton.Tag != "Copia")
            {
                search = boton.Name + "Copia";
                foreach (object child in _contenedorPrincipalBotones.Children)
                    if (((FrameworkElement) child).Name == search)
                        control = child;
            }
            else
            {
                search = boton.Name.Remove (boton.Name.Length - "Copia".Length);
                control = _contenedorPrincipalBotones.FindName (search);
            }
            if (control is ToggleButton)
            {
                ToggleButton tg = (ToggleButton) control;
                tg.IsChecked = estado;

                tg.IsHitTestVisible = true;

                ((StackPanel) tg.Parent).IsHitTestVisible = true;

                var stack = ((StackPanel) tg.Content);
                if (stack != null)
                {
                    stack.IsHitTestVisible = true;
                    foreach (FrameworkElement element in stack.Children)
                        element.IsHitTestVisible = true;
                }
            }
        }

        /// <summary>
        /// Yields the StackPanel content of each child of panel, skipping other content; every
        /// child must be a ContentControl, because Cast throws otherwise.
        /// </summary>
        private IEnumerable<StackPanel> GetPaneles (Panel panel)
        {
            return panel.Children.Cast<ContentControl> ().Where (botonera => botonera.Content is StackPanel).Select (
                botonera => botonera.Content as StackPanel);
        }

        /// <summary>
        /// Works like CheckButton but for IsEnabled, dimming both buttons to opacity 0.5 when
        /// disabled and restoring 1 otherwise. For a clone, the original is looked up in the name
        /// scope of _contenedorAmbosBotones.
        /// </summary>
        public void EnableButton (ToggleButton boton, bool enabled)
        {
            object control = null;
            boton.IsEnabled = enabled;
            boton.Opacity = enabled ? OpacidadHabilitado : OpacidadDeshabilitado;
            string search;
            if ((string) boton.Tag != "Copia")
            {
                search = boton.Name + "Copia";
                foreach (object child in _contenedorPrincipalBotones.Children)
                    if (((FrameworkElement) child).Name == search)
                        control = child;
            }
            else
            {
                search = boton.Name.Remove (boton.Name.Length - "Copia".Length);
                control = _contenedorAmbosBotones.FindName (search);
            }
            if (control is ToggleButton)
            {
                ToggleButton tg = (ToggleButton) control;
                tg.IsEnabled = enabled;
                tg.Opacity = enabled ? OpacidadHabilitado : OpacidadDeshabilitado;
            }
        }

        /// <summary>
        /// Mirrors visibility the same way; hidden buttons are Collapsed, so they take no space in
        /// their panel.
        /// </summary>
        public void ShowButton (ToggleButton boton, bool isShowed)
        {
            object control = null;
            boton.Visibility = isShowed ? Visibility.Visible : Visibility.Collapsed;
            string search;
            if ((string) boton.Tag != "Copia")
            {
                search = boton.Name + "Copia";
                foreach (object child in _contenedorPrincipalBotones.Children)
                    if (((FrameworkElement) child).Name == search)
                        control = child;
            }
            else
            {
                search = boton.Name.Remove (boton.Name.Length - "Copia".Length);
                control = _contenedorAmbosBotones.FindName (search);
            }
            if (control is ToggleButton)
            {
                ToggleButton tg = (ToggleButton) control;
                tg.Visibility = isShowed ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Lazily yields the ToggleButtons directly inside those StackPanels, ignoring other
        /// children and deeper nesting.
        /// </summary>
        private IEnumerable<ToggleButton> GetButtons (Panel panel)
        {
            foreach (StackPanel panelBotonera in GetPaneles (panel))
                foreach (UIElement child in panelBotonera.Children)
                    if (child is ToggleButton)
                        yield return child as ToggleButton;
        }
    }
}

/*
 * Hosts one exchangeable GiocondaMenu panel at a time inside panelContenedorPantallas and keeps
 * the borderless window sized to the monitor it is on. Panels come from the LoadPanel delegate
 * given to the constructor. Each new panel is bound to the container's size, and the old one is
 * either disposed or kept in _previousmenu so ShowPreviousPanel can bring it back. Panel switches
 * trigger an autosave when the case is modified. The header's close and back buttons are routed to
 * the current panel. EnsureHeight replaces system maximize with its own fill/restore toggle, which
 * keeps its state in prevHeight, prevWidth and preMaximized.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Screen = System.Windows.Forms.Screen;

namespace Zenvidor.Panacea.Gioconda
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using Zenvidor.Panacea.Gioconda.FenraNix;
    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
    using Zenvidor.Panacea.Gioconda.ModulesCommons;

    public sealed partial class GiocondaMainWindow : GiocondaWindow
    {
        //List of new configuration
        public static List<Models.NewTaxonomy.Configuration> _nuevasConfiguraciones;

        /// <summary>
        /// loadPanel is the only source of panels, and ShowGiocondaMenu raises LoadPanel without a
        /// null check, so it must be non-null.
        /// </summary>
        public GiocondaMainWindow(Models.OrthodonticModel.CaseCommonFunctions.SaveEvent save, Models.OrthodonticModel.Case caso, string titulo, GiocondaServiceReference.ClientDescriptor cliente, LoadPanelEvent loadPanel, Models.Treatment.Consultant consultant = null)
            : base(caso, save, titulo)
        {
            InitializeComponent();
            this.Consultant = consultant;
            this.Header.Titulo = titulo;
            this.Title = titulo;
            this.LoadPanel += loadPanel;
            this.Activated += GiocondaMainWindow_Activated;
            this.Header.CloseClick += CabeceraGiocondaGrande_PulsacionCerrar;
            this.Header.CloseGiocondaClick += CabeceraGiocondaGrande_PulsacionCerrarX;
            this.Header.SaveClick += CabeceraGiocondaGrande_PulsacionGuardar;
            this.Header.VolverClick += Header_VolverClick;
            this.LocationChanged += GiocondaMainWindow_LocationChanged; 
            // With no system chrome, the custom Header is the only title bar, and it is also the
            // drag handle through DragForm.
            this.WindowStyle = WindowStyle.None;
            this.ResizeMode = ResizeMode.CanMinimize;
            WindowState = System.Windows.WindowState.Normal;
        }

        private void GiocondaWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // On first load, preMaximized is false, so the window stores its size, fills the
            // working area and flips preMaximized to true; StateChanged is subscribed only after
            // this first fit.
            EnsureHeight(true);
            this.StateChanged += new EventHandler(GiocondaMainWindow_StateChanged);
        }

        void GiocondaMainWindow_StateChanged(object sender, EventArgs e)
        {
            // System maximize is intercepted and turned into the custom toggle: a filled window is
            // restored to prevHeight/prevWidth, a restored one is filled again, and the state goes
            // back to Normal.
            if (WindowState == WindowState.Maximized)
            {
                EnsureHeight(true);
                WindowState = System.Windows.WindowState.Normal;
            }
        }

        void GiocondaMainWindow_LocationChanged(object sender, EventArgs e)
        {
            // Moving the window only recalculates the size limits for the monitor it is now on; it
            // never toggles.
            EnsureHeight(false);
        }

        /// <summary>
        /// Make sure that the window is not bigger than the monitor its in - if so resize it
        /// </summary>
        private void EnsureHeight(bool changedMaximized = false)
        {
            // Screen.FromHandle picks the monitor holding the largest part of the window.
            Screen screen = Screen.FromHandle(new WindowInteropHelper(this).Handle);
            PresentationSource source = PresentationSource.FromVisual(this);
            // The working area is in device pixels and WPF sizes are in DIPs, so dividing by the
            // scale converts them; 1080 px at 150% (M11 = 1.5) gives MaxHeight 720. Before a
            // presentation source exists, a scale of 1.0 is used.
            double dpiX = source == null ? 1.0 : source.CompositionTarget.TransformToDevice.M11;

            MaxHeight = (screen.WorkingArea.Height) / dpiX;
            MaxWidth = (screen.WorkingArea.Width) / dpiX;

            if (changedMaximized)
            {
                // preMaximized true means the window currently fills the screen, so it goes back
                // to the size saved on the previous fill.
                if (preMaximized)
                {
                    Height = prevHeight;
                    Width = prevWidth;
                    ResizeMode = ResizeMode.CanResizeWithGrip;
                }
                else
                {
                    prevHeight = Height;
                    prevWidth = Width;

                    Height = MaxHeight;
                    Width = MaxWidth;

                    Left = screen.WorkingArea.Left;
                    Top = screen.WorkingArea.Top;
                    ResizeMode = ResizeMode.CanMinimize;
                }
                preMaximized = !preMaximized;
            }
        }

        private void GiocondaMainWindow_Activated(object sender, EventArgs e)
        {
            if (Cargando.IsVisible)
            {
                Cargando.Activate();
            }
        }

        public ExplorationPatientClinic ExplorationPatientClinic { get; set; }
        public Models.NewTaxonomy.Configuration Configuration { get; set; }        

        public Consultant Consultant { get; private set; }

        /// <summary>
        /// Returns the menu built for the requested panel; a null result leaves the current panel
        /// untouched.
        /// </summary>
        public delegate GiocondaMenu LoadPanelEvent(PanelesVentanas panel,object custom);
        public event LoadPanelEvent LoadPanel;

        public delegate void ShowThePanelEvent(GiocondaMenu panel);

        /// <summary>
        /// Swaps the single hosted panel. With isOnlyHide the old panel is kept undisposed in
        /// _previousmenu; otherwise it is disposed before removal.
        /// </summary>
        private void ShowGiocondaMenu(PanelesVentanas panel, object custom = null, bool isOnlyHide = false)
        {
            var newMenu = LoadPanel(panel, custom);
            if (newMenu != null)
            {
                if (this.panelContenedorPantallas.Children.Count > 0 && this.panelContenedorPantallas.Children[0] != null)
                {
                    GiocondaMenu oldMenu = (GiocondaMenu)this.panelContenedorPantallas.Children[0];
                    if (!isOnlyHide)
                    {
                        oldMenu.Dispose();
                        if (oldMenu == _previousmenu)
                            _previousmenu = null;
                    }
                    else
                    {
                        if (_previousmenu != null && _previousmenu != oldMenu)
                        {
                            _previousmenu.Dispose();
                        }
                        _previousmenu = (GiocondaMenu)this.panelContenedorPantallas.Children[0];
                    }

                    this.panelContenedorPantallas.Children.RemoveAt(0);
                }
                this.panelContenedorPantallas.Children.Add(newMenu);

                // The bindings make the panel follow the container's actual size, so it resizes
                // together with the window.
                var heightBinding = new Binding("ActualHeight");
                var widthBinding = new Binding("ActualWidth");

                heightBinding.Source = panelContenedorPantallas;
                widthBinding.Source = panelContenedorPantallas;

                newMenu.SetBinding(GiocondaMenu.HeightProperty, heightBinding);
                newMenu.SetBinding(GiocondaMenu.WidthProperty, widthBinding);
                // Initialize runs only after the panel is in the container and bound.
                newMenu.Initialize();
            }
        }

        public void ShowPanel(PanelesVentanas panel, object custom = null)
        {
            this.ShowGiocondaMenu(panel, custom);
            // The autosave comes after the switch and is skipped when the target is
            // SeleccionPaciente.
            if (IsModifiedCase && panel != PanelesVentanas.SeleccionPaciente)
            {
                RaiseEventAutoSave("");
            }
        }

        public void ShowPreviousPanel()
        {
            // The current panel is disposed and the kept panel is put back. Only its header is
            // re-initialized, not Initialize, so its own state survives. ShowPanelHidePrevious
            // must have stored a panel first.
            if (this.panelContenedorPantallas.Children.Count > 0 && this.panelContenedorPantallas.Children[0] != null)
            {
                GiocondaMenu oldMenu = (GiocondaMenu)this.panelContenedorPantallas.Children[0];
                this.panelContenedorPantallas.Children.RemoveAt(0);
                oldMenu.Dispose();
            }
            this.panelContenedorPantallas.Children.Add(_previousmenu);

            var heightBinding = new Binding("ActualHeight");
            var widthBinding = new Binding("ActualWidth");

            heightBinding.Source = panelContenedorPantallas;
            widthBinding.Source = panelContenedorPantallas;

            _previousmenu.SetBinding(GiocondaMenu.HeightProperty, heightBinding);
            _previousmenu.SetBinding(GiocondaMenu.WidthProperty, widthBinding);
            _previousmenu.InitializeHeader();
        }

        public void ShowPanelHidePrevious(PanelesVentanas panel, object custom)
        {
            // Unlike ShowPanel, this autosaves for every target panel.
            this.ShowGiocondaMenu(panel, custom, true);

            if (IsModifiedCase)
            {
                RaiseEventAutoSave("");
            }
        }

        /// <summary>
        /// Valida el panel de Gioconda visible actualmente.
        /// </summary>
        public bool Validate()
        {
            // Needs a shown panel, because GetCurrentPanel returns null when the container is
            // empty.
            return GetCurrentPanel().Validate();
        }

        public GiocondaMenu GetCurrentPanel()
        {
            GiocondaMenu menu = null;
            if (panelContenedorPantallas.Children.Count > 0)
            {
                // A direct cast, so any child that is not a GiocondaMenu throws
                // InvalidCastException.
                menu = (GiocondaMenu)this.panelContenedorPantallas.Children[0];
            }

            return menu;
        }

        private void CabeceraGiocondaGrande_PulsacionGuardar(object sender)
        {
            RaiseEventSave("button click");
        }

        private void CabeceraGiocondaGrande_PulsacionCerrar(object sender)
        {
            // The current panel's CerrarEstudio runs first. Only a null sender then drops the case
            // and clears the modified flag, so no autosave follows, and restores the taxonomy
            // model from disk if reports had been loaded for the case.
            CloseSectionOrBack(true);

            if (sender == null)
            {
                this.Case = null;
                this.IsModifiedCase = false;
                if (NewGiocondaModel.IsReportsLoadedForCase)
                {
                    NewGiocondaModel.RestoreModelFromDisk();
                    NewGiocondaModel.IsReportsLoadedForCase = false;
                }
            }
        }

        void CabeceraGiocondaGrande_PulsacionCerrarX(object sender)
        {
            // The X button closes the whole window, not just the current study.
            this.Close();
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The flag is consumed by OnMouseEnter, so the study list refreshes once on the first
            // mouse entry after the window becomes visible.
            _isVisibleChanged = this.Visibility == System.Windows.Visibility.Visible;
        }

        private void Window_GotFocus(object sender, RoutedEventArgs e)
        {
            // GotFocus is routed and bubbles up from child controls, so any focus change inside
            // the window can trigger a refresh.
            ReloadControlNuevoEstudioBuscar();
        }

        private void ReloadControlNuevoEstudioBuscar()
        {
            // The panel is matched by its type-name string, and RefrescarEstudiosPeriodly is
            // requested by name through Invoke.
            if (this.IsVisible && panelContenedorPantallas.Children.Count > 0 && panelContenedorPantallas.Children[0].GetType().Name == "NuevoEstudioBuscar")
            {
                var dg = panelContenedorPantallas.Children[0] as GiocondaMenu;
                if (dg != null) dg.Invoke("RefrescarEstudiosPeriodly");
            }
        }

        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            if (!_isVisibleChanged)
                return;
            
            _isVisibleChanged = false;

            ReloadControlNuevoEstudioBuscar();
        }

        private void Header_VolverClick(object sender)
        {
            CloseSectionOrBack();
        }

        /// <summary>
        /// Both header buttons act on the current panel. When the window is hidden or has no panel,
        /// nothing happens.
        /// </summary>
        private void CloseSectionOrBack(bool isCerrarestudio = false)
        {
            if (this.IsVisible && panelContenedorPantallas.Children.Count > 0)
            {
                GiocondaMenu oldMenu = (GiocondaMenu)this.panelContenedorPantallas.Children[0];
                if (isCerrarestudio)
                {
                    oldMenu.CerrarEstudio();
                }
                else
                {
                    oldMenu.Volver();
                }
            }
        }

        //Arrastrar la ventana
        private void DragForm(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, which the header's MouseLeftButtonDown
            // handler guarantees.
            DragMove();
        }

        private void GiocondaWindow_LayoutUpdated(object sender, EventArgs e)
        {
        }

        public bool IsLockedDatosPaciente { get; set; }
        private bool _isVisibleChanged;

        private GiocondaMenu _previousmenu;

        /// <summary>
        /// State for the fill/restore toggle; prevHeight and prevWidth are meaningful only after a
        /// fill has stored them.
        /// </summary>
        public double prevHeight;
        public double prevWidth;
        public bool preMaximized = false;
    }
}

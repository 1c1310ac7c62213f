/*
 * Header bar for the main windows: a title bar, a row of back, save, save-as, report and close
 * buttons, and an optional sub-header, with clicks turned into events. Callers first call
 * Initialize to choose which buttons show and which template the back button uses, then
 * InitializeSubHeader. Close and save work on the hosting window, found by walking the logical
 * parent chain. They use reflection on that window to read IsModifiedCase, call Validate and clear
 * Case, so the window type must expose those members. Minimize, restore and double-click resize
 * act on that same window.
 */
using Zenvidor.Panacea.Gioconda.Resources;
using System.Windows.Media;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;
using System.Windows.Media.Animation;
using System.ComponentModel.Design;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    /// <summary>
    /// Interaction logic for giocondaHeader.xaml
    /// </summary>
    public partial class GiocondaHeaderControl : System.Windows.Controls.UserControl
    {
        #region Params
        #region Events
        /// <summary>
        /// Handlers receive only a sender; OnCloseClick passes null instead of this on the discard
        /// path.
        /// </summary>
        public delegate void EventHandlerButtonClick(object sender);
        public event EventHandlerButtonClick CloseClick;
        public event EventHandlerButtonClick CloseGiocondaClick;
        public event EventHandlerButtonClick SaveClick;
        public EventHandlerButtonClick SaveReportClick;
        public event EventHandlerButtonClick SaveAsClick;
        public event EventHandlerButtonClick VolverClick;
        public EventHandlerButtonClick ActionClick;
        public delegate void EventHandlerChangedSex(bool? IsSexoMasculino);
        #endregion

        /// <summary>
        /// Read only by the double-click handler, which resets it to true every time, so setting it
        /// false from outside suppresses exactly one double-click resize.
        /// </summary>
        public bool _controlExpander = true;

        /// <summary>
        /// Cache for WindowParent. Once found, the window is never looked up again, even if the
        /// control is moved.
        /// </summary>
        private Window _windowParent = null;

        #region PublicParam
        /// <summary>
        /// Passes straight through to the title text of barraTitulo; no value is stored here.
        /// </summary>
        public string Titulo
        {
            get
            {
                return barraTitulo.Title.Text;
            }
            set
            {
                barraTitulo.Title.Text = value;
            }
        }
        /// <summary>
        /// Write-only switches. Enabling is independent of visibility, which Initialize sets.
        /// </summary>
        public bool IsEnableBotonGuardar
        {
            set
            {
                btnGuardarEstudio.IsEnabled = value;
            }
        }
        public bool IsEnableBotonGuardarReport
        {
            set
            {
                btnGuardarReport.IsEnabled = value;
            }
        }
        public bool IsEnableBotonGuardarComo
        {
            set
            {
                btnGuardarComoEstudio.IsEnabled = value;
            }
        }
        public EvviFen ActionEvviFenHeader
        {
            get
            {
                return this.ActionButtonHeader;
            }
        }
        /// <summary>
        /// Same effect as the isCerrarVisible argument of Initialize, but usable later without
        /// resetting the other buttons.
        /// </summary>
        public bool IsCerrarCasoVisible
        {
            set
            {
                btnCerrarEstudio.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            }
        }
        /// <summary>
        /// Reports the visibility last set by Initialize; a disabled but visible button still
        /// counts as visible.
        /// </summary>
        public bool IsGuardarVisible
        {
            get
            {
                return btnGuardarEstudio.Visibility == Visibility.Visible;
            }
        }
        public bool IsGuardarReportVisible
        {
            get
            {
                return btnGuardarReport.Visibility == Visibility.Visible;
            }
        }
        #endregion
        #endregion

        #region EventsMethods
        #region Methods
        public GiocondaHeaderControl()
        {
            this.InitializeComponent();

        }
        /// <summary>
        /// Every visibility argument is applied on each call. Initialize() with no arguments
        /// therefore hides save, save-as, close and report and shows back, and compact mode then
        /// hides back again. In compact mode it collapses the sub-header, while extended mode
        /// leaves the sub-header as it was, so call InitializeSubHeader afterwards.
        /// </summary>
        public void Initialize(bool isExtended = false,
            PanelesVentanas panelActual = PanelesVentanas.MenuInicial,
            bool isGuardarVisible = false,
            bool isGuardarComoVisible = false,
            bool isCerrarVisible = false,
            bool isGuardarReportsVisible = false,
            bool isVolverVisible = true
            )
        {
            // Set first because the compact branch below overrides it. For example, isExtended
            // false with isVolverVisible true still ends with the back button collapsed.
            this.btnVolver.Visibility = isVolverVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            bool searchEstudio = panelActual == PanelesVentanas.Taxonomias ||
                panelActual == PanelesVentanas.AbrirNuevoCaso ||
                panelActual == PanelesVentanas.Opciones;
            // The Resources indexer looks only in this control's own dictionary, unlike
            // FindResource in SetStyleIVolverButton. Any panel not named here, including the
            // default MenuInicial, falls through to btnVolverEstudioCaso.
            if (searchEstudio)
                this.btnVolver.Template = (ControlTemplate)Resources["btnVolverEstudioInicio"];
            else if( panelActual == PanelesVentanas.ProyectionPaso1 ||
                panelActual == PanelesVentanas.ProyectionPaso1a ||
                panelActual == PanelesVentanas.ProyectionPaso1b ||
                panelActual == PanelesVentanas.ProyectionPaso1c ||
                panelActual == PanelesVentanas.ProyectionPaso2 ||
                panelActual == PanelesVentanas.ProyectionPaso3 ||
                panelActual == PanelesVentanas.ProyectionPaso4)
                this.btnVolver.Template = (ControlTemplate)Resources["btnVolverEstudio"];
            else if ( panelActual == PanelesVentanas.ConfiguracionesReports)
                this.btnVolver.Template = (ControlTemplate)Resources["btnVolverConfiguracionPrescriptores"];
            else
                this.btnVolver.Template = (ControlTemplate)Resources["btnVolverEstudioCaso"];

            // Extended mode shows the small logo inside the title bar. Compact mode shows
            // LogoGrande instead and hides both the back button and the sub-header.
            if (isExtended )
            {
                this.barraTitulo.Logo.Visibility = Visibility.Visible;
                this.LogoGrande.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.barraTitulo.Logo.Visibility = Visibility.Collapsed;
                this.LogoGrande.Visibility = Visibility.Visible;
                this.btnVolver.Visibility = Visibility.Collapsed;

                this.SubHeader.Visibility = Visibility.Collapsed;
            }

            this.btnGuardarEstudio.Visibility = isGuardarVisible?System.Windows.Visibility.Visible:System.Windows.Visibility.Collapsed;
            this.btnGuardarComoEstudio.Visibility = isGuardarComoVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.btnCerrarEstudio.Visibility = isCerrarVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.btnGuardarReport.Visibility = isGuardarReportsVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// FindResource searches up the element tree and the application resources, and throws if
        /// the key is missing. It replaces the template Initialize picked, so call it after
        /// Initialize.
        /// </summary>
        public void SetStyleIVolverButton(string style)
        {
            this.btnVolver.Template = (ControlTemplate)this.FindResource(style);
        }
        /// <summary>
        /// Null strings and a default-constructed Color mean "leave as is", so earlier values
        /// persist across calls, while the two visibility flags are always applied. A default Color
        /// can therefore never be set as a colour here.
        /// </summary>
        public void InitializeSubHeader(bool isVisible = false,
                    string subTitulo = null,
                    string titulo = null,
                    System.Windows.Media.Color color = new System.Windows.Media.Color(),
                    
                    bool isVisibleButtonAction = true,
                    string tituloButtonAction = null,
                    string subtituloButtonAction = null,
                    System.Windows.Media.Color colorButtonAction = new System.Windows.Media.Color(),
                    System.Windows.Controls.UserControl controlForLoad = null,
                    bool clearControl = false)
        {
            this.SubHeader.Visibility = isVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.ActionButtonHeader.Visibility = isVisibleButtonAction ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            
            // A control is added only to an empty panel, so replacing one needs clearControl true.
            // For example, a second call with another controlForLoad and clearControl false keeps
            // the first control and ignores the new one.
            if (clearControl && this.PanelBotonesSubHeader.Children.Count > 0)
                this.PanelBotonesSubHeader.Children.Clear();

            if (controlForLoad != null && this.PanelBotonesSubHeader.Children.Count == 0)
                this.PanelBotonesSubHeader.Children.Add(controlForLoad);

            if (titulo != null)
            {
                this.tituloSubHeader.Content = titulo;
            }

            if (subTitulo != null)
            {
                this.subtituloSubHeader.Content = subTitulo;
            }

            if (color != new System.Windows.Media.Color() )
            {
                this.SubHeader.Background = new System.Windows.Media.SolidColorBrush(color);
            }

            if (tituloButtonAction != null)
            {
                this.ActionButtonHeader.Titulo = tituloButtonAction;
            }

            if (subtituloButtonAction != null)
            {
                this.ActionButtonHeader.SubTitulo = subtituloButtonAction;
            }

            if (colorButtonAction != new System.Windows.Media.Color())
            {
                // Fondo and Resalto get the same colour, each through its own brush.
                this.ActionButtonHeader.Fondo = new System.Windows.Media.SolidColorBrush(colorButtonAction);
                this.ActionButtonHeader.Resalto = new System.Windows.Media.SolidColorBrush(colorButtonAction);
            }

        }



        /// <summary>
        /// Asks only when the hosting window's IsModifiedCase is true; otherwise result stays No
        /// and the case closes without a prompt. Yes validates; if valid it saves, raises
        /// CloseClick with this as sender and clears Case, and if invalid it shows the validation
        /// message and keeps the case open. No raises CloseClick with a null sender and clears
        /// Case. Cancel does nothing. IsModifiedCase must be a public bool property and Case a
        /// writable public property, or the reflection calls throw.
        /// </summary>
        private void OnCloseClick()
        {
            System.Type tipo = WindowParent.GetType();
            bool Changed = (bool)tipo.GetProperty("IsModifiedCase").GetValue(WindowParent, null);
            MessageBoxResult result = MessageBoxResult.No;
            if (Changed)
                result = CustomMessage.Show(Zenvidor.Panacea.Gioconda.Resources.Resources.String002,
                                            Zenvidor.Panacea.Gioconda.Resources.Resources.String001,
                                            MessageBoxButton.YesNoCancel, CustomMessageType.Informacion);

            if (result == MessageBoxResult.Yes)
            {

                // Validate runs here and again inside OnSaveClick, and both checks must pass for
                // SaveClick to be raised.
                MethodInfo mi = tipo.GetMethod("Validate");
                if ((bool)mi.Invoke(WindowParent, null))
                {
                    this.OnSaveClick();
                    // CloseClick fires before Case is cleared, so handlers can still see the case
                    // being closed.
                    if (CloseClick != null)
                        CloseClick.Invoke(this);

                    tipo.GetProperty("Case").SetValue(WindowParent, null, null);
                }
                else
                {
                    CustomMessage.Show(Zenvidor.Panacea.Gioconda.Resources.Resources.String003, Zenvidor.Panacea.Gioconda.Resources.Resources.String004, MessageBoxButton.OK, CustomMessageType.Validacion);
                }

            }
            else if (result == MessageBoxResult.No)
            {
                // The null sender marks the discard path, so handlers can tell it apart from
                // save-and-close.
                if (CloseClick != null)
                    CloseClick.Invoke(null);

                tipo.GetProperty("Case").SetValue(WindowParent, null, null);
            }
        }
        private void OnVolverClick()
        {
            // Notificar para movernos atras en Pestaña control
            if (VolverClick != null)
                VolverClick.Invoke(this);
        }
        /// <summary>
        /// Raised directly, without the IsModifiedCase check that OnCloseClick makes.
        /// </summary>
        private void OnCloseGiocondaClick()
        {
            // Cerrar la gestion del caso
            if (CloseGiocondaClick != null)
                CloseGiocondaClick.Invoke(this);

        }
        /// <summary>
        /// Validate must be a public parameterless method returning bool, because Invoke passes
        /// null arguments. SaveClick is raised only when Validate returns true; otherwise the
        /// validation message is shown and nothing is saved.
        /// </summary>
        private void OnSaveClick()
        {
            // Obtenemos un handler para comprobar la validez del caso
            // Validar Paciente
            System.Type tipo = WindowParent.GetType();
            MethodInfo mi = tipo.GetMethod("Validate");

            // Si es valido
            if ((bool)mi.Invoke(WindowParent, null))
            {
                // Notificar guardar
                if (SaveClick != null)
                    SaveClick.Invoke(this);

            }
            else
            {
                CustomMessage.Show(Zenvidor.Panacea.Gioconda.Resources.Resources.String003, Zenvidor.Panacea.Gioconda.Resources.Resources.String004, MessageBoxButton.OK, CustomMessageType.Validacion);
            }

        }
        /// <summary>
        /// No validation here, unlike OnSaveClick; the report handler receives the click as is.
        /// </summary>
        private void OnSaveReportClick()
        {
            // Notificar guardar
            if (SaveReportClick != null)
                SaveReportClick.Invoke(this);
        }
        private void OnSaveAsClick()
        {
            // Notificar guardarComo
            if (SaveAsClick != null)
                SaveAsClick.Invoke(this);
        }
        private void OnActionClick()
        {
            if (ActionClick != null)
                ActionClick.Invoke(this);
        }
        #endregion
       
        /// <summary>
        /// Static helpers that act on whatever Window they are given and keep no state.
        /// </summary>
        public static class ButtonsMenuClick
        {
            public static void Minimizar(Window actual)
            {
                actual.WindowState = System.Windows.WindowState.Minimized;
            }
            /// <summary>
            /// Toggles the state: Maximized becomes Normal, while Normal and Minimized both become
            /// Maximized.
            /// </summary>
            public static void RestoreMaximize(Window actual)
            {
                // Restore
                actual.WindowState = actual.WindowState == System.Windows.WindowState.Maximized ? System.Windows.WindowState.Normal : System.Windows.WindowState.Maximized;
            }
        }

        #endregion
        #region Handlers
        
       
        /// <summary>
        /// WindowParent throws when no window is found, so this handler passes that exception on
        /// rather than doing nothing.
        /// </summary>
        private void CabeceraGiocondaGrande_PulsacionMinimizar(object sender)
        {
            Window w = WindowParent;
            if (w != null)
                ButtonsMenuClick.Minimizar(w);
        }
        private void CabeceraGiocondaGrande__PulsacionRestaurar(object sender)
        {

            Window w = WindowParent;
            if (w != null)
                ButtonsMenuClick.RestoreMaximize(w);

        }
        /// <summary>
        /// The small close button goes through the full modified-case check, while the X button
        /// below only raises CloseGiocondaClick.
        /// </summary>
        private void CabeceraGiocondaGrande_PulsacionCerrar(object sender)
        {
            OnCloseClick();
        }
        private void CabeceraGiocondaGrande_PulsacionCerrarX(object sender)
        {

            OnCloseGiocondaClick();
        }

        //Columna de configuracion
        private void btnGuardarEstudio_Click(object sender, RoutedEventArgs e)
        {
            OnSaveClick();
        }
        private void btnGuardarReport_Click(object sender, RoutedEventArgs e)
        {
            OnSaveReportClick();
        }
        private void btnGuardarComo_Click(object sender, RoutedEventArgs e)
        {
            OnSaveAsClick();
        }
        private void btnCerrarConfig_Click(object sender, RoutedEventArgs e)
        {
            OnCloseClick();
        }
        private void btnVolver_Click(object sender, RoutedEventArgs e)
        {
            OnVolverClick();
        }

        /// <summary>
        /// Resizes only when the double-click lands over barraTitulo and _controlExpander is true;
        /// double-clicks elsewhere in the header do nothing.
        /// </summary>
        private void UserControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Solo si se ha pulsado sobre una toolBar sin especificar accion Redimensionar o Minimizar la ventana
            if (_controlExpander == true && barraTitulo.IsMouseOver == true)
            {
                Window w = WindowParent;
                if (w != null)
                    ButtonsMenuClick.RestoreMaximize(w);
            }

            // Reset every time, so a suppression set from outside lasts for one double-click only.
            _controlExpander = true;
        }
     
        /// <summary>
        /// Walks FrameworkElement.Parent, the logical parent, upwards until it finds a Window, then
        /// caches it. It throws String005 when the chain ends or reaches something that is not a
        /// FrameworkElement, so it must not be read before the control is inside a window, for
        /// example from the constructor. Example: a header inside a Grid inside a Window resolves
        /// after two steps.
        /// </summary>
        private Window WindowParent
        {
            get
            {
                if (_windowParent == null)
                {
                    DependencyObject obj = this;
                    while (true)
                    {
                        if (obj == null)
                            throw new Exception(Zenvidor.Panacea.Gioconda.Resources.Resources.String005);

                        if (obj is Window )
                        {
                            _windowParent = obj as Window;
                            break;
                        }
                        else if (obj is System.Windows.FrameworkElement)
                            obj = ((FrameworkElement)obj).Parent;
                        else
                            throw new Exception(Zenvidor.Panacea.Gioconda.Resources.Resources.String005);
                    }
                    
                }
                
                return _windowParent;
            }
        }

        /// <summary>
        /// Only forwards the click; the action button's look is set through InitializeSubHeader.
        /// </summary>
        private void ActionButtonHeader_Click(object sender, RoutedEventArgs e)
        {
            OnActionClick();
        }
         #endregion
      

    }
  
   

}

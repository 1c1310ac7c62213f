/*
 * Lets the user choose between the default page header and footer and a custom one, and keeps the
 * choice in the Page's IsHeaderFooterDefault flag. Initialize attaches to the page's
 * OrientationChanged event, records the orientation and checks the radio that matches the flag,
 * which builds the matching panel. In custom mode the panel holds a horizontal or vertical header
 * and footer editor chosen by orientation, and an orientation change rebuilds it. The icons on
 * both radios follow the stored orientation, and every redraw of them notifies the page through
 * OnCabeceraChanged.
 */
namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    using System;
    using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using Orientation = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Orientation;
    using Page = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Page;

    /// <summary>
    /// Lógica de interacción para EncabezadoPieDropDownMenu.xaml
    /// </summary>
    public partial class EncabezadoPieDropDownMenu
    {
        /// <summary>
        /// La pagina
        /// </summary>
        private Page _pagina;

        /// <summary>
        /// Define la orientacion de la pagina
        /// </summary>
        private Orientation _orientation = Orientation.Vertical;

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="EncabezadoPieDropDownMenu"/>.
        /// </summary>
        public EncabezadoPieDropDownMenu()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Inicializas el fondo de los componentes visuales
        /// </summary>
        /// <param name="pagina">La pagina.</param>
        public void Initialize(Page pagina)
        {
            IsExpanded = false;

            // Detaches from the previous page when another page is shown, so orientation changes
            // on that earlier page no longer redraw this menu.
            if (_pagina != null && _pagina != pagina)
            {
                _pagina.OrientationChanged -= this._page_OrientationChanged;
            }

            pagina.OrientationChanged += this._page_OrientationChanged;

            // _pagina and _orientation are set before either radio is checked, because the Checked
            // handlers and CambiarImagenesEncabezados use them.
            _pagina = pagina;
            _orientation = _pagina.Orientation;

            // A radio raises Checked only when it was unchecked, so the panel is also built
            // directly here. On a first call, the handler and this direct call both build it.
            if (_pagina.IsHeaderFooterDefault)
            {
                PorDefecto.IsChecked = true;
                this.MostrarPorDefecto();
                return;
            }

            Personalizado.IsChecked = true;
            this.MostrarPersonalizados();
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        public override bool Validate()
        {
            return true;
        }

        /// <summary>
        /// Muestra la ventana del menu del pie y encabezado, si la orientacion del papel se ha cambiado, se recatualiza el menu segun el tipo de pagina.
        /// </summary>
        /// <param name="newOrientation">Orientacion ala que se desea cambiar la página</param>
        /// <returns>Obtiene si la ventana debe de mostrarse o no</returns>
        private bool _page_OrientationChanged(Orientation newOrientation)
        {
            // Both branches of this handler return false.
            _orientation = newOrientation;

            this.CambiarImagenesEncabezados();


            // In default mode only the icons change; checking the default radio raises nothing
            // when it is already checked.
            if (_pagina.IsHeaderFooterDefault)
            {
                PorDefecto.IsChecked = true;
                return false; // En este caso no se muestra la ventana
            }

            // The custom radio is normally already checked here, so its handler would not run. The
            // panel is therefore rebuilt directly: HORIZONTAL gives MenuEncabezadoPieH and any
            // other value gives MenuEncabezadoPieV.
            Personalizado.IsChecked = true;

            DockPanel_Personalizado.Children.Clear();
            if (newOrientation == Orientation.Horizontal)
            {
                var encabezado = new MenuEncabezadoPieH(_pagina);
                DockPanel.SetDock(encabezado, Dock.Bottom);
                DockPanel_Personalizado.Children.Add(encabezado);
            }
            else
            {
                var encabezado = new MenuEncabezadoPieV(_pagina);
                DockPanel.SetDock(encabezado, Dock.Bottom);
                DockPanel_Personalizado.Children.Add(encabezado);
            }

            DockPanel_Defecto.Visibility = Visibility.Collapsed;
            DockPanel_Personalizado.Visibility = Visibility.Visible;


            return false; // En este caso no se muestra la ventana
        }

        /// <summary>
        /// Se crea el menu cuando se pulsa sobre el radio por defecto.
        /// </summary>
        /// <param name="sender">Objeto que realiza el evento</param>
        /// <param name="e">Eventos que se le realizan al objeto</param>
        private void PorDefecto_Checked(object sender, RoutedEventArgs e)
        {
            this.MostrarPorDefecto();
        }

        /// <summary>
        /// Se crea el menu cuando se pulsa sobre el radio por defecto.
        /// </summary>
        private void MostrarPorDefecto()
        {
            // The flag is set before CambiarImagenesEncabezados notifies the page, so the page
            // already reports default when notified.
            this._pagina.IsHeaderFooterDefault = true;

            this.CambiarImagenesEncabezados();

            DockPanel_Defecto.Visibility = Visibility.Visible;
            DockPanel_Personalizado.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Se crea el menu cuando se pulsa sobre el radio personalizado.
        /// </summary>
        /// <param name="sender">Objeto que realiza el evento</param>
        /// <param name="e">Eventos que se le realizan al objeto</param>
        private void Personalizado_Checked(object sender, RoutedEventArgs e)
        {
            this.MostrarPersonalizados();
        }

        /// <summary>
        /// Muestra el menu de las caracteristicas personalizadas de los encabezados y los pies de la pagina.
        /// </summary>
        private void MostrarPersonalizados()
        {
            // The flag is cleared before the first notification. The page is notified again at the
            // end, after the editor for its current orientation has been added.
            _pagina.IsHeaderFooterDefault = false;
            CambiarImagenesEncabezados();

            DockPanel_Personalizado.Children.Clear();

            // Explanatory text docked at the top, with the editor docked below it.
            TextBlock text = new TextBlock
                                 {
                                     Text = "El encabezado y el pie seran personalizados.",
                                     VerticalAlignment = VerticalAlignment.Center,
                                     Margin = new Thickness(5),
                                     TextWrapping = TextWrapping.Wrap
                                 };
            DockPanel.SetDock(text, Dock.Top);
            DockPanel_Personalizado.Children.Add(text);
            if (_pagina.Orientation == Orientation.Horizontal)
            {
                var encabezado = new MenuEncabezadoPieH(_pagina);
                DockPanel.SetDock(encabezado, Dock.Bottom);
                DockPanel_Personalizado.Children.Add(encabezado);
            }
            else
            {
                var encabezado = new MenuEncabezadoPieV(_pagina);
                DockPanel.SetDock(encabezado, Dock.Bottom);
                DockPanel_Personalizado.Children.Add(encabezado);
            }


            DockPanel_Defecto.Visibility = Visibility.Collapsed;
            DockPanel_Personalizado.Visibility = Visibility.Visible;

            // Avisa del cambio de encabezado Personalizado
            _pagina.OnCabeceraChanged();
        }

        /// <summary>
        /// Cambiars the imagenes encabezados.
        /// </summary>
        protected void CambiarImagenesEncabezados()
        {
            // Any orientation other than VERTICAL takes the horizontal icon, and both radios
            // always show the same image, loaded as a pack URI resource from the module assembly.
            // The closing OnCabeceraChanged call needs _pagina, so this method must not run before
            // Initialize.
            if (_orientation == Orientation.Vertical)
            {
                ImagenDefecto.Source = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoEncabezadoPiePage.png", UriKind.RelativeOrAbsolute));
                ImagenPersonalizado.Source = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoEncabezadoPiePage.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                ImagenDefecto.Source = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoEncabezadoPieHorizontal.png", UriKind.RelativeOrAbsolute));
                ImagenPersonalizado.Source = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoEncabezadoPieHorizontal.png", UriKind.RelativeOrAbsolute));
            }

            // Avisa del cambio de encabezado default
            this._pagina.OnCabeceraChanged();
        }
    }
}

/*
 * Keeps a page's orientation and print mode in step with two pairs of radio buttons. Initialize
 * must run first. It stores the page, checks the radio button that matches each current value, and
 * then binds the Orientation property two ways to the page's Orientation. After that, the
 * orientation handler sets the page's orientation through that binding, while the print handler
 * writes to the page directly.
 */
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Orientation = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Orientation;
using Page = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Page;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    /// <summary>
    /// Lógica de interacción para PagePropertiesDropDownMenu.xaml
    /// </summary>
    public partial class PagePropertiesDropDownMenu
    {
        /// <summary>
        /// Page being edited. It is null until Initialize runs, and impresion_Checked writes to it.
        /// </summary>
        private Page _pagina;

        public PagePropertiesDropDownMenu()
        {
            InitializeComponent();
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            private set { SetValue(OrientationProperty, value); }
        }

        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(PagePropertiesDropDownMenu));


        public void Initialize(Page pagina)
        {
            IsExpanded = false;
            // The page is stored before any radio button is checked. Checking a button raises its
            // Checked handler, and impresion_Checked writes to this page.
            _pagina = pagina;

            //Cargamos el estado inicial
            if (_pagina.Orientation == Orientation.Horizontal)
            {
                OrientacionHorizontal.IsChecked = true;
            }
            else
            {
                OrientacionVertical.IsChecked = true;
            }
            //Cargamos el estado inicial
            if (_pagina.TypeImpresion == TypeImpresion.Normal)
            {
                impresionNormal.IsChecked = true;
            }
            else
            {
                impresionTrasparente.IsChecked = true;
            }

            // The binding is created only after the initial radio state is set. From then on, each
            // value the orientation handler sets is passed back to the page because the mode is
            // TwoWay.
            Binding myBinding = new Binding("Orientation");
            myBinding.Source = _pagina;
            myBinding.Mode = BindingMode.TwoWay;
            SetBinding(OrientationProperty, myBinding);

        }

        /// <summary>
        /// Accepts every state the panel can hold, because the radio buttons offer only valid
        /// choices.
        /// </summary>
        public override bool Validate()
        {
            return true;
        }


        /// <summary>
        /// Detectamos si el usuario clickó en uno de los radio buttons. En cuyo caso cambiamos la orientación del GiocondaElement a campo de valor
        /// </summary>
        private void Orientacion_Checked(object sender, RoutedEventArgs e)
        {
            // Only Checked is handled, so this runs for the button that has just become checked.
            // IsChecked is nullable, and a null or false value on the horizontal button is treated
            // as vertical.
            if (OrientacionHorizontal.IsChecked.HasValue && OrientacionHorizontal.IsChecked.Value)
            {
                Orientation = Orientation.Horizontal;
            }
            else
            {
                Orientation = Orientation.Vertical;
            }
        }



        private void impresion_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton radio = (RadioButton)sender;
            // The sender's name picks the print mode. A name that matches neither case leaves the
            // page unchanged.
            switch (radio.Name)
            {
                case "impresionNormal":
                    _pagina.TypeImpresion = TypeImpresion.Normal;
                    break;
                case "impresionTrasparente":
                    _pagina.TypeImpresion = TypeImpresion.Trasparencia;
                    break;
            }
        }
    }
}

/*
 * Shows one parameter of a measure's calculation as an icon and a name, with a replace button that
 * raises SustituirParameter carrying that parameter. Initialize composes a missing name, then
 * picks the icon from the exact type of the parameter's element. It must run before any click,
 * because the event passes the parameter it stores.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Commons;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    /// <summary>
    /// Interaction logic for ElementMeasureData.xaml
    /// </summary>
    public partial class ElementMeasureData : UserControl
    {
        #region Attributes

        /// <summary>
        /// Set by Initialize and passed unchanged to SustituirParameter subscribers.
        /// </summary>
        private CalculatedParameter _parameter;

        #endregion Attributes

        #region Constructor

        public ElementMeasureData()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Events

        public event SustituirParameterHanler SustituirParameter;

        /// <summary>
        /// Raises the event with a null sender and the stored parameter, and only when a subscriber
        /// exists.
        /// </summary>
        private void OnSustituirParameter()
        {
            var handler = SustituirParameter;

            if (handler != null)
            {
                handler(null, _parameter);
            }
        }

        #endregion Events

        #region Methods

        public void Initialize(CalculatedParameter parameter)
        {
			GiocondaElement giocondaElement = parameter.GiocondaElement;
			// A null or empty name is first passed to Functions.ComponerNombre, and Name is read
			// only after that call.
			if (String.IsNullOrEmpty(giocondaElement.Name))
			{
				Functions.ComponerNombre(giocondaElement);
			}

            TextBlock_Elemento.Text = giocondaElement.Name;
            _parameter = parameter;

            // Each test compares full type names, so only exact types match and at most one branch
            // runs; a subclass or any type not listed leaves the icon unset.
            if (giocondaElement.GetType().FullName == typeof(NewDistinctivePoint).FullName)
            {
                ImagenElemento.Source = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoPunto.png", UriKind.RelativeOrAbsolute));
            }


            // Auxiliary calculated points share the same point icon as distinctive points.
            if (giocondaElement.GetType().FullName == typeof(AuxCalculatedPoint).FullName)
            {
				ImagenElemento.Source = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoPunto.png", UriKind.RelativeOrAbsolute)); 
            }

            if (giocondaElement.GetType().FullName == typeof(NewStructure).FullName)
            {
				ImagenElemento.Source = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoEstructura.png", UriKind.RelativeOrAbsolute)); 
            }

            if (giocondaElement.GetType().FullName == typeof(NewGuideLine).FullName)
            {
				ImagenElemento.Source = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoLinea.png", UriKind.RelativeOrAbsolute)); 
            }

            // A Calculus used as a parameter gets the measures icon.
            if (giocondaElement.GetType().FullName == typeof(Calculus).FullName)
            {
                ImagenElemento.Source = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoMedidas.png", UriKind.RelativeOrAbsolute));
            }
        }

        #endregion Methods

        private void SustituirButton_Click(object sender, RoutedEventArgs e)
        {
            OnSustituirParameter();
        }
    }
}

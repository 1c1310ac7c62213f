/*
 * Shows a dependent element's name as plain text, and adds a point icon only when the element is a
 * distinctive point.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    /// <summary>
    /// Interaction logic for SimpleDependentElement.xaml
    /// </summary>
    public partial class SimpleDependentElement : UserControl
    {
        #region Attributes

        GiocondaElement _element; 

        #endregion Attributes

        #region Constructor

		public SimpleDependentElement()
		{
			InitializeComponent();
		}

		#endregion Constructor

        #region Methods

		public void Initialize(GiocondaElement element)
		{
			_element = element;
			TextBlock_Elemento.Text = element.Name;
			// Comparing full type names matches NewDistinctivePoint exactly, not its subclasses;
			// any other type leaves the image as it was, which is blank on a fresh control.
			if (element.GetType().FullName == typeof(NewDistinctivePoint).FullName)
			{
				Uri uri = new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoPunto.png", UriKind.RelativeOrAbsolute);
				ImagenElemento.Source = new BitmapImage(uri);
			}
		} 

        #endregion Methods
    }
}

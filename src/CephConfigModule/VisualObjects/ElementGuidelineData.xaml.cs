/*
 * Shows an element that a guide line uses. When the element is a base point, it also shows a
 * replace button whose click raises SustituirPunto with the stored point. Any other element gets
 * only its name and icon, and the button is hidden.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Commons;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    /// <summary>
    /// Interaction logic for ElementGuidelineData.xaml
    /// </summary>
    public partial class ElementGuidelineData : UserControl
    {
        #region Attributes

        /// <summary>
        /// Stays null when Initialize receives something other than a BasePoint; the button is
        /// hidden in that case, so the event never passes the null.
        /// </summary>
        BasePoint _basePoint; 
        #endregion Attributes
        
        #region Constructor
        public ElementGuidelineData()
		{
			InitializeComponent();
		} 
		#endregion Constructor

        #region Events

        public event SustituirPuntorHanler SustituirPunto;

        /// <summary>
        /// Raises SustituirPunto with a null sender and the stored point, and only when a
        /// subscriber exists.
        /// </summary>
        private void OnSustituirPunto()
        {
            var handler = SustituirPunto;

            if (handler != null)
            {
                handler(null, _basePoint);
            }
        }
        #endregion Events

        #region Methods

		public void Initialize(GiocondaElement element)
		{
			if (element is BasePoint)
			{
				_basePoint = element as BasePoint;

                // A distinctive point short-circuits this test, so its Calculus is never read;
                // intersections also keep their own name.
                if (_basePoint is NewDistinctivePoint || _basePoint.Calculus.Operation == Operation.Interseccion)
                {
                    TextBlock_Elemento.Text = _basePoint.Name;
                }
                else
                {
                    // Any other calculated point shows the name of the element in the second
                    // calculus parameter, at index 1, which must exist and be a
                    // CalculatedParameter.
                    TextBlock_Elemento.Text = ((CalculatedParameter)_basePoint.Calculus.Parameters[1]).GiocondaElement.Name;
                }                

				ImagenElemento.Source = _basePoint.Icon;
			}
			else
			{
				// Hidden keeps the Auto column's width, so this row lines up with rows that show
				// the button.
				SustituirButton.Visibility = System.Windows.Visibility.Hidden;
				TextBlock_Elemento.Text = element.Name;
				ImagenElemento.Source = element.Icon;
			}
        }

        #endregion Methods

        private void SustituirButton_Click(object sender, RoutedEventArgs e)
        {
            OnSustituirPunto();
        }
    }
}

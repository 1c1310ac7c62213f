/*
 * Displays a dependent element's icon and name, and offers a show button for points and measures
 * only; a click raises ShowDependent with that element. Initialize must run first, because it
 * stores the element that the event later passes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    /// <summary>
    /// Interaction logic for ElementDependent.xaml
    /// </summary>
    public partial class ElementDependent : UserControl
    {
        #region Attributes

        GiocondaElement _element; 

        #endregion Attributes

        #region Constructor

		public ElementDependent()
		{
			InitializeComponent();
		}

		#endregion Constructor

        #region Events

        public event ShowDependentHanler ShowDependent;

        /// <summary>
        /// Raises ShowDependent with the element stored by Initialize, and only when a subscriber
        /// exists.
        /// </summary>
        private void OnMostrar()
		{
			ShowDependentHanler handler = ShowDependent;
			if (handler != null)
			{
				ShowDependent(Element);
			}
		} 

		#endregion Events

        #region Properties

		/// <summary>
		/// Read-only from outside, and Initialize is the only code that sets it.
		/// </summary>
		public GiocondaElement Element
		{
			get { return _element; }
		} 

        #endregion Properties

        #region Methods

		public void Initialize(GiocondaElement element)
		{
			_element = element;
			TextBlock_Elemento.Text = element.Name;
			ImagenElemento.Source = element.Icon;
            // The "is" test also accepts subclasses of NewDistinctivePoint and Measure; Hidden
            // rather than Collapsed keeps the button's Auto column width, so rows with and without
            // the button stay aligned.
            if (Element is NewDistinctivePoint || Element is Measure)
            {
                MostraButton.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                MostraButton.Visibility = System.Windows.Visibility.Hidden;
            }
		} 

        #endregion Methods

        private void MostrarButton_Click(object sender, RoutedEventArgs e)
        {
            OnMostrar();
        }
    }
}

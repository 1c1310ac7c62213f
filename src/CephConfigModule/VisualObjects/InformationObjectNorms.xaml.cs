/*
 * Shows one measure as a clickable header with its name and icon, followed by one NormMedida row
 * per norm of that measure. Initialize stores the measure and builds the rows, and a left click on
 * the header raises BottonClickNormas with that stored measure.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Desacoplar Esta clase obliga entre otros a sacar toda la lógica de eventos de la misma")]
    public partial class InformationObjectNorms : UserControl
    {
        #region Variables locales
        /// <summary>
        /// Set by Initialize and passed to BottonClickNormas; null if the header is clicked before
        /// Initialize.
        /// </summary>
        private Measure _medida;
        #endregion

		#region Constructor
		/// <summary>
		/// Inicializa una nueva instancia de <see cref="InformationObjectNorms"/>.
		/// </summary>
		public InformationObjectNorms () 
		{
			this.InitializeComponent();
		}
		#endregion


        #region Events

        public delegate void BottonClickNormasHandler(Measure measure);

        public event BottonClickNormasHandler BottonClickNormas;
   
        /// <summary>
        /// Lanza el evento de pulsación sobre las normas de la medida.
        /// </summary>
        /// <param name="measure">Medida pulsada.</param>
        private void OnBottonClickNormas(Measure measure)
        {
            // Does nothing when there are no subscribers.
            if (BottonClickNormas != null)
            {
                BottonClickNormas(measure);
            }
        }
        #endregion



        #region Métodos

        /// <summary>
        /// Inicializa el control con el texto correpondiente.
        /// </summary>
        public void Initialize(Measure medida)
        {
            //Inicializa valores variables
            this._medida = medida;

            //Inicializa valores fijos

            imagenPrincipalNorma.Source = new BitmapImage(new System.Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoMedidas.png", System.UriKind.RelativeOrAbsolute));
            label_TituloPrincipalNorma.Content = medida.Name;
            // Rows follow the order of medida.Norms and are appended to any children already in
            // the panel.
            foreach (var item in medida.Norms)
            {
                NormMedida elementReport = new NormMedida();
                elementReport.Initialize(medida,item);
                WrapPanel_ObjetosNormas.Children.Add(elementReport);
            }
      }
        /// <summary>
        /// Raised on mouse-up over the header grid; its Transparent background in the XAML lets
        /// clicks on empty space reach this handler too.
        /// </summary>
        private void Panel_MedidasNormas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.OnBottonClickNormas(_medida);

        }
        #endregion

    }
}

/*
 * A header control whose minimize and close buttons do not act on any window themselves. Their
 * click handlers raise PulsacionMinimizar or PulsacionCerrar with the control as sender, so the
 * hosting window must subscribe and do the work.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    /// <summary>
    /// Interaction logic for CabeceraGiocondaGrande.xaml
    /// </summary>
    public partial class CabeceraGiocondaGrande : UserControl
    {
        #region Properties
        public delegate void EventHandlerButtonClick(object sender);

        public event EventHandlerButtonClick PulsacionMinimizar;

        public event EventHandlerButtonClick PulsacionCerrar;

        #endregion Properties



        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public CabeceraGiocondaGrande()
        {
            InitializeComponent();
        }
        #endregion Constructor

        #region Event Private Methods

        private void OnPulsacionMinimizar()
        {
            // Copying the delegate to a local before the null check means a handler removed
            // between the check and the call cannot cause a null reference; with no subscribers
            // the click does nothing.
            EventHandlerButtonClick handler = PulsacionMinimizar;
            if (handler != null)
                handler(this);
        }

        private void OnPulsacionCerrar()
        {
            EventHandlerButtonClick handler = PulsacionCerrar;
            if (handler != null)
                handler(this);
        }
        #endregion Event Private Methods

        #region Event Callback
        private void MinimizarVentana_Click(object sender, RoutedEventArgs e)
        {
            OnPulsacionMinimizar();
        }

        private void CerrarVentana_Click(object sender, RoutedEventArgs e)
        {
            OnPulsacionCerrar();
        }

        #endregion Event Callback
    }         
}

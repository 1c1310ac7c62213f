/*
 * Exposes the name typed into the single TextoNombreVTO box as a string property, so callers read
 * and set the plan name without touching the box itself.
 */
namespace Zenvidor.Panacea.Gioconda.Editing
{
    #region Usings

    using System.Windows;
    using System.Windows.Controls;

    #endregion
    /// <summary>
    ///     Interaction logic for _1vtoname.xaml
    /// </summary>
    public partial class VTOName : UserControl
    {
        public VTOName()
        {
            InitializeComponent();
        }

        #region Propiedades

        /// <summary>
        /// No field backs this property, so it always returns whatever the box shows at that
        /// moment.
        /// </summary>
        public string VTONameText
        {
            get { return TextoNombreVTO.Text; }
            set { TextoNombreVTO.Text = value; }
        }

        #endregion
    }
}

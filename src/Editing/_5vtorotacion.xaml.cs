/*
 * Exposes the rotation typed into the single TextoRotacion box as a string property, so callers
 * read and set it without touching the box.
 */
namespace Zenvidor.Panacea.Gioconda.Editing
{
    #region Usings

    using System.Windows;
    using System.Windows.Controls;

    #endregion

    /// <summary>
    ///     Interaction logic for _5vtorotacion.xaml
    /// </summary>
    public partial class VTORotacion : UserControl
    {
        public VTORotacion()
        {
            InitializeComponent();
        }

        #region Propiedades

        /// <summary>
        /// No field backs this property, so reads always reflect the box's current text and writes
        /// replace it.
        /// </summary>
        public string VTORotacionText
        {
            get { return TextoRotacion.Text; }
            set { TextoRotacion.Text = value; }
        }

        #endregion
    }
}

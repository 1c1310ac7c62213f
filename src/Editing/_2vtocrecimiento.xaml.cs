/*
 * Holds the growth stage: a text box exposed as a string, and a growth-type combo whose selection
 * maps to and from TipoCrecimiento by its displayed text. The combo starts hidden, but both
 * properties work on it whether it is shown or not.
 */
namespace Zenvidor.Panacea.Gioconda.Editing
{
    #region Usings

    using System.Windows;
    using System.Windows.Controls;

    #endregion

    /// <summary>
    ///     Interaction logic for _2vtocrecimiento.xaml
    /// </summary>
    public partial class VTOCrecimiento : UserControl
    {
        public VTOCrecimiento()
        {
            InitializeComponent();
            // The combo is only hidden; its Text is still read and written by
            // TipoCrecimientoSeleccionado.
            ComboCrecimiento.Visibility = Visibility.Collapsed;
        }

        #region Propiedades

        public string VTOCrecimientoText
        {
            get { return TextoCrecimiento.Text; }
            set { TextoCrecimiento.Text = value; }
        }

        /// <summary>
        /// Matches on the item text, so these strings must equal the markup's ComboBoxItem contents
        /// exactly, including the accent in "Óscar"; empty or unmatched text gives Ninguno.
        /// </summary>
        public TipoCrecimiento TipoCrecimientoSeleccionado
        {
            get
            {
                switch (ComboCrecimiento.Text)
                {
                    case "Gioconda":
                        return TipoCrecimiento.Gioconda;

                    case "Óscar":
                        return TipoCrecimiento.Oscar;

                    case "Ricketts":
                        return TipoCrecimiento.Ricketts;

                    case "Ricketts Simplificado":
                        return TipoCrecimiento.RickettsSimplificado;

                    default:
                        return TipoCrecimiento.Ninguno;
                }
            }
            // Setting the combo's Text selects the item with that content; Ninguno or any other
            // value clears the selection, so a later read returns Ninguno.
            set
            {
                switch (value)
                {
                    case TipoCrecimiento.Gioconda:
                        ComboCrecimiento.Text = "Gioconda";
                        break;

                    case TipoCrecimiento.Oscar:
                        ComboCrecimiento.Text = "Óscar";
                        break;

                    case TipoCrecimiento.Ricketts:
                        ComboCrecimiento.Text = "Ricketts";
                        break;

                    case TipoCrecimiento.RickettsSimplificado:
                        ComboCrecimiento.Text = "Ricketts Simplificado";
                        break;

                    default:
                        ComboCrecimiento.SelectedIndex = -1;
                        break;
                }
            }
        }

        #endregion
    }
}

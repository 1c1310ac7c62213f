/*
 * Shows a validation message as red, wrapping text. TextoValidador reads and writes the TextBlock
 * directly, so the control keeps no other copy of the message.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public partial class ValidatorControl : UserControl
    {
        public ValidatorControl()
        {
            InitializeComponent();
        }

        #region properties

        public string TextoValidador
        {
            get
            {
                return textValidator.Text;
            }
            set
            {
                textValidator.Text = value;
            }
        }
        #endregion
    }
}

/*
 * Code-behind for a popup with a title, a text box and accept and cancel buttons, all exposed as
 * public fields so the hosting code sets the text and wires the buttons; it only builds the visual
 * tree.
 */
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;

namespace Zenvidor.Panacea.Gioconda
{        
    public partial class PopupInvitarSalud20Control : UserControl
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Constructor de la clase PopupInvitarSalud20Control
        /// </summary>        
        public PopupInvitarSalud20Control()
        {
            InitializeComponent();
        }
        #endregion
    }
}

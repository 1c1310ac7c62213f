/*
 * Code-behind that only loads its markup: a panel of four buttons, a rotation panel with a slider
 * and two buttons, and a separate accept button. No handlers are attached here, so any behaviour
 * comes from code that reaches these named elements.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;
using Zenvidor.Panacea.Gioconda.Models.Preferences;
using System.Windows.Ink;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    /// <summary>
    /// Interaction logic for _3ActionControlNew.xaml
    /// </summary>
    public partial class _3ActionControlNew : UserControl
    {
        public _3ActionControlNew()
        {
            // InitializeComponent builds the XAML tree and fills the named fields; before this
            // call they are null.
            InitializeComponent();
        }
    }
}

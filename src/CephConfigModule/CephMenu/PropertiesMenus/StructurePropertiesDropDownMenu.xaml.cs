/*
 * Property panel for a structure drawing. Initialize collapses the panel and keeps the
 * StructureDraw it is given. Validate always returns true. Its markup holds two radio buttons
 * whose Checked events are routed to the handlers at the end of the class.
 */
using System.Windows;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.ModulesCommons;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    /// <summary>
    /// Interaction logic for StructurePropertiesDropDownMenu.xaml
    /// </summary>
    public partial class StructurePropertiesDropDownMenu : DropDownMenu
    {

        #region Fields
        private StructureDraw _structure;
        #endregion

        #region Contructors
        public StructurePropertiesDropDownMenu()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods

        #region Public Methods
        public void Initialize(StructureDraw structure)
        {
            IsExpanded = false;
            // Only Initialize assigns this field, so it holds the structure from the most recent
            // call.
            _structure = structure;
        }

        public override bool Validate()
        {
            return true;
        }
        #endregion Methods
        #endregion
        private void Ocultable_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void Fijar_Checked(object sender, RoutedEventArgs e)
        {
        }
    }
}

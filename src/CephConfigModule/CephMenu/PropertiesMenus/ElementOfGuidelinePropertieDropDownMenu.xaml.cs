/*
 * Fills a drop-down panel with one row per element that defines a guide line, and relays each
 * row's point-replacement request outward with the guide line attached. Initialize must run first.
 * It stores the line that later events report, and it clears the panel so that repeated calls
 * rebuild the rows instead of appending to them. When point B is computed as a bisector, the rows
 * show the elements taken from the first two parameters of its calculus instead of the line's own
 * points.
 */
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    /// <summary>
    /// Interaction logic for ElementOfGuidelinePropertieDropDownMenu.xaml
    /// </summary>
    public partial class ElementOfGuidelinePropertieDropDownMenu : DropDownMenu
    {
        /// <summary>
        /// Line last passed to Initialize; it is sent with every replacement request this menu
        /// raises.
        /// </summary>
        private NewGuideLine _guideLine;

        public ElementOfGuidelinePropertieDropDownMenu()
        {
            InitializeComponent();
        }
        public event SustituirPuntorHanler SustituirPunto;

        private void OnSustituirPunto(BasePoint basePoint)
        {
            // The raise is skipped when nothing has subscribed.
            if (SustituirPunto != null) SustituirPunto(_guideLine, basePoint);
        }
        public void Initialize(NewGuideLine guideLine)
        {
            _guideLine = guideLine;

            PanelElementos.Children.Clear();

            // Each link of the chain is checked, so a line whose point B has no calculus falls
            // through to the two-point layout.
            if (guideLine.PointB != null && guideLine.PointB.Calculus != null &&
                guideLine.PointB.Calculus.Operation == Operation.PuntoRectaBisectriz)
            {
                
          
                    var elementMenu = new ElementGuidelineData();
                    elementMenu.Initialize((guideLine.PointB.Calculus.Parameters[0] as CalculatedParameter).GiocondaElement);
                         PanelElementos.Children.Add(elementMenu);

                var elementMenu2 = new ElementGuidelineData();
                elementMenu2.Initialize((guideLine.PointB.Calculus.Parameters[1] as CalculatedParameter).GiocondaElement);
                PanelElementos.Children.Add(elementMenu2);
                // Returning here keeps the point A and point B rows from also being added.
                return;

            }

            var elemetMenu = new ElementGuidelineData();
            elemetMenu.Initialize(guideLine.PointA);
            elemetMenu.SustituirPunto += elemetMenu_SustituirPunto;
            PanelElementos.Children.Add(elemetMenu);
           

            elemetMenu = new ElementGuidelineData();
            elemetMenu.Initialize(guideLine.PointB);
            elemetMenu.SustituirPunto += elemetMenu_SustituirPunto;
            PanelElementos.Children.Add(elemetMenu);
        }

        /// <summary>
        /// The line reported by the row is dropped and the stored one is sent, so listeners always
        /// see the line this menu was initialized with.
        /// </summary>
        void elemetMenu_SustituirPunto(NewGuideLine guideLine, BasePoint basePoint)
        {

            OnSustituirPunto(basePoint);
           
        }

        /// <summary>
        /// Nothing here can be invalid, so the menu always accepts.
        /// </summary>
        public override bool Validate() { return true; }
    }
}

/*
 * Builds the property panel for a reference line and passes point replacement requests from its
 * point section on to any subscriber here. The appearance section always comes first, and a
 * bisector section is added only for some lines. The point section comes last, and then the base
 * Initialize runs with the title and the isNew flag.
 */
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    public class ReferenceLineDrawMenu : GenericMenu
    {
        /// <summary>
        /// Raised with the guide line and the point when the point section asks to replace a point.
        /// </summary>
        public event SustituirPuntorHanler SustituirPunto;

        private ReferenceLineDraw _referenceLineDraw;

        public ReferenceLineDrawMenu(ReferenceLineDraw referenceLineDraw, bool isNew)
        {
            _referenceLineDraw = referenceLineDraw;

            var menuPrincipal = new VisualReferenceLinePropertiesDropDownMenu();
            menuPrincipal.Initialize(referenceLineDraw);
            AddDropDownMenu(menuPrincipal);

            // The bisector section appears only when point B exists, has a Calculus, and that
            // Calculus has the operation PuntoRectaBisectriz. The checks run in this order so each
            // one stops before a null is read.
            if (_referenceLineDraw.GuideLine.PointB != null
                && _referenceLineDraw.GuideLine.PointB.Calculus != null
                    && _referenceLineDraw.GuideLine.PointB.Calculus.Operation == Operation.PuntoRectaBisectriz)
            {
                var menuBisectriz = new BisectorGuidelinePropertieDropDownMenu();
                menuBisectriz.Initialize(referenceLineDraw);

                AddDropDownMenu(menuBisectriz);
            }

            var menuElementOfGuideline = new ElementOfGuidelinePropertieDropDownMenu();
            // This section edits the guide line itself, not the reference line drawing.
            menuElementOfGuideline.Initialize(referenceLineDraw.GuideLine);
            menuElementOfGuideline.SustituirPunto += elementProperties_SustituirPunto;

            AddDropDownMenu(menuElementOfGuideline);

            Initialize(referenceLineDraw, "Linea guía (plano)", isNew);
        }

        private void OnSustituirPunto(NewGuideLine guideLine, BasePoint basePoint)
        {
            // Copying to a local keeps the null check and the call on the same delegate, even if a
            // handler is removed between them.
            var handler = SustituirPunto;
            if (handler != null) handler(guideLine, basePoint);
        }

        private void elementProperties_SustituirPunto(NewGuideLine guideLine, BasePoint basePoint)
        {
            OnSustituirPunto(guideLine, basePoint);
        }
    }
}

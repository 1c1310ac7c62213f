/*
 * Supplies the default style for contour anchor points. All storage comes from PointsSettings;
 * this class only passes its own node name and fills the eight values.
 */
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences {
    public class ContourAnchorPointsSettings:PointsSettings {
        #region Constructor
        public ContourAnchorPointsSettings()
            : base(typeof(ContourAnchorPointsSettings).FullName) {
        }
        #endregion
        #region Methods
        public override void SetDefaults() {
            HaloThickness = 2;
            HaloDiameter = 5;
            // Colors.Transparent is stored as "#00FFFFFF", which has alpha 0. HaloLineColor, by
            // contrast, is opaque Tomato.
            HaloColor = Colors.Transparent;
            HaloLineColor = Colors.Tomato;
            InnerThickness = 2;
            InnerDiameter = 1;
            InnerColor = Colors.WhiteSmoke;
            InnerLineColor = Colors.Black;
        }
        #endregion
    }
}

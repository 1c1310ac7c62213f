/*
 * Supplies the default style for contour shift points on top of PointsSettings, which does the
 * storage. The values differ from the anchor points only in a halo diameter of 4 instead of 5 and
 * a White rather than WhiteSmoke inner color.
 */
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences {
    public class ContourShiftPointsSettings : PointsSettings {
        #region Constructor
        public ContourShiftPointsSettings()
            : base(typeof(ContourShiftPointsSettings).FullName) {
        }
        #endregion
        #region Methods
        public override void SetDefaults() {
            HaloThickness = 2;
            HaloDiameter = 4;
            HaloColor = Colors.Transparent;
            HaloLineColor = Colors.Tomato;
            InnerThickness = 2;
            InnerDiameter = 1;
            InnerColor = Colors.White;
            InnerLineColor = Colors.Black;
        }
        #endregion

    }
}

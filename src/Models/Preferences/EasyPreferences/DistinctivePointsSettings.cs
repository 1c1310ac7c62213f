/*
 * Adds one boolean flag, AutoUpdatePostion, to the point styling inherited from PointsSettings and
 * supplies defaults for distinctive points.
 */
using System;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences {
    public class  DistinctivePointsSettings:PointsSettings {
        #region Attributes
        
        internal const string AutoUpdatePostionSettingsName = "AutoUpdatePostion";

        #endregion
        #region Properties
        /// <summary>
        /// Reads tolerate bad text. Anything other than "True" or "False" (case ignored), including
        /// an empty string, makes Convert.ToBoolean throw FormatException, and the getter returns
        /// true instead. The value is written as "True" or "False".
        /// </summary>
        public bool AutoUpdatePostion {
            get {
                try {
                    return Convert.ToBoolean(GetAttribute(AutoUpdatePostionSettingsName));
                } catch (FormatException) {
                    return true;
                }
            }
            set { SetAttribute(AutoUpdatePostionSettingsName, value.ToString()); }
        }
        #endregion
        #region Constructor
        public DistinctivePointsSettings()
            : base(typeof(DistinctivePointsSettings).FullName) {
        }
        #endregion
        #region Methods
        public override void SetDefaults() {
            // Stored as "False"; after SetDefaults the fallback to true is reached only if the
            // text is later changed to something unparsable.
            AutoUpdatePostion = false; 
            HaloThickness = 2;
            HaloDiameter = 4;
            HaloColor = Colors.Transparent;
            HaloLineColor = Colors.Blue;
            InnerThickness = 1;
            InnerDiameter = 2;
            InnerColor = Colors.Red;
            InnerLineColor = Colors.Black;
        }
        #endregion

    }
}

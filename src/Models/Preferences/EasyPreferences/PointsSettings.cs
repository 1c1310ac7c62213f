/*
 * Shared base for point drawing styles. Each style has an inner mark and a surrounding halo, each
 * with a diameter, a thickness, a color and a line color, all stored as text attributes.
 * Subclasses pass their own type's full name to the constructor, so each kind of point keeps its
 * values under a separate node name. Each subclass overrides SetDefaults to fill in all eight
 * values.
 */
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences {
    public abstract class PointsSettings:SettingNode {
        #region Attributes
        /// <summary>
        /// These keys are the same strings in every subclass; the kinds of point are told apart by
        /// node name, not by key.
        /// </summary>
        internal const string InnerDiameterSettingsName = "InnerDiameter";
        internal const string InnerThicknessSettingsName = "InnerThickness";
        internal const string InnerColorSettingsName = "InnerColor";
        internal const string InnerLineColorSettingsName = "InnerLineColor";
        internal const string HaloDiameterSettingsName = "HaloDiameter";
        internal const string HaloThicknessSettingsName = "HaloThickness";
        internal const string HaloColorSettingsName = "HaloColor";
        internal const string HaloLineColorSettingsName = "HaloLineColor";

        #endregion
        #region Properties
        public double InnerDiameter {
            get { return System.Convert.ToDouble(GetAttribute(InnerDiameterSettingsName)); }
            set { SetAttribute(InnerDiameterSettingsName, value.ToString()); }
        }

        public double InnerThickness {
            get { return System.Convert.ToDouble(GetAttribute(InnerThicknessSettingsName)); }
            set { SetAttribute(InnerThicknessSettingsName, value.ToString()); }
        }

        /// <summary>
        /// Colors round-trip through #AARRGGBB text: Colors.Red is stored as "#FFFF0000". Text that
        /// is not a color makes the getter throw.
        /// </summary>
        public Color InnerColor {
            get { return (Color)System.Windows.Media.ColorConverter.ConvertFromString(GetAttribute(InnerColorSettingsName)); }
            set { SetAttribute(InnerColorSettingsName, value.ToString()); }
        }

        public Color InnerLineColor {
            get { return (Color)System.Windows.Media.ColorConverter.ConvertFromString(GetAttribute(InnerLineColorSettingsName)); }
            set { SetAttribute(InnerLineColorSettingsName, value.ToString()); }
        }

        public double HaloDiameter {
            get { return System.Convert.ToDouble(GetAttribute(HaloDiameterSettingsName)); }
            set { SetAttribute(HaloDiameterSettingsName, value.ToString()); }
        }

        public double HaloThickness {
            get { return System.Convert.ToDouble(GetAttribute(HaloThicknessSettingsName)); }
            set { SetAttribute(HaloThicknessSettingsName, value.ToString()); }
        }

        public Color HaloColor {
            get { return (Color)System.Windows.Media.ColorConverter.ConvertFromString(GetAttribute(HaloColorSettingsName)); }
            set { SetAttribute(HaloColorSettingsName, value.ToString()); }
        }

        public Color HaloLineColor {
            get{ return (Color)System.Windows.Media.ColorConverter.ConvertFromString(GetAttribute(HaloLineColorSettingsName))
            ; }
            set { SetAttribute(HaloLineColorSettingsName, value.ToString()); }
        }
        #endregion


        #region Constructor
        /// <summary>
        /// Subclasses pass typeof(...).FullName as name, which is why each point kind is a distinct
        /// node.
        /// </summary>
        public PointsSettings(string name)
            : base(name) {
        }
        #endregion

    }
}

/*
 * Holds the line thickness, normal color and selected color for drawing structures, stored as text
 * attributes and converted on every get and set. Thickness uses culture-dependent double
 * formatting, and colors are written as #AARRGGBB text. The defaults Black, Blue and 2 are stored
 * as "#FF000000", "#FF0000FF" and "2".
 */
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences {
    public class StructureSettings : SettingNode {
        internal const string GrosorSettingsName = "Grosor";
        internal const string ColorSettingsName = "Color";
        internal const string ColorSelectedSettingsName = "ColorSelected";

        public StructureSettings() : base(typeof(StructureSettings).FullName) {
        }

        public double Grosor {
            get { return System.Convert.ToDouble(GetAttribute(GrosorSettingsName)); }
            set { SetAttribute(GrosorSettingsName, value.ToString()); }
        }

        public Color Color {
            get { return (Color)System.Windows.Media.ColorConverter.ConvertFromString(GetAttribute(ColorSettingsName)); }
            set { SetAttribute(ColorSettingsName, value.ToString()); }
        }

        public Color ColorSelected {
            get { return (Color)System.Windows.Media.ColorConverter.ConvertFromString(GetAttribute(ColorSelectedSettingsName)); }
            set { SetAttribute(ColorSelectedSettingsName, value.ToString()); }
        }

        public override void SetDefaults() {
            Color = Colors.Black;
            ColorSelected = Colors.Blue;
            Grosor = 2;
        }
    }
}

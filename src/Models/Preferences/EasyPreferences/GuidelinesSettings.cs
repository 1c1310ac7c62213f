/*
 * Stores the guideline line thickness and color as text attributes. The defaults are 3 and
 * DarkBlue, stored as "3" and "#FF00008B".
 */
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences {
    public class GuidelinesSettings : SettingNode {

        internal const string GrosorSettingsName = "Grosor";
        internal const string ColorSettingsName = "Color";

        public GuidelinesSettings() : base(typeof(GuidelinesSettings).FullName) {
        }

        public double Grosor {
            get { return System.Convert.ToDouble(GetAttribute(GrosorSettingsName)); }
            set { SetAttribute(GrosorSettingsName, value.ToString()); }
        }

        public Color Color {
            get { return (Color)System.Windows.Media.ColorConverter.ConvertFromString(GetAttribute(ColorSettingsName)); }
            set { SetAttribute(ColorSettingsName, value.ToString()); }
        }

        public override void SetDefaults() {
            Grosor = 3;
            Color = Colors.DarkBlue;
        }
    }
}

/*
 * Holds the contour drawing preferences as text attributes converted on each access: line
 * thickness, colors, an insertion mode and an auxiliary line style. Its defaults depend on which
 * application is running. SetDefaults reads the title of the WPF resource assembly and chooses the
 * insertion mode from it; every other default is fixed.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences {
    public class ContourSettings : SettingNode {
        internal const string TipoInsercionSettingsName = "TipoInsercion";
        internal const string GrosorSettingsName = "Grosor";
        internal const string ColorSettingsName = "Color";
        internal const string ColorSelectedSettingsName = "ColorSelected";
        internal const string AuxLineGrosorSettingsName = "AuxLineGrosor";
        internal const string AuxLineColorSettingsName = "AuxLineColor";

        public ContourSettings() : base(typeof(ContourSettings).FullName) {
        }

        public double Grosor {
            get { return System.Convert.ToDouble(GetAttribute(GrosorSettingsName)); }
            set { SetAttribute(GrosorSettingsName, value.ToString()); }
        }

        /// <summary>
        /// Stored as integer text. Convert.ToInt32 throws FormatException on text such as "1.0".
        /// </summary>
        public int TipoInsercion {
            get { return System.Convert.ToInt32(GetAttribute(TipoInsercionSettingsName)); }
            set { SetAttribute(TipoInsercionSettingsName, value.ToString()); }
        }

        public Color Color {
            get { return (Color)System.Windows.Media.ColorConverter.ConvertFromString(GetAttribute(ColorSettingsName)); }
            set { SetAttribute(ColorSettingsName, value.ToString()); }
        }

        public Color ColorSelected {
            get { return (Color)System.Windows.Media.ColorConverter.ConvertFromString(GetAttribute(ColorSelectedSettingsName)); }
            set { SetAttribute(ColorSelectedSettingsName, value.ToString()); }
        }

        public double AuxLineGrosor {
            get { return System.Convert.ToDouble(GetAttribute(AuxLineGrosorSettingsName)); }
            set { SetAttribute(AuxLineGrosorSettingsName, value.ToString()); }
        }

        public Color AuxLineColor {
            get { return (Color)System.Windows.Media.ColorConverter.ConvertFromString(GetAttribute(AuxLineColorSettingsName)); }
            set { SetAttribute(AuxLineColorSettingsName, value.ToString()); }
        }

        public override void SetDefaults()
        { 
            // Application.ResourceAssembly is the assembly WPF loads application resources from.
            // attributes[0] requires that assembly to carry an AssemblyTitleAttribute and throws
            // IndexOutOfRangeException if it does not.
            var attributes = Application.ResourceAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            string assemblyTitle = ((AssemblyTitleAttribute)attributes[0]).Title;
            // The test is case-sensitive. A title containing "DBO" gives TipoInsercion 0; any
            // other title, including one with "dbo" in lower case, gives 1.
            bool esDboApp = assemblyTitle.Contains("DBO");
            TipoInsercion = esDboApp ? 0 : 1;
            Grosor = 3;
            Color = Colors.Black;
            ColorSelected = Colors.Blue;
            AuxLineColor = Colors.Black;
            AuxLineGrosor = 4;
            
        }
    }
}

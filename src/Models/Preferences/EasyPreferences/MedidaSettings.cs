/*
 * Colours for measurement text, kept as four attributes of one node stored under the class's full
 * name. Each property converts between a WPF Color and its text form. Setters store
 * Color.ToString, such as "#FF000000" for black, and getters parse that text back with
 * ColorConverter.
 */
using System;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences
{
   public class MedidaSettings:SettingNode
    {
        internal const String ColorNormaSettingsName = "ColorNorma";
        internal const String Color1DSettingsName = "Color1D";
        internal const String Color2DSettingsName = "Color2D";
        internal const String Color3DSettingsName = "Color3D";
        public MedidaSettings() : base(typeof(MedidaSettings).FullName) { }
        /// <summary>
        /// Color que tomará el texto de las medidas del modelo en caso de estar dentro de las tolerancias
        /// establecidas
        /// </summary>
        public Color ColorNorma
        {
            // There is no fallback for a missing attribute: null reaches ColorConverter and the
            // getter throws, so the node needs saved values or SetDefaults before any colour is
            // read.
            get { return ((Color)ColorConverter.ConvertFromString(GetAttribute(ColorNormaSettingsName))); }
            set { SetAttribute(ColorNormaSettingsName, value.ToString()); }
        }
        
        /// <summary>
        /// Color que tomará el texto de las medidas del modelo tipo 1D en caso de no estar dentro de las tolerancias
        /// </summary>
        public Color Color1D
        {
            get { return ((Color)ColorConverter.ConvertFromString(GetAttribute(Color1DSettingsName))); }
            set { SetAttribute(Color1DSettingsName, value.ToString()); }
        }
        
        /// <summary>
        /// Color que tomará el texto de las medidas del modelo tipo 2D en caso de no estar dentro de las tolerancias
        /// </summary>
        public Color Color2D
        {
            get { return ((Color)ColorConverter.ConvertFromString(GetAttribute(Color2DSettingsName))); }
            set { SetAttribute(Color2DSettingsName, value.ToString()); }
        }
        
        /// <summary>
        /// Color que tomará el texto de las medidas del modelo tipo 3D en caso de no estar dentro de las tolerancias
        /// </summary>
        public Color Color3D
        {
            get { return ((Color)ColorConverter.ConvertFromString(GetAttribute(Color3DSettingsName))); }
            set { SetAttribute(Color3DSettingsName, value.ToString()); }
        }

        /// <summary>
        /// Restore calls this when no saved node exists, so these are the colours used until the
        /// user changes them.
        /// </summary>
        public override void SetDefaults()
        {
            ColorNorma = Colors.Black;
            Color1D = Colors.MediumBlue;
            Color2D = Colors.DarkGreen;
            Color3D = Colors.Red;
        }
    }
}

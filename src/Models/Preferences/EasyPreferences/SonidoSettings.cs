/*
 * Typed view over the sound preference node, stored under the class's full name, that exposes two
 * flags as booleans over SettingNode's text attributes.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences
{
    public class SonidoSettings:SettingNode
    {
        internal const string SonidoSettingsName = "Sonido";

        internal const string VisualizarDescripcionSettingsName = "VisualizarDescripcion";
        public SonidoSettings() : base(typeof(SonidoSettings).FullName) { }

        public bool Sonido
        {
            get
            {
                bool value = false;
                // A missing or empty attribute reads as false; any other text must be "true" or
                // "false", in any letter case, or Convert.ToBoolean throws FormatException.
                string v = GetAttribute(SonidoSettingsName);
                if (!string.IsNullOrEmpty(v))
                {
                    value = Convert.ToBoolean(v);
                }

                return value;
            }
            // Stored as lowercase "true" or "false", which Convert.ToBoolean reads back.
            set { SetAttribute(SonidoSettingsName, value ? "true" : "false"); }
        }

        public bool VisualizarDescripcion
        {
            get
            {
                bool value = false;
                string v = GetAttribute(VisualizarDescripcionSettingsName);
                if (!string.IsNullOrEmpty(v))
                {
                    value = Convert.ToBoolean(v);
                }

                return value;
            }
            set { SetAttribute(VisualizarDescripcionSettingsName, value ? "true" : "false"); }
        }

        public override void SetDefaults()
        {
            Sonido = false;
            VisualizarDescripcion = false;
            
        }
    }
}

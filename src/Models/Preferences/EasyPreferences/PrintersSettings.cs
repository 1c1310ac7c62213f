/*
 * Records which printer and paper tray to use for printing tables and for printing tracings, plus
 * a line thickness and a ColorNorma flag. All six values are text attributes. LineThickness and
 * ColorNorma are parsed on each read, and the rest are returned as stored.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences {
    public class PrintersSettings:SettingNode{
        internal const string TablasSettingsName = "Tablas";
        internal const string TrazadosSettingsName = "Trazados";
        internal const string TablasPaperSourceSettingsName = "TablasPaperSource";
        internal const string TrazadosPaperSourceSettingsName = "TrazadosPaperSource";
        internal const string LineThicknessSettingsName = "LineThickness";
        internal const string ColorNormaSettingsName = "ColorNorma";
        #region Constructor
        public PrintersSettings()
            : base(typeof(PrintersSettings).FullName) {
        }   
        #endregion
        #region Properties
        /// <summary>
        /// Printer and tray names are plain strings. Nothing here checks them against installed
        /// printers, and the defaults are fixed descriptive text.
        /// </summary>
        public string Tablas {
            get { return GetAttribute(TablasSettingsName); }
            set { SetAttribute(TablasSettingsName, value); }
        }

        public string Trazados {
            get { return GetAttribute(TrazadosSettingsName); }
            set { SetAttribute(TrazadosSettingsName, value); }
        }

        public string TablasPaperSource {
            get { return GetAttribute(TablasPaperSourceSettingsName); }
            set { SetAttribute(TablasPaperSourceSettingsName, value); }
        }

        public string TrazadosPaperSource {
            get { return GetAttribute(TrazadosPaperSourceSettingsName); }
            set { SetAttribute(TrazadosPaperSourceSettingsName, value); }
        }

        public double LineThickness {
            get { return Convert.ToDouble(GetAttribute(LineThicknessSettingsName)); }
            set { SetAttribute(LineThicknessSettingsName, value.ToString()); }
        }
        /// <summary>
        /// Stored as "True" or "False"; any other text makes Convert.ToBoolean throw
        /// FormatException.
        /// </summary>
        public bool ColorNorma {
            get { return Convert.ToBoolean(GetAttribute(ColorNormaSettingsName)); }
            set { SetAttribute(ColorNormaSettingsName, value.ToString()); }
        }

        #endregion
        #region Methods
        public override void SetDefaults() {
            Tablas = "impresora Tablas";
            Trazados = "impresora Trazados";
            TablasPaperSource = "bandeja impresora Tablas";
            TrazadosPaperSource = "bandeja impresora Trazados";
            LineThickness = 2;
            ColorNorma = false;
        }
        #endregion
    }
}

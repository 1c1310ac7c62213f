/*
 * The clinic's letterhead preferences, kept as text attributes of one node stored under the
 * class's full name: the path of the logo image, the clinic's name and details, the prescriber's
 * details and IsChanged, "true" once a new logo path is chosen and until the preferences are saved
 * and the logo copied.
 */
namespace Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences
{
    public class LogoSettings : SettingNode
    {
        internal const string RutaLogoSettingsName = "RutaLogo";
        internal const string NombreClinicaSettingsName = "NombreClinica";
        internal const string DatosClinicaSettingsName = "DatosClinica";
        internal const string DatosPrescriptorSettingsName = "DatosPrescriptor";
        internal const string IsChangedSettingsName = "IsChanged";

        public LogoSettings() : base(typeof(LogoSettings).FullName) { }

        public string RutaLogo
        {
            get { return GetAttribute(RutaLogoSettingsName); }
            set { SetAttribute(RutaLogoSettingsName, value); }
        }

        public string NombreClinica
        {
            get { return GetAttribute(NombreClinicaSettingsName); }
            set { SetAttribute(NombreClinicaSettingsName, value); }
        }

        public string DatosClinica
        {
            get { return GetAttribute(DatosClinicaSettingsName); }
            set { SetAttribute(DatosClinicaSettingsName, value); }
        }

        public string DatosPrescriptor
        {
            get { return GetAttribute(DatosPrescriptorSettingsName); }
            set { SetAttribute(DatosPrescriptorSettingsName, value); }
        }

        public string IsChanged
        {
            get { return GetAttribute(IsChangedSettingsName); }
            set { SetAttribute(IsChangedSettingsName, value); }
        }
    }
}

/*
 * The folder from which cases are opened off a CD, kept as one text attribute of a node stored
 * under the class's full name. It is empty until the user chooses one.
 */
namespace Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences
{
    public class RutaCDSettings : SettingNode
    {
        internal const string RutaCDSettingsName = "RutaCD";

        public RutaCDSettings() : base(typeof(RutaCDSettings).FullName) { }

        public string RutaCD
        {
            get { return GetAttribute(RutaCDSettingsName); }
            set { SetAttribute(RutaCDSettingsName, value); }
        }
    }
}

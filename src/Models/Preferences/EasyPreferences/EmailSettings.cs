/*
 * Holds the settings used to send a case by e-mail. These are the sender address and display name,
 * SMTP host, port and SSL flag, login user and password text, subject, body, and a folder for
 * temporary images. Every value is a text attribute, and EnableSSL and Port are converted on each
 * access. SetDefaults also writes a long-side pixel size under a raw key, which has no typed
 * property here.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences {
    public class EmailSettings:SettingNode {
        /// <summary>
        /// Public constant. SetDefaults stores it as the text "2000" under the "LongSideInPixels"
        /// key.
        /// </summary>
        public const int DefaultLongSidePixels = 2000;

        internal const string AddressEmailSettingsName = "AddressEmail";
        internal const string NameEmailSettingsName = "NameEmail";
        internal const string SMTPEmailSettingsName = "SMTPEmail";
        internal const string UserEmailSettingsName = "UserEmail";
        internal const string EncryptedPasswordEmailSettingsName = "EncryptedPasswordEmail";
        internal const string TemporalDirectoryImagesSettingsName = "TemporalDirectoryImages";
        internal const string SubjectEmailSettingsName= "SubjectEmail";
        internal const string BodyEmailSettingsName= "BodyEmail";
        internal const string EnableSSLSettingsName= "EnableSSL";
        internal const string PortSettingsName = "Port";

        #region Constructor
        public EmailSettings()
            : base(typeof(EmailSettings).FullName) {
        }
        #endregion
        #region Properties
        public string AddressEmail {
            get { return GetAttribute(AddressEmailSettingsName); }
            set { SetAttribute(AddressEmailSettingsName, value); }
        }

        public string NameEmail {
            get { return GetAttribute(NameEmailSettingsName); }
            set { SetAttribute(NameEmailSettingsName, value); }
        }

        public string SMTPEmail {
            get { return GetAttribute(SMTPEmailSettingsName); }
            set { SetAttribute(SMTPEmailSettingsName, value); }
        }

        public string UserEmail {
            get { return GetAttribute(UserEmailSettingsName); }
            set { SetAttribute(UserEmailSettingsName, value);}
        }

        /// <summary>
        /// Stored and returned exactly as given; nothing in this class encrypts or decrypts the
        /// text.
        /// </summary>
        public string EncryptedPasswordEmail {
            get { return GetAttribute(EncryptedPasswordEmailSettingsName); }
            set { SetAttribute(EncryptedPasswordEmailSettingsName, value); }
        }

        /// <summary>
        /// Kept as a plain path string; the default is a relative path ending in a backslash.
        /// </summary>
        public string TemporalDirectoryImages {
            get { return GetAttribute(TemporalDirectoryImagesSettingsName); }
            set { SetAttribute(TemporalDirectoryImagesSettingsName, value); }
        }

        public string SubjectEmail {
            get { return GetAttribute(SubjectEmailSettingsName); }
            set { SetAttribute(SubjectEmailSettingsName, value); }
        }

        public string BodyEmail {
            get { return GetAttribute(BodyEmailSettingsName); }
            set { SetAttribute(BodyEmailSettingsName, value); }
        }

        /// <summary>
        /// Convert.ToBoolean accepts "True" or "False" in any case and throws FormatException for
        /// other text.
        /// </summary>
        public bool EnableSSL {
            get { return Convert.ToBoolean(GetAttribute(EnableSSLSettingsName)); }
            set { SetAttribute(EnableSSLSettingsName, value.ToString()); }
        }

        /// <summary>
        /// Parsed with Convert.ToInt32; non-integer text throws FormatException. No range check is
        /// made here, so any int is stored.
        /// </summary>
        public int Port {
            get { return Convert.ToInt32(GetAttribute(PortSettingsName)); }
            set { SetAttribute(PortSettingsName, value.ToString()); }
        }

        #endregion

        public override void SetDefaults() {
            NameEmail = "Gioconda Orthoceph";
            SMTPEmail = "mail.servidormail.example";
            SubjectEmail = "Caso enviado desde Gioconda Orthoceph";
            TemporalDirectoryImages = "temp\\";
            UserEmail = "usermail";
            AddressEmail = "addressmail";
            EncryptedPasswordEmail = "PASSWORD_PLACEHOLDER";
            BodyEmail = "Cuerpo del mensaje";
            EnableSSL = false;
            Port = 25;
            // Written by key rather than through a property, so it is read elsewhere by that same
            // key.
            SetAttribute("LongSideInPixels", DefaultLongSidePixels.ToString());
        }
    }
}

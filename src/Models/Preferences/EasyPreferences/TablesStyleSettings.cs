/*
 * Keeps a list of named table styles under one settings node and writes them to, and reads them
 * from, XML as child elements. TablesStyleSettings owns the list and overrides the XML read and
 * write. Its own attributes go on its element, and each TableStyleSettings serializes itself
 * beneath that element. TableStyleSettings holds the header, footer, sub-table and measurement
 * text styles as font, size and color attributes, and its setters raise the change notification.
 * Clone copies a style through those same properties. SetDefaults on the container appends one
 * style filled by TableStyleSettings.SetDefaults.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Xml;

namespace Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences {
    public class TablesStyleSettings : SettingNode {
        /// <summary>
        /// The list instance is never replaced; SetDefaults and ReadFromDoc only append to it.
        /// Callers get this same instance from TableStyleSettingsList and can add or remove styles
        /// directly.
        /// </summary>
        private readonly List<TableStyleSettings> _tableStyleSettings = new List<TableStyleSettings>();

        public TablesStyleSettings() : base(typeof(TablesStyleSettings).FullName) {
        }
        public List<TableStyleSettings> TableStyleSettingsList {
            get { return _tableStyleSettings; }
        }

        /// <summary>
        /// Appends rather than replaces. Calling it on a node that already has styles, or calling
        /// it twice, leaves more than one style in the list.
        /// </summary>
        public override void SetDefaults() {
            var defaultTableStyleSettings = new TableStyleSettings();
            defaultTableStyleSettings.SetDefaults();
            TableStyleSettingsList.Add(defaultTableStyleSettings);
        }

        /// <summary>
        /// Creates an element named after this node's Name and appends it under node. It then
        /// copies every key/value pair from _settingDictionary onto that element as attributes, and
        /// each style writes itself beneath it. Style order in the XML follows list order.
        /// </summary>
        internal override void WriteToDoc(XmlDocument xdoc, XmlElement node) {
            XmlElement writeTo = xdoc.CreateElement(Name);
            node.AppendChild(writeTo);
            foreach (var att in _settingDictionary) {
                writeTo.SetAttribute(att.Key, att.Value);
            }
            foreach (TableStyleSettings aux in TableStyleSettingsList) {
                aux.WriteToDoc(xdoc, writeTo);
            }
        }

        #region Methods
        /// <summary>
        /// node is this collection's own element. Its attributes are copied into this node's
        /// settings, and every child is read as one TableStyleSettings. The list is not cleared
        /// first, so reading into an instance that already holds styles, for example after
        /// SetDefaults, adds to them.
        /// </summary>
        internal override void ReadFromDoc(XmlDocument xdoc, XmlElement node) {
            foreach (XmlAttribute att in node.Attributes) {
                SetAttribute(att.Name, att.Value);
            }

            // Only element children are read; a comment or text node is skipped.
            foreach (XmlElement child in node.ChildNodes.OfType<XmlElement>()) {
                var setting = new TableStyleSettings();
                setting.ReadFromDoc(xdoc, child);
                TableStyleSettingsList.Add(setting);
            }
        }
        #endregion
    }

    /// <summary>
    /// Four groups of text styling (Cabecera, Pie, Subtabla, Medida). Each group has a font size, a
    /// font family name, a background color and a text color. The style also has a name and header
    /// text.
    /// </summary>
    public class TableStyleSettings : SettingNode {
        /// <summary>
        /// Keys under which each value is stored. All values are text, so numbers and colors are
        /// converted on every read and write.
        /// </summary>
        internal const string TableStyleNameSettingsName = "Name";
        internal const string TextocabeceraTableSettingsName = "TextoCabecera";
        internal const string ColorFondoCabeceraSettingsName = "ColorFondoCabecera";
        internal const string ColorLetraCabeceraSettingsName = "ColorLetraCabecera";
        internal const string FontSizeCabeceraSettingsName = "FontSizeCabecera";
        internal const string FontTypeCabeceraSettingsName = "FontTypeCabecera";
        internal const string ColorFondoPieSettingsName = "ColorFondoPie";
        internal const string ColorLetraPieSettingsName = "ColorLetraPie";
        internal const string FontSizePieSettingsName = "FontSizePie";
        internal const string FontTypePieSettingsName = "FontTypePie";
        internal const string ColorFondoSubtablaSettingsName = "ColorFondoSubtabla";
        internal const string ColorLetraSubtablaSettingsName = "ColorLetraSubtabla";
        internal const string FontSizeSubtablaSettingsName = "FontSizeSubtabla";
        internal const string FontTypeSubtablaSettingsName = "FontTypeSubtabla";
        internal const string ColorFondoMedidaSettingsName = "ColorFondoMedida";
        internal const string ColorLetraMedidaSettingsName = "ColorLetraMedida";
        internal const string FontSizeMedidaSettingsName = "FontSizeMedida";
        internal const string FontTypeMedidaSettingsName = "FontTypeMedida";
        
        public TableStyleSettings()
            : base(typeof(TableStyleSettings).FullName) {
        }

        /// <summary>
        /// Each setter in this class stores a value that differs from the one held and then calls
        /// OnHasChangedHandlerEvent with this node. Listeners are therefore notified of changes,
        /// including those made by SetDefaults and Clone.
        /// </summary>
        public string TableStyleName {
            get { return GetAttribute(TableStyleNameSettingsName); }
            set {
                if (GetAttribute(TableStyleNameSettingsName) != value) {
                    SetAttribute(TableStyleNameSettingsName, value);
                    OnHasChangedHandlerEvent(this);
                }

            }
        }

        public string TextoCabecera {
            get { return GetAttribute(TextocabeceraTableSettingsName); }
            set {
                if (GetAttribute(TextocabeceraTableSettingsName) != value) {
                    SetAttribute(TextocabeceraTableSettingsName, value);
                    OnHasChangedHandlerEvent(this);
                }

            }
        }

        public double FontSizeCabecera {
            get { return System.Convert.ToDouble(GetAttribute(FontSizeCabeceraSettingsName)); }
            set {
                if (GetAttribute(FontSizeCabeceraSettingsName) != value.ToString()) {
                    SetAttribute(FontSizeCabeceraSettingsName, value.ToString());
                    OnHasChangedHandlerEvent(this);
                }

            }
        }

        public string FontTypeCabecera {
            get { return GetAttribute(FontTypeCabeceraSettingsName); }
            set {
                if (GetAttribute(FontTypeCabeceraSettingsName) != value) {
                    SetAttribute(FontTypeCabeceraSettingsName, value);
                    OnHasChangedHandlerEvent(this);
                }
            }
        }

        /// <summary>
        /// Colors are stored as Color.ToString text in #AARRGGBB form and parsed back with
        /// ColorConverter. The getter throws if the stored text is not a color.
        /// </summary>
        public Color ColorFondoCabecera {
            get { return (Color)System.Windows.Media.ColorConverter.ConvertFromString(GetAttribute(ColorFondoCabeceraSettingsName)); }
            set {
                if (GetAttribute(ColorFondoCabeceraSettingsName) != value.ToString()) {
                    SetAttribute(ColorFondoCabeceraSettingsName, value.ToString());
                    OnHasChangedHandlerEvent(this);
                }

            }
        }

        public Color ColorLetraCabecera {
            get { return (Color)System.Windows.Media.ColorConverter.ConvertFromString(GetAttribute(ColorLetraCabeceraSettingsName)); }
            set {
                if (GetAttribute(ColorLetraCabeceraSettingsName) != value.ToString()) {
                    SetAttribute(ColorLetraCabeceraSettingsName, value.ToString());
                    OnHasChangedHandlerEvent(this);
                }
            }
        }

        public double FontSizePie {
            get { return System.Convert.ToDouble(GetAttribute(FontSizePieSettingsName)); }
            set {
                if (GetAttribute(FontSizePieSettingsName) != value.ToString()) {
                    SetAttribute(FontSizePieSettingsName, value.ToString());
                    OnHasChangedHandlerEvent(this);
                }
            }
        }

        public string FontTypePie {
            get { return GetAttribute(FontTypePieSettingsName); }
            set {
                if (GetAttribute(FontTypePieSettingsName) != value) {
                    SetAttribute(FontTypePieSettingsName, value);
                    OnHasChangedHandlerEvent(this);
                }
            }
        }

        public Color ColorFondoPie {
            get { return (Color)System.Windows.Media.ColorConverter.ConvertFromString(GetAttribute(ColorFondoPieSettingsName)); }
            set {
                if (GetAttribute(ColorFondoPieSettingsName) != value.ToString()) {
                    SetAttribute(ColorFondoPieSettingsName, value.ToString());
                    OnHasChangedHandlerEvent(this);
                }
            }
        }

        public Color ColorLetraPie {
            get { return (Color)System.Windows.Media.ColorConverter.ConvertFromString(GetAttribute(ColorLetraPieSettingsName)); }
            set {
                if (GetAttribute(ColorLetraPieSettingsName) != value.ToString()) {
                    SetAttribute(ColorLetraPieSettingsName, value.ToString());
                    OnHasChangedHandlerEvent(this);
                }
            }
        }

        public double FontSizeSubtabla {
            get { return System.Convert.ToDouble(GetAttribute(FontSizeSubtablaSettingsName)); }
            set {
                if (GetAttribute(FontSizeSubtablaSettingsName) != value.ToString()) {
                    SetAttribute(FontSizeSubtablaSettingsName, value.ToString());
                    OnHasChangedHandlerEvent(this);
                }
            }
        }

        public string FontTypeSubtabla {
            get { return GetAttribute(FontTypeSubtablaSettingsName); }
            set {
                if (GetAttribute(FontTypeSubtablaSettingsName) != value) {
                    SetAttribute(FontTypeSubtablaSettingsName, value);
                    OnHasChangedHandlerEvent(this);
                }
            }
        }

        public Color ColorFondoSubtabla {
            get { return (Color)System.Windows.Media.ColorConverter.ConvertFromString(GetAttribute(ColorFondoSubtablaSettingsName)); }
            set {
                if (GetAttribute(ColorFondoSubtablaSettingsName) != value.ToString()) {
                    SetAttribute(ColorFondoSubtablaSettingsName, value.ToString());
                    OnHasChangedHandlerEvent(this);
                }
            }
        }

        public Color ColorLetraSubtabla {
            get { return (Color)System.Windows.Media.ColorConverter.ConvertFromString(GetAttribute(ColorLetraSubtablaSettingsName)); }
            set {
                if (GetAttribute(ColorLetraSubtablaSettingsName) != value.ToString()) {
                    SetAttribute(ColorLetraSubtablaSettingsName, value.ToString());
                    OnHasChangedHandlerEvent(this);
                }
            }
        }
        public double FontSizeMedida {
            get { return System.Convert.ToDouble(GetAttribute(FontSizeMedidaSettingsName)); }
            set {
                if (GetAttribute(FontSizeMedidaSettingsName) != value.ToString()) {
                    SetAttribute(FontSizeMedidaSettingsName, value.ToString());
                    OnHasChangedHandlerEvent(this);
                }
            }
        }

        public string FontTypeMedida {
            get { return GetAttribute(FontTypeMedidaSettingsName); }
            set {
                if (GetAttribute(FontTypeMedidaSettingsName) != value) {
                    SetAttribute(FontTypeMedidaSettingsName, value);
                    OnHasChangedHandlerEvent(this);
                }
            }
        }

        public Color ColorFondoMedida {
            get { return (Color)System.Windows.Media.ColorConverter.ConvertFromString(GetAttribute(ColorFondoMedidaSettingsName)); }
            set {
                if (GetAttribute(ColorFondoMedidaSettingsName) != value.ToString()) {
                    SetAttribute(ColorFondoMedidaSettingsName, value.ToString());
                    OnHasChangedHandlerEvent(this);
                }
            }
        }

        public Color ColorLetraMedida {
            get { return (Color)System.Windows.Media.ColorConverter.ConvertFromString(GetAttribute(ColorLetraMedidaSettingsName)); }
            set {
                if (GetAttribute(ColorLetraMedidaSettingsName) != value.ToString()) {
                    SetAttribute(ColorLetraMedidaSettingsName, value.ToString());
                    OnHasChangedHandlerEvent(this);
                }
            }
        }

        public override void SetDefaults() {
            // Setting the name first means every later setter's notification sees a named style.
            TableStyleName = "Por Defecto";

            TextoCabecera= "";

            FontSizeCabecera = 11;
            FontTypeCabecera = "Trebuchet MS";
            // Arguments are alpha, red, green, blue. This is stored as "#BE192F6B", with alpha 190
            // of 255, so the background is partly transparent.
            ColorFondoCabecera = Color.FromArgb(190, 25, 47, 107);
            // Opaque white, stored as "#FFFFFFFF", the same text Colors.White produces for the
            // footer below.
            ColorLetraCabecera = Color.FromArgb(255, 255, 255, 255);

            // A footer size of 0 is stored as "0"; nothing in this class treats zero specially.
            FontSizePie = 0;
            FontTypePie = "Trebuchet MS";
            ColorFondoPie = Color.FromArgb(190, 25, 47, 107);
            ColorLetraPie = Colors.White;

            FontSizeSubtabla = 9;
            FontTypeSubtabla = "Trebuchet MS";
            // Stored as "#BEB9B9B9", a partly transparent grey behind sub-table text.
            ColorFondoSubtabla = Color.FromArgb(190, 185, 185, 185);
            ColorLetraSubtabla = Color.FromArgb(255, 50, 50, 50);
            
            FontSizeMedida = 9;
            FontTypeMedida = "Trebuchet MS";
            // Stored as "#BEF5F5F5". The measurement rows share the sub-table's text color,
            // "#FF323232".
            ColorFondoMedida = Color.FromArgb(190, 245, 245, 245);
            ColorLetraMedida = Color.FromArgb(255, 50, 50, 50);
        }

        /// <summary>
        /// Builds the copy through each typed getter and setter, so every value is parsed and
        /// formatted again; a color read as "#BE192F6B" is written back the same. The clone raises
        /// its own change notifications while it is being filled. Attributes not covered by these
        /// properties are not copied. Any value that cannot be parsed makes the copy throw partway
        /// through.
        /// </summary>
        public TableStyleSettings Clone() {
            var clone = new TableStyleSettings();

            clone.TableStyleName = TableStyleName;

            clone.TextoCabecera = TextoCabecera;

            clone.FontSizeCabecera = FontSizeCabecera;
            clone.FontTypeCabecera = FontTypeCabecera;
            clone.ColorFondoCabecera = ColorFondoCabecera;
            clone.ColorLetraCabecera = ColorLetraCabecera;

            clone.FontSizePie = FontSizePie;
            clone.FontTypePie = FontTypePie;
            clone.ColorFondoPie = ColorFondoPie;
            clone.ColorLetraPie = ColorLetraPie;
            
            clone.FontSizeSubtabla = FontSizeSubtabla;
            clone.FontTypeSubtabla = FontTypeSubtabla;
            clone.ColorFondoSubtabla = ColorFondoSubtabla;
            clone.ColorLetraSubtabla = ColorLetraSubtabla;
            
            clone.FontSizeMedida = FontSizeMedida;
            clone.FontTypeMedida = FontTypeMedida;
            clone.ColorFondoMedida = ColorFondoMedida;
            clone.ColorLetraMedida = ColorLetraMedida;

            return clone;
        }
    }
}

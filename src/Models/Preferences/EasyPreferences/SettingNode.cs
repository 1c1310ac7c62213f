/*
 * Stores one named group of preferences as string attributes and converts it to and from a single
 * XML element. Settings fills a node from a user's element with ReadFromDoc and writes it back
 * with WriteToDoc. In between, callers change values through SetAttribute or the typed properties
 * of subclasses. SetDefaults supplies starting values when Settings has to create a node that is
 * missing from the file.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences
{
    /// <summary>
    /// Signature of HasChanged; only the sender is passed, so a listener must query the node itself
    /// to learn what changed.
    /// </summary>
    public delegate void HasChangedHandler(object sender);

    /// <summary>
    /// Contiene los valores (atributos) asociados a un determinado
    /// tipo de configuración de la aplicación. Por ejemplo, si tenemos una configuración para
    /// el tipo X, X puede tener unos valores asociados llamados A, B y C.
    /// A--->dato A
    /// B--->Dato B
    /// C--->etc..
    /// </summary>
    public class SettingNode
    {
        /// <summary>
        /// Raised only through OnHasChangedHandlerEvent; SetAttribute and DeleteAttribute do not
        /// raise it on their own.
        /// </summary>
        public event HasChangedHandler HasChanged;

        protected void OnHasChangedHandlerEvent(object sender)
        {
            // The null check makes raising the event with no subscribers a no-op.
            if (HasChanged != null)
                HasChanged(sender);
        }

        /// <summary>
        /// Maps attribute name to text value. It is internal so Settings can copy every pair from a
        /// plain node into a typed one. Keys are case-sensitive, so "Lateral" and "lateral" are two
        /// attributes.
        /// </summary>
        internal Dictionary<string, string> _settingDictionary = new Dictionary<string, string>();

        public SettingNode(string name)
        {
            // The name becomes the XML element name in WriteToDoc and the key Settings finds the
            // node by, so it must be a valid XML name.
            Name = name;
        }

        /// <summary>
        /// Nombre del tipo de configuración al que pertenece la SettingNode. Por ejemplo,
        /// si quisieramos que el nombre fuera la configuración de la color, AttributeNode.Name = "Color".
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Establece el valor de un atributo
        /// </summary>
        /// <param name="Name">Nombre del atributo</param>
        /// <param name="value">Valor del atributo</param>
        public void SetAttribute(string Name, string value)
        {
            // Adds or overwrites: setting the same name twice keeps only the last value.
            if (_settingDictionary.ContainsKey(Name))
            {
                _settingDictionary[Name] = value;
            }
            else
            {
                _settingDictionary.Add(Name, value);
            }
        }

        /// <summary>
        /// Obtiene el valor de un atributo
        /// </summary>
        /// <param name="Name">Tipo de valor que se quiere obtener</param>
        /// <returns>Devuelve el valor
        /// <para>null: que el atributo no existe</para>
        /// </returns>        
        public string GetAttribute(string Name)
        {
            // A missing attribute gives null rather than an exception; SonidoSettings reads that
            // as false.
            if (_settingDictionary.ContainsKey(Name))
            {
                return _settingDictionary[Name];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Elimina un atributo
        /// </summary>
        /// <param name="Name">Tipo de valor que se quiere eliminar</param>
        /// <returns>true: Si el atributo se ha eliminado con éxito
        /// <para>false: Si el atributo no existe </para>
        /// <para>false: Si el atributo no se ha podido eliminar</para>
        /// </returns>
        public bool DeleteAttribute(string Name)
        {
            if (_settingDictionary.ContainsKey(Name))
            {
                return _settingDictionary.Remove(Name);
            }
            else { return false; }
            
        }

        public List<string> GetAttributesNames()
        {
            return _settingDictionary.Keys.ToList();
        }

        public int CountAttributes()
        {
            return _settingDictionary.Count;
        }



        /// <summary>
        /// Si es redefinido, establece los valores por defecto del setting
        /// </summary>
        public virtual void SetDefaults()
        {
            // Each block applies only when Name matches, so a node with any other name gets no
            // attributes here; existing values under these keys are overwritten. The double values
            // go through ToString, which formats with the current culture, and false.ToString()
            // gives "False".
            if (Name == "DefaultResolution")
            {
                SetAttribute("Lateral", 229.15.ToString());
                SetAttribute("Frontal", 229.15.ToString());
            }

			if (Name == "DicomResolution")
            {
                SetAttribute("D2047x1486", 228.042979.ToString());
                SetAttribute("Old2047x1486", 229.15.ToString());
                SetAttribute("D2044x1514", 224.778761.ToString());
                SetAttribute("Old2044x1514", 229.15.ToString());
            }
            if (Name == "ImpresorasRx")
            {
                SetAttribute("Default", "0#1.0#1.0#1.0#1.0");
            }
            if (Name == "General")
            {
                SetAttribute("TiempoMaximo", Settings.TiempoMaximo.ToString());
            }
            if (Name == "ReportsConfiguration")
            {
                SetAttribute("folder", "\\Reports\\");
                SetAttribute("showTaxonomiesButton", false.ToString());
            }
            if (Name == "Credenciales")
            {
                SetAttribute("URLBase", @"http://127.0.0.1:8085/");
            }

            if (Name == "VerifiedDirectX")
            {
                SetAttribute("NotifiedWrongDirectX", false.ToString());
            }
            
        }

        internal virtual void WriteToDoc(XmlDocument xdoc, XmlElement node)
        {
            // Adds one child element named after the node and copies every attribute onto it; an
            // invalid node name or attribute key makes CreateElement or SetAttribute throw
            // XmlException.
            XmlElement settingNode = xdoc.CreateElement(Name);
            node.AppendChild(settingNode);
            foreach (var attributeName in _settingDictionary)
            {
                settingNode.SetAttribute(attributeName.Key, attributeName.Value);
            }
        }

        internal virtual void ReadFromDoc(XmlDocument xdoc, XmlElement node)
        {
            // Merges the element's attributes into the dictionary without clearing it, so
            // attributes already on the node but absent from the XML are kept.
            foreach (XmlAttribute attribute in node.Attributes)
            {
                SetAttribute(attribute.Name, attribute.Value);
            }
        }
    }
}

/*
 * Stores four toolbar button lists as comma-joined text attributes on one settings node and reads
 * each back by splitting on commas. Each list property converts between a List<string> and one
 * attribute string at the moment it is read or assigned. The getter therefore returns a fresh
 * list, and editing it changes nothing stored until it is assigned back. SetDefaults relies on
 * this conversion at assignment: the main list gets two entries while the other three are assigned
 * an empty list. SetDefaults also writes a raw "CheckedButtons" attribute that has no typed
 * property here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences {
    public class BotoneraSettings:SettingNode {
        /// <summary>
        /// Keys passed to GetAttribute and SetAttribute for the four lists. Changing one means
        /// values stored under the old key are no longer found.
        /// </summary>
        internal const string DefaultButtonssName = "DefaultButtons";
        internal const string DefaultButtonssNameVTO = "DefaultButtonsVTO";
        internal const string DefaultButtonssNameSTO = "DefaultButtonsSTO";
        internal const string DefaultButtonssNameCrecimiento = "DefaultButtonsCrecimiento";
        public BotoneraSettings()
            : base(typeof(BotoneraSettings).FullName) {
        }
        /// <summary>
        /// A null or empty attribute gives an empty list rather than one empty entry, because
        /// "".Split(',') would return a single empty string.
        /// </summary>
        public List<string> DefaultButtons {
            get {
                var defaults = GetAttribute(DefaultButtonssName);
                var listaDefaults = new string[0];
                if (!String.IsNullOrEmpty(defaults)) {
                    listaDefaults = defaults.Split(',');
                }
                return listaDefaults.ToList<string>();
            }
            // Joins with a trailing comma and then strips the last character:
            // ["botonBloquearTodo","botonVerTodo"] becomes "botonBloquearTodo,botonVerTodo". An
            // item that contains a comma reads back as two items. An empty list writes "", which
            // clears the list. A null list throws at value.Count.
            set {
                string defaults = "";
                if(value.Count > 0)
                    {
                    foreach (string aux in value) {
                        defaults += aux + ",";
                    }
                    if (!String.IsNullOrEmpty(defaults)) {
                        SetAttribute(DefaultButtonssName, defaults.Remove((defaults.Length - 1), 1));
                    }
                } else {
                    SetAttribute(DefaultButtonssName,defaults);
                }
               
            }
        }
        /// <summary>
        /// Same comma format as DefaultButtons.
        /// </summary>
        public List<string> DefaultButtonsVTO {
            get {
                var defaults = GetAttribute(DefaultButtonssNameVTO);
                var listaDefaults = new string[0];
                if (!String.IsNullOrEmpty(defaults)) {
                    listaDefaults = defaults.Split(',');
                }
                return listaDefaults.ToList<string>();
            }
            // An empty list writes "", which clears the list. ["a"] is stored as "a".
            set {
                string defaults = "";
                foreach (string aux in value) {
                    defaults += aux + ",";
                }
                SetAttribute(DefaultButtonssNameVTO, String.IsNullOrEmpty(defaults) ? defaults : defaults.Remove((defaults.Length - 1), 1));
            }
        }

        public List<string> DefaultButtonsSTO {
            get {
                var defaults = GetAttribute(DefaultButtonssNameSTO);
                var listaDefaults = new string[0];
                if (!String.IsNullOrEmpty(defaults)) {
                    listaDefaults = defaults.Split(',');
                }
                return listaDefaults.ToList<string>();
            }
            // Same join and empty-list behaviour as DefaultButtonsVTO.
            set {
                string defaults = "";
                foreach (string aux in value) {
                    defaults += aux + ",";
                }
                SetAttribute(DefaultButtonssNameSTO, String.IsNullOrEmpty(defaults) ? defaults : defaults.Remove((defaults.Length - 1), 1));
            }
        }

        public List<string> DefaultButtonsCrecimiento {
            get {
                var defaults = GetAttribute(DefaultButtonssNameCrecimiento);
                var listaDefaults = new string[0];
                if (!String.IsNullOrEmpty(defaults)) {
                    listaDefaults = defaults.Split(',');
                }
                return listaDefaults.ToList<string>();
            }
            // Same join and empty-list behaviour as DefaultButtonsVTO.
            set {
                string defaults = "";
                foreach (string aux in value) {
                    defaults += aux + ",";
                }
                SetAttribute(DefaultButtonssNameCrecimiento, String.IsNullOrEmpty(defaults) ? defaults : defaults.Remove((defaults.Length - 1), 1));
            }
        }

        /// <summary>
        /// Sets the defaults for all four lists and the CheckedButtons attribute.
        /// </summary>
        public override void SetDefaults() {
            var  aux = new List<string>();
            // The list is still empty at this point, so these three setters write "" and clear
            // whatever the attributes held. The later Add calls do not reach them, because the
            // text is built at the moment of assignment.
            DefaultButtonsVTO = aux;
            DefaultButtonsSTO = aux;
            DefaultButtonsCrecimiento = aux;
            aux.Add("botonBloquearTodo");
            aux.Add("botonVerTodo");
            // Stored as "botonBloquearTodo,botonVerTodo".
            DefaultButtons = aux;
            // Written straight by key and kept as raw text.
            SetAttribute("CheckedButtons", "231");   
        }
    }
}

/*
 * Collects setting nodes keyed by their Name. Adding a second node with an equal Name throws
 * ArgumentException.
 */
using System.Collections.ObjectModel;

namespace Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences {
    public class KeyedCollectionSettingNode : KeyedCollection<string, SettingNode> {

        protected override string GetKeyForItem(SettingNode item) {
            return item.Name;
        }
    }
}

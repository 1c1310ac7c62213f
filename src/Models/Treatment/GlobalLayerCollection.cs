/*
 * Holds global layers keyed by GlobalLayerType, so there is at most one layer per type. Adding a
 * second layer of the same type throws ArgumentException.
 */
using System.Collections.ObjectModel;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    [System.Serializable]
    public class GlobalLayerCollection : KeyedCollection<GlobalLayerType, GlobalLayer>
    {
        protected override GlobalLayerType GetKeyForItem(GlobalLayer item)
        {
            return item.GlobalLayerType;
        }
    }
}

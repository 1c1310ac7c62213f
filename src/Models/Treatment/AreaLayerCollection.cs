/*
 * Keeps area layers keyed by each layer's own Id; adding a layer whose Id is already present is
 * rejected.
 */
using System;
using System.Collections.ObjectModel;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment {
    public class AreaLayerCollection : KeyedCollection<Guid, AreaLayer>
    {
        protected override Guid GetKeyForItem(AreaLayer item)
        {
            return item.Id;
        }
    }
}

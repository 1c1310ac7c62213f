/*
 * Keeps analysis layers keyed by their Analysis Id; adding a second layer with the same Id throws
 * ArgumentException.
 */
using System;
using System.Collections.ObjectModel;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    [Serializable]
    public class AnalysisLayerCollection : KeyedCollection<Guid, AnalysisLayer>
    {
        protected override Guid GetKeyForItem(AnalysisLayer item)
        {
            return item.Analysis.Id;
        }
    }
}

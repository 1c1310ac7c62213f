/*
 * Serializable collection of calibrated images keyed by their ImageType, so it holds at most one
 * image per type.
 */
using System;
using System.Collections.ObjectModel;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment {
    [Serializable]
    public class ImageCollection : KeyedCollection<ImageType, CalibratedImage> {
        protected override ImageType GetKeyForItem(CalibratedImage item) {
            return item.ImageType;
        }
    }
}

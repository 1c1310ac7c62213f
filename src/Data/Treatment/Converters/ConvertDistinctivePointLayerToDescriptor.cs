/*
 * Converts a distinctive point layer to and from its descriptor: the shared layer data goes
 * through ConvertLayerBaseToDescriptor, and the layer's own id is written beside it. Loading
 * builds an empty DistinctivePointLayer and copies the rebuilt base into it with SetLayerBase.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;

namespace Zenvidor.Panacea.Gioconda.Data.Treatment.Converters
{
    [ValueConversion(typeof(DistinctivePointLayer), typeof(DistinctivePointLayerDescriptor))]
    public class ConvertDistinctivePointLayerToDescriptor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DistinctivePointLayer distinctivePointLayer = (DistinctivePointLayer)value;
            DistinctivePointLayerDescriptor distinctivePointLayerDescriptor = null;
            ConvertLayerBaseToDescriptor converter = new ConvertLayerBaseToDescriptor();
            // The layer-base Convert ignores its parameter, so null is passed.
            LayerBaseDescriptor layerBaseDescriptor = (LayerBaseDescriptor)converter.Convert(distinctivePointLayer, null, null, null);

            distinctivePointLayerDescriptor = new DistinctivePointLayerDescriptor();
            distinctivePointLayerDescriptor.IdDistinctivePointLayer = distinctivePointLayer.Id;
            distinctivePointLayerDescriptor.LayerBaseDescriptor = layerBaseDescriptor;

            return distinctivePointLayerDescriptor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DistinctivePointLayerDescriptor distinctivePointLayerDescriptor = (DistinctivePointLayerDescriptor)value;
            DistinctivePointLayer distinctivePointLayer = new DistinctivePointLayer();
            // The parameter must be a ModelAndLoadedEntities; passing it down lets entities
            // already in LoadedEntities be reused instead of rebuilt.
            ModelAndLoadedEntities modelEntities = (ModelAndLoadedEntities)parameter;
            ConvertLayerBaseToDescriptor converter = new ConvertLayerBaseToDescriptor();
            distinctivePointLayer.SetLayerBase((LayerBase)converter.ConvertBack(distinctivePointLayerDescriptor.LayerBaseDescriptor, null, modelEntities, null));
            return distinctivePointLayer;
        }
    }
}

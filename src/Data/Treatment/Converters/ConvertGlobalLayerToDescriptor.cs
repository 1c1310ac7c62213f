/*
 * Converts a global layer to and from its descriptor, storing its GlobalLayerType as a byte next
 * to the layer id and the shared layer data produced by ConvertLayerBaseToDescriptor. Loading
 * creates the GlobalLayer from the stored type first, then copies the rebuilt base into it with
 * SetLayerBase.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;

namespace Zenvidor.Panacea.Gioconda.Data.Treatment.Converters
{
    [ValueConversion(typeof(GlobalLayer), typeof(GlobalLayerDescriptor))]
    public class ConvertGlobalLayerToDescriptor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            GlobalLayer globalLayer = (GlobalLayer)value;
            GlobalLayerDescriptor globalLayerDescriptor = null;
            ConvertLayerBaseToDescriptor converter = new ConvertLayerBaseToDescriptor();
            LayerBaseDescriptor layerBaseDescriptor = (LayerBaseDescriptor)converter.Convert(globalLayer, null, null, null);

            globalLayerDescriptor = new GlobalLayerDescriptor();
            globalLayerDescriptor.IdGlobalLayer = globalLayer.Id;
            // The byte holds the enum's underlying value, so a type with value 2 is stored as 2
            // and cast back to the same member on load, provided the values stay within 0 to 255.
            globalLayerDescriptor.GlobalLayerType = (byte)globalLayer.GlobalLayerType;
            globalLayerDescriptor.LayerBaseDescriptor = layerBaseDescriptor;

            return globalLayerDescriptor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            GlobalLayerDescriptor globalLayerDescriptor = (GlobalLayerDescriptor)value;
            GlobalLayer globalLayer = null;
            // The parameter is needed only to pass down to the layer-base converter, which uses
            // its model and loaded entities.
            ModelAndLoadedEntities modelEntities = (ModelAndLoadedEntities)parameter;
            globalLayer = new GlobalLayer((GlobalLayerType) globalLayerDescriptor.GlobalLayerType);
            ConvertLayerBaseToDescriptor converter = new ConvertLayerBaseToDescriptor();
            globalLayer.SetLayerBase((LayerBase)converter.ConvertBack(globalLayerDescriptor.LayerBaseDescriptor, null, modelEntities, null));

            return globalLayer;
        }
    }
}

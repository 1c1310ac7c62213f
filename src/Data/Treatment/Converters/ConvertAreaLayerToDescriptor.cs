/*
 * Converts an area layer to and from its service descriptor, delegating the shared layer data
 * (colours, opacity, entities) to the layer-base converter and adding only the layer id and the id
 * of its super-imposition area. On load the area is looked up by Guid in the model, and the
 * rebuilt base is copied onto a fresh AreaLayer through SetLayerBase.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;

namespace Zenvidor.Panacea.Gioconda.Data.Treatment.Converters
{
    [ValueConversion(typeof(AreaLayer), typeof(AreaLayerDescriptor))]
    public class ConvertAreaLayerToDescriptor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            AreaLayer areaLayer = (AreaLayer)value;
            AreaLayerDescriptor areaLayerDescriptor = null;
            ConvertLayerBaseToDescriptor converter = new ConvertLayerBaseToDescriptor();
            LayerBaseDescriptor layerBaseDescriptor = (LayerBaseDescriptor)converter.Convert(areaLayer, null, null, null);
            areaLayerDescriptor = new AreaLayerDescriptor();
            areaLayerDescriptor.IdAreaLayer = areaLayer.Id;
            // SuperImpositionArea must be set, or reading its Id throws a NullReferenceException.
            areaLayerDescriptor.IdSuperImpositionArea = areaLayer.SuperImpositionArea.Id;
            areaLayerDescriptor.LayerBaseDescriptor = layerBaseDescriptor;
            return areaLayerDescriptor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            AreaLayerDescriptor areaLayerDescriptor = (AreaLayerDescriptor)value;
            AreaLayer areaLayer = null;
            // The parameter must be a ModelAndLoadedEntities; the same instance is handed down so
            // that entities already loaded are reused rather than rebuilt.
            ModelAndLoadedEntities modelEntities = (ModelAndLoadedEntities)parameter;
            SuperImpositionArea superImpositionArea = (SuperImpositionArea)modelEntities.GiocondaModel.FindElementByGuid(areaLayerDescriptor.IdSuperImpositionArea);
            areaLayer = new AreaLayer();
            areaLayer.SuperImpositionArea = superImpositionArea;
            ConvertLayerBaseToDescriptor converter = new ConvertLayerBaseToDescriptor();
            areaLayer.SetLayerBase((LayerBase)converter.ConvertBack(areaLayerDescriptor.LayerBaseDescriptor, null, modelEntities, null));

            return areaLayer;
        }
    }
}

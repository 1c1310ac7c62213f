/*
 * A WPF value converter that maps a model AnalysisLayer to the service's AnalisysLayerDescriptor
 * and back. It delegates the shared base-layer data to ConvertLayerBaseToDescriptor. The reverse
 * direction needs a ModelAndLoadedEntities passed as the converter parameter, which it uses to
 * look up the Analysis by Guid.
 */
namespace Zenvidor.Panacea.Gioconda.Data.Treatment.Converters
{
    using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;
    using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
    using Zenvidor.Panacea.Gioconda.Models.Treatment;
    using System;
    using System.Windows.Data;

     [ValueConversion(typeof(AnalysisLayer), typeof(AnalisysLayerDescriptor))]
    public class ConvertAnalisysLayerToDescriptor : IValueConverter
    {
       

        /// <summary>
        /// value must be an AnalysisLayer with a non-null Analysis, otherwise the cast or the
        /// property access throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var analisysLayer = (AnalysisLayer)value;
            AnalisysLayerDescriptor descriptor = null;
            var convertLayerBase = new ConvertLayerBaseToDescriptor();

            // The same layer object is passed as its LayerBase, so the base descriptor and the
            // analysis ids describe one layer.
            var lbd = (LayerBaseDescriptor)convertLayerBase.Convert(analisysLayer, null, null, null);

            descriptor = new AnalisysLayerDescriptor { IdAnalysisLayer = analisysLayer.Id, IdAnalysis = analisysLayer.Analysis.Id, LayerBaseDescriptor = lbd };

            return descriptor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            AnalisysLayerDescriptor descriptor = (AnalisysLayerDescriptor)value;
            AnalysisLayer analisysLayer = null;
            // parameter is required here. It is forwarded to the base converter so that it can
            // also resolve model elements.
            var modelAndLoadedEntities = (ModelAndLoadedEntities)parameter;
            // The descriptor's IdAnalysis must identify an Analysis in the model, otherwise the
            // cast fails.
            var analysis = (Analysis)modelAndLoadedEntities.GiocondaModel.FindElementByGuid(descriptor.IdAnalysis);
            analisysLayer = new AnalysisLayer(analysis);
            var convertLayerBase = new ConvertLayerBaseToDescriptor();
            // The base layer is rebuilt separately and attached after construction through
            // SetLayerBase.
            analisysLayer.SetLayerBase((LayerBase)convertLayerBase.ConvertBack(descriptor.LayerBaseDescriptor, null, modelAndLoadedEntities, null));

            return analisysLayer;
        }
    }
}

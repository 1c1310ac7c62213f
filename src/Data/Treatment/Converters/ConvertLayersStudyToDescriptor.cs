/*
 * Serializes a study's layer set. Every global layer and analysis layer goes through its own
 * converter, and the distinctive point layer is converted without a context so that it yields a
 * descriptor. The results are packed into one LayerStudyDescriptor together with the image
 * visibility and opacity settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using System.Windows.Data;
using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;

namespace Zenvidor.Panacea.Gioconda.Data.Treatment.Converters
{
    [ValueConversion(typeof(LayersStudy), typeof(LayerStudyDescriptor))]
    public class ConvertLayersStudyToDescriptor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The direct cast throws for anything that is not a LayersStudy. The analysis type and
            // the distinctive point layer must also be set, because both are dereferenced below.
            LayersStudy data = (LayersStudy)value;
            LayerStudyDescriptor o = null;
            List<GlobalLayerDescriptor> listGlobalLayer = new List<GlobalLayerDescriptor>();
            ConvertGlobalLayerToDescriptor converterGL = new ConvertGlobalLayerToDescriptor();
            foreach (GlobalLayer gl in data.GlobalLayerCollection)
            {
                GlobalLayerDescriptor glDescriptor = (GlobalLayerDescriptor)converterGL.Convert(gl, null, null, null);
                listGlobalLayer.Add(glDescriptor);
            }
            List<AnalisysLayerDescriptor> listAnalisysLayer = new List<AnalisysLayerDescriptor>();
            ConvertAnalisysLayerToDescriptor converterAL = new ConvertAnalisysLayerToDescriptor();
            foreach (AnalysisLayer al in data.AnalysisLayersCollection)
            {
                AnalisysLayerDescriptor alDescriptor = (AnalisysLayerDescriptor)converterAL.Convert(al, null, null, null);
                listAnalisysLayer.Add(alDescriptor);
            }
            // Passing null as the parameter selects the serializing branch of the distinctive
            // point converter. A ModelAndLoadedEntities in that slot would make it return the
            // layer itself instead of a descriptor.
            ConvertDistinctivePointLayerToDescriptor converterDL = new ConvertDistinctivePointLayerToDescriptor();
            DistinctivePointLayerDescriptor distinctiveLayerDescriptor = (DistinctivePointLayerDescriptor)converterDL.Convert(data.DistinctivePointLayer, null, null, null);
            o = new LayerStudyDescriptor();
            o.IdLayersStudy = data.Id;
            o.IsSecundaryImageVisible = data.IsSecundaryImageVisible;
            o.SecundaryImageOpacity = data.SecundaryImageOpacity;
            o.IsMainImageVisible = data.IsMainImageVisible;
            // Only the analysis type's id is sent, and the treatment rebuild resolves it again
            // through the model by this id.
            o.IdAnalysisType = data.AnalysisType.Id;
            o.ListGlobalLayerDescriptor = listGlobalLayer.ToArray();
            o.ListAnalisysLayerDescriptor = listAnalisysLayer.ToArray();
            o.DistinctivePointLayerDescriptor = distinctiveLayerDescriptor;
            return o;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            LayerStudyDescriptor o = (LayerStudyDescriptor)value;
            return null;
        }
    }
}

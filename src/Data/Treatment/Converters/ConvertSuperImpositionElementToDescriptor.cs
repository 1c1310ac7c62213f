/*
 * Serializes a superimposition element. Each of its area layers goes through
 * ConvertAreaLayerToDescriptor and its global layer through ConvertGlobalLayerToDescriptor. The
 * superimposition it belongs to is referenced only by id.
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
    [ValueConversion(typeof(SuperImpositionElement), typeof(SuperImpositionElementDescriptor))]
    public class ConvertSuperImpositionElementToDescriptor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The direct cast throws InvalidCastException for any other value type. GlobalLayer
            // and SuperImposition are also dereferenced below, so both must be set.
            SuperImpositionElement data = (SuperImpositionElement)value;
            SuperImpositionElementDescriptor o = null;
            List<AreaLayerDescriptor> listAreaLayerDescriptor = new List<AreaLayerDescriptor>();
            ConvertAreaLayerToDescriptor converterAL = new ConvertAreaLayerToDescriptor();
            // Area layers keep their collection order in the descriptor array.
            foreach (AreaLayer al in data.AreaLayerCollection)
            {
                AreaLayerDescriptor alDescriptor = (AreaLayerDescriptor)converterAL.Convert(al, null, null, null);
                listAreaLayerDescriptor.Add(alDescriptor);
            }
            ConvertGlobalLayerToDescriptor converterGL = new ConvertGlobalLayerToDescriptor();
            // Every nested converter is called with null parameter and culture, so each runs in
            // its plain serializing form.
            GlobalLayerDescriptor glDescriptor = (GlobalLayerDescriptor)converterGL.Convert(data.GlobalLayer, null, null, null);
            o = new SuperImpositionElementDescriptor();
            o.IdSuperImpositionElement = data.Id;
            o.IdSuperImposition = data.SuperImposition.Id;
            o.ListAreaLayerDescriptor = listAreaLayerDescriptor.ToArray();
            o.GlobalLayerDescriptor = glDescriptor;
            return o;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            SuperImpositionElementDescriptor data = (SuperImpositionElementDescriptor)value;
            return null;
        }
    }
}

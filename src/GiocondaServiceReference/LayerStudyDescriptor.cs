/*
 * Data contract of the maker's Gioconda service, which can't be had: the layer set of an old-
 * model study: image visibility and opacity, analysis type, and its global, analysis and
 * distinctive point layers. Written from its callers, with only the members they read or write;
 * [Serializable] because .gio files hold descriptors through BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class LayerStudyDescriptor
    {
        [DataMember]
        public Guid IdLayersStudy { get; set; }

        [DataMember]
        public bool IsMainImageVisible { get; set; }

        [DataMember]
        public bool IsSecundaryImageVisible { get; set; }

        [DataMember]
        public double SecundaryImageOpacity { get; set; }

        [DataMember]
        public Guid IdAnalysisType { get; set; }

        [DataMember]
        public GlobalLayerDescriptor[] ListGlobalLayerDescriptor { get; set; }

        [DataMember]
        public AnalisysLayerDescriptor[] ListAnalisysLayerDescriptor { get; set; }

        [DataMember]
        public DistinctivePointLayerDescriptor DistinctivePointLayerDescriptor { get; set; }
    }
}

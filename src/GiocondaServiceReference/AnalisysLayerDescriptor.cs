/*
 * Data contract of the maker's Gioconda service, which can't be had: an analysis layer: its id,
 * the analysis id and the shared layer data. Written from its callers, with only the members
 * they read or write; [Serializable] because .gio files hold descriptors through
 * BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class AnalisysLayerDescriptor
    {
        [DataMember]
        public Guid IdAnalysisLayer { get; set; }

        [DataMember]
        public Guid IdAnalysis { get; set; }

        [DataMember]
        public LayerBaseDescriptor LayerBaseDescriptor { get; set; }
    }
}

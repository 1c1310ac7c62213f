/*
 * Data contract of the maker's Gioconda service, which can't be had: an area layer of a
 * superimposition: its id, the superimposition area id and the shared layer data. Written from
 * its callers, with only the members they read or write; [Serializable] because .gio files hold
 * descriptors through BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class AreaLayerDescriptor
    {
        [DataMember]
        public Guid IdAreaLayer { get; set; }

        [DataMember]
        public Guid IdSuperImpositionArea { get; set; }

        [DataMember]
        public LayerBaseDescriptor LayerBaseDescriptor { get; set; }
    }
}

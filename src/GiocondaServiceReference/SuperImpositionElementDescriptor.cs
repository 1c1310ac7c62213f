/*
 * Data contract of the maker's Gioconda service, which can't be had: the superimposition
 * element of an old-model treatment: its id, the superimposition id, its area layers and global
 * layer. Written from its callers, with only the members they read or write; [Serializable]
 * because .gio files hold descriptors through BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class SuperImpositionElementDescriptor
    {
        [DataMember]
        public Guid IdSuperImpositionElement { get; set; }

        [DataMember]
        public Guid IdSuperImposition { get; set; }

        [DataMember]
        public AreaLayerDescriptor[] ListAreaLayerDescriptor { get; set; }

        [DataMember]
        public GlobalLayerDescriptor GlobalLayerDescriptor { get; set; }
    }
}

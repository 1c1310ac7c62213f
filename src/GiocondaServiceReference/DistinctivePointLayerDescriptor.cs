/*
 * Data contract of the maker's Gioconda service, which can't be had: the distinctive point
 * layer of a study: its id and the shared layer data. Written from its callers, with only the
 * members they read or write; [Serializable] because .gio files hold descriptors through
 * BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class DistinctivePointLayerDescriptor
    {
        [DataMember]
        public Guid IdDistinctivePointLayer { get; set; }

        [DataMember]
        public LayerBaseDescriptor LayerBaseDescriptor { get; set; }
    }
}

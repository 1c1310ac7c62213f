/*
 * Data contract of the maker's Gioconda service, which can't be had: the metadata of an image
 * thumbnail the service hands with a case: its fields in a fixed order. Written from its
 * callers, with only the members they read or write; [Serializable] because .gio files hold
 * descriptors through BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class MetaDataGroup
    {
        [DataMember]
        public MetaDataField[] Fields { get; set; }
    }
}

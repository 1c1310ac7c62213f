/*
 * Data contract of the maker's Gioconda service, which can't be had: one field of an image's
 * metadata group. Written from its callers, with only the members they read or write;
 * [Serializable] because .gio files hold descriptors through BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class MetaDataField
    {
        [DataMember]
        public string Value { get; set; }
    }
}

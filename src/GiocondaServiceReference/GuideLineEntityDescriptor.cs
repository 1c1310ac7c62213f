/*
 * Data contract of the maker's Gioconda service, which can't be had: the guideline part of a
 * bound entity: its alternative thickness and outline colour. Written from its callers, with
 * only the members they read or write; [Serializable] because .gio files hold descriptors
 * through BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class GuideLineEntityDescriptor
    {
        [DataMember]
        public double? AlternativeThickness { get; set; }

        [DataMember]
        public string AlternativeOutlineColorRGBA { get; set; }
    }
}

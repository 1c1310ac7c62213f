/*
 * Data contract of the maker's Gioconda service, which can't be had: the structure part of a
 * bound entity: alternative colours and thickness and its named control points. Written from
 * its callers, with only the members they read or write; [Serializable] because .gio files hold
 * descriptors through BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class StructureEntityDescriptor
    {
        [DataMember]
        public string AlternativeOutlineColorRGBA { get; set; }

        [DataMember]
        public string AlternativeFillColorRGBA { get; set; }

        [DataMember]
        public double? AlternativeThickness { get; set; }

        [DataMember]
        public StructureEntitiesPointDescriptor[] ListStructureEntitiesPointDescriptor { get; set; }
    }
}

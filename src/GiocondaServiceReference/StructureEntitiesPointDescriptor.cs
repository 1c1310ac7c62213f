/*
 * Data contract of the maker's Gioconda service, which can't be had: a named control point of a
 * structure entity. Written from its callers, with only the members they read or write;
 * [Serializable] because .gio files hold descriptors through BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class StructureEntitiesPointDescriptor
    {
        [DataMember]
        public Guid IdPoint { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public PointDescriptor Point { get; set; }
    }
}

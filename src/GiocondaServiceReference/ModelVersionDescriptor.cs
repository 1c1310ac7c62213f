/*
 * Data contract of the maker's Gioconda service, which can't be had: the version of the old
 * taxonomy model a treatment was traced with. Written from its callers, with only the members
 * they read or write; [Serializable] because .gio files hold descriptors through
 * BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class ModelVersionDescriptor
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public int Version { get; set; }

        [DataMember]
        public int SubVersion { get; set; }

        [DataMember]
        public DateTime CreationDate { get; set; }

        [DataMember]
        public string HashMd5 { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}

/*
 * Data contract of the maker's Gioconda service, which can't be had: the clinic's exploration a
 * new-model study comes from. Written from its callers, with only the members they read or
 * write; [Serializable] because .gio files hold descriptors through BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class ExplorationDescriptor
    {
        [DataMember]
        public int IdExplorationClinic { get; set; }

        [DataMember]
        public string ExplorationType { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}

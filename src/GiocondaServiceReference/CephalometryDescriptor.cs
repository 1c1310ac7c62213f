/*
 * Data contract of the maker's Gioconda service, which can't be had: the tracing of a new-model
 * study or treatment: its added distinctive points, structures and text box values. Written
 * from its callers, with only the members they read or write; [Serializable] because .gio files
 * hold descriptors through BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class CephalometryDescriptor
    {
        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public int StudyState { get; set; }

        [DataMember]
        public NewDistinctivePointEntityDescriptor[] DistinctivePointEntitiesDescriptor { get; set; }

        [DataMember]
        public NewStructureEntityDescriptor[] StructureEntitiesDescriptor { get; set; }

        [DataMember]
        public System.Collections.Generic.Dictionary<Guid, string> TextBoxEntityValues { get; set; }
    }
}

/*
 * Data contract of the maker's Gioconda service, which can't be had: a traced distinctive point
 * of the new model: the taxonomy element's Guid and the position. Written from its callers,
 * with only the members they read or write; [Serializable] because .gio files hold descriptors
 * through BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class NewDistinctivePointEntityDescriptor
    {
        [DataMember]
        public Guid BoundTaxonomyElementGuid { get; set; }

        [DataMember]
        public System.Windows.Point Position { get; set; }
    }
}

/*
 * Data contract of the maker's Gioconda service, which can't be had: a traced structure of the
 * new model: its points, or several point lists, and its control points. Written from its
 * callers, with only the members they read or write; [Serializable] because .gio files hold
 * descriptors through BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class NewStructureEntityDescriptor
    {
        [DataMember]
        public Guid BoundTaxonomyElementGuid { get; set; }

        [DataMember]
        public System.Windows.Point[] PointCollection { get; set; }

        [DataMember]
        public System.Windows.Point[][] SeveralPointCollection { get; set; }

        [DataMember]
        public System.Collections.Generic.Dictionary<string, System.Windows.Point> ControlPoints { get; set; }

        [DataMember]
        public bool IsHidden { get; set; }
    }
}

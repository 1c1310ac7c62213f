/*
 * Data contract of the maker's Gioconda service, which can't be had: a new-model treatment of a
 * study: its type, date, values and both cephalometries. Written from its callers, with only
 * the members they read or write; [Serializable] because .gio files hold descriptors through
 * BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class NewTreatmentDescriptor
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int Type { get; set; }

        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public CephalometryDescriptor Cephalometry { get; set; }

        [DataMember]
        public CephalometryDescriptor BaseCephalometry { get; set; }

        [DataMember]
        public System.Collections.Generic.Dictionary<object, object> Values { get; set; }
    }
}

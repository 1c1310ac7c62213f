/*
 * Data contract of the maker's Gioconda service, which can't be had: a patient; Sex travels as
 * "F" or "M" and Race as its enum's integer value. Written from its callers, with only the
 * members they read or write; [Serializable] because .gio files hold descriptors through
 * BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class PatientDescriptor
    {
        [DataMember]
        public int IdPatientClinic { get; set; }

        [DataMember]
        public string PatientName { get; set; }

        [DataMember]
        public string PatientLastName { get; set; }

        [DataMember]
        public DateTime BirthDay { get; set; }

        [DataMember]
        public string Sex { get; set; }

        [DataMember]
        public int Race { get; set; }

        [DataMember]
        public string Observ { get; set; }
    }
}

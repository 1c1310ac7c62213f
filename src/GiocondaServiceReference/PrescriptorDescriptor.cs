/*
 * Data contract of the maker's Gioconda service, which can't be had: the prescriber of a study
 * or treatment. Written from its callers, with only the members they read or write;
 * [Serializable] because .gio files hold descriptors through BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class PrescriptorDescriptor
    {
        [DataMember]
        public int IdPrescriptorClinic { get; set; }

        [DataMember]
        public string Clave { get; set; }

        [DataMember]
        public string Email { get; set; }
    }
}

/*
 * Data contract of the maker's Gioconda service, which can't be had: the data of an old-model
 * treatment: prescriber, consultant, patient, title and notes. Written from its callers, with
 * only the members they read or write; [Serializable] because .gio files hold descriptors
 * through BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class TreatmentDataDescriptor
    {
        [DataMember]
        public Guid IdTreatment { get; set; }

        [DataMember]
        public PrescriptorDescriptor Prescriptor { get; set; }

        [DataMember]
        public ConsultantDescriptor Consultant { get; set; }

        [DataMember]
        public PatientDescriptor Patient { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Notes { get; set; }
    }
}

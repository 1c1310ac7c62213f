/*
 * Data contract of the maker's Gioconda service, which can't be had: a whole old-model
 * treatment: its data, model version, studies and optional superimposition, as an old .gio file
 * holds it. Written from its callers, with only the members they read or write; [Serializable]
 * because .gio files hold descriptors through BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class TreatmentDescriptor
    {
        [DataMember]
        public Guid IdTreatment { get; set; }

        [DataMember]
        public bool IsLocked { get; set; }

        [DataMember]
        public ModelVersionDescriptor ModelVersion { get; set; }

        [DataMember]
        public TreatmentDataDescriptor TreatmentData { get; set; }

        [DataMember]
        public SuperImpositionElementDescriptor SuperImpositionElementDescriptor { get; set; }

        [DataMember]
        public StudyDescriptor[] ListStudyDescriptor { get; set; }
    }
}

/*
 * Data contract of the maker's Gioconda service, which can't be had: an old-model study: type,
 * exploration, state, report pages by id, images and layers. Written from its callers, with
 * only the members they read or write; [Serializable] because .gio files hold descriptors
 * through BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class StudyDescriptor
    {
        [DataMember]
        public Guid IdStudy { get; set; }

        [DataMember]
        public Guid IdStudyType { get; set; }

        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public byte StudyState { get; set; }

        [DataMember]
        public int IdExplorationClinic { get; set; }

        [DataMember]
        public string ExplorationClinicTypeName { get; set; }

        [DataMember]
        public int IdPaciente_ExploracionClinic { get; set; }

        [DataMember]
        public Guid[] ReportPages { get; set; }

        [DataMember]
        public CalibratedImageDescriptor[] ListCalibratedImageDescriptor { get; set; }

        [DataMember]
        public LayerStudyDescriptor LayerStudyDescriptor { get; set; }
    }
}

/*
 * Data contract of the maker's Gioconda service, which can't be had: a whole case (patient,
 * new-model studies, superpositions, case images and its Gestiona ids), as the new model's .gio
 * file and the service carry it. Written from its callers, with only the members they read or
 * write; [Serializable] because .gio files hold descriptors through BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class CaseDescriptor
    {
        [DataMember]
        public Guid Guid { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public bool IsLocked { get; set; }

        [DataMember]
        public PatientDescriptor Patient { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public string Observaciones { get; set; }

        [DataMember]
        public NewStudyDescriptor[] NewStudiesDescriptor { get; set; }

        [DataMember]
        public SuperpositionDescriptor[] NewSuperpositionsDescriptor { get; set; }

        [DataMember]
        public CalibratedImageDescriptor[] Images { get; set; }

        [DataMember]
        public int? GestionaIdCarpeta { get; set; }

        [DataMember]
        public int? GestionaIdFichero { get; set; }

        [DataMember]
        public Guid? GestionaIdPaciente { get; set; }
    }
}

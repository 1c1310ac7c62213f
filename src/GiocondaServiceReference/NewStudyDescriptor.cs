/*
 * Data contract of the maker's Gioconda service, which can't be had: a new-model study with its
 * images, treatments, cephalometry, reports and the configuration they belong to. Written from
 * its callers, with only the members they read or write; [Serializable] because .gio files hold
 * descriptors through BinaryFormatter.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference
{
    [Serializable]
    [DataContract(Namespace = "urn:Core.Panacea.Pellalin.com")]
    public class NewStudyDescriptor
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public Guid BoundTaxonomyElementGuid { get; set; }

        [DataMember]
        public Guid Configuration { get; set; }

        [DataMember]
        public ConsultantDescriptor ConsultantDescriptor { get; set; }

        [DataMember]
        public PrescriptorDescriptor PrescriptorDescriptor { get; set; }

        [DataMember]
        public ExplorationDescriptor ExplorationDescriptor { get; set; }

        [DataMember]
        public CephalometryDescriptor CephalometryDescriptor { get; set; }

        [DataMember]
        public CalibratedImageDescriptor[] ImgesDescriptor { get; set; }

        [DataMember]
        public NewTreatmentDescriptor[] TreatmentsDescriptor { get; set; }

        [DataMember]
        public int IdPatient_ExplorationClinic { get; set; }

        [DataMember]
        public NewReportDescriptor[] Reports { get; set; }

        [DataMember]
        public Guid? GestionaIdPlanTratamiento { get; set; }

        [DataMember]
        public System.Collections.Generic.KeyValuePair<Guid, Guid[]> GuidConfiguration_Reports { get; set; }

        [DataMember]
        public bool? Licensed { get; set; }
    }
}

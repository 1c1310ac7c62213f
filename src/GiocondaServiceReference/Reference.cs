namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RaceType", Namespace="urn:Core.Panacea.Pellalin.com")]
    public enum RaceType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Blanca = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Negra = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Amarilla = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SexType", Namespace="urn:Core.Panacea.Pellalin.com")]
    public enum SexType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Male = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Female = 1,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:Core.Panacea.Pellalin.com", ConfigurationName="GiocondaServiceReference.GiocondaService")]
    public interface GiocondaService {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/SaveNewReport", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/SaveNewReportResponse")]
        ExceptionDescriptor[] SaveNewReport(byte[] serializeModel, System.DateTime version, string name, string hash);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetReports", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetReportsResponse")]
        ExceptionDescriptor[] GetReports(out System.Collections.Generic.Dictionary<string, byte[]> reportsOut, System.Collections.Generic.Dictionary<string, System.Nullable<System.DateTime>> filenames);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetReportsHashes", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetReportsHashesResponse")]
        ExceptionDescriptor[] GetReportsHashes(out System.Collections.Generic.Dictionary<string, string> hashesOut);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/ChangeStateNewReport", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/ChangeStateNewReportResponse")]
        ExceptionDescriptor[] ChangeStateNewReport(string idNameReport, string estado);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/DeleteNewReport", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/DeleteNewReportResponse")]
        ExceptionDescriptor[] DeleteNewReport(string newReport);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/DeleteTreatment", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/DeleteTreatmentResponse")]
        ExceptionDescriptor[] DeleteTreatment(System.Guid idTreatment);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetConfigurationReportsByIdPrescriber", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetConfigurationReportsByIdPrescriberResponse")]
        ExceptionDescriptor[] GetConfigurationReportsByIdPrescriber(out ConfigurationDescriptor[] configurations, int idPrescriber);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetConfigurationReports", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetConfigurationReportsResponse")]
        ExceptionDescriptor[] GetConfigurationReports(out ConfigurationDescriptor[] configurations);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetConfigurationByIdConfiguration", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetConfigurationByIdConfigurationResponse")]
        ExceptionDescriptor[] GetConfigurationByIdConfiguration(out ConfigurationDescriptor configuration, System.Guid idConfiguration);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetConfigurationDefaultByIdPrescriber", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetConfigurationDefaultByIdPrescriberResponse")]
        ExceptionDescriptor[] GetConfigurationDefaultByIdPrescriber(out ConfigurationDescriptor configurationDefault, int idPrescriber);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/SetConfigurationsNewReports", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/SetConfigurationsNewReportsResponse")]
        ExceptionDescriptor[] SetConfigurationsNewReports(ConfigurationDescriptor[] configuraciones);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/DeleteConfigurations", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/DeleteConfigurationsResponse")]
        ExceptionDescriptor[] DeleteConfigurations(ConfigurationDescriptor[] deleteConfiguraciones);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/IsPosibleDeleteConfigurations", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/IsPosibleDeleteConfigurationsResponse")]
        bool IsPosibleDeleteConfigurations(ConfigurationDescriptor deleteConfiguraciones);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/SetPrescriberNewConfiguration", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/SetPrescriberNewConfigurationResponse")]
        ExceptionDescriptor[] SetPrescriberNewConfiguration(System.Collections.Generic.KeyValuePair<int, System.Guid[]>[] configurationsPrescriber);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/LoadNewCase", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/LoadNewCaseResponse")]
        ExceptionDescriptor[] LoadNewCase(out byte[] caseDataFile, out bool isLocked, out System.Collections.Generic.Dictionary<MetaDataGroup, byte[]> imagenes, out string notes, System.Guid id, ExplorationPatientClinicDescriptor exploration);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/SaveCase", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/SaveCaseResponse")]
        ExceptionDescriptor[] SaveCase(int idPacienteExploracion, System.Nullable<System.Guid> idStudyForLicense, System.Nullable<System.Guid> guidConfiguration, byte[] caseDataFile, string comments);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetExploration", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetExplorationResponse")]
        ExceptionDescriptor[] GetExploration(out ExplorationDescriptor exploration, int explorationId);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetAllStudiesByIdPaciente", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetAllStudiesByIdPacienteResponse")]
        ExceptionDescriptor[] GetAllStudiesByIdPaciente(out NewCasesComplex[] newCases, out OldCasesComplex[] oldCases, out System.Collections.Generic.Dictionary<int, System.DateTime> exploracionesSinTrazar, int idPaciente, int[] alredyLoadedExplorations);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetExplorations", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetExplorationsResponse")]
        ExceptionDescriptor[] GetExplorations(out ExplorationDescriptor[] lista);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetPrescriptor", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetPrescriptorResponse")]
        ExceptionDescriptor[] GetPrescriptor(out PrescriptorDescriptor prescriptor, int prescriptorId);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetPrescriptorByClave", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetPrescriptorByClaveResponse")]
        ExceptionDescriptor[] GetPrescriptorByClave(out PrescriptorDescriptor[] prescriptor, string prescriptorClave);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetPrescriptors", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetPrescriptorsResponse")]
        ExceptionDescriptor[] GetPrescriptors(out PrescriptorDescriptor[] lista);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetPatient", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetPatientResponse")]
        ExceptionDescriptor[] GetPatient(out PatientDescriptor patient, int patientId);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetPatients", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetPatientsResponse")]
        ExceptionDescriptor[] GetPatients(out PatientDescriptor[] lista);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetExplorationPatient", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetExplorationPatientResponse")]
        ExceptionDescriptor[] GetExplorationPatient(out ExplorationPatientClinicDescriptor[] explorationPatientClinicCollection, System.Nullable<System.DateTime> explorationStart, System.Nullable<System.DateTime> explorationEnd, int[] explorationTypeIdsCollection, string fullNamePatient, System.Nullable<System.DateTime> birthDatePatientStart, System.Nullable<System.DateTime> birthDatePatientEnd, System.Nullable<short> ageStart, System.Nullable<short> ageEnd, System.Nullable<int> idClinica, string sex, string idPrescriptor, string comments);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetLastModelVersionEmptyFile", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetLastModelVersionEmptyFileResponse")]
        ExceptionDescriptor[] GetLastModelVersionEmptyFile(out ModelVersionDescriptor modelVersion);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetModelVersionFile", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetModelVersionFileResponse")]
        ExceptionDescriptor[] GetModelVersionFile(out byte[] modelVersionFile, ModelVersionDescriptor lastModelVersion);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/NewInitializeTreatment", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/NewInitializeTreatmentResponse")]
        ExceptionDescriptor[] NewInitializeTreatment(out System.Collections.Generic.Dictionary<MetaDataGroup, byte[]> images, out CaseDescriptor caseDescriptor, int idpacienteexploracion, System.DateTime fechaExplorationPatient, string titlestudy, int idpaciente, int idprescriptor, string titletreatment, int idexploracion, System.Guid idContiguration, System.Guid consultantId, int idClinica);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetModelVersionEmptyFile", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetModelVersionEmptyFileResponse")]
        ExceptionDescriptor[] GetModelVersionEmptyFile(out ModelVersionDescriptor modelVersion, System.Guid guid);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/SetLockUnlockTreament", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/SetLockUnlockTreamentResponse")]
        ExceptionDescriptor[] SetLockUnlockTreament(System.Guid IDtreatmentDescriptor, bool SetLock);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/SetLockUnlockStudy_ByIdExplorationP" +
            "atientClinic", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/SetLockUnlockStudy_ByIdExplorationPatientClinicRespon" +
            "se")]
        ExceptionDescriptor[] SetLockUnlockStudy_ByIdExplorationPatientClinic(int IdExplorationPatientClinic, bool Islocked);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/ChangeStateStudy", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/ChangeStateStudyResponse")]
        ExceptionDescriptor[] ChangeStateStudy(System.Guid guidTreatment, byte StateStudy);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/ChangeStateStudy2", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/ChangeStateStudy2Response")]
        ExceptionDescriptor[] ChangeStateStudy2(int idPaciente_ExploracionClinic, byte StateStudy);
        
		[System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetXMLHashes", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetXMLHashesResponse")]
        ExceptionDescriptor[] GetXMLHashes(out string[] hashes);

		[System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetModelSubVersionEmptyFile", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetModelSubVersionEmptyFileResponse")]
        ExceptionDescriptor[] GetModelSubVersionEmptyFile(out ModelVersionDescriptor modelVersion, int version, int subVersion);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetGuidTreatmentByIdExploratio" +
            "nPatientClinic", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetGuidTreatmentByIdExplorationPatientClinicResp" +
            "onse")]
        ExceptionDescriptor[] GetGuidTreatmentByIdExplorationPatientClinic(out System.Guid treatmentGuid, int idExplorationPatientClinic);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/SaveFirstVersion", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/SaveFirstVersionResponse")]
        ExceptionDescriptor[] SaveFirstVersion(out ModelVersionDescriptor modelVersionDescriptor, byte[] serializeModel, string hashMD5);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetModelLastCompatibleVersionE" +
            "mptyFileFromTreatment", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetModelLastCompatibleVersionEmptyFileFro" +
            "mTreatmentResponse")]
        ExceptionDescriptor[] GetModelLastCompatibleVersionEmptyFileFromTreatment(out ModelVersionDescriptor modelVersion, System.Guid idTreatment);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/SaveModelVersion", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/SaveModelVersionResponse")]
        ExceptionDescriptor[] SaveModelVersion(out ModelVersionDescriptor modelVersion, bool IsNewSubVersion, byte[] serializeModel, string hashMD5);

		[System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/LoadTreatment", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/LoadTreatmentResponse")]
        ExceptionDescriptor[] LoadTreatment(out TreatmentDescriptor treatmentDescriptor, out System.Collections.Generic.Dictionary<MetaDataGroup, byte[]> imagesThumbnails, ExplorationPatientClinicDescriptor exploration);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/ReceiveTreamentForSerialize", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/ReceiveTreamentForSerializeResponse")]
        void ReceiveTreamentForSerialize(TreatmentDescriptor treatmentDescriptor);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetConsultant", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetConsultantResponse")]
        ExceptionDescriptor[] GetConsultant(out ConsultantDescriptor consultant, string usuario, string password);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/Hack", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/HackResponse")]
        void Hack(RaceType raceType, SexType sexType, ConsultantDescriptor consultant, ClientDescriptor clienteMelrofen, CaseDescriptor caseDescriptor, CephalometryDescriptor cephalometryDescriptor, NewDistinctivePointEntityDescriptor dp, NewReportDescriptor nrd, OrthodonticElementDescriptor oel, NewStructureEntityDescriptor st, NewStudyDescriptor std, SuperpositionDescriptor spd, NewTreatmentDescriptor td);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetResource", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetResourceResponse")]
        byte[] GetResource(int idClinic, string resourceId);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetPatientId", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetPatientIdResponse")]
        ExceptionDescriptor[] GetPatientId(out int idPaciente, PatientDescriptor paciente);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetHuerfano", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetHuerfanoResponse")]
        ExceptionDescriptor[] GetHuerfano(out ExplorationPatientClinicDescriptor[] huerfanos, System.DateTime initDate, System.DateTime endDate, int[] listaActual);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/AsociarHuerfano", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/AsociarHuerfanoResponse")]
        ExceptionDescriptor[] AsociarHuerfano(int idPacienteExploracion, System.Guid idStudy);

        [System.ServiceModel.OperationContractAttribute(Action="urn:Core.Panacea.Pellalin.com/GiocondaService/GetClinicas", ReplyAction="urn:Core.Panacea.Pellalin.com/GiocondaService/GetClinicasResponse")]
        ExceptionDescriptor[] GetClinicas(out ClinicaDescriptor[] clinicas);
    }
}

namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GiocondaServiceClient : System.ServiceModel.ClientBase<Zenvidor.Panacea.Gioconda.GiocondaServiceReference.GiocondaService>, Zenvidor.Panacea.Gioconda.GiocondaServiceReference.GiocondaService {
        public GiocondaServiceClient() {
        }
        
        public GiocondaServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public GiocondaServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GiocondaServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GiocondaServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public ExceptionDescriptor[] SaveNewReport(byte[] serializeModel, System.DateTime version, string name, string hash) {
            return base.Channel.SaveNewReport(serializeModel, version, name, hash);
        }
       
        public ExceptionDescriptor[] GetReports(out System.Collections.Generic.Dictionary<string, byte[]> reportsOut, System.Collections.Generic.Dictionary<string, System.Nullable<System.DateTime>> filenames) {
            return base.Channel.GetReports(out reportsOut, filenames);
        }
        
        public ExceptionDescriptor[] GetReportsHashes(out System.Collections.Generic.Dictionary<string, string> hashesOut) {
            return base.Channel.GetReportsHashes(out hashesOut);
        }
        
        public ExceptionDescriptor[] ChangeStateNewReport(string idNameReport, string estado) {
            return base.Channel.ChangeStateNewReport(idNameReport, estado);
        }
        
        public ExceptionDescriptor[] DeleteNewReport(string newReport) {
            return base.Channel.DeleteNewReport(newReport);
        }

        public ExceptionDescriptor[] DeleteTreatment(System.Guid idTreatment) {
            return base.Channel.DeleteTreatment(idTreatment);
        }
        
        public ExceptionDescriptor[] GetConfigurationReportsByIdPrescriber(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ConfigurationDescriptor[] configurations, int idPrescriber) {
            return base.Channel.GetConfigurationReportsByIdPrescriber(out configurations, idPrescriber);
        }
        
        public ExceptionDescriptor[] GetConfigurationReports(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ConfigurationDescriptor[] configurations) {
            return base.Channel.GetConfigurationReports(out configurations);
        }
        
        public ExceptionDescriptor[] GetConfigurationByIdConfiguration(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ConfigurationDescriptor configuration, System.Guid idConfiguration) {
            return base.Channel.GetConfigurationByIdConfiguration(out configuration, idConfiguration);
        }

        public ExceptionDescriptor[] GetConfigurationDefaultByIdPrescriber(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ConfigurationDescriptor configurationDefault, int idPrescriber) {
            return base.Channel.GetConfigurationDefaultByIdPrescriber(out configurationDefault, idPrescriber);
        }
        
        public ExceptionDescriptor[] SetConfigurationsNewReports(Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ConfigurationDescriptor[] configuraciones) {
            return base.Channel.SetConfigurationsNewReports(configuraciones);
        }
        
        public ExceptionDescriptor[] DeleteConfigurations(Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ConfigurationDescriptor[] deleteConfiguraciones) {
            return base.Channel.DeleteConfigurations(deleteConfiguraciones);
        }
        
        public bool IsPosibleDeleteConfigurations(Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ConfigurationDescriptor deleteConfiguraciones) {
            return base.Channel.IsPosibleDeleteConfigurations(deleteConfiguraciones);
        }

        public ExceptionDescriptor[] SetPrescriberNewConfiguration(System.Collections.Generic.KeyValuePair<int, System.Guid[]>[] configurationsPrescriber) {
            return base.Channel.SetPrescriberNewConfiguration(configurationsPrescriber);
        }

        public ExceptionDescriptor[] LoadNewCase(out byte[] caseDataFile, out bool isLocked, out System.Collections.Generic.Dictionary<Zenvidor.Panacea.Gioconda.GiocondaServiceReference.MetaDataGroup, byte[]> imagenes, out string notes, System.Guid id, Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ExplorationPatientClinicDescriptor exploration) {
            return base.Channel.LoadNewCase(out caseDataFile, out isLocked, out imagenes, out notes, id, exploration);
        }
        
        public ExceptionDescriptor[] SaveCase(int idPacienteExploracion, System.Nullable<System.Guid> idStudyForLicense, System.Nullable<System.Guid> guidConfiguration, byte[] caseDataFile, string comments) {
            return base.Channel.SaveCase(idPacienteExploracion, idStudyForLicense, guidConfiguration, caseDataFile, comments);
        }

        public ExceptionDescriptor[] GetExploration(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ExplorationDescriptor exploration, int explorationId) {
            return base.Channel.GetExploration(out exploration, explorationId);
        }
        
        public ExceptionDescriptor[] GetAllStudiesByIdPaciente(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.NewCasesComplex[] newCases, out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.OldCasesComplex[] oldCases, out System.Collections.Generic.Dictionary<int, System.DateTime> exploracionesSinTrazar, int idPaciente, int[] alredyLoadedExplorations) {
            return base.Channel.GetAllStudiesByIdPaciente(out newCases, out oldCases, out exploracionesSinTrazar, idPaciente, alredyLoadedExplorations);
        }
        
        public ExceptionDescriptor[] GetExplorations(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ExplorationDescriptor[] lista) {
            return base.Channel.GetExplorations(out lista);
        }
        
        public ExceptionDescriptor[] GetPrescriptor(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.PrescriptorDescriptor prescriptor, int prescriptorId) {
            return base.Channel.GetPrescriptor(out prescriptor, prescriptorId);
        }

        public ExceptionDescriptor[] GetPrescriptorByClave(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.PrescriptorDescriptor[] prescriptor, string prescriptorClave) {
            return base.Channel.GetPrescriptorByClave(out prescriptor, prescriptorClave);
        }

        public ExceptionDescriptor[] GetPrescriptors(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.PrescriptorDescriptor[] lista) {
            return base.Channel.GetPrescriptors(out lista);
        }
        
        public ExceptionDescriptor[] GetPatient(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.PatientDescriptor patient, int patientId) {
            return base.Channel.GetPatient(out patient, patientId);
        }
        
        public ExceptionDescriptor[] GetPatients(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.PatientDescriptor[] lista) {
            return base.Channel.GetPatients(out lista);
        }
    
        public ExceptionDescriptor[] GetExplorationPatient(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ExplorationPatientClinicDescriptor[] explorationPatientClinicCollection, System.Nullable<System.DateTime> explorationStart, System.Nullable<System.DateTime> explorationEnd, int[] explorationTypeIdsCollection, string fullNamePatient, System.Nullable<System.DateTime> birthDatePatientStart, System.Nullable<System.DateTime> birthDatePatientEnd, System.Nullable<short> ageStart, System.Nullable<short> ageEnd, System.Nullable<int> idClinica, string sex,string idPrescriptor, string comments) {
            return base.Channel.GetExplorationPatient(out explorationPatientClinicCollection, explorationStart, explorationEnd, explorationTypeIdsCollection, fullNamePatient, birthDatePatientStart, birthDatePatientEnd, ageStart, ageEnd, idClinica, sex, idPrescriptor, comments);
        }
        
        public ExceptionDescriptor[] GetLastModelVersionEmptyFile(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ModelVersionDescriptor modelVersion) {
            return base.Channel.GetLastModelVersionEmptyFile(out modelVersion);
        }
        
        public ExceptionDescriptor[] GetModelVersionFile(out byte[] modelVersionFile, Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ModelVersionDescriptor lastModelVersion) {
            return base.Channel.GetModelVersionFile(out modelVersionFile, lastModelVersion);
        }
        
        public ExceptionDescriptor[] NewInitializeTreatment(out System.Collections.Generic.Dictionary<Zenvidor.Panacea.Gioconda.GiocondaServiceReference.MetaDataGroup, byte[]> images, out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.CaseDescriptor caseDescriptor, int idpacienteexploracion, System.DateTime fechaExplorationPatient, string titlestudy, int idpaciente, int idprescriptor, string titletreatment, int idexploracion, System.Guid idContiguration, System.Guid consultantId,int idClinica) {
            return base.Channel.NewInitializeTreatment(out images, out caseDescriptor, idpacienteexploracion, fechaExplorationPatient, titlestudy, idpaciente, idprescriptor, titletreatment, idexploracion, idContiguration, consultantId,idClinica);
        }

        public ExceptionDescriptor[] GetModelVersionEmptyFile(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ModelVersionDescriptor modelVersion, System.Guid guid) {
            return base.Channel.GetModelVersionEmptyFile(out modelVersion, guid);
        }
        
        public ExceptionDescriptor[] SetLockUnlockTreament(System.Guid IDtreatmentDescriptor, bool SetLock) {
            return base.Channel.SetLockUnlockTreament(IDtreatmentDescriptor, SetLock);
        }
        
        public ExceptionDescriptor[] SetLockUnlockStudy_ByIdExplorationPatientClinic(int IdExplorationPatientClinic, bool Islocked) {
            return base.Channel.SetLockUnlockStudy_ByIdExplorationPatientClinic(IdExplorationPatientClinic, Islocked);
        }

        public ExceptionDescriptor[] ChangeStateStudy(System.Guid guidTreatment, byte StateStudy) {
            return base.Channel.ChangeStateStudy(guidTreatment, StateStudy);
        }

        public ExceptionDescriptor[] ChangeStateStudy2(int idPaciente_ExploracionClinic, byte StateStudy) {
            return base.Channel.ChangeStateStudy2(idPaciente_ExploracionClinic, StateStudy);
        }

        public ExceptionDescriptor[] GetXMLHashes(out string[] hashes) {
            return base.Channel.GetXMLHashes(out hashes);
        }

        public ExceptionDescriptor[] GetModelSubVersionEmptyFile(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ModelVersionDescriptor modelVersion, int version, int subVersion) {
            return base.Channel.GetModelSubVersionEmptyFile(out modelVersion, version, subVersion);
        }
        
        public ExceptionDescriptor[] GetGuidTreatmentByIdExplorationPatientClinic(out System.Guid treatmentGuid, int idExplorationPatientClinic) {
            return base.Channel.GetGuidTreatmentByIdExplorationPatientClinic(out treatmentGuid, idExplorationPatientClinic);
        }

        public ExceptionDescriptor[] SaveFirstVersion(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ModelVersionDescriptor modelVersionDescriptor, byte[] serializeModel, string hashMD5) {
            return base.Channel.SaveFirstVersion(out modelVersionDescriptor, serializeModel, hashMD5);
        }
        
        public ExceptionDescriptor[] GetModelLastCompatibleVersionEmptyFileFromTreatment(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ModelVersionDescriptor modelVersion, System.Guid idTreatment) {
            return base.Channel.GetModelLastCompatibleVersionEmptyFileFromTreatment(out modelVersion, idTreatment);
        }
        
        public ExceptionDescriptor[] SaveModelVersion(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ModelVersionDescriptor modelVersion, bool IsNewSubVersion, byte[] serializeModel, string hashMD5) {
            return base.Channel.SaveModelVersion(out modelVersion, IsNewSubVersion, serializeModel, hashMD5);
        }
        
        public ExceptionDescriptor[] LoadTreatment(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.TreatmentDescriptor treatmentDescriptor, out System.Collections.Generic.Dictionary<Zenvidor.Panacea.Gioconda.GiocondaServiceReference.MetaDataGroup, byte[]> imagesThumbnails, Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ExplorationPatientClinicDescriptor exploration) {
            return base.Channel.LoadTreatment(out treatmentDescriptor, out imagesThumbnails, exploration);
        }

        public void ReceiveTreamentForSerialize(Zenvidor.Panacea.Gioconda.GiocondaServiceReference.TreatmentDescriptor treatmentDescriptor) {
            base.Channel.ReceiveTreamentForSerialize(treatmentDescriptor);
        }

        public ExceptionDescriptor[] GetConsultant(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ConsultantDescriptor consultant, string usuario, string password) {
            return base.Channel.GetConsultant(out consultant, usuario, password);
        }
        
        public void Hack(Zenvidor.Panacea.Gioconda.GiocondaServiceReference.RaceType raceType, Zenvidor.Panacea.Gioconda.GiocondaServiceReference.SexType sexType, Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ConsultantDescriptor consultant, Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ClientDescriptor clienteMelrofen, Zenvidor.Panacea.Gioconda.GiocondaServiceReference.CaseDescriptor caseDescriptor, Zenvidor.Panacea.Gioconda.GiocondaServiceReference.CephalometryDescriptor cephalometryDescriptor, Zenvidor.Panacea.Gioconda.GiocondaServiceReference.NewDistinctivePointEntityDescriptor dp, Zenvidor.Panacea.Gioconda.GiocondaServiceReference.NewReportDescriptor nrd, Zenvidor.Panacea.Gioconda.GiocondaServiceReference.OrthodonticElementDescriptor oel, Zenvidor.Panacea.Gioconda.GiocondaServiceReference.NewStructureEntityDescriptor st, Zenvidor.Panacea.Gioconda.GiocondaServiceReference.NewStudyDescriptor std, Zenvidor.Panacea.Gioconda.GiocondaServiceReference.SuperpositionDescriptor spd, Zenvidor.Panacea.Gioconda.GiocondaServiceReference.NewTreatmentDescriptor td) {
            base.Channel.Hack(raceType, sexType, consultant, clienteMelrofen, caseDescriptor, cephalometryDescriptor, dp, nrd, oel, st, std, spd, td);
        }

        public byte[] GetResource(int idClinic, string resourceId)
        {
            return base.Channel.GetResource(idClinic, resourceId);
        }

        public ExceptionDescriptor[] GetPatientId(out int idPaciente, Zenvidor.Panacea.Gioconda.GiocondaServiceReference.PatientDescriptor paciente)
        {
            return base.Channel.GetPatientId(out idPaciente, paciente);
        }

        public ExceptionDescriptor[] GetHuerfano(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ExplorationPatientClinicDescriptor[] huerfanos, System.DateTime initDate, System.DateTime endDate, int[] listaActual)
        {
            return base.Channel.GetHuerfano(out huerfanos, initDate, endDate, listaActual);
        }

        public ExceptionDescriptor[] AsociarHuerfano(int idPacienteExploracion, System.Guid idStudy)
        {
            return base.Channel.AsociarHuerfano(idPacienteExploracion, idStudy);
        }

        public ExceptionDescriptor[] GetClinicas(out Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ClinicaDescriptor[] clinicas)
        {
            return base.Channel.GetClinicas(out clinicas);
        }
    }
}

namespace Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService {
    using System;
    
    
    /// <summary>
    /// Contrato del servicio de gestión de clínicas.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:Gestiona.Panacea.Pellalin.com", ConfigurationName="GestionaService.GestionaClinicService")]
    public interface GestionaClinicService {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetRemitentesSinVerificarByNegocio", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetRemitentesSinVerificarByNegocioResponse")]
        RemitenteDescriptor[] GetRemitentesSinVerificarByNegocio();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetRemitentesSinVerificarByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetRemitentesSinVerificarByIdClinicaResponse")]
        RemitenteDescriptor[] GetRemitentesSinVerificarByIdClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetRemitenteActivoByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetRemitenteActivoByIdClinicaResponse")]
        RemitenteDescriptor GetRemitenteActivoByIdClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetRemitente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetRemitenteResponse")]
        bool SetRemitente(RemitenteDescriptor remitenteDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetImportSendSMS", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetImportSendSMSResponse")]
        System.Nullable<float> GetImportSendSMS(string remitente, string textoSMS, System.Guid[] idsPacientes, ResultadoTablaDescriptor resultados);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/IsCreatedPatientInClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/IsCreatedPatientInClinicaResponse")]
        bool IsCreatedPatientInClinica(System.Guid idPaciente, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/IsPossibleCreateClinics", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/IsPossibleCreateClinicsResponse")]
        bool IsPossibleCreateClinics();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/IsClinicConfianzaDental", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/IsClinicConfianzaDentalResponse")]
        System.Nullable<bool> IsClinicConfianzaDental(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/IsContractedModule", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/IsContractedModuleResponse")]
        bool IsContractedModule(System.Guid idClinica, ModuloType moduloType);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SimpleContractModule", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SimpleContractModuleResponse")]
        void SimpleContractModule(System.Guid idClinica, ModuloType moduloType, System.Nullable<System.TimeSpan> duracionContrato);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ContractModule", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ContractModuleResponse")]
        void ContractModule(System.Guid idClinica, ModuloType moduloType, System.Nullable<System.TimeSpan> duracionContrato, DatoModuloClinicaDescriptor[] datosModuloClinicaDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetContractModuleData", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetContractModuleDataResponse")]
        void SetContractModuleData(System.Guid idClinica, ModuloType moduloType, DatoModuloClinicaDescriptor datoModuloClinicaDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetContractModuleData", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetContractModuleDataResponse")]
        DatoModuloClinicaDescriptor GetContractModuleData(System.Guid idClinica, ModuloType moduloType, ModuloDatoType moduloDatoType);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SendSMSToPatientIds", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SendSMSToPatientIdsResponse")]
        int[] SendSMSToPatientIds(System.Guid[] patientIds, string textoSMS, string remitente, double costeSms, int maxChars, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora, ResultadoTablaDescriptor resultados);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetEnvio", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetEnvioResponse")]
        bool SetEnvio(EnvioDescriptor envioDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetImporteSMSConsumidoEntreFechas", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetImporteSMSConsumidoEntreFechasResponse")]
        string GetImporteSMSConsumidoEntreFechas(System.Guid idClinica, System.DateTime fechaInicio, System.DateTime fechaFin);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTextoUltimoMensajeEnviado", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTextoUltimoMensajeEnviadoResponse")]
        string GetTextoUltimoMensajeEnviado(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/CuestionarioExiste", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/CuestionarioExisteResponse")]
        bool CuestionarioExiste(System.Guid idClinica, System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteTratamientoInCita", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteTratamientoInCitaResponse")]
        bool DeleteTratamientoInCita(System.Guid idCita, int idDetalle);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteCitaById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteCitaByIdResponse")]
        void DeleteCitaById(System.Guid idCita);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetClienteGestiona", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetClienteGestionaResponse")]
        bool SetClienteGestiona(ClienteGestionaDescriptor clienteGestiona);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetCodigoAcceso", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetCodigoAccesoResponse")]
        bool SetCodigoAcceso(CodigoAccesoDescriptor codigoAcceso);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetGioByIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetGioByIdPacienteResponse")]
        FicheroDescriptor GetGioByIdPaciente(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/CreateRecursivelyCarpetaByid", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/CreateRecursivelyCarpetaByidResponse")]
        bool CreateRecursivelyCarpetaByid(int idCarpetaToCopy, int idPadreWhereToCopy);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/CopyImagesFromAlbumToAlbum", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/CopyImagesFromAlbumToAlbumResponse")]
        bool CopyImagesFromAlbumToAlbum(int originAlbum, int endAlbum);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteRecursivelyCarpetaById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteRecursivelyCarpetaByIdResponse")]
        bool DeleteRecursivelyCarpetaById(int idCarpetaAlmacenFicheros);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCarpetaByIdPropietarioTipoCarpetaNombre", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCarpetaByIdPropietarioTipoCarpetaNombreResponse")]
        int[] GetCarpetaByIdPropietarioTipoCarpetaNombre(System.Nullable<System.Guid> idPropietarioCarpeta, System.Nullable<TipoCarpetaType> carpetaType, System.Nullable<bool> esPublica, string nombreCarpeta);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetImagePreviewByIdFichero", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetImagePreviewByIdFicheroResponse")]
        byte[] GetImagePreviewByIdFichero(int idFichero, long maxBytesImagePreviewLength);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAlbumById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAlbumByIdResponse")]
        CarpetaAlmacenFicherosDescriptor GetAlbumById(int idAlbum);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetImagenesInAlbumByIdAlbum", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetImagenesInAlbumByIdAlbumResponse")]
        int GetImagenesInAlbumByIdAlbum(int idAlbum);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSubAlbumesByIdAlbum", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSubAlbumesByIdAlbumResponse")]
        int GetSubAlbumesByIdAlbum(int idAlbum);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSubAlbumesDescriptorByIdAlbum", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSubAlbumesDescriptorByIdAlbumResponse")]
        CarpetaAlmacenFicherosDescriptor[] GetSubAlbumesDescriptorByIdAlbum(int idAlbum);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetListado", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetListadoResponse")]
        bool SetListado(ListadoDescriptor listadoDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTablesData", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTablesDataResponse")]
        ResultadoTablaDescriptor GetTablesData(string type, int page, string order, bool isDescendingOrder, int resultsPerPage, Filter[] filters, string[] selectedColumns, System.Guid[] listaIdsPaciente, bool respectSelectedColumns);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetListadoDescriptorByDefault", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetListadoDescriptorByDefaultResponse")]
        ListadoDescriptor[] GetListadoDescriptorByDefault(System.Guid idProfesional, ListadoType listadoType);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteListado", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteListadoResponse")]
        bool DeleteListado(ListadoType listadoType, System.Guid idProfesional, string nombreBusqueda);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetBalancesResumen", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetBalancesResumenResponse")]
        BalancesResumenDescriptor[] GetBalancesResumen(System.Nullable<System.Guid> idClinica, string formaPago, System.DateTime fechaDesde, System.DateTime fechaHasta, string estadoIngresoGasto);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPresupuestosResumen", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPresupuestosResumenResponse")]
        PresupuestosResumenDescriptor[] GetPresupuestosResumen(System.Nullable<System.Guid> idClinica, System.Nullable<System.Guid> idCreador, System.DateTime fechaDesde, System.DateTime fechaHasta, System.Nullable<int> numero, string estadoPresupuesto, System.Nullable<System.Guid> idComercial);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDeuda", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDeudaResponse")]
        ClinicaSaldoDescriptor[] GetDeuda(System.DateTime fechaDesde, System.DateTime fechaHasta, decimal saldoDesde, decimal saldoHasta);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProveedoresResumen", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProveedoresResumenResponse")]
        ClinicaProveedorDescriptor[] GetProveedoresResumen(System.Nullable<System.Guid> idClinica, System.Nullable<int> idProveedor, System.DateTime fechaHasta, System.DateTime fechaDesde, string tipoPrueba, string estado);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAgendaResumen", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAgendaResumenResponse")]
        AgendaResumenDescriptor[] GetAgendaResumen(System.Nullable<System.Guid> idClinica, System.DateTime fechaDesde, System.DateTime fechaHasta, string estado);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNotificacionesResumen", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNotificacionesResumenResponse")]
        NotificacionesResumenDescriptor[] GetNotificacionesResumen(System.Nullable<System.Guid> idClinica, System.Nullable<System.Guid> idCreador, System.DateTime fechaDesde, System.DateTime fechaHasta, string tipoNotoficacion, string estadoNotoficacion);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAseguradorasResumen", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAseguradorasResumenResponse")]
        AseguradorasResumenDescriptor[] GetAseguradorasResumen(System.Nullable<System.Guid> idClinica, System.Nullable<int> idAseguradora, System.DateTime fechaDesde, System.DateTime fechaHasta, System.DateTime fechaIngresoDesde, System.DateTime fechaIngresoHasta);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFacturasResumen", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFacturasResumenResponse")]
        FacturaResumenDescriptor[] GetFacturasResumen(System.Nullable<System.Guid> idClinica, string nombreCliente, System.DateTime fechaDesde, System.DateTime fechaHasta, decimal importeDesde, decimal importeHasta, string numFactura, string prefijoFactura);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIngresosResumen", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIngresosResumenResponse")]
        IngresosResumenDescriptor[] GetIngresosResumen(System.Nullable<System.Guid> idClinica, System.Nullable<int> idAseguradora, System.DateTime fechaDesde, System.DateTime fechaHasta, string formaPago, string estadoIngreso);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSMSRestantes", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSMSRestantesResponse")]
        float GetSMSRestantes();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteTarifaTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteTarifaTratamientoResponse")]
        bool DeleteTarifaTratamiento(short idAseguradora, short idTratamiento, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistEmailInClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistEmailInClinicaResponse")]
        bool ExistEmailInClinica(System.Guid idClinica, string email);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddCita", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddCitaResponse")]
        bool AddCita(CitaDescriptor cita, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetCitasForImport", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetCitasForImportResponse")]
        bool SetCitasForImport(CitaDescriptor[] listaCitas, string rutaLog);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasControlDiarioViewByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasControlDiarioViewByIdClinicaResponse")]
        CitaDescriptorControlDiario[] GetCitasControlDiarioViewByIdClinica(System.Guid idClinica, System.Nullable<System.Guid> idProfesional, System.DateTime fechaInicio, System.DateTime fechaFinal);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetHorariosMedicosAgendaByIdClinicaIdProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetHorariosMedicosAgendaByIdClinicaIdProfesionalResponse")]
        System.Collections.Generic.Dictionary<System.Guid, string[]> GetHorariosMedicosAgendaByIdClinicaIdProfesional(System.Nullable<System.Guid> idProfesional, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasViewByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasViewByIdClinicaResponse")]
        CitaDescriptor[] GetCitasViewByIdClinica(System.Guid idClinica, System.Nullable<System.Guid> idProfesional, System.DateTime fechaInicio, System.DateTime fechaFinal);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitaTemporalByIdCita", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitaTemporalByIdCitaResponse")]
        CitaTemporalDescriptor GetCitaTemporalByIdCita(System.Guid idCita);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitaTemporalByIdCitaAsociada", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitaTemporalByIdCitaAsociadaResponse")]
        CitaTemporalDescriptor GetCitaTemporalByIdCitaAsociada(System.Guid idCitaAsociada);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasTemporalesByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasTemporalesByIdClinicaResponse")]
        CitaTemporalDescriptor[] GetCitasTemporalesByIdClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPantallaTactilControlDiario", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPantallaTactilControlDiarioResponse")]
        ControlDiarioTactilDescriptor GetPantallaTactilControlDiario(System.Guid idClinica, System.Guid idProfesional, System.DateTime fechaInicioCita, System.DateTime fechaFinCita);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPantallaTactilSalaEspera", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPantallaTactilSalaEsperaResponse")]
        PantallaTactilSalaEsperaDescriptor[] GetPantallaTactilSalaEspera(System.Guid idClinica, System.DateTime fechaInicio, System.DateTime fechaFin);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNombreProfesionalCreadorCita", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNombreProfesionalCreadorCitaResponse")]
        string GetNombreProfesionalCreadorCita(System.Guid idCita);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitas", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasResponse")]
        CitaDescriptor[] GetCitas();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitaById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitaByIdResponse")]
        CitaDescriptor GetCitaById(System.Guid idCita);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasByIdResponse")]
        CitaDescriptor[] GetCitasById(System.Guid[] idCita);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasByIdClinicaResponse")]
        CitaDescriptor[] GetCitasByIdClinica(System.Guid idClinica, System.Nullable<System.Guid> idProfesional, System.Nullable<System.Guid> idPaciente, System.DateTime fechaInicio, System.DateTime fechaFinal);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasControlDiarioByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasControlDiarioByIdClinicaResponse")]
        CitaDescriptorControlDiario[] GetCitasControlDiarioByIdClinica(System.Guid idClinica, System.Nullable<System.Guid> idProfesional, System.Nullable<System.Guid> idPaciente, System.DateTime fechaInicio, System.DateTime fechaFinal);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitaDatoPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitaDatoPacienteResponse")]
        CitaDatoPacienteDescriptor GetCitaDatoPaciente(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitaDatoProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitaDatoProfesionalResponse")]
        CitaDatoProfesionalDescriptor GetCitaDatoProfesional(System.Guid idProfesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitaDatoPrimeraVisita", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitaDatoPrimeraVisitaResponse")]
        DatoCitaPrimeraVisitaDescriptor GetCitaDatoPrimeraVisita(System.Guid idCita);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasByIdClinicaIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasByIdClinicaIdPacienteResponse")]
        CitaDescriptor[] GetCitasByIdClinicaIdPaciente(System.Guid idClinica, System.Nullable<System.Guid> idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDatosCitaPrimeraVisita", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDatosCitaPrimeraVisitaResponse")]
        DatoCitaPrimeraVisitaDescriptor GetDatosCitaPrimeraVisita(System.Guid idCita);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasByIdDetalle", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasByIdDetalleResponse")]
        CitaDescriptor[] GetCitasByIdDetalle(int idDetalle);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetCitaTemporal", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetCitaTemporalResponse")]
        bool SetCitaTemporal(CitaTemporalDescriptor citaTemporalDescripor, System.Guid idProfesionalEjecutor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetMotivoAnulacionCita", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetMotivoAnulacionCitaResponse")]
        bool SetMotivoAnulacionCita(System.Guid idCita, string motivoAnulacionCita);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateCita", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateCitaResponse")]
        bool UpdateCita(CitaDescriptor cita, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetDatosCitaPrimeraVisita", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetDatosCitaPrimeraVisitaResponse")]
        bool SetDatosCitaPrimeraVisita(DatoCitaPrimeraVisitaDescriptor primeraVisita);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetAnotacionesDia", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetAnotacionesDiaResponse")]
        bool SetAnotacionesDia(System.DateTime dia, string anotacionDia, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/TestBulkSMS", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/TestBulkSMSResponse")]
        void TestBulkSMS(string remitente, string smsText, string[] phoneNumbers);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetDatosEspecificosByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetDatosEspecificosByIdClinicaResponse")]
        bool SetDatosEspecificosByIdClinica(DatosEspecificosClinicaDescriptor datosEspecificosClinicaDescriptor, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetClinicaResponse")]
        bool SetClinica(ClinicaDescriptor clinica, SerieFacturacionDescriptor serieFacturacion);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetClinic", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetClinicResponse")]
        bool SetClinic(ClinicaDescriptor clinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetEmpresa", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetEmpresaResponse")]
        int SetEmpresa(EmpresaDescriptor empresa);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetClinicaAseguradoraMedica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetClinicaAseguradoraMedicaResponse")]
        bool SetClinicaAseguradoraMedica(ClinicaDescriptor clinica, AseguradoraMedicaDescriptor aseguradora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/IsAlarmButtonActivated", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/IsAlarmButtonActivatedResponse")]
        bool IsAlarmButtonActivated();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetLastIdsFicherosByNegocio", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetLastIdsFicherosByNegocioResponse")]
        FicheroSimpleDescriptor[] GetLastIdsFicherosByNegocio(System.Nullable<int> taken);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClinicaDato", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClinicaDatoResponse")]
        string GetClinicaDato(System.Guid idClinica, DatoType datoType);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAnotacionesDia", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAnotacionesDiaResponse")]
        string GetAnotacionesDia(System.DateTime dia, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetVersionContratada", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetVersionContratadaResponse")]
        ProductoContratadoType GetVersionContratada();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDatosEspecificosByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDatosEspecificosByIdClinicaResponse")]
        DatosEspecificosClinicaDescriptor GetDatosEspecificosByIdClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClinicaById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClinicaByIdResponse")]
        ClinicaDescriptor GetClinicaById(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClinicasByIdNegocio", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClinicasByIdNegocioResponse")]
        ClinicaDescriptor[] GetClinicasByIdNegocio(int idNegocio);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClinicaByIdProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClinicaByIdProfesionalResponse")]
        ClinicaDescriptor[] GetClinicaByIdProfesional(System.Guid idProfesional, System.Nullable<ProfesionalState> estadoProfesional, System.Nullable<ClinicaState> estadoClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClinicaByIdEmpresa", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClinicaByIdEmpresaResponse")]
        ClinicaDescriptor[] GetClinicaByIdEmpresa(int idEmpresa, System.Nullable<ClinicaState> estadoClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClinicaByIdEmpresaAndIdProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClinicaByIdEmpresaAndIdProfesionalResponse")]
        ClinicaDescriptor[] GetClinicaByIdEmpresaAndIdProfesional(int idEmpresa, System.Nullable<ClinicaState> estadoClinica, System.Guid idProfesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClinicaProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClinicaProfesionalResponse")]
        ClinicaProfesionalDescriptor GetClinicaProfesional(System.Guid idProfesional, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClinicasProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClinicasProfesionalResponse")]
        ClinicaDescriptor[] GetClinicasProfesional(System.Guid idProfesional, System.Nullable<ClinicaState> estadoClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClinicasProfesionalByIdRolAndIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClinicasProfesionalByIdRolAndIdClinicaResponse")]
        ClinicaProfesionalDescriptor[] GetClinicasProfesionalByIdRolAndIdClinica(System.Guid idClinica, int idRol);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetRolProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetRolProfesionalResponse")]
        string GetRolProfesional(System.Guid idProfesional, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCIFByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCIFByIdClinicaResponse")]
        string GetCIFByIdClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdEmpresaByProfesionalAndJerarquia", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdEmpresaByProfesionalAndJerarquiaResponse")]
        int GetIdEmpresaByProfesionalAndJerarquia(System.Guid idProfesional, byte nivelJerarquia);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetEmpresa", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetEmpresaResponse")]
        EmpresaDescriptor GetEmpresa(int idEmpresa);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProductosContratadosByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProductosContratadosByIdClinicaResponse")]
        ProductoContratadoDescriptor[] GetProductosContratadosByIdClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProductosContratadosByIdNegocio", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProductosContratadosByIdNegocioResponse")]
        ProductoContratadoDescriptor[] GetProductosContratadosByIdNegocio(int idNegocio);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdNegocioByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdNegocioByIdClinicaResponse")]
        System.Nullable<int> GetIdNegocioByIdClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCobrosPacienteByClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCobrosPacienteByClinicaResponse")]
        CobroDescriptor[] GetCobrosPacienteByClinica(System.Guid idPaciente, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCobro", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCobroResponse")]
        CobroDescriptor GetCobro(int idCobro);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSaldoPrevisto", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSaldoPrevistoResponse")]
        decimal GetSaldoPrevisto(System.Guid idPaciente, System.Nullable<System.Guid> idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSaldoReal", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSaldoRealResponse")]
        decimal GetSaldoReal(System.Guid idPaciente, System.Nullable<System.Guid> idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDineroACuenta", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDineroACuentaResponse")]
        decimal GetDineroACuenta(System.Guid idPaciente, System.Nullable<System.Guid> idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetMoroso", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetMorosoResponse")]
        bool SetMoroso(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetRecibo", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetReciboResponse")]
        DocumentoCobroDescriptor GetRecibo(int idRecibo);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFactura", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFacturaResponse")]
        FacturaDescriptor GetFactura(int contadorSerieFactura, int idEmpresa, string anyoSerieFacturacion, string prefijoSerieFacturacion);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetUltimaFacturaBySerieFacturacion", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetUltimaFacturaBySerieFacturacionResponse")]
        FacturaDescriptor GetUltimaFacturaBySerieFacturacion(int idEmpresa, string anyoSerieFacturacion, string prefijoSerieFacturacion);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetComprobante", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetComprobanteResponse")]
        NotaTratamientoDescriptor GetComprobante(int idComprobante);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPresupuesto", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPresupuestoResponse")]
        PresupuestoDescriptor GetPresupuesto(int idPresupuesto);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetLastContadorSerieFactura", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetLastContadorSerieFacturaResponse")]
        int GetLastContadorSerieFactura(string anyoSerieFacturacion, int idEmpresa, string prefijoSerieFacturacion);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNumeroImpresionesFactura", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNumeroImpresionesFacturaResponse")]
        int GetNumeroImpresionesFactura(string anyoSerieFacturacion, int contadorSerieFactura, int idEmpresa, string prefijoSerieFacturacion);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSumaCobros", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSumaCobrosResponse")]
        decimal GetSumaCobros(int idDetallePlanTratamientoPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExisteFactura", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExisteFacturaResponse")]
        bool ExisteFactura(string anyoSerieFacturacion, int contadorSerieFactura, int idEmpresa, string prefijoSerieFacturacion);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetEstadoToIngresosByIdFinanciacion", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetEstadoToIngresosByIdFinanciacionResponse")]
        bool SetEstadoToIngresosByIdFinanciacion(int idFinanciacion, CobroState cobroState);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateDetallePlanTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateDetallePlanTratamientoResponse")]
        bool UpdateDetallePlanTratamiento(DetallePlanTratamientoDescriptor detalle, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteFinanciacion", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteFinanciacionResponse")]
        bool DeleteFinanciacion(int idFinanciacion);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteSerieFacturacionOnCascade", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteSerieFacturacionOnCascadeResponse")]
        bool DeleteSerieFacturacionOnCascade(string prefijoSerie, string anioSerie, int idEmpresa);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteSeriesFacturacion_Clinicas", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteSeriesFacturacion_ClinicasResponse")]
        bool DeleteSeriesFacturacion_Clinicas(string prefijoSerie, string anioSerie, int idEmpresa, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteSeriesFacturacion_ClinicasByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteSeriesFacturacion_ClinicasByIdClinicaResponse")]
        bool DeleteSeriesFacturacion_ClinicasByIdClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteFactura", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteFacturaResponse")]
        bool DeleteFactura(int contadorSerieFactura, int idEmpresa, string anyoSerieFacturacion, string prefijoSerieFacturacion, System.Guid idProfesionalBorrador, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeletePago", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeletePagoResponse")]
        bool DeletePago(int idCobro, System.Guid idProfesionalBorrador);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteRecibo", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteReciboResponse")]
        bool DeleteRecibo(int idRecibo);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeletePresupuesto", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeletePresupuestoResponse")]
        bool DeletePresupuesto(int idPresupuesto);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteComprobante", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteComprobanteResponse")]
        bool DeleteComprobante(int idNotaTratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ActivateAlarmButton", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ActivateAlarmButtonResponse")]
        bool ActivateAlarmButton(bool activate);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetClinicaDato", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetClinicaDatoResponse")]
        bool SetClinicaDato(System.Guid idClinica, DatoType datoType, string dato);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCurrentSerieProfesionalByIdClinicaIdProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCurrentSerieProfesionalByIdClinicaIdProfesionalResponse")]
        SerieFacturacionDescriptor GetCurrentSerieProfesionalByIdClinicaIdProfesional(System.Guid idClinica, System.Guid idProfesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSeriesLibresAndOwnersByIdProfesionalIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSeriesLibresAndOwnersByIdProfesionalIdClinicaResponse")]
        SerieFacturacionDescriptor[] GetSeriesLibresAndOwnersByIdProfesionalIdClinica(System.Guid idClinica, System.Nullable<System.Guid> idProfesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSeriesFacturacionForNegocio", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSeriesFacturacionForNegocioResponse")]
        SerieFacturacionDescriptor[] GetSeriesFacturacionForNegocio(int idEmpresa, System.Nullable<SerieFacturacionState> estado);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPestaniaPlanesTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPestaniaPlanesTratamientoResponse")]
        PestaniaPlanTratamientoDescriptor[] GetPestaniaPlanesTratamiento(System.Guid idPaciente, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIngresosByFechaAndClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIngresosByFechaAndClinicaResponse")]
        CobroDescriptor[] GetIngresosByFechaAndClinica(System.Guid idClinica, System.DateTime fecha);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistNumeroReciboEnClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistNumeroReciboEnClinicaResponse")]
        bool ExistNumeroReciboEnClinica(int numero, System.Guid idClinica, System.DateTime fechaRecibo, System.Nullable<int> idRecibo);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNumeroRecibo", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNumeroReciboResponse")]
        int GetNumeroRecibo(System.Guid idClinica, System.DateTime fecha);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCobroByIdDocumentoCobro", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCobroByIdDocumentoCobroResponse")]
        CobroDescriptor GetCobroByIdDocumentoCobro(int idDocumentoCobro);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCobrosSinRecibo", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCobrosSinReciboResponse")]
        CobroDescriptor[] GetCobrosSinRecibo(System.Guid idClinica, System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistNumeroPresupuestoEnClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistNumeroPresupuestoEnClinicaResponse")]
        bool ExistNumeroPresupuestoEnClinica(int numero, System.Guid idClinica, System.DateTime fechaPresupuesto, System.Nullable<int> idPresupuesto);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNumeroPresupuesto", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNumeroPresupuestoResponse")]
        int GetNumeroPresupuesto(System.Guid idClinica, System.DateTime fecha);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSerieFacturacion", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSerieFacturacionResponse")]
        SerieFacturacionDescriptor GetSerieFacturacion(int idEmpresa, string anyo, string prefijo);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSerieFacturacionDefaultClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSerieFacturacionDefaultClinicaResponse")]
        SerieFacturacionDescriptor GetSerieFacturacionDefaultClinica(int idEmpresa, string anyo, string prefijo, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSeriesFacturacion", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSeriesFacturacionResponse")]
        SerieFacturacionDescriptor[] GetSeriesFacturacion(int idEmpresa, string anyo);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSeriesFacturacionByIdEmpresa", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSeriesFacturacionByIdEmpresaResponse")]
        SerieFacturacionDescriptor[] GetSeriesFacturacionByIdEmpresa(int idEmpresa, System.Nullable<SerieFacturacionState> estado);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSeriesFacturacionByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSeriesFacturacionByIdClinicaResponse")]
        SerieFacturacionDescriptor[] GetSeriesFacturacionByIdClinica(System.Guid idClinica, bool profesionalSeriesIncluded);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDatoFacturacionByIdEmpresa", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDatoFacturacionByIdEmpresaResponse")]
        DatoFacturacionDescriptor GetDatoFacturacionByIdEmpresa(int idEmpresa);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDatosFacturacionByIdEmpresa", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDatosFacturacionByIdEmpresaResponse")]
        DatoFacturacionDescriptor[] GetDatosFacturacionByIdEmpresa(int idEmpresa);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDatoFacturacionById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDatoFacturacionByIdResponse")]
        DatoFacturacionDescriptor GetDatoFacturacionById(int idDatoFacturacion);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDatosFacturacionByPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDatosFacturacionByPacienteResponse")]
        DatoFacturacionDescriptor[] GetDatosFacturacionByPaciente(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPresupuestos", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPresupuestosResponse")]
        PresupuestoDescriptor[] GetPresupuestos(System.Guid idPaciente, System.Nullable<System.Guid> idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetComprobantes", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetComprobantesResponse")]
        NotaTratamientoDescriptor[] GetComprobantes(System.Guid idPaciente, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPlanesTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPlanesTratamientoResponse")]
        PlanTratamientoDescriptor[] GetPlanesTratamiento(System.Guid idPaciente, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFacturas", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFacturasResponse")]
        FacturaDescriptor[] GetFacturas(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFacturasByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFacturasByIdClinicaResponse")]
        FacturaDescriptor[] GetFacturasByIdClinica(System.Guid idPaciente, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetRecibos", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetRecibosResponse")]
        DocumentoCobroDescriptor[] GetRecibos(System.Guid idPaciente, System.Nullable<System.Guid> idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDetallesPlanTratamientoCobros", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDetallesPlanTratamientoCobrosResponse")]
        DetallePlanTratamientoCobrosDescriptor[] GetDetallesPlanTratamientoCobros(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCobrosPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCobrosPacienteResponse")]
        CobroDescriptor[] GetCobrosPaciente(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetSerieFacturacion_Clinicas", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetSerieFacturacion_ClinicasResponse")]
        bool SetSerieFacturacion_Clinicas(string prefijoSerie, string anioSerie, int idEmpresa, System.Guid idClinica, bool esDefault);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetDatoFacturacion", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetDatoFacturacionResponse")]
        bool SetDatoFacturacion(DatoFacturacionDescriptor dato, System.Nullable<int> idEmpresa);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPresupuesto", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPresupuestoResponse")]
        int SetPresupuesto(PresupuestoDescriptor presupuesto, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetComprobante", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetComprobanteResponse")]
        bool SetComprobante(NotaTratamientoDescriptor comprobante);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddFactura", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddFacturaResponse")]
        bool AddFactura(FacturaDescriptor factura);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPlanTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPlanTratamientoResponse")]
        bool SetPlanTratamiento(PlanTratamientoDescriptor planTratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddDetallePlanTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddDetallePlanTratamientoResponse")]
        int AddDetallePlanTratamiento(DetallePlanTratamientoDescriptor detalle, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteDetallePlanTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteDetallePlanTratamientoResponse")]
        bool DeleteDetallePlanTratamiento(int idDetallePlanTratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeletePlanTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeletePlanTratamientoResponse")]
        bool DeletePlanTratamiento(System.Guid idPlanTratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddCobroToDocumentoCobro", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddCobroToDocumentoCobroResponse")]
        bool AddCobroToDocumentoCobro(CobroDescriptor cobro);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteCobro", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteCobroResponse")]
        bool DeleteCobro(int idCobro, System.Guid idProfesionalBorrador, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPago", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPagoResponse")]
        bool SetPago(CobroDescriptor pago, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetFacturaCobro", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetFacturaCobroResponse")]
        bool SetFacturaCobro(int contadorSerieFactura, int idEmpresa, string anyoSerieFactura, string prefijoSerieFactura, int idCobro);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetRecibo", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetReciboResponse")]
        int SetRecibo(DocumentoCobroDescriptor documentoCobro, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddImpresionDocumentoCobro", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddImpresionDocumentoCobroResponse")]
        void AddImpresionDocumentoCobro(int idDocumentoCobro);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddImpresionFactura", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddImpresionFacturaResponse")]
        void AddImpresionFactura(int contadorSerieFactura, int idEmpresa, string AnyoSerieFacturacion, string prefijoSerieFacturacion);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteNotaTratamientoDetalle", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteNotaTratamientoDetalleResponse")]
        bool DeleteNotaTratamientoDetalle(int idNotaTratamientoDetalle);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddImpresionNotaTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddImpresionNotaTratamientoResponse")]
        void AddImpresionNotaTratamiento(int idNotaTratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetFactura", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetFacturaResponse")]
        bool SetFactura(FacturaDescriptor factura);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNombreCuenta", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNombreCuentaResponse")]
        string GetNombreCuenta(System.Guid idCuenta);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPlanesFinanciadosByIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPlanesFinanciadosByIdPacienteResponse")]
        PlanTratamientoDescriptor[] GetPlanesFinanciadosByIdPaciente(System.Guid idPaciente, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFinanciacionById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFinanciacionByIdResponse")]
        FinanciacionDescriptor GetFinanciacionById(int idFinanciacion);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFinanciacionesByIdPlan", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFinanciacionesByIdPlanResponse")]
        FinanciacionSimpleDescriptor[] GetFinanciacionesByIdPlan(System.Guid idPlanTratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFinancieras", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFinancierasResponse")]
        FinancieraDescriptor[] GetFinancieras();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIngresosGenerales", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIngresosGeneralesResponse")]
        IngresosGeneralesDescriptor[] GetIngresosGenerales(System.Guid idClinica, System.DateTime fechaInicio, System.DateTime fechaFin);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTratamientosNoAbonadosDatosEconomicos", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTratamientosNoAbonadosDatosEconomicosResponse")]
        System.Collections.Generic.Dictionary<PlanTratamientoDatosEconomicosDescriptor, TratamientoDatosEconomicosDescriptor[]> GetTratamientosNoAbonadosDatosEconomicos(System.Guid idClinica, System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCobrosPacienteByClinicaFullFast", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCobrosPacienteByClinicaFullFastResponse")]
        CobroDescriptorGet[] GetCobrosPacienteByClinicaFullFast(System.Guid idPaciente, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAgroupedPresupuesto", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAgroupedPresupuestoResponse")]
        PresupuestoDescriptor GetAgroupedPresupuesto(int idPresupuesto);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetGastos", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetGastosResponse")]
        GastoDescriptor[] GetGastos(System.Nullable<System.Guid> idClinica, System.DateTime fechaInicio, System.DateTime fechaFin);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetGasto", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetGastoResponse")]
        GastoDescriptor GetGasto(System.Guid idGasto);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetCierreCajaClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetCierreCajaClinicaResponse")]
        int SetCierreCajaClinica(CierreCajaClinicaDescriptor cierreCajaClinicaDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCierreCajaClinicaDescriptorById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCierreCajaClinicaDescriptorByIdResponse")]
        CierreCajaClinicaDescriptor GetCierreCajaClinicaDescriptorById(int idCaja);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCierreCajaClinicaDescriptorByFechaInicio", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCierreCajaClinicaDescriptorByFechaInicioResponse")]
        CierreCajaClinicaDescriptor GetCierreCajaClinicaDescriptorByFechaInicio(System.DateTime fechaInicio, System.Nullable<System.DateTime> fechaFin, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteCierreCaja", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteCierreCajaResponse")]
        bool DeleteCierreCaja(int idCaja);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddAviso", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddAvisoResponse")]
        bool AddAviso(AvisoDescriptor aviso, System.Nullable<System.Guid> idProfesional, System.Nullable<System.Guid> idPaciente, System.Nullable<System.Guid> idClinica, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetNotificacion", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetNotificacionResponse")]
        bool SetNotificacion(AvisoDescriptor aviso, System.Guid idTarget, TargetType tipoTarget);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdTargetByIdAndTargetType", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdTargetByIdAndTargetTypeResponse")]
        System.Guid GetIdTargetByIdAndTargetType(System.Guid idDestinatario, TargetType tipoTarget);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdProfesionalByIdAviso", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdProfesionalByIdAvisoResponse")]
        System.Guid GetIdProfesionalByIdAviso(System.Guid idAviso);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisoById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisoByIdResponse")]
        AvisoDescriptor GetAvisoById(System.Guid idAviso);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTargetTypeByIdAviso", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTargetTypeByIdAvisoResponse")]
        TargetType GetTargetTypeByIdAviso(System.Guid idAviso);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisos", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosResponse")]
        AvisoDescriptor[] GetAvisos(System.Nullable<System.DateTime> fechaAviso, System.Nullable<TargetType> tipoTarget, System.Nullable<AvisoState> estadoAviso, System.Nullable<System.Guid> idProfesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosByTargetId", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosByTargetIdResponse")]
        AvisoDescriptor[] GetAvisosByTargetId(System.Guid idTargetAviso, System.Nullable<System.DateTime> fechaAviso, System.Nullable<AvisoState> estadoAviso);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosCount", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosCountResponse")]
        int GetAvisosCount(System.Nullable<TargetType> tipoTarget, System.Guid id);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosCountNoRealizados", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosCountNoRealizadosResponse")]
        int GetAvisosCountNoRealizados(System.Nullable<TargetType> tipoTarget, System.Guid idPaciente, System.Nullable<System.Guid> idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateAviso", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateAvisoResponse")]
        bool UpdateAviso(AvisoDescriptor aviso, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora, System.Nullable<System.Guid> idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetEstadoAviso", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetEstadoAvisoResponse")]
        bool SetEstadoAviso(System.Guid idAviso, AvisoState estado, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteAviso", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteAvisoResponse")]
        bool DeleteAviso(System.Guid idAviso);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/FacturarEnBloque", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/FacturarEnBloqueResponse")]
        bool FacturarEnBloque(System.Guid idClinica, int idEmpresa, string anioSerieFacturacion, string prefijoSerieFacturacion, int[] listaIdsDetallesPlanTratamiento, System.Guid idProfesionalCreador, System.Guid idClinicaCreadora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetFinanciacion", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetFinanciacionResponse")]
        int SetFinanciacion(FinanciacionDescriptor financiacionDescriptor, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteSerieFacturacionProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteSerieFacturacionProfesionalResponse")]
        bool DeleteSerieFacturacionProfesional(System.Guid idClinica, System.Guid idProfesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AssociatePlanToPresupuesto", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AssociatePlanToPresupuestoResponse")]
        bool AssociatePlanToPresupuesto(System.Guid idPlan, int idPresupuesto);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetSerieToClinicaProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetSerieToClinicaProfesionalResponse")]
        bool SetSerieToClinicaProfesional(string prefijoSerie, string anioSerie, int idEmpresa, System.Guid idClinica, System.Guid idProfesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ModifyPlanTratamientoFromPresupuesto", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ModifyPlanTratamientoFromPresupuestoResponse")]
        bool ModifyPlanTratamientoFromPresupuesto(PresupuestoDescriptor presupuestoDescriptor, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateEstadoIngreso", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateEstadoIngresoResponse")]
        bool UpdateEstadoIngreso(int idIngreso, CobroState estadoIngreso, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateEstadoPresupuesto", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateEstadoPresupuestoResponse")]
        bool UpdateEstadoPresupuesto(int idPresupuesto, PresupuestoState presupuestoState, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetSerieFacturacion", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetSerieFacturacionResponse")]
        bool SetSerieFacturacion(SerieFacturacionDescriptor serie);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/LoginNegocioByIdMembership", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/LoginNegocioByIdMembershipResponse")]
        LoginDescriptor[] LoginNegocioByIdMembership(System.Nullable<System.Guid> id);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNegociosDescriptorByIdMembership", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNegociosDescriptorByIdMembershipResponse")]
        NegocioDescriptor[] GetNegociosDescriptorByIdMembership(System.Guid idMembership, bool esUsuario);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistAccesoUsuario", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistAccesoUsuarioResponse")]
        bool ExistAccesoUsuario(string direccionServicio, System.Guid idMembershipUsuario);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetAccesoUsuarioComun", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetAccesoUsuarioComunResponse")]
        bool SetAccesoUsuarioComun(System.Guid idMembershipUsuarioLogado, string direccionServicio, System.Guid idMembershipUsuarioComun);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetAccesoUsuario", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetAccesoUsuarioResponse")]
        bool SetAccesoUsuario(string direccionServicio, System.Guid idMembershipUsuario);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteAccesoUsuario", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteAccesoUsuarioResponse")]
        bool DeleteAccesoUsuario(string direccionServicio, System.Guid idMembershipUsuario);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetUltimoAccesoNegocio", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetUltimoAccesoNegocioResponse")]
        void SetUltimoAccesoNegocio(System.Guid idMembership, string idNombreBaseDatosEmpresa);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetFichero", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetFicheroResponse")]
        int SetFichero(FicheroDescriptor ficheroDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetFicheroOverrideByName", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetFicheroOverrideByNameResponse")]
        int SetFicheroOverrideByName(FicheroDescriptor ficheroDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateGio", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateGioResponse")]
        bool UpdateGio(int idFichero, byte[] fileBytes);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetCarpetaAlmacenFichero", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetCarpetaAlmacenFicheroResponse")]
        int SetCarpetaAlmacenFichero(CarpetaAlmacenFicherosDescriptor carpetaDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCarpetaAlmacenFicherosByNombre", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCarpetaAlmacenFicherosByNombreResponse")]
        CarpetaAlmacenFicherosDescriptor GetCarpetaAlmacenFicherosByNombre(string nombreCarpeta, System.Nullable<int> idPadre);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFicheroByTitulo", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFicheroByTituloResponse")]
        FicheroDescriptor GetFicheroByTitulo(string tituloFichero);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFicheroById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFicheroByIdResponse")]
        FicheroDescriptor GetFicheroById(int idFichero);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDateTimeVersions", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDateTimeVersionsResponse")]
        System.DateTime[] GetDateTimeVersions(int idFichero);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteFicheroById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteFicheroByIdResponse")]
        bool DeleteFicheroById(int idFichero);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteFicheroByNombreIdCarpeta", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteFicheroByNombreIdCarpetaResponse")]
        bool DeleteFicheroByNombreIdCarpeta(string name, int idCarpeta);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddEmailNewsletter", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddEmailNewsletterResponse")]
        bool AddEmailNewsletter(string email, string pais);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteGastoGeneral", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteGastoGeneralResponse")]
        bool DeleteGastoGeneral(System.Guid idGastoGeneral);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateEstadoGastoGeneral", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateEstadoGastoGeneralResponse")]
        bool UpdateEstadoGastoGeneral(System.Guid idGastoGeneral, IngresoGastoGeneralState ingresoGastoGeneralState);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteIngresoGeneral", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteIngresoGeneralResponse")]
        bool DeleteIngresoGeneral(System.Guid idIngresoGeneral);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateEstadoIngresoGeneral", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateEstadoIngresoGeneralResponse")]
        bool UpdateEstadoIngresoGeneral(System.Guid idIngresoGeneral, IngresoGastoGeneralState ingresoGastoGeneralState);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetIngresoGeneral", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetIngresoGeneralResponse")]
        System.Guid SetIngresoGeneral(IngresosGeneralesDescriptor ingresosGeneralesDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIngresoById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIngresoByIdResponse")]
        IngresosGeneralesDescriptor GetIngresoById(System.Guid idIngresoGeneral);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetCuenta", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetCuentaResponse")]
        System.Guid SetCuenta(CuentaGastoDescriptor cuentaGastoDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetGasto", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetGastoResponse")]
        System.Guid SetGasto(GastoDescriptor gastoDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetLastSaldoCierreCajaByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetLastSaldoCierreCajaByIdClinicaResponse")]
        decimal GetLastSaldoCierreCajaByIdClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCuentasGastos", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCuentasGastosResponse")]
        CuentaGastoDescriptor[] GetCuentasGastos(System.Nullable<CuentaType> cuentaType);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/LoginGestiona", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/LoginGestionaResponse")]
        LoginGestionaDescriptor LoginGestiona(string user, string encryptedPass);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNegocioAndSpecificProxyAddressesByCif", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNegocioAndSpecificProxyAddressesByCifResponse")]
        AddressesDescriptor GetNegocioAndSpecificProxyAddressesByCif(string CIF);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetUserProfiles", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetUserProfilesResponse")]
        ProfileClientDescriptor[] GetUserProfiles();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFicherosByIdClinicaIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFicherosByIdClinicaIdPacienteResponse")]
        FicheroDescriptor[] GetFicherosByIdClinicaIdPaciente(System.Nullable<System.Guid> idClinica, System.Guid idPaciente, FicheroType[] ficheroTypes);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetLastFicherosByIdClinicaIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetLastFicherosByIdClinicaIdPacienteResponse")]
        FicheroDescriptor[] GetLastFicherosByIdClinicaIdPaciente(System.Nullable<System.Guid> idClinica, System.Guid idPaciente, FicheroType[] ficheroTypes);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClienteGestionaByIdMembership", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClienteGestionaByIdMembershipResponse")]
        ClienteGestionaDescriptor GetClienteGestionaByIdMembership(System.Guid idMembership);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClienteGestionaByCIF", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClienteGestionaByCIFResponse")]
        ClienteGestionaDescriptor GetClienteGestionaByCIF(string cif);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClient", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetClientResponse")]
        ClientDescriptor GetClient(System.Guid clientId);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetUsuarioComun", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetUsuarioComunResponse")]
        UsuarioComunDescriptor GetUsuarioComun(System.Guid idMembership);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetUsuarioComunByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetUsuarioComunByIdClinicaResponse")]
        UsuarioComunDescriptor GetUsuarioComunByIdClinica(System.Guid idClinica, byte idJerarquiaUsuarioComun);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistsNombreUsuarioComun", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistsNombreUsuarioComunResponse")]
        bool ExistsNombreUsuarioComun(string nombreUsuario);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetUsuarioComun", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetUsuarioComunResponse")]
        bool SetUsuarioComun(UsuarioComunDescriptor usuarioComun, System.Guid idClinica, byte nivelJerarquia);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetUserId", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetUserIdResponse")]
        System.Nullable<System.Guid> GetUserId(string user);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetUserEmail", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetUserEmailResponse")]
        string GetUserEmail(System.Guid IdMembership);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/RegisterWithPassword", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/RegisterWithPasswordResponse")]
        MembershipCreateStatus RegisterWithPassword(string user, string name, string surname, string ISO3country, string city, int idperfil, System.Nullable<System.DateTime> birthDate, char sex, string passwordEncriptado);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/Register", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/RegisterResponse")]
        MembershipCreateStatus Register(string user, string name, string surname, string ISO3country, string city, int idperfil, System.Nullable<System.DateTime> birthDate, char sex);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ChangePassword", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ChangePasswordResponse")]
        bool ChangePassword(string user, string oldPassword, string newPassword);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateClient", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateClientResponse")]
        bool UpdateClient(ClientDescriptor cliente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddClient", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddClientResponse")]
        bool AddClient(ClientDescriptor cliente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddDemoClient", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddDemoClientResponse")]
        bool AddDemoClient(ClienteGestionaDemoDescriptor clienteGestionaDemoDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddProClient", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddProClientResponse")]
        bool AddProClient(ClienteGestionaProDescriptor clienteGestionaProDescriptor, bool sendMail);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateAspnetMembershipAndUser", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateAspnetMembershipAndUserResponse")]
        void UpdateAspnetMembershipAndUser(System.Guid userid, string newEmail);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/EmailExists", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/EmailExistsResponse")]
        bool EmailExists(string email);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ActivateUser", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ActivateUserResponse")]
        MembershipCreateStatus ActivateUser(System.Guid user);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ForgotPassword", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ForgotPasswordResponse")]
        bool ForgotPassword(string user);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/Login", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/LoginResponse")]
        ClientDescriptor Login(string user, string passwordEncriptado);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/LoginProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/LoginProfesionalResponse")]
        ProfesionalDescriptor LoginProfesional(string user, string passwordEncriptado);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/LoginNegocio", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/LoginNegocioResponse")]
        LoginDescriptor[] LoginNegocio(string user, string passwordEncriptado);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AnulaPlanTtoById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AnulaPlanTtoByIdResponse")]
        bool AnulaPlanTtoById(System.Guid idPlanTratamiento, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdatePlanTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdatePlanTratamientoResponse")]
        bool UpdatePlanTratamiento(PlanTratamientoDescriptor planTratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateTratamientoResponse")]
        bool UpdateTratamiento(CompleteDetallePlanTratamientoDescriptor tratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateEstadoPlanTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateEstadoPlanTratamientoResponse")]
        bool UpdateEstadoPlanTratamiento(int idDetallePlanTratamiento, DetallePlanTratamientoState estado, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetEstadoTarifaTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetEstadoTarifaTratamientoResponse")]
        bool SetEstadoTarifaTratamiento(short idAseguradoraMedica, System.Guid idClinica, short idTratamiento, TarifaDetallePlanTratamientoState estado);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetCosteTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetCosteTratamientoResponse")]
        bool SetCosteTratamiento(System.Guid idClinica, short idAseguradora, int idTto, System.Nullable<decimal> precioFranquiciaAseguradora, System.Nullable<decimal> precioAseguradoraPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeletePlantillaPlanTratamientoById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeletePlantillaPlanTratamientoByIdResponse")]
        bool DeletePlantillaPlanTratamientoById(System.Guid idPlantillaPlanTratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteFamilia", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteFamiliaResponse")]
        bool DeleteFamilia(short idFamilia, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeletePatologia", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeletePatologiaResponse")]
        bool DeletePatologia(System.Guid idPatologia);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteDetallePatologia", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteDetallePatologiaResponse")]
        bool DeleteDetallePatologia(int idDetallePatologia);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetConsultatorByBBDDName", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetConsultatorByBBDDNameResponse")]
        ConsultatorDescriptor[] GetConsultatorByBBDDName(string cif, string bbddName);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetConsultator", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetConsultatorResponse")]
        ConsultatorDescriptor[] GetConsultator(string cif);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPassByIdProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPassByIdProfesionalResponse")]
        string GetPassByIdProfesional(System.Guid idProfesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetLoginsCount", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetLoginsCountResponse")]
        int GetLoginsCount();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ChangeUserName", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ChangeUserNameResponse")]
        bool ChangeUserName(System.Guid idProfesional, string newUserName, string oldPass);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetEncryptedPassByIdProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetEncryptedPassByIdProfesionalResponse")]
        string GetEncryptedPassByIdProfesional(System.Guid idProfesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdProfesionalByUserName", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdProfesionalByUserNameResponse")]
        System.Guid GetIdProfesionalByUserName(string userName);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/IsNewPassChanged", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/IsNewPassChangedResponse")]
        bool IsNewPassChanged(string userName, string newEncryptedPass);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetAccessToGerente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetAccessToGerenteResponse")]
        bool SetAccessToGerente(System.Guid idMembership, string user, string encryptedPass);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetAccion", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetAccionResponse")]
        bool SetAccion(AccionDescriptor accionDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProfesionalesConAcceso", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProfesionalesConAccesoResponse")]
        ProfesionalDescriptor[] GetProfesionalesConAcceso(System.Nullable<System.Guid> idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/BlockGestionaUser", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/BlockGestionaUserResponse")]
        bool BlockGestionaUser(System.Guid idProfesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistUserName", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistUserNameResponse")]
        bool ExistUserName(string userName, System.Guid idProfesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdMembershipGerente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdMembershipGerenteResponse")]
        System.Guid GetIdMembershipGerente();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetUserGestiona", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetUserGestionaResponse")]
        bool SetUserGestiona(GestionaUserDescriptor gestionaUserDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetNewPassToUser", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetNewPassToUserResponse")]
        bool SetNewPassToUser(System.Guid idProfesionalPassCambiado, string newEncryptedPass, System.Guid idProfesionalEjecutor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetAcesso", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetAcessoResponse")]
        bool SetAcesso(AccesoDescriptor acceso);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/IsCorrectUserAndPass", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/IsCorrectUserAndPassResponse")]
        bool IsCorrectUserAndPass(string user, string encryptedPass);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetSeguimientoIsActivoPieza", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetSeguimientoIsActivoPiezaResponse")]
        bool SetSeguimientoIsActivoPieza(short pieza, System.Guid idClinica, System.Guid idPaciente, bool isActivoSeguimiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetSeguimientoIsActivoDetalleTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetSeguimientoIsActivoDetalleTratamientoResponse")]
        bool SetSeguimientoIsActivoDetalleTratamiento(int idDetalle, bool isActivoSeguimiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetSeguimientoToPatologia", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetSeguimientoToPatologiaResponse")]
        bool SetSeguimientoToPatologia(int idDetallePatolgia, SeguimientoDescriptor seguimientoDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetSeguimientoToPacienteDetalleTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetSeguimientoToPacienteDetalleTratamientoResponse")]
        bool SetSeguimientoToPacienteDetalleTratamiento(int idDetalle, SeguimientoDescriptor seguimientoDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetSeguimientoIsActivoPlan", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetSeguimientoIsActivoPlanResponse")]
        bool SetSeguimientoIsActivoPlan(System.Guid idPlanTratamiento, bool isActivoSeguimiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetSeguimientoToPieza", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetSeguimientoToPiezaResponse")]
        bool SetSeguimientoToPieza(short pieza, System.Guid idPaciente, System.Guid idClinica, SeguimientoDescriptor seguimientoDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetSeguimientoToPlan", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetSeguimientoToPlanResponse")]
        bool SetSeguimientoToPlan(System.Guid idPlanTratamiento, SeguimientoDescriptor seguimientoDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetTextosPlanDescriptorByIdPlan", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetTextosPlanDescriptorByIdPlanResponse")]
        bool SetTextosPlanDescriptorByIdPlan(System.Nullable<System.Guid> idPlan, System.Guid idClinica, TextoPlanDescriptor[] textoPlanDescriptors);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPlantillaPlanTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPlantillaPlanTratamientoResponse")]
        bool SetPlantillaPlanTratamiento(PlantillaPlanTratamientoDescriptor plantillaPlanTratamientoDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPreviousPeriodontogramaDescriptor", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPreviousPeriodontogramaDescriptorResponse")]
        PeriodontogramaDescriptor GetPreviousPeriodontogramaDescriptor(System.Guid idPaciente, System.Nullable<short> idCurrentPeriodontograma);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPeriodontogramaDescriptor", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPeriodontogramaDescriptorResponse")]
        PeriodontogramaDescriptor GetPeriodontogramaDescriptor(System.Guid idPaciente, short idPeriodontograma);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeletePeriodontograma", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeletePeriodontogramaResponse")]
        bool DeletePeriodontograma(System.Guid idPaciente, short idPeriodontograma);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPeriodontograma", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPeriodontogramaResponse")]
        bool SetPeriodontograma(PeriodontogramaDescriptor periodontogramaDescriptor, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetTratamientoVarios", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetTratamientoVariosResponse")]
        bool SetTratamientoVarios(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetTratamientoRealizadoAndIngresoForImport", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetTratamientoRealizadoAndIngresoForImportResponse")]
        bool SetTratamientoRealizadoAndIngresoForImport(DetallePlanTratamientoDescriptor[] listaDetalles, decimal[] listaIngresos, System.Guid[] listaPacientes, string rutaLog);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetDetallesInPlan", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetDetallesInPlanResponse")]
        bool SetDetallesInPlan(DetallePlanTratamientoDescriptor[] listaDetalles, System.Guid idPlanTratamiento, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetDetallePatologia", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetDetallePatologiaResponse")]
        bool SetDetallePatologia(PlanTratamientoPatologiaDescriptor planTratamientoPatologiaDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPatologia", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPatologiaResponse")]
        bool SetPatologia(PatologiaDescriptor patologiaDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddPlanTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddPlanTratamientoResponse")]
        bool AddPlanTratamiento(PlanTratamientoDescriptor planTratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddTratamientoResponse")]
        bool AddTratamiento(CompleteDetallePlanTratamientoDescriptor tratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetFamiliaTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetFamiliaTratamientoResponse")]
        short SetFamiliaTratamiento(FamiliaTratamientoDescriptor familia);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetTratamientoResponse")]
        short SetTratamiento(TratamientoSimpleDescriptor tratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetTarifaTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetTarifaTratamientoResponse")]
        bool SetTarifaTratamiento(TarifaTratamientoDescriptor tarifa);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetTarifasTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetTarifasTratamientoResponse")]
        bool SetTarifasTratamiento(TarifaTratamientoDescriptor[] listatarifas);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetEstadoPatologia", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetEstadoPatologiaResponse")]
        bool SetEstadoPatologia(System.Guid idPatologia, TarifaDetallePlanTratamientoState estado);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetNumeroHistoriaByNumeroHistoria", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetNumeroHistoriaByNumeroHistoriaResponse")]
        bool SetNumeroHistoriaByNumeroHistoria(string oldNumeroHistoria, string newHistoria);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetObservacionesPlan", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetObservacionesPlanResponse")]
        bool SetObservacionesPlan(System.Guid idPlanTratamiento, string observacionesPlan);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetNombrePlan", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetNombrePlanResponse")]
        bool SetNombrePlan(System.Guid idPlanTratamiento, string nombrePlan);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifaTratamientoByCodigo", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifaTratamientoByCodigoResponse")]
        TratamientoSimpleDescriptor GetTarifaTratamientoByCodigo(string codigo, System.Guid idClinica, short idAseguradora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPlanesTratamientoByCita", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPlanesTratamientoByCitaResponse")]
        int[] GetPlanesTratamientoByCita(System.Guid idCita);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDetallesPlanTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDetallesPlanTratamientoResponse")]
        DetallePlanTratamientoDescriptor[] GetDetallesPlanTratamiento(System.Guid idPlanTratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDetallePlanTratamientoById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDetallePlanTratamientoByIdResponse")]
        DetallePlanTratamientoDescriptor GetDetallePlanTratamientoById(int idDetalleTratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifasTratamientosFamilias", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifasTratamientosFamiliasResponse")]
        TarifaTratamientoFamiliaDescriptor[] GetTarifasTratamientosFamilias(short idAseguradoraMedica, System.Guid idClinica, System.Nullable<short> idFamiliaTratamiento, System.Nullable<TarifaDetallePlanTratamientoState> estadoTarifa);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifaTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifaTratamientoResponse")]
        TarifaTratamientoDescriptor GetTarifaTratamiento(short idAseguradoraMedica, System.Guid idClinica, short idTratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTratamientos", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTratamientosResponse")]
        TratamientoSimpleDescriptor[] GetTratamientos(short idAseguradoraMedica, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTratamientosByIdCita", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTratamientosByIdCitaResponse")]
        CompleteDetallePlanTratamientoDescriptor[] GetTratamientosByIdCita(System.Guid idCita);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPruebasExternasByIdCita", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPruebasExternasByIdCitaResponse")]
        PruebaExternaDescriptor[] GetPruebasExternasByIdCita(System.Guid idCita);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/IsDetallePlanTratamientoFacturado", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/IsDetallePlanTratamientoFacturadoResponse")]
        bool IsDetallePlanTratamientoFacturado(int idDetallePlanTratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFamiliasTratamientosTarifas", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFamiliasTratamientosTarifasResponse")]
        FamiliasTratamientosTarifasDescriptor GetFamiliasTratamientosTarifas(System.Guid idClinica, System.Nullable<TarifaDetallePlanTratamientoState> estadoTarifa);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFamiliasByIdAseguradoraIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFamiliasByIdAseguradoraIdClinicaResponse")]
        FamiliaDescriptor[] GetFamiliasByIdAseguradoraIdClinica(System.Nullable<int> idAseguradora, System.Guid idClinica, bool isVoidsIncluded);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDetallesPlanesTratamientoNoFacturados", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDetallesPlanesTratamientoNoFacturadosResponse")]
        DetallePlanTratamientoDescriptor[] GetDetallesPlanesTratamientoNoFacturados(System.Guid idPaciente, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistCodigoTratamientoByClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistCodigoTratamientoByClinicaResponse")]
        bool ExistCodigoTratamientoByClinica(string codigo, System.Nullable<short> idTratamiento, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifasTratamientosByIdFamilia", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifasTratamientosByIdFamiliaResponse")]
        TratamientoSimpleDescriptor[] GetTarifasTratamientosByIdFamilia(short idFamilia, System.Nullable<System.Guid> idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAseguradorasByIdTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAseguradorasByIdTratamientoResponse")]
        AseguradoraMedicaDescriptor[] GetAseguradorasByIdTratamiento(int idTratamiento, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSubFamilias", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSubFamiliasResponse")]
        FamiliaDescriptor[] GetSubFamilias(short idPadreFamilia);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAllTarifasTratamientos", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAllTarifasTratamientosResponse")]
        TratamientoSimpleDescriptor[] GetAllTarifasTratamientos(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAllAseguradoras", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAllAseguradorasResponse")]
        AseguradoraMedicaDescriptor[] GetAllAseguradoras(System.Guid idClinica, System.Nullable<short> idAseguradoraPadre);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFamiliaByIdFamilia", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFamiliaByIdFamiliaResponse")]
        FamiliaDescriptor GetFamiliaByIdFamilia(short idFamilia);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDetallesTratamientosNoFinalizadosByIdPacienteIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDetallesTratamientosNoFinalizadosByIdPacienteIdClinicaResponse")]
        CompleteDetallePlanTratamientoDescriptor[] GetDetallesTratamientosNoFinalizadosByIdPacienteIdClinica(System.Guid idPaciente, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDetallesTratamientosByIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDetallesTratamientosByIdPacienteResponse")]
        DetalleTratamientoDescriptor[] GetDetallesTratamientosByIdPaciente(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPruebasExternasNoFinalizadasByIdPacienteIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPruebasExternasNoFinalizadasByIdPacienteIdClinicaResponse")]
        PruebaExternaDescriptor[] GetPruebasExternasNoFinalizadasByIdPacienteIdClinica(System.Guid idPaciente, System.Nullable<System.Guid> idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPruebasExternasCountByIdClinicaByStates", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPruebasExternasCountByIdClinicaByStatesResponse")]
        int GetPruebasExternasCountByIdClinicaByStates(System.Guid idClinica, System.Nullable<System.DateTime> date, PruebaExternaState[] listaEstados);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCompleteDetallePlanTratamientoDescriptor", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCompleteDetallePlanTratamientoDescriptorResponse")]
        CompleteDetallePlanTratamientoDescriptor GetCompleteDetallePlanTratamientoDescriptor(int idDetalle);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DuplicatePeriodontograma", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DuplicatePeriodontogramaResponse")]
        bool DuplicatePeriodontograma(System.Guid idPaciente, short idPeriodontograma, System.Guid idClinica, System.Guid idProfesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetCostesAsociadosTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetCostesAsociadosTratamientoResponse")]
        bool SetCostesAsociadosTratamiento(CosteAsociadoTratamientoDescriptor[] costesAsociadosTratamientoDescriptor, int idDetallePlanTratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetSeguimientoIsActivoPatologia", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetSeguimientoIsActivoPatologiaResponse")]
        bool SetSeguimientoIsActivoPatologia(int idDetallePatologia, bool isActivoSeguimiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPresupuestosRelacionadosConPlan", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPresupuestosRelacionadosConPlanResponse")]
        int[] GetPresupuestosRelacionadosConPlan(System.Guid idPlanTratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTextosPlanDescriptorByIdPlan", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTextosPlanDescriptorByIdPlanResponse")]
        TextoPlanDescriptor[] GetTextosPlanDescriptorByIdPlan(System.Nullable<System.Guid> idPlan, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPlatillasSimplesByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPlatillasSimplesByIdClinicaResponse")]
        PlantillaSimpleDescriptor[] GetPlatillasSimplesByIdClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPlantillaPlanTratamientoDescriptorByIdPlantilla", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPlantillaPlanTratamientoDescriptorByIdPlantillaResponse")]
        PlantillaPlanTratamientoDescriptor GetPlantillaPlanTratamientoDescriptorByIdPlantilla(System.Guid idPlantilla);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPlantillasPlanTratamientoPresupuestoByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPlantillasPlanTratamientoPresupuestoByIdClinicaResponse")]
        PlantillaPlanTratamientoDescriptor[] GetPlantillasPlanTratamientoPresupuestoByIdClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPiezasAusenciasImplantesByIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPiezasAusenciasImplantesByIdPacienteResponse")]
        int[][] GetPiezasAusenciasImplantesByIdPaciente(System.Guid idPaciente, System.Nullable<System.DateTime> fecha);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPlanTratamientoNoAnuladosByPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPlanTratamientoNoAnuladosByPacienteResponse")]
        PlanTratamientoDescriptor[] GetPlanTratamientoNoAnuladosByPaciente(System.Guid idPaciente, System.Nullable<System.Guid> idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTratamientosPatologiasByIdPacienteIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTratamientosPatologiasByIdPacienteIdClinicaResponse")]
        TratamientoPatologiaPerio[] GetTratamientosPatologiasByIdPacienteIdClinica(System.Guid idPaciente, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetOdontogramaAreaTrabajoByIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetOdontogramaAreaTrabajoByIdPacienteResponse")]
        OdontogramaDescriptor GetOdontogramaAreaTrabajoByIdPaciente(System.Guid idPaciente, System.Nullable<System.Guid> idClinica, System.Nullable<System.Guid> idPlanAreaTrabajo, bool returnPlanAreaTrabajo);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFamiliasForImportation", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFamiliasForImportationResponse")]
        FamiliaTratamientoImportacionDescriptor[] GetFamiliasForImportation();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifasTratamientosImportacionDescriptor", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifasTratamientosImportacionDescriptorResponse")]
        TarifaTratamientoImportacionDescriptor[] GetTarifasTratamientosImportacionDescriptor(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDetallePatologia", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDetallePatologiaResponse")]
        PlanTratamientoPatologiaDescriptor GetDetallePatologia(int idDetallePatologia);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPatologiaByIdPlan", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPatologiaByIdPlanResponse")]
        PlanTratamientoPatologiaDescriptor[] GetPatologiaByIdPlan(System.Guid idPlan);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPercentOdontogramImagesOssociatedByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPercentOdontogramImagesOssociatedByIdClinicaResponse")]
        int GetPercentOdontogramImagesOssociatedByIdClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifasForOdontogramaByClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifasForOdontogramaByClinicaResponse")]
        TarifaTratamientoOdontogramaDescriptor[] GetTarifasForOdontogramaByClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifaParticularForOdontogramaByClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifaParticularForOdontogramaByClinicaResponse")]
        TarifaTratamientoOdontogramaDescriptor[] GetTarifaParticularForOdontogramaByClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPatologias", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPatologiasResponse")]
        PatologiaDescriptor[] GetPatologias();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPatologiaById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPatologiaByIdResponse")]
        PatologiaDescriptor GetPatologiaById(System.Guid idPatologia);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/IsTarifaTratamientoRelationated", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/IsTarifaTratamientoRelationatedResponse")]
        bool IsTarifaTratamientoRelationated(short idAseguradora, short idTratamiento, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFamilias", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFamiliasResponse")]
        FamiliaDescriptor[] GetFamilias(System.Nullable<System.Guid> idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFamiliaTratamientoById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFamiliaTratamientoByIdResponse")]
        FamiliaTratamientoDescriptor GetFamiliaTratamientoById(short idFamiliatratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFamiliaTratamientoByCodigo", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFamiliaTratamientoByCodigoResponse")]
        FamiliaTratamientoDescriptor GetFamiliaTratamientoByCodigo(string codigo);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPlanTratamientoById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPlanTratamientoByIdResponse")]
        PlanTratamientoDescriptor GetPlanTratamientoById(System.Guid idPlanTratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPlanTratamientoByPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPlanTratamientoByPacienteResponse")]
        PlanTratamientoDescriptor[] GetPlanTratamientoByPaciente(System.Guid idPaciente, System.Nullable<System.Guid> idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTratamientoByPlanTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTratamientoByPlanTratamientoResponse")]
        CompleteDetallePlanTratamientoDescriptor[] GetTratamientoByPlanTratamiento(System.Guid idPlanTratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifasTratamientoByClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifasTratamientoByClinicaResponse")]
        TratamientoSimpleDescriptor[] GetTarifasTratamientoByClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTratamientosByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTratamientosByIdClinicaResponse")]
        TratamientoSimpleDescriptor[] GetTratamientosByIdClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTratamientoResponse")]
        TratamientoSimpleDescriptor GetTratamiento(short idTratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasNegocioByIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasNegocioByIdPacienteResponse")]
        CitaDescriptor[] GetCitasNegocioByIdPaciente(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasFinalizadasNegocioByIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasFinalizadasNegocioByIdPacienteResponse")]
        CitaDescriptor[] GetCitasFinalizadasNegocioByIdPaciente(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetCitaOnline", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetCitaOnlineResponse")]
        bool SetCitaOnline(CitaSalud20Descriptor citaSalud20Descriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/LoginPacienteSalud20", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/LoginPacienteSalud20Response")]
        System.Nullable<System.Guid> LoginPacienteSalud20(string user, string pass);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetNewPassToPacienteSalud20", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetNewPassToPacienteSalud20Response")]
        bool SetNewPassToPacienteSalud20(System.Guid idPaciente, string newPass);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProximaCitaNegocioByIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProximaCitaNegocioByIdPacienteResponse")]
        CitaDescriptor GetProximaCitaNegocioByIdPaciente(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFechaProximoPagoByIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFechaProximoPagoByIdPacienteResponse")]
        System.Nullable<System.DateTime> GetFechaProximoPagoByIdPaciente(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasNoConfirmadasNegocioByIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasNoConfirmadasNegocioByIdPacienteResponse")]
        CitaDescriptor[] GetCitasNoConfirmadasNegocioByIdPaciente(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNombreProfesionalCreadorIngreso", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNombreProfesionalCreadorIngresoResponse")]
        string GetNombreProfesionalCreadorIngreso(int idCobro);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFormulariosByGuardadoTypeIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFormulariosByGuardadoTypeIdClinicaResponse")]
        FormularioDescriptor[] GetFormulariosByGuardadoTypeIdClinica(GuardadoCuestionarioType guardadoCuestionarioType, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFormularioCompletadoByIdPacienteIdFormulario", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFormularioCompletadoByIdPacienteIdFormularioResponse")]
        FormularioCompletadoDescriptor GetFormularioCompletadoByIdPacienteIdFormulario(System.Guid idPaciente, short idFormulario, System.DateTime fechaRealizacion);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTiposFormulariosByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTiposFormulariosByIdClinicaResponse")]
        TipoFormularioDescriptor[] GetTiposFormulariosByIdClinica(System.Nullable<FormularioType> tipoFormulario);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DuplicarCuestionario", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DuplicarCuestionarioResponse")]
        bool DuplicarCuestionario(short idCuestionario, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPacienteFormularioRespuestaDescriptorByIdFormularioIdPacienteFechaRealizacion", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPacienteFormularioRespuestaDescriptorByIdFormularioIdPacienteFechaRealizacionResponse")]
        PacienteFormularioRespuestaDescriptor[] GetPacienteFormularioRespuestaDescriptorByIdFormularioIdPacienteFechaRealizacion(System.Guid idPaciente, short idFormulario, System.DateTime fechaRealizacion);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFormularioCompletadosByIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFormularioCompletadosByIdPacienteResponse")]
        FormularioCompletadoDescriptor[] GetFormularioCompletadosByIdPaciente(System.Guid idPaciente, System.Nullable<GuardadoCuestionarioType> guardadoCuestionarioType);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetFormulariosPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetFormulariosPacienteResponse")]
        bool SetFormulariosPaciente(FormularioPacienteDescriptor[] formulariosPacienteDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFormularioById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFormularioByIdResponse")]
        FormularioDescriptor GetFormularioById(short idFormulario, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdRespuestaGenericaByIdPregunta", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdRespuestaGenericaByIdPreguntaResponse")]
        int GetIdRespuestaGenericaByIdPregunta(short idPregunta);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetFormularioStateById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetFormularioStateByIdResponse")]
        bool SetFormularioStateById(short idFormulario, System.Guid idClinica, FormularioState formularioState);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetFormulario", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetFormularioResponse")]
        bool SetFormulario(FormularioDescriptor formularioDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAllFormulariosByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAllFormulariosByIdClinicaResponse")]
        FormularioSimpleDescriptor[] GetAllFormulariosByIdClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCostesAsociadosTratamientoByIdDetalleTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCostesAsociadosTratamientoByIdDetalleTratamientoResponse")]
        CosteAsociadoTratamientoDescriptor[] GetCostesAsociadosTratamientoByIdDetalleTratamiento(int idDetallePlanTratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetImportePagadoToPlanTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetImportePagadoToPlanTratamientoResponse")]
        decimal GetImportePagadoToPlanTratamiento(System.Guid idPlanTratamiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTratamientosForPruebaExternaByIdPacienteIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTratamientosForPruebaExternaByIdPacienteIdClinicaResponse")]
        DetalleTratamientoForPruebaExternaDescriptor[] GetTratamientosForPruebaExternaByIdPacienteIdClinica(System.Guid idPaciente, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSeguimientoByIdPatologia", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSeguimientoByIdPatologiaResponse")]
        SeguimientoDescriptor GetSeguimientoByIdPatologia(int idDetallePatologia);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSeguimientoByPieza", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSeguimientoByPiezaResponse")]
        SeguimientoDescriptor GetSeguimientoByPieza(short pieza, System.Guid idPaciente, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSeguimientoByIdDetallePlanTratamiento", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSeguimientoByIdDetallePlanTratamientoResponse")]
        SeguimientoDescriptor GetSeguimientoByIdDetallePlanTratamiento(int idDetalle);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSeguimientoByIdPlan", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetSeguimientoByIdPlanResponse")]
        SeguimientoDescriptor GetSeguimientoByIdPlan(System.Guid idPlan);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetProveedor", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetProveedorResponse")]
        bool SetProveedor(ProveedorDescriptor proveedor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetUltimoMovimientoByPruebaExterna", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetUltimoMovimientoByPruebaExternaResponse")]
        TrabajoPruebaExternaDescriptor GetUltimoMovimientoByPruebaExterna(int idPruebaExterna);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetLastMovimientoByIdPruebaExterna", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetLastMovimientoByIdPruebaExternaResponse")]
        TrabajoPruebaExternaDescriptor GetLastMovimientoByIdPruebaExterna(int idPruebaExterna);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNextNumeroMovimientoPruebaExterna", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNextNumeroMovimientoPruebaExternaResponse")]
        short GetNextNumeroMovimientoPruebaExterna(int idPruebaExterna);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNextNumeroPruebaExterna", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNextNumeroPruebaExternaResponse")]
        int GetNextNumeroPruebaExterna(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNumeroMovimientosByIdPruebaExterna", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNumeroMovimientosByIdPruebaExternaResponse")]
        int GetNumeroMovimientosByIdPruebaExterna(int idPruebaExterna);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetMaestrosPruebasExternas", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetMaestrosPruebasExternasResponse")]
        MaestroPruebaExternaDescriptor[] GetMaestrosPruebasExternas(MaestroPruebaExternaState estado);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetMaestroPruebaExternaDescriptor", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetMaestroPruebaExternaDescriptorResponse")]
        MaestroPruebaExternaDescriptor GetMaestroPruebaExternaDescriptor(int idMaestroPruebaExterna);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetMovimientoById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetMovimientoByIdResponse")]
        TrabajoPruebaExternaDescriptor GetMovimientoById(int idMovimiento, int idPruebaExterna);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPruebasExternasWithMovimientos", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPruebasExternasWithMovimientosResponse")]
        PruebaExternaWithTrabajosDescriptor[] GetPruebasExternasWithMovimientos(System.Guid idPaciente, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPruebaExternaWithMovimientos", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPruebaExternaWithMovimientosResponse")]
        PruebaExternaWithTrabajosDescriptor GetPruebaExternaWithMovimientos(int idPruebaExterna);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNombresTrabajoByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNombresTrabajoByIdClinicaResponse")]
        NombreTrabajoDescriptor[] GetNombresTrabajoByIdClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasAsociadasByIdPruebaExterna", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCitasAsociadasByIdPruebaExternaResponse")]
        System.Guid[] GetCitasAsociadasByIdPruebaExterna(int idPruebaExterna);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProveedorByCodigoIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProveedorByCodigoIdClinicaResponse")]
        ProveedorDescriptor GetProveedorByCodigoIdClinica(string codigo, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProveedorById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProveedorByIdResponse")]
        ProveedorDescriptor GetProveedorById(int idProveedor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProveedores", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProveedoresResponse")]
        ProveedorDescriptor[] GetProveedores();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProveedoresByClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProveedoresByClinicaResponse")]
        ProveedorDescriptor[] GetProveedoresByClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistCodigoProveedor", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistCodigoProveedorResponse")]
        bool ExistCodigoProveedor(System.Nullable<int> idProveedor, System.Guid idClinica, string codigo);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteMaestroPruebaExterna", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteMaestroPruebaExternaResponse")]
        bool DeleteMaestroPruebaExterna(int idMaestroPruebaExterna);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteProveedor", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteProveedorResponse")]
        bool DeleteProveedor(int idProveedor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetEstadoMovimientoPruebaExterna", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetEstadoMovimientoPruebaExternaResponse")]
        bool SetEstadoMovimientoPruebaExterna(int idPruebaExterna, int idMovimiento, TrabajoPruebaExternaState estado, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetEstadoMaestroPruebasExternas", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetEstadoMaestroPruebasExternasResponse")]
        bool SetEstadoMaestroPruebasExternas(int idMaestroPruebaExterna, MaestroPruebaExternaState estado);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetEstadoProveedor", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetEstadoProveedorResponse")]
        bool SetEstadoProveedor(int idProveedor, ProveedorState proveedorState, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/TestService", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/TestServiceResponse")]
        string TestService();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/HackMethod", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/HackMethodResponse")]
        void HackMethod(ExceptionDescriptor exception);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAlbumesSalud20ByIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAlbumesSalud20ByIdPacienteResponse")]
        CarpetaAlmacenFicherosDescriptor[] GetAlbumesSalud20ByIdPaciente(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/IsCarpetaSalud20ByIdAlbumIdFichero", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/IsCarpetaSalud20ByIdAlbumIdFicheroResponse")]
        bool IsCarpetaSalud20ByIdAlbumIdFichero(System.Nullable<int> idAlbum, System.Nullable<int> idFichero, System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdCarpetaSalud20ByIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdCarpetaSalud20ByIdPacienteResponse")]
        int GetIdCarpetaSalud20ByIdPaciente(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteMovimientoPruebaExternaById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteMovimientoPruebaExternaByIdResponse")]
        bool DeleteMovimientoPruebaExternaById(int idPruebaExterna, int idMovimiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeletePruebaExterna", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeletePruebaExternaResponse")]
        bool DeletePruebaExterna(int idPruebaExterna);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeletePaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeletePacienteResponse")]
        bool DeletePaciente(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateMovilPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateMovilPacienteResponse")]
        bool UpdateMovilPaciente(System.Guid idPaciente, string movil);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AplicarLOPD", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AplicarLOPDResponse")]
        bool AplicarLOPD(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAseguradorasAndTarifasByIdClinicaIdAseguradora", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAseguradorasAndTarifasByIdClinicaIdAseguradoraResponse")]
        TarifaTratamientoDescriptor[] GetAseguradorasAndTarifasByIdClinicaIdAseguradora(System.Guid idClinica, short idAseguradora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAseguradorasAndTarifasByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAseguradorasAndTarifasByIdClinicaResponse")]
        System.Collections.Generic.KeyValuePair<AseguradoraMedicaDescriptor, TarifaTratamientoDescriptor[]>[] GetAseguradorasAndTarifasByIdClinica(System.Guid idClinica, System.Nullable<short> idAseguradora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifasTratamientosFromAseguradoras", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifasTratamientosFromAseguradorasResponse")]
        System.Collections.Generic.Dictionary<AseguradoraMedicaDescriptor, TarifaTratamientoDescriptor[]> GetTarifasTratamientosFromAseguradoras(System.Guid idClinica, System.Nullable<TarifaDetallePlanTratamientoState> estadoTarifa);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifasTratamientosFromAseguradoraRecursive", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifasTratamientosFromAseguradoraRecursiveResponse")]
        TarifaTratamientoDescriptor[] GetTarifasTratamientosFromAseguradoraRecursive(System.Guid idClinica, short idAseguradoraMedica, System.Nullable<TarifaDetallePlanTratamientoState> estadoTarifa);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAseguradoraMedicaById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAseguradoraMedicaByIdResponse")]
        AseguradoraMedicaDescriptor GetAseguradoraMedicaById(int idAseguradoraMedica, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAseguradorasMedicas", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAseguradorasMedicasResponse")]
        AseguradoraMedicaDescriptor[] GetAseguradorasMedicas();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAseguradorasMedicasByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAseguradorasMedicasByIdClinicaResponse")]
        AseguradoraMedicaDescriptor[] GetAseguradorasMedicasByIdClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAseguradorasMedicasImportacionByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAseguradorasMedicasImportacionByIdClinicaResponse")]
        AseguradoraMedicaImportacionDescriptor[] GetAseguradorasMedicasImportacionByIdClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAseguradorasMedicasByIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAseguradorasMedicasByIdPacienteResponse")]
        AseguradoraMedicaDescriptor[] GetAseguradorasMedicasByIdPaciente(System.Guid idPaciente, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAseguradoraMedicaByNombre", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAseguradoraMedicaByNombreResponse")]
        AseguradoraMedicaDescriptor GetAseguradoraMedicaByNombre(string nombre, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAseguradoraMedicaByCodigo", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAseguradoraMedicaByCodigoResponse")]
        AseguradoraMedicaDescriptor GetAseguradoraMedicaByCodigo(string nombre, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifasTratamientosFromAseguradora", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifasTratamientosFromAseguradoraResponse")]
        TarifaTratamientoDescriptor[] GetTarifasTratamientosFromAseguradora(System.Guid idClinica, short idAseguradoraMedica, System.Nullable<TarifaDetallePlanTratamientoState> estadoTarifa);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifasTratamientosFromAseguradoraCount", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetTarifasTratamientosFromAseguradoraCountResponse")]
        int GetTarifasTratamientosFromAseguradoraCount(System.Guid idClinica, short idAseguradoraMedica, System.Nullable<TarifaDetallePlanTratamientoState> estadoTarifa);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistCodigoAseguradora", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistCodigoAseguradoraResponse")]
        bool ExistCodigoAseguradora(System.Nullable<int> idAseguradora, string codigo, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetAseguradoraMedica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetAseguradoraMedicaResponse")]
        short SetAseguradoraMedica(AseguradoraMedicaDescriptor aseguradora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddAseguradoraMedicaToClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/AddAseguradoraMedicaToClinicaResponse")]
        bool AddAseguradoraMedicaToClinica(System.Guid idClinica, int idAseguradoraMedica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetAseguradoraMedicaStateFromClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetAseguradoraMedicaStateFromClinicaResponse")]
        bool SetAseguradoraMedicaStateFromClinica(System.Guid idClinica, int idAseguradoraMedica, AseguradoraMedicaState estado);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteAseguradora", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteAseguradoraResponse")]
        bool DeleteAseguradora(int idAseguradora, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetMovimientoPruebaExterna", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetMovimientoPruebaExternaResponse")]
        int SetMovimientoPruebaExterna(TrabajoPruebaExternaDescriptor trabajoPruebaExternaDescriptor, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetMaestroPruebaExterna", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetMaestroPruebaExternaResponse")]
        bool SetMaestroPruebaExterna(MaestroPruebaExternaDescriptor maestroPruebaExternaDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetCitasToPruebaExterna", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetCitasToPruebaExternaResponse")]
        bool SetCitasToPruebaExterna(int idPruebaExterna, System.Guid[] idsCitasAAsociar);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDatosPacientes", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDatosPacientesResponse")]
        DatoPacienteDescriptor[] GetDatosPacientes(System.Nullable<DatoType> tipoDato);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPruebasExternas", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPruebasExternasResponse")]
        PruebaExternaDescriptor[] GetPruebasExternas(System.Guid idPaciente, System.Nullable<System.Guid> idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPruebasExternasCount", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPruebasExternasCountResponse")]
        int GetPruebasExternasCount(System.Guid idPaciente, System.Nullable<System.Guid> idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPendingOrSolicitedPruebasExterna", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPendingOrSolicitedPruebasExternaResponse")]
        int GetPendingOrSolicitedPruebasExterna(System.Guid idPaciente, System.Nullable<System.Guid> idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPruebaExterna", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPruebaExternaResponse")]
        PruebaExternaDescriptor GetPruebaExterna(int idPruebaExterna);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosPacienteResponse")]
        AvisoDescriptor[] GetAvisosPaciente(System.Guid idTargetAviso);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosPacienteByClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosPacienteByClinicaResponse")]
        AvisoDescriptor[] GetAvisosPacienteByClinica(System.Guid idTargetAviso, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosPacienteCount", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosPacienteCountResponse")]
        int GetAvisosPacienteCount(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosCountByAvisoType", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosCountByAvisoTypeResponse")]
        int GetAvisosCountByAvisoType(System.Guid idClinica, AvisoType avisoType, AvisoState[] listaEstados, System.Nullable<System.DateTime> fecha);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosByAvisoType", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosByAvisoTypeResponse")]
        AvisoDescriptor[] GetAvisosByAvisoType(System.Guid idClinica, AvisoType avisoType, AvisoState[] listaEstados, System.Nullable<System.DateTime> fecha, System.Nullable<int> totalAvisosDevolver);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosCountByTargetType", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosCountByTargetTypeResponse")]
        int GetAvisosCountByTargetType(System.Guid idClinica, TargetType targetType, AvisoState[] listaEstados, System.Nullable<System.DateTime> fecha);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosByTargetType", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosByTargetTypeResponse")]
        AvisoDescriptor[] GetAvisosByTargetType(System.Guid idClinica, TargetType targetType, AvisoState[] listaEstados, System.Nullable<System.DateTime> fecha, System.Nullable<int> totalAvisosDevolver);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAutorrellenoBusquedaPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAutorrellenoBusquedaPacienteResponse")]
        BusquedaPacienteDescriptor[] GetAutorrellenoBusquedaPaciente(string cadenaBuscada, byte numeroResultados);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetBusquedaPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetBusquedaPacienteResponse")]
        PacienteSimpleDescriptor[] GetBusquedaPaciente(string cadenaBuscada, System.Nullable<short> numeroResultados);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetBusquedaPacienteCount", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetBusquedaPacienteCountResponse")]
        int GetBusquedaPacienteCount(string cadenaBuscada, System.Nullable<short> numeroResultados);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetBusquedaPacientePorPagina", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetBusquedaPacientePorPaginaResponse")]
        PacienteSimpleDescriptor[] GetBusquedaPacientePorPagina(string cadenaBuscada, System.Nullable<short> numeroResultados, int pagina, int elementos, TipoBusqueda tipoBusqueda);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdPacientesByNombreApellidos", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdPacientesByNombreApellidosResponse")]
        PacienteDescriptor[] GetIdPacientesByNombreApellidos(string nombre, string apellidos);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosPruebasObservacionesByIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosPruebasObservacionesByIdPacienteResponse")]
        string GetAvisosPruebasObservacionesByIdPaciente(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistClinicaProfesionalAndHorario", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistClinicaProfesionalAndHorarioResponse")]
        bool ExistClinicaProfesionalAndHorario(System.Guid idProfesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetLastNumeroHistorial", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetLastNumeroHistorialResponse")]
        string GetLastNumeroHistorial(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNextNumeroHistorial", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNextNumeroHistorialResponse")]
        string GetNextNumeroHistorial(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistsNumerohistorial", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistsNumerohistorialResponse")]
        bool ExistsNumerohistorial(string numeroHistorial, System.Nullable<System.Guid> idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistPatientName", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/ExistPatientNameResponse")]
        bool ExistPatientName(string nombre, string apellidos, System.Nullable<System.Guid> idPaciente, System.DateTime fechaNacimiento);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosPatientCount", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosPatientCountResponse")]
        int GetAvisosPatientCount(System.Guid idClinica, AvisoState[] listaEstados, System.Nullable<System.DateTime> fecha);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosClinicCount", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosClinicCountResponse")]
        int GetAvisosClinicCount(System.Guid idClinica, AvisoState[] listaEstados, System.Nullable<System.DateTime> fecha);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosProffesionalCount", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosProffesionalCountResponse")]
        int GetAvisosProffesionalCount(System.Guid idClinica, System.Guid idProfesional, AvisoState[] listaEstados, System.Nullable<System.DateTime> fecha);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDientesEnOdontrograma", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetDientesEnOdontrogramaResponse")]
        int[] GetDientesEnOdontrograma(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="GetListaPacientes", ReplyAction="GetListaPacientesResponse")]
        PacientePredictivoDescriptor[] GetListaPacientes();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateEstadoPruebaExterna", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/UpdateEstadoPruebaExternaResponse")]
        bool UpdateEstadoPruebaExterna(int idPruebaExterna, PruebaExternaState estado, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetDientesEnOdontrograma", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetDientesEnOdontrogramaResponse")]
        bool SetDientesEnOdontrograma(System.Guid idPaciente, int[] dientesEnOdontrograma);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetDientesStringEnOdontrograma", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetDientesStringEnOdontrogramaResponse")]
        bool SetDientesStringEnOdontrograma(System.Guid idPaciente, string dientesEnOdontrograma);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFilesByImageDate", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFilesByImageDateResponse")]
        FicheroDescriptor[] GetFilesByImageDate(System.Guid idPaciente, System.DateTime fechaInicio, System.DateTime fechaFin, string[] extensions, bool isEmptyByteArray);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNombresPacientesBystringArrayIds", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNombresPacientesBystringArrayIdsResponse")]
        string[] GetNombresPacientesBystringArrayIds(string[] idsPacientes);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetLastIdsFicherosByIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetLastIdsFicherosByIdPacienteResponse")]
        FicheroSimpleDescriptor[] GetLastIdsFicherosByIdPaciente(System.Guid idPaciente, System.Nullable<int> taken);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/HasFotoPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/HasFotoPacienteResponse")]
        bool HasFotoPaciente(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFotoPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFotoPacienteResponse")]
        byte[] GetFotoPaciente(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPassSalud20ByIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPassSalud20ByIdPacienteResponse")]
        string GetPassSalud20ByIdPaciente(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPendientesCountByIdPacienteIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPendientesCountByIdPacienteIdClinicaResponse")]
        int GetPendientesCountByIdPacienteIdClinica(System.Guid idPaciente, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/HasPendientesByIdPacienteIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/HasPendientesByIdPacienteIdClinicaResponse")]
        bool HasPendientesByIdPacienteIdClinica(System.Guid idPaciente, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPestaniaPendientesByIdPacienteIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPestaniaPendientesByIdPacienteIdClinicaResponse")]
        PestaniaPendienteDescriptor[] GetPestaniaPendientesByIdPacienteIdClinica(System.Guid idPaciente, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFilesByIdCarpeta", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetFilesByIdCarpetaResponse")]
        FicheroDescriptor[] GetFilesByIdCarpeta(int idCarpeta, string[] extensions, bool isEmptyByteArray);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCarpetasAlmacenFicheroDescriptorByIdPacienteIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCarpetasAlmacenFicheroDescriptorByIdPacienteIdClinicaResponse")]
        CarpetaAlmacenFicherosDescriptor[] GetCarpetasAlmacenFicheroDescriptorByIdPacienteIdClinica(System.Guid idPaciente, System.Nullable<System.Guid> idClinica, TipoCarpetaType[] listaTiposDevueltos);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetBlocHistoricoByIdPacienteIdPieza", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetBlocHistoricoByIdPacienteIdPiezaResponse")]
        BlocHistoricoDescriptor GetBlocHistoricoByIdPacienteIdPieza(System.Guid idPaciente, int idPieza, string resourcePieza, string resourceArcada, string resourceCuadrante, string resourceSextante);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNumeroTarjetaConfianzaDentalByIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNumeroTarjetaConfianzaDentalByIdPacienteResponse")]
        string GetNumeroTarjetaConfianzaDentalByIdPaciente(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCodigoConfianzaDentalByIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetCodigoConfianzaDentalByIdPacienteResponse")]
        string GetCodigoConfianzaDentalByIdPaciente(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetBlocHistoricoByIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetBlocHistoricoByIdPacienteResponse")]
        BlocHistoricoDescriptor GetBlocHistoricoByIdPaciente(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPatientFastListByIdPatientList", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPatientFastListByIdPatientListResponse")]
        PacienteFastDescriptor[] GetPatientFastListByIdPatientList(System.Guid[] idPatientsList);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdProfesionalParaCuestionario", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdProfesionalParaCuestionarioResponse")]
        System.Nullable<System.Guid> GetIdProfesionalParaCuestionario(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPacientes", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPacientesResponse")]
        PacienteDescriptor[] GetPacientes();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetReferidorById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetReferidorByIdResponse")]
        ReferidorDescriptor GetReferidorById(System.Guid idReferidor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetReferidores", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetReferidoresResponse")]
        ReferidorDescriptor[] GetReferidores();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPacientesByIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPacientesByIdClinicaResponse")]
        PacienteDescriptor[] GetPacientesByIdClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPacienteById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPacienteByIdResponse")]
        PacienteDescriptor GetPacienteById(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPacienteSimpleById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPacienteSimpleByIdResponse")]
        PacienteSimpleDescriptor GetPacienteSimpleById(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPacientesByProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPacientesByProfesionalResponse")]
        PacienteDescriptor[] GetPacientesByProfesional(System.Guid idProfesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPacienteByAviso", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPacienteByAvisoResponse")]
        PacienteDescriptor GetPacienteByAviso(System.Guid idAviso);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetColoresUtilizados", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetColoresUtilizadosResponse")]
        string[] GetColoresUtilizados(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProfesionalColor", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProfesionalColorResponse")]
        string GetProfesionalColor(System.Guid idClinica, System.Guid idProfesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetRolByIdJerarquia", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetRolByIdJerarquiaResponse")]
        System.Nullable<int> GetRolByIdJerarquia(byte idJerarquia);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetJerarquiaByIdRol", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetJerarquiaByIdRolResponse")]
        System.Nullable<byte> GetJerarquiaByIdRol(int idRol);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPerfilesProfesionalesClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPerfilesProfesionalesClinicaResponse")]
        PerfilProfesionalClinicaDescriptor[] GetPerfilesProfesionalesClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdProfesionalByIdMembership", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdProfesionalByIdMembershipResponse")]
        System.Guid[] GetIdProfesionalByIdMembership(System.Guid idMembership);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdProfesionalByIdMembershipAndIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIdProfesionalByIdMembershipAndIdClinicaResponse")]
        System.Guid GetIdProfesionalByIdMembershipAndIdClinica(System.Guid idMembership, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProfesionalesEnAgenda", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProfesionalesEnAgendaResponse")]
        ProfesionalDescriptor[] GetProfesionalesEnAgenda(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPerfilesProfesionalesClinicaActivosEnAgenda", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPerfilesProfesionalesClinicaActivosEnAgendaResponse")]
        PerfilProfesionalClinicaDescriptor[] GetPerfilesProfesionalesClinicaActivosEnAgenda(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteClinicaProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeleteClinicaProfesionalResponse")]
        bool DeleteClinicaProfesional(System.Guid idProfesional, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeletePerfilProfesionalClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/DeletePerfilProfesionalClinicaResponse")]
        bool DeletePerfilProfesionalClinica(System.Guid idProfesional, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetFotoPacienteByByteArray", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetFotoPacienteByByteArrayResponse")]
        bool SetFotoPacienteByByteArray(System.Guid idPaciente, byte[] foto);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetFotoPacienteByIdFichero", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetFotoPacienteByIdFicheroResponse")]
        bool SetFotoPacienteByIdFichero(System.Guid idPaciente, int idFichero);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPasswordSalud20ToPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPasswordSalud20ToPacienteResponse")]
        bool SetPasswordSalud20ToPaciente(System.Guid idPaciente, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetCodigoAndNumeroTarjetaConfianzaDentalToIdPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetCodigoAndNumeroTarjetaConfianzaDentalToIdPacienteResponse")]
        bool SetCodigoAndNumeroTarjetaConfianzaDentalToIdPaciente(System.Guid idPaciente, string codigoConfianzaDental, string numeroTarjetaConfianzaDental);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetAnotacionHistoria", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetAnotacionHistoriaResponse")]
        bool SetAnotacionHistoria(AnotacionHistoriaDescriptor anotacionHistoriaDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetIngresosForImport", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetIngresosForImportResponse")]
        bool SetIngresosForImport(CobroDescriptor[] listaCobros, string rutaLog);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPacientesAndIngresosForImport", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPacientesAndIngresosForImportResponse")]
        bool SetPacientesAndIngresosForImport(PacienteDescriptor[] listaPacientes, CobroDescriptor[] listaCobros, string rutaLog);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPacientesImportacionByIdClincia", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPacientesImportacionByIdClinciaResponse")]
        PacienteImportacionDescriptor[] GetPacientesImportacionByIdClincia(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPacienteByNumeroHistorial", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPacienteByNumeroHistorialResponse")]
        PacienteDescriptor GetPacienteByNumeroHistorial(string numeroHistorial);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPatientsFromGiocondaByHistoriaNombreApellidos", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPatientsFromGiocondaByHistoriaNombreApellidosResponse")]
        System.Collections.Generic.Dictionary<PacienteDescriptor, System.Nullable<int>> GetPatientsFromGiocondaByHistoriaNombreApellidos(string historial, string nombre, string apellidos);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosProffesionalAnterioresCount", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosProffesionalAnterioresCountResponse")]
        int GetAvisosProffesionalAnterioresCount(System.Guid idClinica, System.Guid idProfesional, AvisoState[] listaEstados, System.DateTime fechaHasta);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosClinicAnterioresCount", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosClinicAnterioresCountResponse")]
        int GetAvisosClinicAnterioresCount(System.Guid idClinica, AvisoState[] listaEstados, System.DateTime fechaHasta);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosAnterioresPatientCount", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetAvisosAnterioresPatientCountResponse")]
        int GetAvisosAnterioresPatientCount(System.Guid idClinica, AvisoState[] listaEstados, System.DateTime fechaHasta);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetReferidor", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetReferidorResponse")]
        bool SetReferidor(ReferidorDescriptor referidorDescriptor);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPacienteFromGioconda", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPacienteFromGiocondaResponse")]
        ReturnSaveGiocondaPatientDescriptor SetPacienteFromGioconda(PacienteDescriptor paciente, string nombrePlan, string observacionesPlan, string nombreCarpeta, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPacienteResponse")]
        bool SetPaciente(PacienteDescriptor paciente, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPruebaExterna", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPruebaExternaResponse")]
        int SetPruebaExterna(PruebaExternaDescriptor pruebaExterna, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetHorariosAccesoProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetHorariosAccesoProfesionalResponse")]
        bool SetHorariosAccesoProfesional(string horario, System.Guid idProfesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetBlockDay", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetBlockDayResponse")]
        bool SetBlockDay(System.DateTime dayToBlock, System.Nullable<System.Guid> idProfesional, System.Guid idClinica, string anotaciones);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetIpsAccesoProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetIpsAccesoProfesionalResponse")]
        bool SetIpsAccesoProfesional(string[] listaIps, System.Guid idProfesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetProfesionalResponse")]
        bool SetProfesional(ProfesionalDescriptor profesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetClinicaProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetClinicaProfesionalResponse")]
        bool SetClinicaProfesional(ClinicaProfesionalDescriptor clinicaProfesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetClinicasProfesionales", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetClinicasProfesionalesResponse")]
        bool SetClinicasProfesionales(ClinicaProfesionalDescriptor[] clinicasProfesionales);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPerfilProfesionalClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPerfilProfesionalClinicaResponse")]
        bool SetPerfilProfesionalClinica(PerfilProfesionalClinicaDescriptor perfilProfesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPassToGerenteBloqueado", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetPassToGerenteBloqueadoResponse")]
        bool SetPassToGerenteBloqueado(string newEncryptedPassword, System.Guid idMembership);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetEstadoProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetEstadoProfesionalResponse")]
        bool SetEstadoProfesional(System.Guid idProfesional, System.Guid idClinica, ProfesionalState estado);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetOrdenClinicaProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetOrdenClinicaProfesionalResponse")]
        bool SetOrdenClinicaProfesional(System.Guid idProfesional, System.Guid idClinica, byte orden);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetHorariosAccesoProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetHorariosAccesoProfesionalResponse")]
        string GetHorariosAccesoProfesional(System.Guid idProfesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIpsAccesoProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetIpsAccesoProfesionalResponse")]
        string[] GetIpsAccesoProfesional(System.Guid idProfesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetUserNameBlockedManager", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetUserNameBlockedManagerResponse")]
        BlockedUserDescriptor[] GetUserNameBlockedManager();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetRigthsByIdProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetRigthsByIdProfesionalResponse")]
        byte[] GetRigthsByIdProfesional(System.Guid idProfesional, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNivelJerarquiaRolByIdProfesionalIdClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetNivelJerarquiaRolByIdProfesionalIdClinicaResponse")]
        byte GetNivelJerarquiaRolByIdProfesionalIdClinica(System.Guid idProfesional, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetRoles", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetRolesResponse")]
        RolDescriptor[] GetRoles();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetRigthsByIdProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetRigthsByIdProfesionalResponse")]
        bool SetRigthsByIdProfesional(System.Guid idProfesional, System.Guid idClinica, byte[] rigths);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetRigthsRolByIdJerarquia", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetRigthsRolByIdJerarquiaResponse")]
        bool SetRigthsRolByIdJerarquia(byte idJerarquia, byte[] rigths);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetRigthsRol", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/SetRigthsRolResponse")]
        bool SetRigthsRol(int idRol, byte[] rigths);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/EsPacientedeProfesional", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/EsPacientedeProfesionalResponse")]
        bool EsPacientedeProfesional(System.Guid idPaciente, System.Guid idProfesional);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProfesionalById", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProfesionalByIdResponse")]
        ProfesionalDescriptor GetProfesionalById(System.Guid idProfesional, System.Nullable<System.Guid> idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProfesionalesNegocio", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProfesionalesNegocioResponse")]
        ProfesionalDescriptor[] GetProfesionalesNegocio();
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProfesionalesByClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProfesionalesByClinicaResponse")]
        ProfesionalDescriptor[] GetProfesionalesByClinica(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProfesionalesByClinicaExceptUsuarioComun", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProfesionalesByClinicaExceptUsuarioComunResponse")]
        ProfesionalDescriptor[] GetProfesionalesByClinicaExceptUsuarioComun(System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProfesionalesImportarByClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProfesionalesImportarByClinicaResponse")]
        ProfesionalDescriptor[] GetProfesionalesImportarByClinica(System.Guid idClinicaDesdeImportar, System.Guid idClinicaDondeImportar);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProfesionalesByPaciente", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetProfesionalesByPacienteResponse")]
        ProfesionalDescriptor[] GetProfesionalesByPaciente(System.Guid idPaciente);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPerfilProfesionalClinica", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/GetPerfilProfesionalClinicaResponse")]
        PerfilProfesionalClinicaDescriptor GetPerfilProfesionalClinica(System.Guid idProfesional, System.Guid idClinica);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/IsColorSelected", ReplyAction="urn:Gestiona.Panacea.Pellalin.com/GestionaClinicService/IsColorSelectedResponse")]
        bool IsColorSelected(System.Guid idProfesional, System.Guid idClinica, string selectedColor);
    }
}

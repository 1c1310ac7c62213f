namespace Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GestionaClinicServiceClient : System.ServiceModel.ClientBase<GestionaClinicService>, GestionaClinicService {
        
        public GestionaClinicServiceClient() {
        }
        
        public GestionaClinicServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public GestionaClinicServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GestionaClinicServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GestionaClinicServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public RemitenteDescriptor[] GetRemitentesSinVerificarByNegocio() {
            return base.Channel.GetRemitentesSinVerificarByNegocio();
        }
        
        public RemitenteDescriptor[] GetRemitentesSinVerificarByIdClinica(System.Guid idClinica) {
            return base.Channel.GetRemitentesSinVerificarByIdClinica(idClinica);
        }
        
        public RemitenteDescriptor GetRemitenteActivoByIdClinica(System.Guid idClinica) {
            return base.Channel.GetRemitenteActivoByIdClinica(idClinica);
        }
        
        public bool SetRemitente(RemitenteDescriptor remitenteDescriptor) {
            return base.Channel.SetRemitente(remitenteDescriptor);
        }
        
        public System.Nullable<float> GetImportSendSMS(string remitente, string textoSMS, System.Guid[] idsPacientes, ResultadoTablaDescriptor resultados) {
            return base.Channel.GetImportSendSMS(remitente, textoSMS, idsPacientes, resultados);
        }
        
        public bool IsCreatedPatientInClinica(System.Guid idPaciente, System.Guid idClinica) {
            return base.Channel.IsCreatedPatientInClinica(idPaciente, idClinica);
        }
        
        public bool IsPossibleCreateClinics() {
            return base.Channel.IsPossibleCreateClinics();
        }
        
        public System.Nullable<bool> IsClinicConfianzaDental(System.Guid idClinica) {
            return base.Channel.IsClinicConfianzaDental(idClinica);
        }
        
        public bool IsContractedModule(System.Guid idClinica, ModuloType moduloType) {
            return base.Channel.IsContractedModule(idClinica, moduloType);
        }
        
        public void SimpleContractModule(System.Guid idClinica, ModuloType moduloType, System.Nullable<System.TimeSpan> duracionContrato) {
            base.Channel.SimpleContractModule(idClinica, moduloType, duracionContrato);
        }
        
        public void ContractModule(System.Guid idClinica, ModuloType moduloType, System.Nullable<System.TimeSpan> duracionContrato, DatoModuloClinicaDescriptor[] datosModuloClinicaDescriptor) {
            base.Channel.ContractModule(idClinica, moduloType, duracionContrato, datosModuloClinicaDescriptor);
        }
        
        public void SetContractModuleData(System.Guid idClinica, ModuloType moduloType, DatoModuloClinicaDescriptor datoModuloClinicaDescriptor) {
            base.Channel.SetContractModuleData(idClinica, moduloType, datoModuloClinicaDescriptor);
        }
        
        public DatoModuloClinicaDescriptor GetContractModuleData(System.Guid idClinica, ModuloType moduloType, ModuloDatoType moduloDatoType) {
            return base.Channel.GetContractModuleData(idClinica, moduloType, moduloDatoType);
        }
        
        public int[] SendSMSToPatientIds(System.Guid[] patientIds, string textoSMS, string remitente, double costeSms, int maxChars, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora, ResultadoTablaDescriptor resultados) {
            return base.Channel.SendSMSToPatientIds(patientIds, textoSMS, remitente, costeSms, maxChars, idProfesionalEjecutor, idClinicaEjecutora, resultados);
        }
        
        public bool SetEnvio(EnvioDescriptor envioDescriptor) {
            return base.Channel.SetEnvio(envioDescriptor);
        }
        
        public string GetImporteSMSConsumidoEntreFechas(System.Guid idClinica, System.DateTime fechaInicio, System.DateTime fechaFin) {
            return base.Channel.GetImporteSMSConsumidoEntreFechas(idClinica, fechaInicio, fechaFin);
        }
        
        public string GetTextoUltimoMensajeEnviado(System.Guid idClinica) {
            return base.Channel.GetTextoUltimoMensajeEnviado(idClinica);
        }
        
        public bool CuestionarioExiste(System.Guid idClinica, System.Guid idPaciente) {
            return base.Channel.CuestionarioExiste(idClinica, idPaciente);
        }
        
        public bool DeleteTratamientoInCita(System.Guid idCita, int idDetalle) {
            return base.Channel.DeleteTratamientoInCita(idCita, idDetalle);
        }
        
        public void DeleteCitaById(System.Guid idCita) {
            base.Channel.DeleteCitaById(idCita);
        }
        
        public bool SetClienteGestiona(ClienteGestionaDescriptor clienteGestiona) {
            return base.Channel.SetClienteGestiona(clienteGestiona);
        }
        
        public bool SetCodigoAcceso(CodigoAccesoDescriptor codigoAcceso) {
            return base.Channel.SetCodigoAcceso(codigoAcceso);
        }
        
        public FicheroDescriptor GetGioByIdPaciente(System.Guid idPaciente) {
            return base.Channel.GetGioByIdPaciente(idPaciente);
        }
        
        public bool CreateRecursivelyCarpetaByid(int idCarpetaToCopy, int idPadreWhereToCopy) {
            return base.Channel.CreateRecursivelyCarpetaByid(idCarpetaToCopy, idPadreWhereToCopy);
        }
        
        public bool CopyImagesFromAlbumToAlbum(int originAlbum, int endAlbum) {
            return base.Channel.CopyImagesFromAlbumToAlbum(originAlbum, endAlbum);
        }
        
        public bool DeleteRecursivelyCarpetaById(int idCarpetaAlmacenFicheros) {
            return base.Channel.DeleteRecursivelyCarpetaById(idCarpetaAlmacenFicheros);
        }
        
        public int[] GetCarpetaByIdPropietarioTipoCarpetaNombre(System.Nullable<System.Guid> idPropietarioCarpeta, System.Nullable<TipoCarpetaType> carpetaType, System.Nullable<bool> esPublica, string nombreCarpeta) {
            return base.Channel.GetCarpetaByIdPropietarioTipoCarpetaNombre(idPropietarioCarpeta, carpetaType, esPublica, nombreCarpeta);
        }
        
        public byte[] GetImagePreviewByIdFichero(int idFichero, long maxBytesImagePreviewLength) {
            return base.Channel.GetImagePreviewByIdFichero(idFichero, maxBytesImagePreviewLength);
        }
        
        public CarpetaAlmacenFicherosDescriptor GetAlbumById(int idAlbum) {
            return base.Channel.GetAlbumById(idAlbum);
        }
        
        public int GetImagenesInAlbumByIdAlbum(int idAlbum) {
            return base.Channel.GetImagenesInAlbumByIdAlbum(idAlbum);
        }
        
        public int GetSubAlbumesByIdAlbum(int idAlbum) {
            return base.Channel.GetSubAlbumesByIdAlbum(idAlbum);
        }
        
        public CarpetaAlmacenFicherosDescriptor[] GetSubAlbumesDescriptorByIdAlbum(int idAlbum) {
            return base.Channel.GetSubAlbumesDescriptorByIdAlbum(idAlbum);
        }
        
        public bool SetListado(ListadoDescriptor listadoDescriptor) {
            return base.Channel.SetListado(listadoDescriptor);
        }
        
        public ResultadoTablaDescriptor GetTablesData(string type, int page, string order, bool isDescendingOrder, int resultsPerPage, Filter[] filters, string[] selectedColumns, System.Guid[] listaIdsPaciente, bool respectSelectedColumns) {
            return base.Channel.GetTablesData(type, page, order, isDescendingOrder, resultsPerPage, filters, selectedColumns, listaIdsPaciente, respectSelectedColumns);
        }
        
        public ListadoDescriptor[] GetListadoDescriptorByDefault(System.Guid idProfesional, ListadoType listadoType) {
            return base.Channel.GetListadoDescriptorByDefault(idProfesional, listadoType);
        }
        
        public bool DeleteListado(ListadoType listadoType, System.Guid idProfesional, string nombreBusqueda) {
            return base.Channel.DeleteListado(listadoType, idProfesional, nombreBusqueda);
        }
        
        public BalancesResumenDescriptor[] GetBalancesResumen(System.Nullable<System.Guid> idClinica, string formaPago, System.DateTime fechaDesde, System.DateTime fechaHasta, string estadoIngresoGasto) {
            return base.Channel.GetBalancesResumen(idClinica, formaPago, fechaDesde, fechaHasta, estadoIngresoGasto);
        }
        
        public PresupuestosResumenDescriptor[] GetPresupuestosResumen(System.Nullable<System.Guid> idClinica, System.Nullable<System.Guid> idCreador, System.DateTime fechaDesde, System.DateTime fechaHasta, System.Nullable<int> numero, string estadoPresupuesto, System.Nullable<System.Guid> idComercial) {
            return base.Channel.GetPresupuestosResumen(idClinica, idCreador, fechaDesde, fechaHasta, numero, estadoPresupuesto, idComercial);
        }
        
        public ClinicaSaldoDescriptor[] GetDeuda(System.DateTime fechaDesde, System.DateTime fechaHasta, decimal saldoDesde, decimal saldoHasta) {
            return base.Channel.GetDeuda(fechaDesde, fechaHasta, saldoDesde, saldoHasta);
        }
        
        public ClinicaProveedorDescriptor[] GetProveedoresResumen(System.Nullable<System.Guid> idClinica, System.Nullable<int> idProveedor, System.DateTime fechaHasta, System.DateTime fechaDesde, string tipoPrueba, string estado) {
            return base.Channel.GetProveedoresResumen(idClinica, idProveedor, fechaHasta, fechaDesde, tipoPrueba, estado);
        }
        
        public AgendaResumenDescriptor[] GetAgendaResumen(System.Nullable<System.Guid> idClinica, System.DateTime fechaDesde, System.DateTime fechaHasta, string estado) {
            return base.Channel.GetAgendaResumen(idClinica, fechaDesde, fechaHasta, estado);
        }
        
        public NotificacionesResumenDescriptor[] GetNotificacionesResumen(System.Nullable<System.Guid> idClinica, System.Nullable<System.Guid> idCreador, System.DateTime fechaDesde, System.DateTime fechaHasta, string tipoNotoficacion, string estadoNotoficacion) {
            return base.Channel.GetNotificacionesResumen(idClinica, idCreador, fechaDesde, fechaHasta, tipoNotoficacion, estadoNotoficacion);
        }
        
        public AseguradorasResumenDescriptor[] GetAseguradorasResumen(System.Nullable<System.Guid> idClinica, System.Nullable<int> idAseguradora, System.DateTime fechaDesde, System.DateTime fechaHasta, System.DateTime fechaIngresoDesde, System.DateTime fechaIngresoHasta) {
            return base.Channel.GetAseguradorasResumen(idClinica, idAseguradora, fechaDesde, fechaHasta, fechaIngresoDesde, fechaIngresoHasta);
        }
        
        public FacturaResumenDescriptor[] GetFacturasResumen(System.Nullable<System.Guid> idClinica, string nombreCliente, System.DateTime fechaDesde, System.DateTime fechaHasta, decimal importeDesde, decimal importeHasta, string numFactura, string prefijoFactura) {
            return base.Channel.GetFacturasResumen(idClinica, nombreCliente, fechaDesde, fechaHasta, importeDesde, importeHasta, numFactura, prefijoFactura);
        }
        
        public IngresosResumenDescriptor[] GetIngresosResumen(System.Nullable<System.Guid> idClinica, System.Nullable<int> idAseguradora, System.DateTime fechaDesde, System.DateTime fechaHasta, string formaPago, string estadoIngreso) {
            return base.Channel.GetIngresosResumen(idClinica, idAseguradora, fechaDesde, fechaHasta, formaPago, estadoIngreso);
        }
        
        public float GetSMSRestantes() {
            return base.Channel.GetSMSRestantes();
        }
        
        public bool DeleteTarifaTratamiento(short idAseguradora, short idTratamiento, System.Guid idClinica) {
            return base.Channel.DeleteTarifaTratamiento(idAseguradora, idTratamiento, idClinica);
        }
        
        public bool ExistEmailInClinica(System.Guid idClinica, string email) {
            return base.Channel.ExistEmailInClinica(idClinica, email);
        }
        
        public bool AddCita(CitaDescriptor cita, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora) {
            return base.Channel.AddCita(cita, idProfesionalEjecutor, idClinicaEjecutora);
        }
        
        public bool SetCitasForImport(CitaDescriptor[] listaCitas, string rutaLog) {
            return base.Channel.SetCitasForImport(listaCitas, rutaLog);
        }
        
        public CitaDescriptorControlDiario[] GetCitasControlDiarioViewByIdClinica(System.Guid idClinica, System.Nullable<System.Guid> idProfesional, System.DateTime fechaInicio, System.DateTime fechaFinal) {
            return base.Channel.GetCitasControlDiarioViewByIdClinica(idClinica, idProfesional, fechaInicio, fechaFinal);
        }
        
        public System.Collections.Generic.Dictionary<System.Guid, string[]> GetHorariosMedicosAgendaByIdClinicaIdProfesional(System.Nullable<System.Guid> idProfesional, System.Guid idClinica) {
            return base.Channel.GetHorariosMedicosAgendaByIdClinicaIdProfesional(idProfesional, idClinica);
        }
        
        public CitaDescriptor[] GetCitasViewByIdClinica(System.Guid idClinica, System.Nullable<System.Guid> idProfesional, System.DateTime fechaInicio, System.DateTime fechaFinal) {
            return base.Channel.GetCitasViewByIdClinica(idClinica, idProfesional, fechaInicio, fechaFinal);
        }
        
        public CitaTemporalDescriptor GetCitaTemporalByIdCita(System.Guid idCita) {
            return base.Channel.GetCitaTemporalByIdCita(idCita);
        }
        
        public CitaTemporalDescriptor GetCitaTemporalByIdCitaAsociada(System.Guid idCitaAsociada) {
            return base.Channel.GetCitaTemporalByIdCitaAsociada(idCitaAsociada);
        }
        
        public CitaTemporalDescriptor[] GetCitasTemporalesByIdClinica(System.Guid idClinica) {
            return base.Channel.GetCitasTemporalesByIdClinica(idClinica);
        }
        
        public ControlDiarioTactilDescriptor GetPantallaTactilControlDiario(System.Guid idClinica, System.Guid idProfesional, System.DateTime fechaInicioCita, System.DateTime fechaFinCita) {
            return base.Channel.GetPantallaTactilControlDiario(idClinica, idProfesional, fechaInicioCita, fechaFinCita);
        }
        
        public PantallaTactilSalaEsperaDescriptor[] GetPantallaTactilSalaEspera(System.Guid idClinica, System.DateTime fechaInicio, System.DateTime fechaFin) {
            return base.Channel.GetPantallaTactilSalaEspera(idClinica, fechaInicio, fechaFin);
        }
        
        public string GetNombreProfesionalCreadorCita(System.Guid idCita) {
            return base.Channel.GetNombreProfesionalCreadorCita(idCita);
        }
        
        public CitaDescriptor[] GetCitas() {
            return base.Channel.GetCitas();
        }
        
        public CitaDescriptor GetCitaById(System.Guid idCita) {
            return base.Channel.GetCitaById(idCita);
        }
        
        public CitaDescriptor[] GetCitasById(System.Guid[] idCita) {
            return base.Channel.GetCitasById(idCita);
        }
        
        public CitaDescriptor[] GetCitasByIdClinica(System.Guid idClinica, System.Nullable<System.Guid> idProfesional, System.Nullable<System.Guid> idPaciente, System.DateTime fechaInicio, System.DateTime fechaFinal) {
            return base.Channel.GetCitasByIdClinica(idClinica, idProfesional, idPaciente, fechaInicio, fechaFinal);
        }
        
        public CitaDescriptorControlDiario[] GetCitasControlDiarioByIdClinica(System.Guid idClinica, System.Nullable<System.Guid> idProfesional, System.Nullable<System.Guid> idPaciente, System.DateTime fechaInicio, System.DateTime fechaFinal) {
            return base.Channel.GetCitasControlDiarioByIdClinica(idClinica, idProfesional, idPaciente, fechaInicio, fechaFinal);
        }
        
        public CitaDatoPacienteDescriptor GetCitaDatoPaciente(System.Guid idPaciente) {
            return base.Channel.GetCitaDatoPaciente(idPaciente);
        }
        
        public CitaDatoProfesionalDescriptor GetCitaDatoProfesional(System.Guid idProfesional) {
            return base.Channel.GetCitaDatoProfesional(idProfesional);
        }
        
        public DatoCitaPrimeraVisitaDescriptor GetCitaDatoPrimeraVisita(System.Guid idCita) {
            return base.Channel.GetCitaDatoPrimeraVisita(idCita);
        }
        
        public CitaDescriptor[] GetCitasByIdClinicaIdPaciente(System.Guid idClinica, System.Nullable<System.Guid> idPaciente) {
            return base.Channel.GetCitasByIdClinicaIdPaciente(idClinica, idPaciente);
        }
        
        public DatoCitaPrimeraVisitaDescriptor GetDatosCitaPrimeraVisita(System.Guid idCita) {
            return base.Channel.GetDatosCitaPrimeraVisita(idCita);
        }
        
        public CitaDescriptor[] GetCitasByIdDetalle(int idDetalle) {
            return base.Channel.GetCitasByIdDetalle(idDetalle);
        }
        
        public bool SetCitaTemporal(CitaTemporalDescriptor citaTemporalDescripor, System.Guid idProfesionalEjecutor) {
            return base.Channel.SetCitaTemporal(citaTemporalDescripor, idProfesionalEjecutor);
        }
        
        public bool SetMotivoAnulacionCita(System.Guid idCita, string motivoAnulacionCita) {
            return base.Channel.SetMotivoAnulacionCita(idCita, motivoAnulacionCita);
        }
        
        public bool UpdateCita(CitaDescriptor cita, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora) {
            return base.Channel.UpdateCita(cita, idProfesionalEjecutor, idClinicaEjecutora);
        }
        
        public bool SetDatosCitaPrimeraVisita(DatoCitaPrimeraVisitaDescriptor primeraVisita) {
            return base.Channel.SetDatosCitaPrimeraVisita(primeraVisita);
        }
        
        public bool SetAnotacionesDia(System.DateTime dia, string anotacionDia, System.Guid idClinica) {
            return base.Channel.SetAnotacionesDia(dia, anotacionDia, idClinica);
        }
        
        public void TestBulkSMS(string remitente, string smsText, string[] phoneNumbers) {
            base.Channel.TestBulkSMS(remitente, smsText, phoneNumbers);
        }
        
        public bool SetDatosEspecificosByIdClinica(DatosEspecificosClinicaDescriptor datosEspecificosClinicaDescriptor, System.Guid idClinica) {
            return base.Channel.SetDatosEspecificosByIdClinica(datosEspecificosClinicaDescriptor, idClinica);
        }
        
        public bool SetClinica(ClinicaDescriptor clinica, SerieFacturacionDescriptor serieFacturacion) {
            return base.Channel.SetClinica(clinica, serieFacturacion);
        }
        
        public bool SetClinic(ClinicaDescriptor clinica) {
            return base.Channel.SetClinic(clinica);
        }
        
        public int SetEmpresa(EmpresaDescriptor empresa) {
            return base.Channel.SetEmpresa(empresa);
        }
        
        public bool SetClinicaAseguradoraMedica(ClinicaDescriptor clinica, AseguradoraMedicaDescriptor aseguradora) {
            return base.Channel.SetClinicaAseguradoraMedica(clinica, aseguradora);
        }
        
        public bool IsAlarmButtonActivated() {
            return base.Channel.IsAlarmButtonActivated();
        }
        
        public FicheroSimpleDescriptor[] GetLastIdsFicherosByNegocio(System.Nullable<int> taken) {
            return base.Channel.GetLastIdsFicherosByNegocio(taken);
        }
        
        public string GetClinicaDato(System.Guid idClinica, DatoType datoType) {
            return base.Channel.GetClinicaDato(idClinica, datoType);
        }
        
        public string GetAnotacionesDia(System.DateTime dia, System.Guid idClinica) {
            return base.Channel.GetAnotacionesDia(dia, idClinica);
        }
        
        public ProductoContratadoType GetVersionContratada() {
            return base.Channel.GetVersionContratada();
        }
        
        public DatosEspecificosClinicaDescriptor GetDatosEspecificosByIdClinica(System.Guid idClinica) {
            return base.Channel.GetDatosEspecificosByIdClinica(idClinica);
        }
        
        public ClinicaDescriptor GetClinicaById(System.Guid idClinica) {
            return base.Channel.GetClinicaById(idClinica);
        }
        
        public ClinicaDescriptor[] GetClinicasByIdNegocio(int idNegocio) {
            return base.Channel.GetClinicasByIdNegocio(idNegocio);
        }
        
        public ClinicaDescriptor[] GetClinicaByIdProfesional(System.Guid idProfesional, System.Nullable<ProfesionalState> estadoProfesional, System.Nullable<ClinicaState> estadoClinica) {
            return base.Channel.GetClinicaByIdProfesional(idProfesional, estadoProfesional, estadoClinica);
        }
        
        public ClinicaDescriptor[] GetClinicaByIdEmpresa(int idEmpresa, System.Nullable<ClinicaState> estadoClinica) {
            return base.Channel.GetClinicaByIdEmpresa(idEmpresa, estadoClinica);
        }
        
        public ClinicaDescriptor[] GetClinicaByIdEmpresaAndIdProfesional(int idEmpresa, System.Nullable<ClinicaState> estadoClinica, System.Guid idProfesional) {
            return base.Channel.GetClinicaByIdEmpresaAndIdProfesional(idEmpresa, estadoClinica, idProfesional);
        }
        
        public ClinicaProfesionalDescriptor GetClinicaProfesional(System.Guid idProfesional, System.Guid idClinica) {
            return base.Channel.GetClinicaProfesional(idProfesional, idClinica);
        }
        
        public ClinicaDescriptor[] GetClinicasProfesional(System.Guid idProfesional, System.Nullable<ClinicaState> estadoClinica) {
            return base.Channel.GetClinicasProfesional(idProfesional, estadoClinica);
        }
        
        public ClinicaProfesionalDescriptor[] GetClinicasProfesionalByIdRolAndIdClinica(System.Guid idClinica, int idRol) {
            return base.Channel.GetClinicasProfesionalByIdRolAndIdClinica(idClinica, idRol);
        }
        
        public string GetRolProfesional(System.Guid idProfesional, System.Guid idClinica) {
            return base.Channel.GetRolProfesional(idProfesional, idClinica);
        }
        
        public string GetCIFByIdClinica(System.Guid idClinica) {
            return base.Channel.GetCIFByIdClinica(idClinica);
        }
        
        public int GetIdEmpresaByProfesionalAndJerarquia(System.Guid idProfesional, byte nivelJerarquia) {
            return base.Channel.GetIdEmpresaByProfesionalAndJerarquia(idProfesional, nivelJerarquia);
        }
        
        public EmpresaDescriptor GetEmpresa(int idEmpresa) {
            return base.Channel.GetEmpresa(idEmpresa);
        }
        
        public ProductoContratadoDescriptor[] GetProductosContratadosByIdClinica(System.Guid idClinica) {
            return base.Channel.GetProductosContratadosByIdClinica(idClinica);
        }
        
        public ProductoContratadoDescriptor[] GetProductosContratadosByIdNegocio(int idNegocio) {
            return base.Channel.GetProductosContratadosByIdNegocio(idNegocio);
        }
        
        public System.Nullable<int> GetIdNegocioByIdClinica(System.Guid idClinica) {
            return base.Channel.GetIdNegocioByIdClinica(idClinica);
        }
        
        public CobroDescriptor[] GetCobrosPacienteByClinica(System.Guid idPaciente, System.Guid idClinica) {
            return base.Channel.GetCobrosPacienteByClinica(idPaciente, idClinica);
        }
        
        public CobroDescriptor GetCobro(int idCobro) {
            return base.Channel.GetCobro(idCobro);
        }
        
        public decimal GetSaldoPrevisto(System.Guid idPaciente, System.Nullable<System.Guid> idClinica) {
            return base.Channel.GetSaldoPrevisto(idPaciente, idClinica);
        }
        
        public decimal GetSaldoReal(System.Guid idPaciente, System.Nullable<System.Guid> idClinica) {
            return base.Channel.GetSaldoReal(idPaciente, idClinica);
        }
        
        public decimal GetDineroACuenta(System.Guid idPaciente, System.Nullable<System.Guid> idClinica) {
            return base.Channel.GetDineroACuenta(idPaciente, idClinica);
        }
        
        public bool SetMoroso(System.Guid idPaciente) {
            return base.Channel.SetMoroso(idPaciente);
        }
        
        public DocumentoCobroDescriptor GetRecibo(int idRecibo) {
            return base.Channel.GetRecibo(idRecibo);
        }
        
        public FacturaDescriptor GetFactura(int contadorSerieFactura, int idEmpresa, string anyoSerieFacturacion, string prefijoSerieFacturacion) {
            return base.Channel.GetFactura(contadorSerieFactura, idEmpresa, anyoSerieFacturacion, prefijoSerieFacturacion);
        }
        
        public FacturaDescriptor GetUltimaFacturaBySerieFacturacion(int idEmpresa, string anyoSerieFacturacion, string prefijoSerieFacturacion) {
            return base.Channel.GetUltimaFacturaBySerieFacturacion(idEmpresa, anyoSerieFacturacion, prefijoSerieFacturacion);
        }
        
        public NotaTratamientoDescriptor GetComprobante(int idComprobante) {
            return base.Channel.GetComprobante(idComprobante);
        }
        
        public PresupuestoDescriptor GetPresupuesto(int idPresupuesto) {
            return base.Channel.GetPresupuesto(idPresupuesto);
        }
        
        public int GetLastContadorSerieFactura(string anyoSerieFacturacion, int idEmpresa, string prefijoSerieFacturacion) {
            return base.Channel.GetLastContadorSerieFactura(anyoSerieFacturacion, idEmpresa, prefijoSerieFacturacion);
        }
        
        public int GetNumeroImpresionesFactura(string anyoSerieFacturacion, int contadorSerieFactura, int idEmpresa, string prefijoSerieFacturacion) {
            return base.Channel.GetNumeroImpresionesFactura(anyoSerieFacturacion, contadorSerieFactura, idEmpresa, prefijoSerieFacturacion);
        }
        
        public decimal GetSumaCobros(int idDetallePlanTratamientoPaciente) {
            return base.Channel.GetSumaCobros(idDetallePlanTratamientoPaciente);
        }
        
        public bool ExisteFactura(string anyoSerieFacturacion, int contadorSerieFactura, int idEmpresa, string prefijoSerieFacturacion) {
            return base.Channel.ExisteFactura(anyoSerieFacturacion, contadorSerieFactura, idEmpresa, prefijoSerieFacturacion);
        }
        
        public bool SetEstadoToIngresosByIdFinanciacion(int idFinanciacion, CobroState cobroState) {
            return base.Channel.SetEstadoToIngresosByIdFinanciacion(idFinanciacion, cobroState);
        }
        
        public bool UpdateDetallePlanTratamiento(DetallePlanTratamientoDescriptor detalle, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora) {
            return base.Channel.UpdateDetallePlanTratamiento(detalle, idProfesionalEjecutor, idClinicaEjecutora);
        }
        
        public bool DeleteFinanciacion(int idFinanciacion) {
            return base.Channel.DeleteFinanciacion(idFinanciacion);
        }
        
        public bool DeleteSerieFacturacionOnCascade(string prefijoSerie, string anioSerie, int idEmpresa) {
            return base.Channel.DeleteSerieFacturacionOnCascade(prefijoSerie, anioSerie, idEmpresa);
        }
        
        public bool DeleteSeriesFacturacion_Clinicas(string prefijoSerie, string anioSerie, int idEmpresa, System.Guid idClinica) {
            return base.Channel.DeleteSeriesFacturacion_Clinicas(prefijoSerie, anioSerie, idEmpresa, idClinica);
        }
        
        public bool DeleteSeriesFacturacion_ClinicasByIdClinica(System.Guid idClinica) {
            return base.Channel.DeleteSeriesFacturacion_ClinicasByIdClinica(idClinica);
        }
        
        public bool DeleteFactura(int contadorSerieFactura, int idEmpresa, string anyoSerieFacturacion, string prefijoSerieFacturacion, System.Guid idProfesionalBorrador, System.Guid idClinicaEjecutora) {
            return base.Channel.DeleteFactura(contadorSerieFactura, idEmpresa, anyoSerieFacturacion, prefijoSerieFacturacion, idProfesionalBorrador, idClinicaEjecutora);
        }
        
        public bool DeletePago(int idCobro, System.Guid idProfesionalBorrador) {
            return base.Channel.DeletePago(idCobro, idProfesionalBorrador);
        }
        
        public bool DeleteRecibo(int idRecibo) {
            return base.Channel.DeleteRecibo(idRecibo);
        }
        
        public bool DeletePresupuesto(int idPresupuesto) {
            return base.Channel.DeletePresupuesto(idPresupuesto);
        }
        
        public bool DeleteComprobante(int idNotaTratamiento) {
            return base.Channel.DeleteComprobante(idNotaTratamiento);
        }
        
        public bool ActivateAlarmButton(bool activate) {
            return base.Channel.ActivateAlarmButton(activate);
        }
        
        public bool SetClinicaDato(System.Guid idClinica, DatoType datoType, string dato) {
            return base.Channel.SetClinicaDato(idClinica, datoType, dato);
        }
        
        public SerieFacturacionDescriptor GetCurrentSerieProfesionalByIdClinicaIdProfesional(System.Guid idClinica, System.Guid idProfesional) {
            return base.Channel.GetCurrentSerieProfesionalByIdClinicaIdProfesional(idClinica, idProfesional);
        }
        
        public SerieFacturacionDescriptor[] GetSeriesLibresAndOwnersByIdProfesionalIdClinica(System.Guid idClinica, System.Nullable<System.Guid> idProfesional) {
            return base.Channel.GetSeriesLibresAndOwnersByIdProfesionalIdClinica(idClinica, idProfesional);
        }
        
        public SerieFacturacionDescriptor[] GetSeriesFacturacionForNegocio(int idEmpresa, System.Nullable<SerieFacturacionState> estado) {
            return base.Channel.GetSeriesFacturacionForNegocio(idEmpresa, estado);
        }
        
        public PestaniaPlanTratamientoDescriptor[] GetPestaniaPlanesTratamiento(System.Guid idPaciente, System.Guid idClinica) {
            return base.Channel.GetPestaniaPlanesTratamiento(idPaciente, idClinica);
        }
        
        public CobroDescriptor[] GetIngresosByFechaAndClinica(System.Guid idClinica, System.DateTime fecha) {
            return base.Channel.GetIngresosByFechaAndClinica(idClinica, fecha);
        }
        
        public bool ExistNumeroReciboEnClinica(int numero, System.Guid idClinica, System.DateTime fechaRecibo, System.Nullable<int> idRecibo) {
            return base.Channel.ExistNumeroReciboEnClinica(numero, idClinica, fechaRecibo, idRecibo);
        }
        
        public int GetNumeroRecibo(System.Guid idClinica, System.DateTime fecha) {
            return base.Channel.GetNumeroRecibo(idClinica, fecha);
        }
        
        public CobroDescriptor GetCobroByIdDocumentoCobro(int idDocumentoCobro) {
            return base.Channel.GetCobroByIdDocumentoCobro(idDocumentoCobro);
        }
        
        public CobroDescriptor[] GetCobrosSinRecibo(System.Guid idClinica, System.Guid idPaciente) {
            return base.Channel.GetCobrosSinRecibo(idClinica, idPaciente);
        }
        
        public bool ExistNumeroPresupuestoEnClinica(int numero, System.Guid idClinica, System.DateTime fechaPresupuesto, System.Nullable<int> idPresupuesto) {
            return base.Channel.ExistNumeroPresupuestoEnClinica(numero, idClinica, fechaPresupuesto, idPresupuesto);
        }
        
        public int GetNumeroPresupuesto(System.Guid idClinica, System.DateTime fecha) {
            return base.Channel.GetNumeroPresupuesto(idClinica, fecha);
        }
        
        public SerieFacturacionDescriptor GetSerieFacturacion(int idEmpresa, string anyo, string prefijo) {
            return base.Channel.GetSerieFacturacion(idEmpresa, anyo, prefijo);
        }
        
        public SerieFacturacionDescriptor GetSerieFacturacionDefaultClinica(int idEmpresa, string anyo, string prefijo, System.Guid idClinica) {
            return base.Channel.GetSerieFacturacionDefaultClinica(idEmpresa, anyo, prefijo, idClinica);
        }
        
        public SerieFacturacionDescriptor[] GetSeriesFacturacion(int idEmpresa, string anyo) {
            return base.Channel.GetSeriesFacturacion(idEmpresa, anyo);
        }
        
        public SerieFacturacionDescriptor[] GetSeriesFacturacionByIdEmpresa(int idEmpresa, System.Nullable<SerieFacturacionState> estado) {
            return base.Channel.GetSeriesFacturacionByIdEmpresa(idEmpresa, estado);
        }
        
        public SerieFacturacionDescriptor[] GetSeriesFacturacionByIdClinica(System.Guid idClinica, bool profesionalSeriesIncluded) {
            return base.Channel.GetSeriesFacturacionByIdClinica(idClinica, profesionalSeriesIncluded);
        }
        
        public DatoFacturacionDescriptor GetDatoFacturacionByIdEmpresa(int idEmpresa) {
            return base.Channel.GetDatoFacturacionByIdEmpresa(idEmpresa);
        }
        
        public DatoFacturacionDescriptor[] GetDatosFacturacionByIdEmpresa(int idEmpresa) {
            return base.Channel.GetDatosFacturacionByIdEmpresa(idEmpresa);
        }
        
        public DatoFacturacionDescriptor GetDatoFacturacionById(int idDatoFacturacion) {
            return base.Channel.GetDatoFacturacionById(idDatoFacturacion);
        }
        
        public DatoFacturacionDescriptor[] GetDatosFacturacionByPaciente(System.Guid idPaciente) {
            return base.Channel.GetDatosFacturacionByPaciente(idPaciente);
        }
        
        public PresupuestoDescriptor[] GetPresupuestos(System.Guid idPaciente, System.Nullable<System.Guid> idClinica) {
            return base.Channel.GetPresupuestos(idPaciente, idClinica);
        }
        
        public NotaTratamientoDescriptor[] GetComprobantes(System.Guid idPaciente, System.Guid idClinica) {
            return base.Channel.GetComprobantes(idPaciente, idClinica);
        }
        
        public PlanTratamientoDescriptor[] GetPlanesTratamiento(System.Guid idPaciente, System.Guid idClinica) {
            return base.Channel.GetPlanesTratamiento(idPaciente, idClinica);
        }
        
        public FacturaDescriptor[] GetFacturas(System.Guid idPaciente) {
            return base.Channel.GetFacturas(idPaciente);
        }
        
        public FacturaDescriptor[] GetFacturasByIdClinica(System.Guid idPaciente, System.Guid idClinica) {
            return base.Channel.GetFacturasByIdClinica(idPaciente, idClinica);
        }
        
        public DocumentoCobroDescriptor[] GetRecibos(System.Guid idPaciente, System.Nullable<System.Guid> idClinica) {
            return base.Channel.GetRecibos(idPaciente, idClinica);
        }
        
        public DetallePlanTratamientoCobrosDescriptor[] GetDetallesPlanTratamientoCobros(System.Guid idPaciente) {
            return base.Channel.GetDetallesPlanTratamientoCobros(idPaciente);
        }
        
        public CobroDescriptor[] GetCobrosPaciente(System.Guid idPaciente) {
            return base.Channel.GetCobrosPaciente(idPaciente);
        }
        
        public bool SetSerieFacturacion_Clinicas(string prefijoSerie, string anioSerie, int idEmpresa, System.Guid idClinica, bool esDefault) {
            return base.Channel.SetSerieFacturacion_Clinicas(prefijoSerie, anioSerie, idEmpresa, idClinica, esDefault);
        }
        
        public bool SetDatoFacturacion(DatoFacturacionDescriptor dato, System.Nullable<int> idEmpresa) {
            return base.Channel.SetDatoFacturacion(dato, idEmpresa);
        }
        
        public int SetPresupuesto(PresupuestoDescriptor presupuesto, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora) {
            return base.Channel.SetPresupuesto(presupuesto, idProfesionalEjecutor, idClinicaEjecutora);
        }
        
        public bool SetComprobante(NotaTratamientoDescriptor comprobante) {
            return base.Channel.SetComprobante(comprobante);
        }
        
        public bool AddFactura(FacturaDescriptor factura) {
            return base.Channel.AddFactura(factura);
        }
        
        public bool SetPlanTratamiento(PlanTratamientoDescriptor planTratamiento) {
            return base.Channel.SetPlanTratamiento(planTratamiento);
        }
        
        public int AddDetallePlanTratamiento(DetallePlanTratamientoDescriptor detalle, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora) {
            return base.Channel.AddDetallePlanTratamiento(detalle, idProfesionalEjecutor, idClinicaEjecutora);
        }
        
        public bool DeleteDetallePlanTratamiento(int idDetallePlanTratamiento) {
            return base.Channel.DeleteDetallePlanTratamiento(idDetallePlanTratamiento);
        }
        
        public bool DeletePlanTratamiento(System.Guid idPlanTratamiento) {
            return base.Channel.DeletePlanTratamiento(idPlanTratamiento);
        }
        
        public bool AddCobroToDocumentoCobro(CobroDescriptor cobro) {
            return base.Channel.AddCobroToDocumentoCobro(cobro);
        }
        
        public bool DeleteCobro(int idCobro, System.Guid idProfesionalBorrador, System.Guid idClinicaEjecutora) {
            return base.Channel.DeleteCobro(idCobro, idProfesionalBorrador, idClinicaEjecutora);
        }
        
        public bool SetPago(CobroDescriptor pago, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora) {
            return base.Channel.SetPago(pago, idProfesionalEjecutor, idClinicaEjecutora);
        }
        
        public bool SetFacturaCobro(int contadorSerieFactura, int idEmpresa, string anyoSerieFactura, string prefijoSerieFactura, int idCobro) {
            return base.Channel.SetFacturaCobro(contadorSerieFactura, idEmpresa, anyoSerieFactura, prefijoSerieFactura, idCobro);
        }
        
        public int SetRecibo(DocumentoCobroDescriptor documentoCobro, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora) {
            return base.Channel.SetRecibo(documentoCobro, idProfesionalEjecutor, idClinicaEjecutora);
        }
        
        public void AddImpresionDocumentoCobro(int idDocumentoCobro) {
            base.Channel.AddImpresionDocumentoCobro(idDocumentoCobro);
        }
        
        public void AddImpresionFactura(int contadorSerieFactura, int idEmpresa, string AnyoSerieFacturacion, string prefijoSerieFacturacion) {
            base.Channel.AddImpresionFactura(contadorSerieFactura, idEmpresa, AnyoSerieFacturacion, prefijoSerieFacturacion);
        }
        
        public bool DeleteNotaTratamientoDetalle(int idNotaTratamientoDetalle) {
            return base.Channel.DeleteNotaTratamientoDetalle(idNotaTratamientoDetalle);
        }
        
        public void AddImpresionNotaTratamiento(int idNotaTratamiento) {
            base.Channel.AddImpresionNotaTratamiento(idNotaTratamiento);
        }
        
        public bool SetFactura(FacturaDescriptor factura) {
            return base.Channel.SetFactura(factura);
        }
        
        public string GetNombreCuenta(System.Guid idCuenta) {
            return base.Channel.GetNombreCuenta(idCuenta);
        }
        
        public PlanTratamientoDescriptor[] GetPlanesFinanciadosByIdPaciente(System.Guid idPaciente, System.Guid idClinica) {
            return base.Channel.GetPlanesFinanciadosByIdPaciente(idPaciente, idClinica);
        }
        
        public FinanciacionDescriptor GetFinanciacionById(int idFinanciacion) {
            return base.Channel.GetFinanciacionById(idFinanciacion);
        }
        
        public FinanciacionSimpleDescriptor[] GetFinanciacionesByIdPlan(System.Guid idPlanTratamiento) {
            return base.Channel.GetFinanciacionesByIdPlan(idPlanTratamiento);
        }
        
        public FinancieraDescriptor[] GetFinancieras() {
            return base.Channel.GetFinancieras();
        }
        
        public IngresosGeneralesDescriptor[] GetIngresosGenerales(System.Guid idClinica, System.DateTime fechaInicio, System.DateTime fechaFin) {
            return base.Channel.GetIngresosGenerales(idClinica, fechaInicio, fechaFin);
        }
        
        public System.Collections.Generic.Dictionary<PlanTratamientoDatosEconomicosDescriptor, TratamientoDatosEconomicosDescriptor[]> GetTratamientosNoAbonadosDatosEconomicos(System.Guid idClinica, System.Guid idPaciente) {
            return base.Channel.GetTratamientosNoAbonadosDatosEconomicos(idClinica, idPaciente);
        }
        
        public CobroDescriptorGet[] GetCobrosPacienteByClinicaFullFast(System.Guid idPaciente, System.Guid idClinica) {
            return base.Channel.GetCobrosPacienteByClinicaFullFast(idPaciente, idClinica);
        }
        
        public PresupuestoDescriptor GetAgroupedPresupuesto(int idPresupuesto) {
            return base.Channel.GetAgroupedPresupuesto(idPresupuesto);
        }
        
        public GastoDescriptor[] GetGastos(System.Nullable<System.Guid> idClinica, System.DateTime fechaInicio, System.DateTime fechaFin) {
            return base.Channel.GetGastos(idClinica, fechaInicio, fechaFin);
        }
        
        public GastoDescriptor GetGasto(System.Guid idGasto) {
            return base.Channel.GetGasto(idGasto);
        }
        
        public int SetCierreCajaClinica(CierreCajaClinicaDescriptor cierreCajaClinicaDescriptor) {
            return base.Channel.SetCierreCajaClinica(cierreCajaClinicaDescriptor);
        }
        
        public CierreCajaClinicaDescriptor GetCierreCajaClinicaDescriptorById(int idCaja) {
            return base.Channel.GetCierreCajaClinicaDescriptorById(idCaja);
        }
        
        public CierreCajaClinicaDescriptor GetCierreCajaClinicaDescriptorByFechaInicio(System.DateTime fechaInicio, System.Nullable<System.DateTime> fechaFin, System.Guid idClinica) {
            return base.Channel.GetCierreCajaClinicaDescriptorByFechaInicio(fechaInicio, fechaFin, idClinica);
        }
        
        public bool DeleteCierreCaja(int idCaja) {
            return base.Channel.DeleteCierreCaja(idCaja);
        }
        
        public bool AddAviso(AvisoDescriptor aviso, System.Nullable<System.Guid> idProfesional, System.Nullable<System.Guid> idPaciente, System.Nullable<System.Guid> idClinica, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora) {
            return base.Channel.AddAviso(aviso, idProfesional, idPaciente, idClinica, idProfesionalEjecutor, idClinicaEjecutora);
        }
        
        public bool SetNotificacion(AvisoDescriptor aviso, System.Guid idTarget, TargetType tipoTarget) {
            return base.Channel.SetNotificacion(aviso, idTarget, tipoTarget);
        }
        
        public System.Guid GetIdTargetByIdAndTargetType(System.Guid idDestinatario, TargetType tipoTarget) {
            return base.Channel.GetIdTargetByIdAndTargetType(idDestinatario, tipoTarget);
        }
        
        public System.Guid GetIdProfesionalByIdAviso(System.Guid idAviso) {
            return base.Channel.GetIdProfesionalByIdAviso(idAviso);
        }
        
        public AvisoDescriptor GetAvisoById(System.Guid idAviso) {
            return base.Channel.GetAvisoById(idAviso);
        }
        
        public TargetType GetTargetTypeByIdAviso(System.Guid idAviso) {
            return base.Channel.GetTargetTypeByIdAviso(idAviso);
        }
        
        public AvisoDescriptor[] GetAvisos(System.Nullable<System.DateTime> fechaAviso, System.Nullable<TargetType> tipoTarget, System.Nullable<AvisoState> estadoAviso, System.Nullable<System.Guid> idProfesional) {
            return base.Channel.GetAvisos(fechaAviso, tipoTarget, estadoAviso, idProfesional);
        }
        
        public AvisoDescriptor[] GetAvisosByTargetId(System.Guid idTargetAviso, System.Nullable<System.DateTime> fechaAviso, System.Nullable<AvisoState> estadoAviso) {
            return base.Channel.GetAvisosByTargetId(idTargetAviso, fechaAviso, estadoAviso);
        }
        
        public int GetAvisosCount(System.Nullable<TargetType> tipoTarget, System.Guid id) {
            return base.Channel.GetAvisosCount(tipoTarget, id);
        }
        
        public int GetAvisosCountNoRealizados(System.Nullable<TargetType> tipoTarget, System.Guid idPaciente, System.Nullable<System.Guid> idClinica) {
            return base.Channel.GetAvisosCountNoRealizados(tipoTarget, idPaciente, idClinica);
        }
        
        public bool UpdateAviso(AvisoDescriptor aviso, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora, System.Nullable<System.Guid> idPaciente) {
            return base.Channel.UpdateAviso(aviso, idProfesionalEjecutor, idClinicaEjecutora, idPaciente);
        }
        
        public bool SetEstadoAviso(System.Guid idAviso, AvisoState estado, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora) {
            return base.Channel.SetEstadoAviso(idAviso, estado, idProfesionalEjecutor, idClinicaEjecutora);
        }
        
        public bool DeleteAviso(System.Guid idAviso) {
            return base.Channel.DeleteAviso(idAviso);
        }
        
        public bool FacturarEnBloque(System.Guid idClinica, int idEmpresa, string anioSerieFacturacion, string prefijoSerieFacturacion, int[] listaIdsDetallesPlanTratamiento, System.Guid idProfesionalCreador, System.Guid idClinicaCreadora) {
            return base.Channel.FacturarEnBloque(idClinica, idEmpresa, anioSerieFacturacion, prefijoSerieFacturacion, listaIdsDetallesPlanTratamiento, idProfesionalCreador, idClinicaCreadora);
        }
        
        public int SetFinanciacion(FinanciacionDescriptor financiacionDescriptor, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora) {
            return base.Channel.SetFinanciacion(financiacionDescriptor, idProfesionalEjecutor, idClinicaEjecutora);
        }
        
        public bool DeleteSerieFacturacionProfesional(System.Guid idClinica, System.Guid idProfesional) {
            return base.Channel.DeleteSerieFacturacionProfesional(idClinica, idProfesional);
        }
        
        public bool AssociatePlanToPresupuesto(System.Guid idPlan, int idPresupuesto) {
            return base.Channel.AssociatePlanToPresupuesto(idPlan, idPresupuesto);
        }
        
        public bool SetSerieToClinicaProfesional(string prefijoSerie, string anioSerie, int idEmpresa, System.Guid idClinica, System.Guid idProfesional) {
            return base.Channel.SetSerieToClinicaProfesional(prefijoSerie, anioSerie, idEmpresa, idClinica, idProfesional);
        }
        
        public bool ModifyPlanTratamientoFromPresupuesto(PresupuestoDescriptor presupuestoDescriptor, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora) {
            return base.Channel.ModifyPlanTratamientoFromPresupuesto(presupuestoDescriptor, idProfesionalEjecutor, idClinicaEjecutora);
        }
        
        public bool UpdateEstadoIngreso(int idIngreso, CobroState estadoIngreso, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora) {
            return base.Channel.UpdateEstadoIngreso(idIngreso, estadoIngreso, idProfesionalEjecutor, idClinicaEjecutora);
        }
        
        public bool UpdateEstadoPresupuesto(int idPresupuesto, PresupuestoState presupuestoState, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora) {
            return base.Channel.UpdateEstadoPresupuesto(idPresupuesto, presupuestoState, idProfesionalEjecutor, idClinicaEjecutora);
        }
        
        public bool SetSerieFacturacion(SerieFacturacionDescriptor serie) {
            return base.Channel.SetSerieFacturacion(serie);
        }
        
        public LoginDescriptor[] LoginNegocioByIdMembership(System.Nullable<System.Guid> id) {
            return base.Channel.LoginNegocioByIdMembership(id);
        }
        
        public NegocioDescriptor[] GetNegociosDescriptorByIdMembership(System.Guid idMembership, bool esUsuario) {
            return base.Channel.GetNegociosDescriptorByIdMembership(idMembership, esUsuario);
        }
        
        public bool ExistAccesoUsuario(string direccionServicio, System.Guid idMembershipUsuario) {
            return base.Channel.ExistAccesoUsuario(direccionServicio, idMembershipUsuario);
        }
        
        public bool SetAccesoUsuarioComun(System.Guid idMembershipUsuarioLogado, string direccionServicio, System.Guid idMembershipUsuarioComun) {
            return base.Channel.SetAccesoUsuarioComun(idMembershipUsuarioLogado, direccionServicio, idMembershipUsuarioComun);
        }
        
        public bool SetAccesoUsuario(string direccionServicio, System.Guid idMembershipUsuario) {
            return base.Channel.SetAccesoUsuario(direccionServicio, idMembershipUsuario);
        }
        
        public bool DeleteAccesoUsuario(string direccionServicio, System.Guid idMembershipUsuario) {
            return base.Channel.DeleteAccesoUsuario(direccionServicio, idMembershipUsuario);
        }
        
        public void SetUltimoAccesoNegocio(System.Guid idMembership, string idNombreBaseDatosEmpresa) {
            base.Channel.SetUltimoAccesoNegocio(idMembership, idNombreBaseDatosEmpresa);
        }
        
        public int SetFichero(FicheroDescriptor ficheroDescriptor) {
            return base.Channel.SetFichero(ficheroDescriptor);
        }
        
        public int SetFicheroOverrideByName(FicheroDescriptor ficheroDescriptor) {
            return base.Channel.SetFicheroOverrideByName(ficheroDescriptor);
        }
        
        public bool UpdateGio(int idFichero, byte[] fileBytes) {
            return base.Channel.UpdateGio(idFichero, fileBytes);
        }
        
        public int SetCarpetaAlmacenFichero(CarpetaAlmacenFicherosDescriptor carpetaDescriptor) {
            return base.Channel.SetCarpetaAlmacenFichero(carpetaDescriptor);
        }
        
        public CarpetaAlmacenFicherosDescriptor GetCarpetaAlmacenFicherosByNombre(string nombreCarpeta, System.Nullable<int> idPadre) {
            return base.Channel.GetCarpetaAlmacenFicherosByNombre(nombreCarpeta, idPadre);
        }
        
        public FicheroDescriptor GetFicheroByTitulo(string tituloFichero) {
            return base.Channel.GetFicheroByTitulo(tituloFichero);
        }
        
        public FicheroDescriptor GetFicheroById(int idFichero) {
            return base.Channel.GetFicheroById(idFichero);
        }
        
        public System.DateTime[] GetDateTimeVersions(int idFichero) {
            return base.Channel.GetDateTimeVersions(idFichero);
        }
        
        public bool DeleteFicheroById(int idFichero) {
            return base.Channel.DeleteFicheroById(idFichero);
        }
        
        public bool DeleteFicheroByNombreIdCarpeta(string name, int idCarpeta) {
            return base.Channel.DeleteFicheroByNombreIdCarpeta(name, idCarpeta);
        }
        
        public bool AddEmailNewsletter(string email, string pais) {
            return base.Channel.AddEmailNewsletter(email, pais);
        }
        
        public bool DeleteGastoGeneral(System.Guid idGastoGeneral) {
            return base.Channel.DeleteGastoGeneral(idGastoGeneral);
        }
        
        public bool UpdateEstadoGastoGeneral(System.Guid idGastoGeneral, IngresoGastoGeneralState ingresoGastoGeneralState) {
            return base.Channel.UpdateEstadoGastoGeneral(idGastoGeneral, ingresoGastoGeneralState);
        }
        
        public bool DeleteIngresoGeneral(System.Guid idIngresoGeneral) {
            return base.Channel.DeleteIngresoGeneral(idIngresoGeneral);
        }
        
        public bool UpdateEstadoIngresoGeneral(System.Guid idIngresoGeneral, IngresoGastoGeneralState ingresoGastoGeneralState) {
            return base.Channel.UpdateEstadoIngresoGeneral(idIngresoGeneral, ingresoGastoGeneralState);
        }
        
        public System.Guid SetIngresoGeneral(IngresosGeneralesDescriptor ingresosGeneralesDescriptor) {
            return base.Channel.SetIngresoGeneral(ingresosGeneralesDescriptor);
        }
        
        public IngresosGeneralesDescriptor GetIngresoById(System.Guid idIngresoGeneral) {
            return base.Channel.GetIngresoById(idIngresoGeneral);
        }
        
        public System.Guid SetCuenta(CuentaGastoDescriptor cuentaGastoDescriptor) {
            return base.Channel.SetCuenta(cuentaGastoDescriptor);
        }
        
        public System.Guid SetGasto(GastoDescriptor gastoDescriptor) {
            return base.Channel.SetGasto(gastoDescriptor);
        }
        
        public decimal GetLastSaldoCierreCajaByIdClinica(System.Guid idClinica) {
            return base.Channel.GetLastSaldoCierreCajaByIdClinica(idClinica);
        }
        
        public CuentaGastoDescriptor[] GetCuentasGastos(System.Nullable<CuentaType> cuentaType) {
            return base.Channel.GetCuentasGastos(cuentaType);
        }
        
        public LoginGestionaDescriptor LoginGestiona(string user, string encryptedPass) {
            return base.Channel.LoginGestiona(user, encryptedPass);
        }
        
        public AddressesDescriptor GetNegocioAndSpecificProxyAddressesByCif(string CIF) {
            return base.Channel.GetNegocioAndSpecificProxyAddressesByCif(CIF);
        }
        
        public ProfileClientDescriptor[] GetUserProfiles() {
            return base.Channel.GetUserProfiles();
        }
        
        public FicheroDescriptor[] GetFicherosByIdClinicaIdPaciente(System.Nullable<System.Guid> idClinica, System.Guid idPaciente, FicheroType[] ficheroTypes) {
            return base.Channel.GetFicherosByIdClinicaIdPaciente(idClinica, idPaciente, ficheroTypes);
        }
        
        public FicheroDescriptor[] GetLastFicherosByIdClinicaIdPaciente(System.Nullable<System.Guid> idClinica, System.Guid idPaciente, FicheroType[] ficheroTypes) {
            return base.Channel.GetLastFicherosByIdClinicaIdPaciente(idClinica, idPaciente, ficheroTypes);
        }
        
        public ClienteGestionaDescriptor GetClienteGestionaByIdMembership(System.Guid idMembership) {
            return base.Channel.GetClienteGestionaByIdMembership(idMembership);
        }
        
        public ClienteGestionaDescriptor GetClienteGestionaByCIF(string cif) {
            return base.Channel.GetClienteGestionaByCIF(cif);
        }
        
        public ClientDescriptor GetClient(System.Guid clientId) {
            return base.Channel.GetClient(clientId);
        }
        
        public UsuarioComunDescriptor GetUsuarioComun(System.Guid idMembership) {
            return base.Channel.GetUsuarioComun(idMembership);
        }
        
        public UsuarioComunDescriptor GetUsuarioComunByIdClinica(System.Guid idClinica, byte idJerarquiaUsuarioComun) {
            return base.Channel.GetUsuarioComunByIdClinica(idClinica, idJerarquiaUsuarioComun);
        }
        
        public bool ExistsNombreUsuarioComun(string nombreUsuario) {
            return base.Channel.ExistsNombreUsuarioComun(nombreUsuario);
        }
        
        public bool SetUsuarioComun(UsuarioComunDescriptor usuarioComun, System.Guid idClinica, byte nivelJerarquia) {
            return base.Channel.SetUsuarioComun(usuarioComun, idClinica, nivelJerarquia);
        }
        
        public System.Nullable<System.Guid> GetUserId(string user) {
            return base.Channel.GetUserId(user);
        }
        
        public string GetUserEmail(System.Guid IdMembership) {
            return base.Channel.GetUserEmail(IdMembership);
        }
        
        public MembershipCreateStatus RegisterWithPassword(string user, string name, string surname, string ISO3country, string city, int idperfil, System.Nullable<System.DateTime> birthDate, char sex, string passwordEncriptado) {
            return base.Channel.RegisterWithPassword(user, name, surname, ISO3country, city, idperfil, birthDate, sex, passwordEncriptado);
        }
        
        public MembershipCreateStatus Register(string user, string name, string surname, string ISO3country, string city, int idperfil, System.Nullable<System.DateTime> birthDate, char sex) {
            return base.Channel.Register(user, name, surname, ISO3country, city, idperfil, birthDate, sex);
        }
        
        public bool ChangePassword(string user, string oldPassword, string newPassword) {
            return base.Channel.ChangePassword(user, oldPassword, newPassword);
        }
        
        public bool UpdateClient(ClientDescriptor cliente) {
            return base.Channel.UpdateClient(cliente);
        }
        
        public bool AddClient(ClientDescriptor cliente) {
            return base.Channel.AddClient(cliente);
        }
        
        public bool AddDemoClient(ClienteGestionaDemoDescriptor clienteGestionaDemoDescriptor) {
            return base.Channel.AddDemoClient(clienteGestionaDemoDescriptor);
        }
        
        public bool AddProClient(ClienteGestionaProDescriptor clienteGestionaProDescriptor, bool sendMail) {
            return base.Channel.AddProClient(clienteGestionaProDescriptor, sendMail);
        }
        
        public void UpdateAspnetMembershipAndUser(System.Guid userid, string newEmail) {
            base.Channel.UpdateAspnetMembershipAndUser(userid, newEmail);
        }
        
        public bool EmailExists(string email) {
            return base.Channel.EmailExists(email);
        }
        
        public MembershipCreateStatus ActivateUser(System.Guid user) {
            return base.Channel.ActivateUser(user);
        }
        
        public bool ForgotPassword(string user) {
            return base.Channel.ForgotPassword(user);
        }
        
        public ClientDescriptor Login(string user, string passwordEncriptado) {
            return base.Channel.Login(user, passwordEncriptado);
        }
        
        public ProfesionalDescriptor LoginProfesional(string user, string passwordEncriptado) {
            return base.Channel.LoginProfesional(user, passwordEncriptado);
        }
        
        public LoginDescriptor[] LoginNegocio(string user, string passwordEncriptado) {
            return base.Channel.LoginNegocio(user, passwordEncriptado);
        }
        
        public bool AnulaPlanTtoById(System.Guid idPlanTratamiento, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora) {
            return base.Channel.AnulaPlanTtoById(idPlanTratamiento, idProfesionalEjecutor, idClinicaEjecutora);
        }
        
        public bool UpdatePlanTratamiento(PlanTratamientoDescriptor planTratamiento) {
            return base.Channel.UpdatePlanTratamiento(planTratamiento);
        }
        
        public bool UpdateTratamiento(CompleteDetallePlanTratamientoDescriptor tratamiento) {
            return base.Channel.UpdateTratamiento(tratamiento);
        }
        
        public bool UpdateEstadoPlanTratamiento(int idDetallePlanTratamiento, DetallePlanTratamientoState estado, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora) {
            return base.Channel.UpdateEstadoPlanTratamiento(idDetallePlanTratamiento, estado, idProfesionalEjecutor, idClinicaEjecutora);
        }
        
        public bool SetEstadoTarifaTratamiento(short idAseguradoraMedica, System.Guid idClinica, short idTratamiento, TarifaDetallePlanTratamientoState estado) {
            return base.Channel.SetEstadoTarifaTratamiento(idAseguradoraMedica, idClinica, idTratamiento, estado);
        }
        
        public bool SetCosteTratamiento(System.Guid idClinica, short idAseguradora, int idTto, System.Nullable<decimal> precioFranquiciaAseguradora, System.Nullable<decimal> precioAseguradoraPaciente) {
            return base.Channel.SetCosteTratamiento(idClinica, idAseguradora, idTto, precioFranquiciaAseguradora, precioAseguradoraPaciente);
        }
        
        public bool DeletePlantillaPlanTratamientoById(System.Guid idPlantillaPlanTratamiento) {
            return base.Channel.DeletePlantillaPlanTratamientoById(idPlantillaPlanTratamiento);
        }
        
        public bool DeleteFamilia(short idFamilia, System.Guid idClinica) {
            return base.Channel.DeleteFamilia(idFamilia, idClinica);
        }
        
        public bool DeletePatologia(System.Guid idPatologia) {
            return base.Channel.DeletePatologia(idPatologia);
        }
        
        public bool DeleteDetallePatologia(int idDetallePatologia) {
            return base.Channel.DeleteDetallePatologia(idDetallePatologia);
        }
        
        public ConsultatorDescriptor[] GetConsultatorByBBDDName(string cif, string bbddName) {
            return base.Channel.GetConsultatorByBBDDName(cif, bbddName);
        }
        
        public ConsultatorDescriptor[] GetConsultator(string cif) {
            return base.Channel.GetConsultator(cif);
        }
        
        public string GetPassByIdProfesional(System.Guid idProfesional) {
            return base.Channel.GetPassByIdProfesional(idProfesional);
        }
        
        public int GetLoginsCount() {
            return base.Channel.GetLoginsCount();
        }
        
        public bool ChangeUserName(System.Guid idProfesional, string newUserName, string oldPass) {
            return base.Channel.ChangeUserName(idProfesional, newUserName, oldPass);
        }
        
        public string GetEncryptedPassByIdProfesional(System.Guid idProfesional) {
            return base.Channel.GetEncryptedPassByIdProfesional(idProfesional);
        }
        
        public System.Guid GetIdProfesionalByUserName(string userName) {
            return base.Channel.GetIdProfesionalByUserName(userName);
        }
        
        public bool IsNewPassChanged(string userName, string newEncryptedPass) {
            return base.Channel.IsNewPassChanged(userName, newEncryptedPass);
        }
        
        public bool SetAccessToGerente(System.Guid idMembership, string user, string encryptedPass) {
            return base.Channel.SetAccessToGerente(idMembership, user, encryptedPass);
        }
        
        public bool SetAccion(AccionDescriptor accionDescriptor) {
            return base.Channel.SetAccion(accionDescriptor);
        }
        
        public ProfesionalDescriptor[] GetProfesionalesConAcceso(System.Nullable<System.Guid> idClinica) {
            return base.Channel.GetProfesionalesConAcceso(idClinica);
        }
        
        public bool BlockGestionaUser(System.Guid idProfesional) {
            return base.Channel.BlockGestionaUser(idProfesional);
        }
        
        public bool ExistUserName(string userName, System.Guid idProfesional) {
            return base.Channel.ExistUserName(userName, idProfesional);
        }
        
        public System.Guid GetIdMembershipGerente() {
            return base.Channel.GetIdMembershipGerente();
        }
        
        public bool SetUserGestiona(GestionaUserDescriptor gestionaUserDescriptor) {
            return base.Channel.SetUserGestiona(gestionaUserDescriptor);
        }
        
        public bool SetNewPassToUser(System.Guid idProfesionalPassCambiado, string newEncryptedPass, System.Guid idProfesionalEjecutor) {
            return base.Channel.SetNewPassToUser(idProfesionalPassCambiado, newEncryptedPass, idProfesionalEjecutor);
        }
        
        public bool SetAcesso(AccesoDescriptor acceso) {
            return base.Channel.SetAcesso(acceso);
        }
        
        public bool IsCorrectUserAndPass(string user, string encryptedPass) {
            return base.Channel.IsCorrectUserAndPass(user, encryptedPass);
        }
        
        public bool SetSeguimientoIsActivoPieza(short pieza, System.Guid idClinica, System.Guid idPaciente, bool isActivoSeguimiento) {
            return base.Channel.SetSeguimientoIsActivoPieza(pieza, idClinica, idPaciente, isActivoSeguimiento);
        }
        
        public bool SetSeguimientoIsActivoDetalleTratamiento(int idDetalle, bool isActivoSeguimiento) {
            return base.Channel.SetSeguimientoIsActivoDetalleTratamiento(idDetalle, isActivoSeguimiento);
        }
        
        public bool SetSeguimientoToPatologia(int idDetallePatolgia, SeguimientoDescriptor seguimientoDescriptor) {
            return base.Channel.SetSeguimientoToPatologia(idDetallePatolgia, seguimientoDescriptor);
        }
        
        public bool SetSeguimientoToPacienteDetalleTratamiento(int idDetalle, SeguimientoDescriptor seguimientoDescriptor) {
            return base.Channel.SetSeguimientoToPacienteDetalleTratamiento(idDetalle, seguimientoDescriptor);
        }
        
        public bool SetSeguimientoIsActivoPlan(System.Guid idPlanTratamiento, bool isActivoSeguimiento) {
            return base.Channel.SetSeguimientoIsActivoPlan(idPlanTratamiento, isActivoSeguimiento);
        }
        
        public bool SetSeguimientoToPieza(short pieza, System.Guid idPaciente, System.Guid idClinica, SeguimientoDescriptor seguimientoDescriptor) {
            return base.Channel.SetSeguimientoToPieza(pieza, idPaciente, idClinica, seguimientoDescriptor);
        }
        
        public bool SetSeguimientoToPlan(System.Guid idPlanTratamiento, SeguimientoDescriptor seguimientoDescriptor) {
            return base.Channel.SetSeguimientoToPlan(idPlanTratamiento, seguimientoDescriptor);
        }
        
        public bool SetTextosPlanDescriptorByIdPlan(System.Nullable<System.Guid> idPlan, System.Guid idClinica, TextoPlanDescriptor[] textoPlanDescriptors) {
            return base.Channel.SetTextosPlanDescriptorByIdPlan(idPlan, idClinica, textoPlanDescriptors);
        }
        
        public bool SetPlantillaPlanTratamiento(PlantillaPlanTratamientoDescriptor plantillaPlanTratamientoDescriptor) {
            return base.Channel.SetPlantillaPlanTratamiento(plantillaPlanTratamientoDescriptor);
        }
        
        public PeriodontogramaDescriptor GetPreviousPeriodontogramaDescriptor(System.Guid idPaciente, System.Nullable<short> idCurrentPeriodontograma) {
            return base.Channel.GetPreviousPeriodontogramaDescriptor(idPaciente, idCurrentPeriodontograma);
        }
        
        public PeriodontogramaDescriptor GetPeriodontogramaDescriptor(System.Guid idPaciente, short idPeriodontograma) {
            return base.Channel.GetPeriodontogramaDescriptor(idPaciente, idPeriodontograma);
        }
        
        public bool DeletePeriodontograma(System.Guid idPaciente, short idPeriodontograma) {
            return base.Channel.DeletePeriodontograma(idPaciente, idPeriodontograma);
        }
        
        public bool SetPeriodontograma(PeriodontogramaDescriptor periodontogramaDescriptor, System.Guid idClinica) {
            return base.Channel.SetPeriodontograma(periodontogramaDescriptor, idClinica);
        }
        
        public bool SetTratamientoVarios(System.Guid idClinica) {
            return base.Channel.SetTratamientoVarios(idClinica);
        }
        
        public bool SetTratamientoRealizadoAndIngresoForImport(DetallePlanTratamientoDescriptor[] listaDetalles, decimal[] listaIngresos, System.Guid[] listaPacientes, string rutaLog) {
            return base.Channel.SetTratamientoRealizadoAndIngresoForImport(listaDetalles, listaIngresos, listaPacientes, rutaLog);
        }
        
        public bool SetDetallesInPlan(DetallePlanTratamientoDescriptor[] listaDetalles, System.Guid idPlanTratamiento, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora) {
            return base.Channel.SetDetallesInPlan(listaDetalles, idPlanTratamiento, idProfesionalEjecutor, idClinicaEjecutora);
        }
        
        public bool SetDetallePatologia(PlanTratamientoPatologiaDescriptor planTratamientoPatologiaDescriptor) {
            return base.Channel.SetDetallePatologia(planTratamientoPatologiaDescriptor);
        }
        
        public bool SetPatologia(PatologiaDescriptor patologiaDescriptor) {
            return base.Channel.SetPatologia(patologiaDescriptor);
        }
        
        public bool AddPlanTratamiento(PlanTratamientoDescriptor planTratamiento) {
            return base.Channel.AddPlanTratamiento(planTratamiento);
        }
        
        public bool AddTratamiento(CompleteDetallePlanTratamientoDescriptor tratamiento) {
            return base.Channel.AddTratamiento(tratamiento);
        }
        
        public short SetFamiliaTratamiento(FamiliaTratamientoDescriptor familia) {
            return base.Channel.SetFamiliaTratamiento(familia);
        }
        
        public short SetTratamiento(TratamientoSimpleDescriptor tratamiento) {
            return base.Channel.SetTratamiento(tratamiento);
        }
        
        public bool SetTarifaTratamiento(TarifaTratamientoDescriptor tarifa) {
            return base.Channel.SetTarifaTratamiento(tarifa);
        }
        
        public bool SetTarifasTratamiento(TarifaTratamientoDescriptor[] listatarifas) {
            return base.Channel.SetTarifasTratamiento(listatarifas);
        }
        
        public bool SetEstadoPatologia(System.Guid idPatologia, TarifaDetallePlanTratamientoState estado) {
            return base.Channel.SetEstadoPatologia(idPatologia, estado);
        }
        
        public bool SetNumeroHistoriaByNumeroHistoria(string oldNumeroHistoria, string newHistoria) {
            return base.Channel.SetNumeroHistoriaByNumeroHistoria(oldNumeroHistoria, newHistoria);
        }
        
        public bool SetObservacionesPlan(System.Guid idPlanTratamiento, string observacionesPlan) {
            return base.Channel.SetObservacionesPlan(idPlanTratamiento, observacionesPlan);
        }
        
        public bool SetNombrePlan(System.Guid idPlanTratamiento, string nombrePlan) {
            return base.Channel.SetNombrePlan(idPlanTratamiento, nombrePlan);
        }
        
        public TratamientoSimpleDescriptor GetTarifaTratamientoByCodigo(string codigo, System.Guid idClinica, short idAseguradora) {
            return base.Channel.GetTarifaTratamientoByCodigo(codigo, idClinica, idAseguradora);
        }
        
        public int[] GetPlanesTratamientoByCita(System.Guid idCita) {
            return base.Channel.GetPlanesTratamientoByCita(idCita);
        }
        
        public DetallePlanTratamientoDescriptor[] GetDetallesPlanTratamiento(System.Guid idPlanTratamiento) {
            return base.Channel.GetDetallesPlanTratamiento(idPlanTratamiento);
        }
        
        public DetallePlanTratamientoDescriptor GetDetallePlanTratamientoById(int idDetalleTratamiento) {
            return base.Channel.GetDetallePlanTratamientoById(idDetalleTratamiento);
        }
        
        public TarifaTratamientoFamiliaDescriptor[] GetTarifasTratamientosFamilias(short idAseguradoraMedica, System.Guid idClinica, System.Nullable<short> idFamiliaTratamiento, System.Nullable<TarifaDetallePlanTratamientoState> estadoTarifa) {
            return base.Channel.GetTarifasTratamientosFamilias(idAseguradoraMedica, idClinica, idFamiliaTratamiento, estadoTarifa);
        }
        
        public TarifaTratamientoDescriptor GetTarifaTratamiento(short idAseguradoraMedica, System.Guid idClinica, short idTratamiento) {
            return base.Channel.GetTarifaTratamiento(idAseguradoraMedica, idClinica, idTratamiento);
        }
        
        public TratamientoSimpleDescriptor[] GetTratamientos(short idAseguradoraMedica, System.Guid idClinica) {
            return base.Channel.GetTratamientos(idAseguradoraMedica, idClinica);
        }
        
        public CompleteDetallePlanTratamientoDescriptor[] GetTratamientosByIdCita(System.Guid idCita) {
            return base.Channel.GetTratamientosByIdCita(idCita);
        }
        
        public PruebaExternaDescriptor[] GetPruebasExternasByIdCita(System.Guid idCita) {
            return base.Channel.GetPruebasExternasByIdCita(idCita);
        }
        
        public bool IsDetallePlanTratamientoFacturado(int idDetallePlanTratamiento) {
            return base.Channel.IsDetallePlanTratamientoFacturado(idDetallePlanTratamiento);
        }
        
        public FamiliasTratamientosTarifasDescriptor GetFamiliasTratamientosTarifas(System.Guid idClinica, System.Nullable<TarifaDetallePlanTratamientoState> estadoTarifa) {
            return base.Channel.GetFamiliasTratamientosTarifas(idClinica, estadoTarifa);
        }
        
        public FamiliaDescriptor[] GetFamiliasByIdAseguradoraIdClinica(System.Nullable<int> idAseguradora, System.Guid idClinica, bool isVoidsIncluded) {
            return base.Channel.GetFamiliasByIdAseguradoraIdClinica(idAseguradora, idClinica, isVoidsIncluded);
        }
        
        public DetallePlanTratamientoDescriptor[] GetDetallesPlanesTratamientoNoFacturados(System.Guid idPaciente, System.Guid idClinica) {
            return base.Channel.GetDetallesPlanesTratamientoNoFacturados(idPaciente, idClinica);
        }
        
        public bool ExistCodigoTratamientoByClinica(string codigo, System.Nullable<short> idTratamiento, System.Guid idClinica) {
            return base.Channel.ExistCodigoTratamientoByClinica(codigo, idTratamiento, idClinica);
        }
        
        public TratamientoSimpleDescriptor[] GetTarifasTratamientosByIdFamilia(short idFamilia, System.Nullable<System.Guid> idClinica) {
            return base.Channel.GetTarifasTratamientosByIdFamilia(idFamilia, idClinica);
        }
        
        public AseguradoraMedicaDescriptor[] GetAseguradorasByIdTratamiento(int idTratamiento, System.Guid idClinica) {
            return base.Channel.GetAseguradorasByIdTratamiento(idTratamiento, idClinica);
        }
        
        public FamiliaDescriptor[] GetSubFamilias(short idPadreFamilia) {
            return base.Channel.GetSubFamilias(idPadreFamilia);
        }
        
        public TratamientoSimpleDescriptor[] GetAllTarifasTratamientos(System.Guid idClinica) {
            return base.Channel.GetAllTarifasTratamientos(idClinica);
        }
        
        public AseguradoraMedicaDescriptor[] GetAllAseguradoras(System.Guid idClinica, System.Nullable<short> idAseguradoraPadre) {
            return base.Channel.GetAllAseguradoras(idClinica, idAseguradoraPadre);
        }
        
        public FamiliaDescriptor GetFamiliaByIdFamilia(short idFamilia) {
            return base.Channel.GetFamiliaByIdFamilia(idFamilia);
        }
        
        public CompleteDetallePlanTratamientoDescriptor[] GetDetallesTratamientosNoFinalizadosByIdPacienteIdClinica(System.Guid idPaciente, System.Guid idClinica) {
            return base.Channel.GetDetallesTratamientosNoFinalizadosByIdPacienteIdClinica(idPaciente, idClinica);
        }
        
        public DetalleTratamientoDescriptor[] GetDetallesTratamientosByIdPaciente(System.Guid idPaciente) {
            return base.Channel.GetDetallesTratamientosByIdPaciente(idPaciente);
        }
        
        public PruebaExternaDescriptor[] GetPruebasExternasNoFinalizadasByIdPacienteIdClinica(System.Guid idPaciente, System.Nullable<System.Guid> idClinica) {
            return base.Channel.GetPruebasExternasNoFinalizadasByIdPacienteIdClinica(idPaciente, idClinica);
        }
        
        public int GetPruebasExternasCountByIdClinicaByStates(System.Guid idClinica, System.Nullable<System.DateTime> date, PruebaExternaState[] listaEstados) {
            return base.Channel.GetPruebasExternasCountByIdClinicaByStates(idClinica, date, listaEstados);
        }
        
        public CompleteDetallePlanTratamientoDescriptor GetCompleteDetallePlanTratamientoDescriptor(int idDetalle) {
            return base.Channel.GetCompleteDetallePlanTratamientoDescriptor(idDetalle);
        }
        
        public bool DuplicatePeriodontograma(System.Guid idPaciente, short idPeriodontograma, System.Guid idClinica, System.Guid idProfesional) {
            return base.Channel.DuplicatePeriodontograma(idPaciente, idPeriodontograma, idClinica, idProfesional);
        }
        
        public bool SetCostesAsociadosTratamiento(CosteAsociadoTratamientoDescriptor[] costesAsociadosTratamientoDescriptor, int idDetallePlanTratamiento) {
            return base.Channel.SetCostesAsociadosTratamiento(costesAsociadosTratamientoDescriptor, idDetallePlanTratamiento);
        }
        
        public bool SetSeguimientoIsActivoPatologia(int idDetallePatologia, bool isActivoSeguimiento) {
            return base.Channel.SetSeguimientoIsActivoPatologia(idDetallePatologia, isActivoSeguimiento);
        }
        
        public int[] GetPresupuestosRelacionadosConPlan(System.Guid idPlanTratamiento) {
            return base.Channel.GetPresupuestosRelacionadosConPlan(idPlanTratamiento);
        }
        
        public TextoPlanDescriptor[] GetTextosPlanDescriptorByIdPlan(System.Nullable<System.Guid> idPlan, System.Guid idClinica) {
            return base.Channel.GetTextosPlanDescriptorByIdPlan(idPlan, idClinica);
        }
        
        public PlantillaSimpleDescriptor[] GetPlatillasSimplesByIdClinica(System.Guid idClinica) {
            return base.Channel.GetPlatillasSimplesByIdClinica(idClinica);
        }
        
        public PlantillaPlanTratamientoDescriptor GetPlantillaPlanTratamientoDescriptorByIdPlantilla(System.Guid idPlantilla) {
            return base.Channel.GetPlantillaPlanTratamientoDescriptorByIdPlantilla(idPlantilla);
        }
        
        public PlantillaPlanTratamientoDescriptor[] GetPlantillasPlanTratamientoPresupuestoByIdClinica(System.Guid idClinica) {
            return base.Channel.GetPlantillasPlanTratamientoPresupuestoByIdClinica(idClinica);
        }
        
        public int[][] GetPiezasAusenciasImplantesByIdPaciente(System.Guid idPaciente, System.Nullable<System.DateTime> fecha) {
            return base.Channel.GetPiezasAusenciasImplantesByIdPaciente(idPaciente, fecha);
        }
        
        public PlanTratamientoDescriptor[] GetPlanTratamientoNoAnuladosByPaciente(System.Guid idPaciente, System.Nullable<System.Guid> idClinica) {
            return base.Channel.GetPlanTratamientoNoAnuladosByPaciente(idPaciente, idClinica);
        }
        
        public TratamientoPatologiaPerio[] GetTratamientosPatologiasByIdPacienteIdClinica(System.Guid idPaciente, System.Guid idClinica) {
            return base.Channel.GetTratamientosPatologiasByIdPacienteIdClinica(idPaciente, idClinica);
        }
        
        public OdontogramaDescriptor GetOdontogramaAreaTrabajoByIdPaciente(System.Guid idPaciente, System.Nullable<System.Guid> idClinica, System.Nullable<System.Guid> idPlanAreaTrabajo, bool returnPlanAreaTrabajo) {
            return base.Channel.GetOdontogramaAreaTrabajoByIdPaciente(idPaciente, idClinica, idPlanAreaTrabajo, returnPlanAreaTrabajo);
        }
        
        public FamiliaTratamientoImportacionDescriptor[] GetFamiliasForImportation() {
            return base.Channel.GetFamiliasForImportation();
        }
        
        public TarifaTratamientoImportacionDescriptor[] GetTarifasTratamientosImportacionDescriptor(System.Guid idClinica) {
            return base.Channel.GetTarifasTratamientosImportacionDescriptor(idClinica);
        }
        
        public PlanTratamientoPatologiaDescriptor GetDetallePatologia(int idDetallePatologia) {
            return base.Channel.GetDetallePatologia(idDetallePatologia);
        }
        
        public PlanTratamientoPatologiaDescriptor[] GetPatologiaByIdPlan(System.Guid idPlan) {
            return base.Channel.GetPatologiaByIdPlan(idPlan);
        }
        
        public int GetPercentOdontogramImagesOssociatedByIdClinica(System.Guid idClinica) {
            return base.Channel.GetPercentOdontogramImagesOssociatedByIdClinica(idClinica);
        }
        
        public TarifaTratamientoOdontogramaDescriptor[] GetTarifasForOdontogramaByClinica(System.Guid idClinica) {
            return base.Channel.GetTarifasForOdontogramaByClinica(idClinica);
        }
        
        public TarifaTratamientoOdontogramaDescriptor[] GetTarifaParticularForOdontogramaByClinica(System.Guid idClinica) {
            return base.Channel.GetTarifaParticularForOdontogramaByClinica(idClinica);
        }
        
        public PatologiaDescriptor[] GetPatologias() {
            return base.Channel.GetPatologias();
        }
        
        public PatologiaDescriptor GetPatologiaById(System.Guid idPatologia) {
            return base.Channel.GetPatologiaById(idPatologia);
        }
        
        public bool IsTarifaTratamientoRelationated(short idAseguradora, short idTratamiento, System.Guid idClinica) {
            return base.Channel.IsTarifaTratamientoRelationated(idAseguradora, idTratamiento, idClinica);
        }
        
        public FamiliaDescriptor[] GetFamilias(System.Nullable<System.Guid> idClinica) {
            return base.Channel.GetFamilias(idClinica);
        }
        
        public FamiliaTratamientoDescriptor GetFamiliaTratamientoById(short idFamiliatratamiento) {
            return base.Channel.GetFamiliaTratamientoById(idFamiliatratamiento);
        }
        
        public FamiliaTratamientoDescriptor GetFamiliaTratamientoByCodigo(string codigo) {
            return base.Channel.GetFamiliaTratamientoByCodigo(codigo);
        }
        
        public PlanTratamientoDescriptor GetPlanTratamientoById(System.Guid idPlanTratamiento) {
            return base.Channel.GetPlanTratamientoById(idPlanTratamiento);
        }
        
        public PlanTratamientoDescriptor[] GetPlanTratamientoByPaciente(System.Guid idPaciente, System.Nullable<System.Guid> idClinica) {
            return base.Channel.GetPlanTratamientoByPaciente(idPaciente, idClinica);
        }
        
        public CompleteDetallePlanTratamientoDescriptor[] GetTratamientoByPlanTratamiento(System.Guid idPlanTratamiento) {
            return base.Channel.GetTratamientoByPlanTratamiento(idPlanTratamiento);
        }
        
        public TratamientoSimpleDescriptor[] GetTarifasTratamientoByClinica(System.Guid idClinica) {
            return base.Channel.GetTarifasTratamientoByClinica(idClinica);
        }
        
        public TratamientoSimpleDescriptor[] GetTratamientosByIdClinica(System.Guid idClinica) {
            return base.Channel.GetTratamientosByIdClinica(idClinica);
        }
        
        public TratamientoSimpleDescriptor GetTratamiento(short idTratamiento) {
            return base.Channel.GetTratamiento(idTratamiento);
        }
        
        public CitaDescriptor[] GetCitasNegocioByIdPaciente(System.Guid idPaciente) {
            return base.Channel.GetCitasNegocioByIdPaciente(idPaciente);
        }
        
        public CitaDescriptor[] GetCitasFinalizadasNegocioByIdPaciente(System.Guid idPaciente) {
            return base.Channel.GetCitasFinalizadasNegocioByIdPaciente(idPaciente);
        }
        
        public bool SetCitaOnline(CitaSalud20Descriptor citaSalud20Descriptor) {
            return base.Channel.SetCitaOnline(citaSalud20Descriptor);
        }
        
        public System.Nullable<System.Guid> LoginPacienteSalud20(string user, string pass) {
            return base.Channel.LoginPacienteSalud20(user, pass);
        }
        
        public bool SetNewPassToPacienteSalud20(System.Guid idPaciente, string newPass) {
            return base.Channel.SetNewPassToPacienteSalud20(idPaciente, newPass);
        }
        
        public CitaDescriptor GetProximaCitaNegocioByIdPaciente(System.Guid idPaciente) {
            return base.Channel.GetProximaCitaNegocioByIdPaciente(idPaciente);
        }
        
        public System.Nullable<System.DateTime> GetFechaProximoPagoByIdPaciente(System.Guid idPaciente) {
            return base.Channel.GetFechaProximoPagoByIdPaciente(idPaciente);
        }
        
        public CitaDescriptor[] GetCitasNoConfirmadasNegocioByIdPaciente(System.Guid idPaciente) {
            return base.Channel.GetCitasNoConfirmadasNegocioByIdPaciente(idPaciente);
        }
        
        public string GetNombreProfesionalCreadorIngreso(int idCobro) {
            return base.Channel.GetNombreProfesionalCreadorIngreso(idCobro);
        }
        
        public FormularioDescriptor[] GetFormulariosByGuardadoTypeIdClinica(GuardadoCuestionarioType guardadoCuestionarioType, System.Guid idClinica) {
            return base.Channel.GetFormulariosByGuardadoTypeIdClinica(guardadoCuestionarioType, idClinica);
        }
        
        public FormularioCompletadoDescriptor GetFormularioCompletadoByIdPacienteIdFormulario(System.Guid idPaciente, short idFormulario, System.DateTime fechaRealizacion) {
            return base.Channel.GetFormularioCompletadoByIdPacienteIdFormulario(idPaciente, idFormulario, fechaRealizacion);
        }
        
        public TipoFormularioDescriptor[] GetTiposFormulariosByIdClinica(System.Nullable<FormularioType> tipoFormulario) {
            return base.Channel.GetTiposFormulariosByIdClinica(tipoFormulario);
        }
        
        public bool DuplicarCuestionario(short idCuestionario, System.Guid idClinica) {
            return base.Channel.DuplicarCuestionario(idCuestionario, idClinica);
        }
        
        public PacienteFormularioRespuestaDescriptor[] GetPacienteFormularioRespuestaDescriptorByIdFormularioIdPacienteFechaRealizacion(System.Guid idPaciente, short idFormulario, System.DateTime fechaRealizacion) {
            return base.Channel.GetPacienteFormularioRespuestaDescriptorByIdFormularioIdPacienteFechaRealizacion(idPaciente, idFormulario, fechaRealizacion);
        }
        
        public FormularioCompletadoDescriptor[] GetFormularioCompletadosByIdPaciente(System.Guid idPaciente, System.Nullable<GuardadoCuestionarioType> guardadoCuestionarioType) {
            return base.Channel.GetFormularioCompletadosByIdPaciente(idPaciente, guardadoCuestionarioType);
        }
        
        public bool SetFormulariosPaciente(FormularioPacienteDescriptor[] formulariosPacienteDescriptor) {
            return base.Channel.SetFormulariosPaciente(formulariosPacienteDescriptor);
        }
        
        public FormularioDescriptor GetFormularioById(short idFormulario, System.Guid idClinica) {
            return base.Channel.GetFormularioById(idFormulario, idClinica);
        }
        
        public int GetIdRespuestaGenericaByIdPregunta(short idPregunta) {
            return base.Channel.GetIdRespuestaGenericaByIdPregunta(idPregunta);
        }
        
        public bool SetFormularioStateById(short idFormulario, System.Guid idClinica, FormularioState formularioState) {
            return base.Channel.SetFormularioStateById(idFormulario, idClinica, formularioState);
        }
        
        public bool SetFormulario(FormularioDescriptor formularioDescriptor) {
            return base.Channel.SetFormulario(formularioDescriptor);
        }
        
        public FormularioSimpleDescriptor[] GetAllFormulariosByIdClinica(System.Guid idClinica) {
            return base.Channel.GetAllFormulariosByIdClinica(idClinica);
        }
        
        public CosteAsociadoTratamientoDescriptor[] GetCostesAsociadosTratamientoByIdDetalleTratamiento(int idDetallePlanTratamiento) {
            return base.Channel.GetCostesAsociadosTratamientoByIdDetalleTratamiento(idDetallePlanTratamiento);
        }
        
        public decimal GetImportePagadoToPlanTratamiento(System.Guid idPlanTratamiento) {
            return base.Channel.GetImportePagadoToPlanTratamiento(idPlanTratamiento);
        }
        
        public DetalleTratamientoForPruebaExternaDescriptor[] GetTratamientosForPruebaExternaByIdPacienteIdClinica(System.Guid idPaciente, System.Guid idClinica) {
            return base.Channel.GetTratamientosForPruebaExternaByIdPacienteIdClinica(idPaciente, idClinica);
        }
        
        public SeguimientoDescriptor GetSeguimientoByIdPatologia(int idDetallePatologia) {
            return base.Channel.GetSeguimientoByIdPatologia(idDetallePatologia);
        }
        
        public SeguimientoDescriptor GetSeguimientoByPieza(short pieza, System.Guid idPaciente, System.Guid idClinica) {
            return base.Channel.GetSeguimientoByPieza(pieza, idPaciente, idClinica);
        }
        
        public SeguimientoDescriptor GetSeguimientoByIdDetallePlanTratamiento(int idDetalle) {
            return base.Channel.GetSeguimientoByIdDetallePlanTratamiento(idDetalle);
        }
        
        public SeguimientoDescriptor GetSeguimientoByIdPlan(System.Guid idPlan) {
            return base.Channel.GetSeguimientoByIdPlan(idPlan);
        }
        
        public bool SetProveedor(ProveedorDescriptor proveedor) {
            return base.Channel.SetProveedor(proveedor);
        }
        
        public TrabajoPruebaExternaDescriptor GetUltimoMovimientoByPruebaExterna(int idPruebaExterna) {
            return base.Channel.GetUltimoMovimientoByPruebaExterna(idPruebaExterna);
        }
        
        public TrabajoPruebaExternaDescriptor GetLastMovimientoByIdPruebaExterna(int idPruebaExterna) {
            return base.Channel.GetLastMovimientoByIdPruebaExterna(idPruebaExterna);
        }
        
        public short GetNextNumeroMovimientoPruebaExterna(int idPruebaExterna) {
            return base.Channel.GetNextNumeroMovimientoPruebaExterna(idPruebaExterna);
        }
        
        public int GetNextNumeroPruebaExterna(System.Guid idClinica) {
            return base.Channel.GetNextNumeroPruebaExterna(idClinica);
        }
        
        public int GetNumeroMovimientosByIdPruebaExterna(int idPruebaExterna) {
            return base.Channel.GetNumeroMovimientosByIdPruebaExterna(idPruebaExterna);
        }
        
        public MaestroPruebaExternaDescriptor[] GetMaestrosPruebasExternas(MaestroPruebaExternaState estado) {
            return base.Channel.GetMaestrosPruebasExternas(estado);
        }
        
        public MaestroPruebaExternaDescriptor GetMaestroPruebaExternaDescriptor(int idMaestroPruebaExterna) {
            return base.Channel.GetMaestroPruebaExternaDescriptor(idMaestroPruebaExterna);
        }
        
        public TrabajoPruebaExternaDescriptor GetMovimientoById(int idMovimiento, int idPruebaExterna) {
            return base.Channel.GetMovimientoById(idMovimiento, idPruebaExterna);
        }
        
        public PruebaExternaWithTrabajosDescriptor[] GetPruebasExternasWithMovimientos(System.Guid idPaciente, System.Guid idClinica) {
            return base.Channel.GetPruebasExternasWithMovimientos(idPaciente, idClinica);
        }
        
        public PruebaExternaWithTrabajosDescriptor GetPruebaExternaWithMovimientos(int idPruebaExterna) {
            return base.Channel.GetPruebaExternaWithMovimientos(idPruebaExterna);
        }
        
        public NombreTrabajoDescriptor[] GetNombresTrabajoByIdClinica(System.Guid idClinica) {
            return base.Channel.GetNombresTrabajoByIdClinica(idClinica);
        }
        
        public System.Guid[] GetCitasAsociadasByIdPruebaExterna(int idPruebaExterna) {
            return base.Channel.GetCitasAsociadasByIdPruebaExterna(idPruebaExterna);
        }
        
        public ProveedorDescriptor GetProveedorByCodigoIdClinica(string codigo, System.Guid idClinica) {
            return base.Channel.GetProveedorByCodigoIdClinica(codigo, idClinica);
        }
        
        public ProveedorDescriptor GetProveedorById(int idProveedor) {
            return base.Channel.GetProveedorById(idProveedor);
        }
        
        public ProveedorDescriptor[] GetProveedores() {
            return base.Channel.GetProveedores();
        }
        
        public ProveedorDescriptor[] GetProveedoresByClinica(System.Guid idClinica) {
            return base.Channel.GetProveedoresByClinica(idClinica);
        }
        
        public bool ExistCodigoProveedor(System.Nullable<int> idProveedor, System.Guid idClinica, string codigo) {
            return base.Channel.ExistCodigoProveedor(idProveedor, idClinica, codigo);
        }
        
        public bool DeleteMaestroPruebaExterna(int idMaestroPruebaExterna) {
            return base.Channel.DeleteMaestroPruebaExterna(idMaestroPruebaExterna);
        }
        
        public bool DeleteProveedor(int idProveedor) {
            return base.Channel.DeleteProveedor(idProveedor);
        }
        
        public bool SetEstadoMovimientoPruebaExterna(int idPruebaExterna, int idMovimiento, TrabajoPruebaExternaState estado, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora) {
            return base.Channel.SetEstadoMovimientoPruebaExterna(idPruebaExterna, idMovimiento, estado, idProfesionalEjecutor, idClinicaEjecutora);
        }
        
        public bool SetEstadoMaestroPruebasExternas(int idMaestroPruebaExterna, MaestroPruebaExternaState estado) {
            return base.Channel.SetEstadoMaestroPruebasExternas(idMaestroPruebaExterna, estado);
        }
        
        public bool SetEstadoProveedor(int idProveedor, ProveedorState proveedorState, System.Guid idClinica) {
            return base.Channel.SetEstadoProveedor(idProveedor, proveedorState, idClinica);
        }
        
        public string TestService() {
            return base.Channel.TestService();
        }
        
        public void HackMethod(ExceptionDescriptor exception) {
            base.Channel.HackMethod(exception);
        }
        
        public CarpetaAlmacenFicherosDescriptor[] GetAlbumesSalud20ByIdPaciente(System.Guid idPaciente) {
            return base.Channel.GetAlbumesSalud20ByIdPaciente(idPaciente);
        }
        
        public bool IsCarpetaSalud20ByIdAlbumIdFichero(System.Nullable<int> idAlbum, System.Nullable<int> idFichero, System.Guid idPaciente) {
            return base.Channel.IsCarpetaSalud20ByIdAlbumIdFichero(idAlbum, idFichero, idPaciente);
        }
        
        public int GetIdCarpetaSalud20ByIdPaciente(System.Guid idPaciente) {
            return base.Channel.GetIdCarpetaSalud20ByIdPaciente(idPaciente);
        }
        
        public bool DeleteMovimientoPruebaExternaById(int idPruebaExterna, int idMovimiento) {
            return base.Channel.DeleteMovimientoPruebaExternaById(idPruebaExterna, idMovimiento);
        }
        
        public bool DeletePruebaExterna(int idPruebaExterna) {
            return base.Channel.DeletePruebaExterna(idPruebaExterna);
        }
        
        public bool DeletePaciente(System.Guid idPaciente) {
            return base.Channel.DeletePaciente(idPaciente);
        }
        
        public bool UpdateMovilPaciente(System.Guid idPaciente, string movil) {
            return base.Channel.UpdateMovilPaciente(idPaciente, movil);
        }
        
        public bool AplicarLOPD(System.Guid idPaciente) {
            return base.Channel.AplicarLOPD(idPaciente);
        }
        
        public TarifaTratamientoDescriptor[] GetAseguradorasAndTarifasByIdClinicaIdAseguradora(System.Guid idClinica, short idAseguradora) {
            return base.Channel.GetAseguradorasAndTarifasByIdClinicaIdAseguradora(idClinica, idAseguradora);
        }
        
        public System.Collections.Generic.KeyValuePair<AseguradoraMedicaDescriptor, TarifaTratamientoDescriptor[]>[] GetAseguradorasAndTarifasByIdClinica(System.Guid idClinica, System.Nullable<short> idAseguradora) {
            return base.Channel.GetAseguradorasAndTarifasByIdClinica(idClinica, idAseguradora);
        }
        
        public System.Collections.Generic.Dictionary<AseguradoraMedicaDescriptor, TarifaTratamientoDescriptor[]> GetTarifasTratamientosFromAseguradoras(System.Guid idClinica, System.Nullable<TarifaDetallePlanTratamientoState> estadoTarifa) {
            return base.Channel.GetTarifasTratamientosFromAseguradoras(idClinica, estadoTarifa);
        }
        
        public TarifaTratamientoDescriptor[] GetTarifasTratamientosFromAseguradoraRecursive(System.Guid idClinica, short idAseguradoraMedica, System.Nullable<TarifaDetallePlanTratamientoState> estadoTarifa) {
            return base.Channel.GetTarifasTratamientosFromAseguradoraRecursive(idClinica, idAseguradoraMedica, estadoTarifa);
        }
        
        public AseguradoraMedicaDescriptor GetAseguradoraMedicaById(int idAseguradoraMedica, System.Guid idClinica) {
            return base.Channel.GetAseguradoraMedicaById(idAseguradoraMedica, idClinica);
        }
        
        public AseguradoraMedicaDescriptor[] GetAseguradorasMedicas() {
            return base.Channel.GetAseguradorasMedicas();
        }
        
        public AseguradoraMedicaDescriptor[] GetAseguradorasMedicasByIdClinica(System.Guid idClinica) {
            return base.Channel.GetAseguradorasMedicasByIdClinica(idClinica);
        }
        
        public AseguradoraMedicaImportacionDescriptor[] GetAseguradorasMedicasImportacionByIdClinica(System.Guid idClinica) {
            return base.Channel.GetAseguradorasMedicasImportacionByIdClinica(idClinica);
        }
        
        public AseguradoraMedicaDescriptor[] GetAseguradorasMedicasByIdPaciente(System.Guid idPaciente, System.Guid idClinica) {
            return base.Channel.GetAseguradorasMedicasByIdPaciente(idPaciente, idClinica);
        }
        
        public AseguradoraMedicaDescriptor GetAseguradoraMedicaByNombre(string nombre, System.Guid idClinica) {
            return base.Channel.GetAseguradoraMedicaByNombre(nombre, idClinica);
        }
        
        public AseguradoraMedicaDescriptor GetAseguradoraMedicaByCodigo(string nombre, System.Guid idClinica) {
            return base.Channel.GetAseguradoraMedicaByCodigo(nombre, idClinica);
        }
        
        public TarifaTratamientoDescriptor[] GetTarifasTratamientosFromAseguradora(System.Guid idClinica, short idAseguradoraMedica, System.Nullable<TarifaDetallePlanTratamientoState> estadoTarifa) {
            return base.Channel.GetTarifasTratamientosFromAseguradora(idClinica, idAseguradoraMedica, estadoTarifa);
        }
        
        public int GetTarifasTratamientosFromAseguradoraCount(System.Guid idClinica, short idAseguradoraMedica, System.Nullable<TarifaDetallePlanTratamientoState> estadoTarifa) {
            return base.Channel.GetTarifasTratamientosFromAseguradoraCount(idClinica, idAseguradoraMedica, estadoTarifa);
        }
        
        public bool ExistCodigoAseguradora(System.Nullable<int> idAseguradora, string codigo, System.Guid idClinica) {
            return base.Channel.ExistCodigoAseguradora(idAseguradora, codigo, idClinica);
        }
        
        public short SetAseguradoraMedica(AseguradoraMedicaDescriptor aseguradora) {
            return base.Channel.SetAseguradoraMedica(aseguradora);
        }
        
        public bool AddAseguradoraMedicaToClinica(System.Guid idClinica, int idAseguradoraMedica) {
            return base.Channel.AddAseguradoraMedicaToClinica(idClinica, idAseguradoraMedica);
        }
        
        public bool SetAseguradoraMedicaStateFromClinica(System.Guid idClinica, int idAseguradoraMedica, AseguradoraMedicaState estado) {
            return base.Channel.SetAseguradoraMedicaStateFromClinica(idClinica, idAseguradoraMedica, estado);
        }
        
        public bool DeleteAseguradora(int idAseguradora, System.Guid idClinica) {
            return base.Channel.DeleteAseguradora(idAseguradora, idClinica);
        }
        
        public int SetMovimientoPruebaExterna(TrabajoPruebaExternaDescriptor trabajoPruebaExternaDescriptor, System.Guid idClinicaEjecutora) {
            return base.Channel.SetMovimientoPruebaExterna(trabajoPruebaExternaDescriptor, idClinicaEjecutora);
        }
        
        public bool SetMaestroPruebaExterna(MaestroPruebaExternaDescriptor maestroPruebaExternaDescriptor) {
            return base.Channel.SetMaestroPruebaExterna(maestroPruebaExternaDescriptor);
        }
        
        public bool SetCitasToPruebaExterna(int idPruebaExterna, System.Guid[] idsCitasAAsociar) {
            return base.Channel.SetCitasToPruebaExterna(idPruebaExterna, idsCitasAAsociar);
        }
        
        public DatoPacienteDescriptor[] GetDatosPacientes(System.Nullable<DatoType> tipoDato) {
            return base.Channel.GetDatosPacientes(tipoDato);
        }
        
        public PruebaExternaDescriptor[] GetPruebasExternas(System.Guid idPaciente, System.Nullable<System.Guid> idClinica) {
            return base.Channel.GetPruebasExternas(idPaciente, idClinica);
        }
        
        public int GetPruebasExternasCount(System.Guid idPaciente, System.Nullable<System.Guid> idClinica) {
            return base.Channel.GetPruebasExternasCount(idPaciente, idClinica);
        }
        
        public int GetPendingOrSolicitedPruebasExterna(System.Guid idPaciente, System.Nullable<System.Guid> idClinica) {
            return base.Channel.GetPendingOrSolicitedPruebasExterna(idPaciente, idClinica);
        }
        
        public PruebaExternaDescriptor GetPruebaExterna(int idPruebaExterna) {
            return base.Channel.GetPruebaExterna(idPruebaExterna);
        }
        
        public AvisoDescriptor[] GetAvisosPaciente(System.Guid idTargetAviso) {
            return base.Channel.GetAvisosPaciente(idTargetAviso);
        }
        
        public AvisoDescriptor[] GetAvisosPacienteByClinica(System.Guid idTargetAviso, System.Guid idClinica) {
            return base.Channel.GetAvisosPacienteByClinica(idTargetAviso, idClinica);
        }
        
        public int GetAvisosPacienteCount(System.Guid idPaciente) {
            return base.Channel.GetAvisosPacienteCount(idPaciente);
        }
        
        public int GetAvisosCountByAvisoType(System.Guid idClinica, AvisoType avisoType, AvisoState[] listaEstados, System.Nullable<System.DateTime> fecha) {
            return base.Channel.GetAvisosCountByAvisoType(idClinica, avisoType, listaEstados, fecha);
        }
        
        public AvisoDescriptor[] GetAvisosByAvisoType(System.Guid idClinica, AvisoType avisoType, AvisoState[] listaEstados, System.Nullable<System.DateTime> fecha, System.Nullable<int> totalAvisosDevolver) {
            return base.Channel.GetAvisosByAvisoType(idClinica, avisoType, listaEstados, fecha, totalAvisosDevolver);
        }
        
        public int GetAvisosCountByTargetType(System.Guid idClinica, TargetType targetType, AvisoState[] listaEstados, System.Nullable<System.DateTime> fecha) {
            return base.Channel.GetAvisosCountByTargetType(idClinica, targetType, listaEstados, fecha);
        }
        
        public AvisoDescriptor[] GetAvisosByTargetType(System.Guid idClinica, TargetType targetType, AvisoState[] listaEstados, System.Nullable<System.DateTime> fecha, System.Nullable<int> totalAvisosDevolver) {
            return base.Channel.GetAvisosByTargetType(idClinica, targetType, listaEstados, fecha, totalAvisosDevolver);
        }
        
        public BusquedaPacienteDescriptor[] GetAutorrellenoBusquedaPaciente(string cadenaBuscada, byte numeroResultados) {
            return base.Channel.GetAutorrellenoBusquedaPaciente(cadenaBuscada, numeroResultados);
        }
        
        public PacienteSimpleDescriptor[] GetBusquedaPaciente(string cadenaBuscada, System.Nullable<short> numeroResultados) {
            return base.Channel.GetBusquedaPaciente(cadenaBuscada, numeroResultados);
        }
        
        public int GetBusquedaPacienteCount(string cadenaBuscada, System.Nullable<short> numeroResultados) {
            return base.Channel.GetBusquedaPacienteCount(cadenaBuscada, numeroResultados);
        }
        
        public PacienteSimpleDescriptor[] GetBusquedaPacientePorPagina(string cadenaBuscada, System.Nullable<short> numeroResultados, int pagina, int elementos, TipoBusqueda tipoBusqueda) {
            return base.Channel.GetBusquedaPacientePorPagina(cadenaBuscada, numeroResultados, pagina, elementos, tipoBusqueda);
        }
        
        public PacienteDescriptor[] GetIdPacientesByNombreApellidos(string nombre, string apellidos) {
            return base.Channel.GetIdPacientesByNombreApellidos(nombre, apellidos);
        }
        
        public string GetAvisosPruebasObservacionesByIdPaciente(System.Guid idPaciente) {
            return base.Channel.GetAvisosPruebasObservacionesByIdPaciente(idPaciente);
        }
        
        public bool ExistClinicaProfesionalAndHorario(System.Guid idProfesional) {
            return base.Channel.ExistClinicaProfesionalAndHorario(idProfesional);
        }
        
        public string GetLastNumeroHistorial(System.Guid idClinica) {
            return base.Channel.GetLastNumeroHistorial(idClinica);
        }
        
        public string GetNextNumeroHistorial(System.Guid idClinica) {
            return base.Channel.GetNextNumeroHistorial(idClinica);
        }
        
        public bool ExistsNumerohistorial(string numeroHistorial, System.Nullable<System.Guid> idPaciente) {
            return base.Channel.ExistsNumerohistorial(numeroHistorial, idPaciente);
        }
        
        public bool ExistPatientName(string nombre, string apellidos, System.Nullable<System.Guid> idPaciente, System.DateTime fechaNacimiento) {
            return base.Channel.ExistPatientName(nombre, apellidos, idPaciente, fechaNacimiento);
        }
        
        public int GetAvisosPatientCount(System.Guid idClinica, AvisoState[] listaEstados, System.Nullable<System.DateTime> fecha) {
            return base.Channel.GetAvisosPatientCount(idClinica, listaEstados, fecha);
        }
        
        public int GetAvisosClinicCount(System.Guid idClinica, AvisoState[] listaEstados, System.Nullable<System.DateTime> fecha) {
            return base.Channel.GetAvisosClinicCount(idClinica, listaEstados, fecha);
        }
        
        public int GetAvisosProffesionalCount(System.Guid idClinica, System.Guid idProfesional, AvisoState[] listaEstados, System.Nullable<System.DateTime> fecha) {
            return base.Channel.GetAvisosProffesionalCount(idClinica, idProfesional, listaEstados, fecha);
        }
        
        public int[] GetDientesEnOdontrograma(System.Guid idPaciente) {
            return base.Channel.GetDientesEnOdontrograma(idPaciente);
        }
        
        public PacientePredictivoDescriptor[] GetListaPacientes() {
            return base.Channel.GetListaPacientes();
        }
        
        public bool UpdateEstadoPruebaExterna(int idPruebaExterna, PruebaExternaState estado, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora) {
            return base.Channel.UpdateEstadoPruebaExterna(idPruebaExterna, estado, idProfesionalEjecutor, idClinicaEjecutora);
        }
        
        public bool SetDientesEnOdontrograma(System.Guid idPaciente, int[] dientesEnOdontrograma) {
            return base.Channel.SetDientesEnOdontrograma(idPaciente, dientesEnOdontrograma);
        }
        
        public bool SetDientesStringEnOdontrograma(System.Guid idPaciente, string dientesEnOdontrograma) {
            return base.Channel.SetDientesStringEnOdontrograma(idPaciente, dientesEnOdontrograma);
        }
        
        public FicheroDescriptor[] GetFilesByImageDate(System.Guid idPaciente, System.DateTime fechaInicio, System.DateTime fechaFin, string[] extensions, bool isEmptyByteArray) {
            return base.Channel.GetFilesByImageDate(idPaciente, fechaInicio, fechaFin, extensions, isEmptyByteArray);
        }
        
        public string[] GetNombresPacientesBystringArrayIds(string[] idsPacientes) {
            return base.Channel.GetNombresPacientesBystringArrayIds(idsPacientes);
        }
        
        public FicheroSimpleDescriptor[] GetLastIdsFicherosByIdPaciente(System.Guid idPaciente, System.Nullable<int> taken) {
            return base.Channel.GetLastIdsFicherosByIdPaciente(idPaciente, taken);
        }
        
        public bool HasFotoPaciente(System.Guid idPaciente) {
            return base.Channel.HasFotoPaciente(idPaciente);
        }
        
        public byte[] GetFotoPaciente(System.Guid idPaciente) {
            return base.Channel.GetFotoPaciente(idPaciente);
        }
        
        public string GetPassSalud20ByIdPaciente(System.Guid idPaciente) {
            return base.Channel.GetPassSalud20ByIdPaciente(idPaciente);
        }
        
        public int GetPendientesCountByIdPacienteIdClinica(System.Guid idPaciente, System.Guid idClinica) {
            return base.Channel.GetPendientesCountByIdPacienteIdClinica(idPaciente, idClinica);
        }
        
        public bool HasPendientesByIdPacienteIdClinica(System.Guid idPaciente, System.Guid idClinica) {
            return base.Channel.HasPendientesByIdPacienteIdClinica(idPaciente, idClinica);
        }
        
        public PestaniaPendienteDescriptor[] GetPestaniaPendientesByIdPacienteIdClinica(System.Guid idPaciente, System.Guid idClinica) {
            return base.Channel.GetPestaniaPendientesByIdPacienteIdClinica(idPaciente, idClinica);
        }
        
        public FicheroDescriptor[] GetFilesByIdCarpeta(int idCarpeta, string[] extensions, bool isEmptyByteArray) {
            return base.Channel.GetFilesByIdCarpeta(idCarpeta, extensions, isEmptyByteArray);
        }
        
        public CarpetaAlmacenFicherosDescriptor[] GetCarpetasAlmacenFicheroDescriptorByIdPacienteIdClinica(System.Guid idPaciente, System.Nullable<System.Guid> idClinica, TipoCarpetaType[] listaTiposDevueltos) {
            return base.Channel.GetCarpetasAlmacenFicheroDescriptorByIdPacienteIdClinica(idPaciente, idClinica, listaTiposDevueltos);
        }
        
        public BlocHistoricoDescriptor GetBlocHistoricoByIdPacienteIdPieza(System.Guid idPaciente, int idPieza, string resourcePieza, string resourceArcada, string resourceCuadrante, string resourceSextante) {
            return base.Channel.GetBlocHistoricoByIdPacienteIdPieza(idPaciente, idPieza, resourcePieza, resourceArcada, resourceCuadrante, resourceSextante);
        }
        
        public string GetNumeroTarjetaConfianzaDentalByIdPaciente(System.Guid idPaciente) {
            return base.Channel.GetNumeroTarjetaConfianzaDentalByIdPaciente(idPaciente);
        }
        
        public string GetCodigoConfianzaDentalByIdPaciente(System.Guid idPaciente) {
            return base.Channel.GetCodigoConfianzaDentalByIdPaciente(idPaciente);
        }
        
        public BlocHistoricoDescriptor GetBlocHistoricoByIdPaciente(System.Guid idPaciente) {
            return base.Channel.GetBlocHistoricoByIdPaciente(idPaciente);
        }
        
        public PacienteFastDescriptor[] GetPatientFastListByIdPatientList(System.Guid[] idPatientsList) {
            return base.Channel.GetPatientFastListByIdPatientList(idPatientsList);
        }
        
        public System.Nullable<System.Guid> GetIdProfesionalParaCuestionario(System.Guid idClinica) {
            return base.Channel.GetIdProfesionalParaCuestionario(idClinica);
        }
        
        public PacienteDescriptor[] GetPacientes() {
            return base.Channel.GetPacientes();
        }
        
        public ReferidorDescriptor GetReferidorById(System.Guid idReferidor) {
            return base.Channel.GetReferidorById(idReferidor);
        }
        
        public ReferidorDescriptor[] GetReferidores() {
            return base.Channel.GetReferidores();
        }
        
        public PacienteDescriptor[] GetPacientesByIdClinica(System.Guid idClinica) {
            return base.Channel.GetPacientesByIdClinica(idClinica);
        }
        
        public PacienteDescriptor GetPacienteById(System.Guid idPaciente) {
            return base.Channel.GetPacienteById(idPaciente);
        }
        
        public PacienteSimpleDescriptor GetPacienteSimpleById(System.Guid idPaciente) {
            return base.Channel.GetPacienteSimpleById(idPaciente);
        }
        
        public PacienteDescriptor[] GetPacientesByProfesional(System.Guid idProfesional) {
            return base.Channel.GetPacientesByProfesional(idProfesional);
        }
        
        public PacienteDescriptor GetPacienteByAviso(System.Guid idAviso) {
            return base.Channel.GetPacienteByAviso(idAviso);
        }
        
        public string[] GetColoresUtilizados(System.Guid idClinica) {
            return base.Channel.GetColoresUtilizados(idClinica);
        }
        
        public string GetProfesionalColor(System.Guid idClinica, System.Guid idProfesional) {
            return base.Channel.GetProfesionalColor(idClinica, idProfesional);
        }
        
        public System.Nullable<int> GetRolByIdJerarquia(byte idJerarquia) {
            return base.Channel.GetRolByIdJerarquia(idJerarquia);
        }
        
        public System.Nullable<byte> GetJerarquiaByIdRol(int idRol) {
            return base.Channel.GetJerarquiaByIdRol(idRol);
        }
        
        public PerfilProfesionalClinicaDescriptor[] GetPerfilesProfesionalesClinica(System.Guid idClinica) {
            return base.Channel.GetPerfilesProfesionalesClinica(idClinica);
        }
        
        public System.Guid[] GetIdProfesionalByIdMembership(System.Guid idMembership) {
            return base.Channel.GetIdProfesionalByIdMembership(idMembership);
        }
        
        public System.Guid GetIdProfesionalByIdMembershipAndIdClinica(System.Guid idMembership, System.Guid idClinica) {
            return base.Channel.GetIdProfesionalByIdMembershipAndIdClinica(idMembership, idClinica);
        }
        
        public ProfesionalDescriptor[] GetProfesionalesEnAgenda(System.Guid idClinica) {
            return base.Channel.GetProfesionalesEnAgenda(idClinica);
        }
        
        public PerfilProfesionalClinicaDescriptor[] GetPerfilesProfesionalesClinicaActivosEnAgenda(System.Guid idClinica) {
            return base.Channel.GetPerfilesProfesionalesClinicaActivosEnAgenda(idClinica);
        }
        
        public bool DeleteClinicaProfesional(System.Guid idProfesional, System.Guid idClinica) {
            return base.Channel.DeleteClinicaProfesional(idProfesional, idClinica);
        }
        
        public bool DeletePerfilProfesionalClinica(System.Guid idProfesional, System.Guid idClinica) {
            return base.Channel.DeletePerfilProfesionalClinica(idProfesional, idClinica);
        }
        
        public bool SetFotoPacienteByByteArray(System.Guid idPaciente, byte[] foto) {
            return base.Channel.SetFotoPacienteByByteArray(idPaciente, foto);
        }
        
        public bool SetFotoPacienteByIdFichero(System.Guid idPaciente, int idFichero) {
            return base.Channel.SetFotoPacienteByIdFichero(idPaciente, idFichero);
        }
        
        public bool SetPasswordSalud20ToPaciente(System.Guid idPaciente, string password) {
            return base.Channel.SetPasswordSalud20ToPaciente(idPaciente, password);
        }
        
        public bool SetCodigoAndNumeroTarjetaConfianzaDentalToIdPaciente(System.Guid idPaciente, string codigoConfianzaDental, string numeroTarjetaConfianzaDental) {
            return base.Channel.SetCodigoAndNumeroTarjetaConfianzaDentalToIdPaciente(idPaciente, codigoConfianzaDental, numeroTarjetaConfianzaDental);
        }
        
        public bool SetAnotacionHistoria(AnotacionHistoriaDescriptor anotacionHistoriaDescriptor) {
            return base.Channel.SetAnotacionHistoria(anotacionHistoriaDescriptor);
        }
        
        public bool SetIngresosForImport(CobroDescriptor[] listaCobros, string rutaLog) {
            return base.Channel.SetIngresosForImport(listaCobros, rutaLog);
        }
        
        public bool SetPacientesAndIngresosForImport(PacienteDescriptor[] listaPacientes, CobroDescriptor[] listaCobros, string rutaLog) {
            return base.Channel.SetPacientesAndIngresosForImport(listaPacientes, listaCobros, rutaLog);
        }
        
        public PacienteImportacionDescriptor[] GetPacientesImportacionByIdClincia(System.Guid idClinica) {
            return base.Channel.GetPacientesImportacionByIdClincia(idClinica);
        }
        
        public PacienteDescriptor GetPacienteByNumeroHistorial(string numeroHistorial) {
            return base.Channel.GetPacienteByNumeroHistorial(numeroHistorial);
        }
        
        public System.Collections.Generic.Dictionary<PacienteDescriptor, System.Nullable<int>> GetPatientsFromGiocondaByHistoriaNombreApellidos(string historial, string nombre, string apellidos) {
            return base.Channel.GetPatientsFromGiocondaByHistoriaNombreApellidos(historial, nombre, apellidos);
        }
        
        public int GetAvisosProffesionalAnterioresCount(System.Guid idClinica, System.Guid idProfesional, AvisoState[] listaEstados, System.DateTime fechaHasta) {
            return base.Channel.GetAvisosProffesionalAnterioresCount(idClinica, idProfesional, listaEstados, fechaHasta);
        }
        
        public int GetAvisosClinicAnterioresCount(System.Guid idClinica, AvisoState[] listaEstados, System.DateTime fechaHasta) {
            return base.Channel.GetAvisosClinicAnterioresCount(idClinica, listaEstados, fechaHasta);
        }
        
        public int GetAvisosAnterioresPatientCount(System.Guid idClinica, AvisoState[] listaEstados, System.DateTime fechaHasta) {
            return base.Channel.GetAvisosAnterioresPatientCount(idClinica, listaEstados, fechaHasta);
        }
        
        public bool SetReferidor(ReferidorDescriptor referidorDescriptor) {
            return base.Channel.SetReferidor(referidorDescriptor);
        }
        
        public ReturnSaveGiocondaPatientDescriptor SetPacienteFromGioconda(PacienteDescriptor paciente, string nombrePlan, string observacionesPlan, string nombreCarpeta, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora) {
            return base.Channel.SetPacienteFromGioconda(paciente, nombrePlan, observacionesPlan, nombreCarpeta, idProfesionalEjecutor, idClinicaEjecutora);
        }
        
        public bool SetPaciente(PacienteDescriptor paciente, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora) {
            return base.Channel.SetPaciente(paciente, idProfesionalEjecutor, idClinicaEjecutora);
        }
        
        public int SetPruebaExterna(PruebaExternaDescriptor pruebaExterna, System.Guid idProfesionalEjecutor, System.Guid idClinicaEjecutora) {
            return base.Channel.SetPruebaExterna(pruebaExterna, idProfesionalEjecutor, idClinicaEjecutora);
        }
        
        public bool SetHorariosAccesoProfesional(string horario, System.Guid idProfesional) {
            return base.Channel.SetHorariosAccesoProfesional(horario, idProfesional);
        }
        
        public bool SetBlockDay(System.DateTime dayToBlock, System.Nullable<System.Guid> idProfesional, System.Guid idClinica, string anotaciones) {
            return base.Channel.SetBlockDay(dayToBlock, idProfesional, idClinica, anotaciones);
        }
        
        public bool SetIpsAccesoProfesional(string[] listaIps, System.Guid idProfesional) {
            return base.Channel.SetIpsAccesoProfesional(listaIps, idProfesional);
        }
        
        public bool SetProfesional(ProfesionalDescriptor profesional) {
            return base.Channel.SetProfesional(profesional);
        }
        
        public bool SetClinicaProfesional(ClinicaProfesionalDescriptor clinicaProfesional) {
            return base.Channel.SetClinicaProfesional(clinicaProfesional);
        }
        
        public bool SetClinicasProfesionales(ClinicaProfesionalDescriptor[] clinicasProfesionales) {
            return base.Channel.SetClinicasProfesionales(clinicasProfesionales);
        }
        
        public bool SetPerfilProfesionalClinica(PerfilProfesionalClinicaDescriptor perfilProfesional) {
            return base.Channel.SetPerfilProfesionalClinica(perfilProfesional);
        }
        
        public bool SetPassToGerenteBloqueado(string newEncryptedPassword, System.Guid idMembership) {
            return base.Channel.SetPassToGerenteBloqueado(newEncryptedPassword, idMembership);
        }
        
        public bool SetEstadoProfesional(System.Guid idProfesional, System.Guid idClinica, ProfesionalState estado) {
            return base.Channel.SetEstadoProfesional(idProfesional, idClinica, estado);
        }
        
        public bool SetOrdenClinicaProfesional(System.Guid idProfesional, System.Guid idClinica, byte orden) {
            return base.Channel.SetOrdenClinicaProfesional(idProfesional, idClinica, orden);
        }
        
        public string GetHorariosAccesoProfesional(System.Guid idProfesional) {
            return base.Channel.GetHorariosAccesoProfesional(idProfesional);
        }
        
        public string[] GetIpsAccesoProfesional(System.Guid idProfesional) {
            return base.Channel.GetIpsAccesoProfesional(idProfesional);
        }
        
        public BlockedUserDescriptor[] GetUserNameBlockedManager() {
            return base.Channel.GetUserNameBlockedManager();
        }
        
        public byte[] GetRigthsByIdProfesional(System.Guid idProfesional, System.Guid idClinica) {
            return base.Channel.GetRigthsByIdProfesional(idProfesional, idClinica);
        }
        
        public byte GetNivelJerarquiaRolByIdProfesionalIdClinica(System.Guid idProfesional, System.Guid idClinica) {
            return base.Channel.GetNivelJerarquiaRolByIdProfesionalIdClinica(idProfesional, idClinica);
        }
        
        public RolDescriptor[] GetRoles() {
            return base.Channel.GetRoles();
        }
        
        public bool SetRigthsByIdProfesional(System.Guid idProfesional, System.Guid idClinica, byte[] rigths) {
            return base.Channel.SetRigthsByIdProfesional(idProfesional, idClinica, rigths);
        }
        
        public bool SetRigthsRolByIdJerarquia(byte idJerarquia, byte[] rigths) {
            return base.Channel.SetRigthsRolByIdJerarquia(idJerarquia, rigths);
        }
        
        public bool SetRigthsRol(int idRol, byte[] rigths) {
            return base.Channel.SetRigthsRol(idRol, rigths);
        }
        
        public bool EsPacientedeProfesional(System.Guid idPaciente, System.Guid idProfesional) {
            return base.Channel.EsPacientedeProfesional(idPaciente, idProfesional);
        }
        
        public ProfesionalDescriptor GetProfesionalById(System.Guid idProfesional, System.Nullable<System.Guid> idClinica) {
            return base.Channel.GetProfesionalById(idProfesional, idClinica);
        }
        
        public ProfesionalDescriptor[] GetProfesionalesNegocio() {
            return base.Channel.GetProfesionalesNegocio();
        }
        
        public ProfesionalDescriptor[] GetProfesionalesByClinica(System.Guid idClinica) {
            return base.Channel.GetProfesionalesByClinica(idClinica);
        }
        
        public ProfesionalDescriptor[] GetProfesionalesByClinicaExceptUsuarioComun(System.Guid idClinica) {
            return base.Channel.GetProfesionalesByClinicaExceptUsuarioComun(idClinica);
        }
        
        public ProfesionalDescriptor[] GetProfesionalesImportarByClinica(System.Guid idClinicaDesdeImportar, System.Guid idClinicaDondeImportar) {
            return base.Channel.GetProfesionalesImportarByClinica(idClinicaDesdeImportar, idClinicaDondeImportar);
        }
        
        public ProfesionalDescriptor[] GetProfesionalesByPaciente(System.Guid idPaciente) {
            return base.Channel.GetProfesionalesByPaciente(idPaciente);
        }
        
        public PerfilProfesionalClinicaDescriptor GetPerfilProfesionalClinica(System.Guid idProfesional, System.Guid idClinica) {
            return base.Channel.GetPerfilProfesionalClinica(idProfesional, idClinica);
        }
        
        public bool IsColorSelected(System.Guid idProfesional, System.Guid idClinica, string selectedColor) {
            return base.Channel.IsColorSelected(idProfesional, idClinica, selectedColor);
        }
    }
}

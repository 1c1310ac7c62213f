namespace Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="CitaDescriptorControlDiario", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    public class CitaDescriptorControlDiario : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ApellidosPacientePrimeraVisitaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] CodigosDetallesPlanTratamientoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EsCitaPublicaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private CitaState EstadoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] EstadoPruebasExternasField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime FechaAltaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> FechaConfirmacionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HasPagoPlanificadoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> HoraEntradaGabineteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> HoraLlegadaCentroField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdAseguradoraField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdCitaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdClinicaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int[] IdDetallePlanTratamientoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.Guid> IdPacienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.Guid> IdProfesionalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.Guid> IdReferidorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int[] IdsPruebasExternasField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string InstruccionesPreviasField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] ListaColoresFamiliasGetField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] ListaTitleFamiliasGetField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> MinutosDuracionCitaField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MinutosEstimadosDuracionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private CitaModoSolicitudType ModoSolicitudField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombreCompletoPacienteField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombrePacientePrimeraVisitaField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] NombresPruebasExternasField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte NumeroColumnaMedicoField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NumeroHistoriaPacienteField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ObservacionesField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string[] ProveedoresPruebasExternasField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PruebasExternasField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReferidorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool RequiereLlamadaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TelefonoPacienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TelefonoPrimeraVisitaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private CitaType TipoCitaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> endField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime startField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ApellidosPacientePrimeraVisita {
            get {
                return this.ApellidosPacientePrimeraVisitaField;
            }
            set {
                if ((object.ReferenceEquals(this.ApellidosPacientePrimeraVisitaField, value) != true)) {
                    this.ApellidosPacientePrimeraVisitaField = value;
                    this.RaisePropertyChanged("ApellidosPacientePrimeraVisita");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] CodigosDetallesPlanTratamiento {
            get {
                return this.CodigosDetallesPlanTratamientoField;
            }
            set {
                if ((object.ReferenceEquals(this.CodigosDetallesPlanTratamientoField, value) != true)) {
                    this.CodigosDetallesPlanTratamientoField = value;
                    this.RaisePropertyChanged("CodigosDetallesPlanTratamiento");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EsCitaPublica {
            get {
                return this.EsCitaPublicaField;
            }
            set {
                if ((this.EsCitaPublicaField.Equals(value) != true)) {
                    this.EsCitaPublicaField = value;
                    this.RaisePropertyChanged("EsCitaPublica");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CitaState Estado {
            get {
                return this.EstadoField;
            }
            set {
                if ((this.EstadoField.Equals(value) != true)) {
                    this.EstadoField = value;
                    this.RaisePropertyChanged("Estado");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] EstadoPruebasExternas {
            get {
                return this.EstadoPruebasExternasField;
            }
            set {
                if ((object.ReferenceEquals(this.EstadoPruebasExternasField, value) != true)) {
                    this.EstadoPruebasExternasField = value;
                    this.RaisePropertyChanged("EstadoPruebasExternas");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime FechaAlta {
            get {
                return this.FechaAltaField;
            }
            set {
                if ((this.FechaAltaField.Equals(value) != true)) {
                    this.FechaAltaField = value;
                    this.RaisePropertyChanged("FechaAlta");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaConfirmacion {
            get {
                return this.FechaConfirmacionField;
            }
            set {
                if ((this.FechaConfirmacionField.Equals(value) != true)) {
                    this.FechaConfirmacionField = value;
                    this.RaisePropertyChanged("FechaConfirmacion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasPagoPlanificado {
            get {
                return this.HasPagoPlanificadoField;
            }
            set {
                if ((this.HasPagoPlanificadoField.Equals(value) != true)) {
                    this.HasPagoPlanificadoField = value;
                    this.RaisePropertyChanged("HasPagoPlanificado");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> HoraEntradaGabinete {
            get {
                return this.HoraEntradaGabineteField;
            }
            set {
                if ((this.HoraEntradaGabineteField.Equals(value) != true)) {
                    this.HoraEntradaGabineteField = value;
                    this.RaisePropertyChanged("HoraEntradaGabinete");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> HoraLlegadaCentro {
            get {
                return this.HoraLlegadaCentroField;
            }
            set {
                if ((this.HoraLlegadaCentroField.Equals(value) != true)) {
                    this.HoraLlegadaCentroField = value;
                    this.RaisePropertyChanged("HoraLlegadaCentro");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IdAseguradora {
            get {
                return this.IdAseguradoraField;
            }
            set {
                if ((this.IdAseguradoraField.Equals(value) != true)) {
                    this.IdAseguradoraField = value;
                    this.RaisePropertyChanged("IdAseguradora");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IdCita {
            get {
                return this.IdCitaField;
            }
            set {
                if ((this.IdCitaField.Equals(value) != true)) {
                    this.IdCitaField = value;
                    this.RaisePropertyChanged("IdCita");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IdClinica {
            get {
                return this.IdClinicaField;
            }
            set {
                if ((this.IdClinicaField.Equals(value) != true)) {
                    this.IdClinicaField = value;
                    this.RaisePropertyChanged("IdClinica");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int[] IdDetallePlanTratamiento {
            get {
                return this.IdDetallePlanTratamientoField;
            }
            set {
                if ((object.ReferenceEquals(this.IdDetallePlanTratamientoField, value) != true)) {
                    this.IdDetallePlanTratamientoField = value;
                    this.RaisePropertyChanged("IdDetallePlanTratamiento");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> IdPaciente {
            get {
                return this.IdPacienteField;
            }
            set {
                if ((this.IdPacienteField.Equals(value) != true)) {
                    this.IdPacienteField = value;
                    this.RaisePropertyChanged("IdPaciente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> IdProfesional {
            get {
                return this.IdProfesionalField;
            }
            set {
                if ((this.IdProfesionalField.Equals(value) != true)) {
                    this.IdProfesionalField = value;
                    this.RaisePropertyChanged("IdProfesional");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> IdReferidor {
            get {
                return this.IdReferidorField;
            }
            set {
                if ((this.IdReferidorField.Equals(value) != true)) {
                    this.IdReferidorField = value;
                    this.RaisePropertyChanged("IdReferidor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int[] IdsPruebasExternas {
            get {
                return this.IdsPruebasExternasField;
            }
            set {
                if ((object.ReferenceEquals(this.IdsPruebasExternasField, value) != true)) {
                    this.IdsPruebasExternasField = value;
                    this.RaisePropertyChanged("IdsPruebasExternas");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InstruccionesPrevias {
            get {
                return this.InstruccionesPreviasField;
            }
            set {
                if ((object.ReferenceEquals(this.InstruccionesPreviasField, value) != true)) {
                    this.InstruccionesPreviasField = value;
                    this.RaisePropertyChanged("InstruccionesPrevias");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] ListaColoresFamiliasGet {
            get {
                return this.ListaColoresFamiliasGetField;
            }
            set {
                if ((object.ReferenceEquals(this.ListaColoresFamiliasGetField, value) != true)) {
                    this.ListaColoresFamiliasGetField = value;
                    this.RaisePropertyChanged("ListaColoresFamiliasGet");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] ListaTitleFamiliasGet {
            get {
                return this.ListaTitleFamiliasGetField;
            }
            set {
                if ((object.ReferenceEquals(this.ListaTitleFamiliasGetField, value) != true)) {
                    this.ListaTitleFamiliasGetField = value;
                    this.RaisePropertyChanged("ListaTitleFamiliasGet");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> MinutosDuracionCita {
            get {
                return this.MinutosDuracionCitaField;
            }
            set {
                if ((this.MinutosDuracionCitaField.Equals(value) != true)) {
                    this.MinutosDuracionCitaField = value;
                    this.RaisePropertyChanged("MinutosDuracionCita");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int MinutosEstimadosDuracion {
            get {
                return this.MinutosEstimadosDuracionField;
            }
            set {
                if ((this.MinutosEstimadosDuracionField.Equals(value) != true)) {
                    this.MinutosEstimadosDuracionField = value;
                    this.RaisePropertyChanged("MinutosEstimadosDuracion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CitaModoSolicitudType ModoSolicitud {
            get {
                return this.ModoSolicitudField;
            }
            set {
                if ((this.ModoSolicitudField.Equals(value) != true)) {
                    this.ModoSolicitudField = value;
                    this.RaisePropertyChanged("ModoSolicitud");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NombreCompletoPaciente {
            get {
                return this.NombreCompletoPacienteField;
            }
            set {
                if ((object.ReferenceEquals(this.NombreCompletoPacienteField, value) != true)) {
                    this.NombreCompletoPacienteField = value;
                    this.RaisePropertyChanged("NombreCompletoPaciente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NombrePacientePrimeraVisita {
            get {
                return this.NombrePacientePrimeraVisitaField;
            }
            set {
                if ((object.ReferenceEquals(this.NombrePacientePrimeraVisitaField, value) != true)) {
                    this.NombrePacientePrimeraVisitaField = value;
                    this.RaisePropertyChanged("NombrePacientePrimeraVisita");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] NombresPruebasExternas {
            get {
                return this.NombresPruebasExternasField;
            }
            set {
                if ((object.ReferenceEquals(this.NombresPruebasExternasField, value) != true)) {
                    this.NombresPruebasExternasField = value;
                    this.RaisePropertyChanged("NombresPruebasExternas");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte NumeroColumnaMedico {
            get {
                return this.NumeroColumnaMedicoField;
            }
            set {
                if ((this.NumeroColumnaMedicoField.Equals(value) != true)) {
                    this.NumeroColumnaMedicoField = value;
                    this.RaisePropertyChanged("NumeroColumnaMedico");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NumeroHistoriaPaciente {
            get {
                return this.NumeroHistoriaPacienteField;
            }
            set {
                if ((object.ReferenceEquals(this.NumeroHistoriaPacienteField, value) != true)) {
                    this.NumeroHistoriaPacienteField = value;
                    this.RaisePropertyChanged("NumeroHistoriaPaciente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Observaciones {
            get {
                return this.ObservacionesField;
            }
            set {
                if ((object.ReferenceEquals(this.ObservacionesField, value) != true)) {
                    this.ObservacionesField = value;
                    this.RaisePropertyChanged("Observaciones");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] ProveedoresPruebasExternas {
            get {
                return this.ProveedoresPruebasExternasField;
            }
            set {
                if ((object.ReferenceEquals(this.ProveedoresPruebasExternasField, value) != true)) {
                    this.ProveedoresPruebasExternasField = value;
                    this.RaisePropertyChanged("ProveedoresPruebasExternas");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PruebasExternas {
            get {
                return this.PruebasExternasField;
            }
            set {
                if ((this.PruebasExternasField.Equals(value) != true)) {
                    this.PruebasExternasField = value;
                    this.RaisePropertyChanged("PruebasExternas");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Referidor {
            get {
                return this.ReferidorField;
            }
            set {
                if ((object.ReferenceEquals(this.ReferidorField, value) != true)) {
                    this.ReferidorField = value;
                    this.RaisePropertyChanged("Referidor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool RequiereLlamada {
            get {
                return this.RequiereLlamadaField;
            }
            set {
                if ((this.RequiereLlamadaField.Equals(value) != true)) {
                    this.RequiereLlamadaField = value;
                    this.RaisePropertyChanged("RequiereLlamada");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TelefonoPaciente {
            get {
                return this.TelefonoPacienteField;
            }
            set {
                if ((object.ReferenceEquals(this.TelefonoPacienteField, value) != true)) {
                    this.TelefonoPacienteField = value;
                    this.RaisePropertyChanged("TelefonoPaciente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TelefonoPrimeraVisita {
            get {
                return this.TelefonoPrimeraVisitaField;
            }
            set {
                if ((object.ReferenceEquals(this.TelefonoPrimeraVisitaField, value) != true)) {
                    this.TelefonoPrimeraVisitaField = value;
                    this.RaisePropertyChanged("TelefonoPrimeraVisita");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CitaType TipoCita {
            get {
                return this.TipoCitaField;
            }
            set {
                if ((this.TipoCitaField.Equals(value) != true)) {
                    this.TipoCitaField = value;
                    this.RaisePropertyChanged("TipoCita");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> end {
            get {
                return this.endField;
            }
            set {
                if ((this.endField.Equals(value) != true)) {
                    this.endField = value;
                    this.RaisePropertyChanged("end");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime start {
            get {
                return this.startField;
            }
            set {
                if ((this.startField.Equals(value) != true)) {
                    this.startField = value;
                    this.RaisePropertyChanged("start");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="CitaTemporalDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    public class CitaTemporalDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ApellidosPacientePrimeraVisitaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime FechaAltaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GetNombreProfesionalCreadorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdCitaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.Guid> IdCitaAsociadaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdClinicaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.Guid> IdPacienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.Guid> IdProfesionalCreadorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int[] IdsDetallesTratamientosField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int[] IdsPruebasField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string InstruccionesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string InstruccionesRecepcionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private CitaModoSolicitudType ModoSolicitudField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombreCompletoPacienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombrePacientePrimeraVisitaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ObservacionesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TelefonoPrimeraVisitaField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ApellidosPacientePrimeraVisita {
            get {
                return this.ApellidosPacientePrimeraVisitaField;
            }
            set {
                if ((object.ReferenceEquals(this.ApellidosPacientePrimeraVisitaField, value) != true)) {
                    this.ApellidosPacientePrimeraVisitaField = value;
                    this.RaisePropertyChanged("ApellidosPacientePrimeraVisita");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime FechaAlta {
            get {
                return this.FechaAltaField;
            }
            set {
                if ((this.FechaAltaField.Equals(value) != true)) {
                    this.FechaAltaField = value;
                    this.RaisePropertyChanged("FechaAlta");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GetNombreProfesionalCreador {
            get {
                return this.GetNombreProfesionalCreadorField;
            }
            set {
                if ((object.ReferenceEquals(this.GetNombreProfesionalCreadorField, value) != true)) {
                    this.GetNombreProfesionalCreadorField = value;
                    this.RaisePropertyChanged("GetNombreProfesionalCreador");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IdCita {
            get {
                return this.IdCitaField;
            }
            set {
                if ((this.IdCitaField.Equals(value) != true)) {
                    this.IdCitaField = value;
                    this.RaisePropertyChanged("IdCita");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> IdCitaAsociada {
            get {
                return this.IdCitaAsociadaField;
            }
            set {
                if ((this.IdCitaAsociadaField.Equals(value) != true)) {
                    this.IdCitaAsociadaField = value;
                    this.RaisePropertyChanged("IdCitaAsociada");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IdClinica {
            get {
                return this.IdClinicaField;
            }
            set {
                if ((this.IdClinicaField.Equals(value) != true)) {
                    this.IdClinicaField = value;
                    this.RaisePropertyChanged("IdClinica");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> IdPaciente {
            get {
                return this.IdPacienteField;
            }
            set {
                if ((this.IdPacienteField.Equals(value) != true)) {
                    this.IdPacienteField = value;
                    this.RaisePropertyChanged("IdPaciente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> IdProfesionalCreador {
            get {
                return this.IdProfesionalCreadorField;
            }
            set {
                if ((this.IdProfesionalCreadorField.Equals(value) != true)) {
                    this.IdProfesionalCreadorField = value;
                    this.RaisePropertyChanged("IdProfesionalCreador");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int[] IdsDetallesTratamientos {
            get {
                return this.IdsDetallesTratamientosField;
            }
            set {
                if ((object.ReferenceEquals(this.IdsDetallesTratamientosField, value) != true)) {
                    this.IdsDetallesTratamientosField = value;
                    this.RaisePropertyChanged("IdsDetallesTratamientos");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int[] IdsPruebas {
            get {
                return this.IdsPruebasField;
            }
            set {
                if ((object.ReferenceEquals(this.IdsPruebasField, value) != true)) {
                    this.IdsPruebasField = value;
                    this.RaisePropertyChanged("IdsPruebas");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Instrucciones {
            get {
                return this.InstruccionesField;
            }
            set {
                if ((object.ReferenceEquals(this.InstruccionesField, value) != true)) {
                    this.InstruccionesField = value;
                    this.RaisePropertyChanged("Instrucciones");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InstruccionesRecepcion {
            get {
                return this.InstruccionesRecepcionField;
            }
            set {
                if ((object.ReferenceEquals(this.InstruccionesRecepcionField, value) != true)) {
                    this.InstruccionesRecepcionField = value;
                    this.RaisePropertyChanged("InstruccionesRecepcion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CitaModoSolicitudType ModoSolicitud {
            get {
                return this.ModoSolicitudField;
            }
            set {
                if ((this.ModoSolicitudField.Equals(value) != true)) {
                    this.ModoSolicitudField = value;
                    this.RaisePropertyChanged("ModoSolicitud");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NombreCompletoPaciente {
            get {
                return this.NombreCompletoPacienteField;
            }
            set {
                if ((object.ReferenceEquals(this.NombreCompletoPacienteField, value) != true)) {
                    this.NombreCompletoPacienteField = value;
                    this.RaisePropertyChanged("NombreCompletoPaciente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NombrePacientePrimeraVisita {
            get {
                return this.NombrePacientePrimeraVisitaField;
            }
            set {
                if ((object.ReferenceEquals(this.NombrePacientePrimeraVisitaField, value) != true)) {
                    this.NombrePacientePrimeraVisitaField = value;
                    this.RaisePropertyChanged("NombrePacientePrimeraVisita");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Observaciones {
            get {
                return this.ObservacionesField;
            }
            set {
                if ((object.ReferenceEquals(this.ObservacionesField, value) != true)) {
                    this.ObservacionesField = value;
                    this.RaisePropertyChanged("Observaciones");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TelefonoPrimeraVisita {
            get {
                return this.TelefonoPrimeraVisitaField;
            }
            set {
                if ((object.ReferenceEquals(this.TelefonoPrimeraVisitaField, value) != true)) {
                    this.TelefonoPrimeraVisitaField = value;
                    this.RaisePropertyChanged("TelefonoPrimeraVisita");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ControlDiarioTactilDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    public class ControlDiarioTactilDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ColorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdProfesionalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private CitaControlDiarioTactilDescriptor[] ListaCitasGabineteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private CitaControlDiarioTactilDescriptor[] ListaCitasSalaEsperaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombreProfesionalField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Color {
            get {
                return this.ColorField;
            }
            set {
                if ((object.ReferenceEquals(this.ColorField, value) != true)) {
                    this.ColorField = value;
                    this.RaisePropertyChanged("Color");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IdProfesional {
            get {
                return this.IdProfesionalField;
            }
            set {
                if ((this.IdProfesionalField.Equals(value) != true)) {
                    this.IdProfesionalField = value;
                    this.RaisePropertyChanged("IdProfesional");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CitaControlDiarioTactilDescriptor[] ListaCitasGabinete {
            get {
                return this.ListaCitasGabineteField;
            }
            set {
                if ((object.ReferenceEquals(this.ListaCitasGabineteField, value) != true)) {
                    this.ListaCitasGabineteField = value;
                    this.RaisePropertyChanged("ListaCitasGabinete");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CitaControlDiarioTactilDescriptor[] ListaCitasSalaEspera {
            get {
                return this.ListaCitasSalaEsperaField;
            }
            set {
                if ((object.ReferenceEquals(this.ListaCitasSalaEsperaField, value) != true)) {
                    this.ListaCitasSalaEsperaField = value;
                    this.RaisePropertyChanged("ListaCitasSalaEspera");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NombreProfesional {
            get {
                return this.NombreProfesionalField;
            }
            set {
                if ((object.ReferenceEquals(this.NombreProfesionalField, value) != true)) {
                    this.NombreProfesionalField = value;
                    this.RaisePropertyChanged("NombreProfesional");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

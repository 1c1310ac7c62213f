#pragma warning disable 1591

namespace Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CitaDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [System.SerializableAttribute()]
    public partial class CitaDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ApellidosPacientePrimeraVisitaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EsCitaPublicaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private CitaState EstadoField;
        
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
        private System.Nullable<System.Guid> IdCitaAsociadaField;
        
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
        private string InstruccionesProximasField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> MinutosDuracionCitaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MinutosEstimadosDuracionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private CitaModoSolicitudType ModoSolicitudField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MotivoAnulacionCitaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombreCompletoPacienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombrePacientePrimeraVisitaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte NumeroColumnaMedicoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ObservacionesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PruebasExternasField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool RequiereLlamadaField;
        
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
        public string InstruccionesProximas {
            get {
                return this.InstruccionesProximasField;
            }
            set {
                if ((object.ReferenceEquals(this.InstruccionesProximasField, value) != true)) {
                    this.InstruccionesProximasField = value;
                    this.RaisePropertyChanged("InstruccionesProximas");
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
        public string MotivoAnulacionCita {
            get {
                return this.MotivoAnulacionCitaField;
            }
            set {
                if ((object.ReferenceEquals(this.MotivoAnulacionCitaField, value) != true)) {
                    this.MotivoAnulacionCitaField = value;
                    this.RaisePropertyChanged("MotivoAnulacionCita");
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
}

#pragma warning restore 1591

namespace Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CobroPacienteDetalleDescriptorGet", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [System.SerializableAttribute()]
    public partial class CobroPacienteDetalleDescriptorGet : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodigoTratamientoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.DetallePlanTratamientoState EstadoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime FechaTratamientoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdDetalleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdtratamientoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal ImporteCobradoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombreProfesionalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ObservacionesDetalleTratamientoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.CosteType TipoCosteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TituloTratamientoAseguradoraField;
        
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
        public string CodigoTratamiento {
            get {
                return this.CodigoTratamientoField;
            }
            set {
                if ((object.ReferenceEquals(this.CodigoTratamientoField, value) != true)) {
                    this.CodigoTratamientoField = value;
                    this.RaisePropertyChanged("CodigoTratamiento");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.DetallePlanTratamientoState Estado {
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
        public System.DateTime FechaTratamiento {
            get {
                return this.FechaTratamientoField;
            }
            set {
                if ((this.FechaTratamientoField.Equals(value) != true)) {
                    this.FechaTratamientoField = value;
                    this.RaisePropertyChanged("FechaTratamiento");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IdDetalle {
            get {
                return this.IdDetalleField;
            }
            set {
                if ((this.IdDetalleField.Equals(value) != true)) {
                    this.IdDetalleField = value;
                    this.RaisePropertyChanged("IdDetalle");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Idtratamiento {
            get {
                return this.IdtratamientoField;
            }
            set {
                if ((this.IdtratamientoField.Equals(value) != true)) {
                    this.IdtratamientoField = value;
                    this.RaisePropertyChanged("Idtratamiento");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ImporteCobrado {
            get {
                return this.ImporteCobradoField;
            }
            set {
                if ((this.ImporteCobradoField.Equals(value) != true)) {
                    this.ImporteCobradoField = value;
                    this.RaisePropertyChanged("ImporteCobrado");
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ObservacionesDetalleTratamiento {
            get {
                return this.ObservacionesDetalleTratamientoField;
            }
            set {
                if ((object.ReferenceEquals(this.ObservacionesDetalleTratamientoField, value) != true)) {
                    this.ObservacionesDetalleTratamientoField = value;
                    this.RaisePropertyChanged("ObservacionesDetalleTratamiento");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.CosteType TipoCoste {
            get {
                return this.TipoCosteField;
            }
            set {
                if ((this.TipoCosteField.Equals(value) != true)) {
                    this.TipoCosteField = value;
                    this.RaisePropertyChanged("TipoCoste");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TituloTratamientoAseguradora {
            get {
                return this.TituloTratamientoAseguradoraField;
            }
            set {
                if ((object.ReferenceEquals(this.TituloTratamientoAseguradoraField, value) != true)) {
                    this.TituloTratamientoAseguradoraField = value;
                    this.RaisePropertyChanged("TituloTratamientoAseguradora");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CobroPlanTratamientoDescriptorGet", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [System.SerializableAttribute()]
    public partial class CobroPlanTratamientoDescriptorGet : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.CobroState EstadoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime FechaAltaTratamientoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdPlanField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal ImporteCobradoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombreProfesionalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ObservacionesTratamientoPacienteField;
        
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
        public Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.CobroState Estado {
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
        public System.DateTime FechaAltaTratamiento {
            get {
                return this.FechaAltaTratamientoField;
            }
            set {
                if ((this.FechaAltaTratamientoField.Equals(value) != true)) {
                    this.FechaAltaTratamientoField = value;
                    this.RaisePropertyChanged("FechaAltaTratamiento");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IdPlan {
            get {
                return this.IdPlanField;
            }
            set {
                if ((this.IdPlanField.Equals(value) != true)) {
                    this.IdPlanField = value;
                    this.RaisePropertyChanged("IdPlan");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ImporteCobrado {
            get {
                return this.ImporteCobradoField;
            }
            set {
                if ((this.ImporteCobradoField.Equals(value) != true)) {
                    this.ImporteCobradoField = value;
                    this.RaisePropertyChanged("ImporteCobrado");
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ObservacionesTratamientoPaciente {
            get {
                return this.ObservacionesTratamientoPacienteField;
            }
            set {
                if ((object.ReferenceEquals(this.ObservacionesTratamientoPacienteField, value) != true)) {
                    this.ObservacionesTratamientoPacienteField = value;
                    this.RaisePropertyChanged("ObservacionesTratamientoPaciente");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GastoDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [System.SerializableAttribute()]
    public partial class GastoDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescripcionGastoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.IngresoGastoGeneralState EstadoGastoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime FechaAltaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime FechaGastoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> FechaPagadoGastoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal IVAGastoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.Guid> IdClinicaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdCuentaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdGastoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.Guid> IdProfesionalCreadorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NumeroFacturaGastoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.FormaCobroType TipoFormaCobroField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal TotalGastoField;
        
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
        public string DescripcionGasto {
            get {
                return this.DescripcionGastoField;
            }
            set {
                if ((object.ReferenceEquals(this.DescripcionGastoField, value) != true)) {
                    this.DescripcionGastoField = value;
                    this.RaisePropertyChanged("DescripcionGasto");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.IngresoGastoGeneralState EstadoGasto {
            get {
                return this.EstadoGastoField;
            }
            set {
                if ((this.EstadoGastoField.Equals(value) != true)) {
                    this.EstadoGastoField = value;
                    this.RaisePropertyChanged("EstadoGasto");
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
        public System.DateTime FechaGasto {
            get {
                return this.FechaGastoField;
            }
            set {
                if ((this.FechaGastoField.Equals(value) != true)) {
                    this.FechaGastoField = value;
                    this.RaisePropertyChanged("FechaGasto");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaPagadoGasto {
            get {
                return this.FechaPagadoGastoField;
            }
            set {
                if ((this.FechaPagadoGastoField.Equals(value) != true)) {
                    this.FechaPagadoGastoField = value;
                    this.RaisePropertyChanged("FechaPagadoGasto");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal IVAGasto {
            get {
                return this.IVAGastoField;
            }
            set {
                if ((this.IVAGastoField.Equals(value) != true)) {
                    this.IVAGastoField = value;
                    this.RaisePropertyChanged("IVAGasto");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> IdClinica {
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
        public System.Guid IdCuenta {
            get {
                return this.IdCuentaField;
            }
            set {
                if ((this.IdCuentaField.Equals(value) != true)) {
                    this.IdCuentaField = value;
                    this.RaisePropertyChanged("IdCuenta");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IdGasto {
            get {
                return this.IdGastoField;
            }
            set {
                if ((this.IdGastoField.Equals(value) != true)) {
                    this.IdGastoField = value;
                    this.RaisePropertyChanged("IdGasto");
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
        public string NumeroFacturaGasto {
            get {
                return this.NumeroFacturaGastoField;
            }
            set {
                if ((object.ReferenceEquals(this.NumeroFacturaGastoField, value) != true)) {
                    this.NumeroFacturaGastoField = value;
                    this.RaisePropertyChanged("NumeroFacturaGasto");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.FormaCobroType TipoFormaCobro {
            get {
                return this.TipoFormaCobroField;
            }
            set {
                if ((this.TipoFormaCobroField.Equals(value) != true)) {
                    this.TipoFormaCobroField = value;
                    this.RaisePropertyChanged("TipoFormaCobro");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal TotalGasto {
            get {
                return this.TotalGastoField;
            }
            set {
                if ((this.TotalGastoField.Equals(value) != true)) {
                    this.TotalGastoField = value;
                    this.RaisePropertyChanged("TotalGasto");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CierreCajaClinicaDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [System.SerializableAttribute()]
    public partial class CierreCajaClinicaDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal EfectivoCajaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> FechaFinField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime FechaInicioField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdCajaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.Guid> IdClinicaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdProfesionalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.GastoDescriptor[] ListaGastosField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.IngresosGeneralesDescriptor[] ListaIngresosGeneralesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal SaldoAnteriorField;
        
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
        public decimal EfectivoCaja {
            get {
                return this.EfectivoCajaField;
            }
            set {
                if ((this.EfectivoCajaField.Equals(value) != true)) {
                    this.EfectivoCajaField = value;
                    this.RaisePropertyChanged("EfectivoCaja");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaFin {
            get {
                return this.FechaFinField;
            }
            set {
                if ((this.FechaFinField.Equals(value) != true)) {
                    this.FechaFinField = value;
                    this.RaisePropertyChanged("FechaFin");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime FechaInicio {
            get {
                return this.FechaInicioField;
            }
            set {
                if ((this.FechaInicioField.Equals(value) != true)) {
                    this.FechaInicioField = value;
                    this.RaisePropertyChanged("FechaInicio");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IdCaja {
            get {
                return this.IdCajaField;
            }
            set {
                if ((this.IdCajaField.Equals(value) != true)) {
                    this.IdCajaField = value;
                    this.RaisePropertyChanged("IdCaja");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> IdClinica {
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
        public Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.GastoDescriptor[] ListaGastos {
            get {
                return this.ListaGastosField;
            }
            set {
                if ((object.ReferenceEquals(this.ListaGastosField, value) != true)) {
                    this.ListaGastosField = value;
                    this.RaisePropertyChanged("ListaGastos");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.IngresosGeneralesDescriptor[] ListaIngresosGenerales {
            get {
                return this.ListaIngresosGeneralesField;
            }
            set {
                if ((object.ReferenceEquals(this.ListaIngresosGeneralesField, value) != true)) {
                    this.ListaIngresosGeneralesField = value;
                    this.RaisePropertyChanged("ListaIngresosGenerales");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal SaldoAnterior {
            get {
                return this.SaldoAnteriorField;
            }
            set {
                if ((this.SaldoAnteriorField.Equals(value) != true)) {
                    this.SaldoAnteriorField = value;
                    this.RaisePropertyChanged("SaldoAnterior");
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AvisoDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [System.SerializableAttribute()]
    public partial class AvisoDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EsAvisoPublicoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.AvisoState EstadoAvisoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime FechaAltaAvisoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> FechaAvisoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> FechaRecordatorioField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdAvisoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.Guid> IdClinicaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdUsuarioCreadorAvisoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte PrioridadAvisoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TextoAvisoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.AvisoType TipoAvisoField;
        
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
        public bool EsAvisoPublico {
            get {
                return this.EsAvisoPublicoField;
            }
            set {
                if ((this.EsAvisoPublicoField.Equals(value) != true)) {
                    this.EsAvisoPublicoField = value;
                    this.RaisePropertyChanged("EsAvisoPublico");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.AvisoState EstadoAviso {
            get {
                return this.EstadoAvisoField;
            }
            set {
                if ((this.EstadoAvisoField.Equals(value) != true)) {
                    this.EstadoAvisoField = value;
                    this.RaisePropertyChanged("EstadoAviso");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime FechaAltaAviso {
            get {
                return this.FechaAltaAvisoField;
            }
            set {
                if ((this.FechaAltaAvisoField.Equals(value) != true)) {
                    this.FechaAltaAvisoField = value;
                    this.RaisePropertyChanged("FechaAltaAviso");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaAviso {
            get {
                return this.FechaAvisoField;
            }
            set {
                if ((this.FechaAvisoField.Equals(value) != true)) {
                    this.FechaAvisoField = value;
                    this.RaisePropertyChanged("FechaAviso");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaRecordatorio {
            get {
                return this.FechaRecordatorioField;
            }
            set {
                if ((this.FechaRecordatorioField.Equals(value) != true)) {
                    this.FechaRecordatorioField = value;
                    this.RaisePropertyChanged("FechaRecordatorio");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IdAviso {
            get {
                return this.IdAvisoField;
            }
            set {
                if ((this.IdAvisoField.Equals(value) != true)) {
                    this.IdAvisoField = value;
                    this.RaisePropertyChanged("IdAviso");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.Guid> IdClinica {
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
        public System.Guid IdUsuarioCreadorAviso {
            get {
                return this.IdUsuarioCreadorAvisoField;
            }
            set {
                if ((this.IdUsuarioCreadorAvisoField.Equals(value) != true)) {
                    this.IdUsuarioCreadorAvisoField = value;
                    this.RaisePropertyChanged("IdUsuarioCreadorAviso");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte PrioridadAviso {
            get {
                return this.PrioridadAvisoField;
            }
            set {
                if ((this.PrioridadAvisoField.Equals(value) != true)) {
                    this.PrioridadAvisoField = value;
                    this.RaisePropertyChanged("PrioridadAviso");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TextoAviso {
            get {
                return this.TextoAvisoField;
            }
            set {
                if ((object.ReferenceEquals(this.TextoAvisoField, value) != true)) {
                    this.TextoAvisoField = value;
                    this.RaisePropertyChanged("TextoAviso");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.AvisoType TipoAviso {
            get {
                return this.TipoAvisoField;
            }
            set {
                if ((this.TipoAvisoField.Equals(value) != true)) {
                    this.TipoAvisoField = value;
                    this.RaisePropertyChanged("TipoAviso");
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

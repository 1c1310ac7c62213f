using System;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.ComponentModel;
using System.CodeDom.Compiler;

namespace Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService
{
    [DebuggerStepThrough]
    [Serializable]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0"), DataContract(Name = "CitaControlDiarioTactilDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public partial class CitaControlDiarioTactilDescriptor : object, IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [OptionalField]
        private bool EsPrimeraVisitaField;

        [OptionalField]
        private System.DateTime HoraCitaField;

        [OptionalField]
        private System.Guid IdCitaField;

        [OptionalField]
        private System.Nullable<System.Guid> IdPacienteField;

        [OptionalField]
        private string IntruccionesPreviasField;

        [OptionalField]
        private System.Nullable<int> MinutosEnSalaEsperaField;

        [OptionalField]
        private string NombrePacienteField;

        [OptionalField]
        private string NombreReferidorField;

        [OptionalField]
        private string ObservacionesCitaField;

        [OptionalField]
        private PruebaExternaPantallaTactilDescriptor[] PruebasExternasAsociadasField;

        [OptionalField]
        private bool TieneNotificacionesField;

        [OptionalField]
        private bool TieneObservacionesField;

        [OptionalField]
        private string[] TratamientosAsociadosField;

        [Browsable(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        [DataMember()]
        public bool EsPrimeraVisita
        {
            get
            {
                return this.EsPrimeraVisitaField;
            }
            set
            {
                if ((this.EsPrimeraVisitaField.Equals(value) != true))
                {
                    this.EsPrimeraVisitaField = value;
                    this.RaisePropertyChanged("EsPrimeraVisita");
                }
            }
        }

        [DataMember()]
        public System.DateTime HoraCita
        {
            get
            {
                return this.HoraCitaField;
            }
            set
            {
                if ((this.HoraCitaField.Equals(value) != true))
                {
                    this.HoraCitaField = value;
                    this.RaisePropertyChanged("HoraCita");
                }
            }
        }

        [DataMember()]
        public System.Guid IdCita
        {
            get
            {
                return this.IdCitaField;
            }
            set
            {
                if ((this.IdCitaField.Equals(value) != true))
                {
                    this.IdCitaField = value;
                    this.RaisePropertyChanged("IdCita");
                }
            }
        }

        [DataMember()]
        public System.Nullable<System.Guid> IdPaciente
        {
            get
            {
                return this.IdPacienteField;
            }
            set
            {
                if ((this.IdPacienteField.Equals(value) != true))
                {
                    this.IdPacienteField = value;
                    this.RaisePropertyChanged("IdPaciente");
                }
            }
        }

        [DataMember()]
        public string IntruccionesPrevias
        {
            get
            {
                return this.IntruccionesPreviasField;
            }
            set
            {
                if ((object.ReferenceEquals(this.IntruccionesPreviasField, value) != true))
                {
                    this.IntruccionesPreviasField = value;
                    this.RaisePropertyChanged("IntruccionesPrevias");
                }
            }
        }

        [DataMember()]
        public System.Nullable<int> MinutosEnSalaEspera
        {
            get
            {
                return this.MinutosEnSalaEsperaField;
            }
            set
            {
                if ((this.MinutosEnSalaEsperaField.Equals(value) != true))
                {
                    this.MinutosEnSalaEsperaField = value;
                    this.RaisePropertyChanged("MinutosEnSalaEspera");
                }
            }
        }

        [DataMember()]
        public string NombrePaciente
        {
            get
            {
                return this.NombrePacienteField;
            }
            set
            {
                if ((object.ReferenceEquals(this.NombrePacienteField, value) != true))
                {
                    this.NombrePacienteField = value;
                    this.RaisePropertyChanged("NombrePaciente");
                }
            }
        }

        [DataMember()]
        public string NombreReferidor
        {
            get
            {
                return this.NombreReferidorField;
            }
            set
            {
                if ((object.ReferenceEquals(this.NombreReferidorField, value) != true))
                {
                    this.NombreReferidorField = value;
                    this.RaisePropertyChanged("NombreReferidor");
                }
            }
        }

        [DataMember()]
        public string ObservacionesCita
        {
            get
            {
                return this.ObservacionesCitaField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ObservacionesCitaField, value) != true))
                {
                    this.ObservacionesCitaField = value;
                    this.RaisePropertyChanged("ObservacionesCita");
                }
            }
        }

        [DataMember()]
        public PruebaExternaPantallaTactilDescriptor[] PruebasExternasAsociadas
        {
            get
            {
                return this.PruebasExternasAsociadasField;
            }
            set
            {
                if ((object.ReferenceEquals(this.PruebasExternasAsociadasField, value) != true))
                {
                    this.PruebasExternasAsociadasField = value;
                    this.RaisePropertyChanged("PruebasExternasAsociadas");
                }
            }
        }

        [DataMember()]
        public bool TieneNotificaciones
        {
            get
            {
                return this.TieneNotificacionesField;
            }
            set
            {
                if ((this.TieneNotificacionesField.Equals(value) != true))
                {
                    this.TieneNotificacionesField = value;
                    this.RaisePropertyChanged("TieneNotificaciones");
                }
            }
        }

        [DataMember()]
        public bool TieneObservaciones
        {
            get
            {
                return this.TieneObservacionesField;
            }
            set
            {
                if ((this.TieneObservacionesField.Equals(value) != true))
                {
                    this.TieneObservacionesField = value;
                    this.RaisePropertyChanged("TieneObservaciones");
                }
            }
        }

        [DataMember()]
        public string[] TratamientosAsociados
        {
            get
            {
                return this.TratamientosAsociadosField;
            }
            set
            {
                if ((object.ReferenceEquals(this.TratamientosAsociadosField, value) != true))
                {
                    this.TratamientosAsociadosField = value;
                    this.RaisePropertyChanged("TratamientosAsociados");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

namespace Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService
{
    [DebuggerStepThrough()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="PruebaExternaPantallaTactilDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [SerializableAttribute()]
    public partial class PruebaExternaPantallaTactilDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [OptionalFieldAttribute()]
        private PruebaExternaState EstadoField;
        
        [OptionalFieldAttribute()]
        private string NombreField;
        
        [BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [DataMemberAttribute()]
        public PruebaExternaState Estado {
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
        
        [DataMemberAttribute()]
        public string Nombre {
            get {
                return this.NombreField;
            }
            set {
                if ((object.ReferenceEquals(this.NombreField, value) != true)) {
                    this.NombreField = value;
                    this.RaisePropertyChanged("Nombre");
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
    
    [DebuggerStepThrough()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="PantallaTactilSalaEsperaDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [SerializableAttribute()]
    public partial class PantallaTactilSalaEsperaDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [OptionalFieldAttribute()]
        private string ColorField;
        
        [OptionalFieldAttribute()]
        private System.Guid IdProfesionalField;
        
        [OptionalFieldAttribute()]
        private CitaPantallaTactilSalaEsperaDescriptor[] ListaCitasNoLlegoField;
        
        [OptionalFieldAttribute()]
        private CitaPantallaTactilSalaEsperaDescriptor[] ListaCitasSalaEsperaDescriptorField;
        
        [OptionalFieldAttribute()]
        private string NombreDoctorField;
        
        [BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [DataMemberAttribute()]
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
        
        [DataMemberAttribute()]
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
        
        [DataMemberAttribute()]
        public CitaPantallaTactilSalaEsperaDescriptor[] ListaCitasNoLlego {
            get {
                return this.ListaCitasNoLlegoField;
            }
            set {
                if ((object.ReferenceEquals(this.ListaCitasNoLlegoField, value) != true)) {
                    this.ListaCitasNoLlegoField = value;
                    this.RaisePropertyChanged("ListaCitasNoLlego");
                }
            }
        }
        
        [DataMemberAttribute()]
        public CitaPantallaTactilSalaEsperaDescriptor[] ListaCitasSalaEsperaDescriptor {
            get {
                return this.ListaCitasSalaEsperaDescriptorField;
            }
            set {
                if ((object.ReferenceEquals(this.ListaCitasSalaEsperaDescriptorField, value) != true)) {
                    this.ListaCitasSalaEsperaDescriptorField = value;
                    this.RaisePropertyChanged("ListaCitasSalaEsperaDescriptor");
                }
            }
        }
        
        [DataMemberAttribute()]
        public string NombreDoctor {
            get {
                return this.NombreDoctorField;
            }
            set {
                if ((object.ReferenceEquals(this.NombreDoctorField, value) != true)) {
                    this.NombreDoctorField = value;
                    this.RaisePropertyChanged("NombreDoctor");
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

    [DebuggerStepThrough()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="CitaPantallaTactilSalaEsperaDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [SerializableAttribute()]
    public partial class CitaPantallaTactilSalaEsperaDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged 
    {
        
        [NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [OptionalFieldAttribute()]
        private bool EsPrimeraVisitaField;
        
        [OptionalFieldAttribute()]
        private bool HasFotoField;
        
        [OptionalFieldAttribute()]
        private System.DateTime HoraCitaEndField;
        
        [OptionalFieldAttribute()]
        private System.DateTime HoraCitaStartField;
        
        [OptionalFieldAttribute()]
        private System.Guid IdCitaField;
        
        [OptionalFieldAttribute()]
        private System.Nullable<System.Guid> IdPacienteField;
        
        [OptionalFieldAttribute()]
        private string NombreField;

        [OptionalFieldAttribute()]
        private string NombreCompletoPacienteField;

        [BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [DataMemberAttribute()]
        public bool EsPrimeraVisita {
            get {
                return this.EsPrimeraVisitaField;
            }
            set {
                if ((this.EsPrimeraVisitaField.Equals(value) != true)) {
                    this.EsPrimeraVisitaField = value;
                    this.RaisePropertyChanged("EsPrimeraVisita");
                }
            }
        }
        
        [DataMemberAttribute()]
        public bool HasFoto {
            get {
                return this.HasFotoField;
            }
            set {
                if ((this.HasFotoField.Equals(value) != true)) {
                    this.HasFotoField = value;
                    this.RaisePropertyChanged("HasFoto");
                }
            }
        }
        
        [DataMemberAttribute()]
        public System.DateTime HoraCitaEnd {
            get {
                return this.HoraCitaEndField;
            }
            set {
                if ((this.HoraCitaEndField.Equals(value) != true)) {
                    this.HoraCitaEndField = value;
                    this.RaisePropertyChanged("HoraCitaEnd");
                }
            }
        }   
        
        [DataMemberAttribute()]
        public System.DateTime HoraCitaStart {
            get {
                return this.HoraCitaStartField;
            }
            set {
                if ((this.HoraCitaStartField.Equals(value) != true)) {
                    this.HoraCitaStartField = value;
                    this.RaisePropertyChanged("HoraCitaStart");
                }
            }
        }
        
        [DataMemberAttribute()]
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
        
        [DataMemberAttribute()]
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

        [DataMemberAttribute()]
        public string Nombre 
        {
            get 
            {
                return this.NombreField;
            }
            set 
            {
                if ((object.ReferenceEquals(this.NombreField, value) != true)) 
                {
                    this.NombreField = value;
                    this.RaisePropertyChanged("Nombre");
                }
            }
        }

        [DataMemberAttribute()]
        public string NombreCompletoPaciente
        {
            get
            {
                return this.NombreCompletoPacienteField;
            }
            set
            {
                if ((object.ReferenceEquals(this.NombreCompletoPacienteField, value) != true))
                {
                    this.NombreCompletoPacienteField = value;
                    this.RaisePropertyChanged("NombreCompletoPaciente");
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

    [DebuggerStepThrough()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="CitaDatoPacienteDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [SerializableAttribute()]
    public partial class CitaDatoPacienteDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [OptionalFieldAttribute()]
        private string ApellidosPacienteField;
        
        [OptionalFieldAttribute()]
        private System.DateTime FechaNacimientoField;
        
        [OptionalFieldAttribute()]
        private System.Guid IdPacienteField;
        
        [OptionalFieldAttribute()]
        private string NombrePacienteField;
        
        [OptionalFieldAttribute()]
        private string NumHistoriaClinicaField;
        
        [OptionalFieldAttribute()]
        private SexType SexoField;
        
        [OptionalFieldAttribute()]
        private string TelefonoPrincipalField;
        
        [BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string ApellidosPaciente {
            get {
                return this.ApellidosPacienteField;
            }
            set {
                if ((object.ReferenceEquals(this.ApellidosPacienteField, value) != true)) {
                    this.ApellidosPacienteField = value;
                    this.RaisePropertyChanged("ApellidosPaciente");
                }
            }
        }
        
        [DataMemberAttribute()]
        public System.DateTime FechaNacimiento {
            get {
                return this.FechaNacimientoField;
            }
            set {
                if ((this.FechaNacimientoField.Equals(value) != true)) {
                    this.FechaNacimientoField = value;
                    this.RaisePropertyChanged("FechaNacimiento");
                }
            }
        }
        
        [DataMemberAttribute()]
        public System.Guid IdPaciente {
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
        
        [DataMemberAttribute()]
        public string NombrePaciente {
            get {
                return this.NombrePacienteField;
            }
            set {
                if ((object.ReferenceEquals(this.NombrePacienteField, value) != true)) {
                    this.NombrePacienteField = value;
                    this.RaisePropertyChanged("NombrePaciente");
                }
            }
        }
        
        [DataMemberAttribute()]
        public string NumHistoriaClinica {
            get {
                return this.NumHistoriaClinicaField;
            }
            set {
                if ((object.ReferenceEquals(this.NumHistoriaClinicaField, value) != true)) {
                    this.NumHistoriaClinicaField = value;
                    this.RaisePropertyChanged("NumHistoriaClinica");
                }
            }
        }
        
        [DataMemberAttribute()]
        public SexType Sexo {
            get {
                return this.SexoField;
            }
            set {
                if ((this.SexoField.Equals(value) != true)) {
                    this.SexoField = value;
                    this.RaisePropertyChanged("Sexo");
                }
            }
        }
        
        [DataMemberAttribute()]
        public string TelefonoPrincipal {
            get {
                return this.TelefonoPrincipalField;
            }
            set {
                if ((object.ReferenceEquals(this.TelefonoPrincipalField, value) != true)) {
                    this.TelefonoPrincipalField = value;
                    this.RaisePropertyChanged("TelefonoPrincipal");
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

    [DebuggerStepThrough()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="CitaDatoProfesionalDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [SerializableAttribute()]
    public partial class CitaDatoProfesionalDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [OptionalFieldAttribute()]
        private string ApellidosProfesionalField;
        
        [OptionalFieldAttribute()]
        private bool EsProfesionalActivoField;
        
        [OptionalFieldAttribute()]
        private System.Guid IdProfesionalField;
        
        [OptionalFieldAttribute()]
        private string NombreProfesionalField;
        
        [OptionalFieldAttribute()]
        private VisibilidadProfesionalState VisibilidadField;
        
        [BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string ApellidosProfesional {
            get {
                return this.ApellidosProfesionalField;
            }
            set {
                if ((object.ReferenceEquals(this.ApellidosProfesionalField, value) != true)) {
                    this.ApellidosProfesionalField = value;
                    this.RaisePropertyChanged("ApellidosProfesional");
                }
            }
        }
        
        [DataMemberAttribute()]
        public bool EsProfesionalActivo {
            get {
                return this.EsProfesionalActivoField;
            }
            set {
                if ((this.EsProfesionalActivoField.Equals(value) != true)) {
                    this.EsProfesionalActivoField = value;
                    this.RaisePropertyChanged("EsProfesionalActivo");
                }
            }
        }
        
        [DataMemberAttribute()]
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
        
        [DataMemberAttribute()]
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
        
        [DataMemberAttribute()]
        public VisibilidadProfesionalState Visibilidad {
            get {
                return this.VisibilidadField;
            }
            set {
                if ((this.VisibilidadField.Equals(value) != true)) {
                    this.VisibilidadField = value;
                    this.RaisePropertyChanged("Visibilidad");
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

    [DebuggerStepThrough()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="DatoCitaPrimeraVisitaDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [SerializableAttribute()]
    public partial class DatoCitaPrimeraVisitaDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [OptionalFieldAttribute()]
        private string ApellidosPacienteField;
        
        [OptionalFieldAttribute()]
        private System.Guid IdCitaField;
        
        [OptionalFieldAttribute()]
        private string MailField;
        
        [OptionalFieldAttribute()]
        private string MutuaPacienteField;
        
        [OptionalFieldAttribute()]
        private string NombrePacienteField;
        
        [OptionalFieldAttribute()]
        private string ObservacionesPacienteField;
        
        [OptionalFieldAttribute()]
        private string TelefonoField;
        
        [BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [DataMemberAttribute()]
        public string ApellidosPaciente {
            get {
                return this.ApellidosPacienteField;
            }
            set {
                if ((object.ReferenceEquals(this.ApellidosPacienteField, value) != true)) {
                    this.ApellidosPacienteField = value;
                    this.RaisePropertyChanged("ApellidosPaciente");
                }
            }
        }
        
        [DataMemberAttribute()]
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
        
        [DataMemberAttribute()]
        public string Mail {
            get {
                return this.MailField;
            }
            set {
                if ((object.ReferenceEquals(this.MailField, value) != true)) {
                    this.MailField = value;
                    this.RaisePropertyChanged("Mail");
                }
            }
        }
        
        [DataMemberAttribute()]
        public string MutuaPaciente {
            get {
                return this.MutuaPacienteField;
            }
            set {
                if ((object.ReferenceEquals(this.MutuaPacienteField, value) != true)) {
                    this.MutuaPacienteField = value;
                    this.RaisePropertyChanged("MutuaPaciente");
                }
            }
        }
        
        [DataMemberAttribute()]
        public string NombrePaciente {
            get {
                return this.NombrePacienteField;
            }
            set {
                if ((object.ReferenceEquals(this.NombrePacienteField, value) != true)) {
                    this.NombrePacienteField = value;
                    this.RaisePropertyChanged("NombrePaciente");
                }
            }
        }
        
        [DataMemberAttribute()]
        public string ObservacionesPaciente {
            get {
                return this.ObservacionesPacienteField;
            }
            set {
                if ((object.ReferenceEquals(this.ObservacionesPacienteField, value) != true)) {
                    this.ObservacionesPacienteField = value;
                    this.RaisePropertyChanged("ObservacionesPaciente");
                }
            }
        }
        
        [DataMemberAttribute()]
        public string Telefono {
            get {
                return this.TelefonoField;
            }
            set {
                if ((object.ReferenceEquals(this.TelefonoField, value) != true)) {
                    this.TelefonoField = value;
                    this.RaisePropertyChanged("Telefono");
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

    [DebuggerStepThrough()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="DatosEspecificosClinicaDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [SerializableAttribute()]
    public partial class DatosEspecificosClinicaDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [OptionalFieldAttribute()]
        private bool MostrarDatosField;
        
        [OptionalFieldAttribute()]
        private bool MostrarLogoField;
        
        [OptionalFieldAttribute()]
        private string ObservacionesFacturaField;
        
        [OptionalFieldAttribute()]
        private string ObservacionesPresupuestoField;
        
        [BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [DataMemberAttribute()]
        public bool MostrarDatos {
            get {
                return this.MostrarDatosField;
            }
            set {
                if ((this.MostrarDatosField.Equals(value) != true)) {
                    this.MostrarDatosField = value;
                    this.RaisePropertyChanged("MostrarDatos");
                }
            }
        }
        
        [DataMemberAttribute()]
        public bool MostrarLogo {
            get {
                return this.MostrarLogoField;
            }
            set {
                if ((this.MostrarLogoField.Equals(value) != true)) {
                    this.MostrarLogoField = value;
                    this.RaisePropertyChanged("MostrarLogo");
                }
            }
        }
        
        [DataMemberAttribute()]
        public string ObservacionesFactura {
            get {
                return this.ObservacionesFacturaField;
            }
            set {
                if ((object.ReferenceEquals(this.ObservacionesFacturaField, value) != true)) {
                    this.ObservacionesFacturaField = value;
                    this.RaisePropertyChanged("ObservacionesFactura");
                }
            }
        }
        
        [DataMemberAttribute()]
        public string ObservacionesPresupuesto {
            get {
                return this.ObservacionesPresupuestoField;
            }
            set {
                if ((object.ReferenceEquals(this.ObservacionesPresupuestoField, value) != true)) {
                    this.ObservacionesPresupuestoField = value;
                    this.RaisePropertyChanged("ObservacionesPresupuesto");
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

namespace Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UsuarioComunDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [System.SerializableAttribute()]
    public class UsuarioComunDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.UsuarioComunState EstadoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime FechaCreacionUsuarioField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime FechaUltimoCambioEstadoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdMembershipField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombreUsuarioField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PasswordEncriptadoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> UltimoCambioPasswordField;
        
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
        public Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.UsuarioComunState Estado {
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
        public System.DateTime FechaCreacionUsuario {
            get {
                return this.FechaCreacionUsuarioField;
            }
            set {
                if ((this.FechaCreacionUsuarioField.Equals(value) != true)) {
                    this.FechaCreacionUsuarioField = value;
                    this.RaisePropertyChanged("FechaCreacionUsuario");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime FechaUltimoCambioEstado {
            get {
                return this.FechaUltimoCambioEstadoField;
            }
            set {
                if ((this.FechaUltimoCambioEstadoField.Equals(value) != true)) {
                    this.FechaUltimoCambioEstadoField = value;
                    this.RaisePropertyChanged("FechaUltimoCambioEstado");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IdMembership {
            get {
                return this.IdMembershipField;
            }
            set {
                if ((this.IdMembershipField.Equals(value) != true)) {
                    this.IdMembershipField = value;
                    this.RaisePropertyChanged("IdMembership");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NombreUsuario {
            get {
                return this.NombreUsuarioField;
            }
            set {
                if ((object.ReferenceEquals(this.NombreUsuarioField, value) != true)) {
                    this.NombreUsuarioField = value;
                    this.RaisePropertyChanged("NombreUsuario");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PasswordEncriptado {
            get {
                return this.PasswordEncriptadoField;
            }
            set {
                if ((object.ReferenceEquals(this.PasswordEncriptadoField, value) != true)) {
                    this.PasswordEncriptadoField = value;
                    this.RaisePropertyChanged("PasswordEncriptado");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> UltimoCambioPassword {
            get {
                return this.UltimoCambioPasswordField;
            }
            set {
                if ((this.UltimoCambioPasswordField.Equals(value) != true)) {
                    this.UltimoCambioPasswordField = value;
                    this.RaisePropertyChanged("UltimoCambioPassword");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="ClienteGestionaDemoDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [System.SerializableAttribute()]
    public class ClienteGestionaDemoDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ComoConocidoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DatosYPersonaContactoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DireccionFacturacionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DireccionPostalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdMembershipField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NIFField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombreClinicaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PaisISO3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RazonSocialField;
        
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
        public string ComoConocido {
            get {
                return this.ComoConocidoField;
            }
            set {
                if ((object.ReferenceEquals(this.ComoConocidoField, value) != true)) {
                    this.ComoConocidoField = value;
                    this.RaisePropertyChanged("ComoConocido");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DatosYPersonaContacto {
            get {
                return this.DatosYPersonaContactoField;
            }
            set {
                if ((object.ReferenceEquals(this.DatosYPersonaContactoField, value) != true)) {
                    this.DatosYPersonaContactoField = value;
                    this.RaisePropertyChanged("DatosYPersonaContacto");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DireccionFacturacion {
            get {
                return this.DireccionFacturacionField;
            }
            set {
                if ((object.ReferenceEquals(this.DireccionFacturacionField, value) != true)) {
                    this.DireccionFacturacionField = value;
                    this.RaisePropertyChanged("DireccionFacturacion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DireccionPostal {
            get {
                return this.DireccionPostalField;
            }
            set {
                if ((object.ReferenceEquals(this.DireccionPostalField, value) != true)) {
                    this.DireccionPostalField = value;
                    this.RaisePropertyChanged("DireccionPostal");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IdMembership {
            get {
                return this.IdMembershipField;
            }
            set {
                if ((this.IdMembershipField.Equals(value) != true)) {
                    this.IdMembershipField = value;
                    this.RaisePropertyChanged("IdMembership");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NIF {
            get {
                return this.NIFField;
            }
            set {
                if ((object.ReferenceEquals(this.NIFField, value) != true)) {
                    this.NIFField = value;
                    this.RaisePropertyChanged("NIF");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NombreClinica {
            get {
                return this.NombreClinicaField;
            }
            set {
                if ((object.ReferenceEquals(this.NombreClinicaField, value) != true)) {
                    this.NombreClinicaField = value;
                    this.RaisePropertyChanged("NombreClinica");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PaisISO3 {
            get {
                return this.PaisISO3Field;
            }
            set {
                if ((object.ReferenceEquals(this.PaisISO3Field, value) != true)) {
                    this.PaisISO3Field = value;
                    this.RaisePropertyChanged("PaisISO3");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RazonSocial {
            get {
                return this.RazonSocialField;
            }
            set {
                if ((object.ReferenceEquals(this.RazonSocialField, value) != true)) {
                    this.RazonSocialField = value;
                    this.RaisePropertyChanged("RazonSocial");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="ClienteGestionaProDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [System.SerializableAttribute()]
    public class ClienteGestionaProDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.ClienteGestionaProClinicaDescriptor[] ClienteGestionaProClinicaDescriptorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DireccionFacturacionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool FormacionPresencialField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdClienteGestionaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdMembershipField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LugarFormacionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NifField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PaisISO3Field;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RazonSocialField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ResponsableFormacionField;
        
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
        public Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.ClienteGestionaProClinicaDescriptor[] ClienteGestionaProClinicaDescriptor {
            get {
                return this.ClienteGestionaProClinicaDescriptorField;
            }
            set {
                if ((object.ReferenceEquals(this.ClienteGestionaProClinicaDescriptorField, value) != true)) {
                    this.ClienteGestionaProClinicaDescriptorField = value;
                    this.RaisePropertyChanged("ClienteGestionaProClinicaDescriptor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DireccionFacturacion {
            get {
                return this.DireccionFacturacionField;
            }
            set {
                if ((object.ReferenceEquals(this.DireccionFacturacionField, value) != true)) {
                    this.DireccionFacturacionField = value;
                    this.RaisePropertyChanged("DireccionFacturacion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool FormacionPresencial {
            get {
                return this.FormacionPresencialField;
            }
            set {
                if ((this.FormacionPresencialField.Equals(value) != true)) {
                    this.FormacionPresencialField = value;
                    this.RaisePropertyChanged("FormacionPresencial");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IdClienteGestiona {
            get {
                return this.IdClienteGestionaField;
            }
            set {
                if ((this.IdClienteGestionaField.Equals(value) != true)) {
                    this.IdClienteGestionaField = value;
                    this.RaisePropertyChanged("IdClienteGestiona");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IdMembership {
            get {
                return this.IdMembershipField;
            }
            set {
                if ((this.IdMembershipField.Equals(value) != true)) {
                    this.IdMembershipField = value;
                    this.RaisePropertyChanged("IdMembership");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LugarFormacion {
            get {
                return this.LugarFormacionField;
            }
            set {
                if ((object.ReferenceEquals(this.LugarFormacionField, value) != true)) {
                    this.LugarFormacionField = value;
                    this.RaisePropertyChanged("LugarFormacion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Nif {
            get {
                return this.NifField;
            }
            set {
                if ((object.ReferenceEquals(this.NifField, value) != true)) {
                    this.NifField = value;
                    this.RaisePropertyChanged("Nif");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PaisISO3 {
            get {
                return this.PaisISO3Field;
            }
            set {
                if ((object.ReferenceEquals(this.PaisISO3Field, value) != true)) {
                    this.PaisISO3Field = value;
                    this.RaisePropertyChanged("PaisISO3");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RazonSocial {
            get {
                return this.RazonSocialField;
            }
            set {
                if ((object.ReferenceEquals(this.RazonSocialField, value) != true)) {
                    this.RazonSocialField = value;
                    this.RaisePropertyChanged("RazonSocial");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ResponsableFormacion {
            get {
                return this.ResponsableFormacionField;
            }
            set {
                if ((object.ReferenceEquals(this.ResponsableFormacionField, value) != true)) {
                    this.ResponsableFormacionField = value;
                    this.RaisePropertyChanged("ResponsableFormacion");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="ClienteGestionaProClinicaDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [System.SerializableAttribute()]
    public class ClienteGestionaProClinicaDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AplicacionActualField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DireccionPostalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ImportarDatosField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombreClinicaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PersonacontactoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PersonacontactoTecnicoField;
        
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
        public string AplicacionActual {
            get {
                return this.AplicacionActualField;
            }
            set {
                if ((object.ReferenceEquals(this.AplicacionActualField, value) != true)) {
                    this.AplicacionActualField = value;
                    this.RaisePropertyChanged("AplicacionActual");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DireccionPostal {
            get {
                return this.DireccionPostalField;
            }
            set {
                if ((object.ReferenceEquals(this.DireccionPostalField, value) != true)) {
                    this.DireccionPostalField = value;
                    this.RaisePropertyChanged("DireccionPostal");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ImportarDatos {
            get {
                return this.ImportarDatosField;
            }
            set {
                if ((this.ImportarDatosField.Equals(value) != true)) {
                    this.ImportarDatosField = value;
                    this.RaisePropertyChanged("ImportarDatos");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NombreClinica {
            get {
                return this.NombreClinicaField;
            }
            set {
                if ((object.ReferenceEquals(this.NombreClinicaField, value) != true)) {
                    this.NombreClinicaField = value;
                    this.RaisePropertyChanged("NombreClinica");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Personacontacto {
            get {
                return this.PersonacontactoField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonacontactoField, value) != true)) {
                    this.PersonacontactoField = value;
                    this.RaisePropertyChanged("Personacontacto");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonacontactoTecnico {
            get {
                return this.PersonacontactoTecnicoField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonacontactoTecnicoField, value) != true)) {
                    this.PersonacontactoTecnicoField = value;
                    this.RaisePropertyChanged("PersonacontactoTecnico");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="ProfesionalDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [System.SerializableAttribute()]
    public class ProfesionalDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ApellidosProfesionalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DatosContactoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DatosInteresField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DatosObservacionesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DatosOtrosField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DatosPostalesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DatosSexoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescripcionActividadProfesionalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescuentoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EsProfesionalActivoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.ProfesionalState EstadoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.Guid> IdMembershipField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdProfesionalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NIFField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombreProfesionalField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NumeroColegiadoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.ContratoProfesionalType TipoContratoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UserNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.VisibilidadProfesionalState VisibilidadField;
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DatosContacto {
            get {
                return this.DatosContactoField;
            }
            set {
                if ((object.ReferenceEquals(this.DatosContactoField, value) != true)) {
                    this.DatosContactoField = value;
                    this.RaisePropertyChanged("DatosContacto");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DatosInteres {
            get {
                return this.DatosInteresField;
            }
            set {
                if ((object.ReferenceEquals(this.DatosInteresField, value) != true)) {
                    this.DatosInteresField = value;
                    this.RaisePropertyChanged("DatosInteres");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DatosObservaciones {
            get {
                return this.DatosObservacionesField;
            }
            set {
                if ((object.ReferenceEquals(this.DatosObservacionesField, value) != true)) {
                    this.DatosObservacionesField = value;
                    this.RaisePropertyChanged("DatosObservaciones");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DatosOtros {
            get {
                return this.DatosOtrosField;
            }
            set {
                if ((object.ReferenceEquals(this.DatosOtrosField, value) != true)) {
                    this.DatosOtrosField = value;
                    this.RaisePropertyChanged("DatosOtros");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DatosPostales {
            get {
                return this.DatosPostalesField;
            }
            set {
                if ((object.ReferenceEquals(this.DatosPostalesField, value) != true)) {
                    this.DatosPostalesField = value;
                    this.RaisePropertyChanged("DatosPostales");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DatosSexo {
            get {
                return this.DatosSexoField;
            }
            set {
                if ((object.ReferenceEquals(this.DatosSexoField, value) != true)) {
                    this.DatosSexoField = value;
                    this.RaisePropertyChanged("DatosSexo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DescripcionActividadProfesional {
            get {
                return this.DescripcionActividadProfesionalField;
            }
            set {
                if ((object.ReferenceEquals(this.DescripcionActividadProfesionalField, value) != true)) {
                    this.DescripcionActividadProfesionalField = value;
                    this.RaisePropertyChanged("DescripcionActividadProfesional");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Descuento {
            get {
                return this.DescuentoField;
            }
            set {
                if ((object.ReferenceEquals(this.DescuentoField, value) != true)) {
                    this.DescuentoField = value;
                    this.RaisePropertyChanged("Descuento");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.ProfesionalState Estado {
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
        public System.Nullable<System.Guid> IdMembership {
            get {
                return this.IdMembershipField;
            }
            set {
                if ((this.IdMembershipField.Equals(value) != true)) {
                    this.IdMembershipField = value;
                    this.RaisePropertyChanged("IdMembership");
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
        public string NIF {
            get {
                return this.NIFField;
            }
            set {
                if ((object.ReferenceEquals(this.NIFField, value) != true)) {
                    this.NIFField = value;
                    this.RaisePropertyChanged("NIF");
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
        public string NumeroColegiado {
            get {
                return this.NumeroColegiadoField;
            }
            set {
                if ((object.ReferenceEquals(this.NumeroColegiadoField, value) != true)) {
                    this.NumeroColegiadoField = value;
                    this.RaisePropertyChanged("NumeroColegiado");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.ContratoProfesionalType TipoContrato {
            get {
                return this.TipoContratoField;
            }
            set {
                if ((this.TipoContratoField.Equals(value) != true)) {
                    this.TipoContratoField = value;
                    this.RaisePropertyChanged("TipoContrato");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UserName {
            get {
                return this.UserNameField;
            }
            set {
                if ((object.ReferenceEquals(this.UserNameField, value) != true)) {
                    this.UserNameField = value;
                    this.RaisePropertyChanged("UserName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.VisibilidadProfesionalState Visibilidad {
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
}

namespace Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService {
    using System.Runtime.Serialization;
    using System;
    using System.Diagnostics;
    using System.ComponentModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RemitenteDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [System.SerializableAttribute()]
    public partial class RemitenteDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.RemitenteState EstadoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdClinicaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdRemitenteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombreField;
        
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
        public Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.RemitenteState Estado {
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
        public int IdRemitente {
            get {
                return this.IdRemitenteField;
            }
            set {
                if ((this.IdRemitenteField.Equals(value) != true)) {
                    this.IdRemitenteField = value;
                    this.RaisePropertyChanged("IdRemitente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResultadoTablaDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [System.SerializableAttribute()]
    public partial class ResultadoTablaDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.ColumnaDescriptor[] ColumnasField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.FilaDescriptor[] FilasField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int TotalFilasField;
        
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
        public Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.ColumnaDescriptor[] Columnas {
            get {
                return this.ColumnasField;
            }
            set {
                if ((object.ReferenceEquals(this.ColumnasField, value) != true)) {
                    this.ColumnasField = value;
                    this.RaisePropertyChanged("Columnas");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService.FilaDescriptor[] Filas {
            get {
                return this.FilasField;
            }
            set {
                if ((object.ReferenceEquals(this.FilasField, value) != true)) {
                    this.FilasField = value;
                    this.RaisePropertyChanged("Filas");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TotalFilas {
            get {
                return this.TotalFilasField;
            }
            set {
                if ((this.TotalFilasField.Equals(value) != true)) {
                    this.TotalFilasField = value;
                    this.RaisePropertyChanged("TotalFilas");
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

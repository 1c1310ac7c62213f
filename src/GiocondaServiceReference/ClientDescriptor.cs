namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ClientDescriptor", Namespace="urn:Core.Panacea.Pellalin.com")]
    public class ClientDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool AccesoCursosElearningField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<byte> MelrofenUserAccountTypeIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MelrofenUserAccountTypeNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<byte> MelrofenUserAccountTypePriorityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ApellidosClienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodPaisClienteField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodigoPostalClienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DireccionClienteField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string EmailClienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> FechaActivacionClienteField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime FechaAltaClienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> FechaBajaClienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> FechaNacimientoClienteField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdClienteField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdPerfilClienteField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LocalidadClienteField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string LongUserNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombreClienteField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombrePerfilClienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProvinciaClienteField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string RelativeImagePathField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private char SexoClienteField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShortUserNameField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TelefonoClienteField;

        [System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AccesoCursosElearning {
            get {
                return this.AccesoCursosElearningField;
            }
            set {
                if ((this.AccesoCursosElearningField.Equals(value) != true)) {
                    this.AccesoCursosElearningField = value;
                    this.RaisePropertyChanged("AccesoCursosElearning");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<byte> MelrofenUserAccountTypeId {
            get {
                return this.MelrofenUserAccountTypeIdField;
            }
            set {
                if ((this.MelrofenUserAccountTypeIdField.Equals(value) != true)) {
                    this.MelrofenUserAccountTypeIdField = value;
                    this.RaisePropertyChanged("MelrofenUserAccountTypeId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MelrofenUserAccountTypeName {
            get {
                return this.MelrofenUserAccountTypeNameField;
            }
            set {
                if ((object.ReferenceEquals(this.MelrofenUserAccountTypeNameField, value) != true)) {
                    this.MelrofenUserAccountTypeNameField = value;
                    this.RaisePropertyChanged("MelrofenUserAccountTypeName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<byte> MelrofenUserAccountTypePriority {
            get {
                return this.MelrofenUserAccountTypePriorityField;
            }
            set {
                if ((this.MelrofenUserAccountTypePriorityField.Equals(value) != true)) {
                    this.MelrofenUserAccountTypePriorityField = value;
                    this.RaisePropertyChanged("MelrofenUserAccountTypePriority");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ApellidosCliente {
            get {
                return this.ApellidosClienteField;
            }
            set {
                if ((object.ReferenceEquals(this.ApellidosClienteField, value) != true)) {
                    this.ApellidosClienteField = value;
                    this.RaisePropertyChanged("ApellidosCliente");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CodPaisCliente {
            get {
                return this.CodPaisClienteField;
            }
            set {
                if ((object.ReferenceEquals(this.CodPaisClienteField, value) != true)) {
                    this.CodPaisClienteField = value;
                    this.RaisePropertyChanged("CodPaisCliente");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CodigoPostalCliente {
            get {
                return this.CodigoPostalClienteField;
            }
            set {
                if ((object.ReferenceEquals(this.CodigoPostalClienteField, value) != true)) {
                    this.CodigoPostalClienteField = value;
                    this.RaisePropertyChanged("CodigoPostalCliente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DireccionCliente {
            get {
                return this.DireccionClienteField;
            }
            set {
                if ((object.ReferenceEquals(this.DireccionClienteField, value) != true)) {
                    this.DireccionClienteField = value;
                    this.RaisePropertyChanged("DireccionCliente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmailCliente {
            get {
                return this.EmailClienteField;
            }
            set {
                if ((object.ReferenceEquals(this.EmailClienteField, value) != true)) {
                    this.EmailClienteField = value;
                    this.RaisePropertyChanged("EmailCliente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaActivacionCliente {
            get {
                return this.FechaActivacionClienteField;
            }
            set {
                if ((this.FechaActivacionClienteField.Equals(value) != true)) {
                    this.FechaActivacionClienteField = value;
                    this.RaisePropertyChanged("FechaActivacionCliente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime FechaAltaCliente {
            get {
                return this.FechaAltaClienteField;
            }
            set {
                if ((this.FechaAltaClienteField.Equals(value) != true)) {
                    this.FechaAltaClienteField = value;
                    this.RaisePropertyChanged("FechaAltaCliente");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaBajaCliente {
            get {
                return this.FechaBajaClienteField;
            }
            set {
                if ((this.FechaBajaClienteField.Equals(value) != true)) {
                    this.FechaBajaClienteField = value;
                    this.RaisePropertyChanged("FechaBajaCliente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> FechaNacimientoCliente {
            get {
                return this.FechaNacimientoClienteField;
            }
            set {
                if ((this.FechaNacimientoClienteField.Equals(value) != true)) {
                    this.FechaNacimientoClienteField = value;
                    this.RaisePropertyChanged("FechaNacimientoCliente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IdCliente {
            get {
                return this.IdClienteField;
            }
            set {
                if ((this.IdClienteField.Equals(value) != true)) {
                    this.IdClienteField = value;
                    this.RaisePropertyChanged("IdCliente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IdPerfilCliente {
            get {
                return this.IdPerfilClienteField;
            }
            set {
                if ((this.IdPerfilClienteField.Equals(value) != true)) {
                    this.IdPerfilClienteField = value;
                    this.RaisePropertyChanged("IdPerfilCliente");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LocalidadCliente {
            get {
                return this.LocalidadClienteField;
            }
            set {
                if ((object.ReferenceEquals(this.LocalidadClienteField, value) != true)) {
                    this.LocalidadClienteField = value;
                    this.RaisePropertyChanged("LocalidadCliente");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LongUserName {
            get {
                return this.LongUserNameField;
            }
            set {
                if ((object.ReferenceEquals(this.LongUserNameField, value) != true)) {
                    this.LongUserNameField = value;
                    this.RaisePropertyChanged("LongUserName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NombreCliente {
            get {
                return this.NombreClienteField;
            }
            set {
                if ((object.ReferenceEquals(this.NombreClienteField, value) != true)) {
                    this.NombreClienteField = value;
                    this.RaisePropertyChanged("NombreCliente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NombrePerfilCliente {
            get {
                return this.NombrePerfilClienteField;
            }
            set {
                if ((object.ReferenceEquals(this.NombrePerfilClienteField, value) != true)) {
                    this.NombrePerfilClienteField = value;
                    this.RaisePropertyChanged("NombrePerfilCliente");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProvinciaCliente {
            get {
                return this.ProvinciaClienteField;
            }
            set {
                if ((object.ReferenceEquals(this.ProvinciaClienteField, value) != true)) {
                    this.ProvinciaClienteField = value;
                    this.RaisePropertyChanged("ProvinciaCliente");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RelativeImagePath {
            get {
                return this.RelativeImagePathField;
            }
            set {
                if ((object.ReferenceEquals(this.RelativeImagePathField, value) != true)) {
                    this.RelativeImagePathField = value;
                    this.RaisePropertyChanged("RelativeImagePath");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public char SexoCliente {
            get {
                return this.SexoClienteField;
            }
            set {
                if ((this.SexoClienteField.Equals(value) != true)) {
                    this.SexoClienteField = value;
                    this.RaisePropertyChanged("SexoCliente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShortUserName {
            get {
                return this.ShortUserNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ShortUserNameField, value) != true)) {
                    this.ShortUserNameField = value;
                    this.RaisePropertyChanged("ShortUserName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TelefonoCliente {
            get {
                return this.TelefonoClienteField;
            }
            set {
                if ((object.ReferenceEquals(this.TelefonoClienteField, value) != true)) {
                    this.TelefonoClienteField = value;
                    this.RaisePropertyChanged("TelefonoCliente");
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

/*
 * Defines seven serializable record types that carry per-clinic or per-insurer summary figures
 * between the client and the clinic management service. Every type follows one pattern: a private
 * backing field per value, a public property that the DataContractSerializer reads and writes by
 * member name, and a setter that stores the value and then calls RaisePropertyChanged only when it
 * differs from the stored one. Elements the serializer receives but cannot map to a member are
 * kept in ExtensionData and written back out, so they survive a round trip through these objects.
 * The types share no state and never call one another; each instance owns its own fields and its
 * own PropertyChanged listeners.
 */
namespace Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService {
    /// <summary>
    /// To contain the balance of a clinic
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ClinicaSaldoDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [System.SerializableAttribute()]
    public class ClinicaSaldoDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Holds elements the DataContractSerializer received but could not map to a member, so
        /// that serializing this object again writes them back unchanged; NonSerialized keeps the
        /// holder out of the [Serializable] binary path, so after a binary round trip it comes back
        /// as null.
        /// </summary>
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// OptionalField lets the binary formatter read a stream that lacks this field without
        /// failing; the field is then left at its default, which for a Guid is Guid.Empty.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdClinicaField;
        
        /// <summary>
        /// Unlike the value-type fields, this string is compared by reference in its setter, and it
        /// stays null when the incoming data has no matching element.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombreClinicaField;
        
        /// <summary>
        /// decimal keeps the balance in base 10, so an amount such as 0.10 is stored exactly
        /// instead of being approximated the way a double would be.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal SaldoField;
        
        /// <summary>
        /// Browsable(false) hides this property from designers and property grids; it is
        /// bookkeeping for the serializer rather than clinic data.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                // The setter stores whatever the serializer supplies, including null, with no
                // change check and no notification.
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// DataMember without a Name makes the property name the element name on the wire, so
        /// renaming IdClinica would stop it matching the service's element; that element would then
        /// go into ExtensionData and this property would stay Guid.Empty.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IdClinica {
            get {
                return this.IdClinicaField;
            }
            set {
                // Guid.Equals compares by value, so assigning an equal Guid, even one parsed from
                // a different string, changes nothing and raises no event.
                if ((this.IdClinicaField.Equals(value) != true)) {
                    this.IdClinicaField = value;
                    this.RaisePropertyChanged("IdClinica");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NombreClinica {
            get {
                return this.NombreClinicaField;
            }
            set {
                // Strings are compared by reference, not by content: assigning null over null, or
                // the same instance again, does nothing, but an equal text held in a different
                // string instance, such as one built by concatenation, is stored and still raises
                // the event.
                if ((object.ReferenceEquals(this.NombreClinicaField, value) != true)) {
                    this.NombreClinicaField = value;
                    this.RaisePropertyChanged("NombreClinica");
                }
            }
        }
        
        /// <summary>
        /// DataContractSerializer fills this type through these setters, so deserialization runs
        /// the same change check; an object still being built has no listeners yet, so nothing is
        /// notified then.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Saldo {
            get {
                return this.SaldoField;
            }
            set {
                // decimal.Equals ignores scale: with Saldo holding 1.0, assigning 1.00 compares
                // equal, so the field keeps 1.0 and no event fires, even though the two values
                // print differently.
                if ((this.SaldoField.Equals(value) != true)) {
                    this.SaldoField = value;
                    this.RaisePropertyChanged("Saldo");
                }
            }
        }
        
        /// <summary>
        /// Listeners added here receive the name of each property whose value actually changed;
        /// this per-instance delegate list is what RaisePropertyChanged reads.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// RaiseProperty changed must be called after a property changed....
        /// </summary>
        /// <param name="propertyName">The property name</param>
        protected void RaisePropertyChanged(string propertyName) {
            // Copying the delegate to a local before the null test means that a listener removed
            // on another thread between the test and the call cannot cause a
            // NullReferenceException here.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                // Listeners run synchronously on the setter's thread after the backing field has
                // been updated, so a handler that reads the property sees the new value; an
                // exception thrown by a handler propagates out of the setter, with the field
                // already changed.
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Per-clinic provider test summary; the DataContract Name fixes the wire name, so renaming
    /// this class leaves the exchanged element name unchanged.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ClinicaProveedorDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [System.SerializableAttribute()]
    public class ClinicaProveedorDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// As in every type here, unmapped incoming elements are kept for re-serialization and are
        /// skipped by binary serialization.
        /// </summary>
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// Nullable lets a missing or nil average test duration read as null, distinct from a real
        /// 0; NumeroPruebas below is a plain int, so an absent count simply reads as 0.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> DuracionMediaPruebaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdClinicaField;
        
        /// <summary>
        /// IdProveedor is nullable for the same reason, so a record can carry a clinic that has no
        /// provider identifier set.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> IdProveedorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombreClinicaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumeroPruebasField;
        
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
        public System.Nullable<int> DuracionMediaPrueba {
            get {
                return this.DuracionMediaPruebaField;
            }
            set {
                // Nullable<int>.Equals treats two nulls as equal and a null against any value as
                // different: going from null to 0 raises the event, while going from null to null
                // does not.
                if ((this.DuracionMediaPruebaField.Equals(value) != true)) {
                    this.DuracionMediaPruebaField = value;
                    this.RaisePropertyChanged("DuracionMediaPrueba");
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
        public System.Nullable<int> IdProveedor {
            get {
                return this.IdProveedorField;
            }
            set {
                if ((this.IdProveedorField.Equals(value) != true)) {
                    this.IdProveedorField = value;
                    this.RaisePropertyChanged("IdProveedor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NombreClinica {
            get {
                return this.NombreClinicaField;
            }
            set {
                // This is the same reference comparison as the other clinic-name setters, so a
                // freshly built copy of an identical name still raises the event.
                if ((object.ReferenceEquals(this.NombreClinicaField, value) != true)) {
                    this.NombreClinicaField = value;
                    this.RaisePropertyChanged("NombreClinica");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumeroPruebas {
            get {
                return this.NumeroPruebasField;
            }
            set {
                // A plain int comparison: setting NumeroPruebas to the count it already holds
                // raises nothing.
                if ((this.NumeroPruebasField.Equals(value) != true)) {
                    this.NumeroPruebasField = value;
                    this.RaisePropertyChanged("NumeroPruebas");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// RaiseProperty changed must be called after a property changed....
        /// </summary>
        /// <param name="propertyName">The property name</param>
        protected void RaisePropertyChanged(string propertyName) {
            // The same snapshot-then-invoke pattern applies: the local copy keeps the null check
            // and the call on one delegate instance.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// representa la información asociada a los resúmenes numéricos de la agenda de una clínica determinada 
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AgendaResumenDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [System.SerializableAttribute()]
    public class AgendaResumenDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Summary of one clinic's appointment book; no member is computed from another, so
        /// NumeroCitas is never checked against the other counts, and each value must be set on its
        /// own.
        /// </summary>
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// A whole-number average, whereas MediaCitasDia below is decimal and can hold a fractional
        /// value such as 12.5.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int DuracionMediaCitasField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdClinicaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal MediaCitasDiaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombreClinicaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumCitasLaborablesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumCitasPacienteField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumCitasPrivadasField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumPrimeraVisitaField;
        
        /// <summary>
        /// With no Order given, DataContractSerializer writes members in ordinal name order, which
        /// is why the NumCitas and NumPrimeraVisita members precede NumeroCitas ('C' and 'P' sort
        /// before 'e'); renaming a member can move it in the output.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumeroCitasField;
        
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
        public int DuracionMediaCitas {
            get {
                return this.DuracionMediaCitasField;
            }
            set {
                // The event fires only when the integer actually changes: 30 replaced by 30 raises
                // nothing, while 30 replaced by 31 raises "DuracionMediaCitas".
                if ((this.DuracionMediaCitasField.Equals(value) != true)) {
                    this.DuracionMediaCitasField = value;
                    this.RaisePropertyChanged("DuracionMediaCitas");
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
        public decimal MediaCitasDia {
            get {
                return this.MediaCitasDiaField;
            }
            set {
                // Decimal equality ignores scale here too, so 8.5 replaced by 8.50 counts as
                // unchanged and the stored value stays 8.5.
                if ((this.MediaCitasDiaField.Equals(value) != true)) {
                    this.MediaCitasDiaField = value;
                    this.RaisePropertyChanged("MediaCitasDia");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NombreClinica {
            get {
                return this.NombreClinicaField;
            }
            set {
                // The clinic name follows the same reference rule, so it is the only member in
                // this type that can raise an event for a value equal in content.
                if ((object.ReferenceEquals(this.NombreClinicaField, value) != true)) {
                    this.NombreClinicaField = value;
                    this.RaisePropertyChanged("NombreClinica");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumCitasLaborables {
            get {
                return this.NumCitasLaborablesField;
            }
            set {
                if ((this.NumCitasLaborablesField.Equals(value) != true)) {
                    this.NumCitasLaborablesField = value;
                    this.RaisePropertyChanged("NumCitasLaborables");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumCitasPaciente {
            get {
                return this.NumCitasPacienteField;
            }
            set {
                if ((this.NumCitasPacienteField.Equals(value) != true)) {
                    this.NumCitasPacienteField = value;
                    this.RaisePropertyChanged("NumCitasPaciente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumCitasPrivadas {
            get {
                return this.NumCitasPrivadasField;
            }
            set {
                if ((this.NumCitasPrivadasField.Equals(value) != true)) {
                    this.NumCitasPrivadasField = value;
                    this.RaisePropertyChanged("NumCitasPrivadas");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumPrimeraVisita {
            get {
                return this.NumPrimeraVisitaField;
            }
            set {
                if ((this.NumPrimeraVisitaField.Equals(value) != true)) {
                    this.NumPrimeraVisitaField = value;
                    this.RaisePropertyChanged("NumPrimeraVisita");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumeroCitas {
            get {
                return this.NumeroCitasField;
            }
            set {
                // Changing NumeroCitas raises only "NumeroCitas"; nothing re-raises for related
                // counts, so a view that derives a figure from several counts has to listen for
                // each name.
                if ((this.NumeroCitasField.Equals(value) != true)) {
                    this.NumeroCitasField = value;
                    this.RaisePropertyChanged("NumeroCitas");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// RaiseProperty changed must be called after a property changed....
        /// </summary>
        /// <param name="propertyName">The property name</param>
        protected void RaisePropertyChanged(string propertyName) {
            // Snapshotting the handler avoids a race with unsubscription; with no listeners
            // attached, the setters only store their values.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Representa la información relativa a los resúmenes numéricos de las notificaciones de una clínica 
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="NotificacionesResumenDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [System.SerializableAttribute()]
    public class NotificacionesResumenDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Per-clinic notification summary holding a total plus four per-state counts, all stored
        /// rather than derived: NumeroNotificaciones = 10 with state counts 2, 3, 4 and 0 is
        /// accepted as given.
        /// </summary>
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdClinicaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombreClinicaField;
        
        /// <summary>
        /// As with every OptionalField int here, a binary stream lacking this count leaves it at 0,
        /// the same as a real zero, so absence cannot be told apart from none.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumEstadosAnuladosField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumEstadosEnCursoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumEstadosPendientesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumEstadosRealizadosField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumeroNotificacionesField;
        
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
        public int NumEstadosAnulados {
            get {
                return this.NumEstadosAnuladosField;
            }
            set {
                // Each state count has its own setter and its own event; updating two counts
                // raises two separate notifications, in the order the setters are called.
                if ((this.NumEstadosAnuladosField.Equals(value) != true)) {
                    this.NumEstadosAnuladosField = value;
                    this.RaisePropertyChanged("NumEstadosAnulados");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumEstadosEnCurso {
            get {
                return this.NumEstadosEnCursoField;
            }
            set {
                if ((this.NumEstadosEnCursoField.Equals(value) != true)) {
                    this.NumEstadosEnCursoField = value;
                    this.RaisePropertyChanged("NumEstadosEnCurso");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumEstadosPendientes {
            get {
                return this.NumEstadosPendientesField;
            }
            set {
                if ((this.NumEstadosPendientesField.Equals(value) != true)) {
                    this.NumEstadosPendientesField = value;
                    this.RaisePropertyChanged("NumEstadosPendientes");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumEstadosRealizados {
            get {
                return this.NumEstadosRealizadosField;
            }
            set {
                if ((this.NumEstadosRealizadosField.Equals(value) != true)) {
                    this.NumEstadosRealizadosField = value;
                    this.RaisePropertyChanged("NumEstadosRealizados");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumeroNotificaciones {
            get {
                return this.NumeroNotificacionesField;
            }
            set {
                // Assigning the total leaves the state counts untouched, and changing a state
                // count leaves NumeroNotificaciones unchanged.
                if ((this.NumeroNotificacionesField.Equals(value) != true)) {
                    this.NumeroNotificacionesField = value;
                    this.RaisePropertyChanged("NumeroNotificaciones");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// RaiseProperty changed must be called after a property changed....
        /// </summary>
        /// <param name="propertyName">The property name</param>
        protected void RaisePropertyChanged(string propertyName) {
            // Handlers run inline; a handler that sets another property on this object triggers a
            // nested notification before this call returns.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Representa la informaciçon general de la actividad de una clínica asociada a pólizas de Aseguradoras medicas/Mutuas
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="AseguradorasResumenDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [System.SerializableAttribute()]
    public class AseguradorasResumenDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Unlike the other summaries, this one is keyed by an integer insurer id and a title, with
        /// no clinic Guid or clinic name, so these fields alone cannot tie a record to a clinic.
        /// </summary>
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// The two billed amounts and Ingresos are separate stored decimals; nothing here checks
        /// that Ingresos relates to FacturadoAseguradora plus FacturadoPaciente.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal FacturadoAseguradoraField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal FacturadoPacienteField;
        
        /// <summary>
        /// A plain int, so a record received without this element carries insurer id 0 rather than
        /// null.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int IdAseguradoraMedicaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal IngresosField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumeroDePacientesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TituloAseguradoraMedicaField;
        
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
        public decimal FacturadoAseguradora {
            get {
                return this.FacturadoAseguradoraField;
            }
            set {
                if ((this.FacturadoAseguradoraField.Equals(value) != true)) {
                    this.FacturadoAseguradoraField = value;
                    this.RaisePropertyChanged("FacturadoAseguradora");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal FacturadoPaciente {
            get {
                return this.FacturadoPacienteField;
            }
            set {
                if ((this.FacturadoPacienteField.Equals(value) != true)) {
                    this.FacturadoPacienteField = value;
                    this.RaisePropertyChanged("FacturadoPaciente");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int IdAseguradoraMedica {
            get {
                return this.IdAseguradoraMedicaField;
            }
            set {
                if ((this.IdAseguradoraMedicaField.Equals(value) != true)) {
                    this.IdAseguradoraMedicaField = value;
                    this.RaisePropertyChanged("IdAseguradoraMedica");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Ingresos {
            get {
                return this.IngresosField;
            }
            set {
                if ((this.IngresosField.Equals(value) != true)) {
                    this.IngresosField = value;
                    this.RaisePropertyChanged("Ingresos");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumeroDePacientes {
            get {
                return this.NumeroDePacientesField;
            }
            set {
                if ((this.NumeroDePacientesField.Equals(value) != true)) {
                    this.NumeroDePacientesField = value;
                    this.RaisePropertyChanged("NumeroDePacientes");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TituloAseguradoraMedica {
            get {
                return this.TituloAseguradoraMedicaField;
            }
            set {
                // The title uses the same reference comparison as the clinic-name setters, so a
                // fresh copy of an identical title still raises the event.
                if ((object.ReferenceEquals(this.TituloAseguradoraMedicaField, value) != true)) {
                    this.TituloAseguradoraMedicaField = value;
                    this.RaisePropertyChanged("TituloAseguradoraMedica");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// RaiseProperty changed must be called after a property changed....
        /// </summary>
        /// <param name="propertyName">The property name</param>
        protected void RaisePropertyChanged(string propertyName) {
            // Only values that pass their setter's inequality check reach this method.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Per-clinic invoice summary: a count plus the IVA, Retencion and SumaBases amounts, each
    /// stored independently of the others.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FacturaResumenDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [System.SerializableAttribute()]
    public class FacturaResumenDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// IVA is declared before IdClinica because ordinal order puts 'V' (0x56) ahead of 'd'
        /// (0x64); DataContractSerializer uses that same order on the wire when no Order is given,
        /// so IVA is written first.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal IVAField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdClinicaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombreClinicaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumeroFacturasField;
        
        /// <summary>
        /// Retencion is a decimal like the other amounts; the type derives no total from SumaBases,
        /// IVA and Retencion, so a caller that needs one must compute it.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal RetencionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal SumaBasesField;
        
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
        public decimal IVA {
            get {
                return this.IVAField;
            }
            set {
                if ((this.IVAField.Equals(value) != true)) {
                    this.IVAField = value;
                    this.RaisePropertyChanged("IVA");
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
        public int NumeroFacturas {
            get {
                return this.NumeroFacturasField;
            }
            set {
                // NumeroFacturas can be 0 while the amount fields hold any value, since no rule
                // ties the count to the sums.
                if ((this.NumeroFacturasField.Equals(value) != true)) {
                    this.NumeroFacturasField = value;
                    this.RaisePropertyChanged("NumeroFacturas");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Retencion {
            get {
                return this.RetencionField;
            }
            set {
                if ((this.RetencionField.Equals(value) != true)) {
                    this.RetencionField = value;
                    this.RaisePropertyChanged("Retencion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal SumaBases {
            get {
                return this.SumaBasesField;
            }
            set {
                if ((this.SumaBasesField.Equals(value) != true)) {
                    this.SumaBasesField = value;
                    this.RaisePropertyChanged("SumaBases");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// RaiseProperty changed must be called after a property changed....
        /// </summary>
        /// <param name="propertyName">The property name</param>
        protected void RaisePropertyChanged(string propertyName) {
            // The same snapshot-then-invoke pattern is used here; the event carries only the name,
            // and handlers read the new value from the property.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Representa el resumen del ingreso general de una clínica 
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="IngresosResumenDescriptor", Namespace="urn:Gestiona.Panacea.Pellalin.com")]
    [System.SerializableAttribute()]
    public class IngresosResumenDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Per-clinic income summary: an entry count, TotalIngreso, the per-payment-method totals,
        /// plus DineroaCuenta and IngresoATto. Nothing sums the method totals into TotalIngreso:
        /// with TotalEfectivo 100, TotalTarjetaCredito 50 and the rest 0, TotalIngreso still holds
        /// whatever was assigned.
        /// </summary>
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// DineroaCuenta is written first on the wire, because ordinal order places 'D' before 'I',
        /// 'N' and 'T'.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal DineroaCuentaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdClinicaField;
        
        /// <summary>
        /// IngresoATto follows IdClinica because, after the shared 'I', 'd' (0x64) sorts before 'n'
        /// (0x6E).
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal IngresoATtoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NombreClinicaField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumeroIngresosField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal TotalChequeBancarioField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal TotalEfectivoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal TotalIngresoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal TotalTarjetaCreditoField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private decimal TotalTransferenciaField;
        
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
        public decimal DineroaCuenta {
            get {
                return this.DineroaCuentaField;
            }
            set {
                // Assigning 0 while the field still holds its default 0 raises nothing, so a newly
                // created record stays silent until a non-zero amount arrives.
                if ((this.DineroaCuentaField.Equals(value) != true)) {
                    this.DineroaCuentaField = value;
                    this.RaisePropertyChanged("DineroaCuenta");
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
        public decimal IngresoATto {
            get {
                return this.IngresoATtoField;
            }
            set {
                if ((this.IngresoATtoField.Equals(value) != true)) {
                    this.IngresoATtoField = value;
                    this.RaisePropertyChanged("IngresoATto");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NombreClinica {
            get {
                return this.NombreClinicaField;
            }
            set {
                // Reference comparison again: assigning the same string instance is a no-op.
                if ((object.ReferenceEquals(this.NombreClinicaField, value) != true)) {
                    this.NombreClinicaField = value;
                    this.RaisePropertyChanged("NombreClinica");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NumeroIngresos {
            get {
                return this.NumeroIngresosField;
            }
            set {
                if ((this.NumeroIngresosField.Equals(value) != true)) {
                    this.NumeroIngresosField = value;
                    this.RaisePropertyChanged("NumeroIngresos");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal TotalChequeBancario {
            get {
                return this.TotalChequeBancarioField;
            }
            set {
                if ((this.TotalChequeBancarioField.Equals(value) != true)) {
                    this.TotalChequeBancarioField = value;
                    this.RaisePropertyChanged("TotalChequeBancario");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal TotalEfectivo {
            get {
                return this.TotalEfectivoField;
            }
            set {
                if ((this.TotalEfectivoField.Equals(value) != true)) {
                    this.TotalEfectivoField = value;
                    this.RaisePropertyChanged("TotalEfectivo");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal TotalIngreso {
            get {
                return this.TotalIngresoField;
            }
            set {
                // TotalIngreso raises only its own name, and updating a per-method total does not
                // signal that TotalIngreso might now disagree with it.
                if ((this.TotalIngresoField.Equals(value) != true)) {
                    this.TotalIngresoField = value;
                    this.RaisePropertyChanged("TotalIngreso");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal TotalTarjetaCredito {
            get {
                return this.TotalTarjetaCreditoField;
            }
            set {
                if ((this.TotalTarjetaCreditoField.Equals(value) != true)) {
                    this.TotalTarjetaCreditoField = value;
                    this.RaisePropertyChanged("TotalTarjetaCredito");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal TotalTransferencia {
            get {
                return this.TotalTransferenciaField;
            }
            set {
                // TotalTransferencia is the last member in ordinal order, so it is the final
                // element written for this type.
                if ((this.TotalTransferenciaField.Equals(value) != true)) {
                    this.TotalTransferenciaField = value;
                    this.RaisePropertyChanged("TotalTransferencia");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// RaiseProperty changed must be called after a property changed....
        /// </summary>
        /// <param name="propertyName">The property name</param>
        protected void RaisePropertyChanged(string propertyName) {
            // The local copy keeps the check and the invocation on the same delegate, even if
            // listeners change concurrently.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                // Each call allocates a new PropertyChangedEventArgs, but only when at least one
                // listener is attached.
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

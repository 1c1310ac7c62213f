namespace Zenvidor.Panacea.Gioconda.GiocondaServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="GlobalLayerDescriptor", Namespace="urn:Core.Panacea.Pellalin.com")]
    public class GlobalLayerDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte GlobalLayerTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdGlobalLayerField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LayerBaseDescriptor LayerBaseDescriptorField;
        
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
        public byte GlobalLayerType {
            get {
                return this.GlobalLayerTypeField;
            }
            set {
                if ((this.GlobalLayerTypeField.Equals(value) != true)) {
                    this.GlobalLayerTypeField = value;
                    this.RaisePropertyChanged("GlobalLayerType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IdGlobalLayer {
            get {
                return this.IdGlobalLayerField;
            }
            set {
                if ((this.IdGlobalLayerField.Equals(value) != true)) {
                    this.IdGlobalLayerField = value;
                    this.RaisePropertyChanged("IdGlobalLayer");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LayerBaseDescriptor LayerBaseDescriptor {
            get {
                return this.LayerBaseDescriptorField;
            }
            set {
                if ((object.ReferenceEquals(this.LayerBaseDescriptorField, value) != true)) {
                    this.LayerBaseDescriptorField = value;
                    this.RaisePropertyChanged("LayerBaseDescriptor");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="LayerBaseDescriptor", Namespace="urn:Core.Panacea.Pellalin.com")]
    public class LayerBaseDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DefaultFillColorRGBAField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double DefaultOpacityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DefaultOutlineColorRGBAField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private EntityElementDescriptor[] EntitiesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdLayerBaseField;
        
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
        public string DefaultFillColorRGBA {
            get {
                return this.DefaultFillColorRGBAField;
            }
            set {
                if ((object.ReferenceEquals(this.DefaultFillColorRGBAField, value) != true)) {
                    this.DefaultFillColorRGBAField = value;
                    this.RaisePropertyChanged("DefaultFillColorRGBA");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double DefaultOpacity {
            get {
                return this.DefaultOpacityField;
            }
            set {
                if ((this.DefaultOpacityField.Equals(value) != true)) {
                    this.DefaultOpacityField = value;
                    this.RaisePropertyChanged("DefaultOpacity");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DefaultOutlineColorRGBA {
            get {
                return this.DefaultOutlineColorRGBAField;
            }
            set {
                if ((object.ReferenceEquals(this.DefaultOutlineColorRGBAField, value) != true)) {
                    this.DefaultOutlineColorRGBAField = value;
                    this.RaisePropertyChanged("DefaultOutlineColorRGBA");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EntityElementDescriptor[] Entities {
            get {
                return this.EntitiesField;
            }
            set {
                if ((object.ReferenceEquals(this.EntitiesField, value) != true)) {
                    this.EntitiesField = value;
                    this.RaisePropertyChanged("Entities");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IdLayerBase {
            get {
                return this.IdLayerBaseField;
            }
            set {
                if ((this.IdLayerBaseField.Equals(value) != true)) {
                    this.IdLayerBaseField = value;
                    this.RaisePropertyChanged("IdLayerBase");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="EntityElementDescriptor", Namespace="urn:Core.Panacea.Pellalin.com")]
    public class EntityElementDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private BoundEntityDescriptor BoundEntityDescriptorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private FreeEntityDescriptor FreeEntityDescriptorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdEntityElementField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdParentEntityElementDescriptorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsVisibleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double OpacityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double RotationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double ScalationXField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double ScalationYField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ToolTipField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte VisiblityTypeField;
        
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
        public BoundEntityDescriptor BoundEntityDescriptor {
            get {
                return this.BoundEntityDescriptorField;
            }
            set {
                if ((object.ReferenceEquals(this.BoundEntityDescriptorField, value) != true)) {
                    this.BoundEntityDescriptorField = value;
                    this.RaisePropertyChanged("BoundEntityDescriptor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FreeEntityDescriptor FreeEntityDescriptor {
            get {
                return this.FreeEntityDescriptorField;
            }
            set {
                if ((object.ReferenceEquals(this.FreeEntityDescriptorField, value) != true)) {
                    this.FreeEntityDescriptorField = value;
                    this.RaisePropertyChanged("FreeEntityDescriptor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IdEntityElement {
            get {
                return this.IdEntityElementField;
            }
            set {
                if ((this.IdEntityElementField.Equals(value) != true)) {
                    this.IdEntityElementField = value;
                    this.RaisePropertyChanged("IdEntityElement");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IdParentEntityElementDescriptor {
            get {
                return this.IdParentEntityElementDescriptorField;
            }
            set {
                if ((this.IdParentEntityElementDescriptorField.Equals(value) != true)) {
                    this.IdParentEntityElementDescriptorField = value;
                    this.RaisePropertyChanged("IdParentEntityElementDescriptor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsVisible {
            get {
                return this.IsVisibleField;
            }
            set {
                if ((this.IsVisibleField.Equals(value) != true)) {
                    this.IsVisibleField = value;
                    this.RaisePropertyChanged("IsVisible");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Opacity {
            get {
                return this.OpacityField;
            }
            set {
                if ((this.OpacityField.Equals(value) != true)) {
                    this.OpacityField = value;
                    this.RaisePropertyChanged("Opacity");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Rotation {
            get {
                return this.RotationField;
            }
            set {
                if ((this.RotationField.Equals(value) != true)) {
                    this.RotationField = value;
                    this.RaisePropertyChanged("Rotation");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double ScalationX {
            get {
                return this.ScalationXField;
            }
            set {
                if ((this.ScalationXField.Equals(value) != true)) {
                    this.ScalationXField = value;
                    this.RaisePropertyChanged("ScalationX");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double ScalationY {
            get {
                return this.ScalationYField;
            }
            set {
                if ((this.ScalationYField.Equals(value) != true)) {
                    this.ScalationYField = value;
                    this.RaisePropertyChanged("ScalationY");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ToolTip {
            get {
                return this.ToolTipField;
            }
            set {
                if ((object.ReferenceEquals(this.ToolTipField, value) != true)) {
                    this.ToolTipField = value;
                    this.RaisePropertyChanged("ToolTip");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte VisiblityType {
            get {
                return this.VisiblityTypeField;
            }
            set {
                if ((this.VisiblityTypeField.Equals(value) != true)) {
                    this.VisiblityTypeField = value;
                    this.RaisePropertyChanged("VisiblityType");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="BoundEntityDescriptor", Namespace="urn:Core.Panacea.Pellalin.com")]
    public class BoundEntityDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid BoundTaxonomyIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ContourEntityDescriptor ContourEntityDescriptorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DistinctivePointEntityDescriptor DistinctivePointEntityDescriptorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private GuideLineEntityDescriptor GuideLineEntityDescriptorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid IdBoundEntityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private StructureEntityDescriptor StructureEntityDescriptorField;
        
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
        public System.Guid BoundTaxonomyId {
            get {
                return this.BoundTaxonomyIdField;
            }
            set {
                if ((this.BoundTaxonomyIdField.Equals(value) != true)) {
                    this.BoundTaxonomyIdField = value;
                    this.RaisePropertyChanged("BoundTaxonomyId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ContourEntityDescriptor ContourEntityDescriptor {
            get {
                return this.ContourEntityDescriptorField;
            }
            set {
                if ((object.ReferenceEquals(this.ContourEntityDescriptorField, value) != true)) {
                    this.ContourEntityDescriptorField = value;
                    this.RaisePropertyChanged("ContourEntityDescriptor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DistinctivePointEntityDescriptor DistinctivePointEntityDescriptor {
            get {
                return this.DistinctivePointEntityDescriptorField;
            }
            set {
                if ((object.ReferenceEquals(this.DistinctivePointEntityDescriptorField, value) != true)) {
                    this.DistinctivePointEntityDescriptorField = value;
                    this.RaisePropertyChanged("DistinctivePointEntityDescriptor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public GuideLineEntityDescriptor GuideLineEntityDescriptor {
            get {
                return this.GuideLineEntityDescriptorField;
            }
            set {
                if ((object.ReferenceEquals(this.GuideLineEntityDescriptorField, value) != true)) {
                    this.GuideLineEntityDescriptorField = value;
                    this.RaisePropertyChanged("GuideLineEntityDescriptor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid IdBoundEntity {
            get {
                return this.IdBoundEntityField;
            }
            set {
                if ((this.IdBoundEntityField.Equals(value) != true)) {
                    this.IdBoundEntityField = value;
                    this.RaisePropertyChanged("IdBoundEntity");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public StructureEntityDescriptor StructureEntityDescriptor {
            get {
                return this.StructureEntityDescriptorField;
            }
            set {
                if ((object.ReferenceEquals(this.StructureEntityDescriptorField, value) != true)) {
                    this.StructureEntityDescriptorField = value;
                    this.RaisePropertyChanged("StructureEntityDescriptor");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="FreeEntityDescriptor", Namespace="urn:Core.Panacea.Pellalin.com")]
    public class FreeEntityDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AlternativeOutlineColorRGBAField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private AngleEntityDescriptor AngleEntityDescriptorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DefaultFillColorRGBAField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double DefaultOpacityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DefaultOutlineColorRGBAField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DistanceEntityDescriptor DistanceEntityDescriptorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private LinedEntityDescriptor LinedEntityDescriptorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private PointEntityDescriptor PointEntityDescriptorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double PositionXField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double PositionYField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private TextEntityDescriptor TextEntityDescriptorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double ThicknessField;
        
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
        public string AlternativeOutlineColorRGBA {
            get {
                return this.AlternativeOutlineColorRGBAField;
            }
            set {
                if ((object.ReferenceEquals(this.AlternativeOutlineColorRGBAField, value) != true)) {
                    this.AlternativeOutlineColorRGBAField = value;
                    this.RaisePropertyChanged("AlternativeOutlineColorRGBA");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AngleEntityDescriptor AngleEntityDescriptor {
            get {
                return this.AngleEntityDescriptorField;
            }
            set {
                if ((object.ReferenceEquals(this.AngleEntityDescriptorField, value) != true)) {
                    this.AngleEntityDescriptorField = value;
                    this.RaisePropertyChanged("AngleEntityDescriptor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DefaultFillColorRGBA {
            get {
                return this.DefaultFillColorRGBAField;
            }
            set {
                if ((object.ReferenceEquals(this.DefaultFillColorRGBAField, value) != true)) {
                    this.DefaultFillColorRGBAField = value;
                    this.RaisePropertyChanged("DefaultFillColorRGBA");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double DefaultOpacity {
            get {
                return this.DefaultOpacityField;
            }
            set {
                if ((this.DefaultOpacityField.Equals(value) != true)) {
                    this.DefaultOpacityField = value;
                    this.RaisePropertyChanged("DefaultOpacity");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DefaultOutlineColorRGBA {
            get {
                return this.DefaultOutlineColorRGBAField;
            }
            set {
                if ((object.ReferenceEquals(this.DefaultOutlineColorRGBAField, value) != true)) {
                    this.DefaultOutlineColorRGBAField = value;
                    this.RaisePropertyChanged("DefaultOutlineColorRGBA");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DistanceEntityDescriptor DistanceEntityDescriptor {
            get {
                return this.DistanceEntityDescriptorField;
            }
            set {
                if ((object.ReferenceEquals(this.DistanceEntityDescriptorField, value) != true)) {
                    this.DistanceEntityDescriptorField = value;
                    this.RaisePropertyChanged("DistanceEntityDescriptor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public LinedEntityDescriptor LinedEntityDescriptor {
            get {
                return this.LinedEntityDescriptorField;
            }
            set {
                if ((object.ReferenceEquals(this.LinedEntityDescriptorField, value) != true)) {
                    this.LinedEntityDescriptorField = value;
                    this.RaisePropertyChanged("LinedEntityDescriptor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PointEntityDescriptor PointEntityDescriptor {
            get {
                return this.PointEntityDescriptorField;
            }
            set {
                if ((object.ReferenceEquals(this.PointEntityDescriptorField, value) != true)) {
                    this.PointEntityDescriptorField = value;
                    this.RaisePropertyChanged("PointEntityDescriptor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double PositionX {
            get {
                return this.PositionXField;
            }
            set {
                if ((this.PositionXField.Equals(value) != true)) {
                    this.PositionXField = value;
                    this.RaisePropertyChanged("PositionX");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double PositionY {
            get {
                return this.PositionYField;
            }
            set {
                if ((this.PositionYField.Equals(value) != true)) {
                    this.PositionYField = value;
                    this.RaisePropertyChanged("PositionY");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TextEntityDescriptor TextEntityDescriptor {
            get {
                return this.TextEntityDescriptorField;
            }
            set {
                if ((object.ReferenceEquals(this.TextEntityDescriptorField, value) != true)) {
                    this.TextEntityDescriptorField = value;
                    this.RaisePropertyChanged("TextEntityDescriptor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Thickness {
            get {
                return this.ThicknessField;
            }
            set {
                if ((this.ThicknessField.Equals(value) != true)) {
                    this.ThicknessField = value;
                    this.RaisePropertyChanged("Thickness");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="ContourEntityDescriptor", Namespace="urn:Core.Panacea.Pellalin.com")]
    public class ContourEntityDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AlternativeOutlineColorRGBAField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double AlternativeThicknessField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private PointDescriptor[] ListPointDescriptorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte PenStyleField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double StartPointXField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double StartPointYField;
        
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
        public string AlternativeOutlineColorRGBA {
            get {
                return this.AlternativeOutlineColorRGBAField;
            }
            set {
                if ((object.ReferenceEquals(this.AlternativeOutlineColorRGBAField, value) != true)) {
                    this.AlternativeOutlineColorRGBAField = value;
                    this.RaisePropertyChanged("AlternativeOutlineColorRGBA");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double AlternativeThickness {
            get {
                return this.AlternativeThicknessField;
            }
            set {
                if ((this.AlternativeThicknessField.Equals(value) != true)) {
                    this.AlternativeThicknessField = value;
                    this.RaisePropertyChanged("AlternativeThickness");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PointDescriptor[] ListPointDescriptor {
            get {
                return this.ListPointDescriptorField;
            }
            set {
                if ((object.ReferenceEquals(this.ListPointDescriptorField, value) != true)) {
                    this.ListPointDescriptorField = value;
                    this.RaisePropertyChanged("ListPointDescriptor");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte PenStyle {
            get {
                return this.PenStyleField;
            }
            set {
                if ((this.PenStyleField.Equals(value) != true)) {
                    this.PenStyleField = value;
                    this.RaisePropertyChanged("PenStyle");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double StartPointX {
            get {
                return this.StartPointXField;
            }
            set {
                if ((this.StartPointXField.Equals(value) != true)) {
                    this.StartPointXField = value;
                    this.RaisePropertyChanged("StartPointX");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double StartPointY {
            get {
                return this.StartPointYField;
            }
            set {
                if ((this.StartPointYField.Equals(value) != true)) {
                    this.StartPointYField = value;
                    this.RaisePropertyChanged("StartPointY");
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
    [System.Runtime.Serialization.DataContractAttribute(Name="DistinctivePointEntityDescriptor", Namespace="urn:Core.Panacea.Pellalin.com")]
    public class DistinctivePointEntityDescriptor : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AlternativeAbbreviationColorRGBAField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<double> AlternativeAbbreviationPositionShiftXField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<double> AlternativeAbbreviationPositionShiftYField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AlternativeFillColorRGBAField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AlternativeOutlineColorRGBAField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double PositionXField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double PositionYField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ShowAbbreviationField;
        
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
        public string AlternativeAbbreviationColorRGBA {
            get {
                return this.AlternativeAbbreviationColorRGBAField;
            }
            set {
                if ((object.ReferenceEquals(this.AlternativeAbbreviationColorRGBAField, value) != true)) {
                    this.AlternativeAbbreviationColorRGBAField = value;
                    this.RaisePropertyChanged("AlternativeAbbreviationColorRGBA");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<double> AlternativeAbbreviationPositionShiftX {
            get {
                return this.AlternativeAbbreviationPositionShiftXField;
            }
            set {
                if ((this.AlternativeAbbreviationPositionShiftXField.Equals(value) != true)) {
                    this.AlternativeAbbreviationPositionShiftXField = value;
                    this.RaisePropertyChanged("AlternativeAbbreviationPositionShiftX");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<double> AlternativeAbbreviationPositionShiftY {
            get {
                return this.AlternativeAbbreviationPositionShiftYField;
            }
            set {
                if ((this.AlternativeAbbreviationPositionShiftYField.Equals(value) != true)) {
                    this.AlternativeAbbreviationPositionShiftYField = value;
                    this.RaisePropertyChanged("AlternativeAbbreviationPositionShiftY");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AlternativeFillColorRGBA {
            get {
                return this.AlternativeFillColorRGBAField;
            }
            set {
                if ((object.ReferenceEquals(this.AlternativeFillColorRGBAField, value) != true)) {
                    this.AlternativeFillColorRGBAField = value;
                    this.RaisePropertyChanged("AlternativeFillColorRGBA");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AlternativeOutlineColorRGBA {
            get {
                return this.AlternativeOutlineColorRGBAField;
            }
            set {
                if ((object.ReferenceEquals(this.AlternativeOutlineColorRGBAField, value) != true)) {
                    this.AlternativeOutlineColorRGBAField = value;
                    this.RaisePropertyChanged("AlternativeOutlineColorRGBA");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double PositionX {
            get {
                return this.PositionXField;
            }
            set {
                if ((this.PositionXField.Equals(value) != true)) {
                    this.PositionXField = value;
                    this.RaisePropertyChanged("PositionX");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double PositionY {
            get {
                return this.PositionYField;
            }
            set {
                if ((this.PositionYField.Equals(value) != true)) {
                    this.PositionYField = value;
                    this.RaisePropertyChanged("PositionY");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowAbbreviation {
            get {
                return this.ShowAbbreviationField;
            }
            set {
                if ((this.ShowAbbreviationField.Equals(value) != true)) {
                    this.ShowAbbreviationField = value;
                    this.RaisePropertyChanged("ShowAbbreviation");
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

/*
 * Turns report elements into DataContract descriptors and back again. Each DescriptorFromObject
 * reads a live model object into a descriptor whose readonly fields hold the saved state, and each
 * ObjectFromDescriptor rebuilds the object from that descriptor. Element conversions first search
 * a shared registry: GiocondaElementDescriptor.FullElements for descriptors, and
 * GiocondaElement.FullElements, keyed by Guid, for objects. A new instance is built only when
 * nothing of the right type is found, so an element reached from several places resolves to one
 * instance. Nested parts go through their own descriptor classes recursively, colours travel as
 * strings through Constants, and on restore each class fills its own members before calling its
 * base class's fill.
 */
namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Windows;

    /// <summary>
    /// SketchElementDescriptor class. Used to serialize/deserialize
    /// </summary>
    [DataContract(Name = "SketchElementDescriptor", Namespace = "")]
    [Serializable]
    public sealed class SketchElementDescriptor : ElementDescriptor
    {
        /// <summary>
        /// Color value for serializing purposes
        /// </summary>
        [DataMember(Name = "Color")]
        private readonly string _color;

        /// <summary>
        /// Tells if is a Superposition
        /// </summary>
        [DataMember(Name = "IsSuperposition")]
        private readonly bool _isSuperposition;

        /// <summary>
        /// Tells if is a Special Superposition
        /// </summary>
        [DataMember(Name = "IsSpecialSuperposition")]
        private readonly bool _isSpecialSuperposition;

        /// <summary>
        /// Contains linked image element
        /// </summary>
        [DataMember(Name = "LinkedImage")]
        private readonly ImageElementDescriptor _linkedImage;

        /// <summary>
        /// New distintive point in case element is a superposition
        /// </summary>
        [DataMember(Name = "SuperpositionNewDistintivePoint")]
        private readonly BasePointDescriptor _newDistintivePoint;

        /// <summary>
        /// Reference line draw descriptor in case element is a superposition
        /// </summary>
        [DataMember(Name = "SuperpositionReferenceLineDraw")]
        private readonly ReferenceLineDrawDescriptor _referenceLineDraw;

        /// <summary>
        /// SketchDescriptor
        /// </summary>
        [DataMember(Name = "Sketch")]
        private readonly SketchDescriptor _sketch;

        /// <summary>
        /// Gets linked image element
        /// </summary>
        public ImageElementDescriptor LinkedImage
        {
            // Null when the source SketchElement had no linked image, because DescriptorFromObject
            // skips the conversion in that case; FillObjectFromDescriptor then sets the object's
            // LinkedImage to null as well.
            get { return _linkedImage; }
        }

        /// <summary>
        /// Gets Sketch
        /// </summary>
        public SketchDescriptor Sketch
        {
            // Follows the same null rule as LinkedImage: a sketch element without a sketch saves
            // null here and gets null back on restore.
            get { return _sketch; }
        }

        /// <summary>
        /// Gets color value serialized as string
        /// </summary>
        public string Color
        {
            // Holds the text produced by Constants.ConvertColorToString, and
            // FillObjectFromDescriptor reads it back with Constants.ConvertStringToColor, so those
            // two conversions must agree on the format.
            get { return _color; }
        }

        /// <summary>
        /// Gets Is Superposition flag
        /// </summary>
        public bool IsSuperposition
        {
            // Decides whether the superposition reference line and distinctive point are converted
            // at all; when false, both stay null in both directions.
            get { return _isSuperposition; }
        }

        /// <summary>
        /// Gets Is Special Superposition flag
        /// </summary>
        public bool IsSpecialSuperposition
        {
            // Copied through unchanged; unlike IsSuperposition, it gates no other member in this
            // conversion code.
            get { return _isSpecialSuperposition; }
        }

        /// <summary>
        /// Gets element superposition ReferenceLine
        /// </summary>
        public ReferenceLineDrawDescriptor SuperpositionReferenceLineDraw
        {
            // Null whenever IsSuperposition was false, because DescriptorFromObject builds it only
            // inside the superposition branch.
            get { return _referenceLineDraw; }
        }

        /// <summary>
        /// Gets element superposition NewDistintivePoint
        /// </summary>
        public BasePointDescriptor SuperpositionNewDistintivePoint
        {
            // Typed as the base point descriptor. As filled by DescriptorFromObject, it holds
            // either a NewDistinctivePointDescriptor or an AuxCalculatedPointDescriptor, or null
            // for a non-superposition, and FillObjectFromDescriptor checks the runtime type to
            // choose the converter.
            get { return _newDistintivePoint; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SketchElementDescriptor" /> class.
        /// </summary>
        /// <param name="name">The name of the object</param>
        /// <param name="guid">The GUID of the object</param>
        /// <param name="description">The object's description</param>
        /// <param name="linkedImage">Image element that throws input data</param>
        /// <param name="sketch">Sketch descriptor</param>
        /// <param name="color">The object's color</param>
        /// <param name="isSuperposition">Flag indicating if element is Superposition</param>
        /// <param name="isSpecialSuperposition">Flag indicating if element is SpecialSuperposition</param>
        /// <param name="guidProjection">Projection Guid</param>
        /// <param name="isCloned">Flag indicating if element is clone</param>
        /// <param name="readOnly">The object's readOnly</param>
        /// <param name="referenceLineDescriptor"> ReferenceLine element descriptor in case element is Superposition</param>
        /// <param name="newDistintivePointDescriptor"> NewDistintivePoint in case element is Superposition</param>
        /// <param name="position">Position of the element</param>
        /// <param name="size">Size of the element</param>
        public SketchElementDescriptor(string name, string description, bool readOnly, Guid guid, Guid? guidProjection, bool isCloned, Point position, Rect? size, ImageElementDescriptor linkedImage, SketchDescriptor sketch, string color, bool isSuperposition, bool isSpecialSuperposition, ReferenceLineDrawDescriptor referenceLineDescriptor, BasePointDescriptor newDistintivePointDescriptor)
            : base(name, description, readOnly, guid, guidProjection, isCloned, position, size)
        {
            // The constructor only stores references, so the nested descriptors stay shared with
            // whatever built them.
            _linkedImage = linkedImage;
            _sketch = sketch;
            _color = color;
            // The flag is stored independently of the two superposition descriptors assigned
            // below; the constructor does not compare them.
            _isSuperposition = isSuperposition;
            _isSpecialSuperposition = isSpecialSuperposition;
            _referenceLineDraw = referenceLineDescriptor;
            _newDistintivePoint = newDistintivePointDescriptor;
        }

        /// <summary>
        ///  Create one descriptor for this class
        /// </summary>
        /// <param name="objeto"> Object to copy data from</param>
        /// <returns>Returns one descriptor with the data in the object</returns>
        public static SketchElementDescriptor DescriptorFromObject(SketchElement objeto)
        {
            // Scans every registered descriptor of this exact type for one with the same Guid. On
            // a hit it returns that descriptor as it is and reads none of the object's current
            // values, so later changes to the object are not picked up while that entry stays
            // registered.
            SketchElementDescriptor s = GiocondaElementDescriptor.FullElements.OfType<SketchElementDescriptor>().FirstOrDefault(e => e.Guid == objeto.Guid);

            if (s == null)
            {
                // Each optional reference is converted only when present, and a missing image
                // stays null instead of being passed to the converter.
                ImageElementDescriptor linkedImage = objeto.LinkedImage == null ? null : ImageElementDescriptor.DescriptorFromObject(objeto.LinkedImage);
                SketchDescriptor sketch = objeto.Sketch == null ? null : SketchDescriptor.DescriptorFromObject(objeto.Sketch);
                // The colour is flattened to text here because the contract stores it as a string
                // member.
                string color = Constants.ConvertColorToString(objeto.Color);
                string name = objeto.Name;
                string description = objeto.Description;
                // The ReadOnly flag goes into a local named sizeChanged, which is then passed as
                // the constructor's readOnly argument.
                bool sizeChanged = objeto.ReadOnly;
                Guid guid = objeto.Guid;
                Guid? guidProjections = objeto.GuidProjection;
                bool isCloned = objeto.IsCloned;
                Point position = objeto.Position;
                Rect? size = objeto.Size;
                bool isSuperposition = objeto.IsSuperposition;
                bool isSpecialSuperposition = objeto.IsSpecialSuperposition;
                // Both start null and remain null for an element that is not a superposition.
                ReferenceLineDrawDescriptor referenceLineDescriptor = null;
                BasePointDescriptor newDistintivePointDescriptor = null;
                if (isSuperposition)
                {
                    // Only a superposition carries a reference line and a distinctive point worth
                    // saving, so nothing is read from those object properties otherwise.
                    referenceLineDescriptor = ReferenceLineDrawDescriptor.DescriptorFromObject(objeto.SuperpositionReferenceLineDraw);
                    //// Again distinction between NewDistinctivePoint and AuxCalculatedPoint. A superposition can have any of both types, NewDistinctivePoint extends from AuxCalculatedPoint
                    if (objeto.SuperpositionNewDistintivePoint is NewDistinctivePoint)
                    {
                        // The subclass is tested before falling to the else branch, which keeps
                        // the more specific descriptor; reversing the test would send
                        // NewDistinctivePoint instances to the base converter.
                        newDistintivePointDescriptor = NewDistinctivePointDescriptor.DescriptorFromObject(objeto.SuperpositionNewDistintivePoint as NewDistinctivePoint);
                    }
                    else
                    {
                        // Every point that is not a NewDistinctivePoint lands here. The as cast
                        // yields null for a point of any other type, and that null is what gets
                        // passed on.
                        newDistintivePointDescriptor = AuxCalculatedPointDescriptor.DescriptorFromObject(objeto.SuperpositionNewDistintivePoint as AuxCalculatedPoint);
                    }
                }

                // Arguments follow the constructor order: the shared element data first, then
                // position and size, then the sketch-specific members.
                s = new SketchElementDescriptor(name, description, sizeChanged, guid, guidProjections, isCloned, position, size, linkedImage, sketch, color, isSuperposition, isSpecialSuperposition, referenceLineDescriptor, newDistintivePointDescriptor);
            }

            return s;
        }

        /// <summary>
        /// Create one object from this class descriptor. Uses an already created instance if exists, or it creates a new one.
        /// </summary>
        /// <param name="descriptor">Source descriptor</param>
        /// <returns>A SketchElement object</returns>
        public static SketchElement ObjectFromDescriptor(SketchElementDescriptor descriptor)
        {
            // ContainsKey guards the indexer. The as cast gives null when the Guid belongs to an
            // element of another type, and that case falls through to building a fresh
            // SketchElement.
            SketchElement t = GiocondaElement.FullElements.ContainsKey(descriptor.Guid) ? GiocondaElement.FullElements[descriptor.Guid] as SketchElement : null;

            if (t == null)
            {
                t = new SketchElement();

                // Only a freshly created element is filled. An element already registered under
                // the Guid is returned untouched, so the descriptor's values never overwrite it.
                FillObjectFromDescriptor(descriptor, t);
            }

            return t;
        }

        /// <summary>
        /// Fills an object with the data in a descriptor
        /// </summary>
        /// <param name="descriptor">Source descriptor</param>
        /// <param name="objeto">Object to fill</param>
        protected static void FillObjectFromDescriptor(SketchElementDescriptor descriptor, SketchElement objeto)
        {
            // Nested objects are rebuilt through their own ObjectFromDescriptor calls, with the
            // same null checks used on the save side.
            objeto.LinkedImage = descriptor.LinkedImage == null ? null : ImageElementDescriptor.ObjectFromDescriptor(descriptor.LinkedImage);
            objeto.Sketch = descriptor.Sketch == null ? null : SketchDescriptor.ObjectFromDescriptor(descriptor.Sketch);
            // Reverses the ConvertColorToString step of DescriptorFromObject; the conversion
            // result is unwrapped with Value before it is assigned.
            objeto.Color = Constants.ConvertStringToColor(descriptor.Color).Value;
            objeto.IsSuperposition = descriptor.IsSuperposition;
            objeto.IsSpecialSuperposition = descriptor.IsSpecialSuperposition;
            // Mirrors the save side: the reference line and point are restored only for a
            // superposition, and otherwise the object's own values for them are left alone.
            if (descriptor.IsSuperposition)
            {
                objeto.SuperpositionReferenceLineDraw = ReferenceLineDrawDescriptor.ObjectFromDescriptor(descriptor.SuperpositionReferenceLineDraw);
                //// Distinction between NewDistinctivePoint and AuxCalculatedPoint. Superposition can have any of both types, NewDistinctivePoint extends from AuxCalculatedPoint
                if (descriptor.SuperpositionNewDistintivePoint is NewDistinctivePointDescriptor)
                {
                    // The runtime type of the stored descriptor decides which point class is
                    // rebuilt, so a point saved as a NewDistinctivePoint comes back as one.
                    objeto.SuperpositionNewDistintivePoint = NewDistinctivePointDescriptor.ObjectFromDescriptor(descriptor.SuperpositionNewDistintivePoint as NewDistinctivePointDescriptor);
                }
                else
                {
                    // Any other descriptor, including null, goes through the as cast to the
                    // AuxCalculatedPoint converter.
                    objeto.SuperpositionNewDistintivePoint = AuxCalculatedPointDescriptor.ObjectFromDescriptor(descriptor.SuperpositionNewDistintivePoint as AuxCalculatedPointDescriptor);
                }
            }
            // The base fill for the shared element members runs last, after all sketch-specific
            // members have been set.
            ElementDescriptor.FillObjectFromDescriptor(descriptor, objeto);
        }
    }

    /// <summary>
    /// Descriptor for class StructureDraw
    /// </summary>
    [DataContract(Name = "StructureDrawDescriptor", Namespace = "")]
    [Serializable]
    public sealed class StructureDrawDescriptor : DrawDescriptor
    {
        /// <summary>
        /// NewStructure descriptor
        /// </summary>
        [DataMember(Name = "NewStructure")]
        private readonly NewStructureDescriptor _newStructure;

        /// <summary>
        /// Gets Structure Descriptor
        /// </summary>
        public NewStructureDescriptor NewStructure
        {
            // DescriptorFromObject builds this from objeto.NewStructure without a null check,
            // unlike the optional parts of a sketch element.
            get { return _newStructure; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StructureDrawDescriptor" /> class.
        /// </summary>
        /// <param name="name">The name of the object</param>
        /// <param name="guid">Original generated guid</param>
        /// <param name="description">The object's description</param>
        /// <param name="guidProjection">Projection Guid</param>
        /// <param name="readOnly">The object's readOnly</param>
        /// <param name="isCloned">Flag indicating if element is clone</param>
        /// <param name="isPrinted">Flag indicating if element will be printed</param>
        /// <param name="newStructure">NewStructureDescriptor descriptor for newStructure element</param>
        public StructureDrawDescriptor(string name, string description, bool readOnly, Guid guid, Guid? guidProjection, bool isCloned, bool isPrinted, NewStructureDescriptor newStructure)
            : base(name, description, readOnly, guid, guidProjection, isCloned, isPrinted)
        {
             // This is the only member of its own; everything else goes through the DrawDescriptor
             // base constructor.
             _newStructure = newStructure;
        }

        /// <summary>
        /// Init object descriptor from object data
        /// </summary>
        /// <param name="objeto">An StructureDraw object</param>
        /// <returns>A descriptor with object data</returns>
        public static StructureDrawDescriptor DescriptorFromObject(StructureDraw objeto)
        {
            // Uses the same Guid lookup as the other element descriptors: an existing
            // StructureDrawDescriptor with this Guid is reused, and the object is not read again.
            StructureDrawDescriptor s = GiocondaElementDescriptor.FullElements.OfType<StructureDrawDescriptor>().FirstOrDefault(e => e.Guid == objeto.Guid);

            if (s == null)
            {
                // The structure is converted before the descriptor is constructed, because the
                // readonly field can only be set in the constructor.
                NewStructureDescriptor newStructure = NewStructureDescriptor.DescriptorFromObject(objeto.NewStructure);
                string name = objeto.Name;
                string description = objeto.Description;
                bool readOnly = objeto.ReadOnly;
                Guid guid = objeto.Guid;
                Guid? guidProjections = objeto.GuidProjection;
                bool isCloned = objeto.IsCloned;
                // IsPrinted goes to the DrawDescriptor base constructor together with the shared
                // fields; this class has no position or size.
                bool isPrinted = objeto.IsPrinted;

                s = new StructureDrawDescriptor(name, description, readOnly, guid, guidProjections, isCloned, isPrinted, newStructure);
            }

            return s;
        }

        /// <summary>
        /// Create one object from one structure descriptor
        /// </summary>
        /// <param name="descriptor">Source descriptor</param>
        /// <returns> Returns a StructureDraw object</returns>
        public static StructureDraw ObjectFromDescriptor(StructureDrawDescriptor descriptor)
        {
            // Reuses a StructureDraw registered under the same Guid, and the as cast ignores an
            // element of another type stored under that Guid.
            StructureDraw t = GiocondaElement.FullElements.ContainsKey(descriptor.Guid) ? GiocondaElement.FullElements[descriptor.Guid] as StructureDraw : null;

            if (t == null)
            {
                // StructureDraw receives its structure through its constructor, so the structure
                // is rebuilt first, and FillObjectFromDescriptor has no structure member left to
                // set.
                t = new StructureDraw(NewStructureDescriptor.ObjectFromDescriptor(descriptor.NewStructure));
                FillObjectFromDescriptor(descriptor, t);
            }

            return t;
        }

        /// <summary>
        /// Fills an object with the data in a descriptor
        /// </summary>
        /// <param name="descriptor">Source descriptor</param>
        /// <param name="objeto">Object to fill</param>
        protected static void FillObjectFromDescriptor(StructureDrawDescriptor descriptor, StructureDraw objeto)
        {
            // Only the draw-level members remain to apply, and all of them are handled by the
            // DrawDescriptor base fill.
            DrawDescriptor.FillObjectFromDescriptor(descriptor, objeto);
        }
    }

    /// <summary>
    /// SubTableDescriptor class. Used to serialize/deserialize
    /// </summary>
    [DataContract(Name = "SubTableDescriptor", Namespace = "")]
    [Serializable]
    public sealed class SubTableDescriptor : GiocondaElementDescriptor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SubTableDescriptor" /> class.
        /// </summary>
        /// <param name="name">The name of the object</param>
        /// <param name="guid">The GUID of the object</param>
        /// <param name="description">The object's description</param>
        /// <param name="guidProjection">Projection Guid</param>
        /// <param name="isCloned">Flag indicating if element is clone</param>
        /// <param name="readOnly">The object's readOnly</param>
        public SubTableDescriptor(string name, string description, bool readOnly, Guid guid, Guid? guidProjection, bool isCloned)
            : base(name, description, readOnly, guid, guidProjection, isCloned)
        {
        }
        
        /// <summary>
        /// Create one descriptor for this class
        /// </summary>
        /// <param name="objeto"> Object to copy data from</param>
        /// <returns>Returns one descriptor with the data in the object</returns>
        public static SubTableDescriptor DescriptorFromObject(SubTable objeto)
        {
            // A subtable descriptor holds only the shared base members, so once one exists for
            // this Guid there is nothing further to read from the object.
            SubTableDescriptor s = GiocondaElementDescriptor.FullElements.OfType<SubTableDescriptor>().FirstOrDefault(e => e.Guid == objeto.Guid);

            if (s == null)
            {
                string name = objeto.Name;
                string description = objeto.Description;
                bool readOnly = objeto.ReadOnly;
                Guid guid = objeto.Guid;
                Guid? guidProjections = objeto.GuidProjection;
                bool isCloned = objeto.IsCloned;

                // Built from base data alone; this descriptor has no members beyond those of
                // GiocondaElementDescriptor.
                s = new SubTableDescriptor(name, description, readOnly, guid, guidProjections, isCloned);
            }

            return s;
        }

        /// <summary>
        /// Create one object from this class descriptor. Uses an already created instance if exists, or it creates a new one.
        /// </summary>
        /// <param name="descriptor">Source descriptor</param>
        /// <returns>A SubTable object</returns>
        public static SubTable ObjectFromDescriptor(SubTableDescriptor descriptor)
        {
            // Looks up the registry by Guid, falling through to a new SubTable when nothing of
            // this type is registered.
            SubTable s = GiocondaElement.FullElements.ContainsKey(descriptor.Guid) ? GiocondaElement.FullElements[descriptor.Guid] as SubTable : null;

            if (s == null)
            {
                s = new SubTable();

                // Never runs for an existing subtable, which keeps its current state.
                FillObjectFromDescriptor(descriptor, s);
            }

            return s;
        }

        /// <summary>
        /// Fills an object with the data in a descriptor
        /// </summary>
        /// <param name="descriptor">Source descriptor</param>
        /// <param name="objeto">Object to fill</param>
        protected static void FillObjectFromDescriptor(SubTableDescriptor descriptor, SubTable objeto)
        {
            // The descriptor's Guid is passed explicitly as a third argument to the
            // GiocondaElementDescriptor fill; the table classes use this overload, while the
            // positioned elements use ElementDescriptor's fill.
            GiocondaElementDescriptor.FillObjectFromDescriptor(descriptor, objeto, descriptor.Guid);
        }
    }

    /// <summary>
    /// TableDescriptor class. Used to serialize/deserialize
    /// </summary>
    [DataContract(Name = "TableDescriptor", Namespace = "")]
    [Serializable]
    public sealed class TableDescriptor : GiocondaElementDescriptor
    {
        /// <summary>
        /// List of children descriptors
        /// </summary>
        [DataMember(Name = "Children")]
        private readonly List<GiocondaElementDescriptor> _children;

        /// <summary>
        /// Gets Childs
        /// </summary>
        public List<GiocondaElementDescriptor> Children
        {
            // Each entry is a MeasureDescriptor or a SubTableDescriptor, as produced by
            // DescriptorFromObject. The field is readonly, but the list itself can still be
            // changed through this getter.
            get { return _children; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableDescriptor" /> class.
        /// </summary>
        /// <param name="name">The name of the object</param>
        /// <param name="guid">The GUID of the object</param>
        /// <param name="description">The object's description</param>
        /// <param name="guidProjection">Projection Guid</param>
        /// <param name="isCloned">Flag indicating if element is clone</param>
        /// <param name="readOnly">The object's readOnly</param>
        public TableDescriptor(string name, string description, bool readOnly, Guid guid, Guid? guidProjection, bool isCloned)
            : base(name, description, readOnly, guid, guidProjection, isCloned)
        {
            // Starts empty so DescriptorFromObject can append to it. DataContractSerializer does
            // not run constructors, so after deserialization the list comes from the stored
            // Children member instead.
            _children = new List<GiocondaElementDescriptor>();
        }

        /// <summary>
        /// Init object descriptor from object data
        /// </summary>
        /// <param name="objeto">An table object</param>
        /// <returns>A descriptor with object data</returns>
        public static TableDescriptor DescriptorFromObject(Table objeto)
        {
             // There is no FullElements lookup here: every call builds a new TableDescriptor with
             // a new child list, and only the children go through their own converters.
             string name = objeto.Name;
            string description = objeto.Description;
            // The ReadOnly flag is held in a local named sizeChanged before it reaches the
            // readOnly parameter.
            bool sizeChanged = objeto.ReadOnly;
            Guid guid = objeto.Guid;
            Guid? guidProjections = objeto.GuidProjection;
            bool isCloned = objeto.IsCloned;

            TableDescriptor descriptor = new TableDescriptor(name, description, sizeChanged, guid, guidProjections, isCloned);

            foreach (GiocondaElement element in objeto.Children)
            {
                // A Measure becomes a MeasureDescriptor, and every other child is treated as a
                // SubTable through an as cast, so a child of some third type reaches
                // SubTableDescriptor.DescriptorFromObject as null. The trailing cast gives both
                // branches of the conditional one type.
                GiocondaElementDescriptor descriptorObject = element is Measure ? MeasureDescriptor.DescriptorFromObject(element as Measure) : SubTableDescriptor.DescriptorFromObject(element as SubTable) as GiocondaElementDescriptor;
                // Children are appended in the same order as objeto.Children, so the order
                // survives the round trip.
                descriptor.Children.Add(descriptorObject);
            }

            return descriptor;
        }

        /// <summary>
        /// Create one object from one table descriptor
        /// </summary>
        /// <param name="descriptor">Source descriptor</param>
        /// <returns>Returns an Table object</returns>
        public static Table ObjectFromDescriptor(TableDescriptor descriptor)
        {
            // Reuses a Table registered under the descriptor's Guid; otherwise a new one is built
            // below.
            Table t = GiocondaElement.FullElements.ContainsKey(descriptor.Guid) ? GiocondaElement.FullElements[descriptor.Guid] as Table : null;

            if (t == null)
            {
                t = new Table();

                // The Guid is assigned before the fill, so the new table already carries its saved
                // identity while its children are rebuilt.
                t.Guid = descriptor.Guid;

                // Skipped for a registered table. Because the fill appends children, running it on
                // an existing table would add them a second time.
                FillObjectFromDescriptor(descriptor, t);
            }

            return t;
        }

        /// <summary>
        /// Fills an object with the data in a descriptor
        /// </summary>
        /// <param name="descriptor">Source descriptor</param>
        /// <param name="objeto">Object to fill</param>
        protected static void FillObjectFromDescriptor(TableDescriptor descriptor, Table objeto)
        {
            // Children are appended in stored order to whatever Children list the Table already
            // holds; for a new Table, that is the list its constructor created.
            foreach (GiocondaElementDescriptor element in descriptor.Children)
            {
                // Mirrors the save side: MeasureDescriptor entries become measures, and all others
                // go through the SubTableDescriptor cast, whose converter returns an already
                // registered SubTable when one has that Guid.
                GiocondaElement subElement = element is MeasureDescriptor ? MeasureDescriptor.ObjectFromDescriptor(element as MeasureDescriptor) : SubTableDescriptor.ObjectFromDescriptor(element as SubTableDescriptor) as GiocondaElement;
                objeto.Children.Add(subElement);
            }

            // The base members and the Guid are applied after the children are in place.
            GiocondaElementDescriptor.FillObjectFromDescriptor(descriptor, objeto, descriptor.Guid);
        }    
    }
       
    /// <summary>
    /// TableElementDescriptor class. Used to serialize/deserialize
    /// </summary>
    [DataContract(Name = "TableElementDescriptor", Namespace = "")]
    [Serializable]
    public sealed class TableElementDescriptor : ElementDescriptor
    {
        /// <summary>
        /// Saves the kind of column that will be created
        /// </summary>
        [DataMember(Name = "ColumnDefault")]
        private readonly TableElement.DefaultColumnStyle _columnDefault;

        /// <summary>
        /// A list to save the new columns to be compared later
        /// </summary>
        [DataMember(Name = "NewColumns")]
        private readonly List<NewColumnDescriptor> _newColumns;

        /// <summary>
        /// TableStyleSettings specifications
        /// </summary>
        [DataMember(Name = "StyleTable")]
        private readonly TableStyleSettingsDescriptor _styleTable;

        /// <summary>
        /// A bool value that tells the style might not be the default
        /// </summary>
        [DataMember(Name = "IsStyleDefault")]
        private readonly bool _isStyleDefault;

        /// <summary>
        /// The Table
        /// </summary>
        [DataMember(Name = "Table")]
        private readonly TableDescriptor _table;

        /// <summary>
        /// Gets The Table
        /// </summary>
        public TableDescriptor Table
        {
            // Always set by DescriptorFromObject, which converts objeto.Table without a null
            // check.
            get { return _table; }
        }

        /// <summary>
        /// Gets TableStyleSettings
        /// </summary>
        public TableStyleSettingsDescriptor StyleTable
        {
            // Holds a full copy of all the style values, taken member by member, rather than a
            // reference to a shared style.
            get { return _styleTable; }
        }

        /// <summary>
        /// Gets Column Default
        /// </summary>
        public TableElement.DefaultColumnStyle ColumnDefault
        {
            // Copied through unchanged in both directions.
            get { return _columnDefault; }
        }

        /// <summary>
        /// Gets IsStyleDefault
        /// </summary>
        public bool IsStyleDefault
        {
            // Copied through unchanged. StyleTable is saved and restored whatever this flag says;
            // nothing here switches between them.
            get { return _isStyleDefault; }
        }

        /// <summary>
        /// Gets NewColumns
        /// </summary>
        public List<NewColumnDescriptor> NewColumns
        {
            // DescriptorFromObject always supplies a new list. Stored data that lacks this member
            // leaves it null after deserialization, which is why FillObjectFromDescriptor checks
            // for null.
            get { return _newColumns; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableElementDescriptor" /> class.
        /// </summary>
        /// <param name="name">The name of the object</param>
        /// <param name="guid">The GUID of the object</param>
        /// <param name="description">The object's description</param>
        /// <param name="guidProjection">Projection Guid</param>
        /// <param name="isCloned">Flag indicating if element is clone</param>
        /// <param name="readOnly">The object's readOnly</param>
        /// <param name="newColumns">List with new column descriptors</param>
        /// <param name="table">TableDescriptor</param>
        /// <param name="styleTable">TableStyleSettingsDescriptor</param>
        /// <param name="columnDefault">Default definition for one column element. Simple column or special one</param>
        /// <param name="isStyleDefault">Flag to store if the element has the default style</param>
        /// <param name="position">Position of the element</param>
        /// <param name="size">Element size</param>
        public TableElementDescriptor(string name, string description, bool readOnly, Guid guid, Guid? guidProjection, bool isCloned, Point position, Rect? size, List<NewColumnDescriptor> newColumns, TableDescriptor table, TableStyleSettingsDescriptor styleTable, TableElement.DefaultColumnStyle columnDefault, bool isStyleDefault)
            : base(name, description, readOnly, guid, guidProjection, isCloned, position, size)
        {
            _table = table;
            _styleTable = styleTable;
            _columnDefault = columnDefault;
            // The list reference is stored as given, not copied.
            _newColumns = newColumns;
            _isStyleDefault = isStyleDefault;
        }

        /// <summary>
        /// Init the descriptor with the values of an object
        /// </summary>
        /// <param name="objeto">Source table element</param>
        /// <returns>Complete descriptor</returns>
        public static TableElementDescriptor DescriptorFromObject(TableElement objeto)
        {
            // Looks up the registered TableElementDescriptors by Guid; a hit is returned without
            // reading the table, style or columns again.
            TableElementDescriptor t = GiocondaElementDescriptor.FullElements.OfType<TableElementDescriptor>().FirstOrDefault(e => e.Guid == objeto.Guid);

            if (t == null)
            {
                // Unlike the element itself, the inner table and the style are always converted
                // fresh, because neither TableDescriptor nor TableStyleSettingsDescriptor searches
                // a registry on the save side.
                TableDescriptor table = TableDescriptor.DescriptorFromObject(objeto.Table);
                TableStyleSettingsDescriptor styleTable = TableStyleSettingsDescriptor.DescriptorFromObject(objeto.StyleTable);
                TableElement.DefaultColumnStyle columnDefault = objeto.ColumnDefault;
                string name = objeto.Name;
                string description = objeto.Description;
                bool readOnly = objeto.ReadOnly;
                Guid guid = objeto.Guid;
                Guid? guidProjection = objeto.GuidProjection;
                bool isCloned = objeto.IsCloned;
                Point position = objeto.Position;
                Rect? size = objeto.Size;
                bool isStyleDefault = objeto.IsStyleDefault;

                // Convert NewColumns to list of NewColumnDescriptor
                List<NewColumnDescriptor> newColumns = new List<NewColumnDescriptor>();
                // Columns are converted in order; an object with no columns yields an empty list,
                // never null, on the save side.
                foreach (NewColumn column in objeto.NewColumns)
                {
                    newColumns.Add(NewColumnDescriptor.DescriptorFromObject(column));
                }

                // Arguments follow the constructor order: shared element data, then position and
                // size, then the columns, table, style, column style and default-style flag.
                t = new TableElementDescriptor(name, description, readOnly, guid, guidProjection, isCloned, position, size, newColumns, table, styleTable, columnDefault, isStyleDefault);
            }

            return t;
        }

        /// <summary>
        /// Creates the object out of the descriptor. Uses the already created instance if it exists
        /// </summary>
        /// <param name="descriptor">The source descriptor</param>
        /// <returns>The object extracted from descriptor</returns>
        public static TableElement ObjectFromDescriptor(TableElementDescriptor descriptor)
        {
            // Uses the same Guid lookup as the other element descriptors, with a fresh
            // TableElement built when nothing of this type is registered.
            TableElement t = GiocondaElement.FullElements.ContainsKey(descriptor.Guid) ? GiocondaElement.FullElements[descriptor.Guid] as TableElement : null;

            if (t == null)
            {
                t = new TableElement();
                // As with Table, the Guid is set before the fill runs.
                t.Guid = descriptor.Guid;
                // Skipped for an existing element, so its columns are not added again.
                FillObjectFromDescriptor(descriptor, t);
            }

            return t;
        }

        /// <summary>
        /// Fills the provided object with the descriptor data
        /// </summary>
        /// <param name="descriptor">The source descriptor</param>
        /// <param name="objeto">The object to receive data</param>
        protected static void FillObjectFromDescriptor(TableElementDescriptor descriptor, TableElement objeto)
        {
            // The inner table is rebuilt first, and TableDescriptor.ObjectFromDescriptor reuses a
            // Table already registered under the inner descriptor's Guid.
            objeto.Table = TableDescriptor.ObjectFromDescriptor(descriptor.Table);
            // The style is always restored as a new TableStyleSettings object, so no two restored
            // table elements share one.
            objeto.StyleTable = TableStyleSettingsDescriptor.ObjectFromDescriptor(descriptor.StyleTable);
            objeto.ColumnDefault = descriptor.ColumnDefault;
            objeto.IsStyleDefault = descriptor.IsStyleDefault;

            // Guards against a descriptor whose column list is null, which can come from the
            // constructor argument or from stored data missing the NewColumns member.
            if (descriptor.NewColumns != null)
            {
                foreach (NewColumnDescriptor newColumnDesc in descriptor.NewColumns)
                {
                    // Each column goes through AddColumn in stored order, so it is appended to
                    // whatever columns the new element already has rather than replacing a list.
                    objeto.AddColumn(NewColumnDescriptor.ObjectFromDescriptor(newColumnDesc));
                }
            }

            // The base element members are applied last, after the table-specific ones.
            ElementDescriptor.FillObjectFromDescriptor(descriptor, objeto);
        }
    }

    /// <summary>
    /// Klass for save serializable Table style
    /// </summary>
    [DataContract(Name = "TableStyleSettingsDescriptor", Namespace = "")]
    [Serializable]
    public sealed class TableStyleSettingsDescriptor
    {
        /// <summary>
        /// Color string. Used for serialization
        /// </summary>
        [DataMember(Name = "ColorFondoCabecera")]
        private readonly string _colorFondoCabecera;

        /// <summary>
        /// Color string. Used for serialization
        /// </summary>
        [DataMember(Name = "ColorFondoMedida")]
        private readonly string _colorFondoMedida;

        /// <summary>
        /// Color string. Used for serialization
        /// </summary>
        [DataMember(Name = "ColorFondoPie")]
        private readonly string _colorFondoPie;

        /// <summary>
        /// Color string. Used for serialization
        /// </summary>
        [DataMember(Name = "ColorFondoSubtabla")]
        private readonly string _colorFondoSubtabla;

        /// <summary>
        /// Color string. Used for serialization
        /// </summary>
        [DataMember(Name = "ColorLetraCabecera")]
        private readonly string _colorLetraCabecera;

        /// <summary>
        /// Color string. Used for serialization
        /// </summary>
        [DataMember(Name = "ColorLetraMedida")]
        private readonly string _colorLetraMedida;

        /// <summary>
        /// Color string. Used for serialization
        /// </summary>
        [DataMember(Name = "ColorLetraPie")]
        private readonly string _colorLetraPie;

        /// <summary>
        /// Color string. Used for serialization
        /// </summary>
        [DataMember(Name = "ColorLetraSubtabla")]
        private readonly string _colorLetraSubtabla;

        /// <summary>
        /// Text font size
        /// </summary>
        [DataMember(Name = "FontSizeCabecera")]
        private readonly double _fontSizeCabecera;

        /// <summary>
        /// Text font size
        /// </summary>
        [DataMember(Name = "FontSizeMedida")]
        private readonly double _fontSizeMedida;

        /// <summary>
        /// Text font size
        /// </summary>
        [DataMember(Name = "FontSizePie")]
        private readonly double _fontSizePie;

        /// <summary>
        /// Text font size
        /// </summary>
        [DataMember(Name = "FontSizeSubtabla")]
        private readonly double _fontSizeSubtabla;

        /// <summary>
        /// Font type id
        /// </summary>
        [DataMember(Name = "FontTypeCabecera")]
        private readonly string _fontTypeCabecera;

        /// <summary>
        /// Font type id
        /// </summary>
        [DataMember(Name = "FontTypeMedida")]
        private readonly string _fontTypeMedida;

        /// <summary>
        /// Font type id
        /// </summary>
        [DataMember(Name = "FontTypePie")]
        private readonly string _fontTypePie;

        /// <summary>
        /// Font type id
        /// </summary>
        [DataMember(Name = "FontTypeSubtabla")]
        private readonly string _fontTypeSubtabla;

        /// <summary>
        /// DTO. Table style description.
        /// </summary>
        [DataMember(Name = "TableStyleName")]
        private readonly string _tableStyleName;

        /// <summary>
        /// Holds pdf text for TableHeader
        /// </summary>
        [DataMember(Name = "TextoCabecera")]
        private readonly string _textoCabecera;

        /// <summary>
        /// Gets TableStyleName
        /// </summary>
        public string TableStyleName
        {
            // Kept as plain text; unlike the colours, it needs no conversion in either direction.
            get { return _tableStyleName; }
        }

        /// <summary>
        /// Gets TextoCabecera
        /// </summary>
        public string TextoCabecera
        {
            // Passed through unchanged like TableStyleName; it is the only text member among the
            // four style groups.
            get { return _textoCabecera; }
        }

        /// <summary>
        /// Gets FontSizeCabecera
        /// </summary>
        public double FontSizeCabecera
        {
            // Font sizes are doubles copied unchanged; for example, a FontSizeCabecera of 10.5 is
            // stored and restored as 10.5.
            get { return _fontSizeCabecera; }
        }

        /// <summary>
        /// Gets FontTypeCabecera
        /// </summary>
        public string FontTypeCabecera
        {
            // Font type strings are copied as they are, with no lookup or check when saving or
            // restoring.
            get { return _fontTypeCabecera; }
        }

        /// <summary>
        /// Gets ColorFondoCabecera
        /// </summary>
        public string ColorFondoCabecera
        {
            // Holds text produced by Constants.ConvertColorToString; every Color* member of this
            // class uses that same form.
            get { return _colorFondoCabecera; }
        }

        /// <summary>
        /// Gets ColorLetraCabecera
        /// </summary>
        public string ColorLetraCabecera
        {
            get { return _colorLetraCabecera; }
        }

        /// <summary>
        /// Gets FontSizePie
        /// </summary>
        public double FontSizePie
        {
            get { return _fontSizePie; }
        }

        /// <summary>
        /// Gets FontTypePie
        /// </summary>
        public string FontTypePie
        {
            get { return _fontTypePie; }
        }

        /// <summary>
        /// Gets ColorFondoPie
        /// </summary>
        public string ColorFondoPie
        {
            get { return _colorFondoPie; }
        }

        /// <summary>
        /// Gets ColorLetraPie
        /// </summary>
        public string ColorLetraPie
        {
            get { return _colorLetraPie; }
        }

        /// <summary>
        /// Gets FontSizeSubtabla
        /// </summary>
        public double FontSizeSubtabla
        {
            get { return _fontSizeSubtabla; }
        }

        /// <summary>
        /// Gets FontTypeSubtabla
        /// </summary>
        public string FontTypeSubtabla
        {
            get { return _fontTypeSubtabla; }
        }

        /// <summary>
        /// Gets ColorFondoSubtabla
        /// </summary>
        public string ColorFondoSubtabla
        {
            get { return _colorFondoSubtabla; }
        }

        /// <summary>
        /// Gets ColorLetraSubtabla
        /// </summary>
        public string ColorLetraSubtabla
        {
            get { return _colorLetraSubtabla; }
        }

        /// <summary>
        /// Gets FontSizeMedida
        /// </summary>
        public double FontSizeMedida
        {
            get { return _fontSizeMedida; }
        }

        /// <summary>
        /// Gets FontTypeMedida
        /// </summary>
        public string FontTypeMedida
        {
            get { return _fontTypeMedida; }
        }

        /// <summary>
        /// Gets ColorFondoMedida
        /// </summary>
        public string ColorFondoMedida
        {
            get { return _colorFondoMedida; }
        }

        /// <summary>
        /// Gets ColorLetraMedida
        /// </summary>
        public string ColorLetraMedida
        {
            get { return _colorLetraMedida; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableStyleSettingsDescriptor" /> class
        /// </summary>
        /// <param name="tableStyleName">Name of the style</param>
        /// <param name="textoCabecera">Text for the cabecera in pdf</param>
        /// <param name="fontSizeCabecera">Size of the text in header</param>
        /// <param name="fontTypeCabecera">Style of the text in header</param>
        /// <param name="colorFondoCabecera">Color of the header background, serialized</param>
        /// <param name="colorLetraCabecera">Color of the text in header, serialized</param>
        /// <param name="fontSizePie">Size of the text on the foot</param>
        /// <param name="fontTypePie">Style of the text in foot</param>
        /// <param name="colorFondoPie">Color of the foot background</param>
        /// <param name="colorLetraPie">Color of the text in foot</param>
        /// <param name="fontSizeSubtabla">Size of the text in subtable</param>
        /// <param name="fontTypeSubtabla">Style of the text in subtable</param>
        /// <param name="colorFondoSubtabla">Color of the subtable background</param>
        /// <param name="colorLetraSubtabla">Color of the text in subtable</param>
        /// <param name="fontSizeMedida">Size of the text in measure</param>
        /// <param name="fontTypeMedida">Style of the text in measure</param>
        /// <param name="colorFondoMedida">Color of the measure background</param>
        /// <param name="colorLetraMedida">Color of the text in measure</param>
        public TableStyleSettingsDescriptor(string tableStyleName, string textoCabecera, double fontSizeCabecera, string fontTypeCabecera, string colorFondoCabecera, string colorLetraCabecera, double fontSizePie, string fontTypePie, string colorFondoPie, string colorLetraPie, double fontSizeSubtabla, string fontTypeSubtabla, string colorFondoSubtabla, string colorLetraSubtabla, double fontSizeMedida, string fontTypeMedida, string colorFondoMedida, string colorLetraMedida)
        {
            // After the name and TextoCabecera, the parameters come in four groups (Cabecera, Pie,
            // Subtabla, Medida), each with a font size, a font type and two colour strings. Every
            // assignment must match its parameter, because neighbouring parameters share a type.
            _tableStyleName = tableStyleName;
            _textoCabecera = textoCabecera;
            _fontSizeCabecera = fontSizeCabecera;
            _fontTypeCabecera = fontTypeCabecera;
            _colorFondoCabecera = colorFondoCabecera;
            _colorLetraCabecera = colorLetraCabecera;
            _fontSizePie = fontSizePie;
            _fontTypePie = fontTypePie;
            _colorFondoPie = colorFondoPie;
            _colorLetraPie = colorLetraPie;
            _fontSizeSubtabla = fontSizeSubtabla;
            _fontTypeSubtabla = fontTypeSubtabla;
            _colorFondoSubtabla = colorFondoSubtabla;
            _colorLetraSubtabla = colorLetraSubtabla;
            _fontSizeMedida = fontSizeMedida;
            _fontTypeMedida = fontTypeMedida;
            _colorFondoMedida = colorFondoMedida;
            _colorLetraMedida = colorLetraMedida;
        }

        /// <summary>
        /// Init descriptor with object data
        /// </summary>
        /// <param name="objeto">Source object</param>
        /// <returns>A descriptor with all neccessary data</returns>
        public static TableStyleSettingsDescriptor DescriptorFromObject(Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences.TableStyleSettings objeto)
        {
            // Not registered or looked up: a style carries no Guid here, so each call returns a
            // new descriptor.
            string tableStyleName = objeto.TableStyleName;
            string textoCabecera = objeto.TextoCabecera;
            double fontSizeCabecera = objeto.FontSizeCabecera;
            string fontTypeCabecera = objeto.FontTypeCabecera;
            // Only the eight colours are converted to strings; the sizes, font types, name and
            // header text pass through unchanged.
            string colorFondoCabecera = Constants.ConvertColorToString(objeto.ColorFondoCabecera);
            string colorLetraCabecera = Constants.ConvertColorToString(objeto.ColorLetraCabecera);
            double fontSizePie = objeto.FontSizePie;
            string fontTypePie = objeto.FontTypePie;
            string colorFondoPie = Constants.ConvertColorToString(objeto.ColorFondoPie);
            string colorLetraPie = Constants.ConvertColorToString(objeto.ColorLetraPie);
            double fontSizeSubtabla = objeto.FontSizeSubtabla;
            string fontTypeSubtabla = objeto.FontTypeSubtabla;
            string colorFondoSubtabla = Constants.ConvertColorToString(objeto.ColorFondoSubtabla);
            string colorLetraSubtabla = Constants.ConvertColorToString(objeto.ColorLetraSubtabla);
            double fontSizeMedida = objeto.FontSizeMedida;
            string fontTypeMedida = objeto.FontTypeMedida;
            string colorFondoMedida = Constants.ConvertColorToString(objeto.ColorFondoMedida);
            string colorLetraMedida = Constants.ConvertColorToString(objeto.ColorLetraMedida);

            // Argument order must match the constructor exactly. Many neighbouring parameters are
            // strings, so two swapped colours would still compile and be exchanged in the saved
            // style.
            TableStyleSettingsDescriptor descriptor = new TableStyleSettingsDescriptor(tableStyleName, textoCabecera, fontSizeCabecera, fontTypeCabecera, colorFondoCabecera, colorLetraCabecera, fontSizePie, fontTypePie, colorFondoPie, colorLetraPie, fontSizeSubtabla, fontTypeSubtabla, colorFondoSubtabla, colorLetraSubtabla, fontSizeMedida, fontTypeMedida, colorFondoMedida, colorLetraMedida);

            return descriptor;
        }

        /// <summary>
        /// Init an object with descriptor data
        /// </summary>
        /// <param name="descriptor">Source descriptor</param>
        /// <returns>TableStyleSettings object</returns>
        public static Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences.TableStyleSettings ObjectFromDescriptor(TableStyleSettingsDescriptor descriptor)
        {
            // Always creates a new settings object, which FillObjectFromDescriptor then fills with
            // every member the descriptor holds.
            Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences.TableStyleSettings t = new Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences.TableStyleSettings();
            FillObjectFromDescriptor(descriptor, t);
            return t;
        }

        /// <summary>
        /// Fiil an object with descriptor data
        /// </summary>
        /// <param name="descriptor">Source descriptor</param>
        /// <param name="objeto">Destination object</param>
        protected static void FillObjectFromDescriptor(TableStyleSettingsDescriptor descriptor, Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences.TableStyleSettings objeto)
        {
            // Sets all eighteen members the descriptor carries; any TableStyleSettings member not
            // listed here keeps the value its constructor gave it.
            objeto.TableStyleName = descriptor.TableStyleName;
            objeto.TextoCabecera = descriptor.TextoCabecera;
            objeto.FontSizeCabecera = descriptor.FontSizeCabecera;
            objeto.FontTypeCabecera = descriptor.FontTypeCabecera;
            // Each colour string is turned back with Constants.ConvertStringToColor and unwrapped
            // with Value, reversing the conversion done in DescriptorFromObject.
            objeto.ColorFondoCabecera = Constants.ConvertStringToColor(descriptor.ColorFondoCabecera).Value;
            objeto.ColorLetraCabecera = Constants.ConvertStringToColor(descriptor.ColorLetraCabecera).Value;
            objeto.FontSizePie = descriptor.FontSizePie;
            objeto.FontTypePie = descriptor.FontTypePie;
            objeto.ColorFondoPie = Constants.ConvertStringToColor(descriptor.ColorFondoPie).Value;
            objeto.ColorLetraPie = Constants.ConvertStringToColor(descriptor.ColorLetraPie).Value;
            // The Subtabla group follows the same pattern: size and type copied directly, the two
            // colours converted back from text.
            objeto.FontSizeSubtabla = descriptor.FontSizeSubtabla;
            objeto.FontTypeSubtabla = descriptor.FontTypeSubtabla;
            objeto.ColorFondoSubtabla = Constants.ConvertStringToColor(descriptor.ColorFondoSubtabla).Value;
            objeto.ColorLetraSubtabla = Constants.ConvertStringToColor(descriptor.ColorLetraSubtabla).Value;
            // The Medida group comes last, in the same order as the constructor parameters.
            objeto.FontSizeMedida = descriptor.FontSizeMedida;
            objeto.FontTypeMedida = descriptor.FontTypeMedida;
            objeto.ColorFondoMedida = Constants.ConvertStringToColor(descriptor.ColorFondoMedida).Value;
            objeto.ColorLetraMedida = Constants.ConvertStringToColor(descriptor.ColorLetraMedida).Value;
        }

    }
}

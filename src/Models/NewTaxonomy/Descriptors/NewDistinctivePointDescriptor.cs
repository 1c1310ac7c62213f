/*
 * Converts a landmark point between its live NewDistinctivePoint form and a read-only
 * data-contract descriptor that a report can store. DescriptorFromObject first looks in
 * GiocondaElementDescriptor.FullElements for a descriptor of this type with the same Guid, and
 * builds a new one only when none is found; building it converts the color to text and recurses
 * into the parent structure and the calculus. ObjectFromDescriptor goes the other way: it reuses
 * the element registered under the same Guid in GiocondaElement.FullElements, or else creates a
 * point, assigns the Guid and calls FillObjectFromDescriptor. A point and its parent structure
 * call each other's converters, because a structure also converts its list of points to discard.
 */
namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors
{
    using global::System;
    using global::System.Linq;
    using global::System.Runtime.Serialization;
    using global::System.Windows;
    using global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

    /// <summary>
    /// Se guarda en el informe el <see cref="NewDistinctivePoint"/> actual como un <see cref="NewDistinctivePointDescriptor"/>.
    /// </summary>
    [Serializable]
    [DataContract(Name = "NewDistinctivePointDescriptor", Namespace = "")]
    public sealed class NewDistinctivePointDescriptor : BasePointDescriptor
    {
        #region Fields

        /// <summary>
        /// Serialized as "Abbreviation". After loading, FillObjectFromDescriptor compares its
        /// upper-cased form with "SN" to decide whether to replace the calculus operation.
        /// </summary>
        [DataMember(Name = "Abbreviation")]
        private readonly string _abbreviation;

        /// <summary>
        /// Holds the color as the string made by Constants.ConvertColorToString.
        /// Constants.ConvertStringToColor turns it back into a color when the point is rebuilt.
        /// </summary>
        [DataMember(Name = "Color")]
        private readonly string _color;

        [DataMember(Name = "Order")]
        private readonly int _order;

        /// <summary>
        /// Holds the descriptor of the owning structure. It is null when the point had no parent
        /// structure at save time, and NewStructureDescriptor.ObjectFromDescriptor then gives back
        /// null on load.
        /// </summary>
        [DataMember(Name = "ParentStructure")]
        private readonly NewStructureDescriptor _parentStructure;

        /// <summary>
        /// The WPF Point position on the template image. It is copied as a value in both
        /// directions.
        /// </summary>
        [DataMember(Name = "SamplePosition")]
        private readonly Point _samplePosition;

        [DataMember(Name = "TissueKind")]
        private readonly NewDistinctivePoint.DistinctivePointTissueKind _tissueKind;

        [DataMember(Name = "Tooltip")]
        private readonly string _tooltip;

        /// <summary>
        /// Nullable, so stored data that lacks this member leaves it null. FillObjectFromDescriptor
        /// reads null as true.
        /// </summary>
        [DataMember(Name = "IsRecalculated")]
        private readonly bool? _isRecalculated;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets la Abbreviation
        /// </summary>
        public string Abbreviation
        {
            get { return _abbreviation; }
        }

        /// <summary>
        /// Gets la Color
        /// </summary>
        public string Color
        {
            get { return _color; }
        }

        /// <summary>
        /// Gets el Orden que utiliza la aplicacion para mostrarlos en forma de lista
        /// </summary>
        public int Order
        {
            get { return _order; }
        }

        /// <summary>
        /// Gets la Posicion de la imagen plantilla donde está el punto.
        /// </summary>
        public Point SamplePosition
        {
            get { return _samplePosition; }
        }

        /// <summary>
        /// Gets un enumerado que indica el tipo de tejido al que pertenece el punto.
        /// </summary>
        public NewDistinctivePoint.DistinctivePointTissueKind TissueKind
        {
            get { return _tissueKind; }
        }
        /// <summary>
        /// Gets un texto que saldrá cuando se ponga el cursor del ratón encima del punto.
        /// </summary>
        public string Tooltip
        {
            get { return _tooltip; }
        }

        /// <summary>
        /// Gets la Estructura Padre.
        /// </summary>
        public NewStructureDescriptor ParentStructure
        {
            get { return _parentStructure; }
        }

        /// <summary>
        /// Gets a value indicating whether la operacion está recalculada.
        /// </summary>
        public bool? IsRecalculated
        {
            get { return _isRecalculated; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the NewDistinctivePointDescriptor class.
        /// </summary>
        /// <param name="name">
        /// Propiedad <see cref="GiocondaElement.Name"/>.
        /// </param>
        /// <param name="description">
        /// Propiedad <see cref="GiocondaElement.Description"/>.
        /// </param>
        /// <param name="readOnly">
        /// Propiedad <see cref="GiocondaElement.ReadOnly"/>.
        /// </param>
        /// <param name="guid">
        /// Propiedad <see cref="GiocondaElement.Guid"/>.
        /// </param>
        /// <param name="guidProjection">
        /// Propiedad <see cref="GiocondaElement.GuidProjection"/>.
        /// </param>
        /// <param name="isCloned">
        /// Propiedad <see cref="GiocondaElement.IsCloned"/>.
        /// </param>
        /// <param name="calculus">
        /// Propiedad <see cref="BasePoint.Calculus"/>.
        /// </param>
        /// <param name="abbreviation">
        /// Propiedad <see cref="BasePoint.Abbreviation"/>.
        /// </param>
        /// <param name="color">
        /// Propiedad <see cref="BasePoint.Color"/>.
        /// </param>
        /// <param name="order">
        /// Propiedad <see cref="BasePoint.Order"/>.
        /// </param>
        /// <param name="samplePosition">
        /// Propiedad <see cref="BasePoint.SamplePosition"/>.
        /// </param>
        /// <param name="tissueKind">
        /// Propiedad <see cref="BasePoint.TissueKind"/>.
        /// </param>
        /// <param name="tooltip">
        /// Propiedad <see cref="BasePoint.Tooltip"/>.
        /// </param>
        /// <param name="parentStructure">
        /// Propiedad <see cref="BasePoint.ParentStructure"/>.
        /// </param>
        /// <param name="isRecalculated">
        /// Propiedad <see cref="NewDistinctivePoint.IsRecalculated"/>.
        /// </param>
        public NewDistinctivePointDescriptor(
            string name,
            string description,
            bool readOnly,
            Guid guid,
            Guid? guidProjection,
            bool isCloned,
            CalculusDescriptor calculus,
            string abbreviation,
            string color,
            int order,
            Point samplePosition,
            NewDistinctivePoint.DistinctivePointTissueKind tissueKind,
            string tooltip,
            NewStructureDescriptor parentStructure,
            bool? isRecalculated)
            : base(name, description, readOnly, guid, guidProjection, isCloned, calculus)
        {
            // Stores only the point-specific values. Name, description, read-only flag, the two
            // guids, the clone flag and the calculus go to BasePointDescriptor.
            _abbreviation = abbreviation;
            _color = color;
            _order = order;
            _samplePosition = samplePosition;
            _tissueKind = tissueKind;
            _tooltip = tooltip;
            _parentStructure = parentStructure;
            _isRecalculated = isRecalculated;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Convierte un objeto <see cref="NewDistinctivePoint"/> en un descriptor
        /// <see cref="NewDistinctivePointDescriptor"/>.
        /// </summary>
        /// <param name="objeto">
        /// Objeto que se desea convertir
        /// </param>
        /// <returns>
        ///  Devuelve el descriptor correspondiente.
        /// </returns>
        public static NewDistinctivePointDescriptor DescriptorFromObject(NewDistinctivePoint objeto)
        {
            // Reuse path. The first cached descriptor of this type with the same Guid is returned
            // unchanged, so values changed on the object after that descriptor was made are not
            // read again. objeto is dereferenced here and below, so it must not be null.
            NewDistinctivePointDescriptor descriptor = GiocondaElementDescriptor.FullElements.OfType<NewDistinctivePointDescriptor>()
                                                                            .FirstOrDefault(e => e.Guid == objeto.Guid);
            if (descriptor == null)
            {
                var abreviatura = objeto.Abbreviation;
                // The color is serialized as text, not as a color value.
                var color = Constants.ConvertColorToString(objeto.Color);
                var orden = objeto.Order;
                var posicionPlantilla = objeto.SamplePosition;
                var tipoTejido = objeto.TissueKind;
                var tooltip = objeto.Tooltip;
                var nombre = objeto.Name;
                var descripcion = objeto.Description;
                var noEditable = objeto.ReadOnly;
                var guid = objeto.Guid;
                var guidProyeccion = objeto.GuidProjection;
                var esClon = objeto.IsCloned;
                var estaRecalculada = objeto.IsRecalculated;
                NewStructureDescriptor estructuraPadreDescriptor = null;
                // The parent structure is converted only when present, so a point without a parent
                // keeps a null ParentStructure in its descriptor.
                if (objeto.ParentStructure != null)
                {
                    estructuraPadreDescriptor = NewStructureDescriptor.DescriptorFromObject(objeto.ParentStructure);
                }

                // The calculus follows the same rule: null passes through as null, and anything
                // else goes through CalculusDescriptor.DescriptorFromObject.
                CalculusDescriptor calculoDescriptor = objeto.Calculus == null ? null : CalculusDescriptor.DescriptorFromObject(objeto.Calculus);
                descriptor = new NewDistinctivePointDescriptor(
                    nombre,
                    descripcion,
                    noEditable,
                    guid,
                    guidProyeccion,
                    esClon,
                    calculoDescriptor,
                    abreviatura,
                    color,
                    orden,
                    posicionPlantilla,
                    tipoTejido,
                    tooltip,
                    estructuraPadreDescriptor,
                    estaRecalculada);
            }

            return descriptor;
        }

        /// <summary>
        /// Convierte un descriptor <see cref="NewDistinctivePointDescriptor"/>en un objeto
        /// <see cref="NewDistinctivePoint"/>.
        /// </summary>
        /// <param name="descriptor">
        /// Descriptor que se desea convertir
        /// </param>
        /// <returns>
        ///  Devuelve el objeto correspondiente.
        /// </returns>
        public static NewDistinctivePoint ObjectFromDescriptor(NewDistinctivePointDescriptor descriptor)
        {
            // Looks the element up by Guid in GiocondaElement.FullElements. An entry of another
            // type under that Guid becomes null through the as cast, and that also leads to a new
            // point being built.
            NewDistinctivePoint newDistinctivePoint = GiocondaElement.FullElements.ContainsKey(descriptor.Guid) ? GiocondaElement.FullElements[descriptor.Guid] as NewDistinctivePoint : null;
            if (newDistinctivePoint == null)
            {
                // The projection Guid goes to the constructor, and the identity Guid is assigned
                // right after. This fill path calls BasePointDescriptor.FillObjectFromDescriptor,
                // which takes no Guid argument, unlike the other descriptors, which pass
                // descriptor.Guid to the base fill.
                newDistinctivePoint = new NewDistinctivePoint(descriptor.GuidProjection);
                newDistinctivePoint.Guid = descriptor.Guid;
                // Only a newly created point is filled. A point taken from the cache keeps its
                // current values.
                FillObjectFromDescriptor(descriptor, newDistinctivePoint);
            }

            return newDistinctivePoint;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Rellena las propiedades del objeto a partir del descriptor.
        /// </summary>
        /// <param name="descriptor">
        /// Descriptor que se desea convertir
        /// </param>
        /// <param name="objeto">
        /// Objeto que recibirá los datos del descriptor.
        /// </param>
        protected static void FillObjectFromDescriptor(NewDistinctivePointDescriptor descriptor, NewDistinctivePoint objeto)
        {
            // Base-point data is filled first. The abbreviation check at the end reads
            // objeto.Calculus, so it sees whatever this call has set.
            BasePointDescriptor.FillObjectFromDescriptor(descriptor, objeto);

            // A null ParentStructure gives a null parent, because
            // NewStructureDescriptor.ObjectFromDescriptor returns null for a null descriptor. An
            // already loaded structure with the same Guid is reused.
            objeto.ParentStructure = NewStructureDescriptor.ObjectFromDescriptor(descriptor.ParentStructure);
            objeto.Abbreviation = descriptor.Abbreviation;
            objeto.Color = Constants.ConvertStringToColor(descriptor.Color);
            objeto.Order = descriptor.Order;
            objeto.SamplePosition = descriptor.SamplePosition;
            objeto.TissueKind = descriptor.TissueKind;
            objeto.Tooltip = descriptor.Tooltip;
            // A missing value counts as recalculated, and only an explicit false gives false.
            // Examples: null gives true, true gives true, false gives false.
            objeto.IsRecalculated = descriptor.IsRecalculated == null || descriptor.IsRecalculated.Value;

            // The match ignores case through ToUpper, so "sn", "Sn" and "SN" all qualify. A null
            // abbreviation or a missing calculus skips the rule, and the operation restored for
            // the calculus is then kept.
            if (objeto.Abbreviation != null && objeto.Abbreviation.ToUpper() == "SN" && objeto.Calculus != null)
            {
                // Replaces the calculus operation with
                // Operation.MaxDistanciaPuntosContornoSuperior, whatever operation the base fill
                // restored.
                objeto.Calculus.Operation = Operation.MaxDistanciaPuntosContornoSuperior;
            }
        }

        #endregion
    }
}

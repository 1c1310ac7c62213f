/*
 * Converts a guide line between NewGuideLine and its descriptor, which holds the two end points as
 * BasePointDescriptor values. Each point is either a NewDistinctivePointDescriptor or an
 * AuxCalculatedPointDescriptor. The shared NewGuideLine.VV instance is handled apart from the
 * others. It is saved as an empty read-only descriptor with no points, and on load any descriptor
 * that IsVVDescriptor accepts maps back to that same instance instead of a new line. All other
 * lines go through the Guid lookups in the two caches and reuse what they find, and only when
 * nothing matches are new objects built and filled.
 */
namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors
{
    using global::System;
    using global::System.Linq;
    using global::System.Runtime.Serialization;

    /// <summary>
    /// Se guarda en el informe el <see cref="NewGuideLine"/> actual como un
    /// <see cref="NewGuideLineDescriptor"/>.
    /// </summary>
    [Serializable]
    [DataContract(Name = "NewGuideLineDescriptor", Namespace = "")]
    public sealed class NewGuideLineDescriptor : GiocondaElementDescriptor
    {
        #region Static Fields

        /// <summary>
        /// Guid usado para Guias Visuales V1.
        /// </summary>
        public static Guid _guidVV1 = new Guid("066fa00c-8163-42b9-b57a-2b2d15223e5c");
        
        /// <summary>
        /// Guid usado para Guias Visuales V2.
        /// </summary>
        public static Guid _guidVV2 = new Guid("7d57423c-fec1-425d-a407-c15553d42838");
        #endregion

        #region Fields

        /// <summary>
        /// Holds the start point as either point descriptor subtype. It is null only in the
        /// descriptor built for NewGuideLine.VV.
        /// </summary>
        [DataMember(Name = "PointA")]
        private readonly BasePointDescriptor _pointA;

        /// <summary>
        /// Holds the end point, with the same subtypes and the same null case as PointA.
        /// </summary>
        [DataMember(Name = "PointB")]
        private readonly BasePointDescriptor _pointB;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets el Punto inicial de la linea guía
        /// </summary>
        public BasePointDescriptor PointA
        {
            get { return _pointA; }
        }

        /// <summary>
        /// Gets el Punto final de la linea guía
        /// </summary>
        public BasePointDescriptor PointB
        {
            get { return _pointB; }
        }

        /// <summary>
        /// Gets Guid usado para Guias Visuales V1.
        /// </summary>
        public static Guid GuidVV1
        {
            // Paired with GuidVV2 in IsVVDescriptor. A descriptor whose point A has this Guid and
            // whose point B has GuidVV2 is read as the visual-guide line.
            get { return _guidVV1; }
        }

        /// <summary>
        /// Gets Guid usado para Guias Visuales V2.
        /// </summary>
        public static Guid GuidVV2
        {
            // The second half of the pair checked in IsVVDescriptor. It must belong to point B,
            // not point A.
            get { return _guidVV2; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the NewGuideLineDescriptor class.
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
        /// <param name="pointA">
        /// Propiedad <see cref="NewGuideLine.PointA"/>.
        /// </param>
        /// <param name="pointB">
        /// Propiedad <see cref="NewGuideLine.PointB"/>.
        /// </param>
        public NewGuideLineDescriptor(
            string name,
            string description,
            bool readOnly,
            Guid guid,
            Guid? guidProjection,
            bool isCloned,
            BasePointDescriptor pointA,
            BasePointDescriptor pointB)
            : base(name, description, readOnly, guid, guidProjection, isCloned)
        {
            // Stores the points as given. Both are null for the VV descriptor.
            _pointA = pointA;
            _pointB = pointB;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Convierte un objeto <see cref="NewGuideLine"/> en un descriptor
        /// <see cref="NewGuideLineDescriptor"/>.
        /// </summary>
        /// <param name="objeto">
        /// Objeto que se desea convertir
        /// </param>
        /// <returns>
        ///  Devuelve el descriptor correspondiente.
        /// </returns>
        public static NewGuideLineDescriptor DescriptorFromObject(NewGuideLine objeto)
        {
            // Looks for an already built descriptor with the same Guid. A match is returned
            // without looking at whether the line is VV. objeto must not be null.
            NewGuideLineDescriptor descriptor =
                GiocondaElementDescriptor.FullElements.OfType<NewGuideLineDescriptor>()
                                         .FirstOrDefault(e => e.Guid == objeto.Guid);
            if (descriptor == null)
            {
                // Only lines other than NewGuideLine.VV have their end points converted.
                if (objeto != NewGuideLine.VV)
                {
                    // Any point that is not a NewDistinctivePoint is treated as an
                    // AuxCalculatedPoint. The cast to BasePointDescriptor gives both branches of
                    // the conditional the same type.
                    BasePointDescriptor pointA = objeto.PointA is NewDistinctivePoint
                                           ? (BasePointDescriptor)NewDistinctivePointDescriptor.DescriptorFromObject(
                                                objeto.PointA as NewDistinctivePoint)
                                           : AuxCalculatedPointDescriptor.DescriptorFromObject(
                                                objeto.PointA as AuxCalculatedPoint);
                    BasePointDescriptor pointB = objeto.PointB is NewDistinctivePoint
                                           ? (BasePointDescriptor)NewDistinctivePointDescriptor.DescriptorFromObject(
                                                objeto.PointB as NewDistinctivePoint)
                                           : AuxCalculatedPointDescriptor.DescriptorFromObject(
                                                objeto.PointB as AuxCalculatedPoint);
                    var nombre = objeto.Name;
                    var descripcion = objeto.Description;
                    var noEditable = objeto.ReadOnly;
                    var guid = objeto.Guid;
                    var guidProyeccion = objeto.GuidProjection;
                    var esClon = objeto.IsCloned;
                    descriptor = new NewGuideLineDescriptor(
                        nombre, descripcion, noEditable, guid, guidProyeccion, esClon, pointA, pointB);
                }
                else
                {
                    // The VV line is saved with an empty name and description, read-only, with no
                    // projection, not cloned and with null points. Only its Guid carries
                    // information.
                    descriptor = new NewGuideLineDescriptor("", "", true, objeto.Guid, null, false, null, null);
                }
            }

            return descriptor;
        }

        /// <summary>
        /// Convierte un descriptor <see cref="NewGuideLineDescriptor"/>en un objeto
        /// <see cref="NewGuideLine"/>.
        /// </summary>
        /// <param name="descriptor">
        /// Descriptor que se desea convertir
        /// </param>
        /// <returns>
        ///  Devuelve el objeto correspondiente.
        /// </returns>
        public static NewGuideLine ObjectFromDescriptor(NewGuideLineDescriptor descriptor)
        {
            NewGuideLine guideLine = null;
            // The VV check comes before the cache lookup, so a VV descriptor always maps to the
            // shared NewGuideLine.VV instance.
            if (descriptor.IsVVDescriptor())
            {
                guideLine = NewGuideLine.VV;
            }
            else
            {
                // Reuses the cached element with this Guid when it is a NewGuideLine. An entry of
                // another type gives null and leads to a new line.
                guideLine = GiocondaElement.FullElements.ContainsKey(descriptor.Guid)
                                ? GiocondaElement.FullElements[descriptor.Guid] as NewGuideLine
                                : null;
                if (guideLine == null)
                {
                    guideLine = new NewGuideLine();
                    // Fills only the new line. A reused line keeps its current points and fields.
                    FillObjectFromDescriptor(descriptor, guideLine);
                }
            }
            
            return guideLine;
        }
 
        /// <summary>
        /// Indica si es el descriptor usado para Guias Visuales.
        /// </summary>
        /// <returns>Indica si es el descriptor usado para Guias Visuales.</returns>
        public bool IsVVDescriptor()
        {
            // && binds tighter than ||, so the test reads: the Guid equals VV's, or (point A has
            // GuidVV1 and point B has GuidVV2). The descriptor from the VV branch has null points,
            // but it matches the first operand, so PointA is never read. For any other Guid, both
            // points must be non-null.
            return Guid == NewGuideLine.VV.Guid || PointA.Guid == GuidVV1 && PointB.Guid == GuidVV2;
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
        protected static void FillObjectFromDescriptor(NewGuideLineDescriptor descriptor, NewGuideLine objeto)
        {
            // Each end point is rebuilt with the converter that matches its saved subtype, the
            // mirror of DescriptorFromObject. A cached point with the same Guid is reused.
            objeto.PointA = descriptor.PointA is NewDistinctivePointDescriptor
                                ? (BasePoint)NewDistinctivePointDescriptor.ObjectFromDescriptor(
                                    descriptor.PointA as NewDistinctivePointDescriptor)
                                : AuxCalculatedPointDescriptor.ObjectFromDescriptor(
                                    descriptor.PointA as AuxCalculatedPointDescriptor);
            objeto.PointB = descriptor.PointB is NewDistinctivePointDescriptor
                                ? (BasePoint)NewDistinctivePointDescriptor.ObjectFromDescriptor(
                                    descriptor.PointB as NewDistinctivePointDescriptor)
                                : AuxCalculatedPointDescriptor.ObjectFromDescriptor(
                                    descriptor.PointB as AuxCalculatedPointDescriptor);
                                    
            // The common element fields are applied last, after the points, and the Guid is passed
            // in explicitly.
            GiocondaElementDescriptor.FillObjectFromDescriptor(descriptor, objeto, descriptor.Guid);
        }

        #endregion
    }
}

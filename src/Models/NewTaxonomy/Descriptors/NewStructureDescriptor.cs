/*
 * Converts an anatomical structure between NewStructure and its descriptor. The descriptor carries
 * the structure type, the template point collection, the named control points, the script, the
 * order, the discard flag and the list of points to discard. Saving converts each point to discard
 * through NewDistinctivePointDescriptor.DescriptorFromObject, which may in turn convert that
 * point's parent structure, and loading follows the mirror path. Both directions first reuse
 * whatever the caches hold under the same Guid. Loading accepts a null descriptor and a null
 * discard list, but saving needs a non-null structure.
 */
namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Runtime.Serialization;
    using global::System.Windows;

    using global::Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;

    /// <summary>
    /// Se guarda en el informe el <see cref="NewStructure"/> actual como un
    /// <see cref="NewStructureDescriptor"/>.
    /// </summary>
    [Serializable]
    [DataContract(Name = "NewStructureDescriptor", Namespace = "")]
    public sealed class NewStructureDescriptor : GiocondaElementDescriptor
    {
        #region Fields

        /// <summary>
        /// The structure type, copied unchanged in both directions.
        /// </summary>
        [DataMember(Name = "NewStructureType")]
        private readonly NewStructureType _newStructureType;

        [DataMember(Name = "Order")]
        private readonly int _order;

        [DataMember(Name = "IsDiscardable")]
        private readonly bool _isDiscardable;

        /// <summary>
        /// Named control points. The dictionary is handed over as the object's property returns it,
        /// and this class makes no copy.
        /// </summary>
        [DataMember(Name = "SampleControlPoints")]
        private readonly Dictionary<string, Point> _sampleControlPoints;

        /// <summary>
        /// The template point collection, handed over as returned by the object's property, with no
        /// copy made here.
        /// </summary>
        [DataMember(Name = "SamplePointCollection")]
        private readonly PointCollection _samplePointCollection;

        /// <summary>
        /// Descriptors of the points to discard. DescriptorFromObject always sets a list, which may
        /// be empty, but the load path still accepts null.
        /// </summary>
        [DataMember(Name = "AssociatedPointToDiscard")]
        private readonly List<NewDistinctivePointDescriptor> _associatedPointToDiscard;

        /// <summary>
        /// The structure script text, passed through unchanged.
        /// </summary>
        [DataMember(Name = "Script")]
        private readonly string _script;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets el Tipo estructura: CONJUNTA, ELEMENTAL, PRIMARIA, CONTEXTO, INDEPENDIENTE, ESPECIAL,
        /// </summary>
        public NewStructureType NewStructureType
        {
            get { return _newStructureType; }
        }

        /// <summary>
        /// Gets la coleccion de puntos de la Plantilla de Calculo.
        /// </summary>
        public PointCollection SamplePointCollection
        {
            get { return _samplePointCollection; }
        }

        /// <summary>
        /// Gets los puntos de Control de la estructura.
        /// </summary>
        public Dictionary<string, Point> SampleControlPoints
        {
            get { return _sampleControlPoints; }
        }

        /// <summary>
        /// Gets el script de la estructura
        /// </summary>
        public string Script
        {
            get { return _script; }
        }

        /// <summary>
        /// Gets el Orden que utiliza la aplicacion para mostrarlos en forma de lista
        /// </summary>
        public int Order
        {
            get { return _order; }
        }

        /// <summary>
        /// Gets a value indicating whether se puede descartar
        /// </summary>
        public bool IsDiscardable
        {
            get { return _isDiscardable; }
        }

        /// <summary>
        /// Gets la lista de Descarte AssociatedPointToDiscard
        /// </summary>
        public List<NewDistinctivePointDescriptor> AssociatedPointToDiscard
        {
            get { return _associatedPointToDiscard; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the NewStructureDescriptor class.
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
        /// <param name="newStructureType">
        /// Propiedad <see cref="NewStructure.NewStructureType"/>.
        /// </param>
        /// <param name="samplePointCollection">
        /// Propiedad <see cref="NewStructure.SamplePointCollection"/>.
        /// </param>
        /// <param name="sampleControlPoints">
        /// Propiedad <see cref="NewStructure.SampleControlPoints"/>.
        /// </param>
        /// <param name="script">
        /// Propiedad <see cref="NewStructure.Script"/>.
        /// </param>
        /// <param name="order">
        /// Propiedad <see cref="NewStructure.Order"/>.
        /// </param>
        /// <param name="isDiscarable">
        /// Propiedad <see cref="NewStructure.IsDiscardable"/>.
        /// </param>
        /// <param name="associatedPointToDiscard">
        /// Propiedad <see cref="NewStructure.AssociatedPointToDiscard"/>.
        /// </param>
        public NewStructureDescriptor(
            string name,
            string description,
            bool readOnly,
            Guid guid,
            Guid? guidProjection,
            bool isCloned,
            NewStructureType newStructureType,
            PointCollection samplePointCollection,
            Dictionary<string, Point> sampleControlPoints,
            string script,
            int order,
            bool isDiscarable,
            List<NewDistinctivePointDescriptor> associatedPointToDiscard)
            : base(name, description, readOnly, guid, guidProjection, isCloned)
        {
            // Stores the structure-specific values. The shared element fields go to
            // GiocondaElementDescriptor.
            _newStructureType = newStructureType;
            _samplePointCollection = samplePointCollection;
            _sampleControlPoints = sampleControlPoints;
            _script = script;
            _order = order;
            _isDiscardable = isDiscarable;
            _associatedPointToDiscard = associatedPointToDiscard;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Convierte un objeto <see cref="NewStructure"/> en un descriptor
        /// <see cref="NewStructureDescriptor"/>.
        /// </summary>
        /// <param name="objeto">
        /// Objeto que se desea convertir
        /// </param>
        /// <returns>
        ///  Devuelve el descriptor correspondiente.
        /// </returns>
        public static NewStructureDescriptor DescriptorFromObject(NewStructure objeto)
        {
            // A cached descriptor with the same Guid is returned as it stands. objeto is
            // dereferenced, so it must not be null.
            NewStructureDescriptor descriptor = GiocondaElementDescriptor.FullElements.OfType<NewStructureDescriptor>()
                                                                         .FirstOrDefault(e => e.Guid == objeto.Guid);
                                                                         
            if (descriptor == null)
            {
                var tipoEstructura = objeto.NewStructureType;
                var collectionPuntosEstructura = objeto.SamplePointCollection;
                var coleccionControlPuntosPlantilla = objeto.SampleControlPoints;
                var script = objeto.Script;
                var order = objeto.Order;
                var nombre = objeto.Name;
                var descripcion = objeto.Description;
                var noEditable = objeto.ReadOnly;
                var guid = objeto.Guid;
                var guidProyeccion = objeto.GuidProjection;
                var esClon = objeto.IsCloned;
                var puedeDescartarse = objeto.IsDiscardable;
                // Always a new list, so a structure with nothing to discard is saved with an empty
                // list rather than null.
                var puntosDescartar = new List<NewDistinctivePointDescriptor>();
                // The foreach casts each element to NewDistinctivePoint, so an element of any
                // other type raises InvalidCastException.
                foreach (NewDistinctivePoint puntoDescartar in objeto.AssociatedPointToDiscard)
                {
                    // Each point reuses a cached descriptor when one with its Guid exists.
                    puntosDescartar.Add(NewDistinctivePointDescriptor.DescriptorFromObject(puntoDescartar));
                }

                descriptor = new NewStructureDescriptor(
                    nombre, descripcion, noEditable, guid, guidProyeccion, esClon, tipoEstructura, collectionPuntosEstructura, coleccionControlPuntosPlantilla, script, order, puedeDescartarse, puntosDescartar);
            }

            return descriptor;
        }

        /// <summary>
        /// Convierte un descriptor <see cref="NewStructureDescriptor"/>en un objeto
        /// <see cref="NewStructure"/>.
        /// </summary>
        /// <param name="descriptor">
        /// Descriptor que se desea convertir
        /// </param>
        /// <returns>
        ///  Devuelve el objeto correspondiente.
        /// </returns>
        public static NewStructure ObjectFromDescriptor(NewStructureDescriptor descriptor)
        {
            // A null descriptor gives null, which NewDistinctivePointDescriptor relies on for
            // points without a parent.
            if (descriptor != null)
            {
                // Reuses the registered structure with this Guid. A reused structure is not filled
                // again, so its discard list is not added to a second time.
                NewStructure objeto = GiocondaElement.FullElements.ContainsKey(descriptor.Guid)
                              ? GiocondaElement.FullElements[descriptor.Guid] as NewStructure
                              : null;
                if (objeto == null)
                {
                    objeto = new NewStructure();
                    
                    FillObjectFromDescriptor(descriptor, objeto);
                }

                return objeto;
            }

            return null;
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
        protected static void FillObjectFromDescriptor(NewStructureDescriptor descriptor, NewStructure objeto)
        {
            // Here the common fields and Guid are applied first, before the structure-specific
            // values.
            GiocondaElementDescriptor.FillObjectFromDescriptor(descriptor, objeto, descriptor.Guid);
            objeto.NewStructureType = descriptor.NewStructureType;
            // The collections are assigned by reference from the descriptor, not copied element by
            // element.
            objeto.SamplePointCollection = descriptor.SamplePointCollection;
            objeto.SampleControlPoints = descriptor.SampleControlPoints;
            objeto.Script = descriptor.Script;
            objeto.Order = descriptor.Order;
            objeto.IsDiscardable = descriptor.IsDiscardable;
            // The null check allows stored data that has no discard list.
            if (descriptor.AssociatedPointToDiscard != null)
            {
                foreach (NewDistinctivePointDescriptor descriptorPuntoDescartar in descriptor.AssociatedPointToDiscard)
                {
                    // Points are appended to the new structure's existing collection. Each one
                    // goes through ObjectFromDescriptor, which reuses a point already loaded with
                    // the same Guid.
                    objeto.AssociatedPointToDiscard.Add(NewDistinctivePointDescriptor.ObjectFromDescriptor(descriptorPuntoDescartar));
                }
            }
        }

        #endregion
    }
}

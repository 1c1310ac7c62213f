/*
 * Saves an operation as a descriptor holding its result type, script, guide lines and parameters,
 * and each guide line and parameter goes through its own descriptor converter. The descriptor is
 * built first with empty lists, which are then filled in the order of the operation's collections.
 * On load, the operation is taken from the element cache by Guid, and if that finds nothing it is
 * looked up by name through Operation.GetOperationByName. Which operation comes back therefore
 * depends only on those two keys.
 */
namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Runtime.Serialization;

    /// <summary>
    /// Se guarda en el informe la <see cref="Operation"/> actual como una
    /// <see cref="OperationDescriptor"/>.
    /// </summary>
    [Serializable]
    [DataContract(Name = "OperationDescriptor", Namespace = "")]
    public sealed class OperationDescriptor : GiocondaElementDescriptor
    {
        #region Fields

        /// <summary>
        /// Created empty by the constructor and filled afterwards. The field is readonly, but the
        /// list it holds can still change.
        /// </summary>
        [DataMember(Name = "BaseGuideLines")]
        private readonly List<BaseGuideLineDescriptor> _baseGuideLines;

        /// <summary>
        /// Filled after construction, like BaseGuideLines, one descriptor per parameter.
        /// </summary>
        [DataMember(Name = "Parameters")]
        private readonly List<ParameterBaseDescriptor> _parameters;

        /// <summary>
        /// The result type, copied from the operation when saving.
        /// </summary>
        [DataMember(Name = "ResultType")]
        private readonly ResultType _resultType;

        [DataMember(Name = "Script")]
        private readonly string _script;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets la lista donde se encuentran definidas las guias. 
        /// El primer punto indica el principio de la guia.
        /// El segundo punto indica el final de la guia.
        /// </summary>
        public List<BaseGuideLineDescriptor> BaseGuideLines
        {
            get { return _baseGuideLines; }
        }

        /// <summary>
        /// Gets la lista de parametros que se utilizan
        /// </summary>
        public List<ParameterBaseDescriptor> Parameters
        {
            get { return _parameters; }
        }

        /// <summary>
        /// Gets un enumerado que indica el tipo del resultado de la sumatoria (el resultado de evaluar la formula como si fuera numerica)
        /// </summary>
        public ResultType ResultType
        {
            get { return _resultType; }
        }

        /// <summary>
        /// Gets el script utilizado por la operacion para indicar como calcular el resultado.
        /// </summary>
        public string Script
        {
            get { return _script; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the OperationDescriptor class.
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
        /// <param name="resultType">
        /// Propiedad <see cref="Operation.ResultType"/>.
        /// </param>
        /// <param name="script">
        /// Propiedad <see cref="Operation.Script"/>.
        /// </param>
        public OperationDescriptor(
            string name,
            string description,
            bool readOnly,
            Guid guid,
            Guid? guidProjection,
            bool isCloned,
            ResultType resultType,
            string script)
            : base(name, description, readOnly, guid, guidProjection, isCloned)
        {
            // Both lists are created here, so they are never null for descriptors built through
            // this constructor, and DescriptorFromObject can add to them straight away.
            _baseGuideLines = new List<BaseGuideLineDescriptor>();
            _parameters = new List<ParameterBaseDescriptor>();
            _resultType = resultType;
            _script = script;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Convierte un objeto <see cref="Operation"/> en un descriptor
        /// <see cref="OperationDescriptor"/>.
        /// </summary>
        /// <param name="objeto">
        /// Objeto que se desea convertir
        /// </param>
        /// <returns>
        ///  Devuelve el descriptor correspondiente.
        /// </returns>
        public static OperationDescriptor DescriptorFromObject(Operation objeto)
        {
            // A cached descriptor with the same Guid is returned with its lists as they stand.
            // objeto must not be null.
            OperationDescriptor descriptor =
                GiocondaElementDescriptor.FullElements.OfType<OperationDescriptor>()
                                         .FirstOrDefault(e => e.Guid == objeto.Guid);
            if (descriptor == null)
            {
                var resultType = objeto.ResultType;
                var script = objeto.Script;
                var nombre = objeto.Name;
                var descripcion = objeto.Description;
                var noEditable = objeto.ReadOnly;
                var guid = objeto.Guid;
                var guidProyeccion = objeto.GuidProjection;
                var esClon = objeto.IsCloned;
                
                // The descriptor is built before its lists are filled, because the constructor
                // takes no guide lines or parameters.
                descriptor = new OperationDescriptor(
                    nombre, descripcion, noEditable, guid, guidProyeccion, esClon, resultType, script);
                // Keeps the operation's guide line order. Each one is converted by
                // BaseGuideLineDescriptor.DescriptorFromObject.
                foreach (BaseGuideLine guiaBase in objeto.BaseGuideLines)
                {
                    descriptor.BaseGuideLines.Add(BaseGuideLineDescriptor.DescriptorFromObject(guiaBase));
                }

                // Keeps the parameter order. Each parameter is converted by
                // ParameterBaseDescriptor.DescriptorFromObject.
                foreach (ParameterBase parametro in objeto.Parameters)
                {
                    descriptor.Parameters.Add(ParameterBaseDescriptor.DescriptorFromObject(parametro));
                }
            }

            return descriptor;
        }

        /// <summary>
        /// Convierte un descriptor <see cref="OperationDescriptor"/>en un objeto
        /// <see cref="Operation"/>.
        /// </summary>
        /// <param name="descriptor">
        /// Descriptor que se desea convertir
        /// </param>
        /// <returns>
        ///  Devuelve el objeto correspondiente.
        /// </returns>
        public static Operation ObjectFromDescriptor(OperationDescriptor descriptor)
        {
            // The cache entry under this Guid is used only when it is an Operation. Otherwise the
            // as cast gives null.
            Operation operation = GiocondaElement.FullElements.ContainsKey(descriptor.Guid)
                                      ? GiocondaElement.FullElements[descriptor.Guid] as Operation
                                      : null;
            if (operation == null)
            {
                // Falls back to a lookup by the saved name. Whatever GetOperationByName returns is
                // handed back as it is.
                operation = Operation.GetOperationByName(descriptor.Name);
            }

            return operation;
        }

        #endregion
    }
}

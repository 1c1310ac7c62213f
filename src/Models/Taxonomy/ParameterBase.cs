/*
 * Abstract base for an operation parameter, giving its value type, a default value with a flag for
 * whether that default is enabled, and a validation script.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public abstract class ParameterBase : GiocondaModelElement
    {
        #region Public Properties

        public OperationDataType ValueType { get; set; }
        public object DefaultValue { get; set; }
        public string ValidationScript { get; set; }
        
		public bool DefaultEnabled { get; set; }

        #endregion Public Properties

        #region Constructor

        protected ParameterBase()
        {
        }

        #endregion Constructor
    }
}

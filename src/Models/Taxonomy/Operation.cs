/*
 * Describes a calculation step as script text with its parameters, a validation script and the
 * data type of its result. The parameter list is created once per instance and filled by callers.
 */
using System;
using System.Collections.Generic;


namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class Operation : CalculatedElement
    {
        #region Public Properties

        public string OperationScript { get; set; }
        public IList<ParameterBase> Parameters { get { return _Parameters; } }
        public string ValidationScript { get; set; }
        public OperationDataType ResultType { get; set; }

        #endregion Public Properties

        #region Private
        private readonly IList<ParameterBase> _Parameters = new List<ParameterBase>();
        #endregion Private
    }
}

/*
 * Parameter kind with two flags saying whether distinctive points and calculations are allowed as
 * values.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class CalculatedParameter : ParameterBase
    {
        public bool AllowDistinctivePoints { get; set; }
        public bool AllowCalculations { get; set; }
    }
}

/*
 * Holds a fixed parameter value and, while none is set, returns the default value of its
 * ParameterBase.
 */
namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public sealed class FixParameter : Parameter
    {
        private object _value;

        public object Value
        {
            get { return _value ?? ParameterBase.DefaultValue; }
            set { _value = value; }
        }
    }
}

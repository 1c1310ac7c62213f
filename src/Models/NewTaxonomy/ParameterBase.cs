/*
 * Describes a script parameter and gives it value equality. Two parameters are equal when their
 * Description, NameForScript and ParameterType match, and Equals and both operators all route
 * through the == operator.
 */
namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class ParameterBase
    {
        public string Description { get; set; }
        public ParameterType ParameterType { get; set; }
        public string NameForScript { get; set; }
        public object DefaultValue { get; set; }

        public override bool Equals(object obj)
        {
            ParameterBase parametro = obj as ParameterBase;

            return this == parametro;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + (Description == null ? 0 : Description.GetHashCode());
                hash = hash * 31 + (NameForScript == null ? 0 : NameForScript.GetHashCode());
                hash = hash * 31 + ParameterType.GetHashCode();
                return hash;
            }
        }

        /// <summary>
        /// Two nulls are equal and a null never equals a non-null. DefaultValue takes no part, so
        /// parameters that differ only in default value compare equal.
        /// </summary>
        public static bool operator ==(ParameterBase parametro1, ParameterBase parametro2)
        {
            // Null tests go through object.Equals rather than ==, so they do not call this
            // operator again.
            if (!Equals(null, parametro1) && !Equals(null, parametro2))
            {
                return ((string.Equals(parametro1.Description, parametro2.Description) &&
                         string.Equals(parametro1.NameForScript, parametro2.NameForScript) &&
                         parametro1.ParameterType.Equals(parametro2.ParameterType)));
            }
            return Equals(null, parametro1) && Equals(null, parametro2);
        }

        public static bool operator !=(ParameterBase parametro1, ParameterBase parametro2)
        {
            return !(parametro1 == parametro2);
        }
    }
}

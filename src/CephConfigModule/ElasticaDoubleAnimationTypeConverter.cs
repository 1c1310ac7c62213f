/*
 * Converts between strings and ElasticaDoubleAnimation.Equations values by member name.
 * ConvertFrom walks every value of the enum and returns the one whose name equals the text.
 * ConvertTo returns the name of the given value.
 */
using System;
using System.ComponentModel;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule
{
    public class ElasticaDoubleAnimationTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(String);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(String);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            foreach (var elem in Enum.GetValues(typeof(ElasticaDoubleAnimation.Equations)))
            {
                // The comparison is exact and case-sensitive, so text that differs only in case
                // matches nothing and the method returns null.
                if(Enum.GetName(typeof(ElasticaDoubleAnimation.Equations), elem) == value.ToString())
                    return (ElasticaDoubleAnimation.Equations)elem;
            }

            return null;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // A null value gives null instead of a name.
            if (value != null)
            {
                return ((ElasticaDoubleAnimation.Equations)value).ToString();
            }
            return null;
        }
    }
}

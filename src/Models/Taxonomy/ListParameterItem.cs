/*
 * Model element wrapping one value of any type, null included.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class ListParameterItem : GiocondaModelElement
    {
        public Object Value { get; set; } 
    }
}

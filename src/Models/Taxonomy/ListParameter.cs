/*
 * Parameter whose values come from a list of items, created once and filled through ListValues.
 */
using System;
using System.Collections.Generic;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class ListParameter : ParameterBase
    {
        private readonly ICollection<ListParameterItem> _ListValues = new List<ListParameterItem>();
        public ICollection<ListParameterItem> ListValues
        {
            get { return _ListValues; }
        }
    }
}

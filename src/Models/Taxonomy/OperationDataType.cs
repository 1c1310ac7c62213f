/*
 * Model element that wraps a System.Type naming an operation's data type.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class OperationDataType : GiocondaModelElement
    {
        public Type DataType { get; set; }  
    }
}

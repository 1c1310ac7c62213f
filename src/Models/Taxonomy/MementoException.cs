/*
 * Exception type for memento operations. It has the four usual constructors, including the
 * protected serialization constructor, so it can be serialized along with the rest of the model.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class MementoException : Exception
    {
        public MementoException() { }
        public MementoException(string message) : base(message) { }
        public MementoException(string message, Exception innerException) : base(message, innerException) { }
        protected MementoException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }
}

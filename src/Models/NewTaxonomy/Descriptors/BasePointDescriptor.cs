/*
 * Base descriptor for points whose position may come from a calculus. It holds that calculus's
 * descriptor alongside the common element fields. Subclasses call its FillObjectFromDescriptor to
 * restore the calculus first and then the shared fields.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors
{
    [Serializable]
    [DataContract(Name = "BasePointDescriptor", Namespace = "")]
    public class BasePointDescriptor : GiocondaElementDescriptor
    {
        [DataMember(Name = "Calculus")]
        readonly private CalculusDescriptor _calculus;

        public CalculusDescriptor Calculus
        {
            get { return _calculus; }
        }

        public BasePointDescriptor(string name, string description, bool readOnly, Guid guid, Guid? guidProjection,
                                       bool isCloned, CalculusDescriptor calculus)
            : base(name, description, readOnly, guid, guidProjection, isCloned)
        {
            _calculus = calculus;
        }

        protected static void FillObjectFromDescriptor(BasePointDescriptor descriptor, BasePoint objeto)
        {
            // A calculus without an operation counts as no calculus at all, so the point gets null
            // instead of an empty Calculus.
            objeto.Calculus = (descriptor.Calculus != null && descriptor.Calculus.Operation!=null) ? CalculusDescriptor.ObjectFromDescriptor(descriptor.Calculus) : null;
            GiocondaElementDescriptor.FillObjectFromDescriptor(descriptor, objeto, descriptor.Guid);
        }
    }
}

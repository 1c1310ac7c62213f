/*
 * Serializable snapshot of an auxiliary calculated point, converting to and from the live
 * AuxCalculatedPoint. Both directions look in a Guid-keyed registry first. DescriptorFromObject
 * returns a descriptor already in GiocondaElementDescriptor.FullElements with the same Guid, and
 * ObjectFromDescriptor returns the live element registered under the descriptor's Guid. Repeated
 * references therefore resolve to one instance. Only when nothing is found is a new descriptor
 * built from the point's fields and calculus, or a new point created and filled through
 * BasePointDescriptor.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors
{
    [Serializable]
    [DataContract(Name = "AuxCalculatedPointDescriptor" , Namespace = "")]
    public sealed class AuxCalculatedPointDescriptor : BasePointDescriptor
    {
        public AuxCalculatedPointDescriptor(string name, string description, bool readOnly, Guid guid, Guid? guidProjection, bool isCloned, CalculusDescriptor calculus)
            : base(name, description, readOnly, guid, guidProjection, isCloned, calculus)
        {
        }

        public static AuxCalculatedPointDescriptor DescriptorFromObject(AuxCalculatedPoint objeto)
        {
            AuxCalculatedPointDescriptor descriptor = GiocondaElementDescriptor.FullElements.OfType<AuxCalculatedPointDescriptor>().
                FirstOrDefault(e => e.Guid == objeto.Guid);

            if (descriptor == null)
            {
                string name = objeto.Name,
                        description = objeto.Description;
                bool readOnly = objeto.ReadOnly;
                Guid guid = objeto.Guid;
                Guid? guidProjection = objeto.GuidProjection;
                bool isCloned = objeto.IsCloned;
                CalculusDescriptor calculus = CalculusDescriptor.DescriptorFromObject(objeto.Calculus);

                descriptor = new AuxCalculatedPointDescriptor(name, description, readOnly, guid, guidProjection, isCloned, calculus);
            }

            return descriptor;
        }

        public static AuxCalculatedPoint ObjectFromDescriptor(AuxCalculatedPointDescriptor descriptor)
        {
            // If the Guid is registered to an element of another type, the as cast yields null and
            // a fresh point is built instead.
            AuxCalculatedPoint objeto = (GiocondaElement.FullElements.ContainsKey(descriptor.Guid)) ?
                GiocondaElement.FullElements[descriptor.Guid] as AuxCalculatedPoint : null;

            if (objeto == null)
            {
                objeto = new AuxCalculatedPoint();
                // A point found in the registry is returned as it is and is never refilled from
                // the descriptor.
                FillObjectFromDescriptor(descriptor, objeto);
            }

            return objeto;
        }

        protected static void FillObjectFromDescriptor(AuxCalculatedPointDescriptor descriptor, AuxCalculatedPoint objeto)
        {
            // Adds nothing of its own; the calculus and common fields come from the base fill.
            BasePointDescriptor.FillObjectFromDescriptor(descriptor, objeto);
        }
    }
}

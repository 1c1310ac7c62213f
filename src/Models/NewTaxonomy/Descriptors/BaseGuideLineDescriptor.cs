/*
 * Serializable snapshot of a guide line defined by two endpoints. Each endpoint has a
 * ParameterType and a value that may be a parameter, an operation or nothing. The endpoint fields
 * are typed as object, so every conversion tests the runtime type in a fixed order: ParameterBase
 * (or its descriptor) first, then Operation, otherwise null. Saving reuses any descriptor already
 * registered under the line's Guid. Loading reuses any BaseGuideLine already registered, and
 * otherwise creates one and fills its types, endpoints and common fields.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors
{
    [Serializable]
    [DataContract(Name = "BaseGuideLineDescriptor", Namespace = "")]
    public sealed class BaseGuideLineDescriptor : GiocondaElementDescriptor
    {
        /// <summary>
        /// Holds a ParameterBaseDescriptor, an OperationDescriptor or null; it is typed as object
        /// so that either kind can be stored.
        /// </summary>
        [DataMember(Name = "ParameterPointA")]
        readonly private object _parameterPointA;
        [DataMember(Name = "ParameterPointB")]
        readonly private object _parameterPointB;
        [DataMember(Name = "ParameterTypeA")]
        readonly private ParameterType _parameterTypeA;
        [DataMember(Name = "ParameterTypeB")]
        readonly private ParameterType _parameterTypeB;

        public ParameterType ParameterTypeA
        {
            get { return _parameterTypeA; }
        }

        public ParameterType ParameterTypeB
        {
            get { return _parameterTypeB; }
        }

        public object ParameterPointA
        {
            get { return _parameterPointA; }
        }

        public object ParameterPointB
        {
            get { return _parameterPointB; }
        }

        /// <summary>
        /// Stores the endpoint values exactly as given; the conversions below decide what kinds
        /// they hold.
        /// </summary>
        public BaseGuideLineDescriptor(string name, string description, bool readOnly, Guid guid, Guid? guidProjection,
                                       bool isCloned, ParameterType parameterTypeA, ParameterType parameterTypeB,
                                       object parameterPointA, object parameterPointB)
            : base(name, description, readOnly, guid, guidProjection, isCloned)
        {
            _parameterTypeA = parameterTypeA;
            _parameterTypeB = parameterTypeB;
            _parameterPointA = parameterPointA;
            _parameterPointB = parameterPointB;
        }

        /// <summary>
        /// Each endpoint is converted through its own descriptor class; the line's own fields are
        /// copied directly.
        /// </summary>
        public static BaseGuideLineDescriptor DescriptorFromObject(BaseGuideLine objeto)
        {
            BaseGuideLineDescriptor descriptor = GiocondaElementDescriptor.FullElements.OfType<BaseGuideLineDescriptor>().
                FirstOrDefault(e => e.Guid == objeto.Guid);

            if (descriptor == null)
            {
                ParameterType ptA = objeto.ParameterTypeA,
                              ptB = objeto.ParameterTypeB;
                // Example: an endpoint that is an Operation becomes an OperationDescriptor, and
                // one that is a ParameterBase becomes a ParameterBaseDescriptor. Any other value
                // is stored as null.
                object parameterPointA = (objeto.PararmeterPointA is ParameterBase) ? ParameterBaseDescriptor.DescriptorFromObject(objeto.PararmeterPointA as ParameterBase) : (objeto.PararmeterPointA is Operation) ? OperationDescriptor.DescriptorFromObject(objeto.PararmeterPointA as Operation) : null,

                       parameterPointB = (objeto.PararmeterPointB is ParameterBase) ? ParameterBaseDescriptor.DescriptorFromObject(objeto.PararmeterPointB as ParameterBase) : (objeto.PararmeterPointB is Operation) ? OperationDescriptor.DescriptorFromObject(objeto.PararmeterPointB as Operation) : null;
                string name = objeto.Name,
                       description = objeto.Description;

                bool readOnly = objeto.ReadOnly;
                Guid guid = objeto.Guid;
                Guid? guidProjection = objeto.GuidProjection;
                bool isCloned = objeto.IsCloned;

                descriptor = new BaseGuideLineDescriptor(name, description, readOnly, guid, guidProjection, isCloned, ptA, ptB, parameterPointA, parameterPointB);
            }

            return descriptor;
        }

        public static BaseGuideLine ObjectFromDescriptor(BaseGuideLineDescriptor descriptor)
        {
            // A registered element of another type gives null here, which leads to a new
            // BaseGuideLine.
            BaseGuideLine objeto = (GiocondaElement.FullElements.ContainsKey(descriptor.Guid)) ?
                GiocondaElement.FullElements[descriptor.Guid] as BaseGuideLine : null;

            if (objeto == null)
            {
                // Created without a Guid; descriptor.Guid is passed to the common fill at the end
                // of FillObjectFromDescriptor.
                objeto = new BaseGuideLine();
                FillObjectFromDescriptor(descriptor, objeto);
            }

            return objeto;
        }

        protected static void FillObjectFromDescriptor(BaseGuideLineDescriptor descriptor, BaseGuideLine objeto)
        {
            objeto.ParameterTypeA = descriptor.ParameterTypeA;
            objeto.ParameterTypeB = descriptor.ParameterTypeB;
            // Mirrors the save logic: the descriptor kind decides which converter rebuilds the
            // endpoint, and an unrecognised value becomes null.
            objeto.PararmeterPointA = (descriptor.ParameterPointA is ParameterBaseDescriptor) ? ParameterBaseDescriptor.ObjectFromDescriptor(descriptor.ParameterPointA as ParameterBaseDescriptor) :
                (descriptor.ParameterPointA is OperationDescriptor) ? OperationDescriptor.ObjectFromDescriptor(descriptor.ParameterPointA as OperationDescriptor) : null;
            objeto.PararmeterPointB = (descriptor.ParameterPointB is ParameterBaseDescriptor) ? ParameterBaseDescriptor.ObjectFromDescriptor(descriptor.ParameterPointB as ParameterBaseDescriptor) :
                (descriptor.ParameterPointB is OperationDescriptor) ? OperationDescriptor.ObjectFromDescriptor(descriptor.ParameterPointB as OperationDescriptor) : null;
            // Name, description, flags and Guid come from the shared base fill, which runs after
            // the line-specific fields.
            GiocondaElementDescriptor.FillObjectFromDescriptor(descriptor, objeto, descriptor.Guid);
        }
    }
}

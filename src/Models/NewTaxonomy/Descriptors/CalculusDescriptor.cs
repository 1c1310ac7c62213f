/*
 * Serializable snapshot of a calculus: the operation it applies and the ordered parameters that
 * feed it. Saving converts the operation and each parameter, calculated or fixed, to descriptors.
 * Loading rebuilds them and binds every parameter to the ParameterBase of the reloaded operation,
 * matching on NameForScript. A DistanciaPaR calculus that has no Signo parameter gets one added at
 * load, set to its default value. Both directions reuse elements already registered under the same
 * Guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors
{
    [Serializable]
    [DataContract(Name = "CalculusDescriptor", Namespace = "")]
    public sealed class CalculusDescriptor : GiocondaElementDescriptor
    {
        [DataMember(Name = "Operation")]
        readonly private OperationDescriptor _operation;
        [DataMember(Name = "Parameters")]
        readonly private List<ParameterDescriptor> _parameters;
        public List<ParameterDescriptor> Parameters
        {
            get { return _parameters; }
        }
        public OperationDescriptor Operation
        {
            get { return _operation; }
        }
        public CalculusDescriptor(string name, string description, bool readOnly, Guid guid, Guid? guidProjection, bool isCloned, OperationDescriptor operation)
            : base(name, description, readOnly, guid, guidProjection, isCloned)
        {
            // Starts empty; DescriptorFromObject appends the parameters after the constructor
            // returns.
            _parameters = new List<ParameterDescriptor>();
            _operation = operation;
        }
        public static CalculusDescriptor DescriptorFromObject(Calculus objeto)
        {
            CalculusDescriptor descriptor = GiocondaElementDescriptor.FullElements.OfType<CalculusDescriptor>().
                FirstOrDefault(e => e.Guid == objeto.Guid);

            if (descriptor == null)
            {
                // A calculus with no operation is saved with a null operation descriptor.
                OperationDescriptor operation = (objeto.Operation == null) ? null : OperationDescriptor.DescriptorFromObject(objeto.Operation);
                string name = objeto.Name,
                        description = objeto.Description;
                bool readOnly = objeto.ReadOnly;
                Guid guid = objeto.Guid;
                Guid? guidProjection = objeto.GuidProjection;
                bool isCloned = objeto.IsCloned;

                descriptor = new CalculusDescriptor(name, description, readOnly, guid, guidProjection, isCloned, operation);

                // Parameters are added in their original order.
                foreach (Parameter parameter in objeto.Parameters)
                {
                    // Anything that is not a CalculatedParameter is converted as a FixParameter.
                    ParameterDescriptor descriptorParameter = (parameter is CalculatedParameter) ? CalculatedParameterDescriptor.DescriptorFromObject(parameter as CalculatedParameter) : FixParameterDescriptor.DescriptorFromObject(parameter as FixParameter) as ParameterDescriptor;
                    descriptor.Parameters.Add(descriptorParameter);
                }
            }

            return descriptor;
        }

        public static Calculus ObjectFromDescriptor(CalculusDescriptor descriptor)
        {
            Calculus objeto = (GiocondaElement.FullElements.ContainsKey(descriptor.Guid)) ?
                GiocondaElement.FullElements[descriptor.Guid] as Calculus : null;
            if (objeto == null)
            {
                // The Guid is set before filling; a calculus already registered is returned
                // without being refilled.
                objeto = new Calculus { Guid = descriptor.Guid };
                FillObjectFromDescriptor(descriptor, objeto);

            }
            return objeto;
        }

        protected static void FillObjectFromDescriptor(CalculusDescriptor descriptor, Calculus objeto)
        {
            objeto.Operation = OperationDescriptor.ObjectFromDescriptor(descriptor.Operation);

            // With no operation there is nothing to bind the parameters to, so none are restored.
            if (objeto.Operation != null)
            {
                for (int pos = 0; pos < descriptor.Parameters.Count; pos++)
                {
                    ParameterDescriptor parameters = descriptor.Parameters[pos];
                    Parameter auxParameter = (parameters is CalculatedParameterDescriptor) ? CalculatedParameterDescriptor.ObjectFromDescriptor(parameters as CalculatedParameterDescriptor) :
                        FixParameterDescriptor.ObjectFromDescriptor(parameters as FixParameterDescriptor);
                    // The stored base descriptor only supplies a name. The bound ParameterBase is
                    // the operation's own one with that NameForScript, or null if there is none.
                    // Example: a saved parameter named Signo binds to the operation's Signo entry.
                    auxParameter.ParameterBase = objeto.Operation.Parameters.FirstOrDefault(e => e.NameForScript == parameters.ParameterBase.NameForScript);
                    objeto.Parameters.Add(auxParameter);
                }

                //Revisando por problemas de históricos previos a la inclusión del parámetro Signo
                if (objeto.Operation == Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Operation.DistanciaPaR && !objeto.Parameters.Any(e => e.ParameterBase != null && e.ParameterBase.NameForScript == "Signo"))
                {
                    ParameterBase pb = objeto.Operation.Parameters.FirstOrDefault(e => e.NameForScript == "Signo");

                    // The base is taken from the current operation definition, and its
                    // DefaultValue becomes the fixed value.
                    FixParameter newFP = new FixParameter { ParameterBase = pb, Value = pb.DefaultValue };
                    objeto.Parameters.Add(newFP);
                }
            }
            // Shared fields and the Guid are filled last.
            GiocondaElementDescriptor.FillObjectFromDescriptor(descriptor, objeto, descriptor.Guid);
        }
    }
}

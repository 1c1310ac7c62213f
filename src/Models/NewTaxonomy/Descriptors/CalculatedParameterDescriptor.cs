/*
 * Serializable snapshot of a calculation parameter whose value is another cephalometric element: a
 * landmark, auxiliary point, structure, guide line, calculus or measure. On save the referenced
 * element becomes its matching descriptor, and on load each descriptor becomes its live element
 * again. The choice is made by comparing the runtime type name against a fixed list of strings.
 * Both directions check their Guid registries first, so a parameter that is already converted maps
 * to one instance. ParameterDescriptor handles the ParameterBase and PositionRepeater.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors
{
    [Serializable]
    [DataContract(Name = "CalculatedParameterDescriptor", Namespace = "")]
    public sealed class CalculatedParameterDescriptor : ParameterDescriptor
    {
        /// <summary>
        /// Holds one of the six descriptor types named in the switches below, or null.
        /// </summary>
        [DataMember(Name = "GiocondaElement")]
        readonly private GiocondaElementDescriptor _giocondaElement;

        public GiocondaElementDescriptor GiocondaElement
        {
            get { return _giocondaElement; }
        }

        public CalculatedParameterDescriptor(string name, string description, bool readOnly, Guid guid, Guid? guidProjection,
                                             bool isCloned, ParameterBaseDescriptor parameterBase, int positionRepeater, GiocondaElementDescriptor giocondaElement)
            : base(name, description, readOnly, guid, guidProjection, isCloned, parameterBase, positionRepeater)
        {
            _giocondaElement = giocondaElement;
        }

        public static CalculatedParameterDescriptor DescriptorFromObject(CalculatedParameter objeto)
        {
            CalculatedParameterDescriptor descriptor = GiocondaElementDescriptor.FullElements.OfType<CalculatedParameterDescriptor>().
                FirstOrDefault(e => e.Guid == objeto.Guid);

            if (descriptor == null)
            {
                // Stays null when the parameter references nothing, or references an element whose
                // type name is not listed.
                GiocondaElementDescriptor objetoMantenido = null;
                if (objeto.GiocondaElement != null)
                {
                    // Matches on the exact class name, not on inheritance: a subclass of
                    // NewStructure with a different name falls through and the reference is not
                    // saved.
                    switch (objeto.GiocondaElement.GetType().Name)
                    {
                        case "NewDistinctivePoint":
                            objetoMantenido = NewDistinctivePointDescriptor.DescriptorFromObject(objeto.GiocondaElement as NewDistinctivePoint);
                            break;
                        case "AuxCalculatedPoint":
                            objetoMantenido = AuxCalculatedPointDescriptor.DescriptorFromObject(objeto.GiocondaElement as AuxCalculatedPoint);
                            break;
                        case "NewStructure":
                            objetoMantenido = NewStructureDescriptor.DescriptorFromObject(objeto.GiocondaElement as NewStructure);
                            break;
                        case "NewGuideLine":
                            objetoMantenido = NewGuideLineDescriptor.DescriptorFromObject(objeto.GiocondaElement as NewGuideLine);
                            break;
                        case "Calculus":
                            // Example: a parameter that takes another Calculus as input is saved
                            // by recursing into CalculusDescriptor, which in turn converts that
                            // calculus's own parameters.
                            objetoMantenido = CalculusDescriptor.DescriptorFromObject(objeto.GiocondaElement as Calculus);
                            break;
                        case "Measure":
                            objetoMantenido = MeasureDescriptor.DescriptorFromObject(objeto.GiocondaElement as Measure);
                            break;
                    }
                }
                string name = objeto.Name,
                        description = objeto.Description;
                bool readOnly = objeto.ReadOnly;
                Guid guid = objeto.Guid;
                Guid? guidProjection = objeto.GuidProjection;
                bool isCloned = objeto.IsCloned;
                int positionRepeater = objeto.PositionRepeater;
                // The ParameterBase is always converted, whether or not the referenced element
                // was.
                ParameterBaseDescriptor parameterBase = ParameterBaseDescriptor.DescriptorFromObject(objeto.ParameterBase);

                descriptor = new CalculatedParameterDescriptor(name, description, readOnly, guid, guidProjection, isCloned, parameterBase, positionRepeater, objetoMantenido);
            }

            return descriptor;
        }

        public static CalculatedParameter ObjectFromDescriptor(CalculatedParameterDescriptor descriptor)
        {
            CalculatedParameter objeto = (Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.GiocondaElement.FullElements.ContainsKey(descriptor.Guid)) ?
                Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.GiocondaElement.FullElements[descriptor.Guid] as CalculatedParameter : null;

            if (objeto == null)
            {
                // The Guid is set before filling, so the new parameter carries the descriptor's
                // identity from the start.
                objeto = new CalculatedParameter { Guid = descriptor.Guid };
                FillObjectFromDescriptor(descriptor, objeto);
            }

            return objeto;
        }

        protected static void FillObjectFromDescriptor(CalculatedParameterDescriptor descriptor, CalculatedParameter objeto)
        {
            GiocondaElement objetoMantenido = null;
            if (descriptor.GiocondaElement != null)
            {
                // Mirror of the save switch: each case is the object's type name with Descriptor
                // appended. Both lists must be changed together whenever a type is added.
                switch (descriptor.GiocondaElement.GetType().Name)
                {
                    case "NewDistinctivePointDescriptor":
                        objetoMantenido = NewDistinctivePointDescriptor.ObjectFromDescriptor(descriptor.GiocondaElement as NewDistinctivePointDescriptor);
                        break;
                    case "AuxCalculatedPointDescriptor":
                        objetoMantenido = AuxCalculatedPointDescriptor.ObjectFromDescriptor(descriptor.GiocondaElement as AuxCalculatedPointDescriptor);
                        break;
                    case "NewStructureDescriptor":
                        objetoMantenido = NewStructureDescriptor.ObjectFromDescriptor(descriptor.GiocondaElement as NewStructureDescriptor);
                        break;
                    case "NewGuideLineDescriptor":
                        objetoMantenido = NewGuideLineDescriptor.ObjectFromDescriptor(descriptor.GiocondaElement as NewGuideLineDescriptor);
                        break;
                    case "CalculusDescriptor":
                        objetoMantenido = CalculusDescriptor.ObjectFromDescriptor(descriptor.GiocondaElement as CalculusDescriptor);
                        break;
                    case "MeasureDescriptor":
                        objetoMantenido = MeasureDescriptor.ObjectFromDescriptor(descriptor.GiocondaElement as MeasureDescriptor);
                        break;
                }
            }
            // The reference is assigned first, then the shared parameter fields are filled.
            objeto.GiocondaElement = objetoMantenido;
            ParameterDescriptor.FillObjectFromDescriptor(descriptor, objeto);

        }
    }
}

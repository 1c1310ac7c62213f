/*
 * Converts a FixParameter, a parameter carrying a stored Value, to and from its serializable
 * descriptor. Both directions first look for an existing instance by Guid. DescriptorFromObject
 * searches the shared descriptor list, and ObjectFromDescriptor searches the
 * GiocondaElement.FullElements dictionary. As a result each element is converted once and shared
 * references stay shared.
 */
namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors {
    using System;
    using System.Linq;
    using System.Runtime.Serialization;

    #region SourceFile Zenvidor.Panacea.Gioconda.Models.NewTaxonomy\Descriptors\FixParameterDescriptor.cs

    [Serializable]
    [DataContract(
        Name = "FixParameterDescriptor",
        Namespace = Constants.Namespace)]
    public sealed class FixParameterDescriptor : ParameterDescriptor {
        #region Class members

        /// <summary>
        /// Typed as object, so whatever Value holds must be a type the data contract serializer can
        /// write.
        /// </summary>
        [DataMember(Name = "Value")]
        private readonly object _value;

        #endregion

        #region Members

        public object Value {
            get { return (this._value); }
        }

        #endregion

        #region Constructors

        public FixParameterDescriptor(string name, string description, bool readOnly, Guid guid, Guid? guidProjection, bool isCloned, ParameterBaseDescriptor parameterBase, int positionRepeater,
            object value)
            : base(name, description, readOnly, guid, guidProjection, isCloned, parameterBase, positionRepeater) {
            this._value = value;
        }

        #endregion

        #region Methods

        public static FixParameterDescriptor DescriptorFromObject(FixParameter objeto) {
            // Matches only descriptors of this exact type; a descriptor of another type with the
            // same Guid is not reused.
            var result = FullElements.OfType<FixParameterDescriptor>().FirstOrDefault(e => e.Guid == objeto.Guid);

            if (result == null) {
                object value = objeto.Value;
                string name = objeto.Name;
                string description = objeto.Description;
                bool readOnly = objeto.ReadOnly;
                Guid guid = objeto.Guid;
                Guid? guidProjection = objeto.GuidProjection;
                bool isCloned = objeto.IsCloned;
                int positionRepeater = objeto.PositionRepeater;
                var parameterBase = ParameterBaseDescriptor.DescriptorFromObject(objeto.ParameterBase);

                // The constructor chain adds the new descriptor to FullElements, so a later call
                // with the same Guid returns this instance.
                result = new FixParameterDescriptor(name, description, readOnly, guid, guidProjection, isCloned, parameterBase, positionRepeater, value);
            }

            return result;
        }

        public static FixParameter ObjectFromDescriptor(FixParameterDescriptor descriptor) {
            // An entry with this Guid that is not a FixParameter gives null through the as cast,
            // and a new FixParameter is built instead.
            var result = GiocondaElement.FullElements.ContainsKey(descriptor.Guid) ? GiocondaElement.FullElements[descriptor.Guid] as FixParameter : null;

            if (result == null) {
                result = new FixParameter();
                FillObjectFromDescriptor(descriptor, result);
            }

            return result;
        }

        /// <summary>
        /// Sets Value, then delegates the inherited parameter and identity fields to
        /// ParameterDescriptor.
        /// </summary>
        protected static void FillObjectFromDescriptor(FixParameterDescriptor descriptor, FixParameter objeto) {
            objeto.Value = descriptor.Value;

            ParameterDescriptor.FillObjectFromDescriptor(descriptor, objeto);
        }

        #endregion
    }

    #endregion
}

/*
 * Converts a Measure, with its calculus, norm texts and list of norms, to and from a serializable
 * descriptor. DescriptorFromObject reuses a registered descriptor with the same Guid; otherwise it
 * builds one and then appends a descriptor for each norm. ObjectFromDescriptor likewise reuses a
 * known Measure from GiocondaElement.FullElements, or builds and fills a new one. Norms and
 * calculus are delegated to NormDescriptor and CalculusDescriptor.
 */
namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

    #region SourceFile Zenvidor.Panacea.Gioconda.Models.NewTaxonomy\Descriptors\MeasureDescriptor.cs

    [Serializable]
    [DataContract(
        Name = "MeasureDescriptor",
        Namespace = Constants.Namespace)]
    public sealed class MeasureDescriptor : GiocondaElementDescriptor {
        #region Class members

        [DataMember(Name = "Calculus")]
        private readonly CalculusDescriptor _calculus;

        [DataMember(Name = "DesviacionNegativa")]
        private readonly string _desviacionNegativa;

        [DataMember(Name = "DesviacionPositiva")]
        private readonly string _desviacionPositiva;

        /// <summary>
        /// The Name strings in these DataMember attributes are the keys in serialized data.
        /// Changing one stops data already written under the current key from being read into this
        /// field.
        /// </summary>
        [DataMember(Name = "InterpetracionNorma")]
        private readonly string _interpetracionNorma;

        [DataMember(Name = "ObservacionesNorma")]
        private readonly string _observacionesNorma;

        /// <summary>
        /// Filled after construction: the constructor starts it empty, and DescriptorFromObject
        /// appends to it through the Norms getter.
        /// </summary>
        [DataMember(Name = "Norms")]
        private readonly List<NormDescriptor> _norms;

        #endregion

        #region Members

        public List<NormDescriptor> Norms {
            get { return (this._norms); }
        }

        public CalculusDescriptor Calculus {
            get { return (this._calculus); }
        }

        public string InterpetracionNorma {
            get { return (this._interpetracionNorma); }
        }

        public string DesviacionPositiva {
            get { return (this._desviacionPositiva); }
        }

        public string DesviacionNegativa {
            get { return (this._desviacionNegativa); }
        }

        public string ObservacionesNorma {
            get { return (this._observacionesNorma); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The interpretacionNombre argument is stored as InterpetracionNorma. Norms is not a
        /// parameter and always starts as an empty list.
        /// </summary>
        public MeasureDescriptor(string name, string description, bool readOnly, Guid guid, Guid? guidProjection, bool isCloned, CalculusDescriptor calculus,
            string interpretacionNombre, string desviacionPositiva, string desviacionNegativa, string observacionesNorma)
            : base(name, description, readOnly, guid, guidProjection, isCloned) {
            this._norms = new List<NormDescriptor>();
            this._calculus = calculus;
            this._interpetracionNorma = interpretacionNombre;
            this._desviacionPositiva = desviacionPositiva;
            this._desviacionNegativa = desviacionNegativa;
            this._observacionesNorma = observacionesNorma;
        }

        #endregion

        #region Methods

        public static MeasureDescriptor DescriptorFromObject(Measure objeto) {
            // Only a MeasureDescriptor with the same Guid is reused, so a second conversion of the
            // same Measure returns the first descriptor with its norms already filled.
            var result = FullElements.OfType<MeasureDescriptor>().FirstOrDefault(e => e.Guid == objeto.Guid);

            if (result == null) {
                var calculus = (objeto.Calculus == null) ? null : CalculusDescriptor.DescriptorFromObject(objeto.Calculus);
                string name = objeto.Name;
                string description = objeto.Description;
                bool readOnly = objeto.ReadOnly;
                Guid guid = objeto.Guid;
                Guid? guidProjection = objeto.GuidProjection;
                bool isCloned = objeto.IsCloned;
                string interpretacionNombre = objeto.InterpetracionNorma;
                string desviacionPositiva = objeto.DesviacionPositiva;
                string desviacionNegativa = objeto.DesviacionNegativa;
                string observacionesNorma = objeto.ObservacionesNorma;

                // Constructed before the norms are converted, so this descriptor is already in
                // FullElements while NormDescriptor runs. A lookup for this measure's Guid during
                // that time finds it.
                result = new MeasureDescriptor(name, description, readOnly, guid, guidProjection, isCloned, calculus, interpretacionNombre, desviacionPositiva, desviacionNegativa, observacionesNorma);
                
                // Norm order follows objeto.Norms, and an empty list leaves Norms empty.
                foreach (var norm in objeto.Norms) {
                    result.Norms.Add(NormDescriptor.DescriptorFromObject(norm));
                }
            }

            return result;
        }

        public static Measure ObjectFromDescriptor(MeasureDescriptor descriptor) {
            // Returns a cached Measure unchanged; only a Measure created here gets its norms and
            // fields copied in.
            var result = GiocondaElement.FullElements.ContainsKey(descriptor.Guid) ? GiocondaElement.FullElements[descriptor.Guid] as Measure : null;

            if (result == null) {
                result = new Measure();
                FillObjectFromDescriptor(descriptor, result);
            }

            return result;
        }

        protected static void FillObjectFromDescriptor(MeasureDescriptor descriptor, Measure objeto) {
            // Norms are added to the Measure's own collection in descriptor order, before the
            // scalar fields are set.
            foreach (var norm in descriptor.Norms) {
                objeto.Norms.Add(NormDescriptor.ObjectFromDescriptor(norm));
            }

            objeto.Calculus = (descriptor.Calculus == null) ? null : CalculusDescriptor.ObjectFromDescriptor(descriptor.Calculus);
            objeto.InterpetracionNorma = descriptor.InterpetracionNorma;
            objeto.DesviacionPositiva = descriptor.DesviacionPositiva;
            objeto.DesviacionNegativa = descriptor.DesviacionNegativa;
            objeto.ObservacionesNorma = descriptor.ObservacionesNorma;

            // Passes the descriptor's Guid, so the rebuilt Measure carries the same Guid as the
            // one it was converted from.
            FillObjectFromDescriptor(descriptor, objeto, descriptor.Guid);
        }

        #endregion
    }

    #endregion
}

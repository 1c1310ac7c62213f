/*
 * Root of a stored treatment: it owns the clinical data, the list of studies, an optional
 * superimposition and the model version. Both constructors create a fresh TreatmentData, so
 * TreatmentData is set from construction on. The superimposition exists only when the constructor
 * taking a SuperImposition is used.
 */
using System;
using System.Collections.Generic;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment {
    /// <summary>
    /// Almacena toda la informacion de los estudios y las imágenes de la teleradiografía.
    /// </summary>
    [Serializable]
    public class Treatment : TreatmentModelElement {
        /// <summary>
        /// Sobreimpresion del tratamiento.
        /// </summary>
        private readonly SuperImpositionElement _superImpositionElement;

        private TreatmentData _treatmentData;

        /// <summary>
        /// Lista de estudios. Elemento ICollection por ser más eficaz el acceso de valores
        /// respecto a una List.
        /// </summary>
        private readonly ICollection<Study> _studyCollection = new List<Study>();

        /// <summary>
        /// Starts as a new ModelVersion and can only be replaced through SetModelVersion, which
        /// rejects null with ArgumentNullException.
        /// </summary>
        private ModelVersion _modelVersion = new ModelVersion();

        /// <summary>
        /// Constructor por defecto de la <see cref="Treatment"/>.
        /// </summary>
        public Treatment() {
            Initialize();
        }

        /// <summary>
        /// Construcctor que además de inicializar la clase, también añade
        /// la lista de observaciones a realizar a la superimposición.
        /// </summary>
        /// <param name="superImposition">Listado de observaciones para la sopreimposición del tratamiento</param>
        public Treatment(SuperImposition superImposition) {
            Initialize();
            // Only this constructor creates the superimposition; after the parameterless
            // constructor, SuperImposition returns null.
            _superImpositionElement = new SuperImpositionElement(superImposition);
        }

        public ModelVersion ModelVersion {
            get { return _modelVersion; }
        }

        /// <summary>
        ///  The clinical history is a essential reference to interpret the tracings. This attribute
        /// contains a lot of extra data charged with the preparation of the project, such as patient 
        /// data, or diagnosis added. 
        /// </summary>
        public TreatmentData TreatmentData {
            get { return _treatmentData; }
        }

        /// <summary>
        /// Listado de estudios de la radiografía.
        /// </summary>
        public ICollection<Study> StudyCollection {
            get { return _studyCollection; }
        }

        /// <summary>
        /// Sobreimpresion del tratamiento.
        /// </summary>
        public SuperImpositionElement SuperImposition {
            get { return _superImpositionElement; }
        }

        /// <summary>
        /// Indica si el tratameinto esta bloqueado o no.
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// Inicializa con valor los atributos.
        /// </summary>
        void Initialize() {
            _treatmentData = new TreatmentData();
        }

        public void SetModelVersion(ModelVersion modelVersion) {
            if(modelVersion == null) {
                throw new ArgumentNullException();
            }
            _modelVersion = modelVersion;
        }
    }
}

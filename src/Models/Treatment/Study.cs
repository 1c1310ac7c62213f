/*
 * Study of one StudyType that owns the images, the layer set built from the type's analysis, the
 * report pages and an exploration. The main image is found by matching each image's type with the
 * analysis type's main image, and MainImageDate reads or writes that image's date. ClearLayers
 * empties all the layer collections and moves StudyState back to CalibratedImages when the state
 * is past cropping.
 */
using System;
using System.Collections.Generic;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    [Serializable]
    public class Study : TreatmentModelElement
    {
        #region Protected  - Private properties

        private readonly LayersStudy _layersStudy;
        private readonly ImageCollection _images = new ImageCollection();
        private readonly StudyType _studyType;
        private readonly List<Page> _pages = new List<Page>();
        private Exploration _exploration = new Exploration();
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="StudyType"></param>
        public Study(StudyType StudyType)
        {
            _studyType = StudyType;

            _layersStudy = new LayersStudy(_studyType.AnalysisType);
        }

        #endregion

        #region Public properties

        public StudyType StudyType
        {
            get { return _studyType; }
        }

        public DateTime Date { get; set; }

        ///<summary>
        ///Título que se le da al Estudio (es opcional) 
        ///</summary>
        public String Title { get; set; }


        ///<summary>
        ///Notas que se le añaden al Estudio (es opcional)
        ///</summary>
        public String Notes { get; set; }

        
        /// <summary>
        /// Returns the live list, so callers add and remove pages directly on it.
        /// </summary>
        public List<Page> ReportPages { get { return _pages; } }


        ///<summary>
        ///Colección de imagenes del estudio
        ///</summary>
        public ImageCollection Images
        {
            get { return _images; }
        }

        ///<summary>
        ///Colección de capas obtenidas en el estudio (el componente ajedrez)
        ///<remarks>Esta variable es la encargada de hacer una copia de las capas lógicas luego se puede hacer lo que se quiera sobre ellas sin afectar al análisis</remarks>
        ///</summary>
        public LayersStudy LayersStudy
        {
            get { return _layersStudy; }
        }

        /// <summary>
        ///Esta variable señala el estado exacto en el que se ha quedado el estudio
        ///El desarrollador debe establecerla si quiere tenerla en cuenta
        ///</summary>
        public StudyState StudyState{ get; set; }

        public Exploration Exploration
        {
            get { return _exploration; }
        }

        public int IdPatient_ExplorationClinic { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Prefers the main image's date and falls back to the study's own Date. The setter does
        /// nothing when there is no main image, so the value can be lost silently.
        /// </summary>
        public DateTime MainImageDate
        {
            get
            {
                CalibratedImage mainImage = GetMainImage();

                return mainImage != null && mainImage.Date.HasValue ? mainImage.Date.Value : Date;
            }

            set
            {
                CalibratedImage mainImage = GetMainImage();

                if (mainImage != null)
                {
                    mainImage.Date = value;
                }
            }
        }

        /// <summary>
        /// Establecimiento de la exploración
        /// </summary>
        /// <param name="exploration"></param>
        public void SetExploration(Exploration exploration)
        {
            if(exploration == null)
            {
                throw new ArgumentNullException();
            }

            _exploration = exploration;
        }

        /// <summary>
        /// Devuelve la imagen protagonista del estudio
        /// </summary>
        /// <returns></returns>
        public CalibratedImage GetMainImage()
        {
            foreach (CalibratedImage image in Images)
            {
                if (image.ImageType.Id.Equals(StudyType.AnalysisType.MainImage.Id))
                {
                    return image;
                }
            }
            return null;
        }

        /// <summary>
        /// The state is reset only when it is past ReadyForStudy and CalibratedImages in the enum's
        /// numeric order. Earlier states are kept as they are.
        /// </summary>
        public void ClearLayers()
        {
            LayersStudy.AnalysisLayersCollection.Clear();
            LayersStudy.DistinctivePointLayer.Entities.Clear();
            LayersStudy.GlobalLayerCollection.Clear();
            if (StudyState > StudyState.ReadyForStudy && StudyState > StudyState.CalibratedImages)
                StudyState = StudyState.CalibratedImages;
        }

        #endregion
    }
}

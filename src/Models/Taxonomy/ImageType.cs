using System;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    /// <summary>
    /// Tipo de imagen
    /// </summary>
    [Serializable]
    public class ImageType : GiocondaModelElement
    {
        /// <summary>
        /// Url de la imagen libre de anotaciones
        /// </summary>
        public Uri StockImage { get; set; }


        /// <summary>
        /// Url de la imagen que puede contener algunas anotaciones para guiar el posicionamiento  
        /// </summary>
        public Uri TemplateImage { get; set; }


        /// <summary>
        /// Indica si se requiere la calibracion de la imagen. 
        /// </summary>
        public bool CalibrationRequired { get; set; }


        /// <summary>
        /// Origen de la imagen. 
        /// </summary> 
        public ImageOrigin ImageOrigin { get; set; }
    }
}

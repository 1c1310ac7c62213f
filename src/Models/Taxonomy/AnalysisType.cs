using System;
using System.Windows;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    /// <summary>
    /// Tipo de analisis.
    /// Agrupan el conjunto de elementos que pueden formar parte de una descripción de imágenes de Ventriculografía Izquierda (VI).
    /// Ejemplos de tipos de análisis puede ser Ventriculografía Izquierda (VI).
    /// </summary>
    [Serializable]
    public class AnalysisType : GiocondaModelElement
    {
        /// <summary>
        /// Imagen secundaria utilizada en lado derecho de la ventana de calculo
        /// </summary>
        public ImageType SecondaryImage { get; set; }


        /// <summary>
        /// Imagen principal del tipo de analisis
        /// </summary>
        public ImageType MainImage { get; set; }


        /// <summary>
        /// Requerimientos de imagenes para este tipo de analisis
        /// </summary>
        public ImageRequirement ImageRequirement { get; set; }
    }
}

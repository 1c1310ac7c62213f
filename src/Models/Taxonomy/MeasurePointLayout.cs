/*
 * Point measure layout that adds only the style used to draw the point, MeasurePointStyle, to
 * MeasureLayoutBase.
 */
using System.Windows;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [System.Serializable]
    public class MeasurePointLayout : MeasureLayoutBase
    {

        /// <summary>
        /// Tipo de Medida (Extremos/Distintivo)
        /// </summary>
        public MeasurePointStyle MeasurePointStyle { get; set; }
    }
}

/*
 * Layout for a scalar measure taken between two distinctive points, A and B. LocationType says how
 * the measure is located; nothing else is added to MeasureLayoutBase.
 */
using System;
using System.Windows;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class MeasureEscalarLayout : MeasureLayoutBase
    {


        /// <summary>
        /// Tipo de Medida (Extremos/Distintivo)
        /// </summary>
        public MeasureLocationType LocationType { get; set; }

        /// <summary>
        /// Punto de referencia A
        /// </summary>
        public DistinctivePoint DistinctivePointA { get; set; }

        /// <summary>
        /// Punto de referencia B
        /// </summary>
        public DistinctivePoint DistinctivePointB { get; set; }


    }
}

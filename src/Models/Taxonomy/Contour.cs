/*
 * Groups distinctive points and calculated points into one contour, with Order for its position.
 * Both collections are created with the instance and exposed without setters, so they are never
 * null and change only through Add and Remove.
 */
using System;
using System.Collections.Generic;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    /// <summary>
    /// Contorno que agrupa puntos distintivos
    /// </summary>
    [Serializable]
    public class Contour : GiocondaModelElement
    {

        /// <summary>
        /// Puntos distintivos incluidos en el contorno
        /// </summary>
        public ICollection<DistinctivePoint> DistinctivePoints { get { return _DistinctivePoints; } }



        /// <summary>
        /// Puntos calculados incluidos en el contorno
        /// </summary>
        public ICollection<Calculation> CalculatedPoints { get { return _CalculatedPoints; } }

        private readonly ICollection<Calculation> _CalculatedPoints = new List<Calculation>();
        private readonly ICollection<DistinctivePoint> _DistinctivePoints = new List<DistinctivePoint>();





        public int Order { get; set; }
    }
}

/*
 * One area of a superimposition: it groups points, guidelines, structures, measures, contours and
 * calculations. It also carries a vertex point, an orientation line, and a row and column position
 * with spans.
 */
using System;
using System.Collections.Generic;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class SuperImpositionArea : GiocondaModelElement
    {
        /// <summary>
        /// Fields are readonly lists exposed as ICollection, so callers fill them in place. The
        /// element collection reads all six when the owning SuperImposition is added or removed, so
        /// contents changed in between are not reflected in the links.
        /// </summary>
        private readonly ICollection<Calculation> _calculations = new List<Calculation>();
        private readonly ICollection<Contour> _contours = new List<Contour>();
        private readonly ICollection<DistinctivePoint> _distinctivePoints = new List<DistinctivePoint>();
        private readonly ICollection<Guideline> _guidelines = new List<Guideline>();
        private readonly ICollection<MeasureLayoutBase> _measures = new List<MeasureLayoutBase>();
        private readonly ICollection<Structure> _structures = new List<Structure>();

        /// <summary>
        /// Use to calculate the position of super imposition vertex
        /// </summary>
        public CalculatedElement SuperimpositionPoint { get; set; }
        /// <summary>
        /// Use to obtain the orientation on super imposition vertex.
        /// </summary>
        public Guideline OrientationLine { get; set; }
        /// <summary>
        /// Plain integers with no range checks here.
        /// </summary>
        public int Row { get; set; }
        public int RowSpan { get; set; }
        public int Column { get; set; }
        public int ColumnSpan { get; set; }
        public ICollection<Calculation> Calculations
        {
            get
            {
                return _calculations;
            }
        }
        public ICollection<Contour> Contours
        {
            get { return _contours; }
        }
        public ICollection<DistinctivePoint> DistinctivePoints
        {
            get
            {
                return _distinctivePoints;
            }
        }
        public ICollection<Guideline> Guidelines
        {
            get
            {
                return _guidelines;
            }
        }
        public ICollection<MeasureLayoutBase> Measures
        {
            get
            {
                return _measures;
            }
        }
        public ICollection<Structure> Structures
        {
            get
            {
                return _structures;
            }
        }
    }
}

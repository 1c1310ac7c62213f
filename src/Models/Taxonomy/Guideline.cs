/*
 * Guideline with two ends, each taking an optional calculated source element and a distance, plus
 * a script and a mark flag.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public struct GuidelinePoint
    {
        public CalculatedElement CalculationSource { get; set; }
        public double StartingDistance { get; set; }
    }
    /// <summary>
    /// A guideline instance that is used onto a particular analysis type
    /// </summary>
    [Serializable]
    public class Guideline : GiocondaModelElement
    {
        /// <summary>
        /// GuidelinePoint is a struct, so PointA returns a copy; change an end by assigning a whole
        /// new GuidelinePoint.
        /// </summary>
        public GuidelinePoint PointA { get; set; }
        public GuidelinePoint PointB { get; set; }

        public string OperationScript { get; set; }

        public bool IsMark { get; set; }
    }
}

/*
 * Evaluates a configured calculation on a cephalometry through CaseCommonFunctions and either
 * returns the raw result or formats it as text with a unit. It also builds guide lines from two
 * resolved base points. GetLine handles VV through the parent Study and, when the two points
 * nearly coincide, calls RecalcuatePoints, which calls GetLine again for another guide line, so
 * line resolution can recurse.
 */
namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    using System.Collections.Generic;

    using Zenvidor.Panacea.Gioconda.Commons;
    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

    using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
    using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
    using Operation = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Operation;
    using CalculatedParameter = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.CalculatedParameter;

    public static class TaxonomyExtends
    {
        /// <summary>
        /// The caller gets both the raw result (double, string or other) and the lines that
        /// SolveCalculation assigns to its out parameter.
        /// </summary>
        public static object GetValue(this Calculus self, Cephalometry cephalometry, out List<Line> lines)
        {
            lines = new List<Line>();
            return CaseCommonFunctions.SolveCalculation(self, cephalometry, out lines);
        }

        /// <summary>
        /// Doubles are formatted with two decimals under the current culture, so 12.345 from
        /// Angulo3P becomes "12.35º".
        /// </summary>
        public static string GetTextValue(this Calculus self, Cephalometry cephalometry)
        {
            var lineas = new List<Line>();
            string result;
            object value = CaseCommonFunctions.SolveCalculation(self, cephalometry, out lineas);
            if (value is double)
            {
                result = ((double)value).ToString("f2");
            }
            else if (value is string)
            {
                result = (string)value;
            }
            else
            {
                return "N.D.";
            }

            // An empty string skips the unit, and "N.D." is returned above without a suffix.
            if (!string.IsNullOrEmpty(result))
            {
                if (self.Operation == Operation.Angulo2R || self.Operation == Operation.Angulo3P || self.Operation == Operation.SumaAngulos)
                {
                    result += "º";
                }
                else if (self.Operation == Operation.DistanciaPaPsR || self.Operation == Operation.DistanciaPuntoAPunto || self.Operation == Operation.DistanciaPaR)
                {
                    result += "mm";
                }
                else if (self.Operation == Operation.ProporcionMedidas || self.Operation == Operation.ProporcionAngulos)
                {
                    result += "%";
                }
            }

            return result;
        }

        public static Line GetLine(this NewGuideLine self, Cephalometry cephalometry)
        {
            List<Line> lines;
            var pointA = CaseCommonFunctions.CalculateBasePoint(self.PointA, cephalometry, false, out lines);
            var pointB = CaseCommonFunctions.CalculateBasePoint(self.PointB, cephalometry, false, out lines);

            // VV ignores the resolved points and takes its ends from the parent Study, but only
            // when the parent is a Study with a main image.
            if (self == NewGuideLine.VV)
            {
                if (cephalometry.Parent is Study && cephalometry.Parent.MainImage != null)
                {
                    return new Line(((Study)cephalometry.Parent).GetVV1(), ((Study)cephalometry.Parent).GetVV2());
                }
            }
            else if (pointA.HasValue && pointB.HasValue)
            {
                var a = pointA.Value;
                var b = pointB.Value;
                // A squared length below 0.01 means the points are less than 0.1 units apart, so
                // points 0.05 apart give 0.0025 and are separated.
                if ((a - b).LengthSquared < 0.01)
                {
                    RecalcuatePoints(self.PointA, self.PointB, ref a, ref b, cephalometry);
                }

                return new Line(a, b);
            }

            // Reached when a point cannot be resolved, or for VV without a suitable Study, and
            // yields a zero-length line at the origin.
            return new Line(new System.Windows.Point(), new System.Windows.Point());
        }

        public static void RecalcuatePoints(BasePoint basePointA, BasePoint basePointB, ref System.Windows.Point pointA, ref System.Windows.Point pointB, Cephalometry cephalometry)
        {
            // Only point B is moved, and only when it is an auxiliary point computed by
            // InterseccionPR, whose second parameter is read as the guide line.
            if (basePointB is AuxCalculatedPoint && basePointB.Calculus.Operation == Operation.InterseccionPR)
            {
                var line = ((basePointB.Calculus.Parameters[1] as CalculatedParameter).GiocondaElement as NewGuideLine);
                var l = GetLine(line, cephalometry);

                // Turning direction (x, y) into (y, -x) gives a perpendicular, so direction (3, 4)
                // becomes (0.8, -0.6) after normalizing and shifts B by (1.6, -1.2).
                var v = l.PointB - l.PointA;
                v = new System.Windows.Vector(v.Y, -v.X);
                v.Normalize();
                pointB += v * 2;
            }
        }
    }
}

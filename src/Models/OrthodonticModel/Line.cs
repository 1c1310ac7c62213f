/*
 * Holds a line through PointA and PointB and derives from them a slope and two further values.
 * Equality compares those derived values rather than the points themselves, and GetVector gives
 * the direction from A to B.
 */
using System.Windows;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public class Line
    {
        public Line(Point pointA, Point pointB)
        {
            PointA = pointA;
            PointB = pointB;
        }

        public Point PointA { get; set; }
        public Point PointB { get; set; }

        public double Pendant
        {
            get
            {
                // The slope is dy/dx, and +∞ whenever dx is 0, which includes A equal to B.
                // Example: A(1,2), B(3,6) gives 4/2 = 2; a horizontal line gives 0.
                double pendant = double.PositiveInfinity;
                double xDistance = PointB.X - PointA.X;
                double yDistance = PointB.Y - PointA.Y;
                if (xDistance != 0)
                {
                    pendant = yDistance/xDistance;
                }
                return pendant;
            }
        }

        public double YvalueOriginX
        {
            get
            {
                // NaN for a vertical line. Otherwise it is A.Y when A.X is 0; else Y − X*slope from
                // A, or from B when A.Y is 0, or 0 when both Y are 0. Example: A(1,2), B(3,6)
                // gives 2 − 1*2 = 0.
                double yvalue = double.NaN;
                if (!double.IsInfinity(Pendant))
                {
                    if (PointA.X != 0)
                    {
                        if (PointA.Y != 0)
                        {
                            yvalue = PointA.Y - PointA.X*Pendant;
                        }
                        else
                        { //PointA.Y == 0
                            if (PointB.Y != 0)
                            {
                                yvalue = PointB.Y - PointB.X*Pendant;
                            }
                            else
                            {
                                yvalue = 0;
                            }
                        }
                    }
                    else
                    {
                        //pointA.X == 0;
                        yvalue = PointA.Y;
                    }
                }
                return yvalue;
            }
        }

        public double XvalueOriginY
        {
            get
            {
                // NaN when the slope is 0. Otherwise it is A.X when A.Y is 0; else X − Y/slope
                // from A, or from B when A.X is 0, or 0 when B.X is also 0. Example: A(1,2),
                // B(3,6) gives 1 − 2/2 = 0.
                double xvalue = double.NaN;
                if (Pendant != 0)
                {
                    if (PointA.Y != 0)
                    {
                        if (PointA.X != 0)
                        {
                            xvalue = PointA.X - PointA.Y/Pendant;
                        }
                        else
                        { //PointA.X == 0
                            if (PointB.X != 0)
                            {
                                xvalue = PointB.X - PointB.Y/Pendant;
                            }
                            else
                            {
                                xvalue = 0;
                            }
                        }
                    }
                    else
                    {
                        xvalue = PointA.X;
                    }
                }
                return xvalue;
            }
        }

        public override bool Equals(object obj)
        {
            // Objects that are not a Line fall back to reference equality.
            if (obj is Line)
            {
                return IsEqual(this, obj as Line);
            }
            else
            {
                return base.Equals(obj);
            }
        }

        public override int GetHashCode()
        {
            return Pendant.GetHashCode() ^ XvalueOriginY.GetHashCode() ^ YvalueOriginX.GetHashCode();
        }

        public static bool operator ==(Line line1, Line line2)
        {
            return IsEqual(line1, line2);
        }


        public static bool operator !=(Line line1, Line line2)
        {
            return !IsEqual(line1, line2);
        }

        private static bool IsEqual(Line line1, Line line2)
        {
            bool isEqual = false;
            // Null tests use object.Equals, because == here would call this method again. Two
            // nulls are equal and one null is not. Otherwise the three derived values are compared
            // with exact double equality, where two NaN values count as equal.
            if (Equals(line1, null) || Equals(line2, null))
            {
                isEqual = Equals(line1, null) == Equals(line2, null);
            }
            else
            {
                isEqual = line1.Pendant == line2.Pendant
                          && line1.XvalueOriginY.Equals(line2.XvalueOriginY)
                          && line1.YvalueOriginX.Equals(line2.YvalueOriginX);
            }
            return isEqual;
        }


        public Vector GetVector()
        {
            // Direction from A to B; its length is the segment's length.
            return PointB - PointA;
        }
    }
}

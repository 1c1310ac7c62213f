/*
 * Holds one cubic Bezier piece of a path: two control points and an end point. Each setter updates
 * both its field and the BezierSegment, so the two stay in step. Move shifts all three points by
 * the same offset.
 */
using System.Windows;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    public class PathSegment
    {
        private BezierSegment _BezierSegment;

        private Point _EndPoint;

        private Point _FirstControlPointPositionShift;

        private Point _SecondControlPointPositionShift;

        public PathSegment(Point FirstControlPointPositionShift, Point SecondControlPointPositionShift,
                           Point EndPoint)
        {
            _FirstControlPointPositionShift = FirstControlPointPositionShift;
            _SecondControlPointPositionShift = SecondControlPointPositionShift;
            _EndPoint = EndPoint;
            // The final true makes the segment stroked, so it is drawn.
            _BezierSegment = new BezierSegment(FirstControlPointPositionShift,
                                              SecondControlPointPositionShift,
                                              EndPoint, true);
        }

        public Point FirstControlPointPositionShift
        {
            get { return _FirstControlPointPositionShift; }
            set
            {
                _FirstControlPointPositionShift = value;
                _BezierSegment.Point1 = value;
            }
        }

        public Point SecondControlPointPositionShift
        {
            get { return _SecondControlPointPositionShift; }
            set
            {
                _SecondControlPointPositionShift = value;
                _BezierSegment.Point2 = value;
            }
        }

        /// <summary>
        /// Returns the same instance the setters change, so any geometry holding it follows later
        /// edits.
        /// </summary>
        public BezierSegment BezierSegment
        {
            get { return _BezierSegment; }
        }

        public Point EndPoint
        {
            get { return _EndPoint; }
            set
            {
                _EndPoint = value;
                _BezierSegment.Point3 = value;
            }
        }

        /// <summary>
        /// Point is a value type, so each point is copied, shifted and written back through its
        /// setter. Changing the copy alone would not reach the segment. Example: a control point at
        /// (1,1) moved by (2,-1) ends at (3,0).
        /// </summary>
        public void Move(double RelativeX, double RelativeY)
        {
            Point FCPPS = FirstControlPointPositionShift;
            FCPPS.X += RelativeX;
            FCPPS.Y += RelativeY;
            FirstControlPointPositionShift = FCPPS;
            _BezierSegment.Point1 = FCPPS;

            Point SCPPS = SecondControlPointPositionShift;
            SCPPS.X += RelativeX;
            SCPPS.Y += RelativeY;
            SecondControlPointPositionShift = SCPPS;
            _BezierSegment.Point2 = SCPPS;

            Point EP = EndPoint;
            EP.X += RelativeX;
            EP.Y += RelativeY;
            EndPoint = EP;
            _BezierSegment.Point3 = EP;
        }

        /// <summary>
        /// Afterwards the setters and Move write to a null segment and throw, so the segment must
        /// not be used again.
        /// </summary>
        public void Dispose()
        {
            _BezierSegment = null;
        }
    }
}

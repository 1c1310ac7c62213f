/*
 * Holds one cubic Bézier piece of a curve in unscaled model coordinates and copies it, multiplied
 * by the current zoom scale, into the WPF BezierSegment that is drawn. Each point setter writes
 * both the stored model value and its scaled copy. Changing RelativeScale reassigns all three
 * points to themselves, so the drawn segment is rebuilt at the new scale.
 */
using System.Windows;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public class PathSegment
	{
		BezierSegment _BezierSegment;

        /// <summary>
        /// The BezierSegment must exist before RelativeScale is assigned, because that setter
        /// immediately rewrites its three points.
        /// </summary>
        public PathSegment(Point firstControlPointPositionShift, Point secondControlPointPositionShift, Point endPoint, double scale)
		{
			_BezierSegment = new BezierSegment();
			_BezierSegment.IsStroked = true;
            this.RelativeScale = scale;
            
            this.FirstControlPointPositionShift = firstControlPointPositionShift;
            this.SecondControlPointPositionShift = secondControlPointPositionShift;
			this.EndPoint = endPoint;
		}
        Point _FirstControlPointPositionShift;
		public Point FirstControlPointPositionShift
		{
			get { return _FirstControlPointPositionShift; }
			set
			{
				_FirstControlPointPositionShift = value;
				_BezierSegment.Point1 = IncreasePoint(value);
			}
		}
        Point _SecondControlPointPositionShift;
		public Point SecondControlPointPositionShift
		{
			get { return _SecondControlPointPositionShift; }
			set
			{
				_SecondControlPointPositionShift = value;
				_BezierSegment.Point2 = IncreasePoint(value);
			}
		}
		public BezierSegment BezierSegment
		{
			get
			{
				return _BezierSegment;
			}
		}
        Point _EndPoint;
		public Point EndPoint
		{
			get { return _EndPoint; }
			set
			{
				_EndPoint = value;
				_BezierSegment.Point3 = IncreasePoint(value);
			}
		}

		public void Dispose()
		{
			_BezierSegment=null;
		}

        double _relativeScale = 1;
        /// <summary>
        /// Write-only; reassigning each property to itself rescales it, e.g. scale 2 turns EndPoint
        /// (10,5) into Point3 (20,10).
        /// </summary>
        public double RelativeScale
        {
            set
            {
                _relativeScale = value;
                this.FirstControlPointPositionShift = this.FirstControlPointPositionShift;
                this.SecondControlPointPositionShift = this.SecondControlPointPositionShift;
                this.EndPoint = this.EndPoint;
            }
        }

        protected Point IncreasePoint(Point point)
        {
            Point returnPoint = point;
            returnPoint.X *= this._relativeScale;
            returnPoint.Y *= this._relativeScale;

            return returnPoint;
        }
    }
}

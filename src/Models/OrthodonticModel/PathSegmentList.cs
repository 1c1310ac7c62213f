/*
 * Builds one WPF PathFigure from a list of PathSegment objects and keeps the two in step: every
 * add, insert and removal is applied both to the internal list and to the figure's Segments at the
 * same index. The start point is stored unscaled and written to the figure multiplied by the
 * relative scale. Setting RelativeScale passes the new scale to every segment before rescaling the
 * start point. Segments can be enumerated or found with IndexOf, but indexed access always throws.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Windows;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
	public class PathSegmentList:IList<PathSegment>
	{
        
        PathFigure _PathFigure = new PathFigure();
        public PathSegmentList()
        { 
        }
        public PathSegmentList(PolyBezierSegment polyBezier, Point startPoint, double scale)
        {
            // The scale is stored before StartPoint is assigned so the figure's start is scaled
            // with it.
            this._relativeScale = scale;
            // Trailing points that do not complete a triple are removed from the caller's
            // PolyBezierSegment itself, e.g. 7 points become 6 and yield 2 segments.
            while (polyBezier.Points.Count % 3 != 0)
                polyBezier.Points.RemoveAt(polyBezier.Points.Count - 1);
            this.StartPoint = startPoint;
            Point lastPoint = startPoint;
            for (int i = 0; i < polyBezier.Points.Count; i += 3)
            {
                // Each triple is read as first control point, second control point and end point.
                PathSegment segment = new PathSegment(
                    polyBezier.Points[i],
                    polyBezier.Points[i + 1],
                    polyBezier.Points[i + 2],scale);
                this.Add(segment);
                lastPoint = polyBezier.Points[i + 2];
            }
        }

		public PathFigure PathFigure
		{
			get
			{
				return _PathFigure;
			}
		}

		Point _StartPoint;
		public Point StartPoint
		{
			get { return _StartPoint; }
			set
			{
				_StartPoint = value;
				_PathFigure.StartPoint = IncreasePoint(value);
			}
		}
		List<PathSegment> _SegmentList = new List<PathSegment>();
		public List<PathSegment> PathSegments
		{
			get
			{
				return _SegmentList;
			}
		}
		public void Add(PathSegment PathSegment)
		{
			this._SegmentList.Add(PathSegment);
			// The segment's BezierSegment is appended to the figure as well, so index i in the
			// list and in PathFigure.Segments name the same curve; Insert and RemoveAt rely on
			// this.
			this._PathFigure.Segments.Add(PathSegment.BezierSegment);			
		}
		public void Remove(PathSegment PathSegment)
		{
			this._SegmentList.Remove(PathSegment);
			this._PathFigure.Segments.Remove(PathSegment.BezierSegment);
		}

		public void Dispose()
		{
			// Disposal is final: both the figure and the list are set to null, so the object
			// cannot be used afterwards.
			this._PathFigure.Segments.Clear();
			this._PathFigure = null;
			foreach (PathSegment segment in this._SegmentList)
				segment.Dispose();			
			this._SegmentList.Clear();
			this._SegmentList = null;
		}

		#region IList<PathSegment> Members

		public int IndexOf(PathSegment item)
		{
			return this._SegmentList.IndexOf(item);
		}

		public void Insert(int index, PathSegment item)
		{
			this._SegmentList.Insert(index, item);
			this._PathFigure.Segments.Insert(index, item.BezierSegment);
		}

		public void RemoveAt(int index)
		{
			this._SegmentList.RemoveAt(index);
			this._PathFigure.Segments.RemoveAt(index);
		}

		public PathSegment this[int index]
		{
			get
			{
				throw new ActionNotSupportedException("No se puede acceder a los segemtos de una lista indvidualmete");
			}
			set
			{
				throw new ActionNotSupportedException("No se puede acceder a los segemtos de una lista indvidualmete");				
			}
		}

		#endregion

		#region ICollection<PathSegment> Members

		public void Clear()
		{
			this._PathFigure.Segments.Clear();
			// Cleared segments are also disposed, not just detached.
			foreach (PathSegment segment in this._SegmentList)
				segment.Dispose();			
			this._SegmentList.Clear();
			this.StartPoint = new Point();
		}

		public bool Contains(PathSegment item)
		{
			return this._SegmentList.Contains(item);
		}

		public void CopyTo(PathSegment[] array, int arrayIndex)
		{
			this._SegmentList.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get { return this._SegmentList.Count; }
		}

		public bool IsReadOnly
		{
			get { return true; }
		}
        double _relativeScale = 1;
        public double RelativeScale
        {
            set
            {
                // Segments are rescaled first, then StartPoint is reassigned to itself so the
                // figure's start uses the new value.
                _relativeScale = value;
                foreach (PathSegment segment in this._SegmentList)
                {
                    segment.RelativeScale = _relativeScale;
                }
                this.StartPoint = this.StartPoint;
            }
        }

        bool ICollection<PathSegment>.Remove(PathSegment item)
		{
			throw new ActionNotSupportedException("No se puede acceder a los segemtos de una lista indvidualmete");
		}

		#endregion

		#region IEnumerable<PathSegment> Members

		public IEnumerator<PathSegment> GetEnumerator()
		{
			return this._SegmentList.GetEnumerator();	
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this._SegmentList.GetEnumerator();
		}

		#endregion

        protected Point IncreasePoint(Point point)
        {
            Point returnPoint = point;
            returnPoint.X *= this._relativeScale;
            returnPoint.Y *= this._relativeScale;

            return returnPoint;
        }
    }
}

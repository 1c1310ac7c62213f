/*
 * Keeps a list of PathSegment objects and a WPF PathFigure in step, so entry i of the list always
 * supplies the BezierSegment at index i of the figure. Every add, insert and remove is applied to
 * both collections. StartPoint and Move also update the figure's start point. The figure can then
 * be drawn while the segments are edited or moved as objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ServiceModel;
using System.Windows;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    public class PathSegmentList : IList<PathSegment>
    {
        private Point _StartPoint;
        private PathFigure _PathFigure = new PathFigure();
        private List<PathSegment> _SegmentList = new List<PathSegment>();

        public PathSegmentList()
        {
        }

        /// <summary>
        /// Trailing points are dropped until the count is a multiple of three, because each cubic
        /// segment needs two control points and an end point. This trims the caller's
        /// PolyBezierSegment itself. For example, seven points become six and give two segments,
        /// from points 0–2 and 3–5.
        /// </summary>
        public PathSegmentList(PolyBezierSegment polyBezier, Point startPoint)
        {
            while ((polyBezier.Points.Count % 3) != 0)
            {
                polyBezier.Points.RemoveAt(polyBezier.Points.Count - 1);
            }
            StartPoint = startPoint;
            Point previousPoint = startPoint;
            PathSegment pathSegment;
            for (int I = 0; I < polyBezier.Points.Count; I += 3)
            {
                pathSegment = new PathSegment(polyBezier.Points[I], polyBezier.Points[I + 1], polyBezier.Points[I + 2]);
                Add(pathSegment);
                previousPoint = polyBezier.Points[I + 2];
            }
        }

        public PathFigure PathFigure
        {
            get { return _PathFigure; }
        }

        public Point StartPoint
        {
            get { return _StartPoint; }
            set
            {
                _StartPoint = value;
                _PathFigure.StartPoint = value;
            }
        }

        /// <summary>
        /// Returns the inner list itself, so changes made through it skip the figure; edits should
        /// go through this class.
        /// </summary>
        public List<PathSegment> PathSegments
        {
            get { return _SegmentList; }
        }

        #region " IList Members "

        public void Add(PathSegment PathSegment)
        {
            _SegmentList.Add(PathSegment);
            _PathFigure.Segments.Add(PathSegment.BezierSegment);
        }

        public void CopyTo(PathSegment[] array, int arrayIndex)
        {
            throw new ActionNotSupportedException();
        }

        bool ICollection<PathSegment>.Remove(PathSegment item)
        {
            throw new ActionNotSupportedException();
        }

        public void Remove(PathSegment PathSegment)
        {
            _SegmentList.Remove(PathSegment);
            _PathFigure.Segments.Remove(PathSegment.BezierSegment);
        }

        /// <summary>
        /// Disposes each segment, then empties and drops both collections; the instance cannot be
        /// used afterwards.
        /// </summary>
        public void Dispose()
        {
            _PathFigure.Segments.Clear();
            _PathFigure = null;
            foreach (PathSegment PathSegment in _SegmentList)
            {
                PathSegment.Dispose();
            }
            _SegmentList.Clear();
            _SegmentList = null;
        }

        public int IndexOf(PathSegment item)
        {
            return _SegmentList.IndexOf(item);
        }

        /// <summary>
        /// Index-based calls rely on the two collections holding the same order, which every
        /// changing member keeps.
        /// </summary>
        public void Insert(int index, PathSegment item)
        {
            _SegmentList.Insert(index, item);
            _PathFigure.Segments.Insert(index, item.BezierSegment);
        }

        public void RemoveAt(int index)
        {
            _SegmentList.RemoveAt(index);
            _PathFigure.Segments.RemoveAt(index);
        }

        public PathSegment this[int index]
        {
            get { throw new ActionNotSupportedException(); }
            set { throw new ActionNotSupportedException(); }
        }

        /// <summary>
        /// Disposes every segment and resets the stored start point to (0,0), leaving the list
        /// reusable.
        /// </summary>
        public void Clear()
        {
            _PathFigure.Segments.Clear();
            foreach (PathSegment PathSegment in _SegmentList)
            {
                PathSegment.Dispose();
            }
            _SegmentList.Clear();
            StartPoint = new Point();
        }

        public bool Contains(PathSegment item)
        {
            return _SegmentList.Contains(item);
        }

        public int Count
        {
            get { return _SegmentList.Count; }
        }

        public bool IsReadOnly { get; private set; }

        #endregion

        #region " IEnumerable Members "

        public IEnumerator<PathSegment> GetEnumerator()
        {
            return _SegmentList.GetEnumerator();
        }

        /// <summary>
        /// Shifts the start point and every segment by the same offset; for example, start (10,20)
        /// with Move(5,-3) becomes (15,17).
        /// </summary>
        public void Move(double RelativeX, double RelativeY)
        {
            Point p = _StartPoint;
            p.X += RelativeX;
            p.Y += RelativeY;
            _StartPoint = p;
            _PathFigure.StartPoint = p;
            foreach (PathSegment PathSegment in _SegmentList)
            {
                PathSegment.Move(RelativeX, RelativeY);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _SegmentList.GetEnumerator();
        }

        #endregion
    }
}

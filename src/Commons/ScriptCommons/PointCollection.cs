/*
 * Holds an ordered list of WPF points as a path, giving access to its start, tail, last point and
 * any index, and changing the points in place. The list can be set directly or built from a start
 * point followed by a PolyBezierSegment's points. Reverse returns a new collection, while Rotate
 * and Transform overwrite the stored points.
 */
using System.Collections.Generic;
using System.Linq;
using Zenvidor.Panacea.Gioconda.Commons;

namespace Zenvidor.Panacea.Gioconda.Commons.ScriptCommons {
    [System.Serializable]
    public class PointCollection {
        /// <summary>
        /// The Points setter stores the given list itself rather than a copy, so the caller's list
        /// also receives Transform's in-place writes.
        /// </summary>
        private List<System.Windows.Point> _points = new System.Collections.Generic.List<System.Windows.Point>();
        public PointCollection () { }
        public PointCollection (System.Collections.Generic.List<System.Windows.Point> listPoint) {
            this.Points = listPoint;
        }
        [System.ComponentModel.DesignerSerializationVisibility (System.ComponentModel.DesignerSerializationVisibility.Content)]
        public System.Collections.Generic.List<System.Windows.Point> PointForSerialize {
            get { return _points; }
        }
        public System.Collections.Generic.List<System.Windows.Point> Points {
            set { _points = value; }
        }
        public System.Collections.Generic.List<System.Windows.Point> GetPoints {
            get { return _points.ToList (); }
        }
        public System.Windows.Point StartPoint {
            get {
                // A null or empty list yields a default Point (0,0) instead of throwing.
                return _points != null && _points.Count > 0 ? _points[0] : new System.Windows.Point ();
            }
        }
        public System.Collections.Generic.IList<System.Windows.Point> Tail {
            get {
                System.Collections.Generic.List<System.Windows.Point> result = new System.Collections.Generic.List<System.Windows.Point>();
                // Starts at 1 to skip StartPoint, so a collection of zero or one point gives an
                // empty tail.
                for (int i = 1; i < _points.Count; i++) {
                    result.Add (_points[i]);
                }
                return result;
            }
        }
        public System.Windows.Point this[int index] {
            get { return _points[index]; }
        }
        public System.Windows.Point Last {
            // Throws on an empty list, unlike StartPoint.
            get { return _points[_points.Count - 1]; }
        }
        public int Count {
            get { return _points.Count; }
        }
        public static PointCollection FomPolyBezier (System.Windows.Point startPoint, System.Windows.Media.PolyBezierSegment polyBezier) {
            PointCollection outputGeometry = new PointCollection ();
            System.Collections.Generic.List<System.Windows.Point> pointList = new System.Collections.Generic.List<System.Windows.Point> ();

            // The start point comes first, so a segment holding 3 points gives 4: start, two
            // control points, end.
            pointList.Add (startPoint);
            foreach (System.Windows.Point p in polyBezier.Points)
                pointList.Add (p);

            outputGeometry.Points = pointList;

            return outputGeometry;
        }
        internal PointCollection Reverse () {
            System.Collections.Generic.List<System.Windows.Point> reversePoints = new System.Collections.Generic.List<System.Windows.Point>();
            for (int i = _points.Count - 1; i >= 0; i--) {
                reversePoints.Add (_points[i]);
            }
            // Builds a new list, leaving the original order untouched.
            return new PointCollection (reversePoints);
        }
        public void Rotate (float degrees) {
            // RotateTransform is created without a centre, so the rotation is about the origin
            // (0,0).
            Transform (new System.Windows.Media.RotateTransform (degrees));
        }
        public void Transform (System.Windows.Media.Transform transform) {
            for (int i = 0; i < _points.Count; i++) {
                System.Windows.Point point = _points[i];
                // Point is a struct, so the transformed value must be written back into the list;
                // changing the local copy alone would change nothing.
                _points[i] = transform.Transform (point);
            }
        }
        public System.Collections.Generic.IEnumerator<System.Windows.Point> GetEnumerator () {
            // A public GetEnumerator lets foreach iterate the points although the class implements
            // no interface.
            return _points.GetEnumerator ();
        }
    }
}

/*
 * Draws a cubic Bézier curve on a WPF canvas as two paths that share one geometry: a visible path
 * and a transparent halo path with a thicker stroke that takes all mouse input. The curve is
 * stored as a start point plus segments, each holding two control points and an end point. Setting
 * the point collection rebuilds the geometry, resets the styling and links the halo to the canvas.
 * Left-dragging the halo moves the curve through Position, which shifts every stored point by the
 * same delta, and a right press and release over the halo raises MouseRightButtonClick.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using PointCollection = Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.PointCollection;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    public class BezierEntity : LinedEntity
    {
        /// <summary>
        /// The halo's stroke is four times DefaultThickness, which gives the pointer a wider band
        /// to hit than the visible line.
        /// </summary>
        private const double DefaultHaloThickness = 1;
        private const double DefaultThickness = 0.25;
        /// <summary>
        /// Opacity is set to 0 in Initialize, but a WPF element with zero opacity still takes hit
        /// tests, so this path catches mouse input while only _path is seen.
        /// </summary>
        private Path _haloPath = new Path();
        
        private bool _IsFilled;
        
        private Path _path = new Path();
        private PathGeometry _pathGeometry = new PathGeometry();
        
        /// <summary>
        /// Holds the segments that follow the start point; each one contributes two control points
        /// and an end point to the curve.
        /// </summary>
        private PathSegmentList _pathSegmentList = new PathSegmentList();

        /// <summary>
        /// Becomes true once the PointCollection setter has attached the halo's mouse handlers, so
        /// later sets of that property skip attaching them again.
        /// </summary>
        private bool _eventsHandled;
        /// <summary>
        /// True from a left press on a movable curve until the release, or until a move event finds
        /// the left button no longer pressed.
        /// </summary>
        private bool _leftClickBegin;
        /// <summary>
        /// Latest pointer position on the canvas during a drag.
        /// </summary>
        private Point _puntofin;
        /// <summary>
        /// Pointer position at the previous drag step; each move event advances it so only the new
        /// distance is applied.
        /// </summary>
        private Point _puntoini;
        /// <summary>
        /// Pointer position at the left press, kept for the whole drag to compute the total shift
        /// passed to OnMoved.
        /// </summary>
        private Point _referencePoint;
        /// <summary>
        /// Set on a right press over the halo so that a release over it counts as a click.
        /// </summary>
        private bool _rightClickBegin;
        private Point _startPoint;


        /// <summary>
        /// Every constructor routes to Initialize; the constructors without points pass an empty
        /// collection, which has fewer than four points, so no curve geometry is built.
        /// </summary>
        public BezierEntity(Canvas inkCanvasParent, OpacityAndColors opacityAndColors, PointCollection points) :
            base(inkCanvasParent, opacityAndColors)
        {
            Initialize(points);
        }

        public BezierEntity(Canvas inkCanvasParent, OpacityAndColors opacityAndColors) :
            base(inkCanvasParent, opacityAndColors)
        {
            Initialize(new PointCollection());
        }

        public BezierEntity(Canvas inkCanvasParent, PointCollection points) :
            base(inkCanvasParent)
        {
            Initialize(points);
        }

        public BezierEntity(Canvas inkCanvasParent) :
            base(inkCanvasParent)
        {
            Initialize(new PointCollection());
        }

        public BezierEntity(OpacityAndColors opacityAndColors, PointCollection points) : base(opacityAndColors)
        {
            Initialize(points);
        }

        public BezierEntity(OpacityAndColors opacityAndColors) :
            base(opacityAndColors)
        {
            Initialize(new PointCollection());
        }

        public BezierEntity(PointCollection points)
        {
            Initialize(points);
        }

        public BezierEntity()
        {
            Initialize(new PointCollection());
        }

        #region Geometry Implementation

        public Geometry Geometry
        {
            get { return _pathGeometry; }
        }

        #endregion

        #region Filling Implementation

        public Color? AlternativeFillColor { get; set; }

        public Color FillColor
        {
            // Falls back to DefaultFillColor whenever no alternative color has been set.
            get { return AlternativeFillColor == null ? DefaultFillColor : AlternativeFillColor.Value; }
        }

        #endregion

        #region Name Implementation

        /// <summary>
        /// The fill brush is created when this is set, so a later change to AlternativeFillColor
        /// shows only after IsFilled is set again.
        /// </summary>
        public bool IsFilled
        {
            get { return _IsFilled; }
            set
            {
                _IsFilled = value;
                if (IsFilled)
                    _path.Fill = new SolidColorBrush(FillColor);
                else
                    _path.Fill = null;
            }
        }

        /// <summary>
        /// The base keeps the raw value, while both paths get a cleaned copy. For example, "PTV 1.5
        /// (ó)" becomes "PTV_1_5__o_". Accented capitals pass through unchanged, and any other
        /// character that is not a letter, digit or underscore becomes '_'.
        /// </summary>
        public override string Name
        {
            get { return base.Name; }
            set
            {
                base.Name = value;
                string name;
                if (value != null)
                {
                    name = value.Replace(' ', '_');
                    name = name.Replace('\'', '_');
                    name = name.Replace('(', '_');
                    name = name.Replace(')', '_');
                    name = name.Replace('á', 'a');
                    name = name.Replace('é', 'e');
                    name = name.Replace('í', 'i');
                    name = name.Replace('ó', 'o');
                    name = name.Replace('ú', 'u');
                    name = name.Replace(',', '_');
                    name = name.Replace('.', '_');
                    name = name.Replace('-', '_');
                    name = name.Replace('+', '_');
                    name = name.Replace(';', '_');
                    name = name.Replace('ñ', 'n');
                    name = name.Replace('=', '_');
                    name = name.Replace('*', 'x');
                    name = name.Replace('/', '_');
                    name = name.Replace('+', '_');
                    name = name.Replace('^', '_');
                    name = name.Replace('#', '_');
                    name = name.Replace('@', 'a');
                    name = name.Replace('|', '_');
                    name = System.Text.RegularExpressions.Regex.Replace(name, @"[^\w]", "_");
                }
                else
                {
                    // A null name reaches both paths as null.
                    name = null;
                }
                _path.Name = name;
                _haloPath.Name = name;
            }
        }

        #endregion

        #region Geometry and Segmentation

        public System.Collections.Generic.List<PathSegment> PathSegments
        {
            get { return _pathSegmentList.PathSegments; }
        }

        /// <summary>
        /// Flattens the curve into one start point followed by three points per segment, so two
        /// segments give seven points.
        /// </summary>
        public PointCollection PointCollection
        {
            get
            {
                var pc = new PointCollection();
                var points = new System.Collections.Generic.List<Point>();
                points.Add(StartPoint);
                foreach (PathSegment pathSegment in _pathSegmentList)
                {
                    points.Add(pathSegment.FirstControlPointPositionShift);
                    points.Add(pathSegment.SecondControlPointPositionShift);
                    points.Add(pathSegment.EndPoint);
                }
                pc.Points = points;
                return pc;
            }

            set
            {
                // Rebuilds from scratch: Clear drops the old geometry, then a new segment list
                // built from the collection's start point and tail feeds a fresh figure that both
                // paths share.
                Clear();
                StartPoint = value.StartPoint;
                _pathSegmentList = new PathSegmentList(
                    new PolyBezierSegment(value.Tail, true), StartPoint);
                _pathGeometry.Figures.Add(_pathSegmentList.PathFigure);
                _path.Data = _pathGeometry;
                _haloPath.Data = _pathGeometry;
                g = _path;
                // Styling is reset on every set: outline stroke, no fill, default opacity and
                // default thickness.
                _path.Stroke = new SolidColorBrush(DefaultOutlineColor);
                IsFilled = false;
                _path.Opacity = DefaultOpacity;

                Thickness = DefaultThickness;

                AttachHaloMouseHandlers();

                // Links or unlinks the halo according to the current IsLinked state, so the new
                // geometry is drawn only when the entity is linked.
                if (IsLinked)
                    Relink();
                else
                    Unlink();

                // Assigning IsVisible to itself runs its setter again with the current value after
                // the rebuild.
                IsVisible = IsVisible;
            }
        }

        public PolyBezierSegment PolyBezierSegment
        {
            // Builds a new segment from the current points on each read.
            get { return new PolyBezierSegment(PointCollection.Tail, true); }
            set
            {
                // Clear resets the start point to the origin, so it is saved first and restored
                // afterwards.
                Point reference = StartPoint;
                Clear();
                StartPoint = reference;
                _pathSegmentList.StartPoint = PointCollection.StartPoint;
                _pathSegmentList = new PathSegmentList(
                    value, PointCollection.StartPoint);
                _pathGeometry.Figures.Add(_pathSegmentList.PathFigure);
                _path.Data = _pathGeometry;
                _haloPath.Data = _pathGeometry;
            }
        }

        /// <summary>
        /// Copies the value into the segment list so the figure starts at the new point.
        /// </summary>
        public Point StartPoint
        {
            get { return _startPoint; }
            set
            {
                _startPoint = value;
                _pathSegmentList.StartPoint = StartPoint;
            }
        }

        public event EntityMouseButtonEventHandler MouseRightButtonClick;
        #endregion

        #region Others

        /// <summary>
        /// Leaves an empty figure at the origin in place of the curve. _path is null after Dispose,
        /// so a later Clear rebuilds only the fields.
        /// </summary>
        public void Clear()
        {
            _pathGeometry = new PathGeometry();
            _startPoint = new Point();
            _pathSegmentList = new PathSegmentList();
            _pathSegmentList.StartPoint = _startPoint;
            _pathGeometry.Figures.Add(_pathSegmentList.PathFigure);
            if (_path != null)
            {
                _path.Data = _pathGeometry;
                _haloPath.Data = _pathGeometry;
            }
        }

        /// <summary>
        /// Unlinks first, while the canvas and the halo are still referenced, and only then drops
        /// the references.
        /// </summary>
        public override void Dispose()
        {
            Unlink();
            Clear();
            _path = null;
            _haloPath = null;
            _pathSegmentList = null;
            _pathGeometry = null;
            base.Dispose();
        }

        /// <summary>
        /// Reports the click position relative to the visible path.
        /// </summary>
        protected  void OnRightButtonClick(MouseButtonEventArgs e)
        {
            var handler = MouseRightButtonClick;
            if (MouseRightButtonClick != null) MouseRightButtonClick(this, e.GetPosition(_path));
        }

        #endregion

        #region Event Handling on Mouse Events

        /// <summary>
        /// Collections with fewer than four points, which is less than a start point plus one full
        /// segment, leave the curve empty. Relink at the end adds the halo to the canvas when there
        /// is a parent.
        /// </summary>
        private void Initialize(PointCollection points)
        {
            IsMovable = true;
            if (!(points.Count < 4))
            {
                PointCollection = points;
            }
            _haloPath.Opacity = 0;
            _haloPath.StrokeThickness = DefaultHaloThickness;
            _haloPath.Stroke = new SolidColorBrush(DefaultOutlineColor);

            AttachHaloMouseHandlers();
            g = _path;
            Relink();
        }

        /// <summary>
        /// The halo takes the mouse handlers once; later calls leave them as they are.
        /// </summary>
        private void AttachHaloMouseHandlers()
        {
            if (!_eventsHandled)
            {
                _haloPath.MouseLeftButtonUp += Path_MouseLeftButtonUp;
                _haloPath.MouseLeftButtonDown += Path_MouseLeftButtonDown;
                _haloPath.MouseMove += Path_MouseMove;
                _haloPath.MouseRightButtonUp += Path_MouseRightButtonUp;
                _haloPath.MouseRightButtonDown += Path_MouseRightButtonDown;
                _eventsHandled = true;
            }
        }

        /// <summary>
        /// A curve that is not fixed is selected on press. A movable curve then starts a drag and
        /// captures the mouse to the halo, so moves and the release still arrive when the pointer
        /// leaves the halo's narrow stroke.
        /// </summary>
        private void Path_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            if (!IsFix)
            {
                Select();
                e.Handled = true;
            }

            if (!IsMovable) return;

            _leftClickBegin = true;
            _referencePoint = Mouse.GetPosition(InkCanvasParent);
            _puntoini = Mouse.GetPosition(InkCanvasParent);
            Mouse.Capture((Path)sender);
            e.Handled = true;
        }

        /// <summary>
        /// Applies the movement left over since the last move event and releases the capture. The
        /// shift passed to OnMoved is the press point minus the release point, so a press at
        /// (10,10) and a release at (30,25) report (-20,-15).
        /// </summary>
        private void Path_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            if (!IsMovable || !_leftClickBegin)
                return;
            Mouse.Capture(null);
            var referenceShift = new Point();
            _puntofin = Mouse.GetPosition(InkCanvasParent);
            double x = _puntofin.X - _puntoini.X;
            double y = _puntofin.Y - _puntoini.Y;
            Position = new Point(Position.X + x, Position.Y + y);
            referenceShift.X = _referencePoint.X - _puntofin.X;
            referenceShift.Y = _referencePoint.Y - _puntofin.Y;
            OnMoved(this, referenceShift);
            e.Handled = true;
            _leftClickBegin = false;
        }

        /// <summary>
        /// Moves the curve step by step: with _puntoini at (10,10) and the pointer at (14,13),
        /// Position grows by (4,3) and _puntoini becomes (14,13). A button found released here
        /// clears its flag even though no release event came.
        /// </summary>
        private void Path_MouseMove(object sender, MouseEventArgs e)
        {
            if (!IsMovable || (!_leftClickBegin && !_rightClickBegin))
                return;

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                _puntofin = Mouse.GetPosition(InkCanvasParent);
                double x = _puntofin.X - _puntoini.X;
                double y = _puntofin.Y - _puntoini.Y;
                Position = new Point(Position.X + x, Position.Y + y);
                _puntoini.X = _puntofin.X;
                _puntoini.Y = _puntofin.Y;
                e.Handled = true;
            }
            else
            {
                _leftClickBegin = false;
            }

            if (e.RightButton == MouseButtonState.Pressed)
            {
                e.Handled = true;
            }
            else
            {
                _rightClickBegin = false;
            }
        }

        /// <summary>
        /// Fixed curves ignore right presses.
        /// </summary>
        private void Path_MouseRightButtonDown(object sender, MouseEventArgs e)
        {
            if (IsFix)
                return;
            _rightClickBegin = true;
            e.Handled = true;
        }

        /// <summary>
        /// Raises the click only when the press began on this halo and the pointer is still
        /// directly over it at release; the flag is cleared in every case.
        /// </summary>
        private void Path_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsFix)
            {
                _rightClickBegin = false;
                return;
            }

            if (_rightClickBegin && Mouse.DirectlyOver == sender)
            {
                e.Handled = true;
                OnRightButtonClick(e);
            }
            _rightClickBegin = false;
        }

        #endregion

        #region Internal Geometry Management

        /// <summary>
        /// Inserts the new segment at the given index of the segment list.
        /// </summary>
        internal void AddSegement(Point newFirstShift, Point newSecondShift, Point endSegment, int segment)
        {
            _pathSegmentList.Insert(segment, new PathSegment(newFirstShift, newSecondShift, endSegment));
        }
        /// <summary>
        /// Removes the segment at the given index.
        /// </summary>
        internal void RemoveSegment(int segment)
        {
            _pathSegmentList.RemoveAt(segment);
        }

        #endregion

        #region Entity Virtual Properties Extended Implementation

        /// <summary>
        /// Moves the whole curve by the offset from the old position. Setting the same position
        /// does nothing. For example, going from (0,0) to (5,-2) moves a start point at (10,10) to
        /// (15,8) and shifts every control point and end point the same way.
        /// </summary>
        public override Point Position
        {
            get { return base.Position; }
            set
            {
                if (Position.X != value.X || Position.Y != value.Y)
                {
                    // The delta must be read before base.Position is assigned, because the getter
                    // returns the new value afterwards.
                    double deltaX = value.X - Position.X;
                    double deltaY = value.Y - Position.Y;
                    base.Position = value;
                    StartPoint = new Point(StartPoint.X + deltaX, StartPoint.Y + deltaY);
                    foreach (PathSegment segment in _pathSegmentList.PathSegments)
                    {
                        var newPoint = new Point(
                            segment.FirstControlPointPositionShift.X + deltaX,
                            segment.FirstControlPointPositionShift.Y + deltaY);
                        segment.FirstControlPointPositionShift = newPoint;
                        newPoint = new Point(
                            segment.SecondControlPointPositionShift.X + deltaX,
                            segment.SecondControlPointPositionShift.Y + deltaY);
                        segment.SecondControlPointPositionShift = newPoint;
                        newPoint = new Point(
                            segment.EndPoint.X + deltaX,
                            segment.EndPoint.Y + deltaY);
                        segment.EndPoint = newPoint;
                    }
                }
            }
        }

        public bool IsMovable { get; set; }

        /// <summary>
        /// The halo is null after Dispose, hence the check. An empty tooltip becomes null on the
        /// halo, so no empty popup is shown.
        /// </summary>
        public override string ToolTip
        {
            get { return base.ToolTip; }
            set
            {
                base.ToolTip = value;
                if (_haloPath != null)
                {
                    _haloPath.ToolTip = ToolTip == "" ? null : ToolTip;
                }
            }
        }

        #endregion

        #region Entity Virtual Methods Extended Implementation

        /// <summary>
        /// The halo is added only if it is not already a child, because WPF throws when the same
        /// element is added twice.
        /// </summary>
        public override void Relink()
        {
            base.Relink();
            if (InkCanvasParent != null && !InkCanvasParent.Children.Contains(_haloPath))
            {
                InkCanvasParent.Children.Add(_haloPath);
            }
        }

        /// <summary>
        /// Removes the halo from the canvas only if it is there.
        /// </summary>
        public override void Unlink()
        {
            base.Unlink();
            if (InkCanvasParent != null && InkCanvasParent.Children.Contains(_haloPath))
            {
                InkCanvasParent.Children.Remove(_haloPath);
            }
        }

        #endregion
    }
}

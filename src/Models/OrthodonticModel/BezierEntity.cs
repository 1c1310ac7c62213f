/*
 * Draws one or more cubic Bezier outlines on a WPF canvas and turns mouse input into selection,
 * dragging and right-click events. Control points arrive as flat point collections: a start point
 * followed by groups of three points. They are stored in PathSegmentList objects whose figures
 * feed one shared PathGeometry. Two Path elements draw that geometry: the visible outline and a
 * fully transparent, thicker halo. Only the halo carries the mouse handlers, so the clickable band
 * is wider than the drawn line. UpdateVisibility keeps scale, halo width, fill and canvas
 * membership in step, and Dispose detaches handlers and releases the segment lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Geometry = System.Windows.Media.Geometry;
using PointCollection = Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.PointCollection;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public class BezierEntity : LinedEntity
    {
        #region Private Variables
        /// <summary>
        /// Factor for the halo width; UpdateVisibility multiplies it by Thickness and RelativeScale
        /// and divides by Zoom.
        /// </summary>
        private const double DefaultHaloThickness = 10;
        private const double DefaultThickness = 0.25;

        /// <summary>
        /// Guards against subscribing the halo's mouse handlers more than once, which would
        /// otherwise run every handler twice per event.
        /// </summary>
        private bool _eventsHandled;
        private bool _isFilled;   
        /// <summary>
        /// Set when a left press starts on the halo; the move and release handlers act only while
        /// it is true.
        /// </summary>
        private bool _leftClickBegin;
        /// <summary>
        /// Pointer positions in InkCanvasParent coordinates; _puntoini is moved up to _puntofin
        /// after each drag step, so every step uses only the movement since the previous event.
        /// </summary>
        private Point _puntofin;
        private Point _puntoini;
        private Point _referencePoint;            
        private bool _rightClickBegin;
        private Point _startPoint;
        private Path _haloPath = new Path();
        private Path _path = new Path();
        private PathGeometry _pathGeometry = new PathGeometry();
        /// <summary>
        /// Starts with one empty list so that code indexing [0] (StartPoint, PathSegments, the
        /// point setters) works before any points are assigned.
        /// </summary>
        private List<PathSegmentList> _pathSegmentLists = new List<PathSegmentList> {new PathSegmentList()};
        /// <summary>
        /// Starts at 0, so the first UpdateVisibility pushes any nonzero RelativeScale to the
        /// segment lists.
        /// </summary>
        private double _previousScaleValue;

        #endregion

        #region Constructors
        /// <summary>
        /// All constructors end in Initialize; those without points pass an empty collection, which
        /// Initialize ignores because it holds fewer than four points.
        /// </summary>
        public BezierEntity(Canvas inkCanvasParent, OpacityAndColors opacityAndColors, PointCollection points)
            : base(inkCanvasParent, opacityAndColors)
        {
            Initialize(points);
        }

        public BezierEntity(Canvas inkCanvasParent, OpacityAndColors opacityAndColors) : base(inkCanvasParent, opacityAndColors)
        {
            Initialize(new PointCollection());
        }

        public BezierEntity(Canvas inkCanvasParent, PointCollection points) : base(inkCanvasParent)
        {
            Initialize(points);
        }

        public BezierEntity(Canvas inkCanvasParent) : base(inkCanvasParent)
        {
            Initialize(new PointCollection());
        }

        public BezierEntity(OpacityAndColors opacityAndColors, PointCollection points) : base(opacityAndColors)
        {
            Initialize(points);
        }

        public BezierEntity(OpacityAndColors opacityAndColors) : base(opacityAndColors)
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
        #endregion

        #region Public Properties
        /// <summary>
        /// Exposes the shared geometry that both the outline and the halo draw; Clear and the point
        /// setters may swap in a new instance, so callers should not keep an old reference.
        /// </summary>
        public Geometry Geometry { get { return _pathGeometry; } }
        public Color? AlternativeFillColor { get; set; }
        /// <summary>
        /// Falls back to DefaultFillColor while no AlternativeFillColor has been set.
        /// </summary>
        public Color FillColor { get { return AlternativeFillColor == null ? DefaultFillColor : AlternativeFillColor.Value; } }
        
        public bool IsFilled
        {
            get { return _isFilled; }
            set
            {
                _isFilled = value;             
                // Reapplies the fill at once; UpdateVisibility sets or removes the brush according
                // to this flag.
                UpdateVisibility();
            }
        }

        public override string Name
        {
            get { return base.Name; }
            // The base keeps the raw name, while both Path elements get a copy with spaces,
            // punctuation and operators turned into underscores and accented letters turned into
            // plain ones. For example "Arco (sup.)" becomes "Arco__sup__". A null name stays null.
            set
            {
                base.Name = value;
                var a = value != null ? value.Replace(' ', '_') : null;
                a = a != null ? a.Replace('\'', '_') : null;
                a = a != null ? a.Replace('(', '_') : null;
                a = a != null ? a.Replace(')', '_') : null;
                a = a != null ? a.Replace('á', 'a') : null;
                a = a != null ? a.Replace('é', 'e') : null;
                a = a != null ? a.Replace('í', 'i') : null;
                a = a != null ? a.Replace('ó', 'o') : null;
                a = a != null ? a.Replace('ú', 'u') : null;
                a = a != null ? a.Replace(',', '_') : null;
                a = a != null ? a.Replace('.', '_') : null;
                a = a != null ? a.Replace('-', '_') : null;
                a = a != null ? a.Replace('+', '_') : null;
                a = a != null ? a.Replace(';', '_') : null;
                a = a != null ? a.Replace('ñ', 'n') : null;
                a = a != null ? a.Replace('=', '_') : null;
                a = a != null ? a.Replace('*', 'x') : null;
                a = a != null ? a.Replace('/', '_') : null;
                a = a != null ? a.Replace('+', '_') : null;
                a = a != null ? a.Replace('^', '_') : null;
                a = a != null ? a.Replace('#', '_') : null;
                a = a != null ? a.Replace('@', 'a') : null;
                a = a != null ? a.Replace('|', '_') : null;
                a = a != null ? Regex.Replace(a, @"[^\w\p{Nl}\p{Mc}\p{Cf}]", "_") : null;
                _path.Name = a;
                _haloPath.Name = a;
            }
        }

        /// <summary>
        /// Only the first figure's segments are exposed; further figures created by
        /// SeveralPointCollection are not reachable here.
        /// </summary>
        public List<PathSegment> PathSegments { get { return _pathSegmentLists[0].PathSegments; } }

        public PointCollection PointCollection
        {
            get
            {
                // Returns null once the entity has been disposed.
                if (IsDiposed) return null;
                var returnValue = new PointCollection();
                var points = new List<Point>();
                // Flattens the first figure to a start point plus three points per segment (two
                // control points, then the end), so two segments yield seven points.
                points.Add(StartPoint);

                foreach (PathSegment segment in _pathSegmentLists[0])
                {
                    points.Add(segment.FirstControlPointPositionShift); //Punto de control 1
                    points.Add(segment.SecondControlPointPositionShift); //Punto de control 2
                    points.Add(segment.EndPoint); //Nuevo punto
                }                
                
                returnValue.Points = points;          
                return returnValue;
            }
            set
            {
                if (IsDiposed) return;
                try
                {
                    // Fewer than four points cannot form even one cubic segment, so the shape is
                    // emptied and the stroke, fill, opacity and thickness go back to their
                    // defaults.
                    if (value.GetPoints.Count < 4)
                    {
                        Clear();
                        bx = _path;
                        _path.Stroke = new SolidColorBrush(AlternativeOutlineColor ?? DefaultOutlineColor);
                        _path.Stroke.Freeze();
                        IsFilled = false;
                        _path.Opacity = DefaultOpacity;
                        Thickness = DefaultThickness;
                    }
                    else
                    {
                        StartPoint = value.StartPoint;
                        var restPoints = new List<Point>();
                        foreach (Point point in value.Tail)
                        {
                            restPoints.Add(point);
                        }
                        // When the existing first figure already has as many segments as the new
                        // tail holds triples, the points are written into the existing segments in
                        // place. For example, seven points give a tail of six, and six / 3 = 2
                        // matches a two-segment figure. The count uses integer division.
                        if (_pathGeometry != null && _pathGeometry.Figures != null && _pathGeometry.Figures.Count >= 1 && _pathSegmentLists.Count > 0 && _pathSegmentLists[0].Count > 0 
                            && _pathSegmentLists[0].Count == restPoints.Count / 3)
                        {
                            _pathSegmentLists[0].StartPoint = StartPoint;
                            int i = 0;
                            foreach (PathSegment pathSegment in _pathSegmentLists[0])
                            {
                                pathSegment.FirstControlPointPositionShift = restPoints[i++];
                                pathSegment.SecondControlPointPositionShift = restPoints[i++];
                                pathSegment.EndPoint = restPoints[i++];
                            }
                        }
                        else
                        {
                            // Otherwise the geometry is rebuilt. Clear supplies a fresh
                            // PathGeometry, and a single PolyBezierSegment built from the tail
                            // becomes the new first figure.
                            Clear();
                            StartPoint = value.StartPoint;
                            // The true argument is passed to the PolyBezierSegment constructor,
                            // whose second parameter is isStroked in WPF, so the new segment is
                            // drawn.
                            _pathSegmentLists[0] = new PathSegmentList(new PolyBezierSegment(restPoints, true), StartPoint, RelativeScale);
                            _pathGeometry.Figures.Add(_pathSegmentLists[0].PathFigure);
                            _path.Data = _pathGeometry;
                            _haloPath.Data = _pathGeometry;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Exceptions are logged together with the entity name and swallowed, so a
                    // failed assignment leaves the shape in whatever state it reached.
                    GenericLog<Commons.Log>.AddException(ex, "Se ha producido un error al asignar los puntos de control a la bezier: " + Name);
                }
            }
        }

        public List<PointCollection> SeveralPointCollection
        {
            get
            {
                var returnValue = new List<PointCollection>();
                // Builds one collection per figure that has segments, in the same
                // start-plus-triples layout as PointCollection. Each point passes through
                // ReducePoint, and only BezierSegment entries are read.
                foreach (PathFigure pathFigure in _pathGeometry.Figures)
                {
                    if (pathFigure.Segments.Any())
                    {
                        var auxPointCollection = new PointCollection();
                        var points = new List<Point>();
                        var auxPoint = pathFigure.StartPoint;
                        auxPoint = ReducePoint(auxPoint);
                        points.Add(auxPoint);
                        foreach (BezierSegment segment in pathFigure.Segments.OfType<BezierSegment>())
                        {
                            auxPoint = segment.Point1;
                            auxPoint = ReducePoint(auxPoint);
                            points.Add(auxPoint); //Punto de control 1
                            auxPoint = segment.Point2;
                            auxPoint = ReducePoint(auxPoint);
                            points.Add(auxPoint); //Punto de control 2
                            auxPoint = segment.Point3;
                            auxPoint = ReducePoint(auxPoint);
                            points.Add(auxPoint); //Nuevo punto
                        }
                        auxPointCollection.Points = points;
                        returnValue.Add(auxPointCollection);
                    }
                }         
                return returnValue;
            }
            set
            {
                try
                {
                    // Drops every existing figure and segment list before rebuilding; each input
                    // collection with at least four points becomes its own figure, in input order.
                    Clear();
                    bool firstPointCollection = false;
                    _pathGeometry.Figures.Clear();
                    _pathSegmentLists.Clear();
                    foreach (var pc in value)
                    {
                        if (pc.GetPoints.Count < 4)
                        {                            
                            // A collection with fewer than four points adds no figure; it only
                            // resets stroke, fill, opacity and thickness to their defaults.
                            bx = _path;
                            _path.Stroke = new SolidColorBrush(AlternativeOutlineColor ?? DefaultOutlineColor);
                            _path.Stroke.Freeze();
                            IsFilled = false;
                            _path.Opacity = DefaultOpacity;
                            Thickness = DefaultThickness;
                        }
                        else
                        {
                            Point startPoint = pc.StartPoint;
                            var restPoints = new List<Point>();
                            foreach (Point point in pc.Tail)
                            {
                                restPoints.Add(point);
                            }
                            var pathSegmentList = new PathSegmentList(new PolyBezierSegment(restPoints, true), startPoint, RelativeScale);
                            _pathSegmentLists.Add(pathSegmentList);
                            _pathGeometry.Figures.Add(pathSegmentList.PathFigure);
                            _path.Data = _pathGeometry;
                            _haloPath.Data = _pathGeometry;
                            // Only the first valid collection sets StartPoint, which also updates
                            // the start of list [0].
                            if (!firstPointCollection)
                            {
                                StartPoint = pc.StartPoint;
                                firstPointCollection = true;
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    GenericLog<Commons.Log>.AddException(ex, "Se ha producido un error al asignar listas de los puntos de control a la bezier: " + Name);
                }
            }
        }

        public Point StartPoint
        {
            get { return _startPoint; }
            set
            {
                // Stores the value and copies it to the first segment list only; other figures
                // keep their own start points.
                _startPoint = value;
                Point artificial = StartPoint;
                _pathSegmentLists[0].StartPoint = artificial;
            }
        }
        #endregion

        #region Events
        public event EntityMouseButtonEventHandler MouseRightButtonClick;
        #endregion

        #region Public Methods
        public void Clear()
        {
            // Detaches the old geometry from the outline, then installs a new empty PathGeometry
            // and a zero start point on every segment list. The segment lists themselves are kept.
            if (_path != null)
            {
                _path.Data = null;
            }
            _pathGeometry = new PathGeometry();
            _startPoint = new Point();
            bx = _path;
            foreach (PathSegmentList pathSegmentList in _pathSegmentLists)
            {
                pathSegmentList.StartPoint = _startPoint;
            }
            if (_path != null)
            {
                _path.Data = _pathGeometry;
                _haloPath.Data = _pathGeometry;
            }
        }
        #endregion

        #region Event Handling

        /// <summary>
        /// Raises MouseRightButtonClick with the click position relative to the outline, divided by
        /// RelativeScale. For example, (40, 20) at scale 2 is reported as (20, 10).
        /// </summary>
        protected void OnRightButtonClick(MouseButtonEventArgs e)
        {
            EntityMouseButtonEventHandler mouseButtonClick = MouseRightButtonClick;
            if (mouseButtonClick != null)
            {
                Point location = e.GetPosition(_path);
                location = new Point(location.X / RelativeScale, location.Y / RelativeScale);
                mouseButtonClick(this, location);
            }
        }
        #endregion Event Handling

        #region Private Methods

        private void Initialize(PointCollection points)
        {
            // Dragging is enabled by default. Points are applied only when a usable set of four or
            // more is given.
            IsMovable = true;
            if (points != null && points.Count >= 4)
            {
                PointCollection = points;
            }

            // The halo is invisible (opacity 0), but it has a stroke brush, so it still takes part
            // in hit testing and receives the mouse events.
            _haloPath.Opacity = 0;
            _haloPath.StrokeThickness = DefaultHaloThickness;
            _haloPath.Stroke = new SolidColorBrush(DefaultOutlineColor);
            _haloPath.Stroke.Freeze();
            if (!_eventsHandled)
            {
                _haloPath.PreviewMouseLeftButtonDown += Path_MouseLeftButtonDown;
                _haloPath.PreviewMouseRightButtonDown += Path_MouseRightButtonDown;
                _haloPath.MouseMove += Path_MouseMove;
                _haloPath.MouseLeftButtonUp += Path_MouseLeftButtonUp;
                _haloPath.MouseRightButtonUp += Path_MouseRightButtonUp;
                _eventsHandled = true;
            }
            bx = _path;            
            // The initial call sets the scale, the halo width and the fill, and links or unlinks
            // the halo according to IsVisible.
            UpdateVisibility();
        }

        private void Path_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            // Fixed or hidden shapes ignore the press. Otherwise the press is marked handled and
            // recorded even when the shape is not movable, so the release can still select it.
            if (!IsFix && IsVisible)
            {
                e.Handled = true;
                _leftClickBegin = true;
                // Check whether object is movable
                if (!IsMovable)
                {
                    return;
                }

                _referencePoint = Mouse.GetPosition(InkCanvasParent);
                _puntoini = Mouse.GetPosition(InkCanvasParent);
                
                // Capturing the mouse on the halo keeps move and release events coming while the
                // pointer leaves the thin band during a drag.
                Mouse.Capture(((Path)sender));
                e.Handled = true;
            }
        }

        private void Path_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            // Selection state is read before Select runs. A press on an unselected shape only
            // selects it; only a shape that was already selected reports OnMoved.
            bool wasSelected = IsSelected;
            if (_leftClickBegin)
            {
                Select();
            }

            // Check whether object is movable
            if (!IsMovable || !_leftClickBegin) return;

            Mouse.Capture(null);
            e.Handled = true;
            _leftClickBegin = false;
            if (!wasSelected) return;

            Point movementVector;
            
            movementVector = new Point();

            _puntofin = Mouse.GetPosition(InkCanvasParent);
            double movimientoX = _puntofin.X - _puntoini.X;
            double movimientoY = _puntofin.Y - _puntoini.Y;
            movementVector = ReducePoint(movementVector);

            OnMoved(this,movementVector);
        }

        private void Path_MouseMove(object sender, MouseEventArgs e)
        {
            // Check whether object is movable
            if (!IsMovable || !_leftClickBegin && !_rightClickBegin) return;
                      
            if (!IsSelected) return;

            if (e.LeftButton == MouseButtonState.Pressed)
            {
               
                // Each step adds the pointer delta since the last event, divided by RelativeScale,
                // to Position. For example, a 20-pixel move at scale 2 shifts Position by 10.
                // _puntoini then advances, so the delta is not counted twice.
                _puntofin = Mouse.GetPosition(InkCanvasParent);
                double movimientoX = _puntofin.X - _puntoini.X;
                double movimientoY = _puntofin.Y - _puntoini.Y;

                Position = new Point(Position.X + movimientoX / RelativeScale, Position.Y + movimientoY / RelativeScale);

                _puntoini.X = _puntofin.X;
                _puntoini.Y = _puntofin.Y;
                e.Handled = true;
            }
            else
            {
                // A left button released outside the captured element clears the flag here, ending
                // the drag.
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

        private void Path_MouseRightButtonDown(object sender, MouseEventArgs e)
        {
            // A right press counts only on a selected, non-fixed shape and not during a
            // left-button drag.
            if (IsFix || !IsSelected || e.LeftButton == MouseButtonState.Pressed) return;
            _rightClickBegin = true;
            e.Handled = true;
        }

        private void Path_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsFix)
            {
                _rightClickBegin = false;
                return;
            }
            // The right-click event fires only if the release happens over this same halo, so
            // dragging off before releasing cancels it. The flag is cleared in every case.
            if (_rightClickBegin && Mouse.DirectlyOver == sender)
            {
                Mouse.Capture(null);
                e.Handled = true;
                OnRightButtonClick(e);
            }
            _rightClickBegin = false;
        }
        #endregion Private Methods

        #region Segment Control
        internal void AddSegement(Point newFirstShift, Point newSecondShift, Point endSegment, int segment)
        {
            // Inserts a new segment at the given index of the first figure, using the current
            // RelativeScale.
            _pathSegmentLists[0].Insert(segment, new PathSegment(newFirstShift, newSecondShift, endSegment, RelativeScale));
        }

        internal void RemoveSegment(int segment)
        {
            // Removes the segment at the given index of the first figure.
            _pathSegmentLists[0].RemoveAt(segment);
        }
        #endregion

        #region KeepElementRelations

        public override Point Position
        {
            get { return base.Position; }
            set
            {
                // A new Position shifts the start point and every control and end point of every
                // figure by the same delta. For example, moving from (10,10) to (15,12) adds (5,2)
                // to each point. An unchanged value does nothing.
                if (Position.X != value.X || Position.Y != value.Y)
                {
                    var shift = new Point(value.X - Position.X, value.Y - Position.Y);
                    base.Position = value;
                    StartPoint = new Point(StartPoint.X + shift.X, StartPoint.Y + shift.Y);

                    Point auxPoint;

                    foreach (PathSegmentList l in _pathSegmentLists)
                    {
                        if (l != _pathSegmentLists[0])
                            l.StartPoint = new Point(l.StartPoint.X + shift.X, l.StartPoint.Y + shift.Y);
                        foreach (PathSegment segment in l.PathSegments)
                        {
                            auxPoint = new Point(segment.FirstControlPointPositionShift.X + shift.X,
                                segment.FirstControlPointPositionShift.Y + shift.Y);
                            segment.FirstControlPointPositionShift = auxPoint;
                            auxPoint = new Point(segment.SecondControlPointPositionShift.X + shift.X,
                                segment.SecondControlPointPositionShift.Y + shift.Y);
                            segment.SecondControlPointPositionShift = auxPoint;
                            auxPoint = new Point(segment.EndPoint.X + shift.X,
                                segment.EndPoint.Y + shift.Y);
                            segment.EndPoint = auxPoint;
                        }
                    }
                }
            }
        }
        #endregion Keep Element Relations

        #region Movable/Static
        /// <summary>
        ///   Gets or sets whether control is movable
        /// </summary>
        public bool IsMovable { get; set; }
        #endregion Movable/Static

        #region Control By Position

        internal override void Relink()
        {
            // Moves the halo off any other canvas, adds it to InkCanvasParent if it has no parent,
            // and puts it on Z-index 2 before the base relinks the rest.
            if (_haloPath != null && _haloPath.Parent != null && _haloPath.Parent != InkCanvasParent)
                (_haloPath.Parent as Canvas).Children.Remove(_haloPath);
            if (InkCanvasParent != null && _haloPath != null && _haloPath.Parent == null)
                InkCanvasParent.Children.Add(_haloPath);

            if (InkCanvasParent != null && _haloPath != null)
                _haloPath.SetValue(Canvas.ZIndexProperty, 2);

            base.Relink();
        }

        internal override void Unlink(bool isClearedInkCanvasParent)
        {
            // Removes the halo from whichever canvas currently holds it before the base unlink
            // runs.
            if (_haloPath != null && _haloPath.Parent != null)
            {
                (_haloPath.Parent as Canvas).Children.Remove(_haloPath);
            }            
            base.Unlink(isClearedInkCanvasParent);
        }
        #endregion

        #region Override abstract methods and base protected methods
        protected override void UpdateVisibility()
        {
            base.UpdateVisibility();
            // The scale is pushed to the segment lists only when it changed since the last call,
            // which avoids rewriting every segment on each visibility update.
            if (_previousScaleValue != RelativeScale)
            {
                _previousScaleValue = RelativeScale;
                foreach (PathSegmentList list in _pathSegmentLists)
                {
                    list.RelativeScale = RelativeScale;
                }
            }

            if (_haloPath != null)
            {
                // The halo width follows line thickness and scale and shrinks with zoom. For
                // example, Thickness 0.25, Zoom 2 and scale 1 give 0.25 * 10 / 2 * 1 = 1.25.
                _haloPath.StrokeThickness = Thickness * DefaultHaloThickness / Zoom * RelativeScale;
                // An empty tooltip becomes null so that no empty tooltip box appears.
                if (ToolTip == "")
                {
                    _haloPath.ToolTip = null;
                }
                else
                {
                    _haloPath.ToolTip = ToolTip;
                }                
            }

            // Visible shapes are attached to the canvas and hidden ones are removed from it, so
            // hidden shapes do not receive clicks.
            if (IsVisible)
            {
                Relink();
            }
            else
            {
                Unlink(false);
            }
            if (_path != null)
            {            
                if (IsFilled)
                {               
                    // A new brush is built on every update, so a changed AlternativeFillColor
                    // takes effect the next time UpdateVisibility runs.
                    _path.Fill = new SolidColorBrush(FillColor);
                }
                else
                {                   
                    _path.Fill = null;
                }
            }
        }
        #endregion
        #region Dispose

        public override void Dispose()
        {
            // The IsDiposed check makes repeated calls do nothing. The order is: unlink from the
            // canvas, detach the halo handlers, empty and drop the geometry, dispose and clear the
            // segment lists, run the base dispose, then drop both paths.
            if (!IsDiposed)
            {
                Unlink(true);
                _haloPath.PreviewMouseLeftButtonDown -= Path_MouseLeftButtonDown;
                _haloPath.PreviewMouseRightButtonDown -= Path_MouseRightButtonDown;
                _haloPath.MouseMove -= Path_MouseMove;
                _haloPath.MouseLeftButtonUp -= Path_MouseLeftButtonUp;
                _haloPath.MouseRightButtonUp -= Path_MouseRightButtonUp;
                _pathGeometry.Figures.Clear();
                _pathGeometry = null;

                foreach (PathSegmentList segmentList in _pathSegmentLists)
                {
                    segmentList.Dispose();
                }
                _pathSegmentLists.Clear();
                base.Dispose();
                _haloPath = null;
                _path = null;
            }
        }

        #endregion Dispose
    }
}

/*
 * Draws a point as a WPF ellipse centred on Position and lets the user drag it with the left mouse
 * button. Its size is divided by the zoom so it keeps the same on-screen size. Each move
 * re-centres the ellipse and, when a dependent line is set, moves that line's start or end. A
 * completed drag raises Moved with the total offset, and a right press and release on the ellipse
 * raises MouseRightButtonClick.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    public class PointEntity : FreeEntity
    {
        private const int DefaultPointStrokeThickness = 1;
        private const int DefaultPointSize = 1;
        private Color? _alternativeFillColor;
        private Color? _alternativeOulineColor;
        /// <summary>
        /// Line whose start point (when _isStart is true) or end point follows this point's
        /// Position.
        /// </summary>
        private LineEntity _dependentLine;
        private Ellipse _ellipse = new Ellipse();
        private bool _isStart;
        /// <summary>
        /// Set on a left press of a movable point and cleared on release; mouse moves only drag the
        /// point while it is set.
        /// </summary>
        private bool _leftClickBegin;
        private Point _puntofin;
        /// <summary>
        /// _puntoini holds the pointer position at the previous drag step and _puntofin the latest
        /// one; _referencePoint keeps the press position for the whole drag.
        /// </summary>
        private Point _puntoini;
        private Point _referencePoint;
        private bool _rightClickBegin;
        private double _size = 1;

        #region Constructors

        public PointEntity(Canvas inkCanvasParent)
            : base(inkCanvasParent)
        {
            Initialize(new Point(0, 0));
        }

        public PointEntity(Canvas inkCanvasParent, OpacityAndColors opacityAndColors)
            : base(inkCanvasParent, opacityAndColors)
        {
            Initialize(new Point(0, 0));
        }

        public PointEntity(OpacityAndColors opacityAndColors, Point position)
            : base(opacityAndColors)
        {
            Initialize(position);
        }

        public PointEntity(Point position)
        {
            Initialize(position);
        }

        public PointEntity(Canvas inkCanvasParent, OpacityAndColors opacityAndColors, Point position)
            : base(inkCanvasParent, opacityAndColors)
        {
            Initialize(position);
        }

        public PointEntity(Canvas inkCanvasParent, Point position)
            : base(inkCanvasParent)
        {
            Initialize(position);
        }

        #endregion

        public LineEntity DependentLine
        {
            set { _dependentLine = value; }
        }

        public bool IsStart
        {
            set { _isStart = value; }
        }

        public double Size
        {
            get { return _size; }
            // Width and height are Size divided by Zoom, so Size 10 at Zoom 2 gives 5 canvas
            // units. Reassigning Position then re-centres the ellipse for its new width.
            set
            {
                _size = value;
                _ellipse.Width = Size/Zoom;
                _ellipse.Height = Size/Zoom;
                Position = Position;
            }
        }

        public virtual Color FillColor
        {
            // The alternative colour wins when set; setting it back to null brings back the
            // default.
            get { return AlternativeFillColor ?? DefaultFillColor; }
        }

        public Color? AlternativeFillColor
        {
            get { return _alternativeFillColor; }
            set
            {
                _alternativeFillColor = value;
                Color color = FillColor;
                _ellipse.Fill = new SolidColorBrush(color);
            }
        }

        public virtual Color OutlineColor
        {
            get { return AlternativeOutlineColor ?? DefaultOutlineColor; }
        }

        public Color? AlternativeOutlineColor
        {
            get { return _alternativeOulineColor; }
            set
            {
                _alternativeOulineColor = value;
                Color color = OutlineColor;
                _ellipse.Stroke = new SolidColorBrush(color);
            }
        }

        public override Point Position
        {
            get { return base.Position; }
            set
            {
                // The base only receives real changes, but the ellipse is placed again and the
                // dependent line updated on every call, which Size relies on. Position (100,50)
                // with a width of 6 puts the ellipse's left edge at 97.
                if (Position.X != value.X || Position.Y != value.Y)
                {
                    base.Position = value;
                }
                Canvas.SetLeft(_ellipse, Position.X - _ellipse.Width/2);
                Canvas.SetTop(_ellipse, Position.Y - (_ellipse.Height/2));
                if (_dependentLine != null)
                {
                    if (_isStart)
                    {
                        _dependentLine.StartPoint = value;
                    }
                    else
                    {
                        _dependentLine.EndPoint = value;
                    }
                }
            }
        }

        public override Point Scalation
        {
            get { return base.Scalation; }
            set
            {
                base.Scalation = value;
                // Multiplies the current width and height. A later Size or Zoom change recomputes
                // them from Size and Zoom and drops this factor.
                _ellipse.Width = _ellipse.Width*Scalation.X;
                _ellipse.Height = _ellipse.Height*Scalation.Y;
            }
        }

        public override VisibilityType VisibilityType
        {
            get { return base.VisibilityType; }
            set
            {
                base.VisibilityType = value;
                switch (VisibilityType)
                {
                    case VisibilityType.Extended:
                    case VisibilityType.Default:
                    case VisibilityType.Reduced:

                        // All visibility types behave alike: a hidden point gets opacity 0, but
                        // its ellipse stays on the canvas.
                        if (IsVisible)
                        {
                            g.Opacity = Opacity;
                        }
                        else
                        {
                            g.Opacity = 0;
                        }

                        break;
                }
            }
        }

        public override double Zoom
        {
            get { return base.Zoom; }
            set
            {
                base.Zoom = value;
                Size = Size;
            }
        }

        public event EntityMouseButtonEventHandler MouseRightButtonClick;

        /// <summary>
        /// Reports the click position relative to the ellipse, not to the canvas.
        /// </summary>
        protected void OnRightButtonClick(MouseButtonEventArgs e)
        {
            EntityMouseButtonEventHandler handler = MouseRightButtonClick;
            if (MouseRightButtonClick != null) MouseRightButtonClick(this, e.GetPosition(g));
        }

        /// <summary>
        /// g is set to the ellipse first, because the Opacity, Size and Position setters
        /// below act on it. Relink runs last, once the ellipse is fully styled and placed.
        /// </summary>
        private void Initialize(Point position)
        {
            g = _ellipse;
            _ellipse.Tag = this;
            _ellipse.Stroke = new SolidColorBrush(DefaultOutlineColor);
            _ellipse.Fill = new SolidColorBrush(DefaultFillColor);
            Opacity = DefaultOpacity;
            _ellipse.ToolTip = ToolTip;
            _ellipse.MouseLeftButtonDown += Ellipse_MouseLeftButtonDown;
            _ellipse.MouseMove += Ellipse_MouseMove;
            _ellipse.MouseLeftButtonUp += Ellipse_MouseLeftButtonUp;
            _ellipse.MouseRightButtonUp += Ellipse_MouseRightButtonUp;
            _ellipse.MouseRightButtonDown += Ellipse_MouseRightButtonDown;
            Thickness = DefaultPointStrokeThickness;
            Size = DefaultPointSize;
            Position = position;
            Relink();
        }

        private void Ellipse_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            // Capturing the mouse keeps MouseMove and the button release arriving at this ellipse
            // even when the pointer leaves it. A fixed point leaves the event unhandled so it
            // keeps routing to parent elements.
            if (!IsFix)
            {
                Mouse.Capture((Ellipse) sender);
                e.Handled = true;
                Select();
                _referencePoint = Mouse.GetPosition(InkCanvasParent);
                _puntoini = Mouse.GetPosition(InkCanvasParent);
                _leftClickBegin = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        private void Ellipse_MouseMove(object sender, MouseEventArgs e)
        {
            if (!IsFix && _leftClickBegin)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    _puntofin = Mouse.GetPosition(InkCanvasParent);
                    // Each step adds the pointer movement since the last step: last (10,10), now
                    // (13,8) and Position (100,50) give (103,48). The last position is then moved
                    // forward so no step is counted twice.
                    var puntoDestino = new Point(-_puntoini.X + _puntofin.X + Position.X, -_puntoini.Y + _puntofin.Y + Position.Y);
                    Position = puntoDestino;
                    _puntoini.X = _puntofin.X;
                    _puntoini.Y = _puntofin.Y;
                    e.Handled = true;
                }
            }
        }

        private void Ellipse_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            if (!IsFix && _leftClickBegin)
            {
                Mouse.Capture(null);
                var amount = new Point();
                _puntofin = Mouse.GetPosition(InkCanvasParent);
                var puntoDestino = new Point(-_puntoini.X + _puntofin.X + Position.X, -_puntoini.Y + _puntofin.Y + Position.Y);
                Position = puntoDestino;
                // Moved receives the press point minus the release point, so pressing at (50,40)
                // and releasing at (60,40) reports (-10,0).
                amount.X = _referencePoint.X - _puntofin.X;
                amount.Y = _referencePoint.Y - _puntofin.Y;
                OnMoved(this, amount);
                e.Handled = true;
            }
            // Cleared on every release, fixed points included, so a later move without a new press
            // does not drag.
            _leftClickBegin = false;
        }

        private void Ellipse_MouseRightButtonDown(object sender, MouseEventArgs e)
        {
            _rightClickBegin = true;
            e.Handled = true;
        }

        private void Ellipse_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A right click counts only when both the press and the release happen on this
            // ellipse.
            if (_rightClickBegin && Mouse.DirectlyOver == sender)
            {
                e.Handled = true;
                OnRightButtonClick(e);
            }
            _rightClickBegin = false;
        }

        /// <summary>
        /// Unlinks before dropping the ellipse reference and passing on to the base Dispose.
        /// </summary>
        public override void Dispose()
        {
            Unlink();
            _ellipse = null;
            base.Dispose();
        }
    }
}

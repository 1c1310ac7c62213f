/*
 * Represents a landmark point as a small ellipse on the canvas that the user can drag with the
 * left mouse button and right-click. Model positions are kept unscaled. The ellipse is sized from
 * Size and Zoom and recentred on the scaled position whenever visibility, size or position
 * changes. Dragging captures the mouse, converts each mouse movement from canvas pixels back to
 * model units, and reports the step through OnMoving and the total through OnMoved. A right click
 * raises MouseRightButtonClick with the click position, and Dispose detaches every mouse handler
 * attached in Initialize.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
#pragma warning disable 67
namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public class PointEntity : FreeEntity
	{
        
		#region event EntityMouseButtonEventHandler MouseRightButtonClick;
		public event EntityMouseButtonEventHandler MouseRightButtonClick;
        /// <summary>
        /// The click position is taken relative to the element in bx and passed through ReducePoint
        /// before listeners receive it; nothing is raised when there are no subscribers.
        /// </summary>
        protected void OnRightButtonClick(MouseButtonEventArgs e)
		{
			EntityMouseButtonEventHandler moveHandler = MouseRightButtonClick;
            if (MouseRightButtonClick != null)
            {
                Point position = e.GetPosition(this.bx);
                position = this.ReducePoint(position);
				MouseRightButtonClick(this, position);
            }
		}
		#endregion
        
        private const int DefaultPointStrokeThickness = 1;
        private const int DefaultPointSize = 1;

        private readonly Ellipse _ellipse = new Ellipse();
        private double _size=DefaultPointSize;

        public PointEntity(Canvas inkCanvasParent)
            : base(inkCanvasParent)
        {
            this.Initialize(new Point(0, 0));
        }
        public PointEntity(Canvas inkCanvasParent, OpacityAndColors opacityAndColors)
            : base(inkCanvasParent, opacityAndColors)
        {
            this.Initialize(new Point(0, 0));
        }
        public PointEntity(OpacityAndColors opacityAndColors, Point position)
            : base(opacityAndColors)
        {
            this.Initialize(position);
        }
        public PointEntity(Point position) { this.Initialize(position); }
        public PointEntity(Canvas inkCanvasParent, OpacityAndColors opacityAndColors, Point position)
            : base(inkCanvasParent, opacityAndColors)
        {
            this.Initialize(position);
        }
        public PointEntity(Canvas inkCanvasParent, Point position)
            : base(inkCanvasParent)
        {
            this.Initialize(position);
        }

        public double Size
        {
            get { return _size; }
            set
            {
                // Redraws only when the value actually changes; UpdateVisibility recomputes the
                // ellipse diameter from it.
                if (_size != value)
                {
                    _size = value;
                    this.UpdateVisibility();
            }
        }
        }

		#region FillColor
        public virtual Color FillColor
		{
			get
			{
                // A null AlternativeFillColor falls back to DefaultFillColor.
                return  AlternativeFillColor ?? this.DefaultFillColor;
			}
		}
        Color? _alternativeFillColor;
        public Color? AlternativeFillColor
		{
            get { return _alternativeFillColor; }
            set
            {
                // A new brush is created on every assignment, so a null value restores the default
                // fill.
                _alternativeFillColor = value;
                this._ellipse.Fill = new SolidColorBrush(FillColor);
            }
		}
		#endregion;

        public override Point Position
        {
            get
            {
                return base.Position;
            }
            set
            {
              // The ellipse moves only when the position really changes. Its left and top are
              // offset by half its size so it stays centred, e.g. scaled position (20,40) with
              // width 5 gives Left 17.5 and Top 37.5.
              if (Position.X != value.X || Position.Y != value.Y)
              {
                  base.Position = value;
                  Point position = IncreasePoint(Position);
                  Canvas.SetLeft(this._ellipse, position.X - this._ellipse.Width / 2);
                  Canvas.SetTop(this._ellipse, position.Y - this._ellipse.Height / 2);
              }
                
            }
        }
         
        private void Initialize(Point position)
        {
            // bx is set first because UpdateVisibility works on the ellipse only while bx is set;
            // Tag lets code holding the ellipse find this entity.
            this.bx = _ellipse;
            this._ellipse.Tag = this;
            // These brushes are frozen; later colour changes replace them with new brushes instead
            // of changing them in place.
            this._ellipse.Stroke =new SolidColorBrush(OutlineColor);
            this._ellipse.Stroke.Freeze();
            this._ellipse.Fill = new SolidColorBrush(FillColor);
            this._ellipse.Fill.Freeze();
            this.Opacity = DefaultOpacity;
            this._ellipse.ToolTip = this.ToolTip;
            this._ellipse.MouseLeftButtonDown += new MouseButtonEventHandler(Ellipse_MouseLeftButtonDown);
            this._ellipse.MouseMove += new MouseEventHandler(Ellipse_MouseMove);
            this._ellipse.MouseLeftButtonUp += new MouseButtonEventHandler(Ellipse_MouseLeftButtonUp);
            this._ellipse.MouseRightButtonUp += new MouseButtonEventHandler(Ellipse_MouseRightButtonUp);
            this._ellipse.MouseRightButtonDown += new MouseButtonEventHandler(Ellipse_MouseRightButtonDown);
            this.Thickness = DefaultPointStrokeThickness;
            this.Size = DefaultPointSize;
            this.Position = position;
            this.Relink();
            // Z-index 1 keeps points above lines, which LineEntity places at -1, so a point lying
            // on a line is hit first.
            Canvas.SetZIndex(this._ellipse, 1);
        }

        bool _leftClickBegin = false;

        Point _puntoini, _puntofin, _referencePoint;
        private void Ellipse_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            // Fixed or hidden points leave the event unhandled so it can reach elements below.
            // Capturing the mouse keeps move and up events coming to this ellipse even after the
            // pointer leaves it during a fast drag.
            if (!IsFix && IsVisible)
            {
                Mouse.Capture((Ellipse)sender);
                e.Handled = true;
                this.Select();
                // _referencePoint keeps the drag's start for the total reported on release, while
                // _puntoini is advanced on every move.
                this._referencePoint = Mouse.GetPosition(this.InkCanvasParent);
                this._puntoini = Mouse.GetPosition(this.InkCanvasParent);
                this._leftClickBegin = true;
            }
            else
                e.Handled = false;
        }
        #region Ellipse_MouseMove
        private void Ellipse_MouseMove(object sender, MouseEventArgs e)
        {
            if (!IsFix)
            {
                if (this._leftClickBegin)
                {
                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        Point lastPosition;
                        this._puntofin = Mouse.GetPosition(this.InkCanvasParent);
                        // The new model position is Position plus the mouse step divided by the
                        // scale. For example, with scale 2, Position (10,10) and a step from
                        // (20,20) to (26,24), the result is (13,12) and OnMoving receives (3,2).
                        Point dBuscada = new Point(
                              -_puntoini.X + this._puntofin.X + (this.Position.X * RelativeScale),
                              -_puntoini.Y + this._puntofin.Y + (this.Position.Y * RelativeScale));
                        dBuscada.X /= RelativeScale; dBuscada.Y /= RelativeScale;

                        lastPosition = new Point(
                            dBuscada.X - this.Position.X,
                            dBuscada.Y - this.Position.Y);
                        
                        this.Position = dBuscada;

                        // Advancing the start point makes each move event apply only the movement
                        // since the previous one.
                        this._puntoini.X = this._puntofin.X;
                        this._puntoini.Y = this._puntofin.Y;

                        
                        OnMoving(this, lastPosition);
                        e.Handled = true;
                    }
                }
            }
        }
        #endregion
        #region Ellipse_MouseLeftButtonUp
        private void Ellipse_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            if (!IsFix)
            {
                // The release applies the last step the same way. It then reports the displacement
                // from drag start to release point in model units, as start minus end: a drag from
                // (20,20) to (26,24) at scale 2 reports (-3,-2).
                if (this._leftClickBegin)
                {
                    _puntofin = Mouse.GetPosition(this.InkCanvasParent);
                    Point dBuscada = new Point(
                                          -_puntoini.X + this._puntofin.X + (this.Position.X * RelativeScale),
                                          -_puntoini.Y + this._puntofin.Y + (this.Position.Y * RelativeScale));
                    dBuscada.X /= RelativeScale; dBuscada.Y /= RelativeScale;
                    this.Position = dBuscada;

                    Point lastPosition = new Point(
                        (this._referencePoint.X - this._puntofin.X) / RelativeScale,
                        (this._referencePoint.Y - this._puntofin.Y) / RelativeScale);
                    OnMoved(this, lastPosition);
                    e.Handled = true;
                }
            }
            // Capture and the drag flag are reset on every release, even for fixed points.
            Mouse.Capture(null, CaptureMode.None);
            this._leftClickBegin = false;
        }
        #endregion
        #region Ellipse_MouseRightButtonDown
        bool _rightClickBegin = false;
        private void Ellipse_MouseRightButtonDown(object sender, MouseEventArgs e)
        {
            if (!IsFix && IsVisible)
            {
                // A right press while the left button is down is ignored and will not produce a
                // click.
                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    this._rightClickBegin = true;
                    e.Handled = true;
                }
            }
        }
        #endregion
        #region Ellipse_MouseRightButtonUp
        private void Ellipse_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The click fires only if the press started on this ellipse and the pointer is still
            // directly over it; the flag is cleared either way.
            if (this._rightClickBegin)
                if (Mouse.DirectlyOver == sender)
                {
                    e.Handled = true;
                    this.OnRightButtonClick(e);
                    Mouse.Capture(null, CaptureMode.None);
                }

            this._rightClickBegin = false;
        }
        #endregion

        public void ActivateHitTest()
        {
            if (this.bx != null)
            {
                this.bx.IsHitTestVisible = true;
            }
        }
        public override void UnSelect()
        {
            // Colours and opacity are restored only for a point that was selected.
            if (this.IsSelected)
            {
                base.UnSelect();
                this._ellipse.Stroke = new SolidColorBrush(OutlineColor);
                this._ellipse.Fill = new SolidColorBrush(FillColor);
                this.Opacity = DefaultOpacity;
            }
        }

        #region miembros de caudros de edicion
        protected override void UpdateVisibility()
        {
            base.UpdateVisibility();

            if (this.bx != null)
            {
                // For the visible kinds, a hidden point gets opacity 0 rather than being removed,
                // so it keeps its place on the canvas.
                switch (this.VisibilityType)
                {
                    case VisibilityType.visible:
                    case VisibilityType.selectId:
                    case VisibilityType.measureId:
                        {
                            if (this.IsVisible)
                            {
                                this.bx.Opacity = this.Opacity;
                            }
                            else
                            {
                                this.bx.Opacity = 0;
                            }
                            break;
                        }
                    default: break;
                }
                // The diameter is Size * 5 / Zoom, e.g. Size 1 at Zoom 2 gives 2.5. The ellipse is
                // then recentred because its width changed.
                this._ellipse.Width = this.Size * 5 / Zoom;
                this._ellipse.Height = this._ellipse.Width;
                Point auxPosition = IncreasePoint(Position);
                Canvas.SetLeft(this._ellipse, auxPosition.X - this._ellipse.Width / 2);
                Canvas.SetTop(this._ellipse, auxPosition.Y - this._ellipse.Height / 2);
            }
        }
        #endregion

        #region dispose
        public override void Dispose()
        {
            // Removing with a new delegate works because delegates compare equal when they wrap
            // the same method on the same instance.
            this.Unlink(true);
            //Dereferenciación
            this._ellipse.MouseLeftButtonDown-=new MouseButtonEventHandler(Ellipse_MouseLeftButtonDown);
            this._ellipse.MouseMove -= new MouseEventHandler(Ellipse_MouseMove);
            this._ellipse.MouseLeftButtonUp -= new MouseButtonEventHandler(Ellipse_MouseLeftButtonUp);
            this._ellipse.MouseRightButtonUp -= new MouseButtonEventHandler(Ellipse_MouseRightButtonUp);
            this._ellipse.MouseRightButtonDown-=new MouseButtonEventHandler(Ellipse_MouseRightButtonDown);
            base.Dispose();
        }
        #endregion
    }

#pragma warning restore 67
}

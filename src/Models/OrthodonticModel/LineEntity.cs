/*
 * Shows a straight line between two model points, PointA and PointB, by writing their scaled
 * coordinates into a LineWithArrowCaps shape. Both endpoints are dependency properties whose
 * change callbacks multiply the new value by RelativeScale and push it onto the shape. The same
 * update runs again when visibility or the parent canvas changes, so the line follows the zoom.
 * Moving the line through Position shifts both endpoints by one offset, and the arrow flags are
 * forwarded to the shape, which redraws itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
	public class LineEntity:LinedEntity
	{
        public const double DefaultLineThickness = 1;
		
		#region PointAProperty
        public static readonly DependencyProperty PointAProperty = DependencyProperty.Register(
			"PointA",
			typeof(Point),
			typeof(LineEntity),
			new PropertyMetadata(new Point(), onChanged_PointAProperty));

        public virtual Point PointA
		{
			get { return (Point)GetValue(PointAProperty); }
			set { SetValue(PointAProperty, value); }
		}

		public static void onChanged_PointAProperty(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			LineEntity myLine = (LineEntity)sender;
			myLine.UpdatePointA();
		}
        /// <summary>
        /// A NaN coordinate is skipped, so the shape keeps the start coordinate it already had on
        /// that axis. An end whose coordinate is NaN follows the start on that axis, as in
        /// UpdatePointB.
        /// </summary>
        protected virtual void UpdatePointA()
		{
			if (!double.IsNaN(PointA.X))
			{
				_line.X1 = PointA.X * RelativeScale;
			}
			if (!double.IsNaN(PointA.Y))
			{
				_line.Y1 = PointA.Y * RelativeScale;
			}
			if (double.IsNaN(PointB.X))
			{
				_line.X2 = _line.X1;
			}
			if (double.IsNaN(PointB.Y))
			{
				_line.Y2 = _line.Y1;
			}
		}
        #endregion

		#region PointBProperty
        public static readonly DependencyProperty PointBProperty = DependencyProperty.Register(
			"PointB",
			typeof(Point),
			typeof(LineEntity),
			new PropertyMetadata(new Point(), onChanged_PointBProperty));

        public virtual Point PointB
		{
			get { return (Point)GetValue(PointBProperty); }
			set { SetValue(PointBProperty, value); }
		}

		public static void onChanged_PointBProperty(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			LineEntity myLine = (LineEntity)sender;
			myLine.UpdatePointB();
		}
        /// <summary>
        /// A NaN coordinate on B falls back to A's screen coordinate for that axis, so an undefined
        /// X draws a vertical line from A. UpdatePointA must therefore run first for the fallback
        /// to use the current start.
        /// </summary>
        protected virtual void UpdatePointB()
		{
			_line.X2 = double.IsNaN(PointB.X) ? _line.X1 : PointB.X * RelativeScale;
			_line.Y2 = double.IsNaN(PointB.Y) ? _line.Y1 : PointB.Y * RelativeScale;
		}
        #endregion
		
		protected LineWithArrowCaps _line = new LineWithArrowCaps();

        public LineEntity(Line line)
		{
            this.Initialize(line);
		}
        public LineEntity(Line line, OpacityAndColors opacityAndColors)
            : base(opacityAndColors)
		{
            this.Initialize(line);
		}
        public LineEntity(Canvas inkCanvasParent, Line line)
            : base(inkCanvasParent)
		{
            this.Initialize(line);
		}
        public LineEntity(Canvas inkCanvasParent, Line line, OpacityAndColors opacityAndColors)
            : base(inkCanvasParent, opacityAndColors)
		{
            this.Initialize(line);
		}

        #region common stuff

        public override Point Position
        {
            get
            {
                return PointA;
            }
            // Position is PointA, and B is moved by the same offset so the line keeps its length
            // and direction. For example, A (10,10), B (20,30) and a new Position (15,10) give B
            // (25,30). The offset is computed before either endpoint changes.
            set
            {
                if (Position.X != value.X || Position.Y != value.Y)
                {
                    Point shiftB = new Point();
                    shiftB.X = value.X - PointA.X + PointB.X;
                    shiftB.Y = value.Y - PointA.Y + PointB.Y;
                    this.PointB = shiftB;
                    this.PointA = value;
                    base.Position = value;
                }
            }
        }

        
        protected override void UpdateVisibility()
        {
            base.UpdateVisibility();

            // Endpoints are recomputed here because the scale may have changed. For the visible
            // kinds, the shape is then relinked or unlinked according to IsVisible.
            if (this.bx != null)
            {
                UpdatePointA();
                UpdatePointB();

                switch (this.VisibilityType)
                {
                    case VisibilityType.visible:
                    case VisibilityType.selectId:
                    case VisibilityType.measureId:
                        {
                            if (this.IsVisible)
                            {
                                Relink();
                            }
                            else
                            {
                                Unlink(false);
                            }
                            break;
                        }
                    default: break;
                }
            }
        }

        private void Initialize(Line line)
        {
            // bx is assigned first because UpdateVisibility below refreshes the endpoints only
            // while bx is set.
            this.bx = _line;
            this.PointA = line.PointA;
            this.PointB = line.PointB;
            this.AlternativeOutlineColor = DefaultOutlineColor;
            this.Thickness = DefaultLineThickness;
            this.Relink();
            // Z-index -1 draws the line beneath elements at the default layer, and beneath points,
            // which PointEntity places at 1.
            Canvas.SetZIndex(this.bx, -1);
            UpdateVisibility();
        }        

        public override void Dispose()
        {
            // Bindings on the endpoints are cleared before base disposal so a bound source can no
            // longer push values into the disposed line.
            BindingOperations.ClearBinding(this, LineEntity.PointAProperty);
            BindingOperations.ClearBinding(this, LineEntity.PointBProperty);
            BindingOperations.ClearAllBindings(this);
            base.Dispose();
        }
        bool _isArrowed = false;
        public bool IsArrowed
        {
            get { return _isArrowed; }
            set
            {
                this._line.IsArrowed = value;
                _isArrowed = value;
            }
        }
        bool _isDirected = false;
        public bool IsDirected
        {
            get { return _isDirected; }
            set
            {
                _line.IsDirected = value;
                _isDirected = value;
            }
        }
        public override Canvas InkCanvasParent
        {
            get { return base.InkCanvasParent; }
            // After reparenting, both endpoints are recomputed from the current scale.
            set
            {
                base.InkCanvasParent = value;
                UpdatePointA();
                UpdatePointB();
            }
        }
        #endregion



    }
}

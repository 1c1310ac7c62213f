/*
 * Provides the base model for every item placed on the editor canvas: a position, parent,
 * selection, link and visibility state, plus two bindable dependency properties, Zoom and IsFix.
 * Every change to a visible property funnels into the abstract UpdateVisibility, which subclasses
 * use to redraw. Moved, Moving and Selected each hold a single subscriber. _movementSender records
 * which neighbour started a move so parents and children do not echo it back. Static helpers build
 * perpendicular and extended lines, and the scale of the nearest NavigationControl converts points
 * between screen size and model size.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public abstract class Entity : OrthodonticElement, IDisposable
    {
        private Point _position;
        /// <summary>
        /// Entity that follows this one's moves; FreeEntity shifts it by each move's delta.
        /// </summary>
        public Entity Parent;
        /// <summary>
        /// Static, so it switches dependent redraws for every entity at once. ControlPointEntity
        /// reads it to decide whether to redraw its parent structure.
        /// </summary>
        public static bool CalculateDependants = true;
        private bool _addedHandlerMoved;
        private bool _addedHandlerMoving;
        private bool _addedHandlerSelected;
        private bool _isLinked;
        private bool _isSelected;
        /// <summary>
        /// The entity that started the move now being applied; setters skip pushing the change back
        /// to it. FreeEntity's Position setter clears it after each call.
        /// </summary>
        internal Entity _movementSender;
        private string _toolTip;
        private VisibilityType _visibilityType;

        #region Constructors

        public Entity() : base(null)
        {
            
        }

        protected Entity(System.Windows.Controls.Canvas inkCanvasParent) : base(null)
        {
            // In subclasses this runs the overridden InkCanvasParent setter before the subclass
            // constructor body has run, so the shapes that body creates do not exist yet.
            InkCanvasParent = inkCanvasParent;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Called after nearly every state change. Implementations must cope with shapes that are
        /// still null.
        /// </summary>
        protected abstract void UpdateVisibility();

        #endregion

        #region Events

        private event MovedHandler _moved;
        private event MovedHandler _moving;
        private event SelectedHandler _selected;

        //Evento que se lanza cuando se ha movido la entidad y la entidad es la que lanza el evento.
        public event MovedHandler Moved
        {
            // Each of these events holds at most one subscriber: a second add drops the first, and
            // remove clears the event whatever handler is passed. For example, subscribing a
            // ControlPointEntity to a shape replaces any earlier listener on that shape.
            add
            {
                if (!_addedHandlerMoved)
                {
                    _moved += value;
                    _addedHandlerMoved = true;
                }
                else
                {
                    _moved = null;
                    _moved += value;
                }
            }
            remove
            {
                if (_addedHandlerMoved)
                {
                    _moved -= value;
                    _moved = null;
                    _addedHandlerMoved = false;
                }
            }
        }

        //Evento que se lanza cuando se esta moviendo la entidad y la entidad es la que lanza el evento.
        public event MovedHandler Moving
        {
            add
            {
                if (!_addedHandlerMoving)
                {
                    _moving += value;
                    _addedHandlerMoving = true;
                }
                else
                {
                    _moving = null;
                    _moving += value;
                }
            }
            remove
            {
                if (_addedHandlerMoving)
                {
                    _moving -= value;
                    _moving = null;
                    _addedHandlerMoving = false;
                }
            }
        }

        public event SelectedHandler Selected
        {
            add
            {
                if (!_addedHandlerSelected)
                {
                    _selected += value;
                    _addedHandlerSelected = true;
                }
                else
                {
                    _selected = null;
                    _selected += value;
                }
            }
            remove
            {
                if (_addedHandlerSelected)
                {
                    _selected -= value;
                    _selected = null;
                    _addedHandlerSelected = false;
                }
            }
        }

        protected void OnMoved(Entity sender, Point distance)
        {
            // The caller supplies the sender, which lets ControlPointEntity report its shapes'
            // moves as its own.
            if (_moved != null)_moved(sender, distance);
        }

        protected void OnMoving(Entity sender, Point distance)
        {
            if (_moving != null)_moving(sender, distance);
        }

        protected void OnSelect()
        {
            if (_selected != null) _selected(this);
        }

        #endregion

        #region Propiedades

        public virtual Point Position
        {
            // Plain storage here; the subclass overrides add the propagation to parents and child
            // shapes.
            get { return _position; }
            set { _position = value; }
        }

        #region Zoom

        public double Zoom
        {
            get { return (double) GetValue(ZoomProperty); }

            set { SetValue(ZoomProperty, value); }
        }

        public virtual bool IsFix
        {
            get { return (bool) GetValue(IsFixProperty); }
            set
            {
                // Fixing deselects the entity before the value is stored, and visibility is then
                // refreshed so subclasses can redraw the fixed state. An unchanged value is not
                // stored again, so the call from the change callback keeps a binding in place.
                if (value)
                    UnSelect();

                if ((bool) GetValue(IsFixProperty) != value)
                    SetValue(IsFixProperty, value);
                UpdateVisibility();
            }
        }

        public static void onChanged_ZoomProperty(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs when Zoom changes, including through a binding. Entities whose IsDiposed is set
            // are skipped so no redraw runs after disposal.
            var entity = (Entity) sender;
            if (e.NewValue != e.OldValue)
            {
                if (!entity.IsDiposed)
                {
                    entity.UpdateVisibility();
                }
            }
        }

        /// <summary>
        /// Changes made through a binding do not pass through the CLR setter, so this callback
        /// calls the setter to deselect the entity and refresh its visibility.
        /// </summary>
        public static void onChanged_IsFixProperty(DependencyObject sender,
                                                   DependencyPropertyChangedEventArgs e)
        {
            ((Entity) sender).IsFix = (bool) e.NewValue;
            if ((bool) e.NewValue)
            {
                ((Entity) sender).UnSelect();
            }
        }

        #endregion

        /// <summary>
        /// Entities start visible and fully opaque.
        /// </summary>
        protected bool _isVisible = true;
        private double _opacity = 1;
        private double _zoom = 1;

        public double Opacity
        {
            get { return _opacity; }
            set
            {
                // Opacity, VisibilityType, IsVisible and ToolTip only trigger a refresh when the
                // value actually changes.
                if (_opacity != value)
                {
                    _opacity = value;
                    UpdateVisibility();
                }
            }
        }

        public VisibilityType VisibilityType
        {
            get { return _visibilityType; }
            set
            {
                if (_visibilityType != value)
                {
                    _visibilityType = value;
                    UpdateVisibility();
                }
            }
        }

        /// <summary>
        /// The default zoom is 1, and onChanged_ZoomProperty refreshes visibility so stroke widths
        /// follow the zoom.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register("Zoom", typeof (double), typeof (Entity),
                                        new PropertyMetadata((double) 1, onChanged_ZoomProperty));

        public static readonly DependencyProperty IsFixProperty = DependencyProperty.Register("IsFix", typeof (bool),
                                                                                              typeof (Entity),
                                                                                              new PropertyMetadata(false,
                                                                                                                   onChanged_IsFixProperty));

        public virtual bool IsVisible
        {
            get { return _isVisible; }

            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    UpdateVisibility();
                }
            }
        }

        /// <summary>
        /// Se obtiene y se estabelece el panel del editor en donde dibujamos.
        /// </summary>
        public virtual System.Windows.Controls.Canvas InkCanvasParent { get; set; }

        public NavigationControl ParentNavigation
        {
            get
            {
                NavigationControl navigation = null;
                // Walks the logical Parent chain upward, starting from the canvas's parent, until
                // it finds a NavigationControl. It returns null when there is none, and the canvas
                // itself is never tested.
                for (FrameworkElement currentParent = InkCanvasParent;
                     currentParent != null && navigation == null;
                     currentParent = (FrameworkElement) currentParent.Parent, navigation = currentParent as NavigationControl)
                {
                }

                return navigation;
            }
        }

        public double RelativeScale
        {
            get
            {
                // With no NavigationControl the scale is 1, so ReducePoint and IncreasePoint
                // return points unchanged.
                if (ParentNavigation == null)
                {
                    return 1;
                }
                else
                {
                    return ParentNavigation.CurrentScaleValue;
                }
            }
        }

        public string ToolTip
        {
            get { return _toolTip; }
            set
            {
                if (_toolTip != value)
                {
                    _toolTip = value;
                    UpdateVisibility();
                }
            }
        }

        public virtual string Name { get; set; }

        /// <summary>
        /// Obtiene y estabalece si el item esta o no enlazado 
        /// </summary>
        public bool IsLinked
        {
            get { return _isLinked; }
            set
            {
                // Relink and Unlink set IsLinked again themselves, and this equality check makes
                // that inner call a no-op. Unlinking this way keeps the canvas reference.
                if (_isLinked != value)
                {
                    _isLinked = value;
                    if (IsLinked)
                    {
                        Relink();
                    }
                    else
                    {
                        Unlink(false);
                    }
                    UpdateVisibility();
                }
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Select and UnSelect are virtual and set IsSelected themselves, so an override is
                // entered both directly and again from this setter. Selected is raised only on
                // becoming selected, after visibility has been refreshed.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    if (IsSelected)
                    {
                        Select();
                    }
                    else
                    {
                        UnSelect();
                    }
                    UpdateVisibility();
                    if (IsSelected)
                    {
                        OnSelect();
                    }
                }
            }
        }

        #endregion

        #region IChangeable

        internal virtual void Unlink(bool isClearedInkCanvasParent)
        {
            // Marks the entity unlinked. With isClearedInkCanvasParent the canvas reference is
            // dropped too, which Dispose relies on.
            IsLinked = false;
            if (isClearedInkCanvasParent)
            {
                InkCanvasParent = null;
            }
        }

        internal virtual void Relink()
        {
            IsLinked = true;
        }

        public virtual void UnSelect()
        {
            IsSelected = false;
        }

        public virtual void Select()
        {
            IsSelected = true;
        }

        #endregion

        #region Calculous

        public static Line CalculateLandMark(Point pointA, Point pointB, bool isStart, double length)
        {
            // Builds a segment of the given length, perpendicular to AB and centred on A when
            // isStart is set, otherwise on B; (dy, -dx) is AB turned a quarter turn. Example:
            // A(0,0), B(10,0), length 4, isStart: (0,-10) normalises to (0,-1) and scales to
            // (0,-2), giving the segment (0,-2) to (0,2). If A equals B, both points come out NaN.
            var slopeLine = new Vector(pointB.Y - pointA.Y, -pointB.X + pointA.X);
            slopeLine.Normalize();
            slopeLine = Vector.Multiply((length/2), slopeLine);
            Point intialPoint;
            if (isStart)
            {
                intialPoint = new Point(pointA.X, pointA.Y);
            }
            else
            {
                intialPoint = new Point(pointB.X, pointB.Y);
            }
            Point positivePoint =
                new Point {X = intialPoint.X + slopeLine.X, Y = intialPoint.Y + slopeLine.Y};

            slopeLine.Negate();
            Point negativePoint =
                new Point {X = intialPoint.X + slopeLine.X, Y = intialPoint.Y + slopeLine.Y};

            return new Line(positivePoint, negativePoint);
        }

        public static Line CalculateInfiniteLine(Line line)
        {
            // Extends the segment 70 units past each end along its own direction: A−B points away
            // from B, so it is added at A and subtracted at B. Example: A(10,0), B(0,0) gives
            // (80,0) to (-70,0). Equal points give NaN coordinates.
            Vector slopeLine = line.PointA - line.PointB;
            slopeLine.Normalize();
            slopeLine = Vector.Multiply(70, slopeLine);

            var positivePoint =
                new Point {X = line.PointA.X + slopeLine.X, Y = line.PointA.Y + slopeLine.Y};
            var negativePoint = new Point();
            slopeLine.Negate();
            negativePoint.X = line.PointB.X + slopeLine.X;
            negativePoint.Y = line.PointB.Y + slopeLine.Y;

            return new Line(positivePoint, negativePoint);
        }

        #endregion

        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
        public override void Dispose()
        {
            // Handlers are dropped first so no subscriber hears of the teardown. The entity is
            // then detached with its canvas cleared, and finally its Zoom and IsFix bindings are
            // removed.
            _moved = null;
            _selected = null;
            _moving = null;
            Unlink(true);
            base.Dispose();
            BindingOperations.ClearBinding(this, ZoomProperty);
            BindingOperations.ClearBinding(this, IsFixProperty);
            BindingOperations.ClearAllBindings(this);
        }

        //Metodo que dependiendo de la relacion de Zoom devuelve siempre el mismo punto
        protected Point ReducePoint(Point point)
        {
            // Divides by the navigation scale to turn a screen-size point into model size; at
            // scale 2, (40,60) becomes (20,30).
            _lastRelative = RelativeScale;
            Point relativePoint = point;
            relativePoint.X = relativePoint.X/_lastRelative;
            relativePoint.Y = relativePoint.Y/_lastRelative;
            return relativePoint;
        }

        //Metodo que dependiendo de la relacion de Zoom devuelve siempre el mismo punto
        protected Point IncreasePoint(Point point)
        {
            // Multiplies by the same scale, the inverse of ReducePoint; at scale 2, (20,30)
            // becomes (40,60).
            _lastRelative = RelativeScale;
            Point relativePoint = point;
            relativePoint.X = relativePoint.X*RelativeScale;
            relativePoint.Y = relativePoint.Y*RelativeScale;
            return relativePoint;
        }

        private double _lastRelative = -1;
    }
}

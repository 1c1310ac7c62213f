/*
 * Wraps a WPF Line. The start and end points are kept in fields and copied to X1/Y1/X2/Y2 on every
 * set. Position is the start point, and setting it moves the whole segment. Initialize assigns g
 * first, then applies the points and style and adds the line to the canvas.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    public class LineEntity : LinedEntity
    {
        private const double DefaultLineThickness = 1.0;

        private Point _endPoint;
        private Point _startPoint;

        /// <summary>
        /// Field initializers run before the base constructors, so the Line already exists then. It
        /// only becomes g in Initialize.
        /// </summary>
        protected Line _line = new Line();

        #region Constructores

        public LineEntity(Point startPoint, Point endPoint)
        {
            Initialize(startPoint, endPoint);
        }

        public LineEntity(Point startPoint, Point endPoint, OpacityAndColors opacityAndColors)
            : base(opacityAndColors)
        {
            Initialize(startPoint, endPoint);
        }

        public LineEntity(Canvas inkCanvasParent, Point startPoint, Point endPoint)
            : base(inkCanvasParent)
        {
            Initialize(startPoint, endPoint);
        }

        public LineEntity(Canvas inkCanvasParent, Point startPoint, Point endPoint, OpacityAndColors opacityAndColors)
            : base(inkCanvasParent, opacityAndColors)
        {
            Initialize(startPoint, endPoint);
        }

        #endregion

        public virtual Point EndPoint
        {
            get
            {
                return _endPoint;
            }
            set
            {
                _endPoint = value;
                _line.X2 = EndPoint.X; _line.Y2 = EndPoint.Y;
            }
        }

        public virtual Point StartPoint
        {
            get
            {
                return _startPoint;
            }
            set
            {
                _startPoint = value;
                _line.X1 = StartPoint.X; _line.Y1 = StartPoint.Y;
            }
        }

        /// <summary>
        /// Position is simply StartPoint. Setting it moves both ends by the same amount. Example:
        /// start (1,1), end (5,1), new position (3,4) gives end (7,4).
        /// </summary>
        public override Point Position
        {
            get
            {
                return StartPoint;
            }
            set
            {
                if (Position.X != value.X || Position.Y != value.Y)
                {
                    // The new end uses StartPoint before it is overwritten. Swapping these two
                    // steps would leave the end where it was.
                    var temVec = new Point
                        {
                            X = ((value.X - StartPoint.X) + EndPoint.X),
                            Y = ((value.Y - StartPoint.Y) + EndPoint.Y)
                        };

                    EndPoint = temVec;
                    StartPoint = value;
                    // By now Position already reports value, so FreeEntity's change check finds
                    // nothing to do. It does not move Parent and only clears _movementSender.
                    base.Position = value;
                }
            }
        }

        public override VisibilityType VisibilityType
        {
            get
            {
                return base.VisibilityType;
            }
            set
            {
                base.VisibilityType = value;
                // For these three types, g's opacity is set again from IsVisible. Any other type
                // leaves g as it is.
                switch (VisibilityType)
                {
                    case VisibilityType.FullVisible:
                    case VisibilityType.InternalVisible:
                    case VisibilityType.ThumbnailVisible:

                        if (IsVisible)
                        {
                            g.Opacity = Opacity;
                        }
                        else
                        {
                            g.Opacity = 0d;
                        }
                        break;
                }
            }
        }

        private void Initialize(Point startPoint, Point endPoint)
        {
            // g must be assigned before the setters below, or the FreeEntity setters would skip
            // the line.
            g = _line;
            StartPoint = startPoint;
            EndPoint = endPoint;
            _line.Stroke = new SolidColorBrush(DefaultOutlineColor);
            _line.Opacity = Opacity;
            // The stroke starts at a fixed 1.0, ignoring Thickness and Zoom until Thickness is
            // set.
            _line.StrokeThickness = DefaultLineThickness;
            Relink();
        }

        /// <summary>
        /// Index 0 is drawn first, so the line sits behind the other canvas children. If it is
        /// already there, it is removed and inserted again so it moves to the bottom.
        /// </summary>
        public void RelinkBottom()
        {
            if (InkCanvasParent != null)
            {
                if (!InkCanvasParent.Children.Contains(g))
                {
                    InkCanvasParent.Children.Insert(0, g);
                }
                else
                {
                    InkCanvasParent.Children.Remove(g);
                    InkCanvasParent.Children.Insert(0, g);
                }
            }
        }
    }
}

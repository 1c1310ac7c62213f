/*
 * Draws a cross marker as one WPF Path with two line figures, a horizontal and a vertical arm
 * centred on the origin. The figures are moved by a translate transform and scaled by a scale
 * transform. Position changes only update the translate transform. UpdateVisibility links or
 * unlinks the path for the current visibility. It then rebuilds both arms and the stroke from Zoom
 * and RelativeScale, so changes to Size or zoom take effect only once it runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    /// <summary>
    /// Builds a cross graph
    /// </summary>
    public sealed class CrossEntity : LinedEntity
    {
        public const double DefaultLineThickness = 0.2;
        public const double DefaultLineSize = 5;

        /// <summary>
        /// Full arm-to-arm length before zoom. Each arm reaches half of it on either side of the
        /// centre.
        /// </summary>
        private double _size; // pixels
        /// <summary>
        /// Moves the figures to Position. It is shared by the whole geometry, so moving never
        /// rebuilds the figures.
        /// </summary>
        private TranslateTransform _translateTransform;
        /// <summary>
        /// Set to RelativeScale on every visibility update.
        /// </summary>
        private ScaleTransform _scaleTransform;

        public CrossEntity(Point position, OpacityAndColors opacityAndColors) :
            this(position, DefaultLineSize, opacityAndColors)
        {
        }

        public CrossEntity(Point position, double size, OpacityAndColors opacityAndColors) : this(null, position, size, opacityAndColors)
        {
        }

        public CrossEntity(Canvas inkCanvasParent, Point position, OpacityAndColors opacityAndColors) : this(inkCanvasParent, position, DefaultLineSize, opacityAndColors)
        {
        }

        /// <summary>
        /// A field initializer, so the path exists before any constructor body attaches transforms
        /// to its geometry. The starting ±2.5 arms are replaced on the first UpdateVisibility.
        /// </summary>
        readonly Path _line = new Path { Data = new PathGeometry(new[]
        {
            new PathFigure(new Point(-2.5, 0), new[] { new LineSegment(new Point(2.5, 0), true) }, false),
            new PathFigure(new Point(0, -2.5), new[] { new LineSegment(new Point(0, 2.5), true) }, false)
        })};

        public CrossEntity(Canvas inkCanvasParent, Point position, double size, OpacityAndColors opacityAndColors) : base(inkCanvasParent, opacityAndColors)
        {
            // TransformGroup children apply in insertion order: the geometry is first translated
            // by Position, then the result is scaled by RelativeScale about the canvas origin.
            TransformGroup transformGroup = new TransformGroup();

            _translateTransform = new TranslateTransform(0, 0);
            transformGroup.Children.Add(_translateTransform);

            _scaleTransform = new ScaleTransform(1, 1);
            transformGroup.Children.Add(_scaleTransform);

            _line.Data.Transform = transformGroup;

            Initialize(position, size);
        }

        #region Override Methods

        public override Point Position
        {
            get { return base.Position; }
            set
            {
                // An unchanged point returns early, which skips both the transform update and the
                // base setter.
                if (Position.X == value.X && Position.Y == value.Y) return;

                TranslateTransform lineTranslateTransform = _translateTransform;

                lineTranslateTransform.X = value.X;
                lineTranslateTransform.Y = value.Y;

                base.Position = value;
            }
        }

        protected override void UpdateVisibility()
        {
            base.UpdateVisibility();

            if (bx == null) return;

            // In all three visibility types a visible cross is relinked and a hidden one is
            // unlinked without clearing its parent canvas, so it can be relinked later.
            switch (VisibilityType)
            {
                case VisibilityType.Extended:
                    if (IsVisible)
                    {
                        Relink();
                    }
                    else
                    {
                        Unlink(false);
                    }
                    break;
                case VisibilityType.Default:
                    if (IsVisible)
                    {
                        Relink();
                    }
                    else
                    {
                        Unlink(false);
                    }
                    break;
                case VisibilityType.Reduced:
                    if (IsVisible)
                    {
                        Relink();
                    }
                    else
                    {
                        Unlink(false);
                    }
                    break;
            }
            
            _scaleTransform.ScaleX = RelativeScale;
            _scaleTransform.ScaleY = RelativeScale;

            var lineGeometry = (PathGeometry)_line.Data;
            var horizontalLineFigure = lineGeometry.Figures[0];
            var verticalLineFigure = lineGeometry.Figures[1];

            // Arms are divided by Zoom so the cross keeps a constant on-screen size. For example,
            // Size 5 at Zoom 2 gives arms from -1.25 to 1.25.
            horizontalLineFigure.StartPoint = new Point(-(_size / 2) / Zoom , 0);
            ((LineSegment)horizontalLineFigure.Segments[0]).Point = new Point((_size / 2) / Zoom, 0);

            verticalLineFigure.StartPoint = new Point(0, -(_size / 2) / Zoom);
            ((LineSegment)verticalLineFigure.Segments[0]).Point = new Point(0, (_size / 2) / Zoom);

            // For example, Thickness 0.1 at Zoom 2 with RelativeScale 1 gives a stroke of 0.05.
            _line.StrokeThickness = (Thickness / Zoom) * RelativeScale;
        }

        internal override void Relink()
        {
            base.Relink();
        }

        #endregion


        #region Methods

        private void Initialize(Point position, double size)
        {
            // The path must be the child, and _size must be set, before Position, Relink and
            // UpdateVisibility run, because those read them.
            bx = _line;
            _size = size;
            AlternativeOutlineColor = DefaultOutlineColor;

            Thickness = 0.1;
            Position = position;

            Relink();

            UpdateVisibility();
        }

        #endregion

        #region Properties

        public double Size
        {
            get
            {
                return _size;
            }
            set
            {
                // Storing the value alone would not redraw. UpdateVisibility recomputes the arm
                // endpoints from the new size.
                _size = value;

                UpdateVisibility();
            }
        }
        #endregion
    }
}

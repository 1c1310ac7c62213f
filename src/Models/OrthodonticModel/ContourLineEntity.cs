/*
 * Draws one guide line of a Bezier contour and keeps it, its two ContourPointEntity handles and
 * the curve geometry in step. Setting SegmentNumber picks the path segment and places PointA and
 * PointB from that segment according to the line type. It also creates the handles on first use.
 * Later moves of either end go through UpdatePointA and UpdatePointB, which write the point back
 * into the BezierEntity or PathSegment and push it to the matching handle. _movementSender marks
 * who started a move, so the line, its handles and the brother line do not send one change back
 * and forth. Handle moves and selection are raised again as this line's own events.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.Preferences;
using Point = System.Windows.Point;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public class ContourLineEntity : LineEntity
	{
        #region Constants

        private const double MoreOpacityPointPercent = 80d;

        #endregion

        #region Fields

        /// <summary>
        /// Handle at PointA; it is created only for FirstBezierContourLine and SecondShift lines,
        /// so it stays null on FirstShift lines.
        /// </summary>
        private ContourPointEntity _anchorPoint;
        private BezierEntity _bezierEntity;
        /// <summary>
        /// Partner line; a SecondShift line passes its new PointA to this line's Position.
        /// </summary>
        private ContourLineEntity _brotherLine;
        private ContourLineType _contourLineType;
        /// <summary>
        /// Segment of _bezierEntity at index SegmentNumber; UpdatePointA and UpdatePointB write
        /// nothing back into the model while it is null.
        /// </summary>
        private PathSegment _parentSegment;
        private int _segmentNumber;

        /// <summary>
        /// Handle at PointB; it is created for every line type on the first SegmentNumber
        /// assignment.
        /// </summary>
        private ContourPointEntity _shiftPoint;

       
        #region Estilita
        /* estas no van en constantes porque debe ir a buscarse la primera vez que se necesita, 
         * que no va a ser en el constructor, porque todavía no está ni siquiera intanciado el preferences y
         * va a tirar un null reference exception*/
        private double DefaultAnchorLineThickness = EasyPreferences.Settings.ContourSettings.AuxLineGrosor/10d;
        /// <summary>
        /// Instance field initializers run before the base constructor, so the preferences must
        /// already be loaded when any line is created. Each line reads the values current at its
        /// own creation. The thickness above is the stored value divided by ten, so 15 gives 1.5.
        /// </summary>
        private readonly OpacityAndColors DefaultOpacityAndColorsAnchorLine = new OpacityAndColors(EasyPreferences.Settings.ContourSettings.AuxLineColor);
        #endregion

        #endregion

        #region Events

        #region AnchorPoint

        /// <summary>
        /// Only SecondShift lines raise this, because only they wire their anchor handle's right
        /// click to this line.
        /// </summary>
        public event EntityMouseButtonEventHandler AnchorPointMouseRightButtonClick;

        protected void OnAnchorPointRightButtonClick(Entity sender, Point position)
        {
            // The sender passed on is always this line, never the handle that was clicked.
            if (AnchorPointMouseRightButtonClick != null) AnchorPointMouseRightButtonClick(this, position);
        }

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Colours come from the auxiliary line preferences. They are set before Initialize because
        /// Initialize builds the frozen stroke brush from DefaultOutlineColor. SegmentNumber must
        /// be set last, since its setter reads _bezierEntity and _contourLineType assigned by
        /// Initialize.
        /// </summary>
        public ContourLineEntity(Canvas inkCanvasParent, int parentSegmentNumber, ContourLineType contourLineType,
                                 BezierEntity parent)
            : base(inkCanvasParent, new Line(new Point(), new Point()))
        {
            DefaultOutlineColor = DefaultOpacityAndColorsAnchorLine.DefaultOutlineColor;
            DefaultOpacity = DefaultOpacityAndColorsAnchorLine.DefaultOpacity;
            DefaultFillColor = DefaultOpacityAndColorsAnchorLine.DefaultFillColor;
            Initialize(contourLineType, parent);
            SegmentNumber = parentSegmentNumber;
        }

        /// <summary>
        /// Same as the constructor above, but it keeps the colours passed to the base constructor
        /// instead of the preference colours.
        /// </summary>
        public ContourLineEntity(Canvas inkCanvasParent, int parentSegmentNumber, ContourLineType contourLineType,
                                 BezierEntity parent,
                                 OpacityAndColors opacityAndColors)
            : base(inkCanvasParent, new Line(new Point(0, 0), new Point(0, 0)), opacityAndColors)
        {
            Initialize(contourLineType, parent);
            SegmentNumber = parentSegmentNumber;
        }

        /// <summary>
        /// Builds a line from explicit points. SegmentNumber is not set, so no handles exist and
        /// ParentSegment stays null until SegmentNumber or ParentSegment is assigned.
        /// </summary>
        public ContourLineEntity(Canvas inkCanvasParent, ContourLineType contourLineType, BezierEntity parent,
                                 Point startPoint,
                                 Point endPoint)
            : base(inkCanvasParent, new Line(startPoint, endPoint))
        {
            DefaultOutlineColor = DefaultOpacityAndColorsAnchorLine.DefaultOutlineColor;
            DefaultOpacity = DefaultOpacityAndColorsAnchorLine.DefaultOpacity;
            DefaultFillColor = DefaultOpacityAndColorsAnchorLine.DefaultFillColor;
            Initialize(contourLineType, parent);
        }

        public ContourLineEntity(Canvas inkCanvasParent, ContourLineType contourLineType, BezierEntity parent,
                                 Point startPoint,
                                 Point endPoint, OpacityAndColors opacityAndColors)
            : base(inkCanvasParent, new Line(startPoint, endPoint), opacityAndColors)
        {
            Initialize(contourLineType, parent);
        }
        #endregion


        #region Properties


        /// <summary>
        /// Set-once, two-way link. For lines A and B, A.BrotherLine = B stores B and then runs
        /// B.BrotherLine = A. That stores A and calls A.BrotherLine = B again, which stops because
        /// A's field is no longer null. Any later assignment is ignored.
        /// </summary>
        public ContourLineEntity BrotherLine
        {
            get { return _brotherLine; }

            set
            {
                if (_brotherLine == null)
                {
                    _brotherLine = value;
                    BrotherLine.BrotherLine = this;
                }
            }
        }

        public ContourPointEntity ShiftPoint
        {
            get { return _shiftPoint; }
        }

        public ContourPointEntity AnchorPoint
        {
            get { return _anchorPoint; }
        }

        public PathSegment ParentSegment
        {
            get { return _parentSegment; }
            set { _parentSegment = value; }
        }

        /// <summary>
        /// Index into _bezierEntity.PathSegments, which fixes both ends of the line.
        /// FirstBezierContourLine runs from the curve StartPoint to the segment's first control
        /// shift. FirstShift runs from the previous segment's EndPoint to the first control shift.
        /// SecondShift runs from the segment EndPoint to its second control shift.
        /// </summary>
        public int SegmentNumber
        {
            get { return _segmentNumber; }
            set
            {
                _segmentNumber = value;
                ParentSegment = _bezierEntity.PathSegments[SegmentNumber];
                switch (_contourLineType)
                {
                    case ContourLineType.FirstBezierContourLine:
                        PointA = _bezierEntity.StartPoint;
                        PointB = _parentSegment.FirstControlPointPositionShift;
                        // Handles are built only on the first assignment and reused afterwards, so
                        // their event handlers are attached once.
                        if (_anchorPoint == null)
                        {
                            _anchorPoint = new ContourPointEntity(InkCanvasParent, PointA, ContourPointType.Anchor,
                                                                  _bezierEntity, this);
                            AnchorPoint.Moved += ContourPoint_Moved;
                            AnchorPoint.Moving += ContourPoint_Moving;
                            AnchorPoint.Selected += ContourPoint_Selected;
                        }
                        break;
                    case ContourLineType.FirstShift:

                        // This reads segment SegmentNumber - 1, so a FirstShift line needs
                        // SegmentNumber of at least 1; for segment 3, PointA is the EndPoint of
                        // segment 2.
                        PointA = _bezierEntity.PathSegments[SegmentNumber - 1].EndPoint;
                        PointB = _parentSegment.FirstControlPointPositionShift;
                        break;
                    case ContourLineType.SecondShift:

                        PointA = _parentSegment.EndPoint;
                        PointB = _parentSegment.SecondControlPointPositionShift;
                        if (_anchorPoint == null)
                        {
                            _anchorPoint = new ContourPointEntity(InkCanvasParent, PointA, ContourPointType.Anchor,
                                                                  _bezierEntity, this);
                            AnchorPoint.Moved += ContourPoint_Moved;
                            AnchorPoint.Moving += ContourPoint_Moving;
                            // Only SecondShift anchors forward right clicks to
                            // AnchorPointMouseRightButtonClick.
                            AnchorPoint.MouseRightButtonClick += AnchorPoint_MouseRightButtonClick;
                            AnchorPoint.Selected += ContourPoint_Selected;
                        }
                        break;
                }
                if (_shiftPoint == null)
                {
                    _shiftPoint = new ContourPointEntity(InkCanvasParent, PointB, ContourPointType.Shift, _bezierEntity,
                                                         this);
                    ShiftPoint.Moved += ContourPoint_Moved;
                    ShiftPoint.Moving += ContourPoint_Moving;
                    ShiftPoint.Selected += ContourPoint_Selected;
                }
                // Runs after the points and handles are in place; Relink also restores the
                // handles' z-indexes.
                Unlink(false);
                Relink();
            }
        }

        public ContourLineType ContourLineType
        {
            get { return _contourLineType; }
        }

        /// <summary>
        /// The handles are moved to the new canvas before the line itself.
        /// </summary>
        public override Canvas InkCanvasParent
        {
            get { return base.InkCanvasParent; }

            set
            {
                if (_anchorPoint != null)
                {
                    _anchorPoint.InkCanvasParent = value;
                }
                if (_shiftPoint != null)
                {
                    _shiftPoint.InkCanvasParent = value;
                }
                base.InkCanvasParent = value;
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// The stroke brush is frozen, so a later colour change needs a new brush rather than an
        /// edit to this one.
        /// </summary>
        private void Initialize()
        {
            _line.Stroke = new SolidColorBrush(DefaultOutlineColor);
            _line.Stroke.Freeze();

            _line.Fill = Brushes.Transparent;
            Thickness = DefaultAnchorLineThickness;
        }

        /// <summary>
        /// Parent must be non-null, because its Name is copied onto the line.
        /// </summary>
        private void Initialize(ContourLineType contourLineType, BezierEntity parent)
        {
            // esta función la hubiera puesto en Initialize, pero no podia usarla hasta que se haya llamado al otro constructor
            Initialize();
            _contourLineType = contourLineType;
            _bezierEntity = parent;
            Parent = _bezierEntity;

            Name = Parent.Name;
        }

        #endregion

        #region Eventos

        /// <summary>
        /// Selecting either handle selects the whole line.
        /// </summary>
        private void ContourPoint_Selected(Entity sender)
        {
            Select();
        }

        /// <summary>
        /// Handle moves are raised again as this line's Moved event, with the handle kept as
        /// sender.
        /// </summary>
        public void ContourPoint_Moved(Entity sender, Point distance)
        {
            OnMoved(sender, distance);
        }

        public void ContourPoint_Moving(Entity sender, Point distance)
        {
            OnMoving(sender, distance);
        }


        #endregion

        #region Methods

        /// <summary>
        /// Writes the new PointA into the curve model: the BezierEntity StartPoint for
        /// FirstBezierContourLine and the segment EndPoint for SecondShift. FirstShift writes
        /// nothing, because its PointA belongs to the previous segment. The whole step is skipped
        /// while ParentSegment is null.
        /// </summary>
        protected override void UpdatePointA()
        {
            base.UpdatePointA();
            if (ParentSegment != null)
            {
                Point position = PointA;
                switch (_contourLineType)
                {
                    case ContourLineType.FirstBezierContourLine:
                        ((BezierEntity) Parent).StartPoint = PointA;
                        break;
                    case ContourLineType.FirstShift:
                        break;
                    case ContourLineType.SecondShift:
                        ParentSegment.EndPoint = position;
                        // The brother is skipped when it started this move. It is marked with this
                        // line as sender before it is moved, so a change crosses between the two
                        // lines once instead of bouncing back.
                        if (BrotherLine != null && (BrotherLine != _movementSender))
                        {
                            BrotherLine._movementSender = this;
                            BrotherLine.Position = PointA;
                        }
                        break;
                }
                if (AnchorPoint != null)
                {
                    // Marking the handle with this line lets ContourPointEntity.Position skip
                    // pushing the move back onto the line.
                    AnchorPoint._movementSender = this;
                    AnchorPoint.Position = PointA;
                }
            }
        }

        /// <summary>
        /// FirstShift and FirstBezierContourLine both own the segment's first control shift;
        /// SecondShift owns the second.
        /// </summary>
        protected override void UpdatePointB()
        {
            base.UpdatePointB();
            if (ParentSegment != null)
            {
                Point position = PointB;
                switch (_contourLineType)
                {
                    case ContourLineType.FirstShift:
                    case ContourLineType.FirstBezierContourLine:
                        ParentSegment.FirstControlPointPositionShift = position;
                        break;
                    case ContourLineType.SecondShift:
                        ParentSegment.SecondControlPointPositionShift = position;
                        break;
                }
                if (ShiftPoint != null)
                {
                    // Same sender marking as in UpdatePointA, here for the shift handle.
                    ShiftPoint._movementSender = this;
                    ShiftPoint.Position = PointB;
                }
            }
        }

        /// <summary>
        /// Unlinks the line first and then its handles, passing the flag through unchanged.
        /// </summary>
        internal override void Unlink(bool isClearedInkCanvasParent)
        {
            base.Unlink(isClearedInkCanvasParent);
            if (AnchorPoint != null)
            {
                AnchorPoint.Unlink(isClearedInkCanvasParent);
            }
            if (ShiftPoint != null)
            {
                ShiftPoint.Unlink(isClearedInkCanvasParent);
            }
        }

        /// <summary>
        /// Shift handles get z-index 6 and anchors get 5, so a shift handle always has the higher
        /// index of the two.
        /// </summary>
        internal override void Relink()
        {
            base.Relink();
            if (AnchorPoint != null)
            {
                AnchorPoint.Relink();
                AnchorPoint.SetZIndex(5);
            }
            if (ShiftPoint != null)
            {
                ShiftPoint.Relink();
                ShiftPoint.SetZIndex(6);
            }
        }


        private void AnchorPoint_MouseRightButtonClick(Entity sender, Point position)
        {
            OnAnchorPointRightButtonClick(sender, position);
        }

        #endregion

        public override void Select()
        {
            base.Select();
        }

        /// <summary>
        /// Unselecting cascades to both handles, while Select above affects only the line.
        /// </summary>
        public override void UnSelect()
        {
            base.UnSelect();
            if (_anchorPoint != null)
            {
                _anchorPoint.UnSelect();
            }
            if (_shiftPoint != null)
            {
                _shiftPoint.UnSelect();
            }
        }

        /// <summary>
        /// Handles follow the line's zoom and get 1.8 times its opacity, so a line at 0.5 gives
        /// handles at 0.9. Default and Extended both set the handles to Extended, and Reduced sets
        /// them to Reduced. In every mode, handle visibility copies the line's.
        /// </summary>
        protected override void UpdateVisibility()
        {
            base.UpdateVisibility();
            if (_anchorPoint != null)
            {
                _anchorPoint.Zoom = Zoom;
            }
            if (_shiftPoint != null)
            {
                _shiftPoint.Zoom = Zoom;
            }
            if (AnchorPoint != null)
            {
                AnchorPoint.Opacity = Opacity*1.8;
            }
            if (ShiftPoint != null)
            {
                ShiftPoint.Opacity = Opacity*1.8;
            }

            switch (VisibilityType)
            {
                case VisibilityType.Default:
                case VisibilityType.Extended:
                    if (_anchorPoint != null)
                    {
                        _anchorPoint.VisibilityType = VisibilityType.Extended;
                        _anchorPoint.IsVisible = IsVisible;
                    }
                    if (_shiftPoint != null)
                    {
                        _shiftPoint.VisibilityType = VisibilityType.Extended;
                        _shiftPoint.IsVisible = IsVisible;
                    }
                    break;
                case VisibilityType.Reduced:
                    if (_anchorPoint != null)
                    {
                        _anchorPoint.VisibilityType = VisibilityType.Reduced;
                        _anchorPoint.IsVisible = IsVisible;
                    }
                    if (_shiftPoint != null)
                    {
                        _shiftPoint.VisibilityType = VisibilityType.Reduced;
                        _shiftPoint.IsVisible = IsVisible;
                    }
                    break;
            }
        }

        /// <summary>
        /// Unlinks with the canvas flag set first. It then detaches every handler before disposing
        /// the handles, so the disposed handles keep no handlers pointing at this line. The fields
        /// are nulled after base.Dispose.
        /// </summary>
        public override void Dispose()
        {
            Unlink(true);
            if (AnchorPoint != null)
            {
                AnchorPoint.Moved -= ContourPoint_Moved;
                AnchorPoint.Moving -= ContourPoint_Moving;
                AnchorPoint.Selected -= ContourPoint_Selected;
                AnchorPoint.Moved -= ContourPoint_Moved;
                AnchorPoint.Moving -= ContourPoint_Moving;
                AnchorPoint.MouseRightButtonClick -= AnchorPoint_MouseRightButtonClick;
                AnchorPoint.Selected -= ContourPoint_Selected;
                _anchorPoint.Dispose();
            }
            if (ShiftPoint != null)
            {
                ShiftPoint.Moved -= ContourPoint_Moved;
                ShiftPoint.Moving -= ContourPoint_Moving;
                ShiftPoint.Selected -= ContourPoint_Selected;
                _shiftPoint.Dispose();
            }
            base.Dispose();
            _anchorPoint = null;
            _parentSegment = null;
            _shiftPoint = null;
        }
    }
}

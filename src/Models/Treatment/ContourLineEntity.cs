/*
 * Keeps one handle line of a Bézier path, from an on-curve anchor to a control point, in step with
 * the path segment it belongs to. Setting SegmentNumber binds the line to a segment, reads its end
 * points from that segment and creates the anchor and shift handle points. After that, every
 * StartPoint or EndPoint change is written back into the segment and the Bézier and pushed to the
 * handles, while handle moves come back through the points' own Position logic. A shared
 * _movementSender field records who started a move, so the line, its handles and the brother line
 * don't push the change back and forth. Zoom, visibility, opacity, canvas and selection are
 * forwarded to both handles.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    public class ContourLineEntity : LineEntity
    {
        #region Declaración de propiedades

        /// <summary>
        /// Read from preferences once per instance, and the stored grosor value is divided by ten
        /// before it is used as the stroke thickness.
        /// </summary>
        private readonly double DefaultAnchorLineThickness = Settings.ContourSettings.AuxLineGrosor/10;

        /// <summary>
        /// Instance field initializers run before the base constructor, so this object already
        /// exists when the constructors copy its colours.
        /// </summary>
        private readonly OpacityAndColors DefaultOpacityAndColorsAnchorLine =
            new OpacityAndColors(Settings.ContourSettings.AuxLineColor);

        /// <summary>
        /// Handle opacity is raised by this percentage over the line's opacity: (80 + 100) * 0.01 =
        /// 1.8, so a line at 0.5 gives handles at 0.9.
        /// </summary>
        private const double MoreOpacityPointPercent = 80;

        private ContourPointEntity _anchorPoint;

        private BezierEntity _bezierEntity;

        /// <summary>
        /// Linked line that is moved to this line's start whenever this is a SecondShift line and
        /// its start changes.
        /// </summary>
        private ContourLineEntity _brotherLine;

        private ContourLineType _contourLineType;

        private PathSegment _parentSegment;

        private int _segmentNumber;

        private ContourPointEntity _shiftPoint;

        #endregion

        #region Constructores

        /// <summary>
        /// Uses the preference colours. They must be set before Initialize, because it builds the
        /// stroke brush from DefaultOutlineColor. SegmentNumber must come after Initialize, because
        /// its setter reads _bezierEntity.
        /// </summary>
        public ContourLineEntity(Canvas inkCanvasParent, int parentSegmentNumber, ContourLineType contourLineType,
                                 BezierEntity parent)
            : base(inkCanvasParent, new Point(0, 0), new Point(0, 0))
        {
            DefaultOutlineColor = DefaultOpacityAndColorsAnchorLine.DefaultOutlineColor;
            DefaultOpacity = DefaultOpacityAndColorsAnchorLine.DefaultOpacity;
            DefaultFillColor = DefaultOpacityAndColorsAnchorLine.DefaultFillColor;
            Initialize(contourLineType, parent);
            SegmentNumber = parentSegmentNumber;
        }

        /// <summary>
        /// Takes its colours from opacityAndColors through the base constructor instead of from the
        /// preferences.
        /// </summary>
        public ContourLineEntity(Canvas inkCanvasParent, int parentSegmentNumber, ContourLineType contourLineType,
                                 BezierEntity parent, OpacityAndColors opacityAndColors)
            : base(inkCanvasParent, new Point(0, 0), new Point(0, 0), opacityAndColors)
        {
            Initialize(contourLineType, parent);
            SegmentNumber = parentSegmentNumber;
        }

        /// <summary>
        /// Built from explicit points with no segment number, so ParentSegment stays null and no
        /// handle points are created. StartPoint and EndPoint changes are not written back until
        /// SegmentNumber is set.
        /// </summary>
        public ContourLineEntity(Canvas inkCanvasParent, ContourLineType contourLineType, BezierEntity parent,
                                 Point startPoint,
                                 Point endPoint)
            : base(inkCanvasParent, startPoint, endPoint)
        {
            DefaultOutlineColor = DefaultOpacityAndColorsAnchorLine.DefaultOutlineColor;
            DefaultOpacity = DefaultOpacityAndColorsAnchorLine.DefaultOpacity;
            DefaultFillColor = DefaultOpacityAndColorsAnchorLine.DefaultFillColor;
            Initialize(contourLineType, parent);
        }

        public ContourLineEntity(Canvas inkCanvasParent, ContourLineType contourLineType, BezierEntity parent,
                                 Point startPoint,
                                 Point endPoint, OpacityAndColors opacityAndColors)
            : base(inkCanvasParent, startPoint, endPoint, opacityAndColors)
        {
            Initialize(contourLineType, parent);
        }

        #endregion

        #region Declaración de propiedades

        /// <summary>
        /// Linking is one-time and mutual. Assigning B to A stores B, then sets B.BrotherLine = A,
        /// which stores A in B and calls A.BrotherLine = B again. That call stops because A's field
        /// is no longer null, and any later assignment is ignored.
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
        /// ParentSegment is assigned before the points, so the StartPoint and EndPoint setters see
        /// a segment and write back into it. Handles are created only on the first call, right
        /// after StartPoint and EndPoint are set, so they start at those positions; later calls
        /// reuse them. FirstShift reads the previous segment's end point, so it needs a segment
        /// number of at least 1.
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
                        StartPoint = _bezierEntity.StartPoint;
                        EndPoint = _parentSegment.FirstControlPointPositionShift;
                        if (_anchorPoint == null)
                        {
                            _anchorPoint = new ContourPointEntity(InkCanvasParent, StartPoint, ContourPointType.Anchor,
                                                                  _bezierEntity, this);
                            AnchorPoint.Moved += ContourPoint_Moved;
                            AnchorPoint.Selected += ContourPoint_Selected;
                        }
                        break;
                    case ContourLineType.FirstShift:
                        StartPoint = _bezierEntity.PathSegments[SegmentNumber - 1].EndPoint;
                        EndPoint = _parentSegment.FirstControlPointPositionShift;
                        break;
                    case ContourLineType.SecondShift:
                        StartPoint = _parentSegment.EndPoint;
                        EndPoint = _parentSegment.SecondControlPointPositionShift;
                        if (_anchorPoint == null)
                        {
                            _anchorPoint = new ContourPointEntity(InkCanvasParent, StartPoint, ContourPointType.Anchor,
                                                                  _bezierEntity, this);
                            AnchorPoint.Moved += ContourPoint_Moved;
                            // Only SecondShift anchors are wired to report right clicks through
                            // AnchorPointMouseRightButtonClick.
                            AnchorPoint.MouseRightButtonClick += AnchorPoint_MouseRightButtonClick;
                            AnchorPoint.Selected += ContourPoint_Selected;
                        }
                        break;
                }
                // All three line types get a shift handle at EndPoint; only FirstBezierContourLine
                // and SecondShift also get an anchor handle.
                if (_shiftPoint == null)
                {
                    _shiftPoint = new ContourPointEntity(InkCanvasParent, EndPoint, ContourPointType.Shift, _bezierEntity,
                                                         this);
                    ShiftPoint.Moved += ContourPoint_Moved;
                    ShiftPoint.Selected += ContourPoint_Selected;
                }
                // Unlink then Relink run over the line and both handles, including a handle that
                // was just created.
                Unlink();
                Relink();
            }
        }

        public override Point StartPoint
        {
            get { return base.StartPoint; }
            set
            {
                base.StartPoint = value;
                // Until the line has a segment, nothing beyond the base setter happens.
                if (ParentSegment != null)
                {
                    switch (_contourLineType)
                    {
                        // The first line's start is the start of the whole Bézier, so moving it
                        // moves the path start.
                        case ContourLineType.FirstBezierContourLine:
                            ((BezierEntity) Parent).StartPoint = StartPoint;
                            break;
                        // A FirstShift start is the previous segment's end point, so it is not
                        // written back from here.
                        case ContourLineType.FirstShift:
                            break;
                        case ContourLineType.SecondShift:
                            ParentSegment.EndPoint = StartPoint;
                            // The brother is moved to the new anchor position. Marking this line
                            // as its movement sender stops the brother from pushing the move back,
                            // and the check skips the brother when the brother started the move.
                            if (BrotherLine != null && BrotherLine != _movementSender)
                            {
                                BrotherLine._movementSender = this;
                                BrotherLine.Position = StartPoint;
                            }
                            break;
                    }
                    if (AnchorPoint != null)
                    {
                        // The anchor handle is told that this line is the sender, so its Position
                        // setter skips moving the line again.
                        AnchorPoint._movementSender = this;
                        AnchorPoint.Position = StartPoint;
                    }
                }
            }
        }

        public override Point EndPoint
        {
            get { return base.EndPoint; }
            set
            {
                base.EndPoint = value;
                if (ParentSegment != null)
                {
                    // Both first-kind lines end at the segment's first control point; SecondShift
                    // ends at the second.
                    switch (_contourLineType)
                    {
                        case ContourLineType.FirstShift:
                        case ContourLineType.FirstBezierContourLine:
                            ParentSegment.FirstControlPointPositionShift = EndPoint;
                            break;
                        case ContourLineType.SecondShift:
                            ParentSegment.SecondControlPointPositionShift = EndPoint;
                            break;
                    }
                    if (ShiftPoint != null)
                    {
                        // The same sender guard as for the anchor: the shift handle follows
                        // EndPoint without moving the line's end again.
                        ShiftPoint._movementSender = this;
                        ShiftPoint.Position = EndPoint;
                    }
                }
            }
        }

        //Propiedades
        public override double Opacity
        {
            get { return base.Opacity; }
            set
            {
                base.Opacity = value;
                if (AnchorPoint != null)
                {
                    AnchorPoint.Opacity = value * ((MoreOpacityPointPercent + 100)*0.01);
                }
                if (ShiftPoint != null)
                {
                    ShiftPoint.Opacity = value * ((MoreOpacityPointPercent + 100) * 0.01);
                }
            }
        }

        public override bool IsVisible
        {
            get { return base.IsVisible; }
            set
            {
                base.IsVisible = value;
                // Re-applying the current VisibilityType pushes the new IsVisible value down to
                // both handles.
                VisibilityType = VisibilityType;
            }
        }

        public override VisibilityType VisibilityType
        {
            get { return base.VisibilityType; }
            set
            {
                base.VisibilityType = value;
                // Default is passed to the handles as Extended, so the handles only tell Extended
                // from Reduced, and each handle also takes this line's IsVisible.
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
        }

        public override double Zoom
        {
            get { return base.Zoom; }
            set
            {
                base.Zoom = value;
                if (_anchorPoint != null)
                {
                    _anchorPoint.Zoom = Zoom;
                }
                if (_shiftPoint != null)
                {
                    _shiftPoint.Zoom = Zoom;
                }
            }
        }

        public ContourLineType ContourLineType
        {
            get { return _contourLineType; }
        }

        public override Canvas InkCanvasParent
        {
            get { return base.InkCanvasParent; }
            set
            {
                // Moving the line to another canvas moves its handles with it.
                base.InkCanvasParent = value;
                if (_anchorPoint != null)
                {
                    _anchorPoint.InkCanvasParent = value;
                }
                if (_shiftPoint != null)
                {
                    _shiftPoint.InkCanvasParent = value;
                }
            }
        }

        #endregion

        #region Declaración de eventos

        /// <summary>
        /// Raised with this line as sender, not the anchor point that was clicked, so listeners get
        /// the line and the click position.
        /// </summary>
        public event EntityMouseButtonEventHandler AnchorPointMouseRightButtonClick;

        protected void OnAnchorPointRightButtonClick(Entity sender, Point position)
        {
            EntityMouseButtonEventHandler handler = AnchorPointMouseRightButtonClick;
            if (handler != null) handler(this, position);
        }

        #endregion

        #region Manejadores de eventos

        /// <summary>
        /// Selecting either handle selects the whole line, which in turn selects both handles.
        /// </summary>
        private void ContourPoint_Selected(Entity sender)
        {
            Select();
        }

        /// <summary>
        /// Handle moves are re-raised as this line's Moved event, keeping the handle as sender and
        /// passing its distance on.
        /// </summary>
        public void ContourPoint_Moved(Entity sender, Point distance)
        {
            OnMoved(sender, distance);
        }

        private void AnchorPoint_MouseRightButtonClick(Entity sender, Point position)
        {
            OnAnchorPointRightButtonClick(sender, position);
        }

        #endregion

        #region Declaración de métodos

        /// <summary>
        /// Sets a transparent fill and a stroke from DefaultOutlineColor, so the colours must
        /// already be set when this runs.
        /// </summary>
        private void Initialize()
        {
            _line.Stroke = new SolidColorBrush(DefaultOutlineColor);
            _line.Fill = Brushes.Transparent;
            Thickness = DefaultAnchorLineThickness;
        }

        /// <summary>
        /// Name is copied from the Bézier, so the line, and the handles that copy it from the same
        /// parent, carry the path's name.
        /// </summary>
        private void Initialize(ContourLineType contourLineType, BezierEntity parent)
        {
            Initialize();
            _contourLineType = contourLineType;
            _bezierEntity = parent;
            Parent = _bezierEntity;
            Name = Parent.Name;
        }

        public override void Unlink()
        {
            base.Unlink();

            if (AnchorPoint != null)
            {
                AnchorPoint.Unlink();
            }

            if (ShiftPoint != null)
            {
                ShiftPoint.Unlink();
            }
        }

        /// <summary>
        /// Re-attaches the line first, then its handles, and calls RelinkBottom last.
        /// </summary>
        public override void Relink()
        {
            base.Relink();

            if (AnchorPoint != null)
            {
                AnchorPoint.Relink();
            }

            if (ShiftPoint != null)
            {
                ShiftPoint.Relink();
            }

            RelinkBottom();
        }

        /// <summary>
        /// Selection and unselection always cascade to whichever handles exist.
        /// </summary>
        public override void Select()
        {
            base.Select();
            if (_anchorPoint != null)
            {
                _anchorPoint.Select();
            }
            if (_shiftPoint != null)
            {
                _shiftPoint.Select();
            }
        }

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

        #endregion
    }
}

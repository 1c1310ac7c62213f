/*
 * Keeps a Bézier outline as one BezierEntity plus a list of handle lines, two per anchor point,
 * and keeps the curve, that list and each line's segment number in step. Initialize builds the
 * curve and its handles from a flat point list. While IsFix is false, right-clicking the curve
 * splits a segment in two, and right-clicking an inner handle merges two segments back into one.
 * Any change that can alter which handles show ends by assigning VisibilityType to itself, which
 * re-runs its setter to relink, recolour and set opacity. Each add or removal raises an event with
 * the old and new handle positions, so a listener can undo it by calling the opposite overload.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using PointCollection = Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.PointCollection;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    /// <summary>
    /// Entidad de contornos.
    /// </summary>
    public class ContourEntity : BoundEntity
    {
        /// <summary>
        /// Read once from the preferences when the type is first used. The stored value is divided
        /// by ten and applied to each new curve in Initialize.
        /// </summary>
        public static readonly double DefaultContourThickness = Preferences.EasyPreferences.Settings.ContourSettings.Grosor/10;

        /// <summary>
        /// Used while the contour is visible but not selected in Reduced or Invisible mode. A
        /// selected contour uses DefaultExtendedOpacity in every mode, and an unselected Extended
        /// contour uses a literal 1.
        /// </summary>
        private const double DefaultReducedOpacity = 1;
        private const double DefaultExtendedOpacity = .85;
        /// <summary>
        /// Returned by AlternativeOutlineColor when no colour is set, and used as the base colour
        /// of each curve that Initialize builds.
        /// </summary>
        private readonly Color DefaultContourColor = Preferences.EasyPreferences.Settings.ContourSettings.Color;
        /// <summary>
        /// Applied to the curve whenever the VisibilityType setter finds the contour both visible
        /// and selected.
        /// </summary>
        private readonly Color DefaultSelectedContourColor = Preferences.EasyPreferences.Settings.ContourSettings.ColorSelected;

        /// <summary>
        /// Filled only by the dictionary constructor, in enumeration order. Index i is paired with
        /// point i in IddizedPointCollection.
        /// </summary>
        private readonly List<Guid> _guidsPoint = new List<Guid>();

        /// <summary>
        /// Holds the handle lines in a fixed layout for n segments: index 0 is the start handle of
        /// segment 0; then, for each inner anchor, the start handle of segment i+1 followed by the
        /// end handle of segment i; last comes the end handle of segment n-1. Count is therefore
        /// 2n, and for n = 3 the order is F0, F1, S0, F2, S1, S2.
        /// </summary>
        private readonly List<ContourLineEntity> _anchorLines = new List<ContourLineEntity>();
        /// <summary>
        /// This class only forwards Zoom to these entries.
        /// </summary>
        private readonly ICollection<DistinctivePointEntity> _distinctivePointEntitys = new List<DistinctivePointEntity>();
        /// <summary>
        /// Replaced by every Initialize call, so thickness or colour set directly on it is lost
        /// when PointCollection is reassigned.
        /// </summary>
        private BezierEntity _bezierEntity;

        /// <summary>
        /// Null means the default colour. The value is kept here so the VisibilityType setter can
        /// reapply it to a rebuilt curve.
        /// </summary>
        private Color? _alternativeOutlineColor;

        /// <summary>
        /// The arguments are the new start and end handles, the new end points of the two
        /// neighbouring handles, those handles' positions before the change, and the index of the
        /// segment concerned.
        /// </summary>
        public delegate void AnchorPointHandler(Entity sender, ContourLineEntity firstLine, ContourLineEntity secondLine, Point oldFirstShift,
            Point oldSecondShift, Point oldFirstShiftPreviousPosition, Point oldSecondShiftPreviousPosition, int segment);

        public ContourEntity(Canvas inkCanvasParent, Contour contour, PolyBezierSegment polyBezier, Point startPoint,Treatment treatment)
            : base(inkCanvasParent, contour, treatment)
        {
            // The start point and the poly-Bézier points are first flattened into one
            // PointCollection.
            Initialize(PolyBezierToPointCollection(startPoint, polyBezier));
        }

        public ContourEntity(Contour contour, PointCollection pointCollection,Treatment treatment)
            : base(contour, treatment)
        {
            Initialize(pointCollection);
        }
        public ContourEntity(Contour contour, Dictionary<Guid, Point> iddizedPoints,Treatment treatment) : base(contour, treatment)
        {
            // Splits the pairs into ids and points in one pass, so each id keeps the same index as
            // its point.
            List<Point> list = new List<Point>();
            foreach (KeyValuePair<Guid, Point> iddizedPoint in iddizedPoints)
            {
                _guidsPoint.Add(iddizedPoint.Key);
                list.Add(iddizedPoint.Value);
            }

            Initialize(new PointCollection(list));

        }

        public ContourEntity(Canvas inkCanvasParent, Contour contour, PointCollection pointCollection,Treatment treatment)
            : base(inkCanvasParent, contour, treatment)
        {
            Initialize(pointCollection);
        }

        public Point StartPoint
        {
            get { return _bezierEntity.StartPoint; }
            set { _bezierEntity.StartPoint = value; }
        }
        public List<ContourLineEntity> AnchorLines
        {
            get { return _anchorLines; }
        }
        public ICollection<DistinctivePointEntity> DistinctivePointEntitys
        {
            get { return _distinctivePointEntitys; }
        }

        /// <summary>
        /// The getter never returns null, because an unset value falls back to DefaultContourColor.
        /// The setter also recolours the current curve at once.
        /// </summary>
        public Color? AlternativeOutlineColor
        {
            get
            {
                if (_alternativeOutlineColor == null) return DefaultContourColor;
                return _alternativeOutlineColor;
            }
            set
            {
                _bezierEntity.AlternativeOutlineColor = value;
                _alternativeOutlineColor = value;
            }
        }

        /// <summary>
        /// Determina el grosor del contorno.
        /// </summary>
        public double Thickness
        {
            get { return _bezierEntity.Thickness; }
            set { _bezierEntity.Thickness = value; }
        }

        public PenStyle PenStyle { get; set; }

        /// <summary>
        /// Pushes the same opacity to every handle line, so the opacity chosen in the
        /// VisibilityType setter reaches the handles too.
        /// </summary>
        public override double Opacity
        {
            get { return base.Opacity; }
            set
            {
                base.Opacity = value;
                foreach (LinedEntity anchorLine in AnchorLines)
                {
                    anchorLine.Opacity = Opacity;
                }
            }
        }
        /// <summary>
        /// Builds a new dictionary on every read. Points beyond the stored ids get a freshly
        /// generated Guid, so those keys differ between reads. Example: 2 stored ids and 4 points
        /// give the two stored ids plus two new ones.
        /// </summary>
        public Dictionary<Guid, Point> IddizedPointCollection
        {
            get
            {
                Dictionary<Guid, Point> d=new Dictionary<Guid, Point>();
                for (int i = 0; i < _bezierEntity.PointCollection.Count; i++)
                {
                    Guid guid = Guid.NewGuid();
                    if (_guidsPoint.Count > i)
                    {
                        guid = _guidsPoint[i];
                    }
                    d.Add(guid, _bezierEntity.PointCollection[i]);
                }
                return d;
            }
        }

        /// <summary>
        /// Determina la Polígonal del contorno.
        /// </summary>
        public PointCollection PointCollection
        {
            get { return _bezierEntity.PointCollection; }
            // Unlinks the current handles and curve before Initialize builds new ones. Thickness
            // then returns to the default and the colour to DefaultContourColor until
            // VisibilityType is next assigned.
            set
            {
                Unlink();
                Initialize(value);
            }
        }

        /// <summary>
        /// Passes the value to every handle line and to the curve. While it is true, right-clicks
        /// neither add nor remove anchor points.
        /// </summary>
        public override bool IsFix
        {
            get { return base.IsFix; }
            set
            {
                base.IsFix = value;
                foreach (var contourLineEntity in _anchorLines)
                {
                    contourLineEntity.IsFix = IsFix;
                }
                _bezierEntity.IsFix = IsFix;
            }
        }

        /// <summary>
        /// Assigning the current value to itself is the refresh step used throughout the class. The
        /// setter first resets the curve colour to AlternativeOutlineColor, then unlinks every
        /// handle and gives it the matching mode and the contour's visibility. Handles are relinked
        /// only when the contour is visible and selected, which also sets opacity 0.85 and the
        /// selected colour. A visible but unselected contour keeps its handles unlinked at opacity
        /// 1. An invisible contour keeps them unlinked and leaves opacity unchanged.
        /// </summary>
        public override VisibilityType VisibilityType
        {
            get { return base.VisibilityType; }
            set
            {
                base.VisibilityType = value;
                _bezierEntity.AlternativeOutlineColor = AlternativeOutlineColor;
                switch (VisibilityType)
                {
                    case VisibilityType.Invisible:
                    case VisibilityType.Reduced:
                        foreach (var contourLineEntity in AnchorLines)
                        {
                            contourLineEntity.Unlink();
                            contourLineEntity.VisibilityType = VisibilityType.Reduced;
                            contourLineEntity.IsVisible = IsVisible;
                        }
                        if (IsVisible && IsSelected)
                        {
                            // Relinks each inner anchor's pair, the earlier segment's end handle
                            // before the later segment's start handle, then relinks every line
                            // once more, including the two outer handles. For 6 lines the pairs
                            // are indices 2 then 1, and 4 then 3.
                            for (int i = 1; i < AnchorLines.Count - 1; i += 2)
                            {
                                AnchorLines[i + 1].Relink();
                                AnchorLines[i].Relink();
                            }
                            foreach (var anchorLine in AnchorLines)
                            {
                                anchorLine.Relink();
                            }
                            Opacity = DefaultExtendedOpacity;
                            _bezierEntity.AlternativeOutlineColor = DefaultSelectedContourColor;
                        }
                        else if (IsVisible)
                        {
                            foreach (var contourLineEntity in AnchorLines)
                            {
                                contourLineEntity.Unlink();
                            }
                            Opacity = DefaultReducedOpacity;
                        }
                        break;
                    // Follows the same steps as the Reduced case, with the handles put in Extended
                    // mode.
                    case VisibilityType.Extended:
                        foreach (var contourLineEntity in AnchorLines)
                        {
                            contourLineEntity.Unlink();
                            contourLineEntity.VisibilityType = VisibilityType.Extended;
                            contourLineEntity.IsVisible = IsVisible;
                        }
                        if (IsVisible && IsSelected)
                        {
                            for (int i = 1; i < AnchorLines.Count - 1; i += 2)
                            {
                                AnchorLines[i + 1].Relink();
                                AnchorLines[i].Relink();
                            }
                            foreach (var anchorLine in AnchorLines)
                            {
                                anchorLine.Relink();
                            }
                            Opacity = DefaultExtendedOpacity;
                            _bezierEntity.AlternativeOutlineColor = DefaultSelectedContourColor;
                        }
                        else if (IsVisible)
                        {
                            foreach (var contourLineEntity in AnchorLines)
                            {
                                contourLineEntity.Unlink();
                            }
                            Opacity = 1;
                        }
                        break;
                }
            }
        }

        public override bool IsVisible
        {
            get { return base.IsVisible; }
            set
            {
                base.IsVisible = value;
                // Re-runs the VisibilityType setter so the handles follow the new visibility.
                VisibilityType = VisibilityType;
            }
        }

        /// <summary>
        /// Forwarded to the distinctive points and to the listed handles. AddAnchorPoint sets Zoom
        /// on new handles itself, because they are not in the list when they are created.
        /// </summary>
        public override double Zoom
        {
            get { return base.Zoom; }
            set
            {
                base.Zoom = value;
                foreach (DistinctivePointEntity distinctivePointEntity in _distinctivePointEntitys)
                {
                    distinctivePointEntity.Zoom = Zoom;
                }
                foreach (LinedEntity linedEntity in _anchorLines)
                {
                    linedEntity.Zoom = Zoom;
                }
            }
        }

        /// <summary>
        /// Only the handle lines are moved to the new canvas here.
        /// </summary>
        public override Canvas InkCanvasParent
        {
            get { return base.InkCanvasParent; }
            set
            {
                base.InkCanvasParent = value;
                foreach (ContourLineEntity anchorLine in AnchorLines)
                {
                    anchorLine.InkCanvasParent = value;
                }
            }
        }

        public double? AlternativeThickness { get; set; }

        /// <summary>
        /// Raised by the line-taking overloads after the curve and the handle list have already
        /// changed.
        /// </summary>
        public event AnchorPointHandler AddedAnchorPoint;
        public event AnchorPointHandler RemovedAnchorPoint;

        public void OnAddedAnchorPoint(ContourLineEntity firstLine, ContourLineEntity secondLine, Point oldFirstShift,
            Point oldSecondShift, Point oldFirstShiftPreviousPosition, Point oldSecondShiftPreviousPosition, int segment)
        {
            // Copies the delegate before the null check, so a handler removed between the check
            // and the call cannot make the call fail.
            AnchorPointHandler handler = AddedAnchorPoint;
            if (handler != null) handler(this, firstLine, secondLine, oldFirstShift, oldSecondShift,oldFirstShiftPreviousPosition,oldSecondShiftPreviousPosition, segment);
        }

        public void OnRemovedAnchorPoint(ContourLineEntity firstLine, ContourLineEntity secondLine, Point oldFirstShift,
            Point oldSecondShift, Point oldFirstShiftPreviousPosition, Point oldSecondShiftPreviousPosition, int segment)
        {
            AnchorPointHandler handler = RemovedAnchorPoint;
            if (handler != null) handler(this, firstLine, secondLine, oldFirstShift, oldSecondShift, oldFirstShiftPreviousPosition, oldSecondShiftPreviousPosition, segment);
        }

        /// <summary>
        /// Builds the curve first because every handle line is constructed against it, then builds
        /// the handles in the layout described for _anchorLines. The curve starts fixed and not
        /// movable until IsFix is set. The remove handler is wired only to inner end handles, so
        /// the outer start and end handles cannot be removed. Old lines are cleared without
        /// unlinking, because the PointCollection setter unlinks them first.
        /// </summary>
        private void Initialize(PointCollection pointCollection)
        {
            ContourLineEntity firstContourLineEntity = null, secondContourLineEntity = null;
            _bezierEntity = new BezierEntity(InkCanvasParent, new OpacityAndColors(DefaultContourColor), pointCollection);
            _bezierEntity.MouseRightButtonClick += _bezierEntity_MouseRightButtonClick;
            _bezierEntity.Selected += Entity_Selected;
            _bezierEntity.Thickness = DefaultContourThickness;
            _bezierEntity.IsFix = true;
            _bezierEntity.Parent = this;
            _bezierEntity.IsMovable = false;
            _boundFreeEntity = _bezierEntity;

            StartPoint = pointCollection.StartPoint;
            _anchorLines.Clear();
            // contour start point
            firstContourLineEntity = new ContourLineEntity(InkCanvasParent, 0, ContourLineType.FirstBezierContourLine, _bezierEntity);
            firstContourLineEntity.Moved += ContourLine_Moved;
            firstContourLineEntity.Selected += Entity_Selected;
            _anchorLines.Add(firstContourLineEntity);

            // Runs once per inner anchor, n-1 times for n segments. The start handle of segment
            // i+1 is joined through BrotherLine to the end handle of segment i, since both sit on
            // the same anchor.
            for (int i = 0; i < _bezierEntity.PathSegments.Count - 1; i++)
            {
                firstContourLineEntity = new ContourLineEntity(InkCanvasParent, i + 1, ContourLineType.FirstShift, _bezierEntity);
                firstContourLineEntity.Moved += ContourLine_Moved;
                firstContourLineEntity.Selected += Entity_Selected;
                secondContourLineEntity = new ContourLineEntity(InkCanvasParent, i, ContourLineType.SecondShift, _bezierEntity);
                secondContourLineEntity.Moved += ContourLine_Moved;
                secondContourLineEntity.AnchorPointMouseRightButtonClick += contourLineEntity2_AnchorPointMouseRightButtonClick;
                secondContourLineEntity.Selected += Entity_Selected;
                _anchorLines.Add(firstContourLineEntity);
                _anchorLines.Add(secondContourLineEntity);
                firstContourLineEntity.BrotherLine = secondContourLineEntity;
            }
            // contour end point (coincide con el startpoint)
            secondContourLineEntity = new ContourLineEntity(InkCanvasParent, _bezierEntity.PathSegments.Count - 1,
                ContourLineType.SecondShift, _bezierEntity);
            secondContourLineEntity.Moved += ContourLine_Moved;
            secondContourLineEntity.Selected += Entity_Selected;
            _anchorLines.Add(secondContourLineEntity);
        }

        /// <summary>
        /// Selecting the curve or any handle selects the whole contour, and that refresh shows the
        /// handles.
        /// </summary>
        private void Entity_Selected(Entity sender)
        {
            Select();
        }
        /// <summary>
        /// Only inner end handles carry this handler, so sender is always one of those lines.
        /// </summary>
        void contourLineEntity2_AnchorPointMouseRightButtonClick(Entity sender, Point postion)
        {
            if (!IsFix) { 
            RemoveAnchorPoint((ContourLineEntity) sender);
            }
        }
        void _bezierEntity_MouseRightButtonClick(Entity sender, Point postion)
        {
            if (!IsFix)
            {
                AddAnchorPoint(postion);
            }
        }

        /// <summary>
        /// Returns the start point followed by all poly-Bézier points as one flat list, so a
        /// segment holding k points yields k+1 points.
        /// </summary>
        private PointCollection PolyBezierToPointCollection(Point startPoint, PolyBezierSegment polyBezier)
        {
            PointCollection pointCollection = new PointCollection();
            List<Point> aux = new List<Point>();
            aux.Add(startPoint);
            foreach (Point point in polyBezier.Points)
            {
                aux.Add(point);
            }
            pointCollection.Points = aux;
            return pointCollection;
        }

        /// <summary>
        /// Re-raises the move with the moving entity, not this contour, as sender.
        /// </summary>
        public void tempContourPoint_Moved(Entity sender, Point distance)
        {
            OnMoved(sender, distance);
        }

        /// <summary>
        /// Unlinks the handles first, then the curve through the base class.
        /// </summary>
        public override void Unlink()
        {
            foreach (ContourLineEntity contourLine in _anchorLines)
            {
                contourLine.Unlink();
            }
            base.Unlink();
        }

        /// <summary>
        /// Re-runs the VisibilityType setter so handles are relinked only when the contour is
        /// visible and selected, then relinks the base.
        /// </summary>
        public override void Relink()
        {
            VisibilityType = VisibilityType;
            base.Relink();
        }

        public void ContourLine_Moved(Entity sender, Point distance)
        {
            OnMoved(sender, distance);
        }

        /// <summary>
        /// Hit-tests the click against the curve with a tolerance of 0.5, which yields a segment
        /// index and a position along it. If the test fails or throws, nothing is added.
        /// CalculateNode then computes how that segment splits at that position.
        /// </summary>
        public void AddAnchorPoint(Point position)
        {
            var startpoint = new Point();
            var endpoint = new Point();
            var firstControlPointPositionShift = new Point();
            var secondControlPointPositionShift = new Point();
            int segment = 0;
            ContourLineEntity contourLinea = null;
            ContourLineEntity contourLineb = null;
            bool result = false;
            double scale=-1;
            try
            {
                result = StaticBezier.HitedCurve(_bezierEntity.PointCollection, position, out segment, out scale, 0.5);
            }
            catch
            {
                Log.AddError("Se produjo un error al calcular el punto sobre el que se hizo click");
            }
            if (result)
            {
                try
                {
                    StaticBezier.CalculateNode(_bezierEntity.PointCollection, segment, scale, out startpoint, out endpoint, out firstControlPointPositionShift, out secondControlPointPositionShift);
                }
                catch
                {
                    Log.AddError("Se produjo un error al calcular los puntos de división de la curva");
                    return;
                }
                // The end handle of the left half carries the remove handler, and the start handle
                // of the right half does not, as in Initialize. Both get the current zoom now,
                // because the Zoom setter only walks lines already in the list.
                contourLineb = new ContourLineEntity(InkCanvasParent, ContourLineType.SecondShift, _bezierEntity, position, secondControlPointPositionShift);
                contourLineb.Moved += ContourLine_Moved;
                contourLineb.Selected += Entity_Selected;

                contourLineb.AnchorPointMouseRightButtonClick += contourLineEntity2_AnchorPointMouseRightButtonClick;
                contourLineb.Zoom = Zoom;
                contourLinea = new ContourLineEntity(InkCanvasParent, ContourLineType.FirstShift, _bezierEntity, position, firstControlPointPositionShift);
                contourLinea.Moved += ContourLine_Moved;
                contourLinea.Selected += Entity_Selected;
                contourLinea.Zoom = Zoom;

                try
                {
                    // endpoint becomes the new end of the existing start handle, and startpoint
                    // the new end of the existing end handle.
                    AddAnchorPoint(contourLinea, contourLineb, endpoint, startpoint, segment);
                }
                catch
                {
                    Log.AddError("Se produjo una excepcion añadiendo un punto de control");
                }
            }
        }

        /// <summary>
        /// Agrega un punto de control.
        /// </summary>
        /// <param name="firstLine">nuevo </param>
        public void AddAnchorPoint(ContourLineEntity firstLine, ContourLineEntity secondLine, Point oldFirstShift,
            Point oldSecondShift, int segment)
        {
            // Segment s has a start handle, firstChildLine, and an end handle, childSecondLine.
            // Their end points are saved for the event and then replaced with the reshaped values.
            // The segment must contain both kinds of handle, or Find returns null.
            Point oldFirstShiftPreviousPosition, oldSecondShiftPreviousPosition;
            List<ContourLineEntity> segments = CoincidentSegments(AnchorLines, segment);
            ContourLineEntity childSecondLine = segments.Find(SecondShift);
            ContourLineEntity firstChildLine = segments.Find(FirstShift);
            oldFirstShiftPreviousPosition = firstChildLine.EndPoint;
            oldSecondShiftPreviousPosition = childSecondLine.EndPoint;
            firstChildLine.EndPoint = oldFirstShift;
            childSecondLine.EndPoint = oldSecondShift;
            // Inserts the new anchor into the curve at this segment, using the new end handle's
            // start and end points.
            _bezierEntity.AddSegement(oldFirstShift, secondLine.EndPoint, secondLine.StartPoint, segment);
            // Every line at segment s or later moves up by one except the old start handle, so the
            // old end handle now belongs to segment s+1. Splitting segment 1 of 3: F2 and S2
            // become 3, S1 becomes 2, and F1 stays 1.
            foreach (ContourLineEntity anchorLine in AnchorLines)
            {
                if (anchorLine.SegmentNumber >= segment && !ReferenceEquals(anchorLine, firstChildLine))
                {
                    anchorLine.SegmentNumber += 1;
                }
                else
                {
                    anchorLine.SegmentNumber = anchorLine.SegmentNumber;
                }
            }
            // Copies the new start handle's end point into the second half as its first control
            // offset.
            _bezierEntity.PathSegments[segment + 1].FirstControlPointPositionShift = firstLine.EndPoint;
            secondLine.SegmentNumber = segment;
            // Both lines are inserted at the same index, and the second insert pushes secondLine
            // back. This puts the start handle at 2s+1 and the end handle at 2s+2, as the layout
            // requires. For s = 1 the list becomes F0, F1, S0, Fnew, Snew, F2, S1, S2.
            AnchorLines.Insert(segment * 2 + 1, secondLine);
            firstLine.SegmentNumber = segment + 1;
            AnchorLines.Insert(segment * 2 + 1, firstLine);
            firstLine.BrotherLine = secondLine;
            firstLine.Zoom = Zoom;
            secondLine.Zoom = Zoom;
            // Refreshes before raising the event so listeners see the new handles linked, and
            // refreshes again afterwards.
            VisibilityType = VisibilityType;
            OnAddedAnchorPoint(firstLine, secondLine, oldFirstShift, oldSecondShift, oldFirstShiftPreviousPosition, oldSecondShiftPreviousPosition, segment);
            VisibilityType = VisibilityType;
        }

        /// <summary>
        /// Returns every line whose SegmentNumber equals segment; under the kept layout that is
        /// that segment's start handle and end handle. The parameter hides the property of the same
        /// name.
        /// </summary>
        private List<ContourLineEntity> CoincidentSegments(List<ContourLineEntity> AnchorLines, int segment)
        {
            List<ContourLineEntity> al = new List<ContourLineEntity>();
            foreach (var contourLineEntity in AnchorLines)
            {
                if (contourLineEntity.SegmentNumber == segment)
                {
                    al.Add(contourLineEntity);
                }
            }
            return al;
        }

        public bool SecondShift(ContourLineEntity line)
        {
            if (line.ContourLineType == ContourLineType.SecondShift) return true;
            return false;
        }

        /// <summary>
        /// Counts the contour's first handle as a start handle, so segment 0 is found like any
        /// other segment.
        /// </summary>
        public bool FirstShift(ContourLineEntity line)
        {
            if (line.ContourLineType == ContourLineType.FirstBezierContourLine || line.ContourLineType == ContourLineType.FirstShift) return true;
            return false;
        }

        #region RemoveAnchorPoint
        /// <summary>
        /// The given line is the end handle of segment s at the anchor being removed, and its
        /// BrotherLine is the start handle of segment s+1. The current end points of the two
        /// segments' outer handles are passed as the positions to keep, so a right-click removal
        /// leaves the surviving handles where they are.
        /// </summary>
        public void RemoveAnchorPoint(ContourLineEntity contourLineEntity)
        {
            List<ContourLineEntity> segments = CoincidentSegments(AnchorLines, contourLineEntity.SegmentNumber);
            List<ContourLineEntity> Bsegments = CoincidentSegments(AnchorLines, contourLineEntity.BrotherLine.SegmentNumber);
            Point oldFirstShiftPreviousPosition = segments.Find(FirstShift).EndPoint;
            Point oldSecondShiftPreviousPosition = Bsegments.Find(SecondShift).EndPoint;
            RemoveAnchorPoint(contourLineEntity.BrotherLine, contourLineEntity, oldFirstShiftPreviousPosition, oldSecondShiftPreviousPosition, contourLineEntity.SegmentNumber);
        }

        /// <summary>
        /// Merges segments s and s+1. firstChildLine is the start handle of s and childSecondLine
        /// the end handle of s+1. Their current end points are reported as oldFirstShift and
        /// oldSecondShift, and the given previous positions are written back. So passing the values
        /// from an AddedAnchorPoint event restores the handles as they were before that split.
        /// </summary>
        public void RemoveAnchorPoint(ContourLineEntity firstLine, ContourLineEntity secondLine, Point oldFirstShiftPreviousPosition, Point oldSecondShiftPreviousPosition, int segment)
        {
            ContourLineEntity firstChildLine = CoincidentSegments(AnchorLines, secondLine.SegmentNumber).Find(FirstShift);
            ContourLineEntity childSecondLine = CoincidentSegments(AnchorLines, firstLine.SegmentNumber).Find(SecondShift);
            Point oldFirstShift = firstChildLine.EndPoint;
            Point oldSecondShift = childSecondLine.EndPoint;
            _bezierEntity.RemoveSegment(segment);
            firstChildLine.SegmentNumber = segment;
            firstChildLine.EndPoint = oldFirstShiftPreviousPosition;
            childSecondLine.EndPoint = oldSecondShiftPreviousPosition;
            // Both lines are unlinked before they leave the list, since later refreshes and Unlink
            // reach only listed lines.
            secondLine.Unlink();
            firstLine.Unlink();
            AnchorLines.Remove(secondLine);
            AnchorLines.Remove(firstLine);
            // Lines above s move down by one, so the old end handle of s+1 becomes the end handle
            // of s again.
            foreach (ContourLineEntity anchorLine in AnchorLines)
            {
                if (anchorLine.SegmentNumber > segment)
                {
                    anchorLine.SegmentNumber -= 1;
                }
                else
                {
                    anchorLine.SegmentNumber = anchorLine.SegmentNumber;
                }
            }
            OnRemovedAnchorPoint(firstLine, secondLine, oldFirstShift, oldSecondShift, oldFirstShiftPreviousPosition, oldSecondShiftPreviousPosition, segment);
            VisibilityType = VisibilityType;
        }
        #endregion

        public override void Select()
        {
            // The refresh after this shows the handles and the selected colour, because the
            // contour is now selected.
            base.Select();
            VisibilityType = VisibilityType;
        }
        public override void UnSelect()
        {
            // Unselects every handle and the curve, then refreshes. That leaves the handles
            // unlinked and restores the outline colour.
            base.UnSelect();
            foreach (var contourLineEntity in _anchorLines)
            {
                contourLineEntity.UnSelect();
            }
            _bezierEntity.UnSelect();
            VisibilityType = VisibilityType;
        }
    }
}

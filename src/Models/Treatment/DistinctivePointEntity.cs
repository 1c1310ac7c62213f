/*
 * Draws a landmark as three child entities that Initialize creates once: an inner PointEntity, a
 * larger halo PointEntity and a TextEntity for the abbreviation. Every position, zoom, visibility,
 * opacity, fixing and canvas change is then passed on to those children. A move is pushed to the
 * children, snaps the point onto its parent contour when the static FixOnContour switch is on, and
 * then makes each dependent structure and guideline recalculate. For synthetic landmarks, both the
 * position and the red construction lines come from TreatmentCommonFunctions, which receives every
 * landmark entity of the layer and each distinct contour of the analysis layers. The shared
 * _movementSender field records which entity started a move, so the change is not sent back to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using StrokeCollection = System.Windows.Ink.StrokeCollection;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using static Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.Draw;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.Commons;
using Distinctive = Zenvidor.Panacea.Gioconda.Models.Taxonomy;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    /// <summary>
    /// Holds the outline color, fill color and opacity given to a PointEntity. Constructors without
    /// an opacity argument use 1.0, and the single-color constructors use that one color for both
    /// outline and fill.
    /// </summary>
    public struct OpacityAndColors
    {
        public Color DefaultFillColor;
        public double DefaultOpacity;
        public Color DefaultOutlineColor;

        private const double CommonDefaultOpacity = 1.0;

        public OpacityAndColors(Color defaultOutlineColor, Color defaultFillColor)
        {
            DefaultOutlineColor = defaultOutlineColor;
            DefaultFillColor = defaultFillColor;
            DefaultOpacity = CommonDefaultOpacity;
        }

        public OpacityAndColors(Color defaultColor)
        {
            DefaultOutlineColor = defaultColor;
            DefaultFillColor = defaultColor;
            DefaultOpacity = CommonDefaultOpacity;
        }

        public OpacityAndColors(Color defaultColor, double defaultOpacity)
        {
            DefaultOutlineColor = defaultColor;
            DefaultFillColor = defaultColor;
            DefaultOpacity = defaultOpacity;
        }

        public OpacityAndColors(Color defaultOutlineColor, Color defaultFillColor, double defaultOpacity)
        {
            DefaultOutlineColor = defaultOutlineColor;
            DefaultOpacity = defaultOpacity;
            DefaultFillColor = defaultFillColor;
        }
    }

    /// <summary>
    /// A landmark bound to a DistinctivePoint of the taxonomy, drawn as a point, a halo and a text
    /// label that stay together on the canvas.
    /// </summary>
    public class DistinctivePointEntity : BoundEntity
    {
        #region Constructors

        /// <summary>
        /// Initialize must run before any Position assignment, because the Position setter writes
        /// to _boundFreeEntity, the halo and the abbreviation, which are null until Initialize has
        /// created them.
        /// </summary>
        public DistinctivePointEntity(DistinctivePoint distinctivePoint, LayersStudy layersStudy, Treatment treatment)
            : base(distinctivePoint, treatment)
        {
            Initialize(distinctivePoint, layersStudy);
        }

        public DistinctivePointEntity(DistinctivePoint distinctivePoint, Point position, LayersStudy layersStudy, Treatment treatment)
            : base(distinctivePoint, treatment)
        {
            Initialize(distinctivePoint, layersStudy);
            Position = position;
        }

        public DistinctivePointEntity(DistinctivePoint distinctivePoint, Point position, LayersStudy layersStudy, DistinctivePointLayer distinctivePointLayer, Treatment treatment)
            : base(distinctivePoint, treatment)
        {
            // The field is readonly, so it can only be set here; when it is not null,
            // DistinctivePointLayer returns it instead of the study's own landmark layer.
            _distinctivePointLayer = distinctivePointLayer;
            Initialize(distinctivePoint, layersStudy);
            Position = position;
        }

        public DistinctivePointEntity(Canvas inkCanvasParent, DistinctivePoint distinctivePoint, LayersStudy layersStudy, Treatment treatment)
            : base(inkCanvasParent, distinctivePoint, treatment)
        {
            Initialize(distinctivePoint, layersStudy);
            // For a non-synthetic landmark CalculatedPosition returns Position itself, so this
            // assignment only clears _movementSender; a synthetic landmark is placed at its
            // computed location.
            Position = CalculatedPosition;
        }
        public DistinctivePointEntity(Canvas inkCanvasParent, DistinctivePoint distinctivePoint, LayersStudy layersStudy, Point position, Treatment treatment)
            : base(inkCanvasParent, distinctivePoint, treatment)
        {
            Initialize(distinctivePoint, layersStudy);
            Position = position;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Size of the abbreviation text in canvas units, before the zoom handling of TextEntity.
        /// </summary>
        private const double DefaultAbbreviationFontSize = 2.5;
        private readonly Color DefaultAbbreviationColor = Colors.White;
        private readonly FontFamily DefaultAbbreviationFont = new FontFamily("Trebuchet MS");
        /// <summary>
        /// The shift is subtracted from the position after dividing by Zoom, so the label lands at
        /// Y + 2.9 / Zoom; at zoom 1 that is 2.9 units below the point (WPF Y grows downward), and
        /// at zoom 2 it is 1.45.
        /// </summary>
        private readonly Point DefaultAbbreviationShift = new Point(0.0, -2.9);
        private readonly Color DistinctivePointFillColor = EasyPreferences.Settings.DistinctivePointsSettings.InnerColor;
        private readonly Color DistinctivePointOutlineColor = EasyPreferences.Settings.DistinctivePointsSettings.InnerLineColor;
        private readonly Color DistinctivePointOutlineSelectedColor = Colors.Red;
        private readonly Color DistinctivePointSelectedFillColor = Colors.Red;
        /// <summary>
        /// The preference diameter is divided by four for the inner point, so a diameter setting of
        /// 8 gives a size of 2.
        /// </summary>
        private readonly double DistinctivePointSize = EasyPreferences.Settings.DistinctivePointsSettings.InnerDiameter / 4;
        /// <summary>
        /// Thickness preferences are divided by ten, so a setting of 5 draws a 0.5 wide stroke; the
        /// halo thickness below is scaled the same way.
        /// </summary>
        private readonly double DistinctivePointThickness = EasyPreferences.Settings.DistinctivePointsSettings.InnerThickness / 10;
        private readonly Color HaloPointFillColor = EasyPreferences.Settings.DistinctivePointsSettings.HaloColor;
        private readonly Color HaloPointLineColor = EasyPreferences.Settings.DistinctivePointsSettings.HaloLineColor;
        private readonly double HaloPointSize = EasyPreferences.Settings.DistinctivePointsSettings.HaloDiameter;
        private readonly double HaloPointThickness = EasyPreferences.Settings.DistinctivePointsSettings.HaloThickness / 10;
        /// <summary>
        /// Static, so it applies to every landmark at once: while true, each Position change snaps
        /// the point onto its parent contour.
        /// </summary>
        public static Boolean FixOnContour;
        private readonly DistinctivePointLayer _distinctivePointLayer;
        /// <summary>
        /// Construction lines, created in CalculateLines and looked up by their Name; they are
        /// linked and visible only while this landmark is selected.
        /// </summary>
        private readonly List<LineEntity> _controlLineEntities = new List<LineEntity>();
        /// <summary>
        /// Starts as true and changes only when CalculatedPosition is read for a synthetic
        /// landmark.
        /// </summary>
        private Boolean _calculationError = true;
        private TextEntity _abbreviationEntity;
        /// <summary>
        /// Null means the DefaultAbbreviationShift is used; see AbbreviationPositionShift.
        /// </summary>
        private Point? _abbreviationPositionShift;
        private Color? _alternativeFillColor;
        private Color? _alternativeOutlineColor;
        private DistinctivePoint _boundDistinctivePoint;
        /// <summary>
        /// Filled by other code through DependentGuidelines; every guideline is recalculated after
        /// each move, and the collection is set to null in Dispose.
        /// </summary>
        private ICollection<GuidelineEntity> _dependentGuidelines = new List<GuidelineEntity>();
        /// <summary>
        /// Filled by other code through DependentStructures; each is recalculated after a move
        /// unless it started that move, and the collection is set to null in Dispose.
        /// </summary>
        private ICollection<StructureEntity> _dependentStructures = new List<StructureEntity>();
        private PointEntity _haloPointEntity;
        private LayersStudy _layersStudy;
        private PointEntity _pointEntity;
        private Boolean _showAbbreviation = true;
        /// <summary>
        /// PutOnContour moves the point only when the closest contour point is more than 0.1 away.
        /// Position calls PutOnContour, and PutOnContour sets Position, so this threshold is what
        /// ends that nested call once the point lies on the curve.
        /// </summary>
        public const double MinDistanceToCurve = 0.1;
        private const double DefaultOpacity = 1.0;

        #endregion

        #region Private Properties

        /// <summary>
        /// A layer passed to the constructor takes priority; otherwise the landmark layer of the
        /// study is used.
        /// </summary>
        private DistinctivePointLayer DistinctivePointLayer
        {
            get
            {
                if (_distinctivePointLayer != null)
                {
                    return _distinctivePointLayer;
                }
                return _layersStudy.DistinctivePointLayer;
            }
        }

        #endregion

        #region Properties

        public ICollection<GuidelineEntity> DependentGuidelines
        {
            get { return _dependentGuidelines; }
        }

        public ICollection<StructureEntity> DependentStructures
        {
            get { return _dependentStructures; }
        }

        /// <summary>
        /// Children follow the new value first, then the base position is stored, then the contour
        /// parent, snapping, structures and guidelines are updated in that order.
        /// </summary>
        public override Point Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                // An assignment to the current coordinates does nothing except clear
                // _movementSender at the end.
                if (Position.X != value.X || Position.Y != value.Y)
                {
                    // The child that started the move already has the new position, so it is
                    // skipped; any other child is told this entity is the sender, so it does not
                    // send the change back.
                    if (_boundFreeEntity != _movementSender)
                    {
                        _boundFreeEntity._movementSender = this;
                        _boundFreeEntity.Position = value;
                    }
                    if (_haloPointEntity != _movementSender)
                    {
                        _haloPointEntity._movementSender = this;
                        _haloPointEntity.Position = value;
                    }
                    // Reassigning the flag links or unlinks the label again to match the current
                    // IsLinked state.
                    ShowAbbreviation = _showAbbreviation;
                    if (_abbreviationEntity != _movementSender)
                    {
                        _abbreviationEntity._movementSender = this;
                        // The label keeps its offset from the point in screen terms: the shift is
                        // divided by Zoom, as traced at DefaultAbbreviationShift.
                        _abbreviationEntity.Position = new Point(value.X - AbbreviationPositionShift.X / Zoom, value.Y - AbbreviationPositionShift.Y / Zoom);
                    }
                    base.Position = value;

                    // The parent contour is looked up again on every move, so a contour that
                    // gained or lost this landmark is taken into account before snapping.
                    SetContourParent();
                    if (FixOnContour)
                    {
                        if (Parent is ContourEntity)
                        {
                            PutOnContour();
                        }
                    }

                    // A structure that started this move is not recalculated again, because it
                    // caused the change.
                    foreach (var structureEntity in _dependentStructures)
                    {
                        if (_movementSender != structureEntity)
                        {

                            structureEntity.RecalculateStructure();
                        }
                    }

                    // Guidelines have no sender check, so every one is recalculated on each real
                    // move.
                    foreach (var guide in _dependentGuidelines)
                    {
                        guide.Recalculate();
                    }
                }
                // Cleared even when nothing changed, so the next move from any source is passed on
                // to every child.
                _movementSender = null;
            }
        }

        /// <summary>
        /// For a synthetic landmark, computes the location from the other landmarks and contours
        /// and records whether it failed; for any other landmark it returns the stored Position.
        /// </summary>
        public Point CalculatedPosition
        {
            get
            {
                var distinctivePoint = (DistinctivePoint)BoundTaxonomyElement;
                var distinctivePointList = new List<DistinctivePointEntity>();
                var contourList = new List<ContourEntity>();

                if (distinctivePoint.IsSynthetic)
                {
                    foreach (DistinctivePointEntity entity in DistinctivePointLayer.Entities)
                    {
                        distinctivePointList.Add(entity);
                    }
                    // A contour listed in several analysis layers is added only once, because of
                    // the Contains check.
                    foreach (var analysislayer in _layersStudy.AnalysisLayersCollection)
                    {
                        foreach (var entity in analysislayer.Entities)
                        {
                            if (entity is ContourEntity)
                            {
                                var contour = (ContourEntity)entity;
                                if (!contourList.Contains(contour))
                                {
                                    contourList.Add(contour);
                                }
                            }
                        }

                    }
                    Dictionary<string, object> dictionaryOfLines;
                    // VV1 and VV2 are read from the main image of the first study in the
                    // treatment; CalculationError uses the same approach.
                    var calculationResult = TreatmentCommonFunctions.CalculatePoint(distinctivePoint, distinctivePointList, contourList, out dictionaryOfLines, true, _treatment.StudyCollection.FirstOrDefault().GetMainImage().VV1, _treatment.StudyCollection.FirstOrDefault().GetMainImage().VV2);
                    // A result exactly at the origin (0, 0) is recorded as a failed calculation,
                    // but that result is still returned, and a constructor using it places the
                    // point there.
                    if (calculationResult.X == 0 && calculationResult.Y == 0)
                    {
                        _calculationError = true;
                    }
                    else
                    {
                        _calculationError = false;
                    }

                    return calculationResult;
                }
                return Position;

            }
        }

        public String Abbreviation
        {
            get
            {
                return ((DistinctivePoint)BoundTaxonomyElement).Abbreviation;
            }
        }

        /// <summary>
        /// Passes straight through to the label, so it requires the label to exist (after
        /// Initialize, before Dispose).
        /// </summary>
        public Color? AlternativeAbbreviationColor
        {
            get { return _abbreviationEntity.AlternativeFillColor; }
            set { _abbreviationEntity.AlternativeFillColor = value; }
        }

        public Point? AlternativeAbbreviationPositionShift
        {
            get { return _abbreviationPositionShift; }
            // The shift is stored and the label is moved at once using the current Zoom; the Zoom
            // setter assigns it again so the label position matches a new zoom.
            set
            {
                _abbreviationPositionShift = value;
                _abbreviationEntity.Position = new Point(Position.X - AbbreviationPositionShift.X / Zoom, Position.Y - AbbreviationPositionShift.Y / Zoom);
            }
        }

        /// <summary>
        /// Returns the custom shift if one was set, else DefaultAbbreviationShift.
        /// </summary>
        private Point AbbreviationPositionShift
        {
            get
            {
                if (_abbreviationPositionShift.HasValue)
                {
                    return _abbreviationPositionShift.Value;
                }
                else
                {
                    return DefaultAbbreviationShift;
                }
            }
        }

        public Boolean ShowAbbreviation
        {
            get
            {
                return _showAbbreviation;
            }
            set
            {
                _showAbbreviation = value;
                // The label goes on the canvas only when it is enabled and this landmark is
                // linked; in every other case it is unlinked.
                if (ShowAbbreviation && IsLinked)
                {
                    _abbreviationEntity.RelinkBottom();
                }
                else
                {
                    _abbreviationEntity.Unlink();
                }
            }
        }

        /// <summary>
        /// Only the inner point receives the color; the halo keeps its own colors. Select and
        /// UnSelect write the inner point's colors directly and do not change this stored value.
        /// </summary>
        public Color? AlternativeOutlineColor
        {
            get { return _alternativeOutlineColor; }
            set
            {
                _pointEntity.AlternativeOutlineColor = value;
                _alternativeOutlineColor = value;
            }
        }
        public Color? AlternativeFillColor
        {
            get { return _alternativeFillColor; }
            set
            {
                _pointEntity.AlternativeFillColor = value;
                _alternativeFillColor = value;
            }
        }

        /// <summary>
        /// The visible state is copied to the label and the halo after the base property is set.
        /// </summary>
        public override Boolean IsVisible
        {
            get
            {
                return base.IsVisible;
            }
            set
            {
                base.IsVisible = value;
                _abbreviationEntity.IsVisible = IsVisible;
                _haloPointEntity.IsVisible = IsVisible && VisibilityType != VisibilityType.Reduced;
            }
        }

        /// <summary>
        /// Opacity is copied to the label and the halo so the three parts fade together.
        /// </summary>
        public override double Opacity
        {
            get
            {
                return base.Opacity;
            }
            set
            {
                base.Opacity = value;
                _abbreviationEntity.Opacity = Opacity;
                _haloPointEntity.Opacity = Opacity;
            }
        }

        /// <summary>
        /// The label is not updated here because Initialize always makes it fixed.
        /// </summary>
        public override Boolean IsFix
        {
            get
            {
                return base.IsFix;
            }
            set
            {
                base.IsFix = value;
                _haloPointEntity.IsFix = IsFix;
                _pointEntity.IsFix = IsFix;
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
                // Default and Extended show the halo and inner point in extended form. Reduced
                // always hides the halo and keeps only a reduced inner point.
                switch (VisibilityType)
                {
                    case VisibilityType.Default:
                    case VisibilityType.Extended:
                        _haloPointEntity.VisibilityType = VisibilityType.Extended;
                        _haloPointEntity.IsVisible = IsVisible;
                        _pointEntity.VisibilityType = VisibilityType.Extended;
                        _pointEntity.IsVisible = IsVisible;
                        break;
                    case VisibilityType.Reduced:
                        _haloPointEntity.IsVisible = false;
                        _pointEntity.VisibilityType = VisibilityType.Reduced;
                        _pointEntity.IsVisible = IsVisible;
                        break;
                }
            }
        }

        public override double Zoom
        {
            get
            {
                return base.Zoom;
            }
            set
            {
                base.Zoom = value;
                _haloPointEntity.Zoom = Zoom;
                _pointEntity.Zoom = Zoom;
                _abbreviationEntity.Zoom = Zoom;
                // Assigning the current shift again moves the label for the new zoom; for example,
                // going from zoom 1 to zoom 4 shrinks the vertical offset from 2.9 to 0.725.
                AlternativeAbbreviationPositionShift = AbbreviationPositionShift;
                foreach (var t in _controlLineEntities)
                {
                    t.Zoom = Zoom;
                }
            }
        }

        /// <summary>
        /// Only the halo gets the tooltip here; Initialize gives the inner point the same Name
        /// directly.
        /// </summary>
        public override String ToolTip
        {
            get
            {
                return base.ToolTip;
            }
            set
            {
                base.ToolTip = value;
                _haloPointEntity.ToolTip = ToolTip;
            }
        }

        /// <summary>
        /// Shows the result of the most recent CalculatedPosition read; it stays true until a
        /// synthetic calculation gives a non-origin point.
        /// </summary>
        public Boolean CalculationError
        {
            get { return _calculationError; }
        }

        /// <summary>
        /// The children are null before Initialize has run, and the halo and label are null again
        /// after Dispose, so each one is checked before the canvas is passed on.
        /// </summary>
        public override Canvas InkCanvasParent
        {
            get
            {
                return base.InkCanvasParent;
            }
            set
            {
                base.InkCanvasParent = value;
                if (_pointEntity != null)
                {
                    _pointEntity.InkCanvasParent = value;
                }
                if (_haloPointEntity != null)
                {
                    _haloPointEntity.InkCanvasParent = value;
                }
                if (_abbreviationEntity != null)
                {
                    _abbreviationEntity.InkCanvasParent = value;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds the three children, connects their events to this entity and applies the
        /// defaults. It is called only from the constructors, after base construction.
        /// </summary>
        private void Initialize(DistinctivePoint distinctivePoint, LayersStudy layersStudy)
        {
            _layersStudy = layersStudy;
            _boundDistinctivePoint = distinctivePoint;
            // Needs _layersStudy and _boundDistinctivePoint, so it must come after the two
            // assignments above.
            SetContourParent();

            // Without an RGBA color the preference colors are used; otherwise the landmark's own
            // color fills and outlines the inner point.
            if (distinctivePoint.ColorRGBA == null)
                _pointEntity = new PointEntity(InkCanvasParent, new OpacityAndColors(DistinctivePointOutlineColor, DistinctivePointFillColor));
            else
                _pointEntity = new PointEntity(InkCanvasParent, new OpacityAndColors(distinctivePoint.Color, distinctivePoint.Color));
            _pointEntity.Thickness = DistinctivePointThickness;
            _pointEntity.Size = DistinctivePointSize;
            // Moves and selections of either point are sent back up through this entity, so the
            // whole landmark reacts as one.
            _pointEntity.Moved += PointMoved;
            _pointEntity.Selected += new Entity.SelectedHandler(pointEntity_Selected);

            _pointEntity.Parent = this;
            _pointEntity.ToolTip = Name;

            // The base class moves this child; the Position setter also writes to it through this
            // field.
            _boundFreeEntity = _pointEntity;

            // With a landmark color the halo takes it only as its outline; its fill always comes
            // from the halo preference.
            if (distinctivePoint.ColorRGBA == null)
                _haloPointEntity = new PointEntity(InkCanvasParent, new OpacityAndColors(HaloPointLineColor, HaloPointFillColor));
            else
                _haloPointEntity = new PointEntity(InkCanvasParent, new OpacityAndColors(distinctivePoint.Color, HaloPointFillColor));
            _haloPointEntity.Thickness = HaloPointThickness;
            _haloPointEntity.Parent = this;
            _haloPointEntity.Moved += PointMoved;
            _haloPointEntity.Size = HaloPointSize;
            // Goes through the ToolTip override, which also gives the halo the same tooltip.
            ToolTip = Name;
            _haloPointEntity.Selected += new Entity.SelectedHandler(pointEntity_Selected);

            _abbreviationEntity = new TextEntity(InkCanvasParent, distinctivePoint.Abbreviation, DefaultAbbreviationFont, DefaultAbbreviationFontSize);
            _abbreviationEntity.IsFix = true;
            _abbreviationEntity.AlternativeFillColor = DefaultAbbreviationColor;
            // Assigning the shift here is what first places the label next to the point.
            AlternativeAbbreviationPositionShift = DefaultAbbreviationShift;
            // Goes through the Opacity override, so the halo and label also start fully opaque.
            Opacity = DefaultOpacity;

            // Without a canvas the entity stays unlinked; InkCanvasParent can supply one later.
            if (InkCanvasParent != null)
            {
                IsLinked = true;
            }

        }

        /// <summary>
        /// Makes the contour that lists this landmark its Parent. If several contours list it, the
        /// last one found wins; if none does, Parent is left unchanged.
        /// </summary>
        private void SetContourParent()
        {
            foreach (var analysisLayer in _layersStudy.AnalysisLayersCollection)
            {
                foreach (var entity in analysisLayer.Entities)
                {
                    if (entity is ContourEntity)
                    {
                        var contourEntity = (ContourEntity)entity;
                        var contour = (Contour)contourEntity.BoundTaxonomyElement;
                        foreach (var point in contour.DistinctivePoints)
                        {
                            if (_boundDistinctivePoint.Id == point.Id)
                                Parent = contourEntity;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selecting the inner point or the halo selects the whole landmark.
        /// </summary>
        private void pointEntity_Selected(Entity sender)
        {
            Select();
        }

        /// <summary>
        /// For a synthetic landmark whose operation script mentions "Line", solves the operation
        /// again to get its construction points. Those points are paired into named lines, and
        /// existing LineEntity objects are updated or new ones are created. Other landmarks get no
        /// lines.
        /// </summary>
        private void CalculateLines()
        {
            var controlLinesCollection = new Dictionary<string, LinePoints>();
            LinePoints linePoints;

            var distinctivePoint = (DistinctivePoint)BoundTaxonomyElement;
            var distinctivePointList = new List<DistinctivePointEntity>();
            var contourList = new List<ContourEntity>();
            ContourEntity tempContour;
            Dictionary<string, object> dictionaryOfLines;
            ContourEntity contourParent = null;
            OparationReturnType oparationReturnType;
            Boolean isCreated = false;

            if (distinctivePoint.IsSynthetic && _layersStudy != null)
            {
                if (distinctivePoint.Calculation.Operation.OperationScript.Contains("Line"))
                {
                    foreach (DistinctivePointEntity entity in DistinctivePointLayer.Entities)
                    {
                        distinctivePointList.Add(entity);
                    }
                    foreach (var analysislayer in _layersStudy.AnalysisLayersCollection)
                    {
                        foreach (var entity in analysislayer.Entities)
                        {
                            if (entity is ContourEntity)
                            {
                                tempContour = (ContourEntity)entity;
                                if (!contourList.Contains(tempContour))
                                {
                                    contourList.Add(tempContour);
                                }
                            }
                        }

                    }
                    // Like SetContourParent, the last contour that lists this landmark becomes
                    // contourParent; if none does, it stays null.
                    foreach (var contour in contourList)
                    {
                        foreach (var point in ((Contour)contour.BoundTaxonomyElement).DistinctivePoints)
                        {
                            if (distinctivePoint.Id == point.Id)
                            {
                                contourParent = contour;
                            }
                        }
                    }

                    TreatmentCommonFunctions.SolveOperation(distinctivePoint.Calculation.ActualParameterCollection, distinctivePoint.Calculation.Operation, distinctivePointList, contourList, contourParent, out oparationReturnType, out dictionaryOfLines, _treatment.StudyCollection.FirstOrDefault().GetMainImage().VV1, _treatment.StudyCollection.FirstOrDefault().GetMainImage().VV2);

                    // A point key minus its last character names the line it belongs to: for keys
                    // "LineA1" and "LineA2", the first one met sets the Start of "LineA" and the
                    // second sets its End.
                    foreach (string key in dictionaryOfLines.Keys)
                    {
                        if (key.StartsWith("Line"))
                        {
                            if (controlLinesCollection.ContainsKey(key.Remove(key.Length - 1)))
                            {
                                linePoints = new LinePoints();
                                linePoints.Start = controlLinesCollection[key.Remove(key.Length - 1)].Start;
                                linePoints.End = new Point(((PuntoBoo)dictionaryOfLines[key]).PuntoX, ((PuntoBoo)dictionaryOfLines[key]).PuntoY);
                                controlLinesCollection[key.Remove(key.Length - 1)] = linePoints;
                            }
                            else
                            {
                                linePoints = new LinePoints();
                                linePoints.Start = new Point(((PuntoBoo)dictionaryOfLines[key]).PuntoX, ((PuntoBoo)dictionaryOfLines[key]).PuntoY);
                                controlLinesCollection.Add(key.Remove(key.Length - 1), linePoints);
                            }
                        }
                    }

                    foreach (string key in controlLinesCollection.Keys)
                    {
                        foreach (var line in _controlLineEntities)
                        {
                            if (line.Name == key)
                            {
                                line.StartPoint = controlLinesCollection[key].Start;
                                line.EndPoint = controlLinesCollection[key].End;
                                isCreated = true;
                                break;
                            }
                        }

                        if (isCreated == false)
                        {
                            LineEntity lineEntity = new LineEntity(InkCanvasParent, controlLinesCollection[key].Start, controlLinesCollection[key].End);
                            lineEntity.IsFix = true;
                            lineEntity.Zoom = Zoom;
                            lineEntity.Thickness = 0.2;
                            lineEntity.AlternativeOutlineColor = Colors.Red;
                            lineEntity.Name = key;
                            if (IsSelected)
                            {
                                lineEntity.RelinkBottom();
                                lineEntity.IsVisible = true;
                            }
                            else
                            {
                                lineEntity.Unlink();
                                lineEntity.IsVisible = false;
                            }
                            _controlLineEntities.Add(lineEntity);
                        }
                        // Reset for each key, so a match for one line does not stop the creation
                        // of the next.
                        isCreated = false;
                    }
                }
            }
        }

        /// <summary>
        /// Moves the point to the closest point of its parent contour and returns true if it moved.
        /// It returns false when there is no contour parent or the point is already within
        /// MinDistanceToCurve.
        /// </summary>
        public Boolean PutOnContour()
        {
            if (Parent is ContourEntity)
            {
                var newPosition = StaticBezier.ClosestPoint(((ContourEntity)(Parent)).PointCollection, Position);
                if (Point.Subtract(newPosition, Position).Length > MinDistanceToCurve)
                {
                    // With no sender set, every child, structure and guideline follows the snapped
                    // position.
                    _movementSender = null;
                    Position = newPosition;
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Sends a child's move on as a move of the whole landmark, keeping the original distance.
        /// </summary>
        public void PointMoved(Entity sender, Point distance)
        {
            OnMoved(this, distance);
        }

        /// <summary>
        /// Takes the label and the halo off the canvas together with the base entity.
        /// </summary>
        public override void Unlink()
        {
            base.Unlink();
            _abbreviationEntity.Unlink();
            _haloPointEntity.Unlink();
        }

        public override void Relink()
        {
            base.Relink();
            // The label is linked at the bottom, unlike the halo.
            if (_showAbbreviation)
                _abbreviationEntity.RelinkBottom();
            _haloPointEntity.Relink();
        }

        /// <summary>
        /// Unlinks first so nothing stays on the canvas, then disposes the halo and label and sets
        /// them to null. The dependent collections are cleared and set to null, and the control
        /// lines are disposed. Property setters that use the halo or label must not be called
        /// afterwards.
        /// </summary>
        public override void Dispose()
        {
            Unlink();
            if (_haloPointEntity != null)
            {
                _haloPointEntity.Dispose();
                _haloPointEntity = null;
            }
            if (_abbreviationEntity != null)
            {
                _abbreviationEntity.Dispose();
                _abbreviationEntity = null;
            }
            if (_dependentStructures != null)
            {
                _dependentStructures.Clear();
                _dependentStructures = null;
            }
            if (_dependentGuidelines != null)
            {
                _dependentGuidelines.Clear();
                _dependentGuidelines = null;
            }

            foreach (var lineEntity in _controlLineEntities)
            {
                lineEntity.Dispose();
            }
            base.Dispose();
        }

        /// <summary>
        /// Does nothing if already selected. Otherwise it selects both points, paints the inner
        /// point red, and recalculates the construction lines so they match the current positions
        /// before they are shown.
        /// </summary>
        public override void Select()
        {
            if (!IsSelected)
            {
                base.Select();
                _pointEntity.Select();
                _haloPointEntity.Select();
                _pointEntity.AlternativeFillColor = DistinctivePointSelectedFillColor;
                _pointEntity.AlternativeOutlineColor = DistinctivePointOutlineSelectedColor;

                CalculateLines();

                foreach (var t in _controlLineEntities)
                {
                    t.RelinkBottom();
                    t.IsVisible = true;
                }

            }
        }

        /// <summary>
        /// Does nothing unless selected. Restores the inner point's default colors, which also
        /// replaces any alternative colors set on it before, and hides the construction lines.
        /// </summary>
        public override void UnSelect()
        {
            if (IsSelected)
            {
                base.UnSelect();
                _pointEntity.UnSelect();
                _haloPointEntity.UnSelect();
                _pointEntity.AlternativeFillColor = _pointEntity.DefaultFillColor;
                _pointEntity.AlternativeOutlineColor = _pointEntity.DefaultOutlineColor;

                foreach (var t in _controlLineEntities)
                {
                    t.Unlink();
                    t.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Finds the parent contour again, for callers that change which contours list this
        /// landmark without moving it.
        /// </summary>
        public void UpdateParent()
        {
            SetContourParent();
        }

        #endregion
    }
}

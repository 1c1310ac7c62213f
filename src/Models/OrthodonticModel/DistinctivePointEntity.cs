/*
 * Shows one landmark as three child entities that always move together: a small inner point, a
 * larger halo point and a text label. Setting Position sends the new location to each child. It
 * then may snap the landmark onto its parent structure's contour, recomputes the positions of
 * points calculated from this one, and redraws dependent structures, guidelines and measures. The
 * `_movementSender` field records which child started a move, so that child is not pushed back to
 * where it already is; the field is reset at the end of every set. Selecting saves the current
 * colors, paints the landmark red and builds temporary construction guidelines; UnSelect restores
 * the colors and removes the guidelines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    /// <summary>
    /// Wraps a NewDistinctivePoint taxonomy element bound to a Cephalometry. Initialize must run
    /// before Position, the colors or the visibility members are used, because they all touch the
    /// child entities it creates.
    /// </summary>
    public class DistinctivePointEntity : BoundEntity
    {
        #region DataMembers

        /// <summary>
        /// Changing Color recolors the halo outline and also stores the value, so RestoreColor
        /// reapplies it after a selection ends.
        /// </summary>
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(
            "Color", typeof (Color?), typeof (DistinctivePointEntity),
            new PropertyMetadata(null, onChanged_ColorProperty));

        /// <summary>
        /// Initialize binds the label's text two-way to this property, so a new abbreviation shows
        /// up in the label without a redraw.
        /// </summary>
        public static readonly DependencyProperty AbbreviationProperty = DependencyProperty.Register(
            "Abbreviation", typeof (string), typeof (DistinctivePointEntity),
            new PropertyMetadata("", onChanged_AbbreviationProperty));

        public static readonly DependencyProperty TooltipProperty = DependencyProperty.Register(
            "Tooltip", typeof (string), typeof (DistinctivePointEntity),
            new PropertyMetadata(null));

        /// <summary>
        /// Offset in unzoomed units between the landmark and its label, used when
        /// AlternativeAbbreviationPositionShift is null. The Position setter subtracts it divided
        /// by Zoom, so at Zoom 2 the label goes to (X - 0, Y + 1.45).
        /// </summary>
        public Point DefaultAbbreviationShift = new Point(0, -2.9);

        public const double DefaultAbbreviationFontSize = 2.5;
        public const double DefaultMeasureFontSize = 3;
        /// <summary>
        /// PutOnContour moves the point only when it is farther than this from the curve, so very
        /// small differences do not trigger another full Position update.
        /// </summary>
        public const double MinDistanceToCurve = 0.1;
        private const double DefaultOpacity = 1;

        public static Color DefaultAbbreviationColor = Colors.White;
        public static FontFamily DefaultAbbreviationFont = new FontFamily("Trebuchet MS");
        /// <summary>
        /// Static, so turning it on makes every landmark snap to its structure's contour on each
        /// move.
        /// </summary>
        public static bool FixOnContour = false;

        private Color DistinctivePointOutlineSelectedColor = Colors.Red;
        private Color DistinctivePointSelectedFillColor = Colors.Red;

        /// <summary>
        /// These values are read from the preferences once, when each instance is built; later
        /// changes to the preferences affect only new entities.
        /// </summary>
        private Color DistinctivePointFillColor = EasyPreferences.Settings.DistinctivePointsSettings.InnerColor;
        private Color DistinctivePointOutlineColor = EasyPreferences.Settings.DistinctivePointsSettings.InnerLineColor;
        /// <summary>
        /// The diameter is halved to get a size, and Initialize multiplies it by RelativeScale; for
        /// example, a diameter of 4 gives a base size of 2.
        /// </summary>
        private double DistinctivePointSize = EasyPreferences.Settings.DistinctivePointsSettings.InnerDiameter / 2;
        /// <summary>
        /// The preference value is divided by ten, so a thickness setting of 5 draws a 0.5 outline.
        /// </summary>
        private double DistinctivePointThickness = EasyPreferences.Settings.DistinctivePointsSettings.InnerThickness / 10;

        private Color HaloPointFillColor = EasyPreferences.Settings.DistinctivePointsSettings.HaloColor;
        private double HaloPointSize = EasyPreferences.Settings.DistinctivePointsSettings.HaloDiameter;
        private double HaloPointThickness = EasyPreferences.Settings.DistinctivePointsSettings.HaloThickness/10;

        /// <summary>
        /// Control lines are relinked and made visible on Select, follow Zoom in UpdateVisibility,
        /// and are disposed with the landmark.
        /// </summary>
        private readonly List<LineEntity> _controlLineEntities = new List<LineEntity>();
        /// <summary>
        /// Points whose calculus uses this landmark; they are recomputed whenever this landmark
        /// moves. ReCalculatePointDependants refills this list.
        /// </summary>
        private readonly List<DistinctivePointEntity> _dependantPoints = new List<DistinctivePointEntity>();
        /// <summary>
        /// Filled only by ReCalculateDrawDependants; until that method is called, moving the
        /// landmark updates no guidelines, measures or structures.
        /// </summary>
        private readonly List<GuidelineEntity> _dependentGuideLines = new List<GuidelineEntity>();
        private readonly List<MeasureDrawEntity> _dependentMeasures = new List<MeasureDrawEntity>();
        private readonly List<StructureEntity> _dependentStructures = new List<StructureEntity>();
        private TextEntity _abbreviationEntity;
        /// <summary>
        /// Null means the label uses DefaultAbbreviationShift.
        /// </summary>
        private Point? _abbreviationPositionShift;

        private Color? _alternativeFillColor;
        private Color? _alternativeOutlineColor;
        private bool _showAbbreviation = true;
        /// <summary>
        /// Temporary guideline entities that exist only while the landmark is selected.
        /// </summary>
        private List<GuidelineEntity> _calculateLines = new List<GuidelineEntity>();
        private NewDistinctivePoint _boundDistinctivePoint;
        private PointEntity _haloPointEntity;

        /// <summary>
        /// The halo outline color saved by Select and by the Color callback; RestoreColor writes it
        /// back to the halo.
        /// </summary>
        private Color? HaloPointLineColor = null;
        private PointEntity _pointEntity;
        #endregion
  
        public Color? Color
        {
            get { return (Color?) GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public string Abbreviation
        {
            get { return (string) GetValue(AbbreviationProperty); }
            set { SetValue(AbbreviationProperty, value); }
        }

        /// <summary>
        /// This callback reaches _haloPointEntity, which exists only after Initialize has run.
        /// </summary>
        public static void onChanged_ColorProperty(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as DistinctivePointEntity)._haloPointEntity.AlternativeOutlineColor = (Color?) e.NewValue;
            (sender as DistinctivePointEntity).HaloPointLineColor = (Color?) e.NewValue;
        }
        public static void onChanged_AbbreviationProperty(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }
    
        public List<StructureEntity> DependentStructures
        {
            get { return _dependentStructures; }
        }
        public bool IsFree { get; set; }
        /// <summary>
        /// The setter pushes the new location to the inner point, the halo and the label first.
        /// Then it sets the base position, and only then runs the dependant logic, so any
        /// recalculation already sees the updated children.
        /// </summary>
        public override Point Position
        {
            get { return base.Position; }
            set
            {
                // A set to the same coordinates does nothing except clear _movementSender below.
                if (Position.X != value.X || Position.Y != value.Y)
                {
                    var diffX = value.X - Position.X;
                    var diffY = value.Y - Position.Y;

                    // The child is skipped only when it started this move and already sits at the
                    // target. In every other case it is marked so it does not forward the move
                    // back, and then it is moved.
                    if (_boundFreeEntity != _movementSender || _boundFreeEntity.Position != value)
                    {
                        _boundFreeEntity._movementSender = this;
                        _boundFreeEntity.Position = value;
                    }
                    if (_haloPointEntity != _movementSender || _haloPointEntity.Position != value)
                    {
                        _haloPointEntity._movementSender = this;
                        _haloPointEntity.Position = value;
                    }

                    // Assigning the flag to itself runs UpdateVisibility, which copies the current
                    // Zoom and visibility to the halo and the label before they are placed.
                    ShowAbbreviation = _showAbbreviation;
                    if (AbbreviationEntity != _movementSender)
                    {
                        AbbreviationEntity._movementSender = this;
                        // The shift is divided by Zoom so the label keeps the same distance on
                        // screen at any zoom level. For example, with the default shift and Zoom
                        // 4, it lands 0.725 units away on Y.
                        AbbreviationEntity.Position = new Point(value.X - (AbbreviationPositionShift.X/ Zoom),
                                                                value.Y - (AbbreviationPositionShift.Y/ Zoom));
                    }
                    base.Position = value;
                    // A static switch that turns off all dependant updates for every entity.
                    if (Entity.CalculateDependants)
                    {
                        if (!_isDbo)
                        {
                            // The parent structure is resolved again before each snap, because it
                            // may only have become available after construction.
                            SetContourParent();
                            if(FixOnContour)
                            {
                                if (Parent is StructureEntity)
                                    PutOnContour();
                            }

                          
                            // This point's flag is cleared during the loop, so any dependant bound
                            // to the same element fails the check below and is not recomputed by
                            // the moves this loop causes. The saved value is restored afterwards.
                            var setRecalculated = _boundDistinctivePoint.IsRecalculated;
                            _boundDistinctivePoint.IsRecalculated = false;
                            for (var i = 0; i < DependantPoints.Count; i++)
                            {
                                var iPoint = DependantPoints[i];
                                if (iPoint == this && !FixIfCalculated)
                                    continue;

                                if (!iPoint._boundDistinctivePoint.IsRecalculated) continue;
                                var newPoint = iPoint.GetCalculatedPosition();
                                // The position is assigned only when the calculated value differs,
                                // so an unchanged dependant does not start another Position update
                                // chain.
                                if (newPoint != null && !newPoint.Value.Equals(iPoint.Position))
                                    iPoint.Position = newPoint.Value;
                            }
                           _boundDistinctivePoint.IsRecalculated = setRecalculated;
                        }
                        else if (FixOnContour)
                        {
                            if (Parent is StructureEntity)
                                PutOnContour();
                        }

                        foreach (var structure in DependentStructures)
                        {
                            // A structure that is itself dragging this point is not redrawn from
                            // here.
                            if (structure != _movementSender)
                                structure.Redraw();
                        }
                        foreach (var line in DependentGuideLines)
                        {
                            line.Recalculate();
                        }
                        foreach (var measure in DependentMeasures)
                        {
                            measure.Redraw();
                        }
                    }
                }
                // Reset on every path, so the next move starts with no recorded sender.
                _movementSender = null;
            }
        }

        /// <summary>
        /// Returns null when the bound point has no calculus, its calculus has no operation, or
        /// IsFree is set. The construction lines produced by the calculation are discarded.
        /// </summary>
        public Point? GetCalculatedPosition()
        {
            List<Line> calculatedLines;
            Point? newpoint = null;

            if (_boundDistinctivePoint.Calculus != null && _boundDistinctivePoint.Calculus.Operation != null && !IsFree)
                newpoint = CaseCommonFunctions.CalculatePoint(_boundDistinctivePoint,
                    _cepahlometry, true, out calculatedLines);
            return newpoint;
        }

        public Color? AlternativeAbbreviationColor
        {
            get
            {
                return AbbreviationEntity.AlternativeFillColor;
            }
            set
            {
                AbbreviationEntity.AlternativeFillColor = value;
            }
        }

        /// <summary>
        /// Only stores the shift for the Position setter to use. This setter places the label at Y
        /// plus the halo size divided by Zoom; for example, with a halo size 3 and Zoom 2, it lands
        /// at Y + 1.5.
        /// </summary>
        public Point? AlternativeAbbreviationPositionShift
        {
            get { return _abbreviationPositionShift; }
            set
            {
                _abbreviationPositionShift = value;
                if (AbbreviationEntity != null)
                    AbbreviationEntity.Position = new Point(Position.X,
                                                     (Position.Y*Zoom+_haloPointEntity.Size)/Zoom);
            }
        }

        /// <summary>
        /// Falls back to DefaultAbbreviationShift when no alternative shift has been stored.
        /// </summary>
        private Point AbbreviationPositionShift
        { 
            get
            {
                if (_abbreviationPositionShift.HasValue)
                    return _abbreviationPositionShift.Value;
                return DefaultAbbreviationShift;
            }
        }
        public bool ShowAbbreviation
        {
            get { return _showAbbreviation; }
            set
            {
                // The new flag takes effect in UpdateVisibility, which relinks the label when the
                // flag is true and unlinks it when false.
                _showAbbreviation = value;
                UpdateVisibility();
            }
        }

        /// <summary>
        /// Only the inner point receives this color; the halo keeps its own outline color.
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
        /// Pushes the fixed state to both points so neither can be dragged on its own. The label
        /// stays fixed because Initialize sets that separately.
        /// </summary>
        public override bool IsFix
        {
            get { return base.IsFix; }
            set
            {
                base.IsFix = value;
                if (_haloPointEntity != null) _haloPointEntity.IsFix = IsFix;
                if (_pointEntity != null) _pointEntity.IsFix = IsFix;
            }
        }

        public override Canvas InkCanvasParent
        {
            get { return base.InkCanvasParent; }
            // The children are moved to the new canvas before the base class handles its own
            // switch.
            set
            {
                if (_pointEntity != null)
                    _pointEntity.InkCanvasParent = value;
                if (_haloPointEntity != null)
                    _haloPointEntity.InkCanvasParent = value;
                if (AbbreviationEntity != null)
                    AbbreviationEntity.InkCanvasParent = value;
                base.InkCanvasParent = value;
            }
        }

        public DistinctivePointEntity(NewDistinctivePoint distinctivePoint, Cephalometry cephalometry)
            : base(distinctivePoint, cephalometry)
        {
            Initialize(distinctivePoint);
        }
        public DistinctivePointEntity(NewDistinctivePoint distinctivePoint, Point position, Cephalometry cephalometry)
            : base(distinctivePoint, cephalometry)
        {
            Initialize(distinctivePoint);
            Position = position;
        }
        /// <summary>
        /// Starts at the calculated position when the calculus gives one, and otherwise keeps the
        /// position set by the base constructor.
        /// </summary>
        public DistinctivePointEntity(Canvas inkCanvasParent, NewDistinctivePoint distinctivePoint, Cephalometry cephalometry)
            : base(inkCanvasParent, distinctivePoint, cephalometry)
        {
            Initialize(distinctivePoint);
            Position = GetCalculatedPosition() ?? Position;
        }
        public DistinctivePointEntity(Canvas inkCanvasParent, NewDistinctivePoint distinctivePoint, Point position, Cephalometry cephalometry)
            : base(inkCanvasParent, distinctivePoint, cephalometry)
        {
            Initialize(distinctivePoint);
            Position = position;
        }

       

     
        public List<DistinctivePointEntity> DependantPoints
        {
            get { return _dependantPoints; }
        }
        public List<GuidelineEntity> DependentGuideLines
        {
            get { return _dependentGuideLines; }
        }
        public List<MeasureDrawEntity> DependentMeasures
        {
            get { return _dependentMeasures; }
        }

        /// <summary>
        /// Rebuilds the list from the cephalometry's added points. A point is kept when its
        /// taxonomy element's GetDependants list contains this landmark's element; null entries are
        /// ignored.
        /// </summary>
        public void ReCalculatePointDependants()
        {
            DependantPoints.Clear();
            DependantPoints.AddRange(_cepahlometry.AddedDistinctivePoints.Where(e => e != null && e.BoundTaxonomyElement.GetDependants<NewDistinctivePoint>().Contains(_boundDistinctivePoint)));
        }

        /// <summary>
        /// Each list is cleared and refilled in the same way as ReCalculatePointDependants.
        /// Structures are matched through the NewStructure of their StructureDraw element.
        /// </summary>
        public void ReCalculateDrawDependants()
        {
            DependentGuideLines.Clear();
            DependentMeasures.Clear();
            DependentStructures.Clear();

            DependentGuideLines.AddRange(_cepahlometry.DrawEntities.OfType<GuidelineEntity>().Where(e => e.BoundTaxonomyElement.GetDependants<NewDistinctivePoint>().Contains(_boundDistinctivePoint)));
            DependentMeasures.AddRange(_cepahlometry.DrawEntities.OfType<MeasureDrawEntity>().Where(e => e.BoundTaxonomyElement.GetDependants<NewDistinctivePoint>().Contains(_boundDistinctivePoint)));
            DependentStructures.AddRange(_cepahlometry.GetStructureEntities().Where(e => ((StructureDraw)e.BoundTaxonomyElement).NewStructure.GetDependants<NewDistinctivePoint>().Contains(_boundDistinctivePoint)));
        }

        protected override void UpdateVisibility()
        {
            base.UpdateVisibility();
            // While the landmark is not linked, only the base visibility changes; the children
            // keep their previous state.
            if (!IsLinked) return;

            if (_haloPointEntity != null)
            {
                _haloPointEntity.Opacity = Opacity;
                _haloPointEntity.IsVisible = IsVisible;
                _haloPointEntity.Zoom = Zoom;
                _haloPointEntity.ToolTip = ToolTip;
            }

            if (AbbreviationEntity != null)
            {
                AbbreviationEntity.Opacity = Opacity;
                AbbreviationEntity.IsVisible = IsVisible;
                AbbreviationEntity.Zoom = Zoom;
                // The label is linked only while both ShowAbbreviation and IsLinked are true;
                // otherwise it is unlinked but keeps its canvas.
                if (ShowAbbreviation && IsLinked)
                    AbbreviationEntity.Relink();
                else
                    AbbreviationEntity.Unlink(false);
            }
            if (_pointEntity != null)
            {
                _pointEntity.Zoom = Zoom;
                switch (VisibilityType)
                {
                    case VisibilityType.Default:
                    case VisibilityType.Extended:
                        _haloPointEntity.VisibilityType = VisibilityType.Extended;
                        _haloPointEntity.IsVisible = IsVisible;
                        _pointEntity.VisibilityType = VisibilityType.Extended;
                        _pointEntity.IsVisible = IsVisible;
                        break;
                    // In Reduced mode the halo is hidden by setting its opacity to 0, while the
                    // inner point stays visible.
                    case VisibilityType.Reduced:
                        _haloPointEntity.Opacity = 0;
                        _pointEntity.VisibilityType = VisibilityType.Extended;
                        _pointEntity.IsVisible = IsVisible;
                        break;
                }
            }
            // Reassigning the shift places the label again for the current Zoom and halo size.
            AlternativeAbbreviationPositionShift = AbbreviationPositionShift;
            foreach (LineEntity lineEntity in _controlLineEntities)
            {
                lineEntity.Zoom = Zoom;
            }
        }
        /// <summary>
        /// Also called by Redraw to rebuild everything. The steps are: remember the current canvas
        /// and position, unlink and dispose the old children, build new children at the origin,
        /// link them, then restore the position. Restoring the position sends it to the new
        /// children. If the old position was the origin, that final set does nothing.
        /// </summary>
        private void Initialize(NewDistinctivePoint distinctivePoint)
        {
            _boundDistinctivePoint = distinctivePoint;
            ReCalculatePointDependants();

            SetContourParent();
            var prevInkCanvasParent = InkCanvasParent;
            var prevPosition = Position;
            if (_pointEntity != null)
                Unlink(true);
            Position = new Point();
            InkCanvasParent = prevInkCanvasParent;
            if (_pointEntity != null)
            {
                DisposeChildPoints();
                if (_abbreviationEntity != null)
                {
                    BindingOperations.ClearBinding(_abbreviationEntity, TextEntity.TextProperty);
                    _abbreviationEntity.Dispose();
                }
            }

            // When the bound point has its own color, that color is used for both the inner
            // point's outline and fill and for the halo outline. Otherwise the preference colors
            // are used.
            if (distinctivePoint.Color == null)
            {
                _pointEntity = new PointEntity(InkCanvasParent, new OpacityAndColors(DistinctivePointOutlineColor, DistinctivePointFillColor));
                _haloPointEntity = new PointEntity(InkCanvasParent, new OpacityAndColors(EasyPreferences.Settings.DistinctivePointsSettings.HaloLineColor, HaloPointFillColor)); ;
            }
            else
            {
                _pointEntity = new PointEntity(InkCanvasParent, new OpacityAndColors((Color)distinctivePoint.Color, (Color)distinctivePoint.Color));
                _haloPointEntity = new PointEntity(InkCanvasParent, new OpacityAndColors((Color)distinctivePoint.Color, HaloPointFillColor)); ;
            }

            _pointEntity.Thickness = DistinctivePointThickness;
            _pointEntity.Size = DistinctivePointSize * RelativeScale;
            _pointEntity.Moved += PointMoved;
            _pointEntity.Moving += PointMoving;
            _pointEntity.Selected += pointEntity_Selected;
            _pointEntity.Parent = this;
            _pointEntity.ToolTip = Name;
            // The inner point is registered as the base class's free entity, and the Position
            // setter moves it first.
            _boundFreeEntity = _pointEntity;

            _haloPointEntity.Thickness = HaloPointThickness;
            _haloPointEntity.Parent = this;
            _haloPointEntity.Moved += PointMoved;
            _haloPointEntity.Moving += PointMoving;
            _haloPointEntity.Size = HaloPointSize * RelativeScale;
            
            ToolTip = Name;
            _haloPointEntity.Selected += pointEntity_Selected;

            _abbreviationEntity = new TextEntity(InkCanvasParent, distinctivePoint.Abbreviation, DefaultAbbreviationFont, DefaultAbbreviationFontSize);
            // The binding is two-way, so the label's text and the Abbreviation property update
            // each other.
            Binding abbreviationBinding = new Binding { Path = new PropertyPath(AbbreviationProperty), Source = this, Mode = BindingMode.TwoWay };
            BindingOperations.SetBinding(AbbreviationEntity, TextEntity.TextProperty, abbreviationBinding);
            AbbreviationEntity.IsFix = true;
            AbbreviationEntity.AlternativeFillColor = DefaultAbbreviationColor;
            AlternativeAbbreviationPositionShift = DefaultAbbreviationShift;

            Opacity = DefaultOpacity;
            if (InkCanvasParent != null)
                IsLinked = true;

            Relink();

            // The halo is given a higher Z index than the inner point, and Select raises it
            // further, to 7, while the landmark is selected.
            _pointEntity.SetZIndex(1);
            _haloPointEntity.SetZIndex(3);

            Position = prevPosition;
        }

        /// <summary>
        /// Sets Parent only while it is still null. The first choice is the bound point's
        /// ParentStructure. If that yields nothing, it uses the first NewStructure found among the
        /// calculus parameters, taking the matching drawn structure in either case.
        /// </summary>
        private void SetContourParent()
        {
            if(Parent==null && _boundDistinctivePoint.ParentStructure!=null)
            Parent =
                _cepahlometry.GetStructureEntities().FirstOrDefault(
                    e => ((StructureDraw) e.BoundTaxonomyElement).NewStructure == _boundDistinctivePoint.ParentStructure);

            if(Parent == null && _boundDistinctivePoint.Calculus != null &&
                _boundDistinctivePoint.Calculus.Parameters.OfType<CalculatedParameter>().Any(e => e.GiocondaElement is NewStructure))
            {
                var structure =
                _boundDistinctivePoint.Calculus.Parameters.OfType<CalculatedParameter>().First(
                    e => e.GiocondaElement is NewStructure).GiocondaElement;
                Parent =
                    _cepahlometry.GetStructureEntities().FirstOrDefault(
                        e => ((StructureDraw)e.BoundTaxonomyElement).NewStructure ==structure);

            }
        }
        private void pointEntity_Selected(Entity sender)
        {
            Select();
        }

        /// <summary>
        /// Creates one pale violet-red guideline for each NewGuideLine in the bound point's
        /// GetDependants list, replacing any that are already shown.
        /// </summary>
        private void CalculateLines()
        {
            if (_boundDistinctivePoint.Calculus != null)
            {

                RemoveCalculateLines();
                var lines = _boundDistinctivePoint.GetDependants<NewGuideLine>();
                foreach (var line in lines)
                {
                    var refLineDraw = new ReferenceLineDraw(line);
                    var guideLine = new GuidelineEntity(InkCanvasParent, refLineDraw, _cepahlometry)
                    {
                        OnlyVisibleInfito = true
                    };
                    guideLine.Relink();
                    FrameworkElement fe = null;
                    fe = InkCanvasParent.Parent as FrameworkElement;
                    // Climbs the Parent chain from the canvas until it reaches a
                    // NavigationControl, then binds the guideline's Zoom to that control's zoom.
                    while (!(fe is NavigationControl))
                        fe = (fe.Parent as FrameworkElement);
                    var zoomBinding = new Binding { Path = new PropertyPath(NavigationControl.ZoomProperty), Source = fe, Mode = BindingMode.OneWay };
                    BindingOperations.SetBinding(guideLine, ZoomProperty, zoomBinding);


                    guideLine.Color = Colors.PaleVioletRed ;

                    _calculateLines.Add(guideLine);
                }
               
            }
        }

        /// <summary>
        /// Unlinks each temporary guideline, clearing its canvas, and then empties the list.
        /// </summary>
        private void RemoveCalculateLines()
        {
            foreach (var item in _calculateLines)
            {
                item.Unlink(true);
            }
            _calculateLines.Clear();
        }

        /// <summary>
        /// Returns true only when the point was actually moved onto the curve. Nothing happens when
        /// there is no parent structure, the structure has no point collection, or
        /// IsServeralPointAssigned is set.
        /// </summary>
        public Boolean PutOnContour()
        {
            SetContourParent();
            var parentEntity = Parent as StructureEntity;
            if (parentEntity != null && ((StructureEntity)Parent).PointCollection!=null && !parentEntity.IsServeralPointAssigned)
            {
                // For example, when the closest curve point is 0.05 away, nothing moves and the
                // method returns false; when it is 0.3 away, the landmark jumps to that point.
                var testPoint = StaticBezier.ClosestPoint(((StructureEntity)Parent).PointCollection, Position);
                if (Point.Subtract(testPoint, Position).Length > MinDistanceToCurve)
                {
                    // Clearing the sender makes the Position setter move every child, including
                    // one that started the current drag.
                    _movementSender = null;
                    Position = testPoint;
                    return true;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Both child points forward their events through here, so listeners always receive the
        /// landmark rather than a child as the sender.
        /// </summary>
        public void PointMoved(Entity sender, Point distance)
        {
            OnMoved(this, distance);
        }
        public void PointMoving(Entity sender, Point distance)
        {
            OnMoving(this, distance);
        }
        public bool FixIfCalculated { get; set; }

        public TextEntity AbbreviationEntity
        {
            get { return _abbreviationEntity; }
        }


        /// <summary>
        /// The base entity is unlinked first, then the label, the halo and the inner point. Any
        /// exception raised along the way is caught and discarded.
        /// </summary>
        internal override void Unlink(Boolean isClearedInkCanvasParent)
        {
            try
            {
                base.Unlink(isClearedInkCanvasParent);
                if (AbbreviationEntity != null)
                    AbbreviationEntity.Unlink(isClearedInkCanvasParent);
                if (_haloPointEntity != null)
                    _haloPointEntity.Unlink(isClearedInkCanvasParent);
                if (_pointEntity != null)
                    _pointEntity.Unlink(isClearedInkCanvasParent);
            }
            catch {}
        }
        internal override void Relink()
        {
            base.Relink();
            if (_haloPointEntity != null)
                _haloPointEntity.Relink();
            // The label is linked again only when it is meant to be shown.
            if (AbbreviationEntity != null && ShowAbbreviation)
                AbbreviationEntity.Relink();
        }

        /// <summary>
        /// Does nothing when the landmark is already selected. The current alternative colors are
        /// copied into the defaults before being overwritten with red, so RestoreColor can bring
        /// them back.
        /// </summary>
        public override void Select()
        {
            if (!IsSelected)
            {
                base.Select();
                _pointEntity.Select();
                _haloPointEntity.Select();
                _haloPointEntity.SetZIndex(7);
                _pointEntity.DefaultFillColor = _pointEntity.AlternativeFillColor == null
                                                 ? _pointEntity.DefaultFillColor :
                                                  _pointEntity.AlternativeFillColor.Value;
                _pointEntity.DefaultOutlineColor = _pointEntity.AlternativeOutlineColor == null
                                                 ? _pointEntity.DefaultOutlineColor :
                                                  _pointEntity.AlternativeOutlineColor.Value;
                HaloPointLineColor = _haloPointEntity.AlternativeOutlineColor;

                
                
                _pointEntity.AlternativeFillColor = DistinctivePointSelectedFillColor;


                _pointEntity.AlternativeOutlineColor = DistinctivePointOutlineSelectedColor;
                _haloPointEntity.AlternativeOutlineColor = DistinctivePointSelectedFillColor;
                // Free points have no calculus to show, so no construction lines are built for
                // them.
                if (!IsFree)
                    CalculateLines();
                foreach(var controlLine in this._controlLineEntities)
                {
                    controlLine.Relink();
                    controlLine.IsVisible = true;
                }
              
                
               
            }
        }

        /// <summary>
        /// Guarded so that a disposed or unselected entity does not touch its children. The
        /// construction lines are removed in every case.
        /// </summary>
        public override void UnSelect()
        {
            if (IsSelected && !IsDiposed)
            {
                base.UnSelect();
                _pointEntity.UnSelect();
                _haloPointEntity.UnSelect();
                _haloPointEntity.SetZIndex(3);
                RestoreColor();
                UpdateVisibility();
                
            }
            RemoveCalculateLines();
        }

        /// <summary>
        /// Puts back the colors that Select saved into the defaults and into HaloPointLineColor.
        /// </summary>
        private void RestoreColor()
        {
            _pointEntity.AlternativeFillColor = _pointEntity.DefaultFillColor;
            _pointEntity.AlternativeOutlineColor = _pointEntity.DefaultOutlineColor;
            _haloPointEntity.AlternativeOutlineColor = HaloPointLineColor;
        }

        public void UpdateParent()
        {
            SetContourParent();
        }

        public override void Redraw()
        {
            Initialize((NewDistinctivePoint) BoundTaxonomyElement);
        }
        /// <summary>
        /// Moves the landmark through the full Position setter, so the children and all dependants
        /// follow the transformed point.
        /// </summary>
        public override void Transform(GeneralTransform transform)
        {
            Position = transform.Transform(Position);
        }

        public void ClearStructureDependants()
        {
            DependentStructures.Clear();
        }

        /// <summary>
        /// Detaches this entity's handlers from the inner point and the halo, then disposes both.
        /// </summary>
        private void DisposeChildPoints()
        {
            _pointEntity.Moved -= PointMoved;
            _pointEntity.Moving -= PointMoving;
            _pointEntity.Selected -= pointEntity_Selected;
            _pointEntity.Dispose();
            _haloPointEntity.Moved -= PointMoved;
            _haloPointEntity.Moving -= PointMoving;
            _haloPointEntity.Selected -= pointEntity_Selected;
            _haloPointEntity.Dispose();
        }

        /// <summary>
        /// Runs only once. Event handlers are detached before the child points are disposed. The
        /// child references are cleared after base.Dispose, and finally every binding on this
        /// entity is removed.
        /// </summary>
        public override void Dispose()
        {
            if (!IsDiposed)
            {
                DisposeChildPoints();

                foreach (var controlLine in _controlLineEntities)
                {
                    controlLine.Dispose();
                }
                _controlLineEntities.Clear();
                _dependantPoints.Clear();
                _dependentGuideLines.Clear();
                _dependentMeasures.Clear();
                _dependentStructures.Clear();
                if (_abbreviationEntity != null)
                    _abbreviationEntity.Dispose();
                base.Dispose();
                _pointEntity = null;
                _haloPointEntity = null;
                _abbreviationEntity = null;
                BindingOperations.ClearBinding(this, ColorProperty);
                BindingOperations.ClearBinding(this, AbbreviationProperty);
                BindingOperations.ClearBinding(this, TooltipProperty);
                BindingOperations.ClearAllBindings(this);
            }
        }
    }
}

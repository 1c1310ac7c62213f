/*
 * Turns one MeasureDraw into canvas visuals. Initialize asks the measure's calculus for its value
 * and lines, and UpdateLines mirrors each line as a solid segment plus a dashed infinite
 * extension. UpdateLandMarks then adds dimension marks or an arrowed arc and picks a base point
 * and offset for the value label, which CalculateMeasurePosition turns into the label's position.
 * The label's fill colour depends on how many deviations the value lies from the study's norm, and
 * its tooltip carries the norm, the deviation and the interpretation text. Redraw reruns
 * Initialize either at once or queued on the dispatcher, while dragging the label raises Moving
 * and Moved, which write an anchor point and offset back to the MeasureDraw under control of the
 * two fix flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

using Dispatcher = System.Windows.Threading.Dispatcher;
using DispatcherPriority = System.Windows.Threading.DispatcherPriority;

using Ellipse = System.Windows.Shapes.Ellipse;
using Path = System.Windows.Shapes.Path;

using DispatcherOperation = System.Windows.Threading.DispatcherOperation;
using DispatcherOperationStatus = System.Windows.Threading.DispatcherOperationStatus;
using Vector = System.Windows.Vector;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    /// <summary>
    /// Owns every visual it creates (line entities, dimension mark entities, the arc Path and the
    /// value label), and its Unlink, Relink and Dispose pass those calls on to each of them.
    /// </summary>
    public class MeasureDrawEntity : BoundEntity
    {
        /// <summary>
        /// The four label colours are copied from the settings when the instance is constructed, so
        /// a later settings change reaches only entities built afterwards.
        /// </summary>
        private readonly Color COLOR_1DC = Settings.GetNode<MedidaSettings>().Color1D;
        private readonly Color COLOR_2DC = Settings.GetNode<MedidaSettings>().Color2D;
        private readonly Color COLOR_3DC = Settings.GetNode<MedidaSettings>().Color3D;
        private readonly Color COLOR_NORMA = Settings.GetNode<MedidaSettings>().ColorNorma;

        /// <summary>
        /// Shared by every guide line and dimension mark this entity creates and by the arc stroke.
        /// </summary>
        private readonly OpacityAndColors DefaulOpacityAndColorsGuideline = new OpacityAndColors(Settings.GuidelinesSettings.Color);
        /// <summary>
        /// Base stroke width. The dashed extensions use a quarter of it, dimension marks a half and
        /// the arc a sixth; a Grosor of 20 gives 2, then 0.5, 1 and about 0.33.
        /// </summary>
        private double DefaultThickness = Settings.GuidelinesSettings.Grosor / 10.0;

        #region properties
        #region dependency properties

        /// <summary>
        /// Null by default. A change pushes the colour to every line entity as its alternative
        /// outline colour.
        /// </summary>
        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register("Color", typeof(Color?), typeof(MeasureDrawEntity),
                new PropertyMetadata(null, onChanged_ColorProperty));

        /// <summary>
        /// Both fix flags default to true, so the label starts fixed. A change to either flag
        /// reruns OnChangedFixMeasurePosition, which looks only at IsFixMeasurePostion.
        /// </summary>
        public static readonly DependencyProperty IsFixMeasurePostionProperty =
            DependencyProperty.Register("IsFixMeasurePostion", typeof(bool), typeof(MeasureDrawEntity),
                new PropertyMetadata(true, onChanged_IsFixMeasurePostionProperty));

        public static readonly DependencyProperty IsFixMeasureAnchorPointProperty =
            DependencyProperty.Register("IsFixMeasureAnchorPoint", typeof(bool), typeof(MeasureDrawEntity),
                new PropertyMetadata(true, onChanged_IsFixMeasureAnchorPointProperty));

        #endregion
        public Color? Color
        {
            get { return (Color?)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }
        /// <summary>
        /// Set by Hover and reset to false by every Initialize. While true, UpdateVisibility draws
        /// all lines in red and shows the lines, marks and label regardless of the other visibility
        /// flags.
        /// </summary>
        public bool IsIluminated
        {
            get;
            set;
        }
        public bool IsFixMeasurePostion
        {
            get { return (bool)GetValue(IsFixMeasurePostionProperty); }
            set { SetValue(IsFixMeasurePostionProperty, value); }
        }
        public bool IsFixMeasureAnchorPoint
        {
            get { return (bool)GetValue(IsFixMeasureAnchorPointProperty); }
            set { SetValue(IsFixMeasureAnchorPointProperty, value); }
        }
        /// <summary>
        /// Dimension marks for the distance operations. When not empty it holds exactly two
        /// entries, which are created, moved and removed as a pair.
        /// </summary>
        private readonly System.Collections.Generic.List<LineEntity> _landMarkEntities = new System.Collections.Generic.List<LineEntity>();

        public System.Collections.Generic.List<LineEntity> LandMarkEntities
        {
            get
            {
                return _landMarkEntities;
            }
        }
        /// <summary>
        ///     Angle mark
        /// </summary>
        public System.Windows.Shapes.Path AngleLandMark
        {
            get
            {
                return this._angleLandMark;
            }
        }
        /// <summary>
        ///     Measure display
        /// </summary>
        public TextEntity MeasureDisplay
        {
            get
            {
                return this._measureDisplay;
            }
        }
        /// <summary>
        ///     Measure display visible
        /// </summary>
        public bool IsMesureDisplayVisible
        {
            get;
            set;
        }
        /// <summary>
        ///     Measure display postion shift
        /// </summary>
        public System.Windows.Vector MeasureDisplayPostionShift
        {
            get;
            set;
        }
        /// <summary>
        ///     Measure display postion
        /// </summary>
        public System.Windows.Point MeasureDisplayPostion
        {
            get
            {
                return this._measureDisplayPostion;
            }
        }
        /// <summary>
        ///     Line entities
        /// </summary>
        public System.Collections.Generic.List<LineEntity> LineEntities
        {
            get
            {
                return this._lineEntities;
            }
        }

        /// <summary>
        /// InkCanvasParent
        /// </summary>
        public override Canvas InkCanvasParent
        {
            get
            {
                return base.InkCanvasParent;
            }
            set
            {
                // Only the arc Path is taken off the old canvas here; the child entities move
                // through their own InkCanvasParent setters. The arc is put back on a canvas only
                // by Relink.
                if (InkCanvasParent != null)
                {
                    if ((InkCanvasParent).Children.Contains(this._angleLandMark))
                    {
                        (InkCanvasParent).Children.Remove(this._angleLandMark);
                    }
                }
                foreach (LineEntity lineEntity in this.LineEntities)
                {
                    lineEntity.InkCanvasParent = value;
                }
                foreach (LineEntity lineEntity in this.LandMarkEntities)
                {
                    lineEntity.InkCanvasParent = value;
                }
                if (MeasureDisplay != null)
                {
                    MeasureDisplay.InkCanvasParent = value;
                }
                // The base setter runs last, so InkCanvasParent above still returns the old canvas
                // while the arc is removed from it.
                base.InkCanvasParent = value;
            }
        }


        #endregion

        #region DependencyProperties methods

        public static void onChanged_ColorProperty(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // A null NewValue is passed on to each line unchanged, the same as a real colour.
            var color = (Color?)e.NewValue;
            MeasureDrawEntity _sender = (MeasureDrawEntity)sender;
            foreach (LineEntity lineEntity in ((MeasureDrawEntity)sender)._lineEntities)
            {
                lineEntity.AlternativeOutlineColor = color;
            }
            if (color != ((Color?)e.OldValue))
            {
                _sender.UpdateVisibility();
            }

        }
        public static void onChanged_IsFixMeasurePostionProperty(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            MeasureDrawEntity _sender = (MeasureDrawEntity)sender;
            _sender.OnChangedFixMeasurePosition();
        }
        public static void onChanged_IsFixMeasureAnchorPointProperty(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            MeasureDrawEntity _sender = (MeasureDrawEntity)sender;
            _sender.OnChangedFixMeasurePosition();
        }
        #endregion

        /// <summary>
        /// Switches the label between draggable and fixed. When unfixed it listens to Moving and
        /// Moved, clears IsFix and goes through RelinkTop, the same call UpdateVisibility uses for
        /// selected labels. When fixed the handlers are dropped before IsFix is set.
        /// </summary>
        private void OnChangedFixMeasurePosition()
        {
            if (!IsFixMeasurePostion)
            {
                if (_measureDisplay != null)
                {
                    // Removing the handlers before adding them keeps exactly one subscription of
                    // each, however often this runs while the position is unfixed.
                    _measureDisplay.Moved -= _measureDisplay_Moved;
                    _measureDisplay.Moving -= _measureDisplay_Moving;
                    _measureDisplay.Moved += _measureDisplay_Moved;
                    _measureDisplay.Moving += _measureDisplay_Moving;
                    _measureDisplay.IsFix = false;
                    _measureDisplay.RelinkTop();
                }
            }
            else
            {
                if (_measureDisplay != null)
                {
                    _measureDisplay.Moved -= _measureDisplay_Moved;
                    _measureDisplay.Moving -= _measureDisplay_Moving;
                    _measureDisplay.Relink();
                    _measureDisplay.IsFix = true;
                }
            }
        }

        /// <summary>
        /// _measureDraw is assigned before Initialize, which may return early, because the
        /// subscription below uses it.
        /// </summary>
        public MeasureDrawEntity(Canvas inkCanvasParent, MeasureDraw measureDraw, Cephalometry cephalometry) : base(inkCanvasParent, measureDraw, cephalometry)
        {
            _measureDraw = measureDraw;
            Initialize(measureDraw);
            _measureDraw.HasChanged +=_measureDraw_HasChanged;
        }

        #region Privarte Fields
        /// <summary>
        /// Degrees by which each arrow barb is turned away from the radius at the arc's end.
        /// </summary>
        private const double ANGLE_COTA_ANGLE_ARROW = 60.0;

        /// <summary>
        /// Size unit for dimension marks and the arc radius. The default is replaced by MarkSize on
        /// every Initialize.
        /// </summary>
        private double _cota_Length = 2;

        /// <summary>
        /// Numeric result of the last Initialize; it is 0 whenever the calculus returns anything
        /// that is not a double.
        /// </summary>
        public double Value;

        private Path _angleLandMark;
        private PathFigure _figure;
        private TextEntity _measureDisplay;
        /// <summary>
        /// Set to a base point by UpdateLandMarks, then turned into the final label position by
        /// CalculateMeasurePosition.
        /// </summary>
        private Point _measureDisplayPostion;

        private MeasureDraw _measureDraw;
        /// <summary>
        /// Landmark picked while the label is dragged. It survives between drags and is what Moved
        /// anchors the label to.
        /// </summary>
        private DistinctivePointEntity nearPoint;

        private readonly System.Collections.Generic.List<LineEntity> _lineEntities = new System.Collections.Generic.List<LineEntity>();

        #endregion
        /// <summary>
        /// Lines returned by the calculus, passed to both UpdateLines and UpdateLandMarks.
        /// </summary>
        private System.Collections.Generic.List<Line> _lines;

        /// <summary>
        /// Queued Initialize that has not run yet, kept so that a newer Redraw can abort it.
        /// </summary>
        private DispatcherOperation _redrawMeasure;
        #region Methods
        /// <summary>
        /// Rebuilds everything from the calculus result and can run many times on one instance:
        /// existing lines, marks, arc and label are updated in place, and only missing ones are
        /// created.
        /// </summary>
        private void Initialize(MeasureDraw measureDraw)
        {
            if (IsDiposed || (measureDraw.Measure.Calculus == null)) return;

            _measureDraw = measureDraw;
            _cota_Length = _measureDraw.MarkSize;
            string value = string.Empty; ;
            object v = measureDraw.Measure.Calculus.GetValue(_cepahlometry, out _lines);
            if (v is double)
            {
                Value = (double)v;
                // With MeasureDecimalPositions 2 the format is "f2", so 12.348 is shown as 12.35,
                // using the current culture's decimal separator.
                value = Value.ToString("f" + _measureDraw.MeasureDecimalPositions);
            }
            else
            {
                Value = 0;
                if (v is string)
                {
                    value = (string)v;
                }
                else
                {
                    value = "";
                } 
                
            }
            // Lines are refreshed before the landmarks because the angle branch of UpdateLandMarks
            // reads its points from _lineEntities[0] and [2].
            UpdateLines(_lines);
            // When the calculus returns exactly "N.D.", the landmarks are not refreshed and the
            // label gets empty text.
            if (value != "N.D.")
            {
                UpdateLandMarks(_lines, measureDraw.IsMarkVisible);
            }
            else
            {
                value = string.Empty;
            }
            // The label is created lazily, the first time the measure is visible, so
            // _measureDisplay stays null for a measure that has never been shown.
            if (_measureDisplay == null && (_measureDraw.IsMeasureVisible))
            {
                _measureDisplay = new TextEntity(
                    InkCanvasParent, 
                    new OpacityAndColors(DistinctivePointEntity.DefaultAbbreviationColor), "",
                    DistinctivePointEntity.DefaultAbbreviationFont, 3.0) { ToolTip = _measureDraw.Measure.Name };
            }
            if (_measureDraw.IsMeasureVisible)
            {
                _measureDisplay.IsVisible = true;
                _measureDisplay.Text = value;
                _measureDisplay.ToolTip = _measureDraw.Measure.Name;
                // A unit suffix is added only to non-empty text: a degree sign for the three angle
                // operations and a percent sign for the two proportion operations. Every other
                // operation shows the bare number.
                if (!string.IsNullOrEmpty(_measureDisplay.Text))
                {
                    if ((_measureDraw.Measure.Calculus.Operation == Operation.Angulo2R)
                        || (_measureDraw.Measure.Calculus.Operation == Operation.Angulo3P)
                        || (_measureDraw.Measure.Calculus.Operation == Operation.SumaAngulos))
                    {
                        _measureDisplay.Text = _measureDisplay.Text + "º";
                    }
                    else if ((_measureDraw.Measure.Calculus.Operation == Operation.ProporcionMedidas)
                            || (_measureDraw.Measure.Calculus.Operation == Operation.ProporcionAngulos))
                    {
                        _measureDisplay.Text = _measureDisplay.Text + "%";
                    }
                }
                double norma = 0;
                double desviacion = 0;
                // Norms are looked up for the cephalometry's parent study or, failing that, for
                // the active study of the parent's case. Without a study the tooltip keeps only
                // the measure name.
                Study study = _cepahlometry.Parent as Study;
                if ((study == null) && (_cepahlometry.Parent.Case != null))
                {
                    study = _cepahlometry.Parent.Case.ActiveStudy;
                }
                if (study != null)
                {
                    KeyValuePair<double?, double?> nd =
                        CaseCommonFunctions.GetNormaDeviation(measureDraw.Measure.Norms, study);
                    // A missing norm counts as 0 and a missing deviation as 1.
                    norma = nd.Key ?? 0;
                    desviacion = nd.Value ?? 1;
                    // With norma 5 and desviacion 2 the normal band is 3 to 7. Value 8 picks
                    // DesviacionPositiva and 2 picks DesviacionNegativa, while 3 or 7 pick
                    // InterpetracionNorma because both comparisons are strict.
                    string interpretacion =
                        Value > norma + desviacion
                            ? measureDraw.Measure.DesviacionPositiva
                            : (Value < norma - desviacion
                                ? measureDraw.Measure.DesviacionNegativa
                                : measureDraw.Measure.InterpetracionNorma);
                    // The interpretation and observation lines are appended only when the chosen
                    // interpretation text is not empty.
                    interpretacion = !string.IsNullOrEmpty(interpretacion)
                                        ? "\nInterpretación:" + interpretacion + "\nObservaciones:" +
                                          measureDraw.Measure.ObservacionesNorma
                                        : string.Empty;
                    _measureDisplay.ToolTip = _measureDraw.Measure.Name + "\nNorma: " + norma + "\nDesviacion: " +
                                              desviacion + interpretacion;
                }
                
                // A fixed colour set on the MeasureDraw overrides the norm-based colouring.
                if (_measureDraw.IsColorFijo)
                {
                    _measureDisplay.AlternativeFillColor = _measureDraw.MeasureColor;
                }
                else
                {
                    if (measureDraw.Measure.Norms.Count > 0)
                    {
                        // factor counts deviations from the norm. With norma 5, desviacion 2 and
                        // Value 9.5 it is 2.25, which falls in [2, 3) and picks COLOR_2DC. A
                        // factor of exactly 1.0 already counts as COLOR_1DC.
                        double factor = Math.Abs((Value - norma) / desviacion);
                        if (factor < 1.0)
                        {
                            _measureDisplay.AlternativeFillColor = COLOR_NORMA;
                        }
                        else if (factor < 2.0)
                        {
                            _measureDisplay.AlternativeFillColor = COLOR_1DC;
                        }
                        else if (factor < 3.0)
                        {
                            _measureDisplay.AlternativeFillColor = COLOR_2DC;
                        }
                        else
                        {
                            _measureDisplay.AlternativeFillColor = COLOR_3DC;
                        }
                    }
                    else
                    {
                        // A measure with no norms at all gets a black label.
                        _measureDisplay.AlternativeFillColor = Colors.Black;
                    }
                }


                // Order matters: UpdateLandMarks has just set the base position and computed shift
                // that CalculateMeasurePosition combines. Only then is the label moved and its
                // drag mode applied again.
                CalculateMeasurePosition();
                _measureDisplay.Position = this._measureDisplayPostion;
                OnChangedFixMeasurePosition();
            }
            // Every Initialize ends any hover highlight before visibility is applied again.
            IsIluminated = false;
            this.UpdateVisibility();

        }

        /// <summary>
        /// Dragging is possible only for a selected measure. The position is unfixed when the
        /// measure is selected and already has a stored shift, and the anchor is unfixed when it is
        /// selected and IsFixAnchorPoint is false. An unselected measure fixes both.
        /// </summary>
        void _measureDraw_HasChanged(object sender)
        {
            MeasureDraw measure = ((MeasureDraw)sender);
            IsFixMeasurePostion = !measure.IsSelected || !measure.MeasureShiftPosition.HasValue;
            IsFixMeasureAnchorPoint = !measure.IsSelected || measure.IsFixAnchorPoint;
        }
        /// <summary>
        /// A shift stored on the MeasureDraw by an earlier drag wins over the shift computed by
        /// UpdateLandMarks.
        /// </summary>
        private void CalculateMeasurePosition()
        {
            Vector measureDisplayPostionShift = (this._measureDraw.MeasureShiftPosition.HasValue ? this._measureDraw.MeasureShiftPosition.Value : this.MeasureDisplayPostionShift);
            // Without an anchor, the shift is added to the base position that UpdateLandMarks set.
            // A result lying exactly on the origin is replaced by the fallback point (25, 25).
            if (this._measureDraw.MeasureAnchorPoint == null)
            {
                this._measureDisplayPostion += measureDisplayPostionShift;
                if ((this._measureDisplayPostion.X == 0.0) && (this._measureDisplayPostion.Y == 0.0))
                {
                    this._measureDisplayPostion = new Point(25.0, 25.0);
                }
            }
            else
            {
                System.Collections.Generic.List<Line> lineas;
                // With an anchor, the base is the anchor's computed location, or (10, 10) when it
                // cannot be computed. Any earlier position is discarded here.
                this._measureDisplayPostion = CaseCommonFunctions.CalculateBasePoint(this._measureDraw.MeasureAnchorPoint, this._cepahlometry, false, out lineas).GetValueOrDefault(new Point(10.0, 10.0)) + measureDisplayPostionShift;
            }
        }

        /// <summary>
        /// Each line with distinct endpoints maps to two consecutive entities: the solid segment at
        /// an even index and its dashed extension at the next odd index. The first two usable lines
        /// therefore sit at indices 0 and 2.
        /// </summary>
        private void UpdateLines(IList<Line> lines)
        {
            Line line;
            int j = 0;
            for (int i = 0; i < lines.Count; i++)
            {
                line = lines[i];
                // A zero-length line is skipped entirely, which keeps the even/odd pairing intact.
                if (line.PointA != line.PointB)
                {
                    LineEntity lineEntity;
                    // Entities are reused by position j, and j counts only usable lines, so an
                    // existing entity is moved instead of rebuilt.
                    if (this._lineEntities.Count > j)
                    {
                        lineEntity = this._lineEntities[j];
                        lineEntity.PointA = line.PointA;
                        lineEntity.PointB = line.PointB;
                    }
                    else
                    {
                        lineEntity = new LineEntity(InkCanvasParent, line, DefaulOpacityAndColorsGuideline);
                        lineEntity.Thickness = DefaultThickness;
                        this._lineEntities.Add(lineEntity);
                    }
                    j++;
                    // CalculateInfiniteLine extends the segment into the line that is drawn
                    // dashed.
                    Line infinity = Entity.CalculateInfiniteLine(line);
                    LineEntity infinityEntity;
                    if (this._lineEntities.Count > j)
                    {
                        infinityEntity = this._lineEntities[j];
                        infinityEntity.PointA = infinity.PointA;
                        infinityEntity.PointB = infinity.PointB;
                    }
                    else
                    {
                        // A new extension entity is dashed. UpdateVisibility tells extensions from
                        // segments by that dash style, so a reused entity keeps its role only as
                        // long as the indices stay paired.
                        infinityEntity = new LineEntity(InkCanvasParent, infinity, DefaulOpacityAndColorsGuideline);
                        infinityEntity.Thickness = DefaultThickness;
                        infinityEntity.Thickness = (DefaultThickness / 4.0);
                        infinityEntity.PenStyle = PenStyle.Dash;
                        this._lineEntities.Add(infinityEntity);
                    }
                    j++;
                }
            }
        }

        /// <summary>
        /// For each operation this sets _measureDisplayPostion to a base point and
        /// MeasureDisplayPostionShift to an offset for the label. It then creates, moves or removes
        /// the dimension marks or the angle arc according to isMarkVisible.
        /// </summary>
        private void UpdateLandMarks(System.Collections.Generic.List<Line> measureLines, bool isMarkVisible)
        {
            // Any exception inside is swallowed, so the label base and shift stay as they were
            // when the exception was thrown.
            try
            {
                if ((_measureDraw.Measure.Calculus == null) || (_lineEntities.Count == 0)) return;

                if (this._measureDraw.Measure.Calculus.Operation == Operation.DistanciaPuntoAPunto)
                {
                    // Parameters 0 and 1 must be CalculatedParameters that wrap BasePoints. A
                    // point that cannot be computed becomes (0, 0).
                    BasePoint basePointI = (((this._measureDraw.Measure.Calculus.Parameters[0] as CalculatedParameter).GiocondaElement as BasePoint));
                    BasePoint basePointC = (((this._measureDraw.Measure.Calculus.Parameters[1] as CalculatedParameter).GiocondaElement as BasePoint));
                    List<Line> _measureLines;
                    Point point1 = CaseCommonFunctions.CalculateBasePoint(basePointI, this._cepahlometry, false, out _measureLines).GetValueOrDefault();
                    Point point2 = CaseCommonFunctions.CalculateBasePoint(basePointC, this._cepahlometry, false, out _measureLines).GetValueOrDefault();
                    if (isMarkVisible)
                    {
                        // CalculateLandMark is called once with true and once with false, giving
                        // the two dimension marks for this pair of points, each sized by
                        // _cota_Length.
                        Line lineMark = Entity.CalculateLandMark(point1, point2, true, this._cota_Length);
                        if (this._landMarkEntities.Count == 0)
                        {
                            var landMarkEntity = new LineEntity(InkCanvasParent, lineMark, DefaulOpacityAndColorsGuideline);
                            landMarkEntity.Thickness = (DefaultThickness / 2.0);
                            this._landMarkEntities.Insert(0, landMarkEntity);
                            lineMark = Entity.CalculateLandMark(point1, point2, false, this._cota_Length);
                            landMarkEntity = new LineEntity(InkCanvasParent, lineMark, DefaulOpacityAndColorsGuideline);
                            landMarkEntity.Thickness = (DefaultThickness / 2.0);
                            this._landMarkEntities.Insert(0, landMarkEntity);
                        }
                        else
                        {
                            this._landMarkEntities[0].PointA = lineMark.PointA;
                            this._landMarkEntities[0].PointB = lineMark.PointB;
                            lineMark = Entity.CalculateLandMark(point1, point2, false, this._cota_Length);
                            this._landMarkEntities[1].PointA = lineMark.PointA;
                            this._landMarkEntities[1].PointB = lineMark.PointB;
                        }
                    }
                    else
                    {
                        // Hidden marks are unlinked and dropped, not just hidden. They are rebuilt
                        // the next time marks are visible.
                        if (this._landMarkEntities.Count > 0)
                        {
                            this._landMarkEntities[0].Unlink(true);
                            this._landMarkEntities[1].Unlink(true);
                            this._landMarkEntities.Clear();
                        }
                    }
                    // The label sits at the midpoint, offset 5 units along the perpendicular. The
                    // perpendicular is flipped when it points left, so the offset's X is never
                    // negative: for points (0,0) and (0,-10), the raw (-10,0) becomes (5,0).
                    this._measureDisplayPostion = new Point((point1.X + point2.X) / 2.0, (point1.Y + point2.Y) / 2.0);
                    Vector shift = new Vector(point2.Y - point1.Y, point1.X - point2.X);
                    shift.Normalize();
                    shift = Vector.Multiply(5, shift);
                    if (Math.Abs(Vector.AngleBetween(new Vector(1, 0), shift)) > 90.0)
                    {
                        shift.Negate();
                    }
                    this.MeasureDisplayPostionShift = shift;
                }
                else if (this._measureDraw.Measure.Calculus.Operation == Operation.DistanciaPaPsR)
                {
                    // Needs at least two lines and uses the B end of each of the first two. The
                    // same midpoint-and-perpendicular placement and the same mark handling follow.
                    if (measureLines.Count < 2) return;
                    Point pa = measureLines[0].PointB;
                    Point pb = measureLines[1].PointB;
                    _measureDisplayPostion = new Point((pa.X + pb.X) / 2, (pa.Y + pb.Y) / 2);
                    Vector shift = new Vector(pb.Y - pa.Y, pa.X - pb.X);
                    shift.Normalize();
                    shift = Vector.Multiply(5, shift);
                    if (Math.Abs(Vector.AngleBetween(new Vector(1, 0), shift)) > 90.0)
                    {
                        shift.Negate();
                    }
                    this.MeasureDisplayPostionShift = shift;
                    if (isMarkVisible)
                    {
                        Line lineMark = Entity.CalculateLandMark(pa, pb, true, this._cota_Length);
                        if (this._landMarkEntities.Count == 0)
                        {
                            LineEntity landMarkEntity = new LineEntity(InkCanvasParent, lineMark, DefaulOpacityAndColorsGuideline);
                            landMarkEntity.Thickness = (DefaultThickness / 2.0);
                            this._landMarkEntities.Add(landMarkEntity);
                            lineMark = Entity.CalculateLandMark(pa, pb, false, this._cota_Length);
                            landMarkEntity = new LineEntity(InkCanvasParent, lineMark, DefaulOpacityAndColorsGuideline);
                            landMarkEntity.Thickness = (DefaultThickness / 2.0);
                            this._landMarkEntities.Add(landMarkEntity);
                        }
                        else
                        {
                            this._landMarkEntities[0].PointA = lineMark.PointA;
                            this._landMarkEntities[0].PointB = lineMark.PointB;
                            lineMark = Entity.CalculateLandMark(pa, pb, false, this._cota_Length);
                            this._landMarkEntities[1].PointA = lineMark.PointA;
                            this._landMarkEntities[1].PointB = lineMark.PointB;
                        }
                    }
                    else
                    {
                        if (this._landMarkEntities.Count > 0)
                        {
                            this._landMarkEntities[0].Unlink(true);
                            this._landMarkEntities[1].Unlink(true);
                            this._landMarkEntities.Clear();
                        }
                    }
                }
                else if (this._measureDraw.Measure.Calculus.Operation == Operation.DistanciaPaR)
                {
                    // Uses both ends of the first line for the midpoint, the perpendicular offset
                    // and the marks.
                    Point pa = measureLines[0].PointA;
                    Point pb = measureLines[0].PointB;
                    _measureDisplayPostion = new Point((pa.X + pb.X) / 2, (pa.Y + pb.Y) / 2);
                    Vector shift = new Vector(pb.Y - pa.Y, pa.X - pb.X);
                    shift.Normalize();
                    shift = Vector.Multiply(5, shift);
                    if (Math.Abs(Vector.AngleBetween(new Vector(1, 0), shift)) > 90.0)
                    {
                        shift.Negate();
                    }
                    this.MeasureDisplayPostionShift = shift;
                    if (isMarkVisible)
                    {
                        Line lineMark = Entity.CalculateLandMark(pa, pb, true, this._cota_Length);
                        if (this._landMarkEntities.Count == 0)
                        {
                            LineEntity landMarkEntity = new LineEntity(InkCanvasParent, lineMark, DefaulOpacityAndColorsGuideline);
                            landMarkEntity.Thickness = (DefaultThickness / 2.0);
                            this._landMarkEntities.Add(landMarkEntity);
                            lineMark = Entity.CalculateLandMark(pa, pb, false, this._cota_Length);
                            landMarkEntity = new LineEntity(InkCanvasParent, lineMark, DefaulOpacityAndColorsGuideline);
                            landMarkEntity.Thickness = (DefaultThickness / 2.0);
                            this._landMarkEntities.Add(landMarkEntity);
                        }
                        else
                        {
                            this._landMarkEntities[0].PointA = lineMark.PointA;
                            this._landMarkEntities[0].PointB = lineMark.PointB;
                            lineMark = Entity.CalculateLandMark(pa, pb, false, this._cota_Length);
                            this._landMarkEntities[1].PointA = lineMark.PointA;
                            this._landMarkEntities[1].PointB = lineMark.PointB;
                        }
                    }
                    else
                    {
                        if (this._landMarkEntities.Count > 0)
                        {
                            this._landMarkEntities[0].Unlink(true);
                            this._landMarkEntities[1].Unlink(true);
                            this._landMarkEntities.Clear();
                        }
                    }
                }
                else if ((this._measureDraw.Measure.Calculus.Operation == Operation.Angulo2R) || (this._measureDraw.Measure.Calculus.Operation == Operation.Angulo3P))
                {
                    // The arc is drawn between two rays leaving a vertex toward pointA and pointC.
                    // Both points come from the solid segments at indices 0 and 2.
                    Point pointA, vertex, pointC;
                    SweepDirection sweepDirection;
                    double start;
                    double end;
                    if (this._measureDraw.Measure.Calculus.Operation == Operation.Angulo3P)
                    {
                        // Parameters 3 and 4 must be FixParameters that convert to double. The
                        // value end == 0 and, for Angulo2R, start == 1 decide which ray endpoint
                        // becomes pointA.
                        start = Convert.ToDouble(((FixParameter)this._measureDraw.Measure.Calculus.Parameters[3]).Value);
                        end = Convert.ToDouble(((FixParameter)this._measureDraw.Measure.Calculus.Parameters[4]).Value);
                    }
                    else
                    {
                        start = Convert.ToDouble(((FixParameter)this._measureDraw.Measure.Calculus.Parameters[3]).Value);
                        end = Convert.ToDouble(((FixParameter)this._measureDraw.Measure.Calculus.Parameters[4]).Value);
                    }
                    if (this._measureDraw.Measure.Calculus.Operation != Operation.Angulo2R)
                    {
                        // For Angulo3P the vertex is the B end of the first segment, and end
                        // decides whether pointA or pointC takes that segment's A end.
                        if (end == 0.0)
                        {
                            pointA = this._lineEntities[0].PointA;
                            vertex = this._lineEntities[0].PointB;
                            pointC = this._lineEntities[2].PointB;
                        }
                        else
                        {
                            pointC = this._lineEntities[0].PointA;
                            vertex = this._lineEntities[0].PointB;
                            pointA = this._lineEntities[2].PointB;
                        }
                    }
                    else
                    {
                        System.Collections.Generic.List<Line> linea;
                        // For Angulo2R the vertex is the base point in parameter 0, or (10, 10)
                        // when it cannot be computed. The two ray points come from the segments,
                        // and start == 1 swaps them.
                        vertex = CaseCommonFunctions.CalculateBasePoint((this._measureDraw.Measure.Calculus.Parameters[0] as CalculatedParameter).GiocondaElement as BasePoint, this._cepahlometry, false, out linea).GetValueOrDefault(new Point(10.0, 10.0));
                        if (end == 0.0)
                        {
                            pointA = this._lineEntities[0].PointB;
                            pointC = this._lineEntities[2].PointB;
                        }
                        else
                        {
                            pointA = this._lineEntities[0].PointB;
                            pointC = this._lineEntities[2].PointA;
                        }
                        if (start == 1.0)
                        {
                            Point t = pointA;
                            pointA = pointC;
                            pointC = t;
                        }
                    }
                    // sizeFactor is sqrt(90 / |Value|) clamped to [0.9, 2]. With _cota_Length 2,
                    // 45 degrees gives about 1.414 and a radius of about 5.66. 20 degrees clamps
                    // to 2 (radius 8), and 200 degrees clamps to 0.9 (radius 3.6) and also sets
                    // the large-arc flag. A Value of 0 gives infinity, which clamps to 2.
                    double v = Math.Abs(this.Value);
                    bool useTwoQuadrants = v > 180.0;
                    double sizeFactor = Math.Sqrt(90.0 / v);
                    sizeFactor = sizeFactor > 2.0 ? 2.0 : sizeFactor;
                    sizeFactor = sizeFactor < 0.9 ? 0.9 : sizeFactor;
                    double radius = _cota_Length * 2.0 * sizeFactor;
                    Vector vectorA = pointA - vertex;
                    vectorA.Normalize();
                    vectorA = Vector.Multiply(radius, vectorA);
                    Point freeEndArrowA = vertex + vectorA;
                    Vector vectorC = pointC - vertex;
                    vectorC.Normalize();
                    vectorC = Vector.Multiply(radius, vectorC);
                    Point freeEndArrowC = vertex + vectorC;
                    // The label offset runs along the sum of the two radius vectors, rescaled to
                    // the radius, and the base position is the vertex. CalculateMeasurePosition
                    // therefore puts the value on the bisector, one radius away from the vertex.
                    MeasureDisplayPostionShift = vectorA + vectorC;
                    MeasureDisplayPostionShift = Vector.Multiply(1 / MeasureDisplayPostionShift.Length, MeasureDisplayPostionShift);
                    MeasureDisplayPostionShift = Vector.Multiply(radius, MeasureDisplayPostionShift);
                    _measureDisplayPostion = vertex;
                    Matrix matrix = Matrix.Identity;
                    // Positive values sweep counterclockwise and turn the barbs by +60 degrees;
                    // all other values sweep clockwise and turn them by -60 degrees.
                    if (Value > 0.0)
                    {
                        sweepDirection = SweepDirection.Counterclockwise;
                        matrix.Rotate(ANGLE_COTA_ANGLE_ARROW);
                    }
                    else
                    {
                        sweepDirection = SweepDirection.Clockwise;
                        matrix.Rotate(-ANGLE_COTA_ANGLE_ARROW);
                    }
                    // The barb vector is the radius direction at the arc end, scaled to
                    // sqrt(radius) / (3 * sizeFactor). It is rotated once for the first barb and
                    // again for the second. For radius 5.66 and sizeFactor 1.414 its length is
                    // about 0.56.
                    vectorC.Normalize();
                    vectorC = Vector.Multiply(Math.Sqrt(radius) / (sizeFactor * 3), vectorC);
                    vectorC = matrix.Transform(vectorC);
                    if (isMarkVisible)
                    {
                        ArcSegment arc;
                        LineSegment lineArrowRight, lineA, lineArrowLeft;
                        // The Path and its figure are built once and inserted at index 0 of the
                        // canvas children, so the arc is drawn beneath the existing children.
                        // Later calls only update the segments.
                        if (this._angleLandMark == null)
                        {
                            this._angleLandMark = new Path();
                            PathGeometry measureLandMarkPathGeometry = new PathGeometry();
                            this._figure = new PathFigure();
                            measureLandMarkPathGeometry.Figures.Add(this._figure);
                            this._angleLandMark.Stroke = new SolidColorBrush(DefaulOpacityAndColorsGuideline.DefaultOutlineColor);
                            // The stroke width uses RelativeScale only when the Path is created; a
                            // reused Path keeps this width.
                            this._angleLandMark.StrokeThickness = (DefaultThickness / 6.0) * RelativeScale;
                            this._angleLandMark.Data = measureLandMarkPathGeometry;
                            if (InkCanvasParent != null)
                            {
                                (InkCanvasParent).Children.Insert(0, this._angleLandMark);
                            }
                        }
                        this._figure.StartPoint = freeEndArrowA;
                        // Reuse relies on a fixed segment order: arc, first barb, an unstroked
                        // move back to the arc end, then the second barb.
                        if (this._figure.Segments.Count > 0)
                        {
                            arc = (ArcSegment)this._figure.Segments[0];
                            arc.SweepDirection = sweepDirection;
                            arc.Point = freeEndArrowC;
                            arc.IsLargeArc = useTwoQuadrants;
                            arc.Size = new System.Windows.Size(radius, radius);
                            lineArrowRight = (LineSegment)this._figure.Segments[1];
                            lineArrowRight.Point = freeEndArrowC + vectorC;
                            lineA = (LineSegment)this._figure.Segments[2];
                            lineA.Point = freeEndArrowC;
                            lineArrowLeft = (LineSegment)this._figure.Segments[3];
                            vectorC = matrix.Transform(vectorC);
                            lineArrowLeft.Point = freeEndArrowC + vectorC;
                        }
                        else
                        {
                            arc = new ArcSegment(freeEndArrowC, new System.Windows.Size(radius, radius), 0.0, useTwoQuadrants, sweepDirection, true);
                            this._figure.Segments.Add(arc);
                            lineArrowRight = new LineSegment(freeEndArrowC + vectorC, true);
                            this._figure.Segments.Add(lineArrowRight);
                            // isStroked is false: this segment only brings the pen back to the arc
                            // end, so that the second barb starts there.
                            lineA = new LineSegment(freeEndArrowC, false);
                            this._figure.Segments.Add(lineA);
                            vectorC = matrix.Transform(vectorC);
                            lineArrowLeft = new LineSegment(freeEndArrowC + vectorC, true);
                            this._figure.Segments.Add(lineArrowLeft);
                        }
                    }
                    else
                    {
                        // Hiding the mark removes the Path and drops it, so the next visible call
                        // builds a new Path and figure.
                        if ((this._angleLandMark != null)
                            && (InkCanvasParent != null))
                        {
                            InkCanvasParent.Children.Remove(
                                this._angleLandMark);
                            this._angleLandMark = null;
                        }
                    }
                }
                else if (this._measureDraw.Measure.Calculus.Operation == Operation.SumaAngulos)
                {
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Matches the signature of Initialize so that it can be queued through
        /// Dispatcher.BeginInvoke.
        /// </summary>
        public delegate void RedrawMeasureHandler(MeasureDraw measureDraw);

        /// <summary>
        /// When _isDbo is set, the rebuild runs at once. Otherwise it is queued at Background
        /// priority after aborting any earlier request that has not completed, so a burst of Redraw
        /// calls ends in a single Initialize.
        /// </summary>
        public override void Redraw()
        {
            if (_isDbo)
            {
                Initialize(this._measureDraw);
            }
            else
            {
                if (this._redrawMeasure != null)
                    if (this._redrawMeasure.Status != DispatcherOperationStatus.Completed)
                    {
                        this._redrawMeasure.Abort();
                    }
                _redrawMeasure = this.Dispatcher.BeginInvoke(new RedrawMeasureHandler(Initialize),
                    DispatcherPriority.Background, this._measureDraw);
            }
        }

        /// <summary>
        /// Always throws: the measure is rebuilt only from the cephalometry through Redraw.
        /// </summary>
        public override void Transform(GeneralTransform transform)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Here the second argument is compared with landmark positions as a point. With the anchor
        /// unfixed, every added distinctive point is unselected and the nearest visible, linked one
        /// is selected. With the anchor fixed, the point bound to the stored anchor is selected
        /// instead. In both cases its name goes to NameNearPointDysplay.
        /// </summary>
        void _measureDisplay_Moving(Entity sender, Point distance)
        {
            if (!IsFixMeasureAnchorPoint)
            {
                double minDistancia = double.MaxValue;

                // If no point qualifies, nearPoint keeps the value it had from an earlier drag.
                for (int i = 0, loopTo = this._cepahlometry.AddedDistinctivePoints.Count; i < loopTo; i++)
                {
                    var _dp = this._cepahlometry.AddedDistinctivePoints[i];
                    if (_dp.IsVisible && _dp.IsLinked)
                    {
                        double distancia = (distance - _dp.Position).Length;
                        if (distancia < minDistancia)
                        {
                            this.nearPoint = _dp;
                            minDistancia = distancia;
                        }
                    }
                    _dp.UnSelect();
                }
                if (nearPoint != null)
                {
                    nearPoint.Select();
                }
            }
            else if (_measureDraw.MeasureAnchorPoint != null)
            {
                for (int i = 0, loopTo = this._cepahlometry.AddedDistinctivePoints.Count; i < loopTo; i++)
                {
                    var _dp = this._cepahlometry.AddedDistinctivePoints[i];
                    if (_dp.BoundTaxonomyElement == _measureDraw.MeasureAnchorPoint)
                    {
                        nearPoint = _dp;
                        nearPoint.Select();
                        break;
                    }
                }
            }
            if (nearPoint != null)
            {
                this._measureDraw.NameNearPointDysplay = this.nearPoint.Name;
            }
        }

        /// <summary>
        /// With the anchor unfixed and a point picked, the label is anchored to that point, and the
        /// stored shift becomes the label position minus the point position. Otherwise the drag
        /// delta is subtracted from the stored shift, or from the computed shift when none is
        /// stored: shift (5, 0) with delta (2, -3) gives (3, 3).
        /// </summary>
        void _measureDisplay_Moved(Entity sender, Point distance)
        {
            if (!IsFixMeasureAnchorPoint &&
                 nearPoint != null)
            {
                Vector vector = new Vector(sender.Position.X - nearPoint.Position.X, sender.Position.Y - nearPoint.Position.Y);
                this._measureDraw.MeasureAnchorPoint = (BasePoint)nearPoint.BoundTaxonomyElement;
                this._measureDraw.MeasureShiftPosition = vector;
            }
            else
            {
                if (!this._measureDraw.MeasureShiftPosition.HasValue)
                {
                    this._measureDraw.MeasureShiftPosition = new Vector(MeasureDisplayPostionShift.X - distance.X, MeasureDisplayPostionShift.Y - distance.Y);
                }
                else
                {
                    this._measureDraw.MeasureShiftPosition = new Vector((this._measureDraw.MeasureShiftPosition).Value.X - distance.X, (this._measureDraw.MeasureShiftPosition).Value.Y - distance.Y);
                }
            }
            if (this.nearPoint != null)
            {
                this.nearPoint.UnSelect();
            }
        }

        /// <summary>
        /// Detaches every child visual together with this entity. The arc Path is only taken off
        /// the canvas, not dropped, so Relink can add it back.
        /// </summary>
        internal override void Unlink(bool isClearedInkCanvasParent)
        {
            foreach (LineEntity entity in this.LineEntities)
            {
                entity.Unlink(isClearedInkCanvasParent);
            }
            foreach (LineEntity entity in this.LandMarkEntities)
            {
                entity.Unlink(isClearedInkCanvasParent);
            }
            if ((this._angleLandMark != null)
                && ((InkCanvasParent) != null))
            {
                (InkCanvasParent).Children.Remove(this._angleLandMark);
            }
            if (this.MeasureDisplay != null)
            {
                this.MeasureDisplay.Unlink(isClearedInkCanvasParent);
            }
            base.Unlink(isClearedInkCanvasParent);
        }
        /// <summary>
        /// Reattaches the children. The arc Path is appended only when the canvas does not already
        /// contain it, which places it after the existing children.
        /// </summary>
        internal override void Relink()
        {
            foreach (LineEntity entity in this.LineEntities)
            {
                entity.Relink();
            }
            foreach (LineEntity entity in this.LandMarkEntities)
            {
                entity.Relink();
            }
            if (this.MeasureDisplay != null)
            {
                this.MeasureDisplay.Relink();
            }
            if (this._angleLandMark != null)
            {
                if (InkCanvasParent != null)
                {
                    if (!(InkCanvasParent).Children.Contains(this._angleLandMark))
                    {
                        (InkCanvasParent).Children.Add(this._angleLandMark);
                    }
                }
            }
            if (this.MeasureDisplay != null)
            {
                this.MeasureDisplay.Relink();
            }
            base.Relink();
        }

        /// <summary>
        /// When isCloseProperties is true, the highlight state is left as it is and only visibility
        /// is applied again; otherwise the highlight follows isHover.
        /// </summary>
        public void Hover(bool isHover, bool isCloseProperties)
        {
            if (isHover)
            {
                if (!isCloseProperties)
                {
                    this.IsIluminated = true;
                }
            }
            else
            {
                if (!isCloseProperties)
                {
                    this.IsIluminated = false;
                }
            }
            this.UpdateVisibility();
        }

        #region IO

        /// <summary>
        /// Zoom, visibility and outline colour are applied again to every line. Highlighting
        /// overrides the flags: an illuminated measure shows its lines in red and keeps its marks
        /// and label shown, whatever IsVisible and the MeasureDraw flags say.
        /// </summary>
        protected override void UpdateVisibility()
        {
            base.UpdateVisibility();
            foreach (LineEntity lineEntity in this._lineEntities)
            {
                if (lineEntity == null)
                {
                    continue;
                }
                lineEntity.Zoom = this.Zoom;
                // Dashed extensions also need IsMeasureReferenceVisible; solid segments need only
                // IsVisible and the MeasureDraw's own IsVisible.
                if (lineEntity.PenStyle == PenStyle.Dash)
                {
                    lineEntity.IsVisible = (((IsVisible) && (this._measureDraw.IsMeasureReferenceVisible)) && (this._measureDraw.IsVisible)) || this.IsIluminated;
                }
                else
                {
                    lineEntity.IsVisible = ((IsVisible) && (this._measureDraw.IsVisible)) || this.IsIluminated;
                }
                if (this.IsIluminated)
                {
                    lineEntity.AlternativeOutlineColor = Colors.Red;
                }
                else
                {
                    lineEntity.AlternativeOutlineColor = this.Color ?? Settings.GuidelinesSettings.Color;
                }
                lineEntity.ToolTip = _measureDraw.Measure.Name;
            }
            if (this._measureDraw != null)
            {
                // Hidden marks are unlinked and discarded, not just hidden. The next Initialize
                // recreates them through UpdateLandMarks when marks are visible.
                if (((!IsVisible) || (!this._measureDraw.IsMarkVisible)) && !this.IsIluminated)
                {
                    foreach (LineEntity lineEntity in this._landMarkEntities)
                    {
                        if (lineEntity == null)
                        {
                            continue;
                        }
                        lineEntity.Unlink(true);
                    }
                    this._landMarkEntities.Clear();
                }

                foreach (LineEntity lineEntity in this._landMarkEntities)
                {
                    lineEntity.InkCanvasParent = lineEntity.InkCanvasParent;
                }
                if (this._measureDraw.Measure != null)
                {
                    this.ToolTip = _measureDraw.Measure.Name;
                }
                if (_measureDisplay != null)
                {
                    // Selected or highlighted labels go through RelinkTop, all others through
                    // Relink.
                    if ((this.IsSelected || this._measureDraw.IsSelected) || IsIluminated)
                    {
                        _measureDisplay.RelinkTop();
                    }
                    else
                    {
                        _measureDisplay.Relink();
                    }
                    _measureDisplay.Zoom = Zoom;
                    // Setting Position to the origin and back gives the setter two real changes,
                    // so any work it does on a change runs again after the new Zoom, although the
                    // final position is the same.
                    Point position = _measureDisplay.Position;
                    _measureDisplay.Position = new Point(0, 0);
                    _measureDisplay.Position = position;
                    _measureDisplay.IsVisible = ((IsVisible) && (this._measureDraw.IsMeasureVisible)) || this.IsIluminated;

                }
            }
        }

        #endregion

        /// <summary>
        /// Visuals are unlinked before the children are disposed. The label's drag handlers and the
        /// HasChanged subscription are removed so that nothing calls back into this instance, and
        /// the bindings are cleared last.
        /// </summary>
        public override void Dispose()
        {
            this.Unlink(true);

            if (this.MeasureDisplay != null)
            {
                this._measureDisplay.Moved -= this._measureDisplay_Moved;
                this._measureDisplay.Moving -= this._measureDisplay_Moving;
                this._measureDisplay.Dispose();
            }
            foreach (LineEntity lineEntity in this._lineEntities)
            {
                lineEntity.Dispose();
            }
            foreach (LineEntity lineEntity in this._landMarkEntities)
            {
                lineEntity.Dispose();
            }
            if (_measureDraw != null)
            {
                _measureDraw.HasChanged -= _measureDraw_HasChanged;
                // _measureDraw is set to null after the unsubscribe, so this instance must not be
                // redrawn or updated after Dispose.
                _measureDraw = null;
            }
            _measureDisplay = null;
            this._lineEntities.Clear();
            this._landMarkEntities.Clear();

            base.Dispose();
            BindingOperations.ClearBinding(this, IsFixMeasureAnchorPointProperty);
            BindingOperations.ClearBinding(this, IsFixMeasurePostionProperty);
            BindingOperations.ClearBinding(this, ColorProperty);
            BindingOperations.ClearAllBindings(this);
        }
        #endregion
    }
}

/*
 * Draws one draggable Bézier handle, either an anchor on the curve or a shift point at a control
 * position, with a larger halo point drawn around it; sizes and colours come from user
 * preferences. The owning ContourLineEntity is required. When the handle's Position changes, it
 * moves its halo and then shifts either the whole line (anchor) or only the line's end (shift) by
 * the same delta. The shared _movementSender field records who started a move, so the line, handle
 * and halo don't bounce the change back. Visibility, zoom, canvas, selection, right clicks and
 * moves are passed between the handle and its halo.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    public class ContourPointEntity : PointEntity
    {
        #region Declaración de propiedades

        /// <summary>
        /// Every size and colour is read from the anchor or shift preferences once per instance,
        /// and thickness values are divided by ten.
        /// </summary>
        private readonly double DefaultAnchorContourPointSize =
            Settings.ContourAnchorPointsSettings.InnerDiameter;

        private readonly double DefaultAnchorContourPointThickness =
            Settings.ContourAnchorPointsSettings.InnerThickness/10;

        private readonly OpacityAndColors DefaultOpacityAndColorsAnchorPoint = new OpacityAndColors(
            Settings.ContourAnchorPointsSettings.InnerLineColor,
            Settings.ContourAnchorPointsSettings.InnerColor);

        private readonly OpacityAndColors DefaultOpacityAndColorsShiftPoint = new OpacityAndColors(
            Settings.ContourShiftPointsSettings.InnerLineColor,
            Settings.ContourShiftPointsSettings.InnerColor);

        private readonly double DefaultShiftContourPointSize =
            Settings.ContourShiftPointsSettings.InnerDiameter;

        private readonly double DefaultShiftContourPointThickness =
            Settings.ContourShiftPointsSettings.InnerThickness/10;

        private readonly Color HaloAnchorPointFillColor =
            Settings.ContourAnchorPointsSettings.HaloColor;

        private readonly Color HaloAnchorPointLineColor =
            Settings.ContourAnchorPointsSettings.HaloLineColor;

        private readonly double HaloAnchorPointSize =
            Settings.ContourAnchorPointsSettings.HaloDiameter;

        private readonly double HaloAnchorPointThickness =
            Settings.ContourAnchorPointsSettings.HaloThickness/10;

        private readonly Color HaloShiftPointFillColor =
            Settings.ContourShiftPointsSettings.HaloColor;

        private readonly Color HaloShiftPointLineColor =
            Settings.ContourShiftPointsSettings.HaloLineColor;

        private readonly double HaloShiftPointSize =
            Settings.ContourShiftPointsSettings.HaloDiameter;

        private readonly double HaloShiftPointThickness =
            Settings.ContourShiftPointsSettings.HaloThickness/10;

        /// <summary>
        /// Applied to both fill and outline as the alternative colours while the handle is
        /// selected.
        /// </summary>
        private readonly Color SelectedColor = Colors.Red;

        /// <summary>
        /// Second point drawn around the handle. It is created in Initialize, so members that use
        /// it without a null check need Initialize to have run.
        /// </summary>
        private PointEntity _haloPointEntity;

        private ContourLineEntity _line;

        private ContourPointType _type;

        #endregion

        #region Constructores

        /// <summary>
        /// Uses the given colours; no preference colours are applied.
        /// </summary>
        public ContourPointEntity(Canvas inkCanvasParent, OpacityAndColors opacityAndColors, Point position,
                                  ContourPointType kind, Entity parent, ContourLineEntity line)
            : base(inkCanvasParent, opacityAndColors, position)
        {
            Initialize(position, kind, parent, line);
        }

        /// <summary>
        /// Picks the anchor or shift preference colours before Initialize, which builds the brushes
        /// from the defaults.
        /// </summary>
        public ContourPointEntity(Canvas inkCanvasParent, Point position, ContourPointType kind, Entity parent,
                                  ContourLineEntity line)
            : base(inkCanvasParent, position)
        {
            if (kind == ContourPointType.Anchor)
            {
                DefaultOutlineColor = DefaultOpacityAndColorsAnchorPoint.DefaultOutlineColor;
                DefaultOpacity = DefaultOpacityAndColorsAnchorPoint.DefaultOpacity;
                DefaultFillColor = DefaultOpacityAndColorsAnchorPoint.DefaultFillColor;
            }
            else
            {
                DefaultOutlineColor = DefaultOpacityAndColorsShiftPoint.DefaultOutlineColor;
                DefaultOpacity = DefaultOpacityAndColorsShiftPoint.DefaultOpacity;
                DefaultFillColor = DefaultOpacityAndColorsShiftPoint.DefaultFillColor;
            }

            Initialize(position, kind, parent, line);
        }

        #endregion

        #region Declaración de propiedades

        public ContourPointType Type
        {
            get { return _type; }
        }

        public ContourLineEntity Line
        {
            get { return _line; }
            set { _line = value; }
        }

        /// <summary>
        /// The delta is taken against the old position, before base.Position is set. For example,
        /// moving an anchor from (10,10) to (15,12) gives (5,2), and the line's Position moves by
        /// (5,2). A shift point moving the same way moves only Line.EndPoint, for example from
        /// (40,40) to (45,42). When the value equals the current position nothing is propagated,
        /// but base.Position is still assigned.
        /// </summary>
        public override Point Position
        {
            get { return base.Position; }
            set
            {
                if (Position.X != value.X || Position.Y != value.Y)
                {
                    double xDistance = value.X - Position.X;
                    double yDistance = value.Y - Position.Y;
                    // Skipped when the halo started the move, since the halo is already there.
                    if (_haloPointEntity != _movementSender)
                    {
                        _haloPointEntity._movementSender = this;
                        _haloPointEntity.Position = value;
                    }
                    // Skipped when the line started the move, because the line has already moved
                    // and is only updating this handle.
                    if (Line != null && Line != _movementSender)
                    {
                        switch (_type)
                        {
                            case ContourPointType.Anchor:
                                Line._movementSender = this;
                                Line.Position = new Point(Line.Position.X + xDistance,
                                                          Line.Position.Y + yDistance);
                                break;
                            // No sender mark is set for a shift move. The line's EndPoint setter
                            // marks itself as this handle's sender before it writes back, so the
                            // nested call stops at the Line check above.
                            case ContourPointType.Shift:
                                Line.EndPoint = new Point(Line.EndPoint.X + xDistance,
                                                          Line.EndPoint.Y + yDistance);
                                break;
                        }
                    }
                    _movementSender = Parent;
                }
                base.Position = value;
                // Cleared after the move so that the next outside change propagates again.
                _movementSender = null;
            }
        }

        public override bool IsVisible
        {
            get { return base.IsVisible; }
            set
            {
                // Re-applying the current VisibilityType makes the halo and g's opacity pick up
                // the new visibility.
                base.IsVisible = value;
                VisibilityType = VisibilityType;
            }
        }

        public override bool IsFix
        {
            get { return base.IsFix; }
            set
            {
                // Same re-application after IsFix changes.
                base.IsFix = value;
                VisibilityType = VisibilityType;
            }
        }

        public override VisibilityType VisibilityType
        {
            get { return base.VisibilityType; }
            set
            {
                base.VisibilityType = value;
                // In Extended and Default the halo follows the handle's visibility; in Reduced the
                // halo is always hidden. A hidden handle sets g's opacity to 0 instead of changing
                // Opacity, so the stored Opacity is used again when the handle shows.
                switch (VisibilityType)
                {
                    case VisibilityType.Default:
                    case VisibilityType.Extended:
                        _haloPointEntity.VisibilityType = VisibilityType.Extended;
                        _haloPointEntity.IsVisible = IsVisible;
                        if (IsVisible)
                            g.Opacity = Opacity;
                        else
                            g.Opacity = 0;
                        break;
                    case VisibilityType.Reduced:
                        _haloPointEntity.IsVisible = false;
                        if (IsVisible)
                            g.Opacity = Opacity;
                        else
                        {
                            g.Opacity = 0;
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
                _haloPointEntity.Zoom = Zoom;
            }
        }

        public override Canvas InkCanvasParent
        {
            get { return base.InkCanvasParent; }
            set
            {
                base.InkCanvasParent = value;
                // Checked because the halo exists only after Initialize.
                if (_haloPointEntity != null)
                {
                    _haloPointEntity.InkCanvasParent = value;
                }
            }
        }

        #endregion

        #region Declaración de eventos

        /// <summary>
        /// Hides the inherited event; right clicks on the halo are raised here with this handle as
        /// sender.
        /// </summary>
        public new event EntityMouseButtonEventHandler MouseRightButtonClick;

        protected void OnRightButtonClick(Point position)
        {
            EntityMouseButtonEventHandler handler = MouseRightButtonClick;
            if (handler != null) handler(this, position);
        }

        #endregion

        #region Declaración de métodos

        private void Initialize(Point position, ContourPointType kind, Entity parent, ContourLineEntity line)
        {
            // A handle without a line is rejected with InvalidOperationException, because Position
            // moves depend on Line.
            if (line == null) throw new InvalidOperationException("Debe tener una linea asociada");
            Line = line;
            _type = kind;
            Parent = parent;
            Name = Parent.Name;
            g.Stroke = new SolidColorBrush(DefaultOutlineColor);
            g.Fill = new SolidColorBrush(DefaultFillColor);
            Opacity = DefaultOpacity;
            // Anchor and shift differ only in which preference values set the handle's and the
            // halo's size and thickness.
            if (kind == ContourPointType.Anchor)
            {
                _haloPointEntity = new PointEntity(InkCanvasParent,
                                                   new OpacityAndColors(HaloAnchorPointLineColor,
                                                                        HaloAnchorPointFillColor), position);
                Size = DefaultAnchorContourPointSize;
                Thickness = DefaultAnchorContourPointThickness;
                _haloPointEntity.Size = HaloAnchorPointSize;
                _haloPointEntity.Thickness = HaloAnchorPointThickness;
            }
            else
            {
                _haloPointEntity = new PointEntity(InkCanvasParent,
                                                   new OpacityAndColors(HaloShiftPointLineColor,
                                                                        HaloShiftPointFillColor), position);
                Size = DefaultShiftContourPointSize;
                Thickness = DefaultShiftContourPointThickness;
                _haloPointEntity.Size = HaloShiftPointSize;
                _haloPointEntity.Thickness = HaloShiftPointThickness;
            }
            // The halo's parent is this handle, and the halo's moves, right clicks and selection
            // are routed back through this handle.
            _haloPointEntity.Parent = this;
            _haloPointEntity.Moved += PointMoved;
            _haloPointEntity.MouseRightButtonClick += _haloPointEntity_MouseRightButtonClick;
            _haloPointEntity.Selected += _haloPointEntity_Selected;
            // Position is set only once the halo exists, because the setter moves the halo.
            Position = position;
            // Unlink then Relink run over the handle and its new halo.
            Unlink();
            Relink();
        }

        #endregion

        #region Manejadores de eventos

        private void _haloPointEntity_Selected(Entity sender)
        {
            Select();
        }

        private void _haloPointEntity_MouseRightButtonClick(Entity sender, Point position)
        {
            OnRightButtonClick(position);
        }

        /// <summary>
        /// Re-raised with this handle as sender instead of the halo, so the line sees a handle
        /// move.
        /// </summary>
        public void PointMoved(Entity sender, Point distance)
        {
            OnMoved(this, distance);
        }

        #endregion

        public override void Unlink()
        {
            base.Unlink();
            if (_haloPointEntity != null)
            {
                _haloPointEntity.Unlink();
            }
        }

        public override void Relink()
        {
            base.Relink();
            if (_haloPointEntity != null)
            {
                _haloPointEntity.Relink();
            }
        }

        /// <summary>
        /// Selection colours both fill and outline red through the alternative colours and selects
        /// the halo too; UnSelect puts the default colours back.
        /// </summary>
        public override void Select()
        {
            base.Select();
            _haloPointEntity.Select();
            AlternativeFillColor = SelectedColor;
            AlternativeOutlineColor = SelectedColor;
        }

        public override void UnSelect()
        {
            base.UnSelect();
            _haloPointEntity.UnSelect();
            AlternativeFillColor = DefaultFillColor;
            AlternativeOutlineColor = DefaultOutlineColor;
        }
    }
}

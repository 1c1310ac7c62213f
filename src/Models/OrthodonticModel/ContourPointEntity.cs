/*
 * Draws one draggable handle of a contour guide line, made of itself plus a halo PointEntity
 * created at the same position. Colours, sizes and thicknesses come from the anchor or shift
 * preferences, chosen by ContourPointType. When Position changes, the halo follows and the owning
 * ContourLineEntity is updated. An anchor moves the line's Position by the same delta, while a
 * shift moves only its PointB. _movementSender records who started a move, so neither the halo nor
 * the line has the move pushed back to it. Halo clicks, drags and selection are raised again as
 * this handle's own events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.Preferences;
using Point = System.Windows.Point;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public class ContourPointEntity : PointEntity
	{
        /// <summary>
        /// Second PointEntity drawn at this handle's position; it receives every position, zoom,
        /// visibility, selection, z-index and canvas change made to the handle.
        /// </summary>
        private PointEntity _haloPointEntity;


        /* estas no van en constantes porque debe ir a buscarse la primera vez que se necesita, 
         * que no va a ser en el constructor, porque todavía no está ni siquiera intanciado el preferences y
         * va a tirar un null reference exception*/

        private Color ShiftPointFillHaloColor = EasyPreferences.Settings.ContourShiftPointsSettings.HaloColor;
        private Color ShiftPointLineHaloColor = EasyPreferences.Settings.ContourShiftPointsSettings.HaloLineColor;
        private double ShiftPointHaloSize = EasyPreferences.Settings.ContourShiftPointsSettings.HaloDiameter;
        /// <summary>
        /// Halo thickness is the preference value over ten, so 15 gives 1.5. Inner size is the
        /// diameter over two and inner thickness the value over twenty, so 10 and 30 give 5 and
        /// 1.5.
        /// </summary>
        private double ShiftPointHaloThickness = EasyPreferences.Settings.ContourShiftPointsSettings.HaloThickness / 10d;
        private double ShiftPointInnerSize = EasyPreferences.Settings.ContourShiftPointsSettings.InnerDiameter / 2d;
        private double ShiftPointInnerThickness = EasyPreferences.Settings.ContourShiftPointsSettings.InnerThickness / 20d;
        private readonly OpacityAndColors ShiftPointInnerOpacityAndColors = new OpacityAndColors(EasyPreferences.Settings.ContourShiftPointsSettings.InnerLineColor, EasyPreferences.Settings.ContourShiftPointsSettings.InnerColor);

        /// <summary>
        /// The anchor values mirror the shift values above and use the same divisors.
        /// </summary>
        private Color AnchorPointFillHaloColor = EasyPreferences.Settings.ContourAnchorPointsSettings.HaloColor;
        private Color AnchorPointLineHaloColor = EasyPreferences.Settings.ContourAnchorPointsSettings.HaloLineColor;
        private double AnchorPointHaloSize = EasyPreferences.Settings.ContourAnchorPointsSettings.HaloDiameter;
        private double AnchorPointHaloThickness = EasyPreferences.Settings.ContourAnchorPointsSettings.HaloThickness / 10d;
        private double AnchorPointInnerSize = EasyPreferences.Settings.ContourAnchorPointsSettings.InnerDiameter / 2d;
        private double AnchorPointInnerThickness = EasyPreferences.Settings.ContourAnchorPointsSettings.InnerThickness / 20d;
        private readonly OpacityAndColors AnchorPointInnerOpacityAndColors = new OpacityAndColors(EasyPreferences.Settings.ContourAnchorPointsSettings.InnerLineColor, EasyPreferences.Settings.ContourAnchorPointsSettings.InnerColor);

        /// <summary>
        /// Used as both the fill and the outline alternative colour while the handle is selected.
        /// </summary>
        private readonly Color SelectedColor = Colors.Red;

		#region Fields

	    /// <summary>
	    /// Owning line; Initialize rejects a null one, and Position pushes moves into it.
	    /// </summary>
	    private ContourLineEntity _line;
	    private ContourPointType _type;

	    #endregion

		#region Events

		#region RightButton

        /// <summary>
        /// Raised when the halo is right-clicked, with this handle as sender.
        /// </summary>
        public event EntityMouseButtonEventHandler MouseRightButtonClick;

        protected void OnRightButtonClick(Point position)
        {
            if (MouseRightButtonClick != null) MouseRightButtonClick(this, position);
        }

		#endregion

		#endregion

		#region Constructors
		
		/// <summary>
		/// Keeps the caller's colours; unlike the other constructor, it reads no preference
		/// colours.
		/// </summary>
		public ContourPointEntity(Canvas inkCanvasParent, OpacityAndColors opacityAndColors, Point position, ContourPointType kind, Entity parent, ContourLineEntity line) : base(inkCanvasParent, opacityAndColors, position)
		{
			Initialize(position, kind, parent, line);
		}

		/// <summary>
		/// Default colours are chosen by kind before Initialize, because Initialize builds frozen
		/// fill and stroke brushes from the current colours.
		/// </summary>
		public ContourPointEntity(Canvas inkCanvasParent, Point position, ContourPointType kind, Entity parent, ContourLineEntity line)
			: base(inkCanvasParent, position)
		{
            if (kind == ContourPointType.Anchor)
            {
                DefaultOutlineColor = AnchorPointInnerOpacityAndColors.DefaultOutlineColor;
                DefaultOpacity = AnchorPointInnerOpacityAndColors.DefaultOpacity;
                DefaultFillColor = AnchorPointInnerOpacityAndColors.DefaultFillColor;
            }
            else
            {
                DefaultOutlineColor = ShiftPointInnerOpacityAndColors.DefaultOutlineColor;
                DefaultOpacity = ShiftPointInnerOpacityAndColors.DefaultOpacity;
                DefaultFillColor = ShiftPointInnerOpacityAndColors.DefaultFillColor;
            }
			Initialize(position, kind, parent, line);
		}


		#endregion

		#region Properties

        public ContourPointType Type
        {
            get { return _type; }
        }

        public ContourLineEntity Line
        {
            get { return _line; }
            set { _line = value; }
        }

        public bool IsPermantentlyFixed { get; set; }

        /// <summary>
        /// A permanently fixed handle stays fixed: with IsPermantentlyFixed true, IsFix = false
        /// still stores true. The flag is read only here, so setting it later has no effect until
        /// IsFix is assigned again.
        /// </summary>
        public override bool IsFix 
        {
            get { return base.IsFix; }
            set 
            {
                base.IsFix = value || IsPermantentlyFixed ;
            }
        }


        /// <summary>
        /// Worked move: going from (10, 10) to (13, 8) gives a shift of (3, -2). An anchor then
        /// moves the line's Position by (3, -2), and a shift handle adds (3, -2) to the line's
        /// PointB. A halo or line that is the current _movementSender is skipped, so a move it
        /// started is not sent back to it.
        /// </summary>
        public override Point Position
        {
            get { return base.Position; }
            set
            {
                if (Position.X != value.X || Position.Y != value.Y)
                {
                    double xShift = value.X - Position.X;
                    double yShift = value.Y - Position.Y;

                    if (_haloPointEntity != null && (_haloPointEntity != _movementSender))
                    {
                        _haloPointEntity._movementSender = this;
                        _haloPointEntity.Position = value;
                    }
                    if (Line != null && (Line != _movementSender))
                    {
                        switch (_type)
                        {
                            case ContourPointType.Anchor:
                                {
                                    Line._movementSender = this;
                                    Line.Position = new Point(Line.Position.X + xShift, Line.Position.Y + yShift);

                                }
                                break;
                            case ContourPointType.Shift:
                                {

                                    // No sender marker is set in the shift case;
                                    // ContourLineEntity.UpdatePointB marks this handle with the
                                    // line before writing ShiftPoint.Position back.
                                    Line.PointB = new Point(Line.PointB.X + xShift, Line.PointB.Y + yShift);

                                }
                                break;
                        }
                    }
                    // The marker holds Parent during the base update and is cleared afterwards, so
                    // each marker lasts only one assignment. An unchanged position skips all
                    // propagation but still reaches the base setter.
                    _movementSender = Parent;
                }
                base.Position = value;
                _movementSender = null;
            }
        }

        /// <summary>
        /// The halo moves to the new canvas before this handle does.
        /// </summary>
        public override Canvas InkCanvasParent
        {
            get { return base.InkCanvasParent; }

            set
            {
                if (_haloPointEntity != null)
                {
                    _haloPointEntity.InkCanvasParent = value;
                }
                base.InkCanvasParent = value;
            }
        }

		#endregion

        /// <summary>
        /// The halo takes the handle's zoom and visibility. In Default and Extended it shares the
        /// handle's opacity; in Reduced its opacity is 0, so only the handle shows. In both modes
        /// bx gets the handle's opacity while visible and 0 otherwise. Nothing happens unless both
        /// the halo and bx exist.
        /// </summary>
        protected override void UpdateVisibility()
        {
                base.UpdateVisibility();
                if (_haloPointEntity != null && bx != null)
                {
                    _haloPointEntity.Zoom = this.Zoom;
                    _haloPointEntity.IsVisible = this.IsVisible;

                    switch (VisibilityType)
                    {
                        case VisibilityType.Default:
                        case VisibilityType.Extended:
                            {
                                _haloPointEntity.Opacity = Opacity;
                                _haloPointEntity.VisibilityType = VisibilityType.Extended;
                                if (IsVisible)
                                {
                                    bx.Opacity = Opacity;
                                }
                                else
                                {
                                    bx.Opacity = 0;
                                }
                                break;
                            }
                        case VisibilityType.Reduced:
                            {
                                _haloPointEntity.Opacity = 0;
                                if (IsVisible)
                                {
                                    bx.Opacity = Opacity;
                                }
                                else
                                {
                                    bx.Opacity = 0;
                                }
                                break;
                            }
                    }
            }
        }

        #region Private

        /// <summary>
        /// A null line throws, and Parent must be non-null because its Name is copied. The halo is
        /// created at the same position with the halo colours and sizes for this kind, and its
        /// events are forwarded. Position is assigned after that, so the setter can already reach
        /// the halo and the line.
        /// </summary>
        private void Initialize(Point position, ContourPointType kind, Entity parent, ContourLineEntity line)
        {
            if (line == null) throw new InvalidOperationException("Debe tener una linea asociada");
		    Line = line;
			_type = kind;
            Parent = parent;

            Name = Parent.Name;
            bx.Stroke = new SolidColorBrush(OutlineColor);
            bx.Stroke.Freeze();
            bx.Fill = new SolidColorBrush(FillColor);
            bx.Fill.Freeze();
            Opacity = DefaultOpacity;
            if (kind == ContourPointType.Anchor)
            {
                _haloPointEntity = new PointEntity(InkCanvasParent, new OpacityAndColors(AnchorPointLineHaloColor, AnchorPointFillHaloColor), position);
                Size = AnchorPointInnerSize;
                Thickness = AnchorPointInnerThickness;
                _haloPointEntity.Size = AnchorPointHaloSize;
                _haloPointEntity.Thickness = AnchorPointHaloThickness;

            }
            else
            {
                _haloPointEntity = new PointEntity(InkCanvasParent, new OpacityAndColors(ShiftPointLineHaloColor, ShiftPointFillHaloColor), position);
                Size = ShiftPointInnerSize;
                Thickness = ShiftPointInnerThickness;
                _haloPointEntity.Size = ShiftPointHaloSize;
                _haloPointEntity.Thickness = ShiftPointHaloThickness;
            }
            _haloPointEntity.Parent = this;
            _haloPointEntity.Moved += PointMoved;
            _haloPointEntity.Moving += PointMoving;
            _haloPointEntity.MouseRightButtonClick += _haloPointEntity_MouseRightButtonClick;
            _haloPointEntity.Selected += _haloPointEntity_Selected;

            Position = position;
            Relink();

        }

        #endregion

        #region Eventos

        /// <summary>
        /// Selecting the halo selects this handle.
        /// </summary>
        private void _haloPointEntity_Selected(Entity sender)
        {
            Select();
        }

        private void _haloPointEntity_MouseRightButtonClick(Entity sender, Point position)
        {
            OnRightButtonClick(position);
        }


        /// <summary>
        /// Halo drags are raised again with this handle as sender, so listeners such as
        /// ContourLineEntity see the handle, not the halo.
        /// </summary>
        public void PointMoved(Entity sender, Point distance)
        {
            OnMoved(this, distance);
        }

        public void PointMoving(Entity sender, Point distance)
        {
            OnMoving(this, distance);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Unlinks the base first and then the halo, with the same flag.
        /// </summary>
        internal override void Unlink(bool isClearedInkCanvasParent)
        {
            base.Unlink(isClearedInkCanvasParent);
            if (_haloPointEntity != null)
            {
                _haloPointEntity.Unlink(isClearedInkCanvasParent);
            }
        }

        internal override void Relink()
        {
            base.Relink();
            if (_haloPointEntity != null)
            {
                _haloPointEntity.Relink();
            }
        }

        /// <summary>
        /// Selection also selects the halo and switches the alternative colours to SelectedColor;
        /// UnSelect below restores the default colours.
        /// </summary>
        public override void Select()
        {
            base.Select();
            if (_haloPointEntity != null)
            {
                _haloPointEntity.Select();
                AlternativeFillColor = SelectedColor;
                AlternativeOutlineColor = SelectedColor;

            }
        }

        public override void UnSelect()
        {
            base.UnSelect();
            if (_haloPointEntity != null)
            {
                _haloPointEntity.UnSelect();
                AlternativeFillColor = DefaultFillColor;
                AlternativeOutlineColor = DefaultOutlineColor;

            }
        }

        /// <summary>
        /// The handle and its halo share one z-index. When no halo exists, the call does nothing,
        /// not even on the base.
        /// </summary>
        internal override void SetZIndex(int zIndex)
        {

            if (_haloPointEntity != null)
            {
                _haloPointEntity.SetZIndex(zIndex);
                base.SetZIndex(zIndex);
            }
        }

        /// <summary>
        /// Unlinks and clears from the canvas first, then detaches the halo handlers before
        /// disposing the halo. It then disposes the base and drops the halo reference.
        /// </summary>
        public override void Dispose()
        {
            Unlink(true);
            if (_haloPointEntity != null)
            {
                _haloPointEntity.Moved -= PointMoved;
                _haloPointEntity.Moving -= PointMoving;
                _haloPointEntity.MouseRightButtonClick -= _haloPointEntity_MouseRightButtonClick;
                _haloPointEntity.Selected -= _haloPointEntity_Selected;
                _haloPointEntity.Dispose();
            }
            base.Dispose();
            _haloPointEntity = null;
        }

		#endregion
	}
}

/*
 * Draws a draggable marker as two stacked point shapes, an inner point and a larger halo, sized
 * and coloured from the structure-point settings. Position, fix state, canvas, visibility, zoom
 * and tooltip set on the marker are pushed down to both shapes. Moves and selections raised by
 * either shape are relayed back up as the marker's own Moved, Moving and Select. A move coming
 * from one side marks the other's _movementSender so the change is not echoed back. When
 * Entity.CalculateDependants is on and the parent is a StructureEntity, a move redraws that
 * structure instead of shifting it.
 */
using System.Windows;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public class ControlPointEntity : FreeEntity
    {
        /// <summary>
        /// Both shapes are created in Initialize by every constructor; Dispose later sets the halo
        /// to null, which is why later members test these fields for null.
        /// </summary>
        private PointEntity _haloPointEntity;
        private PointEntity _pointEntity;
        /// <summary>
        /// Each instance reads these settings once, when its field initializers run, so later
        /// changes to the settings do not reach markers that already exist.
        /// </summary>
        private readonly Color HaloPointFillColor = Settings.StructurePointsSettings.HaloColor;
        private readonly Color HaloPointLineColor = Settings.StructurePointsSettings.HaloLineColor;

        private double HaloPointSize = Settings.StructurePointsSettings.HaloDiameter;

        /// <summary>
        /// The setting is stored divided by 10, and FreeEntity later draws Thickness/Zoom*5. For
        /// example, a setting of 10 gives 1.0, which draws 2.5 wide at zoom 2.
        /// </summary>
        private double HaloPointThickness = Settings.StructurePointsSettings.HaloThickness/10.0;

        private readonly Color PointFillColor = Settings.StructurePointsSettings.InnerColor;

        private readonly Color PointOutlineColor = Settings.StructurePointsSettings.InnerLineColor;
        private double PointSize = Settings.StructurePointsSettings.InnerDiameter;

        private double PointThickness = Settings.StructurePointsSettings.InnerThickness/10.0;

        /// <summary>
        /// Tint applied to the inner point while the marker is selected.
        /// </summary>
        private readonly Color SelectedColor = Colors.Red;

        public ControlPointEntity(System.Windows.Controls.Canvas inkCanvasParent, Point position) :
            base(inkCanvasParent)
        {
            // Initialize reads InkCanvasParent, which the base constructor has already set, and it
            // must run before Position so the setter finds both shapes and moves them with the
            // marker.
            Initialize();
            Position = position;
        }

        public ControlPointEntity(System.Windows.Controls.Canvas inkCanvasParent) : base(inkCanvasParent)
        {
            Initialize();
        }

        /// <summary>
        /// Relays a drag in progress from either shape as this marker's Moving event, with the
        /// marker replacing the shape as sender.
        /// </summary>
        public void PointMoving(Entity sender, Point distance)
        {
            OnMoving(this, distance);
        }

        public override Point Position
        {
            get { return base.Position; }
            set
            {
                // Equal coordinates skip all work, which also stops re-entrant calls coming back
                // from the shapes.
                if (Position.X != value.X || Position.Y != value.Y)
                {
                    // Each shape is moved unless it started this move. Marking the marker as the
                    // shape's _movementSender stops the shape's FreeEntity setter from pushing the
                    // same change back, and that setter clears the mark afterwards.
                    if (_pointEntity != null && _pointEntity != _movementSender)
                    {
                        _pointEntity._movementSender = this;
                        _pointEntity.Position = value;
                    }
                    if (_haloPointEntity != null && _haloPointEntity != _movementSender)
                    {
                        _haloPointEntity._movementSender = this;
                        _haloPointEntity.Position = value;
                    }

                    // Example: a marker inside a StructureEntity is dragged from (10,10) to
                    // (13,14). _movementSender becomes the structure, so FreeEntity's setter
                    // stores the point without shifting the structure by (3,4), and Redraw then
                    // rebuilds the structure around it. Otherwise the plain base setter runs and
                    // shifts a parent by the delta unless that parent started the move.
                    if (CalculateDependants)
                    {
                        if (this.Parent is StructureEntity && _movementSender != this.Parent)
                        {
                            _movementSender = this.Parent;
                            base.Position = value;
                            ((StructureEntity)this.Parent).Redraw();
                        }
                        else
                        {
                            base.Position = value;    
                        }
                    }
                    else 
                    {
                        // With dependants switched off nothing is redrawn. A parent that did not
                        // start the move is still shifted by the delta.
                        base.Position = value;    
                    }
                }
            }
        }

        public override bool IsFix
        {
            get { return base.IsFix; }
            set
            {
                // The base setter deselects the marker when fixing and refreshes visibility, and
                // the resulting flag is then copied to both shapes.
                base.IsFix = value;
                if (_pointEntity != null)
                {
                    _pointEntity.IsFix = IsFix;
                }
                if (_haloPointEntity != null)
                {
                    _haloPointEntity.IsFix = IsFix;
                }
            }
        }

        public override System.Windows.Controls.Canvas InkCanvasParent
        {
            get { return base.InkCanvasParent; }
            set
            {
                // Each shape is moved to the new canvas before the marker itself, so each detaches
                // from the old canvas and reattaches to the new one if it was linked.
                if (_pointEntity != null)
                {
                    _pointEntity.InkCanvasParent = value;
                }
                if (_haloPointEntity != null)
                {
                    _haloPointEntity.InkCanvasParent = value;
                }
                base.InkCanvasParent = value;
            }
        }

        protected override void UpdateVisibility()
        {
            base.UpdateVisibility();
            // Shared state is copied to both shapes on every refresh, so any marker property whose
            // setter calls UpdateVisibility reaches them too.
            if (_haloPointEntity != null && _haloPointEntity != null)
            {
                _haloPointEntity.IsVisible = IsVisible;
                _pointEntity.IsVisible = IsVisible;
                _haloPointEntity.Opacity = Opacity;
                // Halo opacity is first copied and then forced to 0 for Default and Reduced, so
                // only Extended shows the halo. Default also switches the inner point to Extended,
                // while Reduced leaves the inner point's own type alone.
                switch (VisibilityType)
                {
                    case VisibilityType.Extended:
                        _haloPointEntity.VisibilityType = VisibilityType.Extended;
                        _pointEntity.VisibilityType = VisibilityType.Extended;
                        break;
                    case VisibilityType.Default:
                        _haloPointEntity.Opacity = 0;
                        _pointEntity.VisibilityType = VisibilityType.Extended;
                        break;
                    case VisibilityType.Reduced:
                        _haloPointEntity.Opacity = 0;
                        break;
                }
                _pointEntity.ToolTip = ToolTip;
                _pointEntity.Opacity = Opacity;
                // Copying Zoom keeps the shapes' stroke width, Thickness/Zoom*5, in step with the
                // marker's zoom.
                _pointEntity.Zoom = Zoom;
                _haloPointEntity.ToolTip = ToolTip;
                _haloPointEntity.Zoom = Zoom;
            }
        }


        private void Initialize()
        {
            // Parent = this makes a shape's own move shift the marker by the same delta, which the
            // marker then passes to the other shape. Both shapes share the same handlers, so
            // dragging or clicking either one is reported as the marker's own move or selection.
            _pointEntity = new PointEntity(InkCanvasParent, new OpacityAndColors(PointOutlineColor, PointFillColor))
                               {
                                   Thickness = PointThickness,
                                   Size = PointSize,
                                   Parent = this
                               };
            _pointEntity.Moved += PointMoved;
            _pointEntity.Moving += PointMoving;
            _pointEntity.Selected += _haloPointEntity_Selected;
            // Both shapes start at Z-index 8; Relink later puts them at 7.
            _pointEntity.SetZIndex(8);

            _haloPointEntity = new PointEntity(InkCanvasParent,
                                               new OpacityAndColors(HaloPointLineColor, HaloPointFillColor))
                                   {Thickness = HaloPointThickness, Parent = this};
            _haloPointEntity.Moved += PointMoved;
            _haloPointEntity.Moving += PointMoving;
            _haloPointEntity.Selected += _haloPointEntity_Selected;
            _haloPointEntity.Size = HaloPointSize;
            _haloPointEntity.SetZIndex(8);
        }


        /// <summary>
        /// Selecting either shape selects the whole marker.
        /// </summary>
        private void _haloPointEntity_Selected(Entity sender)
        {
            this.Select();
        }

        /// <summary>
        /// Relays a finished move from either shape as this marker's Moved event, with the marker
        /// as sender.
        /// </summary>
        public void PointMoved(Entity sender, Point distance)
        {
            OnMoved(this, distance);
        }

        internal override void Unlink(bool isClearedInkCanvasParent)
        {
            // The shapes are detached with the same flag, so clearing the marker's canvas
            // reference also clears theirs.
            base.Unlink(isClearedInkCanvasParent);
            if (_pointEntity != null)
            {
                _pointEntity.Unlink(isClearedInkCanvasParent);
            }
            if (_haloPointEntity != null)
            {
                _haloPointEntity.Unlink(isClearedInkCanvasParent);
            }
        }

        internal override void Relink()
        {
            // After reattaching, each shape is put at Z-index 7 and ActivateHitTest is called on
            // it.
            base.Relink();
            if (_pointEntity != null)
            {
                _pointEntity.Relink();
                _pointEntity.SetZIndex(7);
                _pointEntity.ActivateHitTest();
            }
            if (_haloPointEntity != null)
            {
                _haloPointEntity.Relink();
                _haloPointEntity.SetZIndex(7);
                _haloPointEntity.ActivateHitTest();
            }
        }

        /// <summary>
        /// Selection is shown by selecting the halo and tinting the inner point red, while the
        /// inner point itself stays unselected. Entity.IsSelected re-enters this override, so its
        /// steps must stay safe to repeat.
        /// </summary>
        public override void Select()
        {
            base.Select();
            _haloPointEntity.Select();
            _pointEntity.UnSelect();
            _pointEntity.AlternativeFillColor = SelectedColor;
            _pointEntity.AlternativeOutlineColor = SelectedColor;
        }

        /// <summary>
        /// Undoes Select: the halo is unselected and the inner point's alternative colours are set
        /// to this marker's own default colours.
        /// </summary>
        public override void UnSelect()
        {
            base.UnSelect();
            if (_haloPointEntity != null)
            {
                _haloPointEntity.UnSelect();
            }
            if (_pointEntity != null)
            {
                _pointEntity.UnSelect();
                _pointEntity.AlternativeFillColor = DefaultFillColor;
                _pointEntity.AlternativeOutlineColor = DefaultOutlineColor;
            }
        }

        public override void Dispose()
        {
            // Unlink(true) removes both shapes from their canvas and clears the canvas references
            // before the handlers of both shapes are removed and both shapes are disposed.
            Unlink(true);
            _pointEntity.Moved -= PointMoved;
            _pointEntity.Moving -= PointMoving;
            _pointEntity.Selected -= _haloPointEntity_Selected;
            _pointEntity.Dispose();
            _haloPointEntity.Moved -= PointMoved;
            _haloPointEntity.Moving -= PointMoving;
            _haloPointEntity.Selected -= _haloPointEntity_Selected;
            _haloPointEntity.Dispose();
            base.Dispose();
            _haloPointEntity = null;
        }
    }
}

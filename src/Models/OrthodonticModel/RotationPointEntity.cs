/*
 * Combines a CrossEntity and a halo PointEntity into one rotation point that acts as a single
 * entity. Position, IsFix, parent canvas, link state, visibility, zoom, tooltip and selection are
 * pushed from this object down to both children. Halo moves and selections are raised again as
 * this entity's own events. The shared _movementSender field lets a move that came from a child
 * skip being pushed back to that child.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    /// <summary>
    /// Rotation point graph, drawn as a cross with a halo point.
    /// </summary>
    public sealed class RotationPointEntity : FreeEntity
    {
        #region Fields
        /// <summary>
        /// Halo ring drawn around the cross. It is the part that reports drags and clicks.
        /// </summary>
        private PointEntity _haloPointEntity;
        private CrossEntity _crossEntity;
        #endregion
        
        #region Constructors

        public RotationPointEntity(Canvas inkCanvasParent, Point position) : base(inkCanvasParent)
        {
            Initialize(position);
        }

        public RotationPointEntity(Canvas inkCanvasParent) : base(inkCanvasParent)
        {
            Initialize();
        }
        #endregion

        #region Override Methods

        public override Point Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                // Each child is moved only if it was not the source of the move. Before moving it,
                // this entity marks itself as that child's sender.
                if (Position.X != value.X || Position.Y != value.Y)
                {
                    if (_crossEntity != null && _crossEntity != _movementSender)
                    {
                        _crossEntity._movementSender = this;
                        _crossEntity.Position = value;
                    }
                    if (_haloPointEntity != null && _haloPointEntity != _movementSender)
                    {
                        _haloPointEntity._movementSender = this;
                        _haloPointEntity.Position = value;
                    }
                    base.Position = value;
                }
                else
                {
                    // Equal positions still reach the base setter but are not pushed down to the
                    // children.
                    base.Position = value;
                }
            }
        }

        public override bool IsFix
        {
            get
            {
                return base.IsFix;
            }
            set
            {
                base.IsFix = value;

                if (_crossEntity != null)
                {
                    _crossEntity.IsFix = IsFix;
                }

                if (_haloPointEntity != null)
                {
                    _haloPointEntity.IsFix = IsFix;
                }

            }
        }

        public override Canvas InkCanvasParent
        {
            get
            {
                return base.InkCanvasParent;
            }
            set
            {
                // Children get the new canvas before the base so they are moved along with this
                // entity.
                if (_crossEntity != null)
                {
                    _crossEntity.InkCanvasParent = value;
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

            // Nothing is forwarded while unlinked. Initialize therefore calls Relink before its
            // first UpdateVisibility.
            if (!IsLinked) return;

            if (_haloPointEntity != null && _haloPointEntity != null)
            {
                _haloPointEntity.IsVisible = IsVisible;
                _crossEntity.IsVisible = IsVisible;

                // Set before the switch so the Default and Reduced cases can override it to 0. In
                // those cases the halo is hidden by opacity while it stays linked.
                _haloPointEntity.Opacity = Opacity;

                switch (VisibilityType)
                {
                    case VisibilityType.Extended:
                        _haloPointEntity.VisibilityType = VisibilityType.Extended;
                        _crossEntity.VisibilityType = VisibilityType.Extended;
                        break;
                    case VisibilityType.Default:
                        _haloPointEntity.Opacity = 0;
                        // In Default only the cross keeps the extended look. In Reduced the cross
                        // keeps whatever type it already had.
                        _crossEntity.VisibilityType = VisibilityType.Extended;
                        break;
                    case VisibilityType.Reduced:
                        _haloPointEntity.Opacity = 0;
                        break;
                }

                _crossEntity.ToolTip = ToolTip;
                _crossEntity.Opacity = Opacity;

                _crossEntity.Zoom = Zoom;
                _haloPointEntity.ToolTip = ToolTip;

                _haloPointEntity.Zoom = Zoom;
            }
        }
        #endregion

        #region Methods

        private void Initialize(Point position = default(Point))
        {
            // Opacity and Thickness are set before the children are built, so the cross copies
            // Thickness 0.2 through its initializer.
            Opacity = 1;
            Thickness = 0.2;

            // The colour fields are readonly instance fields, so they are already initialized when
            // this method runs inside the constructor.
            _crossEntity = new CrossEntity(InkCanvasParent, position, 
                new OpacityAndColors(HaloPointLineColor, HaloPointLineColor))
                               {Thickness = Thickness, Parent = this};

            _haloPointEntity = new PointEntity(InkCanvasParent, new OpacityAndColors(HaloPointLineColor, HaloPointFillColor))
                                   {
                                       Thickness = 0.30000000000000004,
                                       Parent = this,
                                       Size = 5
                                   };

            // Drags and clicks on the halo become moves and selections of the whole rotation
            // point.
            _haloPointEntity.Moved += PointMoved;
            _haloPointEntity.Selected += _haloPointEntity_Selected;

            // Assigned after the children exist so the setter can move both of them.
            Position = position;

            VisibilityType = VisibilityType.Extended;

            Relink();

            UpdateVisibility();
        }

        private void _haloPointEntity_Selected(Entity sender)
        {
            // Selecting the halo selects the whole entity.
            Select();
        }

        private void PointMoved(Entity sender, Point distance)
        {
            // The halo's displacement is re-raised with this entity as the sender.
            OnMoved(this, distance);
        }

        internal override void Unlink(bool isClearedInkCanvasParent)
        {
            base.Unlink(isClearedInkCanvasParent);

            if (_crossEntity != null)
            {
                _crossEntity.Unlink(isClearedInkCanvasParent);
            }

            if (_haloPointEntity != null)
            {
                _haloPointEntity.Unlink(isClearedInkCanvasParent);
            }
        }

        internal override void Relink()
        {
            base.Relink();

            if (_crossEntity != null)
            {
                _crossEntity.Relink();
            }

            if (_haloPointEntity != null)
            {
                _haloPointEntity.Relink();
                // The halo is pushed to the lowest z-index so the cross draws above it.
                _haloPointEntity.SetZIndex(ZIndex.Lowest);
            }
        }


        public override void Select()
        {
            base.Select();

            // The selected state is shown on the halo while the cross is kept unselected.
            _haloPointEntity.Select();
            _crossEntity.UnSelect();
        }

        public override void UnSelect()
        {
            base.UnSelect();

            if (_haloPointEntity != null)
            {
                _haloPointEntity.UnSelect();
                // The lowest z-index is restored after unselecting, so the halo does not end up
                // above the cross.
                _haloPointEntity.SetZIndex(ZIndex.Lowest);
            }
            if (_crossEntity != null)
            {
                _crossEntity.UnSelect();
            }
        }

        public override void Dispose()
        {
            // Unlinks with parent clearing first, then detaches the halo handlers so no halo event
            // reaches this entity during or after disposal.
            Unlink(true);
            _haloPointEntity.Moved -= PointMoved;
            _haloPointEntity.Selected -= _haloPointEntity_Selected;

            _haloPointEntity.Dispose();
            base.Dispose();

            _haloPointEntity = null;
        }
        #endregion

        #region Color Properties

        /// <summary>
        /// A transparent fill leaves the halo drawn as a ring only.
        /// </summary>
        private readonly Color HaloPointFillColor = Colors.Transparent;
        private readonly Color HaloPointLineColor = Colors.DarkGreen;
        /// <summary>
        /// This and the other settings-based values are read from the structure-point preferences
        /// each time an instance is created.
        /// </summary>
        private readonly double HaloPointSize = Preferences.EasyPreferences.Settings.StructurePointsSettings.HaloDiameter;
        private readonly double HaloPointThickness = Preferences.EasyPreferences.Settings.StructurePointsSettings.HaloThickness / 5;
        private readonly Color CrosslineColor  = Colors.DarkGreen;
        private readonly double CrossSize = Preferences.EasyPreferences.Settings.StructurePointsSettings.InnerDiameter;
        private readonly double CrossThickness = Preferences.EasyPreferences.Settings.StructurePointsSettings.InnerThickness / 5;
        private readonly Color SelectedColor = Colors.Red;

        #endregion
    }
}

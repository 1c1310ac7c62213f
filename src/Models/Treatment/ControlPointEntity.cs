/*
 * Builds a control point from two PointEntity children on the same canvas: an inner dot and a
 * larger halo. Setting Position, Opacity, IsFix, ToolTip, Zoom, canvas, visibility or selection on
 * the control point passes the same value to both children. Only the halo is wired back, so
 * dragging it raises Moved on the control point and clicking it selects the control point. When
 * the parent is a StructureEntity, each position change asks that parent to recalculate.
 * _movementSender stops a move from echoing back to where it started.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Point = System.Windows.Point;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    public class ControlPointEntity : FreeEntity
    {
        private readonly Color HaloPointFillColor = Settings.StructurePointsSettings.HaloColor;
        private readonly Color HaloPointLineColor = Settings.StructurePointsSettings.HaloLineColor;
        private readonly double HaloPointSize = Settings.StructurePointsSettings.HaloDiameter;
        /// <summary>
        /// Thickness settings are divided by ten before use, so a stored value of 15 draws a 1.5
        /// stroke. The inner thickness below is scaled the same way.
        /// </summary>
        private readonly double HaloPointThickness = Settings.StructurePointsSettings.HaloThickness/10.0;
        private readonly Color PointFillColor = Settings.StructurePointsSettings.InnerColor;
        private readonly Color PointOutlineColor = Settings.StructurePointsSettings.InnerLineColor;
        private readonly double PointSize = Settings.StructurePointsSettings.InnerDiameter;
        private readonly double PointThickness = Settings.StructurePointsSettings.InnerThickness/10.0;
        /// <summary>
        /// The inner dot takes this colour while selected, as both its alternative fill and its
        /// alternative outline.
        /// </summary>
        private readonly Color SelectedColor = Colors.Red;
        private PointEntity _haloPointEntity;
        private PointEntity _pointEntity;

        public ControlPointEntity(Canvas inkCanvasParent, Point position)
            : base(inkCanvasParent)
        {
            Initialize();
            Position = position;
        }

        public ControlPointEntity(Canvas inkCanvasParent)
            : base(inkCanvasParent)
        {
            Initialize();
        }

        public override Point Position
        {
            get { return base.Position; }
            set
            {
                // Only a real change is passed on to children and parent; setting the same
                // coordinates just hands the value to the base.
                if (Position.X != value.X || Position.Y != value.Y)
                {
                    // Each child is marked with this entity as its sender before it is moved. A
                    // child that is itself the current sender is skipped, so a move that started
                    // at a child is not pushed back into it.
                    if ((_pointEntity != null) && (_pointEntity != _movementSender))
                    {
                        _pointEntity._movementSender = this;
                        _pointEntity.Position = value;
                    }
                    if ((_haloPointEntity != null) && (_haloPointEntity != _movementSender))
                    {
                        _haloPointEntity._movementSender = this;
                        _haloPointEntity.Position = value;
                    }
                    // _movementSender is set to the parent before recalculating. If
                    // RecalculateStructure moves this point again, the setter takes the else
                    // branch and does not start another recalculation. A move that came from the
                    // parent itself only updates the base.
                    if (Parent is StructureEntity && _movementSender != Parent)
                    {
                        _movementSender = Parent;
                        base.Position = value;
                        ((StructureEntity) Parent).RecalculateStructure();
                    }
                    else
                    {
                        base.Position = value;
                    }
                }
                else
                {
                    base.Position = value;
                }
            }
        }

        public override bool IsVisible
        {
            get { return base.IsVisible; }
            set
            {
                base.IsVisible = value;
                // Reassigning the current value reruns the VisibilityType setter, so both children
                // pick up the new IsVisible.
                VisibilityType = VisibilityType;
            }
        }

        public override double Opacity
        {
            get { return base.Opacity; }
            set
            {
                base.Opacity = value;
                if (_pointEntity != null)
                {
                    _pointEntity.Opacity = Opacity;
                }
                if (_haloPointEntity != null)
                {
                    _haloPointEntity.Opacity = Opacity;
                }
            }
        }

        public override bool IsFix
        {
            get { return base.IsFix; }
            set
            {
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

        public override string ToolTip
        {
            get { return base.ToolTip; }
            set
            {
                base.ToolTip = value;
                if (_pointEntity != null)
                {
                    _pointEntity.ToolTip = ToolTip;
                }
                if (_haloPointEntity != null)
                {
                    _haloPointEntity.ToolTip = ToolTip;
                }
            }
        }

        public override VisibilityType VisibilityType
        {
            get { return base.VisibilityType; }
            set
            {
                base.VisibilityType = value;
                // Extended shows the halo and the inner dot, Default hides the halo but shows the
                // dot, and Reduced hides both. The children copy this entity's IsVisible, so a
                // hidden control point hides both in every case.
                switch (VisibilityType)
                {
                    case VisibilityType.Extended:
                        _haloPointEntity.VisibilityType = VisibilityType.Extended;
                        _haloPointEntity.IsVisible = IsVisible;

                        _pointEntity.VisibilityType = VisibilityType.Extended;
                        _pointEntity.IsVisible = IsVisible;
                        break;
                    case VisibilityType.Default:
                        _haloPointEntity.IsVisible = false;

                        _pointEntity.VisibilityType = VisibilityType.Extended;
                        _pointEntity.IsVisible = IsVisible;
                        break;
                    case VisibilityType.Reduced:
                        _haloPointEntity.IsVisible = false;
                        _pointEntity.IsVisible = false;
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
                _pointEntity.Zoom = Zoom;
            }
        }

        public override Canvas InkCanvasParent
        {
            get { return base.InkCanvasParent; }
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
            }
        }

        /// <summary>
        /// Creates the inner dot and the halo with colours, stroke and size taken from settings,
        /// and makes this entity their Parent. Only the halo gets Moved and Selected handlers, so
        /// the halo is the part the user grabs and the inner dot is passive. This must run before
        /// Position is set, because the Position setter forwards to these children.
        /// </summary>
        private void Initialize()
        {
            _pointEntity = new PointEntity(InkCanvasParent,
                                           new OpacityAndColors(PointOutlineColor, PointFillColor));
            _pointEntity.Thickness = PointThickness;
            _pointEntity.Size = PointSize;
            _pointEntity.Parent = this;
            _haloPointEntity = new PointEntity(InkCanvasParent,
                                               new OpacityAndColors(HaloPointLineColor, HaloPointFillColor));
            _haloPointEntity.Thickness = HaloPointThickness;
            _haloPointEntity.Parent = this;
            _haloPointEntity.Moved += PointMoved;
            _haloPointEntity.Selected += _haloPointEntity_Selected;
            _haloPointEntity.Size = HaloPointSize;
        }

        private void _haloPointEntity_Selected(Entity sender)
        {
            Select();
        }

        /// <summary>
        /// Raises the halo's Moved event again as a move of this control point, passing the
        /// distance through unchanged.
        /// </summary>
        public void PointMoved(Entity sender, Point distance)
        {
            OnMoved(this, distance);
        }

        public override void Unlink()
        {
            base.Unlink();
            if (_pointEntity != null)
            {
                _pointEntity.Unlink();
            }
            if (_haloPointEntity != null)
            {
                _haloPointEntity.Unlink();
            }
        }

        public override void Relink()
        {
            base.Relink();
            if (_pointEntity != null)
            {
                _pointEntity.Relink();
            }
            if (_haloPointEntity != null)
            {
                _haloPointEntity.Relink();
            }
        }

        /// <summary>
        /// Unlink runs first, so the children are unlinked while they are still referenced. Each
        /// child is then disposed and cleared, which the null checks in Unlink, Relink, Opacity and
        /// UnSelect tolerate.
        /// </summary>
        public override void Dispose()
        {
            Unlink();
            if (_haloPointEntity != null)
            {
                _haloPointEntity.Dispose();
                _haloPointEntity = null;
            }
            if (_pointEntity != null)
            {
                _pointEntity.Dispose();
                _pointEntity = null;
            }
            base.Dispose();
        }

        /// <summary>
        /// Selection shows on the halo. The inner dot is left unselected and is recoloured red
        /// through its alternative colours instead.
        /// </summary>
        public override void Select()
        {
            base.Select();
            _haloPointEntity.Select();
            _pointEntity.UnSelect();
            _pointEntity.AlternativeFillColor = SelectedColor;
            _pointEntity.AlternativeOutlineColor = SelectedColor;
        }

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
                // Puts the inner dot back to this control point's own default colours rather than
                // clearing the override.
                _pointEntity.AlternativeFillColor = DefaultFillColor;
                _pointEntity.AlternativeOutlineColor = DefaultOutlineColor;
            }
        }
    }
}

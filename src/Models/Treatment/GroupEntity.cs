/*
 * Composite entity that passes its settings on to every FreeEntity in Children. Each setter first
 * stores the value on the group through base, then gives each child the group's resulting value.
 * Any value a child held on its own is overwritten. Children added later get nothing until the
 * next set. Moves go down to the children, and _movementSender keeps a child from sending a move
 * back up. Dispose, Unlink and Relink also walk the children.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    public class GroupEntity : FreeEntity
    {
        protected GroupEntity(Canvas inkCanvasParent, OpacityAndColors opacityAndColors)
            : base(inkCanvasParent, opacityAndColors)
        {
        }

        protected GroupEntity(Canvas inkCanvasParent)
            : base(inkCanvasParent)
        {
        }

        protected GroupEntity()
        {

        }

        /// <summary>
        /// After Dispose this is null, so the group's forwarding setters must not be called again.
        /// </summary>
        private IList<FreeEntity> _children = new List<FreeEntity>();

        public override Color? AlternativeOutlineColor
        {
            get
            {
                return base.AlternativeOutlineColor;
            }

            set
            {
                base.AlternativeOutlineColor = value;
                foreach (FreeEntity entity in _children)
                {
                    entity.AlternativeOutlineColor = AlternativeOutlineColor;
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
                foreach (FreeEntity entity in _children)
                {
                    entity.IsFix = IsFix;
                }
            }
        }

        public override double Opacity
        {
            get
            {
                return base.Opacity;
            }
            set
            {
                base.Opacity = value;
                foreach (FreeEntity entity in _children)
                {
                    entity.Opacity = Opacity;
                }
            }
        }

        public override Point Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                if (Position.X != value.X || Position.Y != value.Y)
                {
                    // Every child gets the same new point, not a delta. The child that started the
                    // move is skipped. Each child is tagged with this group as mover, so its
                    // upward propagation does not bounce back.
                    foreach (FreeEntity entity in _children)
                    {
                        if (_movementSender != entity)
                        {
                            entity._movementSender = this;
                            entity.Position = value;
                        }
                    }
                    // The children are moved before the group's own position changes. While they
                    // move, Position on the group still returns the old point.
                    base.Position = value;
                }
            }
        }

        public override double Rotation
        {
            get
            {
                return base.Rotation;
            }

            set
            {
                base.Rotation = value;
                foreach (FreeEntity entity in _children)
                {
                    entity.Rotation = Rotation;
                }
            }
        }

        public override Point Scalation
        {
            get
            {
                return base.Scalation;
            }

            set
            {
                base.Scalation = value;
                foreach (FreeEntity entity in _children)
                {
                    entity.Scalation = Scalation;
                }
            }
        }

        public override double Thickness
        {
            get
            {
                return base.Thickness;
            }

            set
            {
                base.Thickness = value;
                foreach (FreeEntity entity in _children)
                {
                    entity.Thickness = Thickness;
                }
            }
        }

        public override string ToolTip
        {
            get
            {
                return base.ToolTip;
            }

            set
            {
                base.ToolTip = value;
                foreach (FreeEntity entity in _children)
                {
                    entity.ToolTip = ToolTip;
                }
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
                foreach (FreeEntity entity in _children)
                {
                    entity.VisibilityType = VisibilityType;
                }
            }
        }

        /// <summary>
        /// Returns the live list. Adding to it does not apply the group's current colour, opacity,
        /// zoom or other settings to the new child.
        /// </summary>
        public IList<FreeEntity> Children
        {
            get
            {
                return _children;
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
                foreach (FreeEntity entity in _children)
                {
                    entity.Zoom = Zoom;
                }
            }
        }

        public override void Dispose()
        {
            // Children are disposed before the list is cleared and dropped, so each child gets its
            // Dispose call.
            foreach (FreeEntity entity in _children)
            {
                entity.Dispose();
            }

            _children.Clear();
            _children = null;
            base.Dispose();
        }

        /// <summary>
        /// Does not call base, so only the children's shapes leave the canvas, never the group's
        /// own g.
        /// </summary>
        public override void Unlink()
        {
            foreach (FreeEntity entity in _children)
            {
                entity.Unlink();
            }
        }

        /// <summary>
        /// Does not call base either. Only the children are added back.
        /// </summary>
        public override void Relink()
        {
            foreach (FreeEntity entity in _children)
            {
                entity.Relink();
            }
        }
    }
}

/*
 * Base for user-drawn entities tied to a taxonomy element, each of which can keep a companion
 * FreeEntity in step with itself. Every overridden display setter writes to the base first and
 * then, if a companion exists, copies a value onto it. Position is the only overridden property
 * that is not forwarded. Lifecycle calls follow the same pattern: Unlink and Relink act on the
 * base and then on the companion. Dispose unlinks, then disposes and drops the companion, and only
 * then disposes the base.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    ///<summary>
	/// Clase que representa las entidades creadas por el usuario, que se pueden pintar y que están 
    /// ligados a elementos de la taxonomia
	///</summary>
    public abstract class BoundEntity : Entity
    {
        /// <summary>
        /// Companion free entity; only derived classes assign it, and while it is null every
        /// forwarding step below is skipped.
        /// </summary>
        protected FreeEntity _boundFreeEntity;
        protected Treatment _treatment;//Para que evitar conflicto con pasarle el tratamiento a las entidades

        /// <summary>
        /// Both constructors finish through Initialize; this one uses Entity's parameterless
        /// constructor, while the other passes the canvas to Entity's constructor.
        /// </summary>
        protected BoundEntity(GiocondaModelElement boundTaxonomyElement, Treatment treatment)
        {
            Initialize(boundTaxonomyElement, treatment);
        }

        protected BoundEntity(Canvas inkCanvasParent, GiocondaModelElement boundTaxonomyElement,
                              Treatment treatment) : base(inkCanvasParent)
        {
            Initialize(boundTaxonomyElement, treatment);
        }

        ///<summary>
		/// Propiedad que indica el elemento de la taxonomia a la que está ligada la entidad
		///</summary>
        public GiocondaModelElement BoundTaxonomyElement { get; private set; }

        public override String Name
        {
            set
            {
                base.Name = value;
                if (_boundFreeEntity != null)
                {
                    // Forwards the value read back through the getter rather than the raw value,
                    // so the companion receives whatever the base setter actually stored; the
                    // other mirrored properties work the same way.
                    _boundFreeEntity.Name = Name;
                }
            }
            get
            {
                return base.Name;
            }
        }

        public override Boolean IsFix
        {
            set
            {
                base.IsFix = value;
                if (_boundFreeEntity != null)
                {
                    _boundFreeEntity.IsFix = IsFix;
                }
            }
            get
            {
                return base.IsFix;
            }
        }

        public override Boolean IsVisible
        {
            set
            {
                base.IsVisible = value;
                if (_boundFreeEntity != null)
                {
                    _boundFreeEntity.IsVisible = IsVisible;
                }
            }
            get
            {
                return base.IsVisible;
            }
        }

        public override Double Opacity
        {
            set
            {
                base.Opacity = value;
                if (_boundFreeEntity != null)
                {
                    _boundFreeEntity.Opacity = Opacity;
                }
            }
            get
            {
                return base.Opacity;
            }
        }

        public override String ToolTip
        {
            set
            {
                base.ToolTip = value;
                if (_boundFreeEntity != null)
                {
                    _boundFreeEntity.ToolTip = ToolTip;
                }
            }
            get
            {
                return base.ToolTip;
            }
        }

        public override Double Rotation
        {
            set
            {
                base.Rotation = value;
                if (_boundFreeEntity != null)
                {
                    _boundFreeEntity.Rotation = Rotation;
                }
            }
            get
            {
                return base.Rotation;
            }
        }

        public override Point Scalation
        {
            set
            {
                base.Scalation = value;
                if (_boundFreeEntity != null)
                {
                    _boundFreeEntity.Scalation = Scalation;
                }
            }
            get
            {
                return base.Scalation;
            }
        }

        ///<summary>
        /// Propiedad que representa las entidades que introduce el usuario y que están ligadas a los elementos de la taxonomia
        ///</summary>
        public FreeEntity BoundFreeEntity
        {
            get { return _boundFreeEntity; }
        }

        public override Point Position
        {
            set
            {
                // Position goes to the base only and is not copied to the companion, unlike the
                // other overridden properties.
                base.Position = value;
            }
            get
            {
                return base.Position;
            }
        }

        public override double Zoom
        {
            set
            {
                base.Zoom = value;
                if (_boundFreeEntity != null)
                {
                    _boundFreeEntity.Zoom = Zoom;
                }
            }
            get
            {
                return base.Zoom;
            }
        }

        public override Canvas InkCanvasParent
        {
            set
            {
                base.InkCanvasParent = value;
                if (_boundFreeEntity != null)
                {
                    // Unlike the other mirrored setters, this one forwards the raw value instead
                    // of the getter's result.
                    _boundFreeEntity.InkCanvasParent = value;
                }
            }
            get
            {
                return base.InkCanvasParent;
            }
        }

        // IDISPOSABLE
        public override void Dispose()
        {
            // Unlinks first, which also unlinks the companion, so both are detached before the
            // companion is disposed.
            Unlink();
            if (_boundFreeEntity != null)
            {
                _boundFreeEntity.Dispose();
                // Cleared so that later property sets and a repeated Dispose skip the already
                // disposed companion.
                _boundFreeEntity = null;
            }

            base.Dispose();
        }

        // UNDO/REDO
       public override void Unlink()
        {
            // The base is unlinked before the companion, and Relink below uses the same order.
            base.Unlink();
            if (_boundFreeEntity != null)
            {
                _boundFreeEntity.Unlink();
            }
        }

       public override void Relink()
        {
            base.Relink();
            if (_boundFreeEntity != null)
            {
                _boundFreeEntity.Relink();
            }
        }

        private void Initialize(GiocondaModelElement boundTaxonomyElement, Treatment treatment)
        {
            BoundTaxonomyElement = boundTaxonomyElement;
            // This runs inside the constructor, before any derived constructor body can assign
            // _boundFreeEntity, so this name is not forwarded to a companion. A null
            // boundTaxonomyElement throws NullReferenceException on this read.
            Name = boundTaxonomyElement.Name;
            _treatment = treatment;
        }
    }
}

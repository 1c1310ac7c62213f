/*
 * Base for entities drawn from an analysis element. Each one subscribes to the element's
 * HasChanged event and calls the abstract Redraw on every change. An optional bound free entity
 * receives this entity's name, fix state, canvas, link state and visibility settings, so the two
 * act as one. A static flag records once per application whether the application's title contains
 * "DBO". Dispose, or the finalizer as a fallback, removes the change subscription.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using System.Windows;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    /// <summary>
    /// A ModelEntity is an entity of the Gioconda-Model-Dll 
    /// </summary>
    public abstract class BoundEntity : Entity
    {
        #region Fields

        /// <summary>
        /// Shared by all subclasses and computed once, in the static constructor.
        /// </summary>
        protected static bool _isDbo;
        /// <summary>
        /// Derived classes assign it. Every forwarding member below checks it for null.
        /// </summary>
        protected FreeEntity _boundFreeEntity;
        protected Cephalometry _cepahlometry;

        #endregion

        #region Constructors
        static BoundEntity()
        {
            _isDbo = false;

            // Reads the AssemblyTitleAttribute of the WPF application's resource assembly. The
            // title is tested with an ordinal, case-sensitive Contains.
            object[] allAttributes =
                System.Windows.Application.ResourceAssembly.GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), false);
            string applicationName = ((System.Reflection.AssemblyTitleAttribute)allAttributes[0]).Title;
            _isDbo = applicationName.Contains("DBO");
        }
        protected BoundEntity(GiocondaElement boundTaxonomyElement, Cephalometry cephalometry)
        {
            Initialize(boundTaxonomyElement, cephalometry);
        }

        protected BoundEntity(Canvas inkCanvasParent, GiocondaElement boundTaxonomyElement, Cephalometry cephalometry) : base(inkCanvasParent)
        {
            Initialize(boundTaxonomyElement, cephalometry);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs every time the bound element raises HasChanged.
        /// </summary>
        public abstract void Redraw();
        public abstract void Transform(GeneralTransform transform);
        #endregion

        #region Override Methods

        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;

                if (_boundFreeEntity != null)
                {
                    // The bound entity is given the resulting Name, not the raw value, so both
                    // always show the same name.
                    _boundFreeEntity.Name = Name;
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
                if (_boundFreeEntity != null)
                {
                    _boundFreeEntity.IsFix = IsFix;
                }
            }
        }

        public FreeEntity BoundFreeEntity
        {
            get
            {
                return _boundFreeEntity;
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
                base.Position = value;
            }
        }

        public override Canvas InkCanvasParent
        {
            get { return base.InkCanvasParent; }
            set
            {
                if (_boundFreeEntity != null)
                {
                    // The bound entity gets the canvas first. Visibility is pushed again only when
                    // a canvas is given, so detaching to null leaves its last settings in place.
                    _boundFreeEntity.InkCanvasParent = value;

                    if (value != null)
                    {
                        UpdateVisibility();
                    }

                }
                base.InkCanvasParent = value;
            }
        }

        /// <summary>
        /// Does not call the base. The bound entity's visibility, opacity, tooltip and zoom are all
        /// driven from this entity's own values.
        /// </summary>
        protected override void UpdateVisibility()
        {
            if (_boundFreeEntity != null)
            {
                _boundFreeEntity.IsVisible = IsVisible;
                _boundFreeEntity.Opacity = Opacity;
                _boundFreeEntity.ToolTip = ToolTip;
                _boundFreeEntity.Zoom = Zoom;
            }
        }


        internal override void Unlink(bool isClearedInkCanvasParent)
        {
            base.Unlink(isClearedInkCanvasParent);
            // Link state cascades so the bound entity leaves the canvas, or returns to it,
            // together with this one.
            if (_boundFreeEntity != null)
            {
                _boundFreeEntity.Unlink(isClearedInkCanvasParent);
            }
        }

        internal override void Relink()
        {
            base.Relink();
            if (_boundFreeEntity != null)
            {
                _boundFreeEntity.Relink();
            }
        }
        #endregion

        #region Methods

        private void Initialize(GiocondaElement boundTaxonomyElement, Cephalometry cephalometry)
        {
            // boundTaxonomyElement must not be null: its Name is read and its event is subscribed.
            BoundTaxonomyElement = boundTaxonomyElement;
            Name = boundTaxonomyElement.Name;
            _cepahlometry = cephalometry;
            // The subscription keeps this entity reachable from the element. Dispose removes it so
            // that later changes stop calling Redraw.
            boundTaxonomyElement.HasChanged += boundTaxonomyElement_HasChanged;
        }

        private void boundTaxonomyElement_HasChanged(object sender)
        {
            Redraw();
        }
        #endregion

        #region Dispose

        public override void Dispose()
        {
            // Unsubscribes before the base dispose so that no Redraw can run on a disposed entity.
            BoundTaxonomyElement.HasChanged -= boundTaxonomyElement_HasChanged;
            base.Dispose();
        }

        ~BoundEntity()
        {
            // Disposes only if that has not already happened and the dispatcher's thread is still
            // running, on that thread, unless its analysis has disposed it there first.
            if (!IsDiposed && Dispatcher.Thread.IsAlive)
            {
                Dispatcher.BeginInvoke(new Action(() => { if (!IsDiposed) Dispose(); }));
            }
        }
        #endregion
    }
}

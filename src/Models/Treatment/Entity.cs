/*
 * Abstract base for everything drawn on a tracing, holding the state every entity shares:
 * selection, lock, link, zoom, visibility and position. Most members are virtual, so composite
 * entities such as StructureEntity can cascade changes to their parts. The Moved and Selected
 * events let parts report to their owner. _movementSender records which entity started a
 * propagated move, so owners can skip it. Select, UnSelect and the IsSelected setter call each
 * other, and the guards on IsSelected stop the recursion after one round.
 */
using System.Windows;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment {
    using System.Windows.Controls;

    /// <summary>
    /// Base de una entidad. Acutúa como un bus al cual todas las estructuras
    /// y modelos se suscriben con el objetivo de ser llamadas a partir de
    /// un evento lanzado en uno de los objetos suscritos.
    /// </summary>
    public abstract class Entity : TreatmentModelElement {
        /// <summary>
        /// Set by an owning entity to itself, as StructureEntity does for its curve and control
        /// points.
        /// </summary>
        public Entity Parent;
        bool _addedHandler;
        bool _isDisposed;
        bool _isFix;
        bool _isLinked;
        bool _isSelected;

        /// <summary>
        /// Objeto encargado de lanzar el evento Move de la entidad.
        /// </summary>
        internal Entity _movementSender;
        /// <summary>
        /// Every entity starts with a zoom of 1.
        /// </summary>
        double _zoom = 1;

        /// <summary>
        /// Leaves InkCanvasParent null until it is assigned.
        /// </summary>
        public Entity() {
        }

        /// <summary>
        /// Inicializa una entidad asignándole el canvas padre.
        /// </summary>
        /// <param name="inkCanvasParent">Canvas donde se dibujará la entidad</param>
        protected Entity(Canvas inkCanvasParent) {
            // Assigned through the virtual property, so an override such as StructureEntity's runs
            // here, before the derived constructor body. That override must cope with the fields
            // that constructor body has not yet set.
            InkCanvasParent = inkCanvasParent;
        }

        /// <summary>
        /// Indica si el objeto ha sido disposed.
        /// </summary>
        public bool IsDiposed {
            get { return _isDisposed; }
        }

        /// <summary>
        /// Nivel de ampliación de la taxonomía.
        /// </summary>
        public virtual double Zoom {
            get { return _zoom; }
            set { _zoom = value; }
        }

        /// <summary>
        /// Nivel de opacidad de la taxonomía.
        /// </summary>
        public virtual double Opacity { get; set; }

        /// <summary>
        /// Indica si la entidad se encuentra bloqueada e impide ser editada.
        /// </summary>
        public virtual bool IsFix {
            get { return _isFix; }
            // Locking deselects the entity and unlocking does not reselect it; assigning the
            // current value does nothing.
            set {
                if (_isFix != value) {
                    _isFix = value;
                    if (_isFix) {
                        UnSelect();
                    }
                }
            }
        }

        /// <summary>
        /// Tipo de visibilidad de las taxonomías y sus puntos de control asociados.
        /// </summary>
        public virtual VisibilityType VisibilityType { get; set; }

        /// <summary>
        /// Indica si la entidad es visible o no.
        /// </summary>
        public virtual bool IsVisible { get; set; }

        public virtual Canvas InkCanvasParent { get; set; }

        /// <summary>
        /// Cambio del tamaño respecto al tamaño original. 
        /// Por ejemplo el valor de las X representa el % de aumento en 
        /// lo que al ancho se refiere.
        /// 
        /// </summary>
        public virtual Point Scalation { get; set; }

        /// <summary>
        ///     En grados
        /// </summary>
        public virtual double Rotation { get; set; }

        /// <summary>
        /// Texto informativo que será mostrado en el momento que
        /// el puntero del ratón se encuentre encima de la Entidad.
        /// </summary>
        public virtual string ToolTip { get; set; }

        /// <summary>
        /// Nombre usado para la identificación de la entidad.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Indica si la entidad es móvil o no.
        /// </summary>
        public bool IsLinked {
            get { return _isLinked; }
            // Unlike IsSelected, this setter acts even when the value is unchanged, so assigning
            // true always reruns Relink and any cascade in an override.
            set {
                _isLinked = value;
                if (IsLinked) {
                    Relink();
                }
                else {
                    Unlink();
                }
            }
        }

        public virtual Point Position { get; set; }

        /// <summary>
        /// Indica si la entidad ha sido seleccionada o no.
        /// </summary>
        public bool IsSelected {
            get { return _isSelected; }
            // The flag is stored before Select or UnSelect is called, so their guards return at
            // once. Assigning IsSelected directly therefore neither raises Selected nor runs an
            // override's extra work, while calling Select does both. For example, Select() on an
            // unselected entity sets IsSelected to true, the nested Select() returns, and the
            // outer call raises Selected once.
            set {
                if (IsSelected != value) {
                    _isSelected = value;
                    if (IsSelected) {
                        Select();
                    }
                    else {
                        UnSelect();
                    }
                }
            }
        }

        event MovedHandler _moved;

        /**
         * Handles the Moved event of a Entity.
         * 
         * href="http://msdn2.microsoft.com/en-us/library/17sde2xt.aspx"
         */

        public event MovedHandler Moved {
            add {
                if (_addedHandler == false) {
                    _moved += value;
                    _addedHandler = true;
                }
            }
            remove {
                if (_addedHandler) {
                    _moved -= value;
                    _addedHandler = false;
                }
            }
        }

        public event SelectedHandler Selected;

        /// <summary>
        ///  Launch the Moved event.
        /// </summary>
        /// <remarks>
        /// This method is protected to be called only by Entities.
        /// </remarks>
        /// <param name="sender">Entity that has launched the event</param>
        /// <param name="distance">Distancio traveled by the sender</param>
        protected void OnMoved(Entity sender, Point distance) {
            MovedHandler handler = _moved;
            if (_moved != null) _moved(sender, distance);
        }

        /// <summary>
        /// Launch de Selected event.
        /// </summary>
        protected void OnSelect() {
            // Always passes this entity as sender, whichever entity started the change.
            SelectedHandler handler = Selected;
            if (Selected != null) handler(this);
        }

        /// <summary>
        /// Metodo encargado de liberar todos los recursos previamente asignados a la entidad.
        /// </summary>
        public virtual void Dispose() {
            // Only sets the flag read by IsDiposed; overrides free their parts first and call this
            // last, as StructureEntity does.
            _isDisposed = true;
        }

        /// <summary>
        /// Desvincula la entidad para desactivar cualquier intento de edición.
        /// </summary>
        public virtual void Unlink() {
            // The base version only clears the link flag; overrides cascade to their parts.
            _isLinked = false;
        }

        /// <summary>
        /// Vincula la entidad para activar cualquier método de edición.
        /// </summary>
        public virtual void Relink() {
            _isLinked = true;
        }

        /// <summary>
        /// Desactiva el indicador de objeto seleccionado.
        /// </summary>
        public virtual void UnSelect() {
            // Works through the setter the same way as Select: the flag is cleared first, so the
            // setter's nested UnSelect returns at once.
            if (IsSelected) {
                IsSelected = false;
            }
        }

        /// <summary>
        /// Activa el indicador de objeto seleccionado.
        /// </summary>
        public virtual void Select() {
            if (!IsSelected) {
                IsSelected = true;
                OnSelect();
            }
        }

        /// <summary>
        /// Represents the method that will handle the MouseButton event of a Entity.
        /// </summary>
        /// <param name="sender">The object where the event is being handled.</param>
        /// <param name="postion">Element position</param>
        public delegate void EntityMouseButtonEventHandler(Entity sender, Point postion);

        /// <summary>
        /// Represents the method that will handle the Moved event of a Entity.
        /// </summary>
        /// <param name="sender">Entity that has triggered the event</param>
        /// <param name="distance">Distance traveled by the sender</param>
        public delegate void MovedHandler(Entity sender, Point distance);

        public delegate void SelectedHandler(Entity sender);
    }
}

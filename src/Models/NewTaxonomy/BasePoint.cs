/*
 * A base point element that can carry a Calculus and re-raises the calculation's change
 * notifications as its own, so listeners on the point also see changes to how it is computed. For
 * calculated points the Name is composed from the operation and the names of the referenced guide
 * lines and points; otherwise the stored name is returned.
 */
using System;
using System.Linq;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class BasePoint : GiocondaElement
    {
        #region Protected Fields

        /// <summary>
        /// The field is static per declaring class and each subclass declares its own _icon, so
        /// icons are cached per type and loaded on first access.
        /// </summary>
        protected static BitmapSource _icon;

        private Calculus _calculus;

        #endregion Protected Fields

        #region Public Constructors

        public BasePoint(Guid? ownerProjection) : base(ownerProjection)
        {

        }

        #endregion Public Constructors

        #region Public Properties

        public Calculus Calculus
        {
            get { return _calculus; }
            set
            {
                // The previous calculation is detached before it is replaced, so an old Calculus
                // no longer raises changes on this point.
                if (_calculus != null)
                {
                    _calculus.HasChanged -= _calculus_HasChanged;
                }
                _calculus = value;
                if (_calculus != null)
                {
                    _calculus.HasChanged += _calculus_HasChanged;
                }
            }
        }

        public override string Name
        {
            get
            {
                // Only an AuxCalculatedPoint with a calculation gets a composed name. The
                // parameters must be CalculatedParameter instances wrapping the expected element
                // types, or the casts give null and that name is left empty. Example: Interseccion
                // over lines named A and B gives "Intersección (A)-(B)".
                if (this is AuxCalculatedPoint && Calculus != null && Calculus.Parameters.Count() >= 2)
                {
                    if (Calculus.Operation == Operation.Interseccion)
                    {
                        return "Intersección (" + ((Calculus.Parameters[0] as CalculatedParameter)?.GiocondaElement as NewGuideLine)?.Name +
                            ")-(" + ((Calculus.Parameters[1] as CalculatedParameter)?.GiocondaElement as NewGuideLine)?.Name + ")";
                    }
                    // For the perpendicular and parallel operations, parameter 1 is the line and
                    // parameter 0 is the point, the reverse of the order used by the plain
                    // intersection.
                    if (Calculus.Operation == Operation.InterseccionPR)
                    {
                        return "Intersección (" + ((Calculus.Parameters[1] as CalculatedParameter)?.GiocondaElement as NewGuideLine)?.Name +
                            ")- Perp.(" + ((Calculus.Parameters[0] as CalculatedParameter)?.GiocondaElement as BasePoint)?.Name + ")";
                    }
                    if (Calculus.Operation == Operation.InterseccionPR2)
                    {
                        return "Intersección (" + ((Calculus.Parameters[1] as CalculatedParameter)?.GiocondaElement as NewGuideLine)?.Name +
                           ")- Perp.(" + ((Calculus.Parameters[0] as CalculatedParameter)?.GiocondaElement as BasePoint)?.Name + ")";
                    }
                    if (Calculus.Operation == Operation.ParalelaPR)
                    {
                        return "Paralela (" + ((Calculus.Parameters[1] as CalculatedParameter)?.GiocondaElement as NewGuideLine)?.Name +
                           ")- por (" + ((Calculus.Parameters[0] as CalculatedParameter)?.GiocondaElement as BasePoint)?.Name + ")";
                    }
                }
                return base.Name;
            }
            // The setter always stores into the base name, but for calculated points the getter
            // ignores that value while one of the listed operations is set.
            set
            {
                base.Name = value;
            }
        }

        public override BitmapSource Icon
        {
            get
            {
                if (_icon is null)
                {
                    _icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoPunto.png ", UriKind.RelativeOrAbsolute));
                }
                return _icon;
            }
        }

        #endregion Public Properties

        #region Private Methods

        private void _calculus_HasChanged(object sender)
        {
            OnHasChangedHandlerEvent(this);
        }

        #endregion Private Methods
    }
}

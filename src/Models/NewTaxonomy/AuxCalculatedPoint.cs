/*
 * A calculated point whose position comes from a Calculus. It has its own cached icon, and when
 * dependencies are collected it walks into its calculation. Its display name is built by
 * BasePoint.Name from the Calculus operation and its parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class AuxCalculatedPoint : BasePoint
    {
        #region Protected fields

        /// <summary>
        /// This hides the inherited static icon, so this type caches its own image, loaded once and
        /// shared by every instance.
        /// </summary>
        protected static BitmapSource _icon;

        #endregion Protected fields

        #region Public Constructors

        public AuxCalculatedPoint()
            : this(null) { }

        public AuxCalculatedPoint(Guid? ownerProjection)
            : base(ownerProjection) { }

        #endregion Public Constructors

        #region Public Properties

        public override BitmapSource Icon
        {
            get
            {
                if (_icon is null )
                {
                    _icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoNorma.png", UriKind.RelativeOrAbsolute));
                }
                return _icon;
            }
        }

        #endregion Public Properties

        #region Public Methods

        public override void GetDependants<T>(ref List<GiocondaElement> elementosExaminados, ref List<T> elementosTExaminados)
        {
            // The visited list stops recursion at elements already seen, so cycles in the
            // calculation graph end and each element is added to the typed list once.
            if (!elementosExaminados.Contains(this))
            {
                elementosExaminados.Add(this);
                if (this is T)
                {
                    elementosTExaminados.Add(this as T);
                }

                // Walking into the calculation collects the parameters, and through them the
                // elements, that this point depends on.
                if (Calculus != null)
                {
                    Calculus.GetDependants(ref elementosExaminados, ref elementosTExaminados);
                }
            }
        }

        #endregion Public Methods
    }
}

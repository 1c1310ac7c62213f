/*
 * A table section element with a default name and its own cached icon. It holds no references to
 * other elements, so dependency collection records only the subtable itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class SubTable : GiocondaElement
    {
        #region Protected Fields

        /// <summary>
        /// This hides the inherited static icon, so subtables cache their own image on first
        /// access.
        /// </summary>
        protected static BitmapSource _icon;

        #endregion Protected Fields

        #region Public Constructors

        /// <summary>
        /// Both constructors set the same default name; the parameterless one leaves the owner
        /// projection null.
        /// </summary>
        public SubTable() : base(null)
        {
            Name = "Nueva subtabla";
        }

        public SubTable(Guid? ownerProjection) : base(ownerProjection)
        {
            Name = "Nueva subtabla";
        }

        #endregion Public Constructors

        #region Public Properties

        public override BitmapSource Icon
        {
            get
            {
                if (_icon is null)
                {
                    _icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/subtabla.png", UriKind.RelativeOrAbsolute));
                }
                return _icon;
            }
        }

        #endregion Public Properties

        #region Public Methods

        public override void GetDependants<T>(ref List<GiocondaElement> elementosExaminados, ref List<T> elementosTExaminados)
        {
            // The visited check keeps a subtable that is reached along several paths from being
            // added more than once.
            if (!elementosExaminados.Contains(this))
            {
                elementosExaminados.Add(this);
                if (this is T)
                {
                    elementosTExaminados.Add(this as T);
                }
            }
        }

        #endregion Public Methods
    }
}

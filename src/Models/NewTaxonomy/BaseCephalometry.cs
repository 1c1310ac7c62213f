/*
 * The top-level cephalometry element that owns the sketches and tables of one analysis. Both lists
 * are created once and exposed directly, so callers add and remove items in place. The Content
 * serialization attribute tells designer serializers to write the contents of each list rather
 * than replace the list.
 */
using System;
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class BaseCephalometry : GiocondaElement
    {
        #region Protected Fields

        protected static BitmapSource _icon;

        #endregion Protected Fields

        #region Private Fields

        private readonly System.Collections.Generic.List<Sketch> _sketches = new System.Collections.Generic.List<Sketch>();
        private readonly System.Collections.Generic.List<Table> _tables = new System.Collections.Generic.List<Table>();

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Only the last constructor records an owner projection; the others pass null.
        /// </summary>
        public BaseCephalometry() : base(null) { }

        public BaseCephalometry(string name) : base(null) => Name = name;

        public BaseCephalometry(Guid ownerProjection, string name)
            : base(ownerProjection) => Name = name;

        #endregion Public Constructors

        #region Public Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public System.Collections.Generic.List<Sketch> Sketches { get { return _sketches; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public System.Collections.Generic.List<Table> Tables { get { return _tables; } }

        /// <summary>
        /// The icon is loaded from the assembly's resources on first access and cached for all
        /// cephalometries.
        /// </summary>
        public override BitmapSource Icon
        {
            get
            {
                if (_icon is null)
                {
                    _icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoCefalometria.png", UriKind.RelativeOrAbsolute));
                }
                return _icon;
            }
        }

        #endregion Public Properties
    }
}

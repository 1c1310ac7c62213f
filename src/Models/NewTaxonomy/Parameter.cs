/*
 * The abstract base for calculation parameters. Each is an element with no owner projection,
 * described by a ParameterBase, and subclasses that do not declare their own _icon share this one
 * cached parameter icon.
 */
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public abstract class Parameter : GiocondaElement
    {
        #region Protected Fields

        protected static BitmapSource _icon;

        #endregion Protected Fields

        #region Public Constructors

        protected Parameter()
            : base(null) { }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Supplies the descriptor from which FixParameter takes its default value.
        /// </summary>
        public ParameterBase ParameterBase { get; set; }

        public override BitmapSource Icon
        {
            get
            {
                if (_icon is null)
                {
                    _icon = new BitmapImage(new System.Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoParametro.png", System.UriKind.RelativeOrAbsolute));
                }
                return _icon;
            }
        }
        public int PositionRepeater { get; set; }

        #endregion Public Properties
    }
}

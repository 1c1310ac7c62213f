/*
 * Base for items placed on a page: a position, an optional size, and no owner projection.
 */
using System.Windows;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public abstract class Element : GiocondaElement
    {
        public Element()
            : base(null)
        {
        }

        public Point Position { get; set; }
        public virtual Rect? Size { get; set; }
    }
}

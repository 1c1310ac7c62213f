/*
 * Binds a measure taxonomy element to a treatment through BoundEntity, with or without a canvas,
 * and adds no behaviour of its own.
 */
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    public class MeasureEntity : BoundEntity
    {
        public MeasureEntity(LayerBase layerBaseParent, GiocondaModelElement measure, Treatment treatment)
            : base(measure, treatment)
        {
        }

        public MeasureEntity(LayerBase layerBaseParent, Canvas inkCanvasParent, GiocondaModelElement measure, Treatment treatment)
            : base(inkCanvasParent, measure, treatment)
        { }
    }
}

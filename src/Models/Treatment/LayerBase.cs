/*
 * Holds a layer's default styling and an entity list whose Add drops a bound entity when its Id is
 * already present. SetLayerBase overwrites this layer from another one, copying Id, defaults and
 * entities, and sends the entities through that filtered Add.
 */
using System.Linq;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    [System.Serializable]
    public abstract class LayerBase : TreatmentModelElement
    {
        #region Layer Default Values
        public double DefaultOpacity { get; set; }
        public Color DefaultOutlineColor { get; set; }
        public Color DefaultFillColor { get; set; }
        #endregion
        #region Entities Collection
        private readonly ListEntities<Entity> _entities = new ListEntities<Entity>();

        public ListEntities<Entity> Entities
        {
            get { return _entities; }
        }

        #endregion
        #region EditTreatment

        /// <summary>
        /// Entities are cleared before copying, and each one is added again through
        /// ListEntities.Add, so bound entities in the source that share an Id collapse to one.
        /// </summary>
        public void SetLayerBase(LayerBase layerBase)
        {
            this.Id = layerBase.Id;
            this.DefaultOpacity = layerBase.DefaultOpacity;
            this.DefaultOutlineColor = layerBase.DefaultOutlineColor;
            this.DefaultFillColor = layerBase.DefaultFillColor;
            this.Entities.Clear();
            foreach (Entity entity in layerBase.Entities)
            {
                this.Entities.Add(entity);
            }
        }

        #endregion
    }

    [System.Serializable]
    public class ListEntities<Entity> : System.Collections.Generic.List<Entity>
    {

        /// <summary>
        /// Hides List.Add with new, so the Id check applies only when Add is called through a
        /// ListEntities reference; calls through List or IList go straight to the base. Items that
        /// are not bound entities are always added, even repeats.
        /// </summary>
        public new void Add(Entity item)
        {
            if (item is BoundEntity)
            {
                System.Collections.Generic.IEnumerable<BoundEntity> list = this.OfType<BoundEntity>();
                BoundEntity boundEntity = item as BoundEntity;
                if (!list.Select(e => e.Id).Contains(boundEntity.Id))
                {
                    base.Add(item);
                }
            }
            else
            {
                base.Add(item);
            }
        }

    }
}

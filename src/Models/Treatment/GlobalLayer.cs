/*
 * Layer tagged with a GlobalLayerType, given at construction and changeable through its property.
 */
namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    public class GlobalLayer : LayerBase
    {
        public GlobalLayer(GlobalLayerType globalLayerType)
        {
            GlobalLayerType = globalLayerType;
        }

        public GlobalLayerType GlobalLayerType { get; set; }
    }
}

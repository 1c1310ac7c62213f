/*
 * Marks whether an image comes from a photo or an Rx.
 */
namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    public enum ImageOrigin
    {
        Photo,
        Rx
    }
}

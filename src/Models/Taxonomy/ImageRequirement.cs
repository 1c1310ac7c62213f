/*
 * How many images are required: none, the main image, or all.
 */
namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    public enum ImageRequirement
    {
        None,
        MainImage,
        All
    }
}

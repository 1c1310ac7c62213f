/*
 * Kinds of printable element: a chart, a fixed image, an image type, a sketch or text.
 */
namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
	public enum PrintElementType
    {
        Chart,
        ImageFix,
        ImageType,
        Sketch,
        Text
	}
}

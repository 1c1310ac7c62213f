/*
 * What NavigationControl.ImagenFondoCambiada hands to its subscribers about the background image.
 * Nothing in the program raises that event or reads these properties, so the class carries no
 * members of its own.
 */
namespace Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls
{
    public class ImagenProperties
    {
    }
}

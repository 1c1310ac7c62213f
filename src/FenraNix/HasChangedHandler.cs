/*
 * Raised by MelnelioRichTextBox.TextChanged with the box whose text changed.
 */
namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public delegate void HasChangedHandler(object sender);
}

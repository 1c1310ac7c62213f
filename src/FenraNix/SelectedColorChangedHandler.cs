/*
 * Raised by ColorPicker.SelectedColorChanged when a colour is committed.
 */
namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public delegate void SelectedColorChangedHandler(object sender, SelectedColorEventArgs e);
}

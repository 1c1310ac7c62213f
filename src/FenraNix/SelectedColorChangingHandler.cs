/*
 * Raised by ColorPicker.SelectedColorChanging while the colour is being dragged.
 */
namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public delegate void SelectedColorChangingHandler(object sender, SelectedColorEventArgs e);
}

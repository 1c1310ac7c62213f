/*
 * Counterpart of SelectedHandler with the same signature, taking only the sending Entity.
 */
using System.Windows;
using System.Windows.Controls;

using Zenvidor.Panacea.Gioconda.Models.Preferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public delegate void UnselectedHandler(Entity sender);
}

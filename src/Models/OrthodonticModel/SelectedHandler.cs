/*
 * Callback signature that receives only the Entity that raised it.
 */
using System.Windows;
using System.Windows.Controls;

using Zenvidor.Panacea.Gioconda.Models.Preferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public delegate void SelectedHandler(Entity sender);
}

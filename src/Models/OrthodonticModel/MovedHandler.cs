/*
 * Callback for a moved Entity; here the Point carries a distance, not a position.
 */
using System.Windows;
using System.Windows.Controls;

using Zenvidor.Panacea.Gioconda.Models.Preferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public delegate void MovedHandler(Entity sender, Point distance);
}

/*
 * Callback signature for mouse-button events on an Entity, passing the sender and a WPF Point
 * position.
 */
using System.Windows;
using System.Windows.Controls;

using Zenvidor.Panacea.Gioconda.Models.Preferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public delegate void EntityMouseButtonEventHandler(Entity sender, Point postion);
}

/*
 * End decoration for a drawn line; None has value 0, so it is the default.
 */
using Zenvidor.Panacea.Gioconda.Models.Preferences;
using System.Windows;
using System.Windows.Controls;


namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public enum LineCap {None, Arrow, InvertedArrow, Circle}
}

/*
 * Mutable value pair holding a line's Start and End points; because it is a struct, assigning it
 * copies both points.
 */
using Zenvidor.Panacea.Gioconda.Models.Preferences;
using System.Windows;
using System.Windows.Controls;


namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public struct LinePoints
    {
        public Point End;
        public Point Start;
    }
}

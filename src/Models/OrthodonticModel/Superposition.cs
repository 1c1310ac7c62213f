/*
 * Declares an empty class with no fields, members or behavior.
 */
using System.Windows.Ink;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public class Superposition
    {
    }
}

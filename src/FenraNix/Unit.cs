/*
 * Defines an action contract: a named pair of functions that do and undo it, plus its parameter
 * type.
 */
using System;
using System.Windows;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public delegate object Doer(object paramaters);

    // Verbo interfaz IAction
    public interface IAction
    {
        // Estructura del objeto IAction
        string Name { get; }
        Doer Doer { get; }
        Doer Undoer { get; }
        Type ParameterType { get; }
    }
}

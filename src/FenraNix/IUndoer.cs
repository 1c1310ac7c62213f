/*
 * Declares the contract for undo and redo, with queries telling whether each is currently
 * possible.
 */
using System.Xml.Serialization;
using System.Windows;
using Zenvidor.Panacea.Gioconda.Commons;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    // Estructura de IUndoer
    internal interface IUndoer
    {
        // Capa de la estructura de IUndoer
        void Undo();
        void Redo();
        bool CanUndo();
        bool CanRedo();
    }
}

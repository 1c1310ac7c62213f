using System;
using Zenvidor.Panacea.Gioconda.FenraNix;
using System.Collections.Generic;
using System.Linq;

namespace Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls
{
    public class Undoer : IUndoer
    {
        private readonly Stack<ConcreteAction> _redoStack = new Stack<ConcreteAction>();
        private readonly Stack<ConcreteAction> _undoStack = new Stack<ConcreteAction>();


        public void Undo()
        {
            if (_undoStack.Count > 0)
            {
                ConcreteAction undoAction = _undoStack.Pop();
                if (!undoAction.IsReversed)
                {                    
                    undoAction.Parameters = undoAction.Action.Undoer(undoAction.Parameters);
                }else
                {
                    undoAction.Parameters = undoAction.Action.Doer(undoAction.Parameters);
                }
                _redoStack.Push(undoAction);
                OnChange();
                Zenvidor.Panacea.Gioconda.Commons.Log.AddEntry("Acción deshecha:" + undoAction.Action.Name, Commons.LogType.Default, Commons.VerboseMode.Extended);
                if (_undoStack.Count > 0
                    && _undoStack.Peek().IsAutoRaised)
                {
                    Undo();
                }
            }
        }

        public void Redo()
        {
            if (_redoStack.Count > 0)
            {
                ConcreteAction redoAction = _redoStack.Pop();
                if (!redoAction.IsReversed)
                {
                    redoAction.Parameters = redoAction.Action.Doer(redoAction.Parameters);
                }else
                {
                    redoAction.Parameters = redoAction.Action.Undoer(redoAction.Parameters);
                }
                _undoStack.Push(redoAction);
                OnChange();
                Zenvidor.Panacea.Gioconda.Commons.Log.AddEntry("Acción rehecha:" + redoAction.Action.Name, Commons.LogType.Default, Commons.VerboseMode.Extended);
                if (_redoStack.Count > 0
                    && redoAction.IsAutoRaised)
                {
                    Redo();
                }
            }
        }

        public bool CanUndo()
        {
            return _undoStack.Count > 0;
        }

        public bool CanRedo()
        {
            return _redoStack.Count > 0;
        }

        public delegate void ChangedHandler(object sender);

        public event ChangedHandler Changed;

        /// <summary>
        /// Levantar evento Changed desde este objeto
        /// </summary>
        private void OnChange()
        {
            ChangedHandler handler = Changed;
            if (handler != null) handler(this);
        }
        /// <summary>
        /// Registrar una acción pendiente
        /// </summary>
        public void Do(ConcreteAction action, bool alredyDo)
        {
            _undoStack.Push(action);
            _redoStack.Clear();
            if (!alredyDo)
            {
                if (!action.IsReversed)
                {                    
                    action.Parameters = action.Action.Doer(action.Parameters);
                }else
                {
                    action.Parameters = action.Action.Undoer(action.Parameters);
                }
            }
            OnChange();
            Zenvidor.Panacea.Gioconda.Commons.Log.AddEntry("Acción realizada:" + action.Action.Name, Commons.LogType.Default, Commons.VerboseMode.Extended);
        }

        /// <summary>
        /// Deshacer acciones anteriores.
        /// </summary>
        /// <param name="numberToUndo">Cantidad de acciones a deshacer</param>
        public void Undo(int numberToUndo)
        {
            for (int i = 0; i < numberToUndo; i++)
            {
                Undo();
            }
        }

        /// <summary>
        /// Rehacer acciones anteriores.
        /// </summary>
        /// <param name="numberToRedo">Cantidad de acciones a rehacer</param>
        public void Redo(int numberToRedo)
        {
            for (int i = 0; i < numberToRedo; i++)
            {
                Redo();
            }
        }

        /// <summary>
        /// Obtener el histórico de acciones anteriores (Redo)
        /// </summary>
        ///<returns>Lista en la que cada elemento es el nombre de la acción (siempre es una cadena)</returns>
        public IEnumerable<string> HistoricRedo()
        {
            return _redoStack.Select(e => e.Action.Name);
        }
        /// <summary>
        /// Obtener el histórico de acciones recientes (Undo)
        /// </summary>
        ///<returns>Lista en la que cada elemento es el nombre de la acción (siempre es una cadena)</returns>
        public IEnumerable<string> HistoricUndo()
        {
            return _undoStack.Select(e => e.Action.Name);
        }
        /// <summary>
        /// Limpiar ambas pilas y dejar el objeto como recién iniciado
        /// </summary>
        public void Clean()
        {
            _redoStack.Clear();
            _undoStack.Clear();
            OnChange();
        }
    }
}

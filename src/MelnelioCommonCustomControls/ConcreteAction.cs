/*
 * Holds one undoable step: an IAction, the parameter object handed to it, and flags for
 * auto-raised and reversed handling.
 */
using System;
using Zenvidor.Panacea.Gioconda.FenraNix;
namespace Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls
{
    public class ConcreteAction
    {
        /// <summary>
        /// Static field, so one value is shared by all instances; the constructor never sets it.
        /// </summary>
        public static object ActualControlador;
        public IAction Action;
        public object Parameters;
        public bool IsAutoRaised;

        //Caso especial del Undoer
        public bool IsReversed;
        public ConcreteAction(IAction action, object parameters, bool isAutoRaised, bool isReversed = false)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }            
            // Runtime types must match exactly, so passing an instance of a subclass of
            // ParameterType also throws.
            if (parameters.GetType() != action.ParameterType)
            {
                throw new Exception("El type del parametro pasados no coincide con el type de parametro esperado por la acción");
            }
            Action = action;
            Parameters = parameters;
            IsAutoRaised = isAutoRaised;
            IsReversed = isReversed;
        }
    }


}

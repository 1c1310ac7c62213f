/*
 * Defines an undoable pause action that exists as a single instance: doing it calls Pause on the
 * active cephalometry controller, and undoing it calls Continue. ParametrosPause is the parameter
 * type it declares and holds a nullable PreviousStage.
 */
using Zenvidor.Panacea.Gioconda.FenraNix;
using System.Windows.Media.Animation;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;

namespace Zenvidor.Panacea.Gioconda.Editing.AuxClasses
{
    public class ActionPause : IAction
    {
        private ActionPause()
        {
        }

        /// <summary>
        /// The private constructor together with this static field means only this one instance
        /// ever exists.
        /// </summary>
        private static IAction _instance = new ActionPause();

        public static IAction Instance
        {
            get { return _instance; }
        }

        public string Name
        {
            get { return "Pausa"; }
        }

        public Doer Doer
        {
            get
            {
                // The controller is read from ConcreteAction.ActualControlador and cast on every
                // access, so at that moment it must be a CephalometryControlador.
                return ((CephalometryControlador) ConcreteAction.ActualControlador).Pause;
            }
        }

        public Doer Undoer
        {
            get
            {
                return ((CephalometryControlador) ConcreteAction.ActualControlador).Continue;
            }
        }

        public System.Type ParameterType
        {
            get
            {
                return typeof(ParametrosPause);
            }
        }
    }

    public class ParametrosPause
    {
        public Stages? PreviousStage;
    }
}

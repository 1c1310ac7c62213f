/*
 * Defines a singleton action for jumping to an editing stage, undone by calling the same
 * JumpToStage method on the active controller. ParametrosJumpToStage carries the target stage.
 */
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;

namespace Zenvidor.Panacea.Gioconda.Editing.AuxClasses
{
    public class ActionJumpToStage : IAction
    {
        private ActionJumpToStage()
        {
        }

        private static IAction _instance = new ActionJumpToStage();

        public static IAction Instance
        {
            get { return _instance; }
        }

        public string Name
        {
            get { return "Ir a paso"; }
        }

        public Doer Doer
        {
            get
            {
                // The controller is cast on every access, so it must be a CephalometryControlador
                // whenever the action runs.
                return ((CephalometryControlador) ConcreteAction.ActualControlador).JumpToStage;
            }
        }

        public Doer Undoer
        {
            get
            {
                return ((CephalometryControlador) ConcreteAction.ActualControlador).JumpToStage;
            }
        }

        public System.Type ParameterType
        {
            get
            {
                return typeof(ParametrosJumpToStage);
            }
        }
    }

    public class ParametrosJumpToStage
    {
        public Stages JumpTo;
        /// <summary>
        /// The target stage is required at construction, so no instance exists without one.
        /// </summary>
        public ParametrosJumpToStage(Stages jumpTo)
        {
            JumpTo = jumpTo;
        }
    }
}

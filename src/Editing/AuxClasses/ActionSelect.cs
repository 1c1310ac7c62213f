/*
 * Defines a singleton selection action in which both doing and undoing go through Select on the
 * active controller. ParametrosSelect declares both the previously selected entity and the entity
 * to select.
 */
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;

namespace Zenvidor.Panacea.Gioconda.Editing.AuxClasses
{
    public class ActionSelect : IAction
    {
        private ActionSelect()
        {
        }

        private static IAction _instance = new ActionSelect();

        public static IAction Instance
        {
            get { return _instance; }
        }

        public string Name
        {
            get { return "Seleccionar"; }
        }

        public Doer Doer
        {
            get
            {
                // Doer and Undoer hand back the same delegate, resolved from the current
                // controller on every access, so the delegate itself carries no direction.
                return ((CephalometryControlador) ConcreteAction.ActualControlador).Select;
            }
        }

        public Doer Undoer
        {
            get
            {
                return ((CephalometryControlador) ConcreteAction.ActualControlador).Select;
            }
        }

        public System.Type ParameterType
        {
            get
            {
                return typeof(ParametrosSelect);
            }
        }
    }

    public class ParametrosSelect
    {
        public Entity PreviousEntity;
        public Entity ToSelectEntity;
    }
}

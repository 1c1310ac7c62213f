/*
 * Gives the editor one static place to reach each undoable action object. Every property returns
 * the Instance member of its action class, so callers pass these IAction values around without
 * naming the concrete classes.
 */
using Zenvidor.Panacea.Gioconda.Editing.AuxClasses;
using Zenvidor.Panacea.Gioconda.FenraNix;

namespace Zenvidor.Panacea.Gioconda.Editing.Controladores
{
    public static class UndoableActions
    {
        /// <summary>
        /// Nothing is stored here. Which object a property yields, and whether it is shared, is
        /// decided by each class's Instance member.
        /// </summary>
        public static IAction Move
        {
            get { return ActionMove.Instance; }
        }

        public static IAction AddContourPoint
        {
            get { return ActionAddContourPoint.Instance; }
        }

        public static IAction FitPoints
        {
            get { return ActionFitPoints.Instance; }
        }

        public static IAction AddContour
        {
            get { return ActionAddContour.Instance; }
        }

        public static IAction AddFreeStructure
        {
            get { return ActionAddFreeStructure.Instance; }
        }

        public static IAction AddDistinctivePoint
        {
            get { return ActionAddDistinctivePoint.Instance; }
        }

        public static IAction NextStage
        {
            get { return ActionNextStage.Instance; }
        }

        public static IAction JumpToStage
        {
            get { return ActionJumpToStage.Instance; }
        }

        public static IAction Pause
        {
            get { return ActionPause.Instance; }
        }

        public static IAction Select
        {
            get { return ActionSelect.Instance; }
        }

        public static IAction ChangeImages
        {
            get { return ActionChangeImages.Instance; }
        }

        public static IAction RotateImages
        {
            get { return ActionRotateImages.Instance; }
        }

        /// <summary>
        /// The treatment-plan actions follow the same pattern as the editing actions above.
        /// </summary>
        public static IAction VTOAction
        {
            get { return ActionVTO.Instance; }
        }

        public static IAction STOAction
        {
            get { return ActionSTO.Instance; }
        }
    }
}

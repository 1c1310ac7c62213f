/*
 * Defines a singleton action for rotating images, with RotateImage on the active controller
 * serving as both doer and undoer. ParametrosRotarImagenes carries the new angle and an optional
 * new center.
 */
using Zenvidor.Panacea.Gioconda.FenraNix;
using System.Windows;
using Zenvidor.Panacea.Gioconda.Editing.AuxClasses;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;

namespace Zenvidor.Panacea.Gioconda.Editing.AuxClasses
{
    public class ActionRotateImages : IAction
    {
        private ActionRotateImages()
        {
        }

        private static IAction _instance = new ActionRotateImages();

        public static IAction Instance
        {
            get { return _instance; }
        }

        public string Name
        {
            get { return "Cambio diccionario imágenes"; }
        }

        public Doer Doer
        {
            get
            {
                // The controller is resolved and cast on each access, so the delegate targets
                // whichever controller is active at that moment.
                return ((CephalometryControlador) ConcreteAction.ActualControlador).RotateImage;
            }
        }

        public Doer Undoer
        {
            get
            {
                return ((CephalometryControlador) ConcreteAction.ActualControlador).RotateImage;
            }
        }

        public System.Type ParameterType
        {
            get
            {
                return typeof(ParametrosRotarImagenes);
            }
        }
    }

    public class ParametrosRotarImagenes
    {
        public double NewAngle;
        /// <summary>
        /// Nullable, so a rotation can be described without a center.
        /// </summary>
        public Point? NewCenter;
    }
}

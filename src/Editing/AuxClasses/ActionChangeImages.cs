/*
 * Defines a singleton action that swaps image dictionaries, with ChangeImages on the active
 * controller serving as both doer and undoer. ParametrosImagenes holds a main dictionary and a
 * secondary dictionary, each mapping strings to doubles.
 */
using System.Collections.Generic;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;

namespace Zenvidor.Panacea.Gioconda.Editing.AuxClasses
{
    public class ActionChangeImages: IAction
    {
        private ActionChangeImages()
        {
        }

        private static IAction _instance = new ActionChangeImages();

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
                // The controller is resolved and cast on each access rather than stored.
                return ((CephalometryControlador) ConcreteAction.ActualControlador).ChangeImages;
            }
        }

        public Doer Undoer
        {
            get
            {
                return ((CephalometryControlador) ConcreteAction.ActualControlador).ChangeImages;
            }
        }

        public System.Type ParameterType
        {
            get
            {
                return typeof(ParametrosImagenes);
            }
        }
    }

    public class ParametrosImagenes
    {
        public Dictionary<string, double> MainNewDictionary;
        public Dictionary<string, double> SecondaryNewDictionary;
    }
}

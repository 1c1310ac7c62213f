/*
 * Provides the single shared IAction for inserting a freehand contour: it gives the step's name,
 * tells the caller to pass a ParametrosInsertarPerfil, and returns delegates to InsertContour and
 * UnInsertContour on the controller that is current when they are read.
 */
using System;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;

namespace Zenvidor.Panacea.Gioconda.Editing.AuxClasses {
    public class ActionAddContour : IAction {
        #region Singleton

        /// <summary>
        /// The private constructor and this eagerly created static instance make Instance the only
        /// object of this type.
        /// </summary>
        private static IAction _instance = new ActionAddContour();

        private ActionAddContour() {}

        public static IAction Instance {
            get { return _instance; }
        }

        #endregion

        #region IAction Members

        public string Name {
            get { return "Insertar estructura a mano alzada"; }
        }

        public Doer Doer {
            // Each read looks up ConcreteAction.ActualControlador again and binds a new delegate
            // to it, so the action follows whichever controller is current; if that object is not
            // a CephalometryControlador, the cast throws InvalidCastException.
            get { return new Doer(((CephalometryControlador)ConcreteAction.ActualControlador).InsertContour); }
        }

        public Doer Undoer {
            get {
                // Uses the same lookup and cast as Doer, so undo binds to the controller that is
                // current when Undoer is read, not when Doer was.
                return new Doer(((CephalometryControlador)ConcreteAction.ActualControlador).UnInsertContour);
            }
        }

        public Type ParameterType {
            get { return typeof(ParametrosInsertarPerfil); }
        }

        #endregion
    }

    /// <summary>
    /// Clase necesaria para pasar como parametro todos los argumentos necesarios pata
    ///     <see cref="ActionAddContour"/>
    /// </summary>
    public class ParametrosInsertarPerfil {
        /// <summary>
        /// Contiene los datos del perfil
        /// </summary>
        public StructureRelated StructureRelated;

        public System.Windows.Controls.Canvas inkcanvas;
    }
}

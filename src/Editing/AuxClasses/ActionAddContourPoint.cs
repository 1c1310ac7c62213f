/*
 * Provides the single shared IAction for adding one point to an existing contour: Doer and Undoer
 * resolve InsertContourPoint and UnInsertContourPoint on the controller that is current at the
 * moment they are read, and ParametrosAddContourPoint is the argument type the caller must supply.
 */
using System;
using System.Windows;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;

namespace Zenvidor.Panacea.Gioconda.Editing.AuxClasses {
    public class ActionAddContourPoint : IAction {
        #region Singleton

        /// <summary>
        /// Eager static creation plus the private constructor keep this the only instance handed
        /// out through Instance.
        /// </summary>
        private static IAction _instance = new ActionAddContourPoint();

        private ActionAddContourPoint() {}

        public static IAction Instance {
            get { return _instance; }
        }
        #endregion

        #region IAction Members

        public string Name {
            get { return "Añadir punto de contorno"; }
        }

        public Doer Doer {
            // Resolved on every read, so the delegate targets whichever controller is current at
            // that moment; a controller that is not a CephalometryControlador makes the cast throw
            // InvalidCastException.
            get 
            {  return new Doer(((CephalometryControlador)ConcreteAction.ActualControlador).InsertContourPoint); }
        }

        public Doer Undoer {
            get {
                // Bound the same way as Doer, to the controller current when Undoer is read.
                return new Doer(((CephalometryControlador)ConcreteAction.ActualControlador).UnInsertContourPoint);
            }
        }

        public Type ParameterType {
            get { return typeof(ParametrosAddContourPoint); }
        }
        #endregion
    }

    /// <summary>
    /// Plain bag of public fields with no constructor or checks, so until the caller fills them the
    /// lines and entity are null, segment is zero and every Point is (0,0).
    /// </summary>
    public class ParametrosAddContourPoint
    {
        public int segment;
        public ContourLineEntity firstLine;
        public ContourLineEntity secondLine;
        public Point oldFirstShiftPoint;
        public Point oldFirstShiftPreviousPosition;
        public Point oldSecondShiftPoint;
        public Point oldSecondShiftPreviousPosition;
        public StructureEntity contourEntity;
    }
}

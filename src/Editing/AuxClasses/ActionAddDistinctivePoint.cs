/*
 * Defines the shared undo action for inserting one distinctive point. Doer wraps
 * InsertDistinctivePoint and Undoer wraps UnInsertDistinctivePoint on the current controller. The
 * cast to CephalometryControlador runs each time either property is read, so reading them while
 * another controller is current throws InvalidCastException.
 */
using Zenvidor.Panacea.Gioconda.Editing.AuxClasses;
using Zenvidor.Panacea.Gioconda.FenraNix;
using System;
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;

namespace Zenvidor.Panacea.Gioconda.Editing.AuxClasses
{
    public class ActionAddDistinctivePoint : IAction
    {
        private ActionAddDistinctivePoint()
        { }

        public static IAction Instance
        {
            get { return _instance; }
        }

        public string Name
        {
            get { return "Insertar punto distintivo"; }
        }

        public Doer Doer
        {
            get { return new Doer(((CephalometryControlador)ConcreteAction.ActualControlador).InsertDistinctivePoint); }
        }

        public Doer Undoer
        {
            get { return new Doer(((CephalometryControlador)ConcreteAction.ActualControlador).UnInsertDistinctivePoint); }
        }


        public Type ParameterType
        {
            get { return typeof(ParametrosInsertarPuntoDistintivo); }
        }

        private static IAction _instance =  new ActionAddDistinctivePoint();
    }

    /// <summary>
    /// Pairs the tracked point record, whose IsInserted state ListDistinctivePointsRelated keeps,
    /// with a position and a WPF Canvas.
    /// </summary>
    public class ParametrosInsertarPuntoDistintivo
    {
        public DistinctivePointRelated DistinctivePointRelated;
        public Point Posicion;
        public Canvas inkcanvas;
    }


}

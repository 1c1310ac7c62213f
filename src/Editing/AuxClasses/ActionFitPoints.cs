/*
 * Defines the shared undo action that snaps points. Doer wraps FitPoints and Undoer wraps
 * UnFitPoints on the current controller, cast to CephalometryControlador each time either property
 * is read. The argument is a ParametrosFitPoints.
 */
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.FenraNix;
using System;
using System.Collections.Generic;
using System.Windows;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;

namespace Zenvidor.Panacea.Gioconda.Editing.AuxClasses
{
	public class ActionFitPoints:IAction
	{
		private ActionFitPoints()
		{}

		public static IAction Instance
		{
			get { return _instance; }
		}

		public string Name
		{
			get { return "Encajar puntos"; }
		}

		public Doer Doer
		{
			get { return new Doer(((CephalometryControlador)ConcreteAction.ActualControlador).FitPoints); }
		}
		
		public Doer Undoer
		{
			get { return new Doer(((CephalometryControlador) ConcreteAction.ActualControlador).UnFitPoints); }
		}


		public Type ParameterType
		{
			get { return typeof(ParametrosFitPoints); }
		}
		
		private static IAction _instance =  new ActionFitPoints();
	}

	public class ParametrosFitPoints
	{
        /// <summary>
        /// Keyed by entity, so each point entity keeps at most one stored position.
        /// </summary>
        public Dictionary<DistinctivePointEntity, Point> PointOldPoistions;
	}
}

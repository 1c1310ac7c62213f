/*
 * Defines the shared undo action for moving an entity. Doer wraps Move and Undoer wraps UnMove on
 * the current controller, cast to CephalometryControlador when either property is read. Arguments
 * are a ParametrosMover holding the entity and both positions.
 */
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.FenraNix;
using System;
using System.Windows;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;

namespace Zenvidor.Panacea.Gioconda.Editing.AuxClasses
{
	public class ActionMove:IAction
	{
		private ActionMove()
		{}

		public static IAction Instance
		{
			get { return _instance; }
		}

		public string Name
		{
			get { return "Mover"; }
		}

		public Doer Doer
		{
			get { return new Doer(((CephalometryControlador)ConcreteAction.ActualControlador).Move); }
		}
		
		public Doer Undoer
		{
			get { return new Doer(((CephalometryControlador) ConcreteAction.ActualControlador).UnMove); }
		}


		public Type ParameterType
		{
			get { return typeof(ParametrosMover); }
		}
		
		private static IAction _instance =  new ActionMove();
	}

	public class ParametrosMover
	{
		public Entity Entity;
		public Point newPosition;
		public Point oldPosition;
	}
}

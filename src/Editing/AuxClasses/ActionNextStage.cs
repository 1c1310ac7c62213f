/*
 * Defines the shared undo action for advancing a stage. Doer wraps NextStage and Undoer wraps
 * UnNextStage on the current controller, cast to CephalometryControlador when either property is
 * read.
 */
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.FenraNix;
using System;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;

namespace Zenvidor.Panacea.Gioconda.Editing.AuxClasses
{
	public class ActionNextStage:IAction
	{
		private ActionNextStage()
		{}

		public static IAction Instance
		{
			get { return _instance; }
		}

		public string Name
		{
			get { return "Continuar"; }
		}

		public Doer Doer
		{
			get { return new Doer(((CephalometryControlador)ConcreteAction.ActualControlador).NextStage); }
		}
		
		public Doer Undoer
		{
			get { return new Doer(((CephalometryControlador) ConcreteAction.ActualControlador).UnNextStage); }
		}


		public Type ParameterType
		{
			get { return typeof(ParametrosNextStage); }
		}
		
		private static IAction _instance =  new ActionNextStage();
	}

	/// <summary>
	/// Has no fields, so any instance serves as the argument.
	/// </summary>
	public class ParametrosNextStage
	{

	}
}

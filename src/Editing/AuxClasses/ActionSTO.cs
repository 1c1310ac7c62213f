/*
 * Exposes the STO change as one shared undo action. Reading Doer or Undoer wraps RedoUndo on the
 * current controller, cast to STOControlador, so both directions run the same method.
 * ParameterType tells callers to pass a ParametrosSTO.
 */
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.FenraNix;
using System;
using System.Collections.Generic;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;

namespace Zenvidor.Panacea.Gioconda.Editing.AuxClasses
{
	public class ActionSTO:IAction
	{
		private ActionSTO()
		{}

		public static IAction Instance
		{
			get { return _instance; }
		}

		public string Name
		{
			get { return "Cambio STO"; }
		}

		public Doer Doer
		{
			get { return new Doer(((STOControlador)ConcreteAction.ActualControlador).RedoUndo); }
		}
		
		public Doer Undoer
		{
			get { return new Doer(((STOControlador) ConcreteAction.ActualControlador).RedoUndo); }
		}


		public Type ParameterType
		{
			get { return typeof(ParametrosSTO); }
		}
		
		/// <summary>
		/// Built once, on first use of the type; the private constructor keeps it the only
		/// instance.
		/// </summary>
		private static IAction _instance =  new ActionSTO();
	}

	public class ParametrosSTO
	{
		public Dictionary<Enum, Object> PreviousValues;
		public Dictionary<Guid, Object> Cephalometry;
	}
}

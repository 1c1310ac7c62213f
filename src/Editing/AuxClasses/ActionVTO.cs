/*
 * Exposes the VTO change as one shared undo action. Reading Doer or Undoer wraps RedoUndo on the
 * current controller, cast to VTOControlador, so both directions run the same method.
 * ParameterType tells callers to pass a ParametrosVTO.
 */
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.FenraNix;
using System;
using System.Collections.Generic;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;

namespace Zenvidor.Panacea.Gioconda.Editing.AuxClasses
{
	public class ActionVTO:IAction
	{
		private ActionVTO()
		{}

		public static IAction Instance
		{
			get { return _instance; }
		}

		public string Name
		{
			get { return "Cambio VTO"; }
		}

		public Doer Doer
		{
			get { return new Doer(((VTOControlador)ConcreteAction.ActualControlador).RedoUndo); }
		}
		
		public Doer Undoer
		{
			get { return new Doer(((VTOControlador) ConcreteAction.ActualControlador).RedoUndo); }
		}


		public Type ParameterType
		{
			get { return typeof(ParametrosVTO); }
		}
		
		/// <summary>
		/// Built once, on first use of the type; the private constructor keeps it the only
		/// instance.
		/// </summary>
		private static IAction _instance =  new ActionVTO();
	}

	public class ParametrosVTO
	{
		public Dictionary<Enum, Object> PreviousValues;
		public Dictionary<Guid, Object> Cephalometry;
	}
}

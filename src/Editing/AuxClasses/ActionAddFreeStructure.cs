/*
 * Defines the shared undo action for inserting a free outline. Doer wraps InsertEstructuraLibre
 * and Undoer wraps UnInsertEstructuraLibre on the current controller. The cast to
 * CephalometryControlador runs each time either property is read, so reading them while another
 * controller is current throws InvalidCastException.
 */
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.FenraNix;
using System;
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;

namespace Zenvidor.Panacea.Gioconda.Editing.AuxClasses
{
	public class ActionAddFreeStructure :IAction
    {
        private ActionAddFreeStructure()
		{}

		public static IAction Instance
		{
			get { return _instance; }
		}

		public string Name
		{
            get { return "Insertar estructura libre"; }
		}

		public Doer Doer
		{
            get { return new Doer(((CephalometryControlador)ConcreteAction.ActualControlador).InsertEstructuraLibre); }
		}

	    public Doer Undoer
		{
            get { return new Doer(((CephalometryControlador)ConcreteAction.ActualControlador).UnInsertEstructuraLibre); }
		}


		public Type ParameterType
		{
            get { return typeof(ParametrosInsertarEstructuraLibre); }
		}

		private static IAction _instance =  new ActionAddFreeStructure();
	}

    /// <summary>
    /// Carries the outline entity together with a WPF Canvas.
    /// </summary>
    public class ParametrosInsertarEstructuraLibre
	{
		public StructureEntity StructureEntity;
        public Canvas inkcanvas;
	}
}

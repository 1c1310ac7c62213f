/*
 * Serializes a parameter element: its shared element fields, a nested ParameterBaseDescriptor and
 * its position in a repeater. Only the rebuild side is here, as a fill step that runs on an
 * instance the caller has already created.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors
{
	[Serializable]
	[DataContract (Name = "ParameterDescriptor", Namespace = "")]
	public class ParameterDescriptor : GiocondaElementDescriptor
	{
		#region Atributos

		[DataMember (Name = "ParameterBase")]
		private readonly ParameterBaseDescriptor _parameterBase;

		[DataMember (Name = "PositionRepeater")]
		private readonly Int32 _positionRepeater;

		#endregion

		#region Propiedades

		public ParameterBaseDescriptor ParameterBase
		{
			get { return _parameterBase; }
		}

		public Int32 PositionRepeater
		{
			get { return _positionRepeater; }
		}

		#endregion

		#region Constructor

		// Runtime, todos los atributos.
		public ParameterDescriptor (String name, String description, Boolean readOnly, Guid guid, Guid? guidProjection, Boolean isCloned, ParameterBaseDescriptor parameterBase, Int32 positionRepeater)
			: base (name, description, readOnly, guid, guidProjection, isCloned)
		{
			_parameterBase = parameterBase;
			_positionRepeater = positionRepeater;
		}

		#endregion

		#region Métodos

		/// <summary>
		/// Each fill builds a fresh ParameterBase from the nested descriptor, so two parameters
		/// filled from equal data don't share one base. The stored Guid is passed to the base fill
		/// unchanged, with no clash check.
		/// </summary>
		protected static void FillObjectFromDescriptor (ParameterDescriptor descriptor, Parameter objeto)
		{
			objeto.ParameterBase = ParameterBaseDescriptor.ObjectFromDescriptor (descriptor.ParameterBase);
			objeto.PositionRepeater = descriptor.PositionRepeater;
			FillObjectFromDescriptor (descriptor, objeto, descriptor.Guid);
		}

		#endregion
	}
}

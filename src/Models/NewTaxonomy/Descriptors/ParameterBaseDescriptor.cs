/*
 * Copies a script parameter's definition (default value, description, script name and type) into a
 * serializable descriptor and back. Unlike the element descriptors, it has no Guid and no lookup
 * in FullElements. So every DescriptorFromObject call builds a new descriptor, and every
 * ObjectFromDescriptor call builds a new ParameterBase.
 */
using System;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors
{
	[Serializable]
	[DataContract (Name = "ParameterBaseDescriptor", Namespace = "")]
	public sealed class ParameterBaseDescriptor
	{
		#region Atributos

		/// <summary>
		/// Typed as Object, so it holds whatever runtime type the parameter's default had, with no
		/// conversion in either direction.
		/// </summary>
		[DataMember (Name = "DefaultValue")]
		private readonly Object _defaultValue;

		[DataMember (Name = "Description")]
		private readonly String _description;

		[DataMember (Name = "NameForScript")]
		private readonly String _nameForScript;

		[DataMember (Name = "ParameterType")]
		private readonly ParameterType _parameterType;

		#endregion

		#region Propiedades

		public Object DefaultValue
		{
			get { return _defaultValue; }
		}

		public String Description
		{
			get { return _description; }
		}

		public String NameForScript
		{
			get { return _nameForScript; }
		}

		public ParameterType ParameterType
		{
			get { return _parameterType; }
		}

		#endregion

		#region Constructor

		// Runtime, todos los atributos.
		public ParameterBaseDescriptor (Object defaultValue, String description, String nameForScript, ParameterType parameterType)
		{
			_defaultValue = defaultValue;
			_description = description;
			_nameForScript = nameForScript;
			_parameterType = parameterType;
		}

		#endregion

		#region Métodos

		public static ParameterBaseDescriptor DescriptorFromObject (ParameterBase objeto)
		{
			// Estos son del propio modelo.
			Object defaultValue = objeto.DefaultValue;
			String description = objeto.Description;
			String nameForScript = objeto.NameForScript;
			ParameterType parameterType = objeto.ParameterType;

			var descriptor = new ParameterBaseDescriptor (defaultValue, description, nameForScript, parameterType);

			return descriptor;
		}

		public static ParameterBase ObjectFromDescriptor (ParameterBaseDescriptor descriptor)
		{
			var objeto = new ParameterBase ();
			FillObjectFromDescriptor (descriptor, objeto);

			return objeto;
		}

		/// <summary>
		/// A plain field-by-field copy onto the given instance. All four values are assigned
		/// exactly as stored, including a null description or a null default value.
		/// </summary>
		protected static void FillObjectFromDescriptor (ParameterBaseDescriptor descriptor, ParameterBase objeto)
		{
			objeto.DefaultValue = descriptor.DefaultValue;
			objeto.Description = descriptor.Description;
			objeto.NameForScript = descriptor.NameForScript;
			objeto.ParameterType = descriptor.ParameterType;
		}

		#endregion
	}
}

/*
 * Converts a projection, which holds a main radiograph and an optional main photo, to a descriptor
 * and back. On export, a descriptor already in FullElements for the same Guid is reused. On
 * import, the live Projection already registered under that Guid in GiocondaElement.FullElements
 * is reused if there is one, and it is refilled from the descriptor, so a reloaded report points
 * at that object instead of a duplicate.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors
{
	[Serializable]
	[DataContract (Name = "ProjectionDescriptor", Namespace = "")]
	public sealed class ProjectionDescriptor : GiocondaElementDescriptor
	{
		#region Atributos

		/// <summary>
		/// May be null, because DescriptorFromObject converts the photo only when the projection
		/// has one.
		/// </summary>
		[DataMember (Name = "MainPhoto")]
		private readonly NewImageTypeDescriptor _mainPhoto;

		[DataMember (Name = "MainRx")]
		private readonly NewImageTypeDescriptor _mainRx;

		#endregion

		#region Propiedades

		public NewImageTypeDescriptor MainRx
		{
			get { return _mainRx; }
		}

		public NewImageTypeDescriptor MainPhoto
		{
			get { return _mainPhoto; }
		}

		#endregion

		#region Constructor

		// Runtime, todos los atributos.
		public ProjectionDescriptor (String name, String description, Boolean readOnly, Guid guid, Guid? guidProjection, Boolean isCloned, NewImageTypeDescriptor mainRx, NewImageTypeDescriptor mainPhoto)
			: base (name, description, readOnly, guid, guidProjection, isCloned)
		{
			_mainRx = mainRx;
			_mainPhoto = mainPhoto;
		}

		#endregion

		#region Métodos

		public static ProjectionDescriptor DescriptorFromObject (Projection objeto)
		{
			var descriptor = FullElements.OfType<ProjectionDescriptor> ().FirstOrDefault (e => e.Guid == objeto.Guid);

			if (descriptor == null)
			{
				// Estos son del propio modelo.
				NewImageTypeDescriptor mainRx = NewImageTypeDescriptor.DescriptorFromObject (objeto.MainRx);
				// MainRx is always converted. The photo stays null unless present, so a projection
				// without a photo round-trips with a null MainPhoto descriptor.
				NewImageTypeDescriptor mainPhoto = null;
				if (objeto.MainPhoto != null)
				{
					mainPhoto = NewImageTypeDescriptor.DescriptorFromObject (objeto.MainPhoto);
				}

				// Y finalmente estos son de la instancia de Element.
				String name = objeto.Name;
				String description = objeto.Description;
				Boolean readOnly = objeto.ReadOnly;
				Guid guid = objeto.Guid;
				Guid? guidProjection = objeto.GuidProjection;
				Boolean isCloned = objeto.IsCloned;

				// Y creamos el índice.
				descriptor = new ProjectionDescriptor (name, description, readOnly, guid, guidProjection, isCloned, mainRx, mainPhoto);
			}

			return descriptor;
		}

		public static Projection ObjectFromDescriptor (ProjectionDescriptor descriptor)
		{
			// The as cast also gives null when the Guid belongs to an element of another type, and
			// that case falls back to a new Projection.
			Projection projection = GiocondaElement.FullElements.ContainsKey (descriptor.Guid) ? GiocondaElement.FullElements[descriptor.Guid] as Projection : null;

			if (projection == null)
			{
				projection = new Projection ();
			}
			// Unlike Page and Report, the stored Guid is kept, and an existing projection is
			// overwritten with the descriptor's values.
			FillObjectFromDescriptor (descriptor, projection);

			return projection;
		}

		protected static void FillObjectFromDescriptor (ProjectionDescriptor descriptor, Projection objeto)
		{
			objeto.MainRx = NewImageTypeDescriptor.ObjectFromDescriptor (descriptor.MainRx);
			objeto.MainPhoto = NewImageTypeDescriptor.ObjectFromDescriptor (descriptor.MainPhoto);

			FillObjectFromDescriptor (descriptor, objeto, descriptor.Guid);
		}

		#endregion
	}
}

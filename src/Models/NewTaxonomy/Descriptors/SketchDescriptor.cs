/*
 * Converts a sketch and its drawings (measures, reference lines and structures) to a descriptor
 * and back. Export reuses a registered descriptor by Guid and sends each child to a converter
 * based on its runtime type name. Import returns the Sketch already registered under the Guid
 * without refilling it. Otherwise it builds a new Sketch, adds each rebuilt drawing, and then
 * fills the shared element fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors
{
	[Serializable]
	[DataContract (Name = "SketchDescriptor", Namespace = "")]
	public sealed class SketchDescriptor : GiocondaElementDescriptor
	{
		#region Atributos

		/// <summary>
		/// Drawing descriptors in sketch order. After deserialization, the runtime type of each
		/// entry decides how FillObjectFromDescriptor rebuilds it.
		/// </summary>
		[DataMember (Name = "Children")]
		private readonly List<DrawDescriptor> _children;

		#endregion

		#region Propiedades

		public List<DrawDescriptor> Children
		{
			get { return _children; }
		}

		#endregion

		#region Constructor

		// Runtime, todos los atributos.
		public SketchDescriptor (String name, String description, Boolean readOnly, Guid guid, Guid? guidProjection, Boolean isCloned)
			: base (name, description, readOnly, guid, guidProjection, isCloned)
		{
			_children = new List<DrawDescriptor> ();
		}

		#endregion

		#region Métodos

		public static SketchDescriptor DescriptorFromObject (Sketch objeto)
		{
			var descriptor = FullElements.OfType<SketchDescriptor> ().FirstOrDefault (e => e.Guid == objeto.Guid);

			if (descriptor == null)
			{
				// Y finalmente estos son de la instancia de Element.
				String name = objeto.Name;
				String description = objeto.Description;
				Boolean readOnly = objeto.ReadOnly;
				Guid guid = objeto.Guid;
				Guid? guidProjection = objeto.GuidProjection;
				Boolean isCloned = objeto.IsCloned;

				// Y creamos el índice.
				descriptor = new SketchDescriptor (name, description, readOnly, guid, guidProjection, isCloned);

				// Los hijos se añaden después.
				foreach (var child in objeto.Children)
				{
					DrawDescriptor childDescriptor = null;

					// The match is on the exact runtime class name, so each subclass needs its own
					// case.
					switch (child.GetType ().Name)
					{
						case "MeasureDraw":
							childDescriptor = MeasureDrawDescriptor.DescriptorFromObject (child as MeasureDraw);
							break;

						case "ReferenceLineDraw":
							childDescriptor = ReferenceLineDrawDescriptor.DescriptorFromObject (child as ReferenceLineDraw);
							break;

						case "StructureDraw":
							childDescriptor = StructureDrawDescriptor.DescriptorFromObject (child as StructureDraw);
							break;
					}

					descriptor.Children.Add (childDescriptor);
				}
			}

			return descriptor;
		}

		public static Sketch ObjectFromDescriptor (SketchDescriptor descriptor)
		{
			// A registered Sketch is returned as it is; the descriptor's children and fields are
			// applied only to a newly created one.
			Sketch sketch = GiocondaElement.FullElements.ContainsKey (descriptor.Guid) ? GiocondaElement.FullElements[descriptor.Guid] as Sketch : null;

			if (sketch == null)
			{
				sketch = new Sketch ();
				FillObjectFromDescriptor (descriptor, sketch);
			}

			return sketch;
		}

		protected static void FillObjectFromDescriptor (SketchDescriptor descriptor, Sketch objeto)
		{
		
			foreach (var child in descriptor.Children)
			{
				Draw draw = null;

				switch (child.GetType ().Name)
				{
					case "MeasureDrawDescriptor":
						draw = MeasureDrawDescriptor.ObjectFromDescriptor (child as MeasureDrawDescriptor);
						break;

					case "ReferenceLineDrawDescriptor":
						var rfd = child as ReferenceLineDrawDescriptor;
						
						//Retrasamos la creación de la referencia de VVR y VVO que dependen de PR o VT para crearse correctamente
						//Hacemos una primera comprobación de si corresponde a una línea de VVO o VVR.
						if (!rfd.IsVVDescriptor ())
						{
							draw = ReferenceLineDrawDescriptor.ObjectFromDescriptor (rfd);
						}
						else
						{
							continue;
						}
						break;

					case "StructureDrawDescriptor":
					{
						draw = StructureDrawDescriptor.ObjectFromDescriptor (child as StructureDrawDescriptor);
						break;
					}
				}

				objeto.Children.Add (draw);
			}

			// The fields are filled with the stored Guid, after all the children have been added.
			FillObjectFromDescriptor (descriptor, objeto, descriptor.Guid);
		}

		#endregion
	}
}

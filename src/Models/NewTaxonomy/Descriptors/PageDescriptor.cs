/*
 * Converts a report page and its child elements to a serializable descriptor and back.
 * DescriptorFromObject copies the page's own settings and its header and footer image bytes, then
 * walks the children and hands each one to the descriptor class that matches its runtime type
 * name. ObjectFromDescriptor works in reverse: it builds the children first, then the page
 * settings, and last the shared element fields through the base fill. The Guid for that fill is
 * chosen so it doesn't clash with elements already loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors
{
	[Serializable]
	[DataContract (Name = "PageDescriptor", Namespace = "")]
	public sealed class PageDescriptor : GiocondaElementDescriptor
	{
		#region Atributos

		/// <summary>
		/// Descriptors of the page's elements, in page order. Each entry is the subtype descriptor
		/// chosen in DescriptorFromObject, and its runtime type decides how
		/// FillObjectFromDescriptor rebuilds it.
		/// </summary>
		[DataMember (Name = "Children")]
		private readonly List<ElementDescriptor> _children;

		/// <summary>
		/// The image is held as raw bytes rather than as an image object, so the page can go
		/// through data contract serialization. Null means there is no footer image.
		/// </summary>
		[DataMember (Name = "FooterImageBytes")]
		private readonly byte[] _footerImageBytes;

		[DataMember (Name = "HeaderImageBytes")]
		private readonly byte[] _headerImageBytes;

		[DataMember (Name = "IsHeaderFooterDefault")]
		private readonly bool _isHeaderFooterDefault;

		[DataMember (Name = "Orientation")]
		private readonly Orientation _orientation;

		[DataMember (Name = "TypeImpresion")]
		private readonly TypeImpresion _typeImpresion;

		#endregion

		#region Propiedades

		public List<ElementDescriptor> Children
		{
			get { return _children; }
		}

		public byte[] FooterImageBytes
		{
			get { return _footerImageBytes; }
		}

		public byte[] HeaderImageBytes
		{
			get { return _headerImageBytes; }
		}

		public bool IsHeaderFooterDefault
		{
			get { return _isHeaderFooterDefault; }
		}

		public Orientation Orientation
		{
			get { return _orientation; }
		}

		public TypeImpresion TypeImpresion
		{
			get { return _typeImpresion; }
		}

		#endregion

		#region Constructor

		// Runtime, todos los atributos.
		public PageDescriptor (String name, String description, Boolean readOnly, Guid guid, Guid? guidProjection, Boolean isCloned, Byte[] footerImageBytes, Byte[] headerImageBytes, Boolean isHeaderFooterDefault, Orientation orientation, TypeImpresion typeImpresion)
			: base (name, description, readOnly, guid, guidProjection, isCloned)
		{
			// Starts empty; children are appended only after construction, by
			// DescriptorFromObject.
			_children = new List<ElementDescriptor> ();
			_footerImageBytes = footerImageBytes;
			_headerImageBytes = headerImageBytes;
			_isHeaderFooterDefault = isHeaderFooterDefault;
			_orientation = orientation;
			_typeImpresion = typeImpresion;
		}

		#endregion

		#region Métodos

		/// <summary>
		/// If FullElements already holds a descriptor with this page's Guid, that one is returned,
		/// so a page reached twice gives one instance. Only otherwise is a new descriptor built,
		/// together with its children.
		/// </summary>
		public static PageDescriptor DescriptorFromObject (Page objeto)
		{
			var descriptor = FullElements.OfType<PageDescriptor> ().FirstOrDefault (e => e.Guid == objeto.Guid);

			if (descriptor == null)
			{
				// Estos son del propio modelo.
				Byte[] footerImageBytes = objeto.GetFooterImageBytes ();
				Byte[] headerImageBytes = objeto.GetHeaderImageBytes ();
				Boolean isHeaderFooterDefault = objeto.IsHeaderFooterDefault;
				Orientation orientation = objeto.Orientation;

				// Y finalmente estos son de la instancia de Element.
				String name = objeto.Name;
				String description = objeto.Description;
				Boolean readOnly = objeto.ReadOnly;
				Guid guid = objeto.Guid;
				Guid? guidProjection = objeto.GuidProjection;
				Boolean isCloned = objeto.IsCloned;
				TypeImpresion typeImpresion = objeto.TypeImpresion;

				// Y creamos el índice.
				descriptor = new PageDescriptor (name, description, readOnly, guid, guidProjection, isCloned,
					footerImageBytes, headerImageBytes, isHeaderFooterDefault, orientation, typeImpresion);

				// Los hijos se añaden una vez creado el descriptor.
				foreach (var child in objeto.Children)
				{
					ElementDescriptor childDescriptor = null;

					// The match is on the exact runtime class name, not on the inheritance chain,
					// so each case must name a concrete element class.
					switch (child.GetType ().Name)
					{
						case "TableElement":
							childDescriptor = TableElementDescriptor.DescriptorFromObject (child as TableElement);
							break;

						case "SketchElement":
							childDescriptor = SketchElementDescriptor.DescriptorFromObject (child as SketchElement);
							break;

						case "ImageElement":
							childDescriptor = ImageElementDescriptor.DescriptorFromObject (child as ImageElement);
							break;

						case "TextElement":
							childDescriptor = TextElementDescriptor.DescriptorFromObject (child as TextElement);
							break;

						case "TextBoxElement":
							childDescriptor = TextBoxElementDescriptor.DescriptorFromObject (child as TextBoxElement);
							break;
					}

					descriptor.Children.Add (childDescriptor);
				}
			}

			return descriptor;
		}

		public static Page ObjectFromDescriptor (PageDescriptor descriptor)
		{
			// A Guid that is already registered in GiocondaElement.FullElements is replaced by a
			// fresh one. This way, loading the same report twice doesn't give two elements the
			// same key.
			Guid guid = GiocondaElement.FullElements.ContainsKey (descriptor.Guid) ? Guid.NewGuid () : descriptor.Guid;
			var objeto = new Page ();
			FillObjectFromDescriptor (descriptor, objeto, guid);

			return objeto;
		}

		protected static void FillObjectFromDescriptor (PageDescriptor descriptor, Page objeto, Guid guid)
		{
			// Children are rebuilt and added before the page's own settings and before the base
			// fill, and they keep the order they had in the descriptor.
			foreach (var child in descriptor.Children)
			{
				Element element = null;

				switch (child.GetType ().Name)
				{
					case "TableElementDescriptor":
						element = TableElementDescriptor.ObjectFromDescriptor (child as TableElementDescriptor);
						break;

					case "SketchElementDescriptor":
						element = SketchElementDescriptor.ObjectFromDescriptor (child as SketchElementDescriptor);
						break;

					case "ImageElementDescriptor":
						element = ImageElementDescriptor.ObjectFromDescriptor (child as ImageElementDescriptor);
						break;

					case "TextElementDescriptor":
						element = TextElementDescriptor.ObjectFromDescriptor (child as TextElementDescriptor);
						break;

					case "TextBoxElementDescriptor":
						element = TextBoxElementDescriptor.ObjectFromDescriptor (child as TextBoxElementDescriptor);
						break;
				}

				objeto.Children.Add (element);
			}

			// A null byte array clears the image explicitly rather than leaving whatever the new
			// Page started with.
			if (descriptor.FooterImageBytes != null)
			{
				objeto.SetFooterImageBytes (descriptor.FooterImageBytes);
			}
			else
			{
				objeto.FooterImage = null;
			}
            
			if (descriptor.HeaderImageBytes != null)
			{
				objeto.SetHeaderImageBytes (descriptor.HeaderImageBytes);
			}
			else
			{
				objeto.HeaderImage = null;
			}

			objeto.IsHeaderFooterDefault = descriptor.IsHeaderFooterDefault;
			objeto.Orientation = descriptor.Orientation;
			objeto.TypeImpresion = descriptor.TypeImpresion;

			// The shared element fields are filled last, with the Guid passed in by the caller
			// rather than the stored one.
			FillObjectFromDescriptor (descriptor as GiocondaElementDescriptor, objeto, guid);
		}

		#endregion
	}
}

/*
 * Converts a reference line drawn in a sketch to a descriptor and back, including its guide line,
 * visibility flags and pen settings. The WPF colour is stored in its string form and parsed back
 * with ColorConverter. On rebuild, the line's name and description always come from its guide
 * line, not from the stored element fields. On import, a line already registered with the same
 * Guid is cloned rather than refilled, and IsVVDescriptor lets callers pick out lines by their
 * guide line.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors
{
	[Serializable]
	[DataContract (Name = "ReferenceLineDrawDescriptor", Namespace = "")]
	public sealed class ReferenceLineDrawDescriptor : DrawDescriptor
	{
		#region Atributos

		[DataMember (Name = "GuideLine")]
		private readonly NewGuideLineDescriptor _guideLine;

		[DataMember (Name = "IsMeasureReferenceVisible")]
		private readonly Boolean _isMeasureReferenceVisible;

		[DataMember (Name = "IsVisible")]
		private readonly Boolean _isVisible;

		/// <summary>
		/// The colour as text, in the form Color.ToString produces. An unset colour is written as
		/// string.Empty and read back as null.
		/// </summary>
		[DataMember (Name = "Color")]
		private readonly String _color;

		/// <summary>
		/// Null leaves the thickness unset on the rebuilt line; the nullable value is copied as it
		/// is in both directions.
		/// </summary>
		[DataMember (Name = "Thickness")]
		private readonly Double? _thickness;

		[DataMember (Name = "PenStyle")]
		private readonly PenStyle? _penStyle;

		[DataMember (Name = "IsArrowed")]
		private readonly Boolean _isArrowed;

		#endregion

		#region Propiedades

		public NewGuideLineDescriptor GuideLine
		{
			get { return _guideLine; }
		}

		public Boolean IsMeasureReferenceVisible
		{
			get { return _isMeasureReferenceVisible; }
		}

		public Boolean IsVisible
		{
			get { return _isVisible; }
		}

		public String Color
		{
			get { return _color; }
		}

		public Double? Thickness
		{
			get { return _thickness; }
		}

		public PenStyle? PenStyle
		{
			get { return _penStyle; }
		}

		public Boolean IsArrowed
		{
			get { return _isArrowed; }
		}

		#endregion

		#region Constructor

		// Runtime, todos los atributos.
		public ReferenceLineDrawDescriptor (String name, String description, Boolean readOnly, Guid guid, Guid? guidProjection, Boolean isCloned, Boolean isPrinted, NewGuideLineDescriptor guideLine,
			Boolean isMeasureReferenceVisible, Boolean isVisible, String color, Double? thickness, PenStyle? penStyle, Boolean isArrowed)
			: base (name, description, readOnly, guid, guidProjection, isCloned, isPrinted)
		{
			_guideLine = guideLine;
			_isMeasureReferenceVisible = isMeasureReferenceVisible;
			_isVisible = isVisible;
			_color = color;
			_thickness = thickness;
			_penStyle = penStyle;
			_isArrowed = isArrowed;
		}

		#endregion

		#region Métodos
		public static ReferenceLineDrawDescriptor DescriptorFromObject (ReferenceLineDraw objeto)
		{
			var descriptor = FullElements.OfType<ReferenceLineDrawDescriptor> ().FirstOrDefault (e => e.Guid == objeto.Guid);

			if (descriptor == null)
			{
				// Estos son del propio modelo.
				NewGuideLineDescriptor guideLine = NewGuideLineDescriptor.DescriptorFromObject (objeto.GuideLine);
				Boolean isMeasureReferenceVisible = objeto.IsMeasureReferenceVisible;
				Boolean isVisible = objeto.IsVisible;
				
				// Y finalmente estos son de la instancia de Element.
				String name = objeto.Name;
				String description = objeto.Description;
				Boolean readOnly = objeto.ReadOnly;
				Guid guid = objeto.Guid;
				Guid? guidProjection = objeto.GuidProjection;
				Boolean isCloned = objeto.IsCloned;

				// Y de DrawElement.
				Boolean isPrinted = objeto.IsPrinted;

				// De ReferenceLine
				String color = objeto.Color.HasValue ? objeto.Color.Value.ToString() : string.Empty;
				Double? thickness = objeto.Thickness;
				PenStyle? penStyle = objeto.PenStyle;
				Boolean isArrowed = objeto.IsArrowed;

				// Y creamos el índice.
				descriptor = new ReferenceLineDrawDescriptor ("", description, readOnly, guid, guidProjection, isCloned, isPrinted, guideLine, isMeasureReferenceVisible, isVisible,
					color, thickness, penStyle, isArrowed);
			}

			return descriptor;
		}

		public static ReferenceLineDraw ObjectFromDescriptor (ReferenceLineDrawDescriptor descriptor)
		{
			// A line already registered under this Guid is not refilled. A clone of it is returned
			// instead, so in that case the descriptor's values are not applied and the registered
			// line itself is left untouched.
			ReferenceLineDraw referenceLine = GiocondaElement.FullElements.ContainsKey (descriptor.Guid) ? GiocondaElement.FullElements[descriptor.Guid] as ReferenceLineDraw : null;

			if (referenceLine == null)
			{
				// The guide line is rebuilt first because the constructor needs it, and
				// FillObjectFromDescriptor then reads its name and description.
				referenceLine = new ReferenceLineDraw (NewGuideLineDescriptor.ObjectFromDescriptor (descriptor.GuideLine));
				FillObjectFromDescriptor (descriptor, referenceLine);
			}
			else
			{
				referenceLine = referenceLine.Clone() as ReferenceLineDraw;
			}

			return referenceLine;
		}

		protected static void FillObjectFromDescriptor (ReferenceLineDrawDescriptor descriptor, ReferenceLineDraw objeto)
		{
			objeto.IsMeasureReferenceVisible = descriptor.IsMeasureReferenceVisible;
			objeto.IsVisible = descriptor.IsVisible;
			objeto.Color = string.IsNullOrEmpty(descriptor.Color) ? null : (Color?)ColorConverter.ConvertFromString (descriptor.Color);
			objeto.Thickness = descriptor.Thickness;
			objeto.PenStyle = descriptor.PenStyle;
			objeto.IsArrowed = descriptor.IsArrowed;
			// Name and description are read from the guide line before the base fill, which
			// overwrites them with the descriptor's values, and are set again after it.
			String name = objeto.GuideLine.Name;
			String description = objeto.GuideLine.Description;
			FillObjectFromDescriptor (descriptor as DrawDescriptor, objeto);
			
			// S'ha d'assiganr després, sinó es no tenen per què servar els valors descriptor.
			objeto.Name = name;
			objeto.Description = description;
		}

		/// <summary>
		/// False when there is no guide line; otherwise the guide line descriptor decides.
		/// SketchDescriptor uses this to skip such lines during rebuild.
		/// </summary>
		public Boolean IsVVDescriptor ()
		{
			return _guideLine != null && _guideLine.IsVVDescriptor ();
		}
		#endregion
	}
}

/*
 * Converts a whole report, with its projection, cephalometries, pages and patient data, to a
 * descriptor and back. Export first clears the descriptor FullElements registry, then converts the
 * projection, the cephalometries and the pages, in that order, through their own descriptor
 * classes, which reuse registered descriptors by Guid. Import takes a fresh Guid if the stored one
 * is already in use, then rebuilds the cephalometries, pages and projection and fills the patient
 * fields. It then adjusts the result: a superposition report loses its first cephalometry, and the
 * sketches in the report with NewGiocondaModel.VTOGuid get descriptive step names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors
{
	[Serializable]
	[DataContract (Name = "ReportDescriptor", Namespace = "")]
	public sealed class ReportDescriptor : GiocondaElementDescriptor
	{
		#region Atributos

		[DataMember(Name = "Cephalometries")]
		private readonly List<CephalometryDescriptor> _cephalometries;

		[DataMember (Name = "Pages")]
		private readonly List<PageDescriptor> _pages;

		[DataMember (Name = "Projection")]
		private readonly ProjectionDescriptor _projection;

		/// <summary>
		/// Patient race, sex and birth date are stored with the report, so they survive a round
		/// trip through the descriptor.
		/// </summary>
		[DataMember(Name = "RazePatient")]
		private readonly NewRace _razePatient;

		[DataMember(Name = "SexPatient")]
		private readonly NewSex _sexPatient;

        [DataMember(Name = "FechaNacimientoPatient")]
        private readonly DateTime _fechaNacimientoPatient;

		[DataMember (Name = "FechaMainImagen")]
		private readonly DateTime _fechaMainImagen;

		[DataMember(Name = "Version")]
		private readonly DateTime _version;

		#endregion

		#region Propiedades

		public List<CephalometryDescriptor> Cephalometries
		{
			get { return _cephalometries; }
		}

		public List<PageDescriptor> Pages
		{
			get { return _pages; }
		}

		public ProjectionDescriptor Projection
		{
			get { return _projection; }
		}

		public NewRace? RazePatient
		{
			get { return _razePatient; }
		}

		public NewSex? SexPatient
		{
			get { return _sexPatient; }
		}

		public DateTime? FechaNacimientoPatient
		{
			get { return _fechaNacimientoPatient; }
		}

		public DateTime? FechaMainImagen
		{
			get { return _fechaMainImagen; }
		}

		public DateTime Version
		{
			get { return _version; }
		}

		#endregion

		#region Constructor

		// Runtime, todos los atributos.
		public ReportDescriptor (String name, String description, Boolean readOnly, Guid guid, Guid? guidProjection, Boolean isCloned, ProjectionDescriptor projection, 
			NewRace razePatient, NewSex sexPatient, DateTime fechaNacimientoPatient, DateTime fechaMainImagen, DateTime version)
			: base (name, description, readOnly, guid, guidProjection, isCloned)
		{
			_cephalometries = new List<CephalometryDescriptor>();
			_pages = new List<PageDescriptor> ();
			_projection = projection;
			_razePatient = razePatient;
			_sexPatient = sexPatient;
			_fechaNacimientoPatient = fechaNacimientoPatient;
			_fechaMainImagen = fechaMainImagen;
			_version = version;
		}

		#endregion

		#region Métodos

		public static ReportDescriptor DescriptorFromObject (Report objeto)
		{
			// Clearing here means the per-Guid lookups in the child descriptor classes see only
			// descriptors from this export, never ones left over from a previous report.
			FullElements.Clear ();

			//Delegamos en los otros métodos dividiendo responsabilidades.
			var projectionDescriptor = objeto.Projection == null ? null : ProjectionDescriptor.DescriptorFromObject (objeto.Projection);

			String name = objeto.Name;
			String description = objeto.Description;
			Boolean readOnly = objeto.ReadOnly;
			Guid guid = objeto.Guid;
			Guid? guidProjection = objeto.GuidProjection;
			Boolean isCloned = objeto.IsCloned;
			NewRace razePatient = objeto.RazePatient;
			NewSex sexPatient = objeto.SexPatient;
            DateTime fechaNacimientoPatient = objeto.FechaNacimientoPatient;
			DateTime fechaMainImagen = objeto.FechaMainImagen;
			DateTime version = objeto.Version;

			var descriptor = new ReportDescriptor (name, description, readOnly, guid, guidProjection, isCloned, projectionDescriptor, razePatient, sexPatient, fechaNacimientoPatient, fechaMainImagen, version);

			foreach (var cephalometry in objeto.Cephalometries)
			{
				descriptor.Cephalometries.Add(CephalometryDescriptor.DescriptorFromObject(cephalometry));
			}

			foreach (var page in objeto.Pages)
			{
				descriptor.Pages.Add (PageDescriptor.DescriptorFromObject (page));
			}

			return descriptor;
		}

		public static Report ObjectFromDescriptor (ReportDescriptor descriptor)
		{
			//Posible conflicto de ID cargado y pacientes existentes
			Guid guid = GiocondaElement.FullElements.ContainsKey (descriptor.Guid) ? Guid.NewGuid () : descriptor.Guid;

			var objeto = new Report ();

			//Delegamos en los otros métodos dividiendo responsabilidades.
			FillObjectFromDescriptor (descriptor, objeto, guid);
			//Comprobación del método de generación de la superposición del informe
			if (objeto.IsSuperPosition || objeto.GetDependants<SketchElement> ().Any (e1 => e1.SuperpositionNewDistintivePoint != null && e1.SuperpositionReferenceLineDraw != null))
			{
				if (objeto.Cephalometries.Count > 1)
				{
					// Esta solo se da cuando es un informe de superposición creado a mano con un Sketch Element que actue de superposición.
					// Seguramente no sea necesario informar al usuario de ello.
					objeto.Cephalometries.RemoveAt (0);
				}
			}

			//Hacemos este apaño con VTO
			//Hay que tener en cuenta la información de arriba
			if (objeto.Guid == NewGiocondaModel.VTOGuid)
			{
				// This runs after the superposition step, so First reads the cephalometry left
				// after any removal; First throws if the report has no cephalometry at all.
				foreach (Sketch sketch in objeto.Cephalometries.First ().Sketches)
				{
					String oldName = sketch.Name;

					// Only names shorter than 11 characters are touched. So "VTO Paso 1" (10
					// characters) gets its suffix once, and a name that was already extended is
					// left as it is on later loads.
					if (oldName.Length < 11)//To short
					{
						switch (oldName)
						{
							case "VTO Paso 1":
								sketch.Name += " (Previsión Crecimiento)";
								break;

							case "VTO Paso 2":
								sketch.Name += " (Convexidad Maxilar)";
								break;

							case "VTO Paso 3":
								sketch.Name += " (Desplazamiento - Crecimiento Mandibular)";
								break;

							case "VTO Paso 4":
								sketch.Name += " (Rotación Mandibular)";
								break;

							case "VTO Paso 5":
								sketch.Name += " (Movimientos Dentales)";
								break;

							default:
								break;
						}
					}
				}
			}

			return objeto;
		}

		protected static void FillObjectFromDescriptor (ReportDescriptor descriptor, Report objeto, Guid guid)
		{
			foreach (var cephalometry in descriptor.Cephalometries)
			{

				var newCephalometry = CephalometryDescriptor.ObjectFromDescriptor (cephalometry);
				objeto.Cephalometries.Add(newCephalometry);
			}

			foreach (var page in descriptor.Pages)
			{
				Page newPage = PageDescriptor.ObjectFromDescriptor (page);
				// Example: in a report named "Report A", a page named "P.1" becomes "Report A
				// P.1". Any newline in the resulting name is then turned into a space.
				if (newPage.Name.StartsWith ("P."))
				{
					newPage.Name = descriptor.Name + " " + newPage.Name;
				}
				newPage.Name = newPage.Name.Replace ('\n', ' ');
				objeto.Pages.Add (newPage);
			}

			// The projection descriptor's own import may return a projection already registered
			// under its Guid rather than a new one.
			objeto.Projection = descriptor.Projection == null ? null : ProjectionDescriptor.ObjectFromDescriptor (descriptor.Projection);
			objeto.RazePatient = descriptor.RazePatient ?? NewRace.No_Definida;
			objeto.SexPatient = descriptor.SexPatient ?? NewSex.No_Definido;
            objeto.Version = descriptor.Version;

            // Comprobación de que la fecha de nacimiento no es mínima,
            //      Si lo es le establecemos la fecha de hoy
            if (descriptor.FechaNacimientoPatient == DateTime.MinValue)
            {
                objeto.FechaNacimientoPatient = DateTime.Now;
            }
            else
            {
                objeto.FechaNacimientoPatient = (DateTime)descriptor.FechaNacimientoPatient;
            }
			objeto.FechaMainImagen = (DateTime) descriptor.FechaMainImagen;

			// The base fill runs last, with the Guid chosen by ObjectFromDescriptor.
			FillObjectFromDescriptor (descriptor as GiocondaElementDescriptor, objeto, guid);
		}

		#endregion
	}
}

/*
 * Handles drags of incisor and molar landmarks on the treatment tracing. Each handler ignores a
 * zero drag and builds a transform with GetTransform. Some handlers pass ShiftType.Dg and a pivot
 * point's position; the tissue handlers use the two-argument overload. The transform moves the
 * tooth outline entity and every other point in that tooth's list, and some handlers then record
 * it with UpdateEnumVTO. Moving a lower incisor rebuilds the lower soft-tissue profile from values
 * stored in Treatment.Values, and moving an upper incisor rebuilds the upper profile through
 * RedrawUpperTissueVTO. The molar paths change only the tooth itself.
 */
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using PointCollection = Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.PointCollection;

namespace Zenvidor.Panacea.Gioconda.Editing
{
	public sealed partial class STOControlador : TreatmentControlador
	{
		#region PuntoAIMoving

		/// <summary>
		/// Evento ejecutado cuando un punto dental superior del incisivo se mueve
		/// Recalcula la posicion de todos los demas puntos notables dentro del mismo nivel.
		/// Mueve de forma integra todas las entidades del incisivo inferior
		/// </summary>
		/// <param name="sender">Entidad que desencadena el evento</param>
		private void PuntoAIMoving(Entity sender, Point distance)
		{
			// A drag of length zero returns here, so no transform, redraw or record is made; every
			// handler below starts with the same guard.
			if (new Vector(distance.X, distance.Y).Length == 0)
                return;
			// Unlike the upper handlers, the pivot is looked up in _vtoCeph with GetPuntoByGuid,
			// not in the tooth's local point list.
			DistinctivePointEntity pSenderEntity = GetPuntoByGuid("0ea578fa-99dc-45d5-9cc7-b294024283aa", _vtoCeph);

			var globalTransform = this.GetTransform(distance, sender, ShiftType.Dg, pSenderEntity.Position);

			TransformIncisivoInferior(globalTransform, sender);
		}

		#endregion PuntoAIMoving

		#region PuntoLIMoving

		/// <summary>
		/// Evento ejecutado cuando la entidad tejido del incisivo inferior se mueve.
		/// Recalcula la posicion de todos los puntos notables dentro del mismo nivel.
		/// Mueve de forma integra todas las entidades del incisivo inferior
		/// </summary>
		/// <param name="sender">Entidad que desencadena el evento</param>
		private void PuntoLIMoving(Entity sender, Point distance)
		{
			if (new Vector(distance.X, distance.Y).Length == 0)
                return;
			
            var globalTransform = this.GetTransform(distance, sender);

			TransformIncisivoInferior(globalTransform, sender);

			// STOIncisivosInf is recorded after the outline has moved; a drag through
			// PuntoAIMoving records nothing.
			this.UpdateEnumVTO(VTOValueType.STOIncisivosInf, globalTransform);
		}

		#endregion PuntoLIMoving

		/// <summary>
		/// Moves the lower incisor, then rebuilds the lower profile from the stored Y6 curve and Y8
		/// points rather than from their current positions. Because of this, the profile's shift
		/// depends only on the incisor's present offset and does not add up over repeated drags.
		/// Any exception shows the error message, and the steps already done stay applied.
		/// </summary>
		private void TransformIncisivoInferior(Transform transform, Entity sender = null)
		{
			try
			{
				// IsInvariant is set while the outline and its points move and cleared before the
				// single Redraw, which runs once all points are in place.
				_incisivoInfEntity.IsInvariant = true;
				_incisivoInfEntity.Transform(transform);
				foreach (DistinctivePointEntity p in _puntosDentalesIncisivoInferior)
				{
					// The dragged point is left out so it keeps the position the drag gave it
					// instead of being transformed a second time.
					if (p == sender)
						continue;
					p.Position = transform.Transform(p.Position);
				}
				_incisivoInfEntity.IsInvariant = false;
				_incisivoInfEntity.Redraw();
				// pOrigin is read after the transform, so vDif measures the moved position.
				Point pOrigin = GetPuntoFromLocalList(_puntosDentalesIncisivoInferior, "0ea578fa-99dc-45d5-9cc7-b294024283aa").Position;

				Vector vDif;
				if (Treatment.Values.ContainsKey(VTOValueType.BasionOriginal))
				{
					// Example: pOrigin (110,200) and BasionOriginal (104,190) give vDif (6,10);
					// invt then shifts X by 6*2/3 = 4, and the Y part is ignored.
					vDif = pOrigin - (Point)Treatment.Values[VTOValueType.BasionOriginal];
				}
				else
				{
					// With no stored original, vDif is zero, so invt shifts by nothing and the
					// profile is reset to the stored points.
					vDif = new Vector();
				}
			
				Point sinf = GetPuntoFromLocalList(_puntosSinfisales, "9ed7c70d-681f-41ce-9f1d-09a5cc3de2d9").Position;
				TranslateTransform invt = new TranslateTransform(vDif.X * 2 / 3, 0);

				List<Point> newPoints = new List<Point>();

				// Y6 is read as a flat list in steps of three: list[i] is the main point and
				// list[i-1], list[i+1] are its neighbours. Example with 7 points: i=0 gives
				// list[0],list[1]; i=3 gives list[2..4]; i=6 gives list[5],list[6] and no p1,
				// since 7 >= 7. The output keeps the input order.
				List<Point> list = (List<Point>)Treatment.Values[VTOValueType.Y6];
				for (int i = 0; i < list.Count; i += 3)
				{
					bool firstPoint = false;
					bool lastPoint = false;

					if (i == 0)
					{
						firstPoint = true;
					}
					if (i + 1 >= list.Count)
					{
						lastPoint = true;
					}

					// A missing neighbour becomes a default Point; it is transformed along with
					// the others but never added.
					Point p3 = firstPoint ? new Point() : list[i - 1];
					Point p2 = list[i];
					Point p1 = lastPoint ? new Point() : list[i + 1];

					// Only the main point's Y decides, so a triple moves as a whole. Points with
					// smaller Y than the sinf point are shifted, and the rest are kept.
					if (p2.Y < sinf.Y)
					{
						p3 = invt.Transform(p3);
						p2 = invt.Transform(p2);
						p1 = invt.Transform(p1);
					}
					if (!firstPoint)
					{
						newPoints.Add(p3);
					}
					newPoints.Add(p2);
					if (!lastPoint)
					{
						newPoints.Add(p1);
					}
				}
				if (list.Count > 0 && list.Count % 3 == 0)
				{
					Point ultimo = list[list.Count - 1];
					newPoints.Add(ultimo.Y < sinf.Y ? invt.Transform(ultimo) : ultimo);
				}

				// The whole collection is replaced, not edited in place.
				_perfilInferiorEntity.PointCollection = new PointCollection(newPoints);
				
				Dictionary<string, Point> d = (Dictionary<string, Point>)Treatment.Values[VTOValueType.Y8];
				foreach (DistinctivePointEntity p in this._puntosBlandosPerfilInferior)
				{
					// Every soft point's taxonomy Guid string must be a key in Y8; a missing key
					// throws, is caught below and shows the message.
					Point p2 = d[p.BoundTaxonomyElement.Guid.ToString()];
					if (p2.Y < sinf.Y)
					{
						p2 = invt.Transform(p2);
					}
					p.Position = p2;
				}

				// Runs only after both the profile curve and its soft points are set.
				this.CalculateLinesMorphing();
			}
			catch (Exception e)
			{
				// Reached on any exception above, including a missing key, a failed cast or a
				// point not found; nothing done before the failure is undone.
				CustomMessage.Show("Error VTO/STO", "Se ha producido un error al mover el incisivo inferior\r\nPuede que el VTO/STO esté dañado, falte algún punto por introducir\r\no los puntos no estén sobre los tejidos blandos." + "\r\nPuede contactar con Melrofen: 91 000 00 00", MessageBoxButton.OK, CustomMessageType.Error);
			}
		}

		#region PuntoISMoving

		/// <summary>
		/// Evento ejecutado cuando un punto dental superior del incisivo se mueve
		/// Recalcula la posicion de todos los demas puntos notables dentro del mismo nivel.
		/// Mueve de forma integra todas las entidades del incisivo superior
		/// </summary>
		/// <param name="sender">Entidad que desencadena el evento</param>
		private void PuntoISMoving(Entity sender, Point distance)
		{
			if (new Vector(distance.X, distance.Y).Length == 0)
                return;
			// The pivot comes from the local upper incisor list.
			DistinctivePointEntity pSenderEntity = GetPuntoFromLocalList(_puntosDentalesIncisivoSuperior, "8a9db6bb-cca9-41c7-8e54-69b48a83bfbd");

			GeneralTransform gtIS = this.GetTransform(distance, sender, ShiftType.Dg, pSenderEntity.Position);

			// GetTransform returns a GeneralTransform; the cast throws InvalidCastException if it
			// is not a Transform.
			TransformIncisivoSuperior((Transform)gtIS, sender);
			
			// The IS and LS drags both record STOIncisivosSup; an AS drag records nothing.
			UpdateEnumVTO(VTOValueType.STOIncisivosSup, (Transform)gtIS);
		}

		#endregion PuntoISMoving

		#region PuntoLSMoving

		/// <summary>
		/// Evento ejecutado cuando la entidad tejido del incisivo superior se mueve.
		/// Recalcula la posicion de todos los puntos notables dentro del mismo nivel.
		/// Mueve de forma integra todas las entidades del incisivo superior
		/// </summary>
		/// <param name="sender">Entidad que desencadena el evento</param>
		private void PuntoLSMoving(Entity sender, Point distance)
		{
			if (new Vector(distance.X, distance.Y).Length == 0)
                return;
			GeneralTransform gtLS = this.GetTransform(distance, sender);
			
			TransformIncisivoSuperior((Transform)gtLS, sender);

			UpdateEnumVTO(VTOValueType.STOIncisivosSup, (Transform)gtLS);
		}

		#endregion PuntoLSMoving

		#region PuntoASMoving

		/// <summary>
		/// Evento ejecutado cuando un punto dental superior del incisivo se mueve
		/// Recalcula la posicion de todos los demas puntos notables dentro del mismo nivel.
		/// Mueve de forma integra todas las entidades del incisivo superior
		/// </summary>
		/// <param name="sender">Entidad que desencadena el evento</param>
		private void PuntoASMoving(Entity sender, Point distance)
		{
			if (new Vector(distance.X, distance.Y).Length == 0)
                return;
			DistinctivePointEntity pSenderEntity = GetPuntoFromLocalList(_puntosDentalesIncisivoSuperior, "52c4ed1d-2772-4a3e-82f3-6f82ebc99586");

			GeneralTransform gtAS = this.GetTransform(distance, sender, ShiftType.Dg, pSenderEntity.Position);
			
			TransformIncisivoSuperior((Transform)gtAS, sender);
		}

		#endregion PuntoASMoving

		/// <summary>
		/// Moves the upper incisor and its points, then rebuilds the upper profile, and only then
		/// recalculates the morphing lines, so they see the new profile.
		/// </summary>
		private void TransformIncisivoSuperior(Transform transform, Entity sender = null)
		{
			_incisivoSuperiorEntity.IsInvariant = true;
			_incisivoSuperiorEntity.Transform(transform);
			foreach (DistinctivePointEntity p in _puntosDentalesIncisivoSuperior)
			{
				if (p == sender)
					continue;
				p.Position = transform.Transform(p.Position);
			}
			_incisivoSuperiorEntity.IsInvariant = false;
			_incisivoSuperiorEntity.Redraw();

			RedrawUpperTissueVTO();

			CalculateLinesMorphing();
		}

		#region PuntoAMSMoving

		/// <summary>
		/// Evento ejecutado cuando un punto dental superior del molar se mueve
		/// Recalcula la posicion de todos los demas puntos notables dentro del mismo nivel.
		/// Mueve de forma integra todas las entidades del molar superior
		/// </summary>
		/// <param name="sender">Entidad que desencadena el evento</param>
		private void PuntoAMSMoving(Entity sender, Point distance)
		{
			if (new Vector(distance.X, distance.Y).Length == 0)
                return;
			DistinctivePointEntity pSenderEntity = GetPuntoFromLocalList(_puntosDentalesMolarSuperior, "c16d0836-76f3-459f-a72a-3101f9f47205");

			GeneralTransform gtMS = this.GetTransform(distance, sender, ShiftType.Dg, pSenderEntity.Position);
			
			TransformMolarSuperior((Transform)gtMS, sender);
		}

		/// <summary>
		/// Moves only the molar outline and its points; no profile is rebuilt and no lines are
		/// recalculated.
		/// </summary>
		private void TransformMolarSuperior(Transform transform, Entity sender = null)
		{
			_molarSuperiorEntity.IsInvariant = true;
			_molarSuperiorEntity.Transform(transform);
			foreach (DistinctivePointEntity p in _puntosDentalesMolarSuperior)
			{
				if (p == sender)
					continue;
				p.Position = transform.Transform(p.Position);
			}
			_molarSuperiorEntity.IsInvariant = false;
			_molarSuperiorEntity.Redraw();
		}

		#endregion PuntoAMSMoving

		#region PuntoDMSMoving

		/// <summary>
		/// Evento ejecutado cuando la entidad tejido del molar superior se mueve.
		/// Recalcula la posicion de todos los puntos notables dentro del mismo nivel.
		/// Mueve de forma integra todas las entidades del molar superior
		/// </summary>
		/// <param name="sender">Entidad que desencadena el evento</param>
		public void PuntoDMSMoving(Entity sender, Point distance)
		{
			if (new Vector(distance.X, distance.Y).Length == 0)
                return;
			GeneralTransform gtMS = this.GetTransform(distance, sender);
			
			TransformMolarSuperior((Transform)gtMS, sender);

			// The DMS drag records STOMolarSUPIzquierdo; the AMS drag records nothing.
			this.UpdateEnumVTO(VTOValueType.STOMolarSUPIzquierdo, (Transform)gtMS);
		}

		#endregion PuntoDMSMoving

		#region PuntoAMIMoving

		/// <summary>
		/// Evento ejecutado cuando un punto dental superior del molar se mueve
		/// Recalcula la posicion de todos los demas puntos notables dentro del mismo nivel.
		/// Mueve de forma integra todas las entidades del molar inferior
		/// </summary>
		/// <param name="sender">Entidad que desencadena el evento</param>
		private void PuntoAMIMoving(Entity sender, Point distance)
		{
            if (new Vector(distance.X, distance.Y).Length == 0)
                return;
			DistinctivePointEntity pSenderEntity = GetPuntoFromLocalList(_puntosDentalesMolarInferior, "be38042a-9c04-43f1-8f45-f86c41772aa8");

			GeneralTransform gtMI = this.GetTransform(distance, sender, ShiftType.Dg, pSenderEntity.Position);
			
			TransformMolarInferior((Transform)gtMI, sender);
		}

		#endregion PuntoAMIMoving

		#region PuntoDMIMoving

		/// <summary>
		/// Evento ejecutado cuando la entidad tejido del molar inferior se mueve.
		/// Recalcula la posicion de todos los puntos notables dentro del mismo nivel.
		/// Mueve de forma integra todas las entidades del molar inferior
		/// </summary>
		/// <param name="sender">Entidad que desencadena el evento</param>
		private void PuntoDMIMoving(Entity sender, Point distance)
		{
			if (new Vector(distance.X, distance.Y).Length == 0)
                return;
			GeneralTransform gtMI = this.GetTransform(distance, sender);
			
			TransformMolarInferior((Transform)gtMI, sender);

			// STOMolarINFDerecho is recorded with null instead of the transform used.
			this.UpdateEnumVTO(VTOValueType.STOMolarINFDerecho, null);
		}

		private void TransformMolarInferior(Transform transform, Entity sender = null)
		{
			_molarInfEntity.IsInvariant = true;
			_molarInfEntity.Transform(transform);
			foreach (DistinctivePointEntity p in _puntosDentalesMolarInferior)
			{
				if (p == sender)
					continue;
				p.Position = transform.Transform(p.Position);
			}
			_molarInfEntity.IsInvariant = false;
			_molarInfEntity.Redraw();
		}

		#endregion PuntoDMIMoving

		#region RedrawUpperTissueVTO

		/// <summary>
		/// REcalcula los puntos de la linea del VTO que dependen de la posición
		/// del incisivo y del resto de los tegidos blandos superiores
		/// </summary>
		private void RedrawUpperTissueVTO()
		{
			// Y9 maps taxonomy Guid strings to points; A, A2 and D each fall back to a live point
			// when their key is absent.
			Dictionary<string, Point> vtoPropValues = (Dictionary<string, Point>)Treatment.Values[VTOValueType.Y9];

			Point A;
			if (vtoPropValues.ContainsKey("5545de42-8ae3-4535-9c63-d1bd411fd558"))
			{
				A = vtoPropValues["5545de42-8ae3-4535-9c63-d1bd411fd558"];
			}
			else
			{
				A = GetPuntoFromLocalList(_puntosMaxilares, "0dc0843c-6dc5-4106-8295-79d077793414").Position;
			}
			Point A2;
			if (vtoPropValues.ContainsKey("c1d86745-13c0-4f94-8b52-2949d2a2be42"))
			{
				A2 = vtoPropValues["c1d86745-13c0-4f94-8b52-2949d2a2be42"];
			}
			else
			{
				A2 = GetPuntoFromLocalList(_puntosDentalesIncisivoSuperior, "9cb37e17-e0b8-41b5-a766-1496b1e8efd7").Position;
			}
			// Example: an incisor point at X 130 with InitialMidIncisorLineTop.X 124 gives deltaX 6,
			// so invt shifts by 4.
			double deltaX = GetPuntoFromLocalList(_puntosDentalesIncisivoSuperior, "52c4ed1d-2772-4a3e-82f3-6f82ebc99586").Position.X - ((Point)Treatment.Values[VTOValueType.InitialMidIncisorLineTop]).X;
			Point d = GetPuntoFromLocalList(_puntosMaxilares, "c67c271c-891e-4d19-bb50-21643d138ea6").Position;
			Point D;
			if (vtoPropValues.ContainsKey("83f20595-2300-4804-9d95-a633624664b5"))
			{
				D = vtoPropValues["83f20595-2300-4804-9d95-a633624664b5"];
			}
			else
			{
				D = d;
			}
			var perfil = Treatment.Values[VTOValueType.InitialOclusalLineTop] as List<Point>;
			// Last throws on an empty InitialOclusalLineTop list, and perfil is null if it is not a
			// List<Point>; neither is caught here.
			Point pN = perfil.Last();

			Vector v1 = d - pN;
			Vector v2 = d - new Point(pN.X + deltaX, pN.Y);

			double angle = Vector.AngleBetween(v1, v2);
			var invt = new TranslateTransform(deltaX * 2 / 3, 0);
			var noTranslate = new TranslateTransform(0, 0);
			var group = new TransformGroup();
			group.Children.Add(noTranslate);

			// Each Y threshold is paired with the transform to use for it, e.g. A2.Y 300 gives
			// 298. The same list drives both the curve below and each soft point, so the line and
			// its points move by one rule.
			var parameters = new List<KeyValuePair<double, Transform>>()
			{
				new KeyValuePair<double, Transform>(A2.Y - 2, invt),
				new KeyValuePair<double, Transform>(D.Y + 2, group),
				new KeyValuePair<double, Transform>(A.Y + 2, noTranslate)
			};
			// Always starts from the stored InitialOclusalLineTop curve, so repeated drags do not
			// accumulate shifts.
			var result = this.Transform((List<Point>)Treatment.Values[VTOValueType.InitialOclusalLineTop], parameters, true);

			_perfilSuperiorEntity.PointCollection = new PointCollection(result);

			// CalculateDependants is static on Entity, so it is off for all entities while the
			// soft points are set and is restored after the loop.
			Entity.CalculateDependants = false;
			try
			{
			foreach (DistinctivePointEntity p in this._puntosBlandosPerfilSuperior)
			{
				// Every upper soft point's Guid must be a key in Y9, or this throws
				// KeyNotFoundException.
				Point pDef = vtoPropValues[p.BoundTaxonomyElement.Guid.ToString()];
				Transform tst = null;
				// GetTransform picks tst from the parameters for pDef; it is used right away, so
				// it must come back non-null.
				GetTransform(parameters, pDef, ref tst, true);
				p.Position = tst.Transform(pDef);
			}
			}
			finally
			{
				Entity.CalculateDependants = true;
			}
		}

		#endregion RedrawUpperTissueVTO
	}
}

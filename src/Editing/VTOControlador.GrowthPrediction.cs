/*
 * Predicts growth on a copy of a traced cephalometry by editing landmark positions and structure
 * outlines in place, scaled by a given growth amount. The one static method first gathers the
 * structures and landmarks it needs from GrowthCephalometry. It also records the starting
 * positions of several landmarks before anything moves. It then runs fixed stages in order: a
 * stretch of the rigid points about a pivot, a rescale of the lower outline and symphysis, a shift
 * and turn of the upper jaw by two thirds and of the teeth by one third, and finally translations
 * of the profile outlines chosen by height bands. Later stages read positions that earlier stages
 * already moved, so the order of the stages cannot be changed freely.
 */
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Point = System.Windows.Point;
using PointCollection = Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.PointCollection;

namespace Zenvidor.Panacea.Gioconda.Editing
{
	/// <summary>
	/// Holds the simplified growth prediction as a static method on top of TreatmentControlador. It
	/// keeps no state of its own. Every change lands on the entities passed in or looked up from
	/// GrowthCephalometry, so callers see the results through those same objects.
	/// </summary>
	public partial class VTOControlador : TreatmentControlador
	{
		#region ////VTO

		/// <summary>
		/// Calcula un VTO simplicado tipo ricketts en el que se eliminan algunas cosas
		/// </summary>
		public static void CalculateGrowthRickettsSimplified(Cephalometry BaseCephalometry, Cephalometry GrowthCephalometry, NavigationControl navigationControl, CalibratedImage mainImage,
			double? growth, List<DistinctivePointEntity> puntosRigidos, List<DistinctivePointEntity> puntosMandibulares, List<DistinctivePointEntity> puntosSinfisales, List<DistinctivePointEntity> puntosMaxilares,
			List<DistinctivePointEntity> puntosDentalesMolarInferior, List<DistinctivePointEntity> puntosDentalesMolarSuperior, List<DistinctivePointEntity> puntosBlandosPerfilSuperior, List<DistinctivePointEntity> puntosBlandosPerfilInferior)
		{
			// Dependant calculation is switched off before any point moves and switched back on
			// only at the method's last statement, so every edit in between runs with the flag
			// off.
			Entity.CalculateDependants = false;

			// All structures are looked up in GrowthCephalometry, not in BaseCephalometry, so
			// every outline edit below changes the growth copy.
			StructureEntity calStrLineaBasion = BaseControlador.GetStructureByGuid("30bbb9aa-c0bb-42a7-9b40-3b34ca781469", GrowthCephalometry);
			StructureEntity calStrPlanoMandibular = BaseControlador.GetStructureByGuid("866bec2d-fbdc-47bb-86fd-732135162967", GrowthCephalometry);
			StructureEntity calStrPlanoBasilar = BaseControlador.GetStructureByGuid("c2e1d5d0-2ff1-49d5-b908-e73a75d535c5", GrowthCephalometry);
			StructureEntity calStrEjeFacialMandibular = BaseControlador.GetStructureByGuid("ca86c204-521d-49dd-a4d2-f5fe19b0589d", GrowthCephalometry);
			StructureEntity calStrEjeFacialMaxilar = BaseControlador.GetStructureByGuid("177a1c6f-0404-446d-af7b-4650e87b8b3d", GrowthCephalometry);
			// This is the only structure that is checked for null further down. The others are
			// used directly.
			StructureEntity calStrEjeFacialSilvereman = BaseControlador.GetStructureByGuid("e2b83be0-e4a4-4d49-88e3-75fe67a55557", GrowthCephalometry);
			StructureEntity calStrEstructuraDentalMolarInferiorDerecho = BaseControlador.GetStructureByGuid("5ffa4e2c-8f7c-4880-8a51-268a88f68377", GrowthCephalometry);
			StructureEntity calStrEstructuraDentalMolarInferiorIzquierdo = BaseControlador.GetStructureByGuid("399626bc-7297-4640-8224-880aa17311d9", GrowthCephalometry);
			StructureEntity calStrEstructuraDentalMolarSuperiorDerecho = BaseControlador.GetStructureByGuid("208d40d5-b0f1-4d10-ad91-5a572a456adb", GrowthCephalometry);
			StructureEntity calStrEstructuraDentalMolarSuperiorIzquierdo = BaseControlador.GetStructureByGuid("54fad58b-9a96-4612-ab67-f9e845b2726c", GrowthCephalometry);
			StructureEntity calStrOcclusion = BaseControlador.GetStructureByGuid("9a184913-7f57-4422-b8f0-0f9d1bc91a8a", GrowthCephalometry);
			StructureEntity calStrPerfilTegumentarioBlandoPorMH = BaseControlador.GetStructureByGuid("c3e4c710-fea2-4960-abfc-79c024bafef5", GrowthCephalometry);
			StructureEntity calStrTweedHayes = BaseControlador.GetStructureByGuid("cbeaed12-e135-4906-9101-96792a2eefdc", GrowthCephalometry);

			// The TweedHayes outline is unfixed, hidden and enabled before its points are
			// rewritten near the end. These three settings are applied even when growth is zero
			// and nothing else changes.
			calStrTweedHayes.IsFix = false;
			calStrTweedHayes.VisibilityType = VisibilityType.Reduced;
			calStrTweedHayes.IsEnabled = true;

			//Operacion del ejercicio con el modelo original
			if (growth.HasValue && growth.Value != 0)
			{
				//Se cambia para pasar la rotacion y la transformacion del analisis a un punto constante: Cruce de la semircircunferencia base. f47aece2-37be-48a8-975c-16cfd2c7deff
				double angle = 0;
				double angle2 = 0;
				// Pivot for every rotation and scale in the first stages. It is read once, before
				// any landmark moves, so later stages keep using this starting position.
				Point puntoCc = GetPuntoCCPostion("f47aece2-37be-48a8-975c-16cfd2c7deff", GrowthCephalometry);

				//Se elimina la estructura del cruce y se rotan los puntos finales
				DistinctivePointEntity puntoBoSn_B = GrowthCephalometry.GetPuntoByGuidExistsOrNot("1c23e108-d1d4-4448-bd51-562870190277", navigationControl);
				DistinctivePointEntity puntoBoSn_A = GrowthCephalometry.GetPuntoByGuidExistsOrNot("7004f593-ac8a-4769-af39-a9a810e08a92", navigationControl);
				DistinctivePointEntity puntoDistinctivaPseFaJepsen__A = GrowthCephalometry.GetPuntoByGuidExistsOrNot("3aad25ae-b8ad-4327-9a1d-cfe03559e422", navigationControl);

				// The Point values read here are copies of positions at this moment. Later stages
				// compare them with the live entity positions to measure how far each landmark has
				// moved.
				Point boSn_A = GrowthCephalometry.GetPuntoByGuidExistsOrNot("1c23e108-d1d4-4448-bd51-562870190277", navigationControl).Position;
				Point boSn_B = GrowthCephalometry.GetPuntoByGuidExistsOrNot("7004f593-ac8a-4769-af39-a9a810e08a92", navigationControl).Position;
				Point pseFaJepesn_A = GrowthCephalometry.GetPuntoByGuidExistsOrNot("3aad25ae-b8ad-4327-9a1d-cfe03559e422", navigationControl).Position;
				Point pseFaJepesn_B = GrowthCephalometry.GetPuntoByGuidExistsOrNot("1bd3275e-efa2-413d-8459-89b4b15b4148", navigationControl).Position;
				Point gnSn_B = GrowthCephalometry.GetPuntoByGuidExistsOrNot("ea451e5e-359a-4aef-9987-b4685febaea7", navigationControl).Position;
				// For BurBa_A, AndMo_B and DpiMsi_A, both the entity and its starting Position are
				// kept, so V3, V2 and vInicial3 can later be taken as the difference between the
				// two.
				DistinctivePointEntity puntoBurBa_A = GrowthCephalometry.GetPuntoByGuidExistsOrNot("c67c271c-891e-4d19-bb50-21643d138ea6", navigationControl);
				Point burBa_A = puntoBurBa_A.Position;
				DistinctivePointEntity puntoAndMo_B = GrowthCephalometry.GetPuntoByGuidExistsOrNot("0dc0843c-6dc5-4106-8295-79d077793414", navigationControl);
				Point andMo_B = puntoAndMo_B.Position;
				DistinctivePointEntity puntoDpiMsi_A = GrowthCephalometry.GetPuntoByGuidExistsOrNot("cb4ac47d-f0d1-4532-a716-a03b7e435c7e", navigationControl);
				Point dpiMsi_A = puntoDpiMsi_A.Position;
				Point suProEspRa_B = GrowthCephalometry.GetPuntoByGuidExistsOrNot("82a8a24a-dd0c-4b8f-aaf1-c9919fd76827", navigationControl).Position;
				DistinctivePointEntity puntoMe_A = GrowthCephalometry.GetPuntoByGuidExistsOrNot("39738df7-2189-4283-be3b-56dfcccb3845", navigationControl);
				Point gab_A = GrowthCephalometry.GetPuntoByGuidExistsOrNot("2bf6ed59-c499-404f-bca7-7095572194b6", navigationControl).Position;
				DistinctivePointEntity puntoPlb_A = GrowthCephalometry.GetPuntoByGuidExistsOrNot("b6ceb1e3-9708-4000-bccc-c71a549f52b2", navigationControl);
				DistinctivePointEntity puntoMandibula_B = GrowthCephalometry.GetPuntoByGuidExistsOrNot("995310a7-a242-4709-aaeb-360a23176271", navigationControl);
				// transform1YExtra stays 1, so both scale transforms built below stretch only
				// along the X axis of the rotated frame.
				double transform1X = 1;
				double transform1Y = 1;
				double transform1YExtra = 1;
				Point xyMain = calStrPlanoBasilar.PointCollection.StartPoint;
				Point nMain = calStrPlanoMandibular.PointCollection.StartPoint;
				// silver is the starting position of the landmark that is looked up again later as
				// puntoXy and as puntoPerferacionSuperiorIncisivo, with the same identifier.
				Point silver = GrowthCephalometry.GetPuntoByGuidExistsOrNot("0ea578fa-99dc-45d5-9cc7-b294024283aa", navigationControl).Position;

				Vector vInicial = new Vector(100, 0);
				Vector vInicial2 = new Vector(0, 100);
				Vector v1 = boSn_B - boSn_A;
				Vector v2 = pseFaJepesn_B - pseFaJepesn_A;

				// Vector.AngleBetween gives a signed angle in degrees, from -180 to 180. Rotating
				// by minus that angle about the pivot lays v1 on the X axis. Example: v1 = (0, 50)
				// gives 90, and a -90 rotation maps (0, 50) to (50, 0).
				angle = Vector.AngleBetween(vInicial, v1);
				angle2 = Vector.AngleBetween(vInicial2, v2);

				RotateTransform transform_rotacion = new RotateTransform(-angle, puntoCc.X, puntoCc.Y);
				// The inverse undoes the rotation after scaling. The net effect on each point is a
				// stretch through the pivot along the direction of v1.
				GeneralTransform transform_inv = transform_rotacion.Inverse;

				Vector vInicialS = (boSn_B - puntoCc);
				Vector vB = (boSn_B - puntoCc);
				// Both lengths go through CalculateMM with mainImage before growth is added. Each
				// factor is (length + growth) / length. Example: a length of 50 with growth 2
				// gives 52 / 50 = 1.04.
				double vInicialSPx = CalculateMM(vInicialS.Length, mainImage);
				double vB_Px = CalculateMM(vB.Length, mainImage);
				transform1X = (vInicialSPx + 1 * growth.Value) / vInicialSPx;
				transform1Y = (vB_Px + 1 * growth.Value) / vB_Px;
				// Both scales are centred on the pivot, so the pivot never moves, and points
				// farther from it along v1 are displaced more.
				ScaleTransform transformBase = new ScaleTransform(transform1X, transform1YExtra, puntoCc.X, puntoCc.Y);
				ScaleTransform transformDependant = new ScaleTransform(transform1Y, transform1YExtra, puntoCc.X, puntoCc.Y);

				#region Puntos Rigidos

				// The two reference landmarks join the caller's rigid list only for this stage.
				// They are removed again at the end of the stage, so the list goes back to its
				// original entries.
				puntosRigidos.Add(puntoBoSn_B);
				puntosRigidos.Add(puntoBoSn_A);

				//Puntos que pertenecen a mitad del estudio
				foreach (DistinctivePointEntity puntoSimple in puntosRigidos)
				{
					Point p = new Point();
					// Each point is rotated into the frame of v1, scaled, and then rotated back.
					// The half is chosen from the point's original X, not from its rotated X.
					p = transform_rotacion.Transform(puntoSimple.Position);

					//Se cambia de transformacion dependiendo de la mitada de la cabeza en la que se esté obs,el estudio completo se duplica en
					//direcciones opuestas

					if (puntoSimple.Position.X < puntoCc.X)
					{
						p = transformBase.Transform(p);
					}
					else
					{
						p = transformDependant.Transform(p);
					}

					// Setting Position moves the landmark entity itself. Only the copies taken
					// above still hold the old value.
					puntoSimple.Position = transform_inv.Transform(p);
				}

				// The same rotate, scale and rotate-back step is applied to the control points of
				// the facial axis structures and of the right lower molar. Each structure gets a
				// new dictionary with the same keys and is then redrawn, so its drawn outline
				// follows the moved points.
				Dictionary<string, Point> nuevosPuntos = new Dictionary<string, Point>();

				foreach (KeyValuePair<string, Point> kvp in calStrEjeFacialMandibular.ControlPoints)
				{
					Point p = kvp.Value;
					p = transform_rotacion.Transform(p);

					//Se cambia de transformacion dependiendo de la mitada de la cabeza en la que se esté obs,el estudio completo se duplica en
					//direcciones opuestas
					if (kvp.Value.X < puntoCc.X)
					{
						p = transformBase.Transform(p);
					}
					else
					{
						p = transformDependant.Transform(p);
					}

					// The new points go into a separate dictionary rather than the one being
					// enumerated, which keeps the foreach valid. Keys cannot clash because they
					// come from an existing dictionary.
					nuevosPuntos.Add(kvp.Key, transform_inv.Transform(p));
				}

				calStrEjeFacialMandibular.ControlPoints = nuevosPuntos;
				calStrEjeFacialMandibular.Redraw();

				nuevosPuntos = new Dictionary<string, Point>();

				foreach (KeyValuePair<string, Point> kvp in calStrEjeFacialMaxilar.ControlPoints)
				{
					Point p = kvp.Value;
					p = transform_rotacion.Transform(p);

					//Se cambia de transformacion dependiendo de la mitada de la cabeza en la que se esté obs,el estudio completo se duplica en
					//direcciones opuestas
					if (kvp.Value.X < puntoCc.X)
					{
						p = transformBase.Transform(p);
					}
					else
					{
						p = transformDependant.Transform(p);
					}

					nuevosPuntos.Add(kvp.Key, transform_inv.Transform(p));
				}

				calStrEjeFacialMaxilar.ControlPoints = nuevosPuntos;
				calStrEjeFacialMaxilar.Redraw();

				nuevosPuntos = new Dictionary<string, Point>();

				// When the Silvereman axis is not found, this block is skipped and the rest of the
				// stage continues.
				if (calStrEjeFacialSilvereman != null)
				{
					foreach (KeyValuePair<string, Point> kvp in calStrEjeFacialSilvereman.ControlPoints)
					{
						Point p = kvp.Value;
						p = transform_rotacion.Transform(p);

						//Se cambia de transformacion dependiendo de la mitada de la cabeza en la que se esté obs,el estudio completo se duplica en
						//direcciones opuestas
						if (kvp.Value.X < puntoCc.X)
						{
							p = transformBase.Transform(p);
						}
						else
						{
							p = transformDependant.Transform(p);
						}

						nuevosPuntos.Add(kvp.Key, transform_inv.Transform(p));
					}

					calStrEjeFacialSilvereman.ControlPoints = nuevosPuntos;
					calStrEjeFacialSilvereman.Redraw();
				}

				nuevosPuntos = new Dictionary<string, Point>();

				foreach (KeyValuePair<string, Point> kvp in calStrEstructuraDentalMolarInferiorDerecho.ControlPoints)
				{
					Point p = kvp.Value;
					p = transform_rotacion.Transform(p);

					//Se cambia de transformacion dependiendo de la mitada de la cabeza en la que se esté obs,el estudio completo se duplica en
					//direcciones opuestas
					if (kvp.Value.X < puntoCc.X)
					{
						p = transformBase.Transform(p);
					}
					else
					{
						p = transformDependant.Transform(p);
					}

					nuevosPuntos.Add(kvp.Key, transform_inv.Transform(p));
				}

				calStrEstructuraDentalMolarInferiorDerecho.ControlPoints = nuevosPuntos;
				calStrEstructuraDentalMolarInferiorDerecho.Redraw();

				// Removing the two landmarks here restores the caller's list before the next stage
				// starts.
				puntosRigidos.Remove(puntoBoSn_B);
				puntosRigidos.Remove(puntoBoSn_A);

				#endregion

				#region Puntos Mandibular y extremo

				//v1 es la estructura pseudo fascia la calculamos extraña
				Vector v1Extrema = pseFaJepesn_A - pseFaJepesn_B;
				// v1Extrema and v2Extrema start out equal. v2Extrema is then normalized and
				// stretched to a longer length, so it keeps the same direction.
				Vector v2Extrema = pseFaJepesn_A - pseFaJepesn_B;

				// The length grows by CalculatePixels(2.7, mainImage) for each unit of growth.
				// Example: a 100-pixel vector with a pixel term of 27 and growth 1 becomes 127.
				double lenghtV1Extrema = v1Extrema.Length + CalculatePixels(2.7, mainImage) * growth.Value;

				v2Extrema.Normalize();
				v2Extrema = Vector.Multiply(v2Extrema, lenghtV1Extrema);
				//Calcular la segunda transformacion que escala especialmente el punto en Y en base a la segund aestructura
				double transform2X = v2Extrema.X / v1Extrema.X;
				double transform2Y = v2Extrema.Y / v1Extrema.Y;
				ScaleTransform transformGa_GaD = new ScaleTransform(transform2X, transform2Y, puntoCc.X, puntoCc.Y);

				DistinctivePointEntity puntoGa_GaD = GrowthCephalometry.GetPuntoByGuidExistsOrNot("eb482d92-99f9-418a-a39f-ecbb3186efe0", navigationControl);
				// pPanoSilla is where pseFaJepesn_B lands under that uniform scale.
				Point pPanoSilla = transformGa_GaD.Transform(pseFaJepesn_B);

				//Calculo del incremento entre el punto de inicio y el punto que debe de llegar
				Vector incremento = puntoGa_GaD.Position - pseFaJepesn_B;
				Vector incremento2 = (puntoGa_GaD.Position - pPanoSilla);

				// The per-axis scale about Ga is (Ga - pPanoSilla) / (Ga - pseFaJepesn_B). Applied
				// to pseFaJepesn_B it gives Ga - (Ga - pPanoSilla) = pPanoSilla. So the transform
				// keeps Ga fixed and carries pseFaJepesn_B exactly onto its scaled spot. Example
				// on X: Ga 200, pse 100, pPano 80 gives a factor of 1.2, and 200 + (100 - 200) ×
				// 1.2 = 80.
				double transform3X = incremento2.X / incremento.X;
				double transform3Y = incremento2.Y / incremento.Y;
				GrowthCephalometry.GetPuntoByGuidExistsOrNot("1c23e108-d1d4-4448-bd51-562870190277", navigationControl);
				ScaleTransform transformMandibula_AMand = new ScaleTransform(transform3X, transform3Y, puntoGa_GaD.Position.X, puntoGa_GaD.Position.Y);
					//Transformacion que nos aproxima en la mandibula al punto final

				bool firstLine = true;

				// Points are moved only while they lie below Ga, meaning a larger Y. The first
				// point that fails the test clears firstLine, and every later point stays put even
				// if it is below Ga again. The order of puntosMandibulares therefore decides which
				// points move.
				foreach (DistinctivePointEntity punto in puntosMandibulares)
				{
					Point p = new Point();
					p = punto.Position;

					if (firstLine && (p.Y > puntoGa_GaD.Position.Y))
					{
						p = transformMandibula_AMand.Transform(p);
						punto.Position = p;
					}
					else
					{
						firstLine = false;
					}
				}


				firstLine = true;
				List<Point> nuevosPuntos3 = new List<Point>();

				// The Basion outline is walked in groups of three: an anchor at every third index,
				// plus the point before it and the point after it. The list is rebuilt in order
				// from these groups. Example: 7 points give i=0 → (0, 1), i=3 → (2, 3, 4), i=6 →
				// (5, 6).
				for (int i = 0; i < calStrLineaBasion.PointCollection.Count; i = (i + 3))
				{
					bool primero = false;
					bool final = false;
					if (i == 0)
					{
						primero = true;
					}
					if ((i + 1) > (calStrLineaBasion.PointCollection.Count - 1))
					{
						final = true;
					}
					// The first anchor has no point before it, and the last anchor may have none
					// after it. The default placeholders used for those cases are never added to
					// the result.
					Point anterior = primero ? new Point() : calStrLineaBasion.PointCollection[i - 1];
					Point actual = calStrLineaBasion.PointCollection[i];
					Point posterior = final ? new Point() : calStrLineaBasion.PointCollection[i + 1];


					// The anchor's Y decides the whole triple, so its neighbours move with it. The
					// same leading-run rule as the mandibular loop applies: once an anchor fails
					// the test, the rest of the outline is left unchanged.
					if (firstLine && (actual.Y > puntoGa_GaD.Position.Y))
					{
						anterior = transformMandibula_AMand.Transform(anterior);
						actual = transformMandibula_AMand.Transform(actual);
						posterior = transformMandibula_AMand.Transform(posterior);
					}
					else
					{
						firstLine = false;
					}

					if (!primero)
					{
						nuevosPuntos3.Add(anterior);
					}

					nuevosPuntos3.Add(actual);

					if (!final)
					{
						nuevosPuntos3.Add(posterior);
					}
				}

				// The structure receives a newly built PointCollection instead of having its
				// existing points edited.
				calStrLineaBasion.PointCollection = new PointCollection(nuevosPuntos3);

				foreach (DistinctivePointEntity punto in puntosSinfisales)
				{
					Point p = punto.Position;
					
					// Only points both to the right of Me and below it (larger X and larger Y) get
					// the uniform scale about the pivot. Me is read now, so if an earlier stage
					// moved it, its new position sets the boundary.
					if (p.X > puntoMe_A.Position.X && p.Y > puntoMe_A.Position.Y)
					{
						p = transformGa_GaD.Transform(p);
						punto.Position = p;
					}
				}

				#endregion Extremo
				#region Parte Superior 

				List<Point> nuevosPuntos2 = new List<Point>();

				foreach (Point puntoStrPla in calStrPlanoMandibular.PointCollection)
				{
					Point nuevoPunto = puntoStrPla;

					// The mandibular plane outline uses the same region test and scale as the
					// symphysis points, so both stay consistent.
					if (nuevoPunto.X > puntoMe_A.Position.X && nuevoPunto.Y > puntoMe_A.Position.Y)
					{
						nuevoPunto = transformGa_GaD.Transform(nuevoPunto);
					}

					nuevosPuntos2.Add(nuevoPunto);
				}//Fin del calculo de la rotacion de la mandibula

				calStrPlanoMandibular.PointCollection = new PointCollection(nuevosPuntos2);

				// These positions are read after the earlier stages moved them. Comparing them
				// with the starting copies shows how far the maxillary base has shifted and
				// turned.
				Point boSn_BNuevo = GrowthCephalometry.GetPuntoByGuidExistsOrNot("7004f593-ac8a-4769-af39-a9a810e08a92", navigationControl).Position;
				Point suProEspRa_BNuevo = GrowthCephalometry.GetPuntoByGuidExistsOrNot("82a8a24a-dd0c-4b8f-aaf1-c9919fd76827", navigationControl).Position;
				Point dpiMsi_ANuevo = GrowthCephalometry.GetPuntoByGuidExistsOrNot("cb4ac47d-f0d1-4532-a716-a03b7e435c7e", navigationControl).Position;
				Vector vBaseMaxilar = boSn_B - suProEspRa_B;
				Vector vBaseMaxilarNuevo = boSn_BNuevo - suProEspRa_BNuevo;
				// Signed angle in degrees from the old base direction to the new one. It is reused
				// as the rotation for both the estimate and the maxillary transform.
				double anguloMaxilar = Vector.AngleBetween(vBaseMaxilar, vBaseMaxilarNuevo);
				TranslateTransform transformTraslacionBase = new TranslateTransform(boSn_BNuevo.X - boSn_B.X, boSn_BNuevo.Y - boSn_B.Y);
				// The estimate is where dpiMsi_A would sit if it had only followed boSn_B's shift
				// and the base's turn. vDesplazamiento is the gap between that estimate and where
				// dpiMsi actually is now.
				Point dpiMsiEstimado = transformTraslacionBase.Transform(dpiMsi_A);
				RotateTransform transformRotacionBase = new RotateTransform(anguloMaxilar, boSn_BNuevo.X, boSn_BNuevo.Y);
				dpiMsiEstimado = transformRotacionBase.Transform(dpiMsiEstimado);
				Vector vDesplazamiento = dpiMsiEstimado - dpiMsi_ANuevo;
				double longitudDesplazamiento = vDesplazamiento.Length;
				vDesplazamiento.Normalize();
				// Normalizing and then multiplying by a share of the saved length gives two thirds
				// of the gap. The vector then has that length, so normalizing again before taking
				// one third yields one third of the original gap. Example: a gap of (9, -6) gives
				// (6, -4) and (3, -2).
				vDesplazamiento *= longitudDesplazamiento * (2.0 / 3.0);
				TranslateTransform transformDosTercios = new TranslateTransform(vDesplazamiento.X, vDesplazamiento.Y);
				vDesplazamiento.Normalize();
				vDesplazamiento *= longitudDesplazamiento * (1.0 / 3.0);
				TranslateTransform transformUnTercio = new TranslateTransform(vDesplazamiento.X, vDesplazamiento.Y);
				// The maxillary translation repeats the displacement dpiMsi_A has already had. The
				// rotation then turns by anguloMaxilar about the new suProEspRa_B position.
				TranslateTransform transformTraslacionMaxilar = new TranslateTransform(dpiMsi_ANuevo.X - dpiMsi_A.X, dpiMsi_ANuevo.Y - dpiMsi_A.Y);
				RotateTransform transformRotacionMaxilar = new RotateTransform(anguloMaxilar, suProEspRa_BNuevo.X, suProEspRa_BNuevo.Y);

				List<Point> nuevosPuntosBasilar = new List<Point>();

				foreach (Point puntoStrPla in calStrPlanoBasilar.PointCollection)
				{
					Point nuevoPunto = puntoStrPla;
					// Order matters: the point is translated first, then turned about the new
					// suProEspRa_B, and only then given the two-thirds shift. The basilar plane
					// and the maxillary points all share this chain.
					nuevoPunto = transformTraslacionMaxilar.Transform(nuevoPunto);
					nuevoPunto = transformRotacionMaxilar.Transform(nuevoPunto);
					nuevoPunto = transformDosTercios.Transform(nuevoPunto);
					nuevosPuntosBasilar.Add(nuevoPunto);
				}

				calStrPlanoBasilar.PointCollection = new PointCollection(nuevosPuntosBasilar);

				foreach (DistinctivePointEntity puntoMaxilar in puntosMaxilares)
				{
					Point p = puntoMaxilar.Position;
					p = transformTraslacionMaxilar.Transform(p);
					p = transformRotacionMaxilar.Transform(p);
					p = transformDosTercios.Transform(p);
					puntoMaxilar.Position = p;
				}
                #region Se refactoriza este codigo en esta función

                DistinctivePointEntity puntoD = GrowthCephalometry.GetPuntoByGuidExistsOrNot("965bf0ae-33f9-49e8-908c-76e7dc163216", navigationControl);
                Point dpiMsiD = puntoD.Position;

                DistinctivePointEntity puntoSpp2 = GrowthCephalometry.GetPuntoByGuidExistsOrNot("61e20fc1-21d4-40dd-be45-2ef50a27476c", navigationControl);
                // v1D records the direction between these two landmarks before the dental shift,
                // so it can be compared with v1D2 afterwards.
                Vector v1D = puntoD.Position - puntoSpp2.Position;

                // Union merges the lists and drops repeated entries, so a landmark that appears in
                // more than one list moves only once. Dental points get the same translation and
                // turn as the maxilla, but only the one-third shift.
                foreach (DistinctivePointEntity val in puntosDentalesMolarInferior.Union(new[] { puntoD, puntoSpp2 }).Union(puntosDentalesMolarSuperior))
                {
                    Point p = val.Position;
                    p = transformTraslacionMaxilar.Transform(p);
                    p = transformRotacionMaxilar.Transform(p);
                    p = transformUnTercio.Transform(p);
                    val.Position = p;
                }

                #endregion
                #region Esta estructura represnta el eje facial del silver que no se va a mostrar en el resultado Finalw

                nuevosPuntos = new Dictionary<string, Point>();
                Point ls = calStrPlanoBasilar.PointCollection.StartPoint;

                DistinctivePointEntity puntoSubspinale = GrowthCephalometry.GetPuntoByGuidExistsOrNot("52c4ed1d-2772-4a3e-82f3-6f82ebc99586", navigationControl);
                DistinctivePointEntity puntoPrthion = GrowthCephalometry.GetPuntoByGuidExistsOrNot("8a9db6bb-cca9-41c7-8e54-69b48a83bfbd", navigationControl);
                DistinctivePointEntity puntoPa = GrowthCephalometry.GetPuntoByGuidExistsOrNot("9cb37e17-e0b8-41b5-a766-1496b1e8efd7", navigationControl);
                Vector v1Ss = ls - xyMain;
                Point p2 = puntoSubspinale.Position;
                // The three landmarks here and the right upper molar control points all get the
                // same one-third chain as the dental points.
                p2 = transformTraslacionMaxilar.Transform(p2);
                p2 = transformRotacionMaxilar.Transform(p2);
                p2 = transformUnTercio.Transform(p2);
                puntoSubspinale.Position = p2;
                Point p3 = puntoPrthion.Position;
                p3 = transformTraslacionMaxilar.Transform(p3);
                p3 = transformRotacionMaxilar.Transform(p3);
                p3 = transformUnTercio.Transform(p3);
                puntoPrthion.Position = p3;
                Point p4 = puntoPa.Position;
                p4 = transformTraslacionMaxilar.Transform(p4);
                p4 = transformRotacionMaxilar.Transform(p4);
                p4 = transformUnTercio.Transform(p4);
                puntoPa.Position = p4;

                foreach (KeyValuePair<string, Point> valControlPoint in calStrEstructuraDentalMolarSuperiorDerecho.ControlPoints)
                {
                    Point p = valControlPoint.Value;
                    p = transformTraslacionMaxilar.Transform(p);
                    p = transformRotacionMaxilar.Transform(p);
                    p = transformUnTercio.Transform(p);
                    nuevosPuntos.Add(valControlPoint.Key, p);
                }

                calStrEstructuraDentalMolarSuperiorDerecho.ControlPoints = nuevosPuntos;
                calStrEstructuraDentalMolarSuperiorDerecho.Redraw();

                #endregion
                #region Esta estructura represnta el eje facial del silver que no se va a mostrar en el resultado Final

                nuevosPuntos = new Dictionary<string, Point>();
                Point xy = calStrPlanoMandibular.PointCollection.StartPoint;
                // This is the same landmark whose starting position was kept as silver. Moving it
                // here feeds into v1Silver, which is measured later.
                DistinctivePointEntity puntoXy = GrowthCephalometry.GetPuntoByGuidExistsOrNot("0ea578fa-99dc-45d5-9cc7-b294024283aa", navigationControl);
                DistinctivePointEntity puntoBa = GrowthCephalometry.GetPuntoByGuidExistsOrNot("63eb8721-4610-463e-b75e-e69b53665df0", navigationControl);
                DistinctivePointEntity puntoSe = GrowthCephalometry.GetPuntoByGuidExistsOrNot("0d16b2ee-df3e-4894-a5e3-5f8a895ed46d", navigationControl);
                Vector v1Xy = xy - nMain;
                Point p5 = puntoXy.Position;
                p5 = transformTraslacionMaxilar.Transform(p5);
                p5 = transformRotacionMaxilar.Transform(p5);
                p5 = transformUnTercio.Transform(p5);
                puntoXy.Position = p5;
                Point p6 = puntoBa.Position;
                p6 = transformTraslacionMaxilar.Transform(p6);
                p6 = transformRotacionMaxilar.Transform(p6);
                p6 = transformUnTercio.Transform(p6);
                puntoBa.Position = p6;
                Point p7 = puntoSe.Position;
                p7 = transformTraslacionMaxilar.Transform(p7);
                p7 = transformRotacionMaxilar.Transform(p7);
                p7 = transformUnTercio.Transform(p7);
                puntoSe.Position = p7;

                foreach (KeyValuePair<string, Point> valControlPoint in calStrEstructuraDentalMolarInferiorIzquierdo.ControlPoints)
                {
                    Point p = valControlPoint.Value;
                    p = transformTraslacionMaxilar.Transform(p);
                    p = transformRotacionMaxilar.Transform(p);
                    p = transformUnTercio.Transform(p);
                    nuevosPuntos.Add(valControlPoint.Key, p);
                }

                calStrEstructuraDentalMolarInferiorIzquierdo.ControlPoints = nuevosPuntos;
                calStrEstructuraDentalMolarInferiorIzquierdo.Redraw();

                #endregion

                nuevosPuntos = new Dictionary<string, Point>();

                // The occlusion and left upper molar control points follow the same one-third
                // chain. Each is rebuilt into a fresh dictionary and then redrawn.
                foreach (KeyValuePair<string, Point> valControlPoint in calStrOcclusion.ControlPoints)
                {
                    Point p = valControlPoint.Value;
                    p = transformTraslacionMaxilar.Transform(p);
                    p = transformRotacionMaxilar.Transform(p);
                    p = transformUnTercio.Transform(p);
                    nuevosPuntos.Add(valControlPoint.Key, p);
                }

                calStrOcclusion.ControlPoints = nuevosPuntos;
                calStrOcclusion.Redraw();

                nuevosPuntos = new Dictionary<string, Point>();

                foreach (KeyValuePair<string, Point> valControlPoint in calStrEstructuraDentalMolarSuperiorIzquierdo.ControlPoints)
                {
                    Point p = valControlPoint.Value;
                    p = transformTraslacionMaxilar.Transform(p);
                    p = transformRotacionMaxilar.Transform(p);
                    p = transformUnTercio.Transform(p);
                    nuevosPuntos.Add(valControlPoint.Key, p);
                }

                calStrEstructuraDentalMolarSuperiorIzquierdo.ControlPoints = nuevosPuntos;
                calStrEstructuraDentalMolarSuperiorIzquierdo.Redraw();

                Vector v1D2 = (puntoD.Position - puntoSpp2.Position);
                double angleD2 = Vector.AngleBetween(v1D, v1D2);

                DistinctivePointEntity puntoLimiteSuperior = GrowthCephalometry.GetPuntoByGuidExistsOrNot("d4258273-408d-4dd2-97df-eb5c468d912e", navigationControl);
                // puntoBoSn_A is looked up with the same identifier that gave boSn_B, so v2D is
                // that landmark's total displacement so far.
                Vector v2D = puntoBoSn_A.Position - boSn_B;
                DistinctivePointEntity puntoMolarSuperiorMesialIzquierdo = GrowthCephalometry.GetPuntoByGuidExistsOrNot("e42d8fa9-870c-4b3e-b756-1ab060be2299", navigationControl);
                Point MolarS1Mesial = puntoMolarSuperiorMesialIzquierdo.Position;
                DistinctivePointEntity puntoMolarInferiorMesialIzquierdo = GrowthCephalometry.GetPuntoByGuidExistsOrNot("5531c3ad-5cfc-4886-9233-0458fc6b5c44", navigationControl);
                Point andMo_BNuevo = puntoAndMo_B.Position;

                // After Normalize, Negate and multiplication by minus the pixel length, V1 ends up
                // pointing from the lower mesial molar toward andMo_B, with length
                // CalculatePixels(2, mainImage). V5 adds this to andMo_B's displacement V2.
                Vector V1 = (andMo_BNuevo - puntoMolarInferiorMesialIzquierdo.Position);

                Vector V2 = (andMo_BNuevo - andMo_B);
                V1.Normalize();
                V1.Negate();
                V1 = (-1 * Vector.Multiply(CalculatePixels(2, mainImage), V1));
                Vector V5 = V2 + V1;


                // V3 is BurBa_A's displacement since the start of the method.
                Vector V3 = (puntoBurBa_A.Position - burBa_A);

                DistinctivePointEntity puntoIncA = GrowthCephalometry.GetPuntoByGuidExistsOrNot("c1d86745-13c0-4f94-8b52-2949d2a2be42", navigationControl);

                DistinctivePointEntity puntoPerferacionSuperiorIncisivo = GrowthCephalometry.GetPuntoByGuidExistsOrNot("0ea578fa-99dc-45d5-9cc7-b294024283aa", navigationControl);
                // Same identifier as silver, so v1Silver is that landmark's total displacement
                // across all stages.
                Point silver_A = puntoPerferacionSuperiorIncisivo.Position;

                Vector v1Silver = silver_A - silver;

                List<Point> nuevosPuntos5 = new List<Point>();

                // The TweedHayes outline is walked in the same triples as the Basion outline. Each
                // triple is shifted by one vector, chosen from the anchor's Y. The bands are
                // checked top to bottom and the first match wins: up to limite + 1 uses v2D, up to
                // molar + 4 uses V5, up to IncA - 1 uses V3, and anything lower uses v1Silver.
                for (int i = 0; i < calStrTweedHayes.PointCollection.Count; i = (i + 3))
                {
                    bool primero = false;
                    bool ultimo = false;

                    if (i == 0)
                    {
                        primero = true;
                    }
                    if ((i + 1) > (calStrTweedHayes.PointCollection.Count - 1))
                    {
                        ultimo = true;
                    }

                    Point anterior = primero ? new Point() : calStrTweedHayes.PointCollection[i - 1];
                    Point actual = calStrTweedHayes.PointCollection[i];
                    Point posterior = ultimo ? new Point() : calStrTweedHayes.PointCollection[i + 1];

                    // The band limits are read from positions that earlier stages already moved.
                    // Example: limite 200, molar 300, IncA 400. An anchor at 250 or 302 takes V5,
                    // one at 350 takes V3, and one at 399.5 takes v1Silver.
                    if (actual.Y <= (puntoLimiteSuperior.Position.Y + 1))//Escapulados menor prblema por altura
                    {
                        anterior += v2D;
                        actual += v2D;
                        posterior += v2D;
                    }
                    else if (actual.Y > (puntoLimiteSuperior.Position.Y + 1) && actual.Y <= (puntoMolarSuperiorMesialIzquierdo.Position.Y) + 4)
                    {
                        anterior += V5;
                        actual += V5;
                        posterior += V5;
                    }
                    else if (actual.Y > (puntoMolarSuperiorMesialIzquierdo.Position.Y + 4) && actual.Y <= (puntoIncA.Position.Y) - 1)
                    {
                        anterior += V3;
                        actual += V3;
                        posterior += V3;
                    }
                    else //Y de incisivo superior
                    {
                        anterior += v1Silver;
                        actual += v1Silver;
                        posterior += v1Silver;
                    }

                    if (!primero)
                    {
                        nuevosPuntos5.Add(anterior);
                    }

                    nuevosPuntos5.Add(actual);

                    if (!ultimo)
                    {
                        nuevosPuntos5.Add(posterior);
                    }
                }

                calStrTweedHayes.PointCollection = new PointCollection(nuevosPuntos5); //Asignar los puntos calculados a la estructura

                // The upper soft-tissue points use the same bands and vectors, each tested on its
                // own Y. They are only translated, never scaled or turned.
                foreach (DistinctivePointEntity puntoBlandoSuperior in puntosBlandosPerfilSuperior)
                {
                    Point p = puntoBlandoSuperior.Position;

                    if (puntoBlandoSuperior.Position.Y <= (puntoLimiteSuperior.Position.Y + 1))//Escapulados menor prblema por altura
                    {
                        p += v2D;
                    }
                    else if (puntoBlandoSuperior.Position.Y > (puntoLimiteSuperior.Position.Y + 1) && puntoBlandoSuperior.Position.Y <= (puntoMolarSuperiorMesialIzquierdo.Position.Y) + 4)
                    {
	                    p += V5;
                    }
                    else if (puntoBlandoSuperior.Position.Y > (puntoMolarSuperiorMesialIzquierdo.Position.Y + 4) && puntoBlandoSuperior.Position.Y <= (puntoIncA.Position.Y) - 1)
                    {
	                    p += V3;
                    }
                    else //Y de incisivo superior
                    {
	                    p += v1Silver;
                    }

					puntoBlandoSuperior.Position = p;
                }

                // vInicial3 is DpiMsi_A's displacement since the start of the method.
                Vector vInicial3 = puntoDpiMsi_A.Position - dpiMsi_A;
                DistinctivePointEntity puntoSe5 = GrowthCephalometry.GetPuntoByGuidExistsOrNot("0d16b2ee-df3e-4894-a5e3-5f8a895ed46d", navigationControl);

                List<Point> nuevosPuntos6 = new List<Point>();

                // For the lower profile outline, anchors at or above Se (Y no greater than Se's)
                // take v1Silver and the rest take vInicial3. Neighbours again move with their
                // anchor.
                for (int i = 0; i < calStrPerfilTegumentarioBlandoPorMH.PointCollection.Count; i = (i + 3))
                {
                    bool primero = false;
                    bool ultimo = false;

                    if (i == 0)
                    {
                        primero = true;
                    }
                    if ((i + 1) > (calStrPerfilTegumentarioBlandoPorMH.PointCollection.Count - 1))
                    {
                        ultimo = true;
                    }


                    Point anterior = primero ? new Point() : calStrPerfilTegumentarioBlandoPorMH.PointCollection[i - 1];
                    Point actual = calStrPerfilTegumentarioBlandoPorMH.PointCollection[i];
                    Point posterior = ultimo ? new Point() : calStrPerfilTegumentarioBlandoPorMH.PointCollection[i + 1];

                    if (actual.Y <= puntoSe5.Position.Y)
                    {
                        anterior += v1Silver;
                        actual += v1Silver;
                        posterior += v1Silver;
                    }
                    else
                    {
                        anterior += vInicial3;
                        actual += vInicial3;
                        posterior += vInicial3;
                    }

                    if (!primero)
                    {
                        nuevosPuntos6.Add(anterior);
                    }

                    nuevosPuntos6.Add(actual);

                    if (!ultimo)
                    {
                        nuevosPuntos6.Add(posterior);
                    }
                }

                calStrPerfilTegumentarioBlandoPorMH.PointCollection = new PointCollection(nuevosPuntos6);

                foreach (DistinctivePointEntity puntoBlandoInferior in puntosBlandosPerfilInferior)
                {
                    Point p = puntoBlandoInferior.Position;
					
					// The lower soft-tissue points use the same split at Se's current Y, so they
					// stay consistent with the outline they belong to.
					if (p.Y <= puntoSe5.Position.Y)
					{
						p += v1Silver;
					}
					else
					{
						p += vInicial3;
					}

                    puntoBlandoInferior.Position = p;
                }

				// This loop walks GrowthCephalometry's structures and redraws only those flagged
				// IsCalculatedStructure.
				foreach (StructureEntity entity in GrowthCephalometry.GetStructureEntities())
				{
					if (entity.IsCalculatedStructure)
					{
						entity.Redraw();
					}
				}

				#endregion Parte Superior 
			}

			// This line also runs when growth is zero. In that case the only change made is the
			// TweedHayes settings above.
			Entity.CalculateDependants = true;
		}
		#endregion ////VTO
	}
}

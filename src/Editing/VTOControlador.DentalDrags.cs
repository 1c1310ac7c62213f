/*
 * Runs the step-by-step VTO stages on a cephalometric tracing: it writes per-stage guidance into
 * the editor snapshot, estimates remaining growth, moves tooth structures while the user drags
 * their points, and tears everything down on close. Each drag handler drops zero-length moves,
 * builds a Transform through GetTransform, and passes it to a Transform* method that moves the
 * tooth entity and its other points. Several handlers also record the move through UpdateEnumVTO.
 * Moving the lower incisor rebuilds the lower soft-tissue profile from initial points kept in
 * Treatment.Values. Both incisor moves end with CalculateLinesMorphing, so derived lines follow
 * the teeth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Zenvidor.Panacea.Gioconda.Editing.AuxClasses;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.Editing
{
	public partial class VTOControlador : TreatmentControlador
	{
        /// <summary>
        /// Finds the projection GUID through the first point in ceph.AddedDistinctivePoints and
        /// asks the shared model for that projection's distinctive points. It picks the one whose
        /// GUID string equals guidCC, so First throws if none matches. The point is wrapped in a
        /// new entity bound to ceph, and its calculated position is returned, or the origin (0,0)
        /// when that position is null.
        /// </summary>
        static Point GetPuntoCCPostion(string guidCC, Cephalometry ceph)
        {
            NewDistinctivePoint puntoCC = NewGiocondaModel.GetNewGiocondaModel().GetDistinctivePoints(ceph.AddedDistinctivePoints.FirstOrDefault().BoundTaxonomyElement.GuidProjection.Value).First(e => e.Guid.ToString() == guidCC);
            DistinctivePointEntity puntoCCEntity = new DistinctivePointEntity(puntoCC, ceph);
            return puntoCCEntity.GetCalculatedPosition() ?? new Point();
        }

        /// <summary>
        /// Gives up to two years of growth while the patient is under the limit, 17 for males and
        /// 14 for everyone else. For example, a male aged 15.5 gets min(2, 1.5) = 1.5, a male aged
        /// 12 gets 2, and a female aged 14 or older gets 0.
        /// </summary>
        private double GetCrecimientoRemanente(Treatment treatment)
        {
            // Age is measured at the main image date, not today, so the estimate matches the
            // tracing being edited.
            double years = treatment.Parent.ParentCase.Patient.Years(treatment.Parent.MainImageDate);
            double crecimientoRemanente = 0;
            if (treatment.Parent.ParentCase.Patient.Sex == Sex.Male)
            {
                if (years < 17)
                {
                    crecimientoRemanente = Math.Min(2, 17 - years);
                }
            }
            else
            {
                if (years < 14)
                {
                    crecimientoRemanente = Math.Min(2, 14 - years);
                }
            }
            return crecimientoRemanente;
        }

        /// <summary>
        /// The label fields are passed by ref, which C# only allows for fields or variables, not
        /// properties. So GetLabels writes straight into the snapshot's fields.
        /// </summary>
        private void ActualizaLabels()
        {
            GetLabels(ref this._editorSnapShot.DescriptionSnapShot.Label1, 
                      ref this._editorSnapShot.DescriptionSnapShot.Label2, 
                      ref this._editorSnapShot.DescriptionSnapShot.Label3, 
                      ref this._editorSnapShot.DescriptionSnapShot.Label4,
                      ref this._editorSnapShot.DescriptionSnapShot.Label5);            
        }

        /// <summary>
        /// Clears all five labels and then stores the stage guidance as a FlowDocument XAML string
        /// in the snapshot's Descripcion. The labels themselves are left empty.
        /// </summary>
        private void GetLabels(ref string label1, ref string label2, ref string label3,
            ref string label4, ref string label5)
        {
            label1 = String.Empty;
            label2 = String.Empty;
            label3 = String.Empty;
            label4 = String.Empty;
            label5 = String.Empty;
              
            // The root carries the standard WPF presentation and XAML namespaces, so the appended
            // Paragraph and List elements can be parsed as a FlowDocument.
            string texto =
                    "<FlowDocument xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\">";

            _editorSnapShot.DescriptionSnapShot.Label3 = String.Empty;

            // Only the stages listed get guidance. Any other stage still produces a valid but
            // empty FlowDocument.
            switch (_actualStage)
            {
                case StagesVTO.InsertVTOName:

                    texto += @"<Paragraph FontSize=""12"">Inserte en la caja de texto el nombre correspondiente con el que identificar al nuevo tratamiento VTO.</Paragraph>";

                    break;
                case StagesVTO.InsertRemainingGrowth:

                    texto += @"<Paragraph FontSize=""15"">Previsión de crecimiento normal en los próximos 2-3 años</Paragraph>" +
                             @"<Paragraph FontSize=""14"">Se recomienda hacer previsión de 2 años (máximo 3 años), durante el periodo de crecimiento y de un modo estandarizado.</Paragraph>" +
                             @"<Paragraph FontSize=""12"">Habitualmente se toma como límite 14 años en las mujeres  y 17 años en los hombres .</Paragraph>" +
                             @"<Paragraph FontSize=""12"">Si desea mayor exactitud se puede valorar la edad ósea, con radiografías de muñeca y vertebras.</Paragraph>";

                    break;
                case StagesVTO.PredictableMaxilarChanges:

                    texto += "<Paragraph FontSize=\"10\">(Si desea modificar el punto A, desplácelo sobre el trazado o introduzca su desplazamiento en mm.)</Paragraph>" +
                             "<Paragraph FontSize=\"14\">En principio las modificaciones de este punto  A deben ser muy limitadas. En el caso de no tener una gran experiencia en este campo, se recomienda no modificar.</Paragraph>" +
                             "<Paragraph FontSize=\"12\">El uso de aparatología extraoral, mascaras faciales funcionales y extracciones, pueden modificar este punto.</Paragraph>" +
                             "<Paragraph FontSize=\"10\">Orientación de rangos  máximos dados a RICKETTS (mm):</Paragraph>" +
                             "<List><ListItem><Paragraph FontSize=\"10\">Extraoral</Paragraph></ListItem><ListItem Margin=\"5\"><Paragraph FontSize=\"10\"> \t -8</Paragraph></ListItem>" +
                             "<ListItem><Paragraph FontSize=\"10\">Gomas de clase II</Paragraph></ListItem><ListItem Margin=\"5\"><Paragraph FontSize=\"10\"> \t -3</Paragraph></ListItem>" +
                             "<ListItem><Paragraph FontSize=\"10\">Activador</Paragraph></ListItem><ListItem Margin=\"5\"><Paragraph FontSize=\"10\"> \t -2</Paragraph></ListItem>" +
                             "<ListItem><Paragraph FontSize=\"10\">Torque</Paragraph></ListItem><ListItem Margin=\"5\"><Paragraph FontSize=\"10\"> \t -1-2</Paragraph></ListItem>" +
                             "<ListItem><Paragraph FontSize=\"10\">Gomas de clase III </Paragraph></ListItem><ListItem Margin=\"5\"><Paragraph FontSize=\"10\">\t +2-3</Paragraph></ListItem>" +
                             "<ListItem><Paragraph FontSize=\"10\">Máscara facial</Paragraph></ListItem><ListItem Margin=\"5\"><Paragraph FontSize=\"10\"> \t +2-4</Paragraph></ListItem>" +
                             "</List>";

                    break;
                case StagesVTO.PredictableMandibulaChanges:

                    texto += @"<Paragraph FontSize=""14"">Se aconseja ser modesto en los cambios previsibles y en caso de duda no realizarlos.</Paragraph>";

                    break;
                case StagesVTO.MandibulaRotation:

                    texto += @"<Paragraph FontSize=""14"">La mandíbula rota sobre el eje facial en sentido horario o antihorario debido a la aparatologia utilizada y el patrón facial existente.</Paragraph>" +
                             @"<Paragraph FontSize=""12""><Bold>Aparatología</Bold></Paragraph>" +
                             @"<List>" +
                             @"<ListItem><Paragraph FontSize=""12"">1. Reducción de la convexidad - el eje facial se abre 1º/5 mm</Paragraph></ListItem>" +
                             @"<ListItem><Paragraph FontSize=""12"">2. Corrección molar - el eje facial se abre 1º/3 mm</Paragraph></ListItem>" +
                             @"<ListItem><Paragraph FontSize=""12"">3. Corrección del entrecruzamiento - el eje facial se abre 1º/4 mm</Paragraph></ListItem>" +
                             @"<ListItem><Paragraph FontSize=""12"">4. Corrección de la mordida cruzada - el eje facial se abre 1º - 1 1/2º mm</Paragraph></ListItem>" +
                             @"<ListItem><Paragraph FontSize=""12"">5. Patrón facial - el eje facial se abre 1º/1 mm</Paragraph></ListItem>" +
                             @"</List>";

                    break;
                case StagesVTO.LowerIncisalChanges:

                    texto += @"<Paragraph FontSize=""14"">En la fase Cambios dentarios: Movimiento del Incisio Inferior, unicamente podrán moverse los puntos ""INCISAL DEL INCISIVO INFERIOR (B1)"", moviendo libremente la estructura del incisivo inferior" +
                             @" y el punto ""LABIAL DEL INCISIVO INFERIOR (B1L)"",  moviendo de forma rotacional la estructura del incisivo inferior sobre el punto Incisal del incisivo inferior.</Paragraph>" +
                             @"<List>" +
                             @"<ListItem><Paragraph FontSize=""12"">Respecto a Max. y Mand.: 1 – A Po</Paragraph></ListItem>" +
                             @"<ListItem><Paragraph FontSize=""12"">Inclinación respecto a Pl. Oclusal +1</Paragraph></ListItem>" +
                             @"<ListItem><Paragraph FontSize=""12"">Posición estética de los labios</Paragraph></ListItem>" +
                             @"<ListItem><Paragraph FontSize=""12"">Situación Periodontal</Paragraph></ListItem>" +
                             @"<ListItem><Paragraph FontSize=""12"">Discrepancia Oseo-Dentaria</Paragraph></ListItem>" +
                             @"</List>";

                    break;
                case StagesVTO.LowerMolarChanges:

                    texto += @"<Paragraph FontSize=""14"">En la fase Cambios dentarios: Movimiento del Molar Inferior, unicamente podrán moverse los puntos ""MOLAR INFERIOR (B6)"", moviendo libremente la estructura del molar inferior.</Paragraph>";

                    break;
                case StagesVTO.UpperDentalChanges:

                    texto += @"<Paragraph FontSize=""14"">En la fase Cambios dentarios: Movimiento del Molar e Incisio Superior, unicamente podrán moverse los puntos ""INCISAL DEL INCISIVO SUPERIOR (A1) "", moviendo libremente la estructura del incisivo superior, y" +
                             @" el punto ""LABIAL DEL INCISIVO SUPERIOR (A1L)"", moviendo de forma rotacional la estructura del incisivo superior sobre el punto Incisal del incisivo superior.</Paragraph>" +
                             @"<Paragraph FontSize=""14"">Posicionar el incisivo superior idealmente respecto a la posición elegida para los inferiores. Incisivo 2 mm de sobremordida y resalte. Ángulo interincisivo 130°.</Paragraph>";

                    break;
                case StagesVTO.Modify:

                    texto += @"<Paragraph FontSize=""14"">El tratamiento VTO ha finalizado, modifique algo si es necesario. Puede variar entre las fases anteriores con las flechas superiores, por si es necesario la modificación de datos en alguna fase.</Paragraph>" +
                             @"<List>" +
                             @"<ListItem><Paragraph FontSize=""12"">Valorar viabilidad del proyecto</Paragraph></ListItem>" +
                             @"<ListItem><Paragraph FontSize=""12"">Reajustes individuales</Paragraph></ListItem>" +
                             @"</List>";

                    break;
            }

            // The closing tag is appended after the switch, so every branch must add only
            // complete, well-formed child elements.
            texto += @"</FlowDocument>";

            _editorSnapShot.DescriptionSnapShot.Descripcion = texto;
        }

        /// <summary>
        /// Returns a newline-prefixed caption for the three dental-movement stages and the final
        /// modify stage, and an empty string for every other stage.
        /// </summary>
        private string TextoFase(StagesVTO stage)
        {
            String texto = String.Empty;

            switch (stage)
            {
                case  StagesVTO.LowerIncisalChanges:
                    texto = "\nMovimiento del incisivo inferior";
                    break;
                case StagesVTO.LowerMolarChanges:
                    texto = "\nMovimiento del molar inferior";
                    break;
                case StagesVTO.UpperDentalChanges:
                    texto = "\nMovimiento dentales arcada superior";
                    break;
                case StagesVTO.Modify:
                    texto = "\nModificación del tratamiento VTO";
                    break;
            }

            return texto;
        }

        #region Disposable
        /// <summary>
        /// The order matters. The overlay canvases are removed and the main InkCanvas is made
        /// visible again before _navigationControl is set to null. Event handlers are unhooked so
        /// the timer and navigation control stop calling into this controller.
        /// </summary>
        public override void Dispose()
		{
            StructureEntity.IsVTOing = false;
		    base.Dispose();
            
            // Stores the button layout last set in the customize-buttons control as the default
            // VTO buttons in the user preferences.
            EasyPreferences.Settings.BotoneraSettings.DefaultButtonsVTO =
                CustomizeBotonera.LastInstance.BotonesIniciales;

			// Each of the four overlay canvases is taken off the navigation control. The shared
			// InkCanvas is then shown again for later editors.
			_navigationControl.RemoveInkCanvas(_vtoDiapocanvas);
            _navigationControl.RemoveInkCanvas(_growthDiapocanvas);
            _navigationControl.RemoveInkCanvas(_originalDiapocanvas);
            _navigationControl.RemoveInkCanvas(_preRelacionCentricaDiapocanvas);
			_navigationControl.InkCanvas.Visibility = Visibility.Visible;
            _timer.Tick -= _timer_Tick;
            _timer.Stop();
            _navigationControl.ClickOnImagen -= _navigationControl_ClickOnImagen;
            StagesControls.Clear();

            // _growthCeph is disposed before its reference is dropped, and the call assumes it is
            // not null at this point.
            _growthCeph.Dispose();
            _growthCeph = null;
			_growthDiapocanvas = null;
            _incisivoInfEntity = null;
            _incisivoSuperiorEntity = null;
            _listVisiblePoints.Clear();
            _mandibulaEntity = null;
            _maxilarEntity = null;
            _molarInfEntity = null;
            _molarSuperiorEntity = null;
            _nasionEntity = null;
            _navigationControl = null;
            _orbitaEntity = null;
            _parentWindow = null;
            _perfilSuperiorEntity = null;
            _porionEntity = null;
            _puntosBlandos.Clear();
            _puntosBlandosPerfilInferior.Clear();
            _puntosBlandosPerfilSuperior.Clear();
            _puntosDentalesIncisivoInferior.Clear();
            _puntosDentalesIncisivoSuperior.Clear();
            _puntosDentalesInferiores.Clear();
            _puntosDentalesMolarInferior.Clear();
            _puntosDentalesMolarSuperior.Clear();
            _puntosDentalesSuperiores.Clear();
            _puntosFosales.Clear();
            _puntosMandibulares.Clear();
            _puntosMaxilares.Clear();
            _puntosOclusales.Clear();
            _puntosRigidos.Clear();
            _puntosSinfisales.Clear();
            _sillaEntity = null;
            _sinfisisEntity = null;
            _sketch = null;
            _sketchVTO1 = null;
            _sketchVTO2 = null;
            _sketchVTO3 = null;
            _sketchVTO4 = null;
            _sketchVTO5 = null;
            _timer=null;
			_vtoCeph = null;
            // _final may never have been created, so its button handler is only unhooked when it
            // exists.
            if (_final != null)
			{
				_final.botonSuperposicion.Click -= botonSuperposicion_Click;
				_final = null;
			}
		}
		#endregion

		#region TransformsAndMorphings
		/// <summary>
		/// Builds a Dg-type transform that uses the position of a point from the lower-incisor list
		/// as its reference. It applies the transform to the whole lower incisor and records it
		/// under VTOValueType.DesplazamientoII.
		/// </summary>
		private void PuntoIIMoving(Entity sender, Point distance)
		{
            // A zero-length drag returns early, so no transform, profile rebuild or morphing runs
            // for a move that changes nothing.
            if (new Vector(distance.X, distance.Y).Length == 0)
                return;

			DistinctivePointEntity puntoII = GetPuntoFromLocalList(_puntosDentalesIncisivoInferior, "63eb8721-4610-463e-b75e-e69b53665df0");
			Transform transform = GetTransform(distance, sender, ShiftType.Dg, puntoII.Position);
			TransformIncisivoInferior(transform, sender);
			UpdateEnumVTO(VTOValueType.DesplazamientoII, transform);
		}

		/// <summary>
		/// Takes its reference point from the VTO cephalometry through GetPuntoByGuid, not from the
		/// local list. It uses the same GUID that TransformIncisivoInferior reads back, and unlike
		/// PuntoIIMoving it does not call UpdateEnumVTO.
		/// </summary>
		private void PuntoAIMoving(Entity sender, Point distance)
		{
            if (new Vector(distance.X, distance.Y).Length == 0)
                return;

            DistinctivePointEntity puntoAI = GetPuntoByGuid("0ea578fa-99dc-45d5-9cc7-b294024283aa",_vtoCeph);
			Transform transform = GetTransform(distance, sender, ShiftType.Dg, puntoAI.Position);
			TransformIncisivoInferior(transform, sender);
		}

        /// <summary>
        /// Uses the two-argument GetTransform, with no shift type or reference point, and records
        /// the result under VTOValueType.DesplazamientoII.
        /// </summary>
        private void PuntoLIMoving(Entity sender, Point distance)
		{
            if (new Vector(distance.X, distance.Y).Length == 0)
                return;

            Transform transform = GetTransform(distance, sender, ShiftType.None, new Point(0, 0));
			TransformIncisivoInferior(transform, sender);
			UpdateEnumVTO(VTOValueType.DesplazamientoII, transform);
		}

		/// <summary>
		/// Moves the lower incisor and its points, then derives the lower soft profile from the
		/// incisor's total displacement. The profile is always rebuilt from the initial points
		/// stored in Treatment.Values, so repeated drags replace the shift rather than adding to
		/// it.
		/// </summary>
		private void TransformIncisivoInferior(Transform transform, Entity sender = null)
		{
			try
			{
                // IsInvariant is held true only while the structure and its points are
                // transformed. It is cleared before Redraw.
                _incisivoInfEntity.IsInvariant = true;
				_incisivoInfEntity.Transform(transform);

				// The entity that raised the move is skipped, so only the other points of the
				// incisor are carried by the transform.
				foreach (DistinctivePointEntity punto in _puntosDentalesIncisivoInferior)
				{
					if (ReferenceEquals(punto, sender))
					{
						continue;
					}
					punto.Position = transform.Transform(punto.Position);
				}
			    _incisivoInfEntity.IsInvariant = false;

                _incisivoInfEntity.Redraw();

				// The displacement is measured against the original incisor position in
				// Treatment.Values, not against the previous drag step. This makes the profile
				// shift depend only on where the tooth ends up.
				Point puntoCHI = GetPuntoFromLocalList(_puntosDentalesIncisivoInferior, "0ea578fa-99dc-45d5-9cc7-b294024283aa").Position;
				Vector diferencias = puntoCHI - (Point)Treatment.Values[VTOValueType.IneciviInfPos];

				GenericLog<Commons.Log>.AddEntry("GetPuntoFromLocalList",103);
				DistinctivePointEntity punto_b_blando = GetPuntoFromLocalList(_puntosBlandosPerfilInferior, "2c837254-13fb-40a1-a5da-42faa7770a4c");

				// If the soft-tissue point is not yet in the local list, it is fetched or created
				// from the treatment's cephalometry, added to the list and hidden. Later moves
				// then find it directly.
				if (punto_b_blando == null)
				{
					GenericLog<Commons.Log>.AddEntry("puntoBBlandoPosition == null",-2);
					DistinctivePointEntity pp = Treatment.Cephalometry.GetPuntoByGuidExistsOrNot("2c837254-13fb-40a1-a5da-42faa7770a4c", _navigationControl);
					_puntosBlandosPerfilInferior.Add(pp);
					punto_b_blando = pp;

					punto_b_blando.IsVisible = false;
				}

				Point puntoBBlandoPosition = punto_b_blando.Position;

				GenericLog<Commons.Log>.AddEntry("GetPuntoFromLocalList",103);
				GenericLog<Commons.Log>.AddEntry("Treatment InicialPointsPerfilInferior First",103);
			    Point positionPorMoverPuntoI = ((List<Point>)Treatment.Values[VTOValueType.DesplazamientoPerfilInferior]).First();
				GenericLog<Commons.Log>.AddEntry("Treatment InicialPointsPerfilInferior First",103);
				// Soft tissue follows two thirds of the incisor's horizontal displacement and none
				// of its vertical one. For example, an incisor moved 3 units in X shifts the
				// profile by 2, and a move of -6 shifts it by -4.
				TranslateTransform tt = new TranslateTransform((diferencias.X * 2) / 3, 0);
				List<Point> newPointsPerfilInferior = new List<Point>();
				GenericLog<Commons.Log>.AddEntry("Treatment InicialPointsPerfilInferior",103);
				List<Point> puntosIniciales = (List<Point>)Treatment.Values[VTOValueType.DesplazamientoPerfilInferior];
				GenericLog<Commons.Log>.AddEntry("Treatment InicialPointsPerfilInferior",103);
				// Walks the initial points three at a time, taking the neighbours at i-1 and i+1
				// around each index. The list is rebuilt in its original order. For 7 points, i =
				// 0 adds 0 and 1, i = 3 adds 2, 3 and 4, and i = 6 (last, since 7 >= 7) adds 5 and
				// 6.
				for (int i = 0; i < puntosIniciales.Count; i += 3)
				{
					bool first = false;
					bool last = false;
					if (i == 0)
					{
						first = true;
					}
					if ( (i + 1) >= puntosIniciales.Count)
					{
						last = true;
					}

					// At the ends the missing neighbour is a placeholder origin. It is never added
					// to the output because the first and last flags skip it.
					Point previous = first ? new Point() : puntosIniciales[i - 1];
					Point actual = puntosIniciales[i];
					Point next = last ? new Point() : puntosIniciales[i + 1];

					// The whole triple is shifted or kept depending only on the middle point. In
					// WPF's downward Y axis, points with smaller Y than the soft-tissue point lie
					// above it and move with the incisor.
					if (actual.Y < puntoBBlandoPosition.Y)
					{
						previous = tt.Transform(previous);
						actual = tt.Transform(actual);
						next = tt.Transform(next);
					}

					if (!first)
					{
						newPointsPerfilInferior.Add(previous);
					}
					newPointsPerfilInferior.Add(actual);
					if (!last)
					{
						newPointsPerfilInferior.Add(next);
					}
				}
				if (puntosIniciales.Count > 0 && puntosIniciales.Count % 3 == 0)
				{
					Point ultimo = puntosIniciales[puntosIniciales.Count - 1];
					newPointsPerfilInferior.Add(ultimo.Y < puntoBBlandoPosition.Y ? tt.Transform(ultimo) : ultimo);
				}
				// The rebuilt list replaces the profile's point collection as a whole instead of
				// editing the existing points.
				_perfilInferiorEntity.PointCollection = new Commons.ScriptCommons.PointCollection(newPointsPerfilInferior);
				GenericLog<Commons.Log>.AddEntry("Treatment DistintivePointsPerfilInferior",103);
			    // Each soft point is reset from its stored initial position, keyed by its taxonomy
			    // GUID string. It is then shifted with the same rule as the profile curve, so the
			    // points stay on the moved curve.
			    Dictionary<string, Point> puntosLocalesIniciales = (Dictionary<string, Point>)Treatment.Values[VTOValueType.PerfilBlandoInferior];
				GenericLog<Commons.Log>.AddEntry("Treatment DistintivePointsPerfilInferior",103);
				// When a point's GUID is missing from the dictionary, the base cephalometry's
				// point with the fixed GUID is fetched, hidden, and added to the stored dictionary
				// under its own GUID, so later moves reuse it.
				foreach (DistinctivePointEntity puntoBlando in _puntosBlandosPerfilInferior)
				{
					if (!puntosLocalesIniciales.ContainsKey(puntoBlando.BoundTaxonomyElement.Guid.ToString()))
					{
						DistinctivePointEntity pp=Treatment.BaseCephalometry.GetPuntoByGuidExistsOrNot("2c837254-13fb-40a1-a5da-42faa7770a4c", _navigationControl);
						pp.IsVisible = false;
						puntosLocalesIniciales.Add(pp.BoundTaxonomyElement.Guid.ToString(),pp.Position);
					}
					Point newPoint = puntosLocalesIniciales[puntoBlando.BoundTaxonomyElement.Guid.ToString()];
					if (newPoint.Y < puntoBBlandoPosition.Y)
					{
						newPoint = tt.Transform(newPoint);
					}
					puntoBlando.Position = newPoint;
				}
                GenericLog<Commons.Log>.AddEntry("Treatment CalculateLinesMorphing",103);
				// Runs after the incisor and soft tissue are both in place, so the morphed lines
				// are computed from the final positions.
				CalculateLinesMorphing();
				GenericLog<Commons.Log>.AddEntry("Treatment CalculateLinesMorphing", 103);
			}
			catch (Exception)
			{
                // Any exception in the steps above ends in this error dialog and is not rethrown.
                // Changes made before the failure stay applied.
                CustomMessage.Show("Error VTO/STO", "Se ha producido un error al mover el incisivo inferior\r\nPuede que el VTO/STO esté dañado, falte algún punto por introducir\r\no los puntos no estén sobre los tejidos blandos.\r\nPuede contactar con Contoso: 900 000 000", MessageBoxButton.OK, CustomMessageType.Error, "", null, true);
			}
		}

		/// <summary>
		/// Mirrors PuntoIIMoving for the upper incisor. It uses a Dg-type transform based on a
		/// point of the upper-incisor list and records it under VTOValueType.DesplazamientoISS.
		/// </summary>
		private void PuntoISMoving(Entity sender, Point distance)
		{
            if (new Vector(distance.X, distance.Y).Length == 0)
                return;

            DistinctivePointEntity puntoIS = GetPuntoFromLocalList(_puntosDentalesIncisivoSuperior, "8a9db6bb-cca9-41c7-8e54-69b48a83bfbd");
			Transform transform = GetTransform(distance, sender, ShiftType.Dg, puntoIS.Position);
			TransformIncisivoSuperior(transform, sender);
			UpdateEnumVTO(VTOValueType.DesplazamientoISS, transform);
		}

		/// <summary>
		/// Uses the two-argument GetTransform, with no shift type or reference point, and records
		/// the result under VTOValueType.DesplazamientoISS.
		/// </summary>
		private void PuntoLSMoving(Entity sender, Point distance)
		{
            if (new Vector(distance.X, distance.Y).Length == 0)
                return;

            Transform transform = GetTransform(distance, sender, ShiftType.None, new Point(0, 0));
			TransformIncisivoSuperior(transform, sender);
			UpdateEnumVTO(VTOValueType.DesplazamientoISS, transform);
		}

		/// <summary>
		/// Builds a Dg-type transform based on a different point of the upper-incisor list. No
		/// value is recorded through UpdateEnumVTO.
		/// </summary>
		private void PuntoASMoving(Entity sender, Point distance)
		{
            if (new Vector(distance.X, distance.Y).Length == 0)
                return;

            DistinctivePointEntity puntoAS = GetPuntoFromLocalList(_puntosDentalesIncisivoSuperior, "52c4ed1d-2772-4a3e-82f3-6f82ebc99586");
			Transform transform = GetTransform(distance, sender, ShiftType.Dg, puntoAS.Position);
			TransformIncisivoSuperior(transform, sender);
		}

		/// <summary>
		/// Follows the same move-and-skip-sender pattern as the lower incisor, but has no exception
		/// handling and no profile rebuild here. The soft tissue is refreshed through
		/// RedrawUpperTissue instead.
		/// </summary>
		private void TransformIncisivoSuperior(Transform transform, Entity sender = null)
		{
			_incisivoSuperiorEntity.IsInvariant = true;
			_incisivoSuperiorEntity.Transform(transform);
			foreach (DistinctivePointEntity punto in _puntosDentalesIncisivoSuperior)
			{
				if (ReferenceEquals(punto, sender))
				{
					continue;
				}
				punto.Position = transform.Transform(punto.Position);
			}
            _incisivoSuperiorEntity.IsInvariant = false;
			_incisivoSuperiorEntity.Redraw();
			// The upper soft tissue is redrawn before CalculateLinesMorphing, so the morphing uses
			// the updated profile.
			RedrawUpperTissue();
			CalculateLinesMorphing();
		}

		/// <summary>
		/// Builds a Dg-type transform based on a point of the upper-molar list. It applies the
		/// transform to the molar without recording it.
		/// </summary>
		private void PuntoAMSMoving(Entity sender, Point distance)
		{
            if (new Vector(distance.X, distance.Y).Length == 0)
                return;

            DistinctivePointEntity puntoAMS = GetPuntoFromLocalList(_puntosDentalesMolarSuperior, "c16d0836-76f3-459f-a72a-3101f9f47205");
			Transform transform = GetTransform(distance, sender, ShiftType.Dg, puntoAMS.Position);
			TransformMolarSuperior(transform, sender);
		}

		/// <summary>
		/// Public, unlike the other handlers. It uses the two-argument GetTransform and records the
		/// move under VTOValueType.DesplazamientoMOS.
		/// </summary>
		public void PuntoDMSMoving(Entity sender, Point distance)
		{
            if (new Vector(distance.X, distance.Y).Length == 0)
                return;

            Transform transform = GetTransform(distance, sender, ShiftType.None, new Point(0, 0));
			TransformMolarSuperior(transform, sender);
			UpdateEnumVTO(VTOValueType.DesplazamientoMOS, transform);
		}

		/// <summary>
		/// Moves only the upper molar structure and its points. No soft tissue is redrawn and no
		/// morphing is recalculated for molar moves.
		/// </summary>
		private void TransformMolarSuperior(Transform transform, Entity sender = null)
		{
			_molarSuperiorEntity.IsInvariant = true;
            _molarSuperiorEntity.Transform(transform);
			foreach (DistinctivePointEntity punto in _puntosDentalesMolarSuperior)
			{
				if (ReferenceEquals(punto, sender))
				{
					continue;
				}
				punto.Position = transform.Transform(punto.Position);
			}
            _molarSuperiorEntity.IsInvariant = false;
            _molarSuperiorEntity.Redraw();
		}

		/// <summary>
		/// Builds a Dg-type transform based on a point of the lower-molar list, then applies it
		/// through TransformMolarInferior without recording it.
		/// </summary>
		private void PuntoAMIMoving(Entity sender, Point distance)
		{
            if (new Vector(distance.X, distance.Y).Length == 0)
                return;

            DistinctivePointEntity puntoAMI = GetPuntoFromLocalList(_puntosDentalesMolarInferior, "be38042a-9c04-43f1-8f45-f86c41772aa8");
			Transform transform = GetTransform(distance, sender, ShiftType.Dg, puntoAMI.Position);
			TransformMolarInferior(transform, sender);
		}

		/// <summary>
		/// Uses the two-argument GetTransform for the lower molar. The move is recorded under
		/// VTOValueType.DesplazamientoIS.
		/// </summary>
		private void PuntoDMIMoving(Entity sender, Point distance)
		{
            if (new Vector(distance.X, distance.Y).Length == 0)
                return;

            Transform transform = GetTransform(distance, sender, ShiftType.None, new Point(0, 0));
			TransformMolarInferior(transform, sender);
			UpdateEnumVTO(VTOValueType.DesplazamientoIS, transform);
		}
		#endregion
	}
}

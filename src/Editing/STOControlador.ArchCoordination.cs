/*
 * Moves cephalometric points together with the tooth, bone and profile entities by WPF transforms
 * as the clinician drags a handle in each surgery stage, and keeps starting positions in
 * Treatment.Values. CoordinationArcades records those snapshots once (Arcadas, PerfilBlandoSup,
 * PerfilBlandoInf, PuntosIniciales, PuntosInicialesInf, Plan2 to Plan4) and drops most of them on
 * reinit so they are taken again. Drag handlers build a transform from the drag distance and pass
 * it to a Transform method, which moves entities and point lists and, for the occlusal-plane move,
 * the stored snapshots too. CoordinationArcades must therefore run before
 * TransformOcclusalPlaneSurgical, which reads those keys and would throw KeyNotFoundException
 * without them. The methods share the entity fields, the point lists, _listVisiblePoints and
 * ReferencesCenters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Zenvidor.Panacea.Gioconda.Commons;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    /// <summary>
    ///     Clase Controlador para el Treatment STO
    /// </summary>
    public sealed partial class STOControlador : TreatmentControlador
    {
        #region Cirugia Segmentos Anteriores

        /// <summary>
        /// Applies one transform to both jaws together: the maxilla, the mandible, the symphysis,
        /// all four tooth entities, every listed point, the lower profile and the stored
        /// lower-profile, Plan and initial-point snapshots. As a result, everything moved here
        /// stays in the same frame.
        /// </summary>
        private void TransformOcclusalPlaneSurgical(GeneralTransform transform, Entity sender)
        {
            _maxilarEntity.Transform(transform);

            Treatment.BreakMandible();

            _mandibulaEntity.TransformWithSeveralPoints(transform, 0);

            // Each tooth entity is marked invariant before its own Transform and stays marked
            // until the points below have moved. Only then is the mark cleared and the entity
            // redrawn, so the redraw sees the final point positions.
            _molarInfEntity.IsInvariant = true;
            _molarInfEntity.Transform(transform);

            _incisivoInfEntity.IsInvariant = true;
            _incisivoInfEntity.Transform(transform);

            _sinfisisEntity.Transform(transform);

            _molarSuperiorEntity.IsInvariant = true;
            _molarSuperiorEntity.Transform(transform);

            _incisivoSuperiorEntity.IsInvariant = true;
            _incisivoSuperiorEntity.Transform(transform);

            // Union drops repeated entries, so a point held by several lists is transformed once
            // rather than once per list.
            foreach (DistinctivePointEntity p in _puntosMaxilares.Union(new[] { Treatment.GetTopMaxillaryPoint() })
                                                                .Union(_puntosDentalesInferiores)
                                                                .Union(_puntosDentalesSuperiores)
                                                                .Union(_puntosBlandosPerfilInferior)
                                                                .Union(_puntosSinfisales)
                                                                .Union(_puntosOclusales)
                                                                .Union(_puntosMaxilares))
            {
                // The dragged point is left out, so the handle that produced the transform is not
                // moved a second time by it.
                if (p == sender)
                    continue;

                p.Position = transform.Transform(p.Position);
            }
            UpdateEnumVTO(VTOValueType.STOIncisivoInf, (Transform)transform);
            UpdateEnumVTO(VTOValueType.STOIncisivoSup, (Transform)transform);
            UpdateEnumVTO(VTOValueType.STOSegmentMolarInf, (Transform)transform);
            UpdateEnumVTO(VTOValueType.STOSegmentMolarSup, (Transform)transform);

            _incisivoSuperiorEntity.IsInvariant = false;
            _incisivoSuperiorEntity.Redraw();

            _molarSuperiorEntity.IsInvariant = false;
            _molarSuperiorEntity.Redraw();

            _incisivoInfEntity.IsInvariant = false;
            _incisivoInfEntity.Redraw();

            _molarInfEntity.IsInvariant = false;
            _molarInfEntity.Redraw();

            _perfilInferiorEntity.Transform(transform);

            // The keys are copied with ToList first because assigning values while enumerating
            // Keys directly throws InvalidOperationException on this framework.
            var pMorfs = (Dictionary<string, System.Windows.Point>)Treatment.Values[STOValueType.PerfilBlandoInf];
            foreach (string key in pMorfs.Keys.ToList())
                pMorfs[key] = transform.Transform(pMorfs[key]);

            // The Plan points are moved with the jaws, so later comparisons against them measure
            // only the changes made after this move.
            Treatment.Values[STOValueType.Plan2] = transform.Transform((System.Windows.Point)Treatment.Values[STOValueType.Plan2]);
            Treatment.Values[STOValueType.Plan3] = transform.Transform((System.Windows.Point)Treatment.Values[STOValueType.Plan3]);
            Treatment.Values[STOValueType.Plan4] = transform.Transform((System.Windows.Point)Treatment.Values[STOValueType.Plan4]);

            // The initial lower-profile points are rebuilt into a new list and stored back rather
            // than edited in place.
            var oldPList = (List<System.Windows.Point>)Treatment.Values[STOValueType.PuntosInicialesInf];
            var newPList = new List<System.Windows.Point>();
            foreach (System.Windows.Point p in oldPList)
                newPList.Add(transform.Transform(p));
            Treatment.Values[STOValueType.PuntosInicialesInf] = newPList;


            // Control values and the upper tissue are refreshed only after all geometry and
            // snapshots have moved.
            _controlSTOFinal.UpdateValuesFromPoints();
            RedrawUpperTissue();
        }

        #endregion

        #region Cirugia de Tejidos Blandos Perfil cara

        /// <summary>
        /// Ignores drags of zero length and otherwise only recomputes the morphing lines. The
        /// sender is not used.
        /// </summary>
        private void aestheticPlaneSurgicalMovingSn(Entity sender, System.Windows.Point distance)
        {
            if (new Vector(distance.X, distance.Y).Length == 0)
                return;

            CalculateLinesMorphing();
        }

        /// <summary>
        /// Compares the current position of one added point with the position stored under another
        /// key in the PerfilBlandoSup snapshot. For example, a stored (100,200) and a current
        /// (104,197) give vct (4,-3). The transform that GetTranslateTransformInvert builds from
        /// that vector is then applied to the maxilla with a null sender. A missing snapshot key
        /// throws KeyNotFoundException, and First throws InvalidOperationException when no point
        /// has the searched GUID.
        /// </summary>
        private void TransformAestheticPlaneSurgical()
        {
            var guidMorfValues = (Dictionary<string, System.Windows.Point>)Treatment.Values[STOValueType.PerfilBlandoSup];

            System.Windows.Point antPnlPunto = guidMorfValues["e42d8fa9-870c-4b3e-b756-1ab060be2299"];
            System.Windows.Point nowPnlPunto = Treatment.Cephalometry.AddedDistinctivePoints.First(distinctivePointEntity =>
                distinctivePointEntity.BoundTaxonomyElement.Guid.ToString() == "0dc0843c-6dc5-4106-8295-79d077793414").Position;

            Vector vct = nowPnlPunto - antPnlPunto;
            TranslateTransform trnsrmToApply = GetTranslateTransformInvert(vct, "e42d8fa9-870c-4b3e-b756-1ab060be2299");

            TransformFullMaxillary(trnsrmToApply, null);
        }

        #endregion

        #region Coordinacion de arcadas

        /// <summary>
        /// Prepares the arch-coordination stage. If the top maxillary point does not exist yet, it
        /// is generated and added, together with another point found by GUID, to _puntosMaxilares.
        /// When an Arcadas snapshot already exists, their positions are added to it. On reinit most
        /// snapshots are removed. Each missing snapshot is then recorded from current positions,
        /// and an existing one is never overwritten, so repeated calls keep the first recorded
        /// values.
        /// </summary>
        private void CoordinationArcades(bool isReinit)
        {
            DistinctivePointEntity puntoEspinaNasalAnt = Treatment.GetTopMaxillaryPoint();

            if (puntoEspinaNasalAnt == null)
            {
                Treatment.GenerateENS(_stoDiapocanvas, _navigationControl);
                // The point is read again after GenerateENS, because the first lookup returned
                // null.
                puntoEspinaNasalAnt = Treatment.GetTopMaxillaryPoint();
                DistinctivePointEntity gonion = GetPuntoByGuid("73e205fa-0a37-4234-8c74-43c2c4f1f08c", Treatment.Cephalometry);
                // The Contains checks keep repeated calls from adding the same point twice.
                if(!_puntosMaxilares.Contains(puntoEspinaNasalAnt))
                {
                    _puntosMaxilares.Add(puntoEspinaNasalAnt);
                }
                if (!_puntosMaxilares.Contains(gonion))
                {
                    _puntosMaxilares.Add(gonion);
                }
                // On reinit this step is skipped because the Arcadas snapshot is removed just
                // below anyway.
                if (!isReinit)
                {
                    if (Treatment.Values.ContainsKey(STOValueType.Arcadas))
                    {
                        var referencesCenters = (Dictionary<string, System.Windows.Point>)Treatment.Values[STOValueType.Arcadas];
                        if(!referencesCenters.ContainsKey("546a9e32-0e9c-4595-93fa-af1dbe68e38f"))
                        {
                            referencesCenters.Add("546a9e32-0e9c-4595-93fa-af1dbe68e38f", puntoEspinaNasalAnt.Position);    
                        }
                        if (!referencesCenters.ContainsKey("73e205fa-0a37-4234-8c74-43c2c4f1f08c"))
                        {
                            referencesCenters.Add("73e205fa-0a37-4234-8c74-43c2c4f1f08c", gonion.Position);    
                        }

                        Treatment.Values[STOValueType.Arcadas] = referencesCenters;    
                    }
                }
                
            }

            // Removing these keys makes the blocks below take the snapshots again from the current
            // positions. PuntosIniciales is not among them and keeps its first value.
            if (isReinit)
            {
                if (Treatment.Values.ContainsKey(STOValueType.Arcadas))
                {
                    Treatment.Values.Remove(STOValueType.Arcadas);
                }
                if (Treatment.Values.ContainsKey(STOValueType.PerfilBlandoSup))
                {
                    Treatment.Values.Remove(STOValueType.PerfilBlandoSup);
                }
                if (Treatment.Values.ContainsKey(STOValueType.PerfilBlandoSup))
                {
                    Treatment.Values.Remove(STOValueType.PerfilBlandoSup);
                }
                if (Treatment.Values.ContainsKey(STOValueType.PerfilBlandoInf))
                {
                    Treatment.Values.Remove(STOValueType.PerfilBlandoInf);
                }
                if(Treatment.Values.ContainsKey(STOValueType.PuntosInicialesInf))
                {
                    Treatment.Values.Remove(STOValueType.PuntosInicialesInf);    
                }
                if(Treatment.Values.ContainsKey(STOValueType.Plan2))
                {
                    Treatment.Values.Remove(STOValueType.Plan2);    
                }
                if(Treatment.Values.ContainsKey(STOValueType.Plan3))
                {
                    Treatment.Values.Remove(STOValueType.Plan3);    
                }
                if(Treatment.Values.ContainsKey(STOValueType.Plan4))
                {
                    Treatment.Values.Remove(STOValueType.Plan4);    
                }
            }

            if (!Treatment.Values.ContainsKey(STOValueType.Arcadas))
            {
                // Se guarda guid-posición de los puntos antes de los desplazamientos para el calculo de la reforma de tejidos blandos sobre el maxilar

                var puntosReferenciaCentro = new Dictionary<string, System.Windows.Point>();
                // Dictionary.Add throws ArgumentException if two added points share a GUID string.
                foreach (DistinctivePointEntity p in Treatment.Cephalometry.AddedDistinctivePoints)
                    puntosReferenciaCentro.Add(p.BoundTaxonomyElement.Guid.ToString(), p.Position);
                Treatment.Values.Add(STOValueType.Arcadas, puntosReferenciaCentro);
            }

            if (!Treatment.Values.ContainsKey(STOValueType.PerfilBlandoSup))
            {
                // Se guarda el guid+posición de los puntos de morfología blanda superior antes de los cambios por el maxilar

                var morfguidsSup = new Dictionary<string, System.Windows.Point>();
                foreach (DistinctivePointEntity p in _puntosBlandosPerfilSuperior)
                    morfguidsSup.Add(p.BoundTaxonomyElement.Guid.ToString(), p.Position);
                Treatment.Values.Add(STOValueType.PerfilBlandoSup, morfguidsSup);
            }

            if (!Treatment.Values.ContainsKey(STOValueType.PerfilBlandoInf))
            {
                // Se guarda el guid+posición de los puntos de morfología blanda inferior antes de los cambios por el maxilar

                var morfguidsInf = new Dictionary<string, System.Windows.Point>();
                foreach (DistinctivePointEntity p in _puntosBlandosPerfilInferior)
                    morfguidsInf.Add(p.BoundTaxonomyElement.Guid.ToString(), p.Position);
                Treatment.Values.Add(STOValueType.PerfilBlandoInf, morfguidsInf);
            }
            // The Plan snapshots are read from the Arcadas dictionary by fixed GUIDs. The indexer
            // throws KeyNotFoundException if a tracing lacks one of them.
            var refCents = (Dictionary<string, System.Windows.Point>)Treatment.Values[STOValueType.Arcadas];

            if (!Treatment.Values.ContainsKey(STOValueType.PuntosIniciales))
            {
                Treatment.Values.Add(STOValueType.PuntosIniciales, _perfilSuperiorEntity.PointCollection.GetPoints);
            }

            if (!Treatment.Values.ContainsKey(STOValueType.PuntosInicialesInf))
            {
                Treatment.Values.Add(STOValueType.PuntosInicialesInf, _perfilInferiorEntity.PointCollection.GetPoints);
            }

            if (!Treatment.Values.ContainsKey(STOValueType.Plan2))
            {
                Treatment.Values.Add(STOValueType.Plan2, refCents["0d16b2ee-df3e-4894-a5e3-5f8a895ed46d"]);
            }
            if (!Treatment.Values.ContainsKey(STOValueType.Plan3))
            {
                Treatment.Values.Add(STOValueType.Plan3, refCents["82a8a24a-dd0c-4b8f-aaf1-c9919fd76827"]);
            }
            if (!Treatment.Values.ContainsKey(STOValueType.Plan4))
            {
                Treatment.Values.Add(STOValueType.Plan4, refCents["cb4ac47d-f0d1-4532-a716-a03b7e435c7e"]);
            }

            // ReferencesCenters maps the top maxillary point's GUID to the position of a different
            // point found by GUID, not to its own position. The entry is added only once.
            if (!ReferencesCenters.ContainsKey(puntoEspinaNasalAnt.BoundTaxonomyElement.Guid.ToString()))
            {
                DistinctivePointEntity contorno = GetPuntoByGuid("52c4ed1d-2772-4a3e-82f3-6f82ebc99586", Treatment.Cephalometry);
                ReferencesCenters.Add(puntoEspinaNasalAnt.BoundTaxonomyElement.Guid.ToString(), contorno.Position);
            }

            // Only in this stage is the point selected, made visible and wired to the drag
            // handler.
            if (_actualStage == StagesSTO.CoordinationArcades)
            {
                puntoEspinaNasalAnt.Select();
                _listVisiblePoints.Add(puntoEspinaNasalAnt);
                puntoEspinaNasalAnt.Moving += coordinationArcadesMoving;
            }
        }

        /// <summary>
        /// Turns a drag of the top maxillary point into a transform that depends on the active
        /// shift type, then moves the whole maxilla with it. Dg rotates about _referenceCenterPoint
        /// by the angle from OnlyRotate; RotateTransform takes degrees and, in WPF's y-down space,
        /// turns clockwise for positive values. H and V pass the drag through OnlyRecta with the
        /// horizontal or vertical reference line. Any other type translates freely, so a drag of
        /// (5,2) gives TranslateTransform(5,2).
        /// </summary>
        private void coordinationArcadesMoving(Entity sender, System.Windows.Point distance)
        {
            if (new Vector(distance.X, distance.Y).Length == 0)
                return;

            Transform trnsrmToApply;
            switch (_controlSTOFinal.ShiftTypeActive)
            {
                case ShiftType.Dg:
                {
                    System.Windows.Point referenceCenter = _referenceCenterPoint.Position;
                    double angle = OnlyRotate(distance, sender, referenceCenter);
                    trnsrmToApply = new RotateTransform(angle, referenceCenter.X, referenceCenter.Y);
                    break;
                }
                case ShiftType.H:
                    Line referenceLineH = GetReferenceLine(true);
                    System.Windows.Point distPointH = OnlyRecta(distance, sender, referenceLineH);
                    trnsrmToApply = new TranslateTransform(distPointH.X, distPointH.Y);
                    break;
                case ShiftType.V:
                    Line referenceLineV = GetReferenceLine(false);
                    System.Windows.Point distPointV = OnlyRecta(distance, sender, referenceLineV);
                    trnsrmToApply = new TranslateTransform(distPointV.X, distPointV.Y);
                    break;
                default:
                    trnsrmToApply = new TranslateTransform(distance.X, distance.Y);
                    break;
            }

            
            TransformCompleteMaxilar(sender, trnsrmToApply);
        }

        /// <summary>
        /// The reference lines come from the STO control, so the H and V constraints follow
        /// whatever line it currently shows.
        /// </summary>
        protected override Line GetReferenceLine(bool isHorizontal)
        {
            return _controlSTOFinal.GetReferenceLine(isHorizontal);
        }

        /// <summary>
        /// Moves only the maxilla, the upper tooth entities, the upper dental and maxillary points
        /// and the upper teeth's stored baselines. Unlike TransformOcclusalPlaneSurgical, it leaves
        /// the mandible, the profiles and the profile snapshots untouched. The sender is skipped,
        /// and the tooth entities are unmarked and redrawn only after all points have moved.
        /// </summary>
        private void TransformCompleteMaxilar(Entity sender, GeneralTransform transform)
        {
            _maxilarEntity.Transform(transform);

            _incisivoSuperiorEntity.IsInvariant = true;
            _molarSuperiorEntity.IsInvariant = true;
            _incisivoSuperiorEntity.Transform(transform);
            _molarSuperiorEntity.Transform(transform);

            foreach (DistinctivePointEntity p in _puntosDentalesMolarSuperior.Union(_puntosDentalesIncisivoSuperior)
                                                                             .Union(_puntosMaxilares))
            {
                if (p == sender)
                    continue;

                p.Position = transform.Transform(p.Position);
            }
            UpdateEnumVTO(VTOValueType.STOIncisivoSup, (Transform)transform);
            UpdateEnumVTO(VTOValueType.STOSegmentMolarSup, (Transform)transform);

            _incisivoSuperiorEntity.IsInvariant = false;
            _molarSuperiorEntity.IsInvariant = false;
            _incisivoSuperiorEntity.Redraw();
            _molarSuperiorEntity.Redraw();
        }

        #endregion

        #region Cirugia de Menton

        /// <summary>
        /// Sets up the chin stage. It turns off rotation in the control, hides the reference center
        /// and fixes it, then finds the point with the given GUID. The first position of that point
        /// is stored in ReferencesCenters, the point is made visible and the drag handler is
        /// attached. If no point matches, no handler is attached.
        /// </summary>
        private void MentonSurgicalChanges()
        {
            DistinctivePointEntity puntoMenton = null;

            _controlSTOFinal.DisableRotation();
            _referenceCenterPoint.IsVisible = false;
            _referenceCenterPoint.IsFix = true;

            foreach (DistinctivePointEntity p in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                // Null entries in the added-point list are skipped.
                if (p == null)
                    continue;

                if (p.BoundTaxonomyElement.Guid.ToString() == "82a8a24a-dd0c-4b8f-aaf1-c9919fd76827")
                {
                    if (!ReferencesCenters.ContainsKey(p.BoundTaxonomyElement.Guid.ToString()))
                    {
                        ReferencesCenters.Add(p.BoundTaxonomyElement.Guid.ToString(), p.Position);
                    }

                    _listVisiblePoints.Add(p);
                    puntoMenton = p;
                }
            }

            if (puntoMenton != null)
                puntoMenton.Moving += mentonSurgicalMoving;
        }

        /// <summary>
        /// Zero-length drags are ignored. Otherwise GetTransform turns the drag into a transform,
        /// which moves the chin region.
        /// </summary>
        private void mentonSurgicalMoving(Entity sender, System.Windows.Point distance)
        {
            if (new Vector(distance.X, distance.Y).Length == 0)
                return;

            Transform trnsrmToApply = GetTransform(distance, sender);

            TransformMenton(trnsrmToApply, sender);
            
            CalculateLinesMorphing();
        }

        /// <summary>
        /// Moves the lower soft-profile and symphysis points, except the sender and three fixed
        /// points, by the transform. It then moves the symphysis entity and redraws the lower
        /// tissue, and finally refreshes the control values and the morphing lines in that order.
        /// BreakSymphysis is called before any point moves.
        /// </summary>
        public void TransformMenton(GeneralTransform transform, Entity sender = null)
        {
            Treatment.BreakSymphysis();

            foreach (DistinctivePointEntity p in _puntosBlandosPerfilInferior.Union(_puntosSinfisales))
            {
                // Points with these three GUIDs keep their positions, so they stay in place while
                // the rest of the chin region moves.
                if (p == sender ||
                    p.BoundTaxonomyElement.Guid.ToString() == "8ac03635-8816-4c57-9dc5-6e8ee5a44e0c" ||
                    p.BoundTaxonomyElement.Guid.ToString() == "b6ceb1e3-9708-4000-bccc-c71a549f52b2" ||
                    p.BoundTaxonomyElement.Guid.ToString() == "9ed7c70d-681f-41ce-9f1d-09a5cc3de2d9")
                    continue;

                p.Position = transform.Transform(p.Position);
            }

            // The symphysis entity is moved after its points, so it is transformed with the points
            // already in their new places.
            _sinfisisEntity.TransformWithSeveralPoints(transform, 1);

            RedrawLowerTissue();
            _controlSTOFinal.UpdateValuesFromPoints();
            CalculateLinesMorphing();
        }

        #endregion

        #region Ajustes

        /// <summary>
        /// Makes two points, picked by GUID, visible. No handler is attached and nothing is moved
        /// here.
        /// </summary>
        private void AutorrotacionMandibular()
        {
            foreach (DistinctivePointEntity p in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                if (p.BoundTaxonomyElement.Guid.ToString() == "965bf0ae-33f9-49e8-908c-76e7dc163216")
                {
                    _listVisiblePoints.Add(p);
                }
                else if (p.BoundTaxonomyElement.Guid.ToString() == "61e20fc1-21d4-40dd-be45-2ef50a27476c")
                {
                    _listVisiblePoints.Add(p);
                }
            }
        }

        #endregion
    }
}

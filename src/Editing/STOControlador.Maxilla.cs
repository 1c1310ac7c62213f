/*
 * Moves jaw segments on a cephalometric tracing and binds the simulation's name text box. The
 * setup methods pick editable landmarks from the cephalometry's added points, store a rotation
 * center for each in ReferencesCenters, make them visible and hook their Moving events. Each
 * Moving handler turns the drag distance into a transform through GetTransform and passes it to a
 * Transform method. That method moves the maxilla outline, the tooth entities and the point lists
 * tied to that segment, then refreshes the final-values control and the morphing lines.
 * RedrawUpperTissue rebuilds the upper soft-tissue profile from how far four hard-tissue landmarks
 * have moved from their stored morphing positions, scaled per point by UpperTissueSTOPercent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
namespace Zenvidor.Panacea.Gioconda.Editing
{
    public sealed partial class STOControlador : TreatmentControlador
    {
        /// <summary>
        /// Locks and hides every structure of the current cephalometry, focuses the name box and
        /// disables the Anterior button. It then binds the box two-way to the Name property of the
        /// treatment argument, so typing writes straight back to it. The structures come from the
        /// Treatment property, while the binding targets the parameter.
        /// </summary>
        private void InsertSTOName(Treatment treatment)
        {
            foreach (StructureEntity structure in Treatment.Cephalometry.GetStructureEntities())
            {
                structure.IsFix = true;
                structure.IsVisible = false;
            }
            _controlName.TextoNombreSTO.Focus();
            EnableButton(ButtonId.Anterior, false);
            Binding mapperSTOName = new Binding
            {
                Path = new PropertyPath(Treatment.NameProperty),
                Source = treatment,
                Mode = BindingMode.TwoWay,
            };
            _controlName.TextoNombreSTO.SetBinding(TextBoxSampled.TextProperty, mapperSTOName);
        }
        /// <summary>
        /// Arriving from the CoordinationArcades stage, it first carries the whole maxilla to the
        /// positions ArcadasCoordinadas kept when that stage was left. In every case it then
        /// registers the three maxillary drag handles and their rotation centers.
        /// </summary>
        private void MaxillarySurgicalChanges()
        {
            if (_previousStage == StagesSTO.CoordinationArcades)
            {
                DistinctivePointEntity mid3 = this.GetPuntoByGuid("546a9e32-0e9c-4595-93fa-af1dbe68e38f", _vtoCeph);
                Dictionary<string, Point> _valuesMorphing = (Dictionary<string, Point>)Treatment.Values[STOValueType.ArcadasCoordinadas];
                Point mid3POS = mid3.Position;
                Point newMid3 = _valuesMorphing["546a9e32-0e9c-4595-93fa-af1dbe68e38f"];
                Point initialAnsPPos = this.GetPuntoByGuid("52c4ed1d-2772-4a3e-82f3-6f82ebc99586", _vtoCeph).Position;
                Point finalANSPos = _valuesMorphing["52c4ed1d-2772-4a3e-82f3-6f82ebc99586"];
                // The angle compares the vector from point 52c4... to point 546a... before and
                // after morphing. AngleBetween returns signed degrees, so a before vector of
                // (10,0) and an after vector of (0,10) give 90.
                Vector newposTransform = newMid3 - finalANSPos;
                Vector origenalPostTransform = mid3POS - initialAnsPPos;
                double ang = Vector.AngleBetween(origenalPostTransform, newposTransform);

                // The translation puts 546a... on its morphed spot, and the rotation then pivots
                // about that same spot. Because a TransformGroup applies its children in order,
                // that point stays put while the rest of the maxilla turns by ang.
                TranslateTransform translatePoint = new TranslateTransform(newMid3.X - mid3POS.X, newMid3.Y - mid3POS.Y);
                RotateTransform rotatepoint = new RotateTransform(ang, newMid3.X, newMid3.Y);

                TransformGroup group = new TransformGroup();
                group.Children.Add(translatePoint);
                group.Children.Add(rotatepoint);
                TransformCompleteMaxilar(null, group);
                mid3.Position = newMid3;
            }
            DistinctivePointEntity editSuperior = null;
            DistinctivePointEntity upperArcPoint = null;
            DistinctivePointEntity posteriorPoint = null;
            // This point's current position becomes the rotation center for all three maxillary
            // handles.
            var anspoint = this.GetPuntoByGuid("0ea578fa-99dc-45d5-9cc7-b294024283aa", Treatment.Cephalometry);
            foreach (DistinctivePointEntity entity in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                switch (entity.BoundTaxonomyElement.Guid.ToString())
                {
                    case "5531c3ad-5cfc-4886-9233-0458fc6b5c44"://LineOfReferenceForward_Grid
                        // The ContainsKey guard keeps the center stored on the first entry into
                        // this stage. Dictionary.Add would throw on a duplicate key.
                        if (!(this.ReferencesCenters.ContainsKey(entity.BoundTaxonomyElement.Guid.ToString())))
                            this.ReferencesCenters.Add(entity.BoundTaxonomyElement.Guid.ToString(), anspoint.Position);

                        _listVisiblePoints.Add(entity);
                        editSuperior = entity;
                        break;
                    case "0dc0843c-6dc5-4106-8295-79d077793414":
                        if (!(this.ReferencesCenters.ContainsKey(entity.BoundTaxonomyElement.Guid.ToString())))
                            this.ReferencesCenters.Add(entity.BoundTaxonomyElement.Guid.ToString(), anspoint.Position);

                        _listVisiblePoints.Add(entity);
                        posteriorPoint = entity;
                        break;
                    case "546a9e32-0e9c-4595-93fa-af1dbe68e38f"://Incision Superior
                        if (!(this.ReferencesCenters.ContainsKey(entity.BoundTaxonomyElement.Guid.ToString())))
                            this.ReferencesCenters.Add(entity.BoundTaxonomyElement.Guid.ToString(), anspoint.Position);

                        _listVisiblePoints.Add(entity);
                        upperArcPoint = entity;
                        break;
                }
            }

            // The shared reference-center marker is hidden and locked while the surgical handles
            // are in use.
            this._referenceCenterPoint.IsVisible = false;
            this._referenceCenterPoint.IsFix = true;

            // Handle to handler mapping: 0dc0... drives the fore segment, 5531... drives the back
            // segment and 546a... moves the whole maxilla.
            if (posteriorPoint != null)
                posteriorPoint.Moving += maxillarySurgeryForeANSMoving;
            if (editSuperior != null)
                editSuperior.Moving += maxillarySurgeryBackPNSMoving;
            if (upperArcPoint != null)
                upperArcPoint.Moving += maxillarySurgeryFullENSMoving;
        }
        private void maxillarySurgeryFullENSMoving(Entity sender, Point distance)
        {
            // A zero-length drag is ignored, so no transform is built or applied.
            if (new Vector(distance.X, distance.Y).Length == 0)
                return;
            Transform transform = GetTransform(distance, sender);
            TransformFullMaxillary(transform, sender);
            this.CalculateLinesMorphing();
        }
        /// <summary>
        /// Applies one transform to the entire upper jaw, including the outline, both upper tooth
        /// entities and every upper dental, maxillary, top-maxillary and occlusal point. The tooth
        /// entities are flagged IsInvariant while they are transformed and are redrawn only after
        /// the flag is cleared.
        /// </summary>
        public void TransformFullMaxillary(GeneralTransform transform, Entity sender = null)
        {
            this._maxilarEntity.Transform(transform);
            this._molarSuperiorEntity.IsInvariant = true;
            this._molarSuperiorEntity.Transform(transform);
            this._incisivoSuperiorEntity.IsInvariant = true;
            this._incisivoSuperiorEntity.Transform(transform);
            // Union yields each entity only once, so a point that appears in several lists is not
            // transformed twice.
            foreach (DistinctivePointEntity entity in this._puntosDentalesSuperiores.Union(this._puntosMaxilares).Union(new[] { this.Treatment.GetTopMaxillaryPoint() }).Union(this._puntosOclusales))
            {
                // The dragged point is skipped, so its position is left to the drag itself.
                if (entity == sender)
                    continue;
                entity.Position = transform.Transform(entity.Position);
            }
            this.UpdateEnumVTO(VTOValueType.STOIncisivoSup, (Transform)transform);
            this.UpdateEnumVTO(VTOValueType.STOSegmentMolarSup, (Transform)transform);
            this._incisivoSuperiorEntity.IsInvariant = false;
            this._incisivoSuperiorEntity.Redraw();
            this._molarSuperiorEntity.IsInvariant = false;
            this._molarSuperiorEntity.Redraw();

            // The soft tissue is recomputed last because RedrawUpperTissue reads the hard-tissue
            // points' current positions.
            this.RedrawUpperTissue();
            this._controlSTOFinal.UpdateValuesFromPoints();
            this.CalculateLinesMorphing();
        }
        /// <summary>
        /// Registers the single mandible handle cb4a... and its rotation center. The center is
        /// taken from the mandible outline when it has several point collections, otherwise from
        /// GetCutPointMandible.
        /// </summary>
        private void MandibleSurgicalChanges()
        {
            DistinctivePointEntity downArcPoint = null;
            foreach (DistinctivePointEntity entity in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                switch (entity.BoundTaxonomyElement.Guid.ToString())
                {
                    case "cb4ac47d-f0d1-4532-a716-a03b7e435c7e"://Editable centroid 
                        _listVisiblePoints.Add(entity);
                        downArcPoint = entity;
                        break;
                }
            }

            this._referenceCenterPoint.IsVisible = false;
            this._referenceCenterPoint.IsFix = true;
            if (downArcPoint == null)
                return;
            Commons.ScriptCommons.PointCollection mandibule;
            // mid is only passed by ref to GetCutPointMandible; its value afterwards is not used
            // here.
            Point mid = new Point();
            if (_mandibulaEntity.IsServeralPointAssigned)
            {
                // The center is the fourth-from-last point of the first collection, so with 20
                // points it is index 16.
                mandibule = this._mandibulaEntity.SeveralPointCollection[0];
                if (!(this.ReferencesCenters.ContainsKey(downArcPoint.BoundTaxonomyElement.Guid.ToString())))
                    this.ReferencesCenters.Add(downArcPoint.BoundTaxonomyElement.Guid.ToString(), mandibule[mandibule.Count - 4]);
            }
            else
            {
                if (!(this.ReferencesCenters.ContainsKey(downArcPoint.BoundTaxonomyElement.Guid.ToString())))
                    this.ReferencesCenters.Add(downArcPoint.BoundTaxonomyElement.Guid.ToString(), this.Treatment.GetCutPointMandible(out mid));
            }
            if (downArcPoint != null)
                downArcPoint.Moving += mandibleSurgicalMEMoving;
        }
        private void maxillarySurgeryBackPNSMoving(Entity sender, Point distance)
        {
            if (new Vector(distance.X, distance.Y).Length == 0)
                return;
            Transform transform = GetTransform(distance, sender);
            TransformBackMaxillary(transform, sender);
            this.CalculateLinesMorphing();
        }
        /// <summary>
        /// BreakMaxillary is called first, and the outline is then transformed with segment index
        /// 1. After that, the upper molar and its points, the occlusal points except 5aa6..., and
        /// three maxillary landmarks follow the same transform.
        /// </summary>
        internal void TransformBackMaxillary(GeneralTransform transform, Entity sender = null)
        {
            this.Treatment.BreakMaxillary(this.NavigationControl);
            this._maxilarEntity.TransformWithSeveralPoints(transform, 1);
            this._molarSuperiorEntity.IsInvariant = true;
            this._molarSuperiorEntity.Transform(transform);


            foreach (DistinctivePointEntity entity in this._puntosDentalesMolarSuperior)
            {
                entity.Position = transform.Transform(entity.Position);
            }
            this.UpdateEnumVTO(VTOValueType.STOSegmentMolarSup, (Transform)transform);
            this._molarSuperiorEntity.IsInvariant = false;
            this._molarSuperiorEntity.Redraw();
            foreach (DistinctivePointEntity entity in this._puntosOclusales)
            {
                // This occlusal point is left in place when the back segment moves.
                if (entity.BoundTaxonomyElement.Guid.ToString() == "5aa67046-e37e-4a77-ab75-7a7fa9bc3fba")
                    continue;
                entity.Position = transform.Transform(entity.Position);
            }
            // Only these three maxillary landmarks move with the back segment; the dragged handle
            // is skipped.
            foreach (DistinctivePointEntity entity in this._puntosMaxilares.Where(e => (e.BoundTaxonomyElement.Guid.ToString() == "5531c3ad-5cfc-4886-9233-0458fc6b5c44" ||
                                                                                        e.BoundTaxonomyElement.Guid.ToString() == "73e205fa-0a37-4234-8c74-43c2c4f1f08c" ||
                                                                                        e.BoundTaxonomyElement.Guid.ToString() == "f2c85ee1-3eac-465a-9c05-51c3a1bb7e14")))
            {
                if (sender == entity)
                    continue;
                entity.Position = transform.Transform(entity.Position);
            }
            // Unlike the fore and full-maxilla paths, this path does not redraw the upper soft
            // tissue.
            this._controlSTOFinal.UpdateValuesFromPoints();
            this.CalculateLinesMorphing();
        }
        private void maxillarySurgeryForeANSMoving(Entity sender, Point distance)
        {
            if (new Vector(distance.X, distance.Y).Length == 0)
                return;
            Transform transform = GetTransform(distance, sender);
            TransformForeMaxillary(transform, sender);
            this.CalculateLinesMorphing();
        }
        /// <summary>
        /// Mirrors TransformBackMaxillary for the front segment. It uses outline index 0, the upper
        /// incisor with its dental points and four maxillary landmarks, then redraws the upper soft
        /// tissue.
        /// </summary>
        internal void TransformForeMaxillary(GeneralTransform transform, Entity sender = null)
        {
            this.Treatment.BreakMaxillary(this.NavigationControl);
            this._maxilarEntity.TransformWithSeveralPoints(transform, 0);
            this._incisivoSuperiorEntity.IsInvariant = true;
            this._incisivoSuperiorEntity.Transform(transform);


            foreach (DistinctivePointEntity entity in this._puntosDentalesIncisivoSuperior)
            {
                entity.Position = transform.Transform(entity.Position);
            }
            this.UpdateEnumVTO(VTOValueType.STOIncisivoSup, (Transform)transform);
            this._incisivoSuperiorEntity.IsInvariant = false;
            this._incisivoSuperiorEntity.Redraw();
            foreach (DistinctivePointEntity entity in this._puntosMaxilares.Where(
                        e => (e.BoundTaxonomyElement.Guid.ToString() == "0dc0843c-6dc5-4106-8295-79d077793414" ||
                               e.BoundTaxonomyElement.Guid.ToString() == "546a9e32-0e9c-4595-93fa-af1dbe68e38f" ||
                               e.BoundTaxonomyElement.Guid.ToString() == "c67c271c-891e-4d19-bb50-21643d138ea6" ||
                               e.BoundTaxonomyElement.Guid.ToString() == "0cd24dde-9291-4674-9e6a-a5001548ed56")))
            {
                if (sender == entity)
                    continue;
                entity.Position = transform.Transform(entity.Position);
            }
            this.RedrawUpperTissue();
            this._controlSTOFinal.UpdateValuesFromPoints();
            this.CalculateLinesMorphing();
        }
        private void RedrawUpperTissue()
        {
            Dictionary<string, Point> valuesMorphin = (Dictionary<string, Point>)Treatment.Values[STOValueType.PerfilBlandoSup];
            Dictionary<string, Point> values = (Dictionary<string, Point>)Treatment.Values[STOValueType.Arcadas];
            // A soft-tissue key missing from PerfilBlandoSup falls back to (0,0).
            Point aProsterizor = valuesMorphin.ContainsKey("e42d8fa9-870c-4b3e-b756-1ab060be2299") ? valuesMorphin["e42d8fa9-870c-4b3e-b756-1ab060be2299"] : new Point();//Point a PROST SUP
            Point ptosterizor = valuesMorphin.ContainsKey("5545de42-8ae3-4535-9c63-d1bd411fd558") ? valuesMorphin["5545de42-8ae3-4535-9c63-d1bd411fd558"] : new Point();//Point PT PROST SUP
            Point aRJScontinuoInferior = valuesMorphin.ContainsKey("83f20595-2300-4804-9d95-a633624664b5") ? valuesMorphin["83f20595-2300-4804-9d95-a633624664b5"] : new Point();//Reborde nazonasial
            Point pmeninges = valuesMorphin.ContainsKey("c1d86745-13c0-4f94-8b52-2949d2a2be42") ? valuesMorphin["c1d86745-13c0-4f94-8b52-2949d2a2be42"] : new Point();//Punto meninges
            // These four keys are read without a check, so they must be present in Arcadas.
            Point ansSTD = values["0dc0843c-6dc5-4106-8295-79d077793414"];
            Point ansSTDTranslate = new Point();
            Point ptSTD = values["c67c271c-891e-4d19-bb50-21643d138ea6"];
            Point ptSTDTranslate = new Point();
            Point isSTD = values["9cb37e17-e0b8-41b5-a766-1496b1e8efd7"];
            Point isSTDTranslate = new Point();
            Point peSTD = values["52c4ed1d-2772-4a3e-82f3-6f82ebc99586"];
            Point peSTDTranslate = new Point();

            // Reads the current positions of the same four landmarks. If one is absent, its value
            // stays (0,0) and its displacement becomes the negated stored position.
            foreach (DistinctivePointEntity stview in this.Treatment.Cephalometry.AddedDistinctivePoints)
            {
                switch (stview.BoundTaxonomyElement.Guid.ToString())
                {
                    case "0dc0843c-6dc5-4106-8295-79d077793414"://ANS
                        ansSTDTranslate = stview.Position;
                        break;
                    case "c67c271c-891e-4d19-bb50-21643d138ea6": //PT
                        ptSTDTranslate = stview.Position;
                        break;
                    case "9cb37e17-e0b8-41b5-a766-1496b1e8efd7"://IS_SuperiorIncisor_7 Edge
                        isSTDTranslate = stview.Position;
                        break;
                    case "52c4ed1d-2772-4a3e-82f3-6f82ebc99586"://PE
                        peSTDTranslate = stview.Position;
                        break;
                }
            }
            // Displacement is the current position minus the morphed position. For example, ANS
            // stored at (100,50) and now at (104,48) gives (4,-2).
            Vector dinstaceANS = ansSTDTranslate - ansSTD;
            Vector distancePT = ptSTDTranslate - ptSTD;
            Vector distanceIS = isSTDTranslate - isSTD;
            Vector distancePE = peSTDTranslate - peSTD;

            // Both posterior soft points follow the ANS displacement, each with its own
            // percentages. 83f2... follows PT, c1d8... follows IS and d0f5... follows PE.
            TranslateTransform translateTransformPRosterior = GetTranslateTransform(dinstaceANS, "e42d8fa9-870c-4b3e-b756-1ab060be2299");
            TranslateTransform translateTransformPTOsterior = GetTranslateTransform(dinstaceANS, "5545de42-8ae3-4535-9c63-d1bd411fd558");
            TranslateTransform translateTransformNaso = GetTranslateTransform(distancePT, "83f20595-2300-4804-9d95-a633624664b5");
            TranslateTransform translateTransformTertearl = GetTranslateTransform(distanceIS, "c1d86745-13c0-4f94-8b52-2949d2a2be42");
            TranslateTransform translateTransformMeninges = GetTranslateTransform(distancePE, "d0f5b8bb-93d5-475e-be7f-5e8610cde7cd");

            // A missing key also yields (0,0), in which case the position comes from
            // GetPuntoABlandoPostion. A real point at the origin takes the same path.
            if (aRJScontinuoInferior == default(Point))
                aRJScontinuoInferior = GetPuntoABlandoPostion("83f20595-2300-4804-9d95-a633624664b5", Treatment.Cephalometry);

            var dics = (List<Point>)Treatment.Values[STOValueType.PuntosIniciales];
            // Each pair links a Y value, offset a few units from a soft-tissue point, with the
            // translation derived for that region of the profile.
            var defects = new List<KeyValuePair<double, Transform>>()
            {
                new KeyValuePair<double, Transform>(pmeninges.Y-2, translateTransformMeninges),
                new KeyValuePair<double, Transform>(aRJScontinuoInferior.Y+2, translateTransformTertearl),
                new KeyValuePair<double, Transform>(ptosterizor.Y+2, translateTransformNaso),
                new KeyValuePair<double, Transform>(aProsterizor.Y-2, translateTransformPTOsterior),
                new KeyValuePair<double, Transform>(aProsterizor.Y-10, translateTransformPRosterior),
            };
            // The pretreatment upper-tissue points are run through the region transforms to
            // produce the new profile polyline.
            var ts = Transform(dics, defects, true, false);
            foreach (DistinctivePointEntity entity in this._puntosBlandosPerfilSuperior)
            {
                // Every upper-profile point needs a PerfilBlandoSup entry, or the indexer throws
                // KeyNotFoundException.
                Point postMorphing = valuesMorphin[entity.BoundTaxonomyElement.Guid.ToString()];
                Transform trans = null;
                // The transform is chosen for the point's morphed position and applied to that
                // position rather than the current one. Repeated redraws therefore do not
                // accumulate.
                GetTransform(defects, postMorphing, ref trans, true);
                entity.Position = trans.Transform(postMorphing);
            }
            // The profile gets a new collection on each redraw instead of editing the old one in
            // place.
            _perfilSuperiorEntity.PointCollection = new Commons.ScriptCommons.PointCollection(ts);
        }
        /// <summary>
        /// Scales a displacement per axis and per direction using the point's four-entry percent
        /// array. Index 0 is used for x ≤ 0, 2 for x &gt; 0, 1 for y ≤ 0 and 3 for y &gt; 0. With
        /// percents [0.5, 0.6, 0.7, 0.8], a displacement of (4,-2) gives tx = 0.7·4 = 2.8 and ty =
        /// 0.6·-2 = -1.2.
        /// </summary>
        private TranslateTransform GetTranslateTransform(Vector distanceANS, string pointGuid)
        {
            var tx = 0.0;
            var ty = 0.0;
            int tindex = 0;
            if (distanceANS.X > 0.0)
                tindex = 2;
            tx = this.UpperTissueSTOPercent[pointGuid][tindex] * distanceANS.X;
            tindex = 1;
            if (distanceANS.Y > 0.0)
                tindex = 3;
            ty = this.UpperTissueSTOPercent[pointGuid][tindex] * distanceANS.Y;
            return new TranslateTransform(tx, ty);
        }
        /// <summary>
        /// Uses the same index choice as GetTranslateTransform but divides instead of multiplying.
        /// Since scaling by a positive percent keeps the sign, it reverses that method, turning
        /// (2.8,-1.2) back into (4,-2). A zero percent gives an infinite or NaN component, as
        /// double division does.
        /// </summary>
        private TranslateTransform GetTranslateTransformInvert(Vector distanceANS, string pointGuid)
        {
            var tx = 0.0;
            var ty = 0.0;
            int tindex = 0;
            if (distanceANS.X > 0.0)
                tindex = 2;
            tx = distanceANS.X / this.UpperTissueSTOPercent[pointGuid][tindex];
            tindex = 1;
            if (distanceANS.Y > 0.0)
                tindex = 3;
            ty = distanceANS.Y / this.UpperTissueSTOPercent[pointGuid][tindex];
            return new TranslateTransform(tx, ty);
        }

    }
}

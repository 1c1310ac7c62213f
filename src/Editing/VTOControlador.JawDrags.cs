/*
 * Applies a drag of a jaw or tooth landmark to the simulated tracing. The landmark move handlers
 * build a transform from the drag distance, and the TransformMolarInferior, TransformMaxilar and
 * TransformMandible methods apply it to that group's outlines and points. Each ends with
 * CalculateLinesMorphing. The maxillary path rebuilds outlines and points from the stored original
 * values in Treatment.Values. The mandibular path transforms current positions, so repeated calls
 * compound. The fallback lookups find missing soft-tissue points by intersecting a horizontal line
 * with a stored profile, and PushDoAction records the previous parameters as an undoable step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows;

using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using static Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.Draw;
using Zenvidor.Panacea.Gioconda.Editing.AuxClasses;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using PointCollection = Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.PointCollection;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    public partial class VTOControlador : TreatmentControlador
    {
        /// <summary>
        /// Moves the lower molar outline and its dental points by one transform. The sender is
        /// skipped because the drag has already placed it, and transforming it again would move it
        /// twice. The molar entity is redrawn only after all points have moved.
        /// </summary>
        private void TransformMolarInferior(Transform transform, Entity sender = null)
        {
            // The flag is raised around the outline transform and lowered before Redraw, so the
            // redraw happens once, after the points are in place.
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
            CalculateLinesMorphing();
        }

        /// <summary>
        /// Handles a drag of point A. A zero-length drag returns before any transform or value
        /// update, so a click without movement changes nothing.
        /// </summary>
        private void PuntoAMoving(Entity sender, Point distance)
        {
            if (new Vector(distance.X, distance.Y).Length == 0)
                return;

            Transform tr = GetTransform(distance, sender, ShiftType.None, new Point(0, 0));
            TransformMaxilar(tr, sender);           
            UpdateEnumVTO(VTOValueType.DesplazamientoA, null, null, null);
        }

        /// <summary>
        /// Rebuilds the maxillary outline and points from the original values stored under
        /// ContornoMaxilar, rather than from their current positions. Every drag therefore yields
        /// absolute positions and does not accumulate error.
        /// </summary>
        private void TransformMaxilar(Transform transform, Entity sender = null)
        {
            Point sella = GetPuntoFromLocalList(_puntosMaxilares, "0dc0843c-6dc5-4106-8295-79d077793414").Position;
            DistinctivePointEntity pointA = GetPuntoFromLocalList(_puntosMaxilares, "c67c271c-891e-4d19-bb50-21643d138ea6");
            var vals = (Dictionary<string, Point>)Treatment.Values[VTOValueType.ContornoMaxilar];
            Point AGuid = vals["c67c271c-891e-4d19-bb50-21643d138ea6"];

            // When A itself is dragged it has already moved. Only another sender needs A moved by
            // the transform.
            if (sender != pointA)
                pointA.Transform(transform);

            // calculo la traslacion de A, para trasladar el resto de los puntos del tejido.
            Vector ATrans = pointA.Position - AGuid;
            // The keys are Y coordinates. The first entry, just below the sella Y, carries A's
            // translation. The double.MaxValue entry is an identity catch-all, and the same list
            // drives both the outline and the points.
            var transforms = new List<KeyValuePair<double, Transform>>() 
            { new KeyValuePair<double,Transform>(sella.Y + 2, new TranslateTransform(ATrans.X, ATrans.Y)), 
                new KeyValuePair<double,Transform>(double.MaxValue,new TranslateTransform()) };

            List<Point> rectapoints = Transform(Treatment.Values[VTOValueType.DesplazamientoMaxilarSuperior] as List<Point>, transforms.ToList(), true, true);
            _maxilarEntity.PointCollection = new PointCollection(rectapoints);

            // The sender, point A and the point with the other skipped GUID are left alone,
            // because they are already placed. Every other point must have an entry in vals, or
            // the indexer throws KeyNotFoundException.
            foreach (DistinctivePointEntity p in _puntosMaxilares)
            {
                if (p == sender || p.BoundTaxonomyElement.Guid.ToString() == "5531c3ad-5cfc-4886-9233-0458fc6b5c44" || p.BoundTaxonomyElement.Guid.ToString() == "c67c271c-891e-4d19-bb50-21643d138ea6")
                    continue;

                Point onecephP = vals[p.BoundTaxonomyElement.Guid.ToString()];
                Transform t = null;
                GetTransform(transforms, onecephP, ref t, true);

                p.Position = t.Transform(onecephP);
            }

            RedrawUpperTissue();

            CalculateLinesMorphing();
        }

        /// <summary>
        /// Redraws the upper soft-tissue profile from its stored original points, using three
        /// Y-keyed transforms built from the current hard-tissue landmarks.
        /// </summary>
        private void RedrawUpperTissue()
        {
            Point aInicial = (Point)Treatment.Values[VTOValueType.A];
            DistinctivePointEntity pointA = GetPuntoFromLocalList(_puntosMaxilares, "c67c271c-891e-4d19-bb50-21643d138ea6");

            // DistanciaV is refreshed from the A stored at the growth step and the current A before
            // it is read back as the base shift, so the profile follows the latest A.
            UpdateVector(VTOValueType.DistanciaV, aInicial, pointA);

            
            var vals = (Dictionary<string, Point>)Treatment.Values[VTOValueType.ContornoPorfilSuperior];
            Vector baseShiftvec = (Vector)Treatment.Values[VTOValueType.DistanciaV];
            Point NBlandPos;

            // Each soft-tissue anchor falls back to a hard-tissue point when its stored value is
            // missing. The GUID used for this fallback is the same one TransformMaxilar reads as
            // sella.
            if (vals.ContainsKey("5545de42-8ae3-4535-9c63-d1bd411fd558"))
                NBlandPos = vals["5545de42-8ae3-4535-9c63-d1bd411fd558"];
            else
                NBlandPos = GetPuntoFromLocalList(_puntosMaxilares, "0dc0843c-6dc5-4106-8295-79d077793414").Position;

            Point SBlandPos;;

            if (vals.ContainsKey("c1d86745-13c0-4f94-8b52-2949d2a2be42"))
                SBlandPos = vals["c1d86745-13c0-4f94-8b52-2949d2a2be42"];
            else
                SBlandPos = GetPuntoFromLocalList(_puntosDentalesIncisivoSuperior, "9cb37e17-e0b8-41b5-a766-1496b1e8efd7").Position;

            // hallo la longitud del incivisvo: 
            var incPos = GetPuntoFromLocalList(_puntosDentalesIncisivoSuperior, "52c4ed1d-2772-4a3e-82f3-6f82ebc99586");
            // Horizontal incisor length: the current incisor point X minus its stored X. For
            // example, 120 - 105 = 15.
            double LenInci = incPos.Position.X - ((Point)Treatment.Values[VTOValueType.IneciviSupPos]).X;

            Point APos = GetPuntoFromLocalList(_puntosMaxilares, "c67c271c-891e-4d19-bb50-21643d138ea6").Position;
            Point LAPos;
            if (vals.ContainsKey("83f20595-2300-4804-9d95-a633624664b5"))
            {
                LAPos = vals["83f20595-2300-4804-9d95-a633624664b5"];
            }
            else
                LAPos = APos;

            Point PalatinaPos;

            PalatinaPos = (Treatment.Values[VTOValueType.DesplazamientoPerfilSuperior] as List<Point>).Last();
            Vector maxidist = APos - PalatinaPos;
            Vector newdist = APos - (new Point(PalatinaPos.X + LenInci, PalatinaPos.Y));
            double angle = Vector.AngleBetween(maxidist, newdist);
            // Two thirds of the incisor length becomes a horizontal shift. With a length of 15,
            // the region keyed by SBlandPos moves 10 units to the right.
            TranslateTransform t = new TranslateTransform((LenInci*2)/3, 0);


            TranslateTransform vt = new TranslateTransform(baseShiftvec.X, baseShiftvec.Y);
            TransformGroup compTransform = new TransformGroup();
            compTransform.Children.Add(vt);

            // The keys run from the lowest-keyed region to the highest. The region near SBlandPos
            // gets the incisor shift, the one up to LAPos gets the group holding the base shift,
            // and the one up to NBlandPos gets the base shift alone.
            var shiftPerfil = new List<KeyValuePair<double, Transform>>() 
            {   new KeyValuePair<double, Transform>(SBlandPos.Y - 2, t),
                new KeyValuePair<double, Transform>(LAPos.Y + 2, compTransform),
                new KeyValuePair<double, Transform>(NBlandPos.Y + 2, vt)
            };

            var rectapoints = Transform((List<Point>)Treatment.Values[VTOValueType.DesplazamientoPerfilSuperior], shiftPerfil, true, false);
            _perfilSuperiorEntity.PointCollection = new PointCollection(rectapoints);

            // The flag is set before the soft-tissue points are repositioned below.
            Entity.CalculateDependants = true;

            // Each point is placed by applying the matching shift to its stored original position.
            // Every point in the list must have a key in vals.
            foreach (var p in _puntosBlandosPerfilSuperior)
            {
                Point pposition = vals[p.BoundTaxonomyElement.Guid.ToString()];
                Transform tr = null;
                GetTransform(shiftPerfil, pposition, ref tr, true);

                p.Position = tr.Transform(pposition);
            }
            
        }

        /// <summary>
        /// Handles a drag of the point looked up by this GUID. A zero-length drag returns early, as
        /// in the other handlers.
        /// </summary>
        private void PuntoGNMoving(Entity sender, Point distance)
        {
            if (new Vector(distance.X, distance.Y).Length == 0)
                return;

            DistinctivePointEntity gndp = GetPuntoFromLocalList(_puntosMandibulares, "2bf6ed59-c499-404f-bca7-7095572194b6");

            // Unlike the A and DC handlers, this passes ShiftType.Dg and the point's own current
            // position as the reference, instead of ShiftType.None and the origin.
            Transform tr = GetTransform(distance, sender, ShiftType.Dg, gndp.Position);
            TransformMandible(tr, sender);

            UpdateEnumVTO(VTOValueType.eitBdelplandientouceroMax, tr, null, null);           
        }

        private void PuntoDCMoving(Entity sender, Point distance)
        {
            if (new Vector(distance.X, distance.Y).Length == 0)
                return;

            Transform tr = GetTransform(distance, sender, ShiftType.None, new Point(0, 0));
            TransformMandible(tr, sender);
         
            UpdateEnumVTO(VTOValueType.DesplazamientoD, null, null, null);
        }

        /// <summary>
        /// Applies one transform to every mandibular outline, point and control point, then records
        /// it against each affected VTO value. Positions are transformed where they stand, so the
        /// transform must describe only this step's movement.
        /// </summary>
        private void TransformMandible(Transform transform, Entity sender = null)
        {
            DistinctivePointEntity pmnp = GetPuntoByGuid("39738df7-2189-4283-be3b-56dfcccb3845", _vtoCeph);

            // Union drops entries that compare equal, so a point listed in two groups is
            // transformed once.
            foreach (var p in _puntosMandibulares.Union(_puntosDentalesInferiores).Union(_puntosBlandosPerfilInferior))
            {
                if (p == sender)
                    continue;

                Point tempP = p.Position;
                tempP = transform.Transform(tempP);
                p.Position = tempP;
            }

            Dictionary<string, Point> tempPoints = new Dictionary<string, Point>();
            var mol = _molarInfEntity;
            // The control points are copied into a new dictionary and then reassigned. Writing to
            // the dictionary while enumerating it would throw InvalidOperationException, and the
            // reassignment goes through the entity's setter.
            foreach (var kp in mol.ControlPoints)
            {
                Point temp = kp.Value;
                temp = transform.Transform(temp);
                tempPoints.Add(kp.Key, temp);
            }
            mol.ControlPoints = tempPoints;
            mol.Redraw();

            tempPoints = new Dictionary<string, Point>();
            var li = _incisivoInfEntity;
            foreach (var kp in li.ControlPoints)
            {
                Point temp = kp.Value;
                temp = transform.Transform(temp);
                tempPoints.Add(kp.Key, temp);
            }
            li.ControlPoints = tempPoints;
            li.Redraw();


            // Each outline is rebuilt as a new PointCollection and assigned, rather than edited in
            // place.
            List<Point> tempOKPoints = new List<Point>();
            var mentoniano = _sinfisisEntity;
            foreach (var p in mentoniano.PointCollection)
            {
                Point temp = p;
                temp = transform.Transform(temp);
                tempOKPoints.Add(temp);
            }
            mentoniano.PointCollection = new PointCollection(tempOKPoints);


            tempOKPoints = new List<Point>();
            var mandib = _mandibulaEntity;
            foreach (var p in mandib.PointCollection)
            {
                Point temp = p;
                temp = transform.Transform(temp);
                tempOKPoints.Add(temp);
            }
            mandib.PointCollection = new PointCollection(tempOKPoints);


            tempOKPoints = new List<Point>();
            foreach (var p in _perfilInferiorEntity.PointCollection)
            {
                Point temp = p;
                temp = transform.Transform(temp);
                tempOKPoints.Add(temp);
            }
            _perfilInferiorEntity.PointCollection = new PointCollection(tempOKPoints);


            foreach (var p in _puntosSinfisales)
            {
                if (p == sender)
                    continue;

                Point temp = p.Position;
                temp = transform.Transform(temp);
                p.Position = temp;
            }

            foreach (var p in _puntosOclusales)
            {
                if (p == sender)
                    continue;

                Point temp = p.Position;
                temp = transform.Transform(temp);
                p.Position = temp;
            }
            
            // This point is read from _vtoCeph rather than the local lists, and it moves even when
            // it is the sender.
            pmnp.Position = transform.Transform(pmnp.Position);
            // The same transform is passed for each value type, so the stored values follow the
            // drawn entities.
            UpdateEnumVTO(VTOValueType.MandibulaEntity, transform, null, null);
            UpdateEnumVTO(VTOValueType.MolarIferpios, transform, null, null);
            UpdateEnumVTO(VTOValueType.IneciviInfPos, transform, null, null);
            UpdateEnumVTO(VTOValueType.DesplazamientoPerfilInferior, transform, null, null);
            UpdateEnumVTO(VTOValueType.PerfilMandibular, transform, null, null);
            UpdateEnumVTO(VTOValueType.PerfilBlandoInferior, transform, null, null);

            CalculateLinesMorphing();
        }       

        /// <summary>
        /// Returns the soft-tissue point's position when it exists. Otherwise it intersects a
        /// horizontal line through the fallback point with the mandibular profile. The fallback
        /// point must exist, or reading its Position throws NullReferenceException.
        /// </summary>
        private Point GetPuntoBBlandoPostion(string guid, Cephalometry vtoCeph)
        {
            DistinctivePointEntity bBPoint = GetPuntoByGuid(guid, vtoCeph);
            Point ret;
            if (bBPoint == null)
            {
                Point pogn = GetPuntoByGuid("9ed7c70d-681f-41ce-9f1d-09a5cc3de2d9", vtoCeph).Position;
                var dic = new Dictionary<string,object>();
                // The line runs from the point to the same point 50 units to the right. For
                // example, (200,300) gives the line to (250,300), which makes it horizontal at the
                // point's Y.
                dic.Add("R1", new Recta(new PuntoBoo(pogn.X, pogn.Y), new PuntoBoo(pogn.X + 50, pogn.Y)));
                dic.Add("E1", new PointCollection(Treatment.Values[VTOValueType.PerfilMandibular] as List<Point>));
                dic.Add("IsReversed", 0);
                dic.Add("NCorte", 1);

                // The script reads E1, R1, NCorte and IsReversed from the dictionary and returns
                // the intersection under ResultPoint.
                Scripts.Execute(dic, "NPuntoCorte(E1,R1,NCorte,IsReversed)", out dic);
                var punto = (PuntoBoo)dic["ResultPoint"];
                ret = new Point(punto.PuntoX, punto.PuntoY);
            }
            else
                ret = bBPoint.Position;

            return ret;
        }

        /// <summary>
        /// Mirrors the lookup for the other soft-tissue point. It intersects a horizontal line
        /// through A with the maxillary profile instead of the mandibular one.
        /// </summary>
        private Point GetPuntoABlandoPostion(string guid, Cephalometry vtoCeph)
        {
            DistinctivePointEntity aBPoint = GetPuntoByGuid(guid, vtoCeph);
            Point ret;
            if (aBPoint == null)
            {
                Point a = GetPuntoByGuid("c67c271c-891e-4d19-bb50-21643d138ea6", vtoCeph).Position;                
                var dic = new Dictionary<string,object>();
                dic.Add("R1", new Recta(new PuntoBoo(a.X, a.Y), new PuntoBoo(a.X + 50, a.Y)));
                dic.Add("E1", new PointCollection(Treatment.Values[VTOValueType.DesplazamientoPerfilSuperior] as List<Point>));

                dic.Add("IsReversed", 0);
                dic.Add("NCorte", 1);

                Scripts.Execute(dic, "NPuntoCorte(E1,R1,NCorte,IsReversed)", out dic);
                var punto = (PuntoBoo)dic["ResultPoint"];
                ret = new Point(punto.PuntoX, punto.PuntoY);
            }
            else
                ret = aBPoint.Position;

            return ret;
        }    

        /// <summary>
        /// Reference lines are unit segments from the origin, along X when horizontal and along Y
        /// otherwise.
        /// </summary>
        protected override Line GetReferenceLine(bool isHorizontal)
        {
            return isHorizontal ? new Line(new Point(0, 0), new Point(1, 0)) : new Line(new Point(0, 0), new Point(0, 1));
        }


        /// <summary>
        /// Records an undoable VTO step built from the previous parameters, then saves the current
        /// state.
        /// </summary>
        protected void PushDoAction()
        {
            // The action reads _prevParametrosVTO before SaveCurrentState runs, so the undo entry
            // holds the values from before this edit.
            Deshacer.Do(
                new Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls.ConcreteAction(
                    Zenvidor.Panacea.Gioconda.Editing.Controladores.UndoableActions.VTOAction, this._prevParametrosVTO, false, false
                   ), true);
            SaveCurrentState();
        }
    }
}

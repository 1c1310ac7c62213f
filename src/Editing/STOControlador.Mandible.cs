/*
 * Simulates surgery on the lower jaw: dragging moves or rotates the lower jaw, its teeth and their
 * points, and the lower soft-tissue profile is then rebuilt from how far bone points have moved.
 * The drag handlers build a transform and pass it to TransformMandible or RotarMandibula. These
 * apply it both to the entities and to the reference positions kept in Treatment.Values, so later
 * redraws measure movement against positions that moved with the jaw. RedrawLowerTissue turns
 * those movements into translations scaled per point by LowerTissueSTOPercent and reshapes the
 * profile. Other helpers build each stage's instruction document and title, find soft-tissue
 * points by cutting a profile with a horizontal line, and detach canvases and handlers when the
 * controller is disposed.
 */
namespace Zenvidor.Panacea.Gioconda.Editing {
    using Zenvidor.Panacea.Gioconda.Commons;
    using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
    using static Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.Draw;
    using Zenvidor.Panacea.Gioconda.Editing.AuxClasses;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    using Model = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
    using PointCollection = Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.PointCollection;

    using System.Windows.Documents;

    using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;

    using System.Printing;
    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
    using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
    using Zenvidor.Panacea.Gioconda.Models.Taxonomy;







    public sealed partial class STOControlador : TreatmentControlador {

        #region tejidos_blandos
        /// <summary>
        /// Rebuilds the lower profile from the stored fixed profile points and the stored profile
        /// list, not from the profile's current shape, so calling it again gives the same result
        /// for the same inputs.
        /// </summary>
        private void RedrawLowerTissue() {
            var values = (Dictionary<string, Point>)Treatment.Values[STOValueType.PerfilBlandoInf];
            // Any fixed point missing from the dictionary falls back to (0,0), which then feeds
            // its Y threshold below.
            var dG = (values.ContainsKey("39fbfdb1-2333-464a-bac8-7a0eb5033f75") ? values["39fbfdb1-2333-464a-bac8-7a0eb5033f75"] : new Point());
            var dPG = (values.ContainsKey("2c837254-13fb-40a1-a5da-42faa7770a4c") ? values["2c837254-13fb-40a1-a5da-42faa7770a4c"] : new Point());
            var dMen = (values.ContainsKey("34900ef4-453f-471a-abe2-26936b998997") ? values["34900ef4-453f-471a-abe2-26936b998997"] : new Point());

            var ansPoint = new Point();
            var pPoint = new Point();
            var incisivePoint = new Point();
            // Takes the current positions of three cephalometric points. A point that isn't
            // present stays at (0,0), and its displacement below is then measured from the origin.
            foreach (DistinctivePointEntity pD in Treatment.Cephalometry.AddedDistinctivePoints) {
                switch (pD.BoundTaxonomyElement.Guid.ToString()) {
                    case "82a8a24a-dd0c-4b8f-aaf1-c9919fd76827":
                        pPoint = pD.Position;
                        break;
                    case "cb4ac47d-f0d1-4532-a716-a03b7e435c7e":
                        incisivePoint = pD.Position;
                        break;
                    case "0d16b2ee-df3e-4894-a5e3-5f8a895ed46d":
                        ansPoint = pD.Position;
                        break;
                }
            }

            // Each vector runs from a stored reference value to a current point position. Both
            // transforms keep these references in step with the jaw, so the vectors measure only
            // movement made by other means.
            var ArrowANSDistance = (ansPoint - ((Point)Treatment.Values[STOValueType.Plan2]));
            var ArrowPDistance = (pPoint - ((Point)Treatment.Values[STOValueType.Plan3]));
            var ArrowInciDistance = (incisivePoint - ((Point)Treatment.Values[STOValueType.Plan4]));

            // The three displacements become three translations, each scaled by the percentage row
            // keyed by the given point.
            var translate = GetLowerTranslateTransform(ArrowANSDistance, "39fbfdb1-2333-464a-bac8-7a0eb5033f75");
            var translateP = GetLowerTranslateTransform(ArrowPDistance, "54a02f5e-ed4d-4ca2-8a0c-bc9b35da2524");
            var translateMen = GetLowerTranslateTransform(ArrowInciDistance, "34900ef4-453f-471a-abe2-26936b998997");

            // A default value means the key was missing or the point sits exactly at the origin.
            // Either way its position is recomputed by intersecting the profile.
            if (dPG == default(Point)) {
                dPG = GetPuntoBBlandoPostion("2c837254-13fb-40a1-a5da-42faa7770a4c", Treatment.Cephalometry);
            }

            var lstNp = (List<Point>)Treatment.Values[STOValueType.PuntosInicialesInf];
            // Each pair holds a Y value taken from a fixed point, shifted by a small offset,
            // together with the translation used near that height. The Transform helper below
            // reads these pairs when it moves each profile point.
            var lstTransforms = new List<KeyValuePair<double, Transform>>{new KeyValuePair<double, Transform>(dMen.Y - 2, translateMen),
                new KeyValuePair<double, Transform>(dPG.Y + 2, translateP),
                new KeyValuePair<double, Transform>(dG.Y-0.1, translate)};

            var points = Transform(lstNp, lstTransforms, true, false);

            // Every lower soft-tissue point must have an entry in the fixed-point dictionary, or
            // the indexer throws. Its new position comes from the stored fixed position, not from
            // its current one.
            foreach (DistinctivePointEntity cLower in _puntosBlandosPerfilInferior) {
                var p1 = values[cLower.BoundTaxonomyElement.Guid.ToString()];
                Transform t1 = null;
                // t1 is filled in by GetTransform from the same pairs, based on p1, before it is
                // applied to p1.
                GetTransform(lstTransforms, p1, ref t1, true);
                cLower.Position = t1.Transform(p1);
            }

            // Entity.CalculateDependants is switched off only for the assignment of the new
            // collection and switched back on straight after it.
            Entity.CalculateDependants = false;
            this._perfilInferiorEntity.PointCollection = new PointCollection(points);
            Entity.CalculateDependants = true;
        }

        /// <summary>
        /// Picks one of four scale factors per axis by the sign of the displacement. X uses index 0
        /// when X is zero or negative and index 2 when it is positive; Y uses index 1 or 3 in the
        /// same way. For example, a row of [0.5, 0.7, 0.9, 1.0] and a displacement of (-4, 6) give
        /// a translation of (-2, 6). A zero component always gives zero on that axis.
        /// </summary>
        private TranslateTransform GetLowerTranslateTransform(Vector distanceANS, string pointGuid) {
            double translateX = 0;
            double translateY = 0;
            int coordXIndex = 0;
            if (distanceANS.X > 0) {
                coordXIndex = 2;
            }
            translateX = LowerTissueSTOPercent[pointGuid][coordXIndex] * distanceANS.X;
            var coordYIndex = 1;
            if (distanceANS.Y > 0) {
                coordYIndex = 3;
            }
            translateY = LowerTissueSTOPercent[pointGuid][coordYIndex] * distanceANS.Y;
            return new TranslateTransform(translateX,translateY);
        }
 

        #endregion
        #region mandibula
        /// <summary>
        /// Moving handler for the lower jaw. A drag of zero length does nothing. Otherwise the drag
        /// becomes a transform, the whole lower jaw is moved, and the morphing lines are
        /// recalculated.
        /// </summary>
        private void mandibleSurgicalMEMoving(Entity sender, Point distance) {
            var vDistance = new Vector(distance.X, distance.Y);
            if (vDistance.Length == 0) return;
            Transform transform = GetTransform(distance, sender);
            TransformMandible(transform, sender);
            CalculateLinesMorphing();
        }

        private Transform GetTransform(Point distance, Entity sender, params Enum[] types) {
            // Passes the shift type currently active in the final control and the reference centre
            // point, so the same drag can translate or rotate depending on the UI state.
            return base.GetTransform(distance, sender, this._controlSTOFinal.ShiftTypeActive, _referenceCenterPoint.Position, types);
        }

        /// <summary>
        /// BreakMandible runs before any position changes. The same transform is then applied to
        /// the teeth, points, stored reference values, stored profile, symphysis, profile and
        /// mandible, which keeps them all aligned.
        /// </summary>
        public void TransformMandible(GeneralTransform transform, Entity sender = null) {
            this.Treatment.BreakMandible();


                
            // Each tooth entity is marked invariant only while it is transformed, then cleared
            // before Redraw. The true and false settings must stay paired.
            this._molarInfEntity.IsInvariant = true;
            this._molarInfEntity.Transform(transform);
            this._incisivoInfEntity.IsInvariant = true;
            this._incisivoInfEntity.Transform(transform);
            // Union drops duplicates, so a point in more than one set moves once. The sender is
            // left at the position it already has.
            foreach (DistinctivePointEntity d in _puntosDentalesInferiores.Union(_puntosBlandosPerfilInferior).Union(_puntosSinfisales)) {
                if (d == sender) {

                } else
                    d.Position = transform.Transform(d.Position);
            }
            this.UpdateEnumVTO(VTOValueType.STOIncisivoInf, (Transform)transform);
            this.UpdateEnumVTO(VTOValueType.STOSegmentMolarInf, (Transform)transform);
            var values = (Dictionary<string, Point>)Treatment.Values[STOValueType.PerfilBlandoInf];
            // Keys are copied to a list first because in this framework even overwriting an
            // existing key during enumeration makes the enumerator throw.
            foreach (string guid in values.Keys.ToList()) {
                values[guid] = transform.Transform(values[guid]);
            }
            Treatment.Values[STOValueType.Plan2] = transform.Transform(((Point)Treatment.Values[STOValueType.Plan2]));
            Treatment.Values[STOValueType.Plan3] = transform.Transform((Point)Treatment.Values[STOValueType.Plan3]);
            Treatment.Values[STOValueType.Plan4] = transform.Transform((Point)Treatment.Values[STOValueType.Plan4]);
            // The stored profile list is replaced with a new list of transformed points rather
            // than changed in place.
            var lsEN = (List<Point>)Treatment.Values[STOValueType.PuntosInicialesInf];
            var lsMorphNew = new List<Point>();
            foreach (var pD in lsEN) {
                lsMorphNew.Add(transform.Transform(pD));
            }
            Treatment.Values[STOValueType.PuntosInicialesInf] = lsMorphNew;

            this._incisivoInfEntity.IsInvariant = false;
            this._incisivoInfEntity.Redraw();
            this._molarInfEntity.IsInvariant = false;
            this._molarInfEntity.Redraw();
            this._sinfisisEntity.Transform(transform);
            this._perfilInferiorEntity.Transform(transform);
            this._mandibulaEntity.TransformWithSeveralPoints(transform, 0);

            // The final control reads its values from the moved points before the morphing lines
            // are recomputed.
            _controlSTOFinal.UpdateValuesFromPoints();

            CalculateLinesMorphing();
        }

        /// <summary>
        /// Makes one point fixed and visible, and makes a second point visible and hooks its Moving
        /// event to rotate the jaw. The second point must be present, because its handler is
        /// attached after the loop. Each call adds to _listVisiblePoints and subscribes again.
        /// </summary>
        private void MandibulaRotation() {
            DistinctivePointEntity controlRotationPoint = null;
            foreach (var pD in Treatment.Cephalometry.AddedDistinctivePoints) {
                if ((pD.BoundTaxonomyElement as NewDistinctivePoint).Guid.ToString() == "2bf6ed59-c499-404f-bca7-7095572194b6") {
                    _listVisiblePoints.Add(pD);
                    pD.IsFix = true;
                } else if ((pD.BoundTaxonomyElement as NewDistinctivePoint).Guid.ToString() == "1bd3275e-efa2-413d-8459-89b4b15b4148") {
                    _listVisiblePoints.Add(pD);
                    controlRotationPoint = pD;
                }
            }
            controlRotationPoint.Moving += puntoGN_Moving;
        }

        /// <summary>
        /// Returns the signed angle in degrees, from -180 to 180, from the vector point−point2 to
        /// (0,1). For example, (10,0) and (0,0) give the vector (1,0), which is 90 degrees from
        /// (0,1).
        /// </summary>
        static double AngleBetweenNormalReference(Point point, Point point2) {
            var vectorReference = point - (point2);
            return Vector.AngleBetween(vectorReference, new Vector(0, 1));
        }

        /// <summary>
        /// Rotates the jaw around the fixed point set up in MandibulaRotation, by the angle
        /// OnlyRotate derives from the drag. A third point is passed along so that it turns with
        /// the jaw.
        /// </summary>
        private void puntoGN_Moving(Entity sender, Point distance) {
            var vDistance = new Vector(distance.X, distance.Y);
            if (vDistance.Length == 0) return;
            var puntoENI = GetPuntoByGuid("2bf6ed59-c499-404f-bca7-7095572194b6", Treatment.Cephalometry);
            var angleRotationGN = OnlyRotate(distance, sender, puntoENI.Position);
            var transform = new RotateTransform(angleRotationGN, puntoENI.Position.X, puntoENI.Position.Y);
            var puntoXI = GetPuntoByGuid("39738df7-2189-4283-be3b-56dfcccb3845", Treatment.Cephalometry);

            RotarMandibula(sender, transform, puntoXI);

            CalculateLinesMorphing();
        }

        /// <summary>
        /// Unlike TransformMandible, this does not call BreakMandible or set IsInvariant. It
        /// recalculates the tooth structures instead, uses plain Transform on the mandible, and
        /// also moves the molar pivot point.
        /// </summary>
        private void RotarMandibula(Entity sender, GeneralTransform transform, DistinctivePointEntity puntoXI) {
            // The lower soft-tissue set appears twice, but Union keeps each point once. Mandibular
            // points and the extra point are included here but not in TransformMandible.
            foreach (DistinctivePointEntity d in _puntosDentalesInferiores.Union(_puntosBlandosPerfilInferior).Union(_puntosMandibulares).Union(_puntosBlandosPerfilInferior).Union(_puntosSinfisales).Union(new[] { puntoXI })) {
                if (d == sender) {

                } else
                    d.Position = transform.Transform(d.Position);
            }
            this.UpdateEnumVTO(VTOValueType.STOIncisivoInf, (Transform)transform);
            this.UpdateEnumVTO(VTOValueType.STOSegmentMolarInf, (Transform)transform);

            this._molarInfEntity.Transform(transform);
            _molarInfEntity.RecalculateStructure(false);

            this._incisivoInfEntity.Transform(transform);
            _incisivoInfEntity.RecalculateStructure(false);
            this._sinfisisEntity.Transform(transform);
            this._mandibulaEntity.Transform(transform);
            this._perfilInferiorEntity.Transform(transform);
            _perfilInferiorEntity.Redraw();
            // The stored references turn with the entities, so RedrawLowerTissue measures
            // displacement against the rotated frame.
            var values = (Dictionary<string, Point>)Treatment.Values[STOValueType.PerfilBlandoInf];
            foreach (string guid in values.Keys.ToList()) {
                values[guid] = transform.Transform(values[guid]);
            }
            Treatment.Values[STOValueType.Plan2] = transform.Transform(((Point)Treatment.Values[STOValueType.Plan2]));
            Treatment.Values[STOValueType.Plan3] = transform.Transform((Point)Treatment.Values[STOValueType.Plan3]);
            Treatment.Values[STOValueType.Plan4] = transform.Transform((Point)Treatment.Values[STOValueType.Plan4]);
            var lsEN = (List<Point>)Treatment.Values[STOValueType.PuntosInicialesInf];
            var lsMorphNew = new List<Point>();
            foreach (var pD in lsEN) {
                lsMorphNew.Add(transform.Transform(pD));
            }
            Treatment.Values[STOValueType.PuntosInicialesInf] = lsMorphNew;

            _puntoMolarInferiorPivote.Position = transform.Transform(_puntoMolarInferiorPivote.Position);
        }
        #endregion

        /// <summary>
        /// Passes the snapshot's own label fields by reference, so clearing the parameters in
        /// GetLabels clears those fields.
        /// </summary>
        private void ActualizaLabels() {
            GetLabels(ref _editorSnapShot.DescriptionSnapShot.Label1,
                    ref _editorSnapShot.DescriptionSnapShot.Label2,
                    ref _editorSnapShot.DescriptionSnapShot.Label3,
                    ref _editorSnapShot.DescriptionSnapShot.Label4,
                    ref _editorSnapShot.DescriptionSnapShot.Label5);
        }

        /// <summary>
        /// All five labels are emptied first. Only the name stage then adds a paragraph and sets
        /// Label3; every other stage gets an empty flow document.
        /// </summary>
        private void GetLabels(ref string label1, ref string label2, ref string label3, ref string label4, ref string label5) {
            label1 = string.Empty;
            label2 = string.Empty;
            label3 = string.Empty;
            label4 = string.Empty;
            label5 = string.Empty;

            // The description is built as XAML text for a FlowDocument. Opening and closing tags
            // wrap whatever paragraph the stage adds.
            string texto = "<FlowDocument xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\">";
            _editorSnapShot.DescriptionSnapShot.Label3 = "";
            var actualStage = _actualStage;
            switch (actualStage) {
                case StagesSTO.InsertSTOName:
                    texto += "<Paragraph FontSize=\"12\">Inserte en la caja de texto el nombre correspondiente con el que identificar al nuevo tratamiento STO.</Paragraph>";
                    _editorSnapShot.DescriptionSnapShot.Label3 = "Nombre STO";
                    break;
                default:
                    break;
            }
            texto += "</FlowDocument>";
            _editorSnapShot.DescriptionSnapShot.Descripcion = texto;
        }

        /// <summary>
        /// Returns the title of the current stage. The stages after the name stage are numbered 1
        /// to 8, and an unmatched stage returns an empty string.
        /// </summary>
        private string TextoFase() {
            string texto = string.Empty;
            switch (_actualStage) {
                case StagesSTO.InsertSTOName:
                    texto = "Nombre";
                    break;
                case StagesSTO.InsertDentalChanges:
                    texto = "1. Movimientos dentarios prequirúrgicos";
                    break;
                case StagesSTO.CoordinationArcades:
                    texto = "2. Comprobar coordinación de arcadas";
                    break;
                case StagesSTO.MaxilarChanges:
                    texto = "3. Cirugía maxilar";
                    break;
                case StagesSTO.AutorrotacionMandibular:
                    texto = "4. Autorrotación";
                    break;
                case StagesSTO.MandibularChanges:
                    texto = "5. Cirugía mandibular";
                    break;
                case StagesSTO.OcclusalPlaneRotation:
                    texto = "6. Rotación del plano oclusal.\nProyección del mentón.\nPulse R(*) para rotar";
                    break;
                case StagesSTO.MentonChanges:
                    texto = "7. Mentoplastia";
                    break;
                case StagesSTO.Final:
                    texto = "8. Fase final";
                    break;
            }
            return texto;
        }

        /// <summary>
        /// Saves the current initial button set to settings, removes the overlay canvases, makes
        /// the main ink canvas visible again and detaches the overlay button handler. Base disposal
        /// runs last, after these members are used.
        /// </summary>
        public override void Dispose() {
            Models.Preferences.EasyPreferences.Settings.BotoneraSettings.DefaultButtonsSTO = CustomizeBotonera.LastInstance.BotonesIniciales;
            _navigationControl.RemoveInkCanvas(this._stoDiapocanvas);
            _navigationControl.RemoveInkCanvas(this._originalDiapocanvas);
            _navigationControl.InkCanvas.Visibility = System.Windows.Visibility.Visible;
            _navigationControl.RemoveInkCanvas(_preRelacionCentricaDiapocanvas);
            
            if (_final != null) {
                _final.botonSuperposicion.Click -= botonSuperposicion_Click;
                _final = null;
            }
            base.Dispose();
        }

        /// <summary>
        /// Returns the cached _puntoB whenever it is set, without recomputing it. Otherwise it uses
        /// the point found by guid, and if there is none it intersects the stored lower profile
        /// with a horizontal line through a reference point and caches only that result.
        /// </summary>
        private Point GetPuntoBBlandoPostion(string guid, Models.OrthodonticModel.Cephalometry vtoCeph) {
            Point p;
            if (_puntoB != null) {
                p = this._puntoB.Value;
            } else {
                var tissuePoint = GetPuntoByGuid(guid, vtoCeph);
                if (tissuePoint == null) {
                    Point pP = GetPuntoByGuid("9ed7c70d-681f-41ce-9f1d-09a5cc3de2d9", vtoCeph).Position;

                    var dic = new Dictionary<string, object>();
                    // The line runs from the reference point to a point 50 units to its right. For
                    // example, (120,300) gives a line from (120,300) to (170,300), so the cut is
                    // at Y = 300.
                    dic.Add("R1", new Recta(new PuntoBoo(pP.X, pP.Y), new PuntoBoo(pP.X + 50, pP.Y)));
                    dic.Add("E1", new PointCollection(Treatment.Values[STOValueType.PuntosInicialesInf] as List<Point>));
                    dic.Add("IsReversed", 0);
                    dic.Add("NCorte", 1);
                    // The script writes its output into the same dictionary under ResultPoint,
                    // which is read straight after.
                    Scripts.Execute(dic, "NPuntoCorte(E1,R1,NCorte,IsReversed)", out dic);
                    var punto = (PuntoBoo)dic["ResultPoint"];
                    p = new Point(punto.PuntoX, punto.PuntoY);
                    _puntoB = p;
                } else {
                    p = tissuePoint.Position;
                }
            }
            return p;
        }

        /// <summary>
        /// Mirrors GetPuntoBBlandoPostion for the upper profile. It caches the intersection result
        /// in _puntoA, and only that result.
        /// </summary>
        private Point GetPuntoABlandoPostion(string guid, Models.OrthodonticModel.Cephalometry vtoCeph) {
            Point p;
            if (_puntoA != null) {
                p = this._puntoA.Value;
            } else {
                var tissuePoint = GetPuntoByGuid(guid, vtoCeph);
                if (tissuePoint == null) {

                    Point pP = GetPuntoByGuid("c67c271c-891e-4d19-bb50-21643d138ea6", vtoCeph).Position;

                    var dic = new Dictionary<string, object>();
                    dic.Add("R1", new Recta(new PuntoBoo(pP.X, pP.Y), new PuntoBoo(pP.X + 50, pP.Y)));
                    dic.Add("E1", new PointCollection(Treatment.Values[STOValueType.PuntosIniciales] as List<Point>));
                    dic.Add("IsReversed", 0);
                    dic.Add("NCorte", 1);
                    Scripts.Execute(dic, "NPuntoCorte(E1,R1,NCorte,IsReversed)", out dic);
                    var punto = (PuntoBoo)dic["ResultPoint"];
                    p = new Point(punto.PuntoX, punto.PuntoY);
                    _puntoA = p;
                } else {
                    p = tissuePoint.Position;
                }
            }
            return p;
        }
    }
}

/*
 * Keeps a panel of H, V and degree boxes for each jaw segment in step with the moved landmark
 * points, in both directions. UpdateValuesFromPoints compares each segment's current point
 * positions, taken from the controller, with the initial positions stored under Arcadas,
 * and writes the resulting shifts into the boxes. A box edit reaches UpdatePointsFromValues, which
 * takes the difference between the typed shift and the point-derived shift, turns it into a
 * translate-plus-rotate transform for the controller to apply, and then re-measures the boxes from
 * the moved points. Two flags stop these passes from feeding back into each other, UpdateEnum
 * copies the boxes into the treatment's Values, and nothing reacts to edits until Initialize has
 * run.
 */
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using System;
using System.Collections.Generic;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Line = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Line;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    public sealed partial class STOFinal
    {
        /// <summary>
        /// Raised by the H, V and Dg toggle handlers with the combined ShiftTypeActive value.
        /// </summary>
        public event ChangedShiftTypeHandler ChangedShiftType;
        public event ChangedValueHandler ChangedValue;
        /// <summary>
        /// Supplies the treatment Values, point lookup by id, horizontal and vertical distance
        /// measurement, pixel scaling, rotation centres and the per-segment transforms.
        /// </summary>
        private readonly STOControlador _controlador;
        private readonly NavigationControl _navigationControl;
        
        /// <summary>
        /// While false, TextChanged ignores box edits. Both update passes clear it while they write
        /// boxes themselves, so their own writes cannot start another point move. Initialize and
        /// the end of each pass set it back to true.
        /// </summary>
        bool _isTextCangedNotified = false;
        /// <summary>
        /// While false, UpdateValuesFromPoints returns at once. Both passes clear it so that the
        /// combo handler or the trailing re-measure cannot nest inside a running pass.
        /// </summary>
        bool _isPointsCangedNotified = false;

        /// <summary>
        /// One segment's shift: H and V distances and a rotation in degrees. A null component is an
        /// empty box.
        /// </summary>
        [Serializable]
        public class CustomShift
        {
            public double? H;
            public double? V;
            public double? Degrees;
        }

        /// <summary>
        /// Fills the reference-line combo with four entries, each naming the two point ids from
        /// which GetReferenceLine builds the line. Only the first entry passes false for
        /// isHorizontal, so its A-to-B direction is turned by 90 degrees. Item order matters,
        /// because UpdateBoxes selects index 0 when no reference is saved.
        /// </summary>
        public STOFinal(STOControlador controlador, NavigationControl navigationControl)
        {
            this._navigationControl = navigationControl;
            _controlador = controlador;
            InitializeComponent();

            ComboRecta.Items.Add(new RectaReferencia(RectaReferenciaTypes.HorizontalVerdera, "066fa00c-8163-42b9-b57a-2b2d15223e5c","7d57423c-fec1-425d-a407-c15553d42838",false));
            ComboRecta.Items.Add(new RectaReferencia(RectaReferenciaTypes.PlanoFrankfurt, "1db33cfc-df8b-4760-ad68-6ea876c5dea2", "93747395-e842-45ed-a2d8-d540c2db0ebc"));
            ComboRecta.Items.Add(new RectaReferencia(RectaReferenciaTypes.PlanoOclusalRicketts, "965bf0ae-33f9-49e8-908c-76e7dc163216", "61e20fc1-21d4-40dd-be45-2ef50a27476c"));
            ComboRecta.Items.Add(new RectaReferencia(RectaReferenciaTypes.PlanoOclusalSteiner, "965bf0ae-33f9-49e8-908c-76e7dc163216", "5aa67046-e37e-4a77-ab75-7a7fa9bc3fba"));
        }

        /// <summary>
        /// Stored in Values under RectaReferencia and matched back to a combo item by value in
        /// UpdateBoxes.
        /// </summary>
        public enum RectaReferenciaTypes { PlanoOclusalRicketts, PlanoOclusalSteiner, PlanoFrankfurt, HorizontalVerdera
        }

        /// <summary>
        /// Combo item. IsHorizontal tells GetReferenceLine whether the vector between the two
        /// points is the horizontal direction itself (true) or must first be turned by 90 degrees.
        /// </summary>
        public class RectaReferencia
        {
            public RectaReferenciaTypes RectaReferenciaTypes { get; set; }
            public string PointA { get; set; }
            public string PointB { get; set; }
            public bool IsHorizontal { get; set; }

            public RectaReferencia(RectaReferenciaTypes rectaReferenciaTypes, string pointA, string pointB, bool isHorizontal = true)
            {
                this.RectaReferenciaTypes = rectaReferenciaTypes;
                this.PointA = pointA;
                this.PointB = pointB;
                IsHorizontal = isHorizontal;
            }

            /// <summary>
            /// Label shown through the combo's DisplayMemberPath. A type not listed in the switch
            /// gives an empty string.
            /// </summary>
            public string ValueForShow
            {
                get
                {
                    var res = "";
                    switch (RectaReferenciaTypes)
                    {
                        case RectaReferenciaTypes.HorizontalVerdera:
                            res = "Horizontal verdadera";
                            break;
                        case RectaReferenciaTypes.PlanoFrankfurt:
                            res = "Plano de Frankfurt";
                            break;
                        case RectaReferenciaTypes.PlanoOclusalRicketts:
                            res = "Plano oclusal orginal (Ricketts)";
                            break;
                        case RectaReferenciaTypes.PlanoOclusalSteiner:
                            res = "Plano oclusal orginal (Steiner)";
                            break;
                    }
                    return res;
                }
            }
        }



        /// <summary>
        /// Loads the boxes, checks the H and V toggles, and only then opens both flags, so the
        /// writes made while loading do not move any points. Setting IsChecked in code does not
        /// raise Click, so ChangedShiftType is not raised here.
        /// </summary>
        public void Initialize()
        {
            UpdateBoxes();
            VButton.IsChecked = true;
            HButton.IsChecked = true;
            _isTextCangedNotified = true;
            _isPointsCangedNotified = true;
        }

        /// <summary>
        /// Restores the saved reference line and the five stored shifts from Values, using an empty
        /// CustomShift for any key that is missing. Selecting a combo item can raise
        /// ComboRecta_SelectionChanged, which re-measures only when _isPointsCangedNotified is
        /// already open. The front and back mandible rows are not loaded here.
        /// </summary>
        private void UpdateBoxes()
        {
            _isTextCangedNotified = false;

            // If no combo item matches the stored type, the loop leaves the current selection
            // unchanged.
            if (_controlador.TreatmentForControler.Values.ContainsKey(STOValueType.RectaReferencia))
            {
                RectaReferenciaTypes selectedItemType = (RectaReferenciaTypes)_controlador.TreatmentForControler.Values[STOValueType.RectaReferencia];
                foreach (RectaReferencia rr in ComboRecta.Items)
                {
                    if (rr.RectaReferenciaTypes == selectedItemType)
                    {
                        ComboRecta.SelectedItem = rr; 
                        break;
                    }
                }
            }
            else
            {
                ComboRecta.SelectedIndex = 0;
            }

            if (_controlador.TreatmentForControler.Values.ContainsKey(STOValueType.MaxilarShift))
            {
                // The cast expects a CustomShift, which is exactly the type UpdateEnum stores.
                MaxilarShift = (CustomShift) _controlador.TreatmentForControler.Values[STOValueType.MaxilarShift];
            }
            else
            {
                MaxilarShift = new CustomShift();
            }

            if (_controlador.TreatmentForControler.Values.ContainsKey(STOValueType.MaxilarAntShift))
            {
                MaxilarAntShift = (CustomShift) _controlador.TreatmentForControler.Values[STOValueType.MaxilarAntShift];
            }
            else
            {
                MaxilarAntShift = new CustomShift();
            }

            if (_controlador.TreatmentForControler.Values.ContainsKey(STOValueType.MaxilarPostShift))
            {
                MaxilarPostShift = (CustomShift) _controlador.TreatmentForControler.Values[STOValueType.MaxilarPostShift];
            }
            else
            {
                MaxilarPostShift = new CustomShift();
            }

            if (_controlador.TreatmentForControler.Values.ContainsKey(STOValueType.MandibulaShift))
            {
                MandibulaShift = (CustomShift) _controlador.TreatmentForControler.Values[STOValueType.MandibulaShift];
            }
            else
            {
                MandibulaShift = new CustomShift();
            }

            if (_controlador.TreatmentForControler.Values.ContainsKey(STOValueType.MentoplastiaShift))
            {
                MentoplastiaShift = (CustomShift) _controlador.TreatmentForControler.Values[STOValueType.MentoplastiaShift];
            }
            else
            {
                MentoplastiaShift = new CustomShift();
            }

            _isTextCangedNotified = false;
        }


        /// <summary>
        /// Overwrites the five stored shifts with what the boxes hold now. Each getter builds a new
        /// CustomShift, so the stored objects are snapshots that later box edits do not change. The
        /// front and back mandible rows are not stored.
        /// </summary>
        private void UpdateEnum()
        {
            _controlador.TreatmentForControler.Values[STOValueType.MaxilarShift] = MaxilarShift;
            _controlador.TreatmentForControler.Values[STOValueType.MaxilarAntShift] = MaxilarAntShift;
            _controlador.TreatmentForControler.Values[STOValueType.MaxilarPostShift] = MaxilarPostShift;
            _controlador.TreatmentForControler.Values[STOValueType.MandibulaShift] = MandibulaShift;
            _controlador.TreatmentForControler.Values[STOValueType.MentoplastiaShift] = MentoplastiaShift;
        }

        /// <summary>
        /// For each segment, calls GetValues with that segment's point ids and the current box
        /// values, then writes the point-derived shift back into the boxes. Both flags stay closed
        /// throughout, so these box writes do not start UpdatePointsFromValues. The point ids for
        /// each segment must match those that UpdatePointsFromValues passes to TransformValue;
        /// otherwise the increment there compares two different measurements.
        /// </summary>
        public void UpdateValuesFromPoints() //de puntos a eje5
        {
            if (!_isPointsCangedNotified) return;

            // Initial positions keyed by point id. Every id handed to GetValues must be a key
            // here, or the dictionary indexer throws KeyNotFoundException.
            var customPoints = (Dictionary<string, Point>)_controlador.TreatmentForControler.Values[STOValueType.Arcadas];

            _isPointsCangedNotified = false;
            _isTextCangedNotified = false;
            // Fullmaxilar
            CustomShift shiftFromComp;
            DistinctivePointEntity referncePointMaxillary;
            CustomShift shiftFromPoint;
            // The shift property is found by name through reflection, so renaming a shift property
            // breaks this lookup. Giving both a base and a related point selects GetValues'
            // "smaller common move" rule.
            GetValues(GetType().GetProperty("MaxilarShift"), out shiftFromComp, out shiftFromPoint, customPoints, "546a9e32-0e9c-4595-93fa-af1dbe68e38f", out referncePointMaxillary, "0dc0843c-6dc5-4106-8295-79d077793414", "5531c3ad-5cfc-4886-9233-0458fc6b5c44", "73e205fa-0a37-4234-8c74-43c2c4f1f08c", null);
            MaxilarShift = shiftFromPoint;

            // PosteriorMaxillary
            CustomShift shiftFromPointPost;
            // No base point is given, so GetValues subtracts the related point's same-direction
            // move from the main point's move.
            GetValues(GetType().GetProperty("MaxilarPostShift"), out shiftFromComp, out shiftFromPointPost, customPoints, "5531c3ad-5cfc-4886-9233-0458fc6b5c44", out referncePointMaxillary, null, "0dc0843c-6dc5-4106-8295-79d077793414", "73e205fa-0a37-4234-8c74-43c2c4f1f08c", "546a9e32-0e9c-4595-93fa-af1dbe68e38f");
            MaxilarPostShift = shiftFromPointPost;

            //AnteriorMaxillary
            CustomShift shiftFromPointAnt;
            GetValues(GetType().GetProperty("MaxilarAntShift"), out shiftFromComp, out shiftFromPointAnt, customPoints, "0dc0843c-6dc5-4106-8295-79d077793414", out referncePointMaxillary, null, "5531c3ad-5cfc-4886-9233-0458fc6b5c44", "546a9e32-0e9c-4595-93fa-af1dbe68e38f", "73e205fa-0a37-4234-8c74-43c2c4f1f08c");
            MaxilarAntShift = shiftFromPointAnt;

            // The controller's UnBreakMaxilar is called only when the front and back shifts both
            // measure under 0.001 in every component.
            if (IsMinValues(shiftFromPointAnt) && IsMinValues(shiftFromPointPost))
            {
                _controlador.UnBreakMaxilar();
            }

            // Mandible
            GetValues(GetType().GetProperty("MandibulaShift"), out shiftFromComp, out shiftFromPoint, customPoints, "9ed7c70d-681f-41ce-9f1d-09a5cc3de2d9", out referncePointMaxillary, "ea451e5e-359a-4aef-9987-b4685febaea7", null, "0ea578fa-99dc-45d5-9cc7-b294024283aa", null);
            MandibulaShift = shiftFromPoint;
            if (IsMinValues(shiftFromPoint))
            {
                _controlador.UnBreakMandible();
            }

            // MentoplastiaShift
            GetValues(GetType().GetProperty("MentoplastiaShift"), out shiftFromComp, out shiftFromPoint, customPoints, "cb4ac47d-f0d1-4532-a716-a03b7e435c7e", out referncePointMaxillary, "b6ceb1e3-9708-4000-bccc-c71a549f52b2", "9ed7c70d-681f-41ce-9f1d-09a5cc3de2d9", "82a8a24a-dd0c-4b8f-aaf1-c9919fd76827", "cb4ac47d-f0d1-4532-a716-a03b7e435c7e");
            MentoplastiaShift = shiftFromPoint;
            if (IsMinValues(shiftFromPoint))
            {
                _controlador.UnBreakMenton();
            }


            // The boxes now hold the measured shifts, so the stored copies are refreshed before
            // the flags reopen.
            UpdateEnum();
            _isPointsCangedNotified = true;
            _isTextCangedNotified = true;
        }

        /// <summary>
        /// A null component counts as 0. The limit is strict, so a value of exactly 0.001 is not
        /// minimal.
        /// </summary>
        private bool IsMinValues(CustomShift shiftFrom) // menos de 0,001
        {
            return Math.Abs(shiftFrom.H ?? 0) < 0.001 && Math.Abs(shiftFrom.V ?? 0) < 0.001 && Math.Abs(shiftFrom.Degrees ?? 0) < 0.001;
        } 
        

        /// <summary>
        /// Establece los incrementos H, V y los grados de despalzamiento desde los puntos
        /// </summary>
        /// <param name="mainReferencePoint">Punto de referencia principal para calcular shift desde los test</param>
        /// <param name="baseReferencePoint">Punto de referencia primero para calcular shift desde los test</param>
        /// <param name="relatedReferencePoint">Punto de referencia segundo para calcular shift desde los test</param>
        /// <param name="rotationPoint1">Punto de referencia primero para calcular el giro</param>
        /// <param name="rotationPoint2">Punto de referencia segundo para calcular el giro</param>
        private void GetValues(System.Reflection.PropertyInfo shiftProperty, out CustomShift shiftFromText, out CustomShift shiftFromPoint,Dictionary<string,Point> initPoints, string mainReferencePoint , out DistinctivePointEntity mainReferencePointEntity, string baseReferencePoint, string relatedReferencePoint, string rotationPoint1, string rotationPoint2)
        {
            // Current box values, read through the named property, serve both as the typed shift
            // returned to TransformValue and to decide below which components stay blank.
            shiftFromText = (CustomShift) shiftProperty.GetValue(this, null);
     
            var mainReferencePointPosition = new Point();
            var mainReferencePointInitPosition = new Point();
            var baseReferencePointPosition = new Point();
            var baseReferencePointInitPosition = new Point();
            var relatedReferencePointPosition = new Point();
            var relatedReferencePointInitPosition = new Point();
            var rotationPoint1Position = new Point();
            var rotationPoint1InitPosition = new Point();
            var rotationPoint2Position = new Point();
            var rotationPoint2InitPosition = new Point();

            double hValue = 0;
            double vValue = 0;
            double ejeAng = 0;
            
            if (mainReferencePoint != null)
            {
                mainReferencePointEntity = _controlador.GetPuntoByGuid(mainReferencePoint, _controlador.TreatmentForControler.Cephalometry);
                mainReferencePointPosition = mainReferencePointEntity.Position;
                // The main point's H and V start as its own displacement from its initial
                // position, as measured by the controller's two distance methods.
                mainReferencePointInitPosition = initPoints[mainReferencePoint];
                
                hValue = _controlador.DistanciaPuntosHorizontal(mainReferencePointPosition, mainReferencePointInitPosition);
                vValue = _controlador.DistanciaPuntosVertical(mainReferencePointPosition, mainReferencePointInitPosition);
            }
            else
            {
                mainReferencePointEntity = null;
            }

            // A rotation point that is not given leaves both of its positions at (0,0), which the
            // rotation step below relies on.
            if (rotationPoint1 != null)
            {
                rotationPoint1Position = _controlador.GetPuntoByGuid(rotationPoint1, _controlador.TreatmentForControler.Cephalometry).Position;
                rotationPoint1InitPosition = initPoints[rotationPoint1];

            }

            if (rotationPoint2 != null)
            {
                rotationPoint2Position = _controlador.GetPuntoByGuid(rotationPoint2, _controlador.TreatmentForControler.Cephalometry).Position;
                rotationPoint2InitPosition = initPoints[rotationPoint2];
            }


            // With no base point these distances stay (0,0), so the subtractions below leave
            // hValue and vValue unchanged.
            Point baseReferencePointDistances = new Point();
            if (baseReferencePoint != null)
            {
                baseReferencePointPosition = _controlador.GetPuntoByGuid(baseReferencePoint, _controlador.TreatmentForControler.Cephalometry).Position;
                baseReferencePointInitPosition = initPoints[baseReferencePoint];
                baseReferencePointDistances = new Point(_controlador.DistanciaPuntosHorizontal(baseReferencePointPosition, baseReferencePointInitPosition), _controlador.DistanciaPuntosVertical(baseReferencePointPosition, baseReferencePointInitPosition));
            }
          

            Point relatedReferencePointDistances = new Point();
            if (relatedReferencePoint != null)
            {
                relatedReferencePointPosition =
                    _controlador.GetPuntoByGuid(relatedReferencePoint, _controlador.TreatmentForControler.Cephalometry).Position; 
                relatedReferencePointInitPosition = initPoints[relatedReferencePoint];
                relatedReferencePointDistances = new Point(_controlador.DistanciaPuntosHorizontal(relatedReferencePointPosition, relatedReferencePointInitPosition), _controlador.DistanciaPuntosVertical(relatedReferencePointPosition, relatedReferencePointInitPosition));
            }
            

            // The mentoplastia main-point id takes the rigid-carry branch below. Every other
            // segment combines point displacements as follows.
            if (mainReferencePoint != "cb4ac47d-f0d1-4532-a716-a03b7e435c7e")
            {
                // With both a base and a related point (full maxilla), the main point's own move
                // is dropped here. The block below then keeps the smaller of the base and related
                // moves when they point the same way, and 0 when they do not. For example, base X
                // 3 and related X 2 give 2, while base 3 and related -1 give 0.
                if (relatedReferencePoint != null && baseReferencePoint != null)
                {
                    hValue = -baseReferencePointDistances.X;
                    vValue = -baseReferencePointDistances.Y;
                }
                else
                {
                    // With one neighbour or none, the result is the main point's move less the
                    // base move, which is 0 when no base is given. For example, main 4 and base 1
                    // give 3.
                    hValue -= baseReferencePointDistances.X;
                    vValue -= baseReferencePointDistances.Y;
                }

                // Si las distancias son de signos distintos no se mueve; si son del mismo signo se compara su magnitud
                if (relatedReferencePoint != null)
                {
                    if (baseReferencePoint == null)
                    {
                        // Without a base point (front and back maxilla), a same-direction move of
                        // the related point is subtracted, with a floor of 0. For example, main 5
                        // and related 2 give 3, main 2 and related 5 give 0, and main 5 with
                        // related -2 stays 5.
                        if (Math.Sign(relatedReferencePointDistances.X) == Math.Sign(hValue))
                            hValue = Math.Abs(relatedReferencePointDistances.X) > Math.Abs(hValue) ? 0 : hValue - relatedReferencePointDistances.X;
                        if (Math.Sign(relatedReferencePointDistances.Y) == Math.Sign(vValue))
                            vValue = Math.Abs(relatedReferencePointDistances.Y) > Math.Abs(vValue) ? 0 : vValue - relatedReferencePointDistances.Y;
                    }
                    else
                    {
                        // Undoes the negation applied above, so the base move is compared with the
                        // related move using its own sign.
                        hValue = -hValue;
                        vValue = -vValue;
                        if (Math.Sign(relatedReferencePointDistances.X) == Math.Sign(hValue))
                            hValue = Math.Abs(relatedReferencePointDistances.X) > Math.Abs(hValue) ? hValue : relatedReferencePointDistances.X;
                        else
                            hValue = 0;
                        if (Math.Sign(relatedReferencePointDistances.Y) == Math.Sign(vValue))
                            vValue = Math.Abs(relatedReferencePointDistances.Y) > Math.Abs(vValue) ? vValue : relatedReferencePointDistances.Y;
                        else
                            vValue = 0;
                    }
                }
            }
            else
            {
                // Vector inicial (base) desde el punto principal al punto base
                Vector vectorBase = baseReferencePointInitPosition - mainReferencePointInitPosition;
                // The segment from the base point to the related point measures how far the
                // base-related pair has turned between its initial and current positions.
                var vectorRelativoInit = relatedReferencePointInitPosition - baseReferencePointInitPosition;
                var vectorRelativoFinal = relatedReferencePointPosition - baseReferencePointPosition;
                double anguloReal = Vector.AngleBetween(vectorRelativoInit, vectorRelativoFinal);
                // se aplica la misma rotación al vectorBase para obtener el mov horizontal y vertical del punto principal
                Matrix rot1 = new RotateTransform(anguloReal).Value;
                var vectorBaseRotado = rot1.Transform(vectorBase);
                // The expected position of the main point if it had moved rigidly with the
                // base-related pair. With no turn this is its initial position plus the base
                // point's move, so H and V below are only the main point's own extra movement.
                mainReferencePointInitPosition = baseReferencePointPosition - vectorBaseRotado;
                hValue = _controlador.DistanciaPuntosHorizontal(mainReferencePointPosition, mainReferencePointInitPosition);
                vValue = _controlador.DistanciaPuntosVertical(mainReferencePointPosition, mainReferencePointInitPosition);
            }

            // Runs only when rotationPoint1 was looked up and its current position is not (0,0).
            if (rotationPoint1Position != new Point())
            {
                if (mainReferencePoint == "cb4ac47d-f0d1-4532-a716-a03b7e435c7e")
                {
                    // The chin rotation is the turn of the line from rotationPoint1 to
                    // rotationPoint2 less the turn of the related-to-base segment. For example, a
                    // line turn of 7 and a segment turn of 4 give 3 degrees.
                    var vectorLineaIni = rotationPoint2InitPosition - rotationPoint1InitPosition;
                    var vectorLineaFin = rotationPoint2Position - rotationPoint1Position;
                    var vectorPuntoDepIni = baseReferencePointInitPosition - relatedReferencePointInitPosition;
                    var vectorPuntoDepFin = baseReferencePointPosition - relatedReferencePointPosition;
                    var ejeAngLin = Vector.AngleBetween(vectorLineaIni, vectorLineaFin);
                    var ejeAngPunDep = Vector.AngleBetween(vectorPuntoDepIni, vectorPuntoDepFin);
                    ejeAng = ejeAngLin - ejeAngPunDep;
                }
                else if (mainReferencePoint == "546a9e32-0e9c-4595-93fa-af1dbe68e38f")
                {
                    // For the full maxilla, the turn of the related-to-rotationPoint1 line is
                    // compared with the turn of the base-to-main segment. Matching signs keep the
                    // smaller angle, for example 2 and 5 give 2, while opposite signs give 0.
                    var vectorLineaIni = rotationPoint1InitPosition - relatedReferencePointInitPosition;
                    var vectorLineaFin = rotationPoint1Position - relatedReferencePointPosition;
                    var vectorPunIni = mainReferencePointInitPosition - baseReferencePointInitPosition;
                    var vectorPunFin = mainReferencePointPosition - baseReferencePointPosition;
                    var angLin = Vector.AngleBetween(vectorLineaIni, vectorLineaFin);
                    var angPun = Vector.AngleBetween(vectorPunIni, vectorPunFin);
                    if (Math.Sign(angLin) == Math.Sign(angPun))
                    {
                        ejeAng = Math.Abs(angLin) > Math.Abs(angPun) ? angPun : angLin;
                    }
                    else
                    {
                        ejeAng = 0;
                    }
                }
                else
                {
                    // Compares the main point's turn about rotationPoint1 with the related point's
                    // turn about rotationPoint2. For the mandible both of the second pair are
                    // missing, so angleRot is measured between zero vectors, comes out 0, and
                    // angleIni is kept.
                    var vectorIni = mainReferencePointInitPosition - rotationPoint1InitPosition;
                    var vectorFi = mainReferencePointPosition - rotationPoint1Position;
                    var vectorIniRot = relatedReferencePointInitPosition - rotationPoint2InitPosition;
                    var vectorFiRot = relatedReferencePointPosition - rotationPoint2Position;
                    double angleIni = Vector.AngleBetween(vectorIni, vectorFi);
                    double angleRot = Vector.AngleBetween(vectorIniRot, vectorFiRot);
                    // For the same sign, a larger second turn gives 0 and otherwise the difference
                    // is taken: 5 and 2 give 3, while 2 and 5 give 0. For opposite signs, 5 and -2
                    // keep 5.
                    if (Math.Sign(angleIni) == Math.Sign(angleRot))
                    {
                        ejeAng = Math.Abs(angleRot) > Math.Abs(angleIni) ? 0 : angleIni - angleRot;
                    }
                    else
                    {
                        ejeAng = angleIni;
                    }
                }
            }

            // Each component keeps its computed value if that value exceeds 0.001 in magnitude, or
            // if the box holds exactly 0 or a value above 0.001. Otherwise the component is null,
            // so a negligible measured shift leaves an empty box empty.
            shiftFromPoint = new CustomShift()
            {
                H = Math.Abs(hValue) > 0.001 || (shiftFromText.H.HasValue && (Math.Abs(shiftFromText.H.Value) > 0.001 || shiftFromText.H.Value == 0)) ? hValue : (double?)null,
                V = Math.Abs(vValue) > 0.001 || (shiftFromText.V.HasValue && (Math.Abs(shiftFromText.V.Value) > 0.001 || shiftFromText.V.Value == 0))  ? vValue : (double?)null,
                Degrees = Math.Abs(ejeAng) > 0.001 || (shiftFromText.Degrees.HasValue && (Math.Abs(shiftFromText.Degrees.Value) > 0.001 || shiftFromText.Degrees.Value == 0)) ? ejeAng : (double?)null
            };
        }

        /// <summary>
        /// Runs on a box edit. It applies the full-maxilla change first and skips every other
        /// segment in a pass where that change moved points. It then stores the boxes and reopens
        /// the flags before calling UpdateValuesFromPoints, so the boxes end up showing the shift
        /// measured from the moved points instead of the raw typed text.
        /// </summary>
        private void UpdatePointsFromValues() //eje5 to points
        {
            if (!_isTextCangedNotified) return;
            var customPoints = (Dictionary<string, Point>)_controlador.TreatmentForControler.Values[STOValueType.Arcadas];
            _isPointsCangedNotified = false;
            _isTextCangedNotified = false;
            // FullMaxilarShift, en el caso de que se cambie el fullmaxillar no acepto los cambios a partir de ahí, no puedo tener un maxilar superior cambiado sin fullmaxillar
            bool fullmaxillar = TransformValue("MaxilarShift", customPoints, "546a9e32-0e9c-4595-93fa-af1dbe68e38f", "0dc0843c-6dc5-4106-8295-79d077793414", "5531c3ad-5cfc-4886-9233-0458fc6b5c44", "73e205fa-0a37-4234-8c74-43c2c4f1f08c", null);
            if (!fullmaxillar)
            {
                // PosteriorMaxillary
                TransformValue("MaxilarPostShift", customPoints, "5531c3ad-5cfc-4886-9233-0458fc6b5c44", null, "0dc0843c-6dc5-4106-8295-79d077793414", "73e205fa-0a37-4234-8c74-43c2c4f1f08c", "546a9e32-0e9c-4595-93fa-af1dbe68e38f");
                // AnteriorMaxillary
                TransformValue("MaxilarAntShift", customPoints, "0dc0843c-6dc5-4106-8295-79d077793414", null, "5531c3ad-5cfc-4886-9233-0458fc6b5c44", "546a9e32-0e9c-4595-93fa-af1dbe68e38f", "73e205fa-0a37-4234-8c74-43c2c4f1f08c");
                //Mandible
                TransformValue("MandibulaShift", customPoints, "9ed7c70d-681f-41ce-9f1d-09a5cc3de2d9", "ea451e5e-359a-4aef-9987-b4685febaea7", null, "0ea578fa-99dc-45d5-9cc7-b294024283aa", null);
                //MentoplastiaShift
                TransformValue("MentoplastiaShift", customPoints, "cb4ac47d-f0d1-4532-a716-a03b7e435c7e", "b6ceb1e3-9708-4000-bccc-c71a549f52b2", "9ed7c70d-681f-41ce-9f1d-09a5cc3de2d9", "82a8a24a-dd0c-4b8f-aaf1-c9919fd76827", "cb4ac47d-f0d1-4532-a716-a03b7e435c7e");
            }

            UpdateEnum();
            _isPointsCangedNotified = true;
            _isTextCangedNotified = true;
            UpdateValuesFromPoints();
        }

        /// <summary>
        /// Measures the segment as UpdateValuesFromPoints does, builds the transform for the gap
        /// between the typed and measured shift, and hands it to the controller's method for that
        /// segment when it is not the identity. Returns true only when the full maxilla was
        /// actually transformed.
        /// </summary>
        private bool TransformValue(string shiftPropertyName, Dictionary<string, Point> initPoints, string mainReferencePoint, string baseReferencePoint, string relatedReferencePoint, string rotationPoint1, string rotationPoint2) 
        {
            bool isFullMaxillary = false;
            CustomShift shiftFromText;
            CustomShift shiftFromPoint;
            DistinctivePointEntity referencePoint;
            GetValues(GetType().GetProperty(shiftPropertyName),out shiftFromText, out shiftFromPoint, initPoints, mainReferencePoint,out referencePoint, baseReferencePoint, relatedReferencePoint, rotationPoint1, rotationPoint2);
            // The mandible borrows the mentoplastia id only as the key for its rotation centre in
            // GetTransform. The measurement above has already used the mandible's own id.
            if (mainReferencePoint == "9ed7c70d-681f-41ce-9f1d-09a5cc3de2d9")
            {
                mainReferencePoint = "cb4ac47d-f0d1-4532-a716-a03b7e435c7e";
            }
            Transform trans = GetTransform(shiftFromText, shiftFromPoint, mainReferencePoint);
            // GetTransform leaves both children as identities when the increment is negligible, so
            // their combined matrix equals Identity and no transform is sent.
            if (trans.Value != Matrix.Identity)
            {
                switch (shiftPropertyName)
                {
                    case "MaxilarShift": //maxillary
                        _controlador.TransformFullMaxillary(trans);
                        isFullMaxillary = true;
                        break;
                    case "MaxilarAntShift"://AnteriorMaxillary
                        _controlador.TransformForeMaxillary(trans);
                        break;
                    case "MaxilarPostShift"://PosteriorMaxillary
                        _controlador.TransformBackMaxillary(trans);
                        break;
                    case "MandibulaShift"://Mandible
                        _controlador.TransformMandible(trans);
                        break;
                    case "MentoplastiaShift":
                        _controlador.TransformMenton(trans);
                        break;
                }
            }
            return isFullMaxillary;
        }

        /// <summary>
        /// The increment is the typed value minus the measured value, with null counting as 0. For
        /// example, an H box of 3 with a measured H of 1 gives an increment of 2. When every
        /// increment is under 0.001, the group holds an identity translate and an identity
        /// rotation.
        /// </summary>
        private Transform GetTransform(CustomShift shiftFromText, CustomShift shiftFromPoint, string referncePoint) 
        {
            var translateTransform = new TranslateTransform();
            var rotateTransformAnguloReferencia = new RotateTransform();
            var transformGroup = new TransformGroup();

            double hIncrement = (shiftFromText.H ?? 0) - (shiftFromPoint.H ?? 0);
            double vIncrement = (shiftFromText.V ?? 0) - (shiftFromPoint.V ?? 0);
            double degreesIncrement = (shiftFromText.Degrees ?? 0) - (shiftFromPoint.Degrees ?? 0);
            if (!IsMinValues(new CustomShift(){H = hIncrement, V = vIncrement, Degrees = degreesIncrement }))
            {
                translateTransform.X = CalculateXFromH(hIncrement, vIncrement);
                // Negated so that a positive V moves the segment up, because screen Y grows
                // downward in WPF.
                translateTransform.Y = -CalculateYFromV(hIncrement, vIncrement);

                // Without a centre for this id no rotation is applied, even when degreesIncrement
                // is non-zero.
                if (_controlador.ReferencesCenters.ContainsKey(referncePoint))
                {
                    rotateTransformAnguloReferencia.CenterX = _controlador.ReferencesCenters[referncePoint].X;
                    rotateTransformAnguloReferencia.CenterY = _controlador.ReferencesCenters[referncePoint].Y;
                    rotateTransformAnguloReferencia.Angle = degreesIncrement;
                }
                
            }

            // A TransformGroup applies its children in order, so the segment is shifted first and
            // then turned about the fixed centre.
            transformGroup.Children.Add(translateTransform);
            transformGroup.Children.Add(rotateTransformAnguloReferencia); 
            return transformGroup;
        }

        private double CalculateXFromH(double incH, double incV)
        {
            return CalculatePixelsFromDistance(incH, incV, true);
        }

        private double CalculateYFromV(double incH, double incV)
        {
            return CalculatePixelsFromDistance(incH, incV, false);
        }

        /// <summary>
        /// Expresses the H and V increment along unit vectors of the current reference lines and
        /// converts one screen component to pixels through the controller. With a horizontal
        /// reference (1,0), the vertical line runs along (0,1), so incH 2 gives incVector (-2,0),
        /// and the X branch returns CalculatePixels(2).
        /// </summary>
        private double CalculatePixelsFromDistance(double incH, double incV, bool isHorizontal)
        {
            var refHorLine = GetReferenceLine(true);
            var refVerLine = GetReferenceLine(false);
            var horVector = refHorLine.GetVector();
            var verVector = refVerLine.GetVector();
            horVector.Normalize();
            verVector.Normalize();
            var incVector = horVector * -incH + verVector * incV;
            return _controlador.CalculatePixels(isHorizontal ? -incVector.X : incVector.Y);
        }

        /// <summary>
        /// Getters build a fresh CustomShift from the three boxes on every read. Setters write
        /// straight into the boxes, so code that writes here closes _isTextCangedNotified first and
        /// any TextChanged raised by these writes is ignored.
        /// </summary>
        public CustomShift MaxilarShift
        {
            get { return new CustomShift() { H = MaxilarH.DoubleValue, V = MaxilarV.DoubleValue, Degrees = MaxilarDg.DoubleValue } ; }
            set 
            { 
                MaxilarH.DoubleValue = value.H; 
                MaxilarV.DoubleValue = value.V; 
                MaxilarDg.DoubleValue = value.Degrees; 
            }
        }

        public CustomShift MaxilarAntShift
        {
            get { return new CustomShift() { H = MaxilarAntH.DoubleValue, V = MaxilarAntV.DoubleValue, Degrees = MaxilarAntDg.DoubleValue }; }
            set
            {
                MaxilarAntH.DoubleValue = value.H;
                MaxilarAntV.DoubleValue = value.V;
                MaxilarAntDg.DoubleValue = value.Degrees;
            }
        }

        public CustomShift MaxilarPostShift
        {
            get { return new CustomShift() { H = MaxilarPostH.DoubleValue, V = MaxilarPostV.DoubleValue, Degrees = MaxilarPostDg.DoubleValue }; }
            set
            {
                MaxilarPostH.DoubleValue = value.H;
                MaxilarPostV.DoubleValue = value.V;
                MaxilarPostDg.DoubleValue = value.Degrees;
            }
        }

        public CustomShift MandibulaShift
        {
            get { return new CustomShift() { H = MandibulaH.DoubleValue, V = MandibulaV.DoubleValue, Degrees = MandibulaDg.DoubleValue }; }
            set
            {
                MandibulaH.DoubleValue = value.H;
                MandibulaV.DoubleValue = value.V;
                MandibulaDg.DoubleValue = value.Degrees;
            }
        }

        /// <summary>
        /// Reads and writes the grid's front-mandible row. UpdateEnum and UpdateBoxes do not store
        /// or load it.
        /// </summary>
        public CustomShift MandibulaAntShift
        {
            get { return new CustomShift() { H = MandibulaAntH.DoubleValue, V = MandibulaAntV.DoubleValue, Degrees = MandibulaAntDg.DoubleValue }; }
            set
            {
                MandibulaAntH.DoubleValue = value.H;
                MandibulaAntV.DoubleValue = value.V;
                MandibulaAntDg.DoubleValue = value.Degrees;
            }
        }

        /// <summary>
        /// Reads and writes the grid's back-mandible row. It is likewise not kept in Values.
        /// </summary>
        public CustomShift MandibulaPostShift
        {
            get { return new CustomShift() { H = MandibulaPostH.DoubleValue, V = MandibulaPostV.DoubleValue, Degrees = MandibulaPostDg.DoubleValue }; }
            set
            {
                MandibulaPostH.DoubleValue = value.H;
                MandibulaPostV.DoubleValue = value.V;
                MandibulaPostDg.DoubleValue = value.Degrees;
            }
        }

        public CustomShift MentoplastiaShift
        {
            get { return new CustomShift() { H = MentoplastiaH.DoubleValue, V = MentoplastiaV.DoubleValue, Degrees = MentoplastiaDg.DoubleValue }; }
            set
            {
                MentoplastiaH.DoubleValue = value.H;
                MentoplastiaV.DoubleValue = value.V;
                MentoplastiaDg.DoubleValue = value.Degrees;
            }
        }

        /// <summary>
        /// The getter ORs the flag of every checked toggle. The setter checks each toggle by
        /// masking the value with that toggle's flag and comparing the result with that flag.
        /// </summary>
        public ShiftType ShiftTypeActive
        {
            get { return (HButton.IsChecked == true ? ShiftType.H : ShiftType.None) | (VButton.IsChecked == true ? ShiftType.V : ShiftType.None) | (DgButton.IsChecked == true ? ShiftType.Dg : ShiftType.None); }
            set
            {
                HButton.IsChecked = ((int) value & (int)ShiftType.H) == (int)ShiftType.H;
                VButton.IsChecked = ((int) value & (int)ShiftType.V) == (int)ShiftType.V;
                DgButton.IsChecked = ((int) value & (int)ShiftType.Dg) == (int)ShiftType.Dg;
            }
        }

        /// <summary>
        /// Every box in the grid routes its edits here. With the flag open, the controller's
        /// PushDoAction runs before UpdatePointsFromValues moves any points.
        /// </summary>
        private void TextChanged(object sender, EventArgs e)
        {
            if (_isTextCangedNotified)
            {
                _controlador.PushDoAction();
                UpdatePointsFromValues();
            }
        }
 
        /// <summary>
        /// Dg excludes H and V: checking Dg clears both, and unchecking Dg checks both again.
        /// </summary>
        private void DgButton_Click(object sender, RoutedEventArgs e)
        {
            VButton.IsChecked = !DgButton.IsChecked;
            HButton.IsChecked = !DgButton.IsChecked;
            ChangedShiftType(ShiftTypeActive);
        }

        /// <summary>
        /// Dg is checked only when both H and V are off, so at least one mode always stays active.
        /// </summary>
        private void HVButton_Click(object sender, RoutedEventArgs e)
        {
            DgButton.IsChecked = VButton.IsChecked == false && HButton.IsChecked == false;
            ChangedShiftType(ShiftTypeActive);
        }

        /// <summary>
        /// Forces H and V on through ShiftTypeActive and hides Dg. No ChangedShiftType is raised
        /// here.
        /// </summary>
        public void DisableRotation()
        {
            ShiftTypeActive = ShiftType.H | ShiftType.V;
            DgButton.Visibility = Visibility.Collapsed;
        }

        internal void EnableRotation()
        {
            DgButton.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Builds the horizontal or vertical reference line from the selected entry's two initial
        /// points, using the vector from PointB to PointA. The vector is turned by 90 degrees for
        /// an entry that is not horizontal, and flipped so that its X is not negative. For example,
        /// A(10,5) and B(4,5) give (6,0): the horizontal line runs from (10,5) to (16,5) and the
        /// vertical line from (10,5) to (10,11). If either id is missing, the line starts at (0,0)
        /// and follows (1,0).
        /// </summary>
        internal Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Line GetReferenceLine(bool isHorizontal)
        {
            var selectedItem = ((RectaReferencia) ComboRecta.SelectedItem);
            var points = (Dictionary<string, Point>)_controlador.TreatmentForControler.Values[STOValueType.Arcadas];
            Point pointBase;
            Vector vector;
            if (points.ContainsKey(selectedItem.PointA) && points.ContainsKey(selectedItem.PointB))
            {
                pointBase = points[selectedItem.PointA];
                Point pointRelative = points[selectedItem.PointB];
                vector = pointBase - pointRelative;

                if (!selectedItem.IsHorizontal)
                {
                    vector = new Vector(-vector.Y, vector.X);           // V = (-Y,X)
                }

                if (isHorizontal && vector.X < 0)
                {
                    vector.Negate();
                }
                else if(!isHorizontal && vector.X<0)
                {
                    vector.Negate();
                }
            }
            else
            {
                pointBase = new Point();
                vector = new Vector(1, 0);
            }
            // The vertical line is the horizontal direction turned by 90 degrees, (-Y, X), from
            // the same base point.
            return isHorizontal ? new Line(pointBase, pointBase + vector) : new Line(pointBase, pointBase + new Vector(-vector.Y, vector.X));
        }

        private void ComboRecta_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The key is removed before Add so that the new type replaces any previously stored
            // one.
            if (_controlador.TreatmentForControler.Values.ContainsKey(STOValueType.RectaReferencia))
            {
                _controlador.TreatmentForControler.Values.Remove(STOValueType.RectaReferencia);                
            }
            _controlador.TreatmentForControler.Values.Add(STOValueType.RectaReferencia, ((RectaReferencia)ComboRecta.SelectedItem).RectaReferenciaTypes);
            // Shifts depend on the reference line, so the boxes are re-measured. The call does
            // nothing until Initialize has opened _isPointsCangedNotified.
            UpdateValuesFromPoints();
        }

        /// <summary>
        /// Hands the request to the navigation control passed in at construction.
        /// </summary>
        public void Animate_Click(object sender, RoutedEventArgs e)
        {
            _navigationControl.Animate();
        }
    }
}

/*
 * Sets up the treatment-prediction stages, records each computed measurement in the treatment's
 * value table, and draws the reference tracings on separate overlay canvases. The stage controls
 * are built once in InitalizeStagesDictionary and read back through typed properties keyed by
 * stage. The last four stages share one final control. The Update helpers all remove and then
 * re-add entries in Treatment.Values, so each key holds only the latest value; the structure and
 * point helpers also build up transforms on the stored copy. SetSketch and the Visible methods
 * redraw a chosen cephalometry onto its canvas and recolour it, and Recomenzar clears the values,
 * rebuilds the growth and prediction canvases and returns to the name stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Commons;
using Point = System.Windows.Point;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    public partial class VTOControlador : TreatmentControlador
    {
        /// <summary>
        /// Builds the stage-to-control map that the base class keeps as StagesControls; the typed
        /// properties below cast entries back by stage key, so each key must map to the matching
        /// control type.
        /// </summary>
        protected override Dictionary<Enum, UserControl> InitalizeStagesDictionary()
        {
            // One VTOFinal instance serves the three tooth-change stages and Modify, so moving
            // among them keeps the same control and its state; it is also stored in _final and
            // wired to the superposition button here.
            var final = new VTOFinal(NavigationControl);
            Dictionary<Enum, UserControl> stages = new Dictionary<Enum, UserControl>
            {
                {StagesVTO.InsertVTOName, new VTOName()},
                {StagesVTO.InsertRemainingGrowth, new VTOCrecimiento() },
                {StagesVTO.PredictableMaxilarChanges, new VTODesplazamientoA() },
                {StagesVTO.PredictableMandibulaChanges, new VTODesplazamientoCD() },
                {StagesVTO.MandibulaRotation, new VTORotacion() },
                {StagesVTO.LowerIncisalChanges, final },
                {StagesVTO.LowerMolarChanges, final },
                {StagesVTO.UpperDentalChanges, final },
                {StagesVTO.Modify, final }
            };

            _final = final;
            final.botonSuperposicion.Click += botonSuperposicion_Click;

            return stages;
        }

        #region VTO Values computes
        /// <summary>
        /// Measures the current angle between two reference points and stores it under VTOValue,
        /// replacing any earlier entry. The first call for a given initVtoValue also records that
        /// angle as the starting value; later calls leave that entry untouched, so it keeps the
        /// angle from the first visit. Returns the current angle.
        /// </summary>
        private double UpdateAngle(VTOValueType VTOValue, VTOValueType initVtoValue, DistinctivePointEntity puntoReferncia1, DistinctivePointEntity puntoReferncia2)
        {
            double actualAngle = AngleBetweenNormalReference(puntoReferncia1.Position, puntoReferncia2.Position);

            double result;
            if (!Treatment.Values.ContainsKey(initVtoValue))
            {
                result = actualAngle;
                Treatment.Values.Add(initVtoValue, result);
            }
            else
                result = (double)Treatment.Values[initVtoValue];

            // Dictionary.Add throws on an existing key, so the old entry is removed before the new
            // one is added; the other helpers follow the same pattern.
            if (Treatment.Values.ContainsKey(VTOValue))
                Treatment.Values.Remove(VTOValue);
            Treatment.Values.Add(VTOValue, actualAngle);

            return actualAngle;
        }


        /// <summary>
        /// Stores the displacement from puntoInicial to the point's current position, replacing any
        /// earlier vector under that key; for example, going from (10,20) to (13,16) gives the
        /// vector (3,-4).
        /// </summary>
        private Vector UpdateVector(VTOValueType VTOValue, Point puntoInicial, DistinctivePointEntity punto)
        {
            Vector result = punto.Position - puntoInicial;

            if (Treatment.Values.ContainsKey(VTOValue))
                Treatment.Values.Remove(VTOValue);
            Treatment.Values.Add(VTOValue, result);

            return result;
        }

        /// <summary>
        /// Records the distance as given, overwriting any previous entry, and returns the same
        /// value so callers can use it inline.
        /// </summary>
        private double UpdateDistance(VTOValueType VTOValue, double currentValue)
        {
            if (Treatment.Values.ContainsKey(VTOValue))
                Treatment.Values.Remove(VTOValue);
            Treatment.Values.Add(VTOValue, currentValue);

            return currentValue;
        }

        /// <summary>
        /// Keeps a running transformed copy of a structure's outline under VTOValue. With no
        /// transform, the entry is reset to the structure's current points. With a transform, the
        /// stored list (or the current points on first use) is transformed point by point, so
        /// successive calls build on each other: two translations of (5,0) leave each stored point
        /// shifted by 10.
        /// </summary>
        private void UpdateStructure(VTOValueType VTOValue, StructureEntity structure, Transform appliedTransform)
        {
            List<Point> points = structure.PointCollection.GetPoints;

            List<Point> result;
            if (Treatment.Values.ContainsKey(VTOValue))
            {
                result = (List<Point>)Treatment.Values[VTOValue];
                Treatment.Values.Remove(VTOValue);
            }
            else
                result = points;

            if (appliedTransform == null)
                Treatment.Values.Add(VTOValue, points);
            else
            {
                // A new list of transformed points is stored, so an undo snapshot keeps the old
                // list.
                Treatment.Values.Add(VTOValue, result.Select(p => appliedTransform.Transform(p)).ToList());
            }
        }

        /// <summary>
        /// Same running update as UpdateStructure, for a single landmark: a null transform resets
        /// the entry to the point's current position, otherwise the transform is applied to the
        /// stored position, so a stored (100,50) under a 90° rotation about the origin becomes
        /// (-50,100).
        /// </summary>
        private void UpdatePoint(VTOValueType VTOValue, DistinctivePointEntity point, Transform appliedTransform)
        {
            Point originPoint = point.Position;

            Point result;
            if (Treatment.Values.ContainsKey(VTOValue))
            {
                result = (Point)Treatment.Values[VTOValue];
                Treatment.Values.Remove(VTOValue);
            }
            else
                result = originPoint;

            if (appliedTransform == null)
                Treatment.Values.Add(VTOValue, originPoint);
            else
            {
                result = appliedTransform.Transform(result);
                Treatment.Values.Add(VTOValue, result);
            }
        }
        #endregion

        #region Sketchs
        /// <summary>
        /// Picks the step sketches from the report whose Guid equals NewGiocondaModel.VTOGuid,
        /// matching on the start of each sketch name. If two sketches share a prefix, the one
        /// enumerated last wins, and fields with no match keep their previous values. If no report
        /// has that Guid, report is null and the foreach throws.
        /// </summary>
        private void FillSketchs()
        {
            Report report = NewGiocondaModel.GetNewGiocondaModel(false, false).GetCurrentReports()
                .FirstOrDefault(e => e.Guid == NewGiocondaModel.VTOGuid);

            foreach (Sketch sketch in report.GetDependants<Sketch>())
            {
                // ToUpper makes the prefix test ignore case, and the else-if chain assigns each
                // sketch to at most one step.
                if (sketch.Name.ToUpper().StartsWith("VTO PASO 1"))
                    _sketchVTO1 = sketch;
                else if (sketch.Name.ToUpper().StartsWith("VTO PASO 2"))
                    _sketchVTO2 = sketch;
                else if (sketch.Name.ToUpper().StartsWith("VTO PASO 3"))
                    _sketchVTO3 = sketch;
                else if (sketch.Name.ToUpper().StartsWith("VTO PASO 4"))
                    _sketchVTO4 = sketch;
                else if (sketch.Name.ToUpper().StartsWith("VTO PASO 5"))
                    _sketchVTO5 = sketch;
            }
        }




        #region Controles de stage
        /// <summary>
        /// Typed accessors over StagesControls; each cast throws if the entry under that key is not
        /// the expected control type.
        /// </summary>
        private VTODesplazamientoA _controlDesplazamientoA
        {
            get { return (VTODesplazamientoA)StagesControls[StagesVTO.PredictableMaxilarChanges]; }
        }

        private VTODesplazamientoCD _controlDesplazamientoDC
        {
            get { return (VTODesplazamientoCD)StagesControls[StagesVTO.PredictableMandibulaChanges]; }
        }

        private VTORotacion _controlRotacion
        {
            get { return (VTORotacion)StagesControls[StagesVTO.MandibulaRotation]; }
        }



        /// <summary>
        /// Reads the Modify entry, which is the shared VTOFinal instance built in
        /// InitalizeStagesDictionary.
        /// </summary>
        private VTOFinal _globalControlVTOFinal
        {
            get { return (VTOFinal)StagesControls[StagesVTO.Modify]; }
        }

        private VTOCrecimiento _controlCrecimiento
        {
            get { return (VTOCrecimiento)StagesControls[StagesVTO.InsertRemainingGrowth]; }
        }

        private VTOName _controlName
        {
            get { return (VTOName)StagesControls[StagesVTO.InsertVTOName]; }
        }
        #endregion

        #endregion

        #region Get Control Set Sketch

        /// <summary>
        /// Draws the sketch onto each overlay currently shown. The growth canvas is drawn whenever
        /// it is visible, with measures only during the remaining-growth stage. The original and
        /// pre-centric-relation overlays, and the prediction canvas itself, are drawn only once the
        /// stage is past PreRelacionCentrica, which relies on the declaration order of StagesVTO.
        /// The prediction cephalometry is recoloured red at the end in every case.
        /// </summary>
        protected override void SetSketch(Sketch sketch, Cephalometry cephalometry = null, Canvas diapocanvas = null, bool isVisibleMeasures = true)
        {
            // Kept so that the Visible toggles can redraw the same sketch later.
            _sketch = sketch;

            if (_growthDiapocanvas.Visibility == Visibility.Visible)
            {
                base.SetSketch(sketch, _growthCeph, _growthDiapocanvas, _actualStage == StagesVTO.InsertRemainingGrowth);
                SetColor(Colors.Red, _growthCeph);
            }
            
            if (_actualStage > StagesVTO.PreRelacionCentrica)
            {
                if (_originalDiapocanvas.Visibility == Visibility.Visible)
                {
                    base.SetSketch(sketch, Treatment.BaseCephalometry, _originalDiapocanvas, false);
                    SetColor(Colors.Black, Treatment.BaseCephalometry);
                }

                // The pre-centric-relation treatment may be absent, and its overlay is then
                // skipped.
                if (_preRelacionCentricaTreatment != null)
                {
                    if (_preRelacionCentricaDiapocanvas.Visibility == Visibility.Visible)
                    {
                        base.SetSketch(sketch, _preRelacionCentricaTreatment.BaseCephalometry, _preRelacionCentricaDiapocanvas, false);
                        SetColor(Colors.Black, _preRelacionCentricaTreatment.BaseCephalometry);
                    }
                }

                // Of all the overlays, the prediction one is the one drawn with measures visible.
                base.SetSketch(sketch, _vtoCeph, _vtoDiapocanvas, true);
            }

            SetColor(Colors.Red, _vtoCeph);
        }
        #endregion

       
        #region Updating standard values
        /// <summary>
        /// Rebuilds the growth and prediction overlays from scratch. The old canvases are removed,
        /// fresh ones are added over the navigation ink canvas, and that ink canvas is hidden. The
        /// growth cephalometry is then cloned from the base one, and the stored mandibular,
        /// symphyseal, maxillary and soft-profile points are inserted as control points into
        /// structures found by fixed GUIDs. For the mandibular and symphyseal sets, points bound to
        /// one given taxonomy GUID are left out.
        /// </summary>
        private void ResetToParentCephalometry()
        {
           
            _navigationControl.RemoveInkCanvas(_growthDiapocanvas);
            _navigationControl.RemoveInkCanvas(_vtoDiapocanvas);

            _growthDiapocanvas = _navigationControl.AddNewInkCanvas(_navigationControl.InkCanvas);
            // With ClipToBounds false, tracings that move beyond the canvas bounds are still
            // drawn.
            _growthDiapocanvas.ClipToBounds = false;

            _vtoDiapocanvas = _navigationControl.AddNewInkCanvas(_navigationControl.InkCanvas);
            _vtoDiapocanvas.ClipToBounds = false;

            _navigationControl.InkCanvas.Visibility = Visibility.Hidden;

            // The clone has to happen before the inserts below, because they look up structures in
            // _growthCeph.
            CloneParentCephalometry(Treatment.BaseCephalometry, _growthCeph, _growthDiapocanvas);

            Cephalometry.InsertControlPointsInStructures(
                                                            _growthCeph.FindStructureFromGuid("30bbb9aa-c0bb-42a7-9b40-3b34ca781469"),
                                                            _puntosMandibulares.Where(e => e.BoundTaxonomyElement.Guid.ToString() != "2bf6ed59-c499-404f-bca7-7095572194b6").Select(e => e.Position).ToList()
                                                        );


            Cephalometry.InsertControlPointsInStructures(
                                                            _growthCeph.FindStructureFromGuid("866bec2d-fbdc-47bb-86fd-732135162967"),
                                                            _puntosSinfisales.Where(e => e.BoundTaxonomyElement.Guid.ToString() != "0d041856-5aaf-439a-b9bc-5ec82477fa6f").Select(e => e.Position).ToList()
                                                        );

            Cephalometry.InsertControlPointsInStructures(
                                                            _growthCeph.FindStructureFromGuid("c2e1d5d0-2ff1-49d5-b908-e73a75d535c5"),
                                                            _puntosMaxilares.Select(e => e.Position).ToList()
                                                        );

            // The upper soft profile gets its ordinary control points first, then a special point
            // found by its taxonomy GUID, compared without regard to case.
            StructureEntity structureS = _growthCeph.FindStructureFromGuid("cbeaed12-e135-4906-9101-96792a2eefdc");

            List<Point> pointsS = _puntosBlandosPerfilSuperior.Select(e => e.Position).ToList();

            Cephalometry.InsertControlPointsInStructures(
                                                          structureS,
                                                          pointsS
                                                        );

            // First throws if no upper-profile point is bound to this GUID.
            Point pointS = _puntosBlandosPerfilSuperior.First(e => String.Equals(e.BoundTaxonomyElement.Guid.ToString(),
                "83f20595-2300-4804-9d95-a633624664b5", StringComparison.InvariantCultureIgnoreCase)).Position;

            Cephalometry.InsertSpecialControlPointABlando(
                                                          structureS,
                                                          pointS,
                                                          pointsS
                                                        );

            StructureEntity structureI = _growthCeph.FindStructureFromGuid("c3e4c710-fea2-4960-abfc-79c024bafef5");

            List<Point> pointsI = _puntosBlandosPerfilInferior.Select(e => e.Position).ToList();

            Cephalometry.InsertControlPointsInStructures(
                                                          _growthCeph.FindStructureFromGuid("c3e4c710-fea2-4960-abfc-79c024bafef5"),
                                                          pointsI
                                                        );
            // As for the upper profile, First throws if no lower-profile point is bound to this
            // GUID.
            Point pointI = _puntosBlandosPerfilInferior.First(e => String.Equals(e.BoundTaxonomyElement.Guid.ToString(),
                "2c837254-13fb-40a1-a5da-42faa7770a4c", StringComparison.InvariantCultureIgnoreCase)).Position;

            Cephalometry.InsertSpecialControlPointBBlando(
                                                          structureI,
                                                          pointI,
                                                          pointsI
                                                        );

            // Makes the growth canvas the active drawing canvas before the profiles are redrawn.
            Diapocanvas = _growthDiapocanvas;

            MostrarPerfiles(false);
        }
        #endregion

        /// <summary>
        /// Applies one colour to a cephalometry's added landmarks (outline, fill and main colour),
        /// to all structure outlines, and to its guidelines and measure drawings. Defaults to
        /// Treatment.Cephalometry when none is given. Other draw-entity types keep their colours.
        /// </summary>
        private void SetColor(Color color, Cephalometry cephalometry = null)
        {
            if (cephalometry == null)
                cephalometry = Treatment.Cephalometry;

            foreach (DistinctivePointEntity e in cephalometry.AddedDistinctivePoints)
            {
                e.AlternativeOutlineColor = color;
                e.AlternativeFillColor = color;
                e.Color = color;
            }

            foreach (StructureEntity e in cephalometry.GetStructureEntities())
            {
                e.AlternativeOutlineColor = color;
            }

            foreach (BoundEntity e in cephalometry.DrawEntities)
            {
                if (e is GuidelineEntity)
                    (e as GuidelineEntity).AlternativeOutlineColor = color;
                if (e is MeasureDrawEntity)
                    (e as MeasureDrawEntity).Color = color;
            }
        }

        /// <summary>
        /// Maps toolbar buttons to stage changes or overlay toggles; every stage change is followed
        /// by PushDoAction, while overlay toggles are not.
        /// </summary>
        protected override void UpdateAtButtonClick(ButtonId buttonPressed, params object[] parameters)
        {
            switch (buttonPressed)
            {
                case ButtonId.Siguiente:
                    // Advances by enum value, so the stage order follows the declaration order of
                    // StagesVTO.
                    ChangeStage(_actualStage + 1);
                    PushDoAction();
                    break;
                case ButtonId.Anterior:
                    // Stepping back from the maxillary-changes stage needs confirmation; only an
                    // explicit Yes moves back, while No or Cancel leave the stage unchanged.
                    if (_actualStage != StagesVTO.PredictableMaxilarChanges)
                    {
                        ChangeStage(_actualStage - 1);
                        PushDoAction();
                    }
                    else
                    {
                        const string _message = "Se perderán los datos de ortopedia y desplazamientos dentales .¿Está seguro?";
                        const string _caption = "Se perderán datos";
                        MessageBoxResult result = CustomMessage.Show(_caption, _message, MessageBoxButton.YesNoCancel, CustomMessageType.Warning);

                        if (result == MessageBoxResult.Yes)
                        {
                            ChangeStage(_actualStage - 1);
                            PushDoAction();
                        }
                    }
                    break;
                case ButtonId.SiguienteEnd:
                    ChangeStage(StagesVTO.Modify);
                    PushDoAction();
                    break;
                // Jumps straight to the first tooth-change stage, which shows the shared final
                // control.
                case ButtonId.Dientes:
                    ChangeStage(StagesVTO.LowerIncisalChanges);
                    PushDoAction();
                    break;

                #region Boton ver Cefalometrias

                // Each toggle passes in the button's current pressed state, so the overlay follows
                // the button.
                case ButtonId.VerCefalometriaOriginal:
                    VisibleCephalometryBase(IsPressed(ButtonId.VerCefalometriaOriginal));
                    break;
                case ButtonId.VerCefalometriaCrecimiento:
                    VisibleCephalometryGrowth(IsPressed(ButtonId.VerCefalometriaCrecimiento));
                    break;
                case ButtonId.VerCefalometriaOriginalPreRelacionCentrica:
                    VisiblePreRelacionCentricaCephalometry(IsPressed(ButtonId.VerCefalometriaOriginalPreRelacionCentrica));
                    break;
                #endregion
            }
        }

        /// <summary>
        /// Shows or hides the original tracing in black. It is redrawn only when being shown;
        /// hiding just changes the canvas visibility, and ChangeVisibility runs in both cases.
        /// </summary>
        private void VisibleCephalometryBase(bool isVisible)
        {
            Color color = Colors.Black;

            if (isVisible)
            {
                base.SetSketch(_sketch, Treatment.BaseCephalometry, _originalDiapocanvas, false);
                SetColor(color, Treatment.BaseCephalometry);
            }

            _originalDiapocanvas.Visibility = isVisible ? Visibility.Visible : Visibility.Hidden;


            ChangeVisibility(Treatment.BaseCephalometry);
        }

        /// <summary>
        /// Same toggle for the growth tracing, in green; measures appear on it only during the
        /// remaining-growth stage.
        /// </summary>
        private void VisibleCephalometryGrowth(bool isVisible)
        {
            Color color = Colors.Green;

            if (isVisible)
            {
                base.SetSketch(_sketch, _growthCeph, _growthDiapocanvas, _actualStage == StagesVTO.InsertRemainingGrowth);
                SetColor(color, _growthCeph);
            }

            _growthDiapocanvas.Visibility = isVisible ? Visibility.Visible : Visibility.Hidden;
            ChangeVisibility(_growthCeph);
        }

        /// <summary>
        /// Toggle for the pre-centric-relation tracing; it does nothing when there is no such
        /// treatment.
        /// </summary>
        private void VisiblePreRelacionCentricaCephalometry(bool isVisible)
        {
            if (_preRelacionCentricaTreatment != null)
            {
                Color color = Colors.Black;

                if (isVisible)
                {
                    base.SetSketch(_sketch, _preRelacionCentricaTreatment.BaseCephalometry, _preRelacionCentricaDiapocanvas, false);
                    SetColor(color, _preRelacionCentricaTreatment.BaseCephalometry);
                }

                _preRelacionCentricaDiapocanvas.Visibility = isVisible ? Visibility.Visible : Visibility.Hidden;


                ChangeVisibility(_preRelacionCentricaTreatment.BaseCephalometry);
            }
        }

        /// <summary>
        /// After a Yes, the loading window stays up while the reset runs: the growth toggle is set,
        /// stored values are cleared, the overlays are rebuilt and the flow returns to the name
        /// stage. Unlike the button-driven stage changes, no PushDoAction follows.
        /// </summary>
        public override void Recomenzar()
        {
            MessageBoxResult result = CustomMessage.Show("Recomenzar tratamiento VTO", "Esta acción no puede deshacerse, se perderán todas las acciones y datos introducidos en el tratamiento. ¿Está seguro?", MessageBoxButton.YesNo, CustomMessageType.Warning);
            if (result == MessageBoxResult.Yes)
            {
                Cargando.MostrarVentanaCargando("Recomenzado tratamiento VTO...");
                PressButton(ButtonId.VerCefalometriaCrecimiento, false);
                VaciarTreatmentActual();
                ResetToParentCephalometry();
                ChangeStage(StagesVTO.InsertVTOName);
                Cargando.OcultarVentanaCargando();
            }
        }
        /// <summary>
        /// Removes every stored value, including the starting angles kept by UpdateAngle, so the
        /// next visit records fresh starting values.
        /// </summary>
        private void VaciarTreatmentActual()
        {
            Treatment.Values.Clear();
        }

        /// <summary>
        /// Opens the superposition comparison in a popup, seeded with the current treatment and the
        /// growth cephalometry, after setting PreventDispose on the navigation control. When the
        /// popup closes with a custom treatment, that panel is opened in the parent window; the
        /// popup is closed either way.
        /// </summary>
        void botonSuperposicion_Click(object sender, RoutedEventArgs e)
        {
            PopupWindow popupSuperposiciones = new PopupWindow();
            _navigationControl.PreventDispose = true;

            SuperpositionTreatments.SuperposicionesVTO superposicionesVTO = new SuperpositionTreatments.SuperposicionesVTO();
            // The as-cast yields null when Studiable is not a Treatment.
            superposicionesVTO.Initialize(Studiable as Treatment, _growthCeph);

            superposicionesVTO.ClosePopupSuperposiciones += custom =>
            {
                if (custom != null)
                    _parentWindow.ShowPanelHidePrevious(PanelesVentanas.MenuDialogoImpresion, custom);
                popupSuperposiciones.HideAndClose();
            };
            popupSuperposiciones.ShowPopup(superposicionesVTO, _parentWindow);
        }
    }
}

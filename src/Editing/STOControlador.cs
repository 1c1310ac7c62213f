/*
 * Runs a staged surgical treatment-planning workflow over a cloned cephalometry. The clone is
 * drawn on its own ink canvas, with a second canvas for the base tracing and another for the
 * pre-relación-céntrica tracing. Button clicks enter UpdateAtButtonClick, which moves between
 * StagesSTO values through ChangeStage. ChangeStage resets the shared buttons and sliders, runs
 * the helpers for the new stage, enables that stage's sliders on _controlSTOFinal, recolours the
 * clone red and stores the stage in Treatment.Values. Recomenzar clears everything and rebuilds
 * the canvases through ResetToParentCephalometry. Dragging the tracked points or profiles calls
 * the transform and CalculateLinesMorphing handlers.
 */
using System;
using System.Linq;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using System.Windows;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Ink;
using Zenvidor.Panacea.Gioconda.Commons;
using System.Xaml;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using Zenvidor.Panacea.Gioconda.FenraNix;
using System.Windows.Controls.Primitives;
using System.Printing;
using Newtonsoft.Json;
using System.Windows.Forms.VisualStyles;
using OrthodonticModel = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    public sealed partial class STOControlador : TreatmentControlador
    {
        /// <summary>
        /// Resetear tratamiento
        /// </summary>
        private void ResetToParentCephalometry()
        {
            // Discards both existing canvases and creates fresh ones on the navigation control's
            // InkCanvas, so strokes and handlers from the previous clone do not carry over.
            _navigationControl.RemoveInkCanvas(_stoDiapocanvas);
            _navigationControl.RemoveInkCanvas(_originalDiapocanvas);
            _originalDiapocanvas = _navigationControl.AddNewInkCanvas(_navigationControl.InkCanvas);
            // With ClipToBounds false, strokes that reach past the canvas edge are still drawn
            // instead of being cut off.
            _originalDiapocanvas.ClipToBounds = false;
            _stoDiapocanvas = _navigationControl.AddNewInkCanvas(_navigationControl.InkCanvas);
            _stoDiapocanvas.ClipToBounds = false;
            // Hides the navigation control's own InkCanvas so only the two new canvases show.
            _navigationControl.InkCanvas.Visibility = Visibility.Hidden;
            // Copies the base cephalometry into Treatment.Cephalometry on the STO canvas. The
            // calls after it (ENS generation, molar points, point organisation, control points,
            // VTO, enums) read that freshly cloned cephalometry and canvas, so they must come
            // after this line.
            CloneParentCephalometry(Treatment.BaseCephalometry, Treatment.Cephalometry, _stoDiapocanvas);
            Treatment.GenerateENS(_stoDiapocanvas, _navigationControl);
            SetPuntosMolares(_stoDiapocanvas, Treatment.Cephalometry);
            OrganizeDistinctivePoints(Treatment.Cephalometry);
            InsertControlPoints();
            InitVTO();
            UpdateEnums();

            // The cloned points are new objects, so their Selected and Moved handlers must be
            // attached here after every reset.
            foreach (OrthodonticModel.DistinctivePointEntity p in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                p.Selected += distinctivePointEntity_Selected;
            }
            foreach (OrthodonticModel.DistinctivePointEntity x in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                x.Moved += point_Moved;
            }

            foreach (OrthodonticModel.StructureEntity s in Treatment.Cephalometry.GetStructureEntities())
            {
                s.Moved += structure_Moved;
            }

            // Leaves base.Diapocanvas on the original canvas. ChangeStage sets it to the STO
            // canvas before its switch, so in the InsertSTOName stage this reset leaves it
            // pointing back at the original canvas.
            base.Diapocanvas = _originalDiapocanvas;
        }
        /// <summary>
        /// Recolours one cephalometry; a null argument means Treatment.Cephalometry. Points get
        /// outline, fill and main colour; structures get only their alternative outline; among draw
        /// entities only guidelines (outline) and measure drawings (colour) change, and all other
        /// bound entities keep their colours.
        /// </summary>
        private void SetColor(System.Windows.Media.Color color, OrthodonticModel.Cephalometry cephalometry = null)
        {
            if (cephalometry == null) cephalometry = Treatment.Cephalometry;
            foreach (OrthodonticModel.DistinctivePointEntity p in cephalometry.AddedDistinctivePoints)
            {
                p.AlternativeOutlineColor = color;
                p.AlternativeFillColor = color;
                p.Color = color;
            }
            foreach (OrthodonticModel.StructureEntity e in cephalometry.GetStructureEntities())
            {
                e.AlternativeOutlineColor = color;
            }
            foreach (OrthodonticModel.BoundEntity b in cephalometry.DrawEntities)
            {
                if (b is OrthodonticModel.GuidelineEntity)
                {
                    (b as OrthodonticModel.GuidelineEntity).AlternativeOutlineColor = color;

                }
                if (b is OrthodonticModel.MeasureDrawEntity)
                {
                    (b as OrthodonticModel.MeasureDrawEntity).Color = color;

                }
            }
        }
        /// <summary>
        /// Dispatches toolbar buttons. Navigation buttons change stage and then call PushDoAction;
        /// overlay buttons only toggle visibility; the rotation button flips the slider shift mode.
        /// </summary>
        protected override void UpdateAtButtonClick(ButtonId buttonPressed, params object[] parameters)
        {
            switch (buttonPressed)
            {
                case ButtonId.Siguiente:
                    // Adds one to the enum's underlying value, so the next stage is whichever
                    // StagesSTO member has that value.
                    ChangeStage(_actualStage + 1);
                    PushDoAction();
                    break;
                case ButtonId.Anterior:
                    // Going back from MaxilarChanges restarts the whole treatment through
                    // Recomenzar, which asks its own confirmation.
                    if (_actualStage == StagesSTO.MaxilarChanges)
                    {
                        Recomenzar();
                        PushDoAction();
                    }
                    else if (_actualStage == StagesSTO.InsertDentalChanges)
                    {
                        // Going back from InsertDentalChanges asks first; only Yes changes stage,
                        // while No or Cancel leaves the stage and undo stack untouched.
                        var result = CustomMessage.Show("Se perderán datos", "Se perderán los datos de desplazamientos dentales de la predicción VTO .¿Está seguro?", MessageBoxButton.YesNoCancel, CustomMessageType.Warning);
                        if (result == MessageBoxResult.Yes)
                        {
                            ChangeStage(_actualStage - 1);
                            PushDoAction();
                        }

                    }
                    else
                    {
                        ChangeStage(_actualStage - 1);
                        PushDoAction();
                    }
                    break;
                case ButtonId.SiguienteEnd:
                    // Jumps straight to Final; the Final case runs every surgical helper, so
                    // stages skipped this way still get their points and handlers set up.
                    ChangeStage(StagesSTO.Final);
                    PushDoAction();
                    break;
                case ButtonId.VerCefalometriaOriginal:
                    // The overlay follows the toggle's pressed state, so pressing the button again
                    // hides it.
                    VisibleCephalometry(IsPressed(ButtonId.VerCefalometriaOriginal));
                    break;
                case ButtonId.ActivarDesactivarRotacion:
                    // Toggles the slider mode: Dg becomes H|V, and any other value (including H|V)
                    // becomes Dg.
                    if (_controlSTOFinal.ShiftTypeActive == ShiftType.Dg)
                    {
                        _controlSTOFinal.ShiftTypeActive = ShiftType.H | ShiftType.V;
                    }
                    else
                    {
                        _controlSTOFinal.ShiftTypeActive = ShiftType.Dg;
                    }
                    break;
                case ButtonId.VerCefalometriaOriginalPreRelacionCentrica:
                    VisiblePreRelacionCentricaCephalometry(IsPressed(ButtonId.VerCefalometriaOriginalPreRelacionCentrica));
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Shows or hides the base tracing in black on the original canvas. Only stages whose
        /// underlying value is above 200 can show it; at any other stage it is forced hidden
        /// whatever the button says.
        /// </summary>
        private void VisibleCephalometry(bool isVisible)
        {
            if ((int)_actualStage > 200)
            {
                _originalDiapocanvas.Visibility = isVisible ? Visibility.Visible : Visibility.Hidden;
                SetColor(Colors.Black, Treatment.BaseCephalometry);
                SetSketch(_sketch, Treatment.BaseCephalometry, _originalDiapocanvas, false);
            }
            else
            {
                _originalDiapocanvas.Visibility = Visibility.Hidden;
            }

        }

        /// <summary>
        /// Does nothing when there is no pre-relación-céntrica treatment. The sketch and black
        /// colour are applied only when the overlay becomes visible, but visibility and
        /// ChangeVisibility are updated in both directions.
        /// </summary>
        private void VisiblePreRelacionCentricaCephalometry(bool isVisible)
        {
            if (_preRelacionCentricaTreatment != null)
            {
                var color = Colors.Black;
                if (isVisible)
                {
                    SetSketch(_sketch, _preRelacionCentricaTreatment.BaseCephalometry, _preRelacionCentricaDiapocanvas, false);
                    SetColor(color, _preRelacionCentricaTreatment.BaseCephalometry);

                }
                _preRelacionCentricaDiapocanvas.Visibility = isVisible ? Visibility.Visible : Visibility.Hidden;
                ChangeVisibility(_preRelacionCentricaTreatment.BaseCephalometry);


            }
        }
        /// <summary>
        /// Asks for confirmation and returns unless the answer is Yes. Otherwise it clears the
        /// reference centres and stored values, rebuilds the canvases, and returns to InsertSTOName
        /// with a loading window shown throughout. ChangeStage for InsertSTOName calls
        /// ResetToParentCephalometry again.
        /// </summary>
        public override void Recomenzar()
        {
            MessageBoxResult result = CustomMessage.Show("Recomenzar tratamiento STO", "Esta acción no puede deshacerse, se perderán todas las acciones y datos introducidos en el tratamiento. ¿Está seguro?", MessageBoxButton.YesNo, CustomMessageType.Warning);
            if (result != MessageBoxResult.Yes) return;
            Cargando.MostrarVentanaCargando("Recomenzado tratamiento STO...");
            _referencesCenters.Clear();
            VaciarTreatmentActual();
            ResetToParentCephalometry();
            ChangeStage(StagesSTO.InsertSTOName);

            Cargando.OcultarVentanaCargando();
        }
        private void VaciarTreatmentActual()
        {
            // Removes every stored value, the Stage entry included; ChangeStage adds Stage back at
            // its end.
            Treatment.Values.Clear();
        }

        /// <summary>
        /// Entry point for every stage change. The base call runs first, then shared UI reset, then
        /// the stage-specific setup, and last the colour, labels, stored stage and overlays.
        /// </summary>
        protected override void ChangeStage(Enum genericStage)
        {
            base.ChangeStage(genericStage);
            var stage = (StagesSTO)genericStage;
            // Cleared on every change; the stage helpers below add the points they make visible.
            _listVisiblePoints.Clear();
            _parentWindow.IsModifiedCase = true;

            // _previousStage holds the outgoing stage. CoordinationArcades uses it to tell a real
            // stage change from re-entering the same stage.
            _previousStage = _actualStage;
            _actualStage = stage;
            // Leaving coordination records where the user left the maxilla, replacing any earlier
            // record, so MaxillarySurgicalChanges keeps the coordination.
            if (_previousStage == StagesSTO.CoordinationArcades && stage != StagesSTO.CoordinationArcades)
                Treatment.Values[STOValueType.ArcadasCoordinadas] = Treatment.Cephalometry.AddedDistinctivePoints.ToDictionary(p => p.BoundTaxonomyElement.Guid.ToString(), p => p.Position);
            // Resets the navigation buttons to visible and enabled on every stage; the Final case
            // disables Siguiente and SiguienteEnd again afterwards.
            ShowButton(ButtonId.SiguienteEnd, true);
            ShowButton(ButtonId.Dientes, false);
            ShowButton(ButtonId.Ortopedia, false);
            ShowButton(ButtonId.Siguiente, true);
            EnableButton(ButtonId.Siguiente, true);
            EnableButton(ButtonId.Anterior, true);
            EnableButton(ButtonId.SiguienteEnd, true);

            // The four lock and close-curve buttons are set to the _HiddenDisableNotPressed state
            // at every stage.
            ButtonStates[ButtonId.BloquearTodo] = FlagButtonState._HiddenDisableNotPressed;
            ButtonStates[ButtonId.BloquearEstructuras] = FlagButtonState._HiddenDisableNotPressed;
            ButtonStates[ButtonId.BloquearPerfiles] = FlagButtonState._HiddenDisableNotPressed;
            ButtonStates[ButtonId.CerrarCurvas] = FlagButtonState._HiddenDisableNotPressed;


            var treatment = Treatment;
            // Defaults for every stage: chin rotation slider collapsed and shift mode H|V.
            // OcclusalPlaneSurgicalRotation switches the mode to Dg, and Final calls it, so Final
            // ends in Dg mode.
            _controlSTOFinal.MentoplastiaDg.Visibility = Visibility.Collapsed;
            _controlSTOFinal.ShiftTypeActive = ShiftType.H | ShiftType.V;

            base.Diapocanvas = _stoDiapocanvas;
            switch (stage)
            {
                case StagesSTO.InsertSTOName:
                    // Returning to the naming stage rebuilds the clone from the base cephalometry,
                    // which discards all earlier movements.
                    ResetToParentCephalometry();
                    SetSketch(_sketch);
                    InsertSTOName(treatment);
                    break;
                case StagesSTO.InsertDentalChanges:
                    // After the dental changes are applied, every point is unfixed so it can be
                    // dragged in this stage.
                    LowerIncisalChanges();
                    LowerMolarChanges();
                    UpperDentalChanges();
                    foreach (OrthodonticModel.DistinctivePointEntity d in Treatment.Cephalometry.AddedDistinctivePoints)
                    {
                        d.IsFix = false;
                    }
                    SetSketch(_sketchSTO1);
                    SetColor(Colors.Red);
                    break;
                case StagesSTO.CoordinationArcades:
                    // Passes true only when arriving from a different stage. For example, a change
                    // from InsertDentalChanges passes true, while re-entering CoordinationArcades
                    // passes false.
                    CoordinationArcades(!(_previousStage == _actualStage));
                    // Initialize is not run here, so the reference line for the H and V drags is
                    // chosen as UpdateBoxes chooses it: the stored one, else the first.
                    if (_controlSTOFinal.ComboRecta.SelectedItem == null)
                        _controlSTOFinal.ComboRecta.SelectedItem = _controlSTOFinal.ComboRecta.Items.Cast<STOFinal.RectaReferencia>()
                            .FirstOrDefault(rr => Treatment.Values.ContainsKey(STOValueType.RectaReferencia)
                                && rr.RectaReferenciaTypes == (STOFinal.RectaReferenciaTypes)Treatment.Values[STOValueType.RectaReferencia])
                            ?? _controlSTOFinal.ComboRecta.Items[0];

                    SetSketch(_sketchSTO2);
                    break;
                case StagesSTO.MaxilarChanges:
                    // From MaxilarChanges onward, each stage calls CoordinationArcades(false) and
                    // _controlSTOFinal.Initialize() before its own helper.
                    CoordinationArcades(false);
                    _controlSTOFinal.Initialize();

                    MaxillarySurgicalChanges();
                    SetSketch(_sketchSTO3);
                    // Only the maxillary sliders (whole, anterior and posterior; H, V and Dg) are
                    // enabled here; mandible and chin sliders are disabled.
                    _controlSTOFinal.MaxilarV.IsEnabled = true;
                    _controlSTOFinal.MaxilarH.IsEnabled = true;
                    _controlSTOFinal.MaxilarDg.IsEnabled = true;
                    _controlSTOFinal.MaxilarAntH.IsEnabled = true;
                    _controlSTOFinal.MaxilarAntV.IsEnabled = true;
                    _controlSTOFinal.MaxilarAntDg.IsEnabled = true;
                    _controlSTOFinal.MaxilarPostH.IsEnabled = true;
                    _controlSTOFinal.MaxilarPostV.IsEnabled = true;
                    _controlSTOFinal.MaxilarPostDg.IsEnabled = true;
                    _controlSTOFinal.MandibulaH.IsEnabled = false;
                    _controlSTOFinal.MandibulaV.IsEnabled = false;
                    _controlSTOFinal.MandibulaDg.IsEnabled = false;
                    _controlSTOFinal.MentoplastiaH.IsEnabled = false;
                    _controlSTOFinal.MentoplastiaV.IsEnabled = false;
                    _controlSTOFinal.MentoplastiaDg.IsEnabled = false;
                    break;
                case StagesSTO.AutorrotacionMandibular:
                    CoordinationArcades(false);
                    _controlSTOFinal.Initialize();

                    MandibulaRotation();
                    AutorrotacionMandibular();
                    SetSketch(_sketchSTO4);
                    // Every slider is disabled in this stage; MentoplastiaDg is not touched here
                    // and stays collapsed from the common reset.
                    _controlSTOFinal.MaxilarV.IsEnabled = false;
                    _controlSTOFinal.MaxilarH.IsEnabled = false;
                    _controlSTOFinal.MaxilarDg.IsEnabled = false;
                    _controlSTOFinal.MaxilarAntH.IsEnabled = false;
                    _controlSTOFinal.MaxilarAntV.IsEnabled = false;
                    _controlSTOFinal.MaxilarAntDg.IsEnabled = false;
                    _controlSTOFinal.MaxilarPostH.IsEnabled = false;
                    _controlSTOFinal.MaxilarPostV.IsEnabled = false;
                    _controlSTOFinal.MaxilarPostDg.IsEnabled = false;
                    _controlSTOFinal.MandibulaH.IsEnabled = false;
                    _controlSTOFinal.MandibulaV.IsEnabled = false;
                    _controlSTOFinal.MandibulaDg.IsEnabled = false;
                    _controlSTOFinal.MentoplastiaH.IsEnabled = false;
                    _controlSTOFinal.MentoplastiaV.IsEnabled = false;
                    break;
                case StagesSTO.MandibularChanges:
                    CoordinationArcades(false);
                    _controlSTOFinal.Initialize();

                    MandibleSurgicalChanges();
                    SetSketch(_sketchSTO5);
                    _controlSTOFinal.MaxilarV.IsEnabled = false;
                    _controlSTOFinal.MaxilarH.IsEnabled = false;
                    _controlSTOFinal.MaxilarDg.IsEnabled = false;
                    _controlSTOFinal.MaxilarAntH.IsEnabled = false;
                    _controlSTOFinal.MaxilarAntV.IsEnabled = false;
                    _controlSTOFinal.MaxilarAntDg.IsEnabled = false;
                    _controlSTOFinal.MaxilarPostH.IsEnabled = false;
                    _controlSTOFinal.MaxilarPostV.IsEnabled = false;
                    _controlSTOFinal.MaxilarPostDg.IsEnabled = false;
                    // Only the three mandible sliders are enabled.
                    _controlSTOFinal.MandibulaH.IsEnabled = true;
                    _controlSTOFinal.MandibulaV.IsEnabled = true;
                    _controlSTOFinal.MandibulaDg.IsEnabled = true;
                    _controlSTOFinal.MentoplastiaH.IsEnabled = false;
                    _controlSTOFinal.MentoplastiaV.IsEnabled = false;
                    break;
                case StagesSTO.OcclusalPlaneRotation:
                    CoordinationArcades(false);
                    _controlSTOFinal.Initialize();
                    // Rotation is enabled before OcclusalPlaneSurgicalRotation, which sets the Dg
                    // shift mode and attaches the drag handler.
                    _controlSTOFinal.EnableRotation();

                    OcclusalPlaneSurgicalRotation();
                    SetSketch(_sketchSTO6);


                    _controlSTOFinal.MaxilarV.IsEnabled = false;
                    _controlSTOFinal.MaxilarH.IsEnabled = false;
                    _controlSTOFinal.MaxilarDg.IsEnabled = false;
                    _controlSTOFinal.MaxilarAntH.IsEnabled = false;
                    _controlSTOFinal.MaxilarAntV.IsEnabled = false;
                    _controlSTOFinal.MaxilarAntDg.IsEnabled = false;
                    _controlSTOFinal.MaxilarPostH.IsEnabled = false;
                    _controlSTOFinal.MaxilarPostV.IsEnabled = false;
                    _controlSTOFinal.MaxilarPostDg.IsEnabled = false;
                    _controlSTOFinal.MandibulaH.IsEnabled = false;
                    _controlSTOFinal.MandibulaV.IsEnabled = false;
                    _controlSTOFinal.MandibulaDg.IsEnabled = false;
                    _controlSTOFinal.MentoplastiaH.IsEnabled = false;
                    _controlSTOFinal.MentoplastiaV.IsEnabled = false;
                    break;
                case StagesSTO.MentonChanges:
                    CoordinationArcades(false);
                    _controlSTOFinal.Initialize();

                    MentonSurgicalChanges();
                    SetSketch(_sketchSTO7);
                    _controlSTOFinal.MaxilarV.IsEnabled = false;
                    _controlSTOFinal.MaxilarH.IsEnabled = false;
                    _controlSTOFinal.MaxilarDg.IsEnabled = false;
                    _controlSTOFinal.MaxilarAntH.IsEnabled = false;
                    _controlSTOFinal.MaxilarAntV.IsEnabled = false;
                    _controlSTOFinal.MaxilarAntDg.IsEnabled = false;
                    _controlSTOFinal.MaxilarPostH.IsEnabled = false;
                    _controlSTOFinal.MaxilarPostV.IsEnabled = false;
                    _controlSTOFinal.MaxilarPostDg.IsEnabled = false;
                    _controlSTOFinal.MandibulaH.IsEnabled = false;
                    _controlSTOFinal.MandibulaV.IsEnabled = false;
                    _controlSTOFinal.MandibulaDg.IsEnabled = false;
                    // Only the chin H and V sliders are enabled.
                    _controlSTOFinal.MentoplastiaH.IsEnabled = true;
                    _controlSTOFinal.MentoplastiaV.IsEnabled = true;
                    break;
                case StagesSTO.Final:
                    CoordinationArcades(false);
                    _controlSTOFinal.Initialize();

                    // Final replays every surgical helper in stage order and adds the aesthetic
                    // plane, so all drag handlers are active together.
                    MaxillarySurgicalChanges();
                    AutorrotacionMandibular();
                    OcclusalPlaneSurgicalRotation();
                    MandibleSurgicalChanges();
                    MentonSurgicalChanges();
                    AestheticPlaneSurgical();
                    _controlSTOFinal.EnableRotation();
                    SetSketch(_sketchSTO8);
                    EnableButton(ButtonId.Siguiente, false);
                    EnableButton(ButtonId.SiguienteEnd, false);
                    // Unfixing both profile entities lets them be dragged in Final; their Moving
                    // events drive CalculateLinesMorphing.
                    _perfilInferiorEntity.IsFix = false;
                    _perfilSuperiorEntity.IsFix = false;
                    // In Final, every slider that a single earlier stage enabled is enabled.
                    _controlSTOFinal.MaxilarV.IsEnabled = true;
                    _controlSTOFinal.MaxilarH.IsEnabled = true;
                    _controlSTOFinal.MaxilarDg.IsEnabled = true;
                    _controlSTOFinal.MaxilarAntH.IsEnabled = true;
                    _controlSTOFinal.MaxilarAntV.IsEnabled = true;
                    _controlSTOFinal.MaxilarAntDg.IsEnabled = true;
                    _controlSTOFinal.MaxilarPostH.IsEnabled = true;
                    _controlSTOFinal.MaxilarPostV.IsEnabled = true;
                    _controlSTOFinal.MaxilarPostDg.IsEnabled = true;
                    _controlSTOFinal.MandibulaH.IsEnabled = true;
                    _controlSTOFinal.MandibulaV.IsEnabled = true;
                    _controlSTOFinal.MandibulaDg.IsEnabled = true;
                    _controlSTOFinal.MentoplastiaH.IsEnabled = true;
                    _controlSTOFinal.MentoplastiaV.IsEnabled = true;
                    break;

                default:
                    break;
            }
            // Recolours the clone red after every stage, including the stages that did not call
            // SetColor in their case.
            SetColor(Colors.Red);
            // The snapshot title follows the new stage's text from TextoFase.
            _editorSnapShot.DescriptionSnapShot.Titulo = TextoFase();
            ActualizaLabels();

            // Inserts or updates the Stage entry so Treatment.Values always holds the current
            // stage, even right after VaciarTreatmentActual has cleared it.
            if (Treatment.Values.ContainsKey(global::Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.STOValueType.State))
            {
                Treatment.Values[global::Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.STOValueType.State] = _actualStage;
            }
            else
            {
                Treatment.Values.Add(global::Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.STOValueType.State, _actualStage);
            }

            // The overlays are applied again after _actualStage changes, because
            // VisibleCephalometry depends on the stage value.
            VisibleCephalometry(IsPressed(ButtonId.VerCefalometriaOriginal));
            VisiblePreRelacionCentricaCephalometry(IsPressed(ButtonId.VerCefalometriaOriginalPreRelacionCentrica));

            ChangeVisibility(Treatment.Cephalometry);


            // Both profile entities share one Moving handler.
            _perfilInferiorEntity.Moving += _perfilInferiorEntity_Moving;
            _perfilSuperiorEntity.Moving += _perfilInferiorEntity_Moving;
        }

        /// <summary>
        /// Recomputes the morphing lines on every Moving event of either profile entity; the
        /// distance argument is not used.
        /// </summary>
        private void _perfilInferiorEntity_Moving(OrthodonticModel.Entity sender, Point distance)
        {
            CalculateLinesMorphing();
        }

        /// <summary>
        /// Switches the sliders to Dg mode and makes one point the draggable rotation handle. That
        /// point is found by its taxonomy GUID among the added points.
        /// </summary>
        private void OcclusalPlaneSurgicalRotation()
        {
            _controlSTOFinal.ShiftTypeActive = ShiftType.Dg;
            DistinctivePointEntity PuntoB = null;
            // The point found here by GUID supplies the rotation centre position. If it is absent,
            // the Position read below fails once the matching handle point exists.
            DistinctivePointEntity highermesial = GetPuntoByGuid("0ea578fa-99dc-45d5-9cc7-b294024283aa", Treatment.Cephalometry);


            foreach (DistinctivePointEntity d in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                switch (d.BoundTaxonomyElement.Guid.ToString())
                {
                    case "39738df7-2189-4283-be3b-56dfcccb3845":
                        // Stores the centre only the first time this key is seen, so repeated
                        // stage entries keep the first recorded centre.
                        if (!ReferencesCenters.ContainsKey(d.BoundTaxonomyElement.Guid.ToString()))
                        {
                            ReferencesCenters.Add(d.BoundTaxonomyElement.Guid.ToString(), highermesial.Position);
                        }
                        _listVisiblePoints.Add(d);
                        PuntoB = d;
                        break;
                    default:
                        break;
                }
            }

            // The reference centre marker is hidden and fixed so it cannot be dragged during the
            // rotation.
            _referenceCenterPoint.IsVisible = false;
            _referenceCenterPoint.IsFix = true;
            if (PuntoB != null)
            {
                // Dragging the handle point now drives occlusalPlaneSurgicalRotationMoving;
                // selecting it makes it the active point.
                PuntoB.Moving += occlusalPlaneSurgicalRotationMoving;
                PuntoB.Select();
            }

        }


        /// <summary>
        /// Finds the aesthetic-plane point by its taxonomy GUID, adds it to the visible points, and
        /// attaches aestheticPlaneSurgicalMovingSn to its Moving event; without a match, no handler
        /// is attached.
        /// </summary>
        private void AestheticPlaneSurgical()
        {
            DistinctivePointEntity occlusal = null;

            foreach (DistinctivePointEntity d in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                switch (d.BoundTaxonomyElement.Guid.ToString())
                {
                    case "5545de42-8ae3-4535-9c63-d1bd411fd558":
                        _listVisiblePoints.Add(d);
                        occlusal = d;
                        break;
                    default:
                        break;
                }
            }
            if (occlusal != null) occlusal.Moving += aestheticPlaneSurgicalMovingSn;
        }

        private void occlusalPlaneSurgicalRotationMoving(OrthodonticModel.Entity sender, Point distance)
        {
            // A zero move ends here. For example, a distance of (0,0) has length 0 and returns,
            // while (3,4) has length 5 and continues to the transform.
            if (new Vector(distance.X, distance.Y).Length == 0) return;
            // GetTransform builds a transform from the drag distance and the dragged entity;
            // TransformOcclusalPlaneSurgical applies it before the morphing lines are recomputed.
            var transform = GetTransform(distance, sender);
            TransformOcclusalPlaneSurgical(transform, sender);

            CalculateLinesMorphing();
        }
    }
}

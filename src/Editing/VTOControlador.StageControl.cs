/*
 * Drives the step-by-step editing of a visual treatment objective on a cephalometric tracing, and
 * keeps typed displacements and dragged landmarks in step. ChangeStage is the entry point. It
 * resets the shared button layout and the visible-point list, runs any pending timer tick, and
 * builds the working VTO cephalometry when leaving the growth stage. It then runs the stage's
 * setup, which finds landmarks by taxonomy Guid and hooks their Moving events. The text-changed
 * handlers copy a value into its twin box, turn the change in that value into a transform, apply
 * it to a group of points and push an undo step.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using System.Windows.Controls;
using System.Linq;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using Zenvidor.Panacea.Gioconda.Commons;
using System.Windows.Threading;
using System.Timers;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    public partial class VTOControlador : TreatmentControlador
    {
        #region StageControl


        /// <summary>
        /// Sets up the controls and landmarks for a new stage. The current stage is saved into
        /// Treatment.Values so it persists with the treatment.
        /// </summary>
        protected override void ChangeStage(Enum genericStage)
        {
            // genericStage must be a StagesVTO value; any other enum type makes this cast throw
            // InvalidCastException.
            StagesVTO stage = (StagesVTO)genericStage;
            _globalControlVTOFinal.Tag = "3. Movimientos dentales" + TextoFase(stage);
            base.ChangeStage(genericStage);

            // Emptied here because each stage's setup method adds back only the landmarks that
            // stage exposes.
            _listVisiblePoints.Clear();
            _parentWindow.IsModifiedCase = true;

            // The outgoing stage must be captured before _actualStage is overwritten, because the
            // clone check below reads _previousStage.
            _previousStage = _actualStage;
            _actualStage = stage;
            
            // Default button layout for every stage; the InsertRemainingGrowth case below
            // overrides part of it.
            ShowButton(ButtonId.SiguienteEnd, false);
            ShowButton(ButtonId.Dientes, false);
            ShowButton(ButtonId.Ortopedia, false);
            ShowButton(ButtonId.Siguiente, true);
            EnableButton(ButtonId.Siguiente, true);
            EnableButton(ButtonId.Anterior, true);
            EnableButton(ButtonId.Anterior, true);
            ButtonStates[ButtonId.BloquearTodo] = FlagButtonState._HiddenDisableNotPressed;
            ButtonStates[ButtonId.BloquearEstructuras] = FlagButtonState._HiddenDisableNotPressed;
            ButtonStates[ButtonId.BloquearPerfiles] = FlagButtonState._HiddenDisableNotPressed;

            ButtonStates[ButtonId.CerrarCurvas] = FlagButtonState._HiddenDisableNotPressed;

            
            
            Treatment p = Treatment;
            
            // A pending tick is stopped and its handler run once now, so its work happens before
            // the stage's canvas and landmarks change.
            if (_timer.IsEnabled)
            {
                _timer.Stop();
                _timer_Tick(null,null);
            }

            // The VTO tracing is cloned from the grown one only when leaving the growth stage for
            // a later stage. For example, InsertRemainingGrowth to PredictableMaxilarChanges
            // clones it, while InsertRemainingGrowth back to InsertVTOName does not.
            if (_previousStage == StagesVTO.InsertRemainingGrowth && stage != StagesVTO.InsertVTOName)
            {
                GenerateVTOCanvasAndCephalometry();
            }

            switch (stage)
            {
                // The naming stage works on the growth canvas reset to the parent cephalometry, so
                // nothing grown or moved is shown.
                case StagesVTO.InsertVTOName:
                    Diapocanvas = _growthDiapocanvas;
                    ResetToParentCephalometry();
                    InsertVTOName(p);
                    break;
                // The growth stage swaps Siguiente for SiguienteEnd and shows the Dientes and
                // Ortopedia buttons.
                case StagesVTO.InsertRemainingGrowth:
                    Diapocanvas = this._growthDiapocanvas;
                    ShowButton(ButtonId.Dientes, true);
                    EnableButton(ButtonId.Dientes, true);
                    ShowButton(ButtonId.Ortopedia, true);
                    EnableButton(ButtonId.Ortopedia, true);
                    ShowButton(ButtonId.SiguienteEnd, true);
                    EnableButton(ButtonId.SiguienteEnd, true);
                    ShowButton(ButtonId.Siguiente, false);
                    SetSketch(_sketchVTO1);
                    InsertRemainingGrowth(p);
                    break;
                case StagesVTO.PredictableMaxilarChanges:
                    PredictableMaxilarChanges();
                    SetSketch(_sketchVTO2);
                    SetColor(Colors.Red);
                    break;
                case StagesVTO.PredictableMandibulaChanges:
                    PredictableMandibulaChanges();
                    SetSketch(_sketchVTO3);
                    SetColor(Colors.Red);
                    break;
                case StagesVTO.MandibulaRotation:
                    MandibulaRotation();

                    SetSketch(_sketchVTO4);
                    SetColor(Colors.Red);
                    break;
                case StagesVTO.LowerIncisalChanges:
                    SetColor(Colors.Red);
                    LowerIncisalChanges();

                    SetSketch(_sketchVTO5);
                    SetColor(Colors.Red);
                    break;
                case StagesVTO.LowerMolarChanges:
                    // LowerIncisalChanges runs again here because _listVisiblePoints was cleared
                    // above, and the incisal and occlusal-plane landmarks must stay listed next to
                    // the molar ones.
                    LowerIncisalChanges();
                    LowerMolarChanges();

                    SetSketch(_sketchVTO5);
                    SetColor(Colors.Red);
                    break;
                case StagesVTO.UpperDentalChanges:
                    UpperDentalChanges();

                    SetSketch(_sketchVTO5);
                    SetColor(Colors.Red);
                    break;
                // The final stage runs every movement stage's setup so all movable landmarks are
                // listed together. Siguiente is disabled because no stage follows.
                case StagesVTO.Modify:
                    PredictableMaxilarChanges();
                    PredictableMandibulaChanges();
                    MandibulaRotation();
                    LowerIncisalChanges();
                    LowerMolarChanges();
                    UpperDentalChanges();

                    EnableButton(ButtonId.Siguiente, false);
                    
                    // Unfixing the added points and both soft-tissue profiles lets the clinician
                    // drag any of them freely in this stage.
                    foreach (DistinctivePointEntity entity in Treatment.Cephalometry.AddedDistinctivePoints)
                    {
                        entity.IsFix = false;
                    }
                    
                    SetSketch(_sketchVTO5);
                    SetColor(Colors.Red);
                    
                    _perfilInferiorEntity.IsFix = false;
                    _perfilSuperiorEntity.IsFix = false;
                    break;
            }
            
            ActualizaLabels();
            // Overwrites the stored stage when the key exists; otherwise adds it, so setting the
            // value never fails on a missing key.
            if (Treatment.Values.ContainsKey(VTOValueType.State))
            {
                Treatment.Values[VTOValueType.State] = _actualStage;
            }
            else
            {
                Treatment.Values.Add(VTOValueType.State, _actualStage);
            }
            
            EnableOrDisableVerCefalometriaCrecimiento();
            VisibleCephalometryBase(IsPressed(ButtonId.VerCefalometriaOriginal));
            VisiblePreRelacionCentricaCephalometry(IsPressed(ButtonId.VerCefalometriaOriginalPreRelacionCentrica));
            // The growth stage always shows the grown tracing, whatever the
            // VerCefalometriaCrecimiento button says; other stages follow the button.
            if ( _actualStage!=StagesVTO.InsertRemainingGrowth )
                VisibleCephalometryGrowth(IsPressed(ButtonId.VerCefalometriaCrecimiento));
            else
                VisibleCephalometryGrowth(true);
            ChangeVisibility(_growthCeph);
           
            
            // Both profile entities share one handler, so dragging either profile recalculates the
            // line morphing.
            _perfilInferiorEntity.Moving += _perfilInferiorEntity_Moving;
            _perfilSuperiorEntity.Moving += _perfilInferiorEntity_Moving;

        }

        /// <summary>
        /// Shared Moving handler for both profiles. It ignores sender and distance and recomputes
        /// all morphing lines.
        /// </summary>
        private void _perfilInferiorEntity_Moving(Entity sender, Point distance)
        {
            CalculateLinesMorphing();
        }
        
        /// <summary>
        /// Copies the grown tracing into Treatment.Cephalometry on the VTO canvas and makes that
        /// copy _vtoCeph. It sets up its molar points and entities, then makes the VTO canvas
        /// current.
        /// </summary>
        private void GenerateVTOCanvasAndCephalometry()
        {
            CloneParentCephalometry(_growthCeph, this.Treatment.Cephalometry, this._vtoDiapocanvas);

            this._vtoCeph = Treatment.Cephalometry;
            this.SetPuntosMolares(_vtoDiapocanvas,_vtoCeph);
            InitializeEntities(this._vtoCeph);
            OrganizeDistinctivePoints(this._vtoCeph);


            Diapocanvas = _vtoDiapocanvas;

            // Moved handlers are attached to the cloned points and structures, because those are
            // the entities dragged in later stages.
            foreach (var point in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                point.Moved += point_Moved;
            }

            foreach (var structure in Treatment.Cephalometry.GetStructureEntities())
            {
                structure.Moved += structure_Moved;
            }
        }
        

        /// <summary>
        /// Returns early when _perfilSuperiorEntity is null; otherwise sets the same visibility on
        /// both profiles.
        /// </summary>
        private void MostrarPerfiles(bool mostrar)
        {
            if (_perfilSuperiorEntity == null) return;
            _perfilSuperiorEntity.IsVisible = mostrar;
            _perfilInferiorEntity.IsVisible = mostrar;
        }
        
        /// <summary>
        /// Anterior is disabled because this is the first stage.
        /// </summary>
        private void InsertVTOName(Treatment treatment)
        {
            _controlName.VTONameText = Treatment.Name;
            _controlName.TextoNombreVTO.Focus();
            EnableButton(ButtonId.Anterior, false);
            // A two-way binding writes every edit in the name box straight into the treatment's
            // Name property.
            var bindingVTOName = new System.Windows.Data.Binding
            {
                Path = new PropertyPath(Treatment.NameProperty),
                Source = treatment,
                Mode = System.Windows.Data.BindingMode.TwoWay
            };
            _controlName.TextoNombreVTO.SetBinding(TextBoxSampled.TextProperty, bindingVTOName);
        }


        /// <summary>
        /// Focuses the growth input and applies whatever growth value it already holds.
        /// </summary>
        private void InsertRemainingGrowth(Treatment treatment)
        {
            Diapocanvas = _growthDiapocanvas;
            _controlCrecimiento.TextoCrecimiento.Focus();
            AplicarCrecimiento(_controlCrecimiento);
        }

        /// <summary>
        /// Each call starts again from the parent cephalometry, so entering a new growth value
        /// replaces the earlier result instead of adding to it.
        /// </summary>
        private void AplicarCrecimiento(VTOCrecimiento controlCrecimiento)
        {
            ResetToParentCephalometry();
            EnableOrDisableVerCefalometriaCrecimiento();
            
            
            // Only a positive value runs the growth calculation. With zero, a negative value or
            // null (null > 0 is false), the raw value is stored and the tracing stays at the
            // parent cephalometry.
            if (controlCrecimiento.TextoCrecimiento.DoubleValue > 0 &&
                controlCrecimiento.TextoCrecimiento.DoubleValue != null)
            {
                Treatment.Values[VTOValueType.GrowthMeasured] = controlCrecimiento.TextoCrecimiento.DoubleValue;
                _lastTipoCrecimientoSeleccionado = controlCrecimiento.TipoCrecimientoSeleccionado;
                 // Grows _growthCeph from the base cephalometry by the measured amount. The
                 // landmark groups are passed in so each group can be handled on its own.
                 CalculateGrowthRickettsSimplified(this.Treatment.BaseCephalometry, this._growthCeph, this.NavigationControl,
                                                   this.Treatment.Parent.MainImage,
                                                   (double?)Treatment.Values[VTOValueType.GrowthMeasured],
                                                    this._puntosRigidos,
                                                    this._puntosMandibulares, this._puntosSinfisales, this._puntosMaxilares,
                                                    this._puntosDentalesMolarInferior, this._puntosDentalesMolarSuperior,
                                                    this._puntosBlandosPerfilSuperior, this._puntosBlandosPerfilInferior);
                // Draw and point dependants are recalculated after the landmarks have moved, so
                // that derived geometry matches them.
                Cephalometry.CalculateDrawDependants();
                Cephalometry.CalculatePointDependants();                

                VisibleCephalometryGrowth(true);
                // The warping triangles are rebuilt from the base tracing and the grown one, so
                // the image follows the grown tracing.
                NavigationControl.UpdateTriangles(CaseCommonFunctions.CalculateTrianglesWarping(this.Treatment.BaseCephalometry, _growthCeph).ToArray());
            }
            else
            {
                Treatment.Values[VTOValueType.GrowthMeasured] = controlCrecimiento.TextoCrecimiento.DoubleValue;            
            }

            UpdateEnums(null);
            VisibleCephalometryBase(IsPressed(ButtonId.VerCefalometriaOriginal));
            VisiblePreRelacionCentricaCephalometry(IsPressed(ButtonId.VerCefalometriaOriginalPreRelacionCentrica));
      }



        /// <summary>
        /// Lists every added point bound to the given taxonomy Guid. It hooks PuntoAMoving only on
        /// the last match, and hooks nothing if there is no match.
        /// </summary>
        private void PredictableMaxilarChanges()
        {
            DistinctivePointEntity tmpPoint = null;
            foreach (DistinctivePointEntity point in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                if (point.BoundTaxonomyElement.Guid.ToString() == "c67c271c-891e-4d19-bb50-21643d138ea6")
                {
                    _listVisiblePoints.Add(point);
                    tmpPoint = point;
                }
            }
            if (tmpPoint != null) tmpPoint.Moving += PuntoAMoving;
        }

        /// <summary>
        /// Keeps the two point-A displacement boxes (stage control and global final control) in
        /// step and moves the maxilla by the change in the typed value.
        /// </summary>
        private void TextoDesplazamientoPuntoATextChanged(Object sender, EventArgs e)
        {
            TextBoxSampled senderTextBox = (TextBoxSampled) sender;
            TextBoxSampled otherTextBox = null;

            double x = this._controlDesplazamientoA.TextoDesplazamientoX.DoubleValue ?? 0;
            // Y is negated so that a positive typed value moves upward, since the WPF y axis grows
            // downward. A null value gives 0.
            double y = -(this._controlDesplazamientoA.TextoDesplazamientoY.DoubleValue) ?? 0;
            double xOld = x;
            double yOld = y;

            // The box's axis is taken from whether its Name contains "X". Example: X changes from
            // 1.5 to 2.0, so x = 2.0 and xOld = 1.5. The maxilla then moves by
            // CalculatePixels(0.5) horizontally and by CalculatePixels(0) vertically, because y
            // equals yOld.
            if (senderTextBox.Name.Contains("X"))
            {
                x = senderTextBox.DoubleValue ?? 0;
                xOld = senderTextBox.PreviousDoubleValue ?? 0;
                if (senderTextBox == this._controlDesplazamientoA.TextoDesplazamientoX)
                {
                    otherTextBox = this._globalControlVTOFinal.TextoDesplazamientoAX;
                }
                else
                {
                    otherTextBox = this._controlDesplazamientoA.TextoDesplazamientoX;
                }
            }
            else
            {
                y = -(senderTextBox.DoubleValue) ?? 0;
                yOld = -(senderTextBox.PreviousDoubleValue) ?? 0;
                if (senderTextBox == this._controlDesplazamientoA.TextoDesplazamientoY)
                {
                    otherTextBox = this._globalControlVTOFinal.TextoDesplazamientoAY;
                }
                else
                {
                    otherTextBox = this._controlDesplazamientoA.TextoDesplazamientoY;
                }
            }

            // The handler is detached while the twin is updated, so setting the twin's value does
            // not raise this handler again and apply the move twice.
            otherTextBox.TextChanged -= TextoDesplazamientoPuntoATextChanged;
            otherTextBox.DoubleValue = senderTextBox.DoubleValue;
            otherTextBox.TextChanged += TextoDesplazamientoPuntoATextChanged;



            // Only the difference between old and new values is applied, because the points
            // already carry the earlier displacement.
            this.TransformMaxilar(new TranslateTransform(CalculatePixels(x - xOld), CalculatePixels(y - yOld)));
            PushDoAction();
           
        }
        #region TextChangeMolarSuperior InsivoSuperior

        /// <summary>
        /// Moves the upper molar by the change in whichever MS box was edited, using
        /// GetReferenceTransform. Unlike the point-A and DC handlers, it has no twin box to mirror.
        /// </summary>
        private void TextoDesplazamientoMolarSuperiorTextChanged(Object sender, EventArgs e)
        {
            TextBoxSampled senderTextBox = (TextBoxSampled)sender;
            
            double x = this._globalControlVTOFinal.TextoDesplazamientoMSX.DoubleValue ?? 0;
            double y = -(this._globalControlVTOFinal.TextoDesplazamientoMSY.DoubleValue) ?? 0;
            double xOld = x;
            double yOld = y;
            
            if (senderTextBox.Name.Contains("X"))
            {
                x = senderTextBox.DoubleValue ?? 0;
                xOld = senderTextBox.PreviousDoubleValue ?? 0;
            }
            else
            {
                // The same sign flip as the X branch uses for Y, so a positive typed value means
                // upward movement.
                y = -(senderTextBox.DoubleValue) ?? 0;

                yOld = -(senderTextBox.PreviousDoubleValue) ?? 0;
            }
            
            var tras = GetReferenceTransform(x, y, xOld, yOld);
            
            TransformMolarSuperior(tras);
            PushDoAction();
        }

        /// <summary>
        /// Same pattern as the upper molar handler, applied to the upper incisor through the IS
        /// boxes.
        /// </summary>
        private void TextoDesplazamientoIncisivoSuperiorTextChanged(Object sender, EventArgs e)
        {
            TextBoxSampled senderTextBox = (TextBoxSampled)sender;
            
            double x = this._globalControlVTOFinal.TextoDesplazamientoISX.DoubleValue ?? 0;
            double y = -(this._globalControlVTOFinal.TextoDesplazamientoISY.DoubleValue) ?? 0;
            double xOld = x;
            double yOld = y;                                        
                     
            if (senderTextBox.Name.Contains("X"))
            {
                x = senderTextBox.DoubleValue ?? 0;
                xOld = senderTextBox.PreviousDoubleValue ?? 0;
            }
            else
            {
                y = -(senderTextBox.DoubleValue) ?? 0;
                yOld = -(senderTextBox.PreviousDoubleValue) ?? 0;
            }
            
            var tras = GetReferenceTransform(x, y, xOld, yOld);
            TransformIncisivoSuperior(tras);
            PushDoAction();
            
        }

        #endregion

        /// <summary>
        /// Lists every added point bound to the given Guid and hooks PuntoDCMoving on the last
        /// match only.
        /// </summary>
        private void PredictableMandibulaChanges()
        {
            DistinctivePointEntity tmpPoint = null;
            foreach (DistinctivePointEntity point in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                if (point.BoundTaxonomyElement.Guid.ToString() == "2bf6ed59-c499-404f-bca7-7095572194b6")
                {
                    _listVisiblePoints.Add(point);
                    tmpPoint = point;
                }
            }
            if (tmpPoint != null) tmpPoint.Moving += PuntoDCMoving;
        }

        /// <summary>
        /// Mirrors the DC displacement between the stage control and the global control, then moves
        /// the mandible by the change through GetReferenceTransform.
        /// </summary>
        private void TextoDesplazamientoPuntoDCTextChanged(Object sender, EventArgs e)
        {
            TextBoxSampled senderTextBox = (TextBoxSampled)sender;
            TextBoxSampled otherTextBox = null;
            
            double x = this._controlDesplazamientoDC.TextoDesplazamientoX.DoubleValue ?? 0;
            double y = -(this._controlDesplazamientoDC.TextoDesplazamientoY.DoubleValue) ?? 0;
            double xOld = x;
            double yOld = y;

            if (senderTextBox.Name.Contains("X"))
            {
                x = senderTextBox.DoubleValue ?? 0;
                xOld = senderTextBox.PreviousDoubleValue ?? 0;
                if (senderTextBox == this._controlDesplazamientoDC.TextoDesplazamientoX)
                {
                    otherTextBox = this._globalControlVTOFinal.TextoDesplazamientoDCX;
                }
                else
                {
                    otherTextBox = this._controlDesplazamientoDC.TextoDesplazamientoX;
                }
            }
            else
            {
                y = -(senderTextBox.DoubleValue) ?? 0;
                yOld = -(senderTextBox.PreviousDoubleValue) ?? 0;
                if (senderTextBox == this._controlDesplazamientoDC.TextoDesplazamientoY)
                {
                    otherTextBox = this._globalControlVTOFinal.TextoDesplazamientoDCY;
                }
                else
                {
                    otherTextBox = this._controlDesplazamientoDC.TextoDesplazamientoY;
                }
            }
            // Detached during the update for the same reason as in the point-A handler: to avoid a
            // second, re-entrant move.
            otherTextBox.TextChanged -= TextoDesplazamientoPuntoDCTextChanged;
            otherTextBox.DoubleValue = senderTextBox.DoubleValue;
            otherTextBox.TextChanged += TextoDesplazamientoPuntoDCTextChanged;

            this.TransformMandible(GetReferenceTransform(x, y, xOld, yOld));            
            PushDoAction();
        }



        /// <summary>
        /// Rotates the mandible by the change in angle, in degrees, about the mandibular point with
        /// the given Guid. Example: a change from 3 to 5 rotates it 2 degrees about that point's
        /// current position.
        /// </summary>
        private void TextoRotacionTextChanged(Object sender, EventArgs e)
        {
            TextBoxSampled sendertb = (TextBoxSampled)sender;
            TextBoxSampled otherTextBox = null;
            double rot = sendertb.DoubleValue ?? 0;
            double rotOld = sendertb.PreviousDoubleValue ?? 0;
            // The point comes from _puntosMandibulares, so the pivot moves along with the mandible
            // after earlier translations.
            DistinctivePointEntity entityDir = TreatmentControlador.GetPuntoFromLocalList(this._puntosMandibulares, "2bf6ed59-c499-404f-bca7-7095572194b6");


            if (sendertb == this._controlRotacion.TextoRotacion)
            {
                otherTextBox = this._globalControlVTOFinal.TextoRotacionGN;
            }
            else
            {
                otherTextBox = this._controlRotacion.TextoRotacion;
            }


            // Detached while the twin rotation box is set, so the rotation is applied only once.
            otherTextBox.TextChanged -= TextoRotacionTextChanged;
            otherTextBox.DoubleValue = sendertb.DoubleValue;
            otherTextBox.TextChanged += TextoRotacionTextChanged;



            this.TransformMandible(new RotateTransform(rot - rotOld, entityDir.Position.X, entityDir.Position.Y));
            PushDoAction();
        }



        #region aux methods
       
        /// <summary>
        /// Unlike the other setup methods, this hooks PuntoGNMoving on every point that matches the
        /// Guid, not just the last one.
        /// </summary>
        private void MandibulaRotation()
        {
            foreach (DistinctivePointEntity point in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                if (point.BoundTaxonomyElement.Guid.ToString() == "1bd3275e-efa2-413d-8459-89b4b15b4148")
                {
                    _listVisiblePoints.Add(point);
                    point.Moving += PuntoGNMoving;
                }
            }
        }

        /// <summary>
        /// Returns the signed angle in degrees, between -180 and 180, from the vector point -
        /// point2 to the downward-pointing (0,1) vector. Example: (0,0) and (0,-1) give v = (0,1)
        /// and an angle of 0.
        /// </summary>
        private double AngleBetweenNormalReference(Point point, Point point2)
        {
            Vector v = point - point2;
            return System.Windows.Vector.AngleBetween(v, new Vector(0, 1));
        }

        /// <summary>
        /// Change the incisal and lower dental changes. including the occlusal plane.
        /// </summary>
        private void LowerIncisalChanges()
        {
            // The two occlusal-plane points are hooked as soon as they are found. The other three
            // get their Moving handlers only when all three are present, though each found point
            // is still listed as visible.
            DistinctivePointEntity ii = null, ai = null, li = null;
            foreach (DistinctivePointEntity point in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                switch (point.BoundTaxonomyElement.Guid.ToString())
                {
                    case "965bf0ae-33f9-49e8-908c-76e7dc163216":
                        {
                            _listVisiblePoints.Add(point);
                            point.Moving += planoOclusal_Moving;
                            
                       break;
                    }
                    case "61e20fc1-21d4-40dd-be45-2ef50a27476c":
                        {
                            _listVisiblePoints.Add(point);
                            point.Moving += planoOclusal_Moving;
                      break;
                     }
                    case "0ea578fa-99dc-45d5-9cc7-b294024283aa":
                        {
                            _listVisiblePoints.Add(point);
                            ii = point;
                        break;
                     }
                    case "63eb8721-4610-463e-b75e-e69b53665df0":
                        {
                            _listVisiblePoints.Add(point);
                            ai = point;  
                            
                     break;
                    }
                    case "0d16b2ee-df3e-4894-a5e3-5f8a895ed46d": 
                        {
                            _listVisiblePoints.Add(point);
                            li = point;  
                            
                        break;
                    }
                }
            }

            if (ii != null && ai != null && li != null)
            {
                ii.Moving += PuntoIIMoving;
                ai.Moving += PuntoAIMoving;
                li.Moving += PuntoLIMoving;
            }
        }

        /// <summary>
        /// Passes an identity transform so UpdateEnums refreshes its state after an occlusal-plane
        /// point moves without moving anything else.
        /// </summary>
        private void planoOclusal_Moving(Entity sender, Point distance)
        {
            UpdateEnums(new TranslateTransform());
        }
        

        #endregion
     
        #endregion StageControl
    }
}

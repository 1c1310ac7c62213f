/*
 * Turns mouse input on the radiograph canvas and toolbar buttons into editing actions for a
 * cephalometric study. Freehand drawing runs as a short state machine on _statesStack: a left
 * press enters a Dibujando state, each mouse move fits Bezier segments to the sampled points, and
 * the Termina methods turn the finished path into a structure. Selections, point and contour
 * insertion, stage changes and pauses are all wrapped in ConcreteAction objects and run through
 * Deshacer.Do. Many handlers then refresh the editor snapshot with EstudioWindow.SetSnapShot.
 * Point refitting, image inversion and the stage status text are also handled here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Zenvidor.Panacea.Gioconda.Editing;
using Zenvidor.Panacea.Gioconda.Editing.AuxClasses;
using Zenvidor.Panacea.Gioconda.Editing.Controladores;
using Zenvidor.Panacea.Gioconda.GestionaLinkService;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.LicenseLinkService.ServiceLicenseReference;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using Zenvidor.Panacea.Gioconda.Commons;
using PointCollection = Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.PointCollection;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    public partial class CephalometryControlador : BaseControlador
    {
        private void Diapocanvas_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves only draw while the top of _statesStack is a drawing state. Otherwise Handled
            // is left false so other handlers still receive the move.
            if (_statesStack.Count > 0 &&
                (_statesStack.Peek() == States.DibujandoPerfil || _statesStack.Peek() == States.DibujandoEstructuraLibre))
                DibujandoPerfil();
            else
                e.Handled = false;
        }

        private void DiapocanvasMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This is where the drawing states that MouseMove checks for are entered. A press with
            // the right button also held is ignored, so it does not start a stroke.
            if (_statesStack.Count > 0)
            {
                //Empezar a dibujar.
                if ((_statesStack.Peek() == States.DibujarPerfil) && (e.RightButton != MouseButtonState.Pressed))
                {
                    // The state is switched before ComienzaPerfil runs, so the drawing state is
                    // already on top of the stack for the moves that follow.
                    ChangeState(States.DibujandoPerfil);
                    ComienzaPerfil();
                    e.Handled = true;
                }
                else if ((_statesStack.Peek() == States.DibujarEstructuraLibre) && (e.RightButton != MouseButtonState.Pressed))
                {
                    // A free structure uses the same stroke start as a profile. It differs only in
                    // the state entered, which later decides how the stroke is finished.
                    ChangeState(States.DibujandoEstructuraLibre);
                    ComienzaPerfil();
                    e.Handled = true;
                }

                else
                    e.Handled = false;
            }
        }

        private void DibujandoPerfil()
        {
            // The fit tolerance grows with zoom. For example, with PrecisionDibujo 3 at scale 2, a
            // segment is committed once its fit error exceeds 6.
            double treshold = PrecisionDibujo*NavigationControl.CurrentScaleValue;
            Point refPoint;
            refPoint = Mouse.GetPosition(Diapocanvas);
            // An empty sample list would make the last-point index below negative, so no work is
            // done until a stroke has been started.
            if (_contourTempPoints.Count == 0) return;
            double accuracy;

            Point firstBezierPoint = new Point();
            Point secondBezierPoint = new Point();
            Point thirdBezierPoint = new Point();
            Point fourthBezierPoint = new Point();
            try
            {
                // accuracy first holds the distance to the last kept sample. Moves shorter than
                // DistanciaMinimaEntrePuntos add nothing, which keeps jitter out of the fit.
                accuracy = Math.Sqrt(Math.Pow(refPoint.X - _contourTempPoints[_contourTempPoints.Count - 1].X, 2) +
                                     Math.Pow(refPoint.Y - _contourTempPoints[_contourTempPoints.Count - 1].Y, 2));

                if (accuracy > DistanciaMinimaEntrePuntos)
                {
                    AddEllipse(refPoint);
                    // The same variable is reused for the Bezier fit error over the current run of
                    // temporary points.
                    accuracy = StaticBezier.BestBezier(_contourTempPoints, out firstBezierPoint,
                                                       out secondBezierPoint,
                                                       out thirdBezierPoint, out fourthBezierPoint);

                    // The segment is only committed once a single curve no longer fits the run
                    // well enough. The last good curve's three control points are then appended to
                    // _bezOri, which already holds the earlier segments.
                    if (accuracy > treshold)
                    {
                        _bezOri.Points.Add(secondBezierPoint);
                        _bezOri.Points.Add(thirdBezierPoint);
                        _bezOri.Points.Add(fourthBezierPoint);

                        // The figure is rebuilt from scratch with the accumulated _bezOri, so the
                        // on-screen path always shows every committed segment.
                        _pathFigurePerfil.Segments.Clear();
                        _pathFigurePerfil.Segments.Add(_bezOri);
                        var pathGeometry = new PathGeometry();
                        pathGeometry.Figures.Add(_pathFigurePerfil);
                        _patOri.Data = pathGeometry;
                        _patOri.Stroke = Brushes.White;
                        _patOri.StrokeThickness = StructureEntity.GetDefaultContourThickness;

                        ClearEllipses();
                        // refPoint is added to the temporary points after the ellipses are
                        // cleared. _PerfilDibujado then tells the Termina methods that at least
                        // one segment exists.
                        _contourTempPoints.Add(refPoint);
                        _PerfilDibujado = true;
                    }
                }
            }
            catch (Exception)
            {
                // Any failure during a move drops that single sample silently, and drawing
                // continues with the next move.
                return;
            }
        }

        private void EntitySelected(Entity sender)
        {
            // Selections made by the user are passed on as not auto-raised.
            SelectEntity(sender, false);
        }

        public void SelectEntity(Entity sender, bool isAutoRaised)
        {
            // Selecting the entity that is already selected records nothing, so repeated clicks do
            // not fill the undo history.
            if (sender != _selectedEntity)
            {
                // Both the previous and the new entity are stored in the action parameters.
                var p = new ParametrosSelect
                            {
                                PreviousEntity = _selectedEntity,
                                ToSelectEntity = sender
                            };
                Deshacer.Do(
                    new ConcreteAction(UndoableActions.Select, p, isAutoRaised, false),
                    false);
            }
        }

        private void InsertPoint(Point position)
        {
            var p = new ParametrosInsertarPuntoDistintivo {Posicion = position, inkcanvas = Diapocanvas};
            // Which landmark the click is bound to depends on the stage. In
            // InsertNotCalculatedPoints it is the first pending one, or null if none remain.
            if (_actualStage == Stages.InsertNotCalculatedPoints)
            {
                p.DistinctivePointRelated = _distinctivePointsRelated.NotInsertedNotCalculatedPointsRelated.FirstOrDefault();
            }
            if (_actualStage == Stages.InsertErrorCalculatePoints)
            {
                // In InsertErrorCalculatePoints with an empty list, DistinctivePointRelated stays
                // unset and the action runs without a related point.
                if (_distinctivePointsRelated.NotInsertedCalculatedPointsRelated.Count > 0)
                {
                    p.DistinctivePointRelated = _distinctivePointsRelated.NotInsertedCalculatedPointsRelated[0];
                }
            }
            Deshacer.Do(
                new ConcreteAction(UndoableActions.AddDistinctivePoint, p, false, false),
                false);

            // The snapshot is refreshed after the insert. The lock state is then reapplied from
            // the BloquearPuntos button so the new point follows it.
            EstudioWindow.SetSnapShot(_editorSnapShot, this);
            FixPoints(IsPressed(ButtonId.BloquearPuntos));
        }

        private void RemoveStructuresAndGuidelines()
        {
            // The sketch is reset to one with an empty Guid before the structures are removed.
            SetSketch(new Sketch {Guid = Guid.Empty}, null, null, true);

            foreach (StructureRelated auxItem in ListStructuresRelated.StructuresRelated)
            {
                // Only structures inserted in this session are removed, and only when they have a
                // script or manual insertion mode (TipoInsercion 1) is on. Structures from earlier
                // sessions stay.
                bool debeBorrarEstructura = auxItem.StructureEntity != null && auxItem.StructureEntity.IsInsertedThisSession && (!string.IsNullOrEmpty(auxItem.Structure.Script) || EasyPreferences.Settings.ContourSettings.TipoInsercion == 1);
                if (debeBorrarEstructura)
                {
                    // The membership check means a structure missing from Cephalometry is still
                    // dropped from the list by RemoveStructure without a failed removal.
                    if(Cephalometry.GetStructureEntities().Contains(auxItem.StructureEntity))
                    {
                        Cephalometry.RemoveStructureEntitiy(auxItem.StructureEntity, true);
                    }
                    RemoveStructure(auxItem);
                }
            }
            foreach (var distinctiveItem in ListDistinctivePointsRelated.DistinctivePointsRelated)
            {
                if(distinctiveItem.DistinctivePointEntity != null)
                {
                    // After the structures go, every placed landmark has its structure dependants
                    // cleared, even landmarks not tied to a removed structure.
                    distinctiveItem.DistinctivePointEntity.ClearStructureDependants();
                }
            }
        }

        private void CreateStructures()
        {
            foreach (StructureRelated auxItem in ListStructuresRelated.StructuresRelated)
            {
                // In manual insertion mode (TipoInsercion 1), every structure counts as having a
                // script.
                bool tieneScript = (!string.IsNullOrEmpty(auxItem.Structure.Script) || EasyPreferences.Settings.ContourSettings.TipoInsercion == 1);

                // A null IsInserted, or a structure with no script outside manual mode, is skipped
                // entirely.
                if (auxItem.IsInserted == null || (tieneScript == false))
                    continue;

                // The inserted flag is read before CreateStructure runs and used later to choose
                // how the points are filled.
                var isInput = auxItem.IsInserted == true;
                CreateStructure(auxItem);
                // The entity is only added to Cephalometry if it is not already there, so repeated
                // calls do not create duplicates.
                if (!Cephalometry.GetStructureEntities().Contains(auxItem.StructureEntity))
                    Cephalometry.AddStructureEntitiy(auxItem.StructureEntity);
                if (auxItem.StructureEntity.IsCalculatedStructure == false)
                {
                    // In manual mode, non-calculated structures that the user has not drawn get
                    // points from CalculateAnchorAndShiftPoints.
                    if (EasyPreferences.Settings.ContourSettings.TipoInsercion == 1 && isInput == false)
                    {
                        try
                        {
                            auxItem.StructureEntity.PointCollection = CalculateAnchorAndShiftPoints(auxItem);
                        }
                        catch
                        {
                            // If that calculation throws for any reason, the structure's sample
                            // point collection is used instead, so the structure still has a
                            // shape.
                            auxItem.StructureEntity.PointCollection = auxItem.Structure.SamplePointCollection;
                        }
                    }
                }
            }

        }

        protected override void UpdateAtButtonClick(ButtonId buttonPressed, params object[] parameters)
        {
            switch (buttonPressed)
            {
                case ButtonId.Encajar:
                    Encajar();
                    break;
                case ButtonId.Siguiente:
                    // A Dpi of 0 means the image has not been calibrated. The stage advance is
                    // refused and a message is shown instead of recording a NextStage action.
                    if (Studiable.MainImage.Dpi == 0)
                    {
                        CustomMessage.Show("Calibre", "Debe calibrar la radiografía para pasar al siguiente paso");
                        break;
                    }
                    Deshacer.Do(
                        new ConcreteAction(UndoableActions.NextStage, new ParametrosNextStage(), false,
                                           false),
                        false);
                    break;
                case ButtonId.SiguienteEnd:
                    // SiguienteEnd records a jump straight to InsertContours as one undoable
                    // action, rather than a series of NextStage steps.
                    Deshacer.Do(
                        new ConcreteAction(UndoableActions.JumpToStage,
                                           new ParametrosJumpToStage(Stages.InsertContours), false, false),
                        false);
                    break;
                case ButtonId.Negativo:
                    NavigationControl.Negativize();
                    break;
                case ButtonId.Rotar:

                    break;
                case ButtonId.BrilloContraste:
                    NavigationControl.MostrarRetoque();
                    break;
                case ButtonId.Invertir:
                    InvertirImagenes();
                    break;

                case ButtonId.VerVV:
                    // The button's pressed state after the click decides whether VV is shown or
                    // hidden, so the button acts as a toggle.
                    if(IsPressed(ButtonId.VerVV))
                    {
                        ShowVV();
                    }
                    else
                    {
                        HideVV();
                    }    
                    break;
                case ButtonId.Anterior:

                    break;
                case ButtonId.Dientes:

                    break;
                case ButtonId.Ortopedia:

                    break;
                case ButtonId.Lupa:

                    break;
                default:

                    break;
            }
        }

        private void InvertirImagenes()
        {
            // The main image is inverted in place. The secondary image, if there is one, is only
            // read here so both can be reloaded together.
            Cephalometry.ParentStudy.MainImage.Invert();
            BitmapSource secBitmap = null;
            IDictionary<string, double> secDictionary = null;
            var secondaryImage = Cephalometry.ParentStudy.GetSecondaryImage();
            if (secondaryImage != null)
            {
                secBitmap = secondaryImage.GetOriginalBitmap();
                secDictionary = secondaryImage.ImageSettings;
            }
            // If no LicenseType property was stored, the cast yields null, which is not Trial, so
            // nothing is uploaded.
            var licenseType = (LicenseType?) Application.Current.Properties["LicenseType"];
            if (licenseType == LicenseType.Trial)
            {
                // For trial licences, the inverted bytes are sent synchronously with UpdateGio
                // while a loading window is shown. The id is the main image's AssociatedId without
                // its first character, converted to an integer.
                byte[] fin = Cephalometry.ParentStudy.MainImage.GetOriginalBytesForSaveIntoGio();
                var req = new GestionaRequest(30000);
                Cargando.MostrarVentanaCargando("Guardando imagen...");
                object idInsertado = req.StartSyncRequest("UpdateGio", new object[]
                    {
                        Convert.ToInt32(Cephalometry.ParentStudy.MainImage.AssociatedId.Substring(1)),
                        fin
                    }, typeof (bool));
                Cargando.OcultarVentanaCargando();
            }
            // Reinitialising the navigation control with both bitmaps and their settings makes the
            // display show the inverted image.
            NavigationControl.InicializarImagenes(Cephalometry.ParentStudy.MainImage.GetOriginalBitmap(), secBitmap,
                                                  Cephalometry.ParentStudy.MainImage.ImageSettings, secDictionary);
        }

        private void botonEL_PreviewMouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // Each toolbar handler below runs its action first and then refreshes the editor
            // snapshot, so the snapshot reflects the result.
            CrearEstructuraLibre();
            EstudioWindow.SetSnapShot(_editorSnapShot, this);
        }

        private void botonDelEL_PreviewMouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            DeleteEstructuraLibre();
            EstudioWindow.SetSnapShot(_editorSnapShot, this);
        }

        private void botonValidar_Click(object sender, RoutedEventArgs e)
        {
            Validar();
            EstudioWindow.SetSnapShot(_editorSnapShot, this);
        }

        private void botonContinuar_Click(object sender, RoutedEventArgs e)
        {
            // Continue and pause record the same Pause action. They differ only in the fourth
            // ConcreteAction argument: true here, false in botonPausa_Click.
            Deshacer.Do(
                new ConcreteAction(UndoableActions.Pause, new ParametrosPause(), false,
                                   true),
                false);
            EstudioWindow.SetSnapShot(_editorSnapShot, this);
        }

        private void botonPausa_Click(object sender, RoutedEventArgs e)
        {
            Deshacer.Do(
                new ConcreteAction(UndoableActions.Pause, new ParametrosPause(), false,
                                   false),
                false);
            EstudioWindow.SetSnapShot(_editorSnapShot, this);
        }

        protected void Encajar()
        {
            // ok is the inverse of the Encajar button's current pressed state and is passed into
            // the FitPoints action.
            var ok = !IsPressed(ButtonId.Encajar);
            object[] o = Application.ResourceAssembly.GetCustomAttributes(typeof (AssemblyTitleAttribute), false);
            string aux_title = ((AssemblyTitleAttribute) o[0]).Title;
            // For assemblies whose title lacks "DBO", fitting is done through the undoable
            // FitPoints action. The loop below, which is not undoable, runs otherwise.
            if (!aux_title.Contains("DBO"))
            {
                Deshacer.Do(
                    new ConcreteAction(UndoableActions.FitPoints, new ParametrosFitPoints(), false, ok), false);
                return;
            }
            // In this path the button is released first, then every added landmark is checked and
            // moved if it is more than 0.1 away from its target.
            PressButton(ButtonId.Encajar, false);
            string auxMessage = String.Empty;
            int auxCount = 0;
            foreach (DistinctivePointEntity dpe in Cephalometry.AddedDistinctivePoints)
            {
                var actual = dpe.Position;
                var taxElement = dpe.BoundTaxonomyElement as NewDistinctivePoint;
                // A recalculated landmark with a formula moves to its computed position. A point
                // at (10,10) whose computed position is (10,10.05) is 0.05 away, so it stays put.
                if (taxElement.Calculus != null && taxElement.IsRecalculated)
                {
                    var calPos = dpe.GetCalculatedPosition();
                    if (calPos != null && (calPos.Value - actual).Length > 0.1)
                    {
                        dpe.Position = calPos.Value;
                        auxMessage += dpe.Name + "\n";
                        auxCount++;
                    }
                }
                else
                {
                    // Other landmarks snap to a structure: their own parent structure, or
                    // otherwise the first structure that appears among their calculus parameters.
                    var parentStructure = taxElement.ParentStructure;
                    if (parentStructure == null && taxElement.Calculus != null &&
                        taxElement.Calculus.Parameters.OfType<CalculatedParameter>().Any(
                            e => e.GiocondaElement is NewStructure))
                    {
                        parentStructure =
                            taxElement.Calculus.Parameters.OfType<CalculatedParameter>().First(
                                e => e.GiocondaElement is NewStructure).GiocondaElement as NewStructure;
                    }
                    if (parentStructure != null)
                    {
                        var structureE =
                            Cephalometry.GetStructureEntities().FirstOrDefault(
                                e => (e.BoundTaxonomyElement as StructureDraw).NewStructure == parentStructure);
                        // If that structure has no entity drawn yet, the landmark is left where it
                        // is.
                        if (structureE == null)
                            continue;
                        // The landmark moves to the nearest point on the structure's contour,
                        // using the same 0.1 tolerance.
                        var closest = StaticBezier.ClosestPoint(structureE.PointCollection, actual);
                        if (Point.Subtract(closest, actual).Length > 0.1)
                        {
                            dpe.Position = closest;
                            auxMessage += dpe.Name + "\n";
                            auxCount++;
                        }
                    }
                }
            }

            // The count and names of the moved landmarks are reported in one message box.
            MessageBox.Show("Se recolocaron " + auxCount+ " punto(s)\n" + auxMessage);
        }

        private void TempContour_AddedAnchorPoint(Entity sender, ContourLineEntity firstLine,
                                                  ContourLineEntity secondLine,
                                                  Point oldFirstShift, Point oldSecondShift,
                                                  Point oldFirstShiftPreviousPosition,
                                                  Point oldSecondShiftPreviousPosition,
                                                  int segment)
        {
            // All the old shift points and their previous positions are kept, presumably to
            // restore the contour lines exactly. The contour sender must be a StructureEntity, or
            // the cast throws.
            var p = new ParametrosAddContourPoint
                        {
                            contourEntity = (StructureEntity) sender,
                            firstLine = firstLine,
                            secondLine = secondLine,
                            oldFirstShiftPoint = oldFirstShift,
                            oldSecondShiftPoint = oldSecondShift,
                            oldFirstShiftPreviousPosition = oldFirstShiftPreviousPosition,
                            oldSecondShiftPreviousPosition = oldSecondShiftPreviousPosition,
                            segment = segment
                        };
            // Anchor changes pass true as the second argument to Deshacer.Do, unlike the other
            // actions in this class.
            Deshacer.Do(
                new ConcreteAction(UndoableActions.AddContourPoint, p, false,
                                   false),
                true);
        }

        private void TempContourRemovedAnchorPoint(Entity sender, ContourLineEntity firstLine,
                                                  ContourLineEntity secondLine,
                                                  Point oldFirstShift, Point oldSecondShift,
                                                  Point oldFirstShiftPreviousPosition,
                                                  Point oldSecondShiftPreviousPosition,
                                                  int segment)
        {
            // Removing an anchor records the same AddContourPoint action as adding one. The only
            // difference is true as the fourth ConcreteAction argument.
            var p = new ParametrosAddContourPoint
            {
                contourEntity = (StructureEntity)sender,
                firstLine = firstLine,
                secondLine = secondLine,
                oldFirstShiftPoint = oldFirstShift,
                oldSecondShiftPoint = oldSecondShift,
                oldFirstShiftPreviousPosition = oldFirstShiftPreviousPosition,
                oldSecondShiftPreviousPosition = oldSecondShiftPreviousPosition,
                segment = segment
            };
            Deshacer.Do(
                new ConcreteAction(UndoableActions.AddContourPoint, p, false,
                                   true),
                true);
        }

        private void TerminaEstructuraLibre()
        {
            Point firstBezierPoint, secondBezierPoint;
            var thirdBezierPoint = new Point();
            var fourthBezierPoint = new Point();

            // On release, the leftover samples since the last committed segment are fitted once
            // more if there are more than four. This keeps the tail of the stroke.
            if (_contourTempPoints.Count > 4)
            {
                if (StaticBezier.BestBezier(_contourTempPoints, out firstBezierPoint, out secondBezierPoint,
                                            out thirdBezierPoint, out fourthBezierPoint) > -1)
                {
                    _bezOri.Points.Add(secondBezierPoint);
                    _bezOri.Points.Add(thirdBezierPoint);
                    _bezOri.Points.Add(fourthBezierPoint);
                    _PerfilDibujado = true;
                }
            }

            // If not a single segment was produced, no structure is created, but the temporary
            // path and ellipses are still removed below.
            if (_PerfilDibujado)
            {
                // A free structure gets an empty Guid and a fixed name, because it is not bound to
                // a taxonomy structure.
                var auxNS = new NewStructure {Guid = Guid.Empty, Name = "Estructura libre"};
                var auxRelated = new StructureRelated(auxNS, null);
                CreateStructure(auxRelated);
                List<Point> points = new List<Point>();
                // Canvas coordinates are divided by the current zoom to get image coordinates. For
                // example, a start point of (300,150) at scale 1.5 is stored as (200,100).
                points.Add(new Point(_pathFigurePerfil.StartPoint.X/NavigationControl.CurrentScaleValue,
                                      _pathFigurePerfil.StartPoint.Y/NavigationControl.CurrentScaleValue
                                      ));
                // The stored points are the start point followed by every control point, so n
                // segments give 1 + 3n points.
                foreach (Point item in _bezOri.Points)
                {
                    points.Add(new Point(item.X / NavigationControl.CurrentScaleValue, item.Y / NavigationControl.CurrentScaleValue));
                }
                auxRelated.StructureEntity.PointCollection = new PointCollection(points);
                var p = new ParametrosInsertarEstructuraLibre {StructureEntity = auxRelated.StructureEntity, inkcanvas = Diapocanvas};
                Deshacer.Do(
                    new ConcreteAction(UndoableActions.AddFreeStructure, p, false, false),
                    false);
            }
            Diapocanvas.Children.Remove(_patOri);
            ClearEllipses();
        }

        private void TerminaPerfil()
        {
            Point firstBezierPoint, secondBezierPoint;
            var thirdBezierPoint = new Point();
            var fourthBezierPoint = new Point();

            if (_contourTempPoints.Count > 4)
            {
                if (StaticBezier.BestBezier(_contourTempPoints, out firstBezierPoint, out secondBezierPoint,
                                        out thirdBezierPoint, out fourthBezierPoint) > -1)
                {
                    _bezOri.Points.Add(secondBezierPoint);
                    _bezOri.Points.Add(thirdBezierPoint);
                    _bezOri.Points.Add(fourthBezierPoint);
                    _PerfilDibujado = true;
                }
            }

            if (_PerfilDibujado)
            {

                // The stroke goes to the next structure not yet inserted. In manual mode
                // (TipoInsercion 1) it goes to the first manual structure without saved manual
                // points.
                StructureRelated srAux = ListStructuresRelated.NextUninsertedStructure;
                if (EasyPreferences.Settings.ContourSettings.TipoInsercion == 1)
                {
                    srAux = GetStructureRelatedManualNotInsertedStructuresRelated();
                }
                List<Point> points = new List<Point>();
                points.Add(new Point(_pathFigurePerfil.StartPoint.X / NavigationControl.CurrentScaleValue,
                                      _pathFigurePerfil.StartPoint.Y / NavigationControl.CurrentScaleValue
                                      ));
                foreach (Point item in _bezOri.Points)
                {
                    points.Add(new Point(item.X / NavigationControl.CurrentScaleValue, item.Y / NavigationControl.CurrentScaleValue));
                }
                CreateStructure(srAux);
                srAux.StructureEntity.PointCollection = new PointCollection(points);
                var p = new ParametrosInsertarPerfil {StructureRelated = srAux, inkcanvas = Diapocanvas};
                // The structure is marked inserted before the AddContour action runs.
                srAux.IsInserted = true;
                Deshacer.Do(
                    new ConcreteAction(UndoableActions.AddContour, p, false, false),
                    false);
            }
            // The temporary path and ellipses are cleared whether or not a contour was created.
            Diapocanvas.Children.Remove(_patOri);
            ClearEllipses();
        }

        private StructureRelated GetStructureRelatedManualNotInsertedStructuresRelated()
        {
            // First throws if every manual uninserted structure already has an entry in
            // ManualStructurePoints.List under its Guid string.
            StructureRelated returningItem = ListStructuresRelated.ManualNotInsertedStructuresRelated.First(
                e => !ManualStructurePoints.List.ContainsKey(e.Structure.Guid.ToString()));
            return returningItem;
        }

        private Nullable<Point> VerifyInCanvas(Point position)
        {
            // Each axis that lies on or outside the InkCanvas bounds is pulled back inside by a
            // fixed margin: 10 or 25 from the low edges, 5 or 25 from the high edges.
            var fixedPosition = new Point(position.X, position.Y);
            if (position.X <= 0)
            {
                fixedPosition.X = 10;
            }
            if (position.Y <= 0)
            {
                fixedPosition.Y = 25;
            }
            if (position.X >= NavigationControl.InkCanvas.Width)
            {
                fixedPosition.X = NavigationControl.InkCanvas.Width - 5;
            }
            if (position.Y >= NavigationControl.InkCanvas.Height)
            {
                fixedPosition.Y = NavigationControl.InkCanvas.Height - 25;
            }
            // The corrected point is returned only if something changed. On a 800x600 canvas,
            // (-3,40) gives (10,40), while (100,100) gives null.
            return position.X != fixedPosition.X || position.Y != fixedPosition.Y
                       ? (Nullable<Point>) fixedPosition
                       : null;
        }

        private string TextoFase(Stages genericStage)
        {
            // Stages not listed below produce an empty string. Each text begins with a newline so
            // it can be appended to an existing status.
            string newStatus = string.Empty;
            switch (genericStage)
            {
                case Stages.InsertContours:
                    newStatus = "\nInsertando Perfiles";
                    break;
                case Stages.ModifyContours:
                    newStatus = "\nModificando Perfiles";
                    break;
                case Stages.InsertNotCalculatedPoints:
                    newStatus = "\nInsertando Puntos Distintivos";
                    break;
                case Stages.Paused:
                    // With an empty state stack, the paused text names the interrupted stage. For
                    // example, after InsertContours it reads "Introducción de Perfiles parada
                    // (Pulse continuar para seguir)".
                    if (_statesStack.Count == 0)
                    {
                        newStatus = "\nIntroducción";
                        // A _previousStage not listed here leaves only the generic "Introducción …
                        // parada" text.
                        switch (_previousStage)
                        {
                            case Stages.InsertContours:
                                newStatus += " de Perfiles";
                                break;
                            case Stages.InsertNotCalculatedPoints:
                                newStatus += " de Puntos";
                                break;
                            case Stages.InsertErrorCalculatePoints:
                                newStatus += " de Puntos no calculabes";
                                break;
                        }
                        newStatus += " parada (Pulse continuar para seguir)";
                    }
                    else
                    {
                        newStatus = "\nEstado Pausado";
                    }
                    break;
            }
            return newStatus;
        }
    }
}

#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Editing.AuxClasses;
using Zenvidor.Panacea.Gioconda.Editing.Controladores;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Point = System.Windows.Point;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;

#endregion

namespace Zenvidor.Panacea.Gioconda.Editing
{
    public partial class CephalometryControlador : BaseControlador
    {
        private void UpdateVisibleStructures(ListBox listBoxStructures)
        {
            IEnumerable<StructureRelated> visibleStructures =
                ListStructuresRelated.StructuresRelated.Where(
                    elemento => listBoxStructures.SelectedItems.Contains(elemento.Structure));

            IEnumerable<StructureRelated> hiddenStructures = ListStructuresRelated.StructuresRelated.Except(
                visibleStructures);

            foreach (StructureRelated hiddenStructure in hiddenStructures)
            {
                if (hiddenStructure.StructureEntity != null &&
                    hiddenStructure.StructureEntity.InkCanvasParent == null)
                {
                    Cephalometry.RemoveStructureEntitiy(hiddenStructure.StructureEntity);
                    hiddenStructure.StructureEntity.Dispose();
                    hiddenStructure.StructureEntity = null;
                    hiddenStructure.IsInserted = hiddenStructure.IsInsertedPreDiscard;
                }

                if (hiddenStructure.StructureEntity != null && hiddenStructure.StructureEntity.IsHidden)
                {
                    hiddenStructure.StructureEntity.IsHidden = false;
                    if (hiddenStructure.IsInsertedPreDiscard != true)
                    {
                        Cephalometry.RemoveStructureEntitiy(hiddenStructure.StructureEntity);
                        hiddenStructure.StructureEntity.Dispose();
                        hiddenStructure.StructureEntity = null;
                        hiddenStructure.IsInserted = false;
                    }
                }

                foreach (NewDistinctivePoint point in hiddenStructure.Structure.AssociatedPointToDiscard)
                {
                    DistinctivePointRelated pointRelated =
                        _distinctivePointsRelated.DistinctivePointsRelated.FirstOrDefault(
                            eachRelatedPoint => eachRelatedPoint.DistinctivePoint == point);

                    if (pointRelated != null)
                    {
                        pointRelated.IsHidden = false;
                        if (pointRelated.IsInserted == true &&
                            !Cephalometry.AddedDistinctivePoints.Contains(pointRelated.DistinctivePointEntity))
                        {
                            CreateDistictivePoint(pointRelated);
                            Cephalometry.AddDistinctivePointEntity(pointRelated.DistinctivePointEntity, true);
                        }
                    }
                }
            }

            foreach (StructureRelated visibleStructure in visibleStructures)
            {
                if (visibleStructure.StructureEntity == null)
                {
                    visibleStructure.StructureEntity = new StructureEntity(
                        new StructureDraw(visibleStructure.Structure), Cephalometry);
                    visibleStructure.IsInsertedPreDiscard = visibleStructure.IsInserted;
                    visibleStructure.IsInserted = true;
                    Cephalometry.AddStructureEntitiy(visibleStructure.StructureEntity);
                }
                visibleStructure.StructureEntity.IsHidden = true;

                foreach (
                    NewDistinctivePoint point in visibleStructure.Structure.AssociatedPointToDiscard)
                {
                    DistinctivePointRelated pointRelated =
                        _distinctivePointsRelated.DistinctivePointsRelated.FirstOrDefault(
                            eachRelatedPoint => eachRelatedPoint.DistinctivePoint == point);

                    if (pointRelated != null)
                    {
                        pointRelated.IsHidden = true;
                        if (pointRelated.DistinctivePointEntity != null &&
                            Cephalometry.AddedDistinctivePoints.Contains(
                                pointRelated.DistinctivePointEntity))
                            Cephalometry.RemoveDistinctivePointEntity(pointRelated.DistinctivePointEntity);
                    }
                }
            }
        }

        public void Validar()
        {
            if (_actualStage == Stages.Paused)
            {
                Deshacer.Do(
                    new ConcreteAction(UndoableActions.Pause, new ParametrosPause(), false, true), false);
            }
            else
            {
                Deshacer.Do(
                    new ConcreteAction(UndoableActions.NextStage,
                        new ParametrosNextStage(), false, false), false);

                _5IntroduccionPuntos.botonValidar.Visibility = Visibility.Collapsed;
                _5IntroduccionPuntos.botonPausa.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        ///     Ask for reload all structures
        /// </summary>
        public override void Recomenzar()
        {
            MessageBoxResult resultado = CustomMessage.Show("Recomenzar dibujos",
                "Esta acción no puede deshacerse, se perderán todos los datos introducidos. ¿Está seguro?",
                MessageBoxButton.YesNo, CustomMessageType.Warning);

            if (resultado == MessageBoxResult.Yes)
            {
                Cargando.MostrarVentanaCargando("Eliminando puntos...");

                #region Comprobacion de si tenia el puntaje dado

                if (_isCompletedStudy)
                {
                    _isCompletedStudy = false;
                    PressButton(ButtonId.VerImagen, false);
                    ButtonClick(ButtonId.VerImagen);
                    PressButton(ButtonId.VerPuntos, true);
                    PressButton(ButtonId.VerImagen, true);
                    _6FinEstudio.listBoxAnalysis.SelectedIndex = 0;
                }

                #endregion

                Cephalometry.Clean();

                foreach (DistinctivePointRelated distinctivePointRelated in
                    _distinctivePointsRelated.DistinctivePointsRelated)
                {
                    if (distinctivePointRelated.IsInserted != null)
                    {
                        distinctivePointRelated.IsInserted = false;
                    }

                    if (distinctivePointRelated.DistinctivePointEntity != null)
                    {
                        RemoveDistictivePoint(distinctivePointRelated);
                    }
                }

                RemoveStructuresAndGuidelines();

                foreach (StructureRelated relatedStructure in ListStructuresRelated.StructuresRelated)
                {
                    if (relatedStructure.IsInserted != null)
                    {
                        relatedStructure.IsInserted = false;
                    }

                    if (relatedStructure.StructureEntity != null)
                    {
                        RemoveStructure(relatedStructure);
                        relatedStructure.StructureEntity = null;
                    }
                }

                Studiable.Cephalometry.StudyState = StudyState.CalibratedImages;

                Diapocanvas.Children.Clear();
                ChangeStage(Stages.InsertContours);
                EstudioWindow.SetSnapShot(_editorSnapShot, this);
                Deshacer.Clean();
                Cargando.OcultarVentanaCargando();
            }
        }

        private void ClearAnimations()
        {
            foreach (Ellipse ellipse in _ellipsesAnimation)
            {
                if (ellipse.Parent != null)
                {
                    Diapocanvas.Children.Remove(ellipse);
                }
            }

            _ellipsesAnimation.Clear();
        }


        /*#######################################################################

        START ComportamientoEtapas

        #######################################################################*/

        private void ActualizaLabels()
        {
            GetLabels(ref _editorSnapShot.DescriptionSnapShot.Label1, ref _editorSnapShot.DescriptionSnapShot.Label2,
                ref _editorSnapShot.DescriptionSnapShot.Label3, ref _editorSnapShot.DescriptionSnapShot.Label4,
                ref _editorSnapShot.DescriptionSnapShot.Label5);
        }

        private void GetLabels(ref string label1, ref string label2,
            ref string label3, ref string label4, ref string label5)
        {
            UpdateDescripcionSonido(null,false);
            label1 = "";
            label2 = "";
            label3 = "";
            label4 = "";
            label5 = "";

            switch (_actualStage)
            {
                case Stages.InsertContours:

                    List<StructureRelated> manualInsertedStructures = ListStructuresRelated.ManualInsertedStructuresRelated;
                    List<StructureRelated> manualNotInsertedStructures =
                        ListStructuresRelated.ManualNotInsertedStructuresRelated;

                    if (Settings.ContourSettings.TipoInsercion == 1)
                        manualNotInsertedStructures =
                            ListStructuresRelated.ManualNotInsertedStructuresRelated.Where(
                                e =>
                                    !ManualStructurePoints.List.ContainsKey(
                                        e.Structure.Guid.ToString())).ToList();

                    if (manualInsertedStructures.Count - 2 >= 0)
                    {
                        label1 = manualInsertedStructures[manualInsertedStructures.Count - 2].Structure.Name;
                    }

                    if (manualInsertedStructures.Count - 1 >= 0)
                    {
                        label2 = manualInsertedStructures[manualInsertedStructures.Count - 1].Structure.Name;
                    }

                    if (manualNotInsertedStructures.Count > 0)
                    {
                        label3 = manualNotInsertedStructures[0].Structure.Name;
                        UpdateDescripcionSonido(manualNotInsertedStructures[0].Structure,true);
                    }

                    if (manualNotInsertedStructures.Count > 1)
                    {
                        label4 = manualNotInsertedStructures[1].Structure.Name;
                    }

                    if (manualNotInsertedStructures.Count > 2)
                    {
                        label5 = manualNotInsertedStructures[2].Structure.Name;
                    }
                    break;
                case Stages.InsertNotCalculatedPoints:
                    List<DistinctivePointRelated> notInsertedNotCalcualtedPoints =
                        _distinctivePointsRelated.NotInsertedNotCalculatedPointsRelated;

                    List<DistinctivePointRelated> insertedNotCalculatedPoints =
                        _distinctivePointsRelated.InsertedNotCalculatedPointsRelated;

                    if (insertedNotCalculatedPoints.Count > 2)
                    {
                        label1 = insertedNotCalculatedPoints[insertedNotCalculatedPoints.Count - 2].DistinctivePoint.Abbreviation;
                    }

                    if (insertedNotCalculatedPoints.Count > 1)
                    {
                        label2 = insertedNotCalculatedPoints[insertedNotCalculatedPoints.Count - 1].DistinctivePoint.Abbreviation;
                    }

                    if (notInsertedNotCalcualtedPoints.Count > 0)
                    {
                        label3 = notInsertedNotCalcualtedPoints[0].DistinctivePoint.Name;
                        UpdateDescripcionSonido(notInsertedNotCalcualtedPoints[0].DistinctivePoint,true);
                    }

                    if (notInsertedNotCalcualtedPoints.Count > 1)
                    {
                        label4 = notInsertedNotCalcualtedPoints[1].DistinctivePoint.Abbreviation;
                    }

                    if (notInsertedNotCalcualtedPoints.Count > 2)
                    {
                        label5 = notInsertedNotCalcualtedPoints[2].DistinctivePoint.Abbreviation;
                    }

                    break;
                case Stages.InsertErrorCalculatePoints:
                    List<DistinctivePointRelated> insertedCalculatedPoints =
                        _distinctivePointsRelated.InsertedCalculatedPointsRelated;

                    List<DistinctivePointRelated> notInsertedCalculatedPoints =
                        _distinctivePointsRelated.NotInsertedCalculatedPointsRelated;

                    if (insertedCalculatedPoints.Count - 2 >= 0)
                    {
                        label1 = insertedCalculatedPoints[insertedCalculatedPoints.Count - 2].DistinctivePoint.Name;
                    }

                    if (insertedCalculatedPoints.Count - 1 >= 0)
                    {
                        label2 = insertedCalculatedPoints[insertedCalculatedPoints.Count - 1].DistinctivePoint.Name;
                    }

                    if (notInsertedCalculatedPoints.Count > 0)
                    {
                        label3 = notInsertedCalculatedPoints[0].DistinctivePoint.Name;
                        UpdateDescripcionSonido(notInsertedCalculatedPoints[0].DistinctivePoint, true);
                    }

                    if (notInsertedCalculatedPoints.Count > 1)
                    {
                        label4 = notInsertedCalculatedPoints[1].DistinctivePoint.Name;
                    }

                    if (notInsertedCalculatedPoints.Count > 2)
                    {
                        label5 = notInsertedCalculatedPoints[2].DistinctivePoint.Name;
                    }

                    break;
                case Stages.ModifyContours:
                    label3 = "Valide cuando termine";
                    _5IntroduccionPuntos.botonValidar.Visibility = Visibility.Visible;
                    _5IntroduccionPuntos.botonPausa.Visibility = Visibility.Collapsed;
                    break;
                case Stages.Ended:
                    label3 = "";

                    if (_statesStack.Peek() == States.DibujandoEstructuraLibre ||
                        _statesStack.Peek() == States.DibujarEstructuraLibre)
                        label3 = "Dibuje la estructura libre de un solo trazo";

                    break;
                case Stages.Paused:
                    label3 = "Modifique lo necesario";
                    break;
            }
        }

        private void InnerLabels(
            ref string label1, ref string label2, ref string label3, ref string label4, ref string label5,
            List<DistinctivePointRelated> tempContourPointInsertedRelated,
            List<DistinctivePointRelated> tempContourPointPendingRelated)
        {
            if (tempContourPointInsertedRelated.Count - 2 >= 0)
            {
                label1 = tempContourPointInsertedRelated[tempContourPointInsertedRelated.Count - 2].DistinctivePoint
                    .Abbreviation;
            }

            if (tempContourPointInsertedRelated.Count - 1 >= 0)
            {
                label2 = tempContourPointInsertedRelated[tempContourPointInsertedRelated.Count - 1].DistinctivePoint
                    .Abbreviation;
            }

            if (tempContourPointPendingRelated.Count > 0)
            {
                label3 = tempContourPointPendingRelated[0].DistinctivePoint.Name;
                UpdateDescripcionSonido(tempContourPointPendingRelated[0].DistinctivePoint,true);
            }

            if (tempContourPointPendingRelated.Count > 1)
            {
                label4 = tempContourPointPendingRelated[1].DistinctivePoint.Abbreviation;
            }

            if (tempContourPointPendingRelated.Count > 2)
            {
                label5 = tempContourPointPendingRelated[2].DistinctivePoint.Abbreviation;
            }
        }

        protected void CrearEstructuraLibre()
        {
            if (_statesStack.Peek() == States.DibujarEstructuraLibre)
            {
                _statesStack.Pop();
                ChangeState(_statesStack.Pop());
            }
            else
            {
                ChangeState(States.DibujarEstructuraLibre);
            }

            if (_6FinEstudio.botonEstructuraLibre.IsChecked == true)
            {
                EnableButton(ButtonId.CerrarCurvas, false);
                EnableButton(ButtonId.BloquearTodo, false);
                EnableButton(ButtonId.BloquearPerfiles, false);
            }
        }

        protected void DeleteEstructuraLibre()
        {
            ParametrosInsertarEstructuraLibre parametros = new ParametrosInsertarEstructuraLibre
            {
                StructureEntity = (StructureEntity) _selectedEntity,
                inkcanvas = Diapocanvas
            };

            Deshacer.Do(
                new ConcreteAction(UndoableActions.AddFreeStructure, parametros, false, true), false);

            _6FinEstudio.botonDelEstructuraLibre.IsChecked = false;
            EstudioWindow.EnableButton(_6FinEstudio.botonDelEstructuraLibre, false);
        }

        private void AddEllipse(Point point)
        {
            _tempEllipses.Add(DibujaInkCanvas.InsertaPunto(0.5, Brushes.Black, Diapocanvas, point));

            _contourTempPoints.Add(point);
        }

        private void ClearEllipses()
        {
            foreach (Ellipse ellipse in _tempEllipses)
            {
                Diapocanvas.Children.Remove(ellipse);
            }
            _tempEllipses.Clear();

            if (_contourTempPoints.Count > 1)
            {
                Point last = _contourTempPoints[_contourTempPoints.Count - 2];
                _contourTempPoints.Clear();
                _contourTempPoints.Add(last);
            }
        }

        private void ClickNavigation(object sender, Point puntoImagen)
        {
            if (_statesStack.Count > 0)
            {
                if (_statesStack.Peek() == States.InsertPoint)
                {
                    InsertPoint(puntoImagen);
                }
                else if (_statesStack.Peek() == States.InsertPointCalculated)
                {
                    InsertPointCalculated(puntoImagen);
                }
                else
                {
                    if (_selectedEntity != null)
                    {
                        SelectEntity(null, false);
                        ActualizaLabels();
                    }
                }
            }
        }

        private void InsertPointCalculated(Point puntoImagen)
        {
            if (!_distinctivePointsRelated.NotInsertedCalculatedPointsRelated.Any())
            {
                ChangeStage(_actualStage + 1);
                return;
            }

            double media = 0;

            foreach (
                DistinctivePointRelated distinctivePointRelated in
                    _distinctivePointsRelated.NotInsertedCalculatedPointsRelated)
            {
                double error;
                if (TryCalculatePoint(distinctivePointRelated, media, out error))
                {
                    ChangeState(States.InsertPointCalculated);
                    break;
                }
            }
        }

        private void ComienzaPerfil()
        {
            _bezOri = new PolyBezierSegment();
            _pathFigurePerfil.StartPoint = Mouse.GetPosition(Diapocanvas);

            _contourTempPoints.Clear();
            ClearEllipses();
            AddEllipse(_pathFigurePerfil.StartPoint);
            _pathFigurePerfil.Segments.Clear(); //Elimina los puntos guardados 
            _PerfilDibujado = false;
            NavigationControl.FreezeImage();
            Diapocanvas.Children.Add(_patOri);
        }

        private void CreateDistictivePoint(DistinctivePointRelated relatedPoint, bool isForcedCreate = false)
        {
            if (isForcedCreate || relatedPoint.DistinctivePointEntity == null)
            {
                relatedPoint.DistinctivePointEntity = new DistinctivePointEntity(relatedPoint.DistinctivePoint,
                    Studiable.Cephalometry);
                relatedPoint.DistinctivePointEntity.PutOnContour();
            }

            relatedPoint.DistinctivePointEntity.Moved += EntityMoved;
            relatedPoint.DistinctivePointEntity.Selected += EntitySelected;

            relatedPoint.DistinctivePointEntity.IsFix = true;
            relatedPoint.DistinctivePointEntity.InkCanvasParent = Diapocanvas;
            relatedPoint.DistinctivePointEntity.IsVisible = GetIsVisible(ButtonId.VerPuntos);
            relatedPoint.DistinctivePointEntity.IsLinked = true;
            relatedPoint.DistinctivePointEntity.ShowAbbreviation = GetIsVisible(ButtonId.VerTooltip);

            var zoomBinding = new System.Windows.Data.Binding
            {
                Path = new PropertyPath(NavigationControl.ZoomProperty),
                Source = NavigationControl,
                Mode = System.Windows.Data.BindingMode.OneWay
            };

            BindingOperations.SetBinding(relatedPoint.DistinctivePointEntity,
                DistinctivePointEntity.ZoomProperty, zoomBinding);
        }

        private void RemoveDistictivePoint(DistinctivePointRelated relatedPoint)
        {
            relatedPoint.DistinctivePointEntity.Dispose();
            relatedPoint.DistinctivePointEntity.Moved -= EntityMoved;
            relatedPoint.DistinctivePointEntity.Selected -= EntitySelected;
            relatedPoint.DistinctivePointEntity = null;
        }

        private void CreateStructure(StructureRelated relatedStructure)
        {
            if (relatedStructure.StructureEntity == null)
            {
                var helper = new StructureDraw(relatedStructure.Structure){Name = relatedStructure.Structure.Name};
                relatedStructure.StructureEntity = new StructureEntity(helper, Cephalometry);
                relatedStructure.StructureEntity.IsInsertedThisSession = true;
            }
            else
            {
                //Limpiar los puntos de el calculado si no lo iserto
                if (relatedStructure.StructureEntity.IsCalculatedStructure &&
                    relatedStructure.IsInserted.Value == false)
                    relatedStructure.StructureEntity.ControlPoints = null;
            }

            relatedStructure.StructureEntity.Moved += EntityMoved;
            relatedStructure.StructureEntity.Selected += EntitySelected;
            relatedStructure.StructureEntity.AddedAnchorPoint += TempContour_AddedAnchorPoint;
            relatedStructure.StructureEntity.RemovedAnchorPoint += TempContourRemovedAnchorPoint;

            relatedStructure.StructureEntity.InkCanvasParent = Diapocanvas;
            relatedStructure.StructureEntity.IsLinked = true;
            relatedStructure.StructureEntity.IsVisible = IsPressed(ButtonId.VerTrazados);

            if (relatedStructure.StructureEntity.IsCalculatedStructure)
                relatedStructure.StructureEntity.IsFix = IsPressed(ButtonId.BloquearEstructuras);
            else
                relatedStructure.StructureEntity.IsFix = IsPressed(ButtonId.BloquearPerfiles);


            relatedStructure.IsInserted = true;

            var zoomBinding = new System.Windows.Data.Binding
            {
                Path = new PropertyPath(NavigationControl.ZoomProperty),
                Source = NavigationControl,
                Mode = System.Windows.Data.BindingMode.OneWay
            };

            BindingOperations.SetBinding(relatedStructure.StructureEntity,
                StructureEntity.ZoomProperty, zoomBinding);
        }

        private void RemoveStructure(StructureRelated relatedStructure)
        {
            if (relatedStructure.StructureEntity != null)
            {
                BindingOperations.ClearBinding(
                    relatedStructure.StructureEntity,
                    StructureEntity.ZoomProperty);

                relatedStructure.StructureEntity.Moved -= EntityMoved;
                relatedStructure.StructureEntity.Selected -= EntitySelected;
                relatedStructure.StructureEntity.AddedAnchorPoint -= TempContour_AddedAnchorPoint;
                relatedStructure.StructureEntity.RemovedAnchorPoint -= TempContourRemovedAnchorPoint;

                relatedStructure.StructureEntity.Dispose();
                relatedStructure.StructureEntity = null;

                if (relatedStructure.IsInserted != null)
                {
                    relatedStructure.IsInserted = false;
                }
            }
        }

        private void Diapocanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_statesStack.Count > 0)
            {
                if (_statesStack.Peek() == States.DibujandoPerfil)
                {
                    _statesStack.Pop();
                    ChangeState(_statesStack.Peek());
                    TerminaPerfil();
                }
                else if (_statesStack.Peek() == States.DibujandoEstructuraLibre)
                {
                    _statesStack.Pop();
                    ChangeState(States.Moving);
                    TerminaEstructuraLibre();
                }
                else
                {
                    e.Handled = false;
                }
            }
        }
    }
}

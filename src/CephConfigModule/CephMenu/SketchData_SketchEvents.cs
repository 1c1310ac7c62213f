/*
 * Finishes or rolls back a sketch edit when a property panel closes. HideProperties picks a branch
 * from the hide result (add to sketch, confirm, Eliminar or cancel) and then from the element's
 * type and the current creation mode. Confirmed points finish any pending parameter or base point
 * swap through the Finaliza methods. The Cancel helpers take draws out of _sketch, remove their
 * bound entities from the active cephalometry and dispose them. A parameter swap starts a timer
 * that is keyed in _timers to its measure, and when it elapses the measure is passed back to the
 * UI thread for Desiluminate.
 */
using System;
using System.Linq;
using System.Timers;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu
{
    public sealed partial class SketchData : UserControl
    {
        #region Propieties Events

        /// <summary>
        /// Branches on hideResult: AddMeasureToSketch, then any result other than Cancel and
        /// Eliminar (the confirm path), then Eliminar, then Cancel. Shared cleanup of the
        /// description popup and unused new points runs afterwards. The confirm path returns early
        /// when there is no example case, which skips that cleanup and leaves
        /// _lastSampleDistinctivePointEntity as it was.
        /// </summary>
        public void HideProperties(GenericMenu sender, GiocondaElement giocondaElement, GenericMenu.HideResult hideResult)
        {
            // The composite measures combo selection is cleared on every close, whatever the
            // result.
            ComboMedidasCompuestas.SelectedItem = null;

            // Only a closing MeasureDraw panel deselects the last measure draw entity; other
            // element types leave it selected.
            if (giocondaElement is MeasureDraw)
            {
                if (_lastMeasureDrawEntity != null) _lastMeasureDrawEntity.IsSelected = false;
            }

            if (hideResult == GenericMenu.HideResult.AddMeasureToSketch)
            {
                if (giocondaElement is Measure)
                {
                    // This uses the same flag pair that CancelMeasure passes at its start, and it
                    // runs before the draw is created.
                    IluminateMeasureDraw((Measure)giocondaElement, false, true);

                    CreateMeasureDraw(giocondaElement as Measure);
                }
                else if (giocondaElement is StructureDraw)
                {
                    _sketch.Children.Add((StructureDraw)giocondaElement);
                }


                OnShowPropiertiesMenu(giocondaElement, false);
            }
            else if (hideResult != GenericMenu.HideResult.Cancel && hideResult != GenericMenu.HideResult.Eliminar)
            {
                // Every later step of the confirm path reads the active study of this case, so
                // nothing is done without one.
                if (ReportsMenu.ExampleCase == null)
                    return;
                if (giocondaElement is NewDistinctivePoint)
                {
                    // Navigation hit testing is switched back on for any closing point panel; the
                    // cancel branch does the same.
                    controlNavigation.IsHitTestVisible = true;
                    var point = (giocondaElement as NewDistinctivePoint);
                    // Marking the found entity unselected and fixed keeps the confirmed point
                    // where it was placed; a point with no entity just skips this.
                    var pointEntity = ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.FindPointEntityFromDistinctivePoint(point);
                    if (pointEntity != null)
                    {
                        pointEntity.IsSelected = false;
                        pointEntity.IsFix = true;
                    }
                    // These two checks are independent, and each Finaliza method returns at once
                    // when its pending pair is empty.
                    if (IsSustituyendoParametro) FinalizaSustitucionParametro(giocondaElement as NewDistinctivePoint);
                    if (IsSustituyendoBasePoint) FinalizaSustitucionBasePoint(giocondaElement as NewDistinctivePoint);
                }
                else if (giocondaElement is StructureDraw)
                {
                    if (_lastStructureEntity != null)
                    {
                        _lastStructureEntity.IsSelected = false;
                        _lastStructureEntity.IsFix = true;
                    }
                }
                else if (IsAssociatingCalculus)
                {
                    NextParameterCalculus();
                }

                // This chain is separate from the type chain above, so a confirmed point can both
                // finish a swap and advance measure or guide line creation.
                if (IsCreatingMeasure)
                {
                    NextParameter(false);
                }
                else if (IsCreatingGuideLine)
                {
                    // Without a reference line, a guide line is built from two confirmed points.
                    // For example, confirming X fills PointA and moves to SecondPoint, then
                    // confirming Y fills PointB and moves to End.
                    if (_referenceLine == null)
                    {
                        if (_newGuideLine.PointA == null)
                        {
                            _newGuideLine.PointA = giocondaElement as BasePoint;
                            GuideLineNextPoint(GuideLineStep.SecondPoint);
                        }
                        else
                        {
                            _newGuideLine.PointB = giocondaElement as BasePoint;
                            GuideLineNextPoint(GuideLineStep.End);
                        }
                    }
                    else
                    {
                        // With a reference line, the step text of the popup decides the branch: if
                        // it contains the lowercase word "perpendicular" the point ends a
                        // perpendicular line, otherwise a parallel one. Changing that text changes
                        // which branch runs.
                        if (DescriptionPopup.StepDescriptionText.Contains("perpendicular"))
                        {
                            _newGuideLine.PointA = giocondaElement as BasePoint;
                            GuideLineNextPoint(GuideLineStep.EndPerpendicular);
                        }
                        else
                        {
                            _newGuideLine.PointA = giocondaElement as BasePoint;
                            GuideLineNextPoint(GuideLineStep.EndParalel);
                        }

                    }
                }
                else if (IsAssociatingMeasure)
                {
                    // Clears the imported measure field before handing the associating measure to
                    // the table. The association state is reset afterwards and the guide line and
                    // structure menu item is enabled again.
                    TableData._lastMeasureImported = null;
                    OnMeasureInTable(_associatingMeasure, true);
                    _associatingMeasure = null;
                    _newMeasure = null;
                    MenuItemLineaGuiaANDEstrucuture.IsEnabled = true;
                }
            }
            else if (hideResult == GenericMenu.HideResult.Eliminar)
            {
                // Eliminar removes the element like Cancel does, but it has no case for points. It
                // also always deletes unused new points and clears the sample point entity.
                if (giocondaElement is Measure)
                {
                    CancelMeasure(giocondaElement as Measure);
                    _newMeasure = null;
                }
                else if (giocondaElement is ReferenceLineDraw)
                {
                    CancelGuideLine(giocondaElement as ReferenceLineDraw);
                    _newGuideLine = null;
                }
                else if (giocondaElement is StructureDraw)
                {
                    CancelStructure(giocondaElement as StructureDraw);
                    _newStructure = null;
                }
                DeleteUselessNewDistinctivePoints();
                _lastSampleDistinctivePointEntity = null;
            }
            else
            {
                if (giocondaElement is Measure)
                {
                    // Cancel removes the half-built element and clears the matching field so that
                    // a later creation starts fresh.
                    CancelMeasure(giocondaElement as Measure);
                    // Para limpiar las medidas creadas a la mitad
                    _newMeasure = null;
                }
                else if (giocondaElement is ReferenceLineDraw)
                {
                    CancelGuideLine(giocondaElement as ReferenceLineDraw);
                    _newGuideLine = null;
                }
                else if (giocondaElement is StructureDraw)
                {
                    CancelStructure(giocondaElement as StructureDraw);
                    _newStructure = null;
                }
                else if (giocondaElement is NewDistinctivePoint)
                {
                    // Cancelling a point drops the last calculus parameter. This requires that the
                    // point was the most recently added parameter and that the list is not empty.
                    controlNavigation.IsHitTestVisible = true;
                    if (IsCreatingMeasure)
                        _newMeasure.Calculus.Parameters.RemoveAt(_newMeasure.Calculus.Parameters.Count - 1);
                    else if (IsAssociatingCalculus)
                        _associatingNewDistinctivePoint.Calculus.Parameters.RemoveAt(_associatingNewDistinctivePoint.Calculus.Parameters.Count - 1);
                    else if (_associatingParentNewDistinctivePoint != null)
                        DescriptionPopup_Canceled();

                    // The sample entity is hidden, unlinked and detached from its canvas before
                    // the cephalometry removes it.
                    if (_lastSampleDistinctivePointEntity != null)
                    {
                        _lastSampleDistinctivePointEntity.IsVisible = false;
                        _lastSampleDistinctivePointEntity.IsLinked = false;
                        _lastSampleDistinctivePointEntity.InkCanvasParent = null;
                        ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.RemoveDistinctivePointEntity(_lastSampleDistinctivePointEntity, true);
                    }

                    _addingPoint = true;
                }
            }

            // Cleared on every path except the early return, so the next panel starts without a
            // stale sample point.
            _lastSampleDistinctivePointEntity = null;

            // Non-point panels always cancel the popup, but unused new points are deleted only on
            // Cancel or Eliminar.
            if (!(giocondaElement is NewDistinctivePoint))
            {
                DescriptionPopup_Canceled();

                if (hideResult == GenericMenu.HideResult.Cancel || hideResult == GenericMenu.HideResult.Eliminar)
                {
                    DeleteUselessNewDistinctivePoints();
                }
            }
            else
            {
                // By De Morgan this holds when a parameter swap, a base point swap or a parent
                // point association is pending, or on Eliminar. For example, a plain confirmed
                // point with nothing pending keeps the popup open for the next step.
                if (!(!_sustituyendoParametro.HasValue && !_sustituyendoBasePoint.HasValue && _associatingParentNewDistinctivePoint == null) || hideResult == GenericMenu.HideResult.Eliminar)
                {
                    DescriptionPopup_Canceled();
                    DeleteUselessNewDistinctivePoints();
                }
            }
        }

        /// <summary>
        /// Accepts either a MeasureDraw or a bare Measure; any other type passes null to the adding
        /// measure.
        /// </summary>
        private void FinalizaAddMeasure(GiocondaElement giocondaElement)
        {
            Measure measure = null;
            if (giocondaElement is MeasureDraw)
            {
                measure = (giocondaElement as MeasureDraw).Measure;
            }
            else if (giocondaElement is Measure)
            {
                measure = giocondaElement as Measure;
            }
            _addingMeasure.SelectedMeasureForAdd(measure);
        }

        /// <summary>
        /// The pending pair holds the measure being edited as key and the parameter being replaced
        /// as value. The parameter's type decides what is stored: the measure's Calculus for
        /// Measure, MeasureScalar and MeasureAngle, the Measure itself for FullMeasure, and the element itself
        /// otherwise. The swap state is then cleared, the UI is re-enabled and the measure's
        /// properties are reopened.
        /// </summary>
        private void FinalizaSustitucionParametro(GiocondaElement giocondaElement)
        {
            if (!_sustituyendoParametro.HasValue) return;
            var pm = _sustituyendoParametro.Value.Key;
            var par = _sustituyendoParametro.Value.Value;

            var parameterType = par.ParameterBase.ParameterType;
            if (parameterType == ParameterType.Measure
                || parameterType == ParameterType.MeasureScalar
                || parameterType == ParameterType.MeasureAngle)
            {
                par.GiocondaElement = ((MeasureDraw)giocondaElement).Measure.Calculus;
            }
            else if (parameterType == ParameterType.FullMeasure)
            {
                par.GiocondaElement = ((MeasureDraw)giocondaElement).Measure;
            }
            else
            {
                par.GiocondaElement = giocondaElement;
            }

            _sustituyendoParametro = null;
            Menu.IsHitTestVisible = true;

            MenuItemLineaGuiaANDEstrucuture.IsEnabled = true;
            DescriptionPopup.Hide();
            ShowPropiertiesMenu(pm, false);
            IluminateMeasureDraw(pm, true, false);

            // A 2500 ms timer is registered in _timers against the measure, so the Elapsed handler
            // knows which measure to restore.
            System.Timers.Timer aTimer = new System.Timers.Timer(2500);
            aTimer.Elapsed += aTimer_Elapsed;
            aTimer.Start();

            _timers.Add(aTimer, pm);

        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread pool thread, so Desiluminate is queued on
        /// the dispatcher at Render priority. The measure is read from _timers before the entry is
        /// removed, and the timer is then stopped and disposed so it fires only once.
        /// </summary>
        private void aTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Timer timer = (Timer)sender;
            this.Dispatcher.BeginInvoke(new MeasureHandler(Desiluminate), System.Windows.Threading.DispatcherPriority.Render, _timers[timer]);
            _timers.Remove(timer);
            timer.Stop();
            timer.Dispose();
        }


        /// <summary>
        /// Desiluminates the measure.
        /// </summary>
        /// <param name="measure">The measure.</param>
        public void Desiluminate(Measure measure)
        {
            // The first call passes false, false and the second passes true, true, always in that
            // order.
            IluminateMeasureDraw(measure, false, false);
            IluminateMeasureDraw(measure, true, true);
        }

        /// <summary>
        /// The pending pair holds the guide line as key and the base point being replaced as value.
        /// A NewGuideLine element goes into the base point's second calculus parameter. Any other
        /// element replaces whichever endpoint equals the base point.
        /// </summary>
        private void FinalizaSustitucionBasePoint(GiocondaElement giocondaElement)
        {
            if (!_sustituyendoBasePoint.HasValue) return;
            var guideLine = _sustituyendoBasePoint.Value.Key;
            var basePoint = _sustituyendoBasePoint.Value.Value;

            if (giocondaElement is NewGuideLine)
            {
                ((CalculatedParameter)basePoint.Calculus.Parameters[1]).GiocondaElement =
                    giocondaElement;
            }
            else
            {
                if (guideLine.PointA == basePoint)
                {
                    guideLine.PointA = (BasePoint)giocondaElement;

                    // When PointA changes and PointB is an auxiliary calculated point that is not
                    // an intersection, PointB's first parameter is repointed too, so that the
                    // derived point follows the new PointA.
                    if (guideLine.PointB is AuxCalculatedPoint && guideLine.PointB.Calculus.Operation != Operation.Interseccion)
                    {
                        ((CalculatedParameter)guideLine.PointB.Calculus.Parameters[0]).GiocondaElement =
                            giocondaElement;
                    }
                }
                else
                {
                    guideLine.PointB = (BasePoint)giocondaElement;
                }
            }

            _sustituyendoBasePoint = null;
            Menu.IsHitTestVisible = true;
            MenuItemLineaGuiaANDEstrucuture.IsEnabled = true;
            DescriptionPopup.Hide();
            // Reopens properties on the draw whose guideline entity wraps this guide line, found
            // by matching GuideLine.
            ShowPropiertiesMenu(ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.DrawEntities.OfType<GuidelineEntity>().FirstOrDefault(e => ((ReferenceLineDraw)e.BoundTaxonomyElement).GuideLine == guideLine).BoundTaxonomyElement, false);
        }

        /// <summary>
        /// This overload only forgets the structure being built and touches neither the sketch nor
        /// the cephalometry.
        /// </summary>
        private void CancelStructure()
        {
            _newStructure = null;
        }

        private void CancelStructure(StructureDraw canceledStructureDraw)
        {
            if (canceledStructureDraw == null) return;
            var cephalometry = ReportsMenu.ExampleCase.ActiveStudy.Cephalometry;
            // The removed and disposed entity is _lastStructureEntity, not one looked up from the
            // given draw, so that field must be set whenever a structure draw is cancelled.
            cephalometry.RemoveStructureEntitiy(_lastStructureEntity, true);
            _sketch.Children.Remove(canceledStructureDraw);
            _lastStructureEntity.Dispose();
            _lastStructureEntity = null;
        }

        /// <summary>
        /// The argument is not read; the overload only clears the guide line and both reference
        /// line fields.
        /// </summary>
        private void CancelGuideLine(NewGuideLine newGuideLine)
        {
            _newGuideLine = null;
            _referenceLine = null;
            _referenceLine2 = null;
        }

        private void CancelGuideLine(ReferenceLineDraw canceledGuideLine)
        {
            if(canceledGuideLine != null)
            {
                ReferenceLineDraw line = canceledGuideLine;
                // Removal happens only when the draw really is a child of the sketch, and the
                // bound entity is found by its BoundTaxonomyElement. The reference line fields are
                // cleared either way.
                ReferenceLineDraw referenceLineDraw = _sketch.Children.OfType<ReferenceLineDraw>().FirstOrDefault(e => e == line);
                if (referenceLineDraw != null)
                {
                    var cephalometry = ReportsMenu.ExampleCase.ActiveStudy.Cephalometry;
                    _sketch.Children.Remove(referenceLineDraw);
                    referenceLineDraw.IsVisible = false;

                    var boundEntity = cephalometry.DrawEntities.FirstOrDefault(e => e.BoundTaxonomyElement == canceledGuideLine);
                    if (boundEntity != null)
                    {
                        cephalometry.RemoveDrawEntitiy(boundEntity, true);
                        boundEntity.Dispose();
                    }
                }
            }

            _referenceLine = null;
            _referenceLine2 = null;
        }

        private void CancelMeasure(Measure canceledMeasure, bool verifyTable = true)
        {
            // The lighting call and re-enabling the combo run even for a null measure, before the
            // null check returns.
            IluminateMeasureDraw(canceledMeasure, false, true);
            ComboMedidasCompuestas.IsEnabled = true;
            if (canceledMeasure == null) return;
            Measure measure = canceledMeasure;
            MeasureDraw referenceLineDraw = _sketch.Children.OfType<MeasureDraw>().FirstOrDefault(e => e.Measure == measure);

            // SelectedCreation is a flag set, so the sketch and table branches can both run for
            // one measure.
            if ((SketchsData.SelectedCreation & SelectedCreationType.Sketch) == SelectedCreationType.Sketch)
            {
                if (referenceLineDraw != null)
                {
                    var cephalometry = ReportsMenu.ExampleCase.ActiveStudy.Cephalometry;
                    _sketch.Children.Remove(referenceLineDraw);

                    var boundEntity = (MeasureDrawEntity)cephalometry.DrawEntities.FirstOrDefault(e => e.BoundTaxonomyElement == referenceLineDraw);
                    if (boundEntity != null)
                    {
                        cephalometry.RemoveDrawEntitiy(boundEntity, true);
                        // The HasChanged handler is detached before the entity is disposed, so the
                        // disposed measure no longer calls back.
                        if (boundEntity != null) boundEntity.BoundTaxonomyElement.HasChanged -= measure_HasChanged;
                        boundEntity.Dispose();
                    }
                }

                DeleteUselessNewDistinctivePoints();
            }
            // verifyTable set to false skips taking the measure out of the table, and so does the
            // table flag being unset.
            if (verifyTable && (SketchsData.SelectedCreation & SelectedCreationType.Table) == SelectedCreationType.Table)
            {
                OnMeasureOutTable(canceledMeasure, IsAssociatingMeasure);
            }

            // The matching MeasureDraw is also removed from the composite measures combo if it is
            // listed there.
            if (ComboMedidasCompuestas.Items.Contains(referenceLineDraw))
                if (referenceLineDraw != null) ComboMedidasCompuestas.Items.Remove(referenceLineDraw);
        }

        /// <summary>
        /// When no entity is given, it is looked up among the added distinctive points by its bound
        /// element. The entity is removed from the cephalometry only if the model's points for its
        /// GuidProjection do not already hold it. In every case it is unlinked and detached.
        /// GuidProjection is cast to Guid, so it must have a value.
        /// </summary>
        private void DeleteNewDistintivePointIsCancel(NewDistinctivePoint sampleDistinctivePointEntity, DistinctivePointEntity samplePoint = null)
        {
            var entity = sampleDistinctivePointEntity;
            if (samplePoint == null)
                samplePoint = ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.AddedDistinctivePoints.FirstOrDefault(e => e.BoundTaxonomyElement == entity);
            if (samplePoint != null)
            {
                if (!NewGiocondaModel.GetNewGiocondaModel(false, false).GetDistinctivePoints((Guid)samplePoint.BoundTaxonomyElement.GuidProjection).Contains<GiocondaElement>(samplePoint.BoundTaxonomyElement))
                {
                    ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.RemoveDistinctivePointEntity(samplePoint, true);
                }

                samplePoint.IsLinked = false;
                samplePoint.InkCanvasParent = null;
            }
        }

        #endregion

    }
}

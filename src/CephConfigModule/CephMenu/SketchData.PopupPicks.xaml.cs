/*
 * Handles picks from the popup list of sketch elements and sends each pick to the interactive mode
 * that is active. Those modes are building a measure, substituting a parameter or base point,
 * importing a measure, attaching a calculus, parent structure or measure name to a point, and
 * building a guide line; with none active, the pick just opens the properties menu. Multi-step
 * modes keep their progress in instance fields such as _measureStep, _calculusStep, _newGuideLine
 * and _referenceLine, and each pick appends one piece before moving to the next step. The same
 * fields and the DescriptionPopup carry state between the popup handler and the public entry
 * points that start a mode. Imported measures, structures and guide lines are added to _sketch.
 * Temporary hover entities on the navigation canvas highlight measures and lines that have no
 * drawn entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Measure = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Measure;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Entity = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Entity;
using GuidelineEntity = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.GuidelineEntity;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu
{
    /// <summary>
    /// Lógica de interacción para SketchData.xaml
    /// </summary>
    public sealed partial class SketchData : UserControl
    {
        /// <summary>
        /// Resets the previous visual selection first, then checks the modes in a fixed order, and
        /// only the first match acts. Every path except the two early returns ends by recomputing
        /// the active cephalometry's draw and point dependants.
        /// </summary>
        private void SelectedObjectFromPopup(object sender, SelectionChangedEventArgs e)
        {
            PopupObjects.IsOpen = false;
            // Marking the routed event handled keeps this SelectionChanged from bubbling on to
            // enclosing selectors.
            e.Handled = true;
            var selectedItem = PanelObjetos.SelectedItem as GiocondaElement;
            // The previously selected structure is unselected and fixed again, so only the new
            // pick stays highlighted.
            if(_lastStructureEntity != null)
            {
                _lastStructureEntity.IsSelected = false;
                _lastStructureEntity.IsFix = true;
            }            
            if (_lastMeasureDrawEntity != null)
            {
                _lastMeasureDrawEntity.UnSelect();
            }
            
            // A cleared selection, or an item that is not a GiocondaElement, returns here without
            // recomputing dependants.
            if (selectedItem == null) return;
            // Discardable-point association takes precedence over every other mode. The `as` cast
            // passes null to AddPoint when the pick is not a NewDistinctivePoint. The mode ends
            // through DescriptionPopup_Canceled and returns before the dependants are recomputed.
            if (IsAssociateDiscardablePoint)
            {
                _associateDiscadablePoint.Value.Key.AddPoint(selectedItem as NewDistinctivePoint);
                DescriptionPopup_Canceled();
                return;
            }

            if (IsCreatingMeasure)
            {
                CalculatedParameter par;
                // _measureStep indexes the operation's parameter definitions, so each pick fills
                // the definition for the current step.
                var parameterType = _newMeasure.Calculus.Operation.Parameters[_measureStep].ParameterType;
                // Parameter types 5 to 7 by numeric value take the picked measure's Calculus, and
                // FullMeasure takes the Measure itself. Both casts to MeasureDraw throw
                // InvalidCastException if another kind of element was picked.
                if ((int)parameterType >= 5 && (int)parameterType <= 7)
                {
                    par = new CalculatedParameter
                              {
                                  ParameterBase = _newMeasure.Calculus.Operation.Parameters[_measureStep],
                                  GiocondaElement = ((MeasureDraw)selectedItem).Measure.Calculus,
                                  PositionRepeater = _repeaterStep
                              };
                }
                else if (parameterType == ParameterType.FullMeasure)
                {
                    par = new CalculatedParameter
                    {
                        ParameterBase = _newMeasure.Calculus.Operation.Parameters[_measureStep],
                        GiocondaElement = ((MeasureDraw)selectedItem).Measure,
                        PositionRepeater = _repeaterStep
                    };
                }
                else
                {
                    // Any other parameter type takes the picked element as is. A picked point is
                    // also drawn as a fixed sample, so it stays visible while later parameters are
                    // chosen.
                    if (selectedItem is BasePoint)
                    {
                        var point = selectedItem as BasePoint;
                        CreateSamplePoint(point, true);
                        if (_lastSampleDistinctivePointEntity != null)
                            _lastSampleDistinctivePointEntity.IsFix = true;
                    }
                    par = new CalculatedParameter
                    {
                        ParameterBase = _newMeasure.Calculus.Operation.Parameters[_measureStep],
                        GiocondaElement = selectedItem,
                        PositionRepeater = _repeaterStep
                    };
                }

                // Parameters are appended in pick order, so their order in the list follows the
                // steps. PositionRepeater records which repetition each one belongs to.
                _newMeasure.Calculus.Parameters.Add(par);
                // The counter advances only when it already has a value. For example, 2 becomes 3,
                // and null stays null.
                if(_onlyForRepeaterMeasureStep.HasValue)
                    _onlyForRepeaterMeasureStep = _onlyForRepeaterMeasureStep + 1;
                NextParameter(true);
            }
            else if (IsSustituyendoParametro)
            {
                FinalizaSustitucionParametro(selectedItem);
            }
            else if (IsSustituyendoBasePoint) 
            {
                FinalizaSustitucionBasePoint(selectedItem);
            }
            else if (_addingMeasure != null)
            {
                FinalizaAddMeasure(selectedItem);
                _addingMeasure = null;
                DescriptionPopup.Hide();
            }
            else if (IsAssociatingCalculus)
            {
                // When a StructureDraw is picked, its NewStructure is both the parameter value and
                // the point's new parent structure. Any other element becomes the parameter
                // directly.
                GiocondaElement parent;
                var isStructureDraw = selectedItem is StructureDraw;
                if (isStructureDraw)
                {
                    var newStructure = ((StructureDraw)selectedItem).NewStructure;
                    parent = newStructure;
                    _associatingNewDistinctivePoint.ParentStructure = newStructure;

                }
                else
                {
                    parent = selectedItem;
                }

                // Unlike measure building, no PositionRepeater is set. The parameter definition
                // comes from the point's calculus at _calculusStep.
                var par = new CalculatedParameter
                {
                    ParameterBase = _associatingNewDistinctivePoint.Calculus.Operation.Parameters[_calculusStep],
                    GiocondaElement = parent
                };
                _associatingNewDistinctivePoint.Calculus.Parameters.Add(par);
                NextParameterCalculus();
            }
            else if (IsAssociatingMeasure)
            {
                // The picked MeasureDraw's measure is passed to OnMeasureInTable with false. Both
                // the associating and the new-measure fields are then cleared, and the menu item
                // is enabled again.
                _associatingMeasure = ((MeasureDraw)selectedItem).Measure;
                OnMeasureInTable(_associatingMeasure, false);
                _associatingMeasure = null;
                _newMeasure = null;
                MenuItemLineaGuiaANDEstrucuture.IsEnabled = true;
                DescriptionPopup.Hide();
            }
            else if (IsCreatingGuideLine && selectedItem is BasePoint)
            {                
                var point = selectedItem as BasePoint;
                CreateSamplePoint(point, true);
                if (_lastSampleDistinctivePointEntity != null)
                    _lastSampleDistinctivePointEntity.IsFix = true;                
                if (_newGuideLine.PointA == null && _referenceLine == null)
                {
                    _newGuideLine.PointA = selectedItem as BasePoint;
                    GuideLineNextPoint(GuideLineStep.SecondPoint);
                }
                else if (_newGuideLine.PointA != null)
                {
                    _newGuideLine.PointB = selectedItem as BasePoint;
                    GuideLineNextPoint(GuideLineStep.End);
                }
                else
                {
                    // With a reference line already chosen, the popup's step text decides the
                    // finish. For example, text without "perpendicular" leads to EndParalel, so
                    // changing that wording changes the branch taken.
                    if (!DescriptionPopup.StepDescriptionText.Contains("perpendicular"))
                    {
                        _newGuideLine.PointA = selectedItem as BasePoint;
                        GuideLineNextPoint(GuideLineStep.EndParalel);
                    }
                    else
                    {
                        _newGuideLine.PointA = selectedItem as BasePoint;
                        GuideLineNextPoint(GuideLineStep.EndPerpendicular);
                    }
                }
            }
            else if (IsCreatingGuideLine && DescriptionPopup.StepDescriptionText.Contains("paralela"))
            {
                _referenceLine = selectedItem;
                GuideLineNextPoint(GuideLineStep.ParalelPoint);
            }
            else if (IsCreatingGuideLine && DescriptionPopup.StepDescriptionText.Contains("perpendicular"))
            {
                _referenceLine = selectedItem;
                GuideLineNextPoint(GuideLineStep.PerpendicularPoint);
            }
            else if (IsCreatingGuideLine && _referenceLine == null)
            {
                _referenceLine = selectedItem;
                GuideLineNextPoint(GuideLineStep.BisectrizLine2);
            }
            else if (IsCreatingGuideLine && _referenceLine != null)
            {
                _referenceLine2 = selectedItem;
                GuideLineNextPoint(GuideLineStep.EndBisectriz);
            }
            else if (IsAssociatingParentNewDistinctivePoint)
            {
                _associatingParentNewDistinctivePoint.ParentStructure = ((StructureDraw)selectedItem).NewStructure;
                DescriptionPopup.Hide();
                Menu.IsHitTestVisible = true;
                MenuItemLineaGuiaANDEstrucuture.IsEnabled = true;    
                CreateSamplePoint(_associatingParentNewDistinctivePoint, true);
                _lastSampleDistinctivePointEntity.IsFix = true;
                _associatingParentNewDistinctivePoint = null;                
            }
            else if (selectedItem is BasePoint)
            {
                var point = selectedItem as BasePoint;
                CreateSamplePoint(point, true);
                _lastSampleDistinctivePointEntity.IsFix = false;
                _lastSampleDistinctivePointEntity.IsSelected = true;
                OnShowPropiertiesMenu(point, false);
            }
            else if (selectedItem is StructureDraw)
            {
                // For non-point picks the last sample point entity is dropped before the
                // properties menu opens.
                _lastSampleDistinctivePointEntity = null;
                var structure = selectedItem as StructureDraw;
                CreateSampleStructure(structure, true);
                if (_lastStructureEntity != null) _lastStructureEntity.IsFix = false;
                OnShowPropiertiesMenu(structure, false);
            }                            
            else if (selectedItem is ReferenceLineDraw)
            {
                _lastSampleDistinctivePointEntity = null;
                OnShowPropiertiesMenu(selectedItem, false);
            }
            else if (selectedItem is MeasureDraw)
            {
                _lastSampleDistinctivePointEntity = null;
                OnShowPropiertiesMenu(selectedItem, false);
            }
            
           // These recomputations also run when no branch matched the picked element.
           ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.CalculateDrawDependants();
           ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.CalculatePointDependants();

        }

        /// <summary>
        /// Disables the guide-line and structure menu item, stores the measure, and shows
        /// instructions with a sample image loaded from the NewTaxonomy assembly resources. The
        /// user's next pick is handled by SelectedObjectFromPopup.
        /// </summary>
        public void AssociatingMeasure(Measure measure)
        {
            MenuItemLineaGuiaANDEstrucuture.IsEnabled = false;
            _associatingMeasure = measure;
            DescriptionPopup.HeaderText = "Asociación de medida";
            DescriptionPopup.StepDescriptionText =
                "Seleccione una medida del dibujo (se sustituirá su nombre actual).\nO Cree un nuevo cálculo seleccionándolo en el menú.";
            DescriptionPopup.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/asociacionMedida.png", UriKind.RelativeOrAbsolute));
            DescriptionPopup.Show();
        }
        /// <summary>
        /// Stores the point and goes straight to NextParameterCalculus. _calculusStep is not reset
        /// here, so its current value decides which parameter is asked for first.
        /// </summary>
        internal void AssociatingCalculus(NewDistinctivePoint newDistinctivePoint)
        {
            _associatingNewDistinctivePoint = newDistinctivePoint;
            NextParameterCalculus();
        }
        /// <summary>
        /// Parent-structure association starts through SustituirEstructura. The picked structure is
        /// applied in SelectedObjectFromPopup.
        /// </summary>
        internal void AssociatingParentStructure(NewDistinctivePoint newDistinctivePoint)
        {
            _associatingParentNewDistinctivePoint = newDistinctivePoint;
            SustituirEstructura();
        }
        /// <summary>
        /// A parameter type other than zero needs a pick, so the popup shows the operation name
        /// with the parameter's description and script name. _addingPoint records whether that pick
        /// must be a POINT.
        /// </summary>
        private void UpdateDescriptionCalculus()
        {
            var op = _associatingNewDistinctivePoint.Calculus.Operation;
            if (op.Parameters[_calculusStep].ParameterType != 0)
            {
                DescriptionPopup.HeaderText = "Asociación de cáculo a un punto: " + op.Name;
                DescriptionPopup.StepDescriptionText = "Seleccione " + op.Parameters[_calculusStep].Description + " (" + op.Parameters[_calculusStep].NameForScript + ")";
                DescriptionPopup.SampleImageSource = op.SampleImage;
                DescriptionPopup.Show();
                _addingPoint = op.Parameters[_calculusStep].ParameterType == ParameterType.Point;
            }
            else
            {
                // A type-zero parameter needs no pick. A FixParameter is added and the method runs
                // again at once. For example, with parameter types [0, POINT], the first is filled
                // automatically and the popup asks only for the point.
                var par = new FixParameter { ParameterBase = op.Parameters[_calculusStep] };
                _associatingNewDistinctivePoint.Calculus.Parameters.Add(par);
                NextParameterCalculus();
            }
        }
        /// <summary>
        /// While _calculusStep is below the parameter count, the next step is described. Once it
        /// reaches the count, the properties menu opens, the menu is restored, the point is redrawn
        /// as a fixed sample and the association ends. Outside association the method only hides
        /// the popup.
        /// </summary>
        private void NextParameterCalculus()
        {
            if (IsAssociatingCalculus)
            {
                if (_calculusStep < _associatingNewDistinctivePoint.Calculus.Operation.Parameters.Count)
                {
                    UpdateDescriptionCalculus();
                }
                else
                {
                    OnShowPropiertiesMenu(_associatingNewDistinctivePoint, false);
                    Menu.IsHitTestVisible = true;
                    MenuItemLineaGuiaANDEstrucuture.IsEnabled = true;
                    DescriptionPopup.Hide();
                    CreateSamplePoint(_associatingNewDistinctivePoint, true);
                    _lastSampleDistinctivePointEntity.IsFix = true;
                    _associatingNewDistinctivePoint = null;
                }
            }
            else
            {
                DescriptionPopup.Hide();
            }                              
        }
        /// <summary>
        /// Refuses a measure that any MeasureDraw in the sketch already holds, compared with ==,
        /// and shows a warning without changing anything. Otherwise it wraps the measure in a
        /// MeasureDraw, records it as the last import, draws a selected sample and adds it to the
        /// sketch.
        /// </summary>
        internal void AddMeasure(Measure measure, bool isOnlyMeasure)
        {
            GiocondaElement eTaxonomyElement = measure;
            bool yaExiste = _sketch.Children.OfType<MeasureDraw>().Any(e => e.Measure == measure);
            if (yaExiste)
            {
                CustomMessage.Show("Importar elemento",
                    "La medida " + measure.Name + " no se puede importar en el dibujo. Ya existe una medida igual.",
                    MessageBoxButton.OK, CustomMessageType.Warning);
            }
            else
            {
                _lastDraw = new MeasureDraw(measure);
                _lastMeasureDrawImported = _lastDraw;
                _lastMeasureImported = measure;
                CreateSampleMeasure((MeasureDraw)_lastDraw, true);
                _sketch.Children.Add(_lastDraw);

                eTaxonomyElement = _lastDraw;
                // For a measure imported on its own, the properties menu opens for the new draw.
                // Otherwise only _newMeasure is cleared.
                if (isOnlyMeasure)
                {
                    OnShowPropiertiesMenu(eTaxonomyElement, true);
                }
                else
                {
                    _newMeasure = null;
                }

                Menu.IsHitTestVisible = true;
                MenuItemLineaGuiaANDEstrucuture.IsEnabled = true;
                DescriptionPopup.Hide();

                List<Line> lineas;
                measure.Calculus.GetValue(ReportsMenu.ExampleCase.ActiveStudy.Cephalometry, out lineas);
                measure = null;
                _associatingMeasure = null;
            }
        }
        /// <summary>
        /// Deletion goes through CancelMeasure with false.
        /// </summary>
        internal void DeleteMeasure(Measure measure)
        {
            CancelMeasure(measure,false);
        }

        /// <summary>
        /// The sample is drawn before the structure joins the sketch and its properties menu opens.
        /// _lastDraw and _newStructure are cleared afterwards, so no later step reuses them.
        /// </summary>
        internal void AddStructure(StructureDraw structure, bool isSelectedStructure)
        {
            CreateSampleStructure(structure, isSelectedStructure);
            _lastDraw = structure;
            _sketch.Children.Add(_lastDraw);
            OnShowPropiertiesMenu(_lastDraw, true);
            _lastDraw = null;
            _newStructure = null;
        }
        /// <summary>
        /// Adds the guide line to the sketch, draws its sample and restores the menu and popup.
        /// _newGuideLine is cleared, which ends guide-line construction.
        /// </summary>
        internal void AddReferenceLineDraw(ReferenceLineDraw referenceLineDraw)
        {
            _lastDraw = referenceLineDraw;
            _sketch.Children.Add(_lastDraw);
            CreateSampleGuideLine(referenceLineDraw, true);
            Menu.IsHitTestVisible = true;
            MenuItemLineaGuiaANDEstrucuture.IsEnabled = true;
            DescriptionPopup.Hide();
            _newGuideLine = null;
        }
        /// <summary>
        /// Looks for a measure entity on the active cephalometry whose bound MeasureDraw holds this
        /// measure. If one is found, its name is synced and it is hovered and selected. If none is
        /// found, any temporary hover entity is dropped, and when isSelected is true a new one is
        /// built. The return value is the found or temporary draw, or null when nothing was found
        /// and isSelected is false.
        /// </summary>
        internal MeasureDraw IluminateMeasureDraw(Measure measure, bool isSelected, bool isCloseproperies)
        {
            var measureDrawEntity = ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.DrawEntities.OfType<MeasureDrawEntity>().
                FirstOrDefault(e => e.BoundTaxonomyElement is MeasureDraw && ((MeasureDraw)e.BoundTaxonomyElement).Measure == measure);
            var measurementDraw = measureDrawEntity == null ? null : measureDrawEntity.BoundTaxonomyElement as MeasureDraw;
            if (measurementDraw != null)
            {
                measurementDraw.Name = measure.Name;
                measureDrawEntity.Hover(isSelected, isCloseproperies);
                measureDrawEntity.IsSelected = isSelected;
                _lastMeasureDrawEntity = measureDrawEntity;
            }
            else
            {
                DeiluminateCurrentHovered();
                if (isSelected)
                {
                    // The temporary draw gets Guid.Empty as its Guid.
                    _hoverMeasureDraw = new MeasureDraw(measure) { Guid = Guid.Empty };
                    measurementDraw = _hoverMeasureDraw;
                    _hoverMeasureDrawEntity = new MeasureDrawEntity(controlNavigation.InkCanvas, _hoverMeasureDraw, ReportsMenu.ExampleCase.ActiveStudy.Cephalometry);
                    // A one-way binding copies the navigation control's zoom into the entity's
                    // Zoom.
                    var b = new Binding { Path = new PropertyPath(NavigationControl.ZoomProperty), Source = controlNavigation, Mode = BindingMode.OneWay };
                    BindingOperations.SetBinding(_hoverMeasureDrawEntity, Entity.ZoomProperty, b);
                    _hoverMeasureDrawEntity.Hover(true, false);
                    // Subscribes so that edits to the temporary draw redraw its entity.
                    _hoverMeasureDraw.HasChanged += _hoverMeasureDraw_HasChanged;

                    _hoverMeasureDrawEntity.IsSelected = true;
                    _lastMeasureDrawEntity = _hoverMeasureDrawEntity;
                }
            }
            return measurementDraw;
        }
        /// <summary>
        /// Unsubscribes before disposing, so that a change to the draw no longer reaches this
        /// control. The draw reference is cleared even when no entity exists.
        /// </summary>
        private void DeiluminateCurrentHovered()
        {
            if (_hoverMeasureDraw != null)
            {
                _hoverMeasureDraw.IsSelected = false;
                if (_hoverMeasureDrawEntity != null)
                {
                    _hoverMeasureDraw.HasChanged -= _hoverMeasureDraw_HasChanged;
                    _hoverMeasureDrawEntity.Dispose();
                    _hoverMeasureDrawEntity = null;
                }
                _hoverMeasureDraw = null;
            }
        }
        /// <summary>
        /// Selecting builds a new GuidelineEntity on the ink canvas, with its zoom bound to the
        /// navigation control, and highlights it. Deselecting removes the highlight, disposes the
        /// entity and clears the field.
        /// </summary>
        internal void IluminationReferenceLineDraw(ReferenceLineDraw sender, bool isSelected)
        {
            if(isSelected)
            {
                _hoverGuideLineEntity = new GuidelineEntity(controlNavigation.InkCanvas, sender,ReportsMenu.ExampleCase.ActiveStudy.Cephalometry);
                var b = new Binding { Path = new PropertyPath(NavigationControl.ZoomProperty), Source = controlNavigation, Mode = BindingMode.OneWay };
                BindingOperations.SetBinding(_hoverGuideLineEntity, Entity.ZoomProperty, b);
                _hoverGuideLineEntity.Highlight(isSelected);
            }
            else
            {
                if (_hoverGuideLineEntity != null)
                {
                    _hoverGuideLineEntity.Highlight(false);
                    _hoverGuideLineEntity.Dispose();
                    _hoverGuideLineEntity = null;
                }
            }
        }

        /// <summary>
        /// Redraws the temporary hover entity whenever its draw changes. The null check covers
        /// changes that arrive after the entity was cleared.
        /// </summary>
        private void _hoverMeasureDraw_HasChanged(object sender)
        {
            if (_hoverMeasureDrawEntity != null)
            {
                _hoverMeasureDrawEntity.Redraw();
            }
        }        
    }
}

/*
 * Rebuilds the example case's cephalometry from the current sketch template and runs the
 * step-by-step creation of measurements and guide lines. UpdateCephalometry clears every structure
 * and draw entity. It then recreates sample points, structures, calculated point positions,
 * measures and guide lines, in that order, so that later items can use earlier ones. Measure
 * creation is a loop: CreateMeasure fills _newMeasure, then UpdateDescription and NextParameter
 * call each other, handling one parameter of the operation per step at _measureStep, until the
 * parameter list is used up. Guide lines use GuideLineNextPoint as a step machine that builds
 * _newGuideLine and finishes through CreateGuideLine. While either kind of creation is in
 * progress, Menu hit-testing stays off; it is turned back on when the creation ends.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using System.Windows.Controls;
using FlexCel.Report;
using Draw = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Draw;
using Operation = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Operation;

#endregion

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu
{
    /// <summary>
    ///     Interaction logic for SketchData.xaml
    /// </summary>
    public sealed partial class SketchData
    {
        /// <summary>
        /// Call order matters: points must exist before their calculated positions are resolved,
        /// and before the measures and guide lines that refer to them are created. Each entity is
        /// disposed before it is removed from the cephalometry.
        /// </summary>
        private void UpdateCephalometry()
        {
            foreach (StructureEntity structure in ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.GetStructureEntities())
            {
                structure.Dispose();
                ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.RemoveStructureEntitiy(structure);
            }


            //Debemos eliminar los eventos asociados a la JBD para que no se llame cuando creemos los canvas};
            foreach (BoundEntity drawEntity in ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.DrawEntities.ToList())
            {
                // Only measure entities are subscribed to measure_HasChanged. Without the
                // unsubscribe, the bound taxonomy element would keep a reference to this screen
                // through the event.
                if (drawEntity is MeasureDrawEntity)
                {
                    (drawEntity as MeasureDrawEntity).BoundTaxonomyElement.HasChanged -= measure_HasChanged;
                }
                drawEntity.Dispose();
                ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.RemoveDrawEntitiy(drawEntity);
            }



            // The model's distinctive points are filtered down to those whose projection GUID
            // matches the sketch's projection.
            var newGiocondaModel = NewGiocondaModel.GetNewGiocondaModel();

            List<NewDistinctivePoint> distinctivePoints = newGiocondaModel.DistinctivePoints.Where(
                e => e.GuidProjection.Equals(_sketch.GuidProjection)).ToList();

            // Only the last point in the list gets isTransient true. For points A, B, C, only C is
            // created as transient.
            GiocondaElement lastDependant = distinctivePoints.LastOrDefault();

            foreach (NewDistinctivePoint newDistinctivePoint in distinctivePoints)
            {
                bool isTransient = lastDependant == newDistinctivePoint;
                CreateSamplePoint(newDistinctivePoint, isTransient);

                // The field is read right after CreateSamplePoint, so it must hold the entity just
                // created for this point. Projection points are marked unlinked, while the
                // sketch's own points below are marked fixed instead.
                _lastSampleDistinctivePointEntity.IsLinked = false;
            }

            // The transient flag is worked out again for the sketch's own dependants, so the last
            // item of this second list is flagged on its own.
            lastDependant = _sketch.GetDependants<NewDistinctivePoint>().LastOrDefault();


            foreach (NewDistinctivePoint newDistinctivePoint in _sketch.GetDependants<NewDistinctivePoint>())
            {
                bool isTransient = lastDependant == newDistinctivePoint;
                CreateSamplePoint(newDistinctivePoint, isTransient);

                _lastSampleDistinctivePointEntity.IsFix = true;
            }

            // SetSketch is called with a null sketch after all sample points exist and before any
            // structure is created.
            ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.SetSketch(null, controlNavigation.InkCanvas, controlNavigation, true, true, true);

            foreach (StructureDraw structureDraw in _sketch.GetDependants<StructureDraw>())
            {
                CreateSampleStructure(structureDraw, true);

                _lastStructureEntity.IsFix = true;
            }

            // Bare NewStructure dependants are wrapped in a new StructureDraw, so they go through
            // the same creation path as StructureDraw dependants and are also marked fixed.
            foreach (var newStructure in _sketch.GetDependants<NewStructure>())
            {
                CreateSampleStructure(new StructureDraw(newStructure), true);

                _lastStructureEntity.IsFix = true;
            }

            var sampleDistinctivePointEntities = new List<DistinctivePointEntity>();

            // Resolves calculated positions by fixed-point iteration. Count starts at -1 so the
            // first pass always runs, and the loop stops after a pass adds nothing new. Example:
            // if B hangs on a structure and C is calculated from B, pass one places B, pass two
            // places C, and pass three adds nothing, so the loop ends.
            int count = -1;
            while (count != sampleDistinctivePointEntities.Count)
            {
                count = sampleDistinctivePointEntities.Count;
                // Points are visited in ascending order of how many distinctive points depend on
                // them.
                foreach (DistinctivePointEntity structure in ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.AddedDistinctivePoints.OrderBy(
                    e => (e.BoundTaxonomyElement as NewDistinctivePoint).GetDependants<NewDistinctivePoint>().Count()))
                {
                    var entity = (structure.BoundTaxonomyElement) as NewDistinctivePoint;

                    // Only points with a Calculus or a ParentStructure get a calculated position,
                    // and a point that was already placed is skipped. A point whose position stays
                    // null is tried again on each pass, but it never keeps the loop going.
                    if ((entity.Calculus != null || entity.ParentStructure != null) && !sampleDistinctivePointEntities.Contains(structure))
                    {
                        Point? calculatedPosition = structure.GetCalculatedPosition();
                        if (calculatedPosition != null)
                        {
                            sampleDistinctivePointEntities.Add(structure);
                            structure.Position = calculatedPosition.Value;
                        }
                    }
                }
            }





            foreach (Draw draw in _sketch.GetDependants<Draw>())
            {
                if (draw is MeasureDraw)
                {
                    var measureDraw = draw as MeasureDraw;
                    // The false flag separates reloaded measures from those made in the wizard,
                    // which CreateMeasureDraw creates with true.
                    CreateSampleMeasure(measureDraw, false);

                    List<Line> lines;
                    // Evaluates the measure's calculus against the example cephalometry. The lines
                    // that come back are not used.
                    TaxonomyExtends.GetValue(measureDraw.Measure.Calculus, ReportsMenu.ExampleCase.ActiveStudy.Cephalometry, out lines);
                    _lastMeasureDrawEntity = null;

                    

                    // The null checks let measures with no calculus or no operation pass through.
                    // Only complex operations are listed in the combo and make the panel visible.
                    if (measureDraw.Measure.Calculus != null && measureDraw.Measure.Calculus.Operation != null &&
                        measureDraw.Measure.Calculus.Operation.IsComplex)
                    {
                        PanelMedidasCompuestas.Visibility = Visibility.Visible;
                        ComboMedidasCompuestas.Items.Add(measureDraw);
                    }
                }
                else if (draw is ReferenceLineDraw)
                {
                    var structureDraw = draw as ReferenceLineDraw;
                    CreateSampleGuideLine(structureDraw, false);
                }
            }
        }

        #region CreateAdd Metodos

        /// <summary>
        /// Starts the measure wizard. When a measure is being associated, _associatingMeasure is
        /// reused and its Calculus is replaced; otherwise a new Measure is created. The first
        /// prompt is then shown through UpdateDescription.
        /// </summary>
        private void CreateMeasure(Operation operation)
        {
            var calculus = new Calculus(_sketch.GuidProjection) {Operation = operation};


            _newMeasure = _associatingMeasure ?? new Measure(_sketch.GuidProjection);

            _newMeasure.Calculus = calculus;
            Menu.IsHitTestVisible = false;

            _repeaterStep = 0;
            _onlyForRepeaterMeasureStep = null;
            UpdateDescription();
        }

        /// <summary>
        /// Handles the parameter at _measureStep according to its type. Fix parameters are added
        /// without asking the user. RepeaterStart and AllParameters control the repeat loop. Any
        /// other type shows a prompt and waits for the user to select something. If the operation
        /// is null, the measure is dropped and the menus are unlocked again.
        /// </summary>
        private void UpdateDescription()
        {
            Operation operation = _newMeasure.Calculus.Operation;

            if (operation != null)
            {
                if (operation.Parameters[_measureStep].ParameterType != ParameterType.Fix)
                {
                    if (operation.Parameters[_measureStep].ParameterType != ParameterType.RepeaterStart && operation.Parameters[_measureStep].ParameterType != ParameterType.RepeaterEnd)
                    {
                        DescriptionPopup.HeaderText = "Creación de :" + operation.Name;
                    
                        // Every "#" becomes the current repeat number. With _repeaterStep at 2,
                        // "punto #" reads "punto 2".
                        string txt = operation.Parameters[_measureStep].Description.Replace("#", _repeaterStep.ToString());
                        string sTxt = operation.Parameters[_measureStep].NameForScript.Replace("#", _repeaterStep.ToString());
                        DescriptionPopup.StepDescriptionText = "Seleccione " + txt + " (" + sTxt + ")";
                    
                        DescriptionPopup.SampleImageSource = operation.SampleImage;
                        DescriptionPopup.Show();
                    
                        // The button that ends the repeats appears only from the second repetition
                        // on.
                        if (_repeaterStep > 1)
                        {
                            DescriptionPopup.IsVisibleButtonNoMoreRepeaters = true;
                        }
                    
                        // _addingPoint is true only for point steps. The combo of complex measures
                        // is enabled only when a line or a structure draw is expected, so a
                        // complex measure can be picked as input.
                        _addingPoint = operation.Parameters[_measureStep].ParameterType == ParameterType.Point;
                    
                        ComboMedidasCompuestas.IsEnabled = operation.Parameters[_measureStep].ParameterType == ParameterType.Line ||
                                                           operation.Parameters[_measureStep].ParameterType == ParameterType.Structure;
                    }
                    else
                    {
                    
                        if (operation.Parameters[_measureStep].ParameterType == ParameterType.RepeaterStart)
                        {
                            UpdateDescriptionWithRepeater(operation.Parameters[_measureStep]);
                        }
                        else
                        {
                            // AllParameters jumps back to the RepeaterStart index. Example with
                            // parameters [Point, RepeaterStart, Point, AllParameters]: at step 3,
                            // _measureStep becomes 1. UpdateDescription then meets RepeaterStart,
                            // which raises _repeaterStep and moves to step 2, so the second point
                            // is asked for again.
                            _measureStep = operation.Parameters.FindIndex(e => e.ParameterType == ParameterType.RepeaterStart);
                            NextParameter();
                        }
                    }
                }
                else
                {
                    // The fixed parameter is tagged with the current repetition, so the same fixed
                    // parameter can be added once per repeat.
                    var fixParameter = new FixParameter
                                       {
                                           ParameterBase = _newMeasure.Calculus.Operation.Parameters[_measureStep],
                                           PositionRepeater = _repeaterStep
                                       };
                    _newMeasure.Calculus.Parameters.Add(fixParameter);
                    
                    
                    // The counter is raised only when it already has a value; a null value stays
                    // null.
                    if (_onlyForRepeaterMeasureStep != null)
                    {
                        _onlyForRepeaterMeasureStep = _onlyForRepeaterMeasureStep + 1;
                    }

                    NextParameter();
                }
            }
            else
            {
                CustomMessage.Show("Operación no disonible", string.Empty);
                _newMeasure = null;
                Menu.IsHitTestVisible = true;
                MenuItemLineaGuiaANDEstrucuture.IsEnabled = true;
            }
        }

        /// <summary>
        /// Counts one more repetition and moves past the RepeaterStart marker before going back
        /// into the step loop.
        /// </summary>
        private void UpdateDescriptionWithRepeater(ParameterBase parameterBase)
        {
            _repeaterStep++;
            _measureStep++;
            NextParameter();
        }

        /// <summary>
        /// When no measure is being created, only the popup is hidden. When parameters remain, the
        /// next prompt is shown. Otherwise the measure is finished. Passing isMostrarMenu as false
        /// skips the properties menu.
        /// </summary>
        private void NextParameter(bool isMostrarMenu = true)
        {
            if (IsCreatingMeasure)
            {
                if (_measureStep < _newMeasure.Calculus.Operation.Parameters.Count)
                {
                    UpdateDescription();
                }
                else
                {
                    GiocondaElement resultMeasure = null;

                    // SelectedCreation is a set of bit flags. When both Table and Sketch are set,
                    // the Sketch branch runs second, so resultMeasure ends up as the MeasureDraw
                    // rather than the bare Measure.
                    if ((SketchsData.SelectedCreation & SelectedCreationType.Table) == SelectedCreationType.Table)
                    {
                        // Only a new measure is passed to OnMeasureInTable; an associated measure
                        // is not.
                        if (!IsAssociatingMeasure)
                        {
                            OnMeasureInTable(null, false);
                        }
                        resultMeasure = _newMeasure;
                    }
                    if ((SketchsData.SelectedCreation & SelectedCreationType.Sketch) == SelectedCreationType.Sketch)
                    {
                        resultMeasure = CreateMeasureDraw(_newMeasure);
                    }

                    if (isMostrarMenu)
                    {
                        OnShowPropiertiesMenu(resultMeasure, true);
                    }

                    Menu.IsHitTestVisible = true;
                    MenuItemLineaGuiaANDEstrucuture.IsEnabled = true;
                    DescriptionPopup.Hide();

                    List<Line> lines;

                    // The finished calculus is evaluated before _newMeasure is cleared, because
                    // the clear drops the only reference to it.
                    TaxonomyExtends.GetValue(_newMeasure.Calculus, ReportsMenu.ExampleCase.ActiveStudy.Cephalometry, out lines);

                    _newMeasure = null;

                    // The resulting Measure, unwrapped from a MeasureDraw when needed, is kept so
                    // that the next CreateMeasure reuses it. If neither creation flag was set,
                    // resultMeasure is null and the error message is shown.
                    if (IsAssociatingMeasure)
                    {
                        if (resultMeasure is MeasureDraw)
                        {
                            _associatingMeasure = (resultMeasure as MeasureDraw).Measure;
                        }
                        else if (resultMeasure is Measure)
                        {
                            _associatingMeasure = resultMeasure as Measure;
                        }
                        else
                        {
                            CustomMessage.Show("Error", "Se ha producido un error intentando asociar un objeto que no es una medida");

                        }
                    }
                }
            }
            else
            {
                DescriptionPopup.Hide();
            }
        }


        /// <summary>
        /// When the measure is the one imported last, its imported draw is reused, so no second
        /// draw is added to the sketch. Either way the result is also left in _lastDraw.
        /// </summary>
        private GiocondaElement CreateMeasureDraw(Measure newMeasure)
        {
            if (_lastMeasureImported == newMeasure)
            {
                _lastDraw = _lastMeasureDrawImported;
            }

            else
            {
                _lastDraw = new MeasureDraw(newMeasure);

                CreateSampleMeasure(_lastDraw as MeasureDraw, true);


                _sketch.Children.Add(_lastDraw);

                if (newMeasure.Calculus.Operation.IsComplex)
                {
                    PanelMedidasCompuestas.Visibility = Visibility.Visible;
                    ComboMedidasCompuestas.Items.Add(_lastDraw);
                }
            }


            return _lastDraw;
        }

        #endregion

        #region GuidelineMethods

        /// <summary>
        /// Called once per step. The start steps (FirstPoint, ParalelLine, PerpendicularLine,
        /// BisectrizLine1) set the header and sample image, create a new _newGuideLine and lock
        /// Menu. The middle steps only change the prompt text. The end steps build the line, so a
        /// start step must come before them or _newGuideLine is null.
        /// </summary>
        private void GuideLineNextPoint(GuideLineStep step)
        {
            switch (step)
            {
                case GuideLineStep.FirstPoint:
                    DescriptionPopup.HeaderText = "Creación de linea guía";
                    DescriptionPopup.StepDescriptionText = "Seleccione el primer punto (P1)";
                    // The sample image is loaded through a pack URI from a resource in the
                    // NewTaxonomy assembly.
                    DescriptionPopup.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/linea-guia.png", UriKind.RelativeOrAbsolute));
                    DescriptionPopup.Show();

                    _newGuideLine = new NewGuideLine(_sketch.GuidProjection);
                    Menu.IsHitTestVisible = false;
                    break;

                case GuideLineStep.SecondPoint:
                    DescriptionPopup.StepDescriptionText = "Seleccione el segundo punto (P2)";
                    break;

                case GuideLineStep.ParalelLine:
                    DescriptionPopup.HeaderText = "Creación de linea guía";
                    DescriptionPopup.StepDescriptionText = "Seleccione la recta a la que será paralela(R1)";
                    DescriptionPopup.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/Linea-guia-paralela-a-otra-por-un-punto.png", UriKind.RelativeOrAbsolute));
                    DescriptionPopup.Show();

                    _newGuideLine = new NewGuideLine(_sketch.GuidProjection);
                    Menu.IsHitTestVisible = false;
                    break;

                case GuideLineStep.ParalelPoint:
                    DescriptionPopup.StepDescriptionText = "Seleccione el punto por el pasará la paralela (P1)";
                    break;

                case GuideLineStep.PerpendicularLine:


                    DescriptionPopup.HeaderText = "Creación de linea guía";
                    DescriptionPopup.StepDescriptionText = "Seleccione la recta perpendicular (R1)";
                    DescriptionPopup.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/perpendicular_a_guia.png", UriKind.RelativeOrAbsolute));
                    DescriptionPopup.Show();

                    _newGuideLine = new NewGuideLine(_sketch.GuidProjection);
                    Menu.IsHitTestVisible = false;
                    break;

                case GuideLineStep.BisectrizLine1:


                    DescriptionPopup.HeaderText = "Creación de linea guía";
                    DescriptionPopup.StepDescriptionText = "Seleccione la recta 1 (R1)";
                    DescriptionPopup.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/BisectrizR1-R2.png", UriKind.RelativeOrAbsolute));
                    DescriptionPopup.Show();
                    _newGuideLine = new NewGuideLine(_sketch.GuidProjection);
                    Menu.IsHitTestVisible = false;
                    break;

                case GuideLineStep.BisectrizLine2:


                    DescriptionPopup.StepDescriptionText = "Seleccione la recta 2 (R1)";
                    break;

                case GuideLineStep.PerpendicularPoint:
                    DescriptionPopup.StepDescriptionText = "Seleccione el punto perpendicular (P1)";
                    break;

                case GuideLineStep.End:

                    CreateGuideLine();

                    break;

                case GuideLineStep.EndParalel:

                    // The derived point must be set before CreateGuideLine wraps _newGuideLine, so
                    // the draw gets both points.
                    GenerateParalel();

                    CreateGuideLine();

                    break;


                case GuideLineStep.EndPerpendicular:

                    GeneratePerpendicular();

                    CreateGuideLine();

                    break;


                case GuideLineStep.EndBisectriz:

                    GenerateInterseccionBisectriz();

                    CreateGuideLine();

                    break;
            }
        }


        /// <summary>
        /// Adds the finished line to the sketch, creates its sample and shows its properties. It
        /// then clears _newGuideLine, so the next line needs a start step again.
        /// </summary>
        private void CreateGuideLine()
        {
            var newGuideLine = new ReferenceLineDraw(_newGuideLine);

            _lastDraw = newGuideLine;

            _sketch.Children.Add(_lastDraw);


            CreateSampleGuideLine(newGuideLine, true);

            OnShowPropiertiesMenu(_lastDraw, true);

            Menu.IsHitTestVisible = true;
            MenuItemLineaGuiaANDEstrucuture.IsEnabled = true;
            DescriptionPopup.Hide();
            _newGuideLine = null;
        }


        /// <summary>
        /// PointB becomes an auxiliary point calculated by the ParalelaPR operation. Its parameters
        /// are filled in the operation's order: PointA first, then _referenceLine. The guide line
        /// then runs from PointA to that calculated point.
        /// </summary>
        private void GenerateParalel()
        {
            var calculus = new Calculus()
                           {
                               Operation = Operation.ParalelaPR,
                           };
            var parameter1 = new CalculatedParameter
                             {
                                 ParameterBase = calculus.Operation.Parameters[0],
                                 GiocondaElement = _newGuideLine.PointA
                             };
            calculus.Parameters.Add(parameter1);
            var parameter2 = new CalculatedParameter
                             {
                                 ParameterBase = calculus.Operation.Parameters[1],
                                 GiocondaElement = _referenceLine
                             };
            calculus.Parameters.Add(parameter2);

            var auxParalelPoint = new AuxCalculatedPoint(_sketch.GuidProjection) { Calculus = calculus };

            _newGuideLine.PointB = auxParalelPoint;

            // Al crear vuelvo a asignar null para poder hacer otra creación .
            _referenceLine = null;
        }

        /// <summary>
        /// Built the same way as the parallel case, but with the InterseccionPR operation, taking
        /// PointA and _referenceLine as its two parameters.
        /// </summary>
        private void GeneratePerpendicular()
        {
      

            var calculus = new Calculus()
                           {
                               Operation = Operation.InterseccionPR,
                           };
            var parameter1 = new CalculatedParameter
                             {
                                 ParameterBase = calculus.Operation.Parameters[0],
                                 GiocondaElement = _newGuideLine.PointA
                             };
            calculus.Parameters.Add(parameter1);
            var parameter2 = new CalculatedParameter
                             {
                                 ParameterBase = calculus.Operation.Parameters[1],
                                 GiocondaElement = _referenceLine
                             };
            calculus.Parameters.Add(parameter2);

            var auxPerpendicularPoint = new AuxCalculatedPoint(_sketch.GuidProjection) { Calculus = calculus };

            _newGuideLine.PointB = auxPerpendicularPoint;
            _referenceLine = null;
        }

        #endregion
    }
}

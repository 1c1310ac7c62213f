/*
 * Builds the pick list shown when the user clicks the image, and builds the two calculated ends of
 * a bisector guide line. A click is routed by the current editing state to SelectObjects with the
 * kind of element that state accepts, or with null for the general menu. SelectObjects gathers
 * every matching element within 12 / Zoom image units of the click, sorts the elements by type and
 * then by name, drops candidates tied to the element being substituted, and opens PopupObjects.
 * The state read here (_referenceLine, _referenceLine2, _newGuideLine, the step counters and the
 * substitution pairs) must already be set by the current editing step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using System.Globalization;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using System.Windows.Controls.Primitives;
using Zenvidor.Panacea.Gioconda.Models.Preferences;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using CephMenu = Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu
{
    /// <summary>
    /// Lógica de interacción para SketchData.xaml
    /// </summary>
    public sealed partial class SketchData : UserControl
    {
        private void GenerateInterseccionBisectriz()
        {
            // Each CalculatedParameter takes the ParameterBase at the same index of the
            // operation's Parameters, so index 0 gets _referenceLine and index 1 gets
            // _referenceLine2. The parameter order must match the operation's parameter list.
            var calculus = new Calculus { Operation = Operation.Interseccion };
            var param = new CalculatedParameter
            {
                ParameterBase = calculus.Operation.Parameters[0],
                GiocondaElement = _referenceLine
            };
            calculus.Parameters.Add(param);
            var param2 = new CalculatedParameter
            {
                ParameterBase = calculus.Operation.Parameters[1],
                GiocondaElement = _referenceLine2
            };
            calculus.Parameters.Add(param2);
            // PointA of the new guide line is where the two reference lines cross, computed by the
            // Interseccion calculus.
            var calculatedPointA = new AuxCalculatedPoint(_sketch.GuidProjection) { Calculus = calculus };
            _newGuideLine.PointA = calculatedPointA;

            // PointB is built with the same two lines in the same order, so the second end of the
            // guide line lies on their bisector and the line runs from the crossing along the
            // bisector.
            var calculus2 = new Calculus { Operation = Operation.PuntoRectaBisectriz };
            var param21 = new CalculatedParameter
            {
                ParameterBase = calculus2.Operation.Parameters[0],
                GiocondaElement = _referenceLine
            };
            calculus2.Parameters.Add(param21);
            var param22 = new CalculatedParameter
            {
                ParameterBase = calculus2.Operation.Parameters[1],
                GiocondaElement = _referenceLine2
            };
            calculus2.Parameters.Add(param22);

            // The third bisector parameter is not picked by the user; it is fixed at the default
            // value declared by the operation.
            var param23 = new FixParameter
            {
                ParameterBase = calculus2.Operation.Parameters[2],
                Value = calculus2.Operation.Parameters[2].DefaultValue,
            };
            calculus2.Parameters.Add(param23);

            var calculatedPointB = new AuxCalculatedPoint(_sketch.GuidProjection) { Calculus = calculus2 };
            _newGuideLine.PointB = calculatedPointB;

            // Both calculi are built from these fields, so the fields are cleared only afterwards;
            // this ends the two-line selection. A repeated call without choosing new lines would
            // build parameters whose GiocondaElement is null.
            _referenceLine = null;
            _referenceLine2 = null;
        }

        void controlNavigation_ClickOnImagen(object sender, Point puntoImagen)
        {
            // The click position is kept in _clickedPoint before any candidate list is built.
            _clickedPoint = puntoImagen;
            // The states are tested in this order and only the first true one is used. For
            // example, while _addingMeasure is set, only drawn measures are offered even if a
            // calculus is also being associated.
            if (IsAssociateDiscardablePoint)
            {
                SelectObjects(puntoImagen, ParameterType.Point, false);
            }
            else if (_addingMeasure != null)
            {
                SelectObjects(puntoImagen, ParameterType.FullMeasure, false);
            }
            else if (IsAssociatingCalculus)
            {
                // The accepted kind comes from the operation parameter at _calculusStep, so the
                // list offers only what that step of the calculus needs.
                SelectObjects(puntoImagen, _associatingNewDistinctivePoint.Calculus.Operation.Parameters[_calculusStep].ParameterType, false);
            }
            else if (IsSustituyendoParametro)
            {
                // When a parameter is being substituted, the list offers the kind its
                // ParameterBase declares, and _addingPoint decides whether the New point button
                // may appear.
                SelectObjects(puntoImagen, _sustituyendoParametro.Value.Value.ParameterBase.ParameterType, _addingPoint);
            }
            else if (IsSustituyendoBasePoint)
            {
                if (_addingPoint)
                {
                    SelectObjects(puntoImagen, ParameterType.Point, true);
                }
                else
                {
                    SelectObjects(puntoImagen, ParameterType.Line, false);
                }
            }
            else if (IsCreatingGuideLine)
            {
                // The choice between lines and points depends on the popup's step text. If that
                // text contains "recta", guide lines are offered; otherwise points are offered and
                // a new point may be created.
                if (DescriptionPopup.StepDescriptionText.Contains("recta"))
                {
                    SelectObjects(puntoImagen, ParameterType.Line, false);
                }
                else
                {
                    SelectObjects(puntoImagen, ParameterType.Point, true);
                }
            }
            else if (IsAssociatingParentNewDistinctivePoint)
            {
                SelectObjects(puntoImagen, ParameterType.Structure, false);
            }
            else if (IsCreatingMeasure)
            {
                SelectObjects(puntoImagen, _newMeasure.Calculus.Operation.Parameters[_measureStep].ParameterType, _addingPoint);
            }
            else if (IsAssociatingMeasure)
            {
                SelectObjects(puntoImagen, ParameterType.Measure, false);
            }
            else
            {
                // With no editing state, null selects the general menu: points, reference lines,
                // measures and structures.
                SelectObjects(puntoImagen, null, false);
            }
        }

        /// <summary>
        /// The hit radius is 12 / controlNavigation.Zoom in image units, which keeps it about 12 on
        /// screen at any zoom; at Zoom 2 the radius is 6 image units. A null parameterType turns on
        /// every branch that tests for null.
        /// </summary>
        private void SelectObjects(Point puntoImagen, ParameterType? parameterType, bool isShowNewButton)
        {
            // This map starts as null and is passed by ref. CalculateLines fills it only if it is
            // still null, so the lines are computed at most once per click.
            Dictionary<Line, NewGuideLine> calculateGuidelines = null;

            // The handler is detached while Items is cleared, so the clear cannot reach
            // SelectedObjectFromPopup. It is attached again before new items are added.
            PanelObjetos.SelectionChanged -= SelectedObjectFromPopup;
            PanelObjetos.Items.Clear();
            PanelObjetos.SelectionChanged += SelectedObjectFromPopup;

            // Puntos
            if (parameterType == ParameterType.Point || parameterType == null)
            {
                // A landmark qualifies when its Euclidean distance from the click is below the
                // zoom-scaled radius. The panel receives the landmark's BoundTaxonomyElement, not
                // the landmark itself.
                foreach (var dp in ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.AddedDistinctivePoints.Where(_ => (_.Position - puntoImagen).Length < Radio / controlNavigation.Zoom))
                {
                    PanelObjetos.Items.Add(dp.BoundTaxonomyElement);
                }

                // Calculated points are offered only when a point is asked for explicitly, and not
                // while a discardable point is being associated.
                if (parameterType == ParameterType.Point && !IsAssociateDiscardablePoint)
                {
                    AddCalculatedPoints(puntoImagen, ref calculateGuidelines);
                }
            }

            // Guidelines
            if (parameterType == ParameterType.Line)
            {
                // NewGuideLine.VV is added on every guide-line request, wherever the click falls.
                PanelObjetos.Items.Add(NewGuideLine.VV);
                CalculateLines(ref calculateGuidelines);
                for (int i = 0; i < calculateGuidelines.Count; i++)
                {
                    var keyValue = calculateGuidelines.ElementAt(i);
                    var newGuideLine = keyValue.Value;
                    var line = keyValue.Key;
                    // Each candidate line is tested against a circle of the zoom-scaled radius
                    // around the click.
                    if (CircleHitLine(puntoImagen, Radio / controlNavigation.Zoom, line))
                    {
                        PanelObjetos.Items.Add(newGuideLine);
                    }
                }
            }

            //ReferenceLines
            if (parameterType == null)
            {
                // Reference lines drawn in this sketch are offered only in the general menu. Their
                // geometry is taken from the active cephalometry.
                var referenceLines = _sketch.Children.OfType<ReferenceLineDraw>();
                foreach (var referenceLine in referenceLines)
                {
                    Line line = referenceLine.GuideLine.GetLine(ReportsMenu.ExampleCase.ActiveStudy.Cephalometry);
                    if (CircleHitLine(puntoImagen, Radio / controlNavigation.Zoom, line))
                    {
                        PanelObjetos.Items.Add(referenceLine);
                    }
                }
            }

            //Medidas
            if (parameterType == ParameterType.Measure || parameterType == ParameterType.FullMeasure || parameterType == null)
            {
                // A measure matches when the click is near any of its guide lines or near the
                // position where its value is displayed.
                var measureLines = CalculateMeasureLines();

                for (int i = 0; i < measureLines.Count; i++)
                {
                    var keyValue = measureLines.ElementAt(i);
                    var measure = keyValue.Key;
                    var measureEntity = ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.FindEntityFromGiocondaElement<MeasureDrawEntity>(measure);
                    var lines = keyValue.Value;
                    // A measure with no guide lines can match only through its display position,
                    // and only when it has a MeasureDisplay.
                    if (lines.Count > 0)
                    {
                        for (int j = 0; j < lines.Count; j++)
                        {
                            var line = lines[j];
                            // The null check on MeasureDisplay guards only the position test; the
                            // line test runs either way. The inner break stops after the first
                            // hit, so a measure is added at most once.
                            if (CircleHitLine(puntoImagen, Radio / controlNavigation.Zoom, line) || (measureEntity.MeasureDisplay != null && CircleHitPosition(puntoImagen, Radio / controlNavigation.Zoom, measureEntity.MeasureDisplay.Position)))
                            {
                                PanelObjetos.Items.Add(measure);
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (measureEntity.MeasureDisplay != null)
                        {
                            if (CircleHitPosition(puntoImagen, Radio / controlNavigation.Zoom, measureEntity.MeasureDisplay.Position))
                            {
                                PanelObjetos.Items.Add(measure);
                                break;
                            }
                        }
                    }
                }
            }

            // Angulos
            if (parameterType == ParameterType.MeasureAngle)
            {
                var measureLines = CalculateMeasureLines();
                for (int i = 0; i < measureLines.Count; i++)
                {
                    var keyValue = measureLines.ElementAt(i);
                    var measure = keyValue.Key;
                    var measureEntity = ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.FindEntityFromGiocondaElement<MeasureDrawEntity>(measure);
                    // Only measures whose operation yields an angle are kept. The test sits inside
                    // the per-line loop, so angle measures with no guide lines are never offered
                    // here.
                    if (measure.Measure.Calculus.Operation.ResultType == ResultType.Angle)
                    {
                        var lines = keyValue.Value;
                        for (int j = 0; j < lines.Count; j++)
                        {
                            var line = lines[j];
                            if (CircleHitLine(puntoImagen, Radio / controlNavigation.Zoom, line) || CircleHitPosition(puntoImagen, Radio / controlNavigation.Zoom, measureEntity.MeasureDisplay.Position))
                            {
                                PanelObjetos.Items.Add(measure);
                                break;
                            }
                        }
                    }
                }
            }

            // Distancias
            if (parameterType == ParameterType.MeasureScalar)
            {
                var measureLines = CalculateMeasureLines();
                for (int i = 0; i < measureLines.Count; i++)
                {
                    var keyValue = measureLines.ElementAt(i);
                    var measure = keyValue.Key;
                    var measureEntity = ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.FindEntityFromGiocondaElement<MeasureDrawEntity>(measure);
                    // This is the same filter as for angles, keeping measures whose result type is
                    // Distance.
                    if (measure.Measure.Calculus.Operation.ResultType == ResultType.Scalar)
                    {
                        var lines = keyValue.Value;
                        for (int j = 0; j < lines.Count; j++)
                        {
                            var line = lines[j];
                            if (CircleHitLine(puntoImagen, Radio / controlNavigation.Zoom, line) || CircleHitPosition(puntoImagen, Radio / controlNavigation.Zoom, measureEntity.MeasureDisplay.Position))
                            {
                                PanelObjetos.Items.Add(measure);
                                break;
                            }
                        }
                    }
                }
            }

            // Estructuras
            if (parameterType == ParameterType.Structure || parameterType == null)
            {
                // The click area is built as a circle, an ellipse with two equal radii, because
                // EllipseHit takes a geometry. Only structures whose drawing belongs to this
                // sketch's children are tested.
                EllipseGeometry ellipage = new EllipseGeometry(puntoImagen, Radio / controlNavigation.Zoom, Radio / controlNavigation.Zoom);
                foreach (var childEntity in ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.GetStructureEntities().Where(_ => _sketch.Children.Contains(_.BoundTaxonomyElement as Draw))) // Considera que la estructura está en la vista actual
                {
                    if (childEntity.EllipseHit(ellipage))
                        PanelObjetos.Items.Add(childEntity.BoundTaxonomyElement);
                }
            }

            // The New point button appears only when the caller asks for it and the editing report
            // is not a superposition.
            if (isShowNewButton)
            {
                if (ReportsMenu.EditingReport.IsSuperPosition)
                {
                    NewPointButton.Visibility = Visibility.Collapsed;
                }
                else
                {
                    NewPointButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                NewPointButton.Visibility = Visibility.Collapsed;
            }

            // The collected items are copied out, sorted with CompareTypePoints and re-added. Only
            // GiocondaElement items survive this copy.
            var backup = PanelObjetos.Items.OfType<GiocondaElement>().ToList();
            backup.Sort(CompareTypePoints);
            PanelObjetos.Items.Clear();
            Type actualType = null;
            bool first = true;
            foreach (var item in backup)
            {
                // While a base point or parameter is being substituted, any candidate whose
                // GetDependants() contains that element's key is left out of the list.
                if (_sustituyendoBasePoint != null && item.GetDependants().Contains(_sustituyendoBasePoint.Value.Key))
                {
                    continue;
                }
                if (_sustituyendoParametro != null && item.GetDependants().Contains(_sustituyendoParametro.Value.Key))
                {
                    continue;
                }
                // After sorting, each type forms one contiguous block, so a separator is placed
                // only where the type changes. For example, two points and then a measure give:
                // point, point, separator, measure, with no separator before the first block.
                if (actualType != item.GetType())
                {
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        Separator separador = new Separator();
                        separador.Style = Resources["StyleSeparator"] as Style;
                        PanelObjetos.Items.Add(separador);
                    }
                    actualType = item.GetType();
                }
                PanelObjetos.Items.Add(item);
            }

            // The popup opens even when no element matched the click.
            PopupObjects.IsOpen = true;
        }

        /// <summary>
        /// Compara según el tipo de punto : DP, GuideLine, Medida, PuntoDibujado, ...
        /// </summary>
        public static int CompareTypePoints(GiocondaElement ele1, GiocondaElement ele2)
        {
            // Elements are ordered first by the rank of their type and then by name, ignoring case
            // in the current culture. For example, a NewDistinctivePoint (0) against a MeasureDraw
            // (3) gives 0 - 3 = -3, so the point comes first. The ranks are never negative, so the
            // subtraction cannot overflow, even with int.MaxValue.
            int first1 = NumericValueFromGiocondaElementType(ele1.GetType());
            int first2 = NumericValueFromGiocondaElementType(ele2.GetType());
            int first = first1 - first2; // First. Se compara según el tipo de elemento
            if (first == 0)
            {
                first = StringComparer.CurrentCultureIgnoreCase.Compare(ele1.Name, ele2.Name); // Segundo. Puntos dentro del mismo tipo se comparan según su nombre.
            }

            return first;
        }

        /// <summary>
        /// Dado el tipo de elemento de Gioconda, devuelve un valor numérico
        /// </summary>
        private static int NumericValueFromGiocondaElementType(Type type)
        {
            // Types are matched exactly. Any other type, including a subclass of a listed one,
            // keeps int.MaxValue and sorts after every listed type.
            int referencia = int.MaxValue;
            if (type == typeof(NewDistinctivePoint))
            {
                referencia = 0;
            }
            else if (type == typeof(StructureDraw))
            {
                referencia = 1;
            }
            else if (type == typeof(NewGuideLine))
            {
                referencia = 2;
            }
            else if (type == typeof(MeasureDraw))
            {
                referencia = 3;
            }
            else if (type == typeof(ReferenceLineDraw))
            {
                referencia = 4;
            }
            else if (type == typeof(AuxCalculatedPoint))
            {
                referencia = 5;
            }
            return referencia;
        }

        private static string RemoveDiacritics(string sIn)
        {
            // FormD splits accented letters into a base letter plus combining marks. Dropping the
            // NonSpacingMark characters removes the accents, and FormC recombines what remains;
            // for example, "á" becomes "a".
            string sFormD = sIn.Normalize(NormalizationForm.FormD);
            StringBuilder sb = new StringBuilder();

            for (int ich = 0; ich < sFormD.Length; ich++)
            {
                UnicodeCategory uc = CharUnicodeInfo.GetUnicodeCategory(sFormD[ich]);
                if (uc != UnicodeCategory.NonSpacingMark)
                {
                    sb.Append(sFormD[ich]);
                }
            }

            return (sb.ToString().Normalize(NormalizationForm.FormC));
        }

        private Dictionary<MeasureDraw, List<Line>> CalculateMeasureLines()
        {
            // The map holds one entry for each MeasureDraw in this sketch. Each entry lists the
            // lines of the measure's calculus guide lines in the same order, and the list is empty
            // when there are none.
            var measureLines = new Dictionary<MeasureDraw, List<Line>>();
            var measures = _sketch.Children.OfType<MeasureDraw>().ToList();
            int max = measures.Count();
            for (int i = 0; i < max; i++)
            {
                List<Line> lines = new List<Line>();
                var measure = measures[i];
                var taxonomicalGuidelines = measure.Measure.Calculus.GuideLines;
                for (int j = 0; j < taxonomicalGuidelines.Count(); j++)
                {
                    var newGuideLine = taxonomicalGuidelines[j];
                    // Each guide line is resolved against the active cephalometry, so the lines
                    // follow the current landmark positions.
                    var line = newGuideLine.GetLine(ReportsMenu.ExampleCase.ActiveStudy.Cephalometry);
                    lines.Add(line);
                }
                measureLines.Add(measure, lines);
            }
            return measureLines;
        }

        private void CalculateLines(ref Dictionary<Line, NewGuideLine> calculateGuidelines)
        {
            // The map is built only when it is null, keyed by Line, from the reference lines drawn
            // in this sketch. A map the caller already holds is left as it is.
            if (calculateGuidelines == null)
            {
                calculateGuidelines = new Dictionary<Line, NewGuideLine>();
                AddLines(calculateGuidelines, _sketch.Children.OfType<ReferenceLineDraw>());
            }
        }
    }
}

/*
 * Builds and shows the sample elements of a cephalometric analysis on the navigation canvas, and
 * offers intersection points near a click. A click position goes through AddCalculatedPoints:
 * guide lines whose infinite extension passes within 12/Zoom image units of it are paired, and
 * each pair's intersection is built or taken from the _allAuxCalculatedPoint cache. The
 * intersections that lie near the click are listed in PanelObjetos. Each CreateSample method looks
 * up the drawing entity already registered in the active study's cephalometry for a taxonomy
 * element, or creates and registers one. It then attaches that entity to controlNavigation's
 * InkCanvas and binds its zoom to the control. NewPointButton_Click creates a point at
 * _clickedPoint and, while a measure or calculus is being built, adds it as the parameter for the
 * current _measureStep.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Commons;
using Point = System.Windows.Point;
using Line = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Line;
using NavigationControl = Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls.NavigationControl;

#endregion

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu
{
  public sealed partial class SketchData
  {
    /// <summary>
    /// Maps each measure line's geometric Line to its guide line. Keys use the Line type's own
    /// equality, so when two guide lines give an equal Line only the first in measureLines is kept.
    /// The ContainsKey check also keeps Add from throwing on that duplicate.
    /// </summary>
    private static void AddLines(IDictionary<Line, NewGuideLine> calculateGuidelines, IEnumerable<ReferenceLineDraw> measureLines)
    {
      foreach (var measureLine in measureLines)
      {
        var line = measureLine.GuideLine.GetLine(ReportsMenu.ExampleCase.ActiveStudy.Cephalometry);
              if (calculateGuidelines.ContainsKey(line))
        {
          continue;
        }
        calculateGuidelines.Add(line, measureLine.GuideLine);
      }
    }
    /// <summary>
    /// The search radius is 12 divided by controlNavigation.Zoom, so it shrinks in image units as
    /// the view zooms in: at Zoom 2 it is 6, at Zoom 0.5 it is 24.
    /// </summary>
    private void AddCalculatedPoints(Point puntoImagen, ref Dictionary<Line, NewGuideLine> calculateGuidelines)
    {
      CalculateLines(ref calculateGuidelines);
      var calculatedIndex = new Dictionary<Line, NewGuideLine>();

      // The first pass keeps only lines that touch the circle around the click. An intersection
      // inside the circle lies on both of its lines, so a line that misses the circle cannot give
      // one.
      int contCalculateGuidelines = calculateGuidelines.Count;
      for (var i = 0; i < contCalculateGuidelines; i++)
      {
                var keyValuePair = calculateGuidelines.ElementAt(i);
                if (!CircleHitLine(puntoImagen, Radio / controlNavigation.Zoom, keyValuePair.Key))
        {
          continue;
        }
                calculatedIndex.Add(keyValuePair.Key, keyValuePair.Value);
      }
      var calculatedPoints = new List<Point>();

      // Each unordered pair (i, j > i) is tried once, so n nearby lines give n(n−1)/2 candidates;
      // for example, 4 lines give 6.
      for (var i = 0; i < calculatedIndex.Count; i++)
      {
        for (var j = i + 1; j < calculatedIndex.Count; j++)
        {
                    var auxCalculatedPoint = CreateCalculatedPoint(calculatedIndex.ElementAt(i).Value, calculatedIndex.ElementAt(j).Value);
          var pointValue = auxCalculatedPoint.Position;

          // A point within 0.01 of one already listed is skipped, so lines meeting at a common
          // point list it once. Intersections at or beyond the radius are skipped too, since two
          // lines that both cross the circle can still meet far away. A pair whose intersection
          // could not be computed sits at (0,0) and is listed only when the click is within the
          // radius of the origin.
          if (calculatedPoints.Any(e => (e - pointValue).Length < 0.01) || (pointValue - puntoImagen).Length >= Radio / controlNavigation.Zoom)
          {
            continue;
          }

          calculatedPoints.Add(pointValue);
                    PanelObjetos.Items.Add(auxCalculatedPoint.AuxCalculatedPoint);
        }
      }
    }

    /// <summary>
    /// Returns the cached entry for the two guide lines in either order, and creates it only on
    /// first request. Position is computed once, at creation, and later calls return that stored
    /// value. When CalculateBasePoint returns null, the position becomes new Point(), which is
    /// (0,0).
    /// </summary>
    private AuxPointGuideLines CreateCalculatedPoint(NewGuideLine guideLine1,
      NewGuideLine guideLine2)
    {
      var aux = _allAuxCalculatedPoint.Find(
                    e => e.NewGuideLineA == guideLine1 && e.NewGuideLineB == guideLine2 ||
               e.NewGuideLineA == guideLine2 && e.NewGuideLineB == guideLine1);
      if (aux == null)
      {
        var calculus = new Calculus(_sketch.GuidProjection);
        AuxCalculatedPoint auxCalculatedPoint = new AuxCalculatedPoint(_sketch.GuidProjection);
        // Operation is set before the parameters because each CalculatedParameter takes its
        // ParameterBase from calculus.Operation.Parameters; guideLine1 fills slot 0 and guideLine2
        // fills slot 1.
        calculus.Operation = Operation.Interseccion;
        calculus.Parameters.Add(new CalculatedParameter
        {
          GiocondaElement = guideLine1,
          ParameterBase = calculus.Operation.Parameters[0]
        });
        calculus.Parameters.Add(new CalculatedParameter
        {
          GiocondaElement = guideLine2,
          ParameterBase = calculus.Operation.Parameters[1]
        });
        auxCalculatedPoint.Calculus = calculus;
        auxCalculatedPoint.Name = $"Intersección {guideLine1.Name}-{guideLine2.Name}";
        aux = new AuxPointGuideLines
        {
          AuxCalculatedPoint = auxCalculatedPoint,
          NewGuideLineA = guideLine1,
          NewGuideLineB = guideLine2,
          Position = CaseCommonFunctions.CalculateBasePoint(auxCalculatedPoint, ReportsMenu.ExampleCase.ActiveStudy.Cephalometry, false, out _) ?? new Point()
        };
        _allAuxCalculatedPoint.Add(aux);

      }
      return aux;
    }
    /// <summary>
    /// Tests whether the circle meets the infinite line through line.PointA with slope
    /// line.Pendant, so the ends of the line are ignored. Substituting y = m(x − x0) + y0 into (x −
    /// cx)² + (y − cy)² = r² gives a quadratic in x. Its discriminant is non-negative exactly when
    /// the line and circle share a point, so tangency counts as a hit.
    /// </summary>
    private static bool CircleHitLine(Point centerCircle, double radious, Line line)
    {
            double pendant = line.Pendant;
      double radius = radious;
      double pNormalIncX = line.PointA.X;
      double pNormalIncY = line.PointA.Y;

      double centerXPoint = centerCircle.X;
      double centerYPoint = centerCircle.Y;
      bool circleHitNormal;
      if (!double.IsInfinity(pendant))
      {
        // x holds k = y0 − m·x0 − cy, so y − cy = m·x + k, which gives a = m²+1, b = 2(mk − cx)
        // and c = k² + cx² − r². For example, with m = 0, PointA (0,5) and center (0,0), k = 5: r
        // = 6 gives c = −11 and discriminant 44 (a hit), while r = 4 gives c = 9 and discriminant
        // −36 (a miss).
        double x = -(pendant * pNormalIncX) + pNormalIncY - centerYPoint;
        double y1 = Math.Pow(pendant, 2) + 1;
        double y2 = 2 * (pendant * x - centerXPoint);
        double y3 = Math.Pow(x, 2) + Math.Pow(centerXPoint, 2) - Math.Pow(radius, 2);
        double discriminant = Math.Pow(y2, 2) - 4 * y1 * y3;
        circleHitNormal = discriminant >= 0;
      }
      else
      {
        // An infinite slope means the vertical line x = PointA.X, which is a hit when that x lies
        // within [cx − r, cx + r], edges included.
        circleHitNormal = (centerXPoint + radious >= pNormalIncX) && (centerXPoint - radious <= pNormalIncX);
      }
      return circleHitNormal;
    }



    /// <summary>
    /// The test is inclusive: a point exactly radious away counts as a hit.
    /// </summary>
    private static bool CircleHitPosition(Point centerCircle, double radious, Point point)
    {
      Vector vector = centerCircle - point;
      double length = vector.Length;
      return length <= radious;
    }
    
    private void NewPointButton_Click(object sender, RoutedEventArgs e)
    {
      // From here on, Menu and controlNavigation stop receiving mouse input; this method never
      // turns it back on.
      Menu.IsHitTestVisible = false;
      controlNavigation.IsHitTestVisible = false;
      var newDistinctivePoint =
        new NewDistinctivePoint(_sketch.GuidProjection)
        {
          SamplePosition = _clickedPoint
        };
      CreateSamplePoint(newDistinctivePoint, true);

      // The new point fills the parameter slot at index _measureStep of the operation being built;
      // _measureStep is read but not advanced here. When both flags are true, IsCreatingMeasure
      // wins.
      if (IsCreatingMeasure)
      {
        var calculatedParameter = new CalculatedParameter
        {
          ParameterBase = _newMeasure.Calculus.Operation.Parameters[_measureStep],
          GiocondaElement = newDistinctivePoint
        };
        _newMeasure.Calculus.Parameters.Add(calculatedParameter);
      }
      else if (IsAssociatingCalculus)
      {
        var calculatedParameter = new CalculatedParameter
        {
          ParameterBase = _associatingNewDistinctivePoint.Calculus.Operation.Parameters[_measureStep],
          GiocondaElement = newDistinctivePoint
        };
        _associatingNewDistinctivePoint.Calculus.Parameters.Add(calculatedParameter);

      }
      OnShowPropiertiesMenu(newDistinctivePoint, true);
      PopupObjects.IsOpen = false;
    }

    /// <summary>
    /// Acts only on a NewDistinctivePoint; other BasePoint kinds are ignored. It reuses the entity
    /// already bound to the point in the cephalometry, found by AssignLastSampleDp, and only
    /// creates and registers a new one when none exists.
    /// </summary>
    private void CreateSamplePoint(BasePoint basePoint, bool isRecalculated)
    {
      if (basePoint is NewDistinctivePoint)
      {
        var newTaxonomy = basePoint as NewDistinctivePoint;
        AssignLastSampleDp(newTaxonomy);
        if (_lastSampleDistinctivePointEntity == null)
        {
          _lastSampleDistinctivePointEntity = new DistinctivePointEntity(controlNavigation.InkCanvas, newTaxonomy,
            newTaxonomy.SamplePosition, ReportsMenu.ExampleCase.ActiveStudy.Cephalometry);
          ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.AddDistinctivePointEntity(_lastSampleDistinctivePointEntity, isRecalculated);
        }
        else
        {
          // A reused entity is reattached to the current canvas and marked linked, but it is not
          // added to the cephalometry again.
          _lastSampleDistinctivePointEntity.InkCanvasParent = controlNavigation.InkCanvas;
          _lastSampleDistinctivePointEntity.IsLinked = true;
        }
        _lastSampleDistinctivePointEntity.IsVisible = true;

        // Two-way bindings keep an abbreviation or color edited on either side in step. Zoom flows
        // one way from the navigation control, asynchronously.
        var abbreviationBinding = new Binding
        {
          Path = new PropertyPath(NewDistinctivePoint.AbbreviationProperty),
          Source = newTaxonomy,
          Mode = BindingMode.TwoWay
        };
        BindingOperations.SetBinding(
          _lastSampleDistinctivePointEntity, DistinctivePointEntity.AbbreviationProperty, abbreviationBinding);

        var colorBinding = new Binding
        {
          Path = new PropertyPath(NewDistinctivePoint.ColorProperty),
          Source = newTaxonomy,
          Mode = BindingMode.TwoWay
        };
        BindingOperations.SetBinding(
          _lastSampleDistinctivePointEntity, DistinctivePointEntity.ColorProperty, colorBinding);

        var zoomBinding = new Binding
        {
          Path = new PropertyPath(NavigationControl.ZoomProperty),
          Source = controlNavigation,
          Mode = BindingMode.OneWay,
          IsAsync = true
        };
        BindingOperations.SetBinding(_lastSampleDistinctivePointEntity, Entity.ZoomProperty, zoomBinding);

        // Moved copies every drag back into the taxonomy point's SamplePosition, through
        // exampleDistinctivePointEntity_Moved.
        _lastSampleDistinctivePointEntity.Moved += exampleDistinctivePointEntity_Moved;
        _lastSampleDistinctivePointEntity.Selected += exampleDistinctivePointEntity_Selected;
                                             
        _lastSampleDistinctivePointEntity.IsFix = false;
                                              

        // SamplePosition is copied back from the entity after PutOnContour, so the taxonomy point
        // holds the entity's final position rather than the clicked one.
        _lastSampleDistinctivePointEntity.PutOnContour();
        _addingPoint = false;
        newTaxonomy.SamplePosition = _lastSampleDistinctivePointEntity.Position;
      }
    }

    /// <summary>
    /// Sets _lastSampleDistinctivePointEntity to the first added distinctive point entity whose
    /// bound element equals distinctivePoint under ==, or to null when there is none.
    /// </summary>
    private void AssignLastSampleDp(NewDistinctivePoint distinctivePoint)
    {
      _lastSampleDistinctivePointEntity = ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.AddedDistinctivePoints.FirstOrDefault
                                          (e => e.BoundTaxonomyElement == distinctivePoint);
    }

    /// <summary>
    /// Follows the same find-or-create pattern as CreateSamplePoint, keyed through
    /// FindEntityFromGiocondaElement. It also subscribes measure_HasChanged, so a change to the
    /// measure redraws its entity.
    /// </summary>
    private void CreateSampleMeasure(MeasureDraw measure, bool isRecalculated)
            {
                _lastMeasureDrawEntity = ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.FindEntityFromGiocondaElement<MeasureDrawEntity>(measure);
      if (_lastMeasureDrawEntity == null)
      {
                    _lastMeasureDrawEntity = new MeasureDrawEntity(controlNavigation.InkCanvas, measure, ReportsMenu.ExampleCase.ActiveStudy.Cephalometry);
        ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.AddDrawEntitiy(_lastMeasureDrawEntity, isRecalculated);
      }
      else
      {
                    _lastMeasureDrawEntity.InkCanvasParent = controlNavigation.InkCanvas;
      }
      _lastMeasureDrawEntity.IsVisible = true;

      var zoomBinding = new Binding
      {
        Path = new PropertyPath(NavigationControl.ZoomProperty),
        Source = controlNavigation,
        Mode = BindingMode.OneWay
      };
      BindingOperations.SetBinding(_lastMeasureDrawEntity, Entity.ZoomProperty, zoomBinding);

      measure.HasChanged -= measure_HasChanged;
      measure.HasChanged += measure_HasChanged;
    }

    /// <summary>
    /// The entity is looked up in the example case current when the event fires. Nothing happens
    /// when no case is loaded or no entity matches.
    /// </summary>
    public static void measure_HasChanged(object sender)
    {
      if (ReportsMenu.ExampleCase != null)
      {
        var entity =
          ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.FindEntityFromGiocondaElement
            <MeasureDrawEntity>(sender as GiocondaElement);
        if(entity!=null)
          entity.Redraw();
      }
    }

    /// <summary>
    /// An existing entity is matched by NewStructure rather than by the StructureDraw itself, so
    /// different draws of the same structure share one entity. Moved is subscribed only when the
    /// entity is first created.
    /// </summary>
    private void CreateSampleStructure(StructureDraw structureDraw, bool isSelected = true)
    {
      var cephalometry = ReportsMenu.ExampleCase.ActiveStudy.Cephalometry;

      _lastStructureEntity =
              cephalometry.GetStructureEntities().FirstOrDefault(
                      e => (e.BoundTaxonomyElement as StructureDraw).NewStructure == structureDraw.NewStructure);



            if (_lastStructureEntity == null)
      {
        if (string.IsNullOrEmpty(structureDraw.NewStructure.Script))
        {
                    // A structure with no script is built from its sample point collection on the
                    // canvas. A scripted one is built without a canvas, which is attached further
                    // down for both kinds.
                    _lastStructureEntity = new StructureEntity(structureDraw, structureDraw.NewStructure.SamplePointCollection, cephalometry,
             controlNavigation.InkCanvas);
        }
        else
        {
                    _lastStructureEntity = new StructureEntity(structureDraw, cephalometry);
        }


        _lastStructureEntity.Moved += _lastStructureEntity_Moved;
        cephalometry.AddStructureEntitiy(_lastStructureEntity);
      }

      // Each call copies the structure's current sample data into the entity: the point collection
      // when there is no script, or the control points when there is a script and control points
      // exist. Otherwise the entity keeps what it already has.
      if (string.IsNullOrEmpty(structureDraw.NewStructure.Script))
      {
        _lastStructureEntity.PointCollection = structureDraw.NewStructure.SamplePointCollection;
      }
      else if (structureDraw.NewStructure.SampleControlPoints != null)
      {
        _lastStructureEntity.ControlPoints = structureDraw.NewStructure.SampleControlPoints;
      }
            _lastStructureEntity.InkCanvasParent = controlNavigation.InkCanvas;
            _lastStructureEntity.IsVisible = true;

      var zoomBinding = new Binding
      {
        Path = new PropertyPath(NavigationControl.ZoomProperty),
        Source = controlNavigation,
        Mode = BindingMode.OneWay
      };
            BindingOperations.SetBinding(_lastStructureEntity, Entity.ZoomProperty, zoomBinding);
            _lastStructureEntity.IsFix = false;
            _lastStructureEntity.IsSelected = isSelected;
            _lastStructureEntity.IsTaxonomies = true;
    }


    private void CreateSampleGuideLine(ReferenceLineDraw newGuideLine, bool isRecalculated)
    {
      var cephalometry = ReportsMenu.ExampleCase.ActiveStudy.Cephalometry;
      var guideLineEntity =
        cephalometry.FindEntityFromGiocondaElement<GuidelineEntity>(newGuideLine);
      if (guideLineEntity == null)
      {
        guideLineEntity = new GuidelineEntity(controlNavigation.InkCanvas, newGuideLine, cephalometry);
        cephalometry.AddDrawEntitiy(guideLineEntity, isRecalculated);
      }
      else
      {
        guideLineEntity.InkCanvasParent = controlNavigation.InkCanvas;
        // IsVisible is switched off and back on rather than only set true, so the value passes
        // through a change even when the entity was already visible.
        guideLineEntity.IsVisible = false;
        guideLineEntity.IsVisible = true;
      }

      var zoomBinding = new Binding
      {
        Path = new PropertyPath(NavigationControl.ZoomProperty),
        Source = controlNavigation,
        Mode = BindingMode.OneWay
      };
      BindingOperations.SetBinding(guideLineEntity, Entity.ZoomProperty, zoomBinding);
    }


    private static void exampleDistinctivePointEntity_Selected(Entity sender)
    {

    }

    /// <summary>
    /// The casts rely on sender being a DistinctivePointEntity bound to a NewDistinctivePoint,
    /// which holds for the entities wired up in CreateSamplePoint.
    /// </summary>
    private void exampleDistinctivePointEntity_Moved(Entity sender, Point distance)
    {
      var pointEntity = (DistinctivePointEntity)sender;
      var nDp = (NewDistinctivePoint)pointEntity.BoundTaxonomyElement;
      nDp.SamplePosition = pointEntity.Position;
    }

    /// <summary>
    /// Copies a dragged sample structure back into its taxonomy structure: the point collection
    /// when it has no script, else the control points, the reverse of CreateSampleStructure.
    /// </summary>
    private void _lastStructureEntity_Moved(Entity sender, Point distance)
    {
      var structureEntity = (StructureEntity)sender;
      var newStructure = ((StructureDraw)structureEntity.BoundTaxonomyElement).NewStructure;
      if (string.IsNullOrEmpty(newStructure.Script))
      {
        newStructure.SamplePointCollection = structureEntity.PointCollection;
      }
      else
      {
        newStructure.SampleControlPoints = structureEntity.ControlPoints;
      }
    }
  }
}

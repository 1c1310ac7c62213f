/*
 * Draws a guideline as a fixed LineEntity whose ends are computed from landmark (DistinctivePoint)
 * entities or from Calculations. Initalize links the landmark entities the guideline needs, in
 * both directions, creates the line with colour and thickness from preferences, then runs
 * Recalculate. Each end is either the position of a matching landmark entity or the point returned
 * by solving a Calculation against the main image of the first study. Mark guidelines become a
 * short tick across A. Other guidelines are pushed out past A and B by the starting distances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Commons;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Calculation = Zenvidor.Panacea.Gioconda.Models.Taxonomy.Calculation;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    public class GuidelineEntity : BoundEntity
    {
        private const double DefaultOpacity = 1.0;

        private Color? _alternativeColor;

        private DistinctivePointLayer _distinctivePointLayer;

        private Guideline _guideline;

        private LineEntity _lineEntity;

        /// <summary>
        /// Preferences are read once per instance, so later preference changes do not reach
        /// existing guidelines.
        /// </summary>
        private readonly OpacityAndColors DefaulOpacityAndColorsGuideline =
            new OpacityAndColors(EasyPreferences.Settings.GuidelinesSettings.Color);

        /// <summary>
        /// Grosor is scaled down by ten. Example: 15 gives a thickness of 1.5.
        /// </summary>
        private readonly double DefaultThickness = EasyPreferences.Settings.GuidelinesSettings.Grosor / 10.0;

        /// <summary>
        /// Holds no duplicates, because AssociateDistinctivePoints checks Contains before adding.
        /// Entries are never removed.
        /// </summary>
        private readonly List<DistinctivePointEntity> _requierdedPoints = new List<DistinctivePointEntity>();

        #region Constructors

        public GuidelineEntity(Guideline guideline, DistinctivePointLayer distinctivePointLayer, Treatment treatment)
            : base(guideline, treatment)
        {
            Initalize(guideline, distinctivePointLayer);
        }

        public GuidelineEntity(Canvas inkCanvasParent, Guideline guideline, DistinctivePointLayer distinctivePointLayer, Treatment treatment)
            : base(inkCanvasParent, guideline, treatment)
        {
            Initalize(guideline, distinctivePointLayer);
        }

        #endregion

        #region Public properties

        public double? AlternativeThickness { get; set; }

        /// <summary>
        /// Forwards to the line, so it relies on _lineEntity, which Initalize creates during
        /// construction.
        /// </summary>
        public Color? AlternativeOutlineColor
        {
            get
            {
                return _alternativeColor;
            }
            set
            {
                _alternativeColor = value;
                _lineEntity.AlternativeOutlineColor = _alternativeColor;
            }
        }

        /// <summary>
        /// Returns the live list of linked landmark entities, not a copy.
        /// </summary>
        public List<DistinctivePointEntity> DistinctivePointEntity
        {
            get
            {
                return _requierdedPoints;
            }
        }

        public Point PointA
        {
            get
            {
                return new Point(_lineEntity.StartPoint.X, _lineEntity.StartPoint.Y);
            }
        }

        public Point PointB
        {
            get
            {
                return new Point(_lineEntity.EndPoint.X, _lineEntity.EndPoint.Y);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The order matters. Points must be linked before Recalculate reads them, and the line
        /// must exist before Recalculate sets its ends. With no canvas, LineEntity's Relink adds
        /// nothing.
        /// </summary>
        private void Initalize(Guideline guideline, DistinctivePointLayer distinctivePointLayer)
        {
            _distinctivePointLayer = distinctivePointLayer;
            _guideline = guideline;

            AssociateDistinctivePoints();

            _lineEntity = new LineEntity(InkCanvasParent, new Point(), new Point(), DefaulOpacityAndColorsGuideline);
            _lineEntity.IsFix = true;
            _boundFreeEntity = _lineEntity;

            _lineEntity.IsFix = true;
            _lineEntity.Thickness = DefaultThickness;

            Recalculate();

            Opacity = DefaultOpacity;
        }

        /// <summary>
        /// Walks the requirement tree depth first and collects DistinctivePoints at every depth,
        /// including points required by other points. A point reached along two paths appears
        /// twice. There is no visited set, so the requirement graph must not contain cycles.
        /// </summary>
        private List<DistinctivePoint> RequiredPoints(GiocondaModelElement element)
        {
            var temPointArray = new List<DistinctivePoint>();
            foreach (GiocondaModelElement requierdedElement in element.RequiredElementCollection)
            {
                if (requierdedElement is DistinctivePoint)
                {
                    temPointArray.Add((DistinctivePoint)requierdedElement);
                }

                temPointArray.AddRange(RequiredPoints(requierdedElement));
            }

            return temPointArray;
        }

        #endregion

        #region Internal and public methods

        public void Recalculate()
        {
            Point pointAGuideline = CalculatePoint(_guideline.PointA.CalculationSource, "A");
            Point pointBGuideline = CalculatePoint(_guideline.PointB.CalculationSource, "B");

            // For a mark, B only gives the direction. The result is a tick of length
            // PointA.StartingDistance, centred on A and perpendicular to AB. Example: A(0,0),
            // B(10,0), distance 4 gives an offset of (0,-2), so the ends are (0,-2) and (0,2).
            // PointB.StartingDistance is not used here.
            if (_guideline.IsMark)
            {
                // (By-Ay, Ax-Bx) is the direction of AB turned a quarter turn.
                var offset = new Vector(pointBGuideline.Y - pointAGuideline.Y, pointAGuideline.X - pointBGuideline.X);

                // Coinciding ends give no direction, so both ends stay on A.
                if (offset.Length != 0)
                    offset.Normalize();
                offset.X = offset.X * (_guideline.PointA.StartingDistance / 2);
                offset.Y = offset.Y * (_guideline.PointA.StartingDistance / 2);

                var savePoint = new Point(pointAGuideline.X, pointAGuideline.Y);
                pointAGuideline = savePoint + offset;
                offset.Negate();
                pointBGuideline = savePoint + offset;
            }
            else
            {
                //Calcular starting distance
                var relative = new Vector(pointAGuideline.X - pointBGuideline.X, pointAGuideline.Y - pointBGuideline.Y);
                // A moves away from B by distanceA. Example: A(10,0), B(0,0), distanceA 3 gives
                // A(13,0). A negative distance pulls A toward B.
                relative.Normalize();
                relative.X = relative.X * (_guideline.PointA.StartingDistance);
                relative.Y = relative.Y * (_guideline.PointA.StartingDistance);

                //Si el distanceA es 0, tengo un AllEngulfing, paso.
                // Coinciding ends give no direction, so they are left where they are.
                if (_guideline.PointA.StartingDistance != 0 && pointAGuideline != pointBGuideline)
                {
                    var newPointA = new Point(pointAGuideline.X, pointAGuideline.Y);
                    pointAGuideline = newPointA + relative;
                }


                //Si el distanceB es 0, tengo un AllEngulfing, paso.
                if (_guideline.PointB.StartingDistance != 0 && pointAGuideline != pointBGuideline)
                {
                    relative = new Vector(pointAGuideline.X - pointBGuideline.X, pointAGuideline.Y - pointBGuideline.Y);
                    relative.Normalize();
                    relative.Negate();
                    relative.X = relative.X * (_guideline.PointB.StartingDistance);
                    relative.Y = relative.Y * (_guideline.PointB.StartingDistance);
                    pointBGuideline = pointBGuideline + relative;
                }
            }

            _lineEntity.StartPoint = pointAGuideline;
            _lineEntity.EndPoint = pointBGuideline;
        }

        /// <summary>
        /// Falls back to (0,0) when nothing matches. That covers a landmark with no linked entity,
        /// a calculation that does not return a Point (logged), and an unsupported source type
        /// (logged).
        /// </summary>
        private Point CalculatePoint(CalculatedElement calculationSource, string pointName)
        {
            //Calcular el punto de la guía

            var tempPoint = new Point();

            object calculationReturn;
            OparationReturnType returnType;
            if (calculationSource is DistinctivePoint)
            {
                // Compares by Id and keeps scanning, so the last matching entity wins.
                foreach (DistinctivePointEntity entity in _requierdedPoints)
                {
                    if (entity.BoundTaxonomyElement.Id.Equals(calculationSource.Id))
                    {
                        tempPoint = entity.Position;
                    }
                }
            }
            else if (calculationSource is Calculation)
            {
                // Uses VV1 and VV2 from the main image of the first study. The treatment must have
                // at least one study, because FirstOrDefault would otherwise give null here.
                calculationReturn = TreatmentCommonFunctions.SolveCalculation((Calculation)calculationSource,
                                                                         _requierdedPoints, out returnType, _treatment.StudyCollection.FirstOrDefault().GetMainImage().VV1,
                                                                         _treatment.StudyCollection.FirstOrDefault().GetMainImage().VV2);
                if (returnType != OparationReturnType.Point)
                {
                    Log.AddEntry(
                        "El cálculo del punto " +
                        pointName + " de la línea guia \"" +
                        BoundTaxonomyElement.Name +
                        "\" no devuelve un punto", LogType.Error, VerboseMode.Low, true);
                    return tempPoint;
                }

                tempPoint = (Point)calculationReturn;

            }
            else
            {
                Log.AddEntry(
                    "El punto " +
                    pointName + " de la línea guia \"" +
                    BoundTaxonomyElement.Name +
                    "\" es un calculated element no válido", LogType.Error, VerboseMode.Low, true);
                return tempPoint;
            }

            return tempPoint;
        }

        /// <summary>
        /// Links this guideline and the layer's landmark entities both ways. The guideline goes
        /// into each matching entity's DependentGuidelines, and the entity goes into
        /// _requierdedPoints, each at most once. That makes a repeat call safe, for example after
        /// points are added to the layer. Every layer entity is cast to DistinctivePointEntity as
        /// it is iterated.
        /// </summary>
        public void AssociateDistinctivePoints()
        {
            List<DistinctivePoint> requiredPoints = RequiredPoints(BoundTaxonomyElement);
            foreach (DistinctivePointEntity layerEntity in _distinctivePointLayer.Entities)
            {
                foreach (DistinctivePoint requierdedElement in requiredPoints)
                {
                    if (layerEntity.BoundTaxonomyElement.Id.Equals(requierdedElement.Id))
                    {
                        if (!layerEntity.DependentGuidelines.Contains(this))
                        {
                            layerEntity.DependentGuidelines.Add(this);
                        }

                        if (!_requierdedPoints.Contains(layerEntity))
                        {
                            _requierdedPoints.Add(layerEntity);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After the normal relink, the line is moved to the bottom of the canvas so it draws
        /// beneath the other children.
        /// </summary>
        public override void Relink()
        {
            base.Relink();
            _lineEntity.RelinkBottom();
        }

        #endregion
    }
}

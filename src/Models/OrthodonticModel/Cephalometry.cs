/*
 * Holds one analysis as three entity lists (added points, sketch draw entities and traced
 * structures) and recalculates their dependants whenever entities are added or removed. SetSketch
 * rebuilds the draw entities for a sketch on a canvas, binds each entity's zoom to the navigation
 * control, and keeps its arguments so that ReSetSketch can replay it. Clone empties a target
 * analysis and refills it with copies while the global Entity.CalculateDependants flag is off. It
 * then fills in calculable points through UpgradePoints and snaps every point onto its contour.
 * The static insert methods edit a structure's cubic Bezier point list, which is read as a start
 * point followed by groups of three: two control points and an end node.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Shapes;
using System.Windows.Threading;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Draw = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Draw;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
	[Serializable]
	public class Cephalometry : OrthodonticElement
	{
		#region Atributos privados
		public byte BoundTaxonomyElement;
		/// <summary>
		/// These _old fields keep the arguments of the last SetSketch call so that ReSetSketch can
		/// rebuild the same view. Dispose clears the canvas and navigation references.
		/// </summary>
		private Sketch _oldSketch ;
		private Canvas _oldDiapocanvas;
		private NavigationControl _oldNavigationControl ;
		private bool _oldIsVisibleMeasures;
		private bool _oldIsVisibleTrazados;
		private bool _oldIsVisibleStructures;
        private readonly Dictionary<TextBoxElement, string> _textBoxElementsValues = new Dictionary<TextBoxElement, string>();
        /// <summary>
        /// Set by the first UpgradePoints call so that later calls return at once. Nothing in this
        /// class resets it.
        /// </summary>
        private bool _alredyUpgraded = false;
        #endregion

        #region Constructor
        /// <summary>
        /// The base is given null and the owner is kept in Parent. All three lists start empty, so
        /// lookups and loops never meet a null collection.
        /// </summary>
        public Cephalometry(IStudiable parent)
            : base(null)
		{
			Parent = parent;
			AddedDistinctivePoints = new List<DistinctivePointEntity>();
			DrawEntities = new List<BoundEntity>();
			StructureEntities = new List<StructureEntity>();
		}

        #endregion

        #region AtributosPublicos

        public List<DistinctivePointEntity> AddedDistinctivePoints { get; private set; }

        /// <summary>
        /// Uses the sketch stored by the last SetSketch. Before any SetSketch call that sketch is
        /// null, so every added point is returned.
        /// </summary>
        public List<DistinctivePointEntity> SketchDistinctivePoints()
		{
			return SketchDistinctivePoints(_oldSketch);
		}
		/// <summary>
		/// Keeps the added points whose bound element is a NewDistinctivePoint dependant of the
		/// sketch, in the sketch's dependant order. This filtering happens only when the parent is
		/// a Study and the sketch has a non-empty Guid. Otherwise the AddedDistinctivePoints list
		/// itself is returned, so changing the result changes the analysis.
		/// </summary>
		public List<DistinctivePointEntity> SketchDistinctivePoints(Sketch sketch)
		{
			var result = new List<DistinctivePointEntity>();
			if (sketch!=null && Parent != null && Parent is Study && sketch.Guid != Guid.Empty)
			{
				foreach (NewDistinctivePoint newDistinctivePoint in sketch.GetDependants<NewDistinctivePoint>())
				{
				    // Sketch points that have no added entity are skipped, so the result can be
				    // shorter than the sketch's dependant list.
				    var s = AddedDistinctivePoints.FirstOrDefault(e => e.BoundTaxonomyElement == newDistinctivePoint);
				    if (s != null)
				        result.Add(s);
				}
			}
			else
			{
				result = AddedDistinctivePoints;
			}
			return result;
		}
		public List<BoundEntity> DrawEntities { get; private set; }

		public IStudiable Parent { get; private set; }
		
		/// <summary>
		/// Returns the Study directly, reaches it through the Treatment's Parent, or returns null
		/// for any other kind of owner.
		/// </summary>
		public Study ParentStudy
		{
			get
			{
				if (Parent is Study)
					return Parent as Study;
				else if (Parent is Treatment)
					return (Parent as Treatment).Parent;
                return null;
            }
		}

		protected List<StructureEntity> StructureEntities { get; private set; }

		public string Title { get; set; }

		public StudyState StudyState { get; set; }

		/// <summary>
		/// Diccionario asociado a los distintos TextBox de lo que en un futuro será la página de magnitudes
		/// </summary>
		public Dictionary<TextBoxElement, string> TextBoxElementsValues
		{
			get
			{
				return _textBoxElementsValues;
			}
		}

		#endregion

		#region Métodos
		/// <summary>
		/// Returns a new list, so callers such as SetSketch can enumerate it while
		/// StructureEntities itself changes.
		/// </summary>
		public List<StructureEntity> GetStructureEntities()
		{
			return StructureEntities.ToList();
		}

		/// <summary>
		/// Null input does nothing, and a point whose bound element Guid is already present throws.
		/// With recalculation on, every point re-derives its point dependants and every
		/// StructureEntity found in DrawEntities re-derives its draw dependants. A point tied to
		/// NewGuideLine.VV is recorded in VvPointEntityDependants whether or not recalculation
		/// runs.
		/// </summary>
		public void AddDistinctivePointEntity(DistinctivePointEntity distinctivePointEntityToAdd, bool recalculateDependants)
		{
			if (distinctivePointEntityToAdd != null)
			{
				if (AddedDistinctivePoints.Any(e => e.BoundTaxonomyElement.Guid == distinctivePointEntityToAdd.BoundTaxonomyElement.Guid))
				{
					throw new Exception("El punto ya ha sido introducido");
				}
				AddedDistinctivePoints.Add(distinctivePointEntityToAdd);
				if (recalculateDependants)
				{
					foreach (DistinctivePointEntity distinctivePointEntity in AddedDistinctivePoints)
					{
						distinctivePointEntity.ReCalculatePointDependants();
					}
					foreach (StructureEntity structureEntity in DrawEntities.OfType<StructureEntity>())
					{
						structureEntity.ReCalculateDrawDependants();
					}
				}
				if (distinctivePointEntityToAdd.BoundTaxonomyElement.GetDependants<NewGuideLine>().Contains(NewGuideLine.VV))
				{
					VvPointEntityDependants.Add(distinctivePointEntityToAdd);
				}
			}
		}

		/// <summary>
		/// Uses the same duplicate check by bound element Guid as for points. Recalculation here
		/// refreshes only the points' draw dependants, plus the new entity's own dependants when it
		/// is a StructureEntity.
		/// </summary>
		public void AddDrawEntitiy(BoundEntity boundtEntityToAdd, bool recalculateDependants)
		{
			if (boundtEntityToAdd != null)
			{
				if (DrawEntities.Any(e => e.BoundTaxonomyElement.Guid == boundtEntityToAdd.BoundTaxonomyElement.Guid))
				{
					throw new Exception("El punto ya ha sido introducido");
				}
				DrawEntities.Add(boundtEntityToAdd);
				if (recalculateDependants)
				{
					foreach (DistinctivePointEntity distinctivePointEntity in AddedDistinctivePoints)
					{
						distinctivePointEntity.ReCalculateDrawDependants();
					}

					if (boundtEntityToAdd is StructureEntity)
					{
						(boundtEntityToAdd as StructureEntity).ReCalculateDrawDependants();
					}
				}
			}
		}
		/// <summary>
		/// Matches the bound element by reference, not by Guid, and returns null when nothing
		/// matches.
		/// </summary>
		public T FindEntityFromGiocondaElement<T>(GiocondaElement giocondaElement) where T : BoundEntity
		{
			return DrawEntities.OfType<T>().FirstOrDefault(e => e.BoundTaxonomyElement == giocondaElement);
		}

		/// <summary>
		/// Compares the Guid of the draw's NewStructure, not the draw's own Guid. The string is
		/// parsed inside the predicate, so a malformed guid throws FormatException as soon as the
		/// list has an entry.
		/// </summary>
		public StructureEntity FindStructureFromGuid(string guid)
        {
	        return StructureEntities.FirstOrDefault(e => (e.BoundTaxonomyElement as StructureDraw).NewStructure.Guid == new Guid(guid));
        }

        public DistinctivePointEntity FindPointEntityFromGuid(string guid)
        {
	        // Parses the string for each candidate and matches it against the bound point's Guid.
	        return AddedDistinctivePoints.FirstOrDefault(e => (e.BoundTaxonomyElement as NewDistinctivePoint).Guid == new Guid(guid));
        }

        public DistinctivePointEntity FindPointEntityFromDistinctivePoint(NewDistinctivePoint point)
        {
	        return AddedDistinctivePoints.FirstOrDefault(e => e.BoundTaxonomyElement == point);
        }

        /// <summary>
        /// The entity leaves both the main list and the VV list before it is unlinked and hidden,
        /// and only a non-null entity is unlinked. Clean passes recalculate false, which leaves
        /// dependants as they are until a later recalculation.
        /// </summary>
        public void RemoveDistinctivePointEntity(DistinctivePointEntity distinctivePointEntityToRemove, bool recalculate = true)
		{
			AddedDistinctivePoints.Remove(distinctivePointEntityToRemove);
			if (VvPointEntityDependants.Contains(distinctivePointEntityToRemove))
			{
				VvPointEntityDependants.Remove(distinctivePointEntityToRemove);
			}
			if (distinctivePointEntityToRemove != null)
			{
				distinctivePointEntityToRemove.Unlink(true);
				distinctivePointEntityToRemove.IsVisible = false;
			}
			if (recalculate)
			{
				foreach (DistinctivePointEntity distinctivePointEntity in AddedDistinctivePoints)
				{
					distinctivePointEntity.ReCalculatePointDependants();
				}
				foreach (StructureEntity structureEntity in DrawEntities.OfType<StructureEntity>())
				{
					structureEntity.ReCalculateDrawDependants();
				}
			}
		}

		/// <summary>
		/// After removing a draw entity only the points' draw dependants are recalculated.
		/// Structures are not touched.
		/// </summary>
		public void RemoveDrawEntitiy(BoundEntity boundtEntityToRemove, bool recalculate = true)
		{
			DrawEntities.Remove(boundtEntityToRemove);
			if (boundtEntityToRemove != null)
			{
				boundtEntityToRemove.Unlink(true);
			}

			if (recalculate)
			{
				foreach (DistinctivePointEntity distinctivePointEntity in AddedDistinctivePoints)
				{
					distinctivePointEntity.ReCalculateDrawDependants();
				}
			}
		}

		/// <summary>
		/// Removes from StructureEntities, not DrawEntities, then refreshes the points' draw
		/// dependants in the same way as RemoveDrawEntitiy.
		/// </summary>
		public void RemoveStructureEntitiy(StructureEntity strucuteEntityToRemove, bool recalculate = true)
		{
			StructureEntities.Remove(strucuteEntityToRemove);
			if (strucuteEntityToRemove != null)
			{
				strucuteEntityToRemove.Unlink(true);
			}
			if (recalculate)
			{
				foreach (DistinctivePointEntity distinctivePointEntity in AddedDistinctivePoints)
				{
					distinctivePointEntity.ReCalculateDrawDependants();
				}
			}
		}

		/// <summary>
		/// The cast throws InvalidCastException unless the bound element is a StructureDraw. A draw
		/// whose Guid is already present throws.
		/// </summary>
		public void AddStructureEntitiy(StructureEntity strucuteEntityToAdd)
		{
			var structureDraw = (StructureDraw)strucuteEntityToAdd.BoundTaxonomyElement;
			if (StructureEntities.Any(e => e.BoundTaxonomyElement.Guid == structureDraw.Guid))
			{
				throw new Exception("La estructura de dibujo ya ha sido introducido");
			}
			if (structureDraw.NewStructure.Guid != Guid.Empty)
			{
				if (StructureEntities.Any(e => ((StructureDraw)e.BoundTaxonomyElement).NewStructure.Guid == structureDraw.NewStructure.Guid))
				{
				}
			}
			else if (StructureEntities.Any(e => ((StructureDraw) e.BoundTaxonomyElement).NewStructure == structureDraw.NewStructure))
			{
				throw new Exception("La estructura libre de respaldo del dibujo ya ha sido introducido");
			}
			StructureEntities.Add(strucuteEntityToAdd);
		}

		/// <summary>
		/// These private overloads always recalculate dependants.
		/// </summary>
		private void AddDistinctivePointEntity(DistinctivePointEntity distinctivePointEntityToAdd)
		{
			AddDistinctivePointEntity(distinctivePointEntityToAdd, true);
		}

		private void AddDrawEntitiy(BoundEntity boundtEntityToAdd)
		{
			AddDrawEntitiy(boundtEntityToAdd, true);
		}

		/// <summary>
		/// Limpia todos los DrawEntities, puntos y structures
		/// </summary>
		public void Clean()
		{
			// Each loop walks a ToList snapshot because the Remove methods change the list being
			// walked. Entities are removed without recalculation, then disposed.
			foreach (BoundEntity boundEntity in DrawEntities.ToList())
			{
				RemoveDrawEntitiy(boundEntity, false);
				boundEntity.Dispose();
			}
			foreach (DistinctivePointEntity distinctivePointEntity in AddedDistinctivePoints.ToList())
			{
				RemoveDistinctivePointEntity(distinctivePointEntity, false);
				distinctivePointEntity.Dispose();
			}
			foreach (StructureEntity structureEntity in StructureEntities.ToList())
			{
				RemoveStructureEntitiy(structureEntity, false);
				structureEntity.Dispose();
			}
		}
		/// <summary>
		/// Hace una copia en profundidad de la cefalometría actual en la cefalometría objetivo proporcionada como argumento
		/// </summary>
		public Cephalometry Clone(Cephalometry targetCephalometry)
		{
			// The target instance is itself filled and returned, so the caller's reference and the
			// result are the same object.
			var result = targetCephalometry;
			targetCephalometry.Clean();
			// Switches off dependant calculation globally while the copies are built, so a
			// half-filled analysis is never recalculated. It is switched back on just before
			// returning.
			Entity.CalculateDependants = false;
			foreach (DistinctivePointEntity distinctivePointEntity in AddedDistinctivePoints)
			{
                // Each copy reuses the source's bound taxonomy point and position and belongs to
                // the target. It is added without recalculation.
                var entityCopy = new DistinctivePointEntity(distinctivePointEntity.BoundTaxonomyElement as NewDistinctivePoint, distinctivePointEntity.Position, targetCephalometry);
				result.AddDistinctivePointEntity(entityCopy, false);
			}
			// Structures go straight into StructureEntities, skipping AddStructureEntitiy's
			// duplicate checks, because the target was cleaned above. Hand-drawn structures
			// receive their PointCollection, or nothing when it is null, or the
			// SeveralPointCollection when several points are assigned.
			foreach (StructureEntity structureEntity in StructureEntities)
			{
			    if (!structureEntity.IsCalculatedStructure)
			    {
			        if (!structureEntity.IsServeralPointAssigned)
			        {
			            if (structureEntity.PointCollection != null)
			            {
			                result.StructureEntities.Add(new StructureEntity(structureEntity.BoundTaxonomyElement as StructureDraw, structureEntity.PointCollection, targetCephalometry));
			            }
			            else
			            {
			                result.StructureEntities.Add(new StructureEntity(structureEntity.BoundTaxonomyElement as StructureDraw, targetCephalometry));
			            }
			        }
			        else
			        {
			            var structureEntityClone = new StructureEntity(structureEntity.BoundTaxonomyElement as StructureDraw, targetCephalometry) {
			                SeveralPointCollection = structureEntity.SeveralPointCollection
			            };
			            result.StructureEntities.Add(structureEntityClone);
			        }
			    }
			    else //Las hago visualmente similares también
			    {
			        // Calculated structures receive the source's ControlPoints and are
			        // recalculated, so they look the same as the originals.
			        var structureToClone = new StructureEntity(structureEntity.BoundTaxonomyElement as StructureDraw, targetCephalometry) {
			            ControlPoints = structureEntity.ControlPoints
			        };
			        structureToClone.RecalculateStructure(false);
			        result.StructureEntities.Add(structureToClone);
			    }
			}
			// UpgradePoints runs on the target and returns at once if the target was upgraded
			// before. The copied and newly calculated points are then put on their contours.
			result.UpgradePoints();
			foreach (DistinctivePointEntity distinctivePointEntity in result.AddedDistinctivePoints)
			{
				distinctivePointEntity.PutOnContour();
			}
			Entity.CalculateDependants = true;
			return result;
		}

		/// <summary>
		/// Works on the upper profile in its stored direction.
		/// </summary>
		public static void InsertSpecialControlPointABlando (StructureEntity perfilSuperior, Point puntoABlando, List<Point> puntosAncla)
        {
	        InsertSpecialControlPointInStructures(perfilSuperior, puntoABlando, false, puntosAncla);
        }

		/// <summary>
		/// Works on the lower profile reversed, so the walk from the anchor runs the other way
		/// along the curve.
		/// </summary>
		public static void InsertSpecialControlPointBBlando(StructureEntity perfilInferior, Point puntoBBlando, List<Point> puntosAncla)
		{
			InsertSpecialControlPointInStructures(perfilInferior, puntoBBlando, true, puntosAncla);
		}

        /// <summary>
        /// First pass: starting from the node within 0.01 of the anchor, sums segment lengths until
        /// they pass dLejos (5). A single segment longer than 5 is subdivided with
        /// AppendPointsMinDLejos. Second pass: smooths the segments from the anchor with one fitted
        /// Bezier. If no node matches the anchor, both loops skip every segment and the curve is
        /// written back unchanged.
        /// </summary>
        private static void InsertSpecialControlPointInStructures(StructureEntity structureEntity, Point anchorPoint, bool isReversed, List<Point> puntosAncla)
        {
            Point p1 = new Point(), p2 = new Point(), p3 = new Point(), c1 = new Point();
            double dLejos = 5;
            double r = 4;
            
            PointCollection totalStructurePointCollection = structureEntity.PointCollection;
            var structurePointList = totalStructurePointCollection.GetPoints;
            List<Point> startStructurePointList = null;
            List<Point> endStructurePointList = null;

			// The lower profile's list is reversed here and reversed back before it is stored.
			if (isReversed)
            {
                var reverseList = totalStructurePointCollection.GetPoints;
                reverseList.Reverse();
                totalStructurePointCollection = new PointCollection(reverseList);
            }
            
            startStructurePointList = totalStructurePointCollection.GetPoints;
            endStructurePointList = null;
            var hited = false;
            double segmentTotalLength = 0;
            for (var i = 0; i + 3 < totalStructurePointCollection.Count; i += 3)
            {
                if (!hited)
                {
                    if ((totalStructurePointCollection.GetPoints[i] - anchorPoint).Length < 0.01)
                    {
                        hited = true;
                    }
                    else
                    {
                        continue;
                    }
                }
                var length = StaticBezier.SegmentLength(totalStructurePointCollection.GetPoints[i], totalStructurePointCollection.GetPoints[i + 1],
                    totalStructurePointCollection.GetPoints[i + 2], totalStructurePointCollection.GetPoints[i + 3]);
                // A single segment longer than 5 is cut out at its start node i and split. For
                // example, lengths 3 then 7 after the anchor split the 7, while lengths 3 then 2.5
                // give a total of 5.5 and stop with no split.
                if (length > dLejos)
                {
                    startStructurePointList = totalStructurePointCollection.GetPoints;
                    startStructurePointList.RemoveRange(i, totalStructurePointCollection.Count - i);
                    endStructurePointList = totalStructurePointCollection.GetPoints;
                    endStructurePointList.RemoveRange(0, i);
                    break;
                }
                segmentTotalLength += length;
                if (segmentTotalLength > dLejos)
                {
                    break;
                }
            }
            /* Si hemos encontrado un pedazo que cumple con que hay dLejos de 5 mm */

            if (endStructurePointList != null)
            {
                // The replacement points begin with the segment's start node and end with its end
                // node, so removing the original four points keeps the list continuous.
                var newPoints = AppendPointsMinDLejos(endStructurePointList[0], endStructurePointList[1], endStructurePointList[2],
                    endStructurePointList[3], dLejos);
                endStructurePointList.RemoveRange(0, 4);
                newPoints.AddRange(endStructurePointList);
                startStructurePointList.AddRange(newPoints);
                structurePointList = startStructurePointList;
            }
            else
            {
                structurePointList = totalStructurePointCollection.GetPoints;
            }

            startStructurePointList = null;
            endStructurePointList = null;

			
            // Second pass: collects sampled points of the segments after the anchor while their
            // running length stays under r (4). The segment that reaches r is also sampled, and
            // BestBezier fits one curve to all the samples.
            var newPointCollection = new List<Point>();
            int indexHited = -1;
            hited = false;
            segmentTotalLength = 0;
            for (var i = 0; i + 3 < structurePointList.Count; i += 3)
            {
                if (!hited)
                {
                    if ((structurePointList[i] - anchorPoint).Length < 0.01)
                    {
                        hited = true;
                        indexHited = i;
                        startStructurePointList = totalStructurePointCollection.GetPoints;
                        startStructurePointList.RemoveRange(i, totalStructurePointCollection.Count - i);
                        endStructurePointList = structurePointList.ToList();
                        endStructurePointList.RemoveRange(0, i);
                    }
                    else
                    {
                        continue;
                    }
                }
                var length = StaticBezier.SegmentLength(structurePointList[i], structurePointList[i + 1],
                    structurePointList[i + 2], structurePointList[i + 3]);
                segmentTotalLength += length;
                // If the first segment after the anchor already reaches r, nothing has been
                // sampled and the curve is left as it is.
                if (segmentTotalLength < r)
                {
                    newPointCollection.AddRange(StaticBezier.RealPointsInSegment(structurePointList[i], structurePointList[i + 1],
                        structurePointList[i + 2], structurePointList[i + 3]));
                }
                else
                {
                    if (newPointCollection.Any())
                    {
                        newPointCollection.AddRange(StaticBezier.RealPointsInSegment(structurePointList[i], structurePointList[i + 1],
                        structurePointList[i + 2], structurePointList[i + 3]));
                        StaticBezier.BestBezier(newPointCollection, out p1, out p2, out p3, out c1);
                        // Keeps the anchor at local index 0 and the end node of the crossing
                        // segment, and replaces everything between them with the fitted controls
                        // p2 and p3. For example, indexHited 6 and i 12 remove eight points
                        // (global 7 to 14) and keep node 15.
                        endStructurePointList.RemoveRange(1, i - indexHited + 2);
                        endStructurePointList.Insert(1, p2);
                        endStructurePointList.Insert(2, p3);
                        startStructurePointList.AddRange(endStructurePointList);
                        structurePointList = startStructurePointList;
                    }
                    break;
                }
            }

            if (isReversed)
            {
                structurePointList.Reverse();
            }

            structureEntity.PointCollection = new PointCollection(structurePointList);
        }

        /// <summary>
        /// Splits a cubic segment at t 0.5 while its length is over dLejos. The Bezier point at 0.5
        /// becomes the shared node, p2 and p1 become the first half's controls, and c1 and p3
        /// become the second half's. Recursion continues only on the first half. The result is the
        /// start point followed by groups of three.
        /// </summary>
        private static List<Point> AppendPointsMinDLejos(Point starPoint, Point firstShift, Point secondShift, Point endPoint, double dLejos)
        {
            var puntosAIntroducir = new List<Point> { starPoint, firstShift, secondShift, endPoint };
            if (StaticBezier.SegmentLength(starPoint, firstShift, secondShift, endPoint) > dLejos)
            {
                Point p1 = new Point(), p2 = new Point(), c1 = new Point(), p3 = new Point();
                StaticBezier.CalculateNode(new PointCollection(puntosAIntroducir), 0, 0.5, out p2, out p3, out c1, out p1);
                double x, y;
                StaticBezier.Bezier(out x, out y, starPoint, firstShift, secondShift, endPoint, 0.5);
                var middlePoint= new Point(x, y);

                // For example, a segment of length 12 gives halves of about 6 each. The first half
                // is split again into about 3 and 3, so ten points come back: the start point plus
                // three segments.
                var result=AppendPointsMinDLejos(starPoint, p2, p1, middlePoint, dLejos);
                result.Add(c1);
                result.Add(p3);
                result.Add(endPoint);
                return result;
            }
            else
            {
                return puntosAIntroducir;
            }
        }


        /// <summary>
        /// For each anchor, HitedCurve with tolerance 5 finds the segment index and parameter alpha
        /// nearest the anchor. CalculateNode then splits that segment at alpha. Anchors that miss
        /// the curve are skipped. Anchors already within 0.01 of a node of the entity's stored
        /// collection are skipped too.
        /// </summary>
        public static void InsertControlPointsInStructures(StructureEntity structureEntity, List<Point> puntosAnclas)
        {
            double r = 0.01;

			var mergedPointCollection = structureEntity.PointCollection;

            foreach  (var puntoAncla in puntosAnclas)
            {
                int indexBeziser = 0;
                double alpha = 0;

                var isTouchPointCollection = StaticBezier.HitedCurve(mergedPointCollection, puntoAncla, out indexBeziser, out alpha, 5);
                if (!isTouchPointCollection)
                {
                    continue;
                }

                Point pout1 = new Point(), pin2 = new Point(), c1 = new Point(), p3 = new Point();

                StaticBezier.CalculateNode(mergedPointCollection, indexBeziser, alpha, out pout1, out pin2, out c1, out p3);

                var hited = false;

                for (var i = 0; i < structureEntity.PointCollection.Count; i += 3)
                {
                    Point p0 = structureEntity.PointCollection[i];
                    if ((p0 - puntoAncla).Length < r)
                    {
                        hited = true;
                        break;
                    }
                }

                if (hited)
                {
                    continue;
                }

                // Rebuilds the list from StartPoint and Tail, where index is the segment number
                // i/3. At the hit segment's first control it writes pout1, p3, the anchor and c1.
                // The second control becomes pin2 and the end node is kept. For example,
                // indexBeziser 1 turns Tail[3..5] into pout1, p3, anchor, c1, pin2, Tail[5].
                var newPoints = new List<Point> { mergedPointCollection.StartPoint };
                for (int i = 0, index=0; i < mergedPointCollection.Tail.Count; i++,index=i/3)
                {
                    if (indexBeziser == index)
                    {
                        switch (i%3)
                        {
                            case 0:
                                newPoints.Add(pout1);
                                newPoints.Add(p3);
                                // The anchor itself, not the curve point at alpha, becomes the new
                                // node, so the curve is drawn through it.
                                newPoints.Add(puntoAncla);
                                newPoints.Add(c1);
                                break;
                            case 1:
                                newPoints.Add(pin2);
                                break;
                            default:
                                newPoints.Add(mergedPointCollection.Tail[i]);
                                break;
                        }
                    }
                    else
                    {
                        newPoints.Add(mergedPointCollection.Tail[i]);
                    }
                }
                mergedPointCollection = new PointCollection(newPoints);
            }
            structureEntity.PointCollection = mergedPointCollection;
        }

        /// <summary>
        /// Points re-derive their point dependants and structures in DrawEntities their draw
        /// dependants. Null points are skipped.
        /// </summary>
        public void CalculatePointDependants()
		{
			foreach (DistinctivePointEntity distinctivePointEntity in AddedDistinctivePoints)
			{
				if (distinctivePointEntity != null)
				{
					distinctivePointEntity.ReCalculatePointDependants();
				}
			}
			foreach (StructureEntity structureEntity in DrawEntities.OfType<StructureEntity>())
			{
				structureEntity.ReCalculateDrawDependants();
			}
		}

		/// <summary>
		/// Same as above, except that points re-derive their draw dependants.
		/// </summary>
		public void CalculateDrawDependants()
		{
			foreach (DistinctivePointEntity distinctivePoint in AddedDistinctivePoints)
			{
				if (distinctivePoint != null)
				{
					distinctivePoint.ReCalculateDrawDependants();
				}
			}
			foreach (StructureEntity structureEntity in DrawEntities.OfType<StructureEntity>())
			{
				structureEntity.ReCalculateDrawDependants();
			}
		}
        public double Scale
        {
            get
            {
                // Millimetre scale of the parent's main image. Throws NullReferenceException while
                // Parent is null.
                return NewPageEntity.ScaleInkCanvas_mm(Parent.MainImage);
            }
        }

        #region Mirave nano
        /// <summary>
        /// SetSketch rebuilds the VV guide-line, structure and measure lists. The VV point list is
        /// kept up by the point add and remove methods. Dispose clears all four.
        /// </summary>
        private List<GuidelineEntity> _vvGuideLineEntityDependants=new List<GuidelineEntity>();
        public List<GuidelineEntity> VvGuideLineEntityDependants
        {
            get { return _vvGuideLineEntityDependants; }
        }
        private List<StructureEntity> _vvStructureEntityDependants=new List<StructureEntity>();
        public List<StructureEntity> VvStructureEntityDependants
        {
            get { return _vvStructureEntityDependants; }
        }
        private List<MeasureDrawEntity> _vvMeasureEntityDependants=new List<MeasureDrawEntity>();
        public List<MeasureDrawEntity> VvMeasureEntityDependants
        {
            get { return _vvMeasureEntityDependants; }
        }
        private List<DistinctivePointEntity> _vvPointEntityDependants=new List<DistinctivePointEntity>();

        public List<DistinctivePointEntity> VvPointEntityDependants
        {
            get { return _vvPointEntityDependants; }
        }
        /// <summary>
        /// Runs once per instance. Reads point descriptors from the commonsdata resource bytes. For
        /// each descriptor with a calculus, finds the point with the same Guid in the current
        /// model, gives it that calculus if it has none, and tries to add it. TryAddPoint adds
        /// nothing while the analysis has no points, but the flag is set anyway.
        /// </summary>
        public void UpgradePoints()
        {
            if (_alredyUpgraded) return;
            _alredyUpgraded = true;
            var resourceObject = Gioconda.ReportResources.ResourceReports.ResourceManager.GetObject("commonsdata");
            var serializedBytes = (byte[])resourceObject;
            var commonsObject = new NewGiocondaModel.CommonsDataForSerialize { SerializedBytes = serializedBytes };
            var pointsActualModel = NewGiocondaModel.GetNewGiocondaModel(false, false).DistinctivePoints.ToList();
            foreach (var newDistinctivePointDescriptor in commonsObject.Points)
            {
                if (newDistinctivePointDescriptor.Calculus != null)
                {
                    var equivalentPoint =
                        pointsActualModel.FirstOrDefault(e => e.Guid == newDistinctivePointDescriptor.Guid);
                    if (equivalentPoint!=null && equivalentPoint.Calculus == null)
                    {
                        // The calculus is set on the model's point object, not on an entity of
                        // this analysis.
                        equivalentPoint.Calculus= CalculusDescriptor.ObjectFromDescriptor(newDistinctivePointDescriptor.Calculus);
                    }
                    if (equivalentPoint != null &&
                        equivalentPoint.Calculus != null &&
                        !AddedDistinctivePoints.Any(e=>e.BoundTaxonomyElement==equivalentPoint))
                    {
                        // Passing null means the new point gets no zoom binding.
                        TryAddPoint(equivalentPoint,null); //Si ya está añadido, no hay que añadirlo
                    }
                }
            }
        }
        /// <summary>
        /// Intenta añadir un punto a la cefalometría actual
        /// </summary>
        /// <param name="dpPoint">Punto a añadir</param>
        /// <param name="navigationControl">El control de navegación, si es null no se hace binding al zoom actual</param>
        /// <returns>Devuelbe el punto añadido o null si el punto no se ha añadido por algún motivo</returns>
        public DistinctivePointEntity TryAddPoint(NewDistinctivePoint dpPoint,NavigationControl navigationControl)
        {
            // A candidate entity is created on the canvas of the first added point, so at least
            // one point must already exist. The point also needs a calculus.
            DistinctivePointEntity result = null;
            if (dpPoint!=null && dpPoint.Calculus != null && AddedDistinctivePoints.FirstOrDefault()!=null)
            {
                result = new DistinctivePointEntity(
                    AddedDistinctivePoints.FirstOrDefault().InkCanvasParent, dpPoint, this);
                var point = result.GetCalculatedPosition();
                // A null position or exactly (0,0), the default Point, counts as failure. The
                // entity is then unlinked, its dependant lists are emptied and null is returned.
                // On success the zoom is bound before the position is set and the point is added
                // with recalculation.
                if (point!=null && point!=default(Point))
                {
                    if (navigationControl != null)
                    {
                        var zoomBinding = new Binding
                        {
                            Path = new PropertyPath(NavigationControl.ZoomProperty),
                            Source = navigationControl,
                            Mode = BindingMode.OneWay
                        };
                        BindingOperations.SetBinding(result, Entity.ZoomProperty, zoomBinding);
                    }
                    result.Position=point.Value;
                    AddDistinctivePointEntity(result,true);
                }
                else
                {
                    result.Unlink(true);
                    result.DependantPoints.Clear();
                    result.DependentGuideLines.Clear();
                    result.DependentMeasures.Clear();
                    result.DependentStructures.Clear();
                    result = null;
                }
            }
            return result;
        }

        #endregion
        #endregion

        public override void Dispose()
        {
	        // Clean removes and disposes every entity before the canvas, navigation and VV
	        // references are dropped and the base is disposed.
	        Clean();
            foreach (var addedDistinctivePoint in AddedDistinctivePoints)
            {
                addedDistinctivePoint.Dispose();
            }
            foreach (var drawEntity in DrawEntities)
            {
                drawEntity.Dispose();
            }
            foreach (var structureEntity in StructureEntities)
            {
                structureEntity.Dispose();
            }
            _oldNavigationControl = null;
            _oldDiapocanvas = null;
            VvGuideLineEntityDependants.Clear();
            VvStructureEntityDependants.Clear();
            VvMeasureEntityDependants.Clear();
            VvPointEntityDependants.Clear();
            base.Dispose();
        }

	    #region Parte de Graficos

        public void ReSetSketch()
        {
            // Does nothing until SetSketch has stored a canvas.
            if (_oldDiapocanvas!=null)
            {
                SetSketch(_oldSketch, _oldDiapocanvas, _oldNavigationControl, _oldIsVisibleMeasures, _oldIsVisibleTrazados, _oldIsVisibleStructures);
            }
        }

		public void SetSketch(Sketch sketch, Canvas diapocanvas, NavigationControl navigationControl, bool isVisibleMeasures, bool isVisibleTrazados, bool isVisibleStructures)
		{
            // The arguments are stored before any work, so a failure part way through still leaves
            // ReSetSketch with the new values.
            _oldSketch = sketch;
		    _oldDiapocanvas = diapocanvas;
            _oldNavigationControl = navigationControl;
            _oldIsVisibleMeasures = isVisibleMeasures;
            _oldIsVisibleTrazados = isVisibleTrazados;
            _oldIsVisibleStructures = isVisibleStructures;
            VvGuideLineEntityDependants.Clear();
            VvStructureEntityDependants.Clear();
            VvMeasureEntityDependants.Clear();

            /* Zoom Panacea */
            diapocanvas.Tag = sketch;
			if (sketch==null)
			{
				sketch=new Sketch();
			}
			// Old draw entities are unbound from the zoom and disposed. The list is emptied only
			// after the structures are rebound.
			foreach (BoundEntity drawEntity in DrawEntities)
			{
			    BindingOperations.ClearBinding(drawEntity,Entity.ZoomProperty);
			    drawEntity.Dispose();
            }
            

			foreach (StructureEntity structureEntity in GetStructureEntities())
			{
                BindingOperations.ClearBinding(structureEntity, Entity.ZoomProperty);
                // A sketch with an empty Guid, including the blank one created above, keeps every
                // structure on the canvas. Otherwise structures are detached and only those found
                // in the sketch are reattached below.
                bool isTemporalStructure = (sketch.Guid == Guid.Empty);
				if (isTemporalStructure)
				{
					structureEntity.InkCanvasParent = diapocanvas;
				}
				else
				{
					structureEntity.InkCanvasParent = null;
				}
                
                var zoomBinding = new Binding
                {
                    Path = new PropertyPath(NavigationControl.ZoomProperty),
                    Source = navigationControl,
                    Mode = BindingMode.OneWay
                };
                BindingOperations.SetBinding(structureEntity, Entity.ZoomProperty, zoomBinding);

                structureEntity.UnSelect();
				// Hidden structures stay invisible. Structures found in the sketch are later given
				// isVisibleStructures instead.
				structureEntity.IsVisible = isVisibleTrazados&&!structureEntity.IsHidden;
			}
			DrawEntities.Clear();
			// Every WPF Line child of the canvas is removed, whatever created it.
			var lines = diapocanvas.Children.OfType<System.Windows.Shapes.Line>().ToList();
			foreach(System.Windows.Shapes.Line line in lines)
			{
				diapocanvas.Children.Remove(line);
			}

			foreach (Draw draw in sketch.Children)
			{
				BoundEntity drawEntity = null;

				// A ReferenceLineDraw becomes a new GuidelineEntity. Guide lines tied to
				// NewGuideLine.VV are also recorded in the VV list.
				if (draw is ReferenceLineDraw)
				{
					var drawEntityGuideLine = new GuidelineEntity(diapocanvas, draw as ReferenceLineDraw, this);
					drawEntity = drawEntityGuideLine;
					if (draw.GetDependants<NewGuideLine>().Contains(NewGuideLine.VV))
					{
						VvGuideLineEntityDependants.Add(drawEntityGuideLine);
					}
				}
				// When measures are hidden, no MeasureDrawEntity is created, so measures are
				// absent from DrawEntities rather than invisible.
				if (draw is MeasureDraw & isVisibleMeasures)
				{
					var drawEntityMeasure = new MeasureDrawEntity(diapocanvas, draw as MeasureDraw, this);
					drawEntity = drawEntityMeasure;
					if (draw.GetDependants<NewGuideLine>().Contains(NewGuideLine.VV))
					{
						VvMeasureEntityDependants.Add(drawEntityMeasure);
					}
				}
				// A StructureDraw reuses the existing StructureEntity whose NewStructure is the
				// same object and never enters DrawEntities. A structure draw with no such entity
				// is ignored.
				if (draw is StructureDraw)
				{
					var structureDrawEntity=draw as StructureDraw;
					StructureEntity drawEntityStructure =
						GetStructureEntities()
							.FirstOrDefault(
								e1 =>
									(e1.BoundTaxonomyElement as StructureDraw).NewStructure ==
									structureDrawEntity.NewStructure);
					if (drawEntityStructure != null)
					{
						drawEntityStructure.InkCanvasParent = diapocanvas;
						drawEntityStructure.IsVisible = isVisibleStructures;
						if (structureDrawEntity.NewStructure.GetDependants<NewGuideLine>().Contains(NewGuideLine.VV))
						{
							VvStructureEntityDependants.Add(drawEntityStructure);
						}

					}
				}
				// Each new guide line or measure takes isVisibleTrazados and Extended visibility,
				// gets a fresh one-way zoom binding and is added to DrawEntities.
				if (drawEntity != null)
				{
					drawEntity.IsVisible = isVisibleTrazados;
					drawEntity.VisibilityType = VisibilityType.Extended;
                    var zoomBinding = new Binding
                    {
                        Path = new PropertyPath(NavigationControl.ZoomProperty),
                        Source = navigationControl,
                        Mode = BindingMode.OneWay
                    };
                    BindingOperations.SetBinding(drawEntity, Entity.ZoomProperty, zoomBinding);

                    DrawEntities.Add(drawEntity);
				}
			}
			// Dependants are recomputed only after all entities exist: point dependants first,
			// then draw dependants.
			CalculatePointDependants();
			CalculateDrawDependants();

			/* Fin del Zoom Panacea */
		}

        /// <summary>
        /// Added points are matched on Guid.ToString() text, which is lowercase with hyphens. A
        /// missing point is looked up in the model by the parsed Guid and added through TryAddPoint
        /// with a zoom binding. The result is null when the point has no calculus, cannot be placed
        /// or no point is added yet.
        /// </summary>
        public DistinctivePointEntity GetPuntoByGuidExistsOrNot(string guidPunto, NavigationControl navigationControl)
        {
            DistinctivePointEntity result = AddedDistinctivePoints.FirstOrDefault(e => (e.BoundTaxonomyElement as NewDistinctivePoint).Guid.ToString() == guidPunto);
            if (result == null)
            {
                //Si el punto no está añadido, lo añado
                var nuevoPunto = NewGiocondaModel.GetNewGiocondaModel(false, false).FindElementByGuid<NewDistinctivePoint>(new Guid(guidPunto));
                result = TryAddPoint(nuevoPunto, navigationControl);
            }
            return result;
        }
        #endregion

        ~Cephalometry()
        {
            // Skips disposal when the object is already disposed or the Dispatcher's thread has
            // ended. Otherwise Dispose is queued to run on the Dispatcher's thread.
            if (IsDiposed)
                return;
            if (!Dispatcher.Thread.IsAlive)
                return;
            Dispatcher.BeginInvoke(new Action(Dispose));
        }

    }
}

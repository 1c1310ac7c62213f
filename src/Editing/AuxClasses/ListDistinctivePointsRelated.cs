/*
 * Tracks every distinctive point of one projection and whether the selected reports need it. The
 * constructor loads and sorts the points. AddReport and RemoveReport rebuild each point's
 * IsInserted state from the reports' dependants and, under outline-based insertion, from outlines
 * a ListStructureRelated marks as not inserted. Four lists then split the points by that state and
 * by calculated versus hand-placed.
 */
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenvidor.Panacea.Gioconda.Editing.AuxClasses
{
    /// <summary>
    /// Pairs one model point with its drawn entity, if there is one, and holds the point's
    /// insertion state.
    /// </summary>
    public class DistinctivePointRelated
    {
        public DistinctivePointRelated(NewDistinctivePoint distinctivePoint)
        {
            DistinctivePoint = distinctivePoint;
            IsInserted = null;
        }

        public NewDistinctivePoint DistinctivePoint;

        public void SetDistinctivePointEntity(DistinctivePointEntity distinctivePointEntity)
        {
            DistinctivePointEntity = distinctivePointEntity;
        }

        public DistinctivePointEntity DistinctivePointEntity;

        private bool? _isInserted;

        /// <summary>
        /// Null means no report needs the point, false means needed but not inserted, and true
        /// means inserted. While IsHidden is set, the getter reads null. The setter copies the
        /// state to the entity's IsLinked, with null as false.
        /// </summary>
        public bool? IsInserted
        {
            get { return IsHidden ? null : _isInserted; }
            set
            {
                _isInserted = value;
                if (DistinctivePointEntity != null)
                {
                    DistinctivePointEntity.IsLinked = _isInserted ?? false;
                }
            }
        }

        public bool IsInsertedOnSecondPhase { get; set; }
        public bool CalculationError { get; set; }
        public bool IsHidden = false;
    }

    public class ListDistinctivePointsRelated
    {
        public ListDistinctivePointsRelated(Guid projectionGuid)
        {
            foreach (NewDistinctivePoint distinctivePoint in NewGiocondaModel.GetNewGiocondaModel(false, false).DistinctivePoints.Where(e=>e.GuidProjection==projectionGuid))
            {
                DistinctivePointsRelated.Add(new DistinctivePointRelated(distinctivePoint));
            }
            // The sorted copy replaces the list filled above, so the order is fixed here and does
            // not follow later preference changes.
            _distinctivePointsRelated = DistinctivePointsRelated.OrderBy(e => GetOrder(e.DistinctivePoint)).ToList();
        }

        /// <summary>
        /// Hand-placed points sort by their model Order. With TipoInsercion 1, points listed in
        /// GuidsPoints take their negated last index instead, so they come first in reverse list
        /// order. Calculated points get 1000 plus Order, so they follow while manual orders stay
        /// below 1000. Example: manual Order 5 gives 5, a listed point at index 2 gives -2, and
        /// calculated Order 5 gives 1005.
        /// </summary>
        private int GetOrder(NewDistinctivePoint dPoint)
        {
            var order = 0;
            if (IsNotCalulated(dPoint))
            {

                order = dPoint.Order;

                if (Models.Preferences.EasyPreferences.Settings.ContourSettings.TipoInsercion == 1 &&
                     ManualStructurePoints.GuidsPoints.Contains(dPoint.Guid.ToString()))
                   {
                       order = -ManualStructurePoints.GuidsPoints.LastIndexOf(dPoint.Guid.ToString());
                   }
            }
            else
            {
                order = 1000 + dPoint.Order;
            }
            return order;
        }

        public IEnumerable<DistinctivePointEntity> PointEntities
        {
            get
            {
                return DistinctivePointsRelated.Where(e => e.DistinctivePointEntity != null).Select(e => e.DistinctivePointEntity); 
            }
        }
        private List<DistinctivePointRelated> _distinctivePointsRelated = new List<DistinctivePointRelated>();

        public List<DistinctivePointRelated> DistinctivePointsRelated
        {
            get { 
                return _distinctivePointsRelated; 
                }
        }

        private readonly List<Report> _reports = new List<Report>();

        /// <summary>
        /// Duplicates are not checked: Distinct in Update leaves point states unchanged, but
        /// RemoveReport then drops only one copy.
        /// </summary>
        public void AddReport(Report report, ListStructureRelated listStructureRelated)
        {
            Reports.Add(report);
            Update(listStructureRelated);
        }

        public void RemoveReport(Report report, ListStructureRelated listStructureRelated)
        {
            // An unknown report is ignored and no states are recomputed.
            if (Reports.Contains(report))
            {
                Reports.Remove(report);
                Update(listStructureRelated);
            }
        }

        /// <summary>
        /// Recomputes every state from the current reports. Needed points keep true or false and go
        /// from null to false. Unneeded points go to null, which also unlinks their entity.
        /// Example: a point inserted only for a removed report drops from true to null.
        /// </summary>
        private void Update(ListStructureRelated listStructureRelated)
        {
            var allRelatedPoints = Reports.SelectMany(e => e.GetDependants<NewDistinctivePoint>()).Distinct().ToList();
            var isUsingStructures = Models.Preferences.EasyPreferences.Settings.ContourSettings.TipoInsercion != 0;
            List<string> preDiscardGuids = null;
            if (isUsingStructures)
            {
                // Any TipoInsercion other than 0 counts. Only outlines whose state is explicitly
                // false are taken. ManualStructurePoints.List is keyed by outline Guid string and
                // holds point Guid strings.
                var preDiscardStructures = listStructureRelated.StructuresRelated.Where(e => e.IsInserted.HasValue && !e.IsInserted.Value).Select(e => e.Structure);
                var structuresGuids = preDiscardStructures.Select(e => e.Guid.ToString()).ToList();

                var dicio = ManualStructurePoints.List.Where(e => structuresGuids.Contains(e.Key));
                preDiscardGuids = dicio.SelectMany(e => e.Value).Distinct().ToList();
            }

            foreach (DistinctivePointRelated el in DistinctivePointsRelated)
            {
                var isHidden = el.IsHidden;
                el.IsHidden = false;
                if (allRelatedPoints.Contains(el.DistinctivePoint))
                {
                    if (el.IsInserted == null)
                    {
                        el.IsInserted = false;
                    }
                }
                else
                {
                    el.IsInserted=null;
                }

                // A point no report needs but that belongs to a pending outline is still asked for
                // by setting false. preDiscardGuids is non-null because this branch requires
                // isUsingStructures. Hidden points still read null, so they stay out of every
                // list.
                if (el.IsInserted == null && isUsingStructures)
                {
                    if (preDiscardGuids.Contains(el.DistinctivePoint.Guid.ToString()))
                    {
                        el.IsInserted = false;
                    }
                }
                el.IsHidden = isHidden;
            }
        }

        /// <summary>
        /// Each of the four lists is a new copy on every read, keeps the sorted order and skips
        /// null states.
        /// </summary>
        public List<DistinctivePointRelated> NotInsertedNotCalculatedPointsRelated
        {
            get
            {
                return DistinctivePointsRelated.Where(e => e.IsInserted == false && IsNotCalulated(e.DistinctivePoint)).ToList();
            }
        }
        public List<DistinctivePointRelated> InsertedNotCalculatedPointsRelated
        {
            get
            {
                return DistinctivePointsRelated.Where(e => e.IsInserted == true && IsNotCalulated(e.DistinctivePoint)).ToList();
            }
        }
        public List<DistinctivePointRelated> NotInsertedCalculatedPointsRelated
        {
            get
            {
                return DistinctivePointsRelated.Where(e => e.IsInserted == false && !IsNotCalulated(e.DistinctivePoint)).ToList();
            }
        }
        public List<DistinctivePointRelated> InsertedCalculatedPointsRelated
        {
            get
            {
                return DistinctivePointsRelated.Where(e => e.IsInserted == true && !IsNotCalulated(e.DistinctivePoint)).ToList();
            }
        }

        /// <summary>
        /// A point counts as not calculated when it has no Calculus, or when TipoInsercion is 1 and
        /// GuidsPoints lists it even though it has one.
        /// </summary>
        private bool IsNotCalulated(NewDistinctivePoint newDistinctivePoint)
        {
            var notCalculed = newDistinctivePoint.Calculus == null ||
                              ((Models.Preferences.EasyPreferences.Settings.ContourSettings.TipoInsercion == 1 &&
                              ManualStructurePoints.GuidsPoints.Contains(newDistinctivePoint.Guid.ToString())));
            return notCalculed;
        }
        private bool AnyCalculatedParameterNewStructure(NewDistinctivePoint newDistinctivePoint)
        {
            return newDistinctivePoint.Calculus.Parameters.OfType<CalculatedParameter>().Any(
                e => e.GiocondaElement is NewStructure);
        }

        /// <summary>
        /// Calculus must be non-null, and First throws InvalidOperationException when no calculated
        /// parameter refers to a NewStructure.
        /// </summary>
        private string GetGuidStringParameterNewStructure(NewDistinctivePoint newDistinctivePoint)
        {
            return newDistinctivePoint.Calculus.Parameters.OfType<CalculatedParameter>().First(
                e => e.GiocondaElement is NewStructure).GiocondaElement.Guid.ToString();
        }



        public List<Report> Reports
        {
            get { return _reports; }
        }

    }
}

/*
 * Gathers the structures of one projection from the shared model, keeps them sorted by Order and
 * groups them by whether they are drawn and whether they are drawn by hand (empty Script) or
 * automatically. IsInserted has three states: true or false marks a structure the chosen reports
 * need, and null marks one that no report needs, which none of the inserted or uninserted lists
 * include. AddReport and RemoveReport recompute those states from the reports' dependants, and
 * NextUninsertedStructure then gives the next hand-drawn structure to do.
 */
using System.Collections.Generic;
using System.Linq;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;

namespace Zenvidor.Panacea.Gioconda.Editing.AuxClasses {
    /// <summary>
    /// Clase auxiliar para obtener una lista de las <see cref="StructureRelated"/> que se quieren insertar.
    /// </summary>
    public class ListStructureRelated {
        private readonly List<StructureRelated> _structuresRelated = new List<StructureRelated>();
        private readonly List<Report> _reports = new List<Report>();
        private readonly Cephalometry _cephalometry;

        public ListStructureRelated(System.Guid projectionGuid, Cephalometry cephalometry)
        {
            this._cephalometry = cephalometry;
            // Wraps every NewStructure whose GuidProjection matches; no report is attached yet, so
            // Update has not run and IsInserted stays as StructureRelated sets it.
            foreach (NewStructure ns in NewGiocondaModel.GetNewGiocondaModel(false, false).NewStructures.Where(e=>e.GuidProjection == projectionGuid))
            {
                StructuresRelated.Add(new StructureRelated(ns, cephalometry));
            }
            // Sorting once here makes every filtered list and NextUninsertedStructure follow
            // Order; List.Sort is not stable, so structures with equal Order may come out in
            // either order.
            Sort();
        }

        public IEnumerable<StructureEntity> StructureEntities
        {
            get
            {
                // Lazy query, re-evaluated on each enumeration; structures without an entity are
                // skipped.
                return StructuresRelated.Where(e => e.StructureEntity != null).Select(e => e.StructureEntity);
            }
        }

        public List<StructureRelated> ManualNotInsertedStructuresRelated
        {
            // Manual means Script is null or empty, and comparing with false leaves out structures
            // whose IsInserted is null. Like the other filters, this returns a new list each call,
            // so adding or removing items does not change this object, though the items are
            // shared.
            get { return _structuresRelated.Where(e => e.IsInserted == false && string.IsNullOrEmpty(e.Structure.Script)).ToList(); }
        }

        public List<StructureRelated> ManualInsertedStructuresRelated
        {
            get { return _structuresRelated.Where(e => e.IsInserted == true && string.IsNullOrEmpty(e.Structure.Script)).ToList(); }
        }

        public List<StructureRelated> AutomaticInsertedStructuresRelated
        {
            get { return _structuresRelated.Where(e => e.IsInserted == true && !string.IsNullOrEmpty(e.Structure.Script)).ToList(); }
        }

        public List<StructureRelated> UnAutomaticInsertedStructuresRelated
        {
            get { return _structuresRelated.Where(e => e.IsInserted == false && !string.IsNullOrEmpty(e.Structure.Script)).ToList(); }
        }

        public List<StructureRelated> UnInsertedStructuresRelated
        {
            get
            {
                return _structuresRelated.Where(e => e.IsInserted == false).ToList();
            }
        }

        public List<StructureRelated> InsertedStructuresRelated
        {
            get
            {
                return _structuresRelated.Where(e => e.IsInserted == true).ToList();
            }
        }

        public StructureRelated NextUninsertedStructure
        {
            // First hand-drawn structure still to draw in Order sequence; null when none remain or
            // when no report needs any.
            get { return ManualNotInsertedStructuresRelated.FirstOrDefault(); }
        }

        public List<StructureRelated> StructuresRelated
        {
            get { return _structuresRelated; }
        }

        public List<Report> Reports
        {
            get{ return _reports; }
        }

        public void Sort()
        {
            StructuresRelated.Sort(CompareStructures);
        }

        /// <summary>
        /// There is no duplicate check: adding a report twice means one RemoveReport leaves its
        /// structures marked as needed, because List.Remove deletes only the first occurrence.
        /// </summary>
        public void AddReport(Report report)
        {
            Reports.Add(report);
            Update();
        }

        public void RemoveReport(Report report)
        {
            if (Reports.Contains(report))
            {
                Reports.Remove(report);
                Update();
            }
        }

        private void Update()
        {
            var dependants =
                Reports.SelectMany(e => e.GetDependants<NewStructure>()).Distinct().ToList();
            foreach (var structureRelated in StructuresRelated)
            {
                // A needed structure keeps true or false, and only null becomes false. A structure
                // no longer needed is reset to null, so its true value is lost: if report A needs
                // S and S is true, removing A sets S to null, and adding A back sets it to false.
                if (dependants.Contains(structureRelated.Structure))
                {
                    if (structureRelated.IsInserted == null)
                    {
                        structureRelated.IsInserted = false;
                    }
                }
                else
                {
                    structureRelated.IsInserted = null;
                }
            }
        }

        private static int CompareStructures(StructureRelated structure1, StructureRelated structure2)
        {
            // Ascending by Structure.Order, so lower values come first.
            return structure1.Structure.Order.CompareTo(structure2.Structure.Order);
        }
    }
}

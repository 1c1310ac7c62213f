/*
 * Report tied to one StudyType, linked to it when added to an element collection.
 */
using System;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy.Reports;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class ReportStudy: Report
    {
        public StudyType StudyType { get; set; }
    }
}

/*
 * Report tied to one Analysis, which it holds by reference.
 */
using System;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy.Reports;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class ReportAnalysis:Report
    {
        public Analysis  Analysis { get; set; }
    }
}

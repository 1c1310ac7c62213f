/*
 * Printable chart that shows either a list of Calculations (MeasureChart) or one MeasureGroup
 * (MeasureGroupChart), depending on which constructor was used. ChartType records that choice, and
 * Clone uses it to call the matching constructor. Columns are kept in a list created with the
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class Chart:PrintElement
    {
        /// <summary>
        /// Only one of these two sources is set; the other stays null for the life of the chart.
        /// </summary>
        readonly IList<Calculation> _measureCollection;
        readonly MeasureGroup _measureGroupCollection;
        readonly IList<Column> _columnColection = new List<Column>();

        public Chart(Analysis analysis, IList<Calculation> measureCollection)
        {
            // ToList takes a snapshot, so later changes to the caller's list do not reach the
            // chart; a null list throws here.
            _measureCollection = measureCollection.ToList();
            ChartType = ChartType.MeasureChart;
            Analysis = analysis;
            Type = PrintElementType.Chart;
        }
        public Chart(Analysis analysis, MeasureGroup measureGroupCollection)
        {
            _measureGroupCollection = measureGroupCollection;
            ChartType = ChartType.MeasureGroupChart;
            Analysis = analysis;
            Type = PrintElementType.Chart;
        }




        public bool IsHeaderVisible { get; set; }
        public bool IsSubHeaderVisible { get; set; }
        public bool IsFooterVisible { get; set; }


        public IList<Calculation> MeasureCollection { get { return _measureCollection; } }

        public MeasureGroup MeasureGroupCollection { get { return _measureGroupCollection; } }

        public ChartType ChartType { get; private set; }

        public IList<Column> ColumnColection { get { return _columnColection; } }

        public Analysis Analysis { get; private set; }

        /// <summary>
        /// Makes a new list holding the same Calculation objects, or shares the same MeasureGroup.
        /// Columns are copied with Column.Clone, which keeps their Ids, and CloneCommons then
        /// copies the base fields.
        /// </summary>
        public override  PrintElement  Clone()
        {

            Chart printChart;
            if (ChartType == ChartType.MeasureChart)
            {
                var calculs = new List<Calculation>();
                foreach (var measure in MeasureCollection)
                {
                    calculs.Add(measure);
                };
               printChart= new Chart(Analysis, calculs);
            } else {
                printChart = new Chart(Analysis, MeasureGroupCollection);
            }

           foreach (var col in ColumnColection)
           {
               printChart.ColumnColection.Add(col.Clone());
           }
            CloneCommons(this, printChart);
            return printChart;
        }

    }
}

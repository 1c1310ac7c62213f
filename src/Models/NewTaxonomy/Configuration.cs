/*
 * Groups reports under a name and a Guid. The configuration's projection is taken from its first
 * report, so it is null while the report list is empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public sealed class Configuration
    {
        private readonly List<Report> _reports = new List<Report>();

        public string Name { get; set; }

        public System.Guid Guid { get; set; }


        public List<Report> Reports
        {
            get { return _reports; }
        }

        public Projection Projection
        {
            get
            {
                Projection projection = null;
                if (_reports.Any())
                {
                    // Only the first report is read. The projections of the other reports are not
                    // compared.
                    projection = _reports.FirstOrDefault().Projection;
                }
                return projection;
            }
        }
    }
}

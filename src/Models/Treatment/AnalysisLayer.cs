/*
 * Presents one Analysis as a layer; the Analysis is fixed at construction and exposed through a
 * read-only property.
 */
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    public class AnalysisLayer : LayerBase
    {
        private readonly Analysis _analysis;

        public AnalysisLayer(Analysis analysis)
        {
            _analysis = analysis;
        }

        public Analysis Analysis
        {
            get { return _analysis; }
        }

    }
}

/*
 * Holds the layer display settings of one study for the AnalysisType given at construction. The
 * analysis and global layer collections are created with the object and never replaced; only their
 * contents change. The distinctive point layer, by contrast, can be swapped.
 */
namespace Zenvidor.Panacea.Gioconda.Models.Treatment {
    using Taxonomy;

    [System.Serializable]
    public class LayersStudy : TreatmentModelElement {
        public LayersStudy(AnalysisType analysisType) {
            _analysisType = analysisType;
        }


        private AnalysisType _analysisType;

        public AnalysisType AnalysisType {
            get { return _analysisType; }
            set { _analysisType = value; }
        }
        public bool IsMainImageVisible { get; set; }

        public bool IsSecundaryImageVisible { get; set; }

        public double SecundaryImageOpacity { get; set; }


        private readonly AnalysisLayerCollection _analysisLayersCollection = new AnalysisLayerCollection();

        public AnalysisLayerCollection AnalysisLayersCollection {
            get { return _analysisLayersCollection; }
        }


        private readonly GlobalLayerCollection _globalLayerCollection = new GlobalLayerCollection();

        public GlobalLayerCollection GlobalLayerCollection {
            get { return _globalLayerCollection; }
        }

        /// <summary>
        /// Starts as a new empty layer. SetDistinctivePointLayer replaces the instance, so
        /// references taken earlier from DistinctivePointLayer keep pointing at the old one.
        /// </summary>
        private DistinctivePointLayer _distinctivePointLayer = new DistinctivePointLayer();

        public DistinctivePointLayer DistinctivePointLayer {
            get { return _distinctivePointLayer; }
        }

        public void SetDistinctivePointLayer(DistinctivePointLayer distinctivePointLayer) {
            _distinctivePointLayer = distinctivePointLayer;
        }
    }
}

/*
 * A layer carrying a superimposition area, a superimposition element and a treatment Guid, each
 * freely settable after construction.
 */
using System;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment {
    public class AreaLayer : LayerBase
    {
        public Zenvidor.Panacea.Gioconda.Models.Taxonomy.SuperImpositionArea SuperImpositionArea { get; set; }
        public SuperImpositionElement SuperImpositionElement { get; set; }
        public Guid TreatmentId { get; set; }
    }
}

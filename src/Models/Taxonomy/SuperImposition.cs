/*
 * Superimposition made of areas; the element collection links each area's parts to that area when
 * the superimposition is added.
 */
using System;
using System.Collections.Generic;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class SuperImposition : GiocondaModelElement
    {
        private readonly ICollection<SuperImpositionArea> _areas = new List<SuperImpositionArea>();

        public ICollection<SuperImpositionArea> Areas
        {
            get { return _areas; }
        }

    }
}

/*
 * Describes one geometric structure built from distinctive points: its kind, the points that
 * define it, a separate set of associated points, and a script. Both point collections are created
 * with the object and have no setters, so callers change their contents but never replace them.
 */
using System;


namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class Structure : GiocondaModelElement
    {
        #region Public Properties

        public StructureKind StructureKind { get; set; }
        public GiocondaModelElementCollection<DistinctivePoint> DistinctivePoints { get { return _DistinctivePoints; }  }
        public GiocondaModelElementCollection<DistinctivePoint> AssociateDistinctivePoints { get { return _AssociateDistinctivePoints; } }
        public string Script { get; set; }

        #endregion Public Properties
     
        #region Private
        private readonly GiocondaModelElementCollection<DistinctivePoint> _AssociateDistinctivePoints = new GiocondaModelElementCollection<DistinctivePoint>();
        private readonly GiocondaModelElementCollection<DistinctivePoint> _DistinctivePoints = new GiocondaModelElementCollection<DistinctivePoint>();

        #endregion Private
    }
}

/*
 * Layer type with no members of its own beyond those of LayerBase.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    [Serializable]
    public class DistinctivePointLayer : LayerBase
    {
        #region Constructor
        public DistinctivePointLayer()
        {
        }
        #endregion
    }
}

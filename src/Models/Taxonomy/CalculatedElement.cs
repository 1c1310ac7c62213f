/*
 * Abstract base for computed elements such as Calculation and Operation; it adds nothing beyond
 * GiocondaModelElement.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public abstract class CalculatedElement : GiocondaModelElement
    {
        #region Constructor

        protected CalculatedElement()
        {
        }

        #endregion Constructor
    }
}

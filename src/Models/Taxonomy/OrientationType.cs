/*
 * Layout direction, either vertical or horizontal; marked serializable with the model.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public enum OrientationType
    {
        Vertical,
        Horizontal
    }
}

/*
 * Angle measure layout that adds no settings to MeasureLayoutBase.
 */
using System;
using System.Windows;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class MeasureAngleLayout : MeasureLayoutBase 
    {

    }
}

/*
 * Element that links a SuperImposition, passed in at construction, with a fixed collection of area
 * layers and an optional global layer.
 */
using System;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
  [Serializable]  
  public class SuperImpositionElement : TreatmentModelElement
  {
    /// <summary>
    /// Readonly and created here, so the collection always exists and is only changed through its
    /// own members.
    /// </summary>
    private readonly AreaLayerCollection _areaLayerCollection = new AreaLayerCollection();

    private readonly SuperImposition _superImposition;
    /// <summary>
    /// Null until a caller assigns GlobalLayer.
    /// </summary>
    private GlobalLayer _globalLayer;

    private Treatment _treatment;

    public SuperImpositionElement(SuperImposition superImposition)
    {
      _superImposition = superImposition;
    }

    public SuperImposition SuperImposition
    {
      get { return _superImposition; }
    }

    public GlobalLayer GlobalLayer
    {
      get { return _globalLayer; }
      set { _globalLayer = value; }
    }

    public AreaLayerCollection AreaLayerCollection
    {
      get { return _areaLayerCollection; }
    }
  }
}

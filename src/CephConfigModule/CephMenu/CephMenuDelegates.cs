/*
 * Declares the callback signatures for the ceph menu. Most return void, but
 * IluminateMeasureHandler returns a MeasureDraw, and ShowPropiertiesMenuHandler and TableHandler
 * return bool. With several subscribers, the caller receives only the last subscriber's return
 * value.
 */
using System;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu
{
    public delegate void AssociateDrawHandler(MeasureData sender);

    public delegate void BorrarCefalometriaHandler(CephData cepht);

    public delegate void CreatingDrawHandler(Sketch sketch, Draw newDraw);

    public delegate void DeleteSketchMeasureHandler(Measure sender);

    /// <summary>
    /// The VisualObjects namespace has a delegate with the same name that returns void. A file
    /// importing both namespaces must qualify which one it means.
    /// </summary>
    public delegate MeasureDraw IluminateMeasureHandler(Measure sender, bool isSelected);

    public delegate void ImportHandler(Type type);

    public delegate void MeasureDataHandler(MeasureData sender);

    public delegate void MeasureInTableHandler(Measure measure, bool isAssociatingCalculus);

    public delegate void MeasuresDataHandler(MeasureData sender);

    public delegate void MessagePopUpHandler(string mensaje);

    public delegate bool ShowPropiertiesMenuHandler(GiocondaElement element, bool isNew);

    public delegate void SketchsDataHandler(SketchsData sender);

    public delegate void SubTableDataHandler(SubTableData sender);

    public delegate void TableDataHandler(TableData sender);

    public delegate bool TableHandler(Table sender);

    public delegate void TablesDataHandler(TablesData sender);
}

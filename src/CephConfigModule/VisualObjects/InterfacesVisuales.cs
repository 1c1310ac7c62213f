/*
 * Holds shared callback signatures, the ReportType enum and the ISelectable contract with its
 * single IsSelected property.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Ink;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Commons;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    public delegate bool DeletedItemHandler(object sender, object deletedItem);
    public delegate void AssociatedPointItemDeletedHandler(object sender, NewDistinctivePoint point);
    public delegate void ShowDependentHanler(GiocondaElement element);

    /// <summary>
    /// The values are numbered 0 to 3 in declared order; ReportButton.ReportType stores one of
    /// them.
    /// </summary>
    public enum ReportType { Normal, VTO, Superposition, STO }

    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }

    
    /// <summary>
    /// This delegate returns void, unlike the CephMenu delegate of the same name, which returns a
    /// MeasureDraw.
    /// </summary>
    public delegate void IluminateMeasureHandler(Measure sender, bool isSelected);

    public delegate void IluminateReferenceLineDrawHandler(ReferenceLineDraw sender, bool isSelected);
    public delegate void OrderChangedHandler(ElementReportSortableItem sender, int newOrder);
    public delegate void SustituirParameterHanler(Measure measure, CalculatedParameter parameter);
    public delegate void SustituirPuntorHanler(NewGuideLine guideLine, BasePoint basePoint);
    
}

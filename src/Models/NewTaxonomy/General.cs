/*
 * Declares callback signatures for change notification and for syncing reports with a server, plus
 * enumerations shared by the report models. Report sync moves report content as byte arrays keyed
 * by report name. Hashes come back per name as a string dictionary. Enumeration members have no
 * explicit values, so each takes its position in declaration order, starting at zero.
 */
using System.Collections.Generic;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public delegate void VoidHandler();
    public delegate void HasChangedNearPointHandler();
    public delegate void HasChangedHandler(object sender);
    /// <summary>
    /// Receives both the new and the previous sender, so a handler can compare them.
    /// </summary>
    public delegate void HasChanged2Handler(object newSender, object oldSender);
    public delegate List<Configuration> GetLocalConfigurationsHandler();
    public delegate void DeleteReportFromServerHandler(string name);
    /// <summary>
    /// Takes a list of report names and returns each report's bytes keyed by name.
    /// </summary>
    public delegate System.Collections.Generic.Dictionary<string, byte[]> GetReportsFromServerHandler(System.Collections.Generic.List<string> names);
    public delegate System.Collections.Generic.Dictionary<string, string> GetDictionaryHashesFromServerHandler();
    /// <summary>
    /// The hash parameter is optional and defaults to null, so callers may pass only bytes, name
    /// and version. The bool result reports whether the store succeeded.
    /// </summary>
    public delegate bool SetReportFromServerHandler(byte[] bytes, string name, System.DateTime version, string hash = null);

    public enum Orientation
    {
        Horizontal,
        Vertical
    }

    public enum PenStyle
    {
        Solid,
        Point,
        Dash,
        PointDash
    }

    public enum NewImageTypeKind
    {
        Photo,
        Rx,
        MarginalAdditionals
    }

    public enum NewStructureType
    {
        Fix,
        Bezier
    }

    public enum TableParts
    {
        Cabecera,
        Pie,
        Subtabla,
        Medida
    }

    public enum TypeImpresion
    {
        Normal,
        Trasparencia
    }

    /// <summary>
    /// Values follow declaration order, so inserting or reordering a member shifts the number of
    /// every member after it wherever those numbers are stored or compared.
    /// </summary>
    public enum NewColumnType
    {
        MeasureName,
        Braqui,
        Dolico,
        Meso,
        Deviation,
        StudyValue,
        Norm,
        AsteriscosDC,
        DC,
        Dif,
        DPermanteHombre,
        DPermanteMujer,
        DMixta,
        Calculated,
        Interpretacion,
        StudyBaseValue,
        DifRetrazado,
        Precision,
        NormAndDeviation,
        NewUCLAEvaluationColumn
    }

    public enum ResultType
    {
        Proportion,
        Angle,
        Scalar,
        String,
        Bezier,
        Point,
        Line
    }

    [System.Serializable]
    public enum ParameterType
    {
        Fix,
        Point,
        Line,
        Structure,
        Calculated,
        Measure,
        MeasureScalar,
        MeasureAngle,
        FullMeasure,
        RepeaterStart,
        RepeaterEnd
    }

    public enum NewRace
    {
        Blanca,
        Negra,
        Amarilla,
        Latina,
        No_Definida
    }

    public enum NewSex
    {
        Hombre,
        Mujer,
        No_Definido
    }
}

/*
 * Stand-ins for FlexCel's FlexCel.Core enums of cell formats (border style, fill pattern,
 * alignments, theme colors), with the members CephConfigModule and ReporterModule name and the defaults.
 */
namespace FlexCel.Core
{
    public enum TFlxBorderStyle { None, Thin, Medium, Thick }

    public enum TFlxPatternStyle { None, Solid }

    public enum THFlxAlignment { general, left, center }

    public enum TVFlxAlignment { bottom, top, center }

    public enum TThemeColor { Background1 }
}

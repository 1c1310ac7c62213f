/*
 * Stand-in for FlexCel's FlexCel.Report namespace (its report engine). CephConfigModule's SketchData
 * imports the namespace and calls nothing in it; this empty class only gives the namespace a type.
 */
namespace FlexCel.Report
{
    public class FlexCelReport
    {
    }
}

/*
 * Stand-in for FlexCel's FlexCel.Core.TFlxFormat: a cell format (borders, fill, font, alignment,
 * wrapping) with only the members CephConfigModule and ReporterModule set. ExcelFile hands out
 * copies of it.
 */
namespace FlexCel.Core
{
    public class TFlxFormat
    {
        public TFlxBorders Borders = new TFlxBorders();
        public TFlxFillPattern FillPattern = new TFlxFillPattern();
        public TFlxFont Font = new TFlxFont();
        public THFlxAlignment HAlignment = THFlxAlignment.general;
        public TVFlxAlignment VAlignment = TVFlxAlignment.bottom;
        public bool WrapText;

        public TFlxFormat Clone()
        {
            var copy = (TFlxFormat)MemberwiseClone();
            copy.Borders = Borders.Clone();
            copy.FillPattern = (TFlxFillPattern)FillPattern.Clone();
            copy.Font = (TFlxFont)Font.Clone();
            return copy;
        }
    }
}

/*
 * Stand-in for FlexCel's FlexCel.Core.TExcelColor: automatic, an RGB color (from
 * System.Drawing.Color) or a theme color with a tint between -1 and 1.
 */
namespace FlexCel.Core
{
    public struct TExcelColor
    {
        public bool IsAutomatic { get; private set; }
        public bool IsTheme { get; private set; }
        public System.Drawing.Color RGB { get; private set; }
        public TThemeColor Theme { get; private set; }
        public double Tint { get; private set; }

        public static TExcelColor Automatic
        {
            get { return new TExcelColor { IsAutomatic = true }; }
        }

        public static TExcelColor FromTheme(TThemeColor theme)
        {
            return FromTheme(theme, 0);
        }

        public static TExcelColor FromTheme(TThemeColor theme, double tint)
        {
            return new TExcelColor { IsTheme = true, Theme = theme, Tint = tint };
        }

        public static implicit operator TExcelColor(System.Drawing.Color color)
        {
            return new TExcelColor { RGB = color };
        }
    }
}

/*
 * Stand-in for FlexCel's FlexCel.Core.ExcelFile (FlexCel is not served by any registry). The
 * workbook surface that ExcelFunctions (ReporterModule) and ListadoComponentesAnalisisMenu
 * (CephConfigModule) call, and nothing else. Rows, columns and sheets are 1-based; widths are in 1/256 of a
 * character and heights in 1/20 of a point, as the callers pass them. XlsFile does the work.
 */
using System.IO;

namespace FlexCel.Core
{
    public abstract class ExcelFile
    {
        /// <summary>1-based index of the sheet that SheetName, widths, cells and formats act on.</summary>
        public abstract int ActiveSheet { get; set; }

        /// <summary>Name of the active sheet.</summary>
        public abstract string SheetName { get; set; }

        /// <summary>Default column width of the active sheet, in 1/256 of a character.</summary>
        public abstract int DefaultColWidth { get; set; }

        /// <summary>Starts an empty workbook with the given number of sheets; sheet 1 is active.</summary>
        public abstract void NewFile(int sheetCount);

        /// <summary>Replaces the workbook with the one read from the stream.</summary>
        public abstract void Open(Stream stream);

        /// <summary>Adds an empty sheet after the last one.</summary>
        public abstract void AddSheet();

        public abstract void Save(string fileName);

        public abstract void Save(Stream stream);

        public abstract void SetCellValue(int row, int col, object value);

        public abstract void SetColWidth(int col, int width);

        public abstract void SetRowHeight(int row, int height);

        public abstract void SetAutoRowHeight(int row, bool autoHeight);

        public abstract void MergeCells(int firstRow, int firstCol, int lastRow, int lastCol);

        public abstract void SelectCell(int row, int col, bool scrollWindow);

        /// <summary>A copy of the format the cell shows, to be changed and registered with AddFormat.</summary>
        public abstract TFlxFormat GetCellVisibleFormatDef(int row, int col);

        /// <summary>Registers a format and returns its index for SetCellFormat.</summary>
        public abstract int AddFormat(TFlxFormat format);

        public abstract void SetCellFormat(int row, int col, int formatIndex);
    }
}

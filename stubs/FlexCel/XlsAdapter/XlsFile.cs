/*
 * Stand-in for FlexCel's FlexCel.XlsAdapter.XlsFile (FlexCel is not served by any registry). It
 * hands the work on to ClosedXML: the workbook, sheets, cells, widths, heights, merges and cell
 * formats are ClosedXML's, and Save writes an Open XML workbook (.xlsx content) whatever the
 * file name ends with, since ClosedXML writes no other format. Formats registered with
 * AddFormat are kept in a list, and each cell remembers the one it was given, so that
 * GetCellVisibleFormatDef returns it for the next change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ClosedXML.Excel;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    public class XlsFile : ExcelFile
    {
        private readonly bool allowOverwritingFiles;
        private XLWorkbook workbook;
        private int activeSheet = 1;
        private readonly List<TFlxFormat> formats = new List<TFlxFormat>();
        private readonly Dictionary<Tuple<IXLWorksheet, int, int>, int> cellFormats = new Dictionary<Tuple<IXLWorksheet, int, int>, int>();

        public XlsFile(bool allowOverwritingFiles)
        {
            this.allowOverwritingFiles = allowOverwritingFiles;
        }

        private IXLWorksheet Sheet
        {
            get
            {
                if (workbook == null)
                {
                    throw new InvalidOperationException("No workbook: call NewFile or Open first.");
                }
                return workbook.Worksheet(activeSheet);
            }
        }

        public override int ActiveSheet
        {
            get { return activeSheet; }
            set
            {
                if (workbook == null || value < 1 || value > workbook.Worksheets.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), value, "No such sheet.");
                }
                activeSheet = value;
            }
        }

        /// <summary>
        /// Excel refuses sheet names over 31 characters or holding : \ / ? * [ ], so such
        /// characters become '_' and the name is cut to 31.
        /// </summary>
        public override string SheetName
        {
            get { return Sheet.Name; }
            set
            {
                string name = System.Text.RegularExpressions.Regex.Replace(value, @"[:\\/?*\[\]]", "_");
                Sheet.Name = name.Length > 31 ? name.Substring(0, 31) : name;
            }
        }

        public override int DefaultColWidth
        {
            get { return (int)(Sheet.ColumnWidth * 256); }
            set { Sheet.ColumnWidth = value / 256.0; }
        }

        public override void NewFile(int sheetCount)
        {
            Reset(new XLWorkbook());
            for (int i = 1; i <= sheetCount; i++)
            {
                workbook.Worksheets.Add("Sheet" + i);
            }
        }

        public override void Open(Stream stream)
        {
            Reset(new XLWorkbook(stream));
        }

        private void Reset(XLWorkbook newWorkbook)
        {
            workbook?.Dispose();
            workbook = newWorkbook;
            activeSheet = 1;
            formats.Clear();
            cellFormats.Clear();
        }

        public override void AddSheet()
        {
            int n = workbook.Worksheets.Count + 1;
            while (workbook.Worksheets.Contains("Sheet" + n))
            {
                n++;
            }
            workbook.Worksheets.Add("Sheet" + n);
        }

        public override void Save(string fileName)
        {
            if (!allowOverwritingFiles && File.Exists(fileName))
            {
                throw new IOException("File " + fileName + " already exists.");
            }
            using (var file = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
            {
                Save(file);
            }
        }

        public override void Save(Stream stream)
        {
            // The active sheet is the one Excel shows when the file opens.
            foreach (var ws in workbook.Worksheets)
            {
                ws.TabSelected = ws.Position == activeSheet;
            }
            Sheet.SetTabActive();
            workbook.SaveAs(stream);
        }

        public override void SetCellValue(int row, int col, object value)
        {
            var cell = Sheet.Cell(row, col);
            switch (value)
            {
                case null:
                    cell.Value = Blank.Value;
                    break;
                case string s:
                    cell.Value = s;
                    break;
                case bool b:
                    cell.Value = b;
                    break;
                case DateTime d:
                    cell.Value = d;
                    break;
                case IConvertible n when !(n is char):
                    cell.Value = Convert.ToDouble(n);
                    break;
                default:
                    cell.Value = value.ToString();
                    break;
            }
        }

        public override void SetColWidth(int col, int width)
        {
            Sheet.Column(col).Width = width / 256.0;
        }

        public override void SetRowHeight(int row, int height)
        {
            Sheet.Row(row).Height = height / 20.0;
        }

        public override void SetAutoRowHeight(int row, bool autoHeight)
        {
            var r = Sheet.Row(row);
            if (autoHeight)
            {
                r.ClearHeight();
            }
            else
            {
                // Setting the height marks it as custom, so the row keeps it.
                r.Height = r.Height;
            }
        }

        public override void MergeCells(int firstRow, int firstCol, int lastRow, int lastCol)
        {
            Sheet.Range(firstRow, firstCol, lastRow, lastCol).Merge();
        }

        /// <summary>
        /// The scrollWindow argument is ignored in this stub; in FlexCel, passing true also scrolls
        /// the window so that the selected cell is in view.
        /// </summary>
        public override void SelectCell(int row, int col, bool scrollWindow)
        {
            var ws = Sheet;
            ws.SelectedRanges.RemoveAll();
            ws.SelectedRanges.Add(ws.Range(row, col, row, col));
            ws.Cell(row, col).SetActive();
        }

        /// <summary>
        /// Only formats given through SetCellFormat since the last NewFile or Open are known here.
        /// Any other cell gives a default TFlxFormat, and that includes every cell of an opened
        /// workbook. FlexCel instead reads the format the cell actually shows.
        /// </summary>
        public override TFlxFormat GetCellVisibleFormatDef(int row, int col)
        {
            int index;
            if (cellFormats.TryGetValue(Tuple.Create(Sheet, row, col), out index))
            {
                return formats[index].Clone();
            }
            return new TFlxFormat();
        }

        /// <summary>
        /// Each call appends a copy and returns a new index, even when the format equals one
        /// already added; FlexCel returns the index of the existing equal format instead.
        /// </summary>
        public override int AddFormat(TFlxFormat format)
        {
            formats.Add(format.Clone());
            return formats.Count - 1;
        }

        public override void SetCellFormat(int row, int col, int formatIndex)
        {
            TFlxFormat f = formats[formatIndex];
            cellFormats[Tuple.Create(Sheet, row, col)] = formatIndex;
            IXLStyle style = Sheet.Cell(row, col).Style;

            SetBorder(f.Borders.Left, s => style.Border.LeftBorder = s, c => style.Border.LeftBorderColor = c);
            SetBorder(f.Borders.Right, s => style.Border.RightBorder = s, c => style.Border.RightBorderColor = c);
            SetBorder(f.Borders.Top, s => style.Border.TopBorder = s, c => style.Border.TopBorderColor = c);
            SetBorder(f.Borders.Bottom, s => style.Border.BottomBorder = s, c => style.Border.BottomBorderColor = c);

            if (f.FillPattern.Pattern == TFlxPatternStyle.Solid)
            {
                // ClosedXML names the color a solid fill shows its background color.
                style.Fill.PatternType = XLFillPatternValues.Solid;
                style.Fill.BackgroundColor = ToXLColor(f.FillPattern.FgColor);
            }
            else
            {
                style.Fill.PatternType = XLFillPatternValues.None;
            }

            style.Font.FontColor = ToXLColor(f.Font.Color);
            style.Font.FontSize = f.Font.Size20 / 20.0;
            style.Alignment.Horizontal = f.HAlignment == THFlxAlignment.left ? XLAlignmentHorizontalValues.Left
                : f.HAlignment == THFlxAlignment.center ? XLAlignmentHorizontalValues.Center : XLAlignmentHorizontalValues.General;
            style.Alignment.Vertical = f.VAlignment == TVFlxAlignment.top ? XLAlignmentVerticalValues.Top
                : f.VAlignment == TVFlxAlignment.center ? XLAlignmentVerticalValues.Center : XLAlignmentVerticalValues.Bottom;
            style.Alignment.WrapText = f.WrapText;
        }

        private static void SetBorder(TFlxOneBorder border, Action<XLBorderStyleValues> setStyle, Action<XLColor> setColor)
        {
            setStyle(border.Style == TFlxBorderStyle.Thin ? XLBorderStyleValues.Thin
                : border.Style == TFlxBorderStyle.Medium ? XLBorderStyleValues.Medium
                : border.Style == TFlxBorderStyle.Thick ? XLBorderStyleValues.Thick : XLBorderStyleValues.None);
            setColor(ToXLColor(border.Color));
        }

        private static XLColor ToXLColor(TExcelColor color)
        {
            if (color.IsAutomatic)
            {
                return XLColor.NoColor;
            }
            if (color.IsTheme)
            {
                return XLColor.FromTheme((XLThemeColor)Enum.Parse(typeof(XLThemeColor), color.Theme.ToString()), color.Tint);
            }
            return XLColor.FromArgb(color.RGB.ToArgb());
        }
    }
}

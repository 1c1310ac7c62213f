// Tests of the analysis components' Excel export (part 011's ListadoComponentesAnalisisMenu) as far
// as it loads under Mono: the workbook is opened from the empty template, written and saved to a
// file through the FlexCel stand-in, the way CreateAndSaveFile does.
using System.IO;
using ClosedXML.Excel;
using FlexCel.XlsAdapter;
using Xunit;
using Zenvidor.Panacea.Gioconda.CephConfigModule.Resources;

namespace Gioconda.Tests
{
    public class ExcelExportTests
    {
        [Fact]
        public void WorkbookOpenedFromTheTemplateIsSavedToAFile()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xls");
            try
            {
                var xls = new XlsFile(true);
                xls.Open(new MemoryStream(Excels.MelrofenEmptyWorkbook2007));
                xls.AddSheet();
                xls.SetCellValue(1, 1, "Medida");
                xls.ActiveSheet = 1;
                xls.Save(path);

                using (var file = File.OpenRead(path))
                using (var saved = new XLWorkbook(file))
                {
                    Assert.Equal(2, saved.Worksheets.Count);
                    Assert.Equal("Medida", saved.Worksheet(1).Cell(1, 1).GetString());
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}

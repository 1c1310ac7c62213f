/*
 * The workbook templates the Excel exports start from. MelrofenEmptyWorkbook2007 is an empty
 * .xlsx workbook with one sheet, built with ClosedXML, which ListadoComponentesAnalisisMenu opens
 * before it writes the components of an analysis.
 */
using System.IO;
using ClosedXML.Excel;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.Resources
{
    public static class Excels
    {
        public static byte[] MelrofenEmptyWorkbook2007
        {
            get
            {
                using (var workbook = new XLWorkbook())
                using (var stream = new MemoryStream())
                {
                    workbook.AddWorksheet("Hoja1");
                    workbook.SaveAs(stream);
                    return stream.ToArray();
                }
            }
        }
    }
}

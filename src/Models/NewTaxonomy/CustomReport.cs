/*
 * Holds a report together with its serialized bytes and a hash string.
 */
namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class CustomReport
    {
        public string HASH;
        public Report Report;
        public byte[] ReportBytes;
    }
}

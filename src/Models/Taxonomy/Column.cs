/*
 * Column definition for a chart: header texts, type, script, width, alignment and whether it is
 * extended. Clone copies every field including Id, so a copied chart refers to the same column
 * identity. CloneNewGuid copies the same fields but not Id, which stays at the value the
 * constructor set.
 */
using System;
using System.Windows;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class Column : GiocondaModelElement
    {
        /// <summary>
        /// Header, SubHeader and Script start empty rather than null, alignment is Left, and Width
        /// is 0.
        /// </summary>
        public Column()
        {
            this.Id = Guid.NewGuid();
            Header = "";
            SubHeader = "";
            Script = "";
            TextAlignment = TextAlignment.Left;
            IsExtended = false;
        }
        public string Header { get; set; }
        public string SubHeader { get; set; }

        public ColumnType ColumnType { get; set; }

        public string Script { get; set; }

        public int Width { get; set; }

        public bool IsExtended { get; set; }

        public TextAlignment TextAlignment { get; set; }

        public Column CloneNewGuid()
        {
            var column = new Column
                             {
                                 AnalysisType = this.AnalysisType,
                                 ColumnType = this.ColumnType,
                                 Description = Description,
                                 Header = Header,
                                 Image = Image,
                                 Name = Name,
                                 Script = Script,
                                 SubHeader = SubHeader,
                                 Width = Width,
                                 TextAlignment = TextAlignment,
                                 IsExtended = IsExtended
                             };
            return column;
        }

        internal Column Clone()
        {
            var column = new Column
            {
                Id = Id,
                AnalysisType = this.AnalysisType,
                ColumnType = this.ColumnType,
                Description = Description,
                Header = Header,
                Image = Image,
                Name = Name,
                Script = Script,
                SubHeader = SubHeader,
                Width = Width,
                TextAlignment = TextAlignment,
                IsExtended = IsExtended
            };
            return column;
        }
    }
}

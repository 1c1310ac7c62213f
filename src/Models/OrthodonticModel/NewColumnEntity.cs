namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    using System.Diagnostics.CodeAnalysis;

    using Zenvidor.Panacea.Gioconda.Models.Taxonomy;

    /// <summary>
    /// The new column entity.
    /// </summary>
    public class NewColumnEntity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NewColumnEntity"/> class.
        /// </summary>
        /// <param name="column">
        /// The column.
        /// </param>
        public NewColumnEntity(Column column)
        {
            this.BoundTaxonomyColumn = column;
        }

        /// <summary>
        /// Gets the bound taxonomy column.
        /// </summary>
        public Column BoundTaxonomyColumn { get; private set; }

        /// <summary>
        /// Gets the width.
        /// </summary>
        public int Width
        {
            get
            {
                return this.BoundTaxonomyColumn.Width;
            }
        }

        /// <summary>
        /// Gets the header.
        /// </summary>
        public string Header
        {
            get
            {
                return this.BoundTaxonomyColumn.Header;
            }
        }

        /// <summary>
        /// Gets the sub header.
        /// </summary>
        public string SubHeader
        {
            get
            {
                return this.BoundTaxonomyColumn.SubHeader;
            }
        }

        /// <summary>
        /// Gets the column type.
        /// </summary>
        public ColumnType ColumnType
        {
            get
            {
                return this.BoundTaxonomyColumn.ColumnType;
            }
        }
    }
}

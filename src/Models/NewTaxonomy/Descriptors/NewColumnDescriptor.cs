/*
 * Serializable snapshot of a table column, with conversions in both directions: type, header and
 * sub-header, script text, alignment, width and the IsExtended flag. Unlike the element
 * descriptors it has no Guid, does not derive from GiocondaElementDescriptor and is never added to
 * FullElements. Every call therefore builds a new descriptor or a new NewColumn, and equal columns
 * are never shared.
 */
namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors {
    using System;
    using System.Runtime.Serialization;
    using System.Windows;

    #region SourceFile Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Client\Descriptors\NewColumnDescriptor.cs

    [Serializable]
    [DataContract(
        Name = "NewColumnDescriptor",
        Namespace = Constants.Namespace)]
    public sealed class NewColumnDescriptor {
        #region Serialized Fields

        [DataMember(Name = "ColumnType")]
        private readonly NewColumnType _columnType;

        [DataMember(Name = "Header")]
        private readonly string _header;

        [DataMember(Name = "IsExtended")]
        private readonly bool _isExtended;

        /// <summary>
        /// Kept as a plain string; nothing here parses or runs it.
        /// </summary>
        [DataMember(Name = "Script")]
        private readonly string _script;

        [DataMember(Name = "SubHeader")]
        private readonly string _subHeader;

        /// <summary>
        /// Stored as the WPF TextAlignment value and copied back unchanged.
        /// </summary>
        [DataMember(Name = "TextAlignment")]
        private readonly TextAlignment _textAlignment;

        /// <summary>
        /// Copied as given; neither direction checks its range.
        /// </summary>
        [DataMember(Name = "Width")]
        private readonly int _width;

        #endregion

        #region Serialized properties

        public NewColumnType ColumnType {
            get { return (this._columnType); }
        }

        public string Header {
            get { return (this._header); }
        }

        public bool IsExtended {
            get { return (this._isExtended); }
        }

        public string Script {
            get { return (this._script); }
        }

        public string SubHeader {
            get { return (this._subHeader); }
        }

        public TextAlignment TextAlignment {
            get { return (this._textAlignment); }
        }

        public int Width {
            get { return (this._width); }
        }

        #endregion

        #region Constructors

        public NewColumnDescriptor(NewColumnType columnType, string header, bool isExtended, string script, string subHeader, TextAlignment textAlignment, int width) {
            this._columnType = columnType;
            this._header = header;
            this._isExtended = isExtended;
            this._script = script;
            this._subHeader = subHeader;
            this._textAlignment = textAlignment;
            this._width = width;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Always constructs a new descriptor, so calling it twice on one column gives two distinct
        /// descriptors with equal values.
        /// </summary>
        public static NewColumnDescriptor DescriptorFromObject(NewColumn objeto) {
            var columnType = objeto.ColumnType;
            var header = objeto.Header;
            var isExtended = objeto.IsExtended;
            var script = objeto.Script;
            var subHeader = objeto.SubHeader;
            var textAlignment = objeto.TextAlignment;
            var width = objeto.Width;
            var result = new NewColumnDescriptor(columnType, header, isExtended, script, subHeader, textAlignment, width);

            return result;
        }

        /// <summary>
        /// Returns a fresh NewColumn every time, filled field by field from the descriptor.
        /// </summary>
        public static NewColumn ObjectFromDescriptor(NewColumnDescriptor descriptor) {
            var result = new NewColumn();
            FillObjectFromDescriptor(descriptor, result);

            return result;
        }

        /// <summary>
        /// Private in a sealed class, so nothing else chains into it. It copies all seven fields,
        /// the same set that DescriptorFromObject reads.
        /// </summary>
        private static void FillObjectFromDescriptor(NewColumnDescriptor descriptor, NewColumn objeto) {
            objeto.ColumnType = descriptor.ColumnType;
            objeto.Header = descriptor.Header;
            objeto.IsExtended = descriptor.IsExtended;
            objeto.Script = descriptor.Script;
            objeto.SubHeader = descriptor.SubHeader;
            objeto.TextAlignment = descriptor.TextAlignment;
            objeto.Width = descriptor.Width;
        }

        #endregion
    }

    #endregion
}

/*
 * Describes one report table column: header and subheader text, width, alignment, an extended flag
 * and a script that computes the cell value. Choosing a ColumnType fills these with preset values
 * for standard columns such as the deviation or the norm. Changes to the header, subheader, width,
 * alignment and extended flag raise HasChanged with the column and an old sender, while Script
 * changes raise nothing. Clone copies the settings into a fresh column without listeners or the
 * OldColumn link.
 */
using System;
using System.Windows;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    [Serializable()]
    public class NewColumn : ICloneable
    {
        private NewColumnType _columnType;
        //Texto de la columna
        private string _header;
        //Columna pode ser extendida
        private bool _isExtended;
        //Texto de la subColumna
        private string _subHeader;
        //Alineación de la columna
        private TextAlignment _textAlignment;
        //Ancho de la columna
        private int _width;
        /// <summary>
        /// This reference is passed as the old sender by the Header, SubHeader and Width setters,
        /// and it is only ever assigned from outside.
        /// </summary>
        private NewColumn _oldColum;

        /// <summary>
        /// This runs before any listener can subscribe, so the notifications raised here reach no
        /// one. Width starts at 0, and ColumnType holds the enum default without its setter having
        /// run.
        /// </summary>
        public NewColumn()
        {
            Header = "";
            SubHeader = "";
            Script = "";
            TextAlignment = TextAlignment.Left;
            IsExtended = false;
        }

        public event HasChanged2Handler HasChanged;

        /// <summary>
        /// Listeners receive the column as the new sender and, depending on the property, either
        /// OldColumn or the column itself as the old sender.
        /// </summary>
        protected void OnHasChangedHandlerEvent(object newSender, object oldSender)
        {
            if (HasChanged != null)
            {
                HasChanged(newSender, oldSender);
            }
        }

        public string Header
        {
            get { return _header; }
            set
            {
                // Only a real change raises the event, so assigning the same text twice raises it
                // once.
                if (_header != value)
                {
                    var oldSender = OldColumn;
                    _header = value;
                    OnHasChangedHandlerEvent(this, oldSender);
                }
            }
        }

        public NewColumn OldColumn
        {
            get { return _oldColum; }
            set { _oldColum = value; }
        }

        public string SubHeader
        {
            get { return _subHeader; }
            set
            {
                if (_subHeader != value)
                {
                    var oldSender = OldColumn;
                    _subHeader = value;
                    OnHasChangedHandlerEvent(this, oldSender);
                }
            }
        }

        public NewColumnType ColumnType
        {
            get { return _columnType; }
            // Each preset overwrites the header, subheader, script and alignment, discarding
            // earlier edits, and types not listed keep their current values. IsExtended is only
            // ever set to true here, so it stays true when a column's type is changed away from
            // DPermanteMujer.
            set
            {
                _columnType = value;
                switch (_columnType)
                {
                    case NewColumnType.AsteriscosDC:
                        {
                            Header = "D.C (*)";
                            SubHeader = "";
                            // The value is first turned into a deviation count and then into a
                            // number of asterisks; for example, value 85, norm 82 and deviation 3
                            // give DC = 1.
                            Script = "DC=(Valor-Norma)/DS\nResultado=NumeroDeAstericos(DC)";
                            TextAlignment = TextAlignment.Left;
                            break;
                        }
                    case NewColumnType.DC:
                        {
                            Header = "D.C";
                            SubHeader = "";
                            // For example, value 85, norm 82 and deviation 3 give 1, and a
                            // negative result means the value lies below the norm.
                            Script = "Resultado=(Valor-Norma)/DS";
                            TextAlignment = TextAlignment.Right;
                            break;
                        }
                    case NewColumnType.Dif:
                        {
                            Header = "Dif";
                            SubHeader = "";
                            // The plain difference from the norm: value 85 with norm 82 gives 3.
                            Script = "Resultado=(Valor-Norma)";
                            TextAlignment = TextAlignment.Right;

                            break;
                        }
                    case NewColumnType.DMixta:
                        {
                            Header = "D. Mixta";
                            SubHeader = "M.   Y    V.";
                            TextAlignment = TextAlignment.Center;
                            Script = "Resultado=DMixta";

                            break;
                        }
                    case NewColumnType.DPermanteMujer:
                        {
                            // The female column carries the header and is marked extended, while
                            // the male preset leaves the header empty and sets only its subheader.
                            Header = "   D. Permanente";
                            SubHeader = "Mujer";
                            IsExtended = true;
                            Script = "Resultado=DPermaneteFeMale";
                            TextAlignment = TextAlignment.Center;
                            break;
                        }
                    case NewColumnType.DPermanteHombre:
                        {
                            Header = "";
                            SubHeader = "Varón";
                            Script = "Resultado=DPermaneteMale";
                            TextAlignment = TextAlignment.Center;
                            break;
                        }
                    // The Braqui, Meso and Dólico presets clear the script.
                    case NewColumnType.Braqui:
                        {
                            Header = "Braqui";
                            TextAlignment = TextAlignment.Center;
                            SubHeader = "";
                            Script = "";
                            break;
                        }
                    case NewColumnType.Meso:
                        {
                            Header = "Meso";
                            TextAlignment = TextAlignment.Center;
                            SubHeader = "";
                            Script = "";
                            break;
                        }
                    case NewColumnType.Dolico:
                        {
                            Header = "Dólico";
                            TextAlignment = TextAlignment.Center;
                            SubHeader = "";
                            Script = "";
                            break;
                        }
                    // The value, norm, mean, deviation, measure name and interpretation presets
                    // also carry no script.
                    case NewColumnType.StudyValue:
                        {
                            Header = "Valor";
                            TextAlignment = TextAlignment.Right;
                            SubHeader = "";
                            Script = "";
                            break;
                        }
                    case NewColumnType.Norm:
                        {
                            Header = "Norma";
                            TextAlignment = TextAlignment.Right;
                            SubHeader = "";
                            Script = "";
                            break;
                        }
                    case NewColumnType.NormAndDeviation:
                        {
                            Header = "Media";
                            TextAlignment = TextAlignment.Center;
                            SubHeader = "";
                            Script = "";
                            break;
                        }
                    case NewColumnType.Deviation:
                        {
                            Header = "D.S";
                            TextAlignment = TextAlignment.Right;
                            SubHeader = "";
                            Script = "";
                            break;
                        }
                    case NewColumnType.MeasureName:
                        {
                            Header = "Medida";
                            TextAlignment = TextAlignment.Left;
                            SubHeader = "";
                            Script = "";
                            break;
                        }
                    case NewColumnType.Interpretacion:
                        {
                            Header = "Interpretación";
                            TextAlignment = TextAlignment.Left;
                            SubHeader = "";
                            Script = "";
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Changing the script raises no event, unlike the other settings.
        /// </summary>
        public string Script { get; set; }

        public int Width
        {
            get { return _width; }
            set
            {
                // This uses the same change check as the text setters, and 0 is the initial width.
                if (_width != value)
                {
                    var oldSender = OldColumn;
                    _width = value;
                    OnHasChangedHandlerEvent(this, oldSender);
                }
            }
        }

        /// <summary>
        /// IsExtended and TextAlignment pass the column itself as the old sender instead of
        /// OldColumn.
        /// </summary>
        public bool IsExtended
        {
            get { return _isExtended; }
            set
            {
                if (_isExtended != value)
                {
                    var oldSender = this;
                    _isExtended = value;
                    OnHasChangedHandlerEvent(this, oldSender);
                }
            }
        }

        public TextAlignment TextAlignment
        {
            get { return _textAlignment; }
            set
            {
                if (_textAlignment != value)
                {
                    var oldSender = this;
                    _textAlignment = value;
                    OnHasChangedHandlerEvent(this, oldSender);
                }
            }
        }

        /// <summary>
        /// ColumnType is applied first, and the assignments that follow then put this column's own
        /// header, script, width, alignment and extended flag back over the preset, so edited texts
        /// survive. OldColumn and the HasChanged listeners are not copied.
        /// </summary>
        public object Clone()
        {
            var localNewColumn = new NewColumn();
            localNewColumn.ColumnType = ColumnType;
            localNewColumn.Header = Header;
            localNewColumn.Script = Script;
            localNewColumn.SubHeader = SubHeader;
            localNewColumn.Width = Width;
            localNewColumn.TextAlignment = TextAlignment;
            localNewColumn.IsExtended = IsExtended;
            return localNewColumn;
        }
    }
}

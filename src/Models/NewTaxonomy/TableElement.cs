/*
 * Places a table on a page and manages the columns it prints with, taken either from a preset
 * analysis style or from a custom list. Setting Table binds Name two-way to the table and forwards
 * the table's change events. Changes to the style settings, the style flag or any column also
 * surface as this element's HasChanged. ColumnDefault decides where NewColumns comes from: preset
 * styles rebuild their columns on every read, while None and Undefined serve the stored list that
 * AddColumn, RemoveColumn and column edits work on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class TableElement : Element
    {
        /// <summary>
        /// Undefined (-1) is the starting value and, like None, means the stored custom list is
        /// used. The other values name preset layouts built by GetDefaultNewColumns.
        /// </summary>
        public enum DefaultColumnStyle
        {
            Undefined = -1,
            None = 0,
            Ricketts,
            Jaraback,
            Steiner,
            McNamara
        }

        protected static BitmapSource _icon;

        /// <summary>
        /// Starts as Undefined, so a new element uses its own column list, which starts empty.
        /// </summary>
        private DefaultColumnStyle _columnDefault = DefaultColumnStyle.Undefined;
        private List<NewColumn> _newColumns = new List<NewColumn>();
        private bool _isStyleDefault;
        private TableStyleSettings _styleTable;
        private Table _table;

        public TableElement() { }

        /// <summary>
        /// The style settings field is assigned directly rather than through StyleTable, so
        /// construction raises no change event. The parameterless constructor leaves it null and
        /// IsStyleDefault false.
        /// </summary>
        public TableElement(Table table)
        {
            Table = table;
            _isStyleDefault = true;
            _styleTable = new TableStyleSettings();
            _styleTable.SetDefaults();
            _styleTable.HasChanged += _styleTable_HasChanged;
        }


        public Table Table
        {
            get
            {
                return _table;
            }
            set
            {
                if (_table != null)
                    _table.HasChanged -= Table_HasChanged;
                _table = value;

                // Same two-way name link as for sketch elements. Table changes are then relayed as
                // changes of this element.
                Binding binding = new Binding();
                binding.Path = new PropertyPath(GiocondaElement.NameProperty);
                binding.Source = _table;
                binding.Mode = BindingMode.TwoWay;
                BindingOperations.SetBinding(this, GiocondaElement.NameProperty, binding);

                Table.HasChanged += Table_HasChanged;
            }
        }

        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public List<NewColumn> NewColumns
        {
            // Under a preset style, each read builds new column objects from GetDefaultNewColumns
            // and stores them in _newColumns in place of the previous list. Two reads therefore
            // return two different lists.
            get
            {
                if (ColumnDefault == DefaultColumnStyle.None || ColumnDefault == DefaultColumnStyle.Undefined)
                {
                    return _newColumns;
                }
                else
                {
                    _newColumns = GetDefaultNewColumns(ColumnDefault);
                    return _newColumns;
                }
            }
        }

        public DefaultColumnStyle ColumnDefault
        {
            get { return _columnDefault; }
            set
            {
                // Switching to None from any other style copies the columns as they stand under
                // the old style, before the field changes, and they become the editable custom
                // list. For example, going from Steiner to None keeps the five Steiner columns.
                // Setting None again skips the copy, and the change event fires on every set, even
                // when the value is unchanged.
                if (value == DefaultColumnStyle.None && _columnDefault != value)
                {
                    _newColumns = NewColumns.ToList();
                }
                _columnDefault = value;
                OnHasChangedHandlerEvent(this);
            }
        }

        public bool IsStyleDefault
        {
            get { return _isStyleDefault; }
            set
            {
                if (_isStyleDefault != value)
                {
                    _isStyleDefault = value;
                    OnHasChangedHandlerEvent(this);
                }
            }
        }

        public TableStyleSettings StyleTable
        {
            get { return _styleTable; }
            set
            {
                // The comparison is by reference. On a real change the handler moves from the old
                // settings to the new ones, so only the current settings raise changes here. A
                // null value is allowed.
                if (_styleTable != value)
                {
                    if (_styleTable != null)
                        _styleTable.HasChanged -= _styleTable_HasChanged;
                    _styleTable = value;
                    if (_styleTable != null)
                        _styleTable.HasChanged += _styleTable_HasChanged;
                    OnHasChangedHandlerEvent(this);
                }
            }
        }

        public override BitmapSource Icon
        {
            get { return _icon ?? (_icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoTablas.png", UriKind.RelativeOrAbsolute))); }
        }

        /// <summary>
        /// Builds new columns for a preset, each with its own width and column type and each wired
        /// to nuevaColumna_HasChanged. None and Undefined match no case and yield an empty list.
        /// The first column always holds the measure name, with its header upper-cased.
        /// </summary>
        private List<NewColumn> GetDefaultNewColumns(DefaultColumnStyle style)
        {
            List<NewColumn> nuevasColumnas = new List<NewColumn>();

            switch (style)
            {
                case DefaultColumnStyle.Ricketts:
                    {
                        // Ricketts uses six columns: MeasureName, StudyValue, Norm, Deviation, DC
                        // and AsteriscosDC, with widths 70+20+20+20+18+18 = 166.
                        NewColumn nuevaColumna = new NewColumn() { Width = 70, ColumnType = NewColumnType.MeasureName };
                        nuevaColumna.Header = nuevaColumna.Header.ToUpper();
                        nuevaColumna.HasChanged += nuevaColumna_HasChanged;
                        nuevasColumnas.Add(nuevaColumna);

                        NewColumn nuevaColumna2 = new NewColumn() { Width = 20, ColumnType = NewColumnType.StudyValue };
                        nuevaColumna2.HasChanged += nuevaColumna_HasChanged;
                        nuevasColumnas.Add(nuevaColumna2);

                        NewColumn nuevaColumna3 = new NewColumn() { Width = 20, ColumnType = NewColumnType.Norm };
                        nuevaColumna3.HasChanged += nuevaColumna_HasChanged;
                        nuevasColumnas.Add(nuevaColumna3);

                        NewColumn nuevaColumna4 = new NewColumn() { Width = 20, ColumnType = NewColumnType.Deviation };
                        nuevaColumna4.HasChanged += nuevaColumna_HasChanged;
                        nuevasColumnas.Add(nuevaColumna4);

                        NewColumn nuevaColumna5 = new NewColumn() { Width = 18, ColumnType = NewColumnType.DC };
                        nuevaColumna5.HasChanged += nuevaColumna_HasChanged;
                        nuevasColumnas.Add(nuevaColumna5);

                        NewColumn nuevaColumna6 = new NewColumn() { Width = 18, ColumnType = NewColumnType.AsteriscosDC };
                        nuevaColumna.TextAlignment = TextAlignment.Left;
                        nuevaColumna6.HasChanged += nuevaColumna_HasChanged;
                        nuevasColumnas.Add(nuevaColumna6);

                        break;
                    }
                case DefaultColumnStyle.Jaraback:
                    {
                        // Jaraback keeps only the first four Ricketts columns, 70+20+20+20 = 130
                        // wide.
                        NewColumn nuevaColumna = new NewColumn() { Width = 70, ColumnType = NewColumnType.MeasureName };
                        nuevaColumna.Header = nuevaColumna.Header.ToUpper();
                        nuevaColumna.HasChanged += nuevaColumna_HasChanged;
                        nuevasColumnas.Add(nuevaColumna);

                        NewColumn nuevaColumna2 = new NewColumn() { Width = 20, ColumnType = NewColumnType.StudyValue };
                        nuevaColumna2.HasChanged += nuevaColumna_HasChanged;
                        nuevasColumnas.Add(nuevaColumna2);

                        NewColumn nuevaColumna3 = new NewColumn() { Width = 20, ColumnType = NewColumnType.Norm };
                        nuevaColumna3.HasChanged += nuevaColumna_HasChanged;
                        nuevasColumnas.Add(nuevaColumna3);

                        NewColumn nuevaColumna4 = new NewColumn() { Width = 20, ColumnType = NewColumnType.Deviation };
                        nuevaColumna4.HasChanged += nuevaColumna_HasChanged;
                        nuevasColumnas.Add(nuevaColumna4);

                        break;
                    }
                case DefaultColumnStyle.McNamara:
                    {
                        // McNamara swaps Norm and Deviation for DMixta, DPermanteMujer and
                        // DPermanteHombre, giving 70+20+20+20+20 = 150.
                        NewColumn nuevaColumna = new NewColumn() { Width = 70, ColumnType = NewColumnType.MeasureName };
                        nuevaColumna.Header = nuevaColumna.Header.ToUpper();
                        nuevaColumna.HasChanged += nuevaColumna_HasChanged;
                        nuevasColumnas.Add(nuevaColumna);

                        NewColumn nuevaColumna2 = new NewColumn() { Width = 20, ColumnType = NewColumnType.StudyValue };
                        nuevaColumna2.HasChanged += nuevaColumna_HasChanged;
                        nuevasColumnas.Add(nuevaColumna2);

                        NewColumn nuevaColumna3 = new NewColumn() { Width = 20, ColumnType = NewColumnType.DMixta };
                        nuevaColumna3.HasChanged += nuevaColumna_HasChanged;
                        nuevasColumnas.Add(nuevaColumna3);

                        NewColumn nuevaColumna4 = new NewColumn() { Width = 20, ColumnType = NewColumnType.DPermanteMujer };
                        nuevaColumna4.HasChanged += nuevaColumna_HasChanged;
                        nuevasColumnas.Add(nuevaColumna4);

                        NewColumn nuevaColumna5 = new NewColumn() { Width = 20, ColumnType = NewColumnType.DPermanteHombre };
                        nuevaColumna5.HasChanged += nuevaColumna_HasChanged;
                        nuevasColumnas.Add(nuevaColumna5);

                        break;
                    }
                case DefaultColumnStyle.Steiner:
                    {
                        // Steiner is the Ricketts set up to Deviation plus a Dif column, also 150
                        // wide.
                        NewColumn nuevaColumna = new NewColumn() { Width = 70, ColumnType = NewColumnType.MeasureName };
                        nuevaColumna.Header = nuevaColumna.Header.ToUpper();
                        nuevaColumna.HasChanged += nuevaColumna_HasChanged;
                        nuevasColumnas.Add(nuevaColumna);

                        NewColumn nuevaColumna2 = new NewColumn() { Width = 20, ColumnType = NewColumnType.StudyValue };
                        nuevaColumna2.HasChanged += nuevaColumna_HasChanged;
                        nuevasColumnas.Add(nuevaColumna2);

                        NewColumn nuevaColumna3 = new NewColumn() { Width = 20, ColumnType = NewColumnType.Norm };
                        nuevaColumna3.HasChanged += nuevaColumna_HasChanged;
                        nuevasColumnas.Add(nuevaColumna3);

                        NewColumn nuevaColumna4 = new NewColumn() { Width = 20, ColumnType = NewColumnType.Deviation };
                        nuevaColumna4.HasChanged += nuevaColumna_HasChanged;
                        nuevasColumnas.Add(nuevaColumna4);

                        NewColumn nuevaColumna5 = new NewColumn() { Width = 20, ColumnType = NewColumnType.Dif };
                        nuevaColumna5.HasChanged += nuevaColumna_HasChanged;
                        nuevasColumnas.Add(nuevaColumna5);

                        break;
                    }
            }

            return nuevasColumnas;
        }

        /// <summary>
        /// The handler is attached before the add, so later edits to the column are caught. The add
        /// goes through NewColumns, so under None or Undefined the column lands in the stored list.
        /// </summary>
        public void AddColumn(NewColumn nuevaColumna)
        {
            nuevaColumna.HasChanged += nuevaColumna_HasChanged;
            NewColumns.Add(nuevaColumna);
            OnHasChangedHandlerEvent(this);
        }

        /// <summary>
        /// A column reports its replacement as newSender and its previous state as oldSender. The
        /// old one is found in _newColumns by ColumnType, Header and SubHeader, not by reference,
        /// and the first match is swapped for the new object at the same index. No match means no
        /// change and no event.
        /// </summary>
        private void nuevaColumna_HasChanged(object newSender, object oldSender)
        {
            NewColumn columnaAlterada = oldSender as NewColumn;
            NewColumn nuevoItem = _newColumns.FirstOrDefault(e => e.ColumnType == columnaAlterada.ColumnType && e.Header == columnaAlterada.Header && e.SubHeader == columnaAlterada.SubHeader);
            // IndexOf runs before the null test. When nothing matched, the index is -1, but it is
            // only used inside the test.
            int index = _newColumns.IndexOf(nuevoItem);
            if (nuevoItem != null)
            {
                nuevoItem = newSender as NewColumn;
                _newColumns[index] = nuevoItem;
                OnHasChangedHandlerEvent(this);
            }
        }

        public void RemoveColumn(NewColumn columnaAEliminar)
        {
            // Also matches by ColumnType, Header and SubHeader, so an equal-looking copy removes
            // the stored column, and only the first match is removed. Handlers come off both the
            // stored and the passed object, since these may be different instances. It works on
            // _newColumns directly rather than through NewColumns.
            NewColumn nuevoItem = _newColumns.FirstOrDefault(e => e.ColumnType == columnaAEliminar.ColumnType && e.Header == columnaAEliminar.Header && e.SubHeader == columnaAEliminar.SubHeader);
            if (nuevoItem != null)
            {
                _newColumns.Remove(nuevoItem);
                nuevoItem.HasChanged -= nuevaColumna_HasChanged;
                columnaAEliminar.HasChanged -= nuevaColumna_HasChanged;
                OnHasChangedHandlerEvent(this);
            }
        }

        /// <summary>
        /// Table and style-settings changes are relayed as changes of this element, with itself as
        /// sender.
        /// </summary>
        private void Table_HasChanged(object sender)
        {
            OnHasChangedHandlerEvent(this);
        }

        private void _styleTable_HasChanged(object sender)
        {
            OnHasChangedHandlerEvent(this);
        }
    }
}

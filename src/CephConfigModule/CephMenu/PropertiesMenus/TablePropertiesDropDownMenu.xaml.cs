/*
 * Edits the column layout of a TableElement from a drop-down panel. Initialize binds the panel to
 * one table, fills the column list from its NewColumns and chooses predefined or custom mode.
 * After that, each edit goes straight into the selected NewColumn, and additions and removals also
 * go into the table. The type combo shows Spanish labels, which a pair of switch maps turns back
 * into NewColumnType. _esManual and detaching handlers for a moment stop the panel's own control
 * updates from being written back as user edits.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using TextBox = Zenvidor.Panacea.Gioconda.FenraNix.TextBoxSampled;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{

    /// <summary>
    ///     Lógica de interacción para TablePropertiesDropDownMenu.xaml
    /// </summary>
    public partial class TablePropertiesDropDownMenu :DropDownMenu, IComponentConnector
    {
        /// <summary>
        /// True only while the user, not the code, is changing TipoColumna. Seleccionar and Reload
        /// clear it while they fill the controls, so TipoColumna_SelectionChanged does not write
        /// those values back into the column.
        /// </summary>
        private bool _esManual;
        /// <summary>
        /// The ListBoxItem clicked last; the mouse handler deselects it on the next click.
        /// </summary>
        private ListBoxItem _previusSelectedColum;
        /// <summary>
        /// Table bound by Initialize and null before that, which ComboPredefinidos_SelectionChanged
        /// checks.
        /// </summary>
        private TableElement _table;

        public TablePropertiesDropDownMenu()
        {
            InitializeComponent();
        }

        public event ShowStylePanelHandler ShowStylePanel;

        protected void OnShowStylePanelHandlerEvent(bool show)
        {
            // Copying the delegate to a local means a handler removed between the check and the
            // call cannot leave a null to invoke.
            var handler = ShowStylePanel;
            handler?.Invoke(show);
        }

        /// <summary>
        /// Must run before the user touches the panel, since nearly every handler writes into
        /// _table.
        /// </summary>
        public void Initialize(TableElement table)
        {
            IsExpanded = false;
            _table = table;
            // A table without style settings gets a default set, so StyleTable is never null after
            // this call.
            if (_table.StyleTable == null)
            {
                var defaultTable = new TableStyleSettings();
                defaultTable.SetDefaults();
                _table.StyleTable = defaultTable;
            }

            ListaColumnas.SelectionMode = SelectionMode.Single;

            // Clearing first lets the panel be bound to another table without keeping the previous
            // table's columns.
            ListaColumnas.Items.Clear();

            foreach (var column in table.NewColumns)
            {
                ListaColumnas.Items.Add(column);
            }

            // Checking a radio button raises its Checked handler: Personalizado sets ColumnDefault
            // to None, the table's own column list, and Predefinido applies the combo's current
            // entry.
            if (_table.ColumnDefault == TableElement.DefaultColumnStyle.None)
            {
                Personalizado.IsChecked = true;
            }
            else
            {
                ComboPredefinidos.SelectedIndex = Math.Max((int) _table.ColumnDefault - 1, 0);
                Predefinido.IsChecked = true;
            }

            // The combo holds label strings, not enum values, so its SelectedValue must pass
            // through TranslateNewColumnTypeValue(string) to become a NewColumnType.
            TipoColumna.ItemsSource = TranslateNewColumnTypeValues(Enum.GetValues(typeof(NewColumnType)));

            TipoColumna.SelectedIndex = 0;

            // Combo entry i stands for style value i + 1; for example a ColumnDefault of 3 selects
            // entry 2, and any value below 1 falls back to entry 0.
            var index = (int) table.ColumnDefault - 1;
            // In custom mode the handler is detached while the index is set; otherwise
            // RecargaListaPredefinidos would replace None with that entry's style and reload its
            // columns.
            if (_table.ColumnDefault == TableElement.DefaultColumnStyle.None)
                ComboPredefinidos.SelectionChanged -= ComboPredefinidos_SelectionChanged;
            ComboPredefinidos.SelectedIndex = index < 0 ? 0 : index;
            if (_table.ColumnDefault == TableElement.DefaultColumnStyle.None)
                ComboPredefinidos.SelectionChanged += ComboPredefinidos_SelectionChanged;


            // Always raised with true, so a subscriber must attach before this call to receive it.
            OnShowStylePanelHandlerEvent(true);
        }

        /// <summary>
        /// Builds the labels in enum order and skips any value without one. Unboxing each element
        /// as int relies on NewColumnType having int as its underlying type.
        /// </summary>
        private static System.Collections.IEnumerable TranslateNewColumnTypeValues(Array values)
        {
            var nameValues = new List<string>();
            foreach (int val in values)
            {
                string translatedName = TranslateNewColumnTypeValue((NewColumnType) val);
                if (translatedName != null)
                {
                    nameValues.Add(translatedName);
                }
            }
            return nameValues;
        }

        /// <summary>
        /// Must stay the exact inverse of the string overload below. A label added here without its
        /// match there turns back into the zero value of NewColumnType.
        /// </summary>
        private static string TranslateNewColumnTypeValue(NewColumnType valor)
        {
            switch (valor)
            {
                case NewColumnType.AsteriscosDC:
                    return "Asteriscos D.C.";
                case NewColumnType.Braqui:
                    return "Braqui";
                case NewColumnType.Calculated:
                    return "Calculado";
                case NewColumnType.DC:
                    return "D.C.";
                case NewColumnType.Deviation:
                    return "Desviación";
                case NewColumnType.Dif:
                    return "Dif";
                case NewColumnType.DMixta:
                    return "D. Mixta";
                case NewColumnType.Dolico:
                    return "Dólico";
                case NewColumnType.DPermanteHombre:
                    return "D. Permanente Hombre";
                case NewColumnType.DPermanteMujer:
                    return "D. Permanente Mujer";
                case NewColumnType.MeasureName:
                    return "Parámetro";
                case NewColumnType.Meso:
                    return "Meso";
                case NewColumnType.Norm:
                    return "Norma";
                case NewColumnType.NormAndDeviation:
                    return "Media";
                case NewColumnType.StudyValue:
                    return "Valor";
                case NewColumnType.Interpretacion:
                    return "Interpretación";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Unknown or null text falls to the default branch and returns the enum's zero value.
        /// </summary>
        private static NewColumnType TranslateNewColumnTypeValue(string valor)
        {
            switch (valor)
            {
                case "Asteriscos D.C.":
                    return NewColumnType.AsteriscosDC;
                case "Braqui":
                    return NewColumnType.Braqui;
                case "Calculado":
                    return NewColumnType.Calculated;
                case "D.C.":
                    return NewColumnType.DC;
                case "Desviación":
                    return NewColumnType.Deviation;
                case "Dif":
                    return NewColumnType.Dif;
                case "D. Mixta":
                    return NewColumnType.DMixta;
                case "Dólico":
                    return NewColumnType.Dolico;
                case "D. Permanente Hombre":
                    return NewColumnType.DPermanteHombre;
                case "D. Permanente Mujer":
                    return NewColumnType.DPermanteMujer;
                case "Parámetro":
                    return NewColumnType.MeasureName;
                case "Meso":
                    return NewColumnType.Meso;
                case "Norma":
                    return NewColumnType.Norm;
                case "Media":
                    return NewColumnType.NormAndDeviation;
                case "Valor":
                    return NewColumnType.StudyValue;
                case "Interpretación":
                    return NewColumnType.Interpretacion;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Only boxes that are exactly empty are rejected, so whitespace passes. On failure the
        /// user sees an alert and the caller gets false.
        /// </summary>
        public override bool Validate()
        {
            if ((TituloColumnaTextBox.Text.Equals("") || AnchoColumnaTextBox.Text.Equals("")))
            {
                CustomMessage.Show("Faltan datos",
                    "Por favor, rellene los campos \"Titulo de columna\" y \" Ancho\", los cuales son obligatorios.",
                    MessageBoxButton.OK, CustomMessageType.Alert, "");

                return false;
            }

            return true;
        }

        private void ListaColumnas_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Seleccionar();
        }

        /// <summary>
        /// Copies the selected column's type label, header, sub-header and width into the editors.
        /// _esManual is false meanwhile, so setting TipoColumna is not treated as a type edit that
        /// would write back and call Reload.
        /// </summary>
        private void Seleccionar()
        {
            if (ListaColumnas.SelectedValue != null)
            {
                _esManual = false;
                TipoColumna.SelectedValue =
                    TranslateNewColumnTypeValue(((NewColumn) ListaColumnas.SelectedValue).ColumnType);
                TituloColumnaTextBox.Text = ((NewColumn) ListaColumnas.SelectedValue).Header;
                TituloSubtablaTextBox.Text = ((NewColumn) ListaColumnas.SelectedValue).SubHeader;
                AnchoColumnaTextBox.Text = ((NewColumn) ListaColumnas.SelectedValue).Width.ToString();

                // The editors are disabled after a removal or a deselecting click; selecting a
                // column turns them back on.
                if (!TipoColumna.IsEnabled)
                {
                    TipoColumna.IsEnabled = true;
                    TituloColumnaTextBox.IsEnabled = true;
                    TituloSubtablaTextBox.IsEnabled = true;
                    AnchoColumnaTextBox.IsEnabled = true;
                }
                _esManual = true;
            }
        }

        /// <summary>
        /// A new column takes the type shown in TipoColumna, a placeholder sub-header and width 50.
        /// </summary>
        private void Anadir_Click(object sender, RoutedEventArgs e)
        {
            var newColumn = new NewColumn();
            newColumn.ColumnType = TranslateNewColumnTypeValue(TipoColumna.SelectedValue as string);
            newColumn.SubHeader = "Título Subtabla";
            newColumn.Width = 50;

            // Detaching the list handler stops SelectionChanged from running Seleccionar
            // mid-update; Seleccionar is then called once explicitly.
            ListaColumnas.SelectionChanged -= ListaColumnas_SelectionChanged;
            ListaColumnas.Items.Add(newColumn);
            ListaColumnas.SelectedItem = newColumn;
            ListaColumnas.SelectedValue = newColumn;
            ListaColumnas.SelectionChanged += ListaColumnas_SelectionChanged;
            Seleccionar();
            // The list and the table hold the same NewColumn instance, so later edits made through
            // the list items reach the table too.
            _table.AddColumn(newColumn);
        }

        /// <summary>
        /// Removes the selected column from both the list and the table, then empties and disables
        /// the editors. With nothing selected it does nothing.
        /// </summary>
        private void Eliminar_Click(object sender, RoutedEventArgs e)
        {
            var newColumn = (NewColumn) ListaColumnas.SelectedValue;
            if (ListaColumnas.SelectedItem != null)
            {
                ListaColumnas.Items.Remove(ListaColumnas.SelectedValue);
                _table.RemoveColumn(newColumn);
                TituloColumnaTextBox.Text = "";
                TituloSubtablaTextBox.Text = "";
                AnchoColumnaTextBox.Text = "";
                TipoColumna.IsEnabled = false;
                TituloColumnaTextBox.IsEnabled = false;
                TituloSubtablaTextBox.IsEnabled = false;
                AnchoColumnaTextBox.IsEnabled = false;
            }
        }

        /// <summary>
        /// Wired to KeyUp, so Text already holds the key just typed. Every edit handler first
        /// stores a clone of the column's previous state in OldColumn.
        /// </summary>
        private void TituloSubtablaTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (ListaColumnas.SelectedValue != null)
            {
                int index = ListaColumnas.SelectedIndex;
                var column = (NewColumn) ListaColumnas.Items[index];
                column.OldColumn = (NewColumn) column.Clone();
                column.SubHeader = TituloSubtablaTextBox.Text;
            }
        }

        private void TituloColumnaTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // The header is written only when the header and width boxes both hold non-blank text.
            // This is the only edit that also calls the table's change notification.
            if (ListaColumnas.SelectedValue != null &&
                !string.IsNullOrWhiteSpace(TituloColumnaTextBox.Text) &&
                !string.IsNullOrWhiteSpace(AnchoColumnaTextBox.Text))
            {
                int index = ListaColumnas.SelectedIndex;
                var column = (NewColumn) ListaColumnas.Items[index];
                column.OldColumn = (NewColumn) column.Clone();
                column.Header = TituloColumnaTextBox.Text;
                Reload();
                _table.OnChangedInnerProtperty();
            }
        }

        /// <summary>
        /// Removing and reinserting the same object at the same index rebuilds its list entry, so
        /// it shows the edited values. Selecting it again runs Seleccionar through
        /// SelectionChanged, with _esManual false so that refill is not taken as a type edit.
        /// </summary>
        private void Reload()
        {
            _esManual = false;
            if (ListaColumnas.SelectedValue != null)
            {
                int index = ListaColumnas.SelectedIndex;
                object item = ListaColumnas.SelectedValue;
                ListaColumnas.Items.RemoveAt(index);
                ListaColumnas.Items.Insert(index, item);
                ListaColumnas.SelectedValue = item;
            }
            _esManual = true;
        }

        private void AnchoColumnaTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Validate blocks the write and shows an alert when the header or width box is empty;
            // otherwise the width is written only when its text parses as an int.
            int ancho;
            if (ListaColumnas.SelectedValue != null && Validate() &&
                int.TryParse(AnchoColumnaTextBox.Text, out ancho))
            {
                int index = ListaColumnas.SelectedIndex;
                var column = (NewColumn) ListaColumnas.Items[index];
                column.OldColumn = (NewColumn) column.Clone();
                column.Width = ancho;
            }
        }

        /// <summary>
        /// Ignored while _esManual is false, which covers Seleccionar and Reload filling the combo.
        /// </summary>
        private void TipoColumna_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_esManual)
            {
                if (ListaColumnas.SelectedValue != null)
                {
                    int index = ListaColumnas.SelectedIndex;
                    var column = (NewColumn) ListaColumnas.Items[index];
                    column.OldColumn = (NewColumn) column.Clone();
                    column.ColumnType = TranslateNewColumnTypeValue(TipoColumna.SelectedValue.ToString());
                    // After the type changes, the header boxes are filled again from the column,
                    // then Reload updates its list entry.
                    TituloColumnaTextBox.Text = column.Header;
                    TituloSubtablaTextBox.Text = column.SubHeader;
                    Reload();
                }
            }
        }

        /// <summary>
        /// Gives toggle-style selection: the item clicked last is deselected, then the clicked
        /// item's selection is flipped. Clicking that same item again clears it first and then
        /// flips it back to selected.
        /// </summary>
        private void ListBoxItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Released)
            {
                if (_previusSelectedColum != null)
                {
                    _previusSelectedColum.IsSelected = false;
                }
                _previusSelectedColum = (ListBoxItem) sender;
                ((ListBoxItem) sender).IsSelected = !((ListBoxItem) sender).IsSelected;
                if (((ListBoxItem) sender).IsSelected)
                {
                    // The list handler is detached so setting the selection does not start a
                    // nested Seleccionar; the item's DataContext is the NewColumn it shows.
                    ListaColumnas.SelectionChanged -= ListaColumnas_SelectionChanged;
                    ListaColumnas.SelectedItem = sender;
                    ListaColumnas.SelectedValue = ((ListBoxItem) sender).DataContext;
                    ListaColumnas.SelectionChanged += ListaColumnas_SelectionChanged;
                    Seleccionar();
                }
                else
                {
                    // A deselected item leaves no column to edit, so the editors are emptied and
                    // disabled.
                    TituloColumnaTextBox.Text = "";
                    TituloSubtablaTextBox.Text = "";
                    AnchoColumnaTextBox.Text = "";
                    TipoColumna.IsEnabled = false;
                    TituloColumnaTextBox.IsEnabled = false;
                    TituloSubtablaTextBox.IsEnabled = false;
                    AnchoColumnaTextBox.IsEnabled = false;
                }
            }
        }

        private void Predefinido_Checked(object sender, RoutedEventArgs e)
        {
            panelPersonalizado.Visibility = Visibility.Collapsed;
            panelPredefinido.Visibility = Visibility.Visible;
            RecargaListaPredefinidos();
        }

        /// <summary>
        /// Switching to custom sets the table's style to None, which keeps the listed columns: the
        /// setter copies the preset's columns into the table's own list, where added ones stay.
        /// </summary>
        private void Personalizado_Checked(object sender, RoutedEventArgs e)
        {
            panelPersonalizado.Visibility = Visibility.Visible;
            panelPredefinido.Visibility = Visibility.Collapsed;
            _table.ColumnDefault = TableElement.DefaultColumnStyle.None;
        }

        private void ComboPredefinidos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RecargaListaPredefinidos dereferences _table, so selections made before Initialize
            // are ignored.
            if (_table != null)
            {
                RecargaListaPredefinidos();
            }
        }

        /// <summary>
        /// Each combo entry is a ComboBoxItem whose Tag converts to a DefaultColumnStyle value. If
        /// it equals the table's style nothing changes; otherwise the style is set and the list is
        /// refilled from NewColumns, read after the change.
        /// </summary>
        private void RecargaListaPredefinidos()
        {
            if (ComboPredefinidos.SelectedItem != null)
            {
                int valor = Convert.ToInt32(((ComboBoxItem) ComboPredefinidos.SelectedItem).Tag);
                if (!(valor == (int) _table.ColumnDefault))
                {
                    _table.ColumnDefault = (TableElement.DefaultColumnStyle) valor;
                    if (ListaColumnas != null)
                    {
                        ListaColumnas.Items.Clear();
                        foreach (var column in _table.NewColumns)
                        {
                            ListaColumnas.Items.Add(column);
                        }
                    }
                }
            }
        }
    }
}

/*
 * Lets the user keep a table on one of the named style presets from the preferences, or switch it
 * to a custom style edited in place. Initialize fills the combo from the tables style settings and
 * checks one of the two radios; the radio handlers then rebuild the matching panel and write the
 * choice into the TableElement. _lastStylePersonality carries a cloned copy of the style between
 * the two modes. Switching to default and back to custom therefore restores that copy rather than
 * the shared preset object.
 */
namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
    using Zenvidor.Panacea.Gioconda.FenraNix;
    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
    using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Menú Desplegable para poder cambiar el estilo de la tabla
    /// </summary>
    public partial class StyleTableDropDownMenu
    {
        /// <summary>
        /// El último estilo de personalidad.
        /// </summary>
        TableStyleSettings _lastStylePersonality;

        /// <summary>
        /// La tabla
        /// </summary>
        TableElement _table;

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="StyleTableDropDownMenu"/>.
        /// </summary>
        public StyleTableDropDownMenu()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Inicializas el fondo de los componentes visuales
        /// </summary>
        /// <param name="tabla">La tabla.</param>
        public void Initialize(TableElement tabla)
        {
            this.IsExpanded = false;
            _table = tabla;

            Combo_estilosTablasDefecto.Items.Clear();

            // Every preset in the settings becomes a combo item, shown by its TableStyleName
            // through DisplayMemberPath.
            var estilos = Settings.GetNode<TablesStyleSettings>().TableStyleSettingsList;

            foreach (TableStyleSettings myStyle in estilos)
            {
                this.Combo_estilosTablasDefecto.Items.Add(myStyle);
            }

            // Example: a table flagged default whose style is named X opens on the default radio
            // when a preset named X exists. When no preset has that name, it opens on the custom
            // radio with its own style.
            if (_table.IsStyleDefault)
            {
                var stylePersonality = this.Combo_estilosTablasDefecto.Items.OfType<TableStyleSettings>()
                    .FirstOrDefault(e => e.TableStyleName == _table.StyleTable.TableStyleName);

                if (stylePersonality != null)
                {
                    // _lastStylePersonality is the copy handed to the table whenever the custom
                    // radio is checked.
                    _lastStylePersonality = stylePersonality.Clone();
                    // Checking this radio raises PorDefecto_Checked, which replaces that copy with
                    // a clone of the table's current style and selects the matching preset.
                    PorDefecto.IsChecked = true;
                    return;
                }

                _lastStylePersonality = _table.StyleTable.Clone();
                Personalizado.IsChecked = true;
                return;
            }

            _lastStylePersonality = _table.StyleTable.Clone();
            Personalizado.IsChecked = true;
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        public override bool Validate()
        {
            return true;
        }

        #region Metodos

        private void MostrarPersonalizados()
        {
            var myStyleAux = new TableStyleSettings { TableStyleName = "Propio_table" };
            // The table takes the _lastStylePersonality instance itself, so the part editors below
            // edit that object. IsStyleDefault is cleared so the table no longer counts as using a
            // preset.
            myStyleAux = _lastStylePersonality;

            _table.StyleTable = myStyleAux;
            _table.IsStyleDefault = false;

            // The panel is rebuilt on every switch so the editors always work on the style the
            // table holds now.
            DockPanel_Personalizado.Children.Clear();

            //Cabecera

            var richTextBoxCabecera = new MelnelioRichTextBox { Margin = new Thickness(5) };
            // Every edit in the header text box is written into TextoCabecera of the table's
            // current style.
            richTextBoxCabecera.TextChanged += this.RichTexBoxCabeceraTable_TextChanged;
            richTextBoxCabecera.RichText = _table.StyleTable.TextoCabecera;
            DockPanel_Personalizado.Children.Add(richTextBoxCabecera);

            // Adds one editor per table part: header, measure rows, subtable
            // rows and footer. All of them share the same style object.
            ParteTablaPreferences parteTablaPersonalizable =
                    new ParteTablaPreferences(TableParts.Cabecera, _table.StyleTable);
            DockPanel_Personalizado.Children.Add(parteTablaPersonalizable);

            //Cuerpo de la tabla
            parteTablaPersonalizable =
                new ParteTablaPreferences(TableParts.Medida, _table.StyleTable);
            DockPanel_Personalizado.Children.Add(parteTablaPersonalizable);

            parteTablaPersonalizable =
                new ParteTablaPreferences(TableParts.Subtabla, _table.StyleTable);
            DockPanel_Personalizado.Children.Add(parteTablaPersonalizable);

            parteTablaPersonalizable =
                new ParteTablaPreferences(TableParts.Pie, _table.StyleTable);
            DockPanel_Personalizado.Children.Add(parteTablaPersonalizable);

            DockPanel_Defecto.Visibility = Visibility.Collapsed;
            DockPanel_Personalizado.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Muestra la opcion por defecto.
        /// </summary>
        private void MostrarDefecto()
        {
            _table.IsStyleDefault = true;

            if (_table.IsStyleDefault && _table.StyleTable != null)
            {
                // Clearing the selection first turns the next assignment into a real change.
                // SelectionChanged therefore fires even when the same preset was already selected,
                // and it points the table back at the preset object. If no preset has the name,
                // the first preset is selected instead.
                this.Combo_estilosTablasDefecto.SelectedItem = null;
                this.Combo_estilosTablasDefecto.SelectedItem = this.Combo_estilosTablasDefecto.Items.OfType<TableStyleSettings>().FirstOrDefault(e => e.TableStyleName == _table.StyleTable.TableStyleName);
                if (this.Combo_estilosTablasDefecto.SelectedItem == null)
                {
                    this.Combo_estilosTablasDefecto.SelectedIndex = 0;
                }
            }
            else
            {
                this.Combo_estilosTablasDefecto.SelectedIndex = 0;
                _table.StyleTable = (TableStyleSettings)this.Combo_estilosTablasDefecto.SelectedItem;
            }

            DockPanel_Defecto.Visibility = Visibility.Visible;
            DockPanel_Personalizado.Visibility = Visibility.Collapsed;
        }

        #endregion

        #region Eventos

        private void Combo_estilosTablasDefecto_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (this.Combo_estilosTablasDefecto.SelectedItem != null)
            {
                // Null selections, such as the one set in MostrarDefecto, are ignored, so clearing
                // the combo does not clear the table's style.
                _table.StyleTable = (TableStyleSettings)this.Combo_estilosTablasDefecto.SelectedItem;
            }
        }

        private void RichTexBoxCabeceraTable_TextChanged(object sender)
        {

            String valor = ((MelnelioRichTextBox)sender).RichText;

            _table.StyleTable.TextoCabecera = valor;
        }

        private void PorDefecto_Checked(object sender, RoutedEventArgs e)
        {
            // Cloned before MostrarDefecto points the table at a preset, so custom edits survive a
            // trip through the default mode.
            _lastStylePersonality = _table.StyleTable.Clone();
            this.MostrarDefecto();
        }

        private void Personalizado_Checked(object sender, RoutedEventArgs e)
        {
            this.MostrarPersonalizados();
        }

        #endregion
    }
}

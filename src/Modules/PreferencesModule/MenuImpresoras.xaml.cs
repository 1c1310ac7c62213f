/*
 * Lets the user choose the printer and paper tray for plots and for tables, the print line
 * thickness and whether tables are coloured by deviation. Each choice is written to the shared
 * settings as soon as it changes. The constructor loads the saved values and fills both printer
 * lists from the installed printers. Choosing a printer rebuilds that printer's tray list, and
 * choosing a tray stores its name.
 */
using System.Windows.Controls;
using System.Drawing.Printing;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.Modules.PreferencesModule
{
    /// <summary>
    /// Interaction logic for MenuImpresoras.xaml
    /// </summary>
    public partial class MenuImpresoras : UserControl
    {
        public MenuImpresoras()
        {
            InitializeComponent();
            colorTableFromDeviationCheckBox.IsChecked = Settings.GetNode<PrintersSettings>().ColorNorma;

            // The change handler is attached only after the loaded value is set, so the initial
            // assignment never reaches thickness_NumericValueChanged.
            thickness.ValueNumeric = System.Convert.ToInt32(Settings.PrintersSettings.LineThickness);
            thickness.NumericValueChanged += thickness_NumericValueChanged;

            // To manage the printer combobox
            trazadosComboBox.SelectionChanged += trazadosComboBox_SelectionChanged;
            // All four selection handlers are attached before the lists are filled. Selecting the
            // saved printer below then runs the printer handler, which builds the tray list, and
            // the tray handler saves the tray that gets selected.
            trazadosPaperSourceComboBox.SelectionChanged += trazadosPaperSourceComboBox_SelectionChanged;
            tablasComboBox.SelectionChanged += tablasComboBox_SelectionChanged;
            tablasPaperSourceComboBox.SelectionChanged += tablasPaperSourceComboBox_SelectionChanged;
            PrinterSettings.StringCollection printers = PrinterSettings.InstalledPrinters;
            foreach (var printer in printers)
            {
                trazadosComboBox.Items.Add(printer);
                tablasComboBox.Items.Add(printer);
            }
            // Contains compares the saved name with the installed names as exact strings. When the
            // name is missing, the user is warned and index 0 is selected. That runs the handler,
            // which overwrites the saved printer with the first installed one.
            if (trazadosComboBox.Items.Contains(Settings.PrintersSettings.Trazados))
            {
                trazadosComboBox.SelectedItem = Settings.PrintersSettings.Trazados;
            }
            else
            {
                ShowMessageBox("trazados");
                trazadosComboBox.SelectedIndex = 0;
            }

            if (tablasComboBox.Items.Contains(Settings.PrintersSettings.Tablas))
            {
                tablasComboBox.SelectedItem = Settings.PrintersSettings.Tablas;
            }
            else
            {
                ShowMessageBox("tablas");
                tablasComboBox.SelectedIndex = 0;
            }
        }

        private void ShowMessageBox(string type)
        {
            System.Windows.CustomMessage.Show("Impresora no encontrada", "La impresora seleccionada para  " + type + " no está disponible",
               System.Windows.MessageBoxButton.OK, System.Windows.CustomMessageType.Error);
        }
        void thickness_NumericValueChanged(object sender, int value)
        {
            Settings.PrintersSettings.LineThickness = thickness.ValueNumeric;
        }
        void tablasComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Settings.PrintersSettings.Tablas = tablasComboBox.SelectedItem.ToString();
            // Setting PrinterName on a fresh PrintDocument makes PaperSources list the trays of
            // the chosen printer rather than the default printer's trays.
            PrintDocument printer = new PrintDocument();
            printer.PrinterSettings.PrinterName = (string)tablasComboBox.SelectedItem;
            // Clearing raises the tray combo's SelectionChanged with no selection. The null check
            // in that handler keeps this from wiping the saved tray before the loop reads it.
            tablasPaperSourceComboBox.Items.Clear();
            foreach (PaperSource paperSource in printer.PrinterSettings.PaperSources)
            {
                tablasPaperSourceComboBox.Items.Add(paperSource.SourceName);
                if (paperSource.SourceName.Equals(Settings.PrintersSettings.TablasPaperSource))
                {
                    tablasPaperSourceComboBox.SelectedItem = paperSource.SourceName;
                }
            }

            // When no tray matches the saved name, the first tray is selected and saved. For
            // example, a saved 'Tray 3' on a printer offering only 'Auto' and 'Tray 1' becomes
            // 'Auto'.
            if (tablasPaperSourceComboBox.SelectedItem == null)
                tablasPaperSourceComboBox.SelectedIndex = 0;
        }

        void trazadosComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Settings.PrintersSettings.Trazados = trazadosComboBox.SelectedItem.ToString();
            // Mirrors tablasComboBox_SelectionChanged for the plot printer and its tray list.
            PrintDocument printer = new PrintDocument();
            printer.PrinterSettings.PrinterName = (string)trazadosComboBox.SelectedItem;
            trazadosPaperSourceComboBox.Items.Clear();
            foreach (PaperSource paperSource in printer.PrinterSettings.PaperSources)
            {
                trazadosPaperSourceComboBox.Items.Add(paperSource.SourceName);
                if (paperSource.SourceName.Equals(Settings.PrintersSettings.TrazadosPaperSource))
                {
                    trazadosPaperSourceComboBox.SelectedItem = paperSource.SourceName;
                }
            }

            if (trazadosPaperSourceComboBox.SelectedItem == null)
                trazadosPaperSourceComboBox.SelectedIndex = 0;
        }

        void tablasPaperSourceComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the empty selection raised while the tray list is cleared and rebuilt.
            if (tablasPaperSourceComboBox.SelectedItem != null)
            {
                Settings.PrintersSettings.TablasPaperSource = (string)tablasPaperSourceComboBox.SelectedItem;
            }
        }

        void trazadosPaperSourceComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (trazadosPaperSourceComboBox.SelectedItem != null)
            {
                Settings.PrintersSettings.TrazadosPaperSource = (string)trazadosPaperSourceComboBox.SelectedItem;
            }
        }

        private void colorTableFromDeviationCheckBox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Settings.GetNode<PrintersSettings>().ColorNorma = colorTableFromDeviationCheckBox.IsChecked.Value;
        }
    }
}

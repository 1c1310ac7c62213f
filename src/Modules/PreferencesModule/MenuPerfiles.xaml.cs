/*
 * Loads into the controls the contour line thickness, the contour and selected-contour colours,
 * the auxiliary line thickness and colour, and the contour entry mode. Each value is written back
 * to the contour settings whenever the user changes it. Handlers are attached before Initialize
 * runs. Any change event a control raises while loading therefore stores the loaded value back
 * unchanged.
 */
using System;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.Modules.PreferencesModule
{
    /// <summary>
    /// Interaction logic for MenuPerfiles.xaml
    /// </summary>
    public partial class MenuPerfiles : UserControl
    {
        public MenuPerfiles()
        {
            InitializeComponent();
            perfilGrosor.NumericValueChanged += perfilGrosor_NumericValueChanged;
            lineAuxGrosor.NumericValueChanged += lineAuxGrosor_NumericValueChanged;
            colorDifusor.SelectedColorChanged += colorDifusor_SelectedColorChanged;
            selectionColorDifusor.SelectedColorChanged += selectionColorDifusor_SelectedColorChanged;

            auxLineDifusor.SelectedColorChanged += auxLineDifusor_SelectedColorChanged;

            // A read failure is logged rather than thrown, so the panel still opens. Controls set
            // after the failing line in Initialize keep their defaults.
            try
            {
                Initialize();
            }
            catch (Exception ex)
            {
                Log.AddError("El XML está corructo en la sección de perfiles.", ex);
            }
        }

        private void Initialize()
        {
            // Convert.ToInt32 rounds a double to the nearest integer, with ties going to even, so
            // a stored 2.5 shows as 2 and 3.5 shows as 4.
            perfilGrosor.ValueNumeric = System.Convert.ToInt32(Settings.ContourSettings.Grosor);
            colorDifusor.SelectedColor = Settings.ContourSettings.Color;
            selectionColorDifusor.SelectedColor = Settings.ContourSettings.ColorSelected;
            lineAuxGrosor.ValueNumeric = System.Convert.ToInt32(Settings.ContourSettings.AuxLineGrosor);
            auxLineDifusor.SelectedColor = Settings.ContourSettings.AuxLineColor;

            // The stored mode is the item index, so it follows the order of the two ComboBoxItems
            // in the XAML. Reordering them changes what saved values mean. The XAML-wired handler
            // runs on this assignment and stores the same index again.
            IntroduccionPerfiles.SelectedIndex = Settings.ContourSettings.TipoInsercion;
        }

        void colorDifusor_SelectedColorChanged(object sender, SelectedColorEventArgs e)
        {
            Settings.ContourSettings.Color = colorDifusor.SelectedColor;
        }
        void auxLineDifusor_SelectedColorChanged(Object sender, SelectedColorEventArgs e)
        {
            Settings.ContourSettings.AuxLineColor = auxLineDifusor.SelectedColor;
        }
        void selectionColorDifusor_SelectedColorChanged(object sender, SelectedColorEventArgs e)
        {
            Settings.ContourSettings.ColorSelected = selectionColorDifusor.SelectedColor;
        }
        void lineAuxGrosor_NumericValueChanged(Object sender, int value)
        {
            // Thickness is saved as a whole number held in a double, so values written here load
            // back unchanged through the rounding in Initialize.
            Settings.ContourSettings.AuxLineGrosor = System.Convert.ToInt32(lineAuxGrosor.ValueNumeric);
        }
        void perfilGrosor_NumericValueChanged(object sender, int value)
        {
            Settings.ContourSettings.Grosor = System.Convert.ToInt32(perfilGrosor.ValueNumeric);
        }

        private void IntroduccionPerfiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Settings.ContourSettings.TipoInsercion = IntroduccionPerfiles.SelectedIndex;
        }
    }
}

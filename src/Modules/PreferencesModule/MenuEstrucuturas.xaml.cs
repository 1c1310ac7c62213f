/*
 * Ties three controls directly to the structure drawing settings: line colour, selection colour
 * and line thickness. The constructor loads the current values into the controls, and each change
 * handler writes its control's value back at once. Errors while loading are logged, and the
 * controls keep their defaults.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.FenraNix;

namespace Zenvidor.Panacea.Gioconda.Modules.PreferencesModule
{
    /// <summary>
    /// Interaction logic for MenuEstrucuturas.xaml
    /// </summary>
    public partial class MenuEstrucuturas : UserControl
    {

        public MenuEstrucuturas()
        {
            InitializeComponent();
            // The handlers are attached before Initialize, so if setting the controls raises
            // change events, the loaded values are only written back unchanged.
            lineColor.SelectedColorChanged += lineColor_SelectedColorChanged;
            selectedColor.SelectedColorChanged += selectedColor_SelectedColorChanged;
            thickness.NumericValueChanged += thickness_NumericValueChanged;
            try
            {
                Initialize();
            }
            catch (Exception ex)
            {
                Log.AddError("El XML está corructo en la sección de estructuras.", ex);
            }
        }

        /// <summary>
        /// Reads ValueNumeric from the control rather than using the value argument.
        /// </summary>
        private void thickness_NumericValueChanged(object sender, int value)
        {
            Settings.StructureSettings.Grosor = Convert.ToInt32(thickness.ValueNumeric);
        }

        private void selectedColor_SelectedColorChanged(object sender, SelectedColorEventArgs e)
        {
            Settings.StructureSettings.ColorSelected = selectedColor.SelectedColor;
        }

        private void lineColor_SelectedColorChanged(object sender, SelectedColorEventArgs e)
        {
            Settings.StructureSettings.Color = lineColor.SelectedColor;
        }

        private void Initialize()
        {
            lineColor.SelectedColor = Settings.StructureSettings.Color;
            selectedColor.SelectedColor = Settings.StructureSettings.ColorSelected;
            thickness.ValueNumeric = Convert.ToInt32(Settings.StructureSettings.Grosor);
        }
    }
}

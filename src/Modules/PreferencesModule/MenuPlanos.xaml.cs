/*
 * Edits the guideline thickness and colour, loading both from the guidelines settings and saving
 * each change as it happens. The handlers are attached before the values are loaded. Any change
 * events raised by the loading assignments therefore write the same values back.
 */
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.Modules.PreferencesModule
{
    /// <summary>
    /// Interaction logic for MenuPlanos.xaml
    /// </summary>
    public partial class MenuPlanos : UserControl
    {
        public MenuPlanos()
        {
            InitializeComponent();
            interiorGrosorPlane.NumericValueChanged += interiorGrosorSide_NumericValueChanged;
            colorInteriorPlane.SelectedColorChanged += colorInteriorPlane_SelectedColorChanged;

            // A fractional stored thickness is rounded here, with ties going to even, so 1.5 loads
            // as 2.
            interiorGrosorPlane.ValueNumeric = System.Convert.ToInt32(Settings.GuidelinesSettings.Grosor);
            colorInteriorPlane.SelectedColor = Settings.GuidelinesSettings.Color;
        }

        void interiorGrosorSide_NumericValueChanged(object sender, int value)
        {
            Settings.GuidelinesSettings.Grosor = System.Convert.ToInt32(interiorGrosorPlane.ValueNumeric);
        }
        void colorInteriorPlane_SelectedColorChanged(object sender, SelectedColorEventArgs e)
        {
            Settings.GuidelinesSettings.Color = colorInteriorPlane.SelectedColor;
        }
    }
}

/*
 * Shows the sound-help on/off setting in one check box and saves it when the user clicks it. The
 * constructor reads the SonidoSettings node once, converts its Sonido value with Convert.ToBoolean
 * and uses the result to set the box. Saving is hooked to Click, so this programmatic set does not
 * write back.
 */
namespace Zenvidor.Panacea.Gioconda.Configuration.Preferences
{
    using System.Windows;
    using System.Windows.Controls;

    using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

    /// <summary>
    /// Lógica de interacción para MenuSonido.xaml
    /// </summary>
    public partial class MenuSonido : UserControl
    {
        #region Variables (1) 

        private readonly bool _isActivasAyudasSonoras = false;

        #endregion Variables 

        #region Constructors (1) 

        public MenuSonido()
        {
            this.InitializeComponent();


            if (System.Convert.ToBoolean(EasyPreferences.Settings.GetNode<EasyPreferences.SonidoSettings>().Sonido))
                this._isActivasAyudasSonoras = true;

            this.activacionSonidoCheckBox.IsChecked = this._isActivasAyudasSonoras;
        }

        #endregion Constructors 

        #region Methods (1) 

        // Private Methods (1) 

        private void activacionSonidoCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // The box is not three-state, so after a click IsChecked is true or false and the cast
            // succeeds.
            EasyPreferences.Settings.GetNode<EasyPreferences.SonidoSettings>().Sonido = (bool)this.activacionSonidoCheckBox.IsChecked;
        }

        #endregion Methods 
    }
}

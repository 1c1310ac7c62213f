/*
 * Lets the user pick the colours for the norm and the 1D, 2D and 3D measurements, and saves each
 * choice to the MedidaSettings node as soon as it changes. Unlike the e-mail panel, the handlers
 * are attached before Initialize loads the stored colours. Any SelectedColorChanged raised while
 * loading therefore writes the just-read colour back to the same setting. Loading is wrapped so
 * that a failure is logged instead of stopping the panel from being built.
 */
namespace Zenvidor.Panacea.Gioconda.Modules.PreferencesModule
{
    using System;

    using Zenvidor.Panacea.Gioconda.Commons;
    using Zenvidor.Panacea.Gioconda.FenraNix;
    using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

    /// <summary>
    /// Interaction logic for MenuMedidas.xaml
    /// </summary>
    public partial class MenuMedidas
    {
        #region Constructors 

        /// <summary>
        /// Initializes a new instance of the MenuMedidas class.
        /// </summary>
        public MenuMedidas()
        {
            this.InitializeComponent();
            this.colorNorma.SelectedColorChanged += this.norma_SelectedColorChanged;
            this.color1D.SelectedColorChanged += this.color1D_SelectedColorChanged;
            this.color2D.SelectedColorChanged += this.color2D_SelectedColorChanged;
            this.color3D.SelectedColorChanged += this.color3D_SelectedColorChanged;

            
            
            try
            {
                this.Initialize();
            }
            catch (Exception exception)
            {
                // If any GetNode call or assignment in Initialize throws, the pickers set before
                // it keep their stored colours and the rest keep their defaults. The constructor
                // still completes and later picks still save.
                Log.AddError("El XML está corructo en la sección de estructuras.", exception);
            }
        }

        #endregion Constructors 

        private void norma_SelectedColorChanged(object sender, SelectedColorEventArgs e)
        {
            // The node is looked up again on every change rather than kept in a field.
            EasyPreferences.Settings.GetNode<EasyPreferences.MedidaSettings>().ColorNorma = this.colorNorma.SelectedColor;
        }  
        
        private void color1D_SelectedColorChanged(object sender, SelectedColorEventArgs e)
        {
            EasyPreferences.Settings.GetNode<EasyPreferences.MedidaSettings>().Color1D = this.color1D.SelectedColor;
        }

        private void color2D_SelectedColorChanged(object sender, SelectedColorEventArgs e)
        {
            EasyPreferences.Settings.GetNode<EasyPreferences.MedidaSettings>().Color2D = this.color2D.SelectedColor;
        }

        private void color3D_SelectedColorChanged(object sender, SelectedColorEventArgs e)
        {
            EasyPreferences.Settings.GetNode<EasyPreferences.MedidaSettings>().Color3D = this.color3D.SelectedColor;
        }

        #region Methods 

        private void Initialize()
        {
            this.colorNorma.SelectedColor = EasyPreferences.Settings.GetNode<EasyPreferences.MedidaSettings>().ColorNorma;

            this.color1D.SelectedColor = EasyPreferences.Settings.GetNode<EasyPreferences.MedidaSettings>().Color1D;
            this.color2D.SelectedColor = EasyPreferences.Settings.GetNode<EasyPreferences.MedidaSettings>().Color2D;
            this.color3D.SelectedColor = EasyPreferences.Settings.GetNode<EasyPreferences.MedidaSettings>().Color3D;

        }

        #endregion Methods 
    }
}

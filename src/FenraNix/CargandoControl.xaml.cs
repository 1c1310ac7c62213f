/*
 * Runs a looping "loading" indicator whose storyboard is started at construction and can be paused
 * and resumed later. The message under the indicator is set through a write-only property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    /// <summary>
    /// Interaction logic for CargandoControl.xaml
    /// </summary>
    public partial class CargandoControl : UserControl
    {
        public CargandoControl()
        {
            InitializeComponent();
            // Any failure while finding or starting the storyboard is swallowed, so the control
            // still builds if the "OnLoaded1" resource is absent.
            try
            {
                Storyboard storyboard = (Storyboard)FindResource("OnLoaded1");
                if (storyboard != null)
                    storyboard.Begin();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Looks the storyboard up again by the same key, and this lookup is not wrapped in a try
        /// block as the constructor's is.
        /// </summary>
        public void PauseAnimation()
        {
            Storyboard storyboard = (Storyboard)FindResource("OnLoaded1");
            if (storyboard != null)
                storyboard.Pause();
        }

        public void ResumeAnimation()
        {
            Storyboard storyboard = (Storyboard)FindResource("OnLoaded1");
            if (storyboard != null)
                storyboard.Resume();
        }
        /// <summary>
        /// Write-only: the text is pushed straight into the TextoCargando element and cannot be
        /// read back through this property.
        /// </summary>
        public string TextoCargandoTextBlock
        {
            set { TextoCargando.Text = value; }
        }
    }
}

/*
 * Wraps a step description panel: write-only properties fill the image, header and text, Show and
 * Hide toggle it between Visible and Hidden, and its two buttons raise Canceled and
 * NoMoreRepeaterPressed to the host. Cancel asks for a yes/no confirmation first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.FenraNix;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    /// <summary>
    /// Lógica de interacción para DescriptionPopup.xaml
    /// </summary>
    public sealed partial class DescriptionPopup : UserControl
    {
        public DescriptionPopup()
        {
            InitializeComponent();
        }

        public BitmapSource SampleImageSource { set { SampleImage.Source = value; } }
        public string StepDescriptionText { get { return StepDescription.Text; } set { StepDescription.Text = value; } }
        public string HeaderText { set { Header.Text = value; } }
       
        public bool IsVisibleButtonNoMoreRepeaters{ set { NoMoreRepeatersButton.Visibility = value ? Visibility.Visible : Visibility.Hidden; } }

        public event VoidHandler Canceled;
        public event VoidHandler NoMoreRepeaterPressed;

        private void OnCanceled()
        {
            if (this.Canceled != null)
                this.Canceled();
        }

        private void OnNoMoreRepeaterPressed()
        {
            if (this.NoMoreRepeaterPressed != null)
                this.NoMoreRepeaterPressed();
        }

        /// <summary>
        /// Show always hides the no-more-repeaters button, so a host that wants it must set
        /// IsVisibleButtonNoMoreRepeaters to true after calling Show.
        /// </summary>
        public void Show()
        {
            Visibility = Visibility.Visible;
            IsVisibleButtonNoMoreRepeaters = false;
        }

        public void Hide()
        {
            // Hidden, not Collapsed, so the popup keeps its layout space.
            Visibility = Visibility.Hidden;
        }

        private void EvviFen_Click(object sender, RoutedEventArgs e)
        {
            // Only a Yes answer raises Canceled; any other result leaves the popup as it is.
            var result = System.Windows.CustomMessage.Show("Va a cancelar el proceso", "¿Desea continuar?", MessageBoxButton.YesNo, CustomMessageType.Question);

            if (result == MessageBoxResult.Yes)
            {
                OnCanceled();
            }
        }

        private void NoMoreRepeatersButton_Click(object sender, RoutedEventArgs e)
        {
            OnNoMoreRepeaterPressed();
        }
    }
}

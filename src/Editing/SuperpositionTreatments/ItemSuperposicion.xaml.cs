/*
 * Shows a cephalometric study's name beside a color picker, and copies each color the picker
 * reports as selected into ColorEstudio.
 */
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.Editing.SuperpositionTreatments
{
    /// <summary>
    /// Interaction logic for ItemSuperposicion.xaml
    /// </summary>
    public partial class ItemSuperposicion : ListViewItem
    {
        public ItemSuperposicion(Cephalometry cephalometry, string name, Color color)
        {
            InitializeComponent();
            Cephalometry = cephalometry;
            // For a null study, the given name and color are ignored, so the label and picker keep
            // their XAML defaults.
            if (cephalometry != null)
            {
                colorPiker.SelectedColor = color;
                textoItem.Content = name;
            }
        }

        /// <summary>
        /// The constructor never sets this directly; only the picker's change handler writes it.
        /// </summary>
        public Color ColorEstudio { get; set; }
        public Cephalometry Cephalometry { get; set; }

        private void colorPiker_SelectedColorChanged(object sender, SelectedColorEventArgs e)
        {
            ColorEstudio = colorPiker.SelectedColor;
        }
    }
}

/*
 * Wraps a XAML panel of item action buttons and exposes its named elements as read-only
 * properties. Callers can then attach click handlers, or show and hide individual actions, without
 * reaching into the markup. The root grid and a path element are exposed the same way.
 */
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    /// <summary>
    /// Interaction logic for ControlAjuste.xaml
    /// </summary>
    public partial class ControlAjuste
    {
        public ControlAjuste()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each property returns the element generated from XAML, so it is available only after
        /// InitializeComponent in the constructor.
        /// </summary>
        public Button Button_Asociar
        {
            get { return button_asociar; }
        }

        public Button Button_Duplicar
        {
            get { return button_duplicar; }
        }

        public Button Button_Edition
        {
            get { return button_edition; }
        }

        public Button Button_Visualizar
        {
            get { return button_visualizar; }
        }

        public Button Button_Descart
        {
            get { return button_descart; }
        }

        public Button Button_Exportar
        {
            get { return button_exportar; }
        }

        public Button Button_Erase
        {
            get { return button_erase; }
        }

        public Button Button_Renombrar
        {
            get { return button_renombrar; }
        }

        public Grid Grid
        {
            get { return GridRoot; }
        }

        public System.Windows.Shapes.Path Path
        {
            get { return Path_6; }
        }
    }
}

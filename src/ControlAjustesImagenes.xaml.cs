/*
 * An album toolbar that exposes its seven XAML buttons as read-only properties so the owning view
 * can attach handlers, plus a static IdAlbumSalud20 value shared by all instances.
 */
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda
{
    public partial class ControlAjustesImagenes
    {
        public static int IdAlbumSalud20;

        public ControlAjustesImagenes()
        {
            InitializeComponent();
        }

        public Button Button_MostrarImagenes => button_mostrarImagenes;
        public Button Button_CrearSubAlbum => button_crearSubAlbum;
        public Button Button_EcanearImagenes => button_ecanearImagenes;
        public Button Button_ImportarImagenes => button_importarImagenes;
        public Button Button_Renombrar => button_renombrar;
        public Button Button_Erase => button_erase;
        public Button Button_Salud20 => button_salud20;
    }
}

/*
 * Sets up a toggle image button for a table style and hands its caption to the ClickButton
 * delegate on click. Initialize loads the icon by name from this module's Imagenes folder and
 * applies the fixed size and state.
 */
using System.Windows;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    public sealed class StyleTableButton : ToggerButtonImage
    {
        #region CampoPoblicoOPrivado

        public delegate void ClickButtonHandler(string TipoBoton);

        public ClickButtonHandler ClickButton;

        public string _tipoBoton = "";
        #endregion

        #region Constructor

        public void Initialize(string textoBoton, string nombreImagen)
        {
            _tipoBoton = textoBoton;
            // The path and the .png extension are added here, so nombreImagen must be a bare name:
            // "x" becomes Imagenes/x.png.
            PrimeraImagenSource = new BitmapImage(new System.Uri("pack://application:,,,/Gioconda;component/Imagenes/"+nombreImagen+".png", System.UriKind.RelativeOrAbsolute));
            AnchoAltoImagen = new Point(60, 55);

            Texto1.Text = _tipoBoton;
            IsVisibleTextboxTexto = true;
            AnchoTogger = 110;
            AltoTogger = 105;
            MostrarSegundaImagen = false;
            Cheked = false;
        }

        #endregion

        #region MetodosProtegidos

        protected override void ToogleButton_Click(object sender, RoutedEventArgs e)
        {
            // Reports the caption stored by Initialize, which is empty before that call; nothing
            // happens if no listener is assigned.
            if (ClickButton != null)
                ClickButton(_tipoBoton);
        }

        #endregion
    }
}

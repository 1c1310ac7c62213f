/*
 * Sets up a toggle image button for a header or footer choice and reports its caption when it is
 * clicked. Initialize must run before the button is used. It stores the caption that both
 * Encabezado and the click handler return. It also picks the icon by orientation and sets the
 * size, text visibility and unchecked state on the base button.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    /// <summary>
    /// Boton utilizado para generar un encabezado
    /// </summary>
    public sealed class EncabezadosButton : ToggerButtonImage
    {
        #region CampoPoblicoOPrivado

        public delegate void ClickEncabezadoHandler(string TipoBoton);

        /// <summary>
        /// Listeners assigned here receive the stored caption; if none is assigned, a click does
        /// nothing.
        /// </summary>
        public ClickEncabezadoHandler ClickEncabezado;

        public string _tipoBoton = "";
        #endregion

        #region PropiedadesPublicasPrivadas

        /// <summary>
        /// Texto del encabezado que representa el boton
        /// </summary>
        public string Encabezado
        {
            get { return _tipoBoton; }
        }

        #endregion

        #region Constructor

        public void Initialize(Orientation orientacion, string textoBoton)
        {
            _tipoBoton = textoBoton;
            // Horizontal gets a 60 by 55 icon. Every other orientation value falls through to the
            // vertical icon, with the size swapped to 55 by 60.
            if (orientacion == Orientation.Horizontal)
            {
                PrimeraImagenSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoEncabezadoPieHorizontal.png", UriKind.RelativeOrAbsolute));
                AnchoAltoImagen = new Point(60, 55);
            }
            else
            {
                PrimeraImagenSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoEncabezadoPiePage.png", UriKind.RelativeOrAbsolute));
                AnchoAltoImagen = new Point(55, 60);
            }
            // The displayed text starts out equal to the string later passed to listeners.
            Texto1.Text = _tipoBoton;
            IsVisibleTextboxTexto = true;
            AnchoTogger = 110;
            AltoTogger = 105;
            MostrarSegundaImagen = false;
            // Every call leaves the button unchecked, so calling Initialize again clears an
            // earlier selection.
            Cheked = false;
        }

        #endregion

        #region MetodosProtegidos

        protected override void ToogleButton_Click(object sender, RoutedEventArgs e)
        {
            // Before Initialize runs, the reported caption is the empty string.
            if (ClickEncabezado != null)
                ClickEncabezado(_tipoBoton);
        }

        #endregion
    }
}

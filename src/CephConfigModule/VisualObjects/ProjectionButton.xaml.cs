/*
 * Shows one projection as a toggle tile; without a projection, the tile is for creating one.
 * Initialize chooses the picture and caption from the projection's state, sets a fixed tile size,
 * hides the second picture and clears the checked state. A click is passed on through the
 * ClickProjection delegate together with the button, and the listener reads Projection from it.
 */
namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

    /// <summary>
    /// Lógica de interacción para ProjectionButton.xaml
    /// </summary>
    public sealed class ProjectionButton : ToggerButtonImage
    {
        #region Declaraciones

        /// <summary>Delegado que informa del evento de deslectado de Proyeccion</summary>
        /// <param name="sender">Projection button clicked</param>
        public delegate void ClickProjectionHandler(ProjectionButton sender);

        /// <summary>
        /// Indica el evento de Click en un botón de proyección
        /// </summary>
        public ClickProjectionHandler ClickProjection;

        /// <summary>Indica la Proyección relacionado con el botón.</summary>
        private Projection _projection;

        #endregion

        #region Propiedades

        /// <summary>Gets the projection.</summary>
        public Projection Projection
        {
            // This is read-only; only Initialize sets the projection.
            get
            {
                return this._projection;
            }
        }

        #endregion

        /// <summary>
        /// Inicia la instancia del botón de Projeccion
        /// </summary>
        /// <param name="projection">Proyección clickada.</param>
        public void Initialize(Projection projection)
        {
            this._projection = projection;

            // A null projection gives the plus symbol and the create caption.
            if (projection == null)
            {
                // Mostrar simbolo Mas
                this.PrimeraImagenSource = new BitmapImage(
                    new Uri(
                        "pack://application:,,,/Gioconda;component/Imagenes/simboloMas.png", 
                        UriKind.RelativeOrAbsolute));

                // Texto
                this.TextboxTexto = "Crear nueva proyección";
            }
            else
            {
                // A projection without a name is treated as one still being created. It gets a
                // placeholder caption, and no picture is set here, so the tile keeps any picture
                // it already had.
                if (string.IsNullOrEmpty(this._projection.Name))
                {
                    this.TextboxTexto = "Proyección en creación";
                }
                else
                {
                    this.TextboxTexto = this._projection.Name;
                    // A named projection shows its main X-ray's pattern image; when there is no
                    // main X-ray, the picture is left unset.
                    if (this._projection.MainRx != null)
                        this.PrimeraImagenSource = new BitmapImage(this._projection.MainRx.PatternImage);
                }
            }

            // Valores correspondientes a la imagen y al Toogle
            this.AnchoAltoImagen = new Point(150d, 85d);
            this.AnchoTogger = 200d;
            this.AltoTogger = 150d;

            // Projection tiles never show a second picture.
            this.MostrarSegundaImagen = false;

            // No cheked por defecto
            this.Cheked = false;
        }

        /// <summary>Cuando se hace click en un elemento ToogleButton.</summary>
        /// <param name="sender">Origen del evento.</param>
        /// <param name="e">Argumento del Evento.</param>
        protected override void ToogleButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is forwarded when no listener is attached; the listener receives this
            // button.
            if (ClickProjection != null)
            {
                ClickProjection(this);
            }
        }
    }
}

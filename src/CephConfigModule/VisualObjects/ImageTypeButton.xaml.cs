/*
 * Shows one X-ray or photo image type as a toggle tile; when it is given no image type, the tile
 * is for adding a new one instead. Initialize sets the pictures, the caption and a fixed size, and
 * clears the checked state. For a writable type, it also writes the passed kind onto the model
 * object itself. A click is passed on through the ClickImageType delegate together with the
 * button, and the listener reads NewImageType from it, which is null for the add tile.
 */
namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    using System;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

    /// <summary>
    /// Lógica de interacción para ImageTypeButton.xaml
    /// </summary>
    public sealed class ImageTypeButton : ToggerButtonImage
    {
        #region Declaraciones

        /// <summary>Indica el delegado que informa del evento de deslectado de imagen</summary>
        /// <param name="sender">The sender.</param>
        public delegate void ClickImageTypeHandler(ImageTypeButton sender);

        /// <summary>
        /// This is a public delegate field rather than an event, so outside code can also replace
        /// or invoke it; listeners attach with +=.
        /// </summary>
        public ClickImageTypeHandler ClickImageType;

        /// <summary>Indica el nuevo tipo de imagen.</summary>
        private NewImageType _newImageType;

        #endregion

        #region Propiedades

        /// <summary>Obtiene o establece el tipo de la nueva imagen.</summary>
        public NewImageType NewImageType
        {
            get
            {
                return this._newImageType;
            }

            set
            {
                this._newImageType = value;
            }
        }

        #endregion

        /// <summary>Inicializa el Objeto</summary>
        /// <param name="imageType">Tipo de imagen clickada.</param>
        /// <param name="newImageTypeKind">
        /// Tipo de nueva imagen; Un valor null indica que los datos no cambian.
        /// </param>
        public void Initialize(NewImageType imageType, NewImageTypeKind? newImageTypeKind)
        {
            this._newImageType = imageType;

            // A null image type makes this the add tile, and the kind only chooses its caption:
            // null gives the generic text, Radiography the Rx text, and any other kind the photo
            // text.
            if (imageType == null)
            {
                if (newImageTypeKind == null)
                {
                    // Añadir nueva imagen
                    this.TextboxTexto = "Añadir nueva imagen";
                }
                else if (newImageTypeKind == NewImageTypeKind.Rx)
                {
                    // Añadir nueva imágen radiológica
                    this.TextboxTexto = "Añadir nueva Rx";
                }
                else
                {
                    // Añadir una nueva foto
                    this.TextboxTexto = "Añadir nueva Foto";
                }

                // Mostrar simbolo Mas
                this.PrimeraImagenSource = new BitmapImage(
                    new Uri(
                        "pack://application:,,,/Gioconda;component/Imagenes/simboloMas.png", 
                        UriKind.RelativeOrAbsolute));

                // The add tile shows only the plus symbol.
                this.MostrarSegundaImagen = false;
            }
            else
            {
                // Mostrar la primera imagen
                this.PrimeraImagenSource = imageType.GetOriginalBitmap();

                // Mostrar la segunda imagen
                if (imageType.PatternImage != null)
                {
                    // The pattern image appears as a second picture only when the type has one;
                    // otherwise MostrarSegundaImagen keeps whatever value it had before.
                    this.SegundaImagenSource = new BitmapImage(imageType.PatternImage);

                    this.MostrarSegundaImagen = true;
                }

                // Texto
                this.TextboxTexto = imageType.Name;

                // Si es de solo lectura, no se cambia el tipo de Nueva imagen (es una imagen de sistema)
                if (newImageTypeKind != null && !this._newImageType.ReadOnly)
                    NewImageType.NewImageTypeKind = newImageTypeKind.Value;
            }

            // Valores correspondientes a la imagen y al Toogle
            this.AnchoAltoImagen = new Point(150d, 85d);
            // Every tile gets the same size, a 150 by 85 picture inside a 200 by 150 toggle, so
            // the tiles line up in the wrapping lists.
            this.AnchoTogger = 200d;
            this.AltoTogger = 150d;

            // No cheked por defecto
            this.Cheked = false;
        }

        /// <summary>Cuando se hace click en un elemento ToogleButton.</summary>
        /// <param name="sender">Origen del evento.</param>
        /// <param name="e">Argumento del Evento.</param>
        protected override void ToogleButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is forwarded when no listener is attached. The listener receives this button
            // rather than the image type.
            if (this.ClickImageType != null)
            {
                this.ClickImageType(this);
            }
        }
    }
}

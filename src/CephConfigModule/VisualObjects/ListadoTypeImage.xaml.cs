/*
 * Lists the image types of one kind, X-ray or photo, as toggle tiles in a wrap panel, with a tile
 * for adding a new type placed first. Initialize rebuilds the whole panel from the model each time
 * it is called and marks the tile of the given selected type as checked. A click on any tile is
 * forwarded through ImageTypeChanged with that tile's image type, which is null for the add tile.
 */
namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

    /// <summary>
    /// Lógica de interacción para ListImageType.xaml
    /// </summary>
    public partial class ListImageType : UserControl
    {
        #region Declaracion de carpeta

        /// <summary>
        /// Tipo de imagen actual (p.e. Rx o fotografía)
        /// </summary>
        private NewImageTypeKind _imageTypeKind;

        #endregion

        #region Declaración de eventos

        /// <summary>
        /// Delegado que informa del evento de deslectado de Proyeccion
        /// </summary>
        /// <param name="newImageTypeClicked">
        /// Imagen radiológica o fotográfica clickada
        /// </param>
        public delegate void ImageTypeChangedHandler(NewImageType newImageTypeClicked);

        /// <summary>
        /// Indica el evento de que una imagen radiológica o fotográfica ha sido clikada
        /// </summary>
        public event ImageTypeChangedHandler ImageTypeChanged;

        #endregion

        #region Constructores

        /// <summary>
        /// Inicia la instancia del Listado Tipo imagen
        /// </summary>
        public ListImageType()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Inicializa los datos del objeto
        /// </summary>
        /// <param name="selectImage">
        /// Imagen seleccionada previamente
        /// </param>
        /// <param name="imageTypeKind">
        /// Tipo de imagen actual (p.e. Rx o fotografía)
        /// </param>
        public void Initialize(NewImageType selectImage, NewImageTypeKind imageTypeKind)
        {
            this._imageTypeKind = imageTypeKind;

            // Lo primero que se crea es un boton para añadir un nuevo ImageType
            var imagenTypeButtonToAdd = new ImageTypeButton();
            // The kind is always passed with a null type here, so the add tile gets the Rx or
            // photo caption and never the generic one.
            imagenTypeButtonToAdd.Initialize(null, imageTypeKind);
            imagenTypeButtonToAdd.ClickImageType += this.ImageTypeButton_Click;
            // Clearing before adding drops the tiles of an earlier call, so calling Initialize
            // again rebuilds the list instead of appending to it.
            this.WrapPanel_Imagenes.Children.Clear();
            this.WrapPanel_Imagenes.Children.Add(imagenTypeButtonToAdd);

            // Comenzamos a buscar los imageType
            // Se obtiene el modelo
            NewGiocondaModel newGiocondaModel = NewGiocondaModel.GetNewGiocondaModel(false, false);

            // Only types whose kind matches are listed. Since each one already has that kind,
            // passing imageTypeKind on to the tile's Initialize writes back the same value.
            foreach (var newImageType in newGiocondaModel.ImageTypes.Where(e => e.NewImageTypeKind == imageTypeKind).ToList())
            {
                // Se crea un botón, y se le asigna el imageType encontrado
                var imagenTypeButton = new ImageTypeButton();
                imagenTypeButton.Initialize(newImageType, imageTypeKind);
                imagenTypeButton.ClickImageType += this.ImageTypeButton_Click;
                // The types are compared with ==, so the selected type must match the model's
                // object for its tile to be checked. A null selection checks no tile.
                if (newImageType == selectImage)
                {
                    // Si además es el Imagetype que se ha pasado por parámetro, lo pintamos con el estilo de botón pulsado
                    imagenTypeButton.Cheked = true;
                }

                // Se añade el objeto al listado
                this.WrapPanel_Imagenes.Children.Add(imagenTypeButton);
            }
        }

        /// <summary>
        /// Cuando se clicka en ImageTypeButton envía el evento
        /// </summary>
        private void ImageTypeButton_Click(ImageTypeButton imageTypeButton)
        {
            // The click is dropped when there are no subscribers. Subscribers must handle a null
            // image type, which comes from the add tile and asks for a new type.
            if (this.ImageTypeChanged != null)
            {
                var newImageType = imageTypeButton.NewImageType;

                // Se envia la información
                this.ImageTypeChanged(newImageType);
            }
        }

        #endregion
    }
}

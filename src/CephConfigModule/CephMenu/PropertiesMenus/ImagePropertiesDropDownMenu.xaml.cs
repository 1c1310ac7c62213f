/*
 * Edits one ImageElement in place. Initialize copies the element's grayscale, border and
 * free-ratio flags and its source kind into the radio buttons, and every Checked handler then
 * writes straight back into that element, so there is no separate apply step. The slot holds
 * either a fixed bitmap in FixedSource or an associated NewImageType, and the handlers that set
 * one clear the other. The composite side lists existing image types from the shared model as
 * ImageTypeButtons and offers a form that builds a new type from a kind, name, description, source
 * file and a PlantillaButton template. Initialize must run before any radio is touched, because
 * every handler dereferences _image.
 */
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    /// <summary>
    /// Interaction logic for ImagePropertiesDropDownMenu.xaml
    /// </summary>
    public partial class ImagePropertiesDropDownMenu : DropDownMenu
    {
        public ImagePropertiesDropDownMenu()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds the menu to the given element and sets each radio to the element's state; setting
        /// IsChecked fires the matching Checked handler, so the visibility changes and list loading
        /// happen here as side effects.
        /// </summary>
        public void Initialize(ImageElement image, bool isNew)
        {
            IsExpanded = false;
            // Must be stored before any IsChecked assignment below, because the Checked handlers
            // read and write _image.
            _image = image;
            _imageType = image.AssociateImageType;
            // A trailing "#_SI" or "#_CI" on the name selects the fixed or composite branch even
            // when no source is set yet; the suffix is stripped from the name either way, so
            // "Lateral#_CI" becomes "Lateral".
            if (image.FixedSource != null || image.Name.EndsWith("#_SI"))
            {
                image.Name = image.Name.Replace("#_SI", string.Empty);
                if (image.FixedSource != null)
                {
                    SelectedImageFija.Source = image.FixedSource;
                }
                else
                {
                    image.FixedSource = (BitmapSource)SelectedImageFija.Source;
                }
                ImagenFijaRadio.IsChecked = true;
            }
            else if (image.AssociateImageType != null || image.Name.EndsWith("#_CI"))
            {
                image.Name = image.Name.Replace("#_CI", string.Empty);
                // For a new element the composite form is not pre-filled; only the general buttons
                // panel is shown.
                if(!isNew)
                {
                    if (image.AssociateImageType != null)
                    {
                        BitmapImage imagenOriginal = image.AssociateImageType.GetOriginalBitmap();
                        if (imagenOriginal != null)
                        {
                            SelectedImageCompuesta.Source = imagenOriginal;
                            _imagenSelecionada = imagenOriginal;
                            if (image.AssociateImageType.NewImageTypeKind == NewImageTypeKind.Photo)
                            {
                                // Checking a kind radio runs CargarPlantillas, which fills
                                // WrapPanel_Plantillas; the template search below depends on that
                                // having happened first.
                                TipoFotoRadio.IsChecked = true;
                            }
                            else
                            {
                                TipoRxRadio.IsChecked = true;
                            }
                            // Picks the first template button whose file name, preceded by "/",
                            // ends the unescaped stored pattern URI; if none matches, no template is marked.
                            var plantilla = WrapPanel_Plantillas.Children.OfType<PlantillaButton>().Where(e => Uri.UnescapeDataString(image.AssociateImageType.PatternImage.AbsoluteUri).EndsWith("/" + e._plantillaRutaImagen)).FirstOrDefault();
                            if (plantilla != null)
                            {
                                plantilla.Cheked = true;
                                // Builds the same pack URI that Plantilla_Click builds, so the
                                // preview and _plantillaSeleccionada match a later manual
                                // selection.
                                _plantillaSeleccionada = new Uri("pack://application:,,,/Gioconda;component/Imagenes/plantillas/" + plantilla._plantillaRutaImagen, UriKind.RelativeOrAbsolute);
                                SelectedPlantillaCompuesta.Source = new BitmapImage(_plantillaSeleccionada);
                            }
                        }
                    }
                }
                else
                {
                    panelBotonesGenerales.Visibility = Visibility.Visible;
                }
                // Raises ImagenCompuestaRadio_Checked, which rebuilds the image type list and,
                // when the element has no type yet, associates the first one.
                ImagenCompuestaRadio.IsChecked = true;
            }

            // Each branch checks one radio of its group; the handler then writes the same value
            // back to _image, which leaves the element unchanged.
            if(_image.IsGrayScale) 
            {
                IsGrayScaleRadio.IsChecked = true;
            }
            else
            {
                NotIsGrayScaleRadio.IsChecked = true;
            }
            if(_image.IsBordered)
            {
                IsBorderedRadio.IsChecked = true;
            }
            else
            {
                NotIsBorderedRadio.IsChecked = true;
            }
            if(_image.IsFreeRatio)
            {
                IsFreeRatioRadio.IsChecked = true;
            }
            else
            {
                NotIsFreeRatioRadio.IsChecked = true;
            }
        }

        #region Variables
        private ImageElement _image;
        private NewImageType _imageType;

        /// <summary>
        /// Placeholder "+" image shown in the composite picker; AceptarCompuesta_Click compares the
        /// preview against this exact instance to tell whether a real file was chosen.
        /// </summary>
        private readonly BitmapImage _imagenMas = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/simboloMas.png", UriKind.RelativeOrAbsolute));

        /// <summary>
        /// Last bitmap picked through either file dialog, also the preview of an existing type
        /// after Initialize.
        /// </summary>
        private BitmapImage _imagenSelecionada;
        /// <summary>
        /// Pack URI of the chosen template, or null when no template button is checked; it becomes
        /// PatternImage of a new type.
        /// </summary>
        private Uri _plantillaSeleccionada;
        /// <summary>
        /// Raw bytes of the file picked in the composite form, stored into the new type on accept.
        /// </summary>
        private byte[] _newBytes;

        /// <summary>
        /// Template file names offered for photo types; each is appended to the plantillas pack
        /// folder path to form its URI.
        /// </summary>
        protected string[] plantillasFoto = new string[]
        {
            "bocaabierta.png",
            "cuerpo.png",
            "derecha model.png",
            "derecha.png",
            "derechamodel.png",
            "fotofrontal.png",
            "fotolateral.png",
            "fotolateral sonrisa.png",
            "fotolateral izquierda.png",
            "fotolateral izquierda sonrisa.png",
            "frontal.png",
            "giro 45 derecha.png",
            "giro 45 derecha sonrisa.png",
            "giro 45 izquierda.png",
            "giro 45 izquierda sonrisa.png",
            "izquierda model.png",
            "izquierda.png",
            "izquierdamodel.png",
            "mandibula model.png",
            "mandibula.png",
            "mandibulamodel.png",
            "maxilar model.png",
            "Maxilar.png",
            "maxilarmodel.png",
            "sonrisaforzada.png",
            "superior.png"
        };
        /// <summary>
        /// Template file names offered for X-ray types; "superior.png" also appears in the photo
        /// list.
        /// </summary>
        protected string[] plantillasRx = new string[]
        {
            "rayosxfrontal.png",
            "rayosxlateral.png",
            "panoramica.png",
            "superior.png",
            "mano.png",
            "overbite.png",
            "overjet.png"
        };
        #endregion

        /// <summary>
        /// Keeps at most one template checked: every other button is unchecked, and the clicked
        /// button's own Cheked state decides whether the template is selected or cleared.
        /// </summary>
        private void Plantilla_Click(PlantillaButton plantillaButton)
        {
            // The cast holds because CargarPlantillas only ever adds PlantillaButtons to this
            // panel.
            foreach (PlantillaButton plantillaBoton in this.WrapPanel_Plantillas.Children)
            {
                if (plantillaButton != plantillaBoton)
                {
                    plantillaBoton.Cheked = false;
                }
            }
            if (plantillaButton.Cheked == true)
            {
                _plantillaSeleccionada = new Uri("pack://application:,,,/Gioconda;component/Imagenes/plantillas/" + plantillaButton._plantillaRutaImagen, UriKind.RelativeOrAbsolute);
                SelectedPlantillaCompuesta.Source = new BitmapImage(_plantillaSeleccionada);
                // A white background marks that a template is set; Transparent in the else branch
                // restores the empty look.
                stackPanel_PlantillaCompuesta.Background = System.Windows.Media.Brushes.White;
            }
            else
            {
                _plantillaSeleccionada = null;
                SelectedPlantillaCompuesta.Source = null;
                stackPanel_PlantillaCompuesta.Background = System.Windows.Media.Brushes.Transparent;
            }
        }

        public override bool Validate()
        {
            return true;
        }

        private void ImagenFijaRadio_Checked(object sender, RoutedEventArgs e)
        {
            ImagenFija.Visibility = Visibility.Visible;
            ImagenCompuesta.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Rebuilds the list of existing image types each time composite mode is chosen, so types
        /// added elsewhere in the model appear.
        /// </summary>
        private void ImagenCompuestaRadio_Checked(object sender, RoutedEventArgs e)
        {
            SelectedImageCompuesta.Source = _imagenMas;
            var model = NewGiocondaModel.GetNewGiocondaModel(false, false);
            var imageTypes = new List<NewImageType>();
            // se limpian las conpatibles
            WrapPanel_Imagenes.Children.Clear();
            // se cargan las existentes
            foreach (var newImage in model.ImageTypes)
            {
                // si la original es nula no se puede mostrar
                if (newImage.GetOriginalBitmap() == null) continue;
                // se añaden a la lista
                imageTypes.Add(newImage);

                var imageTypeButton = new ImageTypeButton();
                imageTypeButton.Initialize(newImage, null);
                imageTypeButton.ClickImageType += ImageTypeButton_Click;

                // si la imagen es aplicable y es parecida a la actual se selecciona
                if (_image.AssociateImageType != null && newImage.GetOriginalBitmap() == _image.AssociateImageType.GetOriginalBitmap() && newImage.PatternImage == _image.AssociateImageType.PatternImage && newImage.Name == _image.AssociateImageType.Name && newImage.Description == _image.AssociateImageType.Description)
                {
                    imageTypeButton.Cheked = true;
                }
                WrapPanel_Imagenes.Children.Add(imageTypeButton);
            }
            // With no current type, composite mode immediately associates the first listed type;
            // with an empty list the element stays without a type.
            if (_image.AssociateImageType == null)
            {
                if (WrapPanel_Imagenes.Children.Count > 0)
                {
                    // Every child was added in the loop above as an ImageTypeButton, so the cast
                    // holds.
                    var b = (WrapPanel_Imagenes.Children[0] as ImageTypeButton);
                    b.Cheked = true;
                    _image.AssociateImageType = b.NewImageType;
                }
            }
            ImagenFija.Visibility = Visibility.Hidden;
            ImagenCompuesta.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Lets the user pick a single image file; on OK it becomes the element's fixed source and
        /// any associated type is dropped, so the slot holds only one kind of image.
        /// </summary>
        private void imagenFija_selectImage_Click(object sender, RoutedEventArgs e)
        {
            // Configure open file dialog box 
            var dlg = new System.Windows.Forms.OpenFileDialog
            {
                Multiselect = false,
                RestoreDirectory = true,
                Filter = "Image Files(*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.GIF;*PNG"
            };

            // Show open file dialog box 
            var result = System.Windows.Forms.DialogResult.OK;
            result = dlg.ShowDialog();

            // Process open file dialog box results 
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // nos aseguramos de que realmente nos da una imagen
                using (var stream = dlg.OpenFile())
                if (stream != null)
                {
                    _imagenSelecionada = new BitmapImage(new Uri(dlg.FileName, UriKind.RelativeOrAbsolute));
                    SelectedImageFija.Source = _imagenSelecionada;
                    SelectedImageFija.Stretch = System.Windows.Media.Stretch.Uniform;
                    // Clears the composite preview and template checks so the composite side no
                    // longer reflects the replaced type.
                    SelectedImageCompuesta.Source = null;

                    _image.FixedSource = _imagenSelecionada;
                    _image.AssociateImageType = null;

                    // se quitan los checks de las plantillas
                    foreach (PlantillaButton plantillaBoton in this.WrapPanel_Plantillas.Children)
                    {
                        plantillaBoton.Cheked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Picks the source file for a new composite type; the bytes are read now and only stored
        /// on the type when Aceptar succeeds.
        /// </summary>
        private void imagenCompuesta_selectImage_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new System.Windows.Forms.OpenFileDialog
            {
                Multiselect = false,
                RestoreDirectory = true,
                Filter = "Image Files(*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.GIF;*PNG"
            };

            // Show open file dialog box 
            var result = System.Windows.Forms.DialogResult.OK;
            result = dlg.ShowDialog();

            // Process open file dialog box results 
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // nos aseguramos de que realmente nos da un archivo
                using (var stream = dlg.OpenFile())
                if (stream != null)
                {
                    _newBytes = System.IO.File.ReadAllBytes(dlg.FileName);
                    _imagenSelecionada = new BitmapImage(new Uri(dlg.FileName, UriKind.RelativeOrAbsolute));
                    SelectedImageCompuesta.Source = _imagenSelecionada;
                }
            }
        }

        /// <summary>
        /// Opens the form for a new composite type; if dropping the current type would erase it,
        /// the user must confirm first, and xxx stays true when no question is asked.
        /// </summary>
        private void AnnadirImagen_Click(object sender, RoutedEventArgs e)
        {
            bool xxx = true;
            if(_image.IsErasedAfterChange("AssociateImageType",null) && _image.AssociateImageType != null && !string.IsNullOrEmpty(_image.AssociateImageType.Name))
            {
                xxx = System.Windows.CustomMessage.Show("Eliminacion", "La anterior foto será eliminada puesto que sólo se usaba en esta proyección ¿Desea continuar?", MessageBoxButton.YesNo, CustomMessageType.Question) == MessageBoxResult.Yes;
            }
            if(xxx) 
            { 
                // Hides the list and the fixed/composite radios while the form is open;
                // OcultarCompuesta restores the list.
                panelSelector.Visibility = Visibility.Hidden;
                TexblockAnadir.Visibility = Visibility.Hidden;
                WrapPanel_Imagenes.Visibility = Visibility.Hidden;
                panelConfiguracionCompuesta.Visibility = Visibility.Visible;
                panelRadiosGenerales.Visibility = Visibility.Hidden;

                // Resets the form to its empty state: placeholder image, no template, blank name
                // and description.
                SelectedImageCompuesta.Source = _imagenMas;

                foreach (PlantillaButton plantillaBoton in this.WrapPanel_Plantillas.Children)
                {
                    plantillaBoton.Cheked = false;
                }

                TextoNombre.Text = "";
                TextoDescripcion.Text = "";

                SelectedPlantillaCompuesta.Source = null;
                stackPanel_PlantillaCompuesta.Background = System.Windows.Media.Brushes.Transparent;
            }
        }

        private void AceptarGeneral_Click(object sender, RoutedEventArgs e)
        {
        }

        private void CancelarGeneral_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Requires a template and a non-empty name; otherwise it only shows a message and keeps
        /// the form open.
        /// </summary>
        private void AceptarCompuesta_Click(object sender, RoutedEventArgs e)
        {
            if(SelectedPlantillaCompuesta.Source == null || TextoNombre.Text.Equals(""))
            {
                System.Windows.CustomMessage.Show("Faltan datos", "Debe escribir un nombre y seleccionar una imagen y una plantilla", MessageBoxButton.OK, CustomMessageType.Information);
            }
            else
            {
                // Clears the fixed source so the element is left holding only the new composite
                // type.
                SelectedImageFija.Source = null;
                _image.FixedSource = null;
                var newImageType = new NewImageType
                {
                    Name = TextoNombre.Text,
                    Description = TextoDescripcion.Text,
                    PatternImage = _plantillaSeleccionada
                };
                var actualImageType = newImageType;
                // Bytes are stored only when a file was read and the preview is no longer the "+"
                // placeholder; otherwise the type has no original bytes.
                if (_newBytes != null && SelectedImageCompuesta.Source != _imagenMas)
                {
                    actualImageType.SetOriginalBytesIntoStream(_newBytes);
                }
                _image.AssociateImageType = actualImageType;
                // Runs after the type has been associated with the element and before its button
                // is created.
                ImageTypeData.GenerateCalibratedImage(actualImageType, true);

                ImageTypeButton imageTypeButton = new ImageTypeButton();
                imageTypeButton.ClickImageType += ImageTypeButton_Click;
                NewImageTypeKind? newImageTypeKind;
                // Neither kind radio checked counts as Foto, because only an explicit X-ray choice
                // selects RayosX.
                if (TipoRxRadio.IsChecked == true)
                {
                    newImageTypeKind = NewImageTypeKind.Rx;
                }
                else
                {
                    newImageTypeKind = NewImageTypeKind.Photo;
                }
                imageTypeButton.Initialize(_image.AssociateImageType, newImageTypeKind);
                // The new button becomes the only checked one, matching the element's new
                // association.
                foreach (var imageTypeButton2 in WrapPanel_Imagenes.Children.OfType<ImageTypeButton>())
                {
                    imageTypeButton2.Cheked = false;
                }
                imageTypeButton.Cheked = true;
                WrapPanel_Imagenes.Children.Add(imageTypeButton);
                
                OcultarCompuesta();
            }
        }
        /// <summary>
        /// Returns from the creation form to the type list; it does not touch the element, so a
        /// cancelled form changes nothing.
        /// </summary>
        private void OcultarCompuesta()
        {
            panelSelector.Visibility = Visibility.Visible;
            TexblockAnadir.Visibility = Visibility.Visible;
            WrapPanel_Imagenes.Visibility = Visibility.Visible;
            panelConfiguracionCompuesta.Visibility = Visibility.Hidden;
            panelRadiosGenerales.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Asks before closing the form; the typed values are left in the controls until
        /// AnnadirImagen_Click resets them.
        /// </summary>
        private void CancelarCompuesta_Click(object sender, RoutedEventArgs e)
        {
            var result = System.Windows.CustomMessage.Show("Cancelar creación de imagen", "Va a cancelar la creación de una nueva imagen perderá todos los datos relacionados con ella, ¿Desea continuar?", MessageBoxButton.OKCancel, CustomMessageType.Question);
            if(result == MessageBoxResult.OK)
            {
                OcultarCompuesta();
            }
        }

        public event ImageTypeChangedHandler ImageTypeChanged;

        public delegate void ImageTypeChangedHandler(NewImageType newImageTypeClicked);

        /// <summary>
        /// Single selection over the type list: unchecks all buttons, checks the clicked one and
        /// associates its type with the element.
        /// </summary>
        private void ImageTypeButton_Click(ImageTypeButton imageTypeButton)
        {
            foreach (var imageTypeButton2 in WrapPanel_Imagenes.Children.OfType<ImageTypeButton>())
            {
                imageTypeButton2.Cheked = false;
            }
            imageTypeButton.Cheked = true;
            _image.AssociateImageType = imageTypeButton.NewImageType;
        }

        private void TipoRxRadio_Checked(object sender, RoutedEventArgs e)
        {
            CargarPlantillas(NewImageTypeKind.Rx);
        }

        private void TipoFotoRadio_Checked(object sender, RoutedEventArgs e)
        {
            CargarPlantillas(NewImageTypeKind.Photo);
        }

        /// <summary>
        /// Replaces the template buttons with the list for the given kind; changing the kind
        /// therefore unchecks every template button, since the new buttons start fresh.
        /// </summary>
        private void CargarPlantillas(NewImageTypeKind newImageTypeKind)
        {
            string[] _plantilla;
            if (newImageTypeKind == NewImageTypeKind.Photo)
            {
                _plantilla = plantillasFoto;
            }
            else
            {
                _plantilla = plantillasRx;
            }

            WrapPanel_Plantillas.Children.Clear();
            foreach (string p in _plantilla)
            {
                var plantillaButton = new PlantillaButton();
                plantillaButton.Initialize(p);
                // Every template button reports its clicks to Plantilla_Click, which keeps the
                // selection exclusive.
                plantillaButton.ClickPlantilla += new PlantillaButton.ClickPlantillaHandler(this.Plantilla_Click);
                WrapPanel_Plantillas.Children.Add(plantillaButton);
            }
        }

        /// <summary>
        /// The six flag handlers write straight into _image, so each choice takes effect when the
        /// radio is checked.
        /// </summary>
        private void IsGrayScaleRadio_Checked(object sender, RoutedEventArgs e)
        {
            _image.IsGrayScale = true;
        }

        private void NotIsGrayScaleRadio_Checked(object sender, RoutedEventArgs e)
        {
            _image.IsGrayScale = false;
        }

        private void IsBorderedRadio_Checked(object sender, RoutedEventArgs e)
        {
            _image.IsBordered = true;
        }

        private void NotIsBorderedRadio_Checked(object sender, RoutedEventArgs e)
        {
            _image.IsBordered = false;
        }

        private void IsFreeRatio_Checked(object sender, RoutedEventArgs e)
        {
            _image.IsFreeRatio = true;
        }

        private void NotIsFreeRatio_Checked(object sender, RoutedEventArgs e)
        {
            _image.IsFreeRatio = false;
        }
    }
}

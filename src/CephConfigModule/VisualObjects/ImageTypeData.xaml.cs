/*
 * Lets the user choose, edit or delete the main image of one kind (photo or X-ray) for the first
 * report's projection of the active study, and keeps the study's calibrated image list in step
 * with that choice. Initialize sets the labels and which panels show. The Select button opens
 * ListaImagesType, whose choice comes back through ListaImagesType_ImageTypeChanged; the Modify
 * button opens the edit panel built by ShowModify, where a file and a template are picked and then
 * accepted or cancelled. _imageType holds the image type being shown or edited, and
 * _previousImageType holds the one whose study image must be dropped. Both notifiers remove the
 * study image tied to _previousImageType and then rebuild one for _imageType through
 * GenerateCalibratedImage. Initialize must run before any button is used.
 */
using Forms=System.Windows.Forms; //this is added to avoid namespace conflicts between Windows Forms and WPF types
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using System.Windows.Controls.Primitives;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    public partial class ImageTypeData : UserControl
    {
        /// <summary>
        /// Image type shown or being edited; null after a delete, or after a cancel when there was
        /// no previous one.
        /// </summary>
        private NewImageType _imageType;
        /// <summary>
        /// The kind decides the label text, which template list ShowModify offers, and whether
        /// MainPhoto or MainRx of the projection is written.
        /// </summary>
        private NewImageTypeKind _NewImageTypeKind;
        public NewImageTypeKind NewImageTypeKind
        {
            get { return _NewImageTypeKind; }
            set { _NewImageTypeKind = value; }
        }
        /// <summary>
        /// Bitmap shown in SelectedImage: a loaded file, the image type's original bitmap, or the
        /// placeholder resource, which ValidarFormularioImageType treats as no image chosen.
        /// </summary>
        private BitmapImage _imagenSelecionada;

        /// <summary>
        /// Validation puts bordeError on a missing image or template; bordeNormal is transparent,
        /// so the border keeps its space but is not drawn.
        /// </summary>
        private Brush bordeError = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFC04D8B"));
        private Brush bordeNormal = new SolidColorBrush( Colors.Transparent);

        private List<NewImageType> _listaImagenes;

        /// <summary>
        /// Pack URI of the checked template, set by Plantilla_Click or by ShowModify when it
        /// matches the image type's PatternImage; null fails validation.
        /// </summary>
        private Uri _plantillaSeleccionada;

        /// <summary>
        /// Template file names offered for photos. ShowModify turns each into a PlantillaButton,
        /// and the names are used as written, spaces and case included.
        /// </summary>
        protected string[] plantillasFoto = new string[]{
            "bocaabierta.png", 
            "cuerpo.png", 
            "derecha model.png", 
            "derecha.png", 
            "derechamodel.png", 
            "fotofrontal.png", 
            "fotolateral.png", 
            "frontal.png", 
            "giro 45 derecha.png", 
            "giro 45 izquierda.png", 
            "giro45derecha.png", 
            "giro45izquierda.png", 
            "izquierda model.png", 
            "izquierda.png", 
            "izquierdamodel.png", 
            "labiosrelajados.png", 
            "labiossonrisa.png", 
            "mandibula model.png", 
            "mandibula.png", 
            "mandibulamodel.png", 
            "maxilar model.png", 
            "Maxilar.png", 
            "maxilarmodel.png", 
            "oclusionderecha.png", 
            "oclusionizquierda.png", 
            "resaltederecho.png", 
            "resaltefrontal.png", 
            "resalteizquierdo.png", 
            "sonrisaforzada.png"};

        /// <summary>
        /// Template file names offered when the kind is RX.
        /// </summary>
        protected string[] plantillasRx = new string[]{
            "rayosxfrontal.png", 
            "rayosxlateral.png", 
            "panoramica.png", 
            "superior.png", 
            "mano.png", 
            "overbite.png", 
            "overjet.png"};

        /// <summary>
        /// Image type whose calibrated image the next OnChageImageType or OnIsModifing removes from
        /// the study; cancel also restores it as _imageType.
        /// </summary>
        private NewImageType _previousImageType;

        /// <summary>
        /// Bytes of a picked file. It is cleared when an edit session starts and again as soon as
        /// the bytes are copied into the image type.
        /// </summary>
        private byte[] _newBytes;

        public delegate void ImageTypeChangedHandler(NewImageType projectionClicked);
        /// <summary>
        /// Raised with the current image type, which is null after an RX delete, once the study's
        /// images have been updated.
        /// </summary>
        public event ImageTypeChangedHandler ImageTypeChanged;
        /// <summary>
        /// Drops the study image bound to _previousImageType, then either rebuilds the calibrated
        /// image for _imageType, overwriting any existing one, or sets _imageType to null.
        /// Listeners then get the result, so passing false is how a deletion reports null.
        /// </summary>
        public void OnChageImageType(bool isGenerateCalibrateImage = true)
        {
            // I remove if there was a image Type with the id erased
            var oldImageWithOldId = ReportsMenu.ExampleCase.ActiveStudy.Images.FirstOrDefault(e => e.ImageType == _previousImageType);
            if (oldImageWithOldId != null)
            {
                ReportsMenu.ExampleCase.ActiveStudy.Images.Remove(oldImageWithOldId);
            }

            if (isGenerateCalibrateImage)
            {
                GenerateCalibratedImage(_imageType, true);
            }
            else
            {
                _imageType = null;
            }


            // Copying the delegate to a local means a handler unsubscribing between the null check
            // and the call cannot cause a null call.
            ImageTypeChangedHandler handler = ImageTypeChanged;
            if (handler != null)
            {
                handler(_imageType);
            }
        }

        public delegate void IsModifingHandler(ImageTypeData sender, bool isModifing);
        public event IsModifingHandler IsModifing;
        /// <summary>
        /// Does the same cleanup as OnChageImageType but always rebuilds the calibrated image. It
        /// then tells listeners, with this control as sender, whether an edit session starts (true)
        /// or ends (false).
        /// </summary>
        public void OnIsModifing(bool isModifing)
        {
            var oldImageWithOldId = ReportsMenu.ExampleCase.ActiveStudy.Images.FirstOrDefault(e => e.ImageType == _previousImageType);
            if (oldImageWithOldId != null)
            {
                ReportsMenu.ExampleCase.ActiveStudy.Images.Remove(oldImageWithOldId);
            }
            GenerateCalibratedImage(_imageType, true);
            IsModifingHandler handler = IsModifing;
            if (handler != null)
            {
                handler(this, isModifing);
            }
        }
        public ImageTypeData()
        {
            InitializeComponent();
            // The list's choices are handled from construction, before Initialize has given the
            // list its data.
            ListaImagesType.ImageTypeChanged += ListaImagesType_ImageTypeChanged;
        }

        //Este metodo debe llamarse para inicalizrlo como si fuese contructor
        public void Initialize(NewImageType imageType, NewImageTypeKind newImageTypeKind)
        {
            // Resets to the view state: edit panel, list and templates are hidden, and the texts
            // are built from the kind.
            _imageType = imageType;
            NewImageTypeKind = newImageTypeKind;
            PanelModificacion.Visibility = Visibility.Collapsed;
            ListaImagesType.Visibility = Visibility.Collapsed;
            PanelPantillas.Visibility = Visibility.Collapsed;
            imagenTypeInformationData.Visibility = Visibility.Visible;

            // For a kind other than Foto or RX, textFoto stays empty and labels read only
            // "Seleccionar " and similar.
            string textFoto = "";
            if (newImageTypeKind == NewImageTypeKind.Photo)
            {
                textFoto = "Foto";
            }
            else if (newImageTypeKind == NewImageTypeKind.Rx)
            {
                textFoto = "Rx";
            }

            button_Seleccionar.Titulo = "Seleccionar "+ textFoto;
            button_Seleccionar.SubTitulo = "Seleccione la "+textFoto+" principal";
            button_Seleccionar.ToolTip = "Seleccionar "+ textFoto;
            LabelPrincipal.Content = textFoto+" Principal";

            RunInformacion.Text = "Seleccione la imagen que desea utilizar como " + textFoto + " Principal";


            // Modify, Delete and the view panel appear only for a non-null, non-ReadOnly image
            // type that has a name; otherwise only Select is offered.
            if (imageType != null && !imageType.ReadOnly && !string.IsNullOrEmpty(imageType.Name))
            {
                button_Modificar.Titulo = "Modificar " + textFoto;
                button_Modificar.SubTitulo = "Modifique la "+textFoto+" principal";
                button_Modificar.ToolTip = "Modificar Foto" + textFoto;
                button_Modificar.Visibility = Visibility.Visible;

                button_Eliminar.Titulo = "Eliminar " + textFoto;
                button_Eliminar.SubTitulo = "Elimine la "+textFoto+" principal";
                button_Eliminar.ToolTip = "Elimine Foto" + textFoto;
                button_Eliminar.Visibility = Visibility.Visible;

                PanelVisualizacion.Visibility = Visibility.Visible;
            }
            else
            {
                button_Modificar.Visibility = Visibility.Collapsed;
                button_Eliminar.Visibility = Visibility.Collapsed;

                PanelVisualizacion.Visibility = Visibility.Collapsed;
            }
            // Both information views and the list get the same image type, so they agree on what
            // is shown.
            imagenTypeInformationDataVisualizacion.Initialize(imageType, NewImageTypeKind);
            imagenTypeInformationData.Initialize(imageType, NewImageTypeKind);

            ListaImagesType.Initialize(_imageType, newImageTypeKind);

        }

        /// <summary>
        /// Handles a choice from ListaImagesType. A non-null choice becomes both current and
        /// previous, so OnIsModifing(false) replaces its study image and closes the session. A null
        /// choice means a new image is wanted: the projection's current MainPhoto or MainRx is
        /// remembered as previous so it can be removed or restored, a blank image type of this kind
        /// is created, and the template choice is cleared.
        /// </summary>
        private void ListaImagesType_ImageTypeChanged(NewImageType newImageTypeClicked)
        {
            bool newShowModified = false;
            _imageType = newImageTypeClicked;
            ListaImagesType.Visibility = Visibility.Collapsed;
            if (newImageTypeClicked != null)
            {
                _previousImageType = _imageType;
                OnIsModifing(false);
            }
            else
            {
                if (NewImageTypeKind == NewImageTypeKind.Photo)
                {
                    _previousImageType = ReportsMenu.ExampleCase.ActiveStudy.Configuration.Reports.First().Projection.MainPhoto;
                }
                else
                {
                    _previousImageType = ReportsMenu.ExampleCase.ActiveStudy.Configuration.Reports.First().Projection.MainRx;
                }
                _imageType = new NewImageType(NewImageTypeKind);
                newImageTypeClicked = _imageType;
                _plantillaSeleccionada = null;
                newShowModified = true;
            }
            imagenTypeInformationData.Visibility = Visibility.Visible;
            // Initialize hides the edit panel, so ShowModify must come after it for the new-image
            // case to open in edit mode.
            Initialize(_imageType, NewImageTypeKind);
            if (newShowModified)
            {
                ShowModify();
            }
            // Rebuilds the calibrated image for the current type and notifies listeners; for a new
            // image this adds a CalibratedImage without bytes.
            OnChageImageType(true);
        }
        /// <summary>
        /// Opens the list of existing image types for this kind, hides the view, templates and edit
        /// fields, and signals that editing has started.
        /// </summary>
        private void button_Seleccionar_Click(object sender, RoutedEventArgs e)
        {
            _newBytes = null;
            ListaImagesType.Initialize(_imageType, NewImageTypeKind);
            PanelModificacion.Visibility = Visibility.Visible;
            PanelVisualizacion.Visibility = Visibility.Collapsed;
            ListaImagesType.Visibility = Visibility.Visible;
            PanelPantillas.Visibility = Visibility.Collapsed;
            imagenTypeInformationData.Visibility = Visibility.Collapsed;
            OnIsModifing(true);
        }

        /// <summary>
        /// Remembering the current type as previous lets Cancel restore it and lets the next
        /// notification remove its stale calibrated image.
        /// </summary>
        private void button_Modificar_Click(object sender, RoutedEventArgs e)
        {
            _newBytes = null;

            _previousImageType = _imageType;
            ShowModify();
            OnIsModifing(true);
        }

        /// <summary>
        /// Deletes the main image of this kind after a Yes. For RX the warning says the projection
        /// may be lost; for photos it says only the current projection is affected. pluginId names
        /// the projection property passed to IsErasedAfterChange.
        /// </summary>
        private void button_Eliminar_Click(object sender, RoutedEventArgs e)
        {
            string textMostrar = "Si elimina la {0} puede perder la proyección";
            string textFoto;

            string pluginId;

            if (NewImageTypeKind == NewImageTypeKind.Rx)
            {
                textFoto = "radiografia";
                textMostrar = String.Format(textMostrar, textFoto);
                pluginId = "MainRx";
            }
            else
            {
                textFoto = "fotografia";
                pluginId = "MainPhoto";
                textMostrar = "Sólo se eliminará de la proyección actual";

            }

            // When IsErasedAfterChange returns true, a second confirmation is shown, and answering
            // No there cancels the whole delete.
            var messageBoxResult = CustomMessage.Show("¿Desea eliminar la " + textFoto + " ?", textMostrar, MessageBoxButton.YesNo, CustomMessageType.Idea);
            if (messageBoxResult == MessageBoxResult.Yes)
            {
                // Si no está usando lo pierdes y elimino
                if (!ReportsMenu.ExampleCase.ActiveStudy.Configuration.Reports.First().Projection.IsErasedAfterChange(pluginId, null) || CustomMessage.Show("Eliminacion definitva", "La anterior " + textFoto + " será eliminada por copmleto puesto que sólo se usaba en esta proyección ¿Desea continuar?", MessageBoxButton.YesNo, CustomMessageType.Idea) == MessageBoxResult.Yes)
                {
                    PanelModificacion.Visibility = Visibility.Collapsed;
                    PanelVisualizacion.Visibility = Visibility.Collapsed;
                    ListaImagesType.Visibility = Visibility.Collapsed;
                    PanelPantillas.Visibility = Visibility.Collapsed;
                    imagenTypeInformationData.Visibility = Visibility.Collapsed;

                    var imageToEdit = ReportsMenu.ExampleCase.ActiveStudy.Images.FirstOrDefault(el => el.ImageType == _imageType);
                    ReportsMenu.ExampleCase.ActiveStudy.Images.Remove(imageToEdit);
                    // Only RX notifies listeners, through OnChageImageType(false), and this
                    // happens before _previousImageType is cleared. Photos clear MainPhoto without
                    // raising ImageTypeChanged.
                    if (NewImageTypeKind == NewImageTypeKind.Rx)
                    {
                        ReportsMenu.ExampleCase.ActiveStudy.Configuration.Reports.First().Projection.MainRx = null;
                        OnChageImageType(false);
                    }
                    if (NewImageTypeKind == NewImageTypeKind.Photo)
                    {
                        ReportsMenu.ExampleCase.ActiveStudy.Configuration.Reports.First().Projection.MainPhoto = null;
                    }
                    _plantillaSeleccionada = null;
                    _previousImageType = null;


                    // With _previousImageType cleared and a null image type, Initialize leaves
                    // only the Select button.
                    Initialize(null, NewImageTypeKind);
                }
            }
        }

        /// <summary>
        /// Makes the template buttons act like a radio group by unchecking every other button. The
        /// clicked button's own checked state then decides whether its template is chosen or the
        /// choice is cleared, so clicking a checked button again deselects it.
        /// </summary>
        private void Plantilla_Click(PlantillaButton plantillaButton)
        {
            // The cast holds because ShowModify fills WrapPanel_Plantillas with PlantillaButton
            // items only.
            foreach (PlantillaButton button in WrapPanel_Plantillas.Children)
            {
                if (plantillaButton != button)
                {
                    button.Cheked = false;
                }
            }

            if (plantillaButton.Cheked.GetValueOrDefault())
            {
                // Pack URI into this assembly's Imagenes/plantillas folder, built from the
                // button's _plantillaRutaImagen.
                _plantillaSeleccionada = new Uri("pack://application:,,,/Gioconda;component/Imagenes/plantillas/" + plantillaButton._plantillaRutaImagen, UriKind.RelativeOrAbsolute);
            }
            else
            {
                _plantillaSeleccionada = null;
            }
        }

        /// <summary>
        /// Opens the edit panel with templates and resets both error borders. It rebuilds the
        /// template buttons for the kind and pre-checks the one whose GetUriFromPlantillaName URI
        /// matches _imageType.PatternImage, which also sets _plantillaSeleccionada. _imageType must
        /// be non-null here.
        /// </summary>
        public void ShowModify()
        {
            PanelModificacion.Visibility = Visibility.Visible;
            PanelVisualizacion.Visibility = Visibility.Collapsed;
            ListaImagesType.Visibility = Visibility.Collapsed;
            PanelPantillas.Visibility = Visibility.Visible;
            imagenTypeInformationData.Visibility = Visibility.Visible;
            Border_Plantillas.BorderBrush = bordeNormal;
            button_selectImage.BorderBrush = bordeNormal;
            // Clearing drops the old buttons and their ClickPlantilla handlers, so repeated calls
            // neither duplicate buttons nor fire twice.
            WrapPanel_Plantillas.Children.Clear();

            string[] plantillas = null;
            if (NewImageTypeKind == NewImageTypeKind.Rx)
            {
                plantillas = plantillasRx;
            }
            else
            {
                plantillas = plantillasFoto;
            }
            foreach (var plantilla in plantillas)
            {
                PlantillaButton plantillaButton = new PlantillaButton();
                plantillaButton.Initialize(plantilla);

                plantillaButton.ClickPlantilla += Plantilla_Click;
                var newUri = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewImageType.GetUriFromPlantillaName(plantilla);
                // Comparing AbsoluteUri strings matches equal locations even when they are held by
                // different Uri objects.
                if (_imageType.PatternImage != null && newUri.AbsoluteUri == _imageType.PatternImage.AbsoluteUri)
                {
                    plantillaButton.Cheked = true;
                    _plantillaSeleccionada = newUri;
                }
                WrapPanel_Plantillas.Children.Add(plantillaButton);
            }

            // With no original bitmap the placeholder is shown; validation recognises it by its
            // path and reports the image as missing.
            if (_imageType.GetOriginalBitmap() == null)
            {
                _imagenSelecionada = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/simboloMas.png", UriKind.RelativeOrAbsolute));

            }
            else
            {
                _imagenSelecionada = _imageType.GetOriginalBitmap();
            }
            imagenTypeInformationData.Initialize(_imageType, NewImageTypeKind);

            // Hides a name error left over from an earlier failed validation.
            imagenTypeInformationData.TextNombre.IsErrorVisible = false;
            SelectedImage.Source = _imagenSelecionada;
        }

        /// <summary>
        /// Rolls back to the previous image type. If nothing was loaded into the current type (no
        /// original bitmap), the projection's MainPhoto or MainRx is set to the previous type, or
        /// to null when there was none. If a bitmap exists, the projection is left alone.
        /// _imageType then becomes _previousImageType, possibly null, and both notifiers run, so
        /// the same calibrated image is removed and rebuilt twice.
        /// </summary>
        private void button_CancelarPlantilla_Click(object sender, RoutedEventArgs e)
        {
            PanelModificacion.Visibility = Visibility.Collapsed;

            bool removeFacePhoto = false;
            NewImageType newImageToRemove = null;

            if (_previousImageType == null && _imageType.GetOriginalBitmap() == null)
            {
                removeFacePhoto = true;
                newImageToRemove = null;
            }
            else if (_imageType.GetOriginalBitmap() == null)
            {
                newImageToRemove = _previousImageType;
                removeFacePhoto = true;
            }

            if (removeFacePhoto)
            {
                if (NewImageTypeKind == NewImageTypeKind.Photo)
                {
                    ReportsMenu.ExampleCase.ActiveStudy.Configuration.Reports.First().Projection.MainPhoto = newImageToRemove;
                }
                else
                {
                    ReportsMenu.ExampleCase.ActiveStudy.Configuration.Reports.First().Projection.MainRx = newImageToRemove;
                }
            }

            _imageType = _previousImageType;
            Initialize(_imageType, NewImageTypeKind);

            OnChageImageType(true);
            OnIsModifing(false);
            _plantillaSeleccionada = null;
            _newBytes = null;
        }

        /// <summary>
        /// Accepting only proceeds when validation passes. It then rebuilds the calibrated image,
        /// switches to the view state with Modify and Delete visible, refreshes the list and ends
        /// the session. Otherwise a message is shown, and the error borders have already been set
        /// by the validation.
        /// </summary>
        private void button_AceptarPlantilla_Click(object sender, RoutedEventArgs e)
        {

            if (ValidarFormularioImageType())
            {
                _imageType.Name = imagenTypeInformationData.TextBoxSuperior.Text;
                _imageType.Description = imagenTypeInformationData.TextBoxInferior.Text;
                _imageType.PatternImage = _plantillaSeleccionada;
                OnChageImageType(true);

                PanelModificacion.Visibility = Visibility.Collapsed;
                PanelVisualizacion.Visibility = Visibility.Visible;
                button_Modificar.Visibility = Visibility.Visible;
                button_Eliminar.Visibility = Visibility.Visible;
                ListaImagesType.Initialize(_imageType, NewImageTypeKind);
                OnIsModifing(false);
                _plantillaSeleccionada = null;
            }
            else
            {
                CustomMessage.Show("Antes de continuar", "Rellene los campos", MessageBoxButton.OK, CustomMessageType.Information);
            }

        }

        /// <summary>
        /// Opens a single-file dialog. On OK it shows the picked file and copies the name,
        /// description, chosen template and file bytes into _imageType. The name, description and
        /// template are taken as they are when the file is picked, so later edits to them are not
        /// copied here.
        /// </summary>
        private void button_selectImage_Click(object sender, RoutedEventArgs e)
        {
            Forms.OpenFileDialog fileDialog = new Forms.OpenFileDialog();
            fileDialog.Multiselect = false;
            fileDialog.RestoreDirectory = true;
            fileDialog.Filter = "Image Files(*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.GIF;*PNG";
            Forms.DialogResult result = Forms.DialogResult.OK;
            result = fileDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                var fileStream = fileDialog.OpenFile();
                if (fileStream != null)
                {
                    fileStream.Dispose();

                    // The bytes are read by path, and the displayed BitmapImage is also loaded
                    // from that path.
                    _newBytes = File.ReadAllBytes(fileDialog.FileName);
                    _imagenSelecionada = new BitmapImage(new Uri(fileDialog.FileName, UriKind.RelativeOrAbsolute));

                    SelectedImage.Source = _imagenSelecionada;
                    _imageType.Name = imagenTypeInformationData.TextBoxSuperior.Text;
                    _imageType.Description = imagenTypeInformationData.TextBoxInferior.Text;
                    _imageType.PatternImage = _plantillaSeleccionada;
                    if (_newBytes != null)
                    {
                        _imageType.SetOriginalBytesIntoStream(_newBytes);
                    }
                    _newBytes = null;
                    imagenTypeInformationDataVisualizacion.Initialize(_imageType, NewImageTypeKind);
                }
            }
        }

        /// <summary>
        /// Marks each missing piece with an error border. It returns true only when the name text
        /// is non-empty, a real image is chosen (not null and not the placeholder) and a template
        /// is selected. The name error is only ever switched on here; ShowModify clears it.
        /// </summary>
        protected bool ValidarFormularioImageType()
        {
            bool esValido = false;
            if (string.IsNullOrEmpty(imagenTypeInformationData.TextBoxSuperior.Text))
            {
                imagenTypeInformationData.TextBoxSuperior.IsErrorVisible = true;
            }
            if (_imagenSelecionada == null
                || _imagenSelecionada.UriSource != null && _imagenSelecionada.UriSource.AbsolutePath.Equals("/Gioconda;component/Imagenes/simboloMas.png"))
            {
                button_selectImage.BorderBrush = bordeError;
            }
            else
            {
                button_selectImage.BorderBrush = bordeNormal;
            }
            if (_plantillaSeleccionada == null)
            {
                Border_Plantillas.BorderBrush = bordeError;
            }
            else
            {
                Border_Plantillas.BorderBrush = bordeNormal;
            }

            if (_imagenSelecionada != null
                && (_imagenSelecionada.UriSource == null || !_imagenSelecionada.UriSource.AbsolutePath.Equals("/Gioconda;component/Imagenes/simboloMas.png"))
                && _plantillaSeleccionada != null
                && !string.IsNullOrEmpty(imagenTypeInformationData.TextBoxSuperior.Text))
            {
                esValido = true;
            }
            return esValido;
        }

        /// <summary>
        /// Adds a CalibratedImage for the image type to the study's images; a null type does
        /// nothing. With overWrite, an existing entry for the same type is replaced; without it,
        /// the existing entry is kept and nothing is added. A type with no original bitmap still
        /// gets an entry, but without settings, canvas size, DPI or bytes.
        /// </summary>
        internal static void GenerateCalibratedImage(NewImageType imageType, bool overWrite)
        {
            if (imageType != null)
            {
                var existingImageType = ReportsMenu.ExampleCase.ActiveStudy.Images.FirstOrDefault(e => e.ImageType == imageType);
                if (existingImageType != null)
                {
                    if (overWrite)
                    {
                        ReportsMenu.ExampleCase.ActiveStudy.Images.Remove(existingImageType);
                    }
                    else
                    {
                        return;
                    }
                }

                CalibratedImage newCalibratedImage = new CalibratedImage(imageType);

                //Creation of new element
                var imageToSave = imageType.GetOriginalBitmap();
                if (imageToSave != null)
                {
                    //Change InkCanvasSize
                    double width, height;
                    // The long side is set to InkCanvasLongSide and the other side keeps the
                    // aspect ratio. If the long side were 1000, a 3000×2000 image gives width 1000
                    // and height 1000×2000/3000, two thirds of it. A square image takes the else
                    // branch, so both sides equal the long side.
                    if (imageToSave.PixelWidth > imageToSave.PixelHeight)
                    {
                        width = FenraNix.NavigationControls.NavigationControl.InkCanvasLongSide;
                        height = FenraNix.NavigationControls.NavigationControl.InkCanvasLongSide * imageToSave.PixelHeight / imageToSave.PixelWidth;
                    }
                    else
                    {
                        width = FenraNix.NavigationControls.NavigationControl.InkCanvasLongSide * imageToSave.PixelWidth / imageToSave.PixelHeight;
                        height = FenraNix.NavigationControls.NavigationControl.InkCanvasLongSide;
                    }

                    // Whatever settings the constructor created are replaced by a copy of the
                    // image type's own settings.
                    newCalibratedImage.ImageSettings.Clear();
                    foreach (var item in imageType.ImageSettings)
                    {
                        newCalibratedImage.ImageSettings.Add(item.Key, item.Value);
                    }
                    newCalibratedImage.InkCanvasSize = new Point(width, height);

                    // Only the horizontal DPI is stored.
                    newCalibratedImage.Dpi = imageType.DPI.X;
                    // Every calibrated image made here gets the same AssociatedId.
                    newCalibratedImage.AssociatedId = "sampleImage";

                    newCalibratedImage.SetOriginalBytesIntoStream(imageType.GetOriginalBytesForSaveIntoReport());
                }
                ReportsMenu.ExampleCase.ActiveStudy.Images.Add(newCalibratedImage);
            }
        }
    }
}

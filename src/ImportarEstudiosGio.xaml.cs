/*
 * Lets staff browse to a saved .gio case, lists its studies as checkable rows and copies the
 * chosen studies, and optionally the case's remaining images, into the open case. Loading a file
 * fills the list and resets the image choice; the row checkboxes, the image radio buttons and the
 * select-all button keep each other in step through the button's title text. Importing walks the
 * checked rows in panel order, creates one album per study with CrearSubAlbumEstudio and, under
 * the store licence (ConsultaGratuita), uploads each image with UploadImageToGestiona and
 * rewrites its associated id. Afterwards the window is flagged as modified and the patient-case
 * panel is shown again.
 */
using Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService;
using Zenvidor.Panacea.Gioconda.UserControls;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Resources;
using Zenvidor.Panacea.Gioconda.GestionaLinkService;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using Zenvidor.Panacea.Gioconda.LicenseLinkService.ServiceLicenseReference;
using Image = System.Drawing.Image;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda
{
    /// <summary>
    /// Lógica de interacción para ImportarEstudiosGio.xaml
    /// </summary>
    public partial class ImportarEstudiosGio : UserControls.CaseGiocondaMenu
    {
        /// <summary>
        /// Static, so the window from the most recent constructor call is shared by every instance;
        /// the import step reads it to flag the case as modified.
        /// </summary>
        private static GiocondaMainWindow _parentWindow = null;
        /// <summary>
        /// The case open in the main window, which receives the imported studies and images.
        /// </summary>
        private Case _case;
        /// <summary>
        /// The case read from the selected .gio file; null until a file loads, and set back to null
        /// when the file cannot be read.
        /// </summary>
        private Case _caseImportar;
        public SetCalibrateImageDelegate SetCalibrateImage { set { this._setCalibrateImage = value; } }
        private SetCalibrateImageDelegate _setCalibrateImage;

        public ImportarEstudiosGio(Case caso, GiocondaMainWindow parentWindow)
            : base(parentWindow, PanelesVentanas.ES_ImportarEstudiosGio)
        {
            // Set before InitializeComponent so the window is in place before any XAML event can
            // fire.
            ImportarEstudiosGio._parentWindow = parentWindow;
            this._case = caso;
            InitializeComponent();
        }

        public override void Initialize()
        {
            CustomNavigation.Inicialize();
            // The default folder preference wins; the last-used folder is only read when the
            // default is null or empty.
            string lastSelectedFolder = EasyPreferences.Settings.GetNode("Folders").GetAttribute("DefaultGioFolder");
            lastSelectedFolder = (string.IsNullOrEmpty(lastSelectedFolder)) ? EasyPreferences.Settings.GetNode("Folders").GetAttribute("LastGioFolder") : lastSelectedFolder;
            CustomNavigation.SelectedFolder = lastSelectedFolder;
            PacienteCasoActual.Initialize(_case);
            
            // The imported patient and the import controls stay hidden until a file has loaded
            // successfully.
            this.PacienteCasoImportado.Visibility = System.Windows.Visibility.Hidden;
            GridImportacion.Visibility = System.Windows.Visibility.Hidden;
        }

        public override void InitializeHeader()
        {
            GiocondaMainWindow win = ((GiocondaMainWindow)GiocondaMenu.ParentWindow);
            // Sets up the shared header for this panel; the flags are passed positionally and keep
            // the order the header's Initialize method expects.
            win.Header.Initialize(true, PanelesVentanas.ES_ImportarEstudiosGio, true, true, true, false, false);
            win.Header.InitializeSubHeader(false, null, null, default(System.Windows.Media.Color), true, null, null, default(System.Windows.Media.Color), null, false);
            ((GiocondaMainWindow)GiocondaMenu.ParentWindow).Header.ActionClick = null;
        }

        public override void Volver()
        {
            // Going back returns to the patient's case panel with the same case, without importing
            // anything.
            GiocondaMenu.ShowOtherPanel(false, PanelesVentanas.MenuEditorCaso, _case);
        }

        public override bool CerrarEstudio()
        {
            // Closing leads to the study management panel and always reports success by returning
            // true.
            GiocondaMenu.ShowOtherPanel(false, PanelesVentanas.MenuEditorCaso, _case);
            return true;
        }
        public override void Dispose()
        {
            // Detaches every handler this control attached, so the navigation control and the
            // study rows can be released without calling back into it.
            CustomNavigation.SelectedFilesChanged -= CustomNavigation_SelectedFilesChanged;

            foreach (ImportarStudyControl controlImportarEstudio in PanelImportacionestudios.Children)
            {
                controlImportarEstudio.CheckedImportar -= controlImportarEstudio_CheckedImportar;
            }
        }
        #region eventHandlers
        /// <summary>
        /// Runs whenever the navigation selection changes; a null SelectedFile only shows a prompt
        /// and leaves the current list as it is.
        /// </summary>
        private void CustomNavigation_SelectedFilesChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CustomNavigation.SelectedFile != null)
            {
                // The old rows are unsubscribed before the panel is cleared, so rows that are
                // thrown away no longer call back into this control.
                foreach (ImportarStudyControl controlImportarEstudio in PanelImportacionestudios.Children)
                {
                    controlImportarEstudio.CheckedImportar -= controlImportarEstudio_CheckedImportar;
                }
                try
                {
                    // The loading window is always hidden in the finally block, even if reading
                    // the file throws.
                    Cargando.MostrarVentanaCargando("Cargando caso...");
                    Case caso = Gio.GetCaseFromGioPath(CustomNavigation.SelectedFile.FullName);
                    // The list is emptied before the null check, so a damaged file also leaves no
                    // rows, while the import grid keeps whatever visibility it had before.
                    this.PanelImportacionestudios.Children.Clear();

                    if (caso != null)
                    {
                        this._caseImportar = caso;
                        this.PacienteCasoImportado.Visibility = System.Windows.Visibility.Visible;
                        PacienteCasoImportado.Initialize(caso);
                        GridImportacion.Visibility = System.Windows.Visibility.Visible;
                        // Each new file starts with images not imported; if the radio actually
                        // changes, its Checked handler resets the select-all title.
                        NoImportarImagenes.IsChecked = true;
                        var cont = _caseImportar.GetImageList().Count;
                        // Shows how many images the imported case holds, so a case with 12 images
                        // reads "Importar imagenes del caso (12)".
                        TituloCabecera.Text = "Importar imagenes del caso (" + cont + ")";
                        foreach (Study estudio in caso.GetStudiesList())
                        {
                            ImportarStudyControl controlImportarEstudio = new ImportarStudyControl(estudio);
                            // Every row reports checkbox changes to
                            // controlImportarEstudio_CheckedImportar, which keeps the select-all
                            // title up to date.
                            controlImportarEstudio.CheckedImportar += new ImportarStudyControl.CheckedImportarEstudio(controlImportarEstudio_CheckedImportar);
                            PanelImportacionestudios.Children.Add(controlImportarEstudio);
                        }
                    }else
                    {
                        this._caseImportar = null;
                        CustomMessage.Show("Archivo .gio dañado", "El archivo seleccionado esta dañado o corrupto, por lo que no se pueden importar estudios del mismo.");
                    }
                }
                finally
                {
                    Cargando.OcultarVentanaCargando();
                }
            }
            else
            {
                CustomMessage.Show("Seleccione un archivo", "Debe seleccionar un archivo de gioconda para poder cargarlo");
            }
        }

        private void controlImportarEstudio_CheckedImportar(bool isChecked)
        {
            bool todosMarcados = true;
            foreach (ImportarStudyControl controlImportarEstudio in PanelImportacionestudios.Children)
            {
                bool isCheck = controlImportarEstudio.IsCheckedImportarEstudio;
                if (isChecked != isCheck)
                {
                    todosMarcados = false;
                    break;
                }
            }
            // IsChecked is a nullable bool, so this comparison is false while the radio is null.
            if (todosMarcados == true && ImportarImagenes.IsChecked == isChecked)
            {
                if (isChecked)
                {
                    Btn_SeleccionarTodos.Titulo = "Deseleccionar todos";
                }
                else
                {
                    Btn_SeleccionarTodos.Titulo = "Seleccionar todos";
                }
            }
            else
            {
                Btn_SeleccionarTodos.Titulo = "Seleccionar todos";
            }
        }

        /// <summary>
        /// Flips between selecting and deselecting everything. The current title decides the
        /// direction, so the title text acts as the state and must match the strings used in
        /// controlImportarEstudio_CheckedImportar.
        /// </summary>
        private void SeleccionarTodos_Click(object sender, RoutedEventArgs e)
        {
            bool isChecked = false;

            if (Btn_SeleccionarTodos.Titulo == "Seleccionar todos")
            {
                isChecked = true;
                Btn_SeleccionarTodos.Titulo = "Deseleccionar todos";
            }
            else
            {
                Btn_SeleccionarTodos.Titulo = "Seleccionar todos";
            }

            foreach (ImportarStudyControl controlImportarEstudio in PanelImportacionestudios.Children)
            {
                // Every row gets the same value, whatever it held before.
                controlImportarEstudio.IsCheckedImportarEstudio = isChecked;
            }
            // The image choice follows the selection, so selecting all also imports the case's
            // extra images and deselecting all turns them off.
            if (isChecked)
            {
                ImportarImagenes.IsChecked = true;
            }
            else
            {
                NoImportarImagenes.IsChecked = true;
            }
        }

        private void BtnImportarEstudios_Click(object sender, RoutedEventArgs e)
        {
            // The licence type is read from application-wide properties; if no value is stored the
            // cast yields null, which behaves like a licence without the store below.
            LicenseLinkService.ServiceLicenseReference.LicenseType? tipoLicencia = (LicenseLinkService.ServiceLicenseReference.LicenseType?)Application.Current.Properties["LicenseType"];

            try
            {
                System.Type imageFormatType = typeof(System.Drawing.Imaging.ImageFormat);
                // Collects the public static properties of ImageFormat, such as Png or Jpeg; they
                // are read once here and used to name the format of every uploaded image.
                PropertyInfo[] pinfoImageFormatType = imageFormatType.GetProperties(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.FlattenHierarchy);


                Cargando.MostrarVentanaCargando("Importando estudios");
                // Holds the associated ids of every image in the imported studies, so the
                // extra-images step does not add those images a second time.
                List<string> listAsociatedIds = new List<string>();

                foreach (ImportarStudyControl control in PanelImportacionestudios.Children)
                {
                    if (control.IsCheckedImportarEstudio)
                    {
                        // Called for every checked study whatever the licence; outside the
                        // store licence it returns 1 without contacting the service.
                        int idgestionaArchivos = this.CrearSubAlbumEstudio(control.StudyImportar.Name, control.StudyImportar.Date);
                        if (idgestionaArchivos == -1)
                        {
                            throw new InvalidOperationException();
                        }

                        foreach (CalibratedImage imagen in control.StudyImportar.ImageList)
                        {
                            // The id is recorded before any upload rewrites it, so the later
                            // Contains check compares against the original ids of the imported
                            // case.
                            listAsociatedIds.Add(imagen.AssociatedId);
                            if (tipoLicencia != null && tipoLicencia == LicenseType.ConsultaGratuita)
                            {
                                // Stays "jpg" when the decoded format matches none of the
                                // ImageFormat properties.
                                string imageExtension = "jpg";

                                using (MemoryStream mst = new MemoryStream(imagen.GetOriginalBytesFromResource()))
                                {

                                    using (Image img = Image.FromStream(mst))
                                    {
                                        // RawFormat reflects the encoded bytes, so a PNG resource
                                        // matches ImageFormat.Png and its extension becomes that
                                        // format's ToString() text, "Png".
                                        ImageFormat x = img.RawFormat;
                                        //comprobamosTodosFormatos
                                        foreach (PropertyInfo pinfo in pinfoImageFormatType)
                                        {
                                            if (pinfo.PropertyType == imageFormatType)
                                            {
                                                // Static properties ignore the target object, so
                                                // passing the Type here still returns the shared
                                                // ImageFormat value.
                                                ImageFormat format = (ImageFormat)pinfo.GetValue(imageFormatType, null);

                                                if (x.Equals(format))
                                                {
                                                    imageExtension = format.ToString();
                                                }
                                            }
                                        }
                                    }
                                }

                                // The file title is the image type's name or a fixed fallback;
                                // with an image type named "Frontal" and PNG bytes the upload is
                                // titled "Frontal.Png".
                                string subAlbumName = (imagen.ImageType != null) ? imagen.ImageType.Name : "Imagen_importada";

                                int idFicheroSubido = UploadImageToGestiona(idgestionaArchivos, imagen.GetOriginalBytesFromResource(), subAlbumName + "." + imageExtension);
                                if (idFicheroSubido == -1)
                                {
                                    throw new InvalidOperationException();
                                }
                                string newId = "%" + idFicheroSubido;

                                // The image's associated id becomes the uploaded file's id with a
                                // "%" prefix; if the upload fails, UploadImageToGestiona returns
                                // -1 and the import stops with an error.
                                imagen.SetAssociatedIdRespectImages(newId);
                            }

                        }
                        // The study is added to the open case and then given that case as its
                        // parent, so its images are linked to the case they now belong to.
                        _case.AddStudy(control.StudyImportar);
                        control.StudyImportar.OnlyForImport_SetParentCase(_case);
                    }
                }
                if (this.ImportarImagenes.IsChecked.HasValue && this.ImportarImagenes.IsChecked.Value)
                {
                    if (_caseImportar != null)
                    {
                        int? folderId = null;

                        // Only images whose original ids do not belong to one of the imported
                        // studies are treated as extra images.
                        foreach (CalibratedImage imagen in this._caseImportar.GetImageList())
                        {
                            if (!listAsociatedIds.Contains(imagen.AssociatedId))
                            {
                                // The "Imágenes adicionales" album is created lazily, at most
                                // once, and only if at least one extra image exists.
                                folderId = folderId ?? CrearSubAlbumEstudio("Imágenes adicionales", DateTime.Now);
                                if (folderId == -1)
                                {
                                    throw new InvalidOperationException();
                                }
                                if (tipoLicencia != null && tipoLicencia == LicenseType.ConsultaGratuita)
                                {
                                    string imageExtension = "jpg";

                                    using (MemoryStream mst = new MemoryStream(imagen.GetOriginalBytesFromResource()))
                                    {

                                        using (Image img = Image.FromStream(mst))
                                        {
                                            ImageFormat x = img.RawFormat;
                                            //comprobamosTodosFormatos
                                            foreach (PropertyInfo pinfo in pinfoImageFormatType)
                                            {
                                                if (pinfo.PropertyType == imageFormatType)
                                                {
                                                    ImageFormat format = (ImageFormat)pinfo.GetValue(imageFormatType, null);

                                                    if (x.Equals(format))
                                                    {
                                                        imageExtension = format.ToString();
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Extra images are titled with their original associated id,
                                    // cut after its last backslash by UploadImageToGestiona, plus
                                    // the detected extension.
                                    int idFicheroSubido = UploadImageToGestiona(folderId.Value, imagen.GetOriginalBytesFromResource(), imagen.AssociatedId + "." + imageExtension);
                                    if (idFicheroSubido == -1)
                                    {
                                        throw new InvalidOperationException();
                                    }
                                    string newId = "%" + idFicheroSubido;

                                    imagen.SetAssociatedIdRespectImages(newId);
                                }
                                else
                                {
                                    // Only under a licence without the store is the image
                                    // added to the open case; under the store licence it is
                                    // uploaded and its id rewritten instead.
                                    _case.AddImage(imagen);
                                }
                            }
                        }
                    }
                }


                _parentWindow.IsModifiedCase = true;
                // The changes stay in memory; the message tells the user they are written when the
                // case is next saved.
                CustomMessage.Show("Importacion realizada con éxito", "La importación se ha realizado con éxito. Los cambios se guardarán la próxima vez que guarde el caso.", MessageBoxButton.OK, CustomMessageType.Information);
                // Clearing the active study makes the case panel open without a study selected.
                _case.ActiveStudy = null;
                GiocondaMenu.ShowOtherPanel(false, PanelesVentanas.MenuEditorCaso, _case);
            }
            catch (Exception)
            {
                // Any exception ends the import here; studies and images already added to the
                // case, and files already uploaded, are left as they are.
                CustomMessage.Show("Error en la importación de los estudios", "Ha ocurrido un error en la importación de los estudios. Para asegurarse de una importación correcta es recomendable salir del caso sin guardar y volverlo a intentar la importación", MessageBoxButton.OK, CustomMessageType.Error);
            }
            finally
            {
                Cargando.OcultarVentanaCargando();
            }
        }

        /// <summary>
        /// Uploads one image to the clinic service in the given album and returns the new file id,
        /// or -1 when the service replies with anything other than an int.
        /// </summary>
        private int UploadImageToGestiona(int idCarpetaAlmacenFichero, byte[] bytes, string asociatedId)
        {
            // The timeout scales with size by integer division: 512,000 bytes gives 500 KB, then
            // 50, then 50,000. Anything under 10,240 bytes gives 0.
            int RequestTiemout = 1000 * ((bytes.Length / 1024) / 10);
            GestionaRequest _manager = new GestionaRequest(RequestTiemout);
            int idFichero = -1;

            //Ruta de la carpeta de destino en el web service
            FicheroDescriptor fd = new FicheroDescriptor()
            {
                BinaryFile = bytes,
                TamanyoFichero = bytes.Length,
                TipoFichero = FicheroType.FotoImagen,
                IdMembershipCreadorFichero = GestionaRequest.GetProfesionalLogadoId,
                IdCarpetaAlmacenFichero = idCarpetaAlmacenFichero,
                FechaAltaFichero = DateTime.Now,
                FechaFichero = DateTime.Now,
                DescripcionFichero = "",
                Path = "",
                TituloFichero = asociatedId.Substring(asociatedId.LastIndexOf('\\') + 1),
                NivelMaximoAccesoJerarquiaRol = 0
            };

            /*  PARAMETROS BINARIO DE CARGA DE FICHEROS
             *      file: Fichero a incluir en el web service
             *      isBasededatos: Discrimina si se debe añadir a la base de datos o si debe sera añadido físicamente, en este caso siempre debe ser a la base de datos 
             */
            object retvalfile = _manager.StartSyncRequest("SetFichero", new object[] { fd, true }, typeof(int));
            // The synchronous request returns an object; an int is the new file id, and any other
            // value is passed to ShowGestionaError.
            if (retvalfile is int)
            {
                idFichero = (int)retvalfile;
            }
            else
            {
                CustomMessage.ShowGestionaError("cargar los álbumes del paciente", retvalfile);
            }

            return idFichero;
        }

        /// <summary>
        /// Under the store licence, finds or creates the patient's root album and then creates a
        /// study album beneath it, returning its id or -1 on error. Any other licence returns 1
        /// without calling the service.
        /// </summary>
        private int CrearSubAlbumEstudio(string nombreestudio, DateTime fechaEstudio)
        {
            LicenseType? tipoLicencia = (LicenseType?)Application.Current.Properties["LicenseType"];

            if (tipoLicencia != null && tipoLicencia == LicenseType.ConsultaGratuita)
            {


                // Needs _case.GestionaIdPaciente to have a value; if it is null, .Value throws,
                // and the exception reaches the import's catch block.
                GestionaRequest managercarpetagestiona = new GestionaRequest(10000);

                //Realizo request para cargar las carpetas de almacenado del distinto
                object val = managercarpetagestiona.StartSyncRequest(
                    "GetCarpetasAlmacenFicheroDescriptorByIdPacienteIdClinica",
                    new Object[] { _case.GestionaIdPaciente.Value, null, new TipoCarpetaType[] { TipoCarpetaType.AlbumMixto } },
                    typeof(List<CarpetaAlmacenFicherosDescriptor>));


                /*  PARAMETROS BINARIO Para cargar las carpetas de un paciente concreto
                 *      getcarpetasalmacenficherodescriptorbyidpaciente: Llamada para que devuelva el web service
                 *      un listados de los albumes de un paciente
                 *      
                 */
                //Verificamos que los datos devueltos sean del tipo correcto
                if (val is List<CarpetaAlmacenFicherosDescriptor>)
                {
                    List<CarpetaAlmacenFicherosDescriptor> fldescriptorlist = val as List<CarpetaAlmacenFicherosDescriptor>;

                    int IdCarpetaAlmacenFicheroPadre;
                    // The root album is the mixed album with no parent. If the patient has none, a
                    // "~PACIENTE" root is created first. The result is cast straight to int, so a
                    // non-int reply throws here.
                    if (!fldescriptorlist.Any(e => e.IdCarpetaAlmacenFicheroPadre == null))
                    {
                        CarpetaAlmacenFicherosDescriptor cafd = new CarpetaAlmacenFicherosDescriptor
                        {
                            IdCarpetaAlmacenFichero = -1,
                            IdPropietarioCarpeta = _case.GestionaIdPaciente,
                            IdCarpetaAlmacenFicheroPadre = null,
                            NombreCarpeta = "~PACIENTE",
                            EsPublica = true,
                            IdMembershipCreadorCarpeta = GestionaRequest.GetProfesionalLogadoId,
                            CarpetaType = TipoCarpetaType.AlbumMixto
                        };
                        IdCarpetaAlmacenFicheroPadre = (int)new GestionaRequest(10000).StartSyncRequest("SetCarpetaAlmacenFichero", new object[] { cafd }, typeof(int));
                    }
                    else
                    {
                        // When several parentless albums exist, the first one returned is used.
                        IdCarpetaAlmacenFicheroPadre = fldescriptorlist.FirstOrDefault(e => e.IdCarpetaAlmacenFicheroPadre == null).IdCarpetaAlmacenFichero;
                    }

                    CarpetaAlmacenFicherosDescriptor cafd2 = new CarpetaAlmacenFicherosDescriptor
                    {
                        IdPropietarioCarpeta = _case.GestionaIdPaciente,
                        IdCarpetaAlmacenFicheroPadre = IdCarpetaAlmacenFicheroPadre,
                        NombreCarpeta = nombreestudio + " " + fechaEstudio.ToShortDateString(),
                        EsPublica = true,
                        IdMembershipCreadorCarpeta = GestionaRequest.GetProfesionalLogadoId,
                        CarpetaType = TipoCarpetaType.AlbumEstudio
                    };
                    object folderId = new GestionaRequest(10000).StartSyncRequest("SetCarpetaAlmacenFichero", new object[] { cafd2 }, typeof(int));

                    //Comprobamos que el valor devuelto por el web service es el correcto
                    if (!(folderId is int))
                    {
                        CustomMessage.ShowGestionaError("cargar los álbumes del paciente", folderId);
                        return -1;
                    }

                    return Convert.ToInt32(folderId);
                }
                else
                {
                    CustomMessage.ShowGestionaError("cargar los álbumes del paciente", null);
                    return -1;
                }


            }
            else
            {
                return 1;
            }
        }
        /// <summary>
        /// Both radio buttons share this handler. The button's name decides whether the select-all
        /// title is checked against true or false, using the same rule as the study rows.
        /// </summary>
        private void ImportarImagenes_Checked(object sender, RoutedEventArgs e)
        {
            if((sender as RadioButton).Name.Equals("ImportarImagenes"))
            {
                controlImportarEstudio_CheckedImportar(true);
            }else
            {
                controlImportarEstudio_CheckedImportar(false);
            }
        }


        #endregion
    }
}

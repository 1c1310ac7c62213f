/*
 * Lets the user choose or remove the header and footer images for horizontal reports. Built with a
 * page, it edits that page's own images. Built without one, it edits the shared defaults in
 * GlobalCommonFunctions and mirrors them as EncabezadoH.jpg and PieH.jpg in a preferences folder.
 * The image buttons share one click handler and the remove buttons share another, and each handler
 * picks header or footer by the clicked button's name.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using Microsoft.Win32;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Models.Preferences;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Page = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Page;
using System.IO.Compression;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule
{
/// <summary>
/// Lógica de interacción para MenuEncabezadoPieH.xaml
/// </summary>
    public partial class MenuEncabezadoPieH : UserControl 
    {
        /// <summary>
        /// Static flags shared by every instance: index 0 is set when a default header is saved,
        /// index 1 when a default footer is saved; nothing in this class clears them.
        /// </summary>
        public static bool[] CambiadoEncabezadoPieHorizontal = new bool[2];
        protected bool _isChangeEncabezado = false;
        protected bool _isChangePie = false;
        /// <summary>
        /// Null means the control edits the shared defaults; otherwise every change applies to this
        /// page only.
        /// </summary>
        protected Page _page;
        protected Stream streamCabecera;

        protected Stream streamPie;

        /// <summary>
        /// Field initializers run before the constructor body, so the RutaGioconda property must be
        /// set before the control is created. It is joined with no separator, so a root of Root\
        /// gives Root\Preferencias\imagenesInformes; a missing property gives a relative path.
        /// </summary>
        protected string rutaAplicacion = ((string)Application.Current.Properties["RutaGioconda"]) +
                                          "Preferencias\\imagenesInformes";
        #region Construtor
        public MenuEncabezadoPieH()        
        {
            InitializeComponent();
            Inicializar();
        }

        public MenuEncabezadoPieH(Page page)
        {
            _page = page;

            InitializeComponent();
            Inicializar();
        }

        /// <summary>
        /// With no page, or with a page still on defaults, it shows the shared default images, but
        /// only if the preferences folder exists. A page with its own images shows those, even null
        /// ones left by a removal. It runs after InitializeComponent because it writes to the named
        /// Image elements.
        /// </summary>
        protected void Inicializar()
        {
            if (_page == null || _page.IsHeaderFooterDefault)
            {
                if (Directory.Exists(rutaAplicacion))
                {
                    if (GlobalCommonFunctions.CabeceraHorizontalDefault != null)
                        SelectedImageEncabezado.Source = GlobalCommonFunctions.CabeceraHorizontalDefault;
                    if (GlobalCommonFunctions.PieHorizontalDefault != null)
                        SelectedImagePie.Source = GlobalCommonFunctions.PieHorizontalDefault;
                }
            }
            else
            {                
                SelectedImageEncabezado.Source = _page.GetHeaderImage();
                SelectedImagePie.Source = _page.GetFooterImage();
            }
        }
        #endregion

        /// <summary>
        /// Opens a single-file picker; on Cancel nothing changes. FileName is read before the
        /// dialog is disposed.
        /// </summary>
        private void button_selectImage_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Multiselect                      = false;
            openFileDialog.RestoreDirectory                 = true;
            openFileDialog.Filter                           = "Image Files(*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.GIF;*PNG";
            System.Windows.Forms.DialogResult dr = System.Windows.Forms.DialogResult.OK;
            dr = openFileDialog.ShowDialog();
            string rutaNuevaImagen = openFileDialog.FileName;
            
            openFileDialog.Dispose();
            openFileDialog = null;

            if (dr == System.Windows.Forms.DialogResult.OK)
            {
                string nombreBoton  = ((Button)sender).Name;
                MemoryStream streamMemoria;
                BitmapImage bitmap = null;
                // Copying the whole file into a MemoryStream lets the FileStream close at once, so
                // the bitmap owns its bytes and the source file is free for the copy in
                // GuardarImagenInforme.
                using (FileStream fs = new FileStream(rutaNuevaImagen, FileMode.Open, FileAccess.Read))
                {                    
                    streamMemoria= new MemoryStream(GlobalCommonFunctions.ToArray(fs));
                }  
              
                    // The memory stream becomes the bitmap's StreamSource, through which a
                    // replaced or removed default is later disposed.
                    bitmap = new BitmapImage();

                    bitmap.BeginInit();
                    bitmap.StreamSource = streamMemoria;
                    bitmap.EndInit();
                
                // The case strings must match the x:Name values in the XAML; any other name loads
                // the file but applies it nowhere.
                switch (nombreBoton)
                {
                    case "button_selectImageEncabezado":
                        SelectedImageEncabezado.Source = bitmap;
                        // In page mode, clearing IsHeaderFooterDefault makes the next Inicializar
                        // show the page's own images instead of the defaults.
                        if (_page != null)
                        {                            
                            _page.SetHeaderImage(bitmap);                        
                            _page.IsHeaderFooterDefault = false;
                        }
                        else
                        {
                            GuardarImagenInforme("Encabezado", rutaNuevaImagen, bitmap);
                        }
				        break;
                    case "button_selectImagePie":
                        SelectedImagePie.Source = bitmap;
                        if (_page != null)
                        {
                            _page.SetFooterImage(bitmap);
                            _page.IsHeaderFooterDefault = false;
                        }
                        else
                        {
                            GuardarImagenInforme("Pie", rutaNuevaImagen, bitmap);
                        }
				        break;
                }
            }
        }

        /// <summary>
        /// Replaces a shared default: "Encabezado" selects the header, any other value the footer.
        /// It creates the folder, releases the old default's stream, deletes the old file, sets the
        /// flag, publishes the new bitmap and then copies the chosen file under the fixed name.
        /// </summary>
        private void GuardarImagenInforme(string ParteInforme, string rutaNuevaImagen, BitmapImage nuevoBitmap)
        {
            #region Comprobacion Existencia
            // 1 Comprobar si existe con el nombre de la imagen a copiar
            // Si existe se borrará y se podra la nueva imagen
            // Si no existe copiará tal cual y se podra en la carpeta
            if (!Directory.Exists(rutaAplicacion))
            {
                Directory.CreateDirectory(rutaAplicacion);
            }
            FileInfo fr = null;            
            if (ParteInforme.Equals("Encabezado"))
            {                    
                if (GlobalCommonFunctions.CabeceraHorizontalDefault != null)
                {
                    GlobalCommonFunctions.CabeceraHorizontalDefault.StreamSource.Dispose();
                    GlobalCommonFunctions.CabeceraHorizontalDefault.Freeze();
                    GlobalCommonFunctions.CabeceraHorizontalDefault = null;
                }
                // The delete is needed because FileInfo.CopyTo without an overwrite flag throws
                // IOException when the destination exists.
                if (File.Exists((rutaAplicacion + "\\EncabezadoH.jpg")) && !Path.GetFullPath(rutaNuevaImagen).Equals(Path.GetFullPath(rutaAplicacion + "\\EncabezadoH.jpg"), System.StringComparison.OrdinalIgnoreCase))
                {
                    File.Delete((rutaAplicacion + "\\EncabezadoH.jpg"));
                }
                fr          = new FileInfo(rutaNuevaImagen);
                CambiadoEncabezadoPieHorizontal[0] = true;
                // From here rutaNuevaImagen is the destination; fr still points at the chosen
                // source file.
                rutaNuevaImagen = rutaAplicacion + "\\EncabezadoH.jpg";
                GlobalCommonFunctions.CabeceraHorizontalDefault = nuevoBitmap;
            }
            else
            {                    
                if (GlobalCommonFunctions.PieHorizontalDefault != null)
                {
                    GlobalCommonFunctions.PieHorizontalDefault.StreamSource.Dispose();
                    GlobalCommonFunctions.PieHorizontalDefault.Freeze();
                    GlobalCommonFunctions.PieHorizontalDefault = null;
                }                
                if (File.Exists((rutaAplicacion + "\\PieH.jpg")) && !Path.GetFullPath(rutaNuevaImagen).Equals(Path.GetFullPath(rutaAplicacion + "\\PieH.jpg"), System.StringComparison.OrdinalIgnoreCase))
                {
                    File.Delete((rutaAplicacion + "\\PieH.jpg"));
                }
                fr          = new FileInfo(rutaNuevaImagen);
                CambiadoEncabezadoPieHorizontal[1] = true;
                rutaNuevaImagen = rutaAplicacion + "\\PieH.jpg";
                GlobalCommonFunctions.PieHorizontalDefault = nuevoBitmap;
            }   
            #endregion

            // If this copy throws, the new bitmap is already the shared default and the flag is
            // set, but the old file is already deleted.
            if (!fr.FullName.Equals(Path.GetFullPath(rutaNuevaImagen), System.StringComparison.OrdinalIgnoreCase))
                fr.CopyTo(rutaNuevaImagen);                        
        }

        /// <summary>
        /// Clears the displayed image and the button background in both modes. With no page, it
        /// also releases the shared default bitmap and deletes its file, so the default is gone for
        /// later sessions. With a page, only that page loses its image.
        /// </summary>
        private void Button_eliminar_Click(object sender, RoutedEventArgs e)
        {
            string nombreBoton  = ((Button)sender).Name;
            FileInfo fr         = null;
            switch (nombreBoton)
            {
                case "Button_eliminarEncabezado":
                    SelectedImageEncabezado.Source  = null;
                    button_selectImageEncabezado.Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
                    if (streamCabecera != null)
                    {
                        streamCabecera.Close();
                        streamCabecera = null;
                    }
                    if (_page == null)
                    {
                        if (GlobalCommonFunctions.CabeceraHorizontalDefault != null)
                        {                         
                            GlobalCommonFunctions.CabeceraHorizontalDefault.StreamSource.Dispose();
                            GlobalCommonFunctions.CabeceraHorizontalDefault.Freeze();
                            GlobalCommonFunctions.CabeceraHorizontalDefault = null;
                        }
                        if (File.Exists((rutaAplicacion + "\\EncabezadoH.jpg")))
                        {
                            File.Delete((rutaAplicacion + "\\EncabezadoH.jpg"));
                        }
                    }
                    else
                    {
                        _page.SetHeaderImage(null);
                        // Clearing IsHeaderFooterDefault keeps the page from falling back to the
                        // defaults: the next Inicializar shows the page's null header.
                        _page.IsHeaderFooterDefault = false;
                    }
			        break;
                // Same steps for the footer, using PieHorizontalDefault and PieH.jpg.
                case "Button_eliminarPie":
                    SelectedImagePie.Source         = null;
                    button_selectImagePie.Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
                    if (streamPie != null)
                    {
                        streamPie.Close();
                        streamPie = null;
                    }
                    if (_page == null)
                    {
                        if (GlobalCommonFunctions.PieHorizontalDefault != null)
                        {                         
                            GlobalCommonFunctions.PieHorizontalDefault.StreamSource.Dispose();
                            GlobalCommonFunctions.PieHorizontalDefault.Freeze();
                            GlobalCommonFunctions.PieHorizontalDefault = null;
                        }   
                        if (File.Exists((rutaAplicacion + "\\PieH.jpg")))
                        {
                            File.Delete((rutaAplicacion + "\\PieH.jpg"));
                        }
                    }
                    else
                    {
                        _page.SetFooterImage(null);
                        _page.IsHeaderFooterDefault = false;
                    }
			        break;
            }
        }
    }
}

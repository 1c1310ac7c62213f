/*
 * Lets the user choose or remove the header and footer images for vertical reports. The flow
 * matches the horizontal panel: with a page, changes go to that page and mark it as no longer
 * using defaults. Without one, changes go to the shared vertical defaults in GlobalCommonFunctions
 * and to EncabezadoV.jpg and PieV.jpg in the preferences folder. Shared click handlers pick header
 * or footer by the clicked button's name, and an Unloaded handler releases any held streams.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Models.Preferences;
using System.IO;
using System.IO.Compression;
using Page = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Page;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule
{
/// <summary>
/// Lógica de interacción para MenuEncabezadoPieV.xaml
/// </summary>
    public partial class MenuEncabezadoPieV : UserControl
    {
        /// <summary>
        /// Static flags for every instance: index 0 is set when a default vertical header is saved,
        /// index 1 for the footer; nothing in this class clears them.
        /// </summary>
        public static bool[] CambiadoEncabezadoPieVertical = new bool[2];
        protected bool _isChangeEncabezado = false;
        protected bool _isChangePie = false;
        /// <summary>
        /// Null selects default editing; a page limits every change to that page.
        /// </summary>
        protected Page _page;       
        protected Stream streamCabecera;

        protected Stream streamPie;

        /// <summary>
        /// Evaluated before the constructor body, so RutaGioconda must already be set and must end
        /// in a backslash, as nothing is inserted between it and Preferencias.
        /// </summary>
        protected string rutaAplicacion = ((string)Application.Current.Properties["RutaGioconda"]) +
                                          "Preferencias\\imagenesInformes";
        #region Construtor
        public MenuEncabezadoPieV()        
        {
            InitializeComponent();
            Inicializar();
        }

        public MenuEncabezadoPieV(Page page)
        {
            _page = page;

            InitializeComponent();
            Inicializar();
        }

        /// <summary>
        /// Called only from the constructors, so the Unloaded handler is attached once per
        /// instance. Defaults are shown when there is no page or the page still uses them, and only
        /// if the folder exists; otherwise the page's own images are shown.
        /// </summary>
        protected void Inicializar()
        {
            this.Unloaded += new System.Windows.RoutedEventHandler(MenuEncabezadoPieV_Unloaded);

            if (_page == null || _page.IsHeaderFooterDefault)
            {
                if (Directory.Exists(rutaAplicacion))
                {
                    if (GlobalCommonFunctions.CabeceraVerticalDefault != null)
                        SelectedImageEncabezado.Source = GlobalCommonFunctions.CabeceraVerticalDefault;
                    if (GlobalCommonFunctions.PieVerticalDefault != null)
                        SelectedImagePie.Source = GlobalCommonFunctions.PieVerticalDefault;
                }
            }
            else
            {              
                SelectedImageEncabezado.Source = _page.GetHeaderImage();
                SelectedImagePie.Source = _page.GetFooterImage();
            }
        }

        /// <summary>
        /// Runs when the control leaves the visual tree and releases whatever streams the two
        /// fields hold; the fields keep their references afterwards.
        /// </summary>
        void MenuEncabezadoPieV_Unloaded(object sender, RoutedEventArgs e)
        {
            if (streamCabecera != null)
            {
                streamCabecera.Dispose();
                streamCabecera.Close();
            }
            if (streamPie != null)
            {
                streamPie.Dispose();
                streamPie.Close();
            }
        }
        #endregion

        /// <summary>
        /// Single-file picker; Cancel leaves every image and file untouched. FileName is taken
        /// before the dialog is disposed.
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
                // Reading the file fully into memory closes it right away, so it can be copied
                // later while the bitmap keeps its own copy of the bytes.
                using (FileStream fs = new FileStream(rutaNuevaImagen, FileMode.Open, FileAccess.Read))
                {
                        streamMemoria = new MemoryStream(GlobalCommonFunctions.ToArray(fs));
                }     

                    // The memory stream stays reachable as StreamSource, which is how a later
                    // replacement or removal disposes it.
                    bitmap = new BitmapImage();

                    bitmap.BeginInit();
                    bitmap.StreamSource = streamMemoria;
                    bitmap.EndInit();

                // Cases must equal the button x:Name values in the XAML; an unmatched sender name
                // loads the image and drops it.
                switch (nombreBoton)
                {
                    case "button_selectImageEncabezado":
                        SelectedImageEncabezado.Source = bitmap;
                        if (_page != null)
                        {                            
                            _page.SetHeaderImage(bitmap);                            
                            _page.IsHeaderFooterDefault = false;
                            // Only the local variable is cleared; the Image element and the page
                            // still hold the bitmap.
                            bitmap = null;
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
        /// "Encabezado" replaces the vertical header default and any other value the footer. It
        /// ensures the folder exists, disposes the old default's stream, deletes the old file, sets
        /// the flag, stores the new bitmap and then copies the chosen file under the fixed name.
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
                if (GlobalCommonFunctions.CabeceraVerticalDefault != null)
                {
                    GlobalCommonFunctions.CabeceraVerticalDefault.StreamSource.Dispose();
                    GlobalCommonFunctions.CabeceraVerticalDefault.Freeze();
                    GlobalCommonFunctions.CabeceraVerticalDefault = null;
                }

                // Needed because FileInfo.CopyTo without an overwrite argument throws IOException
                // when the target exists.
                if (File.Exists((rutaAplicacion + "\\EncabezadoV.jpg")) && !Path.GetFullPath(rutaNuevaImagen).Equals(Path.GetFullPath(rutaAplicacion + "\\EncabezadoV.jpg"), System.StringComparison.OrdinalIgnoreCase))
                {
                    File.Delete((rutaAplicacion + "\\EncabezadoV.jpg"));
                    
                }
                fr = new FileInfo(rutaNuevaImagen);
                CambiadoEncabezadoPieVertical[0] = true;
                // rutaNuevaImagen now holds the destination; fr keeps the chosen source.
                rutaNuevaImagen = rutaAplicacion + "\\EncabezadoV.jpg";
                GlobalCommonFunctions.CabeceraVerticalDefault = nuevoBitmap;
            }
            else
            {
                if (GlobalCommonFunctions.PieVerticalDefault != null)
                {
                    GlobalCommonFunctions.PieVerticalDefault.StreamSource.Dispose();
                    GlobalCommonFunctions.PieVerticalDefault.Freeze();
                    GlobalCommonFunctions.PieVerticalDefault = null;
                }                
                if (File.Exists((rutaAplicacion + "\\PieV.jpg")) && !Path.GetFullPath(rutaNuevaImagen).Equals(Path.GetFullPath(rutaAplicacion + "\\PieV.jpg"), System.StringComparison.OrdinalIgnoreCase))
                {
                    File.Delete((rutaAplicacion + "\\PieV.jpg"));
                }
                fr = new FileInfo(rutaNuevaImagen);
                CambiadoEncabezadoPieVertical[1] = true;
                rutaNuevaImagen = rutaAplicacion + "\\PieV.jpg";
                GlobalCommonFunctions.PieVerticalDefault = nuevoBitmap;
            }
            #endregion

            // A throwing copy leaves the new bitmap published and the flag set, with the old file
            // already deleted.
            if (!fr.FullName.Equals(Path.GetFullPath(rutaNuevaImagen), System.StringComparison.OrdinalIgnoreCase))
                fr.CopyTo(rutaNuevaImagen);            
        }

        /// <summary>
        /// Clears the shown image and button background. With no page, it also disposes the shared
        /// default's stream and deletes its file. With a page, it removes only that page's image.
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
                    SelectedImageEncabezado.Source = null;
                    if (_page == null)
                    {
                        if (GlobalCommonFunctions.CabeceraVerticalDefault != null)
                        {
                            GlobalCommonFunctions.CabeceraVerticalDefault.StreamSource.Dispose();
                            GlobalCommonFunctions.CabeceraVerticalDefault.Freeze();
                            GlobalCommonFunctions.CabeceraVerticalDefault = null;
                        }
                        if (File.Exists((rutaAplicacion + "\\EncabezadoV.jpg")))
                        {
                            File.Delete((rutaAplicacion + "\\EncabezadoV.jpg"));
                        }
                    }
                    else
                    {
                        _page.SetHeaderImage(null);
                        // With IsHeaderFooterDefault false, the next Inicializar shows the page's
                        // null header instead of the default one.
                        _page.IsHeaderFooterDefault = false;
                    }
			        break;
                // Same steps for the footer, using PieVerticalDefault and PieV.jpg.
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
                        if (GlobalCommonFunctions.PieVerticalDefault != null)
                        {  
                            GlobalCommonFunctions.PieVerticalDefault.StreamSource.Dispose();
                            GlobalCommonFunctions.PieVerticalDefault.Freeze();
                            GlobalCommonFunctions.PieVerticalDefault = null;
                        }
                        
                        if (File.Exists((rutaAplicacion + "\\PieV.jpg")))
                        {
                            File.Delete((rutaAplicacion + "\\PieV.jpg"));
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

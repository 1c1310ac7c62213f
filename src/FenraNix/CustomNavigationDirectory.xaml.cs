/*
 * Folder browser of the open-case, import and add-images screens: it lists the subfolders and the
 * files with one of FileExtensions (.gio unless the caller sets others) of SelectedFolder, or the
 * drives when no folder is set. A double click enters a folder or accepts a file. Choosing files
 * raises SelectedFilesChanged; Aceptar raises Acept and Cancelar (shown while IsCancelVisible)
 * raises Close. The folder icons of HeaderToImageConverter are read by the other piece of this
 * class (CustomNavigationDirectory.cs).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public partial class CustomNavigationDirectory : UserControl
    {
        public event EventHandler Acept;
        public event EventHandler Close;
        public event SelectionChangedEventHandler SelectedFilesChanged;

        private string _selectedFolder = "";
        /// <summary>True while the list is refilled, whose cleared selection is no choice of the user.</summary>
        private bool _listando;

        public CustomNavigationDirectory()
        {
            FileExtensions = new[] { ".gio" };
            InitializeComponent();
        }

        /// <summary>Extensions of the files listed, with their dot (".jpg").</summary>
        public string[] FileExtensions { get; set; }

        public bool IsCancelVisible
        {
            get { return ButtonCancelar.Visibility == Visibility.Visible; }
            set { ButtonCancelar.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>Folder listed; a folder that does not exist lists the drives.</summary>
        public string SelectedFolder
        {
            get { return _selectedFolder; }
            set
            {
                _selectedFolder = !string.IsNullOrEmpty(value) && Directory.Exists(value) ? value : "";
                Inicialize();
            }
        }

        /// <summary>Files chosen in the list, in the order they were chosen.</summary>
        public IEnumerable<FileInfo> SelectedFiles
        {
            get { return ListBoxEntradas.SelectedItems.OfType<FileInfo>().ToList(); }
        }

        public FileInfo SelectedFile
        {
            get { return SelectedFiles.FirstOrDefault(); }
        }

        /// <summary>Lists SelectedFolder again (folders first, then its files).</summary>
        public void Inicialize()
        {
            TextBoxCarpeta.Text = _selectedFolder;
            ButtonSubir.IsEnabled = _selectedFolder != "";
            var entradas = new List<FileSystemInfo>();
            try
            {
                if (_selectedFolder == "")
                {
                    entradas.AddRange(DriveInfo.GetDrives().Where(d => d.IsReady).Select(d => d.RootDirectory));
                }
                else
                {
                    var carpeta = new DirectoryInfo(_selectedFolder);
                    entradas.AddRange(carpeta.GetDirectories().Where(d => (d.Attributes & FileAttributes.Hidden) == 0).OrderBy(d => d.Name));
                    entradas.AddRange(carpeta.GetFiles().Where(f => FileExtensions == null
                        || FileExtensions.Any(x => string.Equals(x, f.Extension, StringComparison.OrdinalIgnoreCase))).OrderBy(f => f.Name));
                }
            }
            catch (UnauthorizedAccessException)
            {
                // A folder the user may not read lists nothing.
            }
            _listando = true;
            ListBoxEntradas.ItemsSource = entradas;
            _listando = false;
        }

        private void ListBoxEntradas_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_listando && (e.AddedItems.OfType<FileInfo>().Any() || e.RemovedItems.OfType<FileInfo>().Any()))
            {
                SelectedFilesChanged?.Invoke(this, e);
            }
        }

        private void ListBoxEntradas_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var carpeta = ListBoxEntradas.SelectedItem as DirectoryInfo;
            if (carpeta != null)
            {
                SelectedFolder = carpeta.FullName;
            }
            else if (SelectedFile != null)
            {
                Acept?.Invoke(this, EventArgs.Empty);
            }
        }

        private void ButtonSubir_Click(object sender, RoutedEventArgs e)
        {
            var padre = Directory.GetParent(_selectedFolder);
            SelectedFolder = padre == null ? "" : padre.FullName;
        }

        private void TextBoxCarpeta_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                SelectedFolder = TextBoxCarpeta.Text;
            }
        }

        private void ButtonAceptar_Click(object sender, RoutedEventArgs e)
        {
            Acept?.Invoke(this, EventArgs.Empty);
        }

        private void ButtonCancelar_Click(object sender, RoutedEventArgs e)
        {
            Close?.Invoke(this, EventArgs.Empty);
        }
    }
}

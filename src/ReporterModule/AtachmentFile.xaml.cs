/*
 * Shows one attachment as a row in a panel and keeps a copy of its file in a temporary folder
 * matching that row. The first constructor copies a chosen file into the folder, the second only
 * lists a file already there, and clicking the remove image drops both the row and its copy.
 */
using System.IO;
using System.Windows.Controls;
using System.Windows.Input;
using Zenvidor.Panacea.Gioconda.Commons;

namespace Zenvidor.Panacea.Gioconda.ReporterModule
{
    /// <summary>
    /// Interaction logic for AtachmentFile.xaml
    /// </summary>
    public partial class AtachmentFile
    {
        private readonly StackPanel _panelContenedor;
        private readonly string _pathTempFile;

        public AtachmentFile(string fileName, StackPanel panelContenedor, string path)
        {
            InitializeComponent();
            textBlockNameFile.Text = GlobalCommonFunctions.ExtractFileName(fileName);
            // The folder path is joined directly to the bare name, so it must end with a separator
            // for the copy to land inside the folder.
            _pathTempFile = path + GlobalCommonFunctions.ExtractFileName(fileName);
            _panelContenedor = panelContenedor;
            // If a copy with this name already exists, it is deleted and replaced but no new row
            // is added, so each name gets one row; the delete also keeps File.Copy from failing on
            // an existing target.
            if (File.Exists(_pathTempFile))
            {
                File.Delete(_pathTempFile);
            }
            else
            {
                _panelContenedor.Children.Add(this);
            }
            File.Copy(fileName, _pathTempFile);
        }

        public AtachmentFile(string fileName, StackPanel panelContenedor, string path, bool fix)
        {
            InitializeComponent();
            textBlockNameFile.Text = GlobalCommonFunctions.ExtractFileName(fileName);
            _panelContenedor = panelContenedor;
            _panelContenedor.Children.Add(this);
            _pathTempFile = path + GlobalCommonFunctions.ExtractFileName(fileName);
        }


        private void removeAttachmentFile_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _panelContenedor.Children.Remove(this);
            // Deleting the copy matters, because the send reads the folder rather than the rows.
            File.Delete(_pathTempFile);
        }
    }
}

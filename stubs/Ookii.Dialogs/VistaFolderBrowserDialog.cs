/*
 * Stand-in for Ookii.Dialogs' VistaFolderBrowserDialog (not served by any registry): only the
 * members the open-cases screen calls, handed on to WinForms' FolderBrowserDialog.
 */
using System;
using System.Windows.Forms;

namespace Ookii.Dialogs
{
    public sealed class VistaFolderBrowserDialog : IDisposable
    {
        private readonly FolderBrowserDialog _dialog = new FolderBrowserDialog();

        public bool ShowNewFolderButton
        {
            get { return _dialog.ShowNewFolderButton; }
            set { _dialog.ShowNewFolderButton = value; }
        }

        public Environment.SpecialFolder RootFolder
        {
            get { return _dialog.RootFolder; }
            set { _dialog.RootFolder = value; }
        }

        public string SelectedPath
        {
            get { return _dialog.SelectedPath; }
            set { _dialog.SelectedPath = value; }
        }

        public DialogResult ShowDialog()
        {
            return _dialog.ShowDialog();
        }

        public void Dispose()
        {
            _dialog.Dispose();
        }
    }
}

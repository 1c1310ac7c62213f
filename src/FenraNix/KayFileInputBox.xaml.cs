/*
 * Wraps a text box and a browse button into a file-path field. A file chosen in the Windows Forms
 * open dialog is written into the text box. Every text change, typed or chosen, is then copied
 * into FileName and announced through FileNameChanged. One dialog instance serves the control for
 * its whole life, so Filter values set on it stay in place across clicks.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    using System = global::System;
    
    /// <summary>
    /// Interaction logic for KayFileInputBox.xaml
    /// </summary>
    public partial class KayFileInputBox : UserControl
    {
        public KayFileInputBox()
        {
            // The dialog comes from a field initializer, which has already run at this point, so
            // it can be configured before the XAML parts are loaded.
            fileDialog.RestoreDirectory = true;
            InitializeComponent();
        }
       
        #region Propiedades
         public static readonly DependencyProperty FileNameProperty =
            DependencyProperty.RegisterAttached("FileName", typeof(string), typeof(KayFileInputBox), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));
         public string FileName
         {
             get
             {
                 return (string)GetValue(FileNameProperty);
             }
             // Bindings and styles write through SetValue directly and skip this setter, so only
             // code that calls the property also pushes the value into the text box.
             set
             {
                 SetValue(FileNameProperty, value);
                 textFile.Text = value;
             }
         }

         public static System.Windows.DependencyProperty FilterProperty = System.Windows.DependencyProperty.Register("Filter", typeof(string), typeof(KayFileInputBox), new PropertyMetadata("",OnFilterDialogChanged));
        private readonly System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();

        public string Filter
        {
            get
            {
                return (string)GetValue(FilterProperty);
            }
            set
            {
                SetValue(FilterProperty, value);
            }
        }

        public string Text
        {
           get { return textFile.Text; } 
           set { textFile.TextAlignment = TextAlignment.Center; textFile.Text = value; } 
        }

        #endregion

        #region Event
        public event EventHandler<EventArgs> FileNameChanged;

        public delegate void EventCheckearBotonPlay();
        public event EventCheckearBotonPlay CheckearBotonPlay;
        #endregion
        
        #region Metodos

        /// <summary>
        /// CheckearBotonPlay fires before the dialog opens, whatever the user then picks;
        /// cancelling leaves the text box unchanged.
        /// </summary>
        private void ButtonBrowse_Click(object sender, RoutedEventArgs e)
        {
            OnCheckearBotonPlay();
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                textFile.Text = fileDialog.FileName;
            }
        }

        /// <summary>
        /// Writing FileName calls its setter, which assigns the same string back to the text box;
        /// the text does not change, so this handler is not re-entered. Marking the event handled
        /// keeps it from bubbling to parent elements.
        /// </summary>
        private void TextFile_TextChanged(object sender, TextChangedEventArgs e)
        {
            FileName = textFile.Text;
            e.Handled = true;
            if (FileNameChanged != null)
                FileNameChanged(this, System.EventArgs.Empty);
        }
        
        /// <summary>
        /// Static property callback that copies every new Filter value straight onto this
        /// instance's dialog.
        /// </summary>
        private static void OnFilterDialogChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((KayFileInputBox)obj).fileDialog.Filter = (string)arg.NewValue;
        }

        protected virtual void OnCheckearBotonPlay() { if (CheckearBotonPlay != null) CheckearBotonPlay(); }

        #endregion

    }
}

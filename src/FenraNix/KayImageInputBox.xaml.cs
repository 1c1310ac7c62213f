/*
 * Shows a picture and lets the user replace it by clicking it. A click opens a Windows Forms file
 * dialog limited to _filter. The chosen path becomes ImageSourceUri and is loaded into the image
 * element, and then ImageChanged is raised. ImageSourceUri can also be set from outside; its
 * change callback then loads the picture itself and treats paths beginning with a dot as packed
 * application resources.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    /// <summary>
    /// Interaction logic for KayImageInputBox.xaml
    /// </summary>
    public partial class KayImageInputBox
    {
        /// <summary>
        /// Every click dialog uses this value until Filter is set, because the Filter default of an
        /// empty string never runs the change callback.
        /// </summary>
        private string _filter = "Tipos de Imagen (*.jpg, *.gif, *.png, *.tif, *.bmp) | *.jpg;*.gif;*.png;*.tif;*.bmp";
        
        public KayImageInputBox()
        {
            InitializeComponent();
        }
         
        public static readonly DependencyProperty FileNameProperty =
            DependencyProperty.RegisterAttached("FileName", typeof(string), typeof(KayImageInputBox), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        public string FileName
        {
            get
            {
                return (string)GetValue(FileNameProperty);
            }
            set
            {
                SetValue(FileNameProperty, value);
            }
        }

        public static DependencyProperty FilterProperty = DependencyProperty.Register("Filter", typeof(string), typeof(KayImageInputBox), new PropertyMetadata("", OnFilterDialogChanged));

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
        public static DependencyProperty ImageSourceUriProperty = DependencyProperty.Register("ImageSourceUri", typeof(Uri), typeof(KayImageInputBox), new PropertyMetadata(null, OnImageSourceUriChanged));
        public Uri ImageSourceUri
        {
            get
            {
                return (Uri)GetValue(ImageSourceUriProperty);
            }
            set
            {
                SetValue(ImageSourceUriProperty, value);
            }        
        }

        private void ImageElement_MouseEnter(object sender, MouseEventArgs e)
        {
            imageElement.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// A new dialog is built on each click, so the current _filter is read every time.
        /// </summary>
        private void ImageElement_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var fileDialog = new System.Windows.Forms.OpenFileDialog();
            fileDialog.Filter = _filter;
            fileDialog.RestoreDirectory = true;
            
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!string.IsNullOrEmpty(fileDialog.FileName))
                {
                    var src = new BitmapImage();
                    src.BeginInit();
                    // When the URI differs from the current one, setting it runs
                    // OnImageSourceUriChanged at once, which already assigns a bitmap for this
                    // absolute path; the assignment after EndInit then replaces that bitmap with
                    // src.
                    ImageSourceUri = new Uri(fileDialog.FileName, UriKind.Absolute);
                    src.UriSource = ImageSourceUri;
                    src.EndInit();
                    imageElement.Source = src;

                    OnImageChanged();
                }
            }
        }

        public delegate void EventImageChanged(object sender);

        public event EventImageChanged ImageChanged;

        /// <summary>
        /// Raised only after a file is picked and shown by a click, never when ImageSourceUri is
        /// set from outside.
        /// </summary>
        protected virtual void OnImageChanged() { if (ImageChanged != null) ImageChanged(this); }

        #region onPropertyChanged

        private static void OnFilterDialogChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            ((KayImageInputBox)obj)._filter = (string)arg.NewValue;
        }

        /// <summary>
        /// A null URI is skipped entirely, so the image element keeps its current picture.
        /// </summary>
        private static void OnImageSourceUriChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            if (arg.NewValue != null)
            {
                var src = (Uri)arg.NewValue;
                BitmapImage bmi = null;
                try
                {
                    bmi = new BitmapImage(src);
                }
                catch
                {
                    // A dot-prefixed path missing from the entry application still goes through
                    // the resource lookups below.
                    if (!src.OriginalString.StartsWith(".")) throw;
                }

                // A URI whose original text starts with '.' is treated as a resource path: the dot
                // is dropped and the rest is appended after ";component/" in a pack URI naming
                // this control's own assembly.
                if (src.OriginalString.StartsWith("."))
                {
                    try
                    {
                        if (src.OriginalString.StartsWith("."))
                        {
                            src = new Uri("pack://application:,,,/" + typeof(KayImageInputBox).Assembly.GetName().Name + ";component/" + src.OriginalString.Substring(1));
                            bmi = new BitmapImage(src);
                        }

                        // Height is read inside the try, so an exception from building or reading
                        // this bitmap sends control to the fallback lookup.
                        double imageSourceHeight = bmi.Height;
                    }
                    catch
                    {
                        try
                        {
                            // Starts again from the URI as it was set, since src may already hold
                            // the first pack URI.
                            src = (Uri)arg.NewValue;
                            if (src.OriginalString.StartsWith("."))
                            {
                                // The fallback tries the same resource path inside the
                                // Zenvidor.Panacea.Gioconda.Models.Taxonomy assembly. If this also
                                // throws, the empty catch keeps the last bitmap that was built
                                // successfully, if any, and that is shown.
                                src = new Uri("pack://application:,,,/Gioconda;component/" + ((Uri)arg.NewValue).OriginalString.Substring(1));
                                bmi = new BitmapImage(src);
                            }
                            double imageSourceHeight = bmi.Height;
                        }
                        catch
                        {
                        }
                    }
                }

                ((KayImageInputBox)obj).imageElement.Source = bmi;
            }


        }
        #endregion
    }
}

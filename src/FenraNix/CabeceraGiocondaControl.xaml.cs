/*
 * A window header control that turns its caption buttons into plain events: each Click
 * handler calls an On… raiser, which copies the delegate to a local and invokes it with the
 * control as sender only when someone has subscribed. On every visibility change it checks that a
 * title has been entered, and passes an ArgumentNullException to ExceptionManager.Manage when the
 * text is empty.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.Commons;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public partial class CabeceraGiocondaControl
    {
        /// <summary>
        /// The handler signature passes only the sender, so subscribers cast it back to
        /// CabeceraGiocondaControl to reach the header.
        /// </summary>
        public delegate void EventHandlerButtonClick(object sender);

        private readonly bool _settedBitmap = false;

        public CabeceraGiocondaControl()
        {
            InitializeComponent();
            var licenseType = Application.Current.Properties["LicenseType"];
           
            var attributes = Application.ResourceAssembly.GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), false);
            string title = ((System.Reflection.AssemblyTitleAttribute)attributes[0]).Title;
 
            // IsVisibleChanged fires on both showing and hiding, so the title check below can run
            // more than once in the control's lifetime.
            IsVisibleChanged += CabeceraGiocondaControl_IsVisibleChanged;
        }

        void CabeceraGiocondaControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {                
            string path = string.Empty; 
            
            // Equals("") matches only the exact empty string, so a title made of spaces passes the
            // check.
            if(Title.Text.Equals(""))
            {
                var exceptions = new List<Exception>();
                exceptions.Add(new ArgumentNullException("Title", "Debe introducir un título para la cabecera."));
                ExceptionManager.Manage(exceptions, "Error", false);
            }

            // The icon is replaced only while _settedBitmap is false and path holds non-whitespace
            // text.
            if (!_settedBitmap && !string.IsNullOrWhiteSpace(path))
            {
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.UriSource = new Uri(path);
                bitmap.EndInit();
                Application.Current.MainWindow.Icon = bitmap;
            }
        }

        public event EventHandlerButtonClick PulsacionMinimizar;

        private void OnPulsacionMinimizar()
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a call on null.
            EventHandlerButtonClick handler = PulsacionMinimizar;
            if (handler != null) handler(this);
        }

        public event EventHandlerButtonClick PulsacionCerrar;

        private void OnPulsacionCerrar()
        {
            EventHandlerButtonClick handler = PulsacionCerrar;
            if (handler != null) handler(this);
        }

        public event EventHandlerButtonClick PulsacionRestaurar;


        private void OnPulsacionRestaurar()
        {
            EventHandlerButtonClick handler = PulsacionRestaurar;
            if (handler != null) handler(this);
        }

        /// <summary>
        /// Raised by the X button, which closes the program rather than the case.
        /// </summary>
        public event EventHandlerButtonClick PulsacionCerrarX;

        private void cerrarGioconda_Click(object sender, RoutedEventArgs e)
        {
            EventHandlerButtonClick handler = PulsacionCerrarX;
            if (handler != null) handler(this);
        }

        private void minimizarVentana_Click(object sender, RoutedEventArgs e)
        {
            OnPulsacionMinimizar();
           
        }

        private void cerrarVentana_Click(object sender, RoutedEventArgs e)
        {
            OnPulsacionCerrar();

        }

        private void restaurarVentana_Click(object sender, RoutedEventArgs e)
        {
            OnPulsacionRestaurar();
           
        }
    }
}

/*
 * A template picker button that shows one template thumbnail and reports clicks through
 * ClickPlantilla. Initialize must run first, because it stores the template name and loads the
 * thumbnail.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.Commons;
namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    public sealed class PlantillaButton:ToggerButtonImage
    {

        public delegate void ClickPlantillaHandler(PlantillaButton sender);
        /// <summary>
        /// A public delegate field rather than an event, so any holder can replace or invoke it
        /// directly.
        /// </summary>
        public ClickPlantillaHandler ClickPlantilla;

        public string _plantillaRutaImagen="";

        public string Plantilla
        {
            get { return _plantillaRutaImagen; }
        }

        public  void Initialize(string plantilla)
        {
            _plantillaRutaImagen=plantilla;

            // The thumbnail is loaded from this assembly's embedded Imagenes/plantillas resources,
            // using the template name as the file name.
            this.PrimeraImagenSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/plantillas/" + _plantillaRutaImagen, UriKind.RelativeOrAbsolute));
            IsVisibleTextboxTexto = false;
            this.AnchoAltoImagen = new Point(150,85);
            this.AnchoTogger = 180;
            this.AltoTogger = 150;
            this.MostrarSegundaImagen = false;
            Cheked=false;          

        }
                      

        /// <summary>
        /// Only ClickPlantilla is raised. The base click logic is not called, so the button does
        /// not toggle itself here.
        /// </summary>
        protected override void ToogleButton_Click(object sender, RoutedEventArgs e)
        {
            if (ClickPlantilla != null)
            {
                ClickPlantilla(this);
            }
        }


    }
}

/*
 * Builds one list row for a study or treatment: a label with its date, its name and, for
 * treatments with a growth value, an age suffix, next to a colour picker. The colour picked is
 * kept on the row and written back to the study's _lastColor, so the next row built for that study
 * starts with the same colour.
 */
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Commons;
namespace Zenvidor.Panacea.Gioconda.ModulesCommons.Superposicion
{
    /// <summary>
    /// Lógica de interacción para ItemSuperposicion.xaml
    /// </summary>
    public partial class ItemSuperposicion : ListViewItem
    {
        public System.Windows.Media.Color? ColorEstudio { get; set; }
        public IStudiable Estudio { get; set; }
        
        public ItemSuperposicion(IStudiable estudio)
        {
            InitializeComponent();
            Estudio = estudio;

            
            if (estudio != null)
            {
                string adicion = "";
                // Black is the fallback when the study has no remembered colour; the picker and
                // ColorEstudio start equal, so ColorEstudio holds a colour even if the picker is
                // never touched.
                colorPiker.SelectedColor = estudio._lastColor ?? System.Windows.Media.Colors.Black;
                ColorEstudio = estudio._lastColor ?? System.Windows.Media.Colors.Black;
                
                System.DateTime date = estudio.Date;
                // Studies show their main image date instead of Date; any other studiable is read
                // as a Treatment, and a growth value of 12 gives a label ending in " (12 años)".
                if (estudio is Study)
                {
                    date = ((Study)estudio).MainImageDate;
                }
                else
                {
                    Treatment tratamiento = estudio as Treatment;
                    if(tratamiento.Values.ContainsKey(CrecimientoValueType.Crecimiento)){
                        adicion = " (" + tratamiento.Values[CrecimientoValueType.Crecimiento] + " años)";
                    }
                }

                textoItem.Content = date.ToShortDateString() + " | " + estudio.Name + adicion;
            }

          
            
        }

        /// <summary>
        /// SeleccionSuperposiciones reads ColorEstudio when it builds the overlay.
        /// </summary>
        private void colorEstudio_SelectedColorChanged(object sender, SelectedColorEventArgs e)
        {
            ColorEstudio = colorPiker.SelectedColor;

            Estudio._lastColor = colorPiker.SelectedColor;
        }

    }
}

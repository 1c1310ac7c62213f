/*
 * Shows and edits the date of a calibrated image. Initialize fills the date picker, preferring the
 * image's own date and falling back to the patient's birth date from the report. Each date change
 * is written straight back to the image.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    /// <summary>
    /// Interaction logic for CalibrateImagePropertiesDropDownMenu.xaml
    /// </summary>
    public partial class CalibrateImagePropertiesDropDownMenu : DropDownMenu
    {
        private CalibratedImage _calibratedImage;
        GiocondaMainWindow _parenWindow;
        Report _report;


        public CalibrateImagePropertiesDropDownMenu(GiocondaMainWindow parentWindow = null)
        {
            _parenWindow = parentWindow;
            InitializeComponent();
        }

        public void Initialize(CalibratedImage calibratedImage, Report report)
        {
            _calibratedImage = calibratedImage;
            _report = report;



            // With no image date and a null report, the picker keeps its current value.
            if (calibratedImage.Date.HasValue)
            {
                FechaImagen.SelectedDate = calibratedImage.Date;
            }
            else if (report != null)
            {
                FechaImagen.SelectedDate = _report.FechaNacimientoPatient;
            }
        }

        private void FechaImagen_ChangedDate(DateTime dateTime)
        {
            // Needs Initialize first, because _calibratedImage is null until then.
            _calibratedImage.Date = dateTime;
        }

        public override bool Validate()
        {
            return true;
        }

    }
}

/*
 * Shows one study's title and date with an Importar / No importar radio pair, and reports each
 * change through CheckedImportar. Both radios share a group named after the study id, so several
 * of these controls can sit side by side without their pairs affecting each other. A missing title
 * is shown as "- Sin titulo -".
 */
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;

namespace Zenvidor.Panacea.Gioconda.UserControls
{
    /// <summary>
    /// Lógica de interacción para ImportarStudyControl.xaml
    /// </summary>
    public sealed partial class ImportarStudyControl : UserControl
    {
        public readonly Study _study;

        public delegate void CheckedImportarEstudio(bool isChecked);
        public event CheckedImportarEstudio CheckedImportar;

        public ImportarStudyControl(Study study)
        {
            _study = study;
            InitializeComponent();
            string title = _study.Title ?? "- Sin titulo -";
            TituloCabecera1.Text = "Titulo: " + title + "  Fecha: " + _study.Date.ToShortDateString();

            // Two studies with the same Id would share one radio group.
            Importarestudio.GroupName= study.Id.ToString();
            NoImportarestudio.GroupName = study.Id.ToString();
            // The XAML already attaches Checked_RadioButton; detaching it while the default is set
            // keeps the initial No importar state from raising CheckedImportar.
            NoImportarestudio.Checked -= Checked_RadioButton;
            NoImportarestudio.IsChecked = true;
            NoImportarestudio.Checked += Checked_RadioButton;
        }

        public Study StudyImportar
        {
            get
            {
                return _study;
            }
        }

        /// <summary>
        /// True only when Importar is checked; a null IsChecked reads as false. Setting false
        /// checks No importar, which unchecks Importar through the shared group; either setter
        /// raises CheckedImportar through the Checked handler.
        /// </summary>
        public bool IsCheckedImportarEstudio
        {
            get
            {
                if (Importarestudio.IsChecked.HasValue && Importarestudio.IsChecked.Value)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (value)
                {
                    Importarestudio.IsChecked = true;
                }
                else
                {
                    NoImportarestudio.IsChecked = true;
                }
            }
        }

        void Checked_RadioButton(object sender, RoutedEventArgs e)
        {
            bool isChecked = false;
            // The sender's name sets the value passed on: Importar gives true and the other radio
            // gives false.
            if ((sender as RadioButton).Name.Equals(Importarestudio.Name))
            {
                isChecked = true;
            }
            if (CheckedImportar != null)
            {
                CheckedImportar(isChecked);
            }

        }


    }
}

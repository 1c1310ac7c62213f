/*
 * Edits a patient's sex, race and birth date, writing each change to the patient, to a report, or
 * to both when both are given. Initialize fills the sex and race combo boxes and picks starting
 * values from the patient, or, with no patient, Hombre, Blanca and the report's birth date. Each
 * change handler writes to whichever target is not null, converting values through
 * CaseCommonFunctions for the report.
 */
using System;
using System.Diagnostics.Contracts;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Commons;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    public partial class DatosPacientePropertiesDropDownMenu : DropDownMenu
    {
        /// <summary>
        /// These strings are the sex combo's items, so selectorSexo must return one of them for the
        /// patient's sex to be shown as selected.
        /// </summary>
        string _hombre="Hombre";
        string _mujer = "Mujer";
        Patient _patient;
        Report _report;

        public DatosPacientePropertiesDropDownMenu()
        {
            Contract.Requires(this != null);
            InitializeComponent();
        }
        /// <summary>
        /// Items are added on every call, so calling this twice on one instance lists each option
        /// twice.
        /// </summary>
        public void Initialize(Patient patient, Report report = null)
        {
            _patient = patient;
            _report = report;

            ComboBoxSexo.Items.Add(_hombre); 
            ComboBoxSexo.Items.Add(_mujer);

            ComboBoxRaza.Items.Add(Race.Blanca);
            ComboBoxRaza.Items.Add(Race.Asiatica);
            ComboBoxRaza.Items.Add(Race.Mora);

            if (_patient == null)
            {
                ComboBoxSexo.SelectedItem = _hombre;
                ComboBoxRaza.SelectedItem = Race.Blanca;
                FechaImagen.SelectedDate = _report.FechaNacimientoPatient;
            }
            else
            {
                // The patient's Sex is turned into one of the two combo strings through
                // selectorSexo.
                ComboBoxSexo.SelectedItem = CaseCommonFunctions.selectorSexo(_patient.Sex);
                ComboBoxRaza.SelectedItem = _patient.Race;
                FechaImagen.SelectedDate = _patient.BirthDay;
            }
        }

        /// <summary>
        /// The patient gets selectorSexo's result for the chosen text; the report gets that same
        /// result passed through ConvertSexo as well.
        /// </summary>
        private void ComboBoxSexo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Contract.Requires(_patient!=null);
            if (_patient != null)
                _patient.Sex = CaseCommonFunctions.selectorSexo((String)ComboBoxSexo.SelectedItem);

            if (_report != null)
                _report.SexPatient = CaseCommonFunctions.ConvertSexo(CaseCommonFunctions.selectorSexo((String)ComboBoxSexo.SelectedItem));
        }

        public override bool Validate()
        {
            return true;
        }

        /// <summary>
        /// The selected item is a Race value, so the patient takes it as is, while the report takes
        /// the form ConvertRaze returns.
        /// </summary>
        private void ComboBoxRaza_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Contract.Requires(ComboBoxRaza.SelectedItem != null);
            if (_patient != null)
                _patient.Race = (Race)ComboBoxRaza.SelectedItem;

            if (_report != null)
                _report.RazePatient = CaseCommonFunctions.ConvertRaze((Race)ComboBoxRaza.SelectedItem);
        }

        /// <summary>
        /// The new date goes to the patient and the report unchanged.
        /// </summary>
        private void FechaImagen_ChangedDate(DateTime dateTime)
        {
            Contract.Requires(dateTime != null);
            if (_patient != null)
                _patient.BirthDay = dateTime;
            if (_report != null)
                _report.FechaNacimientoPatient = dateTime;
        }

    }
}

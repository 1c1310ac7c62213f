/*
 * Shows and edits four text fields that describe how a measure's norm is read: the norm
 * interpretation, the positive and negative deviations, and remarks. Initialize stores the
 * measure, collapses the menu and copies the four strings into the text boxes. Edits go back to
 * the measure only when a text box loses focus, by matching the box's Name. The two combo-box
 * selection handlers only mark their events as handled.
 */
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.FenraNix;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    public partial class InterpretacionPropertiesDropDownMenu : DropDownMenu
    {
        /// <summary>
        /// Guarda la referencia al elemento sobre la que se está trabajando. 
        /// Puede referirse a Measure, GuideLine o Estructura
        /// </summary>
        Measure _measure;

        public InterpretacionPropertiesDropDownMenu()
        {
            Contract.Requires(this != null);

            InitializeComponent();
        }

        /// <summary>
        /// Must be called before any text box can lose focus, since TextBox_LostFocus writes to
        /// _measure; each call also leaves the menu collapsed.
        /// </summary>
        public void Initialize(Measure measure)
        {
            Contract.Requires(measure!=null);

            IsExpanded = false;
            _measure = measure;
            FillInterpretacion(_measure);
        }

        public override bool Validate()
        {
            return true;
        }

        #region Funciones de Medida d

        /// <summary>
        /// One-way copy from the model into the boxes; nothing is written back here.
        /// </summary>
        private void FillInterpretacion(Measure measure)
        {
            InterpretacionNormaTextBox.Text = measure.InterpetracionNorma;
            DesviacionPositivaTextBox.Text = measure.DesviacionPositiva;
            DesviacionNegativaTextBox.Text = measure.DesviacionNegativa;
            ObservacionesTextBox.Text = measure.ObservacionesNorma;
        }

        #endregion

        #region Eventos UI
        /// <summary>
        /// Marking the routed SelectionChanged event as handled stops it from bubbling up to parent
        /// elements.
        /// </summary>
        private void cmbRace_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            e.Handled = true;
        }

        private void cmbSex_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Shared by all four boxes; the switch matches the sender's Name, so a box whose Name has
        /// no case here falls to default and its edits never reach the measure.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Contract.Requires(sender as TextBoxSampled != null);
            Contract.Requires(_measure!= null);

            // Each case copies only the box that lost focus, leaving the other three fields of the
            // measure untouched.
            switch (((TextBoxSampled)sender).Name)
            {
                case "InterpretacionNormaTextBox":
                    _measure.InterpetracionNorma = InterpretacionNormaTextBox.Text;
                    break;
                case "DesviacionPositivaTextBox":
                    _measure.DesviacionPositiva = DesviacionPositivaTextBox.Text;
                    break;
                case "DesviacionNegativaTextBox":
                    _measure.DesviacionNegativa = DesviacionNegativaTextBox.Text;
                    break;
                case "ObservacionesTextBox":
                    _measure.ObservacionesNorma = ObservacionesTextBox.Text;
                    break;
                default:
                    break;
            }

        }
        #endregion

    }
}

/*
 * Shows every study passed in as a checked checkbox, labelled with the study name, its main image
 * date and the patient's age on that date, inside a popup. When two or more stay checked, it opens
 * the SeleccionSuperposiciones panel in the main window with those studies and closes the popup;
 * otherwise it warns and the popup stays open. _checkBoxes maps each box back to its study.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Commons;

namespace Zenvidor.Panacea.Gioconda.ModulesCommons.Superposicion
{
    /// <summary>
    /// Lógica de interacción para SuperposicionControl.xaml
    /// </summary>
    public partial class SuperposicionControl : UserControl
    {
        private Window _parentWindow = null;
        private PopupWindow _popUp = null;

        private List<Study> _estudios = new List<Study>();
        /// <summary>
        /// Filled only in initialice; SelectionChecked looks up every checkbox in checkPanel here.
        /// </summary>
        private Dictionary<CheckBox, Study> _checkBoxes = new Dictionary<CheckBox, Study>();

        public SuperposicionControl(Window parentWindow,PopupWindow pupUp, List<Study> estudios)
        {
            _parentWindow = parentWindow;
            _popUp = pupUp;
            _estudios = estudios;
            InitializeComponent();

            // Must follow InitializeComponent, because checkPanel exists only after the XAML is
            // loaded.
            initialice();
        }

        private void initialice()
        {
            foreach (Study estudio in _estudios)
            {
                CheckBox nuevo = new CheckBox();
                nuevo.Content = " " + estudio.Name + " - " + GlobalCommonFunctions.GetFechaChula(estudio.MainImageDate) + " | " + estudio.ParentCase.Patient.Age(estudio.MainImageDate);
                nuevo.IsChecked = true;
                checkPanel.Children.Add(nuevo);
                _checkBoxes.Add(nuevo, estudio);
            }

        }

        private List<Study> SelectionChecked()
        {
            List<Study> estudios = new List<Study>();
            // IsChecked is a nullable bool, so comparing with true skips both unchecked and
            // indeterminate boxes; the result keeps panel order.
            foreach (CheckBox checkbox in checkPanel.Children.OfType<CheckBox>().Where(e=>e.IsChecked == true))
            {
                estudios.Add(_checkBoxes[checkbox]);
            }

            return estudios;
        }

        private void superponer_Click(object sender, RoutedEventArgs e)
        {
            // More than one means at least two, the same minimum the selection panel requires.
            if (SelectionChecked().Count > 1)
            {
               (_parentWindow as GiocondaMainWindow).ShowPanel(PanelesVentanas.MenuSuperposicionImagenes, SelectionChecked());
                _popUp.HideAndClose();
            }
            else
            {
                MessageBoxResult result1 = CustomMessage.Show("Superposiciones", "Tiene que seleccionar más de un estudio", MessageBoxButton.OK, CustomMessageType.Warrning);
            }
        }

        private void volver_Click(object sender, RoutedEventArgs e)
        {
            _popUp.HideAndClose();
        }

    }
}

/*
 * Edits the list of norms for one measure in place, working on the same list passed to Initialize.
 * The list box shows the norms sorted by race, then sex, then age. Selecting a norm binds the
 * editor fields two-way to it, so typing changes that norm directly. The Aceptar button under the
 * fields re-sorts the list. The race and sex combos hold a blank entry followed by the enum names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    public partial class NormPropertiesDropDownMenu
    {
        private Measure _measure;
        /// <summary>
        /// Same list object the caller passed in, so the caller sees every add and delete made
        /// here.
        /// </summary>
        private List<Norm> _norms;
        private IOrderedEnumerable<Norm> _orderedNorms; 
        
        public NormPropertiesDropDownMenu()
        {
            InitializeComponent();
        }

        public void Initialize(List<Norm> norms, Measure measure)
        {
            //Aquí no hace falta hacer el proceso de IsExpanded=false-Inicialize-IsExpanded=true, ya que esta es la última que se crea, inicializa, y el ultimo que se muestra
            IsExpanded = false;     //Si no, primero mostraría las normas, y luego todo lo demás.

            _norms = norms;
            _measure = measure;

            // The blank first item stands for an unset value and shifts every enum name up by one
            // index. ToogleAddNorm relies on this offset.
            ComboSex.Items.Add("");
            foreach (var itemName in Enum.GetNames(typeof(NewSex)))
            {
                ComboSex.Items.Add(itemName);
            }

            ComboRace.Items.Add("");
            foreach (var itemName in Enum.GetNames(typeof(NewRace)))
            {
                ComboRace.Items.Add(itemName);
            }
            ActualiceListBoxNorms();
        }

        /// <summary>
        /// Always passes, so this dropdown never stops GenericMenu from accepting.
        /// </summary>
        public override bool Validate()
        {
            return true;
        }

        //****************Funciones que gestionan la creación de normas***********************************
        private void AddNorm()
        {
            // The new norm goes at the bottom, unsorted. Selecting it raises SelectionChanged,
            // which binds the editor to it and shows the fields. It moves into sorted place only
            // when the list is rebuilt.
            InicializaTexts(null);
            var aux = new Norm();
            listBoxNorms.Items.Add(aux);
            listBoxNorms.SelectedIndex = listBoxNorms.Items.Count - 1; //Queremos seleccionar el último creado
            _norms.Add(aux);
        }

        private bool ValidateNorms()
        {
            return true;
        }

        private void AddNorm_Click(object sender, RoutedEventArgs e)
        {
            AddNorm();
        }

        private void ActualiceListBoxNorms()
        { 
            listBoxNorms.Items.Clear();

            // A nullable key sorts unset before set, so a norm with no race lists ahead of every
            // norm that has one, whatever its sex or age.
            _orderedNorms = _norms.OrderBy(e => e.NewRace).ThenBy(e => e.NewSex).ThenBy(e => e.Age);

            foreach (var norm in _orderedNorms)
            {
                listBoxNorms.Items.Add(norm);
            }
        }
        
        //*********Funciones con listboxNorm***************************************
        private void ListBoxNorms_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marked handled so the routed SelectionChanged doesn't bubble to enclosing controls.
            // The index is -1 when the list is cleared or the selected item is removed, and then
            // the editor is hidden.
            e.Handled = true;
            if (listBoxNorms.SelectedIndex != -1)
            {
                var normToEdit = (Norm) listBoxNorms.SelectedItem;

                ToogleAddNorm(normToEdit);
                NormData.Visibility = Visibility.Visible;
            }
            else
            {
                NormData.Visibility = Visibility.Collapsed;
            }

        }

        private void DeleteNormButton_Click(object sender, RoutedEventArgs e)
        {
            // Walks up the item template (Button, Border, DockPanel, then the ContentPresenter
            // whose Content is the norm). These casts must change if the DataTemplate's nesting
            // changes.
            var deleteNormButton = (Button) sender;
            var border = (Border) deleteNormButton.Parent;
            var dockPanel = (DockPanel) border.Parent;
            var textBoxSampled = (ContentPresenter) dockPanel.TemplatedParent;
            var norm = (Norm) textBoxSampled.Content;
            // Removed from both the list box and the shared list so the two stay in step.
            listBoxNorms.Items.Remove(norm);
            _norms.Remove(norm);
        }

        private void CancelNormButton_Click(object sender, RoutedEventArgs e)
        {
            ToogleAddNorm(null);
        }

        private void cmbRace_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
        }

        private void cmbSex_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
        }

        //**********Norma seleccionada para se modificada************
        //Añade en GUI la norma seleccionada de la lista, sin fondo, y ya queda modificable
        public void ToogleAddNorm(Norm normToEdit)
        {
            // Clearing the old binding first detaches the previously edited norm, so setting the
            // index below doesn't write into it. A set value maps to its number plus one to skip
            // the blank item: a sex of 1 selects index 2, and null selects the blank at index 0.
            ComboSex.ClearValue(Selector.SelectedItemProperty);         //Son los dos que hacen que quede vacío (las dos lineas siguientes) el combo
            ComboSex.SelectedIndex = normToEdit?.NewSex != null ? (int)normToEdit.NewSex + 1 : 0;
            ComboSex.SetBinding(Selector.SelectedItemProperty, new Binding { Path = new PropertyPath(Norm.NewSexProperty), Source = normToEdit, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });  //Pide que así sea después

            ComboRace.ClearValue(Selector.SelectedItemProperty);
            ComboRace.SelectedIndex = normToEdit?.NewRace != null ? (int)normToEdit.NewRace + 1 : 0; 
            ComboRace.SetBinding(Selector.SelectedItemProperty, new Binding { Path = new PropertyPath(Norm.NewRaceProperty), Source = normToEdit, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            // The numeric fields follow the same pattern: drop the old norm's binding, then bind
            // to the new norm so edits go straight into it as they are typed.
            NormTextBox.ClearValue(TextBoxSampled.DoubleValueProperty);
            NormTextBox.SetBinding(TextBoxSampled.DoubleValueProperty, new Binding { Path = new PropertyPath(Norm.StandardValueProperty), Source = normToEdit, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            DesviacionTextBox.ClearValue(TextBoxSampled.DoubleValueProperty);
            DesviacionTextBox.SetBinding(TextBoxSampled.DoubleValueProperty, new Binding { Path = new PropertyPath(Norm.DeviationProperty), Source = normToEdit, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            ValorMaximoTextBox.ClearValue(TextBoxSampled.DoubleValueProperty);
            ValorMaximoTextBox.SetBinding(TextBoxSampled.DoubleValueProperty, new Binding { Path = new PropertyPath(Norm.ValorMaximoProperty), Source = normToEdit, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            ValorMinimoTextBox.ClearValue(TextBoxSampled.DoubleValueProperty);
            ValorMinimoTextBox.SetBinding(TextBoxSampled.DoubleValueProperty, new Binding { Path = new PropertyPath(Norm.ValorMinimoProperty), Source = normToEdit, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            EdadTextBox.ClearValue(TextBoxSampled.DoubleValueProperty);
            EdadTextBox.SetBinding(TextBoxSampled.DoubleValueProperty, new Binding { Path = new PropertyPath(Norm.AgeProperty), Source = normToEdit, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
        }

        public void InicializaTexts(Norm normToEdit)
        {
        }

        private void AceptarNorma_Click(object sender, RoutedEventArgs e)
        {
            // Rebuilding clears the list box, which drops the selection and collapses the editor
            // until a norm is picked again.
            ActualiceListBoxNorms();
        }

    }
}

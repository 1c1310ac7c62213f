/*
 * A combo box whose selected element's name is edited in place: the template's text box is two-way
 * bound to the selected item's Name, and a template button deletes the selected item.
 * OnApplyTemplate and every selection change call UpdateDataSource, which rebinds the text box and
 * shows or hides the editor and the delete button by the kind of item selected. Deletion either
 * leaves the decision to DeletedItem subscribers, for Table items, or asks the user first. A
 * one-shot flag makes the selection change caused by the removal be skipped.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    /// <summary>
    /// Clase que representa una ComboBox editable
    /// </summary>
    public sealed class EditableComboBox : ComboBox
    {
        #region Fields
        /// <summary>
        /// Flag para determinar si el item actualmente seleccionado ha sido borrado
        /// </summary>
        private bool _deleted;
        /// <summary>
        /// Binding sobre la propiedad 'Name' del item seleccionado. Sirve para crear y actualizar dinámicamente
        /// el binding como se vayan seleccionando items
        /// </summary>
        private Binding _textBinding;
        #endregion

        #region Ctor
        /// <summary>
        /// Inicializa una instancia de la clase <see cref="EditableComboBox"/>
        /// </summary>
        public EditableComboBox()
        {
            // Off so that typing a new name into the editable text doesn't make the combo jump to
            // another item whose text matches.
            this.IsTextSearchEnabled = false;

            #region Establece el modo Editable
            IsEditable = true;
            #endregion
        }
        #endregion

        #region Properties

        /// <summary>
        /// Botón que borra el elemento seleccionado
        /// </summary>
        private Button BorrarButton
        {
            get { return this.GetTemplateChild("Borrar") as Button; }
        }

        /// <summary>
        /// TextBox perteneciente al template, que hace posible la edición del item actual
        /// </summary>
        private TextBoxSampled EditableTextBox
        {
            get { 
                    return this.GetTemplateChild("Custom_PART_EditableTextBox") as TextBoxSampled; 
            }
        }
        #endregion


        public event DeletedItemHandler DeletedItem;
        /// <summary>
        /// Returns the subscriber's answer, or false when nobody is subscribed; with several
        /// subscribers only the last one's return value counts.
        /// </summary>
        private Boolean OnDeletedItem(Object deletedItem)
        { 
            Boolean ok = false;
            if (DeletedItem != null)
            {
                ok = DeletedItem(this, deletedItem);
            }
            return ok;
        }
        #region Methods

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template parts exist only from here on, so the first binding to the selected
            // item is made now.
            UpdateDataSource();
            BorrarButton.Click+=new RoutedEventHandler(BorrarButton_Click);
        }

        void BorrarButton_Click(object sender, RoutedEventArgs e)
        {
            Object item = this.SelectedItem;
            bool borrar = false;
            // Table items get no confirmation here: they are removed only when a DeletedItem
            // handler returns true.
            if (item is Table)
            {
                borrar = OnDeletedItem(item);
                
            }
            else
            {
                if (CustomMessage.Show("Borrado de elemento", "El borrado de un elemento no es reversible\n¿Desea borrar el elemento?", MessageBoxButton.YesNo, CustomMessageType.Question, "", null, true) == MessageBoxResult.Yes)
                {
                    borrar = true;                
                   
                    // The flag is raised only when another item will remain, so that
                    // OnSelectionChanged ignores the one change produced by removing the selected
                    // item and the editor is rebound once SelectedIndex is set to 0.
                    if(Items.Count>1)
                    {
                        _deleted=true;
                    }
                    // For non-Table items the handler's answer is ignored: once the user confirms,
                    // the item is removed anyway.
                    OnDeletedItem(item);
                }
            }
            if (borrar==true)
            {
                Items.Remove(SelectedItem);
                SelectedIndex = 0;
            }
           
        }


        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            // Nos vamos al siguiente elemento
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                // Return sends keyboard focus from the editable text box on to the next control in
                // tab order.
                this.EditableTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // While _deleted is set, the whole notification is swallowed: neither base nor the
            // rebinding runs, and the flag is cleared so the next change is processed normally.
            if (!_deleted)
            {
                base.OnSelectionChanged(e);
                UpdateDataSource();
            }
            else
            {
                _deleted = false;
            }
        }

        private void UpdateDataSource()
        {
            // Null until the template is applied, so calls made before that change nothing.
            if (EditableTextBox != null)
            {
                if (SelectedItem is GiocondaElement)
                {
                    // A fresh binding replaces the previous one on Text; TwoWay with
                    // PropertyChanged writes every keystroke straight into the element's Name.
                    _textBinding = new Binding()
                    {
                        Path = new PropertyPath(GiocondaElement.NameProperty),
                        Source = SelectedItem as GiocondaElement,
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    };
                    EditableTextBox.SetBinding(TextBoxSampled.TextProperty, _textBinding);
                    EditableTextBox.Focus();
                    EditableTextBox.ScrollToEnd();
                    EditableTextBox.IsHitTestVisible = true;
                    EditableTextBox.IsEnabled = true;
                    BorrarButton.Visibility = Visibility.Visible;
                    IsEnabled = true;
                }
                else if (SelectedItem == null)
                {
                    // With nothing selected the editor is cleared and the whole combo is disabled;
                    // selecting a GiocondaElement later enables it again.
                    BindingOperations.ClearBinding(EditableTextBox, TextBoxSampled.TextProperty);
                    EditableTextBox.Text = "";
                    EditableTextBox.IsHitTestVisible = false;
                    EditableTextBox.IsEnabled = false;
                    BorrarButton.Visibility = Visibility.Hidden;
                    IsEnabled = false;
                }
                else
                {
                    // Any other item type is shown but cannot be renamed or deleted, while the
                    // combo itself stays enabled.
                    EditableTextBox.IsHitTestVisible = false;
                    EditableTextBox.IsEnabled = false;
                    BorrarButton.Visibility = Visibility.Hidden;
                }
            }
        }
        #endregion

    }
}

/*
 * Base for the element property panels. Initialize binds the name and description to the element,
 * picks the new-element or existing-element button row, and appends a dependants dropdown.
 * Subclasses add their own dropdowns to MenuContainer. Every way of closing the panel (a button,
 * Enter in the name box, or the control being unloaded) goes through OnHide. OnHide tells
 * listeners once which HideResult ended the panel and then lets each dropdown react. Aceptar
 * closes with Ok only after every dropdown validates.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using System.Windows.Input;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    public abstract partial class GenericMenu
    {
        public delegate void HideHandler(GenericMenu sender, GiocondaElement giocondaElement, HideResult hideResult);
        public event HideHandler Hide;
        
        protected GiocondaElement _giocondaElement;
        public bool IsHidden{get { return _isNotifiedHide; }}
        private bool _isNotifiedHide;
        public GiocondaElement GiocondaElement { get { return _giocondaElement; } }
        
        public GenericMenu()
        {
            InitializeComponent();
            Unloaded += GenericMenu_Unloaded;
        }

        /// <summary>
        /// Detaching Unloaded first stops the unload that follows closing from raising a second
        /// Hide with HideResult.Hide. _isNotifiedHide makes only the first result count, and it is
        /// set only when a listener was attached.
        /// </summary>
        protected void OnHide(HideResult hideResult)
        {
            Unloaded -= GenericMenu_Unloaded;
            var handler = Hide;
            if (handler != null && IsHidden == false)
            {
                _isNotifiedHide = true;
                handler(this, _giocondaElement, hideResult);
                // The loop casts every child, so only DropDownMenu instances may be placed in
                // MenuContainer. AddDropDownMenu is the only method here that adds to it.
                foreach (DropDownMenu dropDownMenu in MenuContainer.Children)
                {
                    dropDownMenu.OnHide();
                }
            }
        }

        public event ShowDependentHanler ShowDependent;

        private void OnShowDependat(GiocondaElement element)
        {
            ShowDependentHanler handler = ShowDependent;
            if (handler != null)
            {
                handler(element);
            }
        }

        /// <summary>
        /// When isNew is true, the Aceptar and Cancelar row is shown; when false, the Añadir al
        /// dibujo, Eliminar and Ocultar row is shown. The dependants dropdown is appended last, so
        /// dropdowns a subclass adds before calling this come first in the panel. isFocused puts
        /// the cursor in the name box.
        /// </summary>
        public virtual void Initialize(GiocondaElement giocondaElement, string tipo, bool isNew, bool isFocused)
        {
            _giocondaElement = giocondaElement;
            
            NameTextBox.SetBinding(TextBoxSampled.TextProperty, new Binding("Name") { Source = giocondaElement, Mode = BindingMode.TwoWay  });
            DescriptionTextBlock.SetBinding(TextBoxSampled.TextProperty, new Binding("Description") { Source = giocondaElement, Mode = BindingMode.TwoWay });
            IconImage.Source = _giocondaElement.Icon;
            if (isFocused)
            {
                NameTextBox.Focus();
            }
            typeName.Content = tipo;
            BotonesNuevo.Visibility = isNew ? Visibility.Visible : Visibility.Collapsed;
            BotonesOcultar.Visibility = !isNew ? Visibility.Visible : Visibility.Collapsed;
            if (giocondaElement is NewDistinctivePoint)    //No lo puede eliminar ya que es la base de anclaje
            {
                HideButtonEliminar.Visibility = Visibility.Collapsed;    
            }
            var dependantsProperties = new DependantsPropertieDropDownMenu();
            dependantsProperties.Initialize(giocondaElement);
            dependantsProperties.ShowDependant += dependantPropertiesProperties_ShowDependant;
            AddDropDownMenu(dependantsProperties);
        }

        private void dependantPropertiesProperties_ShowDependant(GiocondaElement element)
        {
            OnShowDependat(element);
        }

        public virtual void Initialize(GiocondaElement giocondaElement, string tipo, bool isNew)
        {
            Initialize(giocondaElement, tipo, isNew, true);
        }

        public void AddDropDownMenu(DropDownMenu dropDownMenu)
        {
            MenuContainer.Children.Add(dropDownMenu);
            
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Aceptar();
        }

        /// <summary>
        /// Stops at the first dropdown that fails Validate, shows one message and keeps the panel
        /// open. With no dropdowns, or all of them valid, the panel closes with HideResult.Ok.
        /// </summary>
        private void Aceptar()
        {
            bool valid = true;
            foreach (DropDownMenu dropDownMenu in MenuContainer.Children)
            {
                if (dropDownMenu.Validate() == false)
                {
                    valid = false;
                    CustomMessage.Show("No se puede crear", "Revise los campos marcados", MessageBoxButton.OK, CustomMessageType.Info);
                    break;
                }
            }
            if (valid)
            {
                OnHide(HideResult.Ok);
            }

        }

        private void HideButtonAnadirDibujo_Click(object sender, RoutedEventArgs e)
        {
            OnHide(HideResult.AddMeasureToSketch);
        }
        private void HideButtonDeseleccionar_Click(object sender, RoutedEventArgs e)
        {
            OnHide(HideResult.Deseleccionar);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            OnHide(HideResult.Cancel);
        }

        private void GenericMenu_Unloaded(object sender, RoutedEventArgs e)
        {
            OnHide(HideResult.Hide);
        }

        /// <summary>
        /// Only a Yes in the confirmation closes the panel with Eliminar; No leaves it open.
        /// </summary>
        protected virtual void HideButtonEliminar_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBoxResult.Yes == CustomMessage.Show("Eliminar elemento",
                                   "¿Está seguro que desea eliminar el elemento?", MessageBoxButton.YesNo, CustomMessageType.Error))
            {
                OnHide(HideResult.Eliminar);
            }
        }

        
        /// <summary>
        /// Ok comes from Aceptar, Cancel from Cancelar and Hide from unloading. Eliminar comes from
        /// a confirmed delete, Deseleccionar from Ocultar or Enter, and AddMeasureToSketch from
        /// Añadir al dibujo.
        /// </summary>
        public enum HideResult {Ok, Cancel, Hide, Eliminar, Deseleccionar, AddMeasureToSketch}

        /// <summary>
        /// The exact type-name comparison leaves out subclasses of NewDistinctivePoint. For a
        /// match, the typed name is copied to the tooltip of the drawn point in the active study
        /// that is bound to this element.
        /// </summary>
        private void NameTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_giocondaElement.GetType().FullName == typeof(NewDistinctivePoint).FullName)
            {
                var newPoint = _giocondaElement as NewDistinctivePoint;
                var distintivePoint = ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.AddedDistinctivePoints.FirstOrDefault(el => el.BoundTaxonomyElement == newPoint);
                if (distintivePoint != null)
                {
                    distintivePoint.ToolTip = NameTextBox.Text;
                }
            }
        }

        private void NameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Initialize always makes the two button rows opposite, so Enter does only one thing.
            // On an existing element it acts like Ocultar and is consumed; on a new one it runs
            // the same validation as Aceptar.
            if (e.Key.CompareTo(Key.Return) == 0)
            {
                if (BotonesOcultar.Visibility == Visibility.Visible)
                {
                    OnHide(HideResult.Deseleccionar);
                    e.Handled = true;
                }
                if (BotonesNuevo.Visibility == Visibility.Visible)
                {
                    Aceptar();
                }
            }
        }
    }
}

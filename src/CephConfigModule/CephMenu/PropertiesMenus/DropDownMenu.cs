/*
 * Abstract base for the collapsible property panels: an Expander styled from
 * DictionaryNewTaxonomies.xaml, whose subclasses must Validate their input, may raise ShowHelp and
 * HideHelp, and can override the empty OnHide hook.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    public abstract class DropDownMenu : Expander
    {
        public abstract bool Validate();

        public event ShowHelpHandler ShowHelp;

        public event VoidHandler HideHelp;

        protected void OnShowHelp(string titulo, string descripcion, BitmapSource icon)
        {
            var handler = ShowHelp;

            if (handler != null) handler(this, titulo, descripcion, icon);
        }

        protected void OnHideHelp()
        {
            var handler = HideHelp;

            if (handler != null) handler();
        }

        public DropDownMenu()
        {
            MouseLeftButtonDown += DropDownMenu_MouseLeftButtonDown;
            // The pack URI is built from this assembly's short name, so the dictionary is loaded
            // from the assembly that defines DropDownMenu; the style is read from it straight
            // after.
            Resources = new ResourceDictionary {Source = new Uri("pack://application:,,,/" + typeof (DropDownMenu).Assembly.GetName().Name + ";component/DictionaryNewTaxonomies.xaml", UriKind.RelativeOrAbsolute)};
            Style = Resources["DropdownMenuStyle"] as Style;
        }

        /// <summary>
        /// Marking the press handled keeps left clicks inside a panel from bubbling up to its
        /// containers.
        /// </summary>
        private void DropDownMenu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        internal virtual void OnHide()
        {
            
        }
    }
}

/*
 * Lists the table styles held in the shared settings in a reorderable list box and edits the
 * selected one: its name, its rich-text header and four part editors. Every style in the list box
 * wraps the same TableStyleSettings object that sits in the settings list, so edits change the
 * settings directly. Whenever the list box's items change or are reordered, the settings list is
 * cleared and rebuilt in list box order. When the selection is lost, the settings are rebuilt the
 * same way and the first item is selected; when no item is left, a default style is added.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.Modules.PreferencesModule
{
    /// <summary>
    /// Lógica de interacción para PreferenciasTablas.xaml
    /// </summary>
    public partial class PreferenciasTablas : UserControl
    {

        /// <summary>
        /// Holds only the last part editor built on selection, the Subtabla one; the other
        /// three live only as children of the wrap panel.
        /// </summary>
        private ParteTablaPreferences StylePartTable;

        /// <summary>
        /// List box item pairing a display name and icon with the TableStyleSettings it edits.
        /// </summary>
        public class TableStyleStruct : DependencyObject
        {
            public TableStyleStruct(string name, TableStyleSettings styleTable)
            {
                // Pack URI built from this assembly's name, pointing at the icon resource compiled
                // into it.
                Image = new Uri("pack://application:,,,/" + typeof(PreferenciasTablas).Assembly.GetName().Name +
                                      ";component/Img/iconoTablasSuperior.png");
                Name = name;
                StyleTable = styleTable;
            }

            #region public string Name
            /// <summary>
            /// A dependency property, so the renames made while typing raise WPF change
            /// notification for anything bound to Name.
            /// </summary>
            public static readonly DependencyProperty NameProperty =
                    DependencyProperty.Register("Name", typeof(string), typeof(TableStyleStruct),
                         new PropertyMetadata(""));

            public string Name
            {
                get { return (string)GetValue(NameProperty); }
                set { SetValue(NameProperty, value); }
            }
            #endregion

            public Uri Image { get; set; }
            public TableStyleSettings StyleTable { get; set; }

        }


        #region Constructor
        public PreferenciasTablas()
        {
            //Inicializa el componente
            InitializeComponent();
            Inicializar();
        }
        #endregion

        #region Función Inicializar
        protected void Inicializar()
        {
            // This is the live settings list, not a copy, and it is enumerated in the loop below.
            var listStyles = Settings.GetNode<TablesStyleSettings>().TableStyleSettingsList;
           

            foreach (var item in listStyles)
            {
                var profileItem = new TableStyleStruct(item.TableStyleName, item);
                // While loading, the collection-changed handler is unhooked, because it clears and
                // refills this same list and would break the running foreach; it is hooked again
                // right after, so it stays active afterwards.
                listBoxTablas.ListBoxCollectionChanged -= listBoxTablas_ListBoxCollectionChanged;
                listBoxTablas.AddItem(profileItem);
                listBoxTablas.ListBoxCollectionChanged += listBoxTablas_ListBoxCollectionChanged;
            }

            listBoxTablas.SelectedIndex = 0;
            // The reorder handler is hooked only after loading, so reordering rebuilds the
            // settings in the new order.
            listBoxTablas.ListBoxReordered += listBoxTablas_ListBoxReordered;

            _validadorNombreTabla.Visibility = Visibility.Hidden;
        }
        #endregion

        private void anadirTabla_Click(object sender, RoutedEventArgs e)
        {

            // AddItem raises the collection-changed handler, which appends the new style to the
            // settings; selecting it then loads the editors. Repeated clicks give the same name
            // each time.
            var newTable = new TableStyleSettings();
            newTable.SetDefaults();
            newTable.TableStyleName = "Nuevo estilo de tabla";
            var profileItem = new TableStyleStruct(newTable.TableStyleName , newTable);
            listBoxTablas.AddItem(profileItem);
            listBoxTablas.SelectedItem = profileItem;
           
            
        }
        #region Regla de Validación Estándar de Todos los Controles de Texto
        /// <summary>
        /// Funcion de validación de campos. Cada campo tiene habilitada su propia primera
        /// La función que se coloca en el evento LostFocus de los textbox también ejecuta el método "Validar"
        /// </summary>
        /// <returns></returns>
        protected bool ValidarFormulario()
        {


            // The validator returns the visibility to show, and Visible means the text failed, so
            // that state is read back as invalid.
            _validadorNombreTabla.Visibility = GlobalCommonFunctions.RequiredFieldValidator(nuevaTablaTextBox.Text, GlobalCommonFunctions.TipoDatos.String);


            //Validador de los mensajes

            if (_validadorNombreTabla.Visibility != Visibility.Visible)
            {
                return true;
            }
            return false;
        }
        #endregion

        protected bool _isFormularioValido = true;
        private void listBoxTablas_ListBoxSelectionChanged(object sender)
        {
            var item = (TableStyleStruct)((KayArrangeListBox)sender).SelectedItem;

            if (item != null)
            {
                // The four part editors are rebuilt for each selection, and all share
                // item.StyleTable, so their edits land in the selected style.
                WrapPanel_PartesTable.Children.Clear();
                nuevaTablaTextBox.Text = item.Name;
                RichTexBoxCabeceraTable.RichText = item.StyleTable.TextoCabecera;
                StylePartTable = new ParteTablaPreferences(TableParts.Cabecera, item.StyleTable);
                WrapPanel_PartesTable.Children.Add(StylePartTable);
                StylePartTable = new ParteTablaPreferences(TableParts.Medida, item.StyleTable);
                WrapPanel_PartesTable.Children.Add(StylePartTable);
                StylePartTable = new ParteTablaPreferences(TableParts.Pie, item.StyleTable);
                WrapPanel_PartesTable.Children.Add(StylePartTable);
                StylePartTable = new ParteTablaPreferences(TableParts.Subtabla, item.StyleTable);
                WrapPanel_PartesTable.Children.Add(StylePartTable);

            }
            else
            {
                //No hay item seleccionado
                if (listBoxTablas.GetListBoxItems.Count > 0)
                {
                    //Si hay elementos selecciona el seleccionado a cero
                    FillSettingsFromListBox();
                    listBoxTablas.SelectedIndex = 0;

                }
                else
                {
                    //Si no hay elemtnos añade un por defecto
                    var newTableStyle = new TableStyleSettings();
                    // The list box is empty, so a "Por Defecto" style is added; its AddItem goes
                    // through the collection-changed handler and so is written to the settings as
                    // well.
                    newTableStyle.SetDefaults();
                    newTableStyle.TableStyleName = "Por Defecto";
                    var profileItem = new TableStyleStruct(newTableStyle.TableStyleName, newTableStyle);
                    listBoxTablas.AddItem(profileItem);
                    listBoxTablas.SelectedItem = profileItem;
                }

            }


        }

        private void nuevaTablaTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var item = listBoxTablas.SelectedItem as TableStyleStruct;

            if (item != null)
            {
                // Runs on every keystroke and updates both the shown name and the stored style
                // name; no rebuild is needed because the object is shared.
                item.Name = nuevaTablaTextBox.Text;
                item.StyleTable.TableStyleName = nuevaTablaTextBox.Text;
            }

        }

        private void listBoxTablas_ListBoxReordered(object sender, ItemCollection listBoxItems)
        {
            FillSettingsFromListBox();
        }

        private void FillSettingsFromListBox()
        {
            // Rebuilds the settings in display order. For example, items A, B, C dragged into C,
            // A, B leave the settings list as C, A, B.
            Settings.GetNode<TablesStyleSettings>().TableStyleSettingsList.Clear();

            foreach (TableStyleStruct item in listBoxTablas.GetListBoxItems)
            {
                Settings.GetNode<TablesStyleSettings>().TableStyleSettingsList.Add(item.StyleTable);
            }
        }

        private void listBoxTablas_ListBoxCollectionChanged(object sender, ItemCollection listBoxItems)
        {
            FillSettingsFromListBox();
        }

        private void RichTexBoxCabeceraTable_LostFocus(object sender, RoutedEventArgs e)
        {
            var rData = ((MelnelioRichTextBox)sender).RichText;
            var item = listBoxTablas.SelectedItem as TableStyleStruct;

            // Stores the header only on focus loss, into the style selected at that moment.
            item.StyleTable.TextoCabecera = rData;
        }

        private void nuevaTablaTextBox_LostFocus(object sender, RoutedEventArgs e)
        {

            var isDuplicate = listBoxTablas.GetListBoxItems.OfType<TableStyleStruct>().FirstOrDefault(ele => !ReferenceEquals(ele, listBoxTablas.SelectedItem) && ele.Name.Equals(((TextBox)sender).Text));

            if (!ValidarFormulario() || isDuplicate != null)
            {
                // Replaces the rejected name with "Por Defecto" and the style count, e.g. "Por
                // Defecto 3" with three styles. Setting Text fires TextChanged, which copies that
                // name into the selected style.
                _validadorNombreTabla.Visibility = Visibility.Visible;
                ((TextBox)sender).Text = "Por Defecto " + Settings.GetNode<TablesStyleSettings>().TableStyleSettingsList.Count;
            }
            else
            {
                _validadorNombreTabla.Visibility = Visibility.Hidden;
            }

        }
    }

    public enum PointType
    {
        StructurePoint,
        AnchorPerfilPoint,
        ElevationPerfilPoint,
        DistinctivePoint
    }
}

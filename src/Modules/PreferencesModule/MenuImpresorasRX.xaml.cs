/*
 * Keeps the user's ordered list of X-ray printers in step between a reorderable list box, an entry
 * form and the "ImpresorasRx" settings node. On construction the list is filled from the node and
 * sorted by stored order. Adding, editing, reordering or a reported list change rewrites the whole
 * node from the list, so list position is the only order that persists. Selecting an item copies
 * its values into the form, and the add button either appends a new printer or updates the one
 * with the same name. Handlers that save are detached while the code fills the list itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.Commons;

namespace Zenvidor.Panacea.Gioconda.Modules.PreferencesModule
{
    /// <summary>
    /// Interaction logic for MenuImpresorasRX.xaml
    /// </summary>
    public partial class MenuImpresorasRX : UserControl
    {
        #region ImpresoraStruct

        /// <summary>
        /// One printer row shown in the list; both constructors point Image at the same icon
        /// embedded in this control's assembly.
        /// </summary>
        public class ImpresoraStruct
        {
            public ImpresoraStruct(string name, int order, double teoricH, double realH, double teoricV, double realV)
            {
                Image = new Uri("pack://application:,,,/" + typeof(MenuImpresorasRX).Assembly.GetName().Name + ";component/Img/impresoranueva.png");
                Name = name;
                TeoricH = teoricH;
                RealH = realH;
                TeoricV = teoricV;
                RealV = realV;
                OrdenPreferencia = order;
            }

            /// <summary>
            /// Parses the stored value "order#teoricH#realH#teoricV#realV"; for example
            /// "2#10#9.8#20#19.5" gives order 2, TeoricH 10, RealH 9.8, TeoricV 20 and RealV 19.5.
            /// Fewer than five parts throws IndexOutOfRangeException, and a non-numeric part throws
            /// FormatException.
            /// </summary>
            public ImpresoraStruct(string name, string cadenaCompleta)
            {
                Image = new Uri("pack://application:,,,/" + typeof(MenuImpresorasRX).Assembly.GetName().Name + ";component/Img/impresoranueva.png");
                string[] parts = cadenaCompleta.Split(new[] { '#' });

                Name = name;
                OrdenPreferencia = Convert.ToInt32(parts[0]);
                TeoricH = Convert.ToDouble(parts[1]);
                RealH = Convert.ToDouble(parts[2]);
                TeoricV = Convert.ToDouble(parts[3]);
                RealV = Convert.ToDouble(parts[4]);
            }

            public string Name { get; set; }
            public Uri Image { get; set; }
            public double TeoricH { get; set; }
            public double RealH { get; set; }
            public double TeoricV { get; set; }
            public double RealV { get; set; }
            /// <summary>
            /// Used only to sort items on load; the order that is saved comes from list position
            /// instead.
            /// </summary>
            public int OrdenPreferencia { get; private set; }

            public string GetStringedValues()
            {
                var sb = new StringBuilder();
                sb.Append(TeoricH);
                sb.Append('#');
                sb.Append(RealH);
                sb.Append('#');
                sb.Append(TeoricV);
                sb.Append('#');
                sb.Append(RealV);

                return sb.ToString();
            }
        }

        private ImpresoraStruct ultimaImpresoraSeleccionada;

        #endregion

        /// <summary>
        /// Holds the result of the last ValidarFormulario call; anadirImpresora_Click reads it
        /// right after validating.
        /// </summary>
        protected bool _isFormularioValido = true;

        /// <summary>
        /// Validators start hidden, and the reorder handler is attached only after the list is
        /// filled, so loading cannot trigger a save through it.
        /// </summary>
        public MenuImpresorasRX()
        {
            InitializeComponent();
            Ocultar_Validadores();
            FillListBoxFromSettings();
            nuevoImpresoraTextBox.Focus();
            listBoxImpresoras.ListBoxReordered += listBoxImpresoras_ListBoxReordered;
        }

        private void anadirImpresora_Click(object sender, RoutedEventArgs e)
        {
            ValidarFormulario();
            if (_isFormularioValido)
            {
                // Matching is by exact, case-sensitive name, so changing the name of a selected
                // printer adds a new entry instead of renaming it.
                ImpresoraStruct retorno = listBoxImpresoras.GetListBoxItems.OfType<ImpresoraStruct>().FirstOrDefault(ele => ele.Name == nuevoImpresoraTextBox.Text);
                if (retorno == null)
                {
                    // A new printer takes the current item count as its order, which places it
                    // last; the four distance texts have already passed numeric validation.
                    retorno = new ImpresoraStruct(nuevoImpresoraTextBox.Text, listBoxImpresoras.GetListBoxItems.Count,
                                                  Convert.ToDouble(distanciaHorizontalTeoricaTextBox.Text),
                                                  Convert.ToDouble(distanciaHorizontalRealTextBox.Text),
                                                  Convert.ToDouble(distanciaVerticalTeoricaTextBox.Text),
                                                  Convert.ToDouble(distanciaVerticalRealTextBox.Text));
                    // The collection-changed handler is detached around the add so it does not
                    // save and clear the form on its own; both steps run once after the message
                    // below.
                    listBoxImpresoras.ListBoxCollectionChanged -= listBoxImpresoras_ListBoxCollectionChanged;
                    listBoxImpresoras.AddItem(retorno);
                    listBoxImpresoras.ListBoxCollectionChanged += listBoxImpresoras_ListBoxCollectionChanged;

                    CustomMessage.Show("Nueva Impresora",
                                       "Se ha añadido una nueva impresora a las preferencias de Gioconda con las especificaciones introducidas.",
                                       MessageBoxButton.OK, CustomMessageType.Information);
                }
                else
                {
                    // An existing printer is updated in place and keeps its position and order.
                    retorno.TeoricH = Convert.ToDouble(distanciaHorizontalTeoricaTextBox.Text);
                    retorno.RealH = Convert.ToDouble(distanciaHorizontalRealTextBox.Text);
                    retorno.TeoricV = Convert.ToDouble(distanciaVerticalTeoricaTextBox.Text);
                    retorno.RealV = Convert.ToDouble(distanciaVerticalRealTextBox.Text);

                    CustomMessage.Show("Modificacion de las especificaciones",
                                       "Se han modificado las especificaciones de la impresora seleccionada.",
                                       MessageBoxButton.OK, CustomMessageType.Information);
                }

                // The node is rebuilt from the list in both branches, and then the form is
                // emptied.
                FillSettingsFromListBox();
                LimpiarCamposFormulario();
            }
        }

        /// <summary>
        /// After a drag reorder the node is rewritten so that each printer's stored order matches
        /// its new position.
        /// </summary>
        private void listBoxImpresoras_ListBoxReordered(object sender, ItemCollection listBoxItems)
        {
            FillSettingsFromListBox();
        }

        /// <summary>
        /// Deletes every attribute of the node, then writes one attribute per list item: the key is
        /// the name with spaces turned into underscores, and the value is the item's position
        /// followed by its distances. For example, a second item "Sala 1" with 10, 9.8, 20 and 19.5
        /// is saved as Sala_1 = "1#10#9.8#20#19.5". An empty list leaves the node with no
        /// attributes.
        /// </summary>
        private void FillSettingsFromListBox()
        {
            SettingNode settingsNode = Settings.GetNode("ImpresorasRx");
            // ToList copies the names first, so deleting attributes does not change the sequence
            // being enumerated.
            foreach (var attribute in settingsNode.GetAttributesNames().ToList())
            {
                settingsNode.DeleteAttribute(attribute);
            }
            int count = 0;
            foreach (ImpresoraStruct impresora in listBoxImpresoras.GetListBoxItems.OfType<ImpresoraStruct>())
            {
                settingsNode.SetAttribute(impresora.Name.Replace(' ', '_'), count + "#" + impresora.GetStringedValues());
                count++;
            }
        }

        /// <summary>
        /// Each attribute is parsed, the underscores in its key become spaces, and the items are
        /// added in ascending stored order; OrderBy is stable, so items with equal orders keep the
        /// node's attribute order.
        /// </summary>
        private void FillListBoxFromSettings()
        {
            var tempList = new List<ImpresoraStruct>();
            // The collection-changed handler stays detached while the list is cleared and
            // refilled; if it ran, it would rewrite the node from an empty or half-filled list and
            // lose stored printers.
            listBoxImpresoras.ListBoxCollectionChanged -= listBoxImpresoras_ListBoxCollectionChanged;
            listBoxImpresoras.ClearItems();
            SettingNode settingsNode = Settings.GetNode("ImpresorasRx");
            foreach (var attribute in settingsNode.GetAttributesNames())
            {
                var impresora = new ImpresoraStruct(attribute.Replace('_', ' '),
                                                    settingsNode.GetAttribute(attribute));
                tempList.Add(impresora);
            }

            foreach (var impresoraStruct in tempList.OrderBy(e => e.OrdenPreferencia))
            {
                listBoxImpresoras.AddItem(impresoraStruct);
            }
            listBoxImpresoras.ListBoxCollectionChanged += listBoxImpresoras_ListBoxCollectionChanged;
        }

        /// <summary>
        /// Any change the list reports outside the detached sections is saved at once, and the form
        /// is emptied.
        /// </summary>
        private void listBoxImpresoras_ListBoxCollectionChanged(object sender, ItemCollection listBoxItems)
        {
            FillSettingsFromListBox();
            LimpiarCamposFormulario();
        }

        #region Validacion Formulario
        /// <summary>
        /// Shows the mark beside each empty or wrongly typed field (text for the name, number for
        /// the four distances); _isFormularioValido is true only when none of the five marks is
        /// Visible.
        /// </summary>
        protected void ValidarFormulario()
        {
            _validadorNombreImpresora.Visibility = GlobalCommonFunctions.RequiredFieldValidator(nuevoImpresoraTextBox.Text, GlobalCommonFunctions.TipoDatos.String);
            _validadorHorizontalReal.Visibility = GlobalCommonFunctions.RequiredFieldValidator(distanciaHorizontalRealTextBox.Text, GlobalCommonFunctions.TipoDatos.Entero);
            _validadorHorizontalTeorica.Visibility = GlobalCommonFunctions.RequiredFieldValidator(distanciaHorizontalTeoricaTextBox.Text, GlobalCommonFunctions.TipoDatos.Entero);
            _validadorVerticalReal.Visibility = GlobalCommonFunctions.RequiredFieldValidator(distanciaVerticalRealTextBox.Text, GlobalCommonFunctions.TipoDatos.Entero);
            _validadorVerticalTeorica.Visibility = GlobalCommonFunctions.RequiredFieldValidator(distanciaVerticalTeoricaTextBox.Text, GlobalCommonFunctions.TipoDatos.Entero);

            if (_validadorNombreImpresora.Visibility != Visibility.Visible &&
                _validadorHorizontalReal.Visibility != Visibility.Visible &&
                _validadorHorizontalTeorica.Visibility != Visibility.Visible &&
                _validadorVerticalReal.Visibility != Visibility.Visible &&
                _validadorVerticalTeorica.Visibility != Visibility.Visible)
            {
                _isFormularioValido = true;
            }
            else
            {
                _isFormularioValido = false;
            }
        }

        /// <summary>
        /// Hidden keeps each mark's layout space, so the form does not shift when a mark appears.
        /// </summary>
        protected void Ocultar_Validadores()
        {
            _validadorHorizontalReal.Visibility = Visibility.Hidden;
            _validadorHorizontalTeorica.Visibility = Visibility.Hidden;
            _validadorNombreImpresora.Visibility = Visibility.Hidden;
            _validadorVerticalReal.Visibility = Visibility.Hidden;
            _validadorVerticalTeorica.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Emptying the name raises nuevoImpresoraTextBox_TextChanged, which ignores empty text, so
        /// the add button keeps its current enabled state.
        /// </summary>
        protected void LimpiarCamposFormulario()
        {
            nuevoImpresoraTextBox.Text = "";
            distanciaHorizontalRealTextBox.Text = "";
            distanciaHorizontalTeoricaTextBox.Text = "";
            distanciaVerticalRealTextBox.Text = "";
            distanciaVerticalTeoricaTextBox.Text = "";
            nuevoImpresoraTextBox.Focus();
        }
        #endregion

        private void listBoxImpresoras_ListBoxSelectionChanged(object sender)
        {
            if (((FenraNix.KayArrangeListBox)sender).SelectedItem != null)
            {
                nuevoImpresoraTextBox.Text = ((ImpresoraStruct)((FenraNix.KayArrangeListBox)sender).SelectedItem).Name;
                distanciaHorizontalTeoricaTextBox.Text = ((ImpresoraStruct)((FenraNix.KayArrangeListBox)sender).SelectedItem).TeoricH.ToString();
                distanciaHorizontalRealTextBox.Text = ((ImpresoraStruct)((FenraNix.KayArrangeListBox)sender).SelectedItem).RealH.ToString();
                distanciaVerticalTeoricaTextBox.Text = ((ImpresoraStruct)((FenraNix.KayArrangeListBox)sender).SelectedItem).TeoricV.ToString();
                distanciaVerticalRealTextBox.Text = ((ImpresoraStruct)((FenraNix.KayArrangeListBox)sender).SelectedItem).RealV.ToString();
                ultimaImpresoraSeleccionada = (ImpresoraStruct)((FenraNix.KayArrangeListBox)sender).SelectedItem;
                ValidarFormulario();
            }
        }

        private void limpiarCampos_Click(object sender, RoutedEventArgs e)
        {
            LimpiarCamposFormulario();
        }

        /// <summary>
        /// A name must start with a letter; otherwise an error is shown and the add button is
        /// disabled and dimmed. Empty text changes nothing, so a disabled button stays disabled
        /// until a valid name is typed.
        /// </summary>
        private void nuevoImpresoraTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(nuevoImpresoraTextBox.Text))
            {
                if (!GlobalCommonFunctions.ComienzaPorLetra(nuevoImpresoraTextBox.Text))
                {
                    CustomMessage.Show("Incompatibilidad de datos",
                                       "El nombre de la impresora es obligatorio que empiece por letra.",
                                       MessageBoxButton.OK, CustomMessageType.Error);
                    anadirImpresora.IsEnabled = false;
                    anadirImpresora.Opacity = 0.5;
                }
                else
                {
                    anadirImpresora.IsEnabled = true;
                    anadirImpresora.Opacity = 1;
                }
            }
        }
    }
}

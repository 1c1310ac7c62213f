/*
 * Edits the style of one part of a report table (cabecera, pie, subtabla or medida) through a
 * font-size spinner, a list of system fonts and two colour pickers for text and background. The
 * constructor fixes which part is edited and calls Initialize, which loads that part's current
 * size, font and colours from the TableStyleSettings into the controls. After that, each control's
 * change handler writes the new value straight back into the same TableStyleSettings object. The
 * caller therefore sees every edit at once through the reference it passed in, or through
 * StyleTable, with no separate save step.
 */
namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Zenvidor.Panacea.Gioconda.FenraNix;
    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
    using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

    /// <summary>
    /// Lógica de interacción para ParteTablaPreferences.xaml
    /// </summary>
    public partial class ParteTablaPreferences : UserControl
    {
        #region Declaracion de campos

        /// <summary>
        /// Campo tipo de tabla
        /// </summary>
        private readonly TableParts _parteTable;

        /// <summary>
        /// Estilo actual del usuario para el pdf
        /// </summary>
        private TableStyleSettings _styleTable;

        #endregion

        #region Constructores

        /// <summary>
        /// Controla las preferencias de Tabla
        /// </summary>
        /// <param name="parteTabla">
        /// Parte de la tabla que se vería ajustar
        /// </param>
        /// <param name="styleTable">
        /// Estilo actual de la Tabla
        /// </param>
        public ParteTablaPreferences(TableParts parteTabla, TableStyleSettings styleTable)
        {
            // InitializeComponent must run before anything else: it creates the named controls
            // used below and attaches the XAML handlers for the font list and the colour pickers.
            // Because of this, selecting the stored font in Initialize raises
            // ComboBox_Fuentes_SelectionChanged, which writes the same name back.
            this.InitializeComponent();

            // Fixed for the life of the control: every change handler switches on this field, so
            // one control always edits exactly one part of the table.
            this._parteTable = parteTabla;

            // The style object is shared, not copied; the handlers change it in place, so edits
            // reach whoever else holds the same reference.
            this._styleTable = styleTable;

            this.Initialize(this._parteTable, _styleTable);
        }

        #endregion

        #region Propiedades

        /// <summary>
        /// Returns the live style object that the handlers edit. Assigning a new object sends later
        /// edits to it, but it does not reload the controls with that object's values.
        /// </summary>
        public TableStyleSettings StyleTable
        {
            get
            {
                return this._styleTable;
            }
            set
            {
                this._styleTable = value;
            }
        }

        #endregion


        #region Métodos

        /// <summary>
        /// Inicializa el objeto en Cabecera o subtabla
        /// </summary>
        /// <param name="parteTable">
        /// Parte de la tabla que se vería ajustar
        /// </param>
        /// <param name="styleTable">
        /// Estilo actual de la Tabla
        /// </param>
        public void Initialize(TableParts parteTable, TableStyleSettings styleTable)
        {
            // Inicialización del titulo
            this.textBlock_titulo.Text = parteTable.ToString();

            // Se inicializa difusor de color y la seleccion numerica por eventos
            this.KayNumeric_tamanoFuente.NumericValueChanged += this.KayNumeric_tamanoFuente_NumericValueChanged;

            // Se inicializa el combobox de fuentes
            this.ComboBox_Fuentes.ItemsSource = new ObservableCollection<FontFamily>(Fonts.SystemFontFamilies);

            // Se selecciona la letra correspondiente en el combobox
            switch (parteTable)
            {
                // Each case reads the four settings of one part into the controls. A TableParts
                // value without a case loads nothing, and the controls keep their defaults.
                case TableParts.Cabecera:
                    this.difusor_ColorFondo.SelectedColor = styleTable.ColorFondoCabecera;
                    this.difusor_ColorLetra.SelectedColor = styleTable.ColorLetraCabecera;
                    // The spinner holds whole numbers. If the stored size has a fraction,
                    // Convert.ToInt32 rounds it to the nearest integer, and a half goes to the
                    // even one: 10.5 shows as 10 and 11.5 as 12.
                    this.KayNumeric_tamanoFuente.ValueNumeric = System.Convert.ToInt32(styleTable.FontSizeCabecera);
                    // The stored font name is compared exactly, including letter case, with each
                    // system family's Source. If no family matches, FirstOrDefault gives null and
                    // no font is selected in the list.
                    this.ComboBox_Fuentes.SelectedItem = this.ComboBox_Fuentes.Items.OfType<FontFamily>()
                                                                      .FirstOrDefault(
                                                                          e => e.Source.ToString()
                                                                               == styleTable.FontTypeCabecera);
                    break;
                case TableParts.Pie:
                    this.difusor_ColorFondo.SelectedColor = styleTable.ColorFondoPie;
                    this.difusor_ColorLetra.SelectedColor = styleTable.ColorLetraPie;
                    this.KayNumeric_tamanoFuente.ValueNumeric = System.Convert.ToInt32(styleTable.FontSizePie);
                    this.ComboBox_Fuentes.SelectedItem = this.ComboBox_Fuentes.Items.OfType<FontFamily>()
                                                                      .FirstOrDefault(
                                                                          e => e.Source.ToString()
                                                                               == styleTable.FontTypePie);
                    break;
                case TableParts.Subtabla:
                    this.difusor_ColorFondo.SelectedColor = styleTable.ColorFondoSubtabla;
                    this.difusor_ColorLetra.SelectedColor = styleTable.ColorLetraSubtabla;
                    this.KayNumeric_tamanoFuente.ValueNumeric = System.Convert.ToInt32(styleTable.FontSizeSubtabla);
                    this.ComboBox_Fuentes.SelectedItem = this.ComboBox_Fuentes.Items.OfType<FontFamily>()
                                                                      .FirstOrDefault(
                                                                          e => e.Source.ToString()
                                                                               == styleTable.FontTypeSubtabla);
                    break;
                case TableParts.Medida:
                    this.difusor_ColorFondo.SelectedColor = styleTable.ColorFondoMedida;
                    this.difusor_ColorLetra.SelectedColor = styleTable.ColorLetraMedida;
                    this.KayNumeric_tamanoFuente.ValueNumeric = System.Convert.ToInt32(styleTable.FontSizeMedida);
                    this.ComboBox_Fuentes.SelectedItem = this.ComboBox_Fuentes.Items.OfType<FontFamily>()
                                                                      .FirstOrDefault(
                                                                          e => e.Source.ToString()
                                                                               == styleTable.FontTypeMedida);
                    break;
            }
        }

        /// <summary>
        /// Escucha el evento de cambio de numeric
        /// </summary>
        /// <param name="sender">
        /// Objeto que lanzó el evento
        /// </param>
        /// <param name="value">
        /// Valor del objeto
        /// </param>
        private void KayNumeric_tamanoFuente_NumericValueChanged(object sender, int value)
        {
            // The value argument is ignored; the size is read back from the spinner itself. It is
            // routed by _parteTable, the part fixed in the constructor, even if Initialize was
            // later called with another part.
            switch (this._parteTable)
            {
                case TableParts.Cabecera:
                    this._styleTable.FontSizeCabecera = this.KayNumeric_tamanoFuente.ValueNumeric;
                    break;
                case TableParts.Pie:
                    this._styleTable.FontSizePie = this.KayNumeric_tamanoFuente.ValueNumeric;
                    break;
                case TableParts.Subtabla:
                    this._styleTable.FontSizeSubtabla = this.KayNumeric_tamanoFuente.ValueNumeric;
                    break;
                case TableParts.Medida:
                    this._styleTable.FontSizeMedida = this.KayNumeric_tamanoFuente.ValueNumeric;
                    break;
            }
        }

        /// <summary>
        /// Escucha el evento de cambio de selección del combobox
        /// </summary>
        /// <param name="sender">
        /// Objeto que ejecutó el evento
        /// </param>
        /// <param name="e">
        /// Argumentos del evento
        /// </param>
        private void ComboBox_Fuentes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Obtener el nombre de la fuente a utilizar
            string nombreFuente = ((FontFamily)ComboBox_Fuentes.SelectedItem).Source;

            // Asignación del nombre de la fuente a utilizar en el estilo de la tabla
            switch (this._parteTable)
            {
                // The family's Source string is stored as the font name, which is the same string
                // Initialize compares against when the style is loaded again.
                case TableParts.Cabecera:
                    this._styleTable.FontTypeCabecera = nombreFuente;
                    break;
                case TableParts.Pie:
                    this._styleTable.FontTypePie = nombreFuente;
                    break;
                case TableParts.Subtabla:
                    this._styleTable.FontTypeSubtabla = nombreFuente;
                    break;
                case TableParts.Medida:
                    this._styleTable.FontTypeMedida = nombreFuente;
                    break;
                // Parts without a case leave the style unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// Escucha el cambio de selección del difusor de color de letra
        /// </summary>
        /// <param name="sender">Objeto que ejecuto el evento</param>
        /// <param name="e">Argumentos del evento</param>
        private void difusor_ColorLetra_SelectedColorChanged(object sender, SelectedColorEventArgs e)
        {
            // The picked colour is stored exactly as given, as the text colour of the part chosen
            // at construction.
            switch (_parteTable)
            {
                case TableParts.Cabecera:
                    this._styleTable.ColorLetraCabecera = e.SelectedColor;
                    break;
                case TableParts.Pie:
                    this._styleTable.ColorLetraPie = e.SelectedColor;
                    break;
                case TableParts.Subtabla:
                    this._styleTable.ColorLetraSubtabla = e.SelectedColor;
                    break;
                case TableParts.Medida:
                    this._styleTable.ColorLetraMedida = e.SelectedColor;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Escucha el cambio de selección del difusor de color de fondo
        /// </summary>
        /// <param name="sender">Objeto que ejecuto el evento</param>
        /// <param name="e">Argumentos del evento</param>
        private void difusor_ColorFondo_SelectedColorChanged(object sender, SelectedColorEventArgs e)
        {
            // Same routing as the text colour, but for the background colour of the part.
            switch (_parteTable)
            {
                case TableParts.Cabecera:
                    this._styleTable.ColorFondoCabecera = e.SelectedColor;
                    break;
                case TableParts.Pie:
                    this._styleTable.ColorFondoPie = e.SelectedColor;
                    break;
                case TableParts.Subtabla:
                    this._styleTable.ColorFondoSubtabla = e.SelectedColor;
                    break;
                case TableParts.Medida:
                    this._styleTable.ColorFondoMedida = e.SelectedColor;
                    break;
                default:
                    break;
            }
        }

        #endregion
    }
}

/*
 * Home panel of the main window. Each time it is shown, Initialize clears the parent window's case
 * state, and on the first showing it also sets the default header and footer. The buttons call the
 * main window's ShowPanel with a panel id. The Volver and Dispose overrides are empty, so leaving
 * this menu releases nothing. Static helpers turn element names into constant declarations.
 */
namespace Zenvidor.Panacea.Gioconda
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Markup;
    using Zenvidor.Panacea.Gioconda.FenraNix;
    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
    using Zenvidor.Panacea.Gioconda.ModulesCommons;
    using System.Windows.Controls;

    using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
    using System.IO;
    using System.Windows.Input;

    public partial class MenuInicial : GiocondaMenu
    {
        /// <summary>
        /// Static, so the default header and footer are set only once for the whole process,
        /// whatever the number of instances.
        /// </summary>
        private static bool _isFirst = true;

        private static Case _resultCase = null;

        public MenuInicial(Window parentWindow)
            : base(parentWindow)
        {
            InitializeComponent();

            IsDefault = true;
        }

        public override void Initialize()
        {
            base.Initialize();
            GiocondaWindow g = (GiocondaWindow)ParentWindow;
            // Clearing the case here means that showing this menu through ShowPanel never
            // autosaves, because ShowPanel checks IsModifiedCase only after Initialize has run.
            g.IsTaxonomies = false;
            g.IsModifiedCase = false;
            g.Case = null;
            if (_isFirst)
            {
                _isFirst = false;
                // Definimos la cabecera y el pie por defecto de Gioconda
                Zenvidor.Panacea.Gioconda.Commons.GlobalCommonFunctions.EstablecerCabeceraPieDefault();
            }
        }

        /// <summary>
        /// Writes the comment line, then a line such as public const string CAFE_1GUID =
        /// "&lt;guid&gt;"; followed by a blank line.
        /// </summary>
        private static void WriteElement(GiocondaElement giocondaElement, StreamWriter dpFile, string comment)
        {
            dpFile.WriteLine(comment);
            dpFile.Write("public const string ");
            dpFile.Write(ProcessName(giocondaElement.Name));
            dpFile.Write("GUID = \"");
            dpFile.Write(giocondaElement.Guid.ToString());
            dpFile.WriteLine("\";");
            dpFile.WriteLine();
        }

        private static string ProcessName(string inputString)
        {
            // FormD splits accented letters so their non-spacing marks can be dropped. For
            // example, "Café (1)" becomes "Cafe (1)", then "CAFE_(1)", then "CAFE_1". Dots also
            // become underscores, and any ´ that survives the filter becomes _BLANDO.
            var normalizedString = inputString.Normalize(System.Text.NormalizationForm.FormD);
            var stringBuilder = new System.Text.StringBuilder();

            foreach (char c in normalizedString)
            {
                var unicodeCategory = System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c);
                if (unicodeCategory != System.Globalization.UnicodeCategory.NonSpacingMark)
                    stringBuilder.Append(c);
            }

            var resultado = stringBuilder.ToString().Normalize(System.Text.NormalizationForm.FormC);

            return resultado.ToUpper().Replace(" ", "_").Replace(".", "_").Replace("(", "").Replace(")", "").Replace("´", "_BLANDO");
             
        }

        #region Propiedades
        /// <summary>
        /// Each property returns the grid that wraps a button rather than the button itself.
        /// </summary>
        public Grid BotonAbrirEstudio
        {
            get { return this.GridBotonAbrirEstudio; }
        }

        public Grid BotonNuevoEstudio
        {
            get { return this.GridBotonNuevoEstudio; }
        }

        public Grid BotonOpciones
        {
            get { return this.GridBotonOpciones; }
        }

        public Grid BotonSolicitar
        {
            get { return this.GridBotonSolicitar; }
        }

        public Grid BotonSuperposiciones
        {
            get { return this.GridBotonSuperposiciones; }
        }

        public Grid BotonComparativas
        {
            get { return this.GridBotonComparativa; }
        }

        public Grid BotonTaxonomias
        {
            get { return this.GridBotonTaxonomias; }
        }
        #endregion

        #region eventos botones

        private void BtnTaxonomias_Click(object sender, RoutedEventArgs e)
        {
            ((GiocondaMainWindow)GiocondaMenu.ParentWindow).ShowPanel(PanelesVentanas.MenuCephConfPrincipal);
        }

        private void BtnAbrirEstudio_Click(object sender, RoutedEventArgs e)
        {
            ((GiocondaMainWindow)GiocondaMenu.ParentWindow).ShowPanel(PanelesVentanas.MenuAbrirEstudios);
        }

        private void BtnSolicitudEstudio_Click(object sender, RoutedEventArgs e)
        {
            ((GiocondaMainWindow)GiocondaMenu.ParentWindow).ShowPanel( PanelesVentanas.SolicitudEstudioBuscar);
        }

        /// <summary>
        /// Opens the new study screen.
        /// </summary>
        private void BtnNuevoEstudio_Click(object sender, RoutedEventArgs e)
        {
           ((GiocondaMainWindow)GiocondaMenu.ParentWindow).ShowPanel(PanelesVentanas.MenuNuevoEstudio);
        }

        /// <summary>
        /// In the XAML, the buttons in both GridBotonComparativa and GridBotonSuperposiciones use
        /// this handler.
        /// </summary>
        private void BtnSuperposicion_Click(object sender, RoutedEventArgs e)
        {
            ((GiocondaMainWindow)GiocondaMenu.ParentWindow).ShowPanel(PanelesVentanas.MenuAbrirEstudios);
        }

        /// <summary>
        /// This handler belongs to the button in GridBotonOpciones and opens the application
        /// preferences.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ((GiocondaMainWindow)GiocondaMenu.ParentWindow).ShowPanel(PanelesVentanas.MenuConfiguracionAplicacion);
        }
        #endregion

        public override void InitializeHeader()
        {
            GiocondaMainWindow parentWindow = GiocondaMenu.ParentWindow as GiocondaMainWindow;

            if (parentWindow != null)
            {
                // The home header is shown without the save and profile options.
                parentWindow.Header.Initialize(isGuardarVisible: false, panelActual: PanelesVentanas.MenuPrincipal);
                parentWindow.Header.InitializeSubHeader();
            }
        }

        public override void Volver()
        {
        }

        /// <summary>
        /// Empty, so the host's Dispose call on a panel switch leaves this menu unchanged.
        /// </summary>
        public override void Dispose()
        {
        }


        #region Imagen contacto

        /// <summary>
        /// Opens the contact page with the system's default handler for the address.
        /// </summary>
        private void imagenContacto_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process.Start("http://help.example/index.php/Support:Contact");
        }

        #endregion
    }
}

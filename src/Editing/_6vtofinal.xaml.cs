/*
 * Runs the summary stage, where every space-analysis box recalculates all group sums and a grand
 * total on each text change. ReCalculate reads each box's DoubleValue, stores it in a nullable
 * property and writes a two-decimal partial sum to the matching TextBlock, then adds everything
 * into SumaTotal. The properties hold only the values read by the last recalculation, so they go
 * stale if nothing has changed since they were set. The button hands control to the navigation
 * control; only the second constructor supplies it.
 */
namespace Zenvidor.Panacea.Gioconda.Editing
{
    #region Usings

    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Zenvidor.Panacea.Gioconda.FenraNix;
    using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;

    #endregion

    /// <summary>
    ///     Interaction logic for _6vtofinal.xaml
    /// </summary>
    public partial class VTOFinal : UserControl
    {
        #region Constructores

        public VTOFinal()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// A null headerText leaves Tag unchanged; otherwise the text is stored in Tag.
        /// </summary>
        public VTOFinal(NavigationControl navigationControl, string headerText = null)
        {
            this.InitializeComponent();
            _navigationControl = navigationControl;
            if (headerText != null)
                Tag = headerText;
        }

        #endregion

        #region Propiedades

        /// <summary>
        /// Set by ReCalculate from the boxes; Discrepancia and Incisivos become 0 when empty, while
        /// the others stay null.
        /// </summary>
        public Double? Discrepancia { get; set; }
        public Double? Expansion { get; set; }
        public Double? Stripping { get; set; }
        public Double? Incisivos { get; set; }
        public Double? EspaceD { get; set; }
        public Double? EspaceI { get; set; }
        public Double? ExtraccionI { get; set; }
        public Double? ExtraccionD { get; set; }
        public Double? PrimermolarD { get; set; }
        public Double? PrimermolarI { get; set; }
        /// <summary>
        /// Used only by Animate_Click; it stays null after the parameterless constructor.
        /// </summary>
        private NavigationControl _navigationControl;

        #endregion
        #region Eventos

        /// <summary>
        /// Every input box in the markup shares this handler, so any single edit recomputes every
        /// sum and the total.
        /// </summary>
        private void TextChanged(object sender, EventArgs e)
        {
            ReCalculate();
        }

        #endregion

        #region Metodos

        private void ReCalculate()
        {
            try
            {
                // TextChanged can fire while InitializeComponent is still connecting fields, so
                // the recalculation is skipped until the boxes and SumaTotal exist; other
                // exceptions fall to the empty catch and leave the labels as they were.
                if (TextoDiscrepancia != null && TextoExpansion != null && TextoStripping != null
                    && TextoIncisivos != null && TextoEspaceD != null && TextoEspaceI != null
                    && TextoExtraccionD != null && TextoExtraccionI != null && TextoPrimermolarD != null
                    && TextoPrimermolarI != null && SumaTotal != null)
                {
                    Double eSpaceD;
                    Double eSpaceI;
                    Double eExtraccionD;
                    Double eExtraccionI;
                    Double ePrimerMolarD;
                    Double ePrimerMolarI;

                    // An empty box becomes 0 here rather than null; "N2" then shows two decimals,
                    // e.g. 3.456 as 3.46 with the current culture's separator, and 0 shows as
                    // blank.
                    Discrepancia = TextoDiscrepancia.DoubleValue ?? 0;
                    DiscrepanciaSuma.Text = (Discrepancia != 0) ? Discrepancia.Value.ToString("N2") : "";
                    Expansion = TextoExpansion.DoubleValue;
                    ExpansionSuma.Text = ((Expansion ?? 0) != 0) ? Expansion.Value.ToString("N2") : "";
                    Stripping = TextoStripping.DoubleValue;
                    StrippingSuma.Text = ((Stripping ?? 0) != 0) ? Stripping.Value.ToString("N2") : "";
                    // The product binds before ??, so a null DoubleValue gives null and then 0; a
                    // box value of 1.25 is stored and shown as 2.50.
                    Incisivos = TextoIncisivos.DoubleValue * 2 ?? 0;
                    IncisivosSuma.Text = (Incisivos != 0) ? Incisivos.Value.ToString("N2") : "";
                    EspaceD = TextoEspaceD.DoubleValue;
                    EspaceI = TextoEspaceI.DoubleValue;
                    eSpaceD = EspaceD ?? 0;
                    eSpaceI = EspaceI ?? 0;
                    // Right and left are summed before the zero test, so entries of 1.5 and -1.5
                    // leave the label blank even though both boxes hold values.
                    EspaceSuma.Text = (eSpaceD + eSpaceI != 0) ? (eSpaceD + eSpaceI).ToString("N2") : "";
                    ExtraccionD = TextoExtraccionD.DoubleValue;
                    ExtraccionI = TextoExtraccionI.DoubleValue;
                    eExtraccionD = ExtraccionD ?? 0;
                    eExtraccionI = ExtraccionI ?? 0;
                    ExtraccionSuma.Text = (eExtraccionD + eExtraccionI != 0)
                        ? (eExtraccionD + eExtraccionI).ToString("N2")
                        : "";
                    PrimermolarD = TextoPrimermolarD.DoubleValue;
                    PrimermolarI = TextoPrimermolarI.DoubleValue;
                    ePrimerMolarD = PrimermolarD ?? 0;
                    ePrimerMolarI = PrimermolarI ?? 0;
                    PrimerMolarSuma.Text = (ePrimerMolarD + ePrimerMolarI != 0)
                        ? (ePrimerMolarD + ePrimerMolarI).ToString("N2")
                        : "";
                    // Unlike the partial sums, the total is always shown, as 0.00 when every box
                    // is empty; e.g. discrepancy -4, incisors box 1 (stored as 2) and expansion
                    // 1.5 give -0.50.
                    SumaTotal.Text = ((Discrepancia ?? 0) + (Expansion ?? 0) + (Stripping ?? 0) + (Incisivos ?? 0) +
                                      (EspaceD ?? 0) + (EspaceI ?? 0) + (ExtraccionD ?? 0) + (ExtraccionI ?? 0) +
                                      (PrimermolarD ?? 0) + (PrimermolarI ?? 0)).ToString("N2");
                }
            }
            catch
            {
            }
        }

        #endregion
        /// <summary>
        ///     Handles the Click event of the Animate control.
        /// </summary>
        /// <param name="sender">
        ///     The source of the event.
        /// </param>
        /// <param name="e">
        ///     The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.
        /// </param>
        public void Animate_Click(object sender, RoutedEventArgs e)
        {
            // This needs the NavigationControl passed to the second constructor; after the
            // parameterless one the field is null.
            _navigationControl.Animate();
        }
    }
}

/*
 * Recomputes the upper and lower arch space totals whenever any of their input boxes changes.
 * Every input box's change event runs one handler, which rebuilds both arches from scratch. Each
 * recalculation reads the boxes' DoubleValue into the public nullable properties, writes per-row
 * subtotals (blank when zero) to the matching text blocks, and always writes a grand total. The
 * displacement boxes inside the two expanders have no handler and take no part in these sums.
 */
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    /// <summary>
    /// Lógica de interacción para _2stovtofinal.xaml
    /// </summary>
    public partial class STOVTOFinal : UserControl
    {
        /// <summary>
        /// Set only by the second constructor; stays null when the parameterless constructor is
        /// used.
        /// </summary>
        private NavigationControl _navigationControl;

        public STOVTOFinal()
        {
            // Loads the markup and connects the named elements, which every later member reads.
            InitializeComponent();
        }

        /// <summary>
        /// A null headerText leaves Tag untouched rather than clearing it.
        /// </summary>
        public STOVTOFinal(NavigationControl navigationControl, string headerText = null)
        {
            InitializeComponent();
            _navigationControl = navigationControl;
            if (headerText != null)
                Tag = headerText;
        }

        /// <summary>
        /// Written only by ReCalculateSup; assigning these from outside changes neither the boxes
        /// nor the displayed sums, and the next text change overwrites them.
        /// </summary>
        public double? DiscrepanciaSup { get; set; }
        public double? ExpansionSup { get; set; }
        public double? StrippingSup { get; set; }

        /// <summary>
        /// Holds twice the entered value, and that doubled value goes into the total.
        /// </summary>
        public double? IncisivosSup { get; set; }

        public double? EspaceDSup { get; set; }

        public double? EspaceISup { get; set; }

        public double? ExtraccionISup { get; set; }

        public double? ExtraccionDSup { get; set; }

        public double? PrimermolarDSup { get; set; }

        public double? PrimermolarISup { get; set; }

        /// <summary>
        /// Lower-arch counterparts, written only by ReCalculateInf under the same rules as the
        /// upper ones.
        /// </summary>
        public double? DiscrepanciaInf { get; set; }
        public double? ExpansionInf { get; set; }
        public double? StrippingInf { get; set; }

        public double? IncisivosInf { get; set; }

        public double? EspaceDInf { get; set; }

        public double? EspaceIInf { get; set; }

        public double? ExtraccionIInf { get; set; }

        public double? ExtraccionDInf { get; set; }

        public double? PrimermolarDInf { get; set; }

        public double? PrimermolarIInf { get; set; }

        /// <summary>
        /// Recomputes both arches, not just the one whose box changed. Each method has its own try,
        /// so an exception in one still lets the other run.
        /// </summary>
        private void TextChanged(object sender, EventArgs e)
        {
            ReCalculateSup();
            ReCalculateInf();
        }

        private void ReCalculateSup()
        {
            try
            {
                // Returns early while any of these elements is still null, for example if a change
                // event fires before markup loading has connected them. SumaTotalSup is the last
                // element of the upper group, so once it is set, the subtotal blocks declared
                // before it are set too.
                if (TextoDiscrepanciaSup == null || TextoExpansionSup == null ||
                    TextoStrippingSup == null || TextoIncisivosSup == null ||
                    TextoEspaceDSup == null || TextoEspaceISup == null ||
                    TextoExtraccionDSup == null || TextoExtraccionISup == null ||
                    TextoPrimermolarDSup == null || TextoPrimermolarISup == null ||
                    SumaTotalSup == null)
                {
                    return;
                }
                // Null becomes 0, so this property is never null after a recalculation, unlike
                // Expansion or Stripping.
                DiscrepanciaSup = TextoDiscrepanciaSup.DoubleValue ?? 0;
                DiscrepanciaSumaSup.Text = DiscrepanciaSup == default(double) ? "" : DiscrepanciaSup.Value.ToString("N2");
                ExpansionSup = TextoExpansionSup.DoubleValue;
                // GetValueOrDefault shows both null and zero as blank, so .Value is reached only
                // for a non-null, non-zero value.
                ExpansionSumaSup.Text = ExpansionSup.GetValueOrDefault() == default(double) ? "" : ExpansionSup.Value.ToString("N2");
                StrippingSup = TextoStrippingSup.DoubleValue;
                StrippingSumaSup.Text = StrippingSup.GetValueOrDefault() == default(double) ? "" : StrippingSup.Value.ToString("N2");
                // The multiplication binds tighter than ??, so this is (DoubleValue * 2) ?? 0. An
                // entry of 1.5 stores and shows 3.00, and an empty box gives 0.
                IncisivosSup = TextoIncisivosSup.DoubleValue * 2 ?? 0;
                IncisivosSumaSup.Text = IncisivosSup == default(double) ? "" : IncisivosSup.Value.ToString("N2");
                EspaceDSup = TextoEspaceDSup.DoubleValue;
                EspaceISup = TextoEspaceISup.DoubleValue;
                // The pair is added with null as 0. Right 1.2 and left -0.5 show 0.70. Values that
                // cancel, such as 1 and -1, show blank even though both boxes hold numbers.
                var EspaceSuma = (EspaceDSup ?? 0) + (EspaceISup ?? 0);
                EspaceSumaSup.Text = EspaceSuma == default(double) ? "" : EspaceSuma.ToString("N2");
                ExtraccionDSup = TextoExtraccionDSup.DoubleValue;
                ExtraccionISup = TextoExtraccionISup.DoubleValue;
                var ExtraccionSuma = (ExtraccionDSup ?? 0) + (ExtraccionISup ?? 0);
                ExtraccionSumaSup.Text = ExtraccionSuma == default(double) ? "" : ExtraccionSuma.ToString("N2");
                PrimermolarDSup = TextoPrimermolarDSup.DoubleValue;
                PrimermolarISup = TextoPrimermolarISup.DoubleValue;
                var PrimerMolarSuma = (PrimermolarDSup ?? 0) + (PrimermolarISup ?? 0);
                PrimerMolarSumaSup.Text = PrimerMolarSuma == default(double) ? "" : PrimerMolarSuma.ToString("N2");
                // Adds the ten stored values with null as 0, so the total is always shown, even as
                // zero. For example, discrepancy -4, incisors 1 (stored as 2) and expansion 3 give
                // 1.00. N2 formats with two decimals in the current culture.
                SumaTotalSup.Text = ((DiscrepanciaSup ?? default(double)) + (ExpansionSup ?? default(double)) + (StrippingSup ?? default(double)) + (IncisivosSup ?? default(double)) + (EspaceDSup ?? default(double)) + (EspaceISup ?? default(double)) + (ExtraccionDSup ?? default(double)) + (ExtraccionISup ?? default(double)) + (PrimermolarDSup ?? default(double)) + (PrimermolarISup ?? default(double))).ToString("N2");
            }
            catch { }
        }

        private void ReCalculateInf()
        {
            try
            {
                // Same steps and rules as ReCalculateSup, applied to the lower-arch boxes and
                // properties. SumaTotalInf is likewise the last element of its group.
                if (TextoDiscrepanciaInf == null || TextoExpansionInf == null ||
                    TextoStrippingInf == null || TextoIncisivosInf == null ||
                    TextoEspaceDInf == null || TextoEspaceIInf == null ||
                    TextoExtraccionDInf == null || TextoExtraccionIInf == null ||
                    TextoPrimermolarDInf == null || TextoPrimermolarIInf == null ||
                    SumaTotalInf == null)
                {
                    return;
                }
                DiscrepanciaInf = TextoDiscrepanciaInf.DoubleValue ?? 0;
                DiscrepanciaSumaInf.Text = DiscrepanciaInf == default(double) ? "" : DiscrepanciaInf.Value.ToString("N2");
                ExpansionInf = TextoExpansionInf.DoubleValue;
                ExpansionSumaInf.Text = ExpansionInf.GetValueOrDefault() == default(double) ? "" : ExpansionInf.Value.ToString("N2");
                StrippingInf = TextoStrippingInf.DoubleValue;
                StrippingSumaInf.Text = StrippingInf.GetValueOrDefault() == default(double) ? "" : StrippingInf.Value.ToString("N2");
                // Doubles the entry as in the upper arch. An entry of 0.8 stores and shows 1.60.
                IncisivosInf = TextoIncisivosInf.DoubleValue * 2 ?? 0;
                IncisivosSumaInf.Text = IncisivosInf == default(double) ? "" : IncisivosInf.Value.ToString("N2");
                EspaceDInf = TextoEspaceDInf.DoubleValue;
                EspaceIInf = TextoEspaceIInf.DoubleValue;
                var EspaceSuma = (EspaceDInf ?? 0) + (EspaceIInf ?? 0);
                EspaceSumaInf.Text = EspaceSuma == default(double) ? "" : EspaceSuma.ToString("N2");
                ExtraccionDInf = TextoExtraccionDInf.DoubleValue;
                ExtraccionIInf = TextoExtraccionIInf.DoubleValue;
                var ExtraccionSuma = (ExtraccionDInf ?? 0) + (ExtraccionIInf ?? 0);
                ExtraccionSumaInf.Text = ExtraccionSuma == default(double) ? "" : ExtraccionSuma.ToString("N2");
                PrimermolarDInf = TextoPrimermolarDInf.DoubleValue;
                PrimermolarIInf = TextoPrimermolarIInf.DoubleValue;
                var PrimerMolarSuma = (PrimermolarDInf ?? 0) + (PrimermolarIInf ?? 0);
                PrimerMolarSumaInf.Text = PrimerMolarSuma == default(double) ? "" : PrimerMolarSuma.ToString("N2");
                // Like the upper total, this counts the doubled incisor value and each side of the
                // paired rows separately.
                SumaTotalInf.Text = ((DiscrepanciaInf ?? default(double)) + (ExpansionInf ?? default(double)) + (StrippingInf ?? default(double)) + (IncisivosInf ?? default(double)) + (EspaceDInf ?? default(double)) + (EspaceIInf ?? default(double)) + (ExtraccionDInf ?? default(double)) + (ExtraccionIInf ?? default(double)) + (PrimermolarDInf ?? default(double)) + (PrimermolarIInf ?? default(double))).ToString("N2");
            }
            catch { }
        }
    }
}

/*
 * Lets the user pick a reference study from a case and compare it with the case's other studies
 * whose main image has the same width, height and projection name. Picking the reference refills
 * the list of candidates. Confirming sends a map from each study to its color, with the reference
 * in white, through ClosePopupComparativa, while going back sends null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using System.Security.Cryptography;

using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;

using Zenvidor.Panacea.Gioconda.FenraNix;

namespace Zenvidor.Panacea.Gioconda.ModulesCommons.Superposicion
{
    /// <summary>
    /// Lógica de interacción para SeleccionComparativas.xaml
    /// </summary>
    public partial class SeleccionComparativas : GiocondaMenu
    {
        private Case _case;
        private List<IStudiable> _iStudiables;

        public SeleccionComparativas()
        {
            this.InitializeComponent();
        }

        public void Initialize(Case caso)
        {
            _case = caso;

            // Index 0 is a placeholder that is not a Study, so the as casts in the handlers give
            // null for it.
            this.ComboBoxEstudios.Items.Add(new { Name = "- Seleccione el estudio de referencia -" });

            foreach (Study est in _case.GetStudiesList())
            {
                this.ComboBoxEstudios.Items.Add(est);
            }

            this.ComboBoxEstudios.SelectedIndex = 0;

        }

        private void Volver_Click(object sender, RoutedEventArgs e)
        {
            OnOcultarPanel(null);
        }

        private void Comparar_Click(object sender, RoutedEventArgs e)
        {
            // The list stays empty unless a real reference is chosen, so a non-empty selection
            // also means the reference cast below is not null.
            if (this.ListBoxEstudios.SelectedItems.Count < 1)
            {
                CustomMessage.Show(
                        "No ha seleccionado estudios suficientes",
                        "No ha seleccionado el número de estudios suficientes para poder realizar una comparativa, debe de seleccionar al menos dos estudios",
                        MessageBoxButton.OK,
                        CustomMessageType.Error);
            }
            else
            {
                Dictionary<Study, Color?> dictionaryComparison = new System.Collections.Generic.Dictionary<Study, Color?>();

                // The reference is never in the candidate list, so its key cannot clash with the
                // selected studies added next.
                dictionaryComparison.Add(this.ComboBoxEstudios.SelectedItem as Study, System.Windows.Media.Colors.White);

                foreach (ItemSuperposicion selectedEstudio in this.ListBoxEstudios.SelectedItems)
                    dictionaryComparison.Add(selectedEstudio.Estudio as Study, selectedEstudio.ColorEstudio);

                OnOcultarPanel(dictionaryComparison);
            }
        }

        /// <summary>
        /// Carries the study to color map on confirm and null from Volver_Click.
        /// </summary>
        public event ClosePopupComparativaHandler ClosePopupComparativa;
        public delegate void ClosePopupComparativaHandler(object custom);
        private void OnOcultarPanel(object custom)
        {
            if (this.ClosePopupComparativa != null)
                this.ClosePopupComparativa(custom);
        }

        public override void InitializeHeader()
        {
            GiocondaMainWindow win = GiocondaMenu.ParentWindow as GiocondaMainWindow;

            win.Header.Initialize(
                    false,
                    PanelesVentanas.HeaderFJ,
                    false,
                    false,
                    false,
                    false,
                    true);

            win.Header.InitializeSubHeader(false, null, null, default(Color)); 
        }

        public override void Volver()
        {
        }

        public override void Dispose()
        {
        }

        /// <summary>
        /// Rebuilds the candidate list from scratch on every reference change, and the placeholder
        /// leaves it empty. Only studies other than the reference that have an equal size and
        /// projection key are wrapped in ItemSuperposicion and listed.
        /// </summary>
        private void ComboBox_Reports_SelectionChanged(object sender, SelectionChangedEventArgs even)
        {
            Study selectesEstudio = this.ComboBoxEstudios.SelectedItem as Study;
            this.ListBoxEstudios.Items.Clear();
            if (selectesEstudio != null)
            {
                string compareValue = GetCompareValue(selectesEstudio, "SizeAndProyeccion");
                foreach (Study est in this._case.GetStudiesList())
                {
                    if (selectesEstudio != est)
                    {
                        // NO HACER COMPARACIONES DE OTRAS PROYECCIONES
                        if (compareValue == GetCompareValue(est, "SizeAndProyeccion"))
                        {
                            this.ListBoxEstudios.Items.Add(new ItemSuperposicion(est));
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Builds a string key so that two studies can be compared by equality. "SizeAndProyeccion"
        /// joins width, height and projection name without separators, so a 1024 by 768 image with
        /// projection "Lateral" gives "1024768Lateral". Any other method, null included, hashes the
        /// main image's original bytes with MD5 and Base64-encodes the digest, so main images with
        /// the same bytes give equal keys.
        /// </summary>
        private string GetCompareValue(Study selectesEstudio, string compareMethod = null)
        {
            string value = String.Empty;
            switch (compareMethod)
            {
                case "SizeAndProyeccion":
                    value = selectesEstudio.MainImage.ImageSize.X.ToString() +
                            selectesEstudio.MainImage.ImageSize.Y.ToString() +
                            selectesEstudio.Configuration.Projection.Name;
                    break;
                default:
                    using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
                    {
                        value = Convert.ToBase64String(md5.ComputeHash(selectesEstudio.MainImage.GetOriginalBytesFromResource()));
                    }
                    break;
            }

            return value;
        }
    }
}

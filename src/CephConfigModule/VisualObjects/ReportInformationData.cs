/*
 * Shows a report's name and description in the shared information panel and keeps them in step
 * with the report. Initialize sets the sample texts, labels and a folder picture, then copies the
 * current values into the boxes. It then binds both text boxes two-way to the report's Name and
 * Description dependency properties, so typing in the panel updates the report directly.
 */
namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    using System;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;
    using Zenvidor.Panacea.Gioconda.FenraNix;
    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

    /// <summary>
    /// Description of InformationDataReport.
    /// </summary>
    public sealed class ReportInformationData : InformationData
    {
        #region Campos

        /// <summary>
        /// The _report.
        /// </summary>
        private Report _report;

        #endregion

        #region Methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize(Report mainObject)
        {
            this._report = mainObject;

            this.TextBoxSuperior.SampleText = "Nombre de Análisis";
            this.TextBoxInferior.SampleText = "Descripción del estudio cefalométrico";
            this.PrimeraImagenSource = new BitmapImage(new Uri("pack://application:,,,/" + typeof(ReportInformationData).Assembly.GetName().Name + ";component/Imagenes/carpeta.png", UriKind.Absolute));

            // A null report skips copying the name and description into the boxes.
            if (this._report != null)
            {
                this.TextBoxSuperior.Text = this._report.Name;
                this.TextBoxInferior.Text = this._report.Description;
            }

            this.MostrarSegundaImagen = false;
            this.TextoLabelSuperior = "Nombre";
            this.SubtextoLabelSuperior = "de Análisis";
            this.TextoLabelInferior = "Observaciones:";
            this.SubtextoLabelInferior = string.Empty;
            this.MostrarLineaSeparadora = true;

            // The two-way binding writes edits in the upper box back to the report's Name. The
            // path is built from the dependency property itself rather than from a name string.
            Binding nameBinding = new Binding
                {
                    Path = new System.Windows.PropertyPath(GiocondaElement.NameProperty),
                    Source = mainObject,
                    Mode = BindingMode.TwoWay
                };

            this.TextBoxSuperior.SetBinding(TextBoxSampled.TextProperty, nameBinding);

            // Same binding for the lower box and the report's Description.
            Binding descriptionBinding = new Binding
                {
                    Path = new System.Windows.PropertyPath(GiocondaElement.DescriptionProperty),
                    Source = mainObject,
                    Mode = BindingMode.TwoWay
                };

            this.TextBoxInferior.SetBinding(TextBoxSampled.TextProperty, descriptionBinding);
        }

        #endregion
    }
}

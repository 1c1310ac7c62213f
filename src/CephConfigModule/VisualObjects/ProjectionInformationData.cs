/*
 * Fills a shared information panel from a projection. It sets placeholder texts, copies the name
 * and description, loads the main radiograph's pattern image, then sets fixed labels, hides the
 * second image and shows the separator line.
 */
using System;
using System.ComponentModel;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.Models.Treatment;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    public sealed class ProjectionInformationData : InformationData
    {
        private Projection _projection;

        public void Initialize(Projection mainObject)
        {
            _projection = mainObject;

            this.TextBoxSuperior.SampleText = "Nombre de Proyección";
            this.TextBoxInferior.SampleText = "Descripción de proyección";

            // A null projection or one with an empty name leaves both text boxes and the first
            // image as they were. Reusing the panel can therefore keep earlier values; only the
            // placeholders and labels are always reset.
            if (_projection != null && !String.IsNullOrEmpty(_projection.Name))
            {
                this.TextBoxSuperior.Text   = _projection.Name;
                this.TextBoxInferior.Text   = _projection.Description;

                if (_projection.MainRx != null)
                {
                    this.PrimeraImagenSource    = new BitmapImage(_projection.MainRx.PatternImage);
                }
                else
                {
                    this.PrimeraImagenSource    = null;
                }
            }
            
            this.MostrarSegundaImagen           = false;

            this.TextoLabelSuperior             = "Nombre";
            this.SubtextoLabelSuperior          = "de Proyección";

            this.TextoLabelInferior             = "Descripción:";
            this.SubtextoLabelInferior          = "";

            this.MostrarLineaSeparadora         = true;
        }
    }
}

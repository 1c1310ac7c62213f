/*
 * Fills the shared information panel with the title, description and two pictures of one image
 * type so they can be edited. The sample texts shown in the boxes depend only on the kind:
 * Radiography gets the Rx wording, and any other kind gets the photo wording.
 */
namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    using System;
    using System.Windows.Media.Imaging;
    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

    /// <summary>
    /// Lógica de interacción para ImageTypeInformation.xaml
    /// </summary>
    public sealed class ImagenTypeInformationData : InformationData
    {
        #region Metodos

        /// <summary>
        /// Inicializa el objeto
        /// </summary>
        /// <param name="imagenType">
        /// Tipo de imagen seleccionado actualmente.
        /// </param>
        /// <param name="newImageTypeKind">
        /// Tipo de nueva imagen.
        /// </param>
        public void Initialize(NewImageType imagenType, NewImageTypeKind newImageTypeKind)
        {
            if (newImageTypeKind == NewImageTypeKind.Rx)
            {
                this.TextBoxSuperior.SampleText = "Titulo Rx principal";
                this.TextBoxInferior.SampleText = "Descripción  de Rx principal";
            }
            else
            {
                this.TextBoxSuperior.SampleText = "Titulo foto principal";
                this.TextBoxInferior.SampleText = "Descripción de foto principal";
            }

            // A type counts as filled only when it has a non-empty name. Otherwise both boxes and
            // both pictures are cleared, so an unnamed type shows a blank panel.
            if (imagenType != null && !string.IsNullOrEmpty(imagenType.Name))
            {
                this.PrimeraImagenSource = imagenType.GetOriginalBitmap();
                this.SegundaImagenSource = new BitmapImage(
                    new Uri(imagenType.PatternImage.AbsoluteUri, UriKind.RelativeOrAbsolute));
                this.TextBoxSuperior.Text = imagenType.Name;
                this.TextBoxInferior.Text = imagenType.Description;
            }
            else
            {
                this.TextBoxSuperior.Text = string.Empty;
                this.TextBoxInferior.Text = string.Empty;
                this.PrimeraImagenSource = null;
                this.SegundaImagenSource = null;
            }

            // The second picture slot stays visible even when it was cleared, while the labels and
            // the separator line are hidden for image types.
            this.MostrarSegundaImagen = true;
            this.MostrarLabels = false;
            this.MostrarLineaSeparadora = false;
        }

        #endregion
    }
}

/*
 * Lets the user edit the projection of the report being edited: its name, its main X-ray and its
 * main photo. The constructor takes the report from ReportsMenu.EditingReport and fills the three
 * child controls from its projection. The image pickers report each choice through
 * ImageTypeChanged, which Changed_Rx and Changed_Photo turn into assignments on the shared
 * _projection, asking first when the old image would be erased. Validate copies the typed name
 * into the projection and flags missing fields. InitializeHeader wires the header's save and
 * finalize buttons to ReportsMenu, and Dispose removes those handlers and the picker
 * subscriptions.
 */
#region Namespaces
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using System;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
#endregion
namespace Zenvidor.Panacea.Gioconda.CephConfigModule
{
    /// <summary>
    /// Represents the class associated with the ImagenesProjectionMenu.xaml
    /// </summary>
    public partial class ImagenesProjectionMenu : GiocondaMenu
    {
        #region Fields
        /// <summary>
        /// Read from _report.Projection once in the constructor; the picker handlers assign MainRx
        /// and MainPhoto through this field, while Validate reads them back through
        /// _report.Projection.
        /// </summary>
        private readonly Projection _projection;
        private readonly Report _report;
        bool _popupMostrado;
        System.Windows.Window _ventana;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ImagenesProjectionMenu" /> class.
        /// </summary>
        public ImagenesProjectionMenu(Window ventana) :
            base(ventana)
        {
            _ventana = ventana;
            // The report must already be set in ReportsMenu.EditingReport before this screen is
            // built, since its Projection is read on the next line.
            _report = ReportsMenu.EditingReport;
            _projection = _report.Projection;

            InitializeComponent();

            this.projectionInformationData.Initialize(this._report.Projection);

            // Handlers are attached before the pickers are initialized, so any ImageTypeChanged
            // raised during Initialize already reaches them.
            this.imageRxPrincipal.ImageTypeChanged += new ImageTypeData.ImageTypeChangedHandler(Changed_Rx);
            this.imageFotoPrincipal.ImageTypeChanged += new ImageTypeData.ImageTypeChangedHandler(Changed_Photo);

            this.imageRxPrincipal.Initialize(this._projection.MainRx, NewImageTypeKind.Rx);
            this.imageRxPrincipal.Visibility = Visibility.Visible;
            this.imageFotoPrincipal.Initialize(this._projection.MainPhoto, NewImageTypeKind.Photo);
            this.imageFotoPrincipal.Visibility = Visibility.Visible;

            this.PanelConProyeccion.Visibility = Visibility.Visible;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Goes back without saving.
        /// </summary>
        public override void Volver()
        {
            ReportsMenu.BackWithoutSave();
        }

        private void Changed_Rx(NewImageType mainRx)
        {
            // A non-null image with an empty name is ignored and the projection stays as it was;
            // null still passes and clears the X-ray.
            if (mainRx != null && string.IsNullOrEmpty(mainRx.Name))
                return;
            bool si = true;
            // IsErasedAfterChange is given the property name and the new value; only when it
            // reports that the old X-ray would be erased must the user confirm, otherwise si stays
            // true and the change goes ahead.
            if (_projection.IsErasedAfterChange("MainRx", mainRx))
            {
                si = CustomMessage.Show(
                    "Eliminacion definitiva", "La anterior Rx será eliminada por completo puesto que sólo se usaba en esta proyección ¿Desea continuar?",
                    MessageBoxButton.YesNo, CustomMessageType.Question) ==
                     MessageBoxResult.Yes;
            }
            if (!si)
            {
                // On refusal the picker is reset to the X-ray still held by the projection, so the
                // screen matches the model again.
                this.imageRxPrincipal.Initialize(this._projection.MainRx, NewImageTypeKind.Rx);
                this.imageFotoPrincipal.Visibility = Visibility.Visible;
            }
            else
            {

                this._projection.MainRx = mainRx;
                // With no X-ray the preview falls back to the folder icon packed as a resource of
                // this assembly.
                if (mainRx == null)
                {
                    this.projectionInformationData.PrimeraImagenSource =
                        new BitmapImage(new
                            Uri(
                                "pack://application:,,,/Gioconda;component/Imagenes/carpeta.png",
                                UriKind.RelativeOrAbsolute));
                }
            }
            // Runs after either branch: whichever X-ray the projection now holds, new or kept, has
            // its pattern image shown as the preview, and any invalid border set by Validate is
            // cleared.
            if (this._projection.MainRx != null && this._projection.MainRx.PatternImage != null)
            {
                this.projectionInformationData.PrimeraImagenSource = new BitmapImage(this._projection.MainRx.PatternImage);
                this.imageRxPrincipal.BordeBotonesPrincipal.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            }
        }

        private void Changed_Photo(NewImageType mainPhoto)
        {
            if (mainPhoto != null && string.IsNullOrEmpty(mainPhoto.Name))
                return;
            bool si = true;
            // Same confirmation as for the X-ray, but on acceptance only the stored photo changes;
            // the preview image is left as it was.
            if (_projection.IsErasedAfterChange("MainPhoto", mainPhoto))
            {
                si = CustomMessage.Show(
                    "Eliminacion definitiva", "La anterior foto será eliminada por completo puesto que sólo se usaba en esta proyección ¿Desea continuar?",
                    MessageBoxButton.YesNo, CustomMessageType.Question) ==
                    MessageBoxResult.Yes;
            }
            if (!si)
            {
                this.imageFotoPrincipal.Initialize(this._projection.MainPhoto, NewImageTypeKind.Photo);
                this.imageRxPrincipal.Visibility = Visibility.Visible;
            }
            else
            {
                this._projection.MainPhoto = mainPhoto;

            }
        }
        public override bool Validate()
        {
            // Starts false, so validation fails unless the information panel is visible and every
            // check below passes.
            bool resultado = false;
            System.Windows.Media.Brush brushInvalido = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFC04D8B"));
            System.Windows.Media.Brush brushTransparent = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);

            // Calibrated images are generated before any check, for the X-ray every time and for
            // the photo only when one is set.
            ImageTypeData.GenerateCalibratedImage(this._report.Projection.MainRx, false);
            if (this._report.Projection.MainPhoto != null)
            {
                ImageTypeData.GenerateCalibratedImage(this._report.Projection.MainPhoto, false);
            }

            if (this.projectionInformationData.Visibility == Visibility.Visible)
            {
                // An empty name turns on the text box error; a non-empty one is written into the
                // projection right away, even if the X-ray check then fails.
                if (string.IsNullOrEmpty(projectionInformationData.TextBoxSuperior.Text))
                {
                    projectionInformationData.TextBoxSuperior.IsErrorVisible = true;
                }
                else
                {
                    this._report.Projection.Name = this.projectionInformationData.TextBoxSuperior.Text;
                }

                // The X-ray counts as missing when it is null or has an empty name, the same test
                // Changed_Rx uses to ignore a choice; its picker border then takes the invalid
                // colour.
                if (this._report.Projection.MainRx == null || string.IsNullOrEmpty(this._report.Projection.MainRx.Name))
                {
                    this.imageRxPrincipal.BordeBotonesPrincipal.BorderBrush = brushInvalido;
                }
                else
                {
                    this.imageRxPrincipal.BordeBotonesPrincipal.BorderBrush = brushTransparent;
                }

                // Example: a typed name with no X-ray gives false with the picker outlined; a
                // typed name and a named X-ray give true.
                if (!string.IsNullOrEmpty(projectionInformationData.TextBoxSuperior.Text) && this._report.Projection.MainRx != null && !string.IsNullOrEmpty(this._report.Projection.MainRx.Name))
                {
                    resultado = true;
                }
            }

            return resultado;
        }

        public override void Dispose()
        {
            // A new delegate built from the same instance method compares equal to the one added
            // in the constructor, so these lines remove those subscriptions.
            this.imageRxPrincipal.ImageTypeChanged -= new ImageTypeData.ImageTypeChangedHandler(Changed_Rx);
            this.imageFotoPrincipal.ImageTypeChanged -= new ImageTypeData.ImageTypeChangedHandler(Changed_Photo);
            // ParentWindow has to be a GiocondaMainWindow here, as in InitializeHeader, because
            // the cast result is used without a check. Clearing both callbacks undoes what
            // InitializeHeader set, so the header no longer calls into ReportsMenu for this
            // screen.
            GiocondaMainWindow vent = ParentWindow as GiocondaMainWindow;
            vent.Header.ActionClick = null;
            vent.Header.SaveReportClick = null;
        }

        /// <summary>
        /// Initializes the header.
        /// </summary>
        public override void InitializeHeader()
        {
            GiocondaMainWindow vent = ParentWindow as GiocondaMainWindow;

            // Finalize and save in the header go straight to ReportsMenu handlers that act on the
            // whole report; Dispose sets both back to null.
            vent.Header.ActionClick = new GiocondaHeaderControl.EventHandlerButtonClick(ReportsMenu.FinalizeReport_ActionClick);
            vent.Header.SaveReportClick = new GiocondaHeaderControl.EventHandlerButtonClick(ReportsMenu.SaveReport_ActionClick);
            vent.Header.Initialize(
                true,//El contenido se coloca dentro de un settings
                PanelesVentanas.Proyeccion,
                false,
                false,
                false,
                true,
                true);

            vent.Header.InitializeSubHeader(
                            true,
                            "Modificación o creación de las imagenes de la proyección",
                            "Creación o asignación de la proyección.",
                            controlForLoad: ReportsMenu.NavegacionPasosAnalsis,
                            clearControl: true);
        }
        #endregion
    }
}

/*
 * Drives the study image selection menu. It fills template slots with the study's calibrated
 * images, lists the case or album images beside them, and lets the user drag images into slots,
 * view, erase, rename, scan or import images, and manage albums through remote requests.
 * Initialize must run first: it takes the active study, builds the slots through
 * CargarCalibratedImages, then the album tree and image list through CargarImagenesCaso, and wires
 * the panel buttons. The dictionaries _fichas and _extendedFichas tie each slot to its
 * CalibratedImage; AcceptChanges rebuilds the study's image list from them on report changes, on
 * validation and on Dispose. Popup actions are deferred: MostrarPopup stores a callback that the
 * accept button later runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.GestionaLinkService;
using Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService;
using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.LicenseLinkService.ServiceLicenseReference;
using Zenvidor.Panacea.Gioconda.Models.Preferences;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using Zenvidor.Panacea.Gioconda.UserControls;
using WIA;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors;
using Newtonsoft.Json;
using Zenvidor.Panacea.Gioconda.ReportResources;
using System.Windows.Media.Effects;
using System.Windows.Automation.Peers;
using Zenvidor.Panacea.Gioconda.Resources;
using Study = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Study;
using CalibratedImage = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.CalibratedImage;
using VoidHandler = Zenvidor.Panacea.Gioconda.ModulesCommons.VoidHandler;
using StudyState = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.StudyState;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda
{
	public sealed partial class MenuSeleccionImagenesEstudio : CaseGiocondaMenu
	{
		/// <summary>
		/// Extensions handed to filesSelector in Initialize, so that the import browser lists only
		/// these image files.
		/// </summary>
		readonly string[] _imageExtensions = { ".jpeg", ".jpg", ".bmp", ".png", ".gif" };
		/// <summary>
		/// Shared transform for the single-image adjust panel; ImagenFichaMouseLeftButtonUp moves
		/// it to the cursor by changing X and Y rather than by replacing the transform.
		/// </summary>
		readonly TranslateTransform _ajustePanelPosition = new TranslateTransform();
		/// <summary>
		/// Shared transform for the album adjust panel, positioned by MostrarAjusteAlbum at the
		/// mouse location relative to LayoutRoot.
		/// </summary>
		readonly TranslateTransform _ajusteAlbumPanelPosition = new TranslateTransform();

		/// <summary>
		/// Template slot per image type required by the study's reports, mapped to the
		/// CalibratedImage it holds or to a blank CalibratedImage of that type when the study has
		/// none.
		/// </summary>
		private readonly Dictionary<Ficha, CalibratedImage> _fichas = new Dictionary<Ficha, CalibratedImage>();
		/// <summary>
		/// Same mapping for every other known image type that no report of the configuration
		/// depends on; these fill plantillaViewerExtended.
		/// </summary>
		private readonly Dictionary<Ficha, CalibratedImage> _extendedFichas = new Dictionary<Ficha, CalibratedImage>();
		Cephalometry _cephalometry;
		Study _study;
		/// <summary>
		/// Ficha last clicked in a template viewer; the view and erase buttons of AjustePanel act
		/// on it.
		/// </summary>
		Ficha _fichaTemporal = new Ficha();
		/// <summary>
		/// When true, image list entries cannot be deleted or renamed, and the extra DBO image row
		/// is shown and filled by ReloadExtraFichas.
		/// </summary>
		bool _isDBO = false;
		/// <summary>
		/// Album tree item last clicked; album rename, erase, sub-album, copy and scan actions all
		/// read its Tag as the album descriptor.
		/// </summary>
		TreeViewItem _treeViewItem = null;
		private SetCalibrateImageDelegate _setCalibrateImage;

		/// <summary>
		/// Invoked by CleanFichas before the image list is emptied, letting a subscriber stop a
		/// running image fetch.
		/// </summary>
		public VoidHandler CancelGetFichas;

		/// <summary>
		/// Callback that fills a CalibratedImage from a name and bytes for a target album; the
		/// scan, import and drop paths all go through it.
		/// </summary>
		public SetCalibrateImageDelegate SetCalibrateImage
		{
			get { return _setCalibrateImage; }
			set { _setCalibrateImage = value; }
		}

		/// <summary>
		/// Constructor de la clase MenuSeleccionImagenesEstudio
		/// </summary>
		public MenuSeleccionImagenesEstudio(Window parentWindow, bool isDBO = false)
			: base(parentWindow, PanelesVentanas.MenuEstudio)
		{
			_isDBO = isDBO;
			InitializeComponent();
			// Ficha.ViewFicha is subscribed through the type itself, not an instance, so Dispose
			// must remove this handler or the menu stays reachable after it closes.
			Ficha.ViewFicha += Ficha_ViewFicha;

		}

		/// <summary>
		/// Opens the full-size viewer for a ficha, looking for its bitmap first in the template
		/// slots, then in the extended slots, and only then among images not yet bound to a slot.
		/// </summary>
		private void Ficha_ViewFicha(Ficha ficha)
		{
			var attributes = Application.ResourceAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
			string titleAssembly = ((AssemblyTitleAttribute)attributes[0]).Title;
			// The license type is read from application properties and may be absent, hence the
			// nullable cast.
			LicenseType? state = (LicenseType?)Application.Current.Properties["LicenseType"];
			ImageSource sourceImage;

			if (_fichas.ContainsKey(ficha))
			{
				sourceImage = _fichas[ficha].GetOriginalBitmap();
			}
			else if (_extendedFichas.ContainsKey(ficha))
			{
				sourceImage = _extendedFichas[ficha].GetOriginalBitmap();
			}
			else
			{
				// With no license or the free consultation license, outside the assembly titled
				// MainDemo, the image bytes are fetched by id through
				// CalibratedImage.GetBytesEvent instead of searching the case.
				if ((state == null || state == LicenseType.ConsultaGratuita) && !titleAssembly.Equals("MainDemo"))
				{
					var bytes = CalibratedImage.GetBytesEvent(ficha.AssociatedId, null);
					var ms = new MemoryStream(bytes);
					sourceImage = new BitmapImage();
					var ci = (BitmapImage)sourceImage;

					ci.BeginInit();
					ci.StreamSource = ms;
					ci.EndInit();
					// Freezing after EndInit makes the decoded bitmap read-only so it can be
					// shared safely as the viewer's source.
					ci.Freeze();
				}
				else
				{
					// Merges case and study images; Distinct with AssociatedIdComparer keeps the
					// first entry per id, so a case image wins over a study image with the same
					// id.
					List<CalibratedImage> list = StudyImages.ParentCase.GetImageList();
					list.AddRange(StudyImages.ImageList);
					list = list.Distinct(new AssociatedIdComparer<CalibratedImage>()).ToList();

					// First throws when no image carries the ficha's id, so this path expects the
					// ficha to come from the case or the study.
					var ci = list.First(e => e.AssociatedId == ficha.AssociatedId);

					sourceImage = ci.GetOriginalBitmap();
				}
			}

			var image = new Image { Source = sourceImage };
			VisorImagenesScroll.Child = image;

			// The margin is reset before showing the viewer border together with its close button;
			// CloseVisorImagenes_Click reverses all three steps.
			BorderVisorImagenesScroll.Margin = new Thickness(0);
			BorderVisorImagenesScroll.Visibility = Visibility.Visible;
			CloseVisorImagenes.Visibility = Visibility.Visible;
		}

		#region Propiedades

		public Study StudyImages
		{
			get { return _study; }
		}

		public event GetConfigurationsHandler GetConfigurations;
		public event GetMondongoPathHandler GetMondongoPath;
		public event IsFileImageHandler IsFileImage;
		public event NewGetFichasHandler NewGetFichas;
		public event NewGetCarpetasHandler NewGetCarpetas;
		public event DeleteImageHandler DeleteImage;
		public event RefreshImagesHandler RefreshImages;
		public event RefreshImagesHandler GetAllImagesForPatient;

		/// <summary>
		/// Reads through a static ParentWindow cast to GiocondaMainWindow, so it only works while
		/// the main window is of that type.
		/// </summary>
		static ExplorationPatientClinic ExplorationPatientClinic
		{
			get { return ((GiocondaMainWindow)ParentWindow).ExplorationPatientClinic; }
		}

		#endregion

		#region Métodos públicos

		/// <summary>
		/// Método que se ejecuta cuando se selecciona el botón volver
		/// </summary>
		public override void Volver()
		{
			// Clears the image list before switching to the case editor so its thumbnails are
			// released.
			Log.AddEntry("BtnVolver_Click clicked MenuSeleccionImagenesEstudio", LogType.FullLog, VerboseMode.ApplicationState);
			imagenesViewer.ClearWrapPanel();
			GiocondaMenu.ShowOtherPanel(false, PanelesVentanas.MenuEditorCaso, ((GiocondaMainWindow)ParentWindow).Case);
		}

		/// <summary>
		/// Método que se utiliza para cerrar el estudio y mostrar la ventana de los estudios
		/// </summary>
		/// <returns></returns>
		public override bool CerrarEstudio()
		{
			// The base class decides whether the study may close; the panel switch runs only when
			// it allows it.
			bool canClose = base.CerrarEstudio();
			if (canClose)
			{
				ShowOtherPanel(false, PanelesVentanas.MenuEditorCaso, null);
			}
			return canClose;
		}

		/// <summary>
		/// Método que inicializa el menú con el estudio activo
		/// </summary>
		public override void Initialize()
		{
			Log.AddEntry("MenuSeleccionImagenesEstudio Inicializado", LogType.FullLog, VerboseMode.ApplicationState);
			// The study and its cephalometry are captured here; every later method reads them
			// through StudyImages and _cephalometry, so Initialize must precede any other call.
			_study = ((GiocondaMainWindow)ParentWindow).ActiveStudy;
			_cephalometry = StudyImages.Cephalometry;

			// Template slots load before the album images; CargarImagenesCaso then fills
			// imagenesViewer, which SelectRx filters.
			CargarCalibratedImages();
			CargarImagenesCaso();

			SelectRx();
			// Each handler is removed before it is added so that calling Initialize again does not
			// attach it twice and run each click twice.
			AjustePanel.Button_Erase.Click -= ButtonEraseClick;
			AjustePanel.Button_Erase.Click += ButtonEraseClick;
			AjustePanel.Button_Visualizar.Click -= Button_Visualizar_Click;
			AjustePanel.Button_Visualizar.Click += Button_Visualizar_Click;
			AjustePanel.HorizontalAlignment = HorizontalAlignment.Left;
			AjustePanel.VerticalAlignment = VerticalAlignment.Top;
			AjustePanel.RenderTransform = _ajustePanelPosition;

			AjustePanelImagenes.Button_MostrarImagenes.Click -= ButtonMostrarImagenesClick;
			AjustePanelImagenes.Button_Renombrar.Click -= ButtonRenombrarImagenesClick;
			AjustePanelImagenes.Button_EcanearImagenes.Click -= ScannerButtonClick;
			AjustePanelImagenes.Button_Erase.Click -= ButtonEraseAlbumClick;
			AjustePanelImagenes.Button_CrearSubAlbum.Click -= ButtonCrearSubAlbumClick;
			AjustePanelImagenes.Button_ImportarImagenes.Click -= ImportarClick;
			AjustePanelImagenes.Button_Salud20.Click -= Button_Salud20_Click;

			AjustePanelImagenes.Button_MostrarImagenes.Click += ButtonMostrarImagenesClick;
			AjustePanelImagenes.Button_Renombrar.Click += ButtonRenombrarImagenesClick;
			AjustePanelImagenes.Button_EcanearImagenes.Click += ScannerButtonClick;
			AjustePanelImagenes.Button_Erase.Click += ButtonEraseAlbumClick;
			AjustePanelImagenes.Button_CrearSubAlbum.Click += ButtonCrearSubAlbumClick;
			AjustePanelImagenes.Button_ImportarImagenes.Click += ImportarClick;
			AjustePanelImagenes.Button_Salud20.Click += Button_Salud20_Click;
			AjustePanelImagenes.RenderTransform = _ajusteAlbumPanelPosition;

			PopupRenombrar.ButtonAceptar.Click -= PopupButtonAceptar_Click;
			PopupRenombrar.ButtonAceptar.Click += PopupButtonAceptar_Click;
			PopupRenombrar.ButtonCancelar.Click -= PopupButtonCancelar_Click;
			PopupRenombrar.ButtonCancelar.Click += PopupButtonCancelar_Click;

			// Clearing the back target marks that the configuration screen was not opened from
			// this menu; SeleccionarConfiguracionClick sets it again when it is.
			SelectionConfiguration.panelVolver = null;
			SuperposicionImage.PanelVovler = PanelesVentanas.MenuEstudio;

			// Only removal happens here; the handler is not re-added in this method.
			filesSelector.SelectedFilesChanged -= CustomNavigation_SelectedFilesChanged;
			filesSelector.FileExtensions = _imageExtensions;
			filesSelector.Visibility = Visibility.Collapsed;
			filesSelector.Inicialize();

			// Report changes on the study trigger StudyChangedReports, which saves the slots and
			// rebuilds them.
			StudyImages.ChangedReports -= StudyChangedReports;
			StudyImages.ChangedReports += StudyChangedReports;

		   	InitializeHeader();

			LicenseType? licenseType = (LicenseType?)Application.Current.Properties["LicenseType"];
			// A null license also differs from ConsultaGratuita, so the album splitter is
			// collapsed both for other licenses and with no license at all.
			if (licenseType != LicenseType.ConsultaGratuita)
			{
				gridSplitterAlbum.Visibility = Visibility.Collapsed;
			}

			var attributes = Application.ResourceAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
			string titleAssembly = ((AssemblyTitleAttribute)attributes[0]).Title;
			
			// Scanner and import buttons are hidden only when no license is stored and the
			// assembly title lacks DBO.
			if (Application.Current.Properties["LicenseType"] == null && !titleAssembly.Contains("DBO"))
			{
				scannerButton.Visibility = Visibility.Hidden;
				importarButton.Visibility = Visibility.Hidden; 
				importarButton3d.Visibility = Visibility.Hidden;
			}

			// Refresh and load-all buttons stay only in assemblies whose title contains DBO.
			if (!titleAssembly.Contains("DBO"))
			{
				refreshButton.Visibility = Visibility.Collapsed;
				loadAllImagesForPatientButton.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Copies the clicked album into the external album whose id is
		/// ControlAjustesImagenes.IdAlbumSalud20 by a synchronous GET with a 10000 timeout; a
		/// string reply counts as success and any other result as failure.
		/// </summary>
		private void Button_Salud20_Click(object sender, RoutedEventArgs e)
		{
			Cargando.MostrarVentanaCargando("Copiando en salud 2.0...");
			try
			{
				var carpeta = _treeViewItem.Tag as CarpetaAlmacenFicherosDescriptor;
				var request = new GestionaRequest(10000);
				request.GiocondaExtendURL = "Comunes/SyncProxyAccess.ashx";
				request.Verb = "GET";
				// The query carries the source album id as IdAlbumCopiedCut and the target as
				// IdAlbum, for example "?type=pasteAlbumToAlbum&IdAlbumCopiedCut=12&IdAlbum=34".
				var response = request.StartSyncRequest("?type=pasteAlbumToAlbum&IdAlbumCopiedCut=" + carpeta.IdCarpetaAlmacenFichero + "&IdAlbum=" + ControlAjustesImagenes.IdAlbumSalud20, null, typeof(string));
				if (response is string)
				{
					CustomMessage.Show("Carpeta copiada", "La carpeta está disponible en salud 2.0 para el paciente", MessageBoxButton.OK,
									   CustomMessageType.Info);
				}
				else
				{
					CustomMessage.Show("Error", "Se ha producido un error al copiar la carpeta.", MessageBoxButton.OK,
									   CustomMessageType.Warning);
				}

				AjustePanelImagenes.Visibility = Visibility.Collapsed;
			}
			finally
			{
				// The loading window is hidden in finally so an exception from the request or from
				// a null album does not leave it on screen.
				Cargando.OcultarVentanaCargando();
			}
		}

		private void Button_Visualizar_Click(object sender, RoutedEventArgs e)
		{
			// Uses the ficha stored by the last left click on a template slot.
			Ficha_ViewFicha(_fichaTemporal);
			AjustePanel.Visibility = Visibility.Hidden;
		}

		/// <summary>
		/// Método que guarda los cambios y recarga las fichas cuando cambian los informes del estudio
		/// </summary>
		private void StudyChangedReports(bool canPrint, bool canEdit)
		{
			// Saving first keeps the current slot contents in StudyImages.Images;
			// CargarCalibratedImages then rebuilds the slots for the new report set from that
			// list.
			AcceptChanges(false);
			CargarCalibratedImages();
		}

		/// <summary>
		/// Método que asocia cada elemento de la lista de imagenes regular de un caso a los
		/// espacios en las fichas de introducción de imagenes regular del RadioManager
		/// </summary>
		/// <param name="carpetasRequester">
		///		Carpeta que ha realizado la petición. Si es null toda la lista de fichas
		///		será cargada
		/// </param>
		public void CargarImagenesCaso(object carpetasRequester = null)
		{
			// Builds the image list from one of two sources: the album tree served by
			// NewGetCarpetas and NewGetFichas when Case.ThumbNails is null, or the in-memory
			// thumbnail dictionary otherwise.
			List<Ficha> listFichasGeneral = new List<Ficha>();
			// CleanFichas cancels any pending fetch and detaches handlers from the old entries
			// before the list is refilled.
			CleanFichas();

			if (Case.ThumbNails == null)
			{
				if (carpetasRequester == null)
				{
					// "Desproveemos" el evento para que no salte en el recargado de carpetas cuando no existen
					AlbumViewer.SelectedItemChanged -= AlbumViewer_SelectedItemChanged;

					// Recuperamos la lista de carpetas
					var itemCarpetasChilds = NewGetCarpetas(StudyImages, ExplorationPatientClinic);
					// With albums present the first one becomes the requester; with none the study
					// itself is passed to NewGetFichas and the album column is removed.
					if (itemCarpetasChilds.Any())
					{
						// Seteamos las carpetas en los album items que forman parte del item del arbol
						var firstItem = itemCarpetasChilds.FirstOrDefault();
						CleanCarpetas();

						foreach (var item in itemCarpetasChilds)
						{
							AlbumViewer.Items.Add(item);
						}

						// Hay que mostrar los albumes
						GridAlbumes.Visibility = Visibility.Visible;
						// A 200 pixel minimum keeps the album column readable; it drops to 0 when
						// no albums exist.
						GridAlbumesYImagenes.ColumnDefinitions[0].MinWidth = 200d;
						dockPanelBotonesImportacion.Visibility = Visibility.Collapsed;

						// Seleccionamos el primer item
						firstItem.IsSelected = true;
						carpetasRequester = firstItem;
					}
					else
					{
						GridAlbumes.Visibility = Visibility.Collapsed;
						GridAlbumesYImagenes.ColumnDefinitions[0].MinWidth = 0d;
						dockPanelBotonesImportacion.Visibility = Visibility.Visible;
						(AlbumViewer.Parent as Grid).ColumnDefinitions.Clear();
						carpetasRequester = StudyImages;
					}

					// Volvemos a ser "abonados" del evento
					AlbumViewer.SelectedItemChanged += AlbumViewer_SelectedItemChanged;
				}
				else if (carpetasRequester == "reload")
				{
					// The "reload" marker stands for the album currently selected in the tree.
					carpetasRequester = AlbumViewer.SelectedItem;
				}

				// Recuperamos ficheros de la carpeta
				var listaFicheros = NewGetFichas(carpetasRequester);
				foreach (var ficha in listaFicheros)
				{
					// Each entry from the service gets delete, rename and hide-panel handlers;
					// CleanFichas removes the same three before the next reload.
					ficha.ActualizeFichas += DeleteFichaAndUpdateViewer;
					ficha.RenameFichas += RenameFichaAndUpdateViewer;
					ficha.HidePanels += ficha_HidePanels;

					listFichasGeneral.Add(ficha);
				}
			}
			else
			{
                AlbumViewer.Visibility = Visibility.Collapsed;
                (AlbumViewer.Parent as Grid).ColumnDefinitions.Clear();

                // Each thumbnail key carries metadata fields: index 1 gives the name, index 0 a
                // prefix for the second line, index 7 the category and, when present, index 8 the
                // id.
                foreach (KeyValuePair<MetaDataGroup, Byte[]> pair in Case.ThumbNails)
                {
                    MetaDataGroup metaDataFicha = pair.Key;

                    Ficha ficha = new Ficha
                    {
                        ImagenFicha = Models.NewTaxonomy.Descriptors.Constants.ConvertArrayToImage(pair.Value)
                    };
                    ficha.NombreFicha = metaDataFicha.Fields[1].Value;

                    // An empty category means a radiograph; for example Fields[0] "A" and
                    // Fields[7] "" give the second line "A Radiografía", while "Fotos" gives "A
                    // Fotografía" and "Trazados" gives "A Trazado", matched case-insensitively.
                    if (metaDataFicha.Fields[7].Value.Equals(""))
                    {
                        ficha.NombreFicha += String.Format("\n{0} Radiografía", metaDataFicha.Fields[0].Value);
                    }
				    else
					{
					    if (string.Equals(metaDataFicha.Fields[7].Value, "Fotos",
					                      StringComparison.InvariantCultureIgnoreCase))
						{
					        ficha.NombreFicha += String.Format("\n{0} Fotografía", metaDataFicha.Fields[0].Value);
						}
						else if (string.Equals(metaDataFicha.Fields[7].Value, "Trazados",
					                               StringComparison.InvariantCultureIgnoreCase))
						{
					        ficha.NombreFicha += String.Format("\n{0} Trazado", metaDataFicha.Fields[0].Value);
						}
					}

                    // The category becomes the Tag that FilterImages checks against the three
                    // toggle buttons.
                    ficha.Tag = metaDataFicha.Fields[7].Value;
                    if (metaDataFicha.Fields.Count() > 8)
                    {
                        // A "$" prefix marks ids that come from thumbnail metadata; deletion only
                        // calls DeleteImage for ids with a "%" prefix.
                        ficha.AssociatedId = "$" + metaDataFicha.Fields[8].Value;
                    }

                    ficha.IsPlantilla = false;
                    ficha.IsForUploading = true;
                    // DBO mode forbids deleting and renaming entries from this list.
                    if (_isDBO)
                    {
                        ficha.IsDeleteVisible = false;
                        ficha.IsRenombrar = false;
                    }
                    else
                    {
                        ficha.IsDeleteVisible = true;
                        ficha.IsRenombrar = true;
                    }
                    ficha.ActualizeFichas += DeleteFichaAndUpdateViewer;
                    ficha.RenameFichas += RenameFichaAndUpdateViewer;

                    listFichasGeneral.Add(ficha);
                }
			}

			imagenesViewer.Fichas = listFichasGeneral;
		}

		/// <summary>
		/// Raised by a ficha to close both adjust panels, the album one and the single-image one.
		/// </summary>
		private void ficha_HidePanels()
		{
			AjustePanelImagenes.Visibility = Visibility.Collapsed;
			AjustePanel.Visibility = Visibility.Collapsed;
		}

		private void CleanCarpetas()
		{
			AlbumViewer.Items.Clear();
		}

		/// <summary>
		/// Removes the deleted ficha's image from the study (when it sat in a template slot) and
		/// from the parent case, calls DeleteImage for remote "%" ids, marks the case modified and
		/// reloads the list.
		/// </summary>
		private void DeleteFichaAndUpdateViewer(Ficha ficha)
		{
			if (_fichas.ContainsKey(ficha))
			{
				var calibratedImage = _fichas[ficha];
				StudyImages.Images.Remove(calibratedImage);
				((GiocondaMainWindow) ParentWindow).Case.RemoveImage(calibratedImage);
			}

			// The case entry is found by AssociatedId, so it is removed even when the ficha was
			// not a template slot.
			List<CalibratedImage> list = StudyImages.ParentCase.GetImageList();

			var ci = list.FirstOrDefault(e => e.AssociatedId == ficha.AssociatedId);
			if (ci != null)
			{
				StudyImages.ParentCase.RemoveImage(ci);
			}

			// Si tenía un AssociatedId nos han pedido su borrado.
			if (ficha.AssociatedId.StartsWith("%"))
			{
				// The leading "%" is stripped, so "%57" asks DeleteImage to remove "57".
				DeleteImage(ficha.AssociatedId.Remove(0, 1));
			}
			((GiocondaMainWindow)ParentWindow).IsModifiedCase = true;

			// Actualizamos el Case
			Case.ThumbNails = null;

			// Actualizamos las fichas
			CargarImagenesCaso(AlbumViewer.SelectedItem);
		}

		/// <summary>
		/// Handler attached to the extra DBO fichas: removes the matching case image by
		/// AssociatedId and rebuilds that row.
		/// </summary>
		private void DeleteFichaCaso(Ficha ficha)
		{
			CalibratedImage ci = StudyImages.ParentCase.GetImageList().FirstOrDefault(e => e.AssociatedId == ficha.AssociatedId);
			StudyImages.ParentCase.RemoveImage(ci);
			ReloadExtraFichas();
		}

		/// <summary>
		/// Hides the adjust panels so they do not overlap the rename popup, then opens it prefilled
		/// with the current name.
		/// </summary>
		private void RenameFichaAndUpdateViewer(Ficha ficha)
		{
			if (ficha != null)
			{
				AjustePanelImagenes.Visibility = Visibility.Collapsed;
				AjustePanel.Visibility = Visibility.Collapsed;
				MostrarPopup("Renombrar Imagen", "Renombrar", ficha.NombreFicha, RenombrarImagen, ficha);
			}
		}

		/// <summary>
		/// Runs from the popup accept button; the new name is copied from the popup text box into
		/// the ficha before any remote call.
		/// </summary>
		private void RenombrarImagen(object ficha)
		{
			Cargando.MostrarVentanaCargando("Renombrando imagen...");
			GestionaRequest gestionaService = new GestionaRequest(30000);
			Ficha fichaLocal = ficha as Ficha;
			fichaLocal.NombreFicha = PopupRenombrar.TextBox.Text;
			// Local images count as renamed without any request; only "%" ids go to the remote
			// file store.
			bool renombrada = true;

			// Una imagen de Gestiona ("%" + id del fichero) se renombra también en el almacén
			if (!string.IsNullOrEmpty(fichaLocal.AssociatedId) && fichaLocal.AssociatedId.StartsWith("%"))
			{
				// The numeric part after "%" is parsed with Convert.ToInt32 to fetch the file
				// descriptor, whose title is then changed and saved back.
				var fichero = gestionaService.StartSyncRequest("GetFicheroById", new object[] { Convert.ToInt32(fichaLocal.AssociatedId.Substring(1)) }, typeof(FicheroDescriptor)) as FicheroDescriptor;
				if (fichero != null)
				{
					fichero.TituloFichero = fichaLocal.NombreFicha;
				}
				// Success requires both a descriptor and an int reply from SetFichero.
				renombrada = fichero != null && new GestionaRequest(30000).StartSyncRequest("SetFichero", new object[] { fichero, true }, typeof(int)) is int;
			}

			if (renombrada)
			{
				CustomMessage.Show("Renombrado con éxito", "La imagen ha sido renombrada con exito.\n Nuevo nombre:" + fichaLocal.NombreFicha,
				MessageBoxButton.OK, CustomMessageType.Info);
			}
			else
			{
				CustomMessage.Show("Error", "Se ha producido un error al renombrar la imagen.",
				MessageBoxButton.OK, CustomMessageType.Warning);
			}

			// The loading window is closed after the message box, which shows while it is still
			// up.
			Cargando.OcultarVentanaCargando();
		}

		/// <summary>
		/// Método que carga las fichas de plantilla con las imágenes del estudio
		/// </summary>
		protected void CargarCalibratedImages()
		{
			// Holds the image bound to the slot being built; each iteration overwrites it before
			// it is stored, either with a study image or with a new blank one.
			CalibratedImage ci = null;
			// Old slots are disposed and their handlers detached before both dictionaries are
			// refilled.
			CleanFichasCalibratedImage();

			Log.AddEntry("Cargando Fichas en MenuSeleccionImagenesEstudio", LogType.FullLog, VerboseMode.ApplicationProcess);

			List<NewImageType> giocondaImageTypes = new List<NewImageType>();

			// Image types are collected from every report's dependants with duplicates removed, so
			// a type used by two reports still yields one slot.
			foreach (var imageType in StudyImages.Configuration.Reports.SelectMany(e => e.GetDependants<NewImageType>()).Distinct())
			{
				// Required and secondary flags always come from the first report's projection: a
				// type is required when it is that projection's MainRx and secondary when it is
				// its MainPhoto.
				Projection projection = StudyImages.Configuration.Reports[0].Projection;

				Ficha ficha = new Ficha
				{
					NombreFicha = imageType.Name,
					ImageTypeId = imageType.Guid,
					IsRequired = projection.MainRx == imageType,
					IsSecondaryImage = projection.MainPhoto == imageType,
					IsPlantilla = true,
					IsRenombrar = false,
					IsDeleteVisible = true
				};
				bool flagLoad = false;
				// Only the first study image of the slot's type is used, because the loop breaks
				// after the first match whether or not its thumbnail loaded.
				foreach (CalibratedImage image in StudyImages.Images)
				{
					if (image.ImageType != imageType)
					{
						continue;
					}

					BitmapSource sourceImage = null;

					try
					{
						// Thumbnails are requested at 2048 for the study's clinic; a failure shows
						// a warning and leaves sourceImage null.
						sourceImage = image.GetThumbnail(StudyImages.IdClinic, 2048);
					}
					catch
					{
						CustomMessage.Show("Error al cargar la imagen",
						"Se ha producido un error al cargar la imagen." + image.ImageType.Name + "\nCompruebe que la imagen no ha sido eliminada",
						MessageBoxButton.OK,
						CustomMessageType.Warning);
					}

					if (sourceImage != null)
					{
						ficha.ImagenFicha = sourceImage;
						ci = image;
						// Changed marks the slot as filled; AcceptChanges only keeps slots with
						// Changed set, and the view panel opens only for them.
						ficha.Changed = true;
						flagLoad = true;

						Log.AddEntry(String.Concat("Nombre Ficha: ", ficha.NombreFicha, "\n ImageTypeId: ", ficha.ImageTypeId, "\n IsRequired: ", ficha.IsRequired)
						             , LogType.FullLog, VerboseMode.ApplicationState);
					}
					else
					{
						CustomMessage.Show("Imagen no encontrada", "No se encontró la imagen :" + image.AssociatedId,
						MessageBoxButton.OK, CustomMessageType.Error);
						Log.AddEntry("No se encontro la imagen: " + image.AssociatedId, LogType.FullLog, VerboseMode.ApplicationProcess);
					}
					break;
				}

				Log.AddEntry("Fichas Cargadas", LogType.FullLog, VerboseMode.ApplicationProcess);

				// Empty slots show the type's pattern image and get a blank CalibratedImage dated
				// with the cephalometry's parent, ready to receive a dropped image.
				if (!flagLoad)
				{
					ficha.ImagenFicha = GetImage(imageType.PatternImage);
					ci = new CalibratedImage(imageType)
						{
							Date = _cephalometry.Parent.Date
						};
				}

				_fichas.Add(ficha, ci);
				giocondaImageTypes.Add(imageType);
			}

			// Every known type not taken by the reports gets an extended slot built the same way,
			// but never required or secondary.
			foreach (var imageType in NewGiocondaModel.AllImageTypesIncludingNotInModel)
			{
				if (giocondaImageTypes.Contains(imageType))
				{
					continue;
				}

				Ficha ficha = new Ficha
				{
					NombreFicha = imageType.Name,
					ImageTypeId = imageType.Guid,
					IsRequired = false,
					IsSecondaryImage = false,
					IsPlantilla = true,
					IsRenombrar = false,
					IsDeleteVisible = true
				};
				bool flagLoad = false;
				foreach (CalibratedImage image in StudyImages.Images)
				{
					if (image.ImageType != imageType) continue;
					BitmapSource sourceImage = null;

					try
					{
						sourceImage = image.GetThumbnail(StudyImages.IdClinic, 2048);
					}
					catch
					{
						CustomMessage.Show("Error al cargar la imagen",
						"Se ha producido un error al cargar la imagen." + image.ImageType.Name + "\nCompruebe que la imagen no ha sido eliminada",
						MessageBoxButton.OK,
						CustomMessageType.Warning);
					}

					if (sourceImage != null)
					{
						ficha.ImagenFicha = sourceImage;
						ci = image;
						ficha.Changed = true;
						flagLoad = true;

						Log.AddEntry(String.Concat("Nombre Ficha: ", ficha.NombreFicha, "\n ImageTypeId: ", ficha.ImageTypeId, "\n IsRequired: ", ficha.IsRequired)
						             , LogType.FullLog, VerboseMode.ApplicationState);
					}
					else
					{
						CustomMessage.Show("Imagen no encontrada", "No se encontró la imagen :" + image.AssociatedId,
						MessageBoxButton.OK, CustomMessageType.Error);
						Log.AddEntry("No se encontro la imagen: " + image.AssociatedId, LogType.FullLog, VerboseMode.ApplicationProcess);
					}
					break;
				}

				Log.AddEntry("Fichas Cargadas", LogType.FullLog, VerboseMode.ApplicationProcess);

				if (!flagLoad)
				{
					ficha.ImagenFicha = GetImage(imageType.PatternImage);
					ci = new CalibratedImage(imageType)
						{
							Date = _cephalometry.Parent.Date
						};
				}

				_extendedFichas.Add(ficha, ci);
			}

			// The viewers receive lists built from the dictionary keys, so the dictionaries remain
			// the way back from a slot to its CalibratedImage.
			List<Ficha> fichasKeys = _fichas.Keys.ToList();
			List<Ficha> extendedFichasKeys = _extendedFichas.Keys.ToList();
			plantillaViewer.Fichas = fichasKeys;
			plantillaViewerExtended.Fichas = extendedFichasKeys;

			// Outside DBO mode the extra image row is hidden by collapsing it and setting its
			// height to 0.
			if(!_isDBO)
			{
				additionalImagesDBO.Visibility = Visibility.Collapsed;
				RowImagenesDBO.Height = new GridLength(0);
			}
			else
			{
				ReloadExtraFichas();
			}
		}

		/// <summary>
		/// Rebuilds the DBO extra row from the case's fichas minus those whose AssociatedId already
		/// sits in the study, with handlers detached from the old row first so none run twice.
		/// </summary>
		private void ReloadExtraFichas()
		{
			foreach (var extendedFicha in additionalImagesDBO.Fichas)
			{
				extendedFicha.ActualizeFichas -= DeleteFichaCaso;
			}

			var list = ModulesCommonsFunctions.GetFichas(StudyImages.ParentCase, true);
			list = list.Where(e => !StudyImages.Images.Select(innere => innere.AssociatedId).Contains(e.AssociatedId)).ToList();
			// A ficha showing a fresh NewImageType's icon is inserted at index 0, ahead of the
			// real images.
			var alierList = new Ficha { ImagenFicha = new NewImageType().Icon };
			list.Insert(0, alierList);
			additionalImagesDBO.Fichas = list;
			foreach (var ficha in additionalImagesDBO.Fichas)
			{
				ficha.ActualizeFichas += DeleteFichaCaso;
			}
		}

	

		/// <summary>
		/// Método que limpia las fichas del control KayImagesViewer
		/// </summary>
		private void CleanFichasCalibratedImage()
		{
			// Each slot is disposed after its handlers are removed; the dictionaries are then
			// cleared so CargarCalibratedImages can add the same types again without duplicate
			// keys.
			foreach (var item in _fichas)
			{
				item.Key.ActualizeFichas -= DeleteFichaAndUpdateViewer;
				item.Key.RenameFichas -= RenameFichaAndUpdateViewer;
				item.Key.HidePanels -= ficha_HidePanels;
				item.Key.Dispose();
			}
			_fichas.Clear();

			foreach (var item in _extendedFichas)
			{
				item.Key.ActualizeFichas -= DeleteFichaAndUpdateViewer;
				item.Key.RenameFichas -= RenameFichaAndUpdateViewer;
				item.Key.HidePanels -= ficha_HidePanels;
				item.Key.Dispose();
			}
			_extendedFichas.Clear();

			foreach (var ficha in additionalImagesDBO.Fichas)
			{
				ficha.ActualizeFichas -= DeleteFichaCaso;
			}
		}

		/// <summary>
		/// Método que oculta el panel de ajuste de todas las fichas del visor de imágenes
		/// </summary>
		private void Ocultar_AjustePanelFichas()
		{
			foreach (Ficha ficha in imagenesViewer.Fichas)
			{
				ficha.Ajuste_Panel.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Método que limpia las fichas del control KayImagesViewer
		/// </summary>
		private void CleanFichas()
		{
			// Cancelling first stops a fetch that could otherwise keep filling the list being
			// cleared.
			if (CancelGetFichas != null)
			{
				CancelGetFichas();
			}

			foreach (var ficha in imagenesViewer.Fichas)
			{
				ficha.ActualizeFichas -= DeleteFichaAndUpdateViewer;
				ficha.RenameFichas -= RenameFichaAndUpdateViewer;
				ficha.HidePanels -= ficha_HidePanels;
				ficha.Dispose();

			}
			// Clears the viewer's own collection in place after each entry is disposed.
			imagenesViewer.Fichas.Clear();
		}

		/// <summary>
		/// Método que pasando la ruta, la carga en un objeto BitmapImage estático
		/// </summary>
		/// <param name="rutaImagen">
		/// Ruta de la imagen
		/// </param>
		/// <returns>
		/// Devuelve el objeto BitmapImage estático que creado.
		/// </returns>
		private static BitmapImage GetImage(Uri rutaImagen)
		{
			var bitmap = new BitmapImage();

			try
			{
				if (rutaImagen.OriginalString.StartsWith("."))
				{
					rutaImagen = new Uri("pack://application:,,,/" + Assembly.GetAssembly(typeof(GiocondaModel)).GetName().Name + ";component" + rutaImagen.OriginalString.Substring(1));
				}
				bitmap.BeginInit();
				bitmap.UriSource = rutaImagen;
				bitmap.EndInit();
				if (rutaImagen.OriginalString.StartsWith("."))
				{
					double var = bitmap.Height;
				}
			}
			catch (Exception)
			{
				bitmap = null;
			}
			return bitmap;
		}

		#endregion

		#region Otros métodos
		/// <summary>
		/// Método correspondiente al botón Importar
		/// </summary>
		private void ImportarClick(object sender, RoutedEventArgs e)
		{
			Log.AddEntry("Importar_Click clicked MenuSeleccionImagenesEstudio", LogType.FullLog, VerboseMode.ApplicationState);
			filesSelector.Visibility = Visibility.Visible;
			filesSelector.Inicialize();
			// The default image folder takes precedence; the last used folder is the fallback when
			// no default is stored.
			string route = EasyPreferences.Settings.GetNode("Folders").GetAttribute("DefaultImageFolder");
			route = string.IsNullOrEmpty(route) ? EasyPreferences.Settings.GetNode("Folders").GetAttribute("LastImageFolder") : route;
			filesSelector.SelectedFolder = route;
			AjustePanelImagenes.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Replaces the main layout with a Dicom3DLoader that receives this menu;
		/// HideAndCelan3dDicom restores the layout and disposes the loader.
		/// </summary>
		private void Importar3dClick(object sender, RoutedEventArgs e)
		{
			Log.AddEntry("Importar_Click clicked MenuSeleccion·dImagenesEstudio", LogType.FullLog, VerboseMode.ApplicationState);
			RightBorder.Visibility = Visibility.Collapsed;
			LeftBorder.Visibility = Visibility.Collapsed;
			gridSplitter.Visibility = Visibility.Collapsed;

			Dicom3DLoader dicomLoader = new Dicom3DLoader(this);
			Dicom3dBorder.Child = dicomLoader;
			Dicom3dBorder.Visibility = Visibility.Visible;
		}



		/// <summary>
		/// Método que guarda en el EasyPreferences la ultima carpeta seleccionada
		/// </summary>
		private void CustomNavigation_SelectedFilesChanged(object sender, SelectionChangedEventArgs e)
		{
			// Stores the browser's folder and writes the settings file at once, so the next import
			// can start there.
			EasyPreferences.Settings.GetNode("Folders").SetAttribute("LastImageFolder", filesSelector.SelectedFolder);

			EasyPreferences.Settings.WriteXML();
		}

		/// <summary>
		/// Método que se ejecuta cuando la imagen es presionada con el botón izquierdo del mouse
		/// </summary>
		private void ImagenFichaMouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
		{
			AjustePanelImagenes.Visibility = Visibility.Collapsed;
			Ocultar_AjustePanelFichas();

			Log.AddEntry("imagenFicha_MouseLeftButtonUp clicked MenuSeleccionImagenesEstudio", LogType.FullLog, VerboseMode.ApplicationState);
			_fichaTemporal = sender as Ficha;
			// Only slots holding an image can be viewed or erased.
			if (_fichaTemporal == null || !_fichaTemporal.Changed) return;
			if (_fichaTemporal.IsSecondaryImage)
			{
				AjustePanel.Width = 86;
			}
			else
			{
				AjustePanel.Width = 86;
			}

			if (_extendedFichas.ContainsKey(_fichaTemporal))
			{
				AjustePanel.Width = 86;
			}

			// Edition stays hidden here; only view and erase apply to a template slot.
			AjustePanel.Button_Edition.Visibility = Visibility.Collapsed;
			AjustePanel.Button_Visualizar.Visibility = Visibility.Visible;
			AjustePanel.Visibility = Visibility.Visible;

			Grid.SetColumn(AjustePanel, 0);
			// The panel is offset 5 pixels up and left of the cursor inside its parent, so a click
			// at 100,40 places it at 95,35.
			_ajustePanelPosition.X = Mouse.GetPosition((IInputElement)AjustePanel.Parent).X - 5;
			_ajustePanelPosition.Y = Mouse.GetPosition((IInputElement)AjustePanel.Parent).Y - 5;
			// Marking the event handled stops UserControlMouseUp from hiding the panel that was
			// just opened.
			e.Handled = true;
		}

		/// <summary>
		/// Método que borra la imagen de la ficha seleccionada
		/// </summary>
		private void ButtonEraseClick(object sender, RoutedEventArgs e)
		{
			Log.AddEntry("button_erase_Click clicked MenuSeleccionImagenesEstudio", LogType.FullLog, VerboseMode.ApplicationState);
			if (_fichaTemporal != null)
			{
				// Starts true, so erasing proceeds without any prompt unless the required-image
				// check below asks and the user declines.
				bool flagUpdateCase = true;
				CalibratedImage selectedCalibratedImage = null;

				// An extended key replaces a template one if both dictionaries hold the ficha.
				if (_fichas.ContainsKey(_fichaTemporal))
				{
					selectedCalibratedImage = _fichas[_fichaTemporal];
				}

				if (_extendedFichas.ContainsKey(_fichaTemporal))
				{
					selectedCalibratedImage = _extendedFichas[_fichaTemporal];
				}

				if (selectedCalibratedImage != null)
				{
					if (_fichaTemporal.ImageTypeId.Equals(selectedCalibratedImage.ImageType.Guid))
					{
						// Prompts only for the required slot when the study is past ReadyForStudy,
						// has added points or has treatments; an untouched study loses the image
						// without a warning.
						if ((_cephalometry.StudyState > StudyState.ReadyForStudy || _cephalometry.AddedDistinctivePoints.Any() || StudyImages.GetTreatmentsList().Any()) && _fichaTemporal.IsRequired)
						{
							flagUpdateCase = MessageBoxResult.Yes == CustomMessage.Show("Perderá el estudio", "Si borra la imagen principal del estudio, perderá el mismo, todos los trazados asociados y todas las predicciones de tratamiento que contenga.\n Esta operación no se podrá deshacer una vez confirmada ¿Desea continuar?",
							                              MessageBoxButton.YesNo,
							                              CustomMessageType.Question);

							if (flagUpdateCase)
							{
								flagUpdateCase = MessageBoxResult.Yes == CustomMessage.Show("Perderá el estudio",
										 "Esta operación no se podrá deshacer una vez confirmada ¿Está seguro/a? , ¿Desea continuar?",
										 MessageBoxButton.YesNo,
										 CustomMessageType.Question, Brushes.Red.ToString());

								if (flagUpdateCase)
								{
									// After the second confirmation the state drops to Pending;
									// AcceptChanges can promote it again once a required image is
									// back.
									_cephalometry.StudyState = StudyState.Pending;
								}
							}
						}
					}
				}

				if (flagUpdateCase)
				{
					if (_fichaTemporal.IsRequired)
					{
						// ToList takes a snapshot so treatments can be removed while iterating.
						foreach (var treatment in StudyImages.GetTreatmentsList().ToList())
						{
							StudyImages.RemoveTreatment(treatment);
						}

						_cephalometry.Clean();

						// For a required slot the image removed from the study is its MainImage,
						// and the cephalometry is cleaned with it.
						StudyImages.Images.Remove(StudyImages.MainImage);
					}

					((GiocondaMainWindow)ParentWindow).IsModifiedCase = true;

					_fichaTemporal.Changed = false;

					if (selectedCalibratedImage != null)
					{
						_fichaTemporal.ImagenFicha = GetImage(selectedCalibratedImage.ImageType.PatternImage);
						// The slot returns to its pattern image and its CalibratedImage loses its
						// id, but the CalibratedImage object stays mapped to the slot for later
						// drops.
						selectedCalibratedImage.AssociatedId = null;
					}

					// Header, navigation and the DBO row are refreshed because the set of study
					// images changed.
					InitializeHeader();
					NavigationHeaderExpander.LastInstance.Initialize();
					ReloadExtraFichas();
				}
			}
			AjustePanel.Visibility = Visibility.Hidden;
		}

		/// <summary>
		/// Método que actualiza las imagenes para el estudio
		/// </summary>
		/// <param name="notifyOnError">En caso de error notifica</param>
		/// <returns>
		/// Siempre devuelve true
		/// </returns>
		private bool AcceptChanges(bool notifyOnError)
		{
			bool soFarSoGood = true;
			bool value = true;
			string message = String.Empty;

			// Clearing first makes the study list exactly mirror the filled slots, in viewer
			// order.
			StudyImages.Images.Clear();

			foreach (Ficha ficha in plantillaViewer.Fichas)
			{
				if (!ficha.Changed)
				{
					continue;
				}
				StudyImages.Images.Add(_fichas[ficha]);
			}

			foreach (Ficha ficha in plantillaViewerExtended.Fichas)
			{
				if (!ficha.Changed)
				{
					continue;
				}
				StudyImages.Images.Add(_extendedFichas[ficha]);
			}

			foreach (Ficha ficha in plantillaViewer.Fichas)
			{
				// A required slot fails when empty (with a warning if notifyOnError) or when its
				// image has Dpi 0, as with a drop whose size had no resolution setting.
				if (!ficha.Changed && ficha.IsRequired)
				{
					soFarSoGood = false;
					if (notifyOnError)
					{
						message = "La imagen \"" + ficha.NombreFicha +
									  "\" es obligatoria";
						CustomMessage.Show(
						"Introducir imagen", message,
						MessageBoxButton.OK,
						CustomMessageType.Warning);
					}
				}
				else if (ficha.IsRequired && _fichas[ficha].Dpi == 0)
				{
					soFarSoGood = false;
				}
			}

			if (soFarSoGood)
			{
				// Only raises the state; a study already past ReadyForStudy keeps its state.
				if (_cephalometry.StudyState < StudyState.ReadyForStudy)
				{
					_cephalometry.StudyState = StudyState.ReadyForStudy;
				}
			}
			_lastValue = value;
			return value;
		}

		/// <summary>
		/// Método que ejecuta cuando el control de usuario recibe el evento MouseUp.
		/// </summary>
		private void UserControlMouseUp(Object sender, MouseButtonEventArgs e)
		{
			// _justRaised is set by AlbumViewer_PreviewMouseLeftButtonDown; consuming it here lets
			// the album panel survive exactly one mouse-up.
			if (_justRaised)
			{
				_justRaised = false;
			}
			else if (e.ChangedButton == MouseButton.Left)
			{
				Log.AddEntry("UserControl_MouseUp clicked MenuSeleccionImagenesEstudio", LogType.FullLog, VerboseMode.ApplicationState);

				if (AjustePanel.Visibility == Visibility.Visible)
				{
					AjustePanel.Visibility = Visibility.Hidden;
				}
				if (AjustePanelImagenes.Visibility == Visibility.Visible)
				{
					AjustePanelImagenes.Visibility = Visibility.Hidden;
				}

				foreach (Ficha ficha in imagenesViewer.Fichas)
				{
					ficha.Ajuste_Panel.Visibility = Visibility.Hidden;
				}
				e.Handled = true;
			}
		}

		/// <summary>
		/// Método que libera los eventos y las fichas del menú.
		/// </summary>
		public override void Dispose()
		{
			// A loader still shown in the 3D border is disposed first.
			if (Dicom3dBorder.Child != null)
			{
				Clean3dDicom();
			}

			Ficha.ViewFicha -= Ficha_ViewFicha;

			if (StudyImages != null)
			{
				// Saving before detaching keeps the study's image list in line with the slots as
				// the menu closes.
				AcceptChanges(false);
				StudyImages.ChangedReports -= StudyChangedReports;
			}

			AjustePanel.Button_Erase.Click -= ButtonEraseClick;
			AjustePanel.Button_Visualizar.Click -= Button_Visualizar_Click;

			AjustePanelImagenes.Button_MostrarImagenes.Click -= ButtonMostrarImagenesClick;
			AjustePanelImagenes.Button_Renombrar.Click -= ButtonRenombrarImagenesClick;
			AjustePanelImagenes.Button_EcanearImagenes.Click -= ScannerButtonClick;
			AjustePanelImagenes.Button_Erase.Click -= ButtonEraseAlbumClick;
			AjustePanelImagenes.Button_CrearSubAlbum.Click -= ButtonCrearSubAlbumClick;
			AjustePanelImagenes.Button_ImportarImagenes.Click -= ImportarClick;
			AjustePanelImagenes.Button_Salud20.Click -= Button_Salud20_Click;

			filesSelector.SelectedFilesChanged -= CustomNavigation_SelectedFilesChanged;
			((GiocondaMainWindow) ParentWindow).Header.ActionClick = null;

			// Both slot sets are disposed before the study references are dropped, since
			// CleanFichasCalibratedImage only needs the dictionaries and the viewers.
			CleanFichasCalibratedImage();
			CleanFichas();

			_study = null;
			_cephalometry = null;
		}

		/// <summary>
		/// Método que se ejecuta cuando se presiona el botón escaner
		/// </summary>
		private void ScannerButtonClick(object sender, RoutedEventArgs e)
		{
			Log.AddEntry("scannerButton_Click clicked MenuSeleccionImagenesEstudio", LogType.FullLog, VerboseMode.ApplicationState);
			try
			{
				CommonDialogClass dialog = new CommonDialogClass();

				ImageFile image = null;
				image = dialog.ShowAcquireImage(WiaDeviceType.UnspecifiedDeviceType, WiaImageIntent.ColorIntent, WiaImageBias.MaximizeQuality, "{B96B3CAE-0728-11D3-9D7B-0000F81EF32E}", true, true, false);
				// A null result from the dialog means nothing was acquired, and the method returns
				// without changes.
				if(image == null)
				{
					return;
				}
				var bytes = (byte[])image.FileData.BinaryData;
				CalibratedImage photo = new CalibratedImage(null);
				var count = bytes.Count();
				// Scans over 2097152 bytes (2 MiB) are decoded ignoring color profiles and
				// re-encoded at JPEG quality 90; a 5,000,000 byte scan is replaced by the smaller
				// encoded bytes, while a 1,000,000 byte one is kept as delivered.
				if(count > 2097152)
				{
					using (var scanStream = new MemoryStream(bytes))
					{
						var bitmap = new BitmapImage();
						bitmap.BeginInit();
						bitmap.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
						bitmap.StreamSource = scanStream;
						bitmap.EndInit();
						bitmap.Freeze();

						var encoder = new JpegBitmapEncoder();
						using(var stream = new MemoryStream())
						{
							encoder.QualityLevel = 90;
							encoder.Frames.Add(BitmapFrame.Create(bitmap));
							encoder.Save(stream);
							stream.Flush();
							// The stream is rewound to 0 so the encoded bytes can be read back
							// from the start into an array of its full length.
							stream.Position = 0;
							
							var result = new byte[stream.Length];
							
							stream.Read(result, 0, (int)stream.Length);
							stream.Close();
							
							bytes = result;
						
						}
					}
				}

				// The free consultation license targets the last clicked album item; other
				// licenses target the item selected in the tree.
				if ((LicenseType?)Application.Current.Properties["LicenseType"] == LicenseType.ConsultaGratuita)
				{
					SetCalibrateImage(photo, "Imagén escaneada.jpg", bytes, _treeViewItem, 1, 1);
				}
				else
				{
					SetCalibrateImage(photo, "Imagén escaneada.jpg", bytes, AlbumViewer.SelectedItem, 1, 1);
				}
				((GiocondaMainWindow)ParentWindow).Case.AddImage(photo);
				((GiocondaMainWindow)ParentWindow).IsModifiedCase = true;
			}
			catch (Exception ex)
			{
				CustomMessage.Show("Escaner no encontrado", "No se detectó ningún escaner compatible",
				MessageBoxButton.OK,
				CustomMessageType.Error);
				Log.AddError("Eror en la detección del escaner", ex);
			}
		}

		/// <summary>
		/// Método que se ejecuta cuando se presiona el botón recargar
		/// </summary>
		private void RecargarButtonClick(object sender, RoutedEventArgs e)
		{
			RefreshImagesOnDemand(true);
		}

		/// <summary>
		/// The flag is forwarded to RefreshImages; the reload button passes true and the 3D path
		/// passes false.
		/// </summary>
		private void RefreshImagesOnDemand(bool forceReloadHermes)
		{
			if (RefreshImages != null)
			{
				RefreshImages(forceReloadHermes);
			}
		}

		private void GetAllImagesButtonClick(object sender, RoutedEventArgs e)
		{
			if (GetAllImagesForPatient != null)
			{
				// false is passed to the load-all handler.
				GetAllImagesForPatient(false);
			}
		}

		/// <summary>
		/// Método que busca en todas las fichas del ImagesViewer, las imagenes a ocultar y
		/// las imagenes a mostrar
		/// </summary>
		private void FilterImages()
		{
			foreach (Ficha ficha in imagenesViewer.Fichas)
			{
				//Sin etiqueta
				if (ficha.Tag == null)
				{
					ficha.Visibility = Visibility.Visible;
					continue;
				}

				//RX
				if (ficha.Tag.Equals("") && (RXToogleButton.IsChecked ?? false))
				{
					ficha.Visibility = Visibility.Visible;
				}

				if (ficha.Tag.Equals("") && !(RXToogleButton.IsChecked ?? false))
				{
					ficha.Visibility = Visibility.Collapsed;
					continue;
				}

				//Fotos
				if (ficha.Tag.Equals("Fotos") && (fotosToogleButton.IsChecked ?? false))
				{
					ficha.Visibility = Visibility.Visible;
				}

				if (ficha.Tag.Equals("Fotos") && !(fotosToogleButton.IsChecked ?? false))
				{
					ficha.Visibility = Visibility.Collapsed;
					continue;
				}
				//Trazados
				if (ficha.Tag.Equals("Trazados") && (trazadosToogleButton.IsChecked ?? false))
				{
					ficha.Visibility = Visibility.Visible;
				}

				if (ficha.Tag.Equals("Trazados") && !(trazadosToogleButton.IsChecked ?? false))
				{
					ficha.Visibility = Visibility.Collapsed;
					continue;
				}
			}
		}

		/// <summary>
		/// Método que se ejecuta si cambia el estado del RXToogleButton
		/// </summary>
		private void RxToogleButtonClick(object sender, RoutedEventArgs e)
		{
			Log.AddEntry("RXToogleButton_Click clicked MenuSeleccionImagenesEstudio", LogType.FullLog, VerboseMode.ApplicationState);
			FilterImages();
		}
		/// <summary>
		/// Metodo que muestra la ventana de seleccion de configuracion.
		/// </summary>
		private void SeleccionarConfiguracionClick(object sender, RoutedEventArgs e)
		{
			// The back target is set so the configuration screen returns to this menu.
			SelectionConfiguration.panelVolver = PanelesVentanas.MenuEstudio;
			ShowOtherPanel(false, PanelesVentanas.MenuSeleccionConfiguraciones,
						   PanelesVentanas.MenuEstudio);
		}

		/// <summary>
		/// Metodo que inicializa el header propio de este menu.
		/// </summary>
		public override void InitializeHeader()
		{
			GiocondaMainWindow giocondaWindow = (GiocondaMainWindow)ParentWindow;

			// The header is set up for this menu and its action click is cleared, so no action
			// from a previous panel remains attached.
			giocondaWindow.Header.Initialize(true,
				PanelesVentanas.MenuEstudio,
				true, true, true, false, false);
			giocondaWindow.Header.
				InitializeSubHeader(false, null, null, new Color(), true, null, null, new Color(), null
				);
			((GiocondaMainWindow)ParentWindow).Header.ActionClick = null;
		}

		/// <summary>
		/// Imports each selected file that IsFileImage accepts into the last clicked album, passing
		/// its position so file 2 of 5 reports 2 and 5; files that fail are only logged.
		/// </summary>
		private void CustomNavigationDirectoryAcept(object sender, EventArgs e)
		{
			int count = filesSelector.SelectedFiles.Count();
			for (int i = 0; i < count; i++)
			{
				FileInfo file = filesSelector.SelectedFiles.ElementAt(i);
				try
				{
					if (IsFileImage(file))
					{
						CalibratedImage photo = new CalibratedImage(null);
						SetCalibrateImage(photo, file.FullName, File.ReadAllBytes(file.FullName), _treeViewItem, i + 1, count);
					}
				}
				catch
				{
					Log.AddEntry("La imagen " + file.FullName + " no se puede cargar.", LogType.FullLog, VerboseMode.ApplicationProcessShort, true);
				}
			}
			// Unlike CustomNavigation_SelectedFilesChanged, this stores the folder without writing
			// the settings file.
			EasyPreferences.Settings.GetNode("Folders").SetAttribute("LastImageFolder", filesSelector.SelectedFolder);
			filesSelector.Visibility = Visibility.Collapsed;
		}

		private void CustomNavigationDirectoryClose(object sender, EventArgs e)
		{
			filesSelector.Visibility = Visibility.Collapsed;
		}

		public override bool Validate()
		{
			// Validation reduces to saving the slots; since AcceptChanges returns true, it never
			// blocks.
			return AcceptChanges(false);
		}

		/// <summary>
		/// Reloads the list for the newly selected album and titles it with the album name from the
		/// item's descriptor Tag.
		/// </summary>
		private void AlbumViewer_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			CargarImagenesCaso(AlbumViewer.SelectedItem);
			var albumAlmacen = (AlbumViewer.SelectedItem as TreeViewItem).Tag as CarpetaAlmacenFicherosDescriptor;
			string name = albumAlmacen.NombreCarpeta;
			imagenesViewer.NombreTituloText = "Imágenes del álbum: " + name;
			e.Handled = true;
		}

		private void MostrarAjusteAlbum()
		{
			// The album panel opens at the cursor position within LayoutRoot.
			Point mouse = Mouse.GetPosition(LayoutRoot);
			_ajusteAlbumPanelPosition.X = mouse.X;
			_ajusteAlbumPanelPosition.Y = mouse.Y;
			AjustePanelImagenes.Visibility = Visibility.Visible;
		}

		private void ButtonMostrarImagenesClick(object sender, RoutedEventArgs e)
		{
			AjustePanelImagenes.Visibility = Visibility.Collapsed;
			// Selecting the item raises SelectedItemChanged, which loads that album's images.
			_treeViewItem.IsSelected = true;
		}

		/// <summary>
		/// Renames the album remotely with the popup text; an int reply keeps the new name,
		/// otherwise the old name is restored.
		/// </summary>
		private void RenombrarAlbum(object carpetaFichero)
		{
			Cargando.MostrarVentanaCargando("Renombrando albúm...");
			GestionaRequest gestionaService = new GestionaRequest(5000);
			var album = (carpetaFichero as CarpetaAlmacenFicherosDescriptor);
			var nombreAnterior = album.NombreCarpeta;
			album.NombreCarpeta = PopupRenombrar.TextBox.Text;

			if ((gestionaService.StartSyncRequest("SetCarpetaAlmacenFichero", new[] { album }, typeof(int)) as Nullable<int>) != null)
			{
				CustomMessage.Show("Renombrado con éxito", "El álbum ha sido renombrado con exito.\n Nuevo nombre: " + album.NombreCarpeta,
				MessageBoxButton.OK, CustomMessageType.Info);
			}
			else
			{
				album.NombreCarpeta = nombreAnterior;
				CustomMessage.Show("Error", "Se ha producido un error al renombrar el álbum.",
				MessageBoxButton.OK, CustomMessageType.Warning);
			}

            // Setting Tag to null and back forces a property change even though the descriptor is
            // the same object, so the tree item picks up the new name.
            _treeViewItem.Tag = null;
			_treeViewItem.Tag = carpetaFichero;
			Cargando.OcultarVentanaCargando();
		}

		private void ButtonRenombrarImagenesClick(object sender, RoutedEventArgs e)
		{
			AjustePanelImagenes.Visibility = Visibility.Collapsed;
			CarpetaAlmacenFicherosDescriptor album = _treeViewItem.Tag as CarpetaAlmacenFicherosDescriptor;
			MostrarPopup("Renombrar álbum", "Renombrar", album.NombreCarpeta, RenombrarAlbum, album);
		}

		/// <summary>
		/// After confirmation, deletes the album and its sub-albums remotely and, on a true reply,
		/// removes the item from whichever holds it, a parent item or the tree itself.
		/// </summary>
		private void ButtonEraseAlbumClick(object sender, RoutedEventArgs e)
		{
			MessageBoxResult confirmacion = CustomMessage.Show("Eliminar albúm", "Eliminará el albúm seleccionado y todos los subálbumes pertenecientes al mismo. (Todas las imagenes y archivos) ¿Desea continuar?", MessageBoxButton.YesNo, CustomMessageType.Alert);
			if (confirmacion == MessageBoxResult.Yes)
			{
				Cargando.MostrarVentanaCargando("Eliminando albúm...");

				var requestDelete = new GestionaRequest(10000);
				var album = _treeViewItem.Tag as CarpetaAlmacenFicherosDescriptor;
				var result = requestDelete.StartSyncRequest("DeleteRecursivelyCarpetaById", new object[] { album.IdCarpetaAlmacenFichero }, typeof(bool));

				// The loading window closes before the result message so it does not stay over the
				// dialog.
				Cargando.OcultarVentanaCargando();

				if (result is bool && Convert.ToBoolean(result))
				{

					CustomMessage.Show("Eliminación realizada con exito", "El álbum " + album.NombreCarpeta + " y todos los subalbunes han sido eliminados con exito.", MessageBoxButton.OK, CustomMessageType.Info);

					var parentItemTree = _treeViewItem.Parent as TreeViewItem;
					var containerItemTree = _treeViewItem.Parent as TreeView;

					if (parentItemTree != null)
					{
						parentItemTree.Items.Remove(_treeViewItem);
					}
					if (containerItemTree != null)
					{
						containerItemTree.Items.Remove(_treeViewItem);
					}
				}
				else
				{
					CustomMessage.Show("Error", "Se ha producido un error al eliminar el álbum.", MessageBoxButton.OK, CustomMessageType.Warning);
				}

				AjustePanelImagenes.Visibility = Visibility.Collapsed;
			}
		}

		private void ButtonCrearSubAlbumClick(object sender, RoutedEventArgs e)
		{
			CarpetaAlmacenFicherosDescriptor album = _treeViewItem.Tag as CarpetaAlmacenFicherosDescriptor;
			MostrarPopup("Crear subálbum", "Crear", "", CrearSubAlbum, album);
		}

		/// <summary>
		/// Creates a sub-album under the clicked album with the popup text as name; the id -1 is
		/// sent for the new folder, and a reply of 0 or less counts as failure.
		/// </summary>
		private void CrearSubAlbum(object currentCarpeta)
		{
			Cargando.MostrarVentanaCargando("Creando nuevo albúm...");
			CarpetaAlmacenFicherosDescriptor carpeta = currentCarpeta as CarpetaAlmacenFicherosDescriptor;
			GestionaRequest gestionaService = new GestionaRequest(5000);

			CarpetaAlmacenFicherosDescriptor carpetaNueva = new CarpetaAlmacenFicherosDescriptor
				{
					EsPublica = true,
					CarpetaType = TipoCarpetaType.Normal,
					IdCarpetaAlmacenFichero = -1,
					IdMembershipCreadorCarpeta = GestionaRequest.GetProfesionalLogadoId,
					IdCarpetaAlmacenFicheroPadre = carpeta.IdCarpetaAlmacenFichero,
					IdPropietarioCarpeta = StudyImages.ParentCase.GestionaIdPaciente,
					NombreCarpeta = PopupRenombrar.TextBox.Text
				};

			var result = gestionaService.StartSyncRequest("SetCarpetaAlmacenFichero", new[] { carpetaNueva }, typeof(int)) as Nullable<int>;

			if (result == null || result.Value <= 0)
			{
				CustomMessage.ShowGestionaError("crear un nuevo albúm", result);
			}
			else
			{
				CustomMessage.Show("Creación de albúm realizada con exito",
				                   "Se ha creado un nuevo subalbum con nombre \"" + carpetaNueva.NombreCarpeta +
				                   "\" dentro del albúm \"" + carpeta.NombreCarpeta + "\"",
								   MessageBoxButton.OK, CustomMessageType.Info);
				// The id returned by the service replaces -1 before the child item is added and
				// its parent expanded.
				carpetaNueva.IdCarpetaAlmacenFichero = result.Value;
				_treeViewItem.Items.Add(new TreeViewItem { Tag = carpetaNueva });
				_treeViewItem.IsExpanded = true;
			}

			AjustePanelImagenes.Visibility = Visibility.Collapsed;
			Cargando.OcultarVentanaCargando();
		}

		/// <summary>
		/// Callback and argument stored by MostrarPopup and run by PopupButtonAceptar_Click, so one
		/// popup serves image rename, album rename and sub-album creation.
		/// </summary>
		Action<object> _lastFunctionAceptar;
		object _lastObjectAceptar;

		/// <summary>
		/// Shows the shared popup with title, button label and initial text; the stored callback
		/// reads the final name from PopupRenombrar.TextBox.
		/// </summary>
		private void MostrarPopup(string tituloPopup, string buttonLabel, string antiguoNombre, Action<object> functionAceptar, object objectToAcept)
		{
			_lastFunctionAceptar = functionAceptar;
			_lastObjectAceptar = objectToAcept;

			PopupRenombrar.Visibility = Visibility.Visible;
			PopupRenombrar.Titulo.Text = tituloPopup;
			PopupRenombrar.ButtonAceptar.Titulo = buttonLabel;
			PopupRenombrar.TextBox.Text = antiguoNombre;
		}

		/// <summary>
		/// Set when an album click opens the album panel, and cleared by the next
		/// UserControlMouseUp.
		/// </summary>
		bool _justRaised;
		/// <summary>
		/// Receives the value returned by the last AcceptChanges call.
		/// </summary>
		bool _lastValue;

		/// <summary>
		/// Preview handler so the click is seen before the tree handles it; clicks on an expander
		/// toggle are left to the tree, while clicks on an item open the album panel for it.
		/// </summary>
		private void AlbumViewer_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			AjustePanelImagenes.Visibility = Visibility.Collapsed;
			AjustePanel.Visibility = Visibility.Collapsed;
			Ocultar_AjustePanelFichas();

			var clickedItem = VisualUpwardSearch<ToggleButton>(e.OriginalSource as DependencyObject) as ToggleButton;
			if (clickedItem == null)
			{
				_treeViewItem = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;

				if (_treeViewItem != null)
				{
					_justRaised = true;
					MostrarAjusteAlbum();
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Walks up the visual tree to the first element whose type is exactly T; subclasses do not
		/// match, and null is returned when none is found.
		/// </summary>
		private static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
		{
			while (source != null && source.GetType() != typeof(T))
			{
				source = VisualTreeHelper.GetParent(source);
			}
			return source;
		}

		private void PopupButtonAceptar_Click(object sender, RoutedEventArgs e)
		{
			// An empty name keeps the popup open and marks the text box with an error.
			if (!string.IsNullOrEmpty(PopupRenombrar.TextBox.Text))
			{
				_lastFunctionAceptar(_lastObjectAceptar);
				PopupRenombrar.Visibility = Visibility.Hidden;
			}
			else
			{
				PopupRenombrar.TextBox.IsErrorVisible = true;
				CustomMessage.Show("Nombre vacio", "Debe completar los campos marcados", MessageBoxButton.OK, CustomMessageType.Exclamation);
			}
		}

		private void PopupButtonCancelar_Click(object sender, RoutedEventArgs e)
		{
			PopupRenombrar.Visibility = Visibility.Hidden;
		}

		private void imagenesViewer_PreviewDrop(object sender, DragEventArgs e)
		{
			// A drop on the image list imports the files currently selected in the browser, as the
			// accept button does.
			CustomNavigationDirectoryAcept(null, null);
		}

		private void CloseVisorImagenes_Click(object sender, RoutedEventArgs e)
		{
			// The viewer's image is detached and its source cleared so the full bitmap is no
			// longer referenced.
			var image = (Image)VisorImagenesScroll.Child;
			VisorImagenesScroll.Child = null;
			image.Source = null;
			BorderVisorImagenesScroll.Visibility = Visibility.Collapsed;
			CloseVisorImagenes.Visibility = Visibility.Collapsed;
		}

		internal void Clean3dDicom()
		{
			var dicomLoader = (Dicom3DLoader)Dicom3dBorder.Child;
			Dicom3dBorder.Child = null;
			dicomLoader.Dispose();
		}

		/// <summary>
		/// After a 3D selection the layout is restored, images are refreshed without the forced
		/// reload, and the template slots are rebuilt.
		/// </summary>
		public void UpaderAfterSelect3dDicom()
		{
			HideAndCelan3dDicom();
			RefreshImagesOnDemand(false);
			CargarCalibratedImages();
		}

		public void HideAndCelan3dDicom()
		{
			RightBorder.Visibility = Visibility.Visible;
			LeftBorder.Visibility = Visibility.Visible;
			gridSplitter.Visibility = Visibility.Visible;
			Dicom3dBorder.Visibility = Visibility.Collapsed;
			Clean3dDicom();
		}

		private void MoverTodasButton_Click(object sender, RoutedEventArgs e)
		{
			// Copies every entry of the image list into the DBO extra row, one
			// CopiarAdditionalDrop per entry.
			foreach (var item in imagenesViewer.Fichas)
			{
				CopiarAdditionalDrop(item);
			}
		}

		#endregion

		/// <summary>
		/// Binds a dragged image to a template slot through SetCalibrateImage and its AssociatedId,
		/// sets the slot's Dpi from the resolution settings and marks it filled; a drop of the same
		/// image or same id does nothing.
		/// </summary>
		private void CopiarDrop(Ficha fichaDrag, Ficha fichaDrop, Dictionary<Ficha, CalibratedImage> fichas)
		{
			if (fichaDrag != null && fichaDrop.ImagenFicha != fichaDrag.ImagenFicha && fichas[fichaDrop].AssociatedId != fichaDrag.AssociatedId)
			{
				fichaDrop.ImagenFicha = fichaDrag.ImagenFicha;
				fichaDrop.IsForUploading = fichaDrag.IsForUploading;

				((GiocondaMainWindow)ParentWindow).IsModifiedCase = true;
				if (fichas[fichaDrop].ImageType.NewImageTypeKind == NewImageTypeKind.MarginalAdditionals)
				{
					// Marginal additional slots lose their previous image settings so they do not
					// carry over to the new image.
					fichas[fichaDrop].ImageSettings.Clear();
				}

				SetCalibrateImage(fichas[fichaDrop], fichaDrag.AssociatedId, fichaDrag.Bytes, AlbumViewer.SelectedItem, 1, 1);
				fichas[fichaDrop].AssociatedId = fichaDrag.AssociatedId;

				fichaDrop.ImagenFicha = fichaDrag.ImagenFicha;
				Log.AddEntry("Arrastrada imagen con Name: " + fichaDrop.NombreFicha + " IsForUploading: " + fichaDrop.IsForUploading, LogType.FullLog, VerboseMode.ApplicationProcess);
				
				double dpi;
				try
				{
					// The resolution setting is keyed by size, height first: a 2400 by 3000 image
					// looks up "D2400x3000", then "D3000x2400" if that gives 0; a value "0,1" is
					// read as 0.1 after the comma swap.
					dpi = Convert.ToDouble(EasyPreferences.Settings.GetNode("DicomResolution").GetAttribute("D" + fichas[fichaDrop].ImageSize.Height + "x" + fichas[fichaDrop].ImageSize.Width)?.Replace(',', '.'), CultureInfo.InvariantCulture);
					if (dpi == 0)
						dpi = Convert.ToDouble(EasyPreferences.Settings.GetNode("DicomResolution").GetAttribute("D" + fichas[fichaDrop].ImageSize.Width + "x" + fichas[fichaDrop].ImageSize.Height)?.Replace(',', '.'), CultureInfo.InvariantCulture);
				}
				catch
				{
					// Any failure to read or parse the setting leaves dpi at 0, so the slot's Dpi
					// is left unchanged.
					dpi = 0;
				}

				if (fichaDrop.IsRequired && dpi != 0)
				{
					fichas[fichaDrop].Dpi = dpi;
					fichas[fichaDrop].RightDpi = dpi;
				}

				// A required slot filled for the first time is added to the study's images right
				// away instead of waiting for AcceptChanges.
				if (fichaDrop.IsRequired && !fichaDrop.Changed)
				{
					StudyImages.Images.Add(_fichas[fichaDrop]);
				}

				fichaDrop.Changed = true;

				Navigator.Initialize();
			}
		}

		/// <summary>
		/// Adds the dragged image to the parent case as a new CalibratedImage with its AssociatedId
		/// and rebuilds the DBO extra row, which then lists it unless the study already uses that
		/// id.
		/// </summary>
		private void CopiarAdditionalDrop(Ficha fichaDrag)
		{
			Ficha fichaDrop = new Ficha();
			fichaDrop.ImagenFicha = fichaDrag.ImagenFicha;
			fichaDrop.IsForUploading = fichaDrag.IsForUploading;

			((GiocondaMainWindow)ParentWindow).IsModifiedCase = true;

			fichaDrop.ImagenFicha = fichaDrag.ImagenFicha;
			Log.AddEntry("Arrastrada imagen con Name: " + fichaDrop.NombreFicha + " IsForUploading: " + fichaDrop.IsForUploading, LogType.FullLog, VerboseMode.ApplicationProcess);

			CalibratedImage photo = new CalibratedImage(null);
			photo.AssociatedId = fichaDrag.AssociatedId;

			StudyImages.ParentCase.AddImage(photo);
			fichaDrop.Changed = true;

			ReloadExtraFichas();
		}

		#region Eventos de Controles

		private void PlantillaViewerDrop(object sender, DragEventArgs e)
		{
			Log.AddEntry("plantillaViewer_Drop clicked MenuSeleccionImagenesEstudio", LogType.FullLog, VerboseMode.ApplicationState);
			// Handled is set before copying so the drop does not also reach the image list's own
			// drop handler.
			e.Handled = true;
			CopiarDrop(imagenesViewer.DragFicha, plantillaViewer.DropFicha, _fichas);
		}

		private void PlantillaViewerExtendedDrop(object sender, DragEventArgs e)
		{
			Log.AddEntry("plantillaViewerExtended_Drop clicked MenuSeleccionImagenesEstudio", LogType.FullLog, VerboseMode.ApplicationState);
			e.Handled = true;
			CopiarDrop(imagenesViewer.DragFicha, plantillaViewerExtended.DropFicha, _extendedFichas);
		}

		private void PlantillaExtraExtendedDrop(object sender, DragEventArgs e)
		{
			Log.AddEntry("PlantillaExtraExtendedDrop clicked MenuSeleccionImagenesEstudio", LogType.FullLog, VerboseMode.ApplicationState);
			e.Handled = true;
			CopiarAdditionalDrop(imagenesViewer.DragFicha);
		}

		#endregion

		/// <summary>
		/// Método que aplica el filtro de tipos de imagen a las fichas del visor.
		/// </summary>
		private void SelectRx()
		{
			FilterImages();
		}

		/// <summary>
		/// Equality by AssociatedId alone, so two distinct CalibratedImage objects with the same id
		/// count as one in Distinct.
		/// </summary>
		class AssociatedIdComparer<T> : IEqualityComparer<T> where T : CalibratedImage
		{
			public Boolean Equals(T x, T y)
			{
				return x.AssociatedId.Equals(y.AssociatedId);
			}

			public Int32 GetHashCode(T obj)
			{
				return obj.AssociatedId.GetHashCode();
			}
		}
	}
}

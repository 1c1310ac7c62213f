/*
 * Builds the collapsible header of the main window from the window's current case: patient and
 * study texts, study and treatment buttons, superposition date buttons and tool buttons whose
 * visibility depends on the studies, license type and assembly title. Clicks are routed to other
 * panels through GiocondaMenu.ShowOtherPanel, or to selection popups whose close handlers switch
 * panel and rebuild the header through the static LastInstance. The constructor needs the panel
 * set before Initialize, because the header reads the static CurrentPanel to dim the button of the
 * view already shown. Expanding and collapsing are animated height changes inside the parent Grid.
 * Unloading disposes the header only once it is no longer under a Window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.LicenseLinkService.ServiceLicenseReference;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using Zenvidor.Panacea.Gioconda.ModulesCommons.Superposicion;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences;





namespace Zenvidor.Panacea.Gioconda.UserControls
{
	/// <summary>
	/// Interaction logic for NavigationHeaderExpander.xaml
	/// </summary>
	public partial class NavigationHeaderExpander : Expander, IDisposable
	{
		// Private Members
		private string _hombre = "Hombre";
		private string _mujer = "Mujer";

		/// <summary>
		/// Cast from the constructor argument; every method reads the case through it.
		/// </summary>
		private GiocondaMainWindow _parentWindow;
		/// <summary>
		/// When true, OnCollapsed keeps the header open and the arrow icons are hidden.
		/// </summary>
		private bool _neverCollapse = false;
		private bool _isBinded;

		/// <summary>
		/// Holds the popup opened by the latest superposition, morphing or comparison click; each
		/// close handler calls HideAndClose on whatever is stored here.
		/// </summary>
		private PopupWindow popupWindowForDialogs;
		private SeleccionSuperposiciones _menuSuperposiciones;
		/// <summary>
		/// Static, so CurrentPanel reports the panel given to the most recently constructed header
		/// for every instance.
		/// </summary>
		private static PanelesVentanas _currentPanel;
		private SeleccionComparativas menuComparativas;
		private SeleccionMorphing menuMorphing;

		/// <summary>
		/// Setting it also hides or shows both arrow icons and switches the cursor between arrow
		/// and hand, so the header only looks clickable when it can fold.
		/// </summary>
		public bool NeverCollapse
		{
			get
			{
				return _neverCollapse;
			}
			set
			{
				_neverCollapse = value;
				if (value == true)
				{
					ImaDesplegarIzquierda.Visibility = Visibility.Collapsed;
					ImaDesplegarDerecha.Visibility = Visibility.Collapsed;
					Cursor = Cursors.Arrow;
				}
				else
				{
					ImaDesplegarIzquierda.Visibility = Visibility.Visible;
					ImaDesplegarDerecha.Visibility = Visibility.Visible;
					Cursor = Cursors.Hand;
				}
			}
		}

		// Static Members
		public static ReloadAllStudiesForPatient ReloadAllStudiesForPatientEvent;

		/// <summary>
		/// Set at the end of the constructor and cleared by Dispose only if it still points at the
		/// disposed instance; the popup close handlers call Initialize through it.
		/// </summary>
		public static NavigationHeaderExpander LastInstance;

		// Constructors
		public NavigationHeaderExpander(Window parentWindow, PanelesVentanas currentPanel)
		{
			
			// Cast before InitializeComponent: a window of another type throws here, while null
			// passes and is rejected by Initialize outside design mode.
			_parentWindow = (GiocondaMainWindow)parentWindow;
			InitializeComponent();
			Cursor = Cursors.Hand;
			Unloaded += NavigationHeaderExpander_Unloaded;
			// Must precede Initialize, since ActualizaHeaderTextoPaciente reads CurrentPanel to
			// choose the dimmed button.
			_currentPanel = currentPanel;
			Initialize();
			LastInstance = this;
			// The animation handlers are hooked last; each of them later detaches and reattaches
			// both handlers around its own IsExpanded changes.
			Collapsed += expander_Collapsed;
			Expanded += expander_Expanded;
		}

		/// <summary>
		/// Unloaded also fires when the header leaves a visual tree only for a while; disposing
		/// only when no Window ancestor remains keeps a header that still belongs to a window wired
		/// up.
		/// </summary>
		private void NavigationHeaderExpander_Unloaded(object sender, RoutedEventArgs e)
		{
			if (!IsLinkedToWindow())
			{
				Dispose();
			}
		}

		/// <summary>
		/// Walks the logical Parent chain upward until it reaches a Window or runs out of parents;
		/// true means some ancestor is a Window.
		/// </summary>
		private bool IsLinkedToWindow()
		{
			FrameworkElement parent = this;
			while (parent != null && (parent is Window == false))
			{
				parent = (FrameworkElement)parent.Parent;
			}

			return (parent != null);
		}

		// Methods
		public void Dispose()
		{
			// Undoes what the constructor and InitializeExpanderCase attached, and clears the
			// two-way bindings so later changes to the study's name, notes or date no longer flow through
			// these editors.
			Collapsed -= expander_Collapsed;
			Expanded -= expander_Expanded;
			Unloaded -= this.NavigationHeaderExpander_Unloaded;
			
			ObservacionesEstudio.TextChanged -= ObservacionesEstudio_TextChanged;
			NombreEstudio.TextChanged -= NombreEstudio_TextChanged;
			FechaEstudio.ChangedDate -= FechaEstudio_ChangedDate;
			BindingOperations.ClearAllBindings(ObservacionesEstudio);
			BindingOperations.ClearAllBindings(FechaEstudio);
			BindingOperations.ClearAllBindings(NombreEstudio);

			// Detaches the static ReportSettingsSelector handler from the selector's
			// change-configuration button.
			ReportsSelector.Cambiar_ConfiguracionButton.Click -= ReportSettingsSelector.Cambiar_ConfiguracionButtonClicked;

			// Clears the static reference only if no newer header has replaced it.
			if (LastInstance == this)
			{
				LastInstance = null;
			}
		}

		/// <summary>
		/// Recomputes the whole header from the case. isTreatment decides TreatmentPanel visibility
		/// and activeButton decides ButtonsStudyPAnel visibility at the very end; both stay false
		/// when there is no case or patient, which collapses both panels.
		/// </summary>
		private void ActualizaHeaderTextoPaciente()
		{
			Boolean isTreatment = false, activeButton = false;

			if ((_parentWindow.Case != null) && (_parentWindow.Case.Patient != null))
			{
				// Shown as last name, a comma, then first name.
				PacienteName.Text = _parentWindow.Case.Patient.PatientLastName + ", " + _parentWindow.Case.Patient.PatientName;

				if (_parentWindow.Case.ActiveStudy != null)
				{
					// Age is taken at the main image date, so it is the patient's age when the
					// main X-ray was taken, not today.
					EdadPaciente.Text = _parentWindow.Case.Patient.Age(_parentWindow.Case.ActiveStudy.MainImageDate);
					StudyName.Text = _parentWindow.Case.ActiveStudy.Name;
					FechaEstudioText.Text = GlobalCommonFunctions.GetFechaChula(_parentWindow.Case.ActiveStudy.Date);
					FechaRXEstudio.Text = GlobalCommonFunctions.GetFechaChula(_parentWindow.Case.ActiveStudy.MainImageDate);

					// Se activan todos los botones menos los de informes, que se están actualizando
					activeButton = true;

					// When the application properties hold a "Clinics" entry, the study name line
					// is replaced by the clinic name and prescriptor key joined by " | ".
					if (Application.Current.Properties.Contains("Clinics"))
					{
						StudyName.Text = _parentWindow.Case.ActiveStudy.ClinicName +
														 " | " +
														 _parentWindow.Case.ActiveStudy.Prescriptor.Clave;
					}

					// Bloqueamos el editor de estudio si no hay un rx principal
					if (_parentWindow.Case.ActiveStudy.MainImage == null)
					{
						// Without a main image both editor and report buttons are disabled, show
						// the " (Sin Rx principal)" subtitle and drop centered layout.
						EditorStudy.IsHitTestVisible = true;
						EditorStudy.IsEnabled = false;
						EditorStudy.Cursor = Cursors.Arrow;
						EditorStudy.SubTitulo = " (Sin Rx principal)";
						EditorStudy.IsCentered = false;

						InformeStudy.IsHitTestVisible = true;
						InformeStudy.IsEnabled = false;
						InformeStudy.Cursor = Cursors.Arrow;
						InformeStudy.SubTitulo = " (Sin Rx principal)";
						InformeStudy.IsCentered = false;
					}
					else
					{
						EditorStudy.IsHitTestVisible = true;
						EditorStudy.IsEnabled = true;
						EditorStudy.Cursor = Cursors.Hand;
						EditorStudy.SubTitulo = "";
						EditorStudy.IsCentered = true;

						// With a main image the editor is available, but the report is enabled
						// only once the cephalometry state reaches Done; any earlier state
						// shows " (Estudio incompleto)".
						if (_parentWindow.Case.ActiveStudy.Cephalometry.StudyState < StudyState.Done)
						{
							InformeStudy.IsHitTestVisible = true;
							InformeStudy.IsEnabled = false;
							InformeStudy.Cursor = Cursors.Arrow;
							InformeStudy.SubTitulo = " (Estudio incompleto)";
							InformeStudy.IsCentered = false;
						}
						else
						{
							InformeStudy.IsHitTestVisible = true;
							InformeStudy.IsEnabled = true;
							InformeStudy.Cursor = Cursors.Hand;
							InformeStudy.SubTitulo = "";
							InformeStudy.IsCentered = true;
						}
					}
					// Holds the button of the panel already on screen; it is disabled and dimmed
					// further down so the current view can't be reopened from the header.
					EvviFen buttonActive = null;
					if (_parentWindow.Case.ActiveStudy.ActualTreatment != null)
					{
						// The bar reads type name, treatment name and prediction date, separated
						// by ": " and " | "; the Duplicate branch below rewrites it with the
						// duplicate wording.
						var treatmentName = _parentWindow.Case.ActiveStudy.ActualTreatment.GetName();
						var treatmentMessage = treatmentName +
                            ": " + 
                            _parentWindow.Case.ActiveStudy.ActualTreatment.Name +
							 " | Fecha de la predicción " +
							 _parentWindow.Case.ActiveStudy.ActualTreatment.Date;
						TreatmentText.Text = treatmentMessage;

						isTreatment = true;
                        // While a treatment is open, study and treatment editor panels map to
                        // EditorTreatment and sketch panels to InformeTreatment, so no study
                        // button is dimmed; other panels dim nothing.
                        switch (CurrentPanel)
                        {
							case PanelesVentanas.StudyEditor:
							case PanelesVentanas.TreatmentEditor:
								buttonActive = EditorTreatment;
                                break;
							case PanelesVentanas.StudySketch:
							case PanelesVentanas.TreatmentSketch:
								buttonActive = InformeTreatment;
                                break;
                        }
						// Prediction treatments get a green bar; Duplicate ones a dark blue bar, a
						// duplicate-date caption and the report button retitled "Evaluar". Any
						// other type keeps the current background.
						if (_parentWindow.Case.ActiveStudy.ActualTreatment.TreatmentType == TreatmentTypeEnum.Crecmiento)
						{
							TreatmentPanel.Background = System.Windows.Media.Brushes.Green;
						}
						if (_parentWindow.Case.ActiveStudy.ActualTreatment.TreatmentType == TreatmentTypeEnum.Retrazado)
						{
							TreatmentPanel.Background = System.Windows.Media.Brushes.DarkBlue;
							treatmentMessage = treatmentName +
								": " +
								_parentWindow.Case.ActiveStudy.ActualTreatment.Name +
								" | Fecha del duplicado " +
								_parentWindow.Case.ActiveStudy.ActualTreatment.Date;
							TreatmentText.Text = treatmentMessage;
							InformeTreatment.Titulo = "Evaluar";
						}
					}
					else
					{
						// Tiene un estudio activo, miramos qué panel estamos mostrando
						switch (CurrentPanel) {
							case PanelesVentanas.Images:
								buttonActive = ImagenesStudy;
                                break;
							case PanelesVentanas.StudyEditor:
                                buttonActive = EditorStudy;
                                break;
							case PanelesVentanas.StudySketch:
                                buttonActive = InformeStudy;
                                break;
						}
					}
					if (buttonActive != null)
					{
						// Disabled and set to half opacity, so the current panel's button reads as
						// the selected one.
						buttonActive.IsEnabled = false;
						buttonActive.Opacity = 0.5;
					}
				}
				else // No tiene estudio activo
				{
					// With no active study there is no image date, so age is computed at the
					// current date.
					EdadPaciente.Text = _parentWindow.Case.Patient.Age(DateTime.Now);
				}
				// Limpia todos los botones del estudio y deja solo los de superposición
				foreach (var evviFen in ButtonsStudySuperposicion.Children.OfType<EvviFen>().ToList())
				{
					if (evviFen != InformeSuperposicion)
					{
						evviFen.Click -= superposicionEditor_Click;
						ButtonsStudySuperposicion.Children.Remove(evviFen);
					}
				}
				// Si tiene superposiciones marcadas lo muestra
				if (_parentWindow.Case.CurrentSuperposiciones != null)
				{
					var cs = _parentWindow.Case.CurrentSuperposiciones;
					activeButton = false;
					ButtonsStudySuperposicion.Visibility = Visibility.Visible;
					// Busca el diccionario serizalizable dentro del superposiciones que contiene los estudios y su color específico.
					var property = cs.GetType().GetProperty("Estudios");
					var colores = property.GetValue(cs, null) as Dictionary<IStudiable, Color?>;
					// Mustra cada uno de ellos los nuevo estudios
					foreach (var estudio in _parentWindow.Case.GetStudiesList().Where(s => colores == null || colores.ContainsKey(s)))
					{
						var lastColor = colores != null ? colores[estudio] : estudio._lastColor;
						var button = new EvviFen
						{
							Tag = estudio,
							Fondo = new SolidColorBrush(lastColor??Colors.White),
							IsCentered = true,
							Titulo = estudio.MainImageDate.ToShortDateString(),
							Margin = new Thickness(0, 5, 10, 5),
							VerticalAlignment = VerticalAlignment.Stretch
						};
						button.Click += superposicionEditor_Click;
						// Inserting at index 0 puts each button before those already added, so for
						// studies A, B, C the bar reads C, B, A, with InformeSuperposicion always
						// last.
						ButtonsStudySuperposicion.Children.Insert(0, button);
					}
				}
				else
				{
					// Los botones de informe de superposiciones están ocultos porque no tenemos 
					// una clase válida para hacer una superposición
					activeButton = true;
					ButtonsStudySuperposicion.Visibility = Visibility.Hidden;
				}

			}

			// Applied outside the patient check, so a missing case or patient still collapses both
			// panels.
			TreatmentPanel.Visibility = isTreatment ? Visibility.Visible : Visibility.Collapsed;
			ButtonsStudyPAnel.Visibility = activeButton ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// Makes the tagged study active and opens the study editor on it; the as-cast yields null
		/// for a tag that is not a Study.
		/// </summary>
		private void superposicionEditor_Click(object sender, RoutedEventArgs e)
		{
			var button = sender as EvviFen;
			var studyTag = button.Tag as Study;
			_parentWindow.Case.ActiveStudy = studyTag;
			GiocondaMenu.ShowOtherPanel(true, PanelesVentanas.MenuCefalometria, studyTag);
		}

		/// <summary>
		/// Reuses the superposition selection flow; SuperposicionesButton_Click reads neither
		/// argument.
		/// </summary>
		private void informeSuperposicionClick(object sender, RoutedEventArgs e)
		{
			SuperposicionesButton_Click(null, null);
		}

		// -------------------------------------------------
		// Expander Header Features
		// -------------------------------------------------
		private void InitializeExpanderCase()
		{
			// Refreshes the header texts, then hands the case to the patient info panel.
			ActualizaHeaderTextoPaciente();
			InformacionPaciente.Initialize( _parentWindow.Case );

			// Name, notes and date editors bind two-way to the active study's dependency
			// properties, so edits are written straight into the study; each change handler then
			// flags the case as modified. Without an active study the editors get no binding.
			if( _parentWindow.Case.ActiveStudy != null )
			{
				// Observaciones
				Binding notesBind = new Binding { Path = new PropertyPath( Study.NotesProperty ), Source = _parentWindow.Case.ActiveStudy, Mode = BindingMode.TwoWay };
				ObservacionesEstudio.SetBinding(TextBoxSampled.TextProperty, notesBind);
				ObservacionesEstudio.TextChanged -= ObservacionesEstudio_TextChanged;
				ObservacionesEstudio.TextChanged += ObservacionesEstudio_TextChanged;

				// Nombre Estudio
				Binding studyNameBing = new Binding { Path = new PropertyPath( Study.NameProperty ), Source = _parentWindow.Case.ActiveStudy, Mode = BindingMode.TwoWay };
				NombreEstudio.SetBinding(TextBoxSampled.TextProperty, studyNameBing);
				NombreEstudio.TextChanged -= NombreEstudio_TextChanged;
				NombreEstudio.TextChanged += NombreEstudio_TextChanged;

				// Fecha Estudio
				Binding studyDateBing = new Binding { Path = new PropertyPath( Study.DateProperty ), Source = _parentWindow.Case.ActiveStudy, Mode = BindingMode.TwoWay };
				FechaEstudio.SetBinding(KayFecha.SelectedDateProperty, studyDateBing);
				// TextDate is filled by hand as day/month/year: 5 March 2021 gives "05/03/2021",
				// with day and month padded to two digits and the year written as is.
				FechaEstudio.TextDate = _parentWindow.Case.ActiveStudy.Date.Day.ToString().PadLeft( 2, '0' ) + "/" +
				                        _parentWindow.Case.ActiveStudy.Date.Month.ToString().PadLeft( 2, '0' ) + "/" +
				                        _parentWindow.Case.ActiveStudy.Date.Year;
				FechaEstudio.ChangedDate -= FechaEstudio_ChangedDate;
				FechaEstudio.ChangedDate += FechaEstudio_ChangedDate;
			}
		}

		/// <summary>
		/// These three handlers only raise IsModifiedCase on the window; the binding has already
		/// stored the value.
		/// </summary>
		private void ObservacionesEstudio_TextChanged(Object sender, EventArgs e)
		{
			_parentWindow.IsModifiedCase = true;
		}

		private void NombreEstudio_TextChanged(object sender, EventArgs e)
		{
			_parentWindow.IsModifiedCase = true;
		}

		private void FechaEstudio_ChangedDate(DateTime dateTime)
		{
			_parentWindow.IsModifiedCase = true;
		}

		/// <summary>
		/// Static; reports the panel from the most recently constructed header.
		/// </summary>
		public static PanelesVentanas CurrentPanel
		{
			get
			{
				return _currentPanel;
			}
		}

		/// <summary>
		/// A double click clears the main window header's _controlExpander flag.
		/// </summary>
		private void UserControl_MouseDoubleClick( object sender, MouseButtonEventArgs e )
		{
			_parentWindow.Header._controlExpander = false;
		}

		/// <summary>
		/// Public so the popup close handlers can rebuild the header after a panel switch. Throws
		/// outside the designer when no window was given; in design mode with a null window it does
		/// nothing. Otherwise it wires the case control, refreshes texts and bindings, and sets
		/// each tool button from the studies in the case, the license type and the assembly title.
		/// </summary>
		public void Initialize()
		{
			if (_parentWindow == null && !DesignerProperties.GetIsInDesignMode(this))
			{
				throw new Exception("Solo puede pasasrse una ventana nula en modo de diseño");
			}

			if( _parentWindow != null )
			{
				// -------------------------------
				// Expander Header
				// -------------------------------
				caseControl.Initialize( _parentWindow, this );
				// The case control receives the window and this header first, then its case.
				caseControl.Case = _parentWindow.Case;

				// InitializeExpanderCase calls this again; the method resets everything it
				// touches, so the second pass yields the same header.
				ActualizaHeaderTextoPaciente();
				InitializeExpanderCase();

				//Menú
				if (_parentWindow.Case.ActiveStudy != null &&
				    _parentWindow.Case.ActiveStudy.ActualTreatment == null)
				{
					// Reselector de estudios
					ReportsSelector.Initialize(_parentWindow.Case);
					// The cephalometry selector is usable only with an active study and no open
					// treatment; otherwise it is collapsed and grayed, and its tooltip asks for
					// the treatment to be closed.
					ReportsSelector.IsEnabled = true;
					ReportsSelector.Background = Brushes.White;
					ReportsSelector.ToolTip = "Selección de cefalometrías";
					ReportsSelector.Opacity = 1;
				}
				else
				{
					ReportsSelector.IsEnabled = false;
					ReportsSelector.Collapse();
					ReportsSelector.Background = Brushes.LightGray;
					ReportsSelector.ToolTip = "Cierra el tratamiento para poder modificar su selección de cefalometrías";
					ReportsSelector.Opacity = 0.5;
				}

                #region Control de botones en base a ventana actual

                // Si tenemos superposición válida o tenemos varios estudios habilitamos el botón de comparativas
                var gotOtherStudiesWithCompatibleClassification = false; //Superposición válida
                // Studies are grouped by projection Guid and any group with two or more members
                // counts as superposable; for projections A, A and B, the group for A sets the
                // flag.
                var otherStudies = _parentWindow.Case.GetStudiesList();
                // Comprobamos si hay alguna clasificación repetida
                if (otherStudies.Any(e => e.Configuration != null && e.Configuration.Projection != null))
                {
					var groupingByClasification = otherStudies.Where(e => e.Configuration != null && e.Configuration.Projection != null).GroupBy(e => e.Configuration.Projection.Guid);
                    foreach (var group in groupingByClasification)
                    {
                        // Si hay más de uno de cada uno significa que tenemos 
                        if (group.Count() > 1)
                        {
                            gotOtherStudiesWithCompatibleClassification = true;
                            break;
                        }
                    }
                }
                // With two or more studies, case evolution is offered, and superpositions too when
                // projections match or any study has treatments; with one study or none,
                // superpositions depend only on the active study having treatments.
                if (otherStudies.Count > 1)
                {
                    ComparativaButton.Visibility = Visibility.Visible;
					EvolucionCaso.Visibility = Visibility.Visible;
                    if (gotOtherStudiesWithCompatibleClassification ||
						otherStudies.Any(e => e.GetTreatmentsList().Count > 0))
                    {
                        SuperposicionesButton.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        SuperposicionesButton.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
					ComparativaButton.Visibility = Visibility.Hidden;
					if (_parentWindow.Case.ActiveStudy != null && _parentWindow.Case.ActiveStudy.GetTreatmentsList().Count > 0)
					{
						SuperposicionesButton.Visibility = Visibility.Visible;
					}
					else
					{
						SuperposicionesButton.Visibility = Visibility.Collapsed;
					}
                    EvolucionCaso.Visibility = Visibility.Collapsed;
                }


				// Read as a nullable from the application properties; a missing entry gives null,
				// which counts below as running without a license.
				LicenseType? licenseType = (LicenseType?)Application.Current.Properties["LicenseType"];
                // Geometrical images
                if (_parentWindow.Case.GetStudiesList().Any() && !(licenseType.HasValue && licenseType.Value == LicenseType.Laboratory))
                {
                    VisorImagenes.Visibility = Visibility.Visible;
					ReportsSelector.IsShowButton = true;
                }
                else
                {
                    VisorImagenes.Visibility = Visibility.Collapsed;
                }

                // Estudio desde prescripción
                if (!(licenseType.HasValue && licenseType.Value == LicenseType.Laboratory))
                {
                    SolcitarEstudio.Visibility = Visibility.Collapsed;
                }
                SolcitarEstudio.Visibility = Visibility.Collapsed;

                // Comparativas de casos
				ComparativaButton.Visibility = Visibility.Collapsed;

				// Recargar estudios para juntar estudios de diferentes ficheros del mismo paciente
				if (ReloadAllStudiesForPatientEvent != null)
				{
					// A registered reload delegate shows the reload button and hides new and
					// import study; without it the reverse applies. Patient editing stays visible
					// in both cases.
					RecargarEstudiosPaciente.Visibility = Visibility.Visible;
					InformacionPaciente.IsEditarPacienteVisible = true;
					ImportarEstudio.Visibility = Visibility.Collapsed;
					NuevoEstudio.Visibility = Visibility.Collapsed;
				}
				else
				{
					RecargarEstudiosPaciente.Visibility = Visibility.Collapsed;
					InformacionPaciente.IsEditarPacienteVisible = true;
					ImportarEstudio.Visibility = Visibility.Visible;
					NuevoEstudio.Visibility = Visibility.Visible;
				}

				// Vista esterero 3D
				this.Morphing.Visibility = Visibility.Collapsed;
				if (SuperposicionesButton.Visibility == Visibility.Visible && D3DX11ImageSource.IsDirectxRightInstalled())
				{
					this.Morphing.Visibility = this.SuperposicionesButton.Visibility;
				}

				// Modo Sin licencia
				var titleAssemblyProgram = Application.ResourceAssembly.GetCustomAttributes(typeof (AssemblyTitleAttribute), false);
				var nameAssemblyProgram = ((AssemblyTitleAttribute) titleAssemblyProgram[0]).Title;

				// With no license type and a title lacking "DBO", tools, study buttons and the
				// report selector are hidden, keeping their layout space; a title lacking "DBO"
				// also hides the image viewer whatever the license.
				if (licenseType == null && !nameAssemblyProgram.Contains("DBO"))
				{
					WrapPanelBotonesLateral.Visibility = Visibility.Hidden;
					NuevoEstudio.Visibility = Visibility.Hidden;
					ImportarEstudio.Visibility = Visibility.Hidden;
					SolcitarEstudio.Visibility = Visibility.Hidden;
					ReportsSelector.Visibility = Visibility.Hidden;
				}
				if (!nameAssemblyProgram.Contains("DBO"))
				{
					VisorImagenes.Visibility = Visibility.Hidden;
				}
                #endregion
            }
		}

		/// <summary>
		/// Opens a SuperposicionControl over every study of the case in a new popup owned by the
		/// main window; no close handler is attached here.
		/// </summary>
		private void EvolucionCaso_Click(object sender, RoutedEventArgs e)
        {
			var popup = new PopupWindow();

			var caso = _parentWindow.Case;
			var estudios = caso.GetStudiesList();

			var superposicion = new SuperposicionControl(_parentWindow, popup, estudios);
			popup.ShowPopup(superposicion, _parentWindow);
        }

    /// <summary>
    /// Resets the static print flag, then lists the case's IStudiables in a selection menu; the
    /// choice comes back through ClosePopupSuperposiciones.
    /// </summary>
    private void SuperposicionesButton_Click(object sender, RoutedEventArgs e)
		{

			// Evita que se considere a las dos cefalometrías superpuestas como primarias.
			Models.OrthodonticModel.NewPrintableSketchEntity.IsPrintDistintivePoint = false;

			popupWindowForDialogs = new PopupWindow();
			var menu = new SeleccionSuperposiciones();

			var superposiciones = _parentWindow.Case.GetIStudiables();

			menu.Initialize(superposiciones);
			menu.ClosePopupSuperposiciones += menuSuperposiciones_ClosePopupSuperposiciones;
			popupWindowForDialogs.ShowPopup(menu, _parentWindow);
		}

		/// <summary>
		/// Same flow as superpositions, but the chosen item opens the morphing sketch panel; the
		/// menu is kept in menuMorphing so its close handler can unhook itself.
		/// </summary>
		private void Morphing_Click(object sender, RoutedEventArgs e)
		{

			// Evita que se considere a las dos cefalometrías superpuestas como primarias.
			Models.OrthodonticModel.NewPrintableSketchEntity.IsPrintDistintivePoint = false;

			popupWindowForDialogs = new PopupWindow();
			menuMorphing = new SeleccionMorphing();

			var superposiciones = _parentWindow.Case.GetIStudiables();

			menuMorphing.Initialize(superposiciones);
			menuMorphing.ClosePopupMorphing += menuMorphing_ClosePopupMorphing;
			popupWindowForDialogs.ShowPopup(menuMorphing, _parentWindow);
		}

		/// <summary>
		/// The comparison menu receives the whole case rather than its IStudiables.
		/// </summary>
		private void ComparativaButton_Click(object sender, RoutedEventArgs e)
		{
			popupWindowForDialogs = new PopupWindow();
			menuComparativas = new SeleccionComparativas();
			menuComparativas.Initialize(_parentWindow.Case);
			menuComparativas.ClosePopupComparativa += menuComparativas_ClosePopupComparativa;
			popupWindowForDialogs.ShowPopup(menuComparativas, _parentWindow);
		}

		/// <summary>
		/// Close handlers share one pattern: unhook, and on a non-null choice show the target panel
		/// with it, clear the window's active study and rebuild the latest header. The popup closes
		/// either way, including on cancel with null.
		/// </summary>
		private void menuComparativas_ClosePopupComparativa(object custom)
		{
			menuComparativas.ClosePopupComparativa -= menuComparativas_ClosePopupComparativa;
			if (custom != null)
			{
				_parentWindow.ShowPanel(PanelesVentanas.MenuComparacionEstudios, custom);
				_parentWindow.ActiveStudy = null;
				LastInstance.Initialize();
			}
			popupWindowForDialogs.HideAndClose();
		}

		/// <summary>
		/// Unlike the others, the choice is always stored as the case's CurrentSuperposiciones,
		/// null on cancel, and ActualizaHeaderTextoPaciente uses it to decide whether to show the
		/// date buttons.
		/// </summary>
		private void menuSuperposiciones_ClosePopupSuperposiciones(object custom)
		{
			CleanSuperposicionesPopup();
			_parentWindow.Case.CurrentSuperposiciones = custom;
			if (custom != null)
			{
				_parentWindow.ShowPanel(PanelesVentanas.MenuImpresionSuperposicion, custom);
				_parentWindow.ActiveStudy = null;
				LastInstance.Initialize();
			}
			popupWindowForDialogs.HideAndClose();
		}


		private void menuMorphing_ClosePopupMorphing(object custom)
		{
			menuMorphing.ClosePopupMorphing -= menuMorphing_ClosePopupMorphing;
			if (custom != null)
			{
				_parentWindow.ShowPanel(PanelesVentanas.MenuMorphing, custom);
				_parentWindow.ActiveStudy = null;
				LastInstance.Initialize();
			}
			popupWindowForDialogs.HideAndClose();
		}

		/// <summary>
		/// Unhooks and forgets the stored superposition menu when one is held.
		/// </summary>
		private void CleanSuperposicionesPopup()
		{
			if (_menuSuperposiciones != null)
			{
				_menuSuperposiciones.ClosePopupSuperposiciones -= menuSuperposiciones_ClosePopupSuperposiciones;
				_menuSuperposiciones = null;
			}
		}

		private void VisorImagenes_Click(object sender, RoutedEventArgs e)
		{
			EdVisorImagenes.ShowVisorImagenes(_parentWindow.Case);
		}

		/// <summary>
		/// Passes the patient's clinic id and the ids of the studies already loaded to the static
		/// delegate, then adds each study of the returned case to the current one. A null result
		/// adds nothing but still navigates.
		/// </summary>
		private void RecargarEstudiosPaciente_Click(object sender, RoutedEventArgs e)
		{
			if (ReloadAllStudiesForPatientEvent != null)
			{
				var caso = _parentWindow.Case;

				var idsStudies = new List<int>();
				foreach (var estudio in caso.GetStudiesList())
				{
					idsStudies.Add(estudio.IdPatient_ExplorationClinic);
				}

				var result = ReloadAllStudiesForPatientEvent(caso.Patient.IdPatientClinic, idsStudies.ToArray());
				if (result != null)
				{
					foreach (var estudio in result.GetStudiesList())
					{
						caso.AddStudy(estudio);
						// Por defecto el estudios que se añade se encuentra en estado 
						// de importación
						estudio.OnlyForImport_SetParentCase(caso);
					}
				}
				// Se le quita el estudio actual para obligar a entrar en gpPatientInfo
				caso.ActiveStudy = null;
				// Clearing the active study before and after reassigning the case leaves none
				// selected for the patient info panel opened next.
				_parentWindow.Case = caso;
				_parentWindow.Case.ActiveStudy = null;
				GiocondaMenu.ShowOtherPanel(false, PanelesVentanas.MenuDatosPaciente, _parentWindow.Case);
			}
		}

		/// <summary>
		/// Plays a 500 ms animation of this control's Height from the parent's current height down
		/// to 40, and only when it completes lets IsExpanded become false. Until then IsExpanded is
		/// forced back to true so the content stays visible while shrinking. Parent is expected to
		/// be a Grid, as the Debug.Assert states.
		/// </summary>
		private void expander_Collapsed(object sender, RoutedEventArgs e)
		{
			Duration duration = new Duration(TimeSpan.FromMilliseconds(500));

			DoubleAnimation buttonsTilesDAnim = new DoubleAnimation();
			buttonsTilesDAnim.Duration = duration;
			Storyboard buttonsTilesSB = new Storyboard();
			buttonsTilesSB.Duration = duration;

			buttonsTilesSB.Children.Add(buttonsTilesDAnim);
			Storyboard.SetTarget(buttonsTilesDAnim, this);

			Storyboard.SetTargetProperty(buttonsTilesDAnim, new PropertyPath(Control.HeightProperty));

			buttonsTilesDAnim.To = 40;
			buttonsTilesDAnim.From = ((FrameworkElement)Parent).ActualHeight;

			VerticalAlignment = VerticalAlignment.Top;

			// Back to spanning one row of the parent grid, and the grid's first child is shown
			// again.
			Grid.SetRowSpan(this, 1);
			var grid = Parent as Grid;
			Debug.Assert(grid != null, "grid != null");
			grid.Children[0].Visibility = Visibility.Visible;

			buttonsTilesSB.Completed += sb_CompletedCollapsed;
			buttonsTilesSB.Begin();
			e.Handled = true;

			// Detaching both handlers around the assignment stops the change from re-entering
			// expander_Expanded.
			Expanded -= expander_Expanded;
			Collapsed -= expander_Collapsed;
			IsExpanded = true;

			Expanded += expander_Expanded;
			Collapsed += expander_Collapsed;
		}

		/// <summary>
		/// Runs when the shrink ends: commits IsExpanded false with the handlers detached, then
		/// shows the expand icon on both sides.
		/// </summary>
		private void sb_CompletedCollapsed(object sender, EventArgs e)
		{
			Expanded -= expander_Expanded;
			Collapsed -= expander_Collapsed;
			IsExpanded = false;
			Expanded += expander_Expanded;
			Collapsed += expander_Collapsed;

			ImaDesplegarIzquierda.Source = new BitmapImage(new Uri(@"pack://application:,,,/Gioconda;component/img/icodesplegar.png", UriKind.RelativeOrAbsolute));
			ImaDesplegarDerecha.Source = new BitmapImage(new Uri(@"pack://application:,,,/Gioconda;component/img/icodesplegar.png", UriKind.RelativeOrAbsolute));
		}

		/// <summary>
		/// Animates Height from 40 up to the parent's actual height. A parent with zero height
		/// skips the animation and applies the final state at once.
		/// </summary>
		private void expander_Expanded(object sender, RoutedEventArgs e)
		{
			Duration duration = new Duration(TimeSpan.FromMilliseconds(500));

			DoubleAnimation buttonsTilesDAnim = new DoubleAnimation();
			buttonsTilesDAnim.Duration = duration;
			var buttonsTilesSB = new Storyboard();
			buttonsTilesSB.Duration = duration;

			buttonsTilesSB.Children.Add(buttonsTilesDAnim);
			Storyboard.SetTarget(buttonsTilesDAnim, this);

			Storyboard.SetTargetProperty(buttonsTilesDAnim, new PropertyPath(Control.HeightProperty));

			buttonsTilesDAnim.From = 40;
			buttonsTilesDAnim.To = ((FrameworkElement)Parent).ActualHeight;

			if (buttonsTilesDAnim.To != 0)
			{
				VerticalAlignment = VerticalAlignment.Top;
				buttonsTilesSB.Completed += sb_CompletedExpanded;
				buttonsTilesSB.Begin();
				e.Handled = true;
			}
			else
			{
				sb_CompletedExpanded(null, null);
			}
		}

		/// <summary>
		/// Final expanded state: spans both rows of the parent grid, paints itself and its content
		/// white, switches to the fold icon and collapses the parent grid's first child.
		/// </summary>
		private void sb_CompletedExpanded(object sender, EventArgs e)
		{
			Expanded -= expander_Expanded;
			Collapsed -= expander_Collapsed;
			IsExpanded = true;
			Expanded += expander_Expanded;
			Collapsed += expander_Collapsed;

			Grid.SetRowSpan(this, 2);
			Background = Brushes.White;
			((Grid)Content).Background = Brushes.White;
			ImaDesplegarIzquierda.Source = new BitmapImage(new Uri(@"pack://application:,,,/Gioconda;component/img/icoplegar.png", UriKind.RelativeOrAbsolute));
			ImaDesplegarDerecha.Source = new BitmapImage(new Uri(@"pack://application:,,,/Gioconda;component/img/icoplegar.png", UriKind.RelativeOrAbsolute));

			((Grid)Parent).Children[0].Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// One handler for all study and treatment buttons, dispatched by the clicked button's
		/// x:Name; renaming a button in XAML without updating the switch makes the default branch
		/// throw. Any click first clears the superposition selection.
		/// </summary>
		private void EvviFen_Click(object sender, RoutedEventArgs e)
		{
			// Muestra el context del menú lateral del header de navegación
			var sourcaButton = sender as EvviFen;
			var sourcaName = sourcaButton.Name;

			_parentWindow.Case.CurrentSuperposiciones = null;

			// With no active study, the first study of the case becomes active.
			if (_parentWindow.Case.ActiveStudy == null)
            {
                _parentWindow.Case.ActiveStudy = _parentWindow.Case.GetStudiesList().FirstOrDefault();
            }

			PanelesVentanas panel;
			object custom;
			// Study buttons also close the open treatment, and CerrarTreatment opens the study
			// editor; treatment buttons pass the treatment itself as the panel argument.
			switch (sourcaName)
			{
				case "ImagenesStudy":
					_parentWindow.Case.ActiveStudy.ActualTreatment = null;
					panel = PanelesVentanas.MenuSeleccionImagenesEstudio;
					custom = _parentWindow.Case;
					break;
				case "EditorStudy":
				case "CerrarTreatment":
					_parentWindow.Case.ActiveStudy.ActualTreatment = null;
					panel = PanelesVentanas.MenuCefalometria;
					custom = _parentWindow.Case.ActiveStudy;
					break;
				case "InformeStudy":
					_parentWindow.Case.ActiveStudy.ActualTreatment = null;
					panel = PanelesVentanas.MenuImpresion;
					custom = _parentWindow.Case.ActiveStudy;
					break;
				case "EditorTreatment":
					panel = PanelesVentanas.MenuCefalometria;
					custom = _parentWindow.Case.ActiveStudy.ActualTreatment;
					break;
				case "InformeTreatment":
					panel = PanelesVentanas.MenuImpresion;
					custom = _parentWindow.Case.ActiveStudy.ActualTreatment;
					break;
				default:
					throw new Exception("Nombre no encontrado en los botones de NavigationHeaderExpander: \"" + sourcaName + "\"");
			}
			GiocondaMenu.ShowOtherPanel(true, panel, custom);
		}

		/// <summary>
		/// With NeverCollapse set, the base call is skipped and IsExpanded is forced back to true.
		/// </summary>
		protected override void OnCollapsed()
		{
			if (!NeverCollapse)
			{
				base.OnCollapsed();
			}
			else
			{
				IsExpanded = true;
			}
		}

		/// <summary>
		/// Creates an empty study for the case, adds it and makes it active, then opens
		/// the configuration selection for it.
		/// </summary>
		private void NuevoEstudio_Click(object sender, RoutedEventArgs e)
		{
			var study = new Study(null, _parentWindow.Case);
			_parentWindow.Case.AddStudy(study);
			_parentWindow.Case.ActiveStudy = study;
			GiocondaMenu.ShowOtherPanel(true, PanelesVentanas.MenuSeleccionConfiguraciones, PanelesVentanas.PatientInfo);
		}

		/// <summary>
		/// Marks a press on the button bars as handled so it stops bubbling to the header.
		/// </summary>
		private void StackPanel_MouseDown(Object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;
		}

		/// <summary>
		/// Opens the study import panel for the current case.
		/// </summary>
		private void ImportarEstudio_Click(object sender, RoutedEventArgs e)
		{
			GiocondaMenu.ShowOtherPanel(true, PanelesVentanas.MenuImportarCasos, _parentWindow.Case);
		}

		/// <summary>
		/// Opens the study request form (SolicitudEstudioBuscar).
		/// </summary>
		private void SolcitarEstudio_Click(object sender, RoutedEventArgs e)
		{
            GiocondaMenu.ShowOtherPanel(true, PanelesVentanas.SolicitudEstudioBuscar, _parentWindow.Case);
		}
	}
}

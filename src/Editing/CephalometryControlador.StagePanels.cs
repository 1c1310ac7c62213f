/*
 * Drives the cephalometric editing workflow through a series of stage panels. It builds the panels
 * once, maps each stage value to its panel and wires their buttons to handlers here. ChangeState
 * records each interaction state on a stack and sets mouse capture and image freezing to match it.
 * From the final stage, handlers create a VTO, STO, growth prediction or centric relation study:
 * each checks that the required points exist, disposes this controller and installs a new
 * controller on the same study window. Dispose removes the handlers wired in
 * InitalizeStagesDictionary, so the two must be kept in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Zenvidor.Panacea.Gioconda.Editing.AuxClasses;
using Zenvidor.Panacea.Gioconda.Editing.Controladores;
using Zenvidor.Panacea.Gioconda.Editing.Controladores.ControladorCefalometry;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Reports;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    /// <summary>
    /// Manage cephalomery studiable interactions with user.
    /// </summary>
    public partial class CephalometryControlador : BaseControlador
    {
        /// <summary>
        /// Tears down this controller so that canvas, entity and stage-button events no longer
        /// reach it; the derived-study handlers call it before installing a replacement controller
        /// that receives the same NavigationControl.
        /// </summary>
        public override void Dispose()
        {
            // Stores the current default buttons from the last CustomizeBotonera instance into
            // settings before teardown.
            Settings.BotoneraSettings.DefaultButtons = CustomizeBotonera.LastInstance.BotonesIniciales;
            HideVV();
            Diapocanvas.MouseLeftButtonDown -= DiapocanvasMouseLeftButtonDown;
            Diapocanvas.MouseLeftButtonUp -= Diapocanvas_MouseLeftButtonUp;
            Diapocanvas.MouseMove -= Diapocanvas_MouseMove;
            // Every structure entity had Moved, Selected and anchor-point handlers plus a Zoom
            // binding; all four handlers and the binding are removed here.
            foreach (var entity in Cephalometry.GetStructureEntities())
            {
                entity.Moved -= EntityMoved;
                entity.Selected -= EntitySelected;
                entity.AddedAnchorPoint -= TempContour_AddedAnchorPoint;
                entity.RemovedAnchorPoint -= TempContourRemovedAnchorPoint;
                BindingOperations.ClearBinding(entity, Entity.ZoomProperty);
            }

            // Points added by the user carry only Moved and Selected handlers and the Zoom
            // binding, so no anchor events are removed for them.
            foreach (var point in Cephalometry.AddedDistinctivePoints)
            {
                point.Moved -= EntityMoved;
                point.Selected -= EntitySelected;
                BindingOperations.ClearBinding(point, Entity.ZoomProperty);
            }

            NavigationControl.ClickOnImagen -= ClickNavigation;

            // Empties the point and report lists built for the required-element checks.
            _distinctivePointsRelated.DistinctivePointsRelated.Clear();
            _distinctivePointsRelated.Reports.Clear();

            // The stage accessors index StagesControls directly and throw KeyNotFoundException if
            // a stage is missing, so this block runs only after the dictionary has been built.
            if (StagesControls.Any())
            {
                _4estructurasNoPresentes.listBoxStructures.SelectionChanged -=ListBoxStructuresSelectionChanged;
                _4estructurasNoPresentes.listBoxStructures.Items.Clear();
                _5IntroduccionPuntos.botonValidar.Click-= botonValidar_Click;
                _5IntroduccionPuntos.botonContinuar.Click-= botonContinuar_Click;
                _5IntroduccionPuntos.botonPausa.Click-= botonPausa_Click;
                _5IntroduccionPuntos.botonRecomenzar.Click-= BotonRecomenzarClick;
                _6FinEstudio.botonDelEstructuraLibre.Click-= botonDelEL_PreviewMouseLeftButtonUp;
                _6FinEstudio.botonEstructuraLibre.Click-= botonEL_PreviewMouseLeftButtonUp;
                _6FinEstudio.NewVto.Click-= NewVto_Click;
                _6FinEstudio.NewSto.Click-= NewSto_Click;
                _6FinEstudio.NewCrecimiento.Click-= NewCrecimiento_Click;
                _6FinEstudio.NewCentricRelation.Click-= NewCentricRelation_Click;
                _1ConfigurarRx.Dispose();
                _2AjusteFoto.Dispose();
                _3EstablecerVV.Dispose();
                _6FinEstudio.Dispose();
                
            }
            // _parentWindow is set to null here, which is why the derived-study handlers copy it
            // into a local before calling Dispose; base.Dispose runs last, after all unhooking
            // that still uses this controller's members.
            _parentWindow = null;

            base.Dispose();
        }

        /// <summary>
        /// Fills the description snapshot for the selected element. A NewDistinctivePoint takes
        /// precedence, and a StructureDraw is unwrapped to its NewStructure. Any other element
        /// leaves the snapshot unchanged.
        /// </summary>
        private void UpdateDescripcionSonido(GiocondaElement entity, Boolean playSound)
        {
            var container = entity as NewDistinctivePoint;
            var container2 = entity as StructureDraw;
            var structure = (container2 != null) ? container2.NewStructure : entity as NewStructure;

            if (container != null)
            {
                _editorSnapShot.DescriptionSnapShot.Descripcion = container.Description;
                _editorSnapShot.DescriptionSnapShot.Imagen = Studiable.MainImage.GetOriginalBitmap();
                _editorSnapShot.DescriptionSnapShot.SamplePointPosition = container.SamplePosition;
                // With playSound false, SoundToPlay becomes null while IsPlaySound is still set to
                // true; with true, the point's abbreviation is used as the sound to play.
                _editorSnapShot.DescriptionSnapShot.SoundToPlay = playSound ? container.Abbreviation : null;
                _editorSnapShot.DescriptionSnapShot.IsPlaySound = true;
            }
            else if (structure != null)
            {
                // Clears the image so a picture left from a previously selected point is not shown
                // beside a structure description; the sound fields keep their earlier values.
                _editorSnapShot.DescriptionSnapShot.Imagen = null;
                _editorSnapShot.DescriptionSnapShot.Descripcion = structure.Description;
            }
        }

        /// <summary>
        /// Every call pushes the requested state, so the stack keeps the full history.
        /// UnFreezeImage runs first so that only the drawing states below leave the navigation
        /// image frozen.
        /// </summary>
        private void ChangeState(States state)
        {
             _statesStack.Push(state);
            NavigationControl.UnFreezeImage();
            switch (state)
            {
                // States that wait for a click release any mouse capture and clear the selection.
                case States.InsertPoint:
                    ActualizaLabels();
                    Mouse.Capture(null);
                    SelectEntity(null, true);
                    break;

                case States.DibujarPerfil:
                    ActualizaLabels();
                    Mouse.Capture(null);
                    SelectEntity(null, true);                    
                    break;

                // Capturing the mouse to Diapocanvas keeps MouseMove and button-up events arriving
                // while the stroke leaves the canvas, and the frozen image stays still during the
                // stroke.
                case States.DibujandoPerfil:
                    Mouse.Capture(Diapocanvas);
                    NavigationControl.FreezeImage();
                    SelectEntity(null, true);
                    break;

                // Waiting to draw a free structure freezes the image but does not capture the
                // mouse yet; capture begins only in DibujandoEstructuraLibre.
                case States.DibujarEstructuraLibre:
                    Mouse.Capture(null);
                    NavigationControl.FreezeImage();
                    SelectEntity(null, true);
                    ActualizaLabels();
                    break;

                case States.DibujandoEstructuraLibre:
                    Mouse.Capture(Diapocanvas);
                    NavigationControl.FreezeImage();
                    SelectEntity(null, true);
                    // The toggle that started free-structure drawing is reset once drawing is
                    // under way.
                    _6FinEstudio.botonEstructuraLibre.IsChecked = false;
                    break;

                // Moving keeps the current selection, unlike the other states, which pass null to
                // SelectEntity.
                case States.Moving:
                    Mouse.Capture(null);
                    ActualizaLabels();
                    break;

                case States.InsertPointCalculated:
                    Mouse.Capture(null);
                    ActualizaLabels();
                    _editorSnapShot.DescriptionSnapShot.IsPlaySound = false; //evitamos que suene el punto cuando acaba de calcular
                    break;

                // Any other value falls back to Moving through a recursive call, so two entries
                // are pushed: the unknown state and then Moving.
                default:
                    ChangeState(States.Moving);
                    break;
            }
        }


        /// <summary>
        /// Locking the editor also switches to the Paused stage, which maps to the points panel.
        /// </summary>
        public override void Lock()
        {
            base.Lock();
            ChangeStage(Stages.Paused);
        }

        #region private Properties

        /// <summary>
        /// Each accessor casts its dictionary entry to the panel type; several stages share one
        /// panel, so _5IntroduccionPuntos returns the same instance for every contour and point
        /// stage.
        /// </summary>
        private _1ConfigurarRx _1ConfigurarRx
        {
            get { return ((_1ConfigurarRx)StagesControls[Stages.ConfigRx]); }
        }

        private _3EstablecerVV _3EstablecerVV
        {
            get { return ((_3EstablecerVV)StagesControls[Stages.StablishVV]); }
        }

        private _2AjusteFoto _2AjusteFoto
        {
            get { return ((_2AjusteFoto)StagesControls[Stages.PhotoAdjust]); }
        }

        private _4EstructurasNoPresentes _4estructurasNoPresentes
        {
            get { return ((_4EstructurasNoPresentes)StagesControls[Stages.DiscardNonPresentStructures]); }
        }

        private _5IntroduccionPuntos _5IntroduccionPuntos
        {
            get { return ((_5IntroduccionPuntos)StagesControls[Stages.InsertContours]); }
        }

        private _6FinEstudio _6FinEstudio
        {
            get { return ((_6FinEstudio)StagesControls[Stages.Ended]); }
        }
        #endregion

        /// <summary>
        /// Builds the six panels and maps the eleven stage values onto them. InsertContours,
        /// ModifyContours, the three point-insertion stages and Paused all share s5InsertContours,
        /// so moving among those stages keeps the same panel and the same button wiring.
        /// </summary>
        protected override Dictionary<Enum, UserControl> InitalizeStagesDictionary()
        {
            var s1ConfigRx = new _1ConfigurarRx(EstudioWindow, this);
            var s2PhotoAdjust = new _2AjusteFoto(EstudioWindow, this);
            var s3StablishVV = new _3EstablecerVV(EstudioWindow, this);
            var s4DiscardNonPresentStrucutures = new _4EstructurasNoPresentes();
            var s5InsertContours = new _5IntroduccionPuntos();
            // A null LicenseType application property means no license type was recorded, which
            // feeds the free-mode test below.
            var applicationPropertues = Application.Current.Properties["LicenseType"];

            // The product name comes from the AssemblyTitleAttribute of the resource assembly;
            // attribute[0] requires that attribute to be present.
            Object[] attribute = Application.ResourceAssembly.GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), false);
            string productName = ((System.Reflection.AssemblyTitleAttribute)attribute[0]).Title;
            _isDBO = productName.Contains("DBO");

            // Free mode needs both a missing license type and a title without the marker. For
            // example, with a null property and a title lacking the marker the result is true; a
            // title containing the marker gives false whatever the property holds, so the two
            // blocks below never both run.
            Boolean isFreeApp = (applicationPropertues == null && !productName.Contains("DBO"));
            // Moves the validate button out of its panel to the front of the main button bar.
            if (productName.Contains("DBO")) // cuando es DBO
            {
                ((System.Windows.Controls.Panel)s5InsertContours.botonValidar.Parent).Children.Remove(s5InsertContours.botonValidar);
                _estudioWindow.BotoneraPrincipal.Children.Insert(0, s5InsertContours.botonValidar);
            }
            // Moves Pause and then Continue to the main bar; each Insert at index 0 goes before
            // the previous one, so the bar begins with Continue, then Pause.
            if (isFreeApp) // cuando es juego de pruebas
            {
                ((System.Windows.Controls.Panel)s5InsertContours.botonValidar.Parent).Children.Remove(s5InsertContours.botonPausa);
                _estudioWindow.BotoneraPrincipal.Children.Insert(0, s5InsertContours.botonPausa);
                ((System.Windows.Controls.Panel)s5InsertContours.botonValidar.Parent).Children.Remove(s5InsertContours.botonContinuar);
                _estudioWindow.BotoneraPrincipal.Children.Insert(0, s5InsertContours.botonContinuar);
            }
            var s6FinEstudio = new _6FinEstudio(EstudioWindow, this);
            var dictionary = new Dictionary<Enum, UserControl>
                                 {
                                     {Stages.ConfigRx, s1ConfigRx},
                                     {Stages.PhotoAdjust, s2PhotoAdjust},
                                     {Stages.StablishVV, s3StablishVV},
                                     {Stages.DiscardNonPresentStructures, s4DiscardNonPresentStrucutures},
                                     {Stages.InsertContours, s5InsertContours},
                                     {Stages.ModifyContours, s5InsertContours},
                                     {Stages.InsertNotCalculatedPoints,s5InsertContours},
                                     {Stages.InsertCalculatePoints,s5InsertContours},
                                     {Stages.InsertErrorCalculatePoints,s5InsertContours},
                                     {Stages.Ended, s6FinEstudio},
                                     {Stages.Paused, s5InsertContours}
                                 };

            // These subscriptions are the ones Dispose removes; a handler added here must also be
            // removed there.
            s5InsertContours.botonValidar.Click += botonValidar_Click;
            s5InsertContours.botonContinuar.Click += botonContinuar_Click;
            s5InsertContours.botonPausa.Click += botonPausa_Click;
            s5InsertContours.botonRecomenzar.Click += BotonRecomenzarClick;
            s6FinEstudio.botonDelEstructuraLibre.Click += botonDelEL_PreviewMouseLeftButtonUp;
            s6FinEstudio.botonEstructuraLibre.Click += botonEL_PreviewMouseLeftButtonUp;
            // The button that deletes a free structure starts disabled.
            EstudioWindow.EnableButton(s6FinEstudio.botonDelEstructuraLibre, false);
            s6FinEstudio.NewVto.Click += NewVto_Click;
            s6FinEstudio.NewSto.Click += NewSto_Click;
            s6FinEstudio.NewCrecimiento.Click += NewCrecimiento_Click;
            s6FinEstudio.NewCentricRelation.Click += NewCentricRelation_Click;

            return dictionary;
        }

        /// <summary>
        /// Works in two phases. The first time, while the VTO report is not yet in the lists, it
        /// adds the report's requirements, fills calculable points, and sends the user back to
        /// contour entry if anything the VTO needs is absent or pending. On a later click the
        /// report is already present, so it goes straight to the final check and creation.
        /// </summary>
        void NewVto_Click(object sender, RoutedEventArgs e)
        {
            if (!ListStructuresRelated.Reports.Contains(ReportVTO.Instance))
            {
                ListStructuresRelated.AddReport(ReportVTO.Instance);
                _distinctivePointsRelated.AddReport(ReportVTO.Instance, ListStructuresRelated);

                // Runs after the report's points are added, so newly required calculable points
                // are filled before the pending checks below.
                AutoCalculatePoints();

                // Selected items in the absent-structures list are the structures marked as not
                // present; the intersection finds those that the VTO report depends on.
                var intersection = ReportVTO.Instance.GetDependants<NewStructure>().Intersect(_4estructurasNoPresentes.listBoxStructures.SelectedItems.OfType<NewStructure>());

                if (intersection.Any())
                {
                    // The handler is detached so that each removal does not trigger
                    // ListBoxStructuresSelectionChanged; visibility is updated once, and then the
                    // handler is attached again.
                    _4estructurasNoPresentes.listBoxStructures.SelectionChanged -= ListBoxStructuresSelectionChanged;

                    foreach (var s in intersection)
                    {
                        _4estructurasNoPresentes.listBoxStructures.SelectedItems.Remove(s);
                    }


                    UpdateVisibleStructures(_4estructurasNoPresentes.listBoxStructures);
                    _4estructurasNoPresentes.listBoxStructures.SelectionChanged += ListBoxStructuresSelectionChanged;
                    _isAddingPointsForVTO = true;
                    CustomMessage.Show("Complete para el VTO", "Debe introducir la posición que ocuparían las estructuras ausentes realizar el VTO", MessageBoxButton.OK, CustomMessageType.Warning);
                    GotoContours();
                    return;
                }

                // Covers the remaining cases: structures not yet drawn, and points not yet
                // inserted, whether calculated or not.
                if (ListStructuresRelated.UnInsertedStructuresRelated.Any() || _distinctivePointsRelated.NotInsertedNotCalculatedPointsRelated.Any() ||
                    _distinctivePointsRelated.NotInsertedCalculatedPointsRelated.Any())
                {
                    _isAddingPointsForVTO = true;
                    CustomMessage.Show("Complete para el VTO", "Hay elementos pendientes de introducir para poder realizar el VTO", MessageBoxButton.OK, CustomMessageType.Warning);
                    GotoContours();
                    return;
                }
            }

            // Any point that cannot be calculated and is still missing blocks creation, even when
            // the report was already present.
            if (ListDistinctivePointsRelated.NotInsertedNotCalculatedPointsRelated.Count > 0)
            {
                CustomMessage.Show(
                  "Debe completar la cefalometría",
                  "Antes de poder crear un VTO es necesario completar la cefalometría, inserte todos los puntos necesarios",
                  MessageBoxButton.OK, CustomMessageType.Warning);
            }
            else
            {
                SelectEntity(null, true);
                Cargando.MostrarVentanaCargando("Creando nuevo VTO...");
                // The order matters: the case is marked modified, the window references are copied
                // into locals, and this controller is disposed, which nulls _parentWindow. Only
                // then is the treatment attached and made current, and the VTO controller
                // installed.
                var newTreatment = new Treatment(Study, "Nuevo_VTO", TreatmentTypeEnum.VTO);
                _parentWindow.IsModifiedCase = true;
                _estudioWindow.ActualStudiable = newTreatment;
                GiocondaMainWindow mainWindow = _parentWindow;
                EdEstudio estudioWindow = _estudioWindow;
                estudioWindow.ActualControlador.Dispose();
                estudioWindow.ActualStudy.AddTreatment(newTreatment);
                estudioWindow.ActualStudy.ActualTreatment = newTreatment;
                // The new controller receives the same navigation control, button states and
                // Deshacer, so these carry over to the treatment.
                estudioWindow.ActualControlador = new VTOControlador(NavigationControl, newTreatment, estudioWindow, _editorSnapShot.ButtonStates, Deshacer, mainWindow);
                estudioWindow.Navigator.Initialize();
                Cargando.OcultarVentanaCargando();
            }
        }

        /// <summary>
        /// Unlike VTO, no report is added here; only missing points that cannot be calculated are
        /// checked, and then the same switch sequence follows with an STOControlador.
        /// </summary>
        void NewSto_Click(object sender, RoutedEventArgs e)
        {
            if (ListDistinctivePointsRelated.NotInsertedNotCalculatedPointsRelated.Count > 0)
            {
                CustomMessage.Show(
                 "Debe completar la cefalometría",
                 "Antes de poder crear un STO es necesario completar la cefalometría, inserte todos los puntos necesarios",
                 MessageBoxButton.OK, CustomMessageType.Warning);
            }
            else
            {
                SelectEntity(null, true);
                Cargando.MostrarVentanaCargando("Creando nuevo STO...");
                var newTreatment = new Treatment(Study, "Nuevo_STO", TreatmentTypeEnum.STO);
                _parentWindow.IsModifiedCase = true;
                _estudioWindow.ActualStudiable = newTreatment;
                var mainWindow = _parentWindow;
                var estudioWindow = _estudioWindow;
                estudioWindow.ActualControlador.Dispose();
                estudioWindow.ActualStudy.AddTreatment(newTreatment);
                estudioWindow.ActualStudy.ActualTreatment = newTreatment;
                estudioWindow.ActualControlador = new STOControlador(NavigationControl, newTreatment, estudioWindow, _editorSnapShot.ButtonStates, Deshacer, mainWindow);
                // The loading window is hidden before the navigator is initialized, the reverse of
                // the VTO order.
                Cargando.OcultarVentanaCargando();
                estudioWindow.Navigator.Initialize();
            }
        }


        /// <summary>
        /// Same gate and switch as STO, but Dispose is called on this instance directly; mainWindow
        /// is copied first because Dispose nulls _parentWindow.
        /// </summary>
        private void NewCrecimiento_Click(object sender, RoutedEventArgs e)
        {
            if (ListDistinctivePointsRelated.NotInsertedNotCalculatedPointsRelated.Count > 0)
            {
                CustomMessage.Show("Debe completar la cefalometría", "Antes de poder crear una predicción de crecimiento es necesario completar la cefalometría, inserte todos los puntos necesarios",
                  MessageBoxButton.OK, CustomMessageType.Warning);
            }
            else
            {
                SelectEntity(null, true);
                Cargando.MostrarVentanaCargando("Creando nuevo predicción de crecimiento...");
                var growthPred = new Treatment(Study, "Crecimiento", TreatmentTypeEnum.Crecmiento);
                _parentWindow.IsModifiedCase = true;
                _estudioWindow.ActualStudiable = growthPred;
                var mainWindow = _parentWindow;
                Dispose();
                _estudioWindow.ActualStudy.AddTreatment(growthPred);
                _estudioWindow.ActualStudy.ActualTreatment = growthPred;
                _estudioWindow.ActualControlador = new CrecimientoControlador(NavigationControl, growthPred, _estudioWindow, _editorSnapShot.ButtonStates, Deshacer, mainWindow);
                _estudioWindow.Navigator.Initialize();
                Cargando.OcultarVentanaCargando();
            }
        }

        /// <summary>
        /// Uses the VTO report's requirements and the same return-to-contours flow as NewVto_Click,
        /// but sets its own flag. When everything is complete, it opens the distance popup instead
        /// of creating the study; creation continues in AcceptCentricRelationPopup.
        /// </summary>
        void NewCentricRelation_Click(object sender, RoutedEventArgs e)
        {
            if (!ListStructuresRelated.Reports.Contains(ReportVTO.Instance))
            {
                ListStructuresRelated.AddReport(ReportVTO.Instance);
                _distinctivePointsRelated.AddReport(ReportVTO.Instance, ListStructuresRelated);

                AutoCalculatePoints();

                var intersection = ReportVTO.Instance.GetDependants<NewStructure>().Intersect(_4estructurasNoPresentes.listBoxStructures.SelectedItems.OfType<NewStructure>());

                if (intersection.Any())
                {
                    _4estructurasNoPresentes.listBoxStructures.SelectionChanged -= ListBoxStructuresSelectionChanged;

                    foreach (var s in intersection)
                    {
                        _4estructurasNoPresentes.listBoxStructures.SelectedItems.Remove(s);
                    }


                    UpdateVisibleStructures(_4estructurasNoPresentes.listBoxStructures);
                    _4estructurasNoPresentes.listBoxStructures.SelectionChanged += ListBoxStructuresSelectionChanged;
                    _isAddingPointsForCentricRelation = true;
                    CustomMessage.Show(
                      "Complete para el paso a relación céntrica",
                      "Debe introducir la posición que ocuparían las estructuras ausentes para poder crear el estudio en relación céntrica.",
                      MessageBoxButton.OK, CustomMessageType.Warning);
                    GotoContours();
                    return;
                }

                if (ListStructuresRelated.UnInsertedStructuresRelated.Any() || _distinctivePointsRelated.NotInsertedNotCalculatedPointsRelated.Any() ||
                    _distinctivePointsRelated.NotInsertedCalculatedPointsRelated.Any())
                {
                    _isAddingPointsForCentricRelation = true;
                    CustomMessage.Show(
                      "Complete para el paso a relación céntrica",
                      "Hay elementos pendientes de introducir para poder crear el estudio en relación céntrica.",
                      MessageBoxButton.OK, CustomMessageType.Warning);
                    GotoContours();
                    return;
                }
            }

            if (ListDistinctivePointsRelated.NotInsertedNotCalculatedPointsRelated.Count > 0)
            {
                CustomMessage.Show(
                  "Debe completar la cefalometría",
                  "Antes de poder crear crear el estudio en relación céntrica es necesario completar la cefalometría, inserte todos los puntos necesarios",
                  MessageBoxButton.OK, CustomMessageType.Warning);
            }
            else
            {
                ShowCentricRelationPopup();
            }
        }

        /// <summary>
        /// Only shows the popup; its X and Y values are read when the user accepts.
        /// </summary>
        private void ShowCentricRelationPopup()
        {
            _estudioWindow.CentricRelationDistances.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Accepts X and Y only when both lie in the inclusive range from -10 to 10. For example,
        /// x=10 and y=-3 pass, while x=10.5 shows a message, and the popup is left as it was so the
        /// values can be corrected.
        /// </summary>
        public void AcceptCentricRelationPopup()
        {
            var x = _estudioWindow.CentricRelationDistances.X;
            var y = _estudioWindow.CentricRelationDistances.Y;

            if (x < -10 || x > 10 || y < -10 || y > 10)
            {
                CustomMessage.Show("Valores no válidos", "Por favor inroduzca valores entre 10 y -10",
                                   MessageBoxButton.OK);
            }
            else
            {
                // The values are already copied into x and y, so restarting the popup does not
                // change what is passed on.
                _estudioWindow.CentricRelationDistances.Restart();
                CreateCentricRelationStudy(x, y);
            }
        }

        /// <summary>
        /// Removes the VTO report that NewCentricRelation_Click added, then has
        /// DerivatedStudiesFactory build a study from the current one with the x and y distances.
        /// The new study is added to the case and made active, and a new CephalometryControlador is
        /// installed for it.
        /// </summary>
        private void CreateCentricRelationStudy(Double x, Double y)
        {
            Cargando.MostrarVentanaCargando("Creando nuevo Estudio en relación céntrica...");
            _parentWindow.IsModifiedCase = true;
            ListStructuresRelated.RemoveReport(ReportVTO.Instance);
            SelectEntity(null, true);
            var factory = new Controladores.ControladorCefalometry.DerivatedStudiesFactory(_estudioWindow.ActualStudy, NavigationControl);
            var newStudy = factory.BuildCentricRelationStudy(x, y);
            _parentWindow.Case.AddStudy(newStudy);
            _parentWindow.Case.ActiveStudy = newStudy;
            // Copied before Dispose because Dispose sets _parentWindow to null.
            var mainWindow = _parentWindow;
            _estudioWindow.ActualControlador.Dispose();
            _estudioWindow.ActualStudiable = newStudy;
            _estudioWindow.ActualControlador = new CephalometryControlador(NavigationControl, newStudy, _estudioWindow, _editorSnapShot.ButtonStates, Deshacer, mainWindow, false);
            _estudioWindow.Navigator.Initialize();
            // Unlike the treatment switches, this path also reinitializes the study window after
            // the navigator.
            _estudioWindow.Initialize();
            Cargando.OcultarVentanaCargando();
        }
        /// <summary>
        /// The restart button only delegates to Recomenzar.
        /// </summary>
        private void BotonRecomenzarClick(object sender, RoutedEventArgs e)
        {
            Recomenzar();
        }

    }
}

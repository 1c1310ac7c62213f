/*
 * Drives a cephalometric tracing editor through its stages and builds curve control points for
 * manually traced structures. ChangeStage is the hub: it resets the toolbar, applies per-stage
 * button and state changes, and may call itself to skip or return to a stage. Stages that need no
 * user input are chained straight through. Entering the calculated-points stage runs
 * AutoCalculatePoints, which keeps resolving dependent points through TryCalculatePoint until no
 * pass adds any more. Each resolved point is marked by a staggered shrinking-ellipse pulse from
 * AutoPointAnimation. CalculateAnchorAndShiftPoints turns an ordered point list plus stored
 * per-point deviations into anchor and handle points, using CalculateShifterDeviation for each
 * handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Zenvidor.Panacea.Gioconda.Editing.AuxClasses;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.UserControls;
using Point = System.Windows.Point;
using PointCollection = Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.PointCollection;
using System.Windows.Shapes;
using Color = System.Windows.Media.Color;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    /// <summary>
    /// Controlador destinado a la obtención de datos (de densidad, de puntos, dibujo libre y perfiles) referentes a la estructura cefalométrica total de la radiografía seleccionada
    /// </summary>
    public partial class CephalometryControlador : BaseControlador
    {
        /// <summary>
        /// Realiza los cambios en la interfaz pertinentes al estado actual
        /// </summary>
        /// <param name="genericStage"></param>
        protected override void ChangeStage(Enum genericStage)
        {
            //Cast the genericstage
            var stage = (Stages) genericStage;

            // The label text is refreshed before anything else, so every stage, Paused included,
            // shows the wording TextoFase gives for it.
            _5IntroduccionPuntos.Tag = "5. Introducir dibujos" + TextoFase(stage);

            // Paused skips the base stage handling; the pause branch below only adjusts buttons
            // and keeps the stage that was active before the pause in _previousStage.
            if (stage != Stages.Paused)
            {
                base.ChangeStage(genericStage);
            }

            // Reads _previousStage before it is refreshed just below. When the stage recorded
            // earlier was InsertErrorCalculatePoints, the missing-points message in that case is
            // not shown again.
            var recordPreviousStage = true;

            if (_previousStage == Stages.InsertErrorCalculatePoints)
            {
                recordPreviousStage = false;
            }

            // _previousStage takes the outgoing stage only when it differs, so re-entering the
            // same stage keeps the older value. The Paused branch relies on this to know what it
            // paused.
            if (_previousStage != _actualStage)
            {
                _previousStage = _actualStage;
            }

            //Actualiza el valor de la etapa actual
            _actualStage = stage;

            //Apaga todos los botones
            foreach (ButtonId botonid in Enum.GetValues(typeof(ButtonId)))
            {
                // Only buttons that are currently visible are disabled; hidden ones keep their
                // enabled state. The switch below then re-enables per stage.
                if (IsVisible(botonid)) EnableButton(botonid, false);
            }

            string versionAplicacion;

            ShowButton(ButtonId.Ortopedia, false);

            ShowButton(ButtonId.Dientes, false);

            //Esconde los botones anterior, siguiente y siguienteEnd
            ShowButton(ButtonId.SiguienteEnd, false);
            ShowButton(ButtonId.Siguiente, false);
            ShowButton(ButtonId.Anterior, false);
            ShowButton(ButtonId.Encajar, true);
            ShowButton(ButtonId.VerCefalometriaOriginal, false);
            ShowButton(ButtonId.VerCefalometriaCrecimiento, false);
            ShowButton(ButtonId.VerCefalometriaOriginalPreRelacionCentrica, false);

            //Habilita el botón de historial
            EnableButton(ButtonId.VerImagen, true);

            //Habilita el botón de anterior y los de ver
            EnableButton(ButtonId.Anterior, true);
            EnableButton(ButtonId.VerTrazados, true);
            EnableButton(ButtonId.VerPuntos, true);
            EnableButton(ButtonId.VerAbreviatura, true);
            EnableButton(ButtonId.VerHalo, true);
            EnableButton(ButtonId.VerTooltip, true);
            EnableButton(ButtonId.VerTodo, true);

            //Habilita los botones invertir, negativo y brillo
            EnableButton(ButtonId.Invertir, true);
            EnableButton(ButtonId.Negativo, true);
            EnableButton(ButtonId.BrilloContraste, true);

            EnableButton(ButtonId.VerVV, false);

            // Default layout of the stage-5 panel: only Pause is visible. Individual stages below
            // swap in Validate, Continue or Restart.
            _5IntroduccionPuntos.botonPausa.Visibility = Visibility.Visible;
            _5IntroduccionPuntos.botonContinuar.Visibility = Visibility.Hidden;
            _5IntroduccionPuntos.botonValidar.Visibility = Visibility.Hidden;
            _5IntroduccionPuntos.botonRecomenzar.Visibility = Visibility.Hidden;

            HideVV();

            // Auxiliary reference lines from the previous stage are disposed before any
            // stage-specific drawing starts.
            ClearReferenceLinesForContourPoints();

            // Several cases call ChangeStage recursively. The nested call runs the whole method
            // for the new stage, then control returns here and the outer case finishes. This
            // includes a second pass of the label and visibility refresh at the end, now with
            // _actualStage set by the nested call.
            switch (stage)
            {
                case Stages.ConfigRx:
                case Stages.PhotoAdjust:
                case Stages.StablishVV:
                case Stages.DiscardNonPresentStructures:
                    // The setup stages only need forward navigation, so both Next buttons are
                    // shown and enabled.
                    ShowButton(ButtonId.Siguiente, true);
                    ShowButton(ButtonId.SiguienteEnd, true);
                    EnableButton(ButtonId.Siguiente, true);
                    EnableButton(ButtonId.SiguienteEnd, true);
                    break;
                case Stages.InsertContours:
                    // While manual contours remain, outline drawing is forced: structures and
                    // guidelines are cleared, and the profile lock is pressed but disabled so it
                    // cannot be released.
                    if (PendingContours())
                    {
                        RemoveStructuresAndGuidelines();
                        EnableButton(ButtonId.BloquearPerfiles, false);
                        PressButton(ButtonId.BloquearPerfiles, true);
                        ChangeState(States.DibujarPerfil);
                    }
                    else
                    {
                        // Nothing left to draw: the stage moves two values ahead in Stages order.
                        ChangeStage(stage + 2);
                    }
                    
                    if (_isDBO)
                    {
                        ShowVV();
                    }
                    break;
                
                case Stages.ModifyContours:
                    // Contour editing is offered only when TipoInsercion is 0. Any other value
                    // moves one value ahead in Stages order.
                    if (Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences.Settings.ContourSettings.TipoInsercion == 0)
                    {
                            RemoveStructuresAndGuidelines();
                        // Points are hidden and profiles unlocked so contours can be dragged in
                        // Moving state. Validate replaces Pause as the way out.
                        PressButton(ButtonId.VerPuntos, false);
                        EnableButton(ButtonId.BloquearPerfiles, true);
                        _5IntroduccionPuntos.botonValidar.Visibility = Visibility.Visible;
                        _5IntroduccionPuntos.botonPausa.Visibility = Visibility.Hidden;
                        PressButton(ButtonId.BloquearPerfiles, false);
                        ChangeState(States.Moving);
                        //Si solo hizo el trazado automático cambia el estado del estudio
                        if (Cephalometry.StudyState < Models.OrthodonticModel.StudyState.Contours)
                            Cephalometry.StudyState = Models.OrthodonticModel.StudyState.Contours;
                    }
                    else
                    {
                        ChangeStage(stage + 1);
                    }
                    break;

                // Points, profiles and structures are all locked so clicks only place new points.
                // The points lock is disabled so it stays on.
                case Stages.InsertNotCalculatedPoints:
                    EnableButton(ButtonId.BloquearPuntos, false);
                    PressButton(ButtonId.VerPuntos, true);
                    PressButton(ButtonId.BloquearPuntos, true);
                    PressButton(ButtonId.BloquearPerfiles, true);
                    PressButton(ButtonId.BloquearEstructuras, true);
                    _5IntroduccionPuntos.botonValidar.Visibility = Visibility.Hidden;
                    ChangeState(States.InsertPoint);
                    // InsertPoints only advances to the next stage when the list is empty.
                    // Otherwise the editor waits in InsertPoint state for the user to place the
                    // remaining points.
                    this.InsertPoints(_distinctivePointsRelated.NotInsertedNotCalculatedPointsRelated);

                    //En caso de estar trazando la radiografía cambia el estado del estudio a Contours
                    if (Cephalometry.StudyState < Models.OrthodonticModel.StudyState.Contours)
                        Cephalometry.StudyState = Models.OrthodonticModel.StudyState.Contours;
                    break;

                case Stages.InsertCalculatePoints:
                    // Structures are built first so that point calculations depending on them can
                    // resolve.
                    CreateStructures();
                    ChangeState(States.InsertPointCalculated);
                    // If any manual, non-calculated point is still missing, the editor returns one
                    // stage to collect it. Otherwise every resolvable point is computed and the
                    // stage advances.
                    if (_distinctivePointsRelated.NotInsertedNotCalculatedPointsRelated.Any())
                    {
                        ChangeStage(stage - 1);
                    }
                    else
                    {
                        this.AutoCalculatePoints();
                        ChangeStage(stage + 1);
                    }
                    //En caso de estar trazando la radiografía cambia el estado del estudio a Contours
                    if (Cephalometry.StudyState < Models.OrthodonticModel.StudyState.Contours)
                        Cephalometry.StudyState = Models.OrthodonticModel.StudyState.Contours;
                    break;

                // Collects calculated points that AutoCalculatePoints could not place, so the user
                // must insert them by hand.
                case Stages.InsertErrorCalculatePoints:

                    EnableButton(ButtonId.BloquearPuntos, true);
                    PressButton(ButtonId.BloquearPuntos, true);
                    PressButton(ButtonId.BloquearPerfiles, true);
                    ChangeState(States.InsertPoint);

                    //Si es la primera vez que le muestra el mensaje le muestra el mensaje
                    if (_distinctivePointsRelated.NotInsertedCalculatedPointsRelated.Count > 0 & recordPreviousStage)
                    {
                        var mensaje = "No se pudieron calcular el/los siguientes punto(s):\n";
                        foreach (var pr in _distinctivePointsRelated.NotInsertedCalculatedPointsRelated)
                        {
                            mensaje += pr.DistinctivePoint.Name + "\n";
                        }
                        CustomMessage.Show("Debe insertar los siguientes puntos calculados", mensaje);
                    }

                    // With no missing calculated points, this advances straight to the next stage.
                    this.InsertPoints(_distinctivePointsRelated.NotInsertedCalculatedPointsRelated);
                    //En caso de estar trazando la radiografía cambia el estado del estudio a Contours
                    if (Cephalometry.StudyState < Models.OrthodonticModel.StudyState.Contours)
                        Cephalometry.StudyState = Models.OrthodonticModel.StudyState.Contours;
                    break;

                case Stages.Ended:
                    // When points were being added for a VTO or centric relation, those handlers
                    // take over. The return skips the study-finishing work and the refresh at the
                    // end of this method.
                    if (_isAddingPointsForVTO)
                    {
                        NewVto_Click(null, null);
                        return;
                    }
                    if (_isAddingPointsForCentricRelation)
                    {
                        NewCentricRelation_Click(null, null);
                        return;
                    }
                    // Dependent points and drawings are recalculated before structures are rebuilt
                    // below, so the finished study is drawn from current data.
                    Cephalometry.CalculatePointDependants();
                    Cephalometry.CalculateDrawDependants();
                    _5IntroduccionPuntos.botonValidar.Visibility = Visibility.Hidden;
                    _5IntroduccionPuntos.botonContinuar.Visibility = Visibility.Hidden;
                    _5IntroduccionPuntos.botonPausa.Visibility = Visibility.Hidden;
                    _5IntroduccionPuntos.botonRecomenzar.Visibility = Visibility.Visible;
                    EnableButton(ButtonId.BloquearPerfiles, true);
                    EnableButton(ButtonId.BloquearPuntos, true);
                    EnableButton(ButtonId.BloquearEstructuras, true);
                    EnableButton(ButtonId.BloquearTodo, true);
                    EnableButton(ButtonId.Encajar, true);
                    EnableButton(ButtonId.CerrarCurvas, true);
                    EstudioWindow.EnableButton(_6FinEstudio.botonEstructuraLibre, true);
                    // Everything is unlocked and curves left open so the finished tracing can be
                    // edited freely in Moving state.
                    PressButton(ButtonId.CerrarCurvas, false);
                    PressButton(ButtonId.BloquearPuntos, false);
                    PressButton(ButtonId.BloquearPerfiles, false);
                    PressButton(ButtonId.BloquearTodo, false);
                    PressButton(ButtonId.BloquearEstructuras, false);
                    EnableButton(ButtonId.VerVV, true);
                    PressButton(ButtonId.VerVV, false);
                    CreateStructures();
                    ChangeState(States.Moving);

                    //Si estaba en estado Contours lo pone en estado Done
                    if (Cephalometry.StudyState < Models.OrthodonticModel.StudyState.Done)
                        Cephalometry.StudyState = Models.OrthodonticModel.StudyState.Done;

                    if (!_isDBO)
                    {
                        // For a completed study, the image view is toggled on and its click
                        // handler run, then both buttons are released. The second analysis entry
                        // is then selected.
                        if (_isCompletedStudy)
                        {
                            PressButton(ButtonId.VerImagen, true);
                            ButtonClick(ButtonId.VerImagen);
                            PressButton(ButtonId.VerPuntos, false);
                            PressButton(ButtonId.VerImagen, false);
                            _6FinEstudio.listBoxAnalysis.SelectedIndex = 1;
                        }
                    }
                    else
                    {
                        ShowVV();
                    }
                    break;

                // Buttons are restored according to the stage that was active when Pause was
                // requested, since _previousStage now holds it.
                case Stages.Paused:
                {
                    switch (_previousStage)
                    {
                        case Stages.InsertNotCalculatedPoints:
                        case Stages.InsertErrorCalculatePoints:
                            EnableButton(ButtonId.BloquearPuntos, true);
                            PressButton(ButtonId.BloquearPuntos, false);
                            PressButton(ButtonId.BloquearPerfiles, false);
                            break;

                        case Stages.InsertContours:
                            EnableButton(ButtonId.BloquearPerfiles, true);
                            PressButton(ButtonId.BloquearPerfiles, false);
                            break;

                        default:
                            EstudioWindow.EnableButton(_6FinEstudio.botonEstructuraLibre, true);
                            break;
                    }
                    // An empty sound name clears any pending snapshot sound while paused.
                    _editorSnapShot.DescriptionSnapShot.SoundToPlay = "";
                    EnableButton(ButtonId.BloquearTodo, false);
                    // Continue replaces Pause so the user can resume. BloquearTodo is disabled
                    // during the pause.
                    _5IntroduccionPuntos.botonContinuar.Visibility = Visibility.Visible;
                    _5IntroduccionPuntos.botonPausa.Visibility = Visibility.Hidden;
                    ChangeState(States.Moving);
                    break;
                }
            }
            
            // Reads the application-wide LicenseType property and the assembly title. The title
            // comes from the first AssemblyTitleAttribute of the resource assembly.
            var data = Application.Current.Properties["LicenseType"];
            var aParams = Application.ResourceAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            versionAplicacion = ((AssemblyTitleAttribute)aParams[0]).Title;

            //Coloca el estado de bloqueo de todo
            if (data == null & !versionAplicacion.Contains("DBO") && !IsRetrazado == true) PressButton(ButtonId.BloquearTodo, true);

            // The label, visibility and fixability refresh runs after every stage change, so it
            // reflects the buttons set above.
            ActualizaLabels();
            ChangeVisibility();
            ChangeFixibility();
            // The navigation header is re-initialized when an instance exists, so its content
            // follows the new stage.
            if (NavigationHeaderExpander.LastInstance != null) NavigationHeaderExpander.LastInstance.Initialize();

            if (data == null & !versionAplicacion.Contains("DBO") && !IsRetrazado == true)
            {
                (EstudioWindow.BotoneraHacer.Parent as GroupBox).Visibility = Visibility.Hidden;
                _editorSnapShot.IsShowBlockUnblock = false;
                _editorSnapShot.IsShowEncajar = false;

            }

        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this is true in two cases. First, TipoInsercion is
        /// 0 and any manual structure is not inserted. Second, TipoInsercion is 1 and some
        /// non-inserted manual structure has no entry in ManualStructurePoints.List. Other
        /// TipoInsercion values give false.
        /// </summary>
        private bool PendingContours()
        {
            return ListStructuresRelated.ManualNotInsertedStructuresRelated.Any() &&
                Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences.Settings.ContourSettings.TipoInsercion == 0 ||
                (ListStructuresRelated.ManualNotInsertedStructuresRelated.Any(e => !ManualStructurePoints.List.ContainsKey(e.Structure.Guid.ToString())) &&
                Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences.Settings.ContourSettings.TipoInsercion == 1);
        }

        /// <summary>
        /// Each auxiliary line is disposed before the list is emptied, so none outlives the stage
        /// that created it.
        /// </summary>
        private void ClearReferenceLinesForContourPoints()
        {
            foreach (var line in _auxLinesForPoint)
                line.Dispose();
            _auxLinesForPoint.Clear();
        }

        /// <summary>
        /// Calcula y devuelve el vector horizontal que apunta a la derecha respecto del plano de la pantalla
        /// </summary>
        /// <returns></returns>
        private Vector CalculateHorizontalVector()
        {
            // Fixed screen axis (1,0). It does not depend on the image or the zoom.
            return new Vector(1, 0);
        }

        /// <summary>
        /// Calcula y devuelve el vector vertical que apunta hacia abajo respecto del plano de la pantalla
        /// </summary>
        /// <returns></returns>
        private Vector CalculateVerticalVector()
        {
            // Fixed screen axis (0,1): y grows downward in WPF screen coordinates.
            return new Vector(0, 1);
        }

        /// <summary>
        /// Calcula los puntos calculados de forma automática
        /// </summary>
        private void AutoCalculatePoints()
        {
            //Instancia un contador para conocer la cantidad de puntos que ha calculado en cada iteración
            var cantidadPuntosNuevosCalculados = int.MaxValue;
            // The outer loop stops when a full pass leaves the not-inserted calculated count
            // unchanged. Starting the counter at int.MaxValue forces at least one pass.
            var cantidadPuntosCalculados = _distinctivePointsRelated.NotInsertedCalculatedPointsRelated.Count;

            while (cantidadPuntosNuevosCalculados != cantidadPuntosCalculados) //Repite el ciclo hasta que ya no haya puntos por calcular
            {
                cantidadPuntosNuevosCalculados = cantidadPuntosCalculados;
                // Animation start times restart at 0 on each outer pass. Within a pass, each
                // success pushes the next pulse 400 ms later: three points found in one pass pulse
                // at 0, 400 and 800 ms.
                double tiempoActualComienzo = 0;

                //Crea una lista de los puntos que insertó para colocar todos al final
                var insertedPoints = new List<DistinctivePointEntity>();

                //Crea un contador para conocer la cantidad de puntos insertados, e itera mientras se insertan nuevos puntos
                var insertedPointsCount = -1;

                // Points are retried while the previous sweep added new entities, because one
                // newly placed point can make another calculable. A sweep that adds nothing ends
                // this loop.
                while (insertedPointsCount != insertedPoints.Count)
                {
                    insertedPointsCount = insertedPoints.Count;
                    foreach (var distinctivePointRelated in _distinctivePointsRelated.NotInsertedCalculatedPointsRelated)
                    {
                        double siguienteTiempoComienzo;
                        if (TryCalculatePoint(distinctivePointRelated, tiempoActualComienzo, out siguienteTiempoComienzo))
                        {
                            tiempoActualComienzo = siguienteTiempoComienzo;
                            distinctivePointRelated.IsInserted = true;

                            //Actualiza el estado interno del punto
                            distinctivePointRelated.IsInserted = true;

                            //Introduce el punto
                            CreateDistictivePoint(distinctivePointRelated, false);
                            // The entity's position is set to its calculated value.
                            // GetCalculatedPosition returned non-null for it in TryCalculatePoint.
                            distinctivePointRelated.DistinctivePointEntity.Position = distinctivePointRelated.DistinctivePointEntity.GetCalculatedPosition().Value;
                            // The Contains check keeps a point from being added twice. Only
                            // genuinely new additions count toward continuing the inner loop.
                            if (!Cephalometry.AddedDistinctivePoints.Contains(distinctivePointRelated.DistinctivePointEntity))
                            {
                                Cephalometry.AddDistinctivePointEntity(distinctivePointRelated.DistinctivePointEntity, true);
                                insertedPoints.Add(distinctivePointRelated.DistinctivePointEntity);
                            }
                        }
                    }
                }

                cantidadPuntosCalculados = _distinctivePointsRelated.NotInsertedCalculatedPointsRelated.Count;
            }
            //Calcula los puntos/dibujos dependientes
            Cephalometry.CalculatePointDependants();
        }

        /// <summary>
        /// Elimina los puntos calculados
        /// </summary>
        private void RemoveCalculatePoints()
        {
            // Each inserted calculated point is marked not inserted, unless IsInserted is null,
            // and removed from the cephalometry. Dependants are then refreshed once.
            foreach(var pr in _distinctivePointsRelated.InsertedCalculatedPointsRelated)
            {
                if (pr.IsInserted != null) pr.IsInserted = false;
                Cephalometry.RemoveDistinctivePointEntity(pr.DistinctivePointEntity,false);
            }
            //Calcula los puntos/dibujos dependientes
            Cephalometry.CalculatePointDependants();
        }

        /// <summary>
        /// Función que toma la referencia a un punto calculado y le calcula la posición en caso de poder. Devuelve un booleano de si pudo calcularse o no
        /// </summary>
        /// <param name="distinctivePointRelated"></param>
        /// <param name="tiempoActualComienzo"></param>
        /// <param name="siguienteTiempoComienzo"></param>
        /// <returns></returns>
        private bool TryCalculatePoint(DistinctivePointRelated distinctivePointRelated, double tiempoActualComienzo, out double siguienteTiempoComienzo)
        {
            // Defaults to 0 so the out value is set on every path, including when _isDBO skips the
            // animation.
            siguienteTiempoComienzo = 0;

            //Crea una instancia del punto del que calcular la posición
            var auxDistinctivePointForSolveDependencies = new DistinctivePointEntity(new Canvas(), distinctivePointRelated.DistinctivePoint, Cephalometry);
            var calculatedPosition = auxDistinctivePointForSolveDependencies.GetCalculatedPosition();
            auxDistinctivePointForSolveDependencies.Dispose();
            if (!_isDBO)
            {
                if (calculatedPosition != null)
                {
                    // The pulse is drawn in canvas coordinates, so the position is multiplied by
                    // the current scale: (100,50) at scale 2 pulses at (200,100).
                    siguienteTiempoComienzo = AutoPointAnimation(distinctivePointRelated, new Point(calculatedPosition.Value.X * NavigationControl.CurrentScaleValue, calculatedPosition.Value.Y * NavigationControl.CurrentScaleValue), tiempoActualComienzo);
                }
                else
                    siguienteTiempoComienzo = tiempoActualComienzo;
            }

            // Success needs a non-null position that is not (0,0). A position exactly at the
            // origin counts as not calculated.
            return calculatedPosition != null && calculatedPosition != new Point();
        }

        /// <summary>
        /// Coloca la animación del punto
        /// </summary>
        /// <param name="distinctivePointRelated"></param>
        /// <param name="calculatedPosition"></param>
        /// <param name="tiempoComienzo"></param>
        /// <returns></returns>
        private double AutoPointAnimation(DistinctivePointRelated distinctivePointRelated, Point calculatedPosition, double tiempoComienzo)
        {
            //Crea el ellipse que va estar haciendo el efecto
            var ellipseEfecto = new Ellipse
            {
                Stroke = new SolidColorBrush(Colors.Transparent),
                Width = EllipseEffectSize,
                Height = EllipseEffectSize
            };

            //Estas serán las animaciones que se le aplicarán al ellipse efecto
            var strokeThicknessAnimation = new DoubleAnimation
            {
                From = 5,
                To = 1,
                DecelerationRatio = 1,
                BeginTime = TimeSpan.FromMilliseconds(tiempoComienzo),
                Duration = new Duration(TimeSpan.FromMilliseconds(400))
            };
            var opacityAnimation = new DoubleAnimation
            {
                From = 1,
                To = 0.5,
                DecelerationRatio = 1,
                BeginTime = TimeSpan.FromMilliseconds(tiempoComienzo),
                Duration = new Duration(TimeSpan.FromMilliseconds(400))
            };
            // The same animation drives Width and Height, so the ellipse shrinks as a circle from
            // EllipseEffectSize down to 5.
            var heightAndWidthAnimation = new DoubleAnimation
            {
                From = EllipseEffectSize,
                To = 5,
                DecelerationRatio = 1,
                BeginTime = TimeSpan.FromMilliseconds(tiempoComienzo),
                Duration = new Duration(TimeSpan.FromMilliseconds(400))
            };

            //Coloca el evento que va a parar la cosa cuando el tamaño del ellipse cambie
            ellipseEfecto.SizeChanged += (e, p) =>
            {
                // The first size change away from EllipseEffectSize means the pulse has started,
                // so the stroke turns red only then. It is re-centred on every size change so it
                // shrinks around the point.
                if (((SolidColorBrush)ellipseEfecto.Stroke).Color != Colors.Red && ellipseEfecto.ActualWidth != EllipseEffectSize)
                {
                    ellipseEfecto.Stroke = new SolidColorBrush(Colors.Red);
                    RenderOptions.SetCachingHint(ellipseEfecto.Stroke, CachingHint.Cache);
                    RenderOptions.SetBitmapScalingMode(ellipseEfecto, BitmapScalingMode.LowQuality);
                }
                Canvas.SetLeft(ellipseEfecto, calculatedPosition.X - ellipseEfecto.ActualWidth / 2);
                Canvas.SetTop(ellipseEfecto, calculatedPosition.Y - ellipseEfecto.ActualHeight / 2);
            };

            //Coloca el evento que va a elminar el efecto
            strokeThicknessAnimation.Completed += delegate (object sender, EventArgs e)
            {
                var disappearAnimation = new DoubleAnimation
                {
                    To = 0,
                    Duration = new Duration(TimeSpan.FromMilliseconds(400))
                };
                disappearAnimation.Completed += (x, y) =>
                {
                    if (ellipseEfecto.Parent != null)
                    {
                        Diapocanvas.Children.Remove(ellipseEfecto);
                    }
                };
                ellipseEfecto.BeginAnimation(UIElement.OpacityProperty, disappearAnimation);
            };

            //Coloca el efecto
            Diapocanvas.Children.Add(ellipseEfecto);
            // Before its first layout pass the ellipse's ActualWidth is 0, so this initial
            // placement puts its corner at the point. The SizeChanged handler centres it once
            // sizes are known.
            Canvas.SetLeft(ellipseEfecto, calculatedPosition.X - ellipseEfecto.ActualWidth / 2);
            Canvas.SetTop(ellipseEfecto, calculatedPosition.Y - ellipseEfecto.ActualHeight / 2);

            //Inicia las animaciones
            ellipseEfecto.BeginAnimation(FrameworkElement.WidthProperty, heightAndWidthAnimation);
            ellipseEfecto.BeginAnimation(FrameworkElement.HeightProperty, heightAndWidthAnimation);
            ellipseEfecto.BeginAnimation(UIElement.OpacityProperty, opacityAnimation);
            ellipseEfecto.BeginAnimation(Shape.StrokeThicknessProperty, strokeThicknessAnimation);

            // Each pulse ellipse is kept in _ellipsesAnimation as well as on the canvas.
            _ellipsesAnimation.Add(ellipseEfecto);

            //Devuelve el siguiente tiempo a comenzar la animación
            return 400 + tiempoComienzo;
        }

        /// <summary>
        /// Inserta los puntos en la lista dada, y cambia de etapa en caso de que no haya puntos para  insertar
        /// </summary>
        /// <param name="list"></param>
        private void InsertPoints(IEnumerable<DistinctivePointRelated> list)
        {
            // Ordering by DistinctivePoint.Order does not change emptiness. The only effect here
            // is advancing one stage when nothing is left to insert.
            list = list.OrderBy(e => e.DistinctivePoint.Order);
            if (!list.Any())
            {
                ChangeStage(_actualStage + 1);
            }
        }

        /// <summary>
        /// Calcula todos los ancla
        /// </summary>
        /// <returns></returns>
        private PointCollection CalculateAnchorAndShiftPoints(StructureRelated nextSt)
        {
            // The stored list of point GUIDs for this structure gives the order in which its
            // points are joined.
            var guid = nextSt.Structure.Guid.ToString();
            var pointsGuid = ManualStructurePoints.List[guid];

            //Obtiene todos los puntos ordenados
            var points = new List<DistinctivePointEntity>();
            foreach (var guidString in pointsGuid)
            {
                // Each GUID is matched to the first added point bound to it. LINQ First throws if
                // no added point carries that GUID.
                points.Add(Cephalometry.AddedDistinctivePoints.First(e => e.BoundTaxonomyElement.Guid.ToString() == guidString));
            }

            //Calcula todos los ancla
            var anchorPoints = CalculateAnchorAndShiftPoints(guid, points);

            return new PointCollection(anchorPoints);
        }

        /// <summary>
        /// The output alternates anchors and handles for a smooth curve: first point gives anchor
        /// then handle, middle points give handle, anchor, handle, last point gives handle then
        /// anchor. Three points yield seven, and fewer than two yield an empty list.
        /// </summary>
        private List<Point> CalculateAnchorAndShiftPoints(string guid, List<DistinctivePointEntity> points)
        {
            var pointsReturned = new List<Point>();
            if (points.Count > 1)
            {
                for (var i = 0; i < points.Count; i++)
                {
                    var p = points[i];
                    // The deviation dictionary is prepared before _shiftDeviations is read for
                    // each point.
                    CreateShiftPointDictionary();
                    // A point with no deviation entry, or a null one, is removed from the caller's
                    // list and skipped. Later neighbour lookups see only the remaining points.
                    if (!_shiftDeviations[guid].ContainsKey(((NewDistinctivePoint)p.BoundTaxonomyElement).Guid.ToString()) || _shiftDeviations[guid][((NewDistinctivePoint)p.BoundTaxonomyElement).Guid.ToString()] == null)
                    {
                        points.RemoveAt(i);
                        i--;
                        continue;
                    }

                    if (points.Count < 2)
                    {
                        break;
                    }

                    var shiftDeviation = _shiftDeviations[guid][((NewDistinctivePoint)p.BoundTaxonomyElement).Guid.ToString()];

                    var point = points[i].Position;
                    if (i == 0)
                    {
                        // End handles point halfway toward the single neighbour before any
                        // deviation is applied: anchor (0,0), neighbour (4,2) gives handle
                        // direction (2,1).
                        var otherPoint = points[i + 1].Position;
                        var vecAncla = otherPoint - point;
                        vecAncla = Vector.Multiply(0.5, vecAncla);
                        var pointShift = CalculateShifterDeviation(vecAncla, point, shiftDeviation.Shift1Deviation);

                        pointsReturned.Add(point);
                        pointsReturned.Add(pointShift);
                    }
                    else if (i == points.Count - 1)
                    {
                        var otherPoint = points[i - 1].Position;
                        var vecAncla = otherPoint - point;
                        vecAncla = Vector.Multiply(0.5, vecAncla);
                        var pointShift = CalculateShifterDeviation(vecAncla, point, shiftDeviation.Shift2Deviation);

                        //Agrega el punto shift
                        pointsReturned.Add(pointShift);

                        //Agrega el punto ancla
                        pointsReturned.Add(point);
                    }
                    else
                    {
                        var otherPoint1 = points[i + 1].Position;
                        var otherPoint2 = points[i - 1].Position;
                        // vec1 points to the previous point and vec2 to the next. Their lengths
                        // are saved before normalizing, to size the handles later.
                        var vec1 = otherPoint2 - point;
                        var vec2 = otherPoint1 - point;
                        double mag1 = vec1.Length, mag2 = vec2.Length;
                        vec1.Normalize();
                        vec2.Normalize();

                        // The sum of the two unit vectors bisects the corner. A vector
                        // perpendicular to it runs along the curve's tangent at this point.
                        var vecBisec = vec1 + vec2;
                        vecBisec.Normalize();
                        Vector perpVec1, perpVec2;

                        // The sign of the angle from vec2 to vec1 picks which perpendicular faces
                        // the next point, so handles stay on the correct sides whichever way the
                        // curve turns.
                        if (Vector.AngleBetween(vec2, vec1) < 0)
                        {
                            perpVec1 = new Vector(vecBisec.Y, -vecBisec.X);
                            perpVec2 = new Vector(-vecBisec.Y, vecBisec.X);
                        }
                        else
                        {
                            perpVec1 = new Vector(-vecBisec.Y, vecBisec.X);
                            perpVec2 = new Vector(vecBisec.Y, -vecBisec.X);
                        }

                        // Each handle is a quarter of the distance to its neighbour. With previous
                        // (-4,0), anchor (0,0) and next (0,4), the handles are about (0.71,0.71)
                        // toward next and (-0.71,-0.71) toward previous.
                        var newVector1 = Vector.Multiply(perpVec2, mag2 / 4);
                        var newVector2 = Vector.Multiply(perpVec1, mag1 / 4);

                        var pointShift1 = CalculateShifterDeviation(newVector1, point, shiftDeviation.Shift1Deviation);
                        var pointShift2 = CalculateShifterDeviation(newVector2, point, shiftDeviation.Shift2Deviation);

                        // Order is previous-side handle, anchor, next-side handle, so consecutive
                        // points form anchor, handle, handle, anchor runs.
                        pointsReturned.Add(pointShift2);
                        pointsReturned.Add(point);
                        pointsReturned.Add(pointShift1);
                    }
                }
            }

            return pointsReturned;
        }

        private System.Windows.Point CalculateShifterDeviation(Vector vectorManejador, Point pointPosition,
            AnchorShiftDeviation anchorShiftDeviation)
        {
            var transformationMatrix = System.Windows.Media.Matrix.Identity;

            // With AbsoluteDegrees set, rotating by the angle from the handle to the x-axis first
            // lays the handle along +x. The second rotation then gives an absolute direction: a
            // handle (0,1) is turned -90° to (1,0), then to 30° for AbsoluteDegrees 30.
            if (anchorShiftDeviation.AbsoluteDegrees.HasValue)
            {
                var dirCono = Vector.AngleBetween(vectorManejador, new Vector(1, 0));
                transformationMatrix.Rotate(dirCono);
                transformationMatrix.Rotate(anchorShiftDeviation.AbsoluteDegrees.Value);
            }
            // The relative Degrees rotation is applied in every case, after any absolute
            // alignment.
            transformationMatrix.Rotate(anchorShiftDeviation.Degrees);

            // A Scale of 0 is treated as 1, so an unset scale keeps the handle's length.
            var scale = anchorShiftDeviation.Scale == 0 ? 1 : anchorShiftDeviation.Scale;
            transformationMatrix.Scale(scale, scale);
            transformationMatrix.Translate(anchorShiftDeviation.Deviation.X, anchorShiftDeviation.Deviation.Y);
            vectorManejador = (Vector)transformationMatrix.Transform((Point)vectorManejador);

            // The transformed handle vector is added to the anchor to give the control point.
            return pointPosition + vectorManejador;
        }
    }
}

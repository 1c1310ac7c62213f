/*
 * Sets up the VTO editing session for a treatment and keeps its prediction geometry in step with
 * the values the clinician types. The constructor adds four overlay canvases to the navigation
 * control and clones the parent cephalometry into the base one when that has not been done yet. It
 * then rebuilds the growth and VTO cephalometries through InitVTO for whatever stage
 * Treatment.Values records, configures the toolbar and takes the first snapshot. Point moves,
 * structure moves and growth edits call PushDoAction, and growth text changes are delayed by a
 * two-second DispatcherTimer before AplicarCrecimiento runs. RedoUndo restores a ParametrosVTO
 * snapshot into Treatment.Values and the entity geometry, then re-snapshots, so _prevParametrosVTO
 * always mirrors the state on screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Threading;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Zenvidor.Panacea.Gioconda.Editing.AuxClasses;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using PointCollection = Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.PointCollection;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    /// <summary>
    /// Clase encargada de controlar un VTO
    /// </summary>
    public partial class VTOControlador : TreatmentControlador
    {
        /// <summary>
        /// Canvas for the original VTO drawings; created once in the constructor as an overlay of
        /// the navigation control's ink canvas, with clipping off so drawings may extend past its
        /// bounds.
        /// </summary>
        private readonly Canvas _originalDiapocanvas;

        /// <summary>
        /// Cefalometría del crecimiento
        /// </summary>
        private Cephalometry _growthCeph;

        /// <summary>
        /// Punteros para los gráficos del crecimiento
        /// </summary>
        private Canvas _growthDiapocanvas;

        private Sketch _sketch;
        private Sketch _sketchVTO1;
        private Sketch _sketchVTO2;
        private Sketch _sketchVTO3;
        private Sketch _sketchVTO4;
        private Sketch _sketchVTO5;

        /// <summary>
        /// Restores a snapshot built by SaveCurrentState and returns the snapshot that was current
        /// before the restore. Values are replaced wholesale, point and structure geometry is
        /// written back, dependants are recalculated once, the stored stage is re-entered and
        /// growth is reapplied if its entry changed. Finally the restored state becomes the new
        /// baseline.
        /// </summary>
        public object RedoUndo(object parameters)
        {
            // The argument must be a ParametrosVTO; any other type makes this cast throw
            // InvalidCastException.
            ParametrosVTO parametros = (ParametrosVTO) parameters;
            // Kept in a local because SaveCurrentState at the end replaces the field. The growth
            // comparison and the return value both need the state from before the restore.
            ParametrosVTO prevParametros = _prevParametrosVTO;

            //Clean value dictionary and add all
            Treatment.Values.Clear();
            // Every key comes from the snapshot, so values added after it was taken are dropped
            // rather than merged.
            foreach (var valor in parametros.PreviousValues)
            {
                Treatment.Values.Add(valor.Key, valor.Value);
            }

            //First distinctive points
            Entity.CalculateDependants = false;
            foreach (DistinctivePointEntity entity in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                // Points missing from the snapshot keep their current position.
                if (parametros.Cephalometry.ContainsKey(entity.BoundTaxonomyElement.Guid))
                {
                    entity.Position = (Point) (parametros.Cephalometry[entity.BoundTaxonomyElement.Guid]);
                }
            }

            foreach (StructureEntity entity in Treatment.Cephalometry.GetStructureEntities())
            {
                // As with points, structures missing from the snapshot keep their current geometry.
                if (!parametros.Cephalometry.ContainsKey(entity.BoundTaxonomyElement.Guid))
                {
                    continue;
                }
                object redoObj = parametros.Cephalometry[entity.BoundTaxonomyElement.Guid];

                // The branches mirror the three shapes SaveCurrentState stores: a list of points,
                // a list of point collections, or the control point dictionary. Anything else
                // reaches the last branch, where the as cast gives null for a non-dictionary.
                if (redoObj is List<Point>)
                {
                    entity.PointCollection = new PointCollection(redoObj as List<Point>);
                }
                else if (redoObj is List<PointCollection>)
                {
                    entity.SeveralPointCollection = redoObj as List<PointCollection>;
                }
                else
                {
                    entity.ControlPoints = redoObj as Dictionary<string, Point>;
                }
            }
            Entity.CalculateDependants = true;

            Treatment.Cephalometry.CalculateDrawDependants();

            // Enum-dependent values are refreshed with an identity translation, and the stage
            // stored in the restored values is then re-entered so the stage controls match the
            // geometry.
            UpdateEnums(new TranslateTransform());
            ChangeStage((StagesVTO)Treatment.Values[VTOValueType.State]);

            //Recalcular crecimiento
            if (prevParametros.PreviousValues[VTOValueType.Crecimiento] != parametros.PreviousValues[VTOValueType.Crecimiento])
            {
                // Growth is reapplied only when the growth entries of the two snapshots compare
                // unequal, because AplicarCrecimiento rebuilds the growth prediction. The text box
                // is set to the restored growth first, since AplicarCrecimiento reads it.
                _controlCrecimiento.TextoCrecimiento.DoubleValue =
                    (double?) parametros.PreviousValues[VTOValueType.Crecimiento];
                AplicarCrecimiento(_controlCrecimiento);
            }

            //Save current state
            SaveCurrentState();
            return prevParametros;
        }

        /// <summary>
        /// Stage actual
        /// </summary>
        private StagesVTO _actualStage = StagesVTO.InsertVTOName;

        /// <summary>
        /// Último tipo de crecimiento seleccionado
        /// </summary>
        private TipoCrecimiento _lastTipoCrecimientoSeleccionado = TipoCrecimiento.Ninguno;

        /// <summary>
        /// Stage previo (anterior al actual)
        /// </summary>
        private StagesVTO _previousStage = StagesVTO.InsertVTOName;

        /// <summary>
        /// Timer que recalcula el crecimiento automáticamente (para cuando el tratamiento es rápido)
        /// Evitar hacer cálculos cuando se escribe (costosos)
        /// </summary>
        private DispatcherTimer _timer = new DispatcherTimer();

        /// <summary>
        /// Segundos del cooldown del timer que recalcula el crecimiento de manera automática
        /// </summary>
        private readonly TimeSpan RedrawCrecimientoOnTextChangeInterval = new TimeSpan(0, 0, 2);

        private Cephalometry _vtoCeph;

        /// <summary>
        /// Punteros para los salvados de VTO crecimiento
        /// </summary>
        private Canvas _vtoDiapocanvas;

        private Dictionary<TextBoxSampled, VTOValueType> _dictionaryControlVTOFinal;

        private ParametrosVTO _prevParametrosVTO;

        private Canvas _preRelacionCentricaDiapocanvas;

        private VTOFinal _final;

        /// <summary>
        /// Constructora del controlador de VTO. Muestra la cefalometría superpuesta al uso
        /// </summary>
        /// <param name="navigationControl"></param>
        /// <param name="studiable"></param>
        /// <param name="estudioWindow"></param>
        /// <param name="buttonStates"> </param>
        /// <param name="deshacer"> </param>
        /// <param name="parentWindow"> </param>
        public VTOControlador(NavigationControl navigationControl, IStudiable studiable, EdEstudio estudioWindow,
            Dictionary<ButtonId, FlagButtonState> buttonStates, Undoer deshacer, GiocondaMainWindow parentWindow)
            : base(navigationControl, studiable, estudioWindow, buttonStates, deshacer, parentWindow)
        {
            // The undo history starts empty for this VTO session, so undo cannot step back into
            // edits made before it.
            Deshacer.Clean();
            // Static flag shared by all structure entities, set for as long as VTO editing is
            // active.
            StructureEntity.IsVTOing = true;

            // The toolbar starts with the default button set configured in the preferences for
            // VTO.
            CustomizeBotonera.LastInstance.BotonesIniciales = EasyPreferences.Settings.BotoneraSettings.DefaultButtonsVTO;
            FillSketchs();

            _navigationControl = navigationControl;
            //Canvas previo a la relación céntrica
            _preRelacionCentricaDiapocanvas = navigationControl.AddNewInkCanvas(navigationControl.InkCanvas);
            _preRelacionCentricaDiapocanvas.ClipToBounds = false;
            _preRelacionCentricaDiapocanvas.IsEnabled = false;

            //Canvas para los diapos del VTO original
            _originalDiapocanvas = navigationControl.AddNewInkCanvas(navigationControl.InkCanvas);
            _originalDiapocanvas.ClipToBounds = false;

            //Canvas para la previsualización del crecimiento
            _growthDiapocanvas = navigationControl.AddNewInkCanvas(navigationControl.InkCanvas);
            _growthDiapocanvas.ClipToBounds = false;

            //Canvas para el VTO final
            _vtoDiapocanvas = navigationControl.AddNewInkCanvas(navigationControl.InkCanvas);
            _vtoDiapocanvas.ClipToBounds = false;

            //Clonar la cefalometría. Si ya se la clonamos al padre previamente, no la volvemos a clonar
            if (Treatment.BaseCephalometry.AddedDistinctivePoints.Count == 0)
            {
                Treatment.Parent.Cephalometry.Clone(Treatment.BaseCephalometry);
            }

            //Hide all ortho points in Treatment.BaseCeph
            foreach (var op in Treatment.BaseCephalometry.AddedDistinctivePoints)
            {
                op.IsVisible = false;
            }
            // The main ink canvas is hidden; everything the user sees is drawn on the overlay
            // canvases created above.
            navigationControl.InkCanvas.Visibility = Visibility.Hidden;

            // InitVTO must run before ChangeStage below, because it sets _actualStage from the
            // stage stored in Treatment.Values.
            InitVTO(Treatment.Values);
            _editorSnapShot.BorderColor = new SolidColorBrush(Colors.Red);
            _editorSnapShot.IsShowBotoneraImagen = true;
            _editorSnapShot.IsShowBlockUnblock = false;
            _editorSnapShot.IsShowEncajar = false;

            //Forzar a mantener los elementos del VTO disponibles
            ShowButton(ButtonId.Siguiente, true);
            ShowButton(ButtonId.Anterior, true);
            ShowButton(ButtonId.VerCefalometriaOriginal, true);
            EnableButton(ButtonId.VerCefalometriaOriginal, true);
            ShowButton(ButtonId.VerCefalometriaCrecimiento, false);
            EnableButton(ButtonId.VerCefalometriaCrecimiento, false);

            // The button for the tracing before centric relation appears only when such a
            // treatment exists.
            if (_preRelacionCentricaTreatment != null)
            {
                ShowButton(ButtonId.VerCefalometriaOriginalPreRelacionCentrica, true);
                EnableButton(ButtonId.VerCefalometriaOriginalPreRelacionCentrica, true);
            }
            ShowButton(ButtonId.VerPuntos, true);
            EnableButton(ButtonId.VerPuntos, true);
            PressButton(ButtonId.VerPuntos, true);
            ShowButton(ButtonId.VerTodo, false);
            ShowButton(ButtonId.VerTrazados, true);
            EnableButton(ButtonId.VerTrazados, true);
            ShowButton(ButtonId.VerHalo, true);
            EnableButton(ButtonId.VerHalo, true);
            ShowButton(ButtonId.VerAbreviatura, true);
            EnableButton(ButtonId.VerAbreviatura, true);
            ShowButton(ButtonId.VerTooltip, true);
            EnableButton(ButtonId.VerTooltip, true);
            ShowButton(ButtonId.VerImagen, true);
            EnableButton(ButtonId.VerImagen, true);
            ShowButton(ButtonId.Lupa, false);
            ShowButton(ButtonId.Encajar, false);
            ShowButton(ButtonId.Deshacer, true);
            ShowButton(ButtonId.Rehacer, true);
            ShowButton(ButtonId.VerVV, false);

            //Inicializamos en la fase actual
            ChangeStage(_actualStage);

            EstudioWindow.SetSnapShot(_editorSnapShot, this);
            _navigationControl.ClickOnImagen += _navigationControl_ClickOnImagen;

            DistinctivePointEntity.FixOnContour = false;
            //Nombre al lado de la abreviatura del punto
            var colorText = IsPressed(ButtonId.VerImagen) ? Colors.White : Colors.Black;

            foreach (DistinctivePointEntity entity in Studiable.Cephalometry.AddedDistinctivePoints)
            {
                entity.AlternativeAbbreviationColor = colorText;
            }

            UpdateImageForMorphing(navigationControl, studiable);
            CalculateLinesMorphing();
            
            // The first snapshot is the baseline that the first undo compares against and returns.
            SaveCurrentState();
        }

        /// <summary>
        /// Records the current values and the geometry of every point and structure into
        /// _prevParametrosVTO, keyed by taxonomy element Guid.
        /// </summary>
        private void SaveCurrentState()
        {
            _prevParametrosVTO = new ParametrosVTO();
            // ToDictionary copies the dictionary, so later edits to Treatment.Values do not change
            // the snapshot's keys or entries.
            _prevParametrosVTO.PreviousValues = Treatment.Values.ToDictionary(ele => ele.Key, ele => ele.Value);
            _prevParametrosVTO.Cephalometry = new Dictionary<Guid, object>();
            foreach (
                DistinctivePointEntity entity in
                    Treatment.Cephalometry.AddedDistinctivePoints)
            {
                _prevParametrosVTO.Cephalometry.Add(entity.BoundTaxonomyElement.Guid, entity.Position);
            }

            foreach (StructureEntity entity in Treatment.Cephalometry.GetStructureEntities())
            {
                // Each structure stores exactly one shape, chosen in this priority: several point
                // collections, then control points, then a single point collection. A structure
                // with none of them gets no entry.
                if (entity.IsServeralPointAssigned)
                {
                    _prevParametrosVTO.Cephalometry.Add(entity.BoundTaxonomyElement.Guid, entity.SeveralPointCollection);
                }
                else if (entity.ControlPoints.Count > 0)
                {
                    _prevParametrosVTO.Cephalometry.Add(entity.BoundTaxonomyElement.Guid, entity.ControlPoints);
                }
                else if (entity.PointCollection != null)
                {
                    _prevParametrosVTO.Cephalometry.Add(entity.BoundTaxonomyElement.Guid,
                        entity.PointCollection.GetPoints);
                }
            }
        }

        /// <summary>
        /// A click on the image deselects both soft-tissue profile entities.
        /// </summary>
        private void _navigationControl_ClickOnImagen(object sender, Point PuntoImagen)
        {
            _perfilSuperiorEntity.UnSelect();
            _perfilInferiorEntity.UnSelect();
        }

        /// <summary>
        /// Builds the growth cephalometry from the base one, initialises the growth and VTO-final
        /// controls and, when a stage is stored in values, rebuilds the cephalometries needed for
        /// that stage. Without a stored stage, _actualStage keeps its initial value.
        /// </summary>
        private void InitVTO(Dictionary<Enum, object> values)
        {
            _growthCeph = new Cephalometry(Treatment);

            //Clone Cephalometry to growth ceph
            CloneParentCephalometry(Treatment.BaseCephalometry, _growthCeph, _growthDiapocanvas);
            
            // Shows the stored growth, or the remaining growth from GetCrecimientoRemanente when
            // none is stored, with two decimals; for example 1.5 is shown as 1.50.
            _controlCrecimiento.VTOCrecimientoText = ((Treatment.Values[VTOValueType.Crecimiento] as double?) ??
                                                        GetCrecimientoRemanente(Treatment)).ToString("N2");

            //Inicializar tipo de crecimiento a uno previo si lo hay
            if (_lastTipoCrecimientoSeleccionado != TipoCrecimiento.Ninguno)
            {
                _controlCrecimiento.TipoCrecimientoSeleccionado = _lastTipoCrecimientoSeleccionado;
            }

            _controlCrecimiento.TextoCrecimiento.TextChanged += TextoCrecimiento_TextChanged;

            // A missing growth value is filled with the remaining growth, so later reads of Growth
            // get a number instead of null.
            if (Treatment.Values[VTOValueType.Crecimiento] == null)
            {
                double valor = GetCrecimientoRemanente(Treatment);
                Treatment.Values[VTOValueType.Crecimiento] = valor;
            }
            _controlCrecimiento.TextoCrecimiento.Text = ((Treatment.Values[VTOValueType.Crecimiento] as double?) ?? 0).ToString("N2");

            //Recogemos los datos del stage anterior

            #region MODO VTO FINAL

            _globalControlVTOFinal.TextoDiscrepancia.TextChanged += TextoVTOTextChanged;
            _globalControlVTOFinal.TextoExtraccionD.TextChanged += TextoVTOTextChanged;
            _globalControlVTOFinal.TextoExtraccionI.TextChanged += TextoVTOTextChanged;
            _globalControlVTOFinal.TextoExpansion.TextChanged += TextoVTOTextChanged;
            _globalControlVTOFinal.TextoStripping.TextChanged += TextoVTOTextChanged;
            _globalControlVTOFinal.TextoEspaceD.TextChanged += TextoVTOTextChanged;
            _globalControlVTOFinal.TextoEspaceI.TextChanged += TextoVTOTextChanged;

            // Maps each VTO-final text box to the value type it edits. UpdateEnums walks this map
            // to refresh every box together with its value.
            _dictionaryControlVTOFinal =
                new Dictionary<TextBoxSampled, VTOValueType>()
                {
                    {_globalControlVTOFinal.TextoDiscrepancia, VTOValueType.Discrepancia},
                    {_globalControlVTOFinal.TextoEspaceD, VTOValueType.EspaceD},
                    {_globalControlVTOFinal.TextoEspaceI, VTOValueType.EspaceI},
                    {_globalControlVTOFinal.TextoExpansion, VTOValueType.Expansion},
                    {_globalControlVTOFinal.TextoExtraccionD, VTOValueType.ExtraccionD},
                    {_globalControlVTOFinal.TextoExtraccionI, VTOValueType.ExtraccionI},
                    {_globalControlVTOFinal.TextoStripping, VTOValueType.Stripping},
                };

            #endregion

            //Si es una ventana de VTO individual, perderemos los datos!
            //Si no existe el estado es que no hemos empezado a trabajar en VTO, así que empezamos en la primera etapa del VTO
            if (values.ContainsKey(VTOValueType.State))
            {
                //Buscamos la etapa en la que debería estar el VTO, para saber qué controles y datos tenemos que recuperar
                StagesVTO stage = (StagesVTO) values[VTOValueType.State];
                // InsertVTOName resets to the parent cephalometry, and InsertRemainingGrowth only
                // computes the growth prediction. Every later stage also links
                // Treatment.Cephalometry as the VTO cephalometry and sets up both the growth and
                // VTO entities.
                switch (stage)
                {
                    case StagesVTO.InsertVTOName:
                        ResetToParentCephalometry();
                        break;
                    case StagesVTO.InsertRemainingGrowth:
                        CalculateGrowthRickettsSimplified(Treatment.BaseCephalometry, _growthCeph, NavigationControl,
                            Treatment.Parent.MainImage, (double?) Treatment.Values[VTOValueType.Crecimiento],
                            _puntosRigidos, _puntosMandibulares, _puntosSinfisales, _puntosMaxilares,
                            _puntosDentalesMolarInferior, _puntosDentalesMolarSuperior, _puntosBlandosPerfilSuperior,
                            _puntosBlandosPerfilInferior);
                        break;
                    case StagesVTO.PredictableMaxilarChanges:
                    case StagesVTO.PredictableMandibulaChanges:
                    case StagesVTO.MandibulaRotation:
                    case StagesVTO.LowerIncisalChanges:
                    case StagesVTO.LowerMolarChanges:
                    case StagesVTO.UpperDentalChanges:
                    case StagesVTO.Modify:
                        _vtoCeph = Treatment.Cephalometry;
                        OrganizeDistinctivePoints(_growthCeph);
                        InitializeEntities(_growthCeph);
                        CalculateGrowthRickettsSimplified(Treatment.BaseCephalometry, _growthCeph, NavigationControl,
                            Treatment.Parent.MainImage, (double?) Treatment.Values[VTOValueType.Crecimiento],
                            _puntosRigidos, _puntosMandibulares, _puntosSinfisales, _puntosMaxilares,
                            _puntosDentalesMolarInferior, _puntosDentalesMolarSuperior, _puntosBlandosPerfilSuperior,
                            _puntosBlandosPerfilInferior);
                        // The distinctive points are organised again after the growth calculation,
                        // and the point A and DC displacements are recalculated before the dependants
                        // are drawn.
                        OrganizeDistinctivePoints(_growthCeph);
                        UpdateEnumVTO(VTOValueType.DesplazamientoA, null, null, null);
                        UpdateEnumVTO(VTOValueType.DesplazamientoD, null, null, null);
                        _growthCeph.CalculateDrawDependants();
                        _growthCeph.CalculatePointDependants();
                        LinkCephalometry(Treatment.Cephalometry, _vtoDiapocanvas);
                        OrganizeDistinctivePoints(_vtoCeph);
                        InitializeEntities(_vtoCeph);
                        UpdateEnums(new TranslateTransform());
                        SetPuntosMolares(_vtoDiapocanvas, _vtoCeph);
                        break;
                }

                // Only reached when a stage is stored, so a new VTO stays at InsertVTOName.
                _actualStage = stage;
            }
        }


        /// <summary>
        /// Stores the typed growth in the treatment values on every change. When it differs from
        /// the stored growth (a missing value counts as 0), it also starts or restarts the
        /// recalculation timer and pushes an undo action.
        /// </summary>
        private void TextoCrecimiento_TextChanged(object sender, EventArgs e)
        {
            //Si es el mismo crecimiento al que habíamos cambiado, no hacemos nada
            if (_controlCrecimiento.TextoCrecimiento.DoubleValue !=
                ((double?) Treatment.Values[VTOValueType.Crecimiento] ?? 0))
            {
                //reiniciar el timer de recalcular crecimiento (si es que ha salido)
                if (!_timer.IsEnabled)
                {
                    // The Tick handler is attached only when the timer is stopped, and _timer_Tick
                    // detaches it when it fires, so at most one subscription is active.
                    _timer.Tick += _timer_Tick;
                    _timer.Interval = RedrawCrecimientoOnTextChangeInterval;
                    _timer.Start();
                }
                else
                {
                    _timer.Stop();
                    _timer.Start();
                }

                //Guardamos el valor del TextoCrecimiento
                Treatment.Values[VTOValueType.Crecimiento] = _controlCrecimiento.TextoCrecimiento.DoubleValue;
                //Buscamos dentro del diccionario de valores del tratamiento si el crecimiento se había guardado
                if (Treatment.Values.ContainsKey(VTOValueType.Crecimiento))
                {
                    Treatment.Values[VTOValueType.Crecimiento] = _controlCrecimiento.TextoCrecimiento.DoubleValue;
                }
                else
                {
                    Treatment.Values.Add(VTOValueType.Crecimiento, _controlCrecimiento.TextoCrecimiento.DoubleValue ?? 0);
                }
                PushDoAction();
            }
            else
            {
                //solo actualizamos el valor, sin recalcular
                //Guardamos el valor del TextoCrecimiento
                Treatment.Values[VTOValueType.Crecimiento] = _controlCrecimiento.TextoCrecimiento.DoubleValue;
                //Buscamos dentro del diccionario de valores del tratamiento si el crecimiento se había guardado
                if (Treatment.Values.ContainsKey(VTOValueType.Crecimiento))
                {
                    Treatment.Values[VTOValueType.Crecimiento] = _controlCrecimiento.TextoCrecimiento.DoubleValue;
                }
                else
                {
                    Treatment.Values.Add(VTOValueType.Crecimiento, _controlCrecimiento.TextoCrecimiento.DoubleValue ?? 0);
                }
            }
        }

        #region MOVERPUNTOS

        /// <summary>
        /// Every structure move is recorded as an undoable action.
        /// </summary>
        private void structure_Moved(Entity sender, Point distance)
        {
            PushDoAction();
        }

        /// <summary>
        /// Every point move is recorded as an undoable action.
        /// </summary>
        private void point_Moved(Entity sender, Point distance)
        {
            PushDoAction();
        }

        #endregion

        /// <summary>
        /// Muestra y habilita el botón de la cefalometría del crecimiento solo si hay crecimiento positivo
        /// </summary>
        private void EnableOrDisableVerCefalometriaCrecimiento()
        {
            // A missing growth entry is first filled with the remaining growth.
            if (!Treatment.Values.ContainsKey(VTOValueType.Crecimiento))
            {
                Treatment.Values.Add(VTOValueType.Crecimiento, GetCrecimientoRemanente(Treatment));
            }

            // The button is shown only for growth above zero; for example, 0 or -0.5 hides and
            // disables it.
            bool isVisible = Treatment.Values[VTOValueType.Crecimiento] != null &&
                             ((double?) Treatment.Values[VTOValueType.Crecimiento] ?? 0) > 0;
            ShowButton(ButtonId.VerCefalometriaCrecimiento, isVisible);
            EnableButton(ButtonId.VerCefalometriaCrecimiento, isVisible);
        }

        /// <summary>
        /// Fires once after the debounce interval, shows a loading window while growth is applied,
        /// then detaches itself and stops. The next text change therefore re-arms the timer from
        /// scratch.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            Cargando.MostrarVentanaCargando("Calculando crecimiento...");
            AplicarCrecimiento(_controlCrecimiento);

            Cargando.OcultarVentanaCargando();

            _timer.Tick -= _timer_Tick;
            _timer.Stop();
        }

        /// <summary>
        /// Se actualizan todos los enum-dependientes
        /// </summary>
        private void UpdateEnums(Transform transform = null)
        {
            #region CEFALOMETRÍA

            // Each point, contour or angle baseline comes before the displacement measured from it.
            // A null transform (the growth step) records every baseline from the traced case.
            UpdateEnumVTO(VTOValueType.VectorSuperiorDesMolarSup, transform);
            UpdateEnumVTO(VTOValueType.MolarIferpios, transform);
            UpdateEnumVTO(VTOValueType.VectorSuperioDesIncisivoSuperior, transform);
            UpdateEnumVTO(VTOValueType.IneciviSupPos, transform);
            UpdateEnumVTO(VTOValueType.IneciviInfPos, transform);
            UpdateEnumVTO(VTOValueType.DesplazamientoII, transform);
            UpdateEnumVTO(VTOValueType.DesplazamientoIS, transform);
            UpdateEnumVTO(VTOValueType.A, transform);
            UpdateEnumVTO(VTOValueType.B, transform);
            UpdateEnumVTO(VTOValueType.DesplazamientoISS, transform);
            UpdateEnumVTO(VTOValueType.ContornoPorfilSuperior, transform);
            UpdateEnumVTO(VTOValueType.PerfilBlandoInferior, transform);

            // VTO-final values are updated together with the text box that edits each one, taken
            // from the map built in InitVTO.
            foreach (var control in _dictionaryControlVTOFinal)
            {
                UpdateEnumVTO(control.Value, transform, control.Key);
            }

            UpdateEnumVTO(VTOValueType.DesplazamientoPerfilSuperior, transform);
            UpdateEnumVTO(VTOValueType.DesplazamientoPerfilInferior, transform);
            UpdateEnumVTO(VTOValueType.DesplazamientoMaxilarSuperior, transform);
            UpdateEnumVTO(VTOValueType.ContornoMaxilar, transform);
            UpdateEnumVTO(VTOValueType.DesplazamientoA, transform);
            UpdateEnumVTO(VTOValueType.DesplazamientoMOS, transform);
            UpdateEnumVTO(VTOValueType.DesplazamientoD, transform);
            UpdateEnumVTO(VTOValueType.eitBdelplandientouceroMax, transform);
            UpdateEnumVTO(VTOValueType.MandibulaEntity, transform);
            UpdateEnumVTO(VTOValueType.PerfilMandibular, transform);


            #endregion
        }
    }
}

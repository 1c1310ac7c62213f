/*
 * Drives the surgical planning step, drawing the original, pre-centric-relation and planned
 * tracings on three overlay canvases above the navigation control. The constructor loads the step
 * sketches, builds the canvases and the shared rotation-centre entity, and wires point, structure
 * and click events through InitSTO. It then sets up the toolbar and records a first undo state.
 * Each selected distinctive point keeps its own rotation centre in ReferencesCenters, and moving
 * the centre writes back to the last selected point. RedoUndo restores values, point positions and
 * structure geometry from a saved ParametrosSTO and re-enters the stored stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Zenvidor.Panacea.Gioconda.Editing.AuxClasses;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using Point = System.Windows.Point;
using PointCollection = Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.PointCollection;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;


namespace Zenvidor.Panacea.Gioconda.Editing
{
    public sealed partial class STOControlador : TreatmentControlador
    {
        /// <summary>
        /// Dibujar diapositiva
        /// </summary>
        private const bool Diapocanvas = false;
        /// <summary>
        /// Overlay canvas for the unmodified base cephalometry. SetSketch draws into it only while
        /// it is visible.
        /// </summary>
        private Canvas _originalDiapocanvas;

        /// <summary>
        /// Last sketch passed to SetSketch, kept whichever canvases it was actually drawn into.
        /// </summary>
        private Sketch _sketch;
        /// <summary>
        /// The eight STO step sketches are filled by FillSketchs. Any slot with no matching sketch
        /// in the report stays null.
        /// </summary>
        private Sketch _sketchSTO1;
        private Sketch _sketchSTO2;
        private Sketch _sketchSTO3;
        private Sketch _sketchSTO4;
        private Sketch _sketchSTO5;
        private Sketch _sketchSTO6;
        private Sketch _sketchSTO7;
        private Sketch _sketchSTO8;
        /// <summary>
        /// Overlay canvas that holds the planned treatment cephalometry and the rotation-centre
        /// entity.
        /// </summary>
        private Canvas _stoDiapocanvas;
      
        private ParametrosSTO _prevParametrosSTO;

        /// <summary>
        /// Overlay canvas for the pre-centric-relation tracing. It is disabled in the constructor,
        /// so WPF routes no mouse input to it.
        /// </summary>
        private Canvas _preRelacionCentricaDiapocanvas;
        /// <summary>
        /// Starts at InsertSTOName and is replaced by the stored stage only when InitSTO finds an
        /// Etapa value.
        /// </summary>
        private StagesSTO _actualStage = StagesSTO.InsertSTOName;
        private StagesSTO _previousStage = StagesSTO.InsertSTOName;
        /// <summary>
        /// A single rotation-centre entity shared by all points. Its position is swapped per point
        /// through _referencesCenters.
        /// </summary>
        private readonly Entity _referenceCenterPoint;
        /// <summary>
        /// Last point raised through Selected. referenceCenterPoint_Moved stores the centre under
        /// this point's guid.
        /// </summary>
        private Entity _previousPointEntity;
        /// <summary>
        /// Maps a taxonomy guid string to that point's own rotation centre. The first selection of
        /// a point seeds its entry from wherever the centre currently is.
        /// </summary>
        private readonly Dictionary<string, Point> _referencesCenters = new Dictionary<string, Point>();
        public Dictionary<string, Point> ReferencesCenters
        {
            // Returns the live dictionary, not a copy, so changes made by callers affect the
            // centres used on the next selection.
            get { return _referencesCenters; }
        }

        private STOFinal _final;

        private Point? _puntoB;
        private Point? _puntoA;
        private Point? _puntoPgBlando;

        private Sketch _sketchVTO1;
        private Sketch _sketchVTO2;
        private Sketch _sketchVTO3;
        private Sketch _sketchVTO4;
        private Sketch _sketchVTO5;

        private Dictionary<TextBoxSampled, VTOValueType> _dictionaryControlVTOFinal;

        /// <summary>
        /// Rebuilds the whole editing state from a ParametrosSTO snapshot and returns the snapshot
        /// that _prevParametrosSTO held on entry.
        /// </summary>
        public object RedoUndo(object parameters)
        {
            var prevParametersSTO = (ParametrosSTO) parameters;

            //salvar el actual estado
            ParametrosSTO prevActualParameters = _prevParametrosSTO;
         
            // Values are cleared and refilled rather than merged, so keys missing from the
            // snapshot disappear. The snapshot must contain Etapa, because the stage change below
            // reads it.
            Treatment.Values.Clear();
         
            foreach (var pair in prevParametersSTO.PreviousValues)
            {
                Treatment.Values.Add(pair.Key, pair.Value);
            }
      
            // Dependant recalculation is off while points and structures are written one by one.
            // Partly restored geometry therefore never triggers dependant updates, and all
            // dependants are recalculated once afterwards.
            Entity.CalculateDependants = false;
         
            // Only points whose guid is in the snapshot are moved. Others keep their current
            // position.
            foreach (var point in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                if (prevParametersSTO.Cephalometry.ContainsKey(point.BoundTaxonomyElement.Guid))
                { point.Position = (Point) prevParametersSTO.Cephalometry[point.BoundTaxonomyElement.Guid]; }
            }
         
            foreach (var structure in Treatment.Cephalometry.GetStructureEntities())
            {
                // As with points, structures missing from the snapshot keep their current geometry.
                if (!prevParametersSTO.Cephalometry.ContainsKey(structure.BoundTaxonomyElement.Guid))
                    continue;
                var pc = prevParametersSTO.Cephalometry[structure.BoundTaxonomyElement.Guid];
         
                // The stored object's runtime type selects the restore path. A point list rebuilds
                // the single collection, or is unbroken when several points are assigned. A list
                // of collections restores the several-collection form, and anything else is
                // treated as a control-point dictionary.
                if (pc is List<Point>)
                {
                    if (structure.IsServeralPointAssigned)
                        structure.Unbreak(pc as List<Point>);
                    else
                        structure.PointCollection = new PointCollection(pc as List<Point>);
                }
                else if (pc is List<PointCollection>)
                    structure.SeveralPointCollection = pc as List<PointCollection>;
                else
                    structure.ControlPoints = pc as Dictionary<string, Point>;
            }
         
            Entity.CalculateDependants = true;
            Treatment.Cephalometry.CalculateDrawDependants();
         
            // An empty TranslateTransform is passed, which is an identity offset.
            UpdateEnums(new TranslateTransform());
         
            // Re-entering the stored stage can reposition points, which is why the point positions
            // are applied again below.
            ChangeStage((StagesSTO)Treatment.Values[STOValueType.State]);
         
            // Second pass: reapplies the saved positions after ChangeStage, so the snapshot's
            // positions win over anything the stage change set.
            foreach (var point in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                if (prevParametersSTO.Cephalometry.ContainsKey(point.BoundTaxonomyElement.Guid))
                {
                    point.Position = (Point)prevParametersSTO.Cephalometry[point.BoundTaxonomyElement.Guid];
                }
            }
            
            // Records the restored state so that the next undo or redo starts from it.
            SaveCurrentState();
            return prevActualParameters;
        }

      

        /// <summary>
        /// Both tables map a taxonomy guid string to four factors. The upper entries are at most
        /// 0.6, and the lower entries range from 0.8 to 1.
        /// </summary>
        private readonly Dictionary<string, double[]> UpperTissueSTOPercent = new Dictionary<string, double[]>
                                                                      {
                                                                          {"e42d8fa9-870c-4b3e-b756-1ab060be2299",new double[]{0.01, 0.2, 0.01, 0.01}},
                                                                          {"5545de42-8ae3-4535-9c63-d1bd411fd558",new double[]{0.3, 0.2, 0.3, 0.04}},
                                                                          {"83f20595-2300-4804-9d95-a633624664b5",new double[]{0.3, 0.25, 0.3, 0.08}},
                                                                          {"c1d86745-13c0-4f94-8b52-2949d2a2be42",new double[]{0.6, 0.3, 0.6,0.12}},
                                                                          {"d0f5b8bb-93d5-475e-be7f-5e8610cde7cd",new double[]{0.6, 0.3, 0.6, 0.15}}
                                                                      };
        private readonly Dictionary<string, double[]> LowerTissueSTOPercent = new Dictionary<string, double[]>
                                                                      {
                                                                          {"54a02f5e-ed4d-4ca2-8a0c-bc9b35da2524",new double[]{0.8, 1, 0.8, 1}},
                                                                          {"39fbfdb1-2333-464a-bac8-7a0eb5033f75",new double[]{1, 1, 1, 1}},
                                                                          {"34900ef4-453f-471a-abe2-26936b998997",new double[]{0.8, 1, 0.8, 1}}
                                                                      };

        public Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Treatment TreatmentForControler
        {
            // Exposes the base class Treatment, so reads and writes act on the same model this
            // controller edits.
            get { return Treatment; }
        }

        /// <summary>
        /// Operador que realiza tareas de las etapas del STO
        /// </summary>
        /// <param name="navigationControl">Referencia al panel grafico de la cefalometria</param>
        /// <param name="studiable">Estudio que evolucionará</param>
        public STOControlador(NavigationControl navigationControl, IStudiable studiable, EdEstudio estudioWindow, Dictionary<ButtonId, FlagButtonState> buttonStates, Undoer deshacer, GiocondaMainWindow parentWindow)
            : base(navigationControl, studiable, estudioWindow, buttonStates, deshacer, parentWindow)
        {
            // The default STO buttons are assigned before anything else in the constructor.
            CustomizeBotonera.LastInstance.BotonesIniciales = EasyPreferences.Settings.BotoneraSettings.DefaultButtonsSTO;
            // Sketches are resolved first, before any canvas exists. FillSketchs only stores
            // references and draws nothing.
            FillSketchs();
            _navigationControl = navigationControl;
            _preRelacionCentricaDiapocanvas = navigationControl.AddNewInkCanvas(navigationControl.InkCanvas);
            // ClipToBounds is false on all three overlays, so tracings that extend past the canvas
            // bounds stay visible.
            _preRelacionCentricaDiapocanvas.ClipToBounds = false;
            _preRelacionCentricaDiapocanvas.IsEnabled = false;
            _originalDiapocanvas = navigationControl.AddNewInkCanvas(navigationControl.InkCanvas);
            _originalDiapocanvas.ClipToBounds = false;
            _stoDiapocanvas = navigationControl.AddNewInkCanvas(navigationControl.InkCanvas);
            _stoDiapocanvas.ClipToBounds = false;

            
            // Points of the base cephalometry are hidden. Only points of the planned
            // Treatment.Cephalometry are shown for editing.
            foreach (var tmpPoint in Treatment.BaseCephalometry.AddedDistinctivePoints)
            {
                tmpPoint.IsVisible = false;   
            }
           
            navigationControl.InkCanvas.Visibility = Visibility.Hidden;
           
            // Created hidden on the STO canvas. It must exist before InitSTO, because the
            // selection and shift-type handlers wired there use it.
            _referenceCenterPoint = new RotationPointEntity(_stoDiapocanvas) { IsVisible = false };
            // One-way binding of the entity's zoom to the navigation control's zoom, so the centre
            // marker follows zooming without writing zoom back.
            var binding = new System.Windows.Data.Binding
            {
                Path = new PropertyPath(NavigationControl.ZoomProperty),
                Source = NavigationControl,
                Mode = System.Windows.Data.BindingMode.OneWay
            };
            System.Windows.Data.BindingOperations.SetBinding(_referenceCenterPoint, Entity.ZoomProperty, binding);

            _referenceCenterPoint.Moved += referenceCenterPoint_Moved;

            // Treatment.Values decides the starting stage. With no Etapa entry, _actualStage stays
            // InsertSTOName.
            InitSTO(Treatment.Values);

            _editorSnapShot.BorderColor = new SolidColorBrush(Colors.Red);
            _editorSnapShot.IsShowBotoneraImagen = true;
            _editorSnapShot.IsShowBlockUnblock = false;
            _editorSnapShot.IsShowEncajar = false;//no mostrar el boton de encajar en sticomporta, sino en control de recorte

            ShowButton(ButtonId.Siguiente, true);
            ShowButton(ButtonId.Anterior, true);

            ShowButton(ButtonId.VerCefalometriaOriginal, true);
            EnableButton(ButtonId.VerCefalometriaOriginal, true);
            ShowButton(ButtonId.VerCefalometriaCrecimiento, false);
            EnableButton(ButtonId.VerCefalometriaCrecimiento, false);
            if (_preRelacionCentricaTreatment != null)
            {
                ShowButton(ButtonId.VerCefalometriaOriginalPreRelacionCentrica, true);
                EnableButton(ButtonId.VerCefalometriaOriginalPreRelacionCentrica, true);
            }

            ShowButton(ButtonId.VerPuntos, true);
            EnableButton(ButtonId.VerPuntos, true);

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

            // VerPuntos is shown and enabled a second time here, then pressed, so points start
            // visible.
            ShowButton(ButtonId.VerPuntos, true);
            EnableButton(ButtonId.VerPuntos, true);
            PressButton(ButtonId.VerPuntos, true);

            ShowButton(ButtonId.VerVV, false);

            // Enters the stage InitSTO read from the treatment values, or InsertSTOName if none
            // was stored.
            ChangeStage(_actualStage);

            EstudioWindow.SetSnapShot(_editorSnapShot, this);
            // A second ClickOnImagen handler is attached in InitSTO. One click therefore unselects
            // both profiles, unselects every added point and hides the rotation centre.
            _navigationControl.ClickOnImagen += _navigationControl_ClickOnImagen;

            DistinctivePointEntity.FixOnContour = false;

            // IsPressed is compared with true, so a null result is treated as not pressed and
            // gives black. With the image shown, abbreviations use white.
            var backgroundColor = IsPressed(ButtonId.VerImagen) == true ? Colors.White : Colors.Black;

            foreach (var point in Studiable.Cephalometry.AddedDistinctivePoints)
            {
                point.AlternativeAbbreviationColor = backgroundColor;
            }

            UpdateImageForMorphing(navigationControl, studiable);

            CalculateLinesMorphing();

            // Records the initial state after all setup is done, so the first undo returns to the
            // state the step opened with.
            SaveCurrentState();

            ChangeVisibilityImage();
        }

       
       
        /// <summary>
        /// Any move of a structure or distinctive point pushes an undo action. The sender and
        /// distance are not used.
        /// </summary>
        private void structure_Moved(Entity sender, Point distance)
        {
            PushDoAction();
        }

        private void point_Moved(Entity sender, Point distance)
        {
            PushDoAction();
        }

        

        /// <summary>
        /// Clicking the image clears any selection of the upper and lower profile entities.
        /// </summary>
        private void _navigationControl_ClickOnImagen(object sender, Point PuntoImagen)
        {
            _perfilSuperiorEntity.UnSelect();
            _perfilInferiorEntity.UnSelect();
        }
        #region MAIN CONTROLS METHODS
        /// <summary>
        /// Wires selection and click handlers, and when a stage is stored, links the planned
        /// cephalometry to the STO canvas and reads that stage.
        /// </summary>
        private void InitSTO(IDictionary<Enum, object> values)
        {
            // These subscriptions run before the early return, so they apply even when no stage is
            // stored.
            _controlSTOFinal.ChangedShiftType += controlSTOFinal_ChangedShiftType;

            // The explicit DistinctivePointEntity type in this foreach makes a cast of every item,
            // so an added point of any other type throws here.
            foreach (DistinctivePointEntity point in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                point.Selected += distinctivePointEntity_Selected;
            }

            NavigationControl.ClickOnImagen += NavigationControl_ClickOnImagen;

            // Without an Etapa value, the molar points, canvas linking, point ordering and VTO
            // setup below are all skipped.
            if (!values.ContainsKey(STOValueType.State)) return;

            var stage = (StagesSTO)values[STOValueType.State];

            // Molar points and linking come before OrganizeDistinctivePoints and InitVTO, so those
            // steps see points already bound to the STO canvas.
            SetPuntosMolares(_stoDiapocanvas, Treatment.Cephalometry);
            LinkCephalometry(Treatment.Cephalometry, _stoDiapocanvas);

            OrganizeDistinctivePoints(Treatment.Cephalometry);

            InitVTO();

     
            foreach (var point in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                point.Selected += distinctivePointEntity_Selected;
            }

            foreach (var point in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                point.Moved += point_Moved;
            }
       
            foreach (StructureEntity structure in Treatment.Cephalometry.GetStructureEntities())
            {
                structure.Moved += structure_Moved;
            }
           

            // The stage is stored last, after all wiring is done, and the constructor reads it for
            // ChangeStage.
            _actualStage = stage;
        }

        /// <summary>
        /// Clicking empty image area unselects every added point and hides the rotation centre. The
        /// stored per-point centres are kept.
        /// </summary>
        void NavigationControl_ClickOnImagen(object sender, Point PuntoImagen)
        {
            foreach (var point in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                point.UnSelect();    
            }
            _referenceCenterPoint.IsVisible = false;
        }

        /// <summary>
        /// Keeps one selected point and shows that point's rotation centre. Example: select A with
        /// the centre at (10,20), and A gets (10,20). Drag to (30,40), and A becomes (30,40).
        /// Select B, and B gets (30,40). Drag to (50,60), and B becomes (50,60). Reselect A, and
        /// the centre jumps back to (30,40).
        /// </summary>
        private void distinctivePointEntity_Selected(Entity sender)
        {
            foreach (var point in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                if (point==sender)
                {
                    continue;   
                }
                point.UnSelect();            
            }
            // Recorded before the guid test, so the excluded point also becomes the target of
            // later centre moves.
            _previousPointEntity = sender;
            // The point with this guid gets no rotation centre, and the centre's visibility is
            // left unchanged.
            if (((DistinctivePointEntity)sender).BoundTaxonomyElement.Guid.ToString() != "82a8a24a-dd0c-4b8f-aaf1-c9919fd76827")
            {
                //referenciar el punto
                if (!ReferencesCenters.ContainsKey(sender.BoundTaxonomyElement.Guid.ToString()))
                {
                    ReferencesCenters.Add(sender.BoundTaxonomyElement.Guid.ToString(), _referenceCenterPoint.Position);
                }
                else
                {
                    _referenceCenterPoint.Position = ReferencesCenters[sender.BoundTaxonomyElement.Guid.ToString()];
                }

                _referenceCenterPoint.InkCanvasParent = _stoDiapocanvas;
                _referenceCenterPoint.IsVisible = true;
                // Linked and fixed both follow visibility, so a shown centre is linked to its
                // canvas and is draggable, never fixed.
                _referenceCenterPoint.IsLinked = _referenceCenterPoint.IsVisible;
                _referenceCenterPoint.IsFix = !_referenceCenterPoint.IsVisible;

            }
        }


        /// <summary>
        /// Keeps the dictionary in sync while the centre is dragged. The indexer set also creates
        /// an entry if the guid has none yet.
        /// </summary>
        private void referenceCenterPoint_Moved(Entity sender, Point distance)
        {
            if(_previousPointEntity==null)
                return;
            ReferencesCenters[_previousPointEntity.BoundTaxonomyElement.Guid.ToString()] = _referenceCenterPoint.Position;
        }

        /// <summary>
        /// The shift type itself is not used. Any change shows the centre and restores the last
        /// selected point's stored position, if there is one.
        /// </summary>
        private void controlSTOFinal_ChangedShiftType(ShiftType shiftType)
        {
            if (_referenceCenterPoint!= null)
            {
                    _referenceCenterPoint.InkCanvasParent = _stoDiapocanvas;
                    _referenceCenterPoint.IsVisible = true;
                    _referenceCenterPoint.IsLinked = _referenceCenterPoint.IsVisible;
                    _referenceCenterPoint.IsFix = !_referenceCenterPoint.IsVisible;

                if (_previousPointEntity != null && ReferencesCenters.ContainsKey(_previousPointEntity.BoundTaxonomyElement.Guid.ToString()))
                {
                    _referenceCenterPoint.Position = ReferencesCenters[_previousPointEntity.BoundTaxonomyElement.Guid.ToString()];
                }
            }
        }

        /// <summary>
        /// Resolves the step sketches by case-insensitive name prefix from the VTO and STO reports.
        /// Within a loop, a later sketch with the same prefix replaces an earlier one.
        /// </summary>
        private void FillSketchs()
        {
            // The VTO report is required. If it is missing, repVTO is null and the first foreach
            // throws.
            var repVTO = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().GetCurrentReports().FirstOrDefault(e => e.Guid == NewGiocondaModel.VTOGuid);
            var repSTO = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel().GetCurrentReports().FirstOrDefault(e => e.Guid == NewGiocondaModel.STOGuid);

            if (repSTO == null)
            {
                // When no STO report exists, its sketches are searched in the VTO report instead.
                repSTO = repVTO;
            }
            foreach (var s in repVTO.GetDependants<Sketch>())
            {
                // StartsWith matches any name with this prefix, so a name like "VTO PASO 10" would
                // also fill step 1.
                if (s.Name.ToUpper().StartsWith("VTO PASO 1"))
                {
                    _sketchVTO1 = s;
                }

                else if (s.Name.ToUpper().StartsWith("VTO PASO 2"))
                {
                    _sketchVTO2 = s;

                }
                else if (s.Name.ToUpper().StartsWith("VTO PASO 3"))
                {
                    _sketchVTO3 = s;

                }
                else if (s.Name.ToUpper().StartsWith("VTO PASO 4"))
                {
                    _sketchVTO4 = s;

                }
                else if (s.Name.ToUpper().StartsWith("VTO PASO 5"))
                {
                    _sketchVTO5 = s;

                }
            }

            foreach (var s in repSTO.GetDependants<Sketch>())
            {
                // The "VTO PASO 5" sketch seeds all eight STO slots. Enumeration order matters,
                // because if it comes after a specific "STO PASO n" sketch, it overwrites that
                // step.
                if (s.Name.ToUpper().StartsWith("VTO PASO 5"))
                {
                    _sketchSTO1 = s;
                    _sketchSTO2 = s;
                    _sketchSTO3 = s;
                    _sketchSTO4 = s;
                    _sketchSTO5 = s;
                    _sketchSTO5 = s;
                    _sketchSTO6 = s;
                    _sketchSTO7 = s;
                    _sketchSTO8 = s;
                }
                if (s.Name.ToUpper().StartsWith("STO PASO 1"))
                {
                    _sketchSTO1 = s;
                }
                else if (s.Name.ToUpper().StartsWith("STO PASO 2"))
                {
                    _sketchSTO2 = s;

                }
                else if (s.Name.ToUpper().StartsWith("STO PASO 3"))
                {
                    _sketchSTO3 = s;

                }
                else if (s.Name.ToUpper().StartsWith("STO PASO 4"))
                {
                    _sketchSTO4 = s;

                }
                else if (s.Name.ToUpper().StartsWith("STO PASO 5"))
                {
                    _sketchSTO5 = s;

                }
                else if (s.Name.ToUpper().StartsWith("STO PASO 6"))
                {
                    _sketchSTO6 = s;

                }
                else if (s.Name.ToUpper().StartsWith("STO PASO 7"))
                {
                    _sketchSTO7 = s;

                }
                else if (s.Name.ToUpper().StartsWith("STO PASO 8"))
                {
                    _sketchSTO8 = s;

                }
            }
        }
        /// <summary>
        /// Each stage-control accessor casts an entry of StagesControls. The final control is the
        /// same STOFinal instance used by the other STOFinal stages.
        /// </summary>
        private STOName _controlName
        {
            get { return (STOName)StagesControls[StagesSTO.InsertSTOName]; }
        }
        private STOFinal _controlSTOFinal
        {
            get { return (STOFinal)StagesControls[StagesSTO.Final]; }
        }
        private STOVTOFinal _globalControlVTOFinal
        {
            get { return (STOVTOFinal)StagesControls[StagesSTO.InsertDentalChanges]; }
        }
        #endregion

        #region STAGE INMIPLEMENTATION
        /// <summary>
        /// Builds the control for each STO stage. A single STOFinal instance serves all seven
        /// stages from CoordinationArcades to Final, so its state carries across them.
        /// </summary>
        protected override Dictionary<Enum, UserControl> InitalizeStagesDictionary()
        {
            var controlVTOFinal = new STOVTOFinal(NavigationControl, "1. Movimientos dentarios prequirúrgicos");
            var controlSTOFinal = new STOFinal(this, NavigationControl);

            var stagesControl = new Dictionary<Enum, UserControl>
                                    {
                                        { StagesSTO.InsertSTOName, new STOName()},
                                        { StagesSTO.InsertDentalChanges, controlVTOFinal},
                                        { StagesSTO.CoordinationArcades, controlSTOFinal},
                                        { StagesSTO.MaxilarChanges, controlSTOFinal},
                                        { StagesSTO.AutorrotacionMandibular, controlSTOFinal},
                                        { StagesSTO.MandibularChanges, controlSTOFinal},
                                        { StagesSTO.OcclusalPlaneRotation, controlSTOFinal},
                                        { StagesSTO.MentonChanges, controlSTOFinal},
                                        { StagesSTO.Final, controlSTOFinal}
                                    };

            // The superposition button is wired once here, on the shared STOFinal instance.
            controlSTOFinal.botonSuperposicion.Click += botonSuperposicion_Click;

            return stagesControl;
        }

        /// <summary>
        /// The cephalometry, canvas and measures arguments are ignored, and the target canvases are
        /// chosen from their visibility and the stage.
        /// </summary>
        protected override void SetSketch(Sketch sketch, Cephalometry cephalometry = null, Canvas diapocanvas = null, bool isVisibleMeasures = true)
        {
            _sketch = sketch;

            // The original tracing is drawn without measures and coloured black, only while its
            // overlay is visible.
            if (_originalDiapocanvas.Visibility == Visibility.Visible)
            {
                base.SetSketch(sketch, Treatment.BaseCephalometry, _originalDiapocanvas, false);
                SetColor(Colors.Black, Treatment.BaseCephalometry);
            }
            if (_preRelacionCentricaTreatment != null)
            {
                if (_preRelacionCentricaDiapocanvas.Visibility == Visibility.Visible)
                {
                    base.SetSketch(sketch, _preRelacionCentricaTreatment.BaseCephalometry, _preRelacionCentricaDiapocanvas, false);
                }
            }
            // The planned tracing is drawn, with measures, only when the stage's numeric value is
            // above 200. Example: a stage valued 150 draws only the original and pre-centric
            // overlays.
            if ((int)_actualStage > 200)
            {
                base.SetSketch(sketch, Treatment.Cephalometry, _stoDiapocanvas, true);
            }
            // Red is applied to the planned cephalometry on every call, even when the stage check
            // skipped drawing it.
            SetColor(Colors.Red, Treatment.Cephalometry);
        }




        #endregion

        private void ListBoxAnalysisSelectionChangedSTO(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}

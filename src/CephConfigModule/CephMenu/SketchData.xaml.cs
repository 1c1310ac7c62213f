/*
 * Code-behind for the cephalometric configuration screen. It keeps its editing state in nullable
 * fields: whichever of the in-progress measure, guide line, structure or association fields is set
 * decides the active mode, and the Is... properties read those fields. Initialize must run before
 * any editing; it loads the projection's radiograph, the optional photo and the cephalometry, and
 * hooks the canvas mouse events. Cancelling from the description popup undoes only the one
 * unfinished element, clears every association and substitution, then restores the menus. Events
 * let the host window show property menus, move measures in and out of the table, import and
 * receive new draws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Sketch = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Sketch;
using CalculatedParameter = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.CalculatedParameter;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;
using System.Drawing;
using System.Drawing.Imaging;
using Bitmap = System.Drawing.Bitmap;
using Timer = System.Timers.Timer;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu
{
    public sealed partial class SketchData
    {
        private const int Radio = 12;
        private readonly List<AuxPointGuideLines> _allAuxCalculatedPoint = new List<AuxPointGuideLines>();

        private bool _addingPoint;
        private Measure _associatingMeasure;
        private NewDistinctivePoint _associatingNewDistinctivePoint;
        private NewDistinctivePoint _associatingParentNewDistinctivePoint;
        private Point _clickedPoint;
        private MeasureDraw _hoverMeasureDraw;
        private MeasureDrawEntity _hoverMeasureDrawEntity;
        private bool _isCreatingStrucurePressedButton;
        private Draw _lastDraw;
        private MeasureDrawEntity _lastMeasureDrawEntity;
        private Draw _lastMeasureDrawImported;
        private Measure _lastMeasureImported;
        private DistinctivePointEntity _lastSampleDistinctivePointEntity;
        private StructureEntity _lastStructureEntity;
        private NewGuideLine _newGuideLine;
        private Measure _newMeasure;
        private NewStructure _newStructure;
        private GiocondaElement _referenceLine;
        private GiocondaElement _referenceLine2;
        private Sketch _sketch;
        /// <summary>
        /// A non-null pair means a guide line's base point is being substituted;
        /// IsSustituyendoBasePoint reads only this nullity.
        /// </summary>
        private KeyValuePair<NewGuideLine, BasePoint>? _sustituyendoBasePoint;
        /// <summary>
        /// A non-null pair means a measure's calculated parameter is being substituted;
        /// DescriptionPopup_Canceled resets it to null.
        /// </summary>
        private KeyValuePair<Measure, CalculatedParameter>? _sustituyendoParametro;
        private GuidelineEntity _hoverGuideLineEntity;
        /// <summary>
        /// Pairs each timer with the measure it belongs to.
        /// </summary>
        private Dictionary<Timer, Measure> _timers = new Dictionary<Timer, Measure>();
        private const double DistanciaMinimaEntrePuntos = 0.8;
        private const double PrecisionDibujo = 0.15;
        private const double SizeTempContourMarks = 0.5;
        private readonly List<Point> _contourTempPoints = new List<Point>();
        private bool _perfilDibujado = false;
        private readonly PathFigure _pathFigurePerfil = new PathFigure();
        private readonly List<Ellipse> _tempEllipses = new List<Ellipse>();
        private readonly Path _patOri = new Path();
        private PolyBezierSegment _bezOri;
        private StadisticMeasurePropertieDropDownMenu _addingMeasure;
        /// <summary>
        /// When set, this overrides the parameter count as the current measure step; see
        /// _measureStep.
        /// </summary>
        private int? _onlyForRepeaterMeasureStep = null;
        private int _repeaterStep = 0;
        /// <summary>
        /// A non-null pair holds the drop-down menu and structure during discardable-point
        /// association; DescriptionPopup_Canceled resets it to null.
        /// </summary>
        private KeyValuePair<DiscardableStructureDropDownMenu, NewStructure>? _associateDiscadablePoint;


        /// <summary>
        /// Chains to the main constructor with null, so _sketch stays null until Initialize assigns
        /// it.
        /// </summary>
        public SketchData()
            : this(null)
        {
        }

        public SketchData(Sketch sketch)
        {
            InitializeComponent();
            if (sketch != null)
            {
                _sketch = sketch;
            }
            // Runs after InitializeComponent, because it hides named menu controls that only exist
            // from then on.
            inicialiceSuperposicion();
            DescriptionPopup.Canceled += DescriptionPopup_Canceled;
            DescriptionPopup.NoMoreRepeaterPressed += DescriptionPopup_NoMoreRepeaterPressed;
            IsVisibleChanged += SketchData_IsVisibleChanged;
        }

        private void SketchData_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
            }
        }
         
        private bool IsSustituyendoParametro
        {
            get { return _sustituyendoParametro != null; }
        }

        public DistinctivePointEntity UltimoPuntoSeleccionado
        {
            get { return _lastSampleDistinctivePointEntity; }
        }

        private bool IsSustituyendoBasePoint
        {
            get { return _sustituyendoBasePoint != null; }
        }

        private bool IsCreatingMeasure
        {
            get { return _newMeasure != null; }
        }

        private bool IsAssociatingCalculus
        {
            get { return _associatingNewDistinctivePoint != null; }
        }

        private bool IsAssociatingMeasure
        {
            get { return _associatingMeasure != null; }
        }

        private bool IsAssociateDiscardablePoint
        {
            get { return _associateDiscadablePoint != null; }
        }

        private bool IsAssociatingParentNewDistinctivePoint
        {
            get { return _associatingParentNewDistinctivePoint != null; }
        }
         
        private bool IsCreatingGuideLine
        {
            get { return _newGuideLine != null; }
        }
         
        /// <summary>
        /// Index of the measure parameter now being requested. It is the override if one is set,
        /// otherwise the number of parameters already collected. For example, two collected
        /// parameters give step 2, which is the third parameter. Reading it with no override needs
        /// _newMeasure to be non-null.
        /// </summary>
        private int _measureStep
        {
            get { return _onlyForRepeaterMeasureStep ?? _newMeasure.Calculus.Parameters.Count; }
            set { _onlyForRepeaterMeasureStep = value;}
        }

        /// <summary>
        /// Number of parameters already collected for the point whose calculus is being associated;
        /// it needs _associatingNewDistinctivePoint to be non-null.
        /// </summary>
        private int _calculusStep
        {
            get { return _associatingNewDistinctivePoint.Calculus.Parameters.Count; }
        }

        private bool IsCreatingStructure
        {
            get { return _newStructure != null; }
        }
         

        /// <summary>
        /// In a superposition report, the calculation menus and the structure item are hidden and
        /// stay hidden for the life of this control.
        /// </summary>
        private void inicialiceSuperposicion()
        {
            if (ReportsMenu.EditingReport.IsSuperPosition)
            {
                menuCalculos.Visibility = Visibility.Hidden;
                menuCalculosCompuestos.Visibility = Visibility.Hidden;
                Estructura.Visibility = Visibility.Hidden;
            }
        }

        public event CreatingDrawHandler CreatingDraw;
        public event ShowPropiertiesMenuHandler ShowPropiertiesMenu;
        public event MeasureInTableHandler MeasureInTable;
        public event MeasureInTableHandler MeasureOutTable;
        public event CancelHandler CancelProperties;
        public event ImportHandler Importar;

        /// <summary>
        /// Only one unfinished element is cancelled, checked in the order guide line, structure,
        /// measure. The remaining state is cleared no matter which mode was active.
        /// </summary>
        private void DescriptionPopup_Canceled()
        {
            var eliminarGuidelineInterseccion = false;
            if (IsCreatingGuideLine)
            {
                CancelGuideLine(_newGuideLine);
                // Nulling the field before the cleanup below matters:
                // DeleteUselessNewDistinctivePoints spares points that _newGuideLine or
                // _newMeasure still depend on, so leaving them set would keep the abandoned
                // element's points.
                _newGuideLine = null;
                eliminarGuidelineInterseccion = true;
            }
            else if (IsCreatingStructure)
            {
                CancelStructure();
                _newStructure = null;
            }
            else if (IsCreatingMeasure)
            {
                CancelMeasure(_newMeasure, true);
                _newMeasure = null;
                eliminarGuidelineInterseccion = true;
            }
            if (eliminarGuidelineInterseccion)
            {
                // Property menus and orphaned points are dealt with only for a guide line or
                // measure, not for a structure.
                OnCancelProperties(null);
                DeleteUselessNewDistinctivePoints();
            }
            _sustituyendoBasePoint = null;
            _sustituyendoParametro = null;
            _addingMeasure = null;
            if (_associatingParentNewDistinctivePoint != null)
            {
                // The parent point keeps its data and is only told to refresh.
                _associatingParentNewDistinctivePoint.OnChangedInnerProtperty();
                _associatingParentNewDistinctivePoint = null;
            }
            if (_associatingNewDistinctivePoint != null)
            {
                // The half-built calculus is thrown away before the change notification, so
                // listeners see the point without it.
                _associatingNewDistinctivePoint.Calculus = null;
                _associatingNewDistinctivePoint.OnChangedInnerProtperty();
                _associatingNewDistinctivePoint = null;
            }
            _associatingMeasure = null;
            _associateDiscadablePoint = null;
            DescriptionPopup.Hide();
            // Re-enables the menu and canvas hit testing, so the user can pick new actions again.
            Menu.IsHitTestVisible = true;
            MenuItemLineaGuiaANDEstrucuture.IsEnabled = true;
            controlNavigation.IsHitTestVisible = true;
        }
         

        /// <summary>
        /// Removes added points that neither the sketch nor the element still being built depends
        /// on. A point survives if the sketch, _newMeasure or _newGuideLine uses it. It is also
        /// left alone unless its entity is both linked and visible. ToDictionary throws if two
        /// added points bind the same element, and the cast throws if a bound element is not a
        /// NewDistinctivePoint.
        /// </summary>
        private void DeleteUselessNewDistinctivePoints()
        {
            var buildedPoints =
                    ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.AddedDistinctivePoints.ToDictionary(
                            e => (NewDistinctivePoint)e.BoundTaxonomyElement, e => e);
            // Except yields the added points missing from the sketch's dependants, so points
            // already used by saved elements are never candidates.
            foreach (var uselessPoint in buildedPoints.Keys.Except(_sketch.GetDependants<NewDistinctivePoint>()))
            {
                if (_newMeasure != null && _newMeasure.GetDependants<NewDistinctivePoint>().Contains(uselessPoint))
                {
                    continue;
                }
                if (_newGuideLine != null && _newGuideLine.GetDependants<NewDistinctivePoint>().Contains(uselessPoint))
                {
                    continue;
                }
                if (buildedPoints[uselessPoint].IsLinked && buildedPoints[uselessPoint].IsVisible)
                {
                    DeleteNewDistintivePointIsCancel(uselessPoint, buildedPoints[uselessPoint]);
                }
            }
        }

        /// <summary>
        /// Ends the repeated input. The step jumps to the parameter just after the Repeater; for
        /// example, a repeater at index 2 gives step 3. If the operation has no Repeater, FindIndex
        /// returns -1 and the step becomes 0.
        /// </summary>
        private void DescriptionPopup_NoMoreRepeaterPressed()
        {
            var operation = _newMeasure.Calculus.Operation;
            _measureStep = operation.Parameters.FindIndex(e => e.ParameterType == ParameterType.RepeaterEnd) + 1;
            NextParameter(true);
            // Cleared only after NextParameter has used the current measure.
            _newMeasure = null;
        }

        /// <summary>
        /// Returns the subscriber's answer, or false when nobody listens. The delegate is copied
        /// first so an unsubscribe between the null check and the call cannot cause a null call.
        /// </summary>
        private bool OnShowPropiertiesMenu(GiocondaElement giocondaElement, bool isNew)
        {
            var ret = false;
            var handler = ShowPropiertiesMenu;
            if (handler != null)
            {
                ret = handler(giocondaElement, isNew);
            }
            return ret;
        }

        private void OnCancelProperties(GenericMenu sender)
        {
            var handler = CancelProperties;
            if (handler != null)
            {
                handler(sender);
            }
        }

        /// <summary>
        /// With a subscriber, a non-null measure replaces _newMeasure, and null re-sends the
        /// measure already in progress. With no subscriber, _newMeasure is left untouched.
        /// </summary>
        private void OnMeasureInTable(Measure measure, bool isAssociatingMeasure)
        {
            var handler = MeasureInTable;
            if (handler != null)
            {
                if (measure != null)
                {
                    _newMeasure = measure;
                }
                handler(_newMeasure, isAssociatingMeasure);
            }
        }

        private void OnImportar(Type type)
        {
            var handler = Importar;
            if (handler != null)
            {
                handler(type);
            }
        }

        private void OnMeasureOutTable(Measure measure, bool isAssociatinMeasure)
        {
            var handler = MeasureOutTable;
            if (handler != null)
            {
                handler(measure, isAssociatinMeasure);
            }
        }

        /// <summary>
        /// Listeners always receive the current _sketch as the owner of the new draw.
        /// </summary>
        private void OnCreatingDraw(Draw newDraw)
        {
            var handler = CreatingDraw;
            if (handler != null)
            {
                handler(_sketch, newDraw);
            }
        }

        /// <summary>
        /// Sets up the screen for a sketch. Each call subscribes the three canvas handlers again.
        /// </summary>
        public void Initialize(Sketch sketch)
        {
            controlNavigation.InkCanvas.PreviewMouseLeftButtonDown += InkCanvas_PreviewMouseLeftButtonDown;
            controlNavigation.InkCanvas.PreviewMouseUp += InkCanvas_PreviewMouseLeftButtonUp;
            controlNavigation.InkCanvas.PreviewMouseMove += InkCanvas_PreviewMouseMove;
            DescriptionPopupSuperior.Hide();
            DescriptionPopup.Hide();

            // The loading window is hidden in the finally block, so it closes even when loading
            // throws.
            FenraNix.Cargando.MostrarVentanaCargando("Cargando puntos");
            try
            {
                BitmapSource rotatedImage = null;
                IDictionary<string, double> rotatedSettings = null;
                _sketch = sketch;
                // First throws if no projection in the model matches the sketch's projection Guid.
                var projection = NewGiocondaModel.GetNewGiocondaModel(false, false).Projections.First(e => e.Guid.Equals(_sketch.GuidProjection));
                // The photo is optional: it is loaded only when the projection names one and the
                // active study has an image of that type. Otherwise null image and settings are
                // passed on.
                if (projection.MainPhoto != null)
                {
                    var rotatedImageTemp = ReportsMenu.ExampleCase.ActiveStudy.Images.FirstOrDefault(e => e.ImageType == projection.MainPhoto);
                    if (rotatedImageTemp != null)
                    {
                        rotatedImage = rotatedImageTemp.GetOriginalBitmap();
                        rotatedSettings = rotatedImageTemp.ImageSettings;
                    }
                }
                // The cephalometry is refreshed before the images are set up. Draw and point
                // dependants are computed afterwards, once the images are in place.
                UpdateCephalometry();
                controlNavigation.InicializarImagenes(projection.MainRx.GetOriginalBitmap(), rotatedImage, projection.MainRx.ImageSettings, rotatedSettings);
                ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.CalculateDrawDependants();
                ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.CalculatePointDependants();
            }
            finally
            {
                FenraNix.Cargando.OcultarVentanaCargando();
            }
        }
    }
}

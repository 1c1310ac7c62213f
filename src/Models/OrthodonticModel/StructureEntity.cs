/*
 * Draws one anatomical outline as a Bézier curve in one of two modes. In calculated mode, a
 * structure script turns distinctive-point and control-point positions into the curve's point
 * list. In hand-edited mode, the curve is shaped by anchor lines laid over its nodes, and anchors
 * can be added or removed by right-clicking. Initialize, RecalculateStructure and UpdateVisibility
 * are the shared path that every constructor, mode switch, transform and redraw runs through. The
 * curve itself lives in one owned BezierEntity that the entity keeps alive for its whole life.
 * Moves and edits are pushed into the bound taxonomy's sample data whenever IsTaxonomies is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Commons;
using PointCollection = Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.PointCollection;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    /// <summary>
    /// Owns the BezierEntity and three child lists: anchor lines for hand-edited mode, control
    /// points for calculated mode, and the distinctive points whose movement drives the script. A
    /// calculated structure uses the control points and distinctive points. A hand-edited one uses
    /// the anchor lines. Switching modes tears down one set and builds the other.
    /// </summary>
    public class StructureEntity : BoundEntity
    {
        private const double DefaultReducedOpacity = 1;

        /// <summary>
        /// Opacity given to the whole structure while it is visible and selected in hand-edited
        /// mode; unselected visible structures go back to DefaultOpacity.
        /// </summary>
        private const double DefaultExtendedOpacity = .85;

        #region Events
        #region AnchorPoint

        /// <summary>
        /// True once a handler is attached to AddedAnchorPoint. Both the add accessor and
        /// OnAddedAnchorPoint check this flag.
        /// </summary>
        private bool _addedHandlerAddedAnchorPoint;
        public delegate void AnchorPointHandler(Entity sender,
                                                ContourLineEntity firstLine,
                                                ContourLineEntity secondLine,
                                                Point oldFirstShift,
                                                Point oldSecondShift,
                                                Point oldFirstShiftPreviousPosition,
                                                Point oldSecondShiftPreviousPosition,
                                                int segment);

        private event AnchorPointHandler _addedAnchorPoint;
        public event AnchorPointHandler AddedAnchorPoint
        {
            // The event holds at most one subscriber. The first add attaches it, and any later add
            // drops every existing handler before attaching the new one, so the latest subscriber
            // replaces the earlier one.
            add
            {
                if (!_addedHandlerAddedAnchorPoint)
                {
                    _addedAnchorPoint += value;
                    _addedHandlerAddedAnchorPoint = true;
                }
                else
                {
                    _addedAnchorPoint = null;
                    _addedAnchorPoint += value;
                }
            }
            // Removing clears the whole invocation list and resets the flag, whatever delegate is
            // passed. When no handler was attached, the call does nothing.
            remove
            {
                if (_addedHandlerAddedAnchorPoint)
                {
                    _addedAnchorPoint -= value;
                    _addedAnchorPoint = null;
                    _addedHandlerAddedAnchorPoint = false;
                }
            }
        }

        /// <summary>
        /// Flag for RemovedAnchorPoint, with the same single-subscriber rule as the added event
        /// above.
        /// </summary>
        private bool _addedHandlerRemovedAnchorPoint;
        private event AnchorPointHandler _removedAnchorPoint;
        public event AnchorPointHandler RemovedAnchorPoint
        {
            add
            {
                if (!_addedHandlerRemovedAnchorPoint)
                {
                    _removedAnchorPoint += value;
                    _addedHandlerRemovedAnchorPoint = true;
                }
                else
                {
                    _removedAnchorPoint = null;
                    _removedAnchorPoint += value;
                }
            }
            remove
            {
                if (_addedHandlerRemovedAnchorPoint)
                {
                    _removedAnchorPoint -= value;
                    _removedAnchorPoint = null;
                    _addedHandlerRemovedAnchorPoint = false;
                }
            }
        }

        public void OnAddedAnchorPoint(ContourLineEntity firstLine, ContourLineEntity secondLine, Point oldFirstShift, Point oldSecondShift, Point oldFirstShiftPreviousPosition, Point oldSecondShiftPreviousPosition, int segment)
        {
                // The taxonomy sample point list is refreshed whether or not a subscriber exists.
                // Adding an anchor with nobody listening still refreshes the sample collection.
                AnchorPointHandler handler = _addedAnchorPoint;
                if (handler != null && _addedHandlerAddedAnchorPoint)
                {
                    handler(this, firstLine, secondLine, oldFirstShift, oldSecondShift, oldFirstShiftPreviousPosition, oldSecondShiftPreviousPosition, segment);
                }


                OnUpdatePointCollection();
        }

        //Método que actualiza la posición en la taxonomía sample de cada collection de puntos al añadir o quitar puntos de contorno
        private void OnUpdatePointCollection()
        {
            // Copies the full current point list, which is concatenated when the curve is split,
            // into the bound structure's sample data. It does nothing unless IsTaxonomies is set.
            if (IsTaxonomies)
            {
                (base.BoundTaxonomyElement as StructureDraw).NewStructure.SamplePointCollection = this.PointCollection;
            }
        }

        //Método que acualiza la posición en la taxonomía sample de cada punto de control presente en la estructura
        private void OnUpdateControlPoints()
        {
            // Writes the control-point name/position map into the sample data, then copies each
            // associated distinctive point's current position into its own taxonomy element.
            if (IsTaxonomies)
            {
                (base.BoundTaxonomyElement as StructureDraw).NewStructure.SampleControlPoints = this.ControlPoints;

                foreach (var item in _associateDistinctivePointEntities)
                {
                    (item.BoundTaxonomyElement as NewDistinctivePoint).SamplePosition = item.Position;
                }
            }
        }


        public void OnRemovedAnchorPoint(ContourLineEntity firstLine, ContourLineEntity secondLine, Point oldFirstShift, Point oldSecondShift, Point oldFirstShiftPreviousPosition, Point oldSecondShiftPreviousPosition, int segment)
        {
            AnchorPointHandler handler = _removedAnchorPoint;
            if (handler != null && _addedHandlerRemovedAnchorPoint)
                handler(this, firstLine, secondLine, oldFirstShift, oldSecondShift, oldFirstShiftPreviousPosition, oldSecondShiftPreviousPosition, segment);

            // As in the added case, the removal path always refreshes the taxonomy sample
            // collection, even when no handler is attached.
            OnUpdatePointCollection();
        }



        #endregion
        #endregion

        #region Attributes

        public static double GetDefaultContourThickness
        {
            // Converts the preference thickness by dividing by ten, so a stored value of 15 gives
            // a stroke of 1.5.
            get{return Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences.Settings.ContourSettings.Grosor / 10d;}
        }
        public double DefaultContourThickness = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences.Settings.ContourSettings.Grosor / 10d;
        private readonly Color DefaultContourColor = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences.Settings.ContourSettings.Color;
        private readonly Color DefaultSelectedContourColor = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences.Settings.ContourSettings.ColorSelected;
        /// <summary>
        /// Guids for the points, kept in the same order as the curve's points. They are filled only
        /// by the dictionary constructor and read back by IddizedPointCollection.
        /// </summary>
        private readonly List<Guid> _guidsPoint=new List<Guid>();
        private readonly Color DefaultControlPointsColor = Colors.Red;
        private readonly Color DefaultSelectedStructureLineColor = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences.Settings.StructureSettings.ColorSelected;
        private readonly Color DefaultStructureLineColor = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences.Settings.StructureSettings.Color;
        private double DefaultStructureThickness = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences.Settings.StructureSettings.Grosor / 10d;
        /// <summary>
        /// Anchor lines in the order Initialize builds them: the first contour line, then a
        /// FirstShift/SecondShift pair for every inner node, then a final SecondShift for the last
        /// node.
        /// </summary>
        private readonly List<ContourLineEntity> _anchorLines = new List<ContourLineEntity>();
        /// <summary>
        /// Distinctive points this structure depends on. For a calculated structure they come from
        /// the script's '#' output variables. For a hand-edited one ReCalculateDrawDependants
        /// rebuilds them from the cephalometry. Position moves them with the structure.
        /// </summary>
        private readonly List<DistinctivePointEntity> _associateDistinctivePointEntities = new List<DistinctivePointEntity>();
        private readonly ICollection<ControlPointEntity> _controlPointEntities = new List<ControlPointEntity>();
        private readonly ICollection<DistinctivePointEntity> _distinctivePointEntitys = new List<DistinctivePointEntity>();
        private bool _isHidden;
        /// <summary>
        /// Public flag that no code here reads or writes after its initializer.
        /// </summary>
        public bool IsInsertedThisSession=false;
        /// <summary>
        /// True after SeveralPointCollection has been assigned, meaning the curve is split into
        /// several point collections. The single-collection PointCollection setter refuses to run
        /// while it is set.
        /// </summary>
        private bool _isServeralPointAssigned = false;
        private bool _isTaxonomies;
        private const int ControlPointSize = 3;



        private const double DefaultOpacity = 1;
        private BezierEntity _bezierEntity;
        #endregion
        /// <summary>
        /// An explicit mode override. While it is null, the mode follows whether the structure's
        /// script is non-empty.
        /// </summary>
        private bool? _isCalculatedStructure;

        #region .ctor

        public StructureEntity(StructureDraw structure,
                               PointCollection pointCollection,
                               Cephalometry cephalometry,
                               Canvas inkCanvasParent)
            : base(inkCanvasParent, structure, cephalometry)
        {
            // A calculated structure ignores the given points and builds its curve by running the
            // script. A hand-edited one builds the curve and its anchor lines from
            // pointCollection.
            if (IsCalculatedStructure)
                Initialize(new Dictionary<Guid, Point>());
            else
                Initialize(pointCollection);
        }
        public StructureEntity(StructureDraw structure,
                               PointCollection pointCollection,
                               Cephalometry cephalometry)
            : base(structure, cephalometry)
        {
            if (IsCalculatedStructure)
                Initialize(new Dictionary<Guid, Point>());
            else
                Initialize(pointCollection);
        }
        //Constructor para cuando quiero inicializar con todos los nodos y anchorLines coincidentes con su indice en les point recolection
        // e un diccionario
        public StructureEntity(StructureDraw structure,
                               Dictionary<Guid, Point> iddizedPoints, Cephalometry cephalometry)
            : base(structure, cephalometry)
        {
            // The key order from the dictionary enumeration becomes the guid order later used by
            // IddizedPointCollection. The guids are stored before initialization so that order is
            // already in place.
            List<Point> points=new List<Point>();
            foreach (var keyValuePair in iddizedPoints)
            {
                _guidsPoint.Add(keyValuePair.Key);
                points.Add(keyValuePair.Value);
            }
            // A calculated structure calls the dictionary overload of Initialize, which loads
            // control points from the script and recalculates the curve. A hand-edited one builds
            // the curve and its anchor lines from the given positions.
            if (IsCalculatedStructure)
                Initialize(iddizedPoints);
            else
                Initialize(new PointCollection(points));
        }




        public StructureEntity(StructureDraw structureDraw, Cephalometry cephalometry)
                 :base(structureDraw, cephalometry)
        {
            // For a hand-edited structure this constructor does no initialization, so the
            // BezierEntity and anchor lines are not created here.
            if(this.IsCalculatedStructure)
                Initialize(new Dictionary<Guid, Point>() );
            else
            {
                ;
            }
        }

        #endregion

        #region Properties
        #region CalculatedStructure

        public bool IsCalculatedStructure
        {
            get
            {
                var structure = (StructureDraw)BoundTaxonomyElement;
                // When no override has been set, any non-empty script makes the structure count as
                // calculated.
                return _isCalculatedStructure ?? !string.IsNullOrEmpty(structure.NewStructure.Script);
            }
            set
            {
                // Leaving calculated mode disposes the control points and removes this structure
                // from each distinctive point's dependants. The anchor lines are not rebuilt here,
                // so the caller has to call Initialize with a point collection, as the right-click
                // handler does.
                if (value == false)
                {
                    //Eliminar todos los puntos de control
                    foreach (var controlPointEntity in _controlPointEntities)
                    {
                        controlPointEntity.Dispose();
                    }
                    _controlPointEntities.Clear();
                    //Quitar la lista de estructuras dependientes de los distinctivepoints menos el propio
                    foreach (var distinctivePointEntity in _associateDistinctivePointEntities)
                    {
                        distinctivePointEntity.DependentStructures.Remove(this);
                    }
                    _associateDistinctivePointEntities.Clear();
                }
                else
                {
                    // Entering calculated mode unhooks and disposes every anchor line, then
                    // reinitializes from the script. The override is stored before Initialize, so
                    // code run inside Initialize already sees calculated mode.
                    _bezierEntity.IsMovable = true;

                    //Eliminar las lineas de ancla, los puntos de control vendrán en Initialize->RecalculateStructure
                    foreach (var anchorLine in _anchorLines)
                    {
                        anchorLine.Moved -= ContourLine_Moved;
                        anchorLine.Moving -= ContourLine_Moving;
                        anchorLine.Selected -= Entity_Selected;
                        anchorLine.Dispose();
                    }
                    _anchorLines.Clear();
                    _isCalculatedStructure = value;
                    Initialize(new Dictionary<Guid, Point>());
                    //Variar la visibilidad un poco
                    UpdateVisibility();
                }
                _isCalculatedStructure = value;
            }
        }
        public bool IsTaxonomies
        {
            get
            {
                return _isTaxonomies;
            }
            set
            {
                _isTaxonomies = value;
            }
        }

        /// <summary>
        /// Passes straight through to the BezierEntity. RecalculateStructure sets it from the
        /// script result's start point.
        /// </summary>
        public Point StartPoint
        {
            get { return _bezierEntity.StartPoint; }
            set { _bezierEntity.StartPoint = value; }
        }

        #endregion
        #region AnchorLines

        public List<ContourLineEntity> AnchorLines
        {
            get { return _anchorLines; }
        }

        #endregion

        #region AlternativeOutlineColor

        /// <summary>
        /// Outline colour override. UpdateVisibility falls back to the preference contour colour
        /// when this is null. A calculated, unselected structure passes the value, null included,
        /// straight to the curve.
        /// </summary>
        private Color? _alternativeOutlineColor;
        public Color? AlternativeOutlineColor
        {
            get { return _alternativeOutlineColor; }
            set
            {
                _alternativeOutlineColor = value;
                UpdateVisibility();
            }
        }

        #endregion

        #region Thickness

        public double Thickness
        {
            get { return _bezierEntity.Thickness; }
            set { _bezierEntity.Thickness = value; }
        }

        #endregion

        #region PenStyle

        /// <summary>
        /// Public setting that nothing in this class reads.
        /// </summary>
        public PenStyle PenStyle { get; set; }
        #endregion

        #region PointArray

        /// <summary>
        /// Builds a fresh dictionary on every read, pairing each curve point with the stored guid
        /// at the same index. Points beyond the stored guids get a new random guid on each call.
        /// For example, with 2 stored guids and 4 points, the last two keys differ between reads.
        /// </summary>
        public Dictionary<Guid, Point> IddizedPointCollection
        {
            get
            {
                Dictionary<Guid, Point> iddizedPositions = new Dictionary<Guid, Point>();
                for (int i = 0; i < _bezierEntity.PointCollection.Count; i++)
                {
                    var id = Guid.NewGuid();
                    if (_guidsPoint.Count>i)
                    {
                        id = _guidsPoint[i];
                    }
                    iddizedPositions.Add(id, _bezierEntity.PointCollection[i]);
                }
                return iddizedPositions;
            }
        }
        public PointCollection PointCollection
        {
            get
            {
                // Returns null once the entity is disposed, or while no BezierEntity exists yet.
                if (IsDiposed) return null;
                // For a split curve, the first collection is taken whole and every later one adds
                // only its Tail. The result is a new PointCollection, so editing it does not
                // change the curve.
                if (_isServeralPointAssigned)
                {
                    List<Point> concatenatedList = new List<Point>();
                    bool isFirstTime = true;
                    foreach (PointCollection collection in _bezierEntity.SeveralPointCollection)
                    {
                        if (isFirstTime)
                        {
                            isFirstTime = false;
                            concatenatedList.AddRange(collection.GetPoints);
                        }
                        else
                        {
                            concatenatedList.AddRange(collection.Tail);
                        }
                    }
                    return new PointCollection(concatenatedList);
                }
                else if(_bezierEntity != null) return _bezierEntity.PointCollection;
                else return null;
            }
            set
            {
                if (IsDiposed)return;
                if (_isServeralPointAssigned)
                {
                    // A split curve cannot take a single collection. Unbreak is the way back to
                    // one collection.
                    throw new Exception("No se puede reasignar una colección sencilla a una colección múltiple");
                }
                //Si se va a cambiar una estructura. Habrá de cambiar las posiciones de los anchor points según la entinda
                //OJO se ha hecho un hackeo para controlar algún caso exraño,el número de puntos igual es 2 o más
                if (_bezierEntity != null && value.Count == _bezierEntity.PointCollection.Count && _anchorLines.Count>0)
                {
                    // Points run as start, then three points per segment. The first line takes
                    // value[0] and value[1], and j starts at 2. The next FirstShift takes
                    // A=value[3] and B=value[4]. Its SecondShift takes A=value[3] and B=value[2],
                    // then j moves on to 5. So each node at j+1 anchors a line to the next
                    // segment's first control point and one to the previous segment's second
                    // control point.
                    int j = 0;
                    _anchorLines[0].PointA = value[j++];
                    _anchorLines[0].PointB = value[j++];
                    for (var i = 1; i < _anchorLines.Count; i++)
                    {
                        switch (_anchorLines[i].ContourLineType)
                        {
                            case ContourLineType.SecondShift:
                                _anchorLines[i].PointA = value[j + 1];
                                _anchorLines[i].PointB = value[j ];
                                j += 3;
                                break;

                            case ContourLineType.FirstShift:
                                _anchorLines[i].PointA = value[j + 1];
                                _anchorLines[i].PointB = value[j + 2];
                                break;
                        }
                    }
                }
                else
                {
                    Initialize(value);
                }
                // While the global IsVTOing flag is set, dependants are rebuilt and any anchor
                // point lying within 0.01 of an associated distinctive point is pinned
                // permanently. For example, an anchor at (10,10) next to a point at (10.005,10) is
                // pinned.
                if (IsVTOing)
                {
                    ReCalculateDrawDependants();
                    foreach (var anchorLine in _anchorLines)
                    {
                        if (_associateDistinctivePointEntities.
                                Any(e => anchorLine.AnchorPoint!=null && Point.Subtract(e.Position, anchorLine.AnchorPoint.Position).Length < 0.01))
                        {
                            anchorLine.AnchorPoint.IsFix = true;
                            anchorLine.AnchorPoint.IsPermantentlyFixed = true;
                        }
                    }
                }
            }
        }
        public bool IsServeralPointAssigned
        {
            get { return _isServeralPointAssigned; }
        }
        public List<PointCollection> SeveralPointCollection
        {
            get { return _bezierEntity.SeveralPointCollection; }
            set
            {
                // A split needs at least two collections. The curve is first reset to an empty
                // collection and its anchor lines are unlinked and dropped, because anchors
                // describe a single unsplit curve.
                if (value.Count < 2)
                {
                    throw new Exception("Debe asignar más de una colección de puntos para dividir una estructura");
                }
                //Volver a icializar el _bezier Entity
                BasicInitialialize(new PointCollection());
                _isServeralPointAssigned = true;
                //borrar todos los anchor points
                foreach (var contourLineEntity in _anchorLines)
                {
                    contourLineEntity.Unlink(true);
                }
                _anchorLines.Clear();
                _bezierEntity.SeveralPointCollection = value;
                UpdateVisibility();
            }
        }
        #endregion
        #region IsFix

        public override bool IsFix
        {
            get { return base.IsFix; }

            set
            {
                if (IsDiposed)
                {
                    return;    
                }
                base.IsFix = value;
                // In calculated mode, fixing stops the curve from being dragged and fixes every
                // control point and associated distinctive point. In hand-edited mode, only the
                // anchor lines follow the flag. The curve's own IsFix flag is updated in both
                // modes.
                if (IsCalculatedStructure)
                {
                    _bezierEntity.IsMovable = !value;
                    foreach (var controlPointEntity in _controlPointEntities)
                    {
                        controlPointEntity.IsFix = value;
                    }
                    foreach (var distinctivePointEntity in _associateDistinctivePointEntities)
                    {
                        distinctivePointEntity.IsFix = value;
                    }
                }
                else
                {
                    foreach (var anchorLine in _anchorLines)
                    {
                        anchorLine.IsFix = IsFix;
                    }
                }
                if (_bezierEntity != null)
                {
                    _bezierEntity.IsFix = this.IsFix;
                }
            }
        }

        #endregion

        #region IsHidden

        public bool IsHidden
        {
            get { return _isHidden; }
            set
            {
                if (_isHidden != value)
                {
                    _isHidden = value;
                    UpdateVisibility();
                }
            }
        }

        #endregion

        #region IsVisible

        public override bool IsVisible
        {
            get
            {
                // Visible only when the base visibility flag is on and the structure is not
                // hidden. Each setter triggers UpdateVisibility only when its own flag actually
                // changes.
                return _isVisible && !_isHidden;
            }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    UpdateVisibility();
                }
            }
        }

        #endregion

        #region InkCanvasParent

        public override Canvas InkCanvasParent
        {
            get { return base.InkCanvasParent; }

            set
            {
                // Children are moved to the new canvas before the base class, so anchor lines and
                // control points go onto the same canvas as the curve.
                foreach (var anchorLine in AnchorLines)
                {
                    anchorLine.InkCanvasParent = value;
                }
                foreach (var controlPointEntity in _controlPointEntities)
                {
                    controlPointEntity.InkCanvasParent = value;
                }
                base.InkCanvasParent = value;
            }
        }

        #endregion
       
        public double? AlternativeThickness { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsInvariant { get; set; }

        #endregion

        #region Public Methods
        public void RecalculateStructure(bool isInit = false)
        {
            // Returns at once while IsInvariant is set. Position sets it for the whole duration of
            // a move, so recalculations requested during that window do nothing.
            if (IsInvariant) return;
            Dictionary<string, object> m_variables = new Dictionary<string, object>();
            // The width is read before the script runs and written back after the new point
            // collection is assigned. This keeps the stroke width the curve had before the call.
            double thickness = _bezierEntity.Thickness;
            //Inicializar las variables del script con los puntos distintivos
            foreach (var item in _cepahlometry.AddedDistinctivePoints)
            {
                Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.Draw.PuntoBoo variableValue = new Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.Draw.PuntoBoo();
                variableValue.PuntoX = item.Position.X;
                variableValue.PuntoY = item.Position.Y;

                // Each distinctive point becomes a script variable named by its abbreviation. An
                // abbreviation starting with a digit is prefixed with VARIABLEPUNTO, so "6A"
                // becomes "VARIABLEPUNTO6A". When two points share a key, the first one wins.
                var key = ((NewDistinctivePoint)item.BoundTaxonomyElement).Abbreviation;
                if (key[0] >= '0' && key[0] <= '9')
                {
                    key = "VARIABLEPUNTO" + key;
                }
                if (!m_variables.Keys.Contains(key))
                {
                    m_variables.Add(key, variableValue);
                }
            }
            //Inicializar las variables del script con los puntos de control
            foreach (ControlPointEntity item in _controlPointEntities)
            {
                Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.Draw.PuntoBoo variableValue = new Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.Draw.PuntoBoo();
                variableValue.PuntoX = item.Position.X;
                variableValue.PuntoY = item.Position.Y;
                if (!m_variables.ContainsKey(item.Name))
                {
                    m_variables.Add(item.Name, variableValue);
                }
            }
            var structure = (StructureDraw)BoundTaxonomyElement;
            var script = structure.NewStructure.Script;
            // The script reads the input variables and returns its output in the same variable
            // map. A failed run is logged and leaves the curve and control points unchanged.
            var scriptExecuted = Scripts.Execute(m_variables, script, out m_variables);
            if (!scriptExecuted)
            {
                Log.AddEntry("El script de la estructura \"" + structure.NewStructure.Name + "\" contiene algún error", LogType.ERROR, VerboseMode.Normal, false);
                return;
            }
            else
            {
                //Recalcular el punto de control si procede
                Point p;
                // Each control point takes the position the script left in its variable. Setting
                // _movementSender to this marks the move as coming from the structure, so the
                // control point does not push the move back.
                foreach (ControlPointEntity item in _controlPointEntities)
                {
                    if (m_variables[item.Name] != null)
                    {
                        var point = (Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.Draw.PuntoBoo)m_variables[item.Name];
                        p = new Point(point.PuntoX, point.PuntoY);
                        item._movementSender = this;
                                           item.Position = p;
                    }
                }
                if (!m_variables.ContainsKey("ResultPointList"))
                {
                    Log.AddEntry("Se ha producido un error en el interprete del Script de la estructura \"" + structure.NewStructure.Name + "\"  y no ha podido devolver la lista de puntos necesaria para dibujar la estructura", LogType.ERROR, VerboseMode.Normal, false);
                    return;
                }
                // The script must leave a List<Point> under ResultPointList. A missing key, a null
                // value or another type is logged and the curve is left as it was.
                if (m_variables.ContainsKey("ResultPointList") && m_variables["ResultPointList"] != null && m_variables["ResultPointList"] is List<Point>)
                {
                    var pointCollection = new PointCollection();
                    pointCollection.Points = (List<Point>)m_variables["ResultPointList"];
                    _bezierEntity.PointCollection = pointCollection;
                    _bezierEntity.Thickness = thickness;
                    StartPoint = pointCollection.StartPoint;
                    // Only during initialization is the list of associated distinctive points
                    // rebuilt from the script's '#'-prefixed output variables. It is cleared first
                    // so repeated initializations do not add duplicates.
                    if (isInit)
                    {
                        //Se limpia la lista de distintivePointEntities ya que en una nueva inicialización el código provocaría que se añadiesen indefinidamente. De este modo último lugar en
                        //la lista se vacía al comienzo y el método AddAnchorPoint sólo añadirá al final de la maniobra.
                        _associateDistinctivePointEntities.Clear();
                        //En caso de que la estructura actual pueda heredar distintivePointEntities, será este quién actualice la lista de puntos de control
                        foreach (var item in m_variables)
                        {
                            //Valoramos si se sigue la nomenclatura establecida para los puntos distintivos
                            if (item.Key.StartsWith("#"))
                            {
                                //Se puede excluir el control del if si se comparan siempre con la propia estructura
                                if (item.Key == "#OCM" || item.Key == "#OCC" || item.Key == "#OCI" || item.Key == "#ENA" || (item.Key == "#S" && ((base.BoundTaxonomyElement as StructureDraw).NewStructure).Name == "BASE ESFENOIDES"))
                                {
                                    continue;   
                                }
                                // The '#' and any VARIABLEPUNTO prefix are stripped, so
                                // "#VARIABLEPUNTO6A" is matched against abbreviation "6A". Each
                                // match is linked both ways: added to this structure's list, and
                                // this structure added to the point's dependants.
                                var abbr = item.Key.Substring(1);
                                if (abbr.StartsWith("VARIABLEPUNTO"))
                                {
                                    abbr = abbr.Substring("VARIABLEPUNTO".Length);
                                }
                                //Verificamos que exista un punto distintivo en la lista que posea la nomenclatura identica  
                                var dp = _cepahlometry.AddedDistinctivePoints.FirstOrDefault(e => ((NewDistinctivePoint)e.BoundTaxonomyElement).Abbreviation == abbr);
                                if (dp!=null)
                                {
                                    _associateDistinctivePointEntities.Add(dp);
                                    dp.DependentStructures.Add(this);
                                }
                            }
                        }
                    }
                }
                else
                {
                    Log.AddEntry("El script de la estructura \"" + structure.NewStructure.Name + "\" no es valido puesto que no dibuja ninguna linea", LogType.ERROR, VerboseMode.Normal, false);
                    return;
                }

                UpdateVisibility();
            }
        }
        #region Position

        public override Point Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                // The whole move runs only when the position actually changes. Every dependant is
                // shifted by the same delta. For example, moving from (10,10) to (13,8) gives
                // movedx=3 and movedy=-2, which is added to the curve, each distinctive point and
                // each control point.
                if (this.Position.X != value.X || this.Position.Y != value.Y)
                {
                    IsInvariant = true;
                    // Calcular distancia desplazada
                    double movedx = value.X - Position.X;
                    double movedy = value.Y - Position.Y;
                    if (CalculateDependants)
                    {

                        // Dependants are moved only when CalculateDependants is on and the
                        // structure has distinctive or control points. Anything equal to
                        // _movementSender is skipped, because that entity started the move and is
                        // already in place.
                        if ((_associateDistinctivePointEntities.Count + _controlPointEntities.Count) > 0)
                        {
                            //Se mueve el _bezierEntity
                            if (_bezierEntity != null && _bezierEntity != _movementSender)
                            {
                                _bezierEntity._movementSender = this;
                                _bezierEntity.Position = new Point(_bezierEntity.Position.X + movedx, _bezierEntity.Position.Y + movedy);
                            }
                            //Se mueven primero los distinctivePoints sino no se recalcula la estrucura bien
                            foreach (var distinctivePointEntity in _associateDistinctivePointEntities)
                            {
                                if (distinctivePointEntity != _movementSender)
                                {
                                    distinctivePointEntity._movementSender = this;
                                    distinctivePointEntity.Position = new Point(distinctivePointEntity.Position.X + movedx, distinctivePointEntity.Position.Y + movedy);
                                }
                            }
                            // CalculateDependants is off while the control points move. Their own
                            // move handlers then do not send the shift back through this setter,
                            // and the flag is turned on again afterwards.
                            CalculateDependants = false;
                            foreach (var controlPointEntity in _controlPointEntities)
                            {
                                if (controlPointEntity != _movementSender)
                                {
                                    controlPointEntity._movementSender = this;
                                    controlPointEntity.Position = new Point(controlPointEntity.Position.X + movedx, controlPointEntity.Position.Y + movedy);
                                }
                            }
                            //Para no entrar en un bucle interminable
                            CalculateDependants = true;
                        }
                    }
                    // When the curve itself started the move, only the base position is updated.
                    // Otherwise the structure shifts and asks for a recalculation.
                    if (_bezierEntity != _movementSender)
                    {
                        //Desplazamos los puntos de la estructura
                        base.Position = value;
                        RecalculateStructure();
                    }
                    else
                    {
                        base.Position = value;
                    }
                }
                // Runs whether or not the position changed, clearing both the invariant guard and
                // the recorded sender for the next move.
                IsInvariant = false;
                _movementSender = null;
            }
        }

        #endregion
       
        #region Diccionario de Puntos de control
        public Dictionary<string, Point> ControlPoints
        {
            get
            {
                // Built fresh on each read. Two control points with the same name would make Add
                // throw, but Initialize creates at most one per name.
                var retValue = new Dictionary<string, Point>();
                foreach (var controlPoint in _controlPointEntities)
                {
                    retValue.Add(controlPoint.Name, controlPoint.Position);
                }
                return retValue;
            }
            set
            {
                //Inicializar la estuctura con la lista de puntos de control, si existiese
                if (value != null && value.Count > 0)
                {
                    // Only control points whose names appear in the dictionary are moved, and
                    // extra keys are ignored. Redraw then queues a recalculation so the curve
                    // follows.
                    foreach (var cpEntity in _controlPointEntities)
                    {
                        var aux = from kvp in value where kvp.Key == cpEntity.Name select kvp;
                        if (aux.Any())
                        {
                            cpEntity.Position = aux.First().Value;
                        }
                    }
                    Redraw();
                }
                    //Preparar para dibujar una estructura calculada
                else
                {
                    // A null or empty dictionary drops the control point list and rebuilds the
                    // structure from its script.
                    _controlPointEntities.Clear();
                    Initialize(new Dictionary<Guid, Point>());
                }
            }
        }

        /// <summary>
        /// Handles a dragged control point by re-raising Moved and syncing the control-point
        /// positions into the taxonomy sample data.
        /// </summary>
        public void controlPointEntity_Moved(Entity sender, Point distance)
        {
            OnMoved(sender, distance);
            OnUpdateControlPoints();
        }
    #endregion
    #endregion

        #region Private Methods
        #region Initialize

        private void Initialize(Dictionary<Guid, Point> iddizedPoints)
        {
            IsInvariant = false;
            // Starts the curve empty and applies the structure's line thickness and colour.
            // RecalculateStructure(true) then fills in the points.
            BasicInitialialize(new PointCollection());
            _bezierEntity.Thickness = DefaultStructureThickness;
            _bezierEntity.DefaultOutlineColor = DefaultStructureLineColor;
            //Cargar los puntos de control del script de la estructura y recalcular
            //De este modo no se repiten el cálculo de control points
            var currentControlPoints = new List<string>();
            var script = ((StructureDraw)BoundTaxonomyElement).NewStructure.Script;
            // Scans the script text for control point names before running it. The text is
            // searched for "CONTROL", a 12-character window is taken from there, and it is cut at
            // '='. For example, "CONTROL01=P1" gives control point "CONTROL01". A window without
            // '=' registers nothing.
            if (script != null && script.Contains("CONTROL"))
            {
                currentControlPoints = new List<string>();
                string controlPoints = script;
                while (controlPoints.Length > 0)
                {
                    try
                    {
                        if (controlPoints.IndexOf("CONTROL") != -1 &&
                            controlPoints.IndexOf("CONTROL") + "CONTROL00000".Length <= controlPoints.Length)
                        {
                            string posibleControlPoint =
                                controlPoints.Substring(controlPoints.IndexOf("CONTROL"), "CONTROL00000".Length);
                            try
                            {
                                if (posibleControlPoint.IndexOf("=") != -1)
                                {
                                    posibleControlPoint = posibleControlPoint.Substring(0, posibleControlPoint.IndexOf("="));
                                    if (!currentControlPoints.Contains(posibleControlPoint))
                                    {
                                        // Each new control point starts at (0,0), subscribes to
                                        // move and select events, and is parented to this
                                        // structure. Its real position comes from the script
                                        // output in the RecalculateStructure call below.
                                        ControlPointEntity controlPointEntity = new ControlPointEntity(InkCanvasParent);
                                        controlPointEntity.Moved += controlPointEntity_Moved;
                                        controlPointEntity.Selected += Entity_Selected;
                                        controlPointEntity.Name = posibleControlPoint;
                                        controlPointEntity.ToolTip = BoundTaxonomyElement.Name + posibleControlPoint;
                                        controlPointEntity.Position = new Point(0, 0);
                                        _controlPointEntities.Add(controlPointEntity);
                                        controlPointEntity.Parent = this;
                                        currentControlPoints.Add(posibleControlPoint);
                                    }
                                    //Una medida de distracción para no entrar en un bucle
                                    controlPoints = controlPoints.Substring(controlPoints.IndexOf("CONTROL") + posibleControlPoint.Length);
                                }
                                else
                                {
                                    controlPoints = controlPoints.Substring(controlPoints.IndexOf("CONTROL") + "CONTROL".Length);
                                }
                            }
                            //Una medida de distracción para no entrar en un bucle
                            catch (Exception)
                            {
                                controlPoints = controlPoints.Substring(controlPoints.IndexOf("CONTROL") + "CONTROL".Length);
                            }
                        }
                        else
                        {
                            // The scan ends when no further "CONTROL" occurrence fits a full
                            // 12-character window, or when any exception is raised.
                            controlPoints = "";
                        }
                    }
                    //Una medida de distracción para no entrar en un bucle
                    catch (Exception)
                    {
                        controlPoints = "";
                    }
                }
            }
            // Runs the script in init mode, so the associated distinctive points are rebuilt.
            // Relink then puts the curve, control points, distinctive points and anchor lines on
            // the canvas.
            RecalculateStructure(true);

            Relink();
        }

        #endregion

        #region UpdateVisibility
        protected override void UpdateVisibility()
        {
            base.UpdateVisibility();
            // Every child gets the structure's current zoom, and anchor lines also get its
            // opacity, before the mode-specific rules below.
            ToolTip = Name;
            if (_bezierEntity != null && !IsDiposed) 
            {
                foreach (ContourLineEntity anchorLine in _anchorLines)
                {
                    anchorLine.Opacity = Opacity;
                    anchorLine.Zoom = Zoom;
                }
                foreach (var controlPointEntity in _controlPointEntities)
                {
                    controlPointEntity.Zoom = Zoom;
                }
                if (_bezierEntity != null)
                    _bezierEntity.AlternativeOutlineColor = AlternativeOutlineColor ??this.DefaultContourColor;
                // Hand-edited mode treats Default and Reduced the same. Anchor lines are shown
                // only while the structure is both visible and selected. When it is selected, the
                // structure relinks, drops to the extended opacity and takes the selected contour
                // colour.
                if (!IsCalculatedStructure)
                {
                    switch (VisibilityType)
                    {
                        case VisibilityType.Default:
                        case VisibilityType.Reduced:
                            foreach (ContourLineEntity line in AnchorLines)
                            {
                                line.VisibilityType = VisibilityType.Reduced;
                                line.IsVisible = IsVisible && IsSelected;
                            }
                            if (IsVisible && IsSelected)
                            {
                                this.Relink();
                                this.Opacity = DefaultExtendedOpacity;
                                _bezierEntity.AlternativeOutlineColor = this.DefaultSelectedContourColor;
                            }
                            else if (IsVisible)
                                    Opacity = DefaultOpacity;
                            break;
                        case VisibilityType.Extended:
                            foreach (ContourLineEntity line in AnchorLines)
                            {
                                line.VisibilityType = VisibilityType.Extended;
                                line.IsVisible = IsVisible && IsSelected;
                            }
                            if (IsVisible && IsSelected)
                            {
                                this.Relink();
                                this.Opacity = DefaultExtendedOpacity;
                                _bezierEntity.AlternativeOutlineColor = this.DefaultSelectedContourColor;
                            }
                            else if (IsVisible)
                                    Opacity = DefaultOpacity;
                            break;
                    }
                }
                else
                {
                    // In calculated mode, control points appear only while the structure is
                    // selected and not fixed. Otherwise they are unlinked from the canvas without
                    // clearing their parent canvas, and the outline uses AlternativeOutlineColor
                    // as given, even when it is null.
                    switch (VisibilityType)
                    {
                        case VisibilityType.Default:
                        case VisibilityType.Reduced:
                            if (IsSelected && !IsFix)
                            {
                                foreach (var controlPoint in _controlPointEntities)
                                {
                                    controlPoint.VisibilityType = VisibilityType.Default;
                                    controlPoint.IsVisible = IsVisible;
                                    controlPoint.Relink();
                                }
                                _bezierEntity.AlternativeOutlineColor = DefaultSelectedStructureLineColor;
                            }
                            else
                            {
                                foreach (var controlPoint in _controlPointEntities)
                                {
                                    controlPoint.Unlink(false);
                                }
                                _bezierEntity.AlternativeOutlineColor = AlternativeOutlineColor;
                            }
                            break;
                        case VisibilityType.Extended:
                            if (IsSelected && !IsFix)
                            {
                                foreach (var controlPoint in _controlPointEntities)
                                {
                                    controlPoint.VisibilityType = VisibilityType.Extended;
                                    controlPoint.IsVisible = IsVisible;
                                    controlPoint.Relink();
                                }
                                _bezierEntity.AlternativeOutlineColor = DefaultSelectedStructureLineColor;
                            }
                            else
                            {
                                foreach (var controlPoint in _controlPointEntities)
                                {
                                    controlPoint.Unlink(false);
                                }
                                _bezierEntity.AlternativeOutlineColor = AlternativeOutlineColor;
                            }
                            break;
                    }
                }
                // The curve's visibility is written last, after all colour and child changes.
                _bezierEntity.IsVisible = IsVisible;
            }
        }

        #endregion

        #region Initialice
        /// <summary>
        /// Initialize de new empty structure
        /// </summary>
        private void Initialize(PointCollection pointCollection)
        {
            // Rebuilds the hand-edited form. The given points become the curve, the curve itself
            // is not draggable, and every old anchor line is disposed before new ones are built.
            IsInvariant = false;
            BasicInitialialize(pointCollection);
            _bezierEntity.IsMovable = false;
            ContourLineEntity aux;
            foreach (ContourLineEntity anchorLine in _anchorLines)
            {
                anchorLine.Dispose();
            }
            _anchorLines.Clear();
            // Anchor line count is the number of segments times two. For 3 segments the code
            // builds one FirstBezierContourLine for segment 0, two inner pairs (FirstShift 1 with
            // SecondShift 0, and FirstShift 2 with SecondShift 1), and a closing SecondShift for
            // segment 2, six lines in total.
            aux = new ContourLineEntity(InkCanvasParent, 0, ContourLineType.FirstBezierContourLine, _bezierEntity);
            aux.Moved += ContourLine_Moved;
            aux.Moving += ContourLine_Moving;
            aux.Selected += Entity_Selected;
            _anchorLines.Add(aux);
            for (int i = 0; _bezierEntity.PathSegments.Count - 1 > i; i++)
            {
                aux = new ContourLineEntity(InkCanvasParent, i+1, ContourLineType.FirstShift, _bezierEntity);
                aux.Moved += ContourLine_Moved;
                aux.Moving += ContourLine_Moving;
                aux.Selected += Entity_Selected;
                ContourLineEntity aux2 = new ContourLineEntity(InkCanvasParent, i, ContourLineType.SecondShift, _bezierEntity);
                aux2.Moved += ContourLine_Moved;
                aux2.Moving += ContourLine_Moving;
                aux2.Selected += Entity_Selected;
                // Only inner SecondShift lines get the right-click removal handler. The first and
                // last lines mark the curve's ends and cannot be removed.
                aux2.AnchorPointMouseRightButtonClick += contourLineEntity2_AnchorPointMouseRightButtonClick;
                _anchorLines.Add(aux);
                _anchorLines.Add(aux2);
                // Links each inner node's two lines, with the FirstShift pointing to its
                // SecondShift partner, which is the pair RemoveAnchorPoint takes apart.
                aux.BrotherLine = aux2;
            }
            aux = new ContourLineEntity(InkCanvasParent, _bezierEntity.PathSegments.Count - 1, ContourLineType.SecondShift, _bezierEntity);
            aux.Moved += ContourLine_Moved;
            aux.Moving += ContourLine_Moving;
            aux.Selected += Entity_Selected;
            _anchorLines.Add(aux);
            UpdateVisibility();
        }

        private void BasicInitialialize(PointCollection pointCollection)
        {
            // The BezierEntity is created once and reused afterwards. Later calls only replace its
            // points, so event subscriptions and parenting happen a single time.
            if (_bezierEntity == null)
            {
                _bezierEntity = new BezierEntity(InkCanvasParent, new OpacityAndColors(this.DefaultContourColor), pointCollection);
                _bezierEntity.MouseRightButtonClick += _bezierEntity_MouseRightButtonClick;
                _bezierEntity.Selected += Entity_Selected;
                _bezierEntity.Moved+=_bezierEntity_Moved;
                _bezierEntity.Thickness = DefaultContourThickness;
                _bezierEntity.IsFix = this.IsFix;
                _bezierEntity.ToolTip = this.Name;
                _bezierEntity.Parent = this;
                _bezierEntity.IsVisible = this.IsVisible;
                // The curve is registered as the base class's free entity.
                _boundFreeEntity = _bezierEntity;
            }
            else
            {
                _bezierEntity.PointCollection = pointCollection;
            }
        }

        private void _bezierEntity_Moved(Entity sender, Point distance)
        {
            // A drag of the curve is raised as a move of the whole structure, with this entity as
            // the sender, then control points are synced into the taxonomy.
            OnMoved(this, distance);
            OnUpdateControlPoints();
        }

        #endregion

        #region Event Handling
        private void Entity_Selected(Entity sender)
        {
            // Selecting any child unselects its siblings among the anchor lines and control
            // points, then selects the structure as a whole.
            foreach (ContourLineEntity contourLine in AnchorLines)
            {
                if (contourLine != sender)
                {
                    contourLine.UnSelect();
                }
            }
            foreach (var controlPointEntity in _controlPointEntities)
            {
                if (controlPointEntity != sender)
                {
                    controlPointEntity.UnSelect();
                }
            }
            Select();
        }
        
        private void contourLineEntity2_AnchorPointMouseRightButtonClick(Entity sender, Point postion)
        {
            if (!IsFix)
            {
                RemoveAnchorPoint((ContourLineEntity)sender);
            }
        }
        void _bezierEntity_MouseRightButtonClick(Entity sender, Point postion)
        {
            var structure = (StructureDraw) BoundTaxonomyElement;
            // With Ctrl held, a hand-edited structure that has a script switches to calculated
            // mode. Without Ctrl, a calculated structure switches back and rebuilds anchors from
            // its current curve. A hand-edited structure that is not fixed gets a new anchor at
            // the click.
            if (Keyboard.Modifiers == ModifierKeys.Control && !IsCalculatedStructure && !string.IsNullOrEmpty(structure.NewStructure.Script))
            {
                IsCalculatedStructure = true;
            }
            else if (IsCalculatedStructure)
            {
                IsCalculatedStructure = false;
                Initialize(_bezierEntity.PointCollection);
            }
            //Para añadir anchors
            else if (!IsFix && !IsCalculatedStructure)
            {
                AddAnchorPoint(postion);
            }
        }
        #endregion

        #region ContourLinesEvents
        /// <summary>
        /// Public handler that re-raises Moved and syncs the point list. Nothing in this class
        /// subscribes it.
        /// </summary>
        public void tempContourPoint_Moved(Entity sender, Point distance)
        {
            OnMoved(sender, distance);
            OnUpdatePointCollection();
        }


        #endregion
        #endregion

        #region Linking Methods

        internal override void Unlink(bool isClearedInkCanvasParent)
        {
            // Children are unlinked before the base class, and isClearedInkCanvasParent is passed
            // on to each one.
            foreach (ContourLineEntity contourLineEntity in _anchorLines)
            {
                contourLineEntity.Unlink(isClearedInkCanvasParent);
            }
            foreach (var controlPointEntity in _controlPointEntities)
            {
                controlPointEntity.Unlink(isClearedInkCanvasParent);
            }
            base.Unlink(isClearedInkCanvasParent);
        }

        internal override void Relink()
        {
            // Relinking order is the curve first, then control points, associated distinctive
            // points and anchor lines.
            base.Relink();
            foreach(ControlPointEntity controlPointEntity in _controlPointEntities)
            {
                controlPointEntity.Relink();
            }
            foreach (var associateDistinctive in _associateDistinctivePointEntities)
            {
                associateDistinctive.Relink();
            }
            foreach (var contourLiteEntity in AnchorLines)
            {
                contourLiteEntity.Relink();
            }
        }
        #endregion

        #region ContourLinesEvents

        public void ContourLine_Moved(Entity sender, Point distance)
        {
            // After an anchor drag, the list of dependent distinctive points is refreshed. Those
            // flagged both FixIfCalculated and IsRecalculated jump to their newly calculated
            // position when it differs from their current one.
            ReCalculateDrawDependants();
            foreach (var distinctivePointEntity in _associateDistinctivePointEntities)
            {
                if (!distinctivePointEntity.FixIfCalculated || !(distinctivePointEntity.BoundTaxonomyElement as NewDistinctivePoint).IsRecalculated)
                {
                    continue;
                }
                Point? p = distinctivePointEntity.GetCalculatedPosition();
                if (p != null && !p.Value.Equals(distinctivePointEntity.Position))
                {
                    distinctivePointEntity.Position = p.Value;
                }
            }
            // Re-raises the move with the dragged line as sender and pushes the updated point list
            // into the taxonomy.
            OnMoved(sender, distance);
            OnUpdatePointCollection();
        }

        public void ContourLine_Moving(Entity sender, Point distance)
        {
            OnMoving(sender, distance);
        }

        public void ReCalculateDrawDependants()
        {
            // Only hand-edited structures rebuild the list here. It becomes every added
            // distinctive point whose taxonomy dependants include this structure. Calculated
            // structures keep the list built from script output.
            if (!IsCalculatedStructure)
            {
                _associateDistinctivePointEntities.Clear();
                _associateDistinctivePointEntities.AddRange(_cepahlometry.AddedDistinctivePoints.Where(
                        e => e.BoundTaxonomyElement.GetDependants<NewStructure>().Contains(((StructureDraw)BoundTaxonomyElement).NewStructure)));
            }
        }

        public void AddAnchorPoint(Point position)
        {
            Point fordwardShiftPointA = new Point(), actualNodePointA = new Point(), actualNodePointB = new Point(), fordwardShiftPointB = new Point();
            int segment = 0;
            ContourLineEntity firstLine = null;
            ContourLineEntity secondLine = null;
            bool result = false;
            double proyLen=-1;
            try
            {
                // Hit-tests the click against the curve to get the segment index and the distance
                // along it. Errors are logged, and nothing is added when the click misses the
                // curve.
                result=StaticBezier.HitedCurve(_bezierEntity.PointCollection, position, out segment, out proyLen);
            }
            catch (Exception)
            {
                Log.AddError("Se produjo un error al calcular el punto sobre el que se hizo click");
            }
            if (result)
            {
                try
                {
                    // Splits the segment at that distance into the control points on either side
                    // of the new node.
                    StaticBezier.CalculateNode(_bezierEntity.PointCollection, segment, proyLen, out fordwardShiftPointA, out actualNodePointA, out actualNodePointB, out fordwardShiftPointB);
                }
                catch (Exception)
                {
                    Log.AddError("Se produjo un error al calcular los puntos de división de la curva");
                }
                // Both new lines start at the click position. The SecondShift points back toward
                // the first half's second control point, and the FirstShift points ahead toward
                // the second half's first control point.
                secondLine = new ContourLineEntity(InkCanvasParent, ContourLineType.SecondShift, _bezierEntity, position, fordwardShiftPointB);
                firstLine = new ContourLineEntity(InkCanvasParent, ContourLineType.FirstShift, _bezierEntity, position, actualNodePointB);
                try
                {
                    AddAnchorPoint(firstLine, secondLine, fordwardShiftPointA, actualNodePointA, segment);
                }
                catch (Exception)
                {
                    Log.AddError("Se produjo una excepcion añadiendo un punto de control");

                }
            }
        }

        public void AddAnchorPoint(ContourLineEntity firstLine,
                                   ContourLineEntity secondLine,
                                   Point oldFirstShift,
                                   Point oldSecondShift,
                                   int segment)
        {
            // Among the lines of the segment being split, the FirstShift (or first contour line)
            // holds its start node and the SecondShift holds its end node. Their PointB values are
            // saved so the event can report and restore them.
            var anchorPointFirstSegmentLines = CoincidentSegments(AnchorLines, segment);
            ContourLineEntity actualSegmentFirstShift = anchorPointFirstSegmentLines.Find(SecondShift);
            ContourLineEntity previousSegmentFirstShift = anchorPointFirstSegmentLines.Find(FirstShift);
            Point oldFirstShiftPreviousPosition = previousSegmentFirstShift.PointB;
            Point oldSecondShiftPreviousPosition = actualSegmentFirstShift.PointB;

            previousSegmentFirstShift.PointB = oldFirstShift;
            actualSegmentFirstShift.PointB = oldSecondShift;
            // The outer control points are moved to their split positions before the segment is
            // inserted into the curve.
            _bezierEntity.AddSegement(oldFirstShift, secondLine.PointB, secondLine.PointA, segment);


            // Lines at or after the split segment move up by one. The one exception is the line
            // starting the split segment, which keeps its number because the first half still
            // starts there.
            foreach (var anchorLine in AnchorLines)
            {
                if (anchorLine.SegmentNumber >= segment && anchorLine!=previousSegmentFirstShift)
                {
                    anchorLine.SegmentNumber++;
                }
                else
                {
                    anchorLine.SegmentNumber = anchorLine.SegmentNumber;
                }
            }
            
            _bezierEntity.PathSegments[segment + 1].FirstControlPointPositionShift = firstLine.PointB;
            secondLine.SegmentNumber = segment;
            // Both lines are inserted at segment*2+1, and firstLine goes in second so it lands
            // ahead of secondLine. For segment 1 the list index is 3, giving firstLine at 3 and
            // secondLine at 4, just ahead of the old pair for that node.
            AnchorLines.Insert(segment*2+1, secondLine);
            firstLine.SegmentNumber = segment + 1;
            AnchorLines.Insert(segment*2+1, firstLine);
            firstLine.BrotherLine = secondLine;
            firstLine.Zoom = this.Zoom;
            secondLine.Zoom = this.Zoom;
            //Asignar manejadores de eventos a las nuevas anchorLines
            firstLine.Moved += ContourLine_Moved;
            firstLine.Moving += ContourLine_Moving;
            firstLine.Selected += Entity_Selected;
            secondLine.Moved += ContourLine_Moved;
            secondLine.Moving += ContourLine_Moving;
            secondLine.Selected += Entity_Selected;
            secondLine.AnchorPointMouseRightButtonClick += contourLineEntity2_AnchorPointMouseRightButtonClick;
            firstLine.InkCanvasParent = InkCanvasParent;
            secondLine.InkCanvasParent = InkCanvasParent;
            // Wiring and canvas assignment come before the event, so subscribers receive fully
            // connected lines. The saved positions let a subscriber undo the insertion.
            OnAddedAnchorPoint(firstLine, secondLine, oldFirstShift, oldSecondShift, oldFirstShiftPreviousPosition, oldSecondShiftPreviousPosition, segment);
            UpdateVisibility();
        }

        /// <summary>
        /// Returns the anchor lines whose SegmentNumber matches segment, in list order. Usually
        /// that is one start line and one end line.
        /// </summary>
        private List<ContourLineEntity> CoincidentSegments(List<ContourLineEntity> AnchorLines, int segment)
        {
            List<ContourLineEntity> result = new List<ContourLineEntity>();
            foreach (ContourLineEntity contourLine in AnchorLines)
            {
                if (contourLine.SegmentNumber == segment)
                {
                    result.Add(contourLine);
                }
            }
            return result;
        }

        /// <summary>
        /// Predicate for List.Find that matches SecondShift lines.
        /// </summary>
        public bool SecondShift(ContourLineEntity line)
        {
            if (line.ContourLineType == ContourLineType.SecondShift)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Predicate for List.Find that treats the first contour line and FirstShift lines alike,
        /// as the start of a segment.
        /// </summary>
        public bool FirstShift(ContourLineEntity line)
        {
            if (line.ContourLineType == ContourLineType.FirstBezierContourLine || line.ContourLineType == ContourLineType.FirstShift)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called with a right-clicked inner SecondShift line, which is passed on as secondLine
        /// while its BrotherLine is passed as firstLine. The PointB values of the surrounding start
        /// and end lines are recorded as the positions to restore.
        /// </summary>
        public void RemoveAnchorPoint(ContourLineEntity contourLineEntity)
        {
            var firstLineSegment = CoincidentSegments(AnchorLines, contourLineEntity.SegmentNumber);
            var secondLineSegment = CoincidentSegments(AnchorLines, contourLineEntity.BrotherLine.SegmentNumber);
            Point oldFirstShiftPreviousPosition = firstLineSegment.Find(FirstShift).PointB;
            Point oldSecondShiftPreviousPosition = secondLineSegment.Find(SecondShift).PointB;
            RemoveAnchorPoint(contourLineEntity.BrotherLine, contourLineEntity, oldFirstShiftPreviousPosition, oldSecondShiftPreviousPosition, contourLineEntity.SegmentNumber);
        }

        public void RemoveAnchorPoint(ContourLineEntity firstLine,
                                      ContourLineEntity secondLine,
                                      Point oldFirstShiftPreviousPosition,
                                      Point oldSecondShiftPreviousPosition,
                                      int segment)
        {
            // The neighbours' current PointB values are kept so the removal event can report them.
            // The segment is then removed from the curve.
            ContourLineEntity anchorPointSecondShift = CoincidentSegments(AnchorLines, secondLine.SegmentNumber).Find(FirstShift);
            ContourLineEntity anchorPointFirstShift = CoincidentSegments(AnchorLines, firstLine.SegmentNumber).Find(SecondShift);
            Point oldFirstShift = anchorPointSecondShift.PointB;
            Point oldSecondShift = anchorPointFirstShift.PointB;
            //Remove segment from BezierEntity
            _bezierEntity.RemoveSegment(segment);
            //Shift back segments
            anchorPointSecondShift.SegmentNumber = segment;
            //Restore shift points to old position
            anchorPointSecondShift.PointB = oldFirstShiftPreviousPosition;
            // The neighbour renumbered to segment is not changed again by the decrement loop
            // below, which only touches numbers greater than segment.
            anchorPointFirstShift.PointB = oldSecondShiftPreviousPosition;
            //Remove events
            firstLine.Moved -= ContourLine_Moved;
            firstLine.Moving -= ContourLine_Moving;
            firstLine.Selected -= Entity_Selected;
            secondLine.Moved -= ContourLine_Moved;
            secondLine.Moving -= ContourLine_Moving;
            secondLine.Selected -= Entity_Selected;
            secondLine.AnchorPointMouseRightButtonClick -= contourLineEntity2_AnchorPointMouseRightButtonClick;
            //Remove visible Lines
            secondLine.Unlink(true);
            firstLine.Unlink(true);
            //Remove from list
            AnchorLines.Remove(secondLine);
            AnchorLines.Remove(firstLine);
            //Shift back segment num of remaining shapes
            foreach (var anchorLine in AnchorLines)
            {
                if (anchorLine.SegmentNumber > segment)
                {
                    anchorLine.SegmentNumber--;
                }
                else
                {
                    anchorLine.SegmentNumber = anchorLine.SegmentNumber;
                }
            }
            OnRemovedAnchorPoint(firstLine, secondLine, oldFirstShift, oldSecondShift, oldFirstShiftPreviousPosition, oldSecondShiftPreviousPosition, segment);
            UpdateVisibility();
        }
        #region Selected

        public override void Select()
        {
            base.Select();
        }


        public override void UnSelect()
        {
            base.UnSelect();
            foreach (ContourLineEntity contourLineEntity in _anchorLines)
            {
                contourLineEntity.UnSelect();
            }
            if (_bezierEntity != null)
            {
                _bezierEntity.UnSelect();
            }
            // Assigns VisibilityType its current value.
            VisibilityType = VisibilityType;
        }

        #endregion
        #endregion

        #region Redraw stuff

        /// <summary>
        /// Vuelve a dibujar el figuar desde cero asincronicamente
        /// </summary>
        public override void Redraw()
        {
            // When _isDbo is set the redraw runs at once. Otherwise any pending redraw is aborted
            // and a new one is queued at Background priority, so a burst of calls ends in a single
            // redraw.
            if (_isDbo)
            {
                RedrawAsync();
            }
            else
            {
                if(_redrawSt!=null && _redrawSt.Status!=DispatcherOperationStatus.Completed)
                    _redrawSt.Abort();
                _redrawSt = Dispatcher.BeginInvoke(new VoidHandler(RedrawAsync), DispatcherPriority.Background);
            }
        }
        #endregion

        #region Transform
        public override void Transform(GeneralTransform transform)
        {
            // A calculated structure transforms its control points and assigns them back through
            // ControlPoints, which queues a redraw from the script. With no control points the map
            // is empty and the structure is rebuilt from its script instead.
            if (IsCalculatedStructure)
            {
                var eds = new Dictionary<string, Point>();
                foreach (var point in ControlPoints)
                {
                    var t = point.Value;
                    t = transform.Transform(t);
                    eds.Add(point.Key, t);
                }
                ControlPoints = eds;
            }
            else
            {
                //Applicar transform
                if (!this.IsServeralPointAssigned)
                {
                    var pp = new List<Point>();
                    // The single-collection form maps both endpoints of every anchor line.
                    foreach (ContourLineEntity anchor in _anchorLines)
                    {
                        anchor.PointA = transform.Transform(anchor.PointA);
                        anchor.PointB = transform.Transform(anchor.PointB);
                    }
                }
                else
                {
                    // A split curve maps every point of every collection into new collections and
                    // assigns them back. That runs the SeveralPointCollection setter, which resets
                    // the curve and drops any anchor lines.
                    List<PointCollection> pcs = new List<PointCollection>();
                    foreach (PointCollection pc in this.SeveralPointCollection)
                    {
                        List<Point> l = new List<Point>();
                        foreach (Point p in pc)
                        {
                            l.Add(transform.Transform(p));
                        }
                        pcs.Add(new PointCollection(l));
                    }
                    this.SeveralPointCollection=pcs;
                }
            }
        }
        public void TransformWithSeveralPoints(GeneralTransform transform, int  pointsCollectionToTranslate)
        {
            // Transforms only the collection at the given index and does nothing on an unsplit
            // curve. Reassigning the list re-runs the split setter, and an index outside the list
            // throws.
            if (!IsServeralPointAssigned) return;
            List<PointCollection> pcs = this.SeveralPointCollection;
            PointCollection pc=pcs[pointsCollectionToTranslate];
            List<Point> l = new List<Point>();
            foreach (Point p in pc)
            {
                l.Add(transform.Transform(p));
            }
            pcs[pointsCollectionToTranslate]=new PointCollection(l);
            this.SeveralPointCollection=pcs;
        }
        #endregion

        #region Redraw
        private DispatcherOperation _redrawSt;
        public delegate void VoidHandler();
        public void RedrawAsync()
        {
            // Takes the structure off the canvas first. A hand-edited structure is rebuilt
            // from its current points with fresh anchor lines, and a calculated one is
            // recalculated.
            Unlink(false);
            if (!IsCalculatedStructure)
            {
                Initialize(PointCollection);
            }
            else
            {
                RecalculateStructure();
            }
        }

        #endregion

        #region Inherited Methods
        /// <summary>
        /// Recibe una elipse centrada en el punto a testear con radios rx,ry
        /// </summary>
        public bool EllipseHit(EllipseGeometry ellipse)
        {
            // The ellipse is scaled by RelativeScale for the test and divided back afterwards. The
            // caller's ellipse is changed only during the call. The result is true when the
            // ellipse's stroke intersects, or fully contains, the curve widened by a 0.1 pen.
            ellipse.Center = new Point(ellipse.Center.X * RelativeScale, ellipse.Center.Y * RelativeScale);
            ellipse.RadiusX = ellipse.RadiusX * RelativeScale;
            ellipse.RadiusY = ellipse.RadiusY * RelativeScale;
            IntersectionDetail detail = ellipse.StrokeContainsWithDetail(new Pen(Brushes.Black, .1), _bezierEntity.Geometry.GetWidenedPathGeometry(new Pen(Brushes.Black, .1)), .1, ToleranceType.Relative);
            ellipse.Center = new Point(ellipse.Center.X/RelativeScale, ellipse.Center.Y/RelativeScale);
            ellipse.RadiusX = ellipse.RadiusX/RelativeScale;
            ellipse.RadiusY = ellipse.RadiusY/RelativeScale;
            return detail == IntersectionDetail.Intersects || detail == IntersectionDetail.FullyContains;
        }

        public override void Dispose()
        {
            // Disposal runs once. It unlinks everything, unhooks and disposes every child and the
            // curve, drops all anchor-point event subscribers, and aborts any queued redraw.
            if (!IsDiposed)
            {
                    Unlink(true);
                    foreach (var contourLineEntity in _anchorLines)
                    {
                        contourLineEntity.Moved -= ContourLine_Moved;
                        contourLineEntity.Moving -= ContourLine_Moving;
                        contourLineEntity.Selected -= Entity_Selected;
                        contourLineEntity.Dispose();
                    }
                    foreach (var controlPointEntity in _controlPointEntities)
                    {
                        controlPointEntity.Dispose();
                    }
                    if (_bezierEntity != null)
                    {
                        _bezierEntity.MouseRightButtonClick -= _bezierEntity_MouseRightButtonClick;
                        _bezierEntity.Selected -= Entity_Selected;
                        _bezierEntity.Moved -= _bezierEntity_Moved;
                        _bezierEntity.Dispose();
                    }
                    _removedAnchorPoint = null;
                    _addedAnchorPoint = null;
                    _anchorLines.Clear();
                    _controlPointEntities.Clear();
                if (_redrawSt != null && _redrawSt.Status != DispatcherOperationStatus.Completed)
                    _redrawSt.Abort();
                _redrawSt = null;
                base.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// Joins a split curve back into one. The split anchors are dropped, the structure is
        /// rebuilt from the joined list with fresh anchor lines, and the split flag is cleared
        /// after the rebuild.
        /// </summary>
        public void Unbreak(List<Point> finalList)
        {
            foreach (var contourLineEntity in _anchorLines)
            {
                contourLineEntity.Unlink(true);
            }
            _anchorLines.Clear();

            this.Initialize(new PointCollection(finalList));

            _isServeralPointAssigned=false;
        }

        /// <summary>
        /// Runs the script again without init mode, so the associated distinctive points are kept.
        /// It returns early while IsInvariant is set.
        /// </summary>
        public void ForceRecalculate()
        {
            RecalculateStructure();
        }

        /// <summary>
        /// Global flag shared by all instances. While it is true, every PointCollection assignment
        /// also refreshes dependants and pins anchors that coincide with them.
        /// </summary>
        public static bool IsVTOing = false;
    }
}

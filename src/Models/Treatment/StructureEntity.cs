/*
 * Draws one anatomical structure as a curve computed by running the structure's script over its
 * landmark points and its own control points. Initialize finds the control point names in the
 * script and creates an entity for each. RecalculateStructure passes all positions to the script
 * interpreter, copies the results back into the control points and gives the returned point list
 * to the BezierEntity that renders it. Dragging a control point redraws the curve, while moving
 * the structure shifts the curve, control points and associated landmarks together. Selection,
 * lock, zoom, opacity, canvas and visibility changes cascade to the parts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Commons;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Log = Zenvidor.Panacea.Gioconda.Commons.Log;
using ScriptCommons = Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment {
    public class StructureEntity : BoundEntity {
        /// <summary>
        /// Renders the computed curve; it is created in Initialize, so members that touch it rely
        /// on Initialize having run.
        /// </summary>
        private BezierEntity _bezierEntity;
        /// <summary>
        /// Layer whose point entities are matched by Id in AssociateDistinctivePoints; set once in
        /// Initialize.
        /// </summary>
        private DistinctivePointLayer _distinctivePointLayer;
        /// <summary>
        /// Taxonomy element that supplies the Name, Script, DistinctivePoints and
        /// AssociateDistinctivePoints used to build and draw this entity.
        /// </summary>
        private Structure _structure;

        private const int ControlPointSize = 3;
        private const double DefaultOpacity = 1;

        /// <summary>
        /// Landmark points that travel with the structure when it is dragged (see Position); filled
        /// without duplicates by AssociateDistinctivePoints.
        /// </summary>
        private readonly ICollection<DistinctivePointEntity> _associateDistinctivePointEntities =
            new List<DistinctivePointEntity>();

        /// <summary>
        /// One entry per distinct CONTROL name found in the script. The names are the keys used in
        /// the script environment and in ControlPoints.
        /// </summary>
        private readonly ICollection<ControlPointEntity> _controlPointEntities = new List<ControlPointEntity>();

        /// <summary>
        /// Landmark points whose positions the script reads; unlike the associate ones, they are
        /// not shifted when the structure is dragged.
        /// </summary>
        private readonly ICollection<DistinctivePointEntity> _distinctivePointEntities =
            new List<DistinctivePointEntity>();


        private readonly Color DefaultControlPointsColor = Colors.Red;
        /// <summary>
        /// Colours and thickness are read from the preferences when each entity is constructed, so
        /// later preference changes only affect entities created afterwards.
        /// </summary>
        private readonly Color DefaultSelectedStructureLineColor = EasyPreferences.Settings.StructureSettings.ColorSelected;
        private readonly Color DefaultStructureLineColor = EasyPreferences.Settings.StructureSettings.Color;
        private readonly double DefaultStructureThickness = EasyPreferences.Settings.StructureSettings.Grosor/10;

        /// <summary>
        /// Null means no alternative was set, and the getter of AlternativeOutlineColor falls back
        /// to the default line colour.
        /// </summary>
        private Color? _alternativeOutlineColor;

        #region Scripts de las estructuras

        /// <summary>
        /// Initialize writes this script into any structure named "Base Esfenoide". The script
        /// places CONTROL_SUP on the line from BA toward P(S)-(7,0), scaled so that its distance
        /// from BA equals the BA–AR distance (dist/dv rescales the unit length). It then draws a
        /// line, an arc and a line.
        /// </summary>
        private readonly string baseScript = @"dist=DistanciaPaP(P(BA),P(AR))
dv=DistanciaPaP(P(S)-(7,0),P(BA))
CONTROL_SUP=P(BA)+(((P(S)-(7,0))-P(BA))*(dist/dv))
Linea(CONTROL_SUP,P(BA))
Arco(P(BA),((P(BA)+P(AR))*(1/2))+(0,dist/7),((P(BA)+P(AR))*(1/2))+(0,-1*dist/7),P(AR))
Linea(P(AR),P(AR)+((P(AR)-P(BA))*(1/3)))";

        /// <summary>
        /// Written into structures named "Orbita"; every control offset is multiplied by Escala, so
        /// changing that one value resizes the whole shape.
        /// </summary>
        private readonly string orbitaScript = @"Escala=0.75
CONTROL_IZQ=P(OR)+(-4*Escala,-8*Escala)
CONTROL_SUP=P(OR)+(Escala,-21*Escala)
Elipse(OR,CONTROL_IZQ,CONTROL_SUP,135,360)";

        /// <summary>
        /// Written into structures named "Porion"; both control points are fixed offsets from PR.
        /// </summary>
        private readonly string porionScript = @"CONTROL_INF=(PR + (-3.49,4.44))
CONTROL_IZQ= (PR + (-2.48,1.18))
Elipse(CONTROL_INF,CONTROL_IZQ,PR, 0,0)";

        /// <summary>
        /// Written into structures named "Silla Turca". The control points derive from P(S), and
        /// CONTROL_SUP derives from CONTROL_DCH. Each arc starts where the previous one ended, at
        /// those control points.
        /// </summary>
        private readonly string sillaScript = @"CONTROL_DCH=P(S)+(1.98,-3.17)
CONTROL_IZQ=P(S)+(-1.98,-3.17)
CONTROL_SUP=CONTROL_DCH+(8,-5.70)
CONTROL_IZI=P(S)+(-1.98,3.17)
CONTROL_DCI=P(S)+(1.98,3.17)
Linea(CONTROL_IZQ+(-5.12,3.17),CONTROL_IZQ+(-3.17,0.49))
Arco(CONTROL_IZQ+(-3.17,0.49),CONTROL_IZQ+(-3.05,-0.61),CONTROL_IZQ+(-0.45,-1.01), CONTROL_IZQ)
Arco(CONTROL_IZQ,CONTROL_IZQ+(-2.213,1.32),CONTROL_IZI+(-2.213,-1.32),CONTROL_IZI)
Arco(CONTROL_IZI,CONTROL_IZI+(1.35,0.78),CONTROL_DCI+(-1.35,0.88),CONTROL_DCI)
Arco(CONTROL_DCI,CONTROL_DCI+(2.213,-1.32),CONTROL_DCH+(2.213,1.32),CONTROL_DCH)
Arco(CONTROL_DCH, CONTROL_DCH+(1.02,-2.83),CONTROL_SUP+(-4,0.90),CONTROL_SUP)";

        #endregion

        /// <summary>
        /// Nothing is drawn here: the curve stays empty and the control points stay at (0,0) until
        /// RecalculateStructure is called.
        /// </summary>
        public StructureEntity(Canvas inkCanvasParent, Structure structure, DistinctivePointLayer distinctivePointLayer,
            Treatment treatment) : base(inkCanvasParent, structure, treatment) {
            Initialize(structure, distinctivePointLayer);
        }

        /// <summary>
        /// Restores a saved structure. Each control point whose name is a key of controlPoints
        /// takes the saved position, and the others keep (0,0). The curve is then drawn once.
        /// </summary>
        public StructureEntity(Structure structure, DistinctivePointLayer distinctivePointLayer,
                               Dictionary<string, Point> controlPoints, Treatment treatment) : base(structure, treatment) {
            Initialize(structure, distinctivePointLayer);
            foreach (ControlPointEntity controlPointEntity in _controlPointEntities) {
                if (controlPoints.ContainsKey(controlPointEntity.Name)) {
                    // Marks the structure as the origin of this move, the same convention Position
                    // uses to skip the entity that started a move.
                    controlPointEntity._movementSender = this;
                    controlPointEntity.Position = controlPoints[controlPointEntity.Name];
                }
            }
            RecalculateStructure();
        }

        /// <summary>
        /// Links this structure to the layer's point entities whose taxonomy Id matches one of the
        /// structure's DistinctivePoints or AssociateDistinctivePoints. Each match is added to the
        /// matching list, and this structure is registered in the point's DependentStructures. The
        /// Contains checks make repeated calls add nothing twice, which matters because
        /// RecalculateStructure and Position call this every time. A point listed in both taxonomy
        /// collections ends up in both entity lists but only once in DependentStructures.
        /// </summary>
        public void AssociateDistinctivePoints() {
            foreach (DistinctivePointEntity availableDp in _distinctivePointLayer.Entities) {
                foreach (DistinctivePoint dp in _structure.DistinctivePoints.Where(dp => availableDp.BoundTaxonomyElement.Id == dp.Id)) {
                    if(!DistinctivePointEntities.Contains(availableDp)) {
                        DistinctivePointEntities.Add(availableDp);
                    }
                    if(!availableDp.DependentStructures.Contains(this)) {
                        availableDp.DependentStructures.Add(this);
                    }
                }
                foreach (DistinctivePoint adp in _structure.AssociateDistinctivePoints.Where(adp => availableDp.BoundTaxonomyElement.Id == adp.Id)) {
                    if(!AssociateDistinctivePointEntities.Contains(availableDp)) {
                        AssociateDistinctivePointEntities.Add(availableDp);
                    }
                    if(!availableDp.DependentStructures.Contains(this)) {
                        availableDp.DependentStructures.Add(this);
                    }
                }
            }
        }

        /// <summary>
        ///     Color a utilizar si la estructura esta seleccionada o no procesada
        /// </summary>
        public Color? AlternativeFillColor { get; set; }

        /// <summary>
        ///     Color del contorno si es que se tiene que utilizar un color alternativo
        ///     para dibujar el contorno, null en caso contrario
        /// </summary>
        public Color? AlternativeOutlineColor {
            // Never yields null on read: with no alternative set it returns the default line
            // colour, which the Default visibility branch then applies to an unselected curve.
            get {
                if (!_alternativeOutlineColor.HasValue) {
                    return DefaultStructureLineColor;
                }
                return _alternativeOutlineColor;
            }
            set {
                // The colour reaches the curve at once, but a later VisibilityType refresh may
                // replace it with the selected or default colour.
                _bezierEntity.AlternativeOutlineColor = value;
                _alternativeOutlineColor = value;
            }
        }

        public double? AlternativeThickness { get; set; }

        public ICollection<DistinctivePointEntity> AssociateDistinctivePointEntities {
            get { return _associateDistinctivePointEntities; }
        }

        public ICollection<DistinctivePointEntity> DistinctivePointEntities {
            get {
                return _distinctivePointEntities;
            }
        }


        public override bool IsVisible {
            get { return base.IsVisible; }
            set {
                base.IsVisible = value;
                // Reassigning the same value reruns the VisibilityType setter, so the control
                // points pick up the new IsVisible value.
                VisibilityType = VisibilityType;
            }
        }

        public override double Opacity {
            get { return base.Opacity; }
            set {
                base.Opacity = value;
                // Only the control points follow; the curve's opacity is not set here.
                foreach (ControlPointEntity cpe in _controlPointEntities) {
                    cpe.Opacity = Opacity;
                }
            }
        }

        /// <summary>
        /// Re-raises the curve's Moved with this structure as sender, so subscribers see the
        /// structure move rather than its curve.
        /// </summary>
        public void _bezierEntity_Moved(Entity sender, Point distance) {
            OnMoved(this, distance);
        }

        /// <summary>
        ///     Metodo encargado de enviar la orden de redibujar la estructura
        ///     a partir de la nueva posición de los puntos de control. Es llamado
        ///     al iniciar el evento MOVED de la clase ControlPointEntity.
        /// </summary>
        /// <param name="sender">Control point entity que ha lanzado el evento</param>
        /// <param name="distance">Distancia recorrida por el ControlPoint</param>
        public void controlPointEntity_Moved(Entity sender, Point distance) {
            // Redraws before forwarding, so Moved handlers see the updated curve; the control
            // point, not the structure, is passed as sender.
            RecalculateStructure();
            OnMoved(sender, distance);
        }

        public override void Dispose() {
            // Unlinks first so the parts stop being editable before they are disposed. Landmark
            // entities come from the layer, so they are only detached from DependentStructures
            // below and are not disposed.
            Unlink();
            _bezierEntity.Dispose();
            foreach (ControlPointEntity cpe in _controlPointEntities) {
                cpe.Dispose();
            }
            _controlPointEntities.Clear();
            foreach (DistinctivePointEntity dp in _associateDistinctivePointEntities) {
                if(dp.DependentStructures != null && dp.DependentStructures.Contains(this)) {
                    dp.DependentStructures.Remove(this);
                }
            }
            _associateDistinctivePointEntities.Clear();
            foreach (DistinctivePointEntity dp in _distinctivePointEntities) {
                if(dp.DependentStructures != null && dp.DependentStructures.Contains(this)) {
                    dp.DependentStructures.Remove(this);
                }
            }
            _distinctivePointEntities.Clear();
            base.Dispose();
        }

        /// <summary>
        /// Rebuilds the curve in a fixed order: refresh point associations, clear the curve, run
        /// the script with all positions, copy script results into the control points, then install
        /// the returned point list.
        /// </summary>
        public void RecalculateStructure() {
            // Script environment: keys are landmark abbreviations and control point names, and
            // values are PuntoBoo coordinates. The interpreter returns the updated environment
            // through the ref argument.
            Dictionary<string, object> Entorn = new Dictionary<string, object>();
            AssociateDistinctivePoints();

            _bezierEntity.Clear();
            //DP/CP -> variables del entorn

            foreach (DistinctivePointEntity dpe in _distinctivePointEntities) {
                ScriptCommons.Draw.PuntoBoo MyPuntoBoo = new ScriptCommons.Draw.PuntoBoo();
                MyPuntoBoo.PuntoX = dpe.Position.X;
                MyPuntoBoo.PuntoY = dpe.Position.Y;
                // The first entry wins. A control point named like a landmark abbreviation is not
                // added, so the script sees the landmark's position under that name.
                if (!Entorn.ContainsKey(dpe.Abbreviation)) {
                    Entorn.Add(dpe.Abbreviation, MyPuntoBoo);
                }
            }

            foreach (ControlPointEntity cpe in _controlPointEntities) {
                ScriptCommons.Draw.PuntoBoo MyPuntoBoo = new ScriptCommons.Draw.PuntoBoo();
                MyPuntoBoo.PuntoX = cpe.Position.X;
                MyPuntoBoo.PuntoY = cpe.Position.Y;
                if (!Entorn.ContainsKey(cpe.Name)) {
                    Entorn.Add(cpe.Name, MyPuntoBoo);
                }
            }

            bool compileResult = Commons.ScriptCommons.Scripts.Execute(Entorn, _structure.Script, out Entorn);

            // A failed script is only logged; the following steps still run with whatever the
            // environment holds.
            if (compileResult == false) {
                Log.AddEntry(
                    "El script de la estructura \"" + _structure.Name + "\" contiene algún error", 
                    LogType.Error, VerboseMode.Default, isError: true);
            }

            // Copies back the value the script left under each control point name; for example, a
            // line CONTROL_SUP=... sets the CONTROL_SUP entity to the computed point.
            foreach (ControlPointEntity cpe in _controlPointEntities) {
                ScriptCommons.Draw.PuntoBoo MyPuntoBoo =
                    (ScriptCommons.Draw.PuntoBoo) Entorn[cpe.Name];
                Point auxPoint = new Point(MyPuntoBoo.PuntoX, MyPuntoBoo.PuntoY);
                cpe._movementSender = this;
                cpe.Position = auxPoint;
            }

            // A missing list is logged here and again by the else branch below.
            if (!Entorn.ContainsKey("ResultPointList")) {
                Log.AddEntry(
                    "Se ha producido un error en el interprete del Script de la estructura \"" + _structure.Name +
                    "\"  y no ha podido devolver la lista de puntos necesaria para dibujar la estructura", LogType.Error, VerboseMode.Default, isError: true);
            }

            // Only a non-null List<Point> is accepted; anything else leaves the curve empty after
            // the Clear above.
            if (Entorn.ContainsKey("ResultPointList") && Entorn["ResultPointList"] != null &&
                Entorn["ResultPointList"] is List<Point>) {
                ScriptCommons.PointCollection pointList = new ScriptCommons.PointCollection();
                pointList.Points = (List<Point>) (Entorn["ResultPointList"]);

                _bezierEntity.PointCollection = pointList;

                // The curve name replaces spaces and '|' with underscores; for example, "Silla
                // Turca" becomes "Silla_Turca".
                _bezierEntity.Name = BoundTaxonomyElement.Name.Replace(' ', '_');
                _bezierEntity.Name = _bezierEntity.Name.Replace('|', '_');
                _bezierEntity.ToolTip = BoundTaxonomyElement.Name;
                _bezierEntity.Thickness = DefaultStructureThickness;

                // Resets each control point so its editability matches this structure's IsLinked
                // state.
                foreach (ControlPointEntity cpe in _controlPointEntities) {
                    if (IsLinked) {
                        cpe.Unlink();
                        cpe.Relink();
                    }
                    else {
                        cpe.Unlink();
                    }
                }
            }
            else {
                Log.AddEntry(
                    "El script de la estructura \"" + _structure.Name +
                    "\" no es valido puesto que no dibuja ninguna linea", LogType.Error, VerboseMode.Default, isError: true);
            }
            // Reapplies visibility so the new curve and control points get the current colour and
            // visibility.
            VisibilityType = VisibilityType;
        }

        public override void Relink() {
            base.Relink();
            // Each control point is unlinked before relinking, so its link handling starts again
            // from a reset state.
            foreach (ControlPointEntity cpe in _controlPointEntities) {
                cpe.Unlink();
                cpe.Relink();
            }
        }

        public override void Unlink() {
            base.Unlink();
            // Cascades the lock on editing to every control point.
            foreach (ControlPointEntity cpe in _controlPointEntities) {
                cpe.Unlink();
            }
        }


        public override Point Position {
            get { return base.Position; }
            // Moves the whole structure by the offset between the old and new positions. For
            // example, going from (10,20) to (13,18) gives (3,-2), which is added to the curve,
            // each associate landmark and each control point. The entity recorded in
            // _movementSender has already moved and is skipped. Every other part is given this
            // structure as sender before its position changes.
            set {
                if (Position.X != value.X || Position.Y != value.Y) {
                    // Calculo de la distancia
                    double distX = value.X - Position.X;
                    double distY = value.Y - Position.Y;

                    AssociateDistinctivePoints();

                    // With neither associate points nor control points, only base.Position
                    // changes; entries in DistinctivePointEntities never follow the drag.
                    if (_associateDistinctivePointEntities.Count + _controlPointEntities.Count >= 1) {
                        // Una vez calculada la distancia que hay que recorrer, establecemos la nueva posición al bezier 

                        if (_bezierEntity != null && _bezierEntity != _movementSender) {
                            _bezierEntity._movementSender = this;
                            _bezierEntity.Position =
                                new Point(_bezierEntity.Position.X + distX, _bezierEntity.Position.Y + distY);
                        }
                        // Si existen puntos distintivos asociados, establecemos las nuevas posiciones de este
                        foreach (DistinctivePointEntity dpe in _associateDistinctivePointEntities) {
                            if (dpe != _movementSender) {
                                dpe._movementSender = this;
                                dpe.Position =
                                    new Point(dpe.Position.X + distX, dpe.Position.Y + distY);
                            }
                        }
                        // Si existen puntos de control, establecemos las nuevas posiciones de este
                        foreach (ControlPointEntity cpe in _controlPointEntities) {
                            if (cpe != _movementSender) {
                                cpe._movementSender = this;
                                cpe.Position =
                                    new Point(cpe.Position.X + distX, cpe.Position.Y + distY);
                            }
                        }
                    }
                    // When the move came from the curve itself, the drawn points are already in
                    // place and only the stored position changes. Otherwise the curve is
                    // recomputed from the shifted points.
                    if (_bezierEntity != _movementSender) {
                        base.Position = value;
                        RecalculateStructure();
                    }
                    else {
                        base.Position = value;
                    }
                }
                // Cleared on every call, even when the position did not change, so a sender
                // recorded for one move is not skipped in the next.
                _movementSender = null;
            }
        }


        /// <summary>
        ///     Indica los distintos modos de ver una estructura.
        /// </summary>
        public override VisibilityType VisibilityType {
            get { return base.VisibilityType; }
            set {
                // Each case sets control point visibility and the outline colour. Control points
                // show only in Default or Extended, only while the structure is selected and not
                // fixed, and then take the structure's IsVisible. A selected structure uses the
                // selected colour. An unselected one uses AlternativeOutlineColor in Default,
                // while Extended and Reduced use the default colour.
                base.VisibilityType = value;
                switch (VisibilityType) {
                    case VisibilityType.Default:
                        if (IsSelected && !IsFix) {
                            foreach (ControlPointEntity cpe in _controlPointEntities) {
                                cpe.VisibilityType = VisibilityType.Default;
                                cpe.IsVisible = IsVisible;
                            }
                            _bezierEntity.AlternativeOutlineColor = DefaultSelectedStructureLineColor;
                        }
                        else {
                            foreach (ControlPointEntity cpe in _controlPointEntities) {
                                cpe.IsVisible = false;
                            }
                            _bezierEntity.AlternativeOutlineColor = AlternativeOutlineColor;
                        }
                        break;
                    case VisibilityType.Extended:
                        if (IsSelected && !IsFix) {
                            foreach (ControlPointEntity cpe in _controlPointEntities) {
                                cpe.VisibilityType = VisibilityType.Extended;
                                cpe.IsVisible = IsVisible;
                            }
                            _bezierEntity.AlternativeOutlineColor = DefaultSelectedStructureLineColor;
                        }
                        else {
                            foreach (ControlPointEntity cpe in _controlPointEntities) {
                                cpe.IsVisible = false;
                            }
                            _bezierEntity.AlternativeOutlineColor = DefaultStructureLineColor;
                        }
                        break;
                    case VisibilityType.Reduced:
                        foreach (ControlPointEntity cpe in _controlPointEntities) {
                            cpe.IsVisible = false;
                        }
                        _bezierEntity.AlternativeOutlineColor = DefaultStructureLineColor;
                        break;
                    default:
                        break;
                }
            }
        }

        public override double Zoom {
            get { return base.Zoom; }
            set {
                base.Zoom = value;
                // Only the control points follow the zoom; the curve is not updated here.
                foreach (ControlPointEntity cpe in _controlPointEntities) {
                    cpe.Zoom = Zoom;
                }
            }
        }

        public Dictionary<string, Point> ControlPoints {
            get {
                // A new snapshot keyed by control point name on every read. Initialize creates one
                // entity per distinct name, so Add meets no duplicate.
                Dictionary<string, Point> retVal = new Dictionary<string, Point>();
                foreach (ControlPointEntity cpe in _controlPointEntities) {
                    retVal.Add(cpe.Name, cpe.Position);
                }
                return retVal;
            }
            set {
                // Every control point name must appear in value exactly once, or Single throws
                // InvalidOperationException; extra keys are ignored. The restoring constructor
                // skips missing names instead.
                foreach (ControlPointEntity cpEntity in _controlPointEntities) {
                    cpEntity.Position = value.Single(e => e.Key == cpEntity.Name).Value;
                }
            }
        }

        public override Canvas InkCanvasParent {
            get { return base.InkCanvasParent; }
            set {
                base.InkCanvasParent = value;
                // Control points are placed on the same canvas; the curve's canvas is not changed
                // here.
                foreach (ControlPointEntity cpe in _controlPointEntities) {
                    cpe.InkCanvasParent = value;
                }
            }
        }

        public override bool IsFix {
            get { return base.IsFix; }
            set {
                base.IsFix = value;
                // Locking stops the curve from being dragged and locks each control point;
                // base.IsFix also deselects the structure when locking.
                _bezierEntity.IsMovable = !value;
                foreach (ControlPointEntity cpe in _controlPointEntities) {
                    cpe.IsFix = value;
                }
            }
        }

        private void Initialize(Structure structure, DistinctivePointLayer distinctivePointLayer) {
            // Structures with these exact names always get the built-in script, overwriting the
            // script the Structure object carried. The change is made on the shared Structure
            // instance itself.
            if (structure.Name == "Orbita") {
                if (structure.Script != orbitaScript) {
                    structure.Script = orbitaScript;
                }
            }

            if (structure.Name == "Porion") {
                if (structure.Script != porionScript) {
                    structure.Script = porionScript;
                }
            }

            if (structure.Name == "Silla Turca") {
                if (structure.Script != sillaScript) {
                    structure.Script = sillaScript;
                }
            }

            if (structure.Name == "Base Esfenoide") {
                if (structure.Script != baseScript) {
                    structure.Script = baseScript;
                }
            }

            _distinctivePointLayer = distinctivePointLayer;

            // Curve events are routed back: its Moved is re-raised by this structure, and its
            // Selected selects the whole structure.
            _bezierEntity = new BezierEntity(InkCanvasParent, new OpacityAndColors(DefaultStructureLineColor));
            _bezierEntity.Moved += _bezierEntity_Moved;
            _bezierEntity.Selected += _bezierEntity_Selected;
            _bezierEntity.Thickness = DefaultStructureThickness;
            _bezierEntity.Parent = this;
            _bezierEntity.ToolTip = Name;
            _boundFreeEntity = _bezierEntity;

            // Must be set before the control point scan below, which reads _structure.Script.
            _structure = structure;


            #region ControlPoints

            // Control point names are found by text search. From each "CONTROL" occurrence, a
            // window the length of "CONTROL00000" (12 characters) is taken and cut at its "=". For
            // "CONTROL_SUP=P(OR)...", the window is "CONTROL_SUP=" and the name is CONTROL_SUP.
            // Uses without "=" in the window, such as "CONTROL_SUP,", and names longer than 11
            // characters create nothing.
            if (_structure.Script != null && _structure.Script.Contains("CONTROL")) {
                List<string> controlPointsNames = new List<string>();
                string scriptContent = _structure.Script;
                while (scriptContent.Length > 0) {
                    if (scriptContent.IndexOf("CONTROL") != -1 &&
                        (scriptContent.IndexOf("CONTROL") + "CONTROL00000".Length <= scriptContent.Length)) {
                        string controlPointInScript = scriptContent.Substring(scriptContent.IndexOf("CONTROL"),
                            "CONTROL00000".Length);
                        if (controlPointInScript.IndexOf("=") != -1) {
                            controlPointInScript = controlPointInScript.Substring(0,
                                controlPointInScript.IndexOf("="));
                            // A name assigned several times in the script still gets a single
                            // entity.
                            if (!controlPointsNames.Contains(controlPointInScript)) {
                                // New control points start at (0,0). Their Moved goes to
                                // controlPointEntity_Moved, and their Selected selects the whole
                                // structure.
                                ControlPointEntity ctrlPointEntity = new ControlPointEntity(InkCanvasParent);
                                ctrlPointEntity.Moved += controlPointEntity_Moved;
                                ctrlPointEntity.Selected += _bezierEntity_Selected;
                                ctrlPointEntity.Name = controlPointInScript;
                                ctrlPointEntity.ToolTip = BoundTaxonomyElement.Name + controlPointInScript;
                                ctrlPointEntity.Position = new Point(0, 0);
                                _controlPointEntities.Add(ctrlPointEntity);
                                ctrlPointEntity.Parent = this;
                                controlPointsNames.Add(controlPointInScript);
                            }
                            scriptContent = scriptContent.Substring(scriptContent.IndexOf("CONTROL") +
                                                                    controlPointInScript.Length);
                        }
                        else {
                            scriptContent = scriptContent.Substring(scriptContent.IndexOf("CONTROL") +
                                                                    "CONTROL".Length);
                        }
                    }
                    else {
                        scriptContent = "";
                    }
                }
            }

            #endregion

            // Relink makes the structure and its new control points editable; setting Opacity
            // afterwards passes it to the control points just created.
            Relink();

            Opacity = DefaultOpacity;
        }

        private void _bezierEntity_Selected(Entity sender) {
            Select();
        }

        public override void Select() {
            // base.Select raises Selected once; reassigning VisibilityType then shows the control
            // points and the selected colour.
            if (!IsSelected) {
                base.Select();
                VisibilityType = VisibilityType;
            }
        }

        public override void UnSelect() {
            // Deselects every part as well, then reapplies visibility to hide the control points
            // and restore the unselected colour.
            if (IsSelected) {
                base.UnSelect();
                foreach (ControlPointEntity cpe in _controlPointEntities) {
                    cpe.UnSelect();
                }
                foreach (DistinctivePointEntity dp in _associateDistinctivePointEntities) {
                    dp.UnSelect();
                }
                _bezierEntity.UnSelect();
                VisibilityType = VisibilityType;
            }
        }
    }
}

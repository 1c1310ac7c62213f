/*
 * Shared base for the editor's stage controllers, which turns toolbar button presses into changes
 * on a cephalometry's structures, drawn entities and landmark points. Every button state lives in
 * one dictionary inside the editor snapshot. ButtonClick flips the pressed button, runs the shared
 * view, lock and undo logic or hands off to the derived controller, and then pushes the snapshot
 * back to the study window. Visibility and locking are recomputed in full from the current button
 * states each time, not changed one step at a time. Stage panels come from a lazily built
 * dictionary that the derived class supplies. Static line helpers project, intersect and bisect
 * lines for measurements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Editing.AuxClasses;
using Zenvidor.Panacea.Gioconda.Editing.Controladores;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Windows = System.Windows;
using Media = System.Windows.Media;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    using Configuration = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Configuration;
    /// <summary>
    /// Controlador base de los otros controladores que usan la etapa de configuración.
    /// </summary>
    public abstract class BaseControlador : IDisposable
    {
        /// <summary>
        /// Holds the button-state dictionary and the description image; it is handed to
        /// EstudioWindow after every ButtonClick and its image is cleared on Dispose.
        /// </summary>
        protected EditorSnapShot _editorSnapShot;
        /// <summary>
        /// Filled only on first access through StagesControls, so Dispose clears it only if it was
        /// ever built.
        /// </summary>
        private Dictionary<Enum, UserControl> _stagesControls;
        protected GiocondaMainWindow _parentWindow;

        /// <summary>
        /// Builds the dictionary lazily with the derived class's InitalizeStagesDictionary, so that
        /// override runs once and only when a stage is first needed.
        /// </summary>
        protected Dictionary<Enum, UserControl> StagesControls
        {
            get
            {
                if (_stagesControls == null)
                {
                    _stagesControls = InitalizeStagesDictionary();
                }
                return _stagesControls;
            }
        }

        protected abstract Dictionary<Enum, UserControl> InitalizeStagesDictionary();

        /// <summary>
        /// Walks the stages in key order and collects each distinct panel until it reaches the
        /// requested key. Keys are compared by their Int16 values, so a key of another enum type
        /// with the same number also matches, and a value outside the Int16 range throws
        /// OverflowException. The last panel collected becomes the current stage and the rest
        /// become the previous stages. For example, with A→c1, B→c1 and C→c2 and a request for C,
        /// the list is [c1, c2]: c2 is loaded as stage 2 and [c1] as the previous stages. If no key
        /// matches, every panel is collected; an empty dictionary makes Last throw.
        /// </summary>
        protected virtual void ChangeStage(Enum stage)
        {
            List<UserControl> stagesControls = new List<UserControl>();
            foreach (KeyValuePair<Enum, UserControl> keyValuePair in StagesControls.OrderBy(e => e.Key))
            {
                // Several stage keys can map to the same panel, so each panel is listed only once.
                if (!stagesControls.Contains(keyValuePair.Value))
                {
                    stagesControls.Add(keyValuePair.Value);  
                }

                if (Convert.ToInt16(keyValuePair.Key) == Convert.ToInt16(stage))
                {
                    break;
                }
            }

            UserControl controlToShow = stagesControls.Last();
            stagesControls.Remove(controlToShow);

            // The stage number is one-based: the count of previous panels plus the current one.
            EstudioWindow.LoadCurrentStage(controlToShow, stagesControls.Count + 1);
            EstudioWindow.LoadPreviousStages(stagesControls);
        }


        protected EdEstudio EstudioWindow { get; private set; }

        /// <summary>
        /// Reads straight from the snapshot, so every press, enable or show helper below writes
        /// into the same dictionary that SetSketch later sends to the window.
        /// </summary>
        public Dictionary<ButtonId, FlagButtonState> ButtonStates
        {
            get { return _editorSnapShot.ButtonStates;  }
        }

        public ListStructureRelated ListStructuresRelated { get; set; }

        public IStudiable Studiable { get; private set; }

        protected Cephalometry Cephalometry
        {
            get { return Studiable.Cephalometry; }
        }

        protected NavigationControl NavigationControl { get; private set; }

        protected Undoer Deshacer { get; private set; }

        protected Windows.Controls.Canvas Diapocanvas { get; set; }
        /// <summary>
        /// Every helper that reads a button indexes this dictionary, so it must already hold an
        /// entry for each ButtonId used here or lookups throw KeyNotFoundException.
        /// </summary>
        protected BaseControlador(NavigationControl navigationControl, IStudiable studiable, EdEstudio estudioWindow, Dictionary<ButtonId, FlagButtonState> buttonStates, Undoer deshacer, GiocondaMainWindow parentWindow)
        {
            _parentWindow = parentWindow;
            // Clears the undo history before anything else, so this controller starts with an
            // empty history.
            deshacer.Clean();
            this.NavigationControl = navigationControl;
            this.Studiable = studiable;
            EstudioWindow = estudioWindow;
            this.Deshacer = deshacer;
            _editorSnapShot.ButtonStates = buttonStates;


            Configuration configuration;
            // Only Study and Treatment are accepted; any other IStudiable makes the constructor
            // throw. A Treatment takes its configuration from its parent.
            if (this.Studiable is Study)
            {
                configuration = ((Study)Studiable).Configuration;
            }
            else if (this.Studiable is Treatment)
            {
                configuration = ((Treatment)Studiable).Parent.Configuration;
            }
            else
            {
                throw new Exception();
            }
        }

        public virtual void ButtonClick(ButtonId buttonPressed, params object[] parameters)
        {
            // The pressed flag is toggled before the switch, so every branch below reads the state
            // the button has just moved into.
            ButtonStates[buttonPressed] = FlagButtonStateUtils.TogglePressed(ButtonStates[buttonPressed]);

            switch (buttonPressed)
            {
                case ButtonId.VerTodo:
                    {
                        // Turning the master view button off disables every dependent view button,
                        // and turning it on enables them again.
                        var verTodoPressed = IsPressed(ButtonId.VerTodo);
                        EnableButton(ButtonId.VerAbreviatura, verTodoPressed);
                        EnableButton(ButtonId.VerHalo, verTodoPressed);
                        EnableButton(ButtonId.VerPuntos, verTodoPressed);
                        EnableButton(ButtonId.VerTooltip, verTodoPressed);
                        EnableButton(ButtonId.VerTrazados, verTodoPressed);
                        ChangeVisibility();
                        break;
                    }
                case ButtonId.VerPuntos:
                    {
                        // Abbreviations and tooltips only apply to points, so they can be used
                        // only while points are shown.
                        var verPuntosPressed = IsPressed(ButtonId.VerPuntos);
                        EnableButton(ButtonId.VerAbreviatura, verPuntosPressed);
                        EnableButton(ButtonId.VerTooltip, verPuntosPressed);
                        ChangeVisibility();
                        break;
                    }
                case ButtonId.VerTrazados:
                case ButtonId.VerAbreviatura:
                case ButtonId.VerHalo:
                case ButtonId.VerTooltip:
                    {
                        ChangeVisibility();
                        break;
                    }
                case ButtonId.VerImagen:
                    {
                        ChangeVisibilityImage();
                        break;
                    }
                case ButtonId.BloquearTodo:
                    {
                        // Works the other way round from the view buttons: while everything is
                        // locked, the single lock buttons are disabled.
                        var bloquearTodoPressed = IsPressed(ButtonId.BloquearTodo);
                        EnableButton(ButtonId.BloquearEstructuras, !bloquearTodoPressed);
                        EnableButton(ButtonId.BloquearPerfiles, !bloquearTodoPressed);
                        EnableButton(ButtonId.BloquearPuntos, !bloquearTodoPressed);
                        EnableButton(ButtonId.CerrarCurvas, !bloquearTodoPressed);
                        ChangeFixibility();
                        break;
                    }
                case ButtonId.BloquearPuntos:
                case ButtonId.BloquearEstructuras:
                case ButtonId.BloquearPerfiles:
                    {
                        ChangeFixibility();
                        break;
                    }
                case ButtonId.CerrarCurvas:
                    // FixOnContour is static, so this setting applies to every
                    // DistinctivePointEntity. Turning it on also snaps the points already added
                    // onto their contours at once, not only points placed later.
                    DistinctivePointEntity.FixOnContour = FlagButtonStateUtils.IsPressed(ButtonStates[ButtonId.CerrarCurvas]);
                    if (DistinctivePointEntity.FixOnContour)
                    {
                        foreach (
                            DistinctivePointEntity pointEntity in Cephalometry.AddedDistinctivePoints)
                        {
                            pointEntity.PutOnContour();
                        }
                    }
                    break;
                case ButtonId.Rehacer:
                    {
                        // Undo and redo act as momentary buttons: the toggle above is reverted at
                        // once so they never stay pressed.
                        PressButton(ButtonId.Rehacer, false);
                        Deshacer.Redo();
                        break;
                    }

                case ButtonId.Deshacer:
                    {
                        PressButton(ButtonId.Deshacer, false);
                        Deshacer.Undo();
                        break;
                    }

                case ButtonId.Siguiente:
                    {
                        // Siguiente is also reset to unpressed before the derived controller
                        // handles it.
                        PressButton(buttonPressed, false);
                        UpdateAtButtonClick(buttonPressed, parameters);
                        break;
                    }

                default:
                    {
                        UpdateAtButtonClick(buttonPressed, parameters);
                        break;
                    }
            }
            // Runs after every branch, so the window always gets the updated button states,
            // including those changed inside UpdateAtButtonClick.
            EstudioWindow.SetSnapShot(_editorSnapShot, this);
        }

        /// <summary>
        /// Switches between the X-ray on a black background and no image on a white background.
        /// Sketch point abbreviations are white on black and black on white, so the labels stay
        /// readable in both cases.
        /// </summary>
        protected void ChangeVisibilityImage()
        {
            Media.Color color = Media.Colors.White;
            if (IsPressed(ButtonId.VerImagen))
            {
                NavigationControl.Imagen.Visibility = Windows.Visibility.Visible;
                NavigationControl.GridNavigation.Background = Media.Brushes.Black;
                NavigationControl.GridNavegador.Background = Media.Brushes.Black;
            }
            else
            {
                NavigationControl.Imagen.Visibility = Windows.Visibility.Hidden;
                NavigationControl.GridNavigation.Background = Media.Brushes.White;
                NavigationControl.GridNavegador.Background = Media.Brushes.White;
                color = Media.Colors.Black;
            }

            foreach (DistinctivePointEntity distinctivePointEntity in Studiable.Cephalometry.SketchDistinctivePoints())
            {
                distinctivePointEntity.AlternativeAbbreviationColor = color;
            }
        }

        protected abstract void UpdateAtButtonClick(ButtonId buttonPressed, params object[] parameters);

        /// <summary>
        /// Passes nulls, so the controller's own cephalometry and Diapocanvas are used.
        /// </summary>
        public void ExternalSetSketch(Sketch sketch)
        {
            SetSketch(sketch, null, null);
        }

        /// <summary>
        /// A null cephalometry or canvas falls back to this controller's Cephalometry and
        /// Diapocanvas. Dispose calls this with a null sketch. The loading window is shown only for
        /// the time cephalometry.SetSketch takes.
        /// </summary>
        protected virtual void SetSketch(Sketch sketch, Cephalometry cephalometry = null, 
            Windows.Controls.Canvas diapocanvas = null, bool isVisibleMeasures = true)
        {
            
            if (cephalometry == null)
            {
                cephalometry = Cephalometry;
            }
            if (diapocanvas == null)
            {
                diapocanvas = Diapocanvas;
            }
            
            Cargando.MostrarVentanaCargando("Cargando trazados");
            cephalometry.SetSketch(sketch, diapocanvas, NavigationControl, isVisibleMeasures, 
                GetIsVisible(ButtonId.VerTrazados), GetIsVisible(ButtonId.VerTrazados));
            Cargando.OcultarVentanaCargando();
            
        }

        /// <summary>
        /// Unlike ButtonClick, this does not toggle the button's state or push the snapshot; it
        /// only runs the derived controller's handler.
        /// </summary>
        public void ExternalButtonClicked(ButtonId buttonPressed)
        {
            UpdateAtButtonClick(buttonPressed);        
        }

        /// <summary>
        /// Locking everything wins. With every single lock button released, everything is unlocked.
        /// Otherwise each group follows its own button.
        /// </summary>
        protected void ChangeFixibility()
        {
            if (IsPressed(ButtonId.BloquearTodo))
            {
                FixAll(true);
            }
            else if (!IsPressed(ButtonId.BloquearEstructuras) && !IsPressed(ButtonId.BloquearPerfiles) &&
                     !IsPressed(ButtonId.BloquearPuntos))
            {
                FixAll(false);
            }
            else
            {
                // The Perfiles button drives FixContours, which covers the structures that are not
                // calculated, while the Estructuras button drives FixStructures, which covers the
                // calculated ones.
                FixContours(IsPressed(ButtonId.BloquearPerfiles));
                FixStructures(IsPressed(ButtonId.BloquearEstructuras));
                FixPoints(IsPressed(ButtonId.BloquearPuntos));
                    
            }
        }
        /// <summary>
        /// Recomputes visibility for all structures, drawn entities and points from the current
        /// button states, so the result does not depend on the order of earlier clicks. The master
        /// view button has to be pressed for anything to be visible.
        /// </summary>
        protected virtual void ChangeVisibility(Cephalometry cephalometry)
        {
            // A structure is shown only with both the master view and tracing buttons pressed and
            // when it is not marked hidden. The halo button chooses circle rendering over the
            // horizontal band.
            foreach (StructureEntity structureEntity in cephalometry.GetStructureEntities())
            {
                if (IsPressed(ButtonId.VerTodo))
                {
                    if (structureEntity.IsEnabled)
                    {
                        structureEntity.IsVisible = (IsPressed(ButtonId.VerTrazados) && !structureEntity.IsHidden);
                    }
                    else
                    {
                        structureEntity.IsVisible = false;
                    }
                    structureEntity.IsVisible = (IsPressed(ButtonId.VerTrazados) && !structureEntity.IsHidden);
                    if (!IsPressed(ButtonId.VerHalo))
                    {
                        structureEntity.VisibilityType = VisibilityType.Reduced;
                    }
                    else if (IsPressed(ButtonId.VerHalo))
                    {
                        structureEntity.VisibilityType = VisibilityType.Extended;
                    }
                    else
                    {
                        structureEntity.VisibilityType = VisibilityType.Default;
                    }
                }
                else
                {
                    structureEntity.IsVisible = false;
                }
                if (IsPressed(ButtonId.VerTooltip))
                {
                    structureEntity.ToolTip = structureEntity.Name;
                }
                else
                {
                    structureEntity.ToolTip = string.Empty;
                }
            }
            // Drawn entities always use Classic rendering and only need the master view and
            // tracing buttons.
            foreach (Entity entity in cephalometry.DrawEntities)
            {
                if (IsPressed(ButtonId.VerTodo))
                {
                    entity.IsVisible = IsPressed(ButtonId.VerTrazados);
                    entity.VisibilityType = VisibilityType.Default;
                }
                else
                {
                    entity.IsVisible = false;
                }
                if (IsPressed(ButtonId.VerTooltip))
                {
                    entity.ToolTip = entity.Name;
                }
                else
                {
                    entity.ToolTip = string.Empty;
                }
            }

            // Points are always read from Studiable.Cephalometry, not from the parameter. Added
            // points are always hidden here, and only the sketch's own points can become visible.
            foreach (DistinctivePointEntity distPointEntity in Studiable.Cephalometry.AddedDistinctivePoints)
            {
                distPointEntity.IsVisible = false;
            }
            foreach (DistinctivePointEntity point in Studiable.Cephalometry.SketchDistinctivePoints())
            {
                // Sketch points need both the points button and the master view button; halo,
                // tooltip and abbreviation settings apply even while they are hidden.
                point.IsVisible = IsPressed(ButtonId.VerPuntos) && IsPressed(ButtonId.VerTodo);
                if (IsPressed(ButtonId.VerHalo))
                {
                    point.VisibilityType = VisibilityType.Extended;
                }
                else
                {
                    point.VisibilityType = VisibilityType.Reduced;
                }

                if (IsPressed(ButtonId.VerTooltip))
                {
                    point.ToolTip = point.Name;
                }
                else
                {
                    point.ToolTip = string.Empty;
                }
                point.ShowAbbreviation = IsPressed(ButtonId.VerAbreviatura);
            }
        }

        protected void ChangeVisibility()
        {
            ChangeVisibility(Studiable.Cephalometry);
        }

        /// <summary>
        /// Throws KeyNotFoundException if the dictionary has no entry for the button.
        /// </summary>
        protected bool IsPressed(ButtonId buttonId)
        {
            return FlagButtonStateUtils.IsPressed(ButtonStates[buttonId]);
        }

        protected bool IsVisible(ButtonId buttonId)
        {
            return FlagButtonStateUtils.IsVisible(ButtonStates[buttonId]);
        }

        /// <summary>
        /// The state helpers return an updated FlagButtonState, and it is written back into the
        /// dictionary each time.
        /// </summary>
        protected void EnableButton(ButtonId buttonId, bool isEnabled)
        {
            ButtonStates[buttonId] = FlagButtonStateUtils.Enable(ButtonStates[buttonId], isEnabled);
        }

        protected void PressButton(ButtonId buttonId, bool isPressed)
        {
            ButtonStates[buttonId] = FlagButtonStateUtils.Press(ButtonStates[buttonId], isPressed);
        }

        protected void ShowButton(ButtonId buttonId, bool isShowed)
        {
            ButtonStates[buttonId] = FlagButtonStateUtils.Visible(ButtonStates[buttonId], isShowed);
        }

        /// <summary>
        /// Sets IsFix on every structure, calculated or not, then runs FixContours, which also sets
        /// IsEnabled on the structures that are not calculated.
        /// </summary>
        private void FixAll(bool isFix)
        {
            FixPoints(isFix);
            foreach (StructureEntity structureEntity in Studiable.Cephalometry.GetStructureEntities())
            {
                structureEntity.IsFix = isFix;
            }
            FixContours(isFix);

        }

        /// <summary>
        /// Applies only to structures that are not calculated. Locking them also turns off
        /// IsEnabled, so they cannot be edited, and unlocking turns it back on.
        /// </summary>
        protected void FixContours(bool isFix)
        {
            foreach (StructureEntity structure in Studiable.Cephalometry.GetStructureEntities().Where(e => !e.IsCalculatedStructure))
            {
                structure.IsFix = isFix;
                structure.IsEnabled = !isFix;
            }
        }

        /// <summary>
        /// Only the points added to the cephalometry are locked or unlocked; the sketch's own
        /// points are not touched.
        /// </summary>
        protected void FixPoints(bool isFix)
        {
            foreach (DistinctivePointEntity pointEntity in Studiable.Cephalometry.AddedDistinctivePoints)
            {
                pointEntity.IsFix = isFix;
            }
        }

        protected void FixStructures(bool isFix)
        {
            foreach (StructureEntity structureEntity in Studiable.Cephalometry.GetStructureEntities().Where(e => e.IsCalculatedStructure))
            {
                structureEntity.IsFix = isFix;
            }
        }

        /// <summary>
        /// The sender is already at its new position. Its old position is rebuilt as the new
        /// position plus distance, so distance must be old minus new. A move of zero records no
        /// undo action.
        /// </summary>
        protected virtual void EntityMoved(Entity sender, Windows.Point distance)
        {
            ParametrosMover parametroMover = new ParametrosMover()
                                                 {
                                                     newPosition = sender.Position,
                                                     oldPosition = new Windows.Point(sender.Position.X + distance.X, sender.Position.Y + distance.Y),
                                                     Entity = sender,
                                                 };
            if (parametroMover.newPosition != parametroMover.oldPosition)
            {
                this.Deshacer.Do(new ConcreteAction(UndoableActions.Move, parametroMover, false, false), true);
            }
        }
        #region IDisposable Members

        /// <summary>
        /// Unloads the sketch through SetSketch(null), drops the snapshot image and empties the
        /// related structure and report lists and the stage panels.
        /// </summary>
        public virtual void Dispose()
        {
            SetSketch(null);
            _editorSnapShot.DescriptionSnapShot.Imagen = null;
            if(ListStructuresRelated != null)
            {
                ListStructuresRelated.StructuresRelated.Clear();
                ListStructuresRelated.Reports.Clear();
            }
            if (_stagesControls != null)
            {
                _stagesControls.Clear();
            }
        }

        /// <summary>
        /// A button's item is visible only while that button and the master view button are both
        /// pressed.
        /// </summary>
        protected bool GetIsVisible(ButtonId buttonId)
        {
            return IsPressed(buttonId) && IsPressed(ButtonId.VerTodo);
        }

        public abstract void Recomenzar();

        #endregion

        /// <summary>
        /// Does nothing here; derived controllers can override it.
        /// </summary>
        public virtual void Lock()
        {
        }


        /// <summary>
        /// The lookup is done by the cephalometry, which also receives the navigation control.
        /// </summary>
        internal DistinctivePointEntity GetPuntoByGuid(string guidPunto, Cephalometry ceph)
        {
            return ceph.GetPuntoByGuidExistsOrNot(guidPunto, NavigationControl);
        }

        /// <summary>
        /// Matches by the string form of the bound StructureDraw's structure Guid and returns null
        /// if no structure matches. Each structure's BoundTaxonomyElement must be a StructureDraw,
        /// or the as-cast yields null and the lookup throws.
        /// </summary>
        internal static StructureEntity GetStructureByGuid(string guidStructure, Cephalometry ceph)
        {
            StructureEntity structure = ceph.GetStructureEntities().FirstOrDefault(e => (e.BoundTaxonomyElement as StructureDraw).NewStructure.Guid.ToString() == guidStructure);
            return structure;
        }

        #region Cálculos auxiliares 

        /// <summary>
        /// Calcula la distancia del punto 1 a la recta definida por los dos puntos de la recta, siendo negativa si el objetivo está encima y positiva si no.
        /// </summary>
        public static double CalcularDistanciaPaPSobreRecta(
            Windows.Point punto1, Windows.Point punto2, Windows.Point lineaPunto1, Windows.Point lineaPunto2, bool isReferenceH = false)
        {
            // Drops a perpendicular from each point onto the line and measures between the two
            // feet. For example, with the line from (0,0) to (10,0), punto1 (2,5) and punto2
            // (7,3), the feet are (2,0) and (7,0), so the distance is 5. If the two line points
            // coincide, no intersection exists and Value throws.
            Windows.Point perpendLinePoint1, perpendLinePoint2;
            CalcularPerpendicular(punto1, lineaPunto1, lineaPunto2, out perpendLinePoint1, out perpendLinePoint2);

            Windows.Point xperpendLinePoint1, xperpendLinePoint2;
            CalcularPerpendicular(punto2, lineaPunto1, lineaPunto2, out xperpendLinePoint1, out xperpendLinePoint2);

            Windows.Point intersectionPointPunto1 = CalcularInterseccion(lineaPunto1, lineaPunto2, perpendLinePoint1, perpendLinePoint2).Value;
            Windows.Point intersectionPointPunto2 = CalcularInterseccion(lineaPunto1, lineaPunto2, xperpendLinePoint1, xperpendLinePoint2).Value;


            // With isReferenceH, the sign is negative when punto1's foot lies left of punto2's;
            // otherwise it is negative when punto1's foot lies lower in screen terms, that is,
            // with a larger Y. In the example above, isReferenceH gives -5, and without it the Y
            // values are equal, so the result is +5.
            double factor = (isReferenceH) ? (intersectionPointPunto1.X < intersectionPointPunto2.X ? -1 : 1)
                                : (intersectionPointPunto1.Y > intersectionPointPunto2.Y ? -1 : 1);

            return factor * (intersectionPointPunto1 - intersectionPointPunto2).Length;
        }

        
        /// <summary>
        /// Turns a length inc measured along the line into its horizontal or vertical share. The
        /// chosen axis is forced positive, so the sign of the result follows inc only. For example,
        /// from (0,0) to (-3,4) with isHorizontal, the vector becomes (3,4), normalizes to
        /// (0.6,0.8), and inc 10 gives 6.
        /// </summary>
        internal static double CalcularDistanciaSobreRecta(double inc, Windows.Point point1Recta,
                                                         Windows.Point point2Recta, bool isHorizontal)
        {
            Windows.Vector vectorAux = point2Recta - point1Recta;

            if (isHorizontal)
            {
                vectorAux.X = vectorAux.X > 0 ? vectorAux.X : -vectorAux.X;
            }
            else
            {
                vectorAux.Y = vectorAux.Y > 0 ? vectorAux.Y : -vectorAux.Y;
            }
            vectorAux.Normalize();
            Windows.Vector desplazamiento = vectorAux * inc;
            return isHorizontal ? desplazamiento.X : desplazamiento.Y;
        }

        protected static Windows.Point? CalcularInterseccion(Windows.Point lineaAPunto1,
                                                            Windows.Point lineaAPunto2, Windows.Point lineaBPunto1,
                                                            Windows.Point lineaBPunto2)
        {
            Windows.Point? intersectionPoint = null;


            // Parametric solution for where the infinite lines meet: positionAlongA is the position
            // along line A, where 0 is lineaAPunto1 and 1 is lineaAPunto2. Values outside 0..1 are
            // still returned, because lines, not segments, are intersected.
            double denominator =
                (lineaAPunto1.Y - lineaBPunto1.Y) * (lineaBPunto2.X - lineaBPunto1.X) -
                (lineaAPunto1.X - lineaBPunto1.X) * (lineaBPunto2.Y - lineaBPunto1.Y);
            double divisor = (lineaAPunto2.X - lineaAPunto1.X) * (lineaBPunto2.Y - lineaBPunto1.Y) -
                             (lineaAPunto2.Y - lineaAPunto1.Y) * (lineaBPunto2.X - lineaBPunto1.X);

            // A zero divisor means the lines are parallel or one of them has two equal points, and
            // then null is returned. For example, A from (0,0) to (10,0) and B from (5,-5) to
            // (5,5) give 50/100 = 0.5, so the result is (5,0).
            if (divisor != 0)
            {

                double positionAlongA = (denominator / divisor);

                intersectionPoint = new Windows.Point(
                    lineaAPunto1.X + positionAlongA * (lineaAPunto2.X - lineaAPunto1.X),
                    lineaAPunto1.Y + positionAlongA * (lineaAPunto2.Y - lineaAPunto1.Y));
            }
            return intersectionPoint;
        }

        /// <summary>
        /// Adds the unit directions of both lines to get the bisector direction. It returns the
        /// point 30 units from lineaAPunto1 along it, not from the intersection. For example,
        /// directions (1,0) and (0,1) give about (21.2, 21.2) added to lineaAPunto1. With regular
        /// false, line A's direction is reversed, which selects the other bisector.
        /// </summary>
        protected static Windows.Point CalcularBisectriz(Windows.Point lineaAPunto1,
                                                        Windows.Point lineaAPunto2, Windows.Point lineaBPunto1,
                                                        Windows.Point lineaBPunto2, bool regular)
        {
            Windows.Point? intersectionPoint = CalcularInterseccion(lineaAPunto1, lineaAPunto2, lineaBPunto1, lineaBPunto2);

            var vector1 = new Windows.Vector(lineaAPunto2.X - lineaAPunto1.X, lineaAPunto2.Y - lineaAPunto1.Y);
            vector1.Normalize();

            var vector2 = new Windows.Vector(lineaBPunto2.X - lineaBPunto1.X, lineaBPunto2.Y - lineaBPunto1.Y);
            vector2.Normalize();

            if (!regular)
                vector1.Negate();

            Windows.Vector sumOfVectors = vector1 + vector2;
            sumOfVectors.Normalize();
            sumOfVectors *= 30;

            return lineaAPunto1 + sumOfVectors;
        }

        /// <summary>
        /// Calcula la perpendicular
        /// </summary>
        protected static void CalcularPerpendicular(Windows.Point puntoReferencia,
                                                            Windows.Point lineaPunto1, Windows.Point lineaPunto2,
                                                             out Windows.Point resultLinePoint1, out Windows.Point resultLinePoint2)
        {



            // Rotates the line's direction vector (l,k) to (k,-l), which keeps its length. The
            // result is a segment through puntoReferencia that runs perpendicular to the line and
            // is twice as long as it. Coincident line points give a zero vector, so both result
            // points equal the reference point.
            double l = lineaPunto2.X - lineaPunto1.X;
            double k = lineaPunto2.Y - lineaPunto1.Y;

            var perpVector = new Windows.Vector(k, -l);

            resultLinePoint1 = puntoReferencia + perpVector;
            resultLinePoint2 = puntoReferencia - perpVector;
        }
        #endregion
    }
}

/*
 * Implements undoable editing actions for a cephalometric tracing: inserting and removing contours
 * and their anchor points, pausing and resuming, jumping between stages, selecting entities,
 * swapping image settings and rotating the images. Each public action takes a parameter object,
 * applies it, and returns that same object. Where the action swaps or negates values, the returned
 * object holds the values it replaced, so passing it back in reverses the step. Inserts and
 * removals instead come in pairs, where one method reverses the other. Stage changes go through
 * ChangeStage, reading and advancing _actualStage. Selection and contour insertion write to the
 * shared _editorSnapShot and then push it to the study window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Editing.AuxClasses;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Point = System.Windows.Point;
using Polygon = System.Windows.Shapes.Polygon;
using Rectangle = System.Windows.Shapes.Rectangle;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    public partial class CephalometryControlador : BaseControlador
    {
        public static ReproducirSonidoEvent ReproducirSonido;
        private const double DistanciaMinimaEntrePuntos = 0.8;
        private const string NoAnalysisName = "Ninguno";
        private static double _tempDoubleResult;
        private const double SizeTempContourMarks = 0.5;
        private const int DuracionAnimacion = 400;
        private const double EllipseEffectSize = 100.0;

        private readonly List<Point> _contourTempPoints;

        private readonly ListDistinctivePointsRelated _distinctivePointsRelated;

        private readonly EdEstudio _estudioWindow;
        private readonly Path _patOri;
        private readonly PathFigure _pathFigurePerfil;
        private readonly Stack<States> _statesStack;

        private readonly List<Ellipse> _tempEllipses;

        private bool _PerfilDibujado;
        private Stages _actualStage;
        private PolyBezierSegment _bezOri;

        private Dictionary<ButtonId, FlagButtonState> _buttonStates;
        private Stages _previousStage;
        private Entity _selectedEntity;

        private bool _isCompletedStudy;

        private ControlPointEntity _vv1, _vv2;

        private LineEntity _lineVV;

        private readonly bool _isRetrazado;

        private readonly List<LineEntity> _auxLinesForPoint;

        private List<Ellipse> _ellipsesAnimation;

        private Dictionary<string, double> _vv_old_MainCalibratedSetting;
        private Dictionary<string, double> _vv_old_SecondaryCalibratedSetting;

        private bool _isDBO;

        private bool _isAddingPointsForVTO;

        private bool _isAddingPointsForCentricRelation;

        /// <summary>
        /// Adds the structure carried in a ParametrosInsertarPerfil to the cephalometry and
        /// advances the workflow when nothing is left to insert. UnInsertContour reverses it with
        /// the same parameter object.
        /// </summary>
        public object InsertContour(object parametros)
        {
            var p = (ParametrosInsertarPerfil)parametros;
            var s = p.inkcanvas;
            var x = p.StructureRelated.StructureEntity;
            // The structure is built and flagged as inserted before it is added to the
            // cephalometry and visibility is refreshed.
            CreateStructure(p.StructureRelated);
            p.StructureRelated.IsInserted = true;
            Cephalometry.AddStructureEntitiy(x);
            ChangeVisibility();

            // With insertion type 1, the stage advances once every manual structure still not
            // inserted already has an entry in ManualStructurePoints under its Guid string.
            // Otherwise it advances only when NextUninsertedStructure returns null.
            if (
                EasyPreferences.Settings.ContourSettings.TipoInsercion == 1
                && !ListStructuresRelated.ManualNotInsertedStructuresRelated.Any(
                    e =>
                        !ManualStructurePoints.List.ContainsKey(
                            e.Structure.Guid.ToString())
                )
            )
            {
                // The pre-increment writes the next Stages value into _actualStage before
                // ChangeStage receives it, so the field and the displayed stage move together.
                ChangeStage(++_actualStage);
            }
            else if (ListStructuresRelated.NextUninsertedStructure == null)
            {
                ChangeStage(++_actualStage);
            }
            ActualizaLabels();
            EstudioWindow.SetSnapShot(_editorSnapShot, this);
            return parametros;
        }

        /// <summary>
        /// Reverses InsertContour: it unselects the structure, detaches it from its ink canvas,
        /// clears the inserted flag and removes the entity from the cephalometry.
        /// </summary>
        public object UnInsertContour(object parametros)
        {
            var e = (ParametrosInsertarPerfil)parametros;
            var p = e.inkcanvas;
            var s = e.StructureRelated.StructureEntity;
            // Unselecting before the entity is detached keeps it from staying marked as the
            // selection once it is gone.
            if (s.IsSelected) s.UnSelect();
            s.InkCanvasParent = null;
            e.StructureRelated.IsInserted = false;
            Cephalometry.RemoveStructureEntitiy(s, true);
            // When exactly one manual structure counts as not inserted, the workflow returns to
            // InsertContours so it can be traced again.
            if (ListStructuresRelated.ManualNotInsertedStructuresRelated.Count() == 1)
            {
                ChangeStage(Stages.InsertContours);
            }
            ActualizaLabels();
            return parametros;
        }

        /// <summary>
        /// Replays the anchor-point insertion recorded in a ParametrosAddContourPoint, using the
        /// segment, the two lines and their old shift points.
        /// </summary>
        public object InsertContourPoint(object parametros)
        {
            var e = (ParametrosAddContourPoint)parametros;
            // The handler is detached during the call, so any AddedAnchorPoint raised by this
            // replay does not reach TempContour_AddedAnchorPoint. It is attached again right
            // after.
            e.contourEntity.AddedAnchorPoint -= TempContour_AddedAnchorPoint;
            e.contourEntity.AddAnchorPoint(e.firstLine, e.secondLine, e.oldFirstShiftPoint,
                e.oldSecondShiftPoint,
                e.segment);
            e.contourEntity.AddedAnchorPoint += TempContour_AddedAnchorPoint;
            return e;
        }

        /// <summary>
        /// Reverses InsertContourPoint on the same parameter object, restoring the two lines from
        /// their stored previous shift positions rather than the shift points used for insertion.
        /// </summary>
        public object UnInsertContourPoint(object parametros)
        {
            var e = (ParametrosAddContourPoint)parametros;
            // As with insertion, the RemovedAnchorPoint handler is detached for the duration of
            // the call, so this removal does not reach it.
            e.contourEntity.RemovedAnchorPoint -= TempContourRemovedAnchorPoint;
            e.contourEntity.RemoveAnchorPoint(e.firstLine, e.secondLine,
                e.oldFirstShiftPreviousPosition, e.oldSecondShiftPreviousPosition,
                e.segment);
            e.contourEntity.RemovedAnchorPoint +=
                TempContourRemovedAnchorPoint;
            return e;
        }


        /// <summary>
        /// Records the current stage in the parameters before switching to Paused, so Continue can
        /// return to it.
        /// </summary>
        public object Pause(object parameters)
        {
            var e = (ParametrosPause)parameters;
            e.PreviousStage = _actualStage;
            ChangeStage(Stages.Paused);
            return e;
        }

        public object Continue(object parameters)
        {
            var e = (ParametrosPause)parameters;
            // A parameter object without a recorded stage falls back to the controller's
            // _previousStage field.
            if (e.PreviousStage == null)
                ChangeStage(_previousStage);
            else
                ChangeStage(e.PreviousStage.Value);
            return e;
        }

        /// <summary>
        /// Swapping ToSelectEntity and PreviousEntity makes the returned object select the former
        /// entity when it is applied again. A null target clears the selection.
        /// </summary>
        public object Select(object parameters)
        {
            var e = (ParametrosSelect)parameters;
            var p = e.ToSelectEntity;
            e.ToSelectEntity = e.PreviousEntity;
            e.PreviousEntity = p;

            // The outgoing entity is unselected only when it differs from the new one.
            if (_selectedEntity != null && _selectedEntity != p)
                try
                {
                    _selectedEntity.UnSelect();
                }
                catch
                {
                }

            _selectedEntity = p;

            // The delete button for free structures is enabled when the selection is a
            // StructureEntity whose name, in lower case, is "estructura libre". It is disabled for
            // any other selection or for none.
            if (_selectedEntity != null &&
                _selectedEntity is StructureEntity &&
                _selectedEntity.Name.ToLower()
                    .Equals("estructura libre"))
            {
                EstudioWindow.EnableButton(_6FinEstudio.botonDelEstructuraLibre, true);
            }
            else
            {
                EstudioWindow.EnableButton(_6FinEstudio.botonDelEstructuraLibre, false);
            }

            if (_selectedEntity != null)
            {
                // EntitySelected is detached while Select() runs so it is not triggered by this
                // selection. It is attached again afterwards.
                _selectedEntity.Selected -= EntitySelected;
                _selectedEntity.Select();
                _selectedEntity.Selected += EntitySelected;
                // Label3 shows the selected name, and the other labels are blanked so they do not
                // show text left from the previous state.
                _editorSnapShot.DescriptionSnapShot.Label3 = "Seleccionado: " + _selectedEntity.Name;
                _editorSnapShot.DescriptionSnapShot.Label1 = "";
                _editorSnapShot.DescriptionSnapShot.Label2 = "";
                _editorSnapShot.DescriptionSnapShot.Label4 = "";
                _editorSnapShot.DescriptionSnapShot.Label5 = "";
                UpdateDescripcionSonido(_selectedEntity.BoundTaxonomyElement, false);
                // A structure bound to a taxonomy element with an empty Guid also gets the
                // free-structure delete button enabled.
                if (_selectedEntity is StructureEntity &&
                    _selectedEntity.BoundTaxonomyElement.Guid == Guid.Empty)
                {
                    EstudioWindow.EnableButton(_6FinEstudio.botonDelEstructuraLibre, true);
                }
            }
            else
            {
                // With no selection, the description falls back to a fixed prompt document, the
                // image is cleared, and the labels are rebuilt by ActualizaLabels.
                _editorSnapShot.DescriptionSnapShot.Descripcion =
                    "<FlowDocument PagePadding=\"5,0,5,0\" AllowDrop=\"True\" " +
                    "xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"><Paragraph><Run " +
                    "xml:lang=\"es-es\">S</Run>eleccione un objeto para visualizar su descripción.</Paragraph></FlowDocument>";
                _editorSnapShot.DescriptionSnapShot.Imagen = null;
                ActualizaLabels();
            }

            // Sound playback is switched off before the snapshot is pushed to the window.
            _editorSnapShot.DescriptionSnapShot.IsPlaySound = false;
            _estudioWindow.SetSnapShot(_editorSnapShot, this);
            return parameters;
        }

        public object JumpToStage(object parameters)
        {
            var e = (ParametrosJumpToStage)parameters;
            // The target stage is exchanged with the current one, so applying the returned object
            // jumps back.
            var p = e.JumpTo;
            e.JumpTo = _actualStage;
            ChangeStage(p);

            return e;
        }

        public object ChangeImages(object parametros)
        {
            var e = (ParametrosImagenes)parametros;
            var p = Studiable.MainImage;
            var s = Studiable.SecondaryImage;

            // The live settings are copied into a new dictionary before Clear(). Without the copy,
            // the old values would be lost and the swap could not be undone.
            var mainDeprecatingDictionary = p.ImageSettings.ToDictionary(pair => pair.Key, pair => pair.Value);
            p.ImageSettings.Clear();
            foreach (var imageSetting in e.MainNewDictionary) p.ImageSettings.Add(imageSetting.Key, imageSetting.Value);
            e.MainNewDictionary = mainDeprecatingDictionary;

            Dictionary<string, double> secDeprecatingDictionary;
            // Without a secondary image, SecondaryNewDictionary is left as it is and only the main
            // settings are swapped.
            if (s != null)
            {
                secDeprecatingDictionary = s.ImageSettings.ToDictionary(pair => pair.Key, pair => pair.Value);
                s.ImageSettings.Clear();
                foreach (var imageSetting in e.SecondaryNewDictionary) s.ImageSettings.Add(imageSetting.Key, imageSetting.Value);
                e.SecondaryNewDictionary = secDeprecatingDictionary;
            }

            // The navigation control is rebuilt from the original bitmaps with the new settings.
            if (s == null)
                NavigationControl.InicializarImagenes(p.GetOriginalBitmap(), null,
                    p.ImageSettings,
                    null);
            else
                NavigationControl.InicializarImagenes(p.GetOriginalBitmap(), s.GetOriginalBitmap(),
                    p.ImageSettings,
                    s.ImageSettings);

            // Points that depend on VV are moved only when their calculated position exists and
            // differs from the current one, which skips unchanged points.
            for (var i = 0; i < Cephalometry.VvPointEntityDependants.Count; i++)
            {
                var element = Cephalometry.VvPointEntityDependants[i];
                var newPosition = element.GetCalculatedPosition();
                if (newPosition != null && !newPosition.Value.Equals(element.Position)) element.Position = newPosition.Value;
            }

            // Guide lines are recalculated, then measures and structures are redrawn, after the
            // points have moved, before ShowVV.
            foreach (var element in Cephalometry.VvGuideLineEntityDependants) element.Recalculate();

            foreach (var element in Cephalometry.VvMeasureEntityDependants) element.Redraw();

            foreach (var element in Cephalometry.VvStructureEntityDependants) element.Redraw();

            ShowVV();

            return parametros;
        }

        public object RotateImage(object parametros)
        {
            var e = (ParametrosRotarImagenes)parametros;
            var p = Studiable.MainImage;
            var s = Studiable.SecondaryImage;

            // Without an explicit center, the rotation pivots on the middle of the main image's
            // ink canvas. For an 800×600 canvas that is (400, 300).
            var point2 = e.NewCenter ?? new Point(p.InkCanvasSize.X / 2, p.InkCanvasSize.Y / 2);
            var newTransform = new RotateTransform(e.NewAngle, point2.X, point2.Y);
            // The angle is negated after the transform is built, so the returned object rotates
            // back about the same center. For example, 5 degrees becomes -5.
            e.NewAngle = -e.NewAngle;
            p.PushRotation(newTransform);

            // The secondary image receives the same transform, so both images stay aligned.
            if (s != null)
                s.PushRotation(newTransform);


            if (s == null)
                NavigationControl.InicializarImagenes(p.GetOriginalBitmap(), null,
                    p.ImageSettings,
                    null);
            else
                NavigationControl.InicializarImagenes(p.GetOriginalBitmap(), s.GetOriginalBitmap(),
                    p.ImageSettings,
                    s.ImageSettings);

            // Hit testing is turned off on the navigation control and on every element in its
            // canvases while positions are rewritten. The final loop turns it back on.
            NavigationControl.IsHitTestVisible = false;
            foreach (var canvas in NavigationControl.GridNavigation.Children.OfType<Canvas>())
            {
                foreach (var element in canvas.Children.OfType<UIElement>())
                {
                    element.IsHitTestVisible = false;
                }
            }

            // Dependant recalculation is suspended while VV, the distinctive points and the
            // structures are transformed. It is re-enabled before ReSetSketch.
            Entity.CalculateDependants = false;
            // The VV points are taken from the study, rotated, and written to both images, so they
            // follow the rotated X-ray.
            var transformedVv1 = newTransform.Transform(Study.GetVV1());
            var transformedVv2 = newTransform.Transform(Study.GetVV2());
            p.VV1 = transformedVv1;
            p.VV2 = transformedVv2;
            if (s != null)
            {
                s.VV1 = transformedVv1;
                s.VV2 = transformedVv2;
            }

            // When the studiable is a Study, its VV control points and the two ends of its VV line
            // are rotated with the same transform.
            if (Studiable is Study)
            {
                var studyTemp = (Study)Studiable;
                if (studyTemp.VV1ControlPoint != null)
                    studyTemp.VV1ControlPoint.Position =
                        newTransform.Transform(studyTemp.VV1ControlPoint.Position);
                if (studyTemp.VV2ControlPoint != null)
                    studyTemp.VV2ControlPoint.Position =
                        newTransform.Transform(studyTemp.VV2ControlPoint.Position);
                if (studyTemp.VVLine != null)
                {
                    studyTemp.VVLine.PointA = newTransform.Transform(studyTemp.VVLine.PointA);
                    studyTemp.VVLine.PointB = newTransform.Transform(studyTemp.VVLine.PointB);
                }
            }

            // Each added distinctive point and each structure is moved by the same transform, so
            // the tracing stays aligned with the rotated images.
            foreach (var element in Cephalometry.AddedDistinctivePoints)
            {
                element.Position = newTransform.Transform(element.Position);
            }

            foreach (var element in Cephalometry.GetStructureEntities())
            {
                element.Transform(newTransform);
            }

            Entity.CalculateDependants = true;

            Cephalometry.ReSetSketch();

            foreach (var canvas in NavigationControl.GridNavigation.Children.OfType<Canvas>())
            {
                foreach (var element in canvas.Children.OfType<UIElement>())
                {
                    element.IsHitTestVisible = true;
                }
            }

            NavigationControl.IsHitTestVisible = true;

            return parametros;
        }
    }
}

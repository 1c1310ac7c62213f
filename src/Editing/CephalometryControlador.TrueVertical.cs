/*
 * Drives the tracing editor's undoable edits: each public action takes a parameter object and
 * returns it, so the same object can be replayed to redo or reverse the change. The true-vertical
 * (VV) calibration is shown as two draggable control points joined by a line. While they are
 * dragged, both images' settings are rewritten and every VV-dependent point, guideline, measure
 * and structure is refreshed. When the drag ends, the settings captured at its start are pushed to
 * the undo stack. Point insertion and removal also move the tracing through its stages, from
 * non-calculated points to calculated points to the ended state, and back.
 */
using System.Windows.Data;
using Point = System.Windows.Point;
using System.Windows.Ink;
using Zenvidor.Panacea.Gioconda.Editing.AuxClasses;
using System.Windows;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using System;

using System.Collections.Generic;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;

using System.Windows.Input;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Editing.Controladores;
using System.Reflection;

using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using System.Linq;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;
namespace Zenvidor.Panacea.Gioconda.Editing
{
	public partial class CephalometryControlador : BaseControlador
	{
        /// <summary>
        /// Read once when the class is initialized; if the Precision attribute of ContourSettings
        /// does not parse as a double, 0.15 is used instead.
        /// </summary>
        static double PrecisionDibujo = double.TryParse(Settings.GetNode<ContourSettings>().GetAttribute("Precision"), out _tempDoubleResult) ? _tempDoubleResult : 0.15;

        #region Controlador
        
        /// <summary>
        /// Wraps both dictionaries in a ChangeImages action and hands it to Deshacer.Do. alredyDo
        /// is passed through unchanged; _vv_Moved passes true because the drag has already
        /// rewritten the settings.
        /// </summary>
        public void ChangeImageDictionaries(Dictionary<string, double> tempMainDictionary, Dictionary<string, double> tempSecondaryDictionary, bool alredyDo = false)
        {
            var param = new ParametrosImagenes { MainNewDictionary = tempMainDictionary, SecondaryNewDictionary = tempSecondaryDictionary };
            Deshacer.Do(new ConcreteAction(UndoableActions.ChangeImages, param, false), alredyDo);

        }

        /// <summary>
        /// A null center is passed through as is. alredyDo is passed through to Do; an accepted
        /// slider rotation passes true, because the slider has already turned everything, and the
        /// action then holds the negated angle, as the doer leaves it, so undo turns it back.
        /// </summary>
        internal void RotateImage(double angle, Point? center, bool alredyDo = false)
        {
            var param = new ParametrosRotarImagenes { NewAngle = alredyDo ? -angle : angle, NewCenter = center };
            Deshacer.Do(new ConcreteAction(UndoableActions.RotateImages, param, false), alredyDo);

        }

        /// <summary>
        /// The first call creates both VV control points at Study's stored positions and the line
        /// between them, then registers all three on Study. Later calls only reposition the
        /// existing entities. Either way, the control points become fixed when the license check
        /// below fails.
        /// </summary>
        public void ShowVV()
        {
            if (_vv1 == null)
            {
                _vv1 = new ControlPointEntity(NavigationControl.InkCanvas, Study.GetVV1());
                Study.VV1ControlPoint = _vv1;
                _vv1.Moving += _vv_Moving;
                _vv1.Moved += _vv_Moved;
                // Each entity gets its own Binding instance, one-way from the navigation control's
                // zoom, so its drawing follows the zoom level.
                var zoomBinding = new Binding { Path = new PropertyPath(FenraNix.NavigationControls.NavigationControl.ZoomProperty), Source = NavigationControl, Mode = BindingMode.OneWay };
                BindingOperations.SetBinding(_vv1, Entity.ZoomProperty, zoomBinding);
                _vv2 = new ControlPointEntity(NavigationControl.InkCanvas, Study.GetVV2());
                Study.VV2ControlPoint = _vv2;
                _vv2.Moving += _vv_Moving;
                _vv2.Moved += _vv_Moved;
                zoomBinding = new Binding { Path = new PropertyPath(FenraNix.NavigationControls.NavigationControl.ZoomProperty), Source = NavigationControl, Mode = BindingMode.OneWay };
                BindingOperations.SetBinding(_vv2, Entity.ZoomProperty, zoomBinding);
                _lineVV = new LineEntity(NavigationControl.InkCanvas, new Line(_vv1.Position, _vv2.Position));
                Study.VVLine = _lineVV;
                _lineVV.Thickness = Settings.GuidelinesSettings.Grosor / 10d;
                zoomBinding = new Binding { Path = new PropertyPath(FenraNix.NavigationControls.NavigationControl.ZoomProperty), Source = NavigationControl, Mode = BindingMode.OneWay };
                BindingOperations.SetBinding(_lineVV, Entity.ZoomProperty, zoomBinding);
            }
            else
            {
                _vv1.Position = Study.GetVV1();
                _vv2.Position = Study.GetVV2();
                if (_lineVV != null)
                {
                    _lineVV.PointA = _vv1.Position;
                    _lineVV.PointB = _vv2.Position;
                }
            }
            var license = Application.Current.Properties["LicenseType"];
            var subsystems = Application.ResourceAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            var actualSystem = ((AssemblyTitleAttribute)subsystems[0]).Title;
            // No license means the LicenseType application property is unset and the entry
            // assembly title does not contain DBO.
            bool noLicense = license == null && !actualSystem.Contains("DBO");
            if (noLicense)
            {
                _vv1.IsFix = true;
                _vv2.IsFix = true;
            }
            PressButton(ButtonId.VerVV, true);
        }

        /// <summary>
        /// Fires once at the end of a drag. The snapshots taken on its first Moving event go to the
        /// undo stack as already applied. Nulling them afterwards makes the next drag take fresh
        /// snapshots.
        /// </summary>
        private void _vv_Moved(Entity sender, Point distance)
        {
            ChangeImageDictionaries(_vv_old_MainCalibratedSetting, _vv_old_SecondaryCalibratedSetting, true);
            _vv_old_MainCalibratedSetting = null;
            _vv_old_SecondaryCalibratedSetting = null;
        }

        /// <summary>
        /// Runs on every drag step of either VV point, so the work below repeats for each mouse
        /// move.
        /// </summary>
        private void _vv_Moving(Entity sender, Point distance)
        {
            // A null snapshot marks the first step of a drag. ToDictionary copies the settings, so
            // the later Clear and Add calls leave the snapshot intact.
            if (_vv_old_MainCalibratedSetting == null)
            {
                _vv_old_MainCalibratedSetting = Study.GetMainImage().ImageSettings.ToDictionary(e => e.Key, e => e.Value);
                if (Study.GetSecondaryImage() != null)
                {
                    _vv_old_SecondaryCalibratedSetting = Study.GetSecondaryImage().ImageSettings.ToDictionary(e => e.Key, e => e.Value);
                }
            }
            if (_lineVV != null)
            {
                _lineVV.PointA = _vv1.Position;
                _lineVV.PointB = _vv2.Position;
            }
            // The VV coordinates are written only into the settings of the reference image: the
            // main image when it is flagged as reference, otherwise the secondary.
            var referenceImage = Study.GetMainImage().IsReferenceImageForVV;
            Dictionary<string, double> oldMainParams = _3EstablecerVV.GetCleanVVDictionary(Study.GetMainImage());
            var oldSecondaryParams = new Dictionary<string, double>();
            if (Study.GetSecondaryImage() != null)
            {
                oldSecondaryParams = _3EstablecerVV.GetCleanVVDictionary(Study.GetSecondaryImage());
            }

            var referenceParams = referenceImage ? oldMainParams : oldSecondaryParams;

            var pos1 = _vv1.Position;
            var pos2 = _vv2.Position;
            // Dictionary.Add throws if a key already exists, so none of these five keys may be
            // present in the dictionary GetCleanVVDictionary returns.
            referenceParams.Add("IsReferenceImageForVV", 0.0);
            referenceParams.Add("VV1X", pos1.X);
            referenceParams.Add("VV1Y", pos1.Y);
            referenceParams.Add("VV2X", pos2.X);
            referenceParams.Add("VV2Y", pos2.Y);

            // The existing ImageSettings collections are emptied and refilled rather than
            // replaced, so anything holding them keeps the same instance.
            Study.GetMainImage().ImageSettings.Clear();
            foreach (var entry in oldMainParams)
            {
                Study.GetMainImage().ImageSettings.Add(entry.Key, entry.Value);
            }
            if (Study.GetSecondaryImage() != null)
            {
                Study.GetSecondaryImage().ImageSettings.Clear();
                foreach (var entry in oldSecondaryParams)
                {
                    Study.GetSecondaryImage().ImageSettings.Add(entry.Key, entry.Value);
                }
            }

            // Points are moved first, and only when their calculated position exists and differs
            // from the current one. The guidelines, measures and structures that depend on VV are
            // refreshed after that.
            for (int i = 0; i < Cephalometry.VvPointEntityDependants.Count; i++)
            {
                var p = Cephalometry.VvPointEntityDependants[i];
                Point? calculatedPosition = p.GetCalculatedPosition();
                if (calculatedPosition != null && !calculatedPosition.Value.Equals(p.Position))
                {
                    p.Position = calculatedPosition.Value;
                }
            }
            foreach (var g in Cephalometry.VvGuideLineEntityDependants)
            {
                g.Recalculate();
            }
            foreach (var m in Cephalometry.VvMeasureEntityDependants)
            {
                m.Redraw();
            }
            foreach(var m in Cephalometry.VvStructureEntityDependants)
            {
                m.Redraw();
            }
        }

        /// <summary>
        /// Undoes everything ShowVV set up. It clears the bindings, detaches the drag handlers,
        /// disposes the entities and nulls the references on Study, so the next ShowVV call builds
        /// them afresh.
        /// </summary>
        private void HideVV()
        {
            if (_vv1 != null)
            {
                BindingOperations.ClearBinding(_vv1, Entity.ZoomProperty);
                _vv1.Moving -= _vv_Moving;
                _vv1.Moved -= _vv_Moved;
                _vv1.Dispose();
                _vv1 = null;
                Study.VV1ControlPoint = null;
            }
            if (_vv2 != null)
            {
                BindingOperations.ClearBinding(_vv2, Entity.ZoomProperty);
                _vv2.Moving -= _vv_Moving;
                _vv2.Moved -= _vv_Moved;
                _vv2.Dispose();
                _vv2 = null;
                Study.VV2ControlPoint = null;
            }
            if (_lineVV != null)
            {
                BindingOperations.ClearBinding(_lineVV, Entity.ZoomProperty);
                _lineVV.Dispose();
                _lineVV = null;
                Study.VVLine = null;
            }
            PressButton(ButtonId.VerVV, false);
        }



        /// <summary>
        /// After the base setup, visibility is refreshed for the given cephalometry, or for the
        /// controller's own when none is passed.
        /// </summary>
        protected override void SetSketch(Sketch sketch, Cephalometry cephalometry = null, Canvas diapocanvas = null, bool isVisibleMeasures = true)
        {
            base.SetSketch(sketch, cephalometry, diapocanvas, isVisibleMeasures);
            if (cephalometry == null)
            {
                cephalometry = Cephalometry;
            }
            ChangeVisibility(cephalometry);
        }




        private void IntroducirPuntoReferencia(Point position)
        {
        }

        private void RecalcuarPuntos(Point punto1, string punto1Abr, Point punto2, string punto2Abr)
        {
        }




        #endregion
        #region Acciones
        /// <summary>
        /// Snaps calculated points to their computed positions, or replays that change. On the
        /// first call the dictionary is null. Every added point's position is then stored, and each
        /// point that has a Calculus, has no parent structure and is recalculated gets
        /// FixIfCalculated and is moved to its calculated position.
        /// </summary>
        public object FitPoints(object parametros)
        {
            var e = (ParametrosFitPoints)parametros;
            if (e.PointOldPoistions == null)
            {
                e.PointOldPoistions = new Dictionary<DistinctivePointEntity, Point>();
                foreach (var pointEntity in Cephalometry.AddedDistinctivePoints)
                {
                    e.PointOldPoistions.Add(pointEntity, pointEntity.Position);


                    var tempPoint = pointEntity.BoundTaxonomyElement as NewDistinctivePoint;
                    if (tempPoint.Calculus != null && tempPoint.ParentStructure == null && tempPoint.IsRecalculated)
                    {
                        pointEntity.FixIfCalculated = true;
                        var calculatedPosition = pointEntity.GetCalculatedPosition();
                        if (calculatedPosition != null)
                        {
                            pointEntity.Position = calculatedPosition.Value;
                        }
                    }
                }
            }
            else
            {
                // Later calls swap: they store the current positions and restore the stored ones.
                // Example: a point at (10,10) whose calculated position is (12,10) is stored as
                // (10,10) and moved to (12,10). The next call with the same object stores (12,10)
                // and puts it back at (10,10).
                var newPointOldPositions = new Dictionary<DistinctivePointEntity, Point>();
                foreach (var kvp in e.PointOldPoistions)
                {
                    newPointOldPositions.Add(kvp.Key, kvp.Key.Position);
                    var tempPoint = kvp.Key.BoundTaxonomyElement as NewDistinctivePoint;
                    // On replay, the IsRecalculated flag is not checked; every calculated point
                    // without a parent structure gets FixIfCalculated.
                    if (tempPoint.Calculus != null && tempPoint.ParentStructure == null)
                    {
                        kvp.Key.FixIfCalculated = true;
                    }
                    kvp.Key.Position = kvp.Value;
                }
                e.PointOldPoistions = newPointOldPositions;
            }
            PressButton(ButtonId.Encajar, true);
            return e;
        }

        /// <summary>
        /// Mirrors FitPoints but clears FixIfCalculated. The first call only records positions and
        /// moves nothing; later calls swap stored and current positions in the same way.
        /// </summary>
        public object UnFitPoints(object parametros)
        {
            var e = (ParametrosFitPoints)parametros;
            if (e.PointOldPoistions == null)
            {
                e.PointOldPoistions = new Dictionary<DistinctivePointEntity, Point>();
                foreach (var pointEntity in Cephalometry.AddedDistinctivePoints)
                {
                    e.PointOldPoistions.Add(pointEntity, pointEntity.Position);
                    pointEntity.FixIfCalculated = false;
                }
            }
            else
            {
                var newPointOldPositions = new Dictionary<DistinctivePointEntity, Point>();
                foreach (var kvp in e.PointOldPoistions)
                {
                    newPointOldPositions.Add(kvp.Key, kvp.Key.Position);
                    kvp.Key.FixIfCalculated = false;
                    kvp.Key.Position = kvp.Value;
                }
                e.PointOldPoistions = newPointOldPositions;
            }
            PressButton(ButtonId.Encajar, false);
            return e;
        }

        /// <summary>
        /// Attaches the structure to the canvas carried in the parameters and adds it to the
        /// cephalometry. Visibility and labels are then refreshed. The same parameter object is
        /// returned so that it can be replayed.
        /// </summary>
        public object InsertEstructuraLibre(object parametros)
        {
            var param = (ParametrosInsertarEstructuraLibre)parametros;

            var container = param.inkcanvas;
            var structureEntity = param.StructureEntity;
            structureEntity.InkCanvasParent = container;
            Cephalometry.AddStructureEntitiy(structureEntity);
            ChangeVisibility();
            ActualizaLabels();
            return parametros;
        }

        public object UnInsertEstructuraLibre(object parametros)
        {
            var param = (ParametrosInsertarEstructuraLibre)parametros;
            var container = param.inkcanvas;
            var structureEntity = param.StructureEntity;
            // The structure is detached from the canvas and unselected before removal. Visibility
            // and labels are not refreshed here.
            structureEntity.InkCanvasParent = null;
            if (structureEntity.IsSelected) { structureEntity.UnSelect(); }
            Cephalometry.RemoveStructureEntitiy(structureEntity);
            return parametros;

        }

        /// <summary>
        /// CalculateDependants is a static flag. It stays off from the start of the insertion until
        /// just before the return, covering the positioning and the stage change.
        /// </summary>
        public object InsertDistinctivePoint(object parametros)
        {
            DistinctivePointEntity.CalculateDependants = false;
            var param = (ParametrosInsertarPuntoDistintivo)parametros;
            var posicion = param.Posicion;
            var container = param.inkcanvas;
            var position = new Point(posicion.X, posicion.Y);
            CreateDistictivePoint(param.DistinctivePointRelated);
            param.DistinctivePointRelated.DistinctivePointEntity.Position = position;
            param.DistinctivePointRelated.IsInserted = true;
            Cephalometry.AddDistinctivePointEntity(param.DistinctivePointRelated.DistinctivePointEntity, true);
            ChangeVisibility();
            // Inserting the last missing non-calculated point moves the tracing on to the
            // calculated-points stage. Inserting the last missing calculated point while
            // correcting calculated points ends the tracing.
            if (_actualStage == Stages.InsertNotCalculatedPoints)
            {
                if (_distinctivePointsRelated.NotInsertedNotCalculatedPointsRelated.FirstOrDefault() == null)
                {
                    ChangeStage(Stages.InsertCalculatePoints);
                }
            }
            else if (_actualStage == Stages.InsertErrorCalculatePoints)
            {
                if (this._distinctivePointsRelated.NotInsertedCalculatedPointsRelated.Count == 0)
                {
                    ChangeStage(Stages.Ended);
                }
            }
            ActualizaLabels();
            DistinctivePointEntity.CalculateDependants = true;
            return (parametros);
        }

        public object UnInsertDistinctivePoint(object parametros)
        {
            // A study past calibration (its points located, or contoured) drops back to
            // CalibratedImages once a point is removed.
            if (Studiable.Cephalometry.StudyState >= Models.OrthodonticModel.StudyState.CalibratedImages)
            {
                Studiable.Cephalometry.StudyState = Models.OrthodonticModel.StudyState.CalibratedImages;
            }
            ClearAnimations();
            var param = (ParametrosInsertarPuntoDistintivo)parametros;
            var container = param.inkcanvas;
            var pointEntity = param.DistinctivePointRelated.DistinctivePointEntity;
            Cephalometry.RemoveDistinctivePointEntity(pointEntity);
            pointEntity.InkCanvasParent = null;
            param.DistinctivePointRelated.IsInserted = false;

            // Stages step back by what is now missing. In the error stage, a missing
            // non-calculated point removes the calculated points and returns to the first stage.
            // From Ended, structures and guidelines are removed first; the tracing then returns to
            // the error stage if calculated points are missing, otherwise to the first stage.
            if (_actualStage == Stages.InsertErrorCalculatePoints)
            {
                if (_distinctivePointsRelated.NotInsertedNotCalculatedPointsRelated.Count > 0)
                {
                    RemoveCalculatePoints();
                    ChangeStage(Stages.InsertNotCalculatedPoints);
                }

            }
            else if (_actualStage == Stages.Ended)
            {
                RemoveStructuresAndGuidelines();
                if (_distinctivePointsRelated.NotInsertedCalculatedPointsRelated.Count > 0)
                {
                    ChangeStage(Stages.InsertErrorCalculatePoints);

                }
                else
                {
                    RemoveCalculatePoints();
                    ChangeStage(Stages.InsertNotCalculatedPoints);
                }
            }

            ActualizaLabels();
            return (parametros);
        }

        /// <summary>
        /// Move and UnMove share one ParametrosMover, which carries both positions, so each only
        /// assigns the one it needs.
        /// </summary>
        public object Move(object parametros)
        {
            var param = (ParametrosMover)parametros;
            var entity = param.Entity;
            entity.Position = param.newPosition;
            return (parametros);
        }

        public object UnMove(object parametros)
        {
            var param = (ParametrosMover)parametros;
            var entity = param.Entity;
            entity.Position = param.oldPosition;
            return (parametros);
        }


        public object NextStage(object parameters)
        {
            // The compound assignment updates _actualStage before ChangeStage runs, so ChangeStage
            // receives the value already stored. Stages advance by their numeric order with no
            // bounds check.
            ChangeStage(_actualStage += 1);
            return parameters;
        }

        public object UnNextStage(object parameters)
        {
            // Steps back one stage the same way, decrementing the field before ChangeStage is
            // called.
            ChangeStage(_actualStage -= 1);
            return parameters;
        }
        

        


        #endregion
    }



}

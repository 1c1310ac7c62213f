/*
 * Supports treatment planning on the tracing: it forwards unbreak requests for jaw segments to the
 * Treatment, finds a point either from the cephalometry or by a script-computed intersection, and
 * opens the superposition popup. SaveCurrentState copies the current planning values and point
 * geometry into _prevParametrosSTO. PushDoAction hands that copy to the undo stack and then takes
 * a fresh one, so each undo entry holds the state from before the latest change. InitVTO must run
 * before UpdateEnums, because UpdateEnums walks the text-box map that InitVTO builds.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using static Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.Draw;
using Zenvidor.Panacea.Gioconda.Editing.AuxClasses;
using Zenvidor.Panacea.Gioconda.Editing.Controladores;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Editing;
using Zenvidor.Panacea.Gioconda.Editing.SuperpositionTreatments;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    public sealed partial class STOControlador : TreatmentControlador
    {
        #region VTO relacionados

        /// <summary>
        /// Re-reads Treatment.Cephalometry on every access instead of keeping its own copy, so it
        /// always reflects the treatment's current cephalometry.
        /// </summary>
        private Cephalometry _vtoCeph
        {
            get { return Treatment.Cephalometry; }
        }

        #endregion

        /// <summary>
        /// Each of the three unbreak methods hands the work to the Treatment and keeps no state of
        /// its own here.
        /// </summary>
        internal void UnBreakMaxilar()
        {
            Treatment.UnbreakMaxillary();
        }

        internal void UnBreakMandible()
        {
            Treatment.UnbreakMandible();
        }

        /// <summary>
        /// Despite its name, this calls UnbreakSymphysis on the Treatment.
        /// </summary>
        internal void UnBreakMenton()
        {
            Treatment.UnbreakSymphysis();
        }

        #region Puntos

        /// <summary>
        /// Punto que se usa para calcular la posición del punto [x,y] en base a los valores de [PuntoA]
        /// </summary>
        private Point GetPuntoPogonionBlandoPostion(string guid, Cephalometry vtoCeph)
        {
            // The first value found is cached in _puntoA. Once it is set, guid and vtoCeph are
            // ignored and the cached point is returned unchanged.
            Point p;
            if (_puntoA != null)
            {
                p = _puntoA.Value;
            }
            else
            {
                // A point bound to the guid takes priority. Its position is returned without being
                // cached, so a later call looks it up again.
                var pt = GetPuntoByGuid(guid, vtoCeph);
                if (pt == null)
                {
                    // Fallback when the guid has no point: start from the position of the fixed
                    // reference point with this guid.
                    var ptA = GetPuntoByGuid("82a8a24a-dd0c-4b8f-aaf1-c9919fd76827", vtoCeph).Position;
                    var d = new Dictionary<string, object>();
                    // R1 runs horizontally through ptA, ending 50 units to its right at the same
                    // Y. For example, ptA (120, 340) gives a Recta from (120, 340) to (170, 340).
                    d.Add("R1", new Recta(new PuntoBoo(ptA.X, ptA.Y), new PuntoBoo(ptA.X + 50, ptA.Y)));
                    // E1 wraps the list stored under PuntosInicialesInf. The as-cast passes null
                    // if the stored value is not a List<Point>.
                    d.Add("E1", new Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.PointCollection(Treatment.Values[STOValueType.PuntosInicialesInf] as List<Point>));
                    // NCorte and IsReversed are handed to the script by name, as are E1 and R1.
                    d.Add("IsReversed", 0);
                    d.Add("NCorte", 1);
                    // The same dictionary is both input and output. The script reads its arguments
                    // from d and writes its result back into d.
                    Scripts.Execute(d,
                        "NPuntoCorte(" +
                        "E1," +
                        "R1," +
                        "NCorte," +
                        "IsReversed)", out d);
                    // The result must be stored under "ResultPoint" as a PuntoBoo. A missing key
                    // or a different type throws here.
                    var resultado = (PuntoBoo) d["ResultPoint"];
                    p = new Point(resultado.PuntoX, resultado.PuntoY);
                    // Only this computed point is cached, so the script runs at most once while
                    // _puntoA stays set.
                    _puntoA = p;
                }
                else
                {
                    p = pt.Position;
                }
            }


            return p;
        }

        #endregion

        #region STO

        /// <summary>
        /// Opens SuperposicionesVTO in a popup over _parentWindow for the current Treatment.
        /// </summary>
        private void botonSuperposicion_Click(object sender, RoutedEventArgs e)
        {
            var popupSuperposiciones = new PopupWindow();
            // Set to true before the popup opens and never reset in this handler.
            _navigationControl.PreventDispose = true;
            var ctrl = new SuperposicionesVTO();
            ctrl.Initialize(Studiable as Treatment, null);
            // The control closes itself through this callback. A non-null argument also switches
            // the parent window to the superposition report (MenuDialogoImpresion) with that argument, while null only
            // closes the popup.
            ctrl.ClosePopupSuperposiciones += delegate(object custom)
            {
                if (custom != null)
                {
                    _parentWindow.ShowPanelHidePrevious(PanelesVentanas.MenuDialogoImpresion, custom);
                }
                popupSuperposiciones.HideAndClose();
            };
            popupSuperposiciones.ShowPopup(ctrl, _parentWindow);
        }

        /// <summary>
        /// Salva el estado actual a prevParametrosSTO
        /// </summary>
        private void SaveCurrentState()
        {
            // Replaces the previous snapshot outright rather than merging into it.
            _prevParametrosSTO = new ParametrosSTO();
            // ToDictionary builds a new dictionary, so later key changes to Treatment.Values do
            // not alter the snapshot. The values themselves are the same object references.
            _prevParametrosSTO.PreviousValues = Treatment.Values.ToDictionary(ele => ele.Key, ele => ele.Value);
            // Keyed by taxonomy-element Guid. Dictionary.Add throws if two points or structures
            // share a Guid.
            _prevParametrosSTO.Cephalometry = new Dictionary<System.Guid, object>();
            // Point is a struct, so each stored position is a copy.
            foreach (var point in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                _prevParametrosSTO.Cephalometry.Add(point.BoundTaxonomyElement.Guid, point.Position);
            }

            // For each structure only one representation is saved, in this priority: several-point
            // collection, then control points, then the point collection. A structure with none of
            // these is skipped.
            foreach (var structureEntity in Treatment.Cephalometry.GetStructureEntities())
            {
                if (structureEntity.IsServeralPointAssigned)
                {
                    _prevParametrosSTO.Cephalometry.Add(structureEntity.BoundTaxonomyElement.Guid,
                                                        structureEntity.SeveralPointCollection);
                }
                else if (structureEntity.ControlPoints.Count > 0)
                {
                    _prevParametrosSTO.Cephalometry.Add(structureEntity.BoundTaxonomyElement.Guid,
                                                        structureEntity.ControlPoints);
                }
                else if (structureEntity.PointCollection != null)
                {
                    _prevParametrosSTO.Cephalometry.Add(structureEntity.BoundTaxonomyElement.Guid,
                                                        structureEntity.PointCollection.GetPoints);
                }
            }
        }

        /// <summary>
        /// Order matters: the action receives the snapshot from before the change, and only
        /// afterwards is the snapshot refreshed to the current state. If SaveCurrentState has never
        /// run, the action gets whatever _prevParametrosSTO currently holds.
        /// </summary>
        public void PushDoAction()
        {
            Deshacer.Do(new ConcreteAction(UndoableActions.STOAction, _prevParametrosSTO, false), true);
            SaveCurrentState();
        }

        #region VTO

        private void InitVTO()
        {
            #region Diccionario

            // The orthopedics expander in the final-plan control is hidden whenever this setup
            // runs.
            _globalControlVTOFinal.expanderOrtopedia.Visibility = Visibility.Collapsed;
            // Maps each final-plan text box to the VTO value it shows. The seven lower-arch boxes
            // (Inf) are followed by the seven upper-arch boxes (Sup).
            _dictionaryControlVTOFinal = new Dictionary<TextBoxSampled, VTOValueType>
                                             {
                                                 {
                                                     _globalControlVTOFinal.TextoDiscrepanciaInf,
                                                     VTOValueType.DiscrepanciaInf
                                                     },
                                                 {
                                                     _globalControlVTOFinal.TextoEspaceDInf,
                                                     VTOValueType.EspaceDInf
                                                     },
                                                 {
                                                     _globalControlVTOFinal.TextoEspaceIInf,
                                                     VTOValueType.EspaceIInf
                                                     },
                                                 {
                                                     _globalControlVTOFinal.TextoExpansionInf,
                                                     VTOValueType.ExpansionInf
                                                     },
                                                 {
                                                     _globalControlVTOFinal.TextoExtraccionDInf,
                                                     VTOValueType.ExtraccionDInf
                                                     },
                                                 {
                                                     _globalControlVTOFinal.TextoExtraccionIInf,
                                                     VTOValueType.ExtraccionIInf
                                                     },
                                                 {
                                                     _globalControlVTOFinal.TextoStrippingInf,
                                                     VTOValueType.StrippingInf
                                                     },
                                                 {
                                                     _globalControlVTOFinal.TextoDiscrepanciaSup,
                                                     VTOValueType.DiscrepanciaSup
                                                     },
                                                 {
                                                     _globalControlVTOFinal.TextoEspaceDSup,
                                                     VTOValueType.EspaceDSup
                                                     },
                                                 {
                                                     _globalControlVTOFinal.TextoEspaceISup,
                                                     VTOValueType.EspaceISup
                                                     },
                                                 {
                                                     _globalControlVTOFinal.TextoExpansionSup,
                                                     VTOValueType.ExpansionSup
                                                     },
                                                 {
                                                     _globalControlVTOFinal.TextoExtraccionDSup,
                                                     VTOValueType.ExtraccionDSup
                                                     },
                                                 {
                                                     _globalControlVTOFinal.TextoExtraccionISup,
                                                     VTOValueType.ExtraccionISup
                                                     },
                                                 {
                                                     _globalControlVTOFinal.TextoStrippingSup,
                                                     VTOValueType.StrippingSup
                                                     }
                                             };

            #endregion

            // A new TranslateTransform has zero offset, so the first refresh passes a non-null
            // identity transform.
            UpdateEnums(new TranslateTransform());
        }

        /// <summary>
        /// Refreshes each listed VTO value with the given transform. The default is null, while
        /// InitVTO passes an identity transform.
        /// </summary>
        private void UpdateEnums(Transform transform = null)
        {
            // Each incisor and molar baseline comes before the displacement measured from it. The
            // reset records them from the freshly cloned teeth; identity calls keep them, the
            // dental drags call only the displacements, and the jaw and segment moves carry each
            // baseline with its tooth, so the displacements keep the dental movement alone.
            UpdateEnumVTO(VTOValueType.STOIncisivoInf, transform);
            UpdateEnumVTO(VTOValueType.STOIncisivoSup, transform);
            UpdateEnumVTO(VTOValueType.STOSegmentMolarInf, transform);
            UpdateEnumVTO(VTOValueType.STOSegmentMolarSup, transform);
            // Values bound to text boxes pass their box as the third argument, so each box is
            // updated together with its value. This throws if InitVTO has not yet built the map.
            foreach (var kv in _dictionaryControlVTOFinal)
            {
                UpdateEnumVTO(kv.Value, transform, kv.Key);
            }
            // Each displacement writes its incisor or molar boxes and attaches their handlers.
            UpdateEnumVTO(VTOValueType.STOIncisivosInf, transform);
            UpdateEnumVTO(VTOValueType.STOIncisivosSup, transform);
            UpdateEnumVTO(VTOValueType.STOMolarINFDerecho, transform);
            UpdateEnumVTO(VTOValueType.STOMolarSUPIzquierdo, transform);
        }

        #endregion

        #endregion
    }
}

/*
 * Keeps the treatment's stored predictions for the STO analysis in step with the tracing.
 * UpdateEnumVTO takes a VTOValueType and, case by case, records one of these in Treatment.Values:
 * a moved point, a transformed outline, a soft-tissue point map, an occlusal-plane distance or a
 * plain number. It also mirrors distances into the final-values text boxes. Points and outlines
 * build each new transform onto the stored value, while a null transform resets the entry from the
 * current tracing. The incisor and molar distance cases read points stored by the point cases, so
 * those must be recorded first.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Point = System.Windows.Point;
using System.Collections.Generic;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    /// <summary>
    /// Controlador general de los Análisis Sto. Incluye todas las funcionalidades
    /// que son genéricas para cualquier caso, como por ejemplo definir los puntos.
    /// </summary>
    public sealed partial class STOControlador : TreatmentControlador
    {
        #region Update

        /// <summary>
        /// Update the Values collection of the selected Treatment
        /// updating the corresponding value and adding a applied transform
        /// change
        /// </summary>
        /// <param name="VTOValue"></param>
        /// <param name="transform"></param>
        /// <param name="textBoxVTOFinal"></param>
        /// <param name="newValue"></param>
        private void UpdateEnumVTO(VTOValueType VTOValue, Transform transform,
            TextBoxSampled textBoxVTOFinal = null, double? newValue = null)
        {
         

            // The case decides what kind of object is stored under VTOValue: a Point, a
            // List<Point>, a Dictionary<string, Point>, a double or a Vector. Later reads cast to
            // that kind, so each key must keep the type its case stores.
            switch (VTOValue)
            {
                case VTOValueType.STOIncisivoSup:
                    // The upper incisor point is looked up in the local upper-incisor list with a
                    // fixed key, and UpdatePoint then moves its stored copy by the transform.
                    DistinctivePointEntity puntoIncSupStoIncisivoSup = GetPuntoFromLocalList(_puntosDentalesIncisivoSuperior, "52c4ed1d-2772-4a3e-82f3-6f82ebc99586");
                    UpdatePoint(VTOValue, puntoIncSupStoIncisivoSup, transform);
                    break;

                case VTOValueType.STOPerfilI:
                    // The lower profile outline is stored as a point list; UpdateStructure builds
                    // repeated transforms onto that list.
                    UpdateStructure(VTOValue, _perfilInferiorEntity, transform);
                    break;

                case VTOValueType.STOPerfilS:
                    // Same handling as the lower profile, for the upper profile outline.
                    UpdateStructure(VTOValue, _perfilSuperiorEntity, transform);
                    break;   

                case VTOValueType.STOMaxilar:
                    // Same handling for the maxillary outline, stored under its own key.
                    UpdateStructure(VTOValue, _maxilarEntity, transform);
                    break;

                case VTOValueType.STOIncisivoInf:
                    // This stored Point is the reference that the STOIncisivosInf case later
                    // measures against.
                    DistinctivePointEntity puntoIncInfStoIncisivoInf = GetPuntoFromLocalList(_puntosDentalesIncisivoInferior, "0ea578fa-99dc-45d5-9cc7-b294024283aa");
                    UpdatePoint(VTOValue, puntoIncInfStoIncisivoInf, transform);
                    break;

                case VTOValueType.STOSegmentIncInf:
                    // Looks up the lower incisor point, with the same key as the STOIncisivoInf case.
                    DistinctivePointEntity puntoSegmentIncInfStoIncisivoInf = GetPuntoFromLocalList(_puntosDentalesIncisivoInferior, "0ea578fa-99dc-45d5-9cc7-b294024283aa");
                    UpdatePoint(VTOValue, puntoSegmentIncInfStoIncisivoInf, transform);
                    break;

                case VTOValueType.STOSegmentMolarInf:
                    // Stores the lower molar point that the STOMolarINFDerecho case later reads as
                    // its reference.
                    DistinctivePointEntity puntoSegmentMolarInf = GetPuntoFromLocalList(_puntosDentalesMolarInferior, "be38042a-9c04-43f1-8f45-f86c41772aa8");
                    UpdatePoint(VTOValue, puntoSegmentMolarInf, transform);
                    break;
                case VTOValueType.STOSegmentMolarSup:
                    // Stores the upper molar point that the STOMolarSUPIzquierdo case later reads
                    // as its reference.
                    DistinctivePointEntity puntoSegmentMolarSup = GetPuntoFromLocalList(_puntosDentalesMolarSuperior, "c16d0836-76f3-459f-a72a-3101f9f47205");
                    UpdatePoint(VTOValue, puntoSegmentMolarSup, transform);
                    break;
                case VTOValueType.STOIncisivosInf:
                    // Reads the point stored by the STOIncisivoInf case as the reference. If that
                    // entry is missing or is not a Point, the lookup or the unboxing cast fails,
                    // so STOIncisivoInf must be updated first.
                    Point normalIncisivoInf = (Point)Treatment.Values[VTOValueType.STOIncisivoInf];
                    var STOIncisivoInfParcial = GetPuntoFromLocalList(_puntosDentalesIncisivoInferior, "0ea578fa-99dc-45d5-9cc7-b294024283aa");
                    // These are the horizontal and vertical millimetre distances along the
                    // occlusal plane, taken from the current lower incisor point to the stored
                    // reference. Only X goes into Treatment.Values; Y only reaches its text box.
                    double XIncisivosInf = DistanciaPuntosPlanoOclusalmm(STOIncisivoInfParcial.Position, normalIncisivoInf);
                    double YIncisivosInf = DistanciaPuntosPlanoOclusalmmY(STOIncisivoInfParcial.Position, normalIncisivoInf);
                    UpdateDistance(VTOValue, XIncisivosInf);
                    // Both X fields share TextoIncisivosInfTextChanged. Detaching it before
                    // setting values keeps these code-driven writes from being handled as user
                    // edits, and it is reattached afterwards.
                    this._globalControlVTOFinal.TextoIncisivosInf.TextChanged -= this.TextoIncisivosInfTextChanged;
                    this._globalControlVTOFinal.TextoDesplazamientoIIX.TextChanged -= this.TextoIncisivosInfTextChanged;
                    // A blank field stays blank when the distance is zero, so untouched fields do
                    // not show 0. Blank with X = 0 gives null, blank with X = 1.5 gives 1.5, and a
                    // field holding 2 with X = 0 gives 0.
                    this._globalControlVTOFinal.TextoIncisivosInf.DoubleValue =
                        (this._globalControlVTOFinal.TextoIncisivosInf.DoubleValue == null && XIncisivosInf == 0)
                            ? null
                            : (double?)XIncisivosInf;
                    // Copies the value just set, including null, so the displacement field always
                    // matches TextoIncisivosInf.
                    this._globalControlVTOFinal.TextoDesplazamientoIIX.DoubleValue =
                        this._globalControlVTOFinal.TextoIncisivosInf.DoubleValue;
                    this._globalControlVTOFinal.TextoIncisivosInf.TextChanged += this.TextoIncisivosInfTextChanged;
                    this._globalControlVTOFinal.TextoDesplazamientoIIX.TextChanged += this.TextoIncisivosInfTextChanged;

                    // Y has its own handler, so it is detached and reattached on its own, with the
                    // same blank-on-zero rule.
                    this._globalControlVTOFinal.TextoDesplazamientoIIY.TextChanged -= this.TextoIncisivosIYTextChanged;
                    this._globalControlVTOFinal.TextoDesplazamientoIIY.DoubleValue =
                        (this._globalControlVTOFinal.TextoDesplazamientoIIY.DoubleValue == null && YIncisivosInf == 0)
                        ? null
                        : (double?)YIncisivosInf;
                    this._globalControlVTOFinal.TextoDesplazamientoIIY.TextChanged += this.TextoIncisivosIYTextChanged;
                    break;
                case VTOValueType.STOIncisivosSup:
                    // This mirrors the lower incisor case and requires the STOIncisivoSup entry to
                    // already hold a Point.
                    Point normalIncisivoSup = (Point)Treatment.Values[VTOValueType.STOIncisivoSup];
                    var StoIncisivoSupParcial = GetPuntoFromLocalList(_puntosDentalesIncisivoSuperior, "52c4ed1d-2772-4a3e-82f3-6f82ebc99586");
                    double XIncisivosSup = DistanciaPuntosPlanoOclusalmm(StoIncisivoSupParcial.Position, normalIncisivoSup);
                    double YIncisivosSup = DistanciaPuntosPlanoOclusalmmY(StoIncisivoSupParcial.Position, normalIncisivoSup);
                    // Only the X distance is stored; the Y distance goes to the ISY text box
                    // alone.
                    UpdateDistance(VTOValue, XIncisivosSup);
                    this._globalControlVTOFinal.TextoIncisivosSup.TextChanged -= this.TextoIncisivosSupTextChanged;
                    this._globalControlVTOFinal.TextoDesplazamientoISX.TextChanged -= this.TextoIncisivosSupTextChanged;
                    this._globalControlVTOFinal.TextoIncisivosSup.DoubleValue =
                        (this._globalControlVTOFinal.TextoIncisivosSup.DoubleValue == null && XIncisivosSup == 0)
                            ? null
                            : (double?)XIncisivosSup;
                    this._globalControlVTOFinal.TextoDesplazamientoISX.DoubleValue =
                        this._globalControlVTOFinal.TextoIncisivosSup.DoubleValue;
                    this._globalControlVTOFinal.TextoIncisivosSup.TextChanged += this.TextoIncisivosSupTextChanged;
                    this._globalControlVTOFinal.TextoDesplazamientoISX.TextChanged += this.TextoIncisivosSupTextChanged;

                    this._globalControlVTOFinal.TextoDesplazamientoISY.TextChanged -= this.TextoIncisivosSYTextChanged;
                    this._globalControlVTOFinal.TextoDesplazamientoISY.DoubleValue =
                        (this._globalControlVTOFinal.TextoDesplazamientoISY.DoubleValue == null && YIncisivosSup == 0)
                        ? null
                        : (double?)YIncisivosSup;
                    this._globalControlVTOFinal.TextoDesplazamientoISY.TextChanged += this.TextoIncisivosSYTextChanged;
                    break;
                case VTOValueType.STOMolarINFDerecho:
                    // The stored segment molar point is the reference here. It is passed first,
                    // the reverse of the incisor cases, and the Y distance is negated.
                    Point normalMolarInf = (Point)Treatment.Values[VTOValueType.STOSegmentMolarInf];
                    var StoMolarInfParcial = GetPuntoFromLocalList(_puntosDentalesMolarInferior, "be38042a-9c04-43f1-8f45-f86c41772aa8");
                    double XMolarInf = DistanciaPuntosPlanoOclusalmm(normalMolarInf, StoMolarInfParcial.Position);
                    double YMolarInf = -DistanciaPuntosPlanoOclusalmmY(normalMolarInf, StoMolarInfParcial.Position);
                    UpdateDistance(VTOValue, XMolarInf);
                    // All three X fields share one handler. It is detached from each before any of
                    // them is set and reattached only after all three hold their new values.
                    this._globalControlVTOFinal.TextoPrimermolarIInf.TextChanged -= TextoPrimermolarInfTextChanged;
                    this._globalControlVTOFinal.TextoPrimermolarDInf.TextChanged -= TextoPrimermolarInfTextChanged;
                    this._globalControlVTOFinal.TextoDesplazamientoMIX.TextChanged -= TextoPrimermolarInfTextChanged;
                    // The left and right lower molar fields both receive X under the blank-on-zero
                    // rule, so with XMolarInf = 2 both show 2.
                    this._globalControlVTOFinal.TextoPrimermolarIInf.DoubleValue =
                        (this._globalControlVTOFinal.TextoPrimermolarIInf.DoubleValue == null && XMolarInf == 0) ? null : (double?)XMolarInf;
                    this._globalControlVTOFinal.TextoPrimermolarDInf.DoubleValue =
                        (this._globalControlVTOFinal.TextoPrimermolarDInf.DoubleValue == null && XMolarInf == 0) ? null : (double?)XMolarInf;
                    // The displacement field shows the negated right-side value, so 2 becomes -2,
                    // and a blank right field leaves it blank.
                    this._globalControlVTOFinal.TextoDesplazamientoMIX.DoubleValue =
                        (this._globalControlVTOFinal.TextoPrimermolarDInf.DoubleValue == null)
            ? null
            : (double?) (-this._globalControlVTOFinal.TextoPrimermolarDInf.DoubleValue);
                    this._globalControlVTOFinal.TextoDesplazamientoMIX.TextChanged += TextoPrimermolarInfTextChanged;
                    this._globalControlVTOFinal.TextoPrimermolarIInf.TextChanged += TextoPrimermolarInfTextChanged;
                    this._globalControlVTOFinal.TextoPrimermolarDInf.TextChanged += TextoPrimermolarInfTextChanged;
                    
                    // The vertical displacement uses its own handler and the same blank-on-zero
                    // rule.
                    this._globalControlVTOFinal.TextoDesplazamientoMIY.TextChanged -= TextoPrimermolarIYTextChanged;
                    this._globalControlVTOFinal.TextoDesplazamientoMIY.DoubleValue =
                        (this._globalControlVTOFinal.TextoDesplazamientoMIY.DoubleValue == null && YMolarInf == 0)
                        ? null
                        : (double?)YMolarInf;
                    this._globalControlVTOFinal.TextoDesplazamientoMIY.TextChanged += TextoPrimermolarIYTextChanged;
                    break;
                case VTOValueType.STOMolarSUPIzquierdo:
                    // Needs the STOSegmentMolarSup entry to hold a Point.
                    Point normalMolarSup = (Point)Treatment.Values[VTOValueType.STOSegmentMolarSup];
                    var StoMolarSupParcial = GetPuntoFromLocalList(_puntosDentalesMolarSuperior, "c16d0836-76f3-459f-a72a-3101f9f47205");
                    double XMolarSup = DistanciaPuntosPlanoOclusalmm(normalMolarSup, StoMolarSupParcial.Position);
                    double YMolarSup = -DistanciaPuntosPlanoOclusalmmY(normalMolarSup, StoMolarSupParcial.Position);
                    // Unlike the lower molar case, this stores both components as a Vector rather
                    // than the X distance alone, so readers of this key must cast to Vector.
                    if (Treatment.Values.ContainsKey(VTOValue))
                    {
                        Treatment.Values.Remove(VTOValue);
                    }
                    Treatment.Values.Add(VTOValue, new Vector(XMolarSup, YMolarSup));
                        this._globalControlVTOFinal.TextoPrimermolarISup.TextChanged -= TextoPrimermolarSupTextChanged;
                    this._globalControlVTOFinal.TextoPrimermolarDSup.TextChanged -= TextoPrimermolarSupTextChanged;
                    this._globalControlVTOFinal.TextoDesplazamientoMSX.TextChanged -= TextoPrimermolarSupTextChanged;
                    // Left and right upper molar fields both take X, and both stay blank only if
                    // they were blank and X is zero.
                    this._globalControlVTOFinal.TextoPrimermolarISup.DoubleValue =
                        (this._globalControlVTOFinal.TextoPrimermolarISup.DoubleValue == null && XMolarSup == 0) ? null : (double?)XMolarSup;
                    this._globalControlVTOFinal.TextoPrimermolarDSup.DoubleValue =
                        (this._globalControlVTOFinal.TextoPrimermolarDSup.DoubleValue == null && XMolarSup == 0) ? null : (double?)XMolarSup;
                    // Same negation as the lower molar: the displacement field holds minus the
                    // right-side value, or stays blank with it.
                    this._globalControlVTOFinal.TextoDesplazamientoMSX.DoubleValue =
                        (this._globalControlVTOFinal.TextoPrimermolarDSup.DoubleValue == null)
            ? null
            : (double?) (-this._globalControlVTOFinal.TextoPrimermolarDSup.DoubleValue);
                    this._globalControlVTOFinal.TextoDesplazamientoMSX.TextChanged += TextoPrimermolarSupTextChanged;
                    this._globalControlVTOFinal.TextoPrimermolarISup.TextChanged += TextoPrimermolarSupTextChanged;
                    this._globalControlVTOFinal.TextoPrimermolarDSup.TextChanged += TextoPrimermolarSupTextChanged;
                    
                    this._globalControlVTOFinal.TextoDesplazamientoMSY.TextChanged -= TextoPrimermolarSYTextChanged;
                    this._globalControlVTOFinal.TextoDesplazamientoMSY.DoubleValue =
                        (this._globalControlVTOFinal.TextoDesplazamientoMSY.DoubleValue == null && YMolarSup == 0)
                        ? null
                        : (double?)YMolarSup;
                    this._globalControlVTOFinal.TextoDesplazamientoMSY.TextChanged += TextoPrimermolarSYTextChanged;
                    break;
                case VTOValueType.STOPerfilBlandoSuperior:
                    // The upper soft profile is rebuilt from the current points only when no
                    // transform is given or no entry exists yet. A transform on an existing entry
                    // leaves the stored map as it is.
                    if(transform == null || !Treatment.Values.ContainsKey(VTOValueType.STOPerfilBlandoSuperior))
                    {
                    if (Treatment.Values.ContainsKey(VTOValueType.STOPerfilBlandoSuperior))
                    {
                        Treatment.Values.Remove(VTOValueType.STOPerfilBlandoSuperior);
                    }
            // Each point is keyed by the text of its taxonomy element's Guid; two points bound to
            // the same element would make Dictionary.Add throw.
            Dictionary<string, Point> pointsCollection = new Dictionary<string, Point>();
                foreach (DistinctivePointEntity item in this._puntosBlandosPerfilSuperior)
                {
                    pointsCollection.Add(item.BoundTaxonomyElement.Guid.ToString(), item.Position);
                }
            Treatment.Values.Add(VTOValueType.STOPerfilBlandoSuperior, pointsCollection);
                    }
                    break;
                case VTOValueType.STOPerfilBlandoinferior:
                    {
                        // Unlike the upper soft profile, this entry is rebuilt from the current
                        // points on every call, whatever the transform.
                        if (Treatment.Values.ContainsKey(VTOValueType.STOPerfilBlandoinferior))
                        {
                            Treatment.Values.Remove(VTOValueType.STOPerfilBlandoinferior);
                        }
                    Dictionary<string, Point> pointsCollection = new Dictionary<string, Point>();
                        foreach (DistinctivePointEntity item in this._puntosBlandosPerfilInferior)
                        {
                            pointsCollection.Add(item.BoundTaxonomyElement.Guid.ToString(), item.Position);
                        }
                    Treatment.Values.Add(VTOValueType.STOPerfilBlandoinferior, pointsCollection);
                    }
                    break;
                case VTOValueType.STOMaxilarTitulo:
                    // Same rule as the upper soft profile: only a null transform or a missing
                    // entry rebuilds the maxillary point map.
                    if (transform == null || !Treatment.Values.ContainsKey(VTOValueType.STOMaxilarTitulo))
                    {
                        if (Treatment.Values.ContainsKey(VTOValueType.STOMaxilarTitulo))
                        {
                            Treatment.Values.Remove(VTOValueType.STOMaxilarTitulo);
                        }
                    Dictionary<string, Point> pointsCollection = new Dictionary<string, Point>();
                    foreach (DistinctivePointEntity item in this._puntosMaxilares)
                        {
                            pointsCollection.Add(item.BoundTaxonomyElement.Guid.ToString(), item.Position);
                        }
                    Treatment.Values.Add(VTOValueType.STOMaxilarTitulo, pointsCollection);
                    }
                    break;
                default:
                    // Any other value is handled as a plain number tied to a final-values text
                    // box. It is written only when a box is passed and the value is one of the
                    // values in _dictionaryControlVTOFinal; otherwise nothing changes.
                    if (textBoxVTOFinal != null && this._dictionaryControlVTOFinal.ContainsValue(VTOValue))
                    {
                        UpdateTextBox(VTOValue, textBoxVTOFinal, newValue);
                    }
                    break;
            }
        }

        /// <summary>
        ///     Actualiza el TextBox asociado
        /// </summary>
        /// <param name="VTOValue"></param>
        /// <param name="textBoxVTOFinal"></param>
        /// <param name="newValue"></param>
        private void UpdateTextBox(VTOValueType VTOValue,
            TextBoxSampled textBoxVTOFinal, double? newValue)
        {
            // The result is chosen in this order: newValue if given, else the stored value if it
            // is a double, else 0. With newValue null and 3.5 stored, the box and the entry get
            // 3.5; with nothing stored they get 0.
            double puntofinal = newValue ?? 0;
            if (Treatment.Values.ContainsKey(VTOValue))
            {
                if (!newValue.HasValue)
                {
                    // as double? yields null for a stored object of another type, which falls back
                    // to 0.
                    puntofinal = Treatment.Values[VTOValue] as double? ?? 0;
                }
                Treatment.Values.Remove(VTOValue);
            }
            // The handler is detached so that writing the value from code does not run it as a
            // user edit, then reattached.
            textBoxVTOFinal.TextChanged -= TextoVTOTextChanged;
            textBoxVTOFinal.DoubleValue = puntofinal;
            textBoxVTOFinal.TextChanged += TextoVTOTextChanged;
            // Any entry is removed above when present, so this Add never meets an existing key.
            Treatment.Values.Add(VTOValue, puntofinal);
        }

        /// <summary>
        ///     Actualiza el valor del angulo entre 2 puntos, en funcion de si ha existido rotacion
        /// </summary>
        /// <param name="VTOValue"></param>
        /// <param name="initVtoValue"></param>
        /// <param name="puntoReferncia1"></param>
        /// <param name="puntoReferncia2"></param>
        /// <returns></returns>
        private double UpdateAngle(VTOValueType VTOValue, VTOValueType initVtoValue, DistinctivePointEntity puntoReferncia1, DistinctivePointEntity puntoReferncia2)
        {
            // The angle is always computed from the two reference points' current positions.
            double anguloCalculado = AngleBetweenNormalReference(puntoReferncia1.Position, puntoReferncia2.Position);

            double anguloBase;
            // initVtoValue is written only on the first call, so it keeps the angle seen then,
            // while VTOValue is replaced on every call. The stored baseline must be a double or
            // the cast fails.
            if (Treatment.Values.ContainsKey(initVtoValue))
            {
                anguloBase = (double)Treatment.Values[initVtoValue];
            }
            else
            {
                anguloBase = anguloCalculado;
                Treatment.Values.Add(initVtoValue, anguloBase);
            }
            if (Treatment.Values.ContainsKey(VTOValue))
            {
                Treatment.Values.Remove(VTOValue);
            }

            // The fresh angle is stored and returned, not its difference from the baseline.
            Treatment.Values.Add(VTOValue, anguloCalculado);

            return anguloCalculado;
        }


        /// <summary>
        ///     Actualiza el valor del vector entre dos puntos
        /// </summary>
        /// <param name="VTOValue"></param>
        /// <param name="puntoInicial"></param>
        /// <param name="punto"></param>
        /// <returns></returns>
        private Vector UpdateVector(VTOValueType VTOValue, Point puntoInicial,
            DistinctivePointEntity punto)
        {
            // Builds the vector from puntoInicial to the point's current position, so (1, 1) to
            // (4, 5) gives (3, 4), and replaces any previous entry.
            Vector vector = (punto.Position - puntoInicial);
            if (Treatment.Values.ContainsKey(VTOValue))
            {
                Treatment.Values.Remove(VTOValue);
            }
            Treatment.Values.Add(VTOValue, vector);
            return vector;
        }

        /// <summary>
        ///     Actualiza el valor de la distancia entre 2 puntos
        /// </summary>
        /// <param name="VTOValue"></param>
        /// <param name="currentValue"></param>
        /// <returns></returns>
        private double UpdateDistance(VTOValueType VTOValue, double currentValue)
        {
            // Stores currentValue under VTOValue, replacing any previous entry, and returns it
            // unchanged.
            if (Treatment.Values.ContainsKey(VTOValue))
            {
                Treatment.Values.Remove(VTOValue);
            }

            Treatment.Values.Add(VTOValue, currentValue);
            return currentValue;
        }

        /// <summary>
        ///     Actualiza la medida de una estructura, para los puntos que la contienen
        /// </summary>
        /// <param name="VTOValue"></param>
        /// <param name="structure"></param>
        /// <param name="appliedTransform"></param>
        private void UpdateStructure(VTOValueType VTOValue,
            StructureEntity structure, Transform appliedTransform)
        {
            
            // An identity translation changes nothing, so the stored outline is left untouched;
            // any other transform, or a null one, goes on.
            if (appliedTransform is TranslateTransform && ((TranslateTransform)appliedTransform).Value == Matrix.Identity)
                return;

            // GetPoints supplies the outline's current points. They are the base when nothing
            // usable is stored, and the stored value when the transform is null.
            List<Point> puntos = structure.PointCollection.GetPoints;
            List<Point> original;
            if (Treatment.Values.ContainsKey(VTOValue))
            {
                // The stored list is the base for the transform, so successive transforms
                // compound. If the entry is missing or is not a List<Point>, the outline's current
                // points are used instead.
                original = (Treatment.Values[VTOValue] as List<Point>) ?? puntos;
                Treatment.Values.Remove(VTOValue);
            } else
            {
                original = puntos;
            }

            // A null transform resets the entry to the outline's current points.
            if (appliedTransform == null)
            {
                Treatment.Values.Add(VTOValue, puntos);
            }
            else
            {
                // Each point is replaced in place in the base list, which is then stored. For
                // example, a stored point (10, 20) with a TranslateTransform of (2, 0) becomes
                // (12, 20).
                for (int i = 0; i < original.Count; i++)
                {
                    original[i] = appliedTransform.Transform(original[i]);
                }
                Treatment.Values.Add(VTOValue, original);
            }
        }


        /// <summary>
        ///     Actualiza el punto asociado a un VTOValue
        /// </summary>
        /// <param name="VTOValue"></param>
        /// <param name="point"></param>
        /// <param name="appliedTransform"></param>
        private void UpdatePoint(VTOValueType VTOValue,
            DistinctivePointEntity point, Transform appliedTransform)
        {
            Point inicial = point.Position;
            Point original;
            if (this.Treatment.Values.ContainsKey(VTOValue))
            {
                // The previously stored Point, not the entity's current position, is the base, so
                // repeated transforms build on the stored prediction. A missing or non-Point entry
                // falls back to the current position.
                original = (this.Treatment.Values[VTOValue] as Point?) ?? inicial;
                this.Treatment.Values.Remove(VTOValue);
            }
            else
            {
                original = inicial;
            }

            // A null transform resets the entry to the point's current position.
            if (appliedTransform == null)
            {
                Treatment.Values.Add(VTOValue, point.Position);
            }
            else
            {
                // A stored (10, 20) with a TranslateTransform of (0, -3) is saved as (10, 17),
                // replacing the old entry.
                original = appliedTransform.Transform(original);
                Treatment.Values.Add(VTOValue, original);
            }

        }

        #endregion
    }
}

/*
 * Keeps the treatment's Treatment.Values entries, and where a key has them its entry boxes, in
 * step with the current trace, choosing the work by VTOValueType. Point keys look up one
 * distinctive point by a fixed Guid string and pass it, with the transform, to UpdatePoint.
 * Displacement keys read the Point stored earlier under the matching point key, measure how far
 * the live point is from it, and write the result into a local box and its twin in
 * _globalControlVTOFinal. Contour keys snapshot a whole point list keyed by Guid string, and any
 * key without a case goes through UpdateTextBox with a box the caller supplies. Treatment.Values
 * is the state shared by all cases, so a point key must be recorded before its displacement key is
 * asked for.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.ModulesCommons;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    public partial class VTOControlador : TreatmentControlador
    {
        /// <summary>
        /// Only the point, structure, rotation and contour cases read transform, and only the
        /// default case reads textBoxVTOFinal and newValue. In the rotation and contour cases a
        /// null transform rewrites the stored baseline from the current positions, while a non-null
        /// one keeps it.
        /// </summary>
        private void UpdateEnumVTO(VTOValueType VTOValue, Transform transform, TextBoxSampled textBoxVTOFinal = null, double? newValue = null)
        {
            // All case sections share one scope, so the locals are declared once up front and each
            // case assigns only the ones it uses.
            DistinctivePointEntity punto;
            Point posicionPunto;
            Vector desplazamiento;
            DistinctivePointEntity puntoB;
            DistinctivePointEntity puntoSinfisal;
            double currentAngle;
            double distancia;
            double currentYDis;
            double distanciaY;
            double temp;
            switch (VTOValue)
            {
                case VTOValueType.IneciviSupPos:
                    // The same list and Guid serve VectorSuperioDesIncisivoSuperior and
                    // DesplazamientoISS, so all three keys follow the same point.
                    punto = GetPuntoFromLocalList(_puntosDentalesIncisivoSuperior, "52c4ed1d-2772-4a3e-82f3-6f82ebc99586");
                    UpdatePoint(VTOValue, punto, transform);
                    break;
                case VTOValueType.A:
                    punto = GetPuntoFromLocalList(_puntosMaxilares, "c67c271c-891e-4d19-bb50-21643d138ea6");
                    UpdatePoint(VTOValue, punto, transform);
                    break;
                case VTOValueType.DesplazamientoA:
                    // The cast expects a Point already stored under VTOValueType.A, so the A case
                    // must have run first. UpdateVector gets that baseline and the live point, and
                    // its Vector result is converted with CalculateMM before it is shown.
                    posicionPunto = (Point)Treatment.Values[VTOValueType.A];
                    punto = GetPuntoFromLocalList(_puntosMaxilares, "c67c271c-891e-4d19-bb50-21643d138ea6");
                    desplazamiento = UpdateVector(VTOValue, posicionPunto, punto);
                    // The handler comes off all four boxes before any write and goes back on only
                    // after the last one, so none of the DoubleValue assignments below runs
                    // TextoDesplazamientoPuntoATextChanged.
                    _controlDesplazamientoA.TextoDesplazamientoX.TextChanged -= TextoDesplazamientoPuntoATextChanged;
                    _controlDesplazamientoA.TextoDesplazamientoY.TextChanged -= TextoDesplazamientoPuntoATextChanged;

                    _globalControlVTOFinal.TextoDesplazamientoAX.TextChanged -= TextoDesplazamientoPuntoATextChanged;
                    _globalControlVTOFinal.TextoDesplazamientoAY.TextChanged -= TextoDesplazamientoPuntoATextChanged;
                    // A box that is empty stays empty when the X displacement is exactly 0.
                    // Otherwise the converted value is written, so a box showing 1.5 is updated to
                    // CalculateMM(0) when the point returns to its baseline.
                    _controlDesplazamientoA.TextoDesplazamientoX.DoubleValue =
                        _controlDesplazamientoA.TextoDesplazamientoX.DoubleValue ==
                        null && desplazamiento.X == 0 ? null : (double?)(CalculateMM(desplazamiento.X));
                    // Y is negated before conversion, so a desplazamiento.Y of -2 is shown as
                    // CalculateMM(2).
                    _controlDesplazamientoA.TextoDesplazamientoY.DoubleValue =
                        _controlDesplazamientoA.TextoDesplazamientoY.DoubleValue ==
                        null && desplazamiento.Y == 0 ? null : (double?)(CalculateMM(- desplazamiento.Y));
                    // The global boxes copy whatever was just written to the local ones, null
                    // included, so both always show the same figure.
                    _globalControlVTOFinal.TextoDesplazamientoAX.DoubleValue =
                        _controlDesplazamientoA.TextoDesplazamientoX.DoubleValue;
                    _globalControlVTOFinal.TextoDesplazamientoAY.DoubleValue =
                        _controlDesplazamientoA.TextoDesplazamientoY.DoubleValue;

                    _controlDesplazamientoA.TextoDesplazamientoX.TextChanged += TextoDesplazamientoPuntoATextChanged;
                    _controlDesplazamientoA.TextoDesplazamientoY.TextChanged += TextoDesplazamientoPuntoATextChanged;

                    _globalControlVTOFinal.TextoDesplazamientoAX.TextChanged += TextoDesplazamientoPuntoATextChanged;
                    _globalControlVTOFinal.TextoDesplazamientoAY.TextChanged += TextoDesplazamientoPuntoATextChanged;
                    break;
                case VTOValueType.B:
                    punto = GetPuntoFromLocalList(_puntosMandibulares, "2bf6ed59-c499-404f-bca7-7095572194b6");
                    UpdatePoint(VTOValue, punto, transform);
                    break;
                case VTOValueType.DesplazamientoD:
                    // Same flow as DesplazamientoA, but against the B point and the DC boxes. The
                    // cast needs a Point already stored by the B case.
                    posicionPunto = (Point)Treatment.Values[VTOValueType.B];
                    punto = GetPuntoFromLocalList(_puntosMandibulares, "2bf6ed59-c499-404f-bca7-7095572194b6");
                    desplazamiento = UpdateVector(VTOValue, posicionPunto, punto);
                    _controlDesplazamientoDC.TextoDesplazamientoX.TextChanged -= TextoDesplazamientoPuntoDCTextChanged;
                    _controlDesplazamientoDC.TextoDesplazamientoY.TextChanged -= TextoDesplazamientoPuntoDCTextChanged;

                    _globalControlVTOFinal.TextoDesplazamientoDCX.TextChanged -= TextoDesplazamientoPuntoDCTextChanged;
                    _globalControlVTOFinal.TextoDesplazamientoDCY.TextChanged -= TextoDesplazamientoPuntoDCTextChanged;
                    _controlDesplazamientoDC.TextoDesplazamientoX.DoubleValue =
                        _controlDesplazamientoDC.TextoDesplazamientoX.DoubleValue ==
                        null && desplazamiento.X == 0 ? null : (double?)(CalculateMM(desplazamiento.X));
                    _controlDesplazamientoDC.TextoDesplazamientoY.DoubleValue =
                        _controlDesplazamientoDC.TextoDesplazamientoY.DoubleValue ==
                        null && desplazamiento.Y == 0 ? null : (double?)(CalculateMM(- desplazamiento.Y));
                    _globalControlVTOFinal.TextoDesplazamientoDCX.DoubleValue =
                        _controlDesplazamientoDC.TextoDesplazamientoX.DoubleValue;
                    _globalControlVTOFinal.TextoDesplazamientoDCY.DoubleValue =
                        _controlDesplazamientoDC.TextoDesplazamientoY.DoubleValue;

                    _controlDesplazamientoDC.TextoDesplazamientoX.TextChanged += TextoDesplazamientoPuntoDCTextChanged;
                    _controlDesplazamientoDC.TextoDesplazamientoY.TextChanged += TextoDesplazamientoPuntoDCTextChanged;

                    _globalControlVTOFinal.TextoDesplazamientoDCX.TextChanged += TextoDesplazamientoPuntoDCTextChanged;
                    _globalControlVTOFinal.TextoDesplazamientoDCY.TextChanged += TextoDesplazamientoPuntoDCTextChanged;
                    break;
                case VTOValueType.eitBdelplandientouceroMax:
                    // The angle is measured from the B point and the point with this Guid in
                    // _puntosSinfisales, and UpdateAngle also receives the key under which the
                    // baseline angle is kept.
                    puntoB = GetPuntoFromLocalList(_puntosMandibulares, "2bf6ed59-c499-404f-bca7-7095572194b6");
                    puntoSinfisal = GetPuntoFromLocalList(_puntosSinfisales, "1bd3275e-efa2-413d-8459-89b4b15b4148");

                    currentAngle = UpdateAngle(VTOValue, VTOValueType.sCADeploridelplanndtouceroMx, puntoB,
                                               puntoSinfisal);
                    if (transform == null)
                    {
                        //si hay trasnform en MD, no guarda el angulo hasta que no hayamos terminado dicha operacion
                        Treatment.Values[VTOValueType.sCADeploridelplanndtouceroMx] = currentAngle;
                    }
                    // With a null transform the baseline has just been set to currentAngle, so
                    // temp is 0. During a transform, a baseline of 12 and a current angle of 15
                    // show -3. The cast needs a double already stored under that key, and in this
                    // method only a call with a null transform writes one.
                    temp = (double)Treatment.Values[VTOValueType.sCADeploridelplanndtouceroMx] - currentAngle;
                    // Both rotation boxes lose TextoRotacionTextChanged before the writes and get
                    // it back afterwards, so it doesn't run for them.
                    _controlRotacion.TextoRotacion.TextChanged -= TextoRotacionTextChanged;
                    _globalControlVTOFinal.TextoRotacionGN.TextChanged -= TextoRotacionTextChanged;
                    _controlRotacion.TextoRotacion.DoubleValue = temp;
                    _globalControlVTOFinal.TextoRotacionGN.DoubleValue = _controlRotacion.TextoRotacion.DoubleValue;
                    _controlRotacion.TextoRotacion.TextChanged += TextoRotacionTextChanged;
                    _globalControlVTOFinal.TextoRotacionGN.TextChanged += TextoRotacionTextChanged;
                    break;
                case VTOValueType.DesplazamientoPerfilInferior:
                    // Structure keys hand the entity and the transform to UpdateStructure and
                    // write no boxes here.
                    UpdateStructure(VTOValue, _perfilInferiorEntity, transform);
                    break;
                case VTOValueType.DesplazamientoPerfilSuperior:
                    UpdateStructure(VTOValue, _perfilSuperiorEntity, transform);
                    break;
                case VTOValueType.DesplazamientoMaxilarSuperior:
                    UpdateStructure(VTOValue, _maxilarEntity, transform);
                    break;
                case VTOValueType.MandibulaEntity:
                    UpdateStructure(VTOValue, _mandibulaEntity, transform);
                    break;
                case VTOValueType.PerfilMandibular:
                    UpdateStructure(VTOValue, _sinfisisEntity, transform);
                    break;
                case VTOValueType.IneciviInfPos:
                    punto = GetPuntoFromLocalList(_puntosDentalesIncisivoInferior, "0ea578fa-99dc-45d5-9cc7-b294024283aa");
                    UpdatePoint(VTOValue, punto, transform);
                    break;
                case VTOValueType.MolarIferpios:
                    punto = GetPuntoFromLocalList(_puntosDentalesMolarInferior, "be38042a-9c04-43f1-8f45-f86c41772aa8");
                    UpdatePoint(VTOValue, punto, transform);
                    break;
                case VTOValueType.DesplazamientoII:
                    // The baseline is the Point stored by the IneciviInfPos case. Here the current
                    // position is passed first and the baseline second, while DesplazamientoIS
                    // passes them the other way round, so the two cases follow different sign
                    // conventions.
                    posicionPunto = (Point)Treatment.Values[VTOValueType.IneciviInfPos];
                    punto = GetPuntoFromLocalList(_puntosDentalesIncisivoInferior, "0ea578fa-99dc-45d5-9cc7-b294024283aa");
                    distancia = DistanciaPuntosPlanoOclusalmm(punto.Position, posicionPunto);
                    currentYDis = DistanciaPuntosPlanoOclusalmmY(punto.Position, posicionPunto);
                    // Only the along-plane distance goes through UpdateDistance. currentYDis is
                    // shown in TextoDesplazamientoIIY but not stored.
                    UpdateDistance(VTOValue, distancia);
                    _globalControlVTOFinal.TextoIncisivos.TextChanged -= TextoIncisivosTextChanged;
                    _globalControlVTOFinal.TextoDesplazamientoIIX.TextChanged -= TextoIncisivosTextChanged;
                    // TextoIncisivos stays empty if it was empty and the distance is exactly 0,
                    // and TextoDesplazamientoIIX then mirrors it, null included.
                    _globalControlVTOFinal.TextoIncisivos.DoubleValue = _globalControlVTOFinal.TextoIncisivos.DoubleValue == null && distancia == 0 ? null : (double?)(distancia);
                    _globalControlVTOFinal.TextoDesplazamientoIIX.DoubleValue = _globalControlVTOFinal.TextoIncisivos.DoubleValue;
                    _globalControlVTOFinal.TextoIncisivos.TextChanged += TextoIncisivosTextChanged;
                    _globalControlVTOFinal.TextoDesplazamientoIIX.TextChanged += TextoIncisivosTextChanged;
                    // The Y box has its own handler, so it is detached and reattached separately,
                    // after the X pair's handler is already back on.
                    _globalControlVTOFinal.TextoDesplazamientoIIY.TextChanged -= TextoIncisivosIYTextChanged;
                    _globalControlVTOFinal.TextoDesplazamientoIIY.DoubleValue = _globalControlVTOFinal.TextoDesplazamientoIIY.DoubleValue == null && currentYDis == 0 ? null : (double?)(currentYDis);
                    _globalControlVTOFinal.TextoDesplazamientoIIY.TextChanged += TextoIncisivosIYTextChanged;
                    break;
                case VTOValueType.DesplazamientoIS:
                    // The baseline is the Point stored by the MolarIferpios case, passed before
                    // the current position. The Y distance is negated, so a raw 1.2 is shown as
                    // -1.2.
                    posicionPunto = (Point)Treatment.Values[VTOValueType.MolarIferpios];
                    punto = GetPuntoFromLocalList(_puntosDentalesMolarInferior, "be38042a-9c04-43f1-8f45-f86c41772aa8");
                    distancia = DistanciaPuntosPlanoOclusalmm(posicionPunto, punto.Position);
                    currentYDis = -DistanciaPuntosPlanoOclusalmmY(posicionPunto, punto.Position);
                    UpdateDistance(VTOValue, distancia);
                    _globalControlVTOFinal.TextoPrimermolarI.TextChanged -= TextoPrimermolarTextChanged;
                    _globalControlVTOFinal.TextoPrimermolarD.TextChanged -= TextoPrimermolarTextChanged;
                    _globalControlVTOFinal.TextoDesplazamientoMIX.TextChanged -= TextoPrimermolarTextChanged;
                    // TextoPrimermolarI and TextoPrimermolarD receive the same distance, each with
                    // its own empty-when-zero check against its current value.
                    _globalControlVTOFinal.TextoPrimermolarI.DoubleValue = _globalControlVTOFinal.TextoPrimermolarI.DoubleValue == null && distancia == 0 ? null : (double?)(distancia);
                    _globalControlVTOFinal.TextoPrimermolarD.DoubleValue = _globalControlVTOFinal.TextoPrimermolarD.DoubleValue == null && distancia == 0 ? null : (double?)(distancia);
                    // Negating a null double? gives null, so this box is empty whenever
                    // TextoPrimermolarD is, and a D of 2 shows as -2.
                    _globalControlVTOFinal.TextoDesplazamientoMIX.DoubleValue = - _globalControlVTOFinal.TextoPrimermolarD.DoubleValue;
                    _globalControlVTOFinal.TextoDesplazamientoMIX.TextChanged += TextoPrimermolarTextChanged;
                    _globalControlVTOFinal.TextoPrimermolarI.TextChanged += TextoPrimermolarTextChanged;
                    _globalControlVTOFinal.TextoPrimermolarD.TextChanged += TextoPrimermolarTextChanged;
                    _globalControlVTOFinal.TextoDesplazamientoMIY.TextChanged -= TextoPrimermolarIYTextChanged;
                    _globalControlVTOFinal.TextoDesplazamientoMIY.DoubleValue = _globalControlVTOFinal.TextoDesplazamientoMIY.DoubleValue == null && currentYDis == 0 ? null : (double?)(currentYDis);
                    _globalControlVTOFinal.TextoDesplazamientoMIY.TextChanged += TextoPrimermolarIYTextChanged;
                    break;
                case VTOValueType.VectorSuperiorDesMolarSup:
                    punto = GetPuntoFromLocalList(_puntosDentalesMolarSuperior, "c16d0836-76f3-459f-a72a-3101f9f47205");
                    UpdatePoint(VTOValue, punto, transform);
                    break;
                case VTOValueType.DesplazamientoMOS:
                    // Both components are negated and stored together as one Vector instead of
                    // going through UpdateDistance, so this key holds a Vector rather than a
                    // distance.
                    posicionPunto = (Point)Treatment.Values[VTOValueType.VectorSuperiorDesMolarSup];
                    punto = GetPuntoFromLocalList(_puntosDentalesMolarSuperior, "c16d0836-76f3-459f-a72a-3101f9f47205");
                    distancia = -DistanciaPuntosPlanoOclusalmm(posicionPunto, punto.Position);
                    distanciaY = -DistanciaPuntosPlanoOclusalmmY(posicionPunto, punto.Position);
                    // Add throws on an existing key, so the old entry is removed first and the net
                    // effect is an overwrite.
                    if (Treatment.Values.ContainsKey(VTOValue))
                    {
                        Treatment.Values.Remove(VTOValue);
                    }
                    Treatment.Values.Add(VTOValue, new Vector(distancia, distanciaY));
                    _globalControlVTOFinal.TextoDesplazamientoMSX.TextChanged -=
                        TextoDesplazamientoMolarSuperiorTextChanged;
                    _globalControlVTOFinal.TextoDesplazamientoMSY.TextChanged -=
                        TextoDesplazamientoMolarSuperiorTextChanged;
                    // Each box stays empty only while it is empty and its component is exactly 0.
                    // A box already showing a value is set to 0 when the point returns to its
                    // baseline.
                    _globalControlVTOFinal.TextoDesplazamientoMSX.DoubleValue =
                        _globalControlVTOFinal.TextoDesplazamientoMSX.DoubleValue == null && distancia == 0
                            ? null
                            : (double?) (distancia);
                    _globalControlVTOFinal.TextoDesplazamientoMSY.DoubleValue =
                        _globalControlVTOFinal.TextoDesplazamientoMSY.DoubleValue == null && distanciaY == 0
                            ? null
                            : (double?) (distanciaY);
                    _globalControlVTOFinal.TextoDesplazamientoMSX.TextChanged +=
                        TextoDesplazamientoMolarSuperiorTextChanged;
                    _globalControlVTOFinal.TextoDesplazamientoMSY.TextChanged +=
                        TextoDesplazamientoMolarSuperiorTextChanged;
                    break;
                case VTOValueType.VectorSuperioDesIncisivoSuperior:
                    punto = GetPuntoFromLocalList(_puntosDentalesIncisivoSuperior, "52c4ed1d-2772-4a3e-82f3-6f82ebc99586");
                    UpdatePoint(VTOValue, punto, transform);
                    break;
                case VTOValueType.DesplazamientoISS:
                    // Same as DesplazamientoMOS, but measured from the Point stored by the
                    // VectorSuperioDesIncisivoSuperior case.
                    posicionPunto = (Point)Treatment.Values[VTOValueType.VectorSuperioDesIncisivoSuperior];
                    punto = GetPuntoFromLocalList(_puntosDentalesIncisivoSuperior, "52c4ed1d-2772-4a3e-82f3-6f82ebc99586");
                    distancia = -DistanciaPuntosPlanoOclusalmm(posicionPunto, punto.Position);
                    distanciaY = -DistanciaPuntosPlanoOclusalmmY(posicionPunto, punto.Position);
                    if (Treatment.Values.ContainsKey(VTOValue))
                    {
                        Treatment.Values.Remove(VTOValue);
                    }
                    Treatment.Values.Add(VTOValue, new Vector(distancia, distanciaY));

                    _globalControlVTOFinal.TextoDesplazamientoISX.TextChanged -=
                        TextoDesplazamientoIncisivoSuperiorTextChanged;
                    _globalControlVTOFinal.TextoDesplazamientoISY.TextChanged -=
                        TextoDesplazamientoIncisivoSuperiorTextChanged;
                    _globalControlVTOFinal.TextoDesplazamientoISX.DoubleValue =
                        _globalControlVTOFinal.TextoDesplazamientoISX.DoubleValue == null && distancia == 0
                            ? null
                            : (double?) (distancia);
                    _globalControlVTOFinal.TextoDesplazamientoISY.DoubleValue =
                        _globalControlVTOFinal.TextoDesplazamientoISY.DoubleValue == null && distanciaY == 0
                            ? null
                            : (double?) (distanciaY);

                    _globalControlVTOFinal.TextoDesplazamientoISX.TextChanged +=
                        TextoDesplazamientoIncisivoSuperiorTextChanged;
                    _globalControlVTOFinal.TextoDesplazamientoISY.TextChanged +=
                        TextoDesplazamientoIncisivoSuperiorTextChanged;
                    break;
                case VTOValueType.ContornoPorfilSuperior:
                    // A new snapshot is taken when there is no transform or no snapshot yet. While
                    // a transform is active and a snapshot exists, the stored contour is left
                    // unchanged.
                    if (transform == null || !Treatment.Values.ContainsKey(VTOValueType.ContornoPorfilSuperior))
                    {
                        if (Treatment.Values.ContainsKey(VTOValueType.ContornoPorfilSuperior))
                        {
                            Treatment.Values.Remove(VTOValueType.ContornoPorfilSuperior);
                        }
                        var puntosPerfilSuperior =
                            new Dictionary<string, Point>();
                        foreach (DistinctivePointEntity punt in _puntosBlandosPerfilSuperior)
                        {
                            // Keys are the Guid strings of each point's BoundTaxonomyElement, so
                            // two points bound to the same element would make Add throw.
                            puntosPerfilSuperior.Add(punt.BoundTaxonomyElement.Guid.ToString(), punt.Position);
                        }
                        Treatment.Values.Add(VTOValueType.ContornoPorfilSuperior, puntosPerfilSuperior);
                    }
                    break;
                case VTOValueType.PerfilBlandoInferior:
                    if (transform == null || !Treatment.Values.ContainsKey(VTOValueType.PerfilBlandoInferior))
                    {
                        if (Treatment.Values.ContainsKey(VTOValueType.PerfilBlandoInferior))
                        {
                            Treatment.Values.Remove(VTOValueType.PerfilBlandoInferior);
                        }
                        var puntosPerfilInferior =
                            new Dictionary<string, Point>();
                        foreach (DistinctivePointEntity punt in _puntosBlandosPerfilInferior)
                        {
                            puntosPerfilInferior.Add(punt.BoundTaxonomyElement.Guid.ToString(), punt.Position);
                        }
                        
                        Treatment.Values.Add(VTOValueType.PerfilBlandoInferior, puntosPerfilInferior);
                    }
                    else if(transform != null && Treatment.Values.ContainsKey(VTOValueType.PerfilBlandoInferior)) 
                    {
                        var puntosPerfilInferior =
                            new Dictionary<string, Point>();
                        foreach (var pair in (Dictionary<string, Point>)Treatment.Values[VTOValueType.PerfilBlandoInferior])
                        {
                            puntosPerfilInferior.Add(pair.Key, transform.Transform(pair.Value));
                        }
                        Treatment.Values[VTOValueType.PerfilBlandoInferior] = puntosPerfilInferior;
                    }
                    break;

                case VTOValueType.ContornoMaxilar:
                    if (transform == null || !Treatment.Values.ContainsKey(VTOValueType.ContornoMaxilar))
                    {
                        if (Treatment.Values.ContainsKey(VTOValueType.ContornoMaxilar))
                        {
                            Treatment.Values.Remove(VTOValueType.ContornoMaxilar);
                        }
                        var puntosMaxilar = new Dictionary<string, Point>();
                        // This is the same _puntosMaxilares list the A point is read from, so the
                        // snapshot includes that point's current position.
                        foreach (DistinctivePointEntity punt in _puntosMaxilares)
                        {
                            puntosMaxilar.Add(punt.BoundTaxonomyElement.Guid.ToString(), punt.Position);
                        }
                        Treatment.Values.Add(VTOValueType.ContornoMaxilar, puntosMaxilar);
                    }
                    break;
                default:
                    // Keys without a case need a box to write to. Without one, the call fails here
                    // and nothing is stored.
                    if (textBoxVTOFinal == null)
                        throw new NullReferenceException("Debe incluir el valor en la en enumeración");
                    UpdateTextBox(VTOValue, textBoxVTOFinal, newValue);
                    break;
            }
        }

        /// <summary>
        /// Writes one nullable value to a box and to Treatment.Values under the same key, taking
        /// the stored value when the caller passes none.
        /// </summary>
        private void UpdateTextBox(VTOValueType VTOValue, TextBoxSampled textBoxVTOFinal, double? newValue)
        {
            double? value = newValue;
            if (Treatment.Values.ContainsKey(VTOValue))
            {
                // With 3.0 stored and newValue null, both the box and the store keep 3.0. With
                // newValue 4, both become 4 and the old 3.0 is dropped.
                if (newValue == null)
                {
                    value = (double?)Treatment.Values[VTOValue];
                }
                Treatment.Values.Remove(VTOValue);
            }
            // Removing a handler that isn't attached does nothing, so after these lines
            // TextoVTOTextChanged is attached to the box even if it wasn't before.
            textBoxVTOFinal.TextChanged -= TextoVTOTextChanged;
            textBoxVTOFinal.DoubleValue = value;
            textBoxVTOFinal.TextChanged += TextoVTOTextChanged;

            // Because any old entry was removed above, this Add never meets a duplicate. It stores
            // null when there was neither a stored value nor a newValue.
            Treatment.Values.Add(VTOValue, value);

        }

    }
}

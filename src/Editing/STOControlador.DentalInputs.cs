/*
 * Text-change handlers turn edits in the VTO form into tooth movements on the tracing, and setup
 * methods prepare the landmark points that can be dragged. Each movement handler takes the field's
 * previous and new values and turns their difference into pixels with CalculatePixels. It scales
 * the unit direction of the occlusal line from GetPointsRectaOclusal, or a perpendicular to it, by
 * that amount. The resulting TranslateTransform goes to one of the Transform* methods, and the
 * handler ends with PushDoAction. Some handlers copy the value into linked fields, detaching
 * themselves from those fields while they write. The setup methods pick landmarks from
 * Treatment.Cephalometry by taxonomy GUID, add them to _listVisiblePoints and attach Moving
 * handlers, and the drag handlers push their transforms back into the same Transform* and
 * UpdateEnumVTO paths.
 */
using System;
using System.Windows.Media;
using System.Linq;
using System.Windows;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Math = System.Math;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    /// <summary>
    /// Controlador del manejador de los datos del VTO
    /// </summary>
    public sealed partial class STOControlador : TreatmentControlador
    {
        /// <summary> 
        /// Activa las relaciones de los puntos del Incisivo Inferior. 
        /// <para> También añade los puntos desde el origen. </para> 
        /// </summary> 
        private void LowerIncisalChanges() 
        { 
            // The three locals keep the last matching point for each of three identifiers, so that
            // the Moving handlers can be attached only after the loop has seen them all.
            DistinctivePointEntity dpeII = null, dpeAI = null, dpeLI = null; 
            // Every match is added to _listVisiblePoints, so an identifier that occurs twice in
            // AddedDistinctivePoints is added twice, and the local keeps the later point.
            foreach (var q in Treatment.Cephalometry.AddedDistinctivePoints) 
                switch (q.BoundTaxonomyElement.Guid.ToString()) 
                { 
                    // These two identifiers only make their points visible; no local or handler is
                    // bound to them.
                    case "965bf0ae-33f9-49e8-908c-76e7dc163216": 
                    case "61e20fc1-21d4-40dd-be45-2ef50a27476c": 
                        _listVisiblePoints.Add(q); 
                        break; 
                    case "0ea578fa-99dc-45d5-9cc7-b294024283aa": 
                        _listVisiblePoints.Add(q); 
                        dpeII = q; 
                        break; 
                    case "63eb8721-4610-463e-b75e-e69b53665df0": 
                        _listVisiblePoints.Add(q); 
                        dpeAI = q; 
                        break; 
                    case "0d16b2ee-df3e-4894-a5e3-5f8a895ed46d": 
                        _listVisiblePoints.Add(q); 
                        dpeLI = q; 
                        break; 
                } 
     
            // Handlers are attached only if all three points were found; if one is missing, the
            // points stay visible but none of them reacts to dragging.
            if (dpeII != null && dpeAI != null && dpeLI != null) 
            { 
                dpeII.Moving += PuntoIIMoving; 
                dpeAI.Moving += PuntoAIMoving; 
                dpeLI.Moving += PuntoLIMoving; 
            } 

            // As in UpperDentalChanges, the first call records the starting incisor point, lower
            // profile and lower soft points that TransformIncisivoInferior moves from.
            if (dpeII != null)
                if (!Treatment.Values.ContainsKey(VTOValueType.BasionOriginal))
                    Treatment.Values.Add(VTOValueType.BasionOriginal, dpeII.Position);
            if (!Treatment.Values.ContainsKey(VTOValueType.Y6))
                Treatment.Values.Add(VTOValueType.Y6, _perfilInferiorEntity.PointCollection.GetPoints);
            if (!Treatment.Values.ContainsKey(VTOValueType.Y8))
                Treatment.Values.Add(VTOValueType.Y8, _puntosBlandosPerfilInferior.ToDictionary(p => p.BoundTaxonomyElement.Guid.ToString(), p => p.Position));
        }

        /// <summary>
        /// Cambio en los parámetros del VTO
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextoVTOTextChanged(object sender, EventArgs e)
        {
            // Nothing is copied while the form is absent, and PushDoAction is not called either.
            if (_globalControlVTOFinal == null)
                return;
            // Each form value overwrites the matching key in Treatment.Values, the ten lower-arch
            // keys first and then the ten upper-arch keys, so the model always reflects the whole
            // form after any single edit.
            Treatment.Values[VTOValueType.DiscrepanciaInf] = _globalControlVTOFinal.DiscrepanciaInf;
            Treatment.Values[VTOValueType.EspaceDInf] = _globalControlVTOFinal.EspaceDInf;
            Treatment.Values[VTOValueType.EspaceIInf] = _globalControlVTOFinal.EspaceIInf;
            Treatment.Values[VTOValueType.ExpansionInf] = _globalControlVTOFinal.ExpansionInf;
            Treatment.Values[VTOValueType.ExtraccionDInf] = _globalControlVTOFinal.ExtraccionDInf;
            Treatment.Values[VTOValueType.ExtraccionIInf] = _globalControlVTOFinal.ExtraccionIInf;
            Treatment.Values[VTOValueType.IncisivosInf] = _globalControlVTOFinal.IncisivosInf;
            Treatment.Values[VTOValueType.PrimermolarDInf] = _globalControlVTOFinal.PrimermolarDInf;
            Treatment.Values[VTOValueType.PrimermolarIInf] = _globalControlVTOFinal.PrimermolarIInf;
            Treatment.Values[VTOValueType.StrippingInf] = _globalControlVTOFinal.StrippingInf;

            Treatment.Values[VTOValueType.DiscrepanciaSup] = _globalControlVTOFinal.DiscrepanciaSup;
            Treatment.Values[VTOValueType.EspaceDSup] = _globalControlVTOFinal.EspaceDSup;
            Treatment.Values[VTOValueType.EspaceISup] = _globalControlVTOFinal.EspaceISup;
            Treatment.Values[VTOValueType.ExpansionSup] = _globalControlVTOFinal.ExpansionSup;
            Treatment.Values[VTOValueType.ExtraccionDSup] = _globalControlVTOFinal.ExtraccionDSup;
            Treatment.Values[VTOValueType.ExtraccionISup] = _globalControlVTOFinal.ExtraccionISup;
            Treatment.Values[VTOValueType.IncisivosSup] = _globalControlVTOFinal.IncisivosSup;
            Treatment.Values[VTOValueType.PrimerMolarDSup] = _globalControlVTOFinal.PrimermolarDSup;
            Treatment.Values[VTOValueType.PrimerMolarISup] = _globalControlVTOFinal.PrimermolarISup;
            Treatment.Values[VTOValueType.StrippingSup] = _globalControlVTOFinal.StrippingSup;
            // A single call records the whole batch of twenty assignments.
            PushDoAction();
        }

        /// <summary>
        /// Cambio los textos de los primeroMolares
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextoPrimermolarSupTextChanged(object sender, EventArgs e)
        {
            // The handler is shared by three fields: TextoPrimermolarDSup, TextoPrimermolarISup
            // and TextoDesplazamientoMSX.
            TextBoxSampled sendingControl = (TextBoxSampled)sender;

            TextBoxSampled otherControl;
            TextBoxSampled targetControl;

            // A field with no value, before or after the edit, counts as zero.
            var dOldPreviousValue = sendingControl.PreviousDoubleValue ?? 0;
            var dNewValue = sendingControl.DoubleValue ?? 0;

            //obtengo los dos puntos de la recta oclusal
            GetPointsRectaOclusal(out var orePref, out var orePfin);
            // The unit vector points from orePref to orePfin, so the movement is along the
            // occlusal line whatever its slope.
            var oreDirectrix = orePfin - orePref;
            oreDirectrix.Normalize();

            // An edit on either first-molar field copies the same value to the other one and the
            // negated value to TextoDesplazamientoMSX.
            if (sendingControl == _globalControlVTOFinal.TextoPrimermolarDSup)
            {
                otherControl = _globalControlVTOFinal.TextoPrimermolarISup;
                targetControl = _globalControlVTOFinal.TextoDesplazamientoMSX;
            }
            else if (sendingControl == _globalControlVTOFinal.TextoPrimermolarISup)
            {
                otherControl = _globalControlVTOFinal.TextoPrimermolarDSup;
                targetControl = _globalControlVTOFinal.TextoDesplazamientoMSX;
            }
            else
            {
                // The remaining sender is TextoDesplazamientoMSX, whose sign is opposite to the
                // molar fields; its values are negated so that the translation below uses
                // molar-field signs.
                dOldPreviousValue = -dOldPreviousValue;
                dNewValue = -dNewValue;
                otherControl = _globalControlVTOFinal.TextoPrimermolarISup;
                targetControl = _globalControlVTOFinal.TextoPrimermolarDSup;
            }

            // The handler is detached from the two fields it writes, so any TextChanged raised by
            // these assignments does not re-enter it; the sender keeps its subscription.
            otherControl.TextChanged -= TextoPrimermolarSupTextChanged;
            targetControl.TextChanged -= TextoPrimermolarSupTextChanged;
            if (sender == _globalControlVTOFinal.TextoDesplazamientoMSX)
            {
                // From the displacement field, both molar fields receive the negated value, e.g.
                // MSX = 3 gives D = I = -3.
                otherControl.DoubleValue = -sendingControl.DoubleValue;
                targetControl.DoubleValue = -sendingControl.DoubleValue;
            }
            else
            {
                otherControl.DoubleValue = sendingControl.DoubleValue;
                if (targetControl == _globalControlVTOFinal.TextoDesplazamientoMSX)
                    targetControl.DoubleValue = -sendingControl.DoubleValue;
                else
                    targetControl.DoubleValue = sendingControl.DoubleValue;
            }
            // Both fields are reattached after the writes, so later user edits on them are handled
            // again.
            otherControl.TextChanged += TextoPrimermolarSupTextChanged;
            targetControl.TextChanged += TextoPrimermolarSupTextChanged;

            // The offset is old minus new, e.g. D going from 0 to 2 gives -2, converted to pixels,
            // which moves the molar two units toward orePref. A displacement edit from 0 to 3
            // becomes 0 to -3 after negation and gives +3, i.e. three units toward orePfin.
            var otherTranslate = Vector.Multiply(oreDirectrix, CalculatePixels(dOldPreviousValue - dNewValue));
            TransformMolarSuperior(new TranslateTransform(otherTranslate.X, otherTranslate.Y));

            // The record is pushed after the fields are synchronised and the molar has been
            // transformed.
            PushDoAction();
        }

        /// <summary>
        /// Cambio los textos de los primeroMolares
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextoPrimermolarInfTextChanged(object sender, EventArgs e)
        {
            // Mirror of TextoPrimermolarSupTextChanged for the lower arch: TextoPrimermolarDInf,
            // TextoPrimermolarIInf and TextoDesplazamientoMIX are kept in step the same way, with
            // the displacement field holding the opposite sign.
            TextBoxSampled sendingControl = (TextBoxSampled)sender;

            TextBoxSampled otherControl;
            TextBoxSampled targetControl;

            var dOldPreviousValue = sendingControl.PreviousDoubleValue ?? 0;
            var dNewValue = sendingControl.DoubleValue ?? 0;

            //obtengo los dos puntos de la recta oclusal
            GetPointsRectaOclusal(out var orePref, out var orePfin);
            var oreDirectrix = orePfin - orePref;
            oreDirectrix.Normalize();

            if (sendingControl == _globalControlVTOFinal.TextoPrimermolarDInf)
            {
                otherControl = _globalControlVTOFinal.TextoPrimermolarIInf;
                targetControl = _globalControlVTOFinal.TextoDesplazamientoMIX;
            }
            else if (sendingControl == _globalControlVTOFinal.TextoPrimermolarIInf)
            {
                otherControl = _globalControlVTOFinal.TextoPrimermolarDInf;
                targetControl = _globalControlVTOFinal.TextoDesplazamientoMIX;
            }
            else
            {
                // The sender here is TextoDesplazamientoMIX; negating its values puts them in the
                // sign of the molar fields before the offset is computed.
                dOldPreviousValue = -dOldPreviousValue;
                dNewValue = -dNewValue;
                otherControl = _globalControlVTOFinal.TextoPrimermolarIInf;
                targetControl = _globalControlVTOFinal.TextoPrimermolarDInf;
            }

            // Detaching prevents the writes below from running this handler again for the linked
            // fields.
            otherControl.TextChanged -= TextoPrimermolarInfTextChanged;
            targetControl.TextChanged -= TextoPrimermolarInfTextChanged;
            // Displacement-field edits write the negated value into both molar fields; molar-field
            // edits copy the value to the other molar field and negate it only for the
            // displacement field.
            if (sender == _globalControlVTOFinal.TextoDesplazamientoMIX)
            {
                otherControl.DoubleValue = -sendingControl.DoubleValue;
                targetControl.DoubleValue = -sendingControl.DoubleValue;
            }
            else
            {
                otherControl.DoubleValue = sendingControl.DoubleValue;
                if (targetControl == _globalControlVTOFinal.TextoDesplazamientoMIX)
                    targetControl.DoubleValue = -sendingControl.DoubleValue;
                else
                    targetControl.DoubleValue = sendingControl.DoubleValue;
            }
            otherControl.TextChanged += TextoPrimermolarInfTextChanged;
            targetControl.TextChanged += TextoPrimermolarInfTextChanged;

            // As in the upper handler, the offset is old minus new along the occlusal direction,
            // e.g. 1 to 0 gives +1 unit toward orePfin.
            var otherTranslate = Vector.Multiply(oreDirectrix, CalculatePixels(dOldPreviousValue - dNewValue));
            TransformMolarInferior(new TranslateTransform(otherTranslate.X, otherTranslate.Y));

            PushDoAction();
        }

        /// <summary>
        /// Desplaza el primer molar superior según el textBox de desplazamiento modificado.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextoDesplazamientoMolarSuperiorTextChanged(object sender, EventArgs e)
        {
            // The handler serves both the X and the Y displacement field of the upper first molar
            // and tells them apart by whether the control name contains "X".
            TextBoxSampled sendingControl = (TextBoxSampled)sender;
            // Y is negated when read; a lifted minus on a null value stays null and then falls to
            // zero.
            var dCurrentX = _globalControlVTOFinal.TextoDesplazamientoMSX.DoubleValue ?? 0;
            var dCurrentY = -_globalControlVTOFinal.TextoDesplazamientoMSY.DoubleValue ?? 0;

            // Next and previous start from the current X and Y, so the axis that was not edited
            // has equal next and previous values.
            var dNextX = dCurrentX;
            var dNextY = dCurrentY;

            var dPreviousX = dCurrentX;
            var dPreviousY = dCurrentY;

            if (sendingControl.Name.Contains("X"))
            {
                // For an X edit, only X takes the sender's new and previous values, e.g. 1 to 4,
                // while Y keeps its current value.
                dNextX = sendingControl.DoubleValue ?? 0;
                dPreviousX = sendingControl.PreviousDoubleValue ?? 0;
            }
            else
            {
                // The Y values are negated here as well, so they share the sign of dCurrentY
                // above.
                dNextY = -sendingControl.DoubleValue ?? 0;
                dPreviousY = -sendingControl.PreviousDoubleValue ?? 0;
            }

            // GetReferenceTransform receives the next and previous coordinates of both axes, and
            // the transform it returns is applied to the upper molar.
            var translate = GetReferenceTransform(dNextX, dNextY, dPreviousX, dPreviousY);
            TransformMolarSuperior(translate);
            PushDoAction();
        }

        /// <summary>
        /// Desplaza el primer molar inferior en perpendicular a la recta oclusal según el textBox.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextoPrimermolarIYTextChanged(object sender, EventArgs e)
        {
            // The values are negated, and old minus new is used below, so a raw change from 0 to 2
            // gives an offset of +2. That is the same sign as TextoIncisivosIYTextChanged, which
            // uses new minus old on raw values.
            TextBoxSampled sendingControl = (TextBoxSampled)sender;
            var oldAdvance = -sendingControl.PreviousDoubleValue ?? 0;
            var newAdvance = -sendingControl.DoubleValue ?? 0;

            //obtengo los dos puntos de la recta oclusal
            GetPointsRectaOclusal(out var orePref, out var orePfin);
            var oreDirectrix = orePfin - orePref;

            oreDirectrix.Normalize();

            // (Y, -X) turns the unit occlusal direction a quarter turn, e.g. (1, 0) becomes (0,
            // -1), so the molar moves across the line rather than along it.
            oreDirectrix = new Vector(oreDirectrix.Y, -oreDirectrix.X);

            // The perpendicular unit vector is scaled by the pixel offset and applied as a pure
            // translation to the lower molar.
            var otherTranslate = Vector.Multiply(oreDirectrix, CalculatePixels(oldAdvance - newAdvance));
            TransformMolarInferior(new TranslateTransform(otherTranslate.X, otherTranslate.Y));
            PushDoAction();
        }

        /// <summary>
        /// Desplaza el primer molar superior en perpendicular a la recta oclusal según el textBox.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextoPrimermolarSYTextChanged(object sender, EventArgs e)
        {
            // Same path as the lower-molar vertical handler but applied to the upper molar; the
            // double negation again makes a raw increase give a positive offset.
            TextBoxSampled sendingControl = (TextBoxSampled)sender;
            var oldAdvance = -sendingControl.PreviousDoubleValue ?? 0;
            var newAdvance = -sendingControl.DoubleValue ?? 0;

            //obtengo los dos puntos de la recta oclusal
            GetPointsRectaOclusal(out var orePref, out var orePfin);
            var oreDirectrix = orePfin - orePref;

            oreDirectrix.Normalize();

            // The direction becomes the perpendicular (Y, -X) of the occlusal unit vector.
            oreDirectrix = new Vector(oreDirectrix.Y, -oreDirectrix.X);

            var otherTranslate = Vector.Multiply(oreDirectrix, CalculatePixels(oldAdvance - newAdvance));
            TransformMolarSuperior(new TranslateTransform(otherTranslate.X, otherTranslate.Y));
            PushDoAction();
        }

        /// <summary>
        /// Desplaza los incisivos inferiores a lo largo de la recta oclusal.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextoIncisivosInfTextChanged(object sender, EventArgs e)
        {
            // Used by both TextoIncisivosInf and TextoDesplazamientoIIX, which are kept equal.
            TextBoxSampled sendingControl = (TextBoxSampled)sender;
            var oldAdvance = sendingControl.PreviousDoubleValue ?? 0;
            // Unlike the molar handlers, the offset here is new minus old, e.g. 0 to 1.5 moves the
            // incisor 1.5 units toward orePfin.
            var newAdvance = sendingControl.DoubleValue ?? 0;

            //obtengo los dos puntos de la recta oclusal
            GetPointsRectaOclusal(out var orePref, out var orePfin);
            var oreDirectrix = orePfin - orePref;

            oreDirectrix.Normalize();

            //Multiplica el vector dirección por la diferencia de sendingControl.DoubleValue
            var translate = Vector.Multiply(oreDirectrix, CalculatePixels(newAdvance - oldAdvance));

            TextBoxSampled otherControl;
            // Whichever of the two fields was edited, the other receives the same value, without
            // any change of sign.
            if (sendingControl == _globalControlVTOFinal.TextoIncisivosInf)
            {
                otherControl = _globalControlVTOFinal.TextoDesplazamientoIIX;
            }
            else
            {
                otherControl = _globalControlVTOFinal.TextoIncisivosInf;
            }
            // The handler is detached while the linked field is written, so the copy does not
            // trigger a second translation.
            otherControl.TextChanged -= TextoIncisivosInfTextChanged;
            otherControl.DoubleValue = sendingControl.DoubleValue;
            otherControl.TextChanged += TextoIncisivosInfTextChanged;

            // When old and new are equal the vector is zero and no transform is applied, but
            // PushDoAction still runs.
            if (!translate.Equals(new Vector()))
            {
                TransformIncisivoInferior(new TranslateTransform(translate.X, translate.Y));
            }

            PushDoAction();
        }

        /// <summary>
        /// Desplaza los incisivos superiores a lo largo de la recta oclusal.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextoIncisivosSupTextChanged(object sender, EventArgs e)
        {
            // Upper-arch mirror of TextoIncisivosInfTextChanged: TextoIncisivosSup and
            // TextoDesplazamientoISX hold equal values, and the offset is new minus old along the
            // occlusal line.
            TextBoxSampled sendingControl = (TextBoxSampled)sender;
            var oldAdvance = sendingControl.PreviousDoubleValue ?? 0;
            var newAdvance = sendingControl.DoubleValue ?? 0;

            //obtengo los dos puntos de la recta oclusal
            GetPointsRectaOclusal(out var orePref, out var orePfin);
            var oreDirectrix = orePfin - orePref;

            oreDirectrix.Normalize();

            //Multiplica el vector dirección por la diferencia de sendingControl.DoubleValue
            var translate = Vector.Multiply(oreDirectrix, CalculatePixels(newAdvance - oldAdvance));

            TextBoxSampled otherControl;
            // An edit in either field is copied to the other one, with the same sign.
            if (sendingControl == _globalControlVTOFinal.TextoIncisivosSup)
            {
                otherControl = _globalControlVTOFinal.TextoDesplazamientoISX;
            }
            else
            {
                otherControl = _globalControlVTOFinal.TextoIncisivosSup;
            }
            otherControl.TextChanged -= TextoIncisivosSupTextChanged;
            otherControl.DoubleValue = sendingControl.DoubleValue;
            otherControl.TextChanged += TextoIncisivosSupTextChanged;

            // A zero offset skips TransformIncisivoSuperior.
            if (!translate.Equals(new Vector()))
            {
                TransformIncisivoSuperior(new TranslateTransform(translate.X, translate.Y));
            }

            PushDoAction();
        }

        /// <summary>
        /// Desplaza los incisivos inferiores en perpendicular a la recta oclusal.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextoIncisivosIYTextChanged(object sender, EventArgs e)
        {
            // Raw values with new minus old, e.g. 0 to 2 gives +2 along the perpendicular; unlike
            // the along-line handlers, no linked field is updated and a zero translation is still
            // applied.
            TextBoxSampled sendingControl = (TextBoxSampled)sender;
            var oldAdvance = sendingControl.PreviousDoubleValue ?? 0;
            var newAdvance = sendingControl.DoubleValue ?? 0;

            //obtengo los dos puntos de la recta oclusal
            GetPointsRectaOclusal(out var orePref, out var orePfin);
            var oreDirectrix = orePfin - orePref;

            oreDirectrix.Normalize();

            // The quarter-turned direction (Y, -X) moves the lower incisor across the occlusal
            // line.
            oreDirectrix = new Vector(oreDirectrix.Y, -oreDirectrix.X);

            //Multiplica el vector dirección por la diferencia de sendingControl.DoubleValue
            var translate = Vector.Multiply(oreDirectrix, CalculatePixels(newAdvance - oldAdvance));

            TransformIncisivoInferior(new TranslateTransform(translate.X, translate.Y));

            PushDoAction();
        }

        /// <summary>
        /// Desplaza los incisivos superiores en perpendicular a la recta oclusal.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextoIncisivosSYTextChanged(object sender, EventArgs e)
        {
            // Same calculation as TextoIncisivosIYTextChanged, applied to the upper incisor.
            TextBoxSampled sendingControl = (TextBoxSampled)sender;
            var oldAdvance = sendingControl.PreviousDoubleValue ?? 0;
            var newAdvance = sendingControl.DoubleValue ?? 0;

            //obtengo los dos puntos de la recta oclusal
            GetPointsRectaOclusal(out var orePref, out var orePfin);
            var oreDirectrix = orePfin - orePref;

            oreDirectrix.Normalize();

            oreDirectrix = new Vector(oreDirectrix.Y, -oreDirectrix.X);

            //Multiplica el vector dirección por la diferencia de sendingControl.DoubleValue
            var translate = Vector.Multiply(oreDirectrix, CalculatePixels(newAdvance - oldAdvance));

            // The translation is applied even when it is zero.
            TransformIncisivoSuperior(new TranslateTransform(translate.X, translate.Y));

            PushDoAction();
        }

        /// <summary> 
        /// Activa las relaciones de los puntos del Incisivo Superior y Molar Superior.  
        /// <para> También añade los puntos desde el origen.</para> 
        /// </summary> 
        private void UpperDentalChanges() 
        {
            // Only this point is kept after the loop, because it is needed to store the initial
            // incisor position; every other match gets its Moving handler attached inside the
            // switch.
            DistinctivePointEntity dpeISPr = null; 
            foreach (var q in Treatment.Cephalometry.AddedDistinctivePoints) 
                switch (q.BoundTaxonomyElement.Guid.ToString()) 
                { 
                    // These two identifiers, which LowerIncisalChanges also uses, only become
                    // visible here.
                    case "965bf0ae-33f9-49e8-908c-76e7dc163216": 
                        _listVisiblePoints.Add(q); 
                        break; 
                    case "61e20fc1-21d4-40dd-be45-2ef50a27476c": 
                        _listVisiblePoints.Add(q); 
                        break; 
                    // Handlers are attached as each point is found, so unlike LowerIncisalChanges
                    // a missing point does not stop the others from reacting to dragging.
                    case "52c4ed1d-2772-4a3e-82f3-6f82ebc99586": 
                        _listVisiblePoints.Add(q); 
                        q.Moving += PuntoISMoving; 
                        dpeISPr = q; 
                        break; 
                    case "8a9db6bb-cca9-41c7-8e54-69b48a83bfbd": 
                        _listVisiblePoints.Add(q); 
                        q.Moving += PuntoASMoving; 
                        break; 
                    case "9cb37e17-e0b8-41b5-a766-1496b1e8efd7": 
                        _listVisiblePoints.Add(q); 
                        q.Moving += PuntoLSMoving; 
                        break; 
                    case "c16d0836-76f3-459f-a72a-3101f9f47205": 
                        _listVisiblePoints.Add(q); 
                        q.Moving += PuntoDMSMoving; 
                        break; 
                } 
             
            //punto de la encía del primero molar superior 
            _puntoMolarSuperiorPivote.Position = _molarSuperiorEntity.PointCollection[18]; 
            // The pivot gets its position from index 18 of the upper molar's point collection, is
            // linked, and drives PuntoAMSMoving when dragged.
            _listVisiblePoints.Add(_puntoMolarSuperiorPivote); 
            _puntoMolarSuperiorPivote.IsLinked = true; 
            _puntoMolarSuperiorPivote.Moving += PuntoAMSMoving; 
             
            // The initial values are written only when the key is absent, so calling this method
            // again keeps the first recorded state.
            if (!Treatment.Values.ContainsKey(VTOValueType.InitialOclusalLineTop)) 
                Treatment.Values.Add( 
                    VTOValueType.InitialOclusalLineTop, 
                    _perfilSuperiorEntity.PointCollection.GetPoints); 
            // The initial incisor value is stored only if the point with the matching identifier
            // was found.
            if (dpeISPr != null) 
                if (!Treatment.Values.ContainsKey(VTOValueType.InitialMidIncisorLineTop)) 
                    Treatment.Values.Add( 
                        VTOValueType.InitialMidIncisorLineTop, 
                        dpeISPr.Position); 
            // The upper soft points are kept the same way, by Guid text, for RedrawUpperTissueVTO.
            if (!Treatment.Values.ContainsKey(VTOValueType.Y9))
                Treatment.Values.Add(VTOValueType.Y9, _puntosBlandosPerfilSuperior.ToDictionary(p => p.BoundTaxonomyElement.Guid.ToString(), p => p.Position));
        }

        /// <summary> 
        /// Activa las relaciones de el primero molar inferior. 
        /// <para> También añade los puntos desde el origen.</para> 
        /// </summary> 
        private void LowerMolarChanges() 
        { 
            // The two outputs are filled by StaticBezier.Bezier, evaluated at parameter 0.5 on
            // points 18 to 21 of the lower molar.
            var posX = default(double); 
            var posY = default(double); 
            var molarInfEntity = _molarInfEntity; 
            StaticBezier.Bezier(out posX, out posY, molarInfEntity.PointCollection[18], molarInfEntity.PointCollection[19], molarInfEntity.PointCollection[20], molarInfEntity.PointCollection[21], 0.5); 
             
            // Unlike the upper pivot, this one takes the computed point, has IsFix cleared rather
            // than IsLinked set, and drives PuntoAMIMoving.
            _puntoMolarInferiorPivote.Position = new Point(posX, posY); 
            _puntoMolarInferiorPivote.IsFix = false; 
            _listVisiblePoints.Add(_puntoMolarInferiorPivote); 
            _puntoMolarInferiorPivote.Moving += PuntoAMIMoving; 
            // Only the first point with this identifier is made visible and hooked, because the
            // loop breaks on the first match.
            foreach (var q in Treatment.Cephalometry.AddedDistinctivePoints) 
                if (q.BoundTaxonomyElement.Guid.ToString() == "be38042a-9c04-43f1-8f45-f86c41772aa8") 
                { 
                    _listVisiblePoints.Add(q); 
                    q.Moving += PuntoDMIMoving; 
                    break; 
                } 
        }

        /// <summary>
        /// Activa las transformaciones en el incisivo inferior al mover su punto
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="distance"></param>
        private void PuntoIIMoving(Entity sender, Point distance)
        {
            // A zero-length drag changes nothing and returns before any transform is built.
            if (new Vector(distance.X, distance.Y).Length == 0)
                return;

            // The point is looked up by the identifier that LowerIncisalChanges binds to dpeAI,
            // and its position is passed to GetTransform with ShiftType.Dg.
            var aum = GetPuntoFromLocalList(_puntosDentalesIncisivoInferior, "63eb8721-4610-463e-b75e-e69b53665df0");
            var transform = GetTransform(distance, sender, ShiftType.Dg, aum.Position);
            // The rotation moves the incisor tip, so STOIncisivosInf then measures it from its
            // baseline and writes the boxes, keeping the drawing and the boxes in step.
            TransformIncisivoInferior(transform, sender);
            UpdateEnumVTO(VTOValueType.STOIncisivosInf, transform);
        }
    }
}

/*
 * Keeps the treatment plan and the drawn lower teeth in step with the VTO editor's text fields,
 * and sets up the dental points that can be dragged. One handler copies ten plan fields from
 * _globalControlVTOFinal into Treatment.Values. The other handlers turn a change in a distance
 * field into a translation of the lower molar or lower incisor, measured along the occlusal line
 * from GetPointsRectaOclusal or at right angles to it, and copy the new value into linked fields.
 * Every handler calls PushDoAction last, after its values and moves are done. UpperDentalChanges
 * and LowerMolarChanges fill _listVisiblePoints, attach Moving handlers to the matched landmarks
 * and pivots, and store the starting upper profile and IS point in Treatment.Values.
 */
using System;
using System.Printing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;

using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;


namespace Zenvidor.Panacea.Gioconda.Editing
{
    /// <summary>
    /// Controlador de VTO
    /// </summary>
    public partial class VTOControlador : TreatmentControlador
    {
        /// <summary>
        /// Copies every plan field of _globalControlVTOFinal into Treatment.Values, overwriting
        /// keys that exist and adding keys that are missing. On the add path a null field is stored
        /// as 0.
        /// </summary>
        private void TextoVTOTextChanged(object sender, EventArgs e)
        {
            // Text can change before the final control is assigned; returning here skips both the
            // copy and PushDoAction.
            if (_globalControlVTOFinal == null) return;
            if (Treatment.Values.ContainsKey(VTOValueType.Discrepancia))
            {
                Treatment.Values[VTOValueType.Discrepancia] = _globalControlVTOFinal.Discrepancia;
            }
            else
            {
                Treatment.Values.Add(VTOValueType.Discrepancia, _globalControlVTOFinal.Discrepancia ?? 0);
            }

            if (Treatment.Values.ContainsKey(VTOValueType.EspaceD))
            {
                Treatment.Values[VTOValueType.EspaceD] = _globalControlVTOFinal.EspaceD;
            }
            else
            {
                Treatment.Values.Add(VTOValueType.EspaceD, _globalControlVTOFinal.EspaceD ?? 0);
            }

            if (Treatment.Values.ContainsKey(VTOValueType.EspaceI))
            {
                Treatment.Values[VTOValueType.EspaceI] = _globalControlVTOFinal.EspaceI;
            }
            else
            {
                Treatment.Values.Add(VTOValueType.EspaceI, _globalControlVTOFinal.EspaceI ?? 0);
            }

            if (Treatment.Values.ContainsKey(VTOValueType.Expansion))
            {
                Treatment.Values[VTOValueType.Expansion] = _globalControlVTOFinal.Expansion;
            }
            else
            {
                Treatment.Values.Add(VTOValueType.Expansion, _globalControlVTOFinal.Expansion ?? 0);
            }

            if (Treatment.Values.ContainsKey(VTOValueType.ExtraccionD))
            {
                Treatment.Values[VTOValueType.ExtraccionD] = _globalControlVTOFinal.ExtraccionD;
            }
            else
            {
                Treatment.Values.Add(VTOValueType.ExtraccionD, _globalControlVTOFinal.ExtraccionD ?? 0);
            }

            if (Treatment.Values.ContainsKey(VTOValueType.ExtraccionI))
            {
                Treatment.Values[VTOValueType.ExtraccionI] = _globalControlVTOFinal.ExtraccionI;
            }
            else
            {
                Treatment.Values.Add(VTOValueType.ExtraccionI, _globalControlVTOFinal.ExtraccionI ?? 0);
            }

            if (Treatment.Values.ContainsKey(VTOValueType.Incisivos))
            {
                Treatment.Values[VTOValueType.Incisivos] = _globalControlVTOFinal.Incisivos;
            }
            else
            {
                Treatment.Values.Add(VTOValueType.Incisivos, _globalControlVTOFinal.Incisivos ?? 0);
            }

            if (Treatment.Values.ContainsKey(VTOValueType.PrimerMolarD))
            {
                Treatment.Values[VTOValueType.PrimerMolarD] = _globalControlVTOFinal.PrimermolarD;
            }
            else
            {
                Treatment.Values.Add(VTOValueType.PrimerMolarD, _globalControlVTOFinal.PrimermolarD ?? 0);
            }

            if (Treatment.Values.ContainsKey(VTOValueType.PrimerMolarI))
            {
                Treatment.Values[VTOValueType.PrimerMolarI] = _globalControlVTOFinal.PrimermolarI;
            }
            else
            {
                Treatment.Values.Add(VTOValueType.PrimerMolarI, _globalControlVTOFinal.PrimermolarI ?? 0);
            }

            if (Treatment.Values.ContainsKey(VTOValueType.Stripping))
            {
                Treatment.Values[VTOValueType.Stripping] = _globalControlVTOFinal.Stripping;
            }
            else
            {
                Treatment.Values.Add(VTOValueType.Stripping, _globalControlVTOFinal.Stripping ?? 0);
            }

            // Called once, after all ten keys are written, so the recorded step holds the full set
            // of values.
            PushDoAction();
        }

        /// <summary>
        /// Cambio de texto en los valores verticales de distancia de los molares inferiores.
        /// </summary>
        /// <param name="sender">TextBox emisor del evento.</param>
        /// <param name="e">Argumentos de evento.</param>
        private void TextoPrimermolarTextChanged(object sender, EventArgs e)
        {
            TextBoxSampled text = (TextBoxSampled)sender;

            // A missing previous or current value counts as 0, so clearing a field that held 2
            // moves the molar as a change from 2 to 0.
            double prev = text.PreviousDoubleValue ?? 0;




            double val = text.DoubleValue ?? 0;
            TextBoxSampled opp;
            TextBoxSampled otherText;

            Point A;
            Point B;
            // The occlusal line from A to B is the axis the molar slides along. After normalizing,
            // the vector has length 1, so the distance from CalculatePixels alone sets how far the
            // molar moves.
            this.GetPointsRectaOclusal(out A, out B);

            Vector direction = B - A;
            direction.Normalize();


            if (text.Equals(_globalControlVTOFinal.TextoPrimermolarD))
            {
                opp = _globalControlVTOFinal.TextoPrimermolarI;
                otherText = _globalControlVTOFinal.TextoDesplazamientoMIX;
            }
            else if (text.Equals(_globalControlVTOFinal.TextoPrimermolarI))
            {
                opp = _globalControlVTOFinal.TextoPrimermolarD;
                otherText = _globalControlVTOFinal.TextoDesplazamientoMIX;
            }
            else
            {
                // MIX holds the negative of D and I, so its values are negated to reuse the same
                // move formula. Example: MIX going from 0 to 2 gives prev 0 and val -2, the same
                // as D going from 0 to -2, and prev - val is 2 in both cases.
                prev = -prev;
                val = -val;
                opp = _globalControlVTOFinal.TextoPrimermolarI;
                otherText = _globalControlVTOFinal.TextoPrimermolarD;
            }

            // The handler is detached from the two fields it is about to write, so their
            // TextChanged does not run this method again and move the molar a second time.
            opp.TextChanged -= this.TextoPrimermolarTextChanged;
            otherText.TextChanged -= this.TextoPrimermolarTextChanged;

            if (sender.Equals(_globalControlVTOFinal.TextoDesplazamientoMIX))
            {
                opp.DoubleValue = text.DoubleValue.HasValue ? -text.DoubleValue ?? 0 : (double?)null; //Uso (text.DoubleValue.HasValue ? ...) para evitar nulls.
                otherText.DoubleValue = text.DoubleValue.HasValue ? -text.DoubleValue ?? 0 : (double?)null;
            }
            else
            {
                opp.DoubleValue = text.DoubleValue;
                if (otherText.Equals(_globalControlVTOFinal.TextoDesplazamientoMIX))
                {
                    otherText.DoubleValue = text.DoubleValue.HasValue ? -text.DoubleValue ?? 0 : (double?)null;
                }
                else
                {
                    otherText.DoubleValue = text.DoubleValue;
                }
            }
            // Reattached only after the writes, so later user edits in these fields are handled
            // again.
            opp.TextChanged += this.TextoPrimermolarTextChanged;
            otherText.TextChanged += this.TextoPrimermolarTextChanged;



            //Mover el molar según las distancias expresadas por los textos.
            Vector moveVector = Vector.Multiply(direction, this.CalculatePixels(prev - val));
            // Example: D going from 0 to 2 gives prev - val = -2, a translation of
            // CalculatePixels(-2) along A to B, that is back toward A. The incisor handler uses
            // val - prev, so the same entry moves the two teeth opposite ways along the line.
            this.TransformMolarInferior(new TranslateTransform(moveVector.X, moveVector.Y), null);

            PushDoAction();
        }



        /// <summary>
        /// Cambio de texto en los valores horizontales de distancia de los molares inferiores.
        /// </summary>
        /// <param name="sender">TextBox emisor del evento.</param>
        /// <param name="e">Argumentos de evento.</param>
        private void TextoPrimermolarIYTextChanged(object sender, EventArgs e)
        {
            // Unlike the vertical handler, this one updates no linked field and only moves the
            // molar.
            TextBoxSampled text = (TextBoxSampled)sender;

            // Both values are negated, so prev - val equals the current value minus the previous
            // one. Example: a change from 1 to 3 gives -1 - (-3) = 2, a move of CalculatePixels(2)
            // along the perpendicular.
            double prev = -(text.PreviousDoubleValue ?? 0);
            double val = -(text.DoubleValue ?? 0);

            Point A;
            Point B;

            this.GetPointsRectaOclusal(out A, out B);

            //Los vectores deben ser ortogonales para que sean ortogonales
            Vector direction = B - A;
            direction.Normalize();

            //Vector de avance
            Vector advance = new Vector(direction.Y, -direction.X);
            // (direction.Y, -direction.X) is direction turned a quarter turn. For a line along
            // (1,0) it gives (0,-1), which points up on a WPF surface where y grows downward. Its
            // length stays 1, so the pixel distance is kept.
            Vector moveVector = Vector.Multiply(advance, this.CalculatePixels(prev - val));

            //Mover el molar según las distancias expresadas por los textos.
            this.TransformMolarInferior(new TranslateTransform(moveVector.X, moveVector.Y), null);
            PushDoAction();
        }


        /// <summary>
        /// Cambio de texto en los valores verticales de distancia de los incisivos inferiores.
        /// </summary>
        /// <param name="sender">TextBox emisor del evento.</param>
        /// <param name="e">Argumentos de evento.</param>
        private void TextoIncisivosTextChanged(object sender, EventArgs e)
        {
            // TextoIncisivos and TextoDesplazamientoIIX show the same value with no change of
            // sign. Whichever one is edited, the other is overwritten with its value.
            TextBoxSampled text = (TextBoxSampled)sender;

            double prev = text.PreviousDoubleValue ?? 0;
            double val = text.DoubleValue ?? 0;

            Point A;
            Point B;

            this.GetPointsRectaOclusal(out A, out B);

            Vector direction = B - A;
            direction.Normalize();

            // Example: a change from 0 to 2 gives val - prev = 2 and a move of CalculatePixels(2)
            // from A toward B.
            Vector moveVector = Vector.Multiply(direction, this.CalculatePixels(val - prev));

            //Mover el incisivo según las distancias expresadas por los textos.
            TextBoxSampled other;

            if (sender.Equals(_globalControlVTOFinal.TextoIncisivos))
            {
                other = _globalControlVTOFinal.TextoDesplazamientoIIX;
            }
            else
            {
                other = _globalControlVTOFinal.TextoIncisivos;
            }

            // Detaching stops the write to the other field from raising this handler again, which
            // would apply the move twice.
            other.TextChanged -= this.TextoIncisivosTextChanged;
            other.DoubleValue = text.DoubleValue;
            other.TextChanged += this.TextoIncisivosTextChanged;
            this.TransformIncisivoInferior(new TranslateTransform(moveVector.X, moveVector.Y), null);
            PushDoAction();
        }


        /// <summary>
        /// Cambio de texto en los valores horizontales de distancia de los incisivos inferiores.
        /// </summary>
        /// <param name="sender">TextBox emisor del evento.</param>
        /// <param name="e">Argumentos de evento.</param>
        private void TextoIncisivosIYTextChanged(object sender, EventArgs e)
        {
            TextBoxSampled text = (TextBoxSampled)sender;

            // The values are not negated here, but the move uses val - prev, so it matches the
            // molar handler. A change from 1 to 3 moves by CalculatePixels(2) along the
            // perpendicular.
            double prev = (text.PreviousDoubleValue ?? 0);
            double val = (text.DoubleValue ?? 0);

            Point A;
            Point B;

            this.GetPointsRectaOclusal(out A, out B);

            //Los vectores deben ser ortogonales para que sean ortogonales
            Vector direction = B - A;
            direction.Normalize();

            //Vector de avance
            Vector advance = new Vector(direction.Y, -direction.X);
            Vector moveVector = Vector.Multiply(advance, this.CalculatePixels(val - prev));

            //Mover el incisivo según las distancias expresadas por los textos.
            this.TransformIncisivoInferior(new TranslateTransform(moveVector.X, moveVector.Y), null);
            PushDoAction();
        }

        /// <summary>
        /// Picks the upper dental landmarks from the points added to the cephalometry by the Guid
        /// of their bound taxonomy element, shows them and attaches drag handlers, then places the
        /// upper molar pivot.
        /// </summary>
        private void UpperDentalChanges()
        {
            DistinctivePointEntity tmpPoint = null;

            foreach (DistinctivePointEntity point in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                // Points whose Guid matches none of the cases are skipped. The first two kinds are
                // only shown; the other four also get their own Moving handler.
                switch (point.BoundTaxonomyElement.Guid.ToString())
                {
                    case "965bf0ae-33f9-49e8-908c-76e7dc163216":
                        _listVisiblePoints.Add(point);
                        break;
                    case "61e20fc1-21d4-40dd-be45-2ef50a27476c":
                        _listVisiblePoints.Add(point);
                        break;
                    case "52c4ed1d-2772-4a3e-82f3-6f82ebc99586":
                        _listVisiblePoints.Add(point);
                        point.Moving += PuntoISMoving;
                        // If several points match this Guid, the last one reached in the loop is
                        // kept.
                        tmpPoint = point;
                        break;
                    case "8a9db6bb-cca9-41c7-8e54-69b48a83bfbd":
                        _listVisiblePoints.Add(point);
                        point.Moving += PuntoASMoving;
                        break;
                    case "9cb37e17-e0b8-41b5-a766-1496b1e8efd7":
                        _listVisiblePoints.Add(point);
                        point.Moving += PuntoLSMoving;
                        break;
                    case "c16d0836-76f3-459f-a72a-3101f9f47205":
                        _listVisiblePoints.Add(point);
                        point.Moving += PuntoDMSMoving;
                        break;
                }
            }

            // Recalculating first makes PointCollection current before entry 18 is read for the
            // pivot position.
            _molarSuperiorEntity.ForceRecalculate();
            _puntoMolarSuperiorPivote.Position = _molarSuperiorEntity.PointCollection[18];
            _listVisiblePoints.Add(_puntoMolarSuperiorPivote);
            _puntoMolarSuperiorPivote.IsLinked = true;
            _puntoMolarSuperiorPivote.Moving += PuntoAMSMoving;

            // Added only when absent, so the profile stored by the first call stays in place and
            // later calls do not overwrite it.
            if (!Treatment.Values.ContainsKey(VTOValueType.DesplazamientoPerfilSuperior))
            {
                Treatment.Values.Add(VTOValueType.DesplazamientoPerfilSuperior, _perfilSuperiorEntity.PointCollection.GetPoints);
            }

            // IneciviSupPos is stored only when the matching point was found and no value is stored
            // yet.
            if (tmpPoint != null && !Treatment.Values.ContainsKey(VTOValueType.IneciviSupPos))
            {
                Treatment.Values.Add(VTOValueType.IneciviSupPos, tmpPoint.Position);
            }
        }

        /// <summary>
        /// Places the lower molar pivot on the molar outline and wires up the lower landmark that
        /// gets PuntoDMIMoving.
        /// </summary>
        private void LowerMolarChanges()
        {
            double px;
            double py;

            StructureEntity molar = _molarInfEntity;

            // molar refers to _molarInfEntity, so recalculating here runs before entries 18 to 21
            // are read, and the pivot follows the current shape.
            _molarInfEntity.ForceRecalculate();
            // The four entries are used as Bezier points and evaluated at parameter 0.5, halfway
            // through the parameter range. px and py receive the result.
            StaticBezier.Bezier(
                out px,
                out py,
                molar.PointCollection[18],
                molar.PointCollection[19],
                molar.PointCollection[20],
                molar.PointCollection[21],
                0.5);

            _puntoMolarInferiorPivote.Position = new Point(px, py);
            _listVisiblePoints.Add(_puntoMolarInferiorPivote);
            _puntoMolarInferiorPivote.IsLinked = true;
            _puntoMolarInferiorPivote.Moving += PuntoAMIMoving;


            foreach (DistinctivePointEntity point in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                // Only the first point with this Guid is shown and wired up, because the loop
                // breaks on the first match.
                if (point.BoundTaxonomyElement.Guid.ToString() == "be38042a-9c04-43f1-8f45-f86c41772aa8")
                {
                    _listVisiblePoints.Add(point);
                    point.Moving += PuntoDMIMoving;
                    break;
                }
            }
        }
    }
}

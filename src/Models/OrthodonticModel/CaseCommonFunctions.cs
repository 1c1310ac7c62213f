/*
 * Turns stored landmark, guide-line, measure and calculus definitions into values. Their
 * parameters are fed to a script engine as named variables, and the result variables are read
 * back. It also interpolates measurement norms by patient age, sex and race, and converts legacy
 * treatment records into new cases and configurations. Point calculation, base-point calculation
 * and operation solving call each other recursively, so a parameter that is itself a calculated
 * point or measure is solved before the script that needs it runs. Legacy conversion uses two
 * fixed tables mapping old abbreviations and structure names to taxonomy GUIDs. A last section
 * builds paired base and final triangles over the whole image frame for warping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using System.Runtime.InteropServices;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using static Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.Draw;
using System.Windows.Media.Media3D;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using TriangleComplex = Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls.WarpingDX11Image.TriangleComplex;
using Operation = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Operation;
using CalculatedParameter = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.CalculatedParameter;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    using Configuration = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Configuration;

    /// <summary>
    /// Holds no per-call state of its own; the only static data are the two legacy mapping tables
    /// and the navigation control passed to landmark lookups. Conversion toggles
    /// Entity.CalculateDependants off and back on, and warping assigns TriangleComplex's static
    /// viewport size, which stays set after the call returns.
    /// </summary>
    public static class CaseCommonFunctions
    {
        //Acciones a realizar cuando se termina de bloquear el estudio.
        public delegate List<Exception> LockEvent(Boolean islock);

        //Para guardar el estudio
        public delegate List<Exception> SaveEvent(Case caso, string invoker);

        #region CalculoFunciones

        /// <summary>
        /// Age given to a norm whose Age is null during interpolation. Because OrderBy puts null
        /// ages first, such a norm is the starting lower bound and stays so when no dated norm lies
        /// below the patient's age.
        /// </summary>
        private const Double MinEdadForNorms = 9;

        /// <summary>
        /// Exact, case-sensitive strings compared and returned by the two selectorSexo overloads;
        /// any other text is read as Sex.WoMan.
        /// </summary>
        public const string _hombre = "Hombre";
        public const string _mujer = "Mujer";


        /// <summary>
        /// Calcula un punto pasandole por parametro su definicion para ello haremos una llamada a la resolucion de operaciones.
        /// Si se puede resolver este punto devolveremos este, en caso contrario la funcion devolveria un null.
        /// </summary>
        /// <param name="calculatedPoint">Cúlculo del punto.</param>
        /// <param name="cephalometry">Cefalometria a la que se le aplicaun los cálculos.</param>
        /// <param name="recalcular">Para decidir si recalcular los puntos, aunque ya los tengamos calculados.</param>
        /// <returns>Si el calculo del punto es resoluble se retornará dicho punto, en caso contrario se retornará null.</returns>
        public static Point? CalculatePoint(NewDistinctivePoint calculatedPoint, Cephalometry cephalometry, Boolean recalcular, out List<Line> lines)
        {
            Point? returnValue = null;
            object gLineResult = null;
            lines = null;
            try
            {
                // With recalcular false, an already placed entity bound to this point
                // short-circuits everything: its stored Position is returned without running the
                // script or the operation.
                if (!recalcular)
                {
                    gLineResult = cephalometry.AddedDistinctivePoints.FirstOrDefault(e => e.BoundTaxonomyElement == calculatedPoint);
                }

                // Reached when recalculation was requested or no entity exists yet; from here
                // gLineResult holds either null or whatever the script or operation produced.
                if (gLineResult == null)
                {
                    if (calculatedPoint.Calculus != null)
                    {
                        // A non-empty Script takes precedence over the calculus operation.
                        // Calculus must still be non-null to reach this branch, and lines stays
                        // null on the script path because only SolveOperation fills it.
                        if (!string.IsNullOrEmpty(calculatedPoint.Script))
                        {
                            Dictionary<string, object> resultVariables = new Dictionary<string, object>();
                            // Gives the script the traced curve of the point's parent structure as
                            // parentPointCollection, matched by comparing each structure entity's
                            // NewStructure with ParentStructure; when no such entity exists the
                            // variable is simply absent.
                            var resolve = cephalometry.GetStructureEntities().FirstOrDefault(e => (e.BoundTaxonomyElement as StructureDraw).NewStructure == calculatedPoint.ParentStructure);
                            if (resolve != null)
                            {
                                resultVariables.Add("parentPointCollection", resolve.PointCollection);
                            }
                            // Every placed landmark is published under its abbreviation so the
                            // script can name it directly; two entities with the same abbreviation
                            // make Add throw, which the outer catch turns into a null result.
                            foreach (var point in cephalometry.AddedDistinctivePoints)
                            {
                                resultVariables.Add((point.BoundTaxonomyElement as NewDistinctivePoint).Abbreviation, point.Position);
                            }
                            // The study's two VV reference points are always supplied, as
                            // SolveOperation also does, so scripts can use them without declaring
                            // parameters.
                            resultVariables.Add("_VV1", cephalometry.ParentStudy.GetVV1());
                            resultVariables.Add("_VV2", cephalometry.ParentStudy.GetVV2());


                            // Scripts.Execute receives the same dictionary as input and by ref as
                            // output; the point is read only when the script reports success and
                            // also wrote a ResultPoint entry.
                            if (Scripts.Execute(resultVariables, calculatedPoint.Script, out resultVariables))
                            {
                                if (resultVariables.ContainsKey("ResultPoint"))
                                {
                                    // Both coordinates are rounded to four decimals with banker's
                                    // rounding, e.g. 12.345678 becomes 12.3457, the same rounding
                                    // SolveOperation applies to Point results.
                                    gLineResult = new Point(System.Math.Round(((PuntoBoo)resultVariables["ResultPoint"]).PuntoX, 4, MidpointRounding.ToEven), System.Math.Round(((PuntoBoo)resultVariables["ResultPoint"]).PuntoY, 4, MidpointRounding.ToEven));
                                }
                            }
                        }
                        else
                        {
                            gLineResult = SolveOperation(calculatedPoint.Calculus.Parameters, calculatedPoint.Calculus.Operation, cephalometry, out lines);
                        }

                        // Anything that is not a Point, including null from a failed script or
                        // operation, is logged and leaves returnValue null.
                        if (!(gLineResult is Point))
                        {
                            Log.AddEntry("El calculo del punto calculado \"" + calculatedPoint.Name + "\" no devuelve un punto", LogType.Error, VerboseMode.Engineer, true);
                        }
                        else
                        {
                            // A result of exactly (0,0) is treated as unresolved and yields null,
                            // the same as a failure.
                            if (((Point)gLineResult) != new Point(0, 0))
                            {
                                returnValue = (Point)gLineResult;
                            }
                        }
                    }
                    else
                    {
                        Log.AddEntry("El punto \"" + calculatedPoint.Name + "\" no ha sido introducido", LogType.Error, VerboseMode.Engineer, false);
                        returnValue = null;
                    }
                }
                else
                {
                    // Cached path: the entity found by the search above supplies its current
                    // Position directly.
                    returnValue = (gLineResult as DistinctivePointEntity).Position;

                }
            }
            catch
            {
                // Any exception from the lookup, the script or the operation is swallowed and
                // reported as an uncomputable point, so callers only ever see null.
                Log.AddEntry("El punto \"" + calculatedPoint.Name + "\" no es calculable", LogType.Error, VerboseMode.Engineer, true);
                returnValue = null;
            }

            return returnValue;
        }

        /// <summary>
        /// Calcula un la ginea base de un punto pasandole por parametro su definicion para ello haremos una llamada a la resolucion de operaciones.
        /// Si se puede resolver este punto devolveremos este, en caso contrario la funcion devolveria un null.
        /// </summary>
        /// <param name="calculatedPoint">Cúlculo del punto.</param>
        /// <param name="cephalometry">Cefalometria a la que se le aplicaun los cálculos.</param>
        /// <param name="recalcular">Para decidir si recalcular los puntos, aunque ya los tengamos calculados.</param>
        /// <returns>Si el calculo del punto es resoluble se retornará dicho punto, en caso contrario se retornará null.</returns>
        public static System.Windows.Point? CalculateBasePoint(Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.BasePoint calculatedPoint, Cephalometry cephalometry, Boolean recalcular, out List<Line> lines)
        {
            System.Windows.Point? returnValue = null;
            lines = null;
            // Distinctive points go through CalculatePoint with its cache and script handling. Any
            // other base point is solved directly from its Calculus, and the as-cast turns a
            // non-Point result such as a Line or a double into null. A null calculatedPoint
            // returns null with lines null.
            if (calculatedPoint is NewDistinctivePoint)
            {
                returnValue = CalculatePoint(calculatedPoint as NewDistinctivePoint, cephalometry, recalcular, out lines);
            }
            else if (calculatedPoint != null)
                returnValue = SolveCalculation(calculatedPoint.Calculus, cephalometry, out lines) as System.Windows.Point?;

            return returnValue;
        }

        /// <summary>
        /// Ejecuta la resolución de la operación pasada como parámetro.
        /// </summary>
        /// <param name="operation">Operación a resolver</param>
        /// <param name="cephalometry">Cefalometria en la que estamos situados</param>
        /// <returns>Retornamos el valor calculado del tipo resolutiva requerida.</returns>
        public static object SolveOperation(IList<Parameter> actualParameters, Operation operation, Cephalometry cephalometry, out List<Line> lines)
        {
            // Overload that discards the script variable dictionary and keeps only the result and
            // the drawing lines.
            Dictionary<string, object> _variables;
            return SolveOperation(actualParameters, operation, cephalometry, out _variables, out lines);
        }

        /// <summary>
        /// Solves the calculus and converts the raw result by ResultType: angles and proportions
        /// pass through, distances are multiplied by scaleInkCanvaTo_mm, and any other result type
        /// is logged and gives 0.
        /// </summary>
        private static double SolveMeasure(Calculus calculation, Cephalometry cephalometry, double scaleInkCanvaTo_mm)
        {
            object result;
            List<Line> lines = null;
            result = SolveOperation(calculation.Parameters, calculation.Operation, cephalometry, out lines);
            if (calculation.Operation.ResultType == ResultType.Angle)
                return (double)result;
            else if (calculation.Operation.ResultType == ResultType.Scalar)
                return (double)result * scaleInkCanvaTo_mm;
            else if (calculation.Operation.ResultType == ResultType.Proportion)
                return (double)result;
            else
            { Log.AddEntry("El calculo \"" + calculation.Name + "\" no devuelve un valor numérico", LogType.Information, VerboseMode.Engineer, false); }

            return 0;
        }


        /// <summary>
        /// Wraps SolveOperation with logging and normalization. A null calculation, a null result
        /// or a double NaN all come back as null, so callers need a single null check. lines starts
        /// as an empty list and is replaced by the operation's list whenever a calculation is
        /// solved.
        /// </summary>
        public static object SolveCalculation(Calculus calculation, Cephalometry cephalometry, out List<Line> lines)
        {
            object returnValue = null;
            lines = new List<Line>();
            if (calculation != null)
            {
                Log.AddEntry("Comienzo de la resolución del  cáculo \"" + calculation.Name + "\"", LogType.Information, VerboseMode.Maintainer, false);
                returnValue = SolveOperation(calculation.Parameters, calculation.Operation, cephalometry, out lines);
                Log.AddEntry("Cálculo \"" + calculation.Name + "\" terminado", LogType.Information, VerboseMode.Maintainer, false);
            }
            // Missing and NaN values both become null here; infinities and non-double results pass
            // through unchanged.
            if (returnValue == null || (returnValue is double && double.IsNaN((double)returnValue)))
            {
                Log.AddEntry("El cáculo ha producido un error al evaluarse.", LogType.Information, VerboseMode.Engineer, false);
                returnValue = null;
            }
            return returnValue;
        }

        /// <summary>
        /// Ejecuta la resolución de la operación pasada como parámetro.
        /// </summary>
        /// <param name="operation">Operación a resolver</param>
        /// <param name="cephalometry">Cefalometria en la que estamos situados</param>
        /// <returns>Retornamos el valor calculado del tipo resolutiva requerida.</returns>
        public static object SolveOperation(IEnumerable<Parameter> actualParameters, Operation operation, Cephalometry cephalometry, out Dictionary<string, object> variables, out List<Line> lines)
        {

            // Builds a variable dictionary from the parameters, executes the operation's script
            // over it, collects drawing lines, then reads the result variable that matches
            // operation.ResultType. Parameters are resolved recursively through
            // CalculateBasePoint, SolveCalculation and measure evaluation, so dependency chains
            // are solved on demand.
            object resultValue = null;
            variables = new Dictionary<string, object>();
            object actualResult = null;
            lines = new List<Line>();
            // Distinct parameter names containing '#' seen in this call; each is later expanded
            // into a comma-separated list inside the script text.
            List<string> gGet = new List<string>();
            // Holds the PositionRepeater of the last repeated parameter and serves as the
            // expansion count. With parameters P# at positions 1, 2 and 3 it ends at 3, the
            // variables become P1, P2 and P3, and every P# in the script becomes P1,P2,P3. The
            // last repeated parameter therefore needs the highest position, and all repeated names
            // share this one count.
            int repeatCount = 0;
            List<Line> parameterLines;

            Log.AddEntry("Comienzo de la resolución de la operación \"" + operation.Name + "\"", LogType.Information, VerboseMode.Maintainer, false);

            try
            {
                // The VV reference points are added before any parameter, so a parameter named
                // _VV1 or _VV2 would make Add throw and the whole operation return null through
                // the outer catch.
                Point _vv1 = cephalometry.ParentStudy.GetVV1();
                Point _vv2 = cephalometry.ParentStudy.GetVV2();

                variables.Add("_VV1", _vv1);
                variables.Add("_VV2", _vv2);

                //Buscamos obtenemos los valores de los parámetros. Tabalaremos con los parámetros propios.
                foreach (Parameter param in actualParameters)
                {
                    // Fixed parameters supply their stored value as is; only calculated parameters
                    // go through the resolution below and the Point-to-PuntoBoo conversion.
                    if (param is FixParameter)
                    {
                        actualResult = (param as FixParameter).Value;
                    }
                    else
                    {
                        CalculatedParameter calculatedParameter = (CalculatedParameter)param;
                        GenericLog<Log>.AddEntry("La evaluación del actual parametro \"" + param.ParameterBase.NameForScript + "\" de la operación: " + operation.Name, 101);

                        //En el caso de que el actual elemento sea una estructura la asignaremos como actualResultado, además habrá que hayar la estructura que siempre será el punto de la entidad.
                        // pues en otro caso la estructura es una estructura teórica.
                        if (calculatedParameter.GiocondaElement is NewStructure)
                        {
                            // Structure parameters are given the traced curve of the matching
                            // structure entity, so the script receives a PointCollection rather
                            // than a point.
                            var gStructureEntitys = cephalometry.GetStructureEntities().FirstOrDefault(e => (e.BoundTaxonomyElement as StructureDraw).NewStructure == calculatedParameter.GiocondaElement);
                            if (gStructureEntitys != null)
                            {
                                actualResult = gStructureEntitys.PointCollection;
                            }
                            else
                            {
                                // A missing structure stops collecting parameters altogether; the
                                // script still runs, but only with the variables added so far.
                                break;
                            }
                        }
                        else
                        {
                            if (calculatedParameter.GiocondaElement is StructureDraw)
                            {
                                // Parameters must reference the taxonomy structure itself; a
                                // StructureDraw wrapper is rejected with an exception, which the
                                // outer catch logs and turns into a null result.
                                throw new Exception("El parametro debe ser NewStrucutre");
                            }
                            //else si es un punto base calculaos el punto.
                            if (calculatedParameter.GiocondaElement is BasePoint)
                            {
                                // A base point parameter is computed without forcing
                                // recalculation, so an already placed landmark is used as is; the
                                // lines it produces are not merged into this operation's lines.
                                actualResult = CalculateBasePoint(calculatedParameter.GiocondaElement as BasePoint, cephalometry, false, out parameterLines);
                            }
                            //else si es un punto calculado calculamos el punto.
                            else if (calculatedParameter.GiocondaElement is Calculus)
                            {
                                // The double cast throws on a null calculus result, which ends the
                                // operation through the outer catch with a null result.
                                actualResult = (double)SolveCalculation(calculatedParameter.GiocondaElement as Calculus, cephalometry, out parameterLines);
                            }
                            else if (calculatedParameter.GiocondaElement is Measure)
                            {
                                Measure gMeasure = (calculatedParameter.GiocondaElement as Measure);
                                // A measure parameter is solved to its numeric value and then
                                // enriched with norm data; a non-numeric result ends the whole
                                // operation with null.
                                var doubleValue = SolveCalculation(gMeasure.Calculus, cephalometry, out parameterLines) as double?;
                                if (!doubleValue.HasValue)
                                {
                                    return null;
                                }
                                // The default norm is the first one listed, or an empty Norm when
                                // the list is empty; its missing deviation falls back to 0.
                                Norm normValidated = gMeasure.Norms.FirstOrDefault() ?? new Norm();

                                KeyValuePair<double, double> normaDeviation = new KeyValuePair<double, double>(normValidated.StandardValue, normValidated.Deviation ?? 0);

                                // When the cephalometry belongs to a study, the norm is replaced
                                // by one interpolated for the patient's age, sex and race. A null
                                // standard value or deviation from the interpolation becomes 0.
                                if (cephalometry.Parent is Study)
                                {
                                    var normaDeviacionCalculada = GetNormaDeviation(gMeasure.Norms, cephalometry.Parent as Study);
                                    Double standardValueCalculada = normaDeviacionCalculada.Key ?? 0;
                                    Double deviationCalculada = normaDeviacionCalculada.Value ?? 0;

                                    normaDeviation = new KeyValuePair<double, double>(standardValueCalculada, deviationCalculada);
                                }

                                // ClinicDeviation is the distance from the norm in deviation
                                // units, and Interpretation picks the text for above, below or
                                // within one deviation. For example, value 85, norm 82 and
                                // deviation 2 give ClinicDeviation 1.5, and since 85 > 84 the
                                // result is DesviacionPositiva. Values exactly on a bound count as
                                // within the norm.
                                CustomMeasureHelper result = new CustomMeasureHelper()
                                {
                                    Value = doubleValue.Value,
                                    StandardValue = normaDeviation.Key,
                                    Deviation = normaDeviation.Value,
                                    ClinicDeviation = (doubleValue.Value - normaDeviation.Key) / normaDeviation.Value,
                                    Interpretation = (doubleValue.Value > (normaDeviation.Key + normaDeviation.Value)) ? gMeasure.DesviacionPositiva : (doubleValue.Value < (normaDeviation.Key - normaDeviation.Value)) ? gMeasure.DesviacionNegativa : gMeasure.InterpetracionNorma
                                };
                                actualResult = result;
                            }
                            else if (calculatedParameter.GiocondaElement is NewGuideLine)
                            {
                                NewGuideLine gGuideLine = (calculatedParameter.GiocondaElement as NewGuideLine);
                                Point gPoint1;
                                Point gPoint2;
                                // The VV guide line is taken straight from the study's reference
                                // points. Every other guide line is built from its two base
                                // points; if either cannot be computed, the variables are cleared
                                // and the operation returns null.
                                if (gGuideLine != NewGuideLine.VV)
                                {
                                    Point? gResult1 = CalculateBasePoint(gGuideLine.PointA, cephalometry, false, out parameterLines);
                                    Point? gResult2 = CalculateBasePoint(gGuideLine.PointB, cephalometry, false, out parameterLines);
                                    if (!gResult1.HasValue || !gResult2.HasValue)
                                    {
                                        variables.Clear();
                                        return null;
                                    }

                                    gPoint1 = gResult1.Value;
                                    gPoint2 = gResult2.Value;

                                    // Endpoints closer than 0.1 units (squared length below 0.01)
                                    // are handed to RecalcuatePoints together with their
                                    // definitions, which may replace them through the ref
                                    // arguments before the line is built.
                                    if ((gPoint1 - gPoint2).LengthSquared < 0.01)
                                    {
                                        TaxonomyExtends.RecalcuatePoints(gGuideLine.PointA, gGuideLine.PointB, ref gPoint1, ref gPoint2, cephalometry);
                                    }
                                }
                                else
                                {
                                    gPoint1 = cephalometry.ParentStudy.GetVV1();
                                    gPoint2 = cephalometry.ParentStudy.GetVV2();
                                }

                                Line _line = new Line(gPoint1, gPoint2);
                                // Only for the exact script text SegundoPuntoParalela(P1,R1) is
                                // the guide line kept as the segment between its two points; for
                                // any other script it is first extended with
                                // Entity.CalculateInfiniteLine.
                                if (!operation.Script.Equals("SegundoPuntoParalela(P1,R1)"))
                                {
                                    _line = Entity.CalculateInfiniteLine(_line);
                                }
                                // Scripts work with Recta and PuntoBoo, so the WPF line is
                                // converted into that representation before being stored as the
                                // parameter value.
                                actualResult = new Recta(new PuntoBoo(_line.PointA.X, _line.PointA.Y), new PuntoBoo(_line.PointB.X, _line.PointB.Y));
                            }
                            //otro caso imposible pues ya hemos introducido todos los posibles.
                            else
                            {
                                GenericLog<Log>.AddEntry("La evaluación del actual parametro \"" + param.ParameterBase.NameForScript + "\" de la operación: " + operation.Name + " a generado un error. No es de un tipo parametrizable", -2);
                            }
                        }
                        // Any Point result from base points or cached landmarks is converted to
                        // PuntoBoo for the same reason; CustomMeasureHelper, double, Recta and
                        // PointCollection values are stored as they are.
                        if (actualResult is Point)
                        {
                            actualResult = new PuntoBoo() { PuntoX = ((Point)actualResult).X, PuntoY = ((Point)actualResult).Y };
                        }
                        //En el caso de que no se halla resuelto la operación en el parametro devolvera un mensaje de error en el log
                        if (actualResult == null)
                        {
                            // A null parameter value is only logged here; it is still added as a
                            // variable below, so the script sees the name bound to null.
                            Log.AddEntry("La evaluación del actual parametro \"" + param.ParameterBase.NameForScript + "\" de la operación: " + operation.Name + " a generado un error.", LogType.Information, VerboseMode.Engineer, false);
                        }
                        GenericLog<Log>.AddEntry("La evaluación del actual parametro \"" + param.ParameterBase.NameForScript + "\" de la operación: " + operation.Name + "", 102);
                    }

                    // Renombramos las variables para que coincidan con un número correlativo.
                    string gVariable = param.ParameterBase.NameForScript;
                    // Repeated parameters are stored under their name with '#' replaced by
                    // PositionRepeater, e.g. P# at position 2 becomes P2. Non-repeated names are
                    // used verbatim and must be unique within the operation, since Add rejects
                    // duplicates.
                    if (gVariable.Contains("#"))
                    {
                        if (!gGet.Contains(gVariable))
                            gGet.Add(gVariable);

                        gVariable = gVariable.Replace("#", param.PositionRepeater.ToString());
                        repeatCount = param.PositionRepeater;
                    }
                    variables.Add(gVariable, actualResult);
                }

                // The expansion edits a local copy of the script text, so operation.Script keeps
                // its '#' placeholders for the next call.
                string _Script = operation.Script;
                foreach (string item in gGet)
                {
                    List<string> gAux = new List<string>();
                    // Expands from 1 up to the last repeat position, whichever positions actually
                    // exist. With a count of 0 the placeholder is replaced by an empty string.
                    for (int i = 1; i <= repeatCount; i++)
                    {
                        gAux.Add(item.Replace("#", i.ToString()));
                    }
                    string gCambio = string.Join(",", gAux);
                    _Script = _Script.Replace(item, gCambio);
                }
                // The script reads and writes the same dictionary; its success flag is only logged
                // below, and the result is still read from whatever variables the script managed
                // to set.
                bool switchInCode = Scripts.Execute(variables, _Script, out variables);

                #region Obtener lineas de dibujo

                // Every variable whose name starts with DrawResultLine and holds a Recta becomes a
                // drawing line, e.g. DrawResultLine1 and DrawResultLine2; other value types under
                // such names are ignored.
                var gDrawResults = variables.Keys.Where(e => e.StartsWith("DrawResultLine"));
                foreach (var resultado in gDrawResults)
                {
                    if (variables[resultado] is Recta)
                    {
                        Recta _tmp = (Recta)variables[resultado];
                        lines.Add(new Line(new Point(_tmp.Punto1.PuntoX, _tmp.Punto1.PuntoY), new Point(_tmp.Punto2.PuntoX, _tmp.Punto2.PuntoY)));
                    }
                }

                #endregion

                if (!switchInCode)
                {
                    Log.AddEntry("El script de la operacion \"" + operation.Name + "\" contiene algún error", LogType.Error, VerboseMode.Engineer, false);
                }
                try
                {
                    // Each result type has its own result variable: ResultPoint, ResultLine,
                    // ResultDouble or ResultString. A missing or mistyped variable yields null,
                    // either through the explicit checks or through the exception caught below, as
                    // for ResultLine, which is read without a check.
                    switch (operation.ResultType)
                    {
                        case ResultType.Point:
                            #region Resolutivas en la operación
                            if (variables.ContainsKey("ResultPoint"))
                            {
                                PuntoBoo _tmpPunto = (PuntoBoo)variables["ResultPoint"];
                                // Same four-decimal banker's rounding as in CalculatePoint, so
                                // script-based and operation-based points agree.
                                resultValue = new Point(System.Math.Round(_tmpPunto.PuntoX, 4, MidpointRounding.ToEven), System.Math.Round(_tmpPunto.PuntoY, 4, MidpointRounding.ToEven));
                            }
                            else
                            {
                                resultValue = null;
                            }
                            break;
                        #endregion
                        case ResultType.Line:
                            Recta _recta = (Recta)variables["ResultLine"];
                            Point _p1 = new Point(System.Math.Round(_recta.Punto1.PuntoX, 4, MidpointRounding.ToEven), System.Math.Round(_recta.Punto1.PuntoY, 4, MidpointRounding.ToEven));
                            Point _p2 = new Point(System.Math.Round(_recta.Punto2.PuntoX, 4, MidpointRounding.ToEven), System.Math.Round(_recta.Punto2.PuntoY, 4, MidpointRounding.ToEven));

                            resultValue = new Line(_p1, _p2);
                            break;
                        case ResultType.Scalar:
                            #region Resolutivas en la operación
                            if (variables.ContainsKey("ResultDouble") && variables["ResultDouble"] is double)
                            {
                                // Distances are multiplied by cephalometry.Scale before being
                                // returned; e.g. a script distance of 100 with Scale 0.1 comes
                                // back as 10.
                                resultValue = (double)variables["ResultDouble"] * cephalometry.Scale;
                            }
                            else
                            {
                                resultValue = null;
                            }
                            break;
                        #endregion
                        case ResultType.Angle:
                        case ResultType.Proportion:
                            #region Resolutivas en la operación
                            if (variables.ContainsKey("ResultDouble") && variables["ResultDouble"] is double)
                            {
                                resultValue = (double)variables["ResultDouble"];
                            }
                            else
                            {
                                resultValue = null;
                            }
                            break;
                        #endregion
                        case ResultType.String:
                            #region Resolutivas en la operación
                            // String results prefer a string; ResultDouble is used only when no
                            // ResultString exists, and if neither exists resultValue stays null.
                            if (variables.ContainsKey("ResultString"))
                            {
                                resultValue = variables["ResultString"];
                            }
                            else if (variables.ContainsKey("ResultDouble"))
                            {
                                resultValue = (double)variables["ResultDouble"];
                            }
                            break;
                        #endregion
                    }
                }
                catch
                {
                    // This inner catch only covers reading the result; failures while building
                    // variables or running the script are handled by the outer catch.
                    Log.AddEntry("El script de la operacion \"" + operation.Name + "\" contiene algún error", LogType.Error, VerboseMode.Engineer, false);
                    resultValue = null;
                }
            }
            catch (Exception _ee)
            {
                // Exceptions from parameter resolution or the script engine are logged with the
                // operation name and become a null result. The early returns above skip the
                // closing log entry.
                GenericLog<Log>.AddException(_ee, "El script de la operacion \"" + operation.Name + "\" contiene algún error");
                resultValue = null;
            }
            Log.AddEntry("Operación \"" + operation.Name + "\" terminada", LogType.Information, VerboseMode.Maintainer, false);
            return resultValue;
        }

        public static KeyValuePair<double?, double?> GetNormaDeviation(List<Norm> norms, Study study)
        {
            // Takes the patient from the study's case and uses the main image date, so norms are
            // matched to the patient's age when the radiograph was taken.
            Patient gPatient = study.ParentCase.Patient;
            DateTime gMainImageDate = study.MainImageDate;
            return GetNormaDeviation(norms, gPatient, gMainImageDate);
        }

        public static KeyValuePair<double?, double?> GetNormaDeviation(List<Norm> norms, Patient patient, DateTime mainImageDate)
        {
            // Interpolates linearly between the two norms that bracket the patient's age, after
            // filtering by sex and race. Example: norms at age 9 (value 80, deviation 3) and 12
            // (value 83, deviation 2), patient aged 10.5. The value slope is 1, giving 80 + 1.5 ×
            // 1 = 81.5; the deviation slope is -1/3, giving 3 - 0.5 = 2.5. Returns (null, null)
            // when no norm matches.
            Norm norma1 = null;
            Norm norma2 = null;

            // Fallback deviation taken from the whole list, before the sex and race filter. It is
            // used when neither bracketing norm has its own deviation.
            double? gDeviation = norms.Select(e => e.Deviation).FirstOrDefault(e => e.HasValue);

            // Age is computed at the main image date, not at the current date.
            double edadReal = patient.Years(mainImageDate);

            NewSex newPatientSex = ConvertSexo(patient.Sex);
            NewRace newPatientRace = ConvertRaze(patient.Race);


            List<Norm> sameAgeNorms = new List<Norm>();
            sameAgeNorms = GetNormas(norms, newPatientSex, newPatientRace, sameAgeNorms);

            if (sameAgeNorms.Count > 0)
            {
                // A single matching norm is used for both bounds; both slopes then come out as
                // 0/0, are reset to 0, and the norm's own values are returned unchanged.
                if (sameAgeNorms.Count == 1)
                {
                    norma1 = sameAgeNorms.First();
                    norma2 = norma1;
                }
                else
                {
                    norma1 = sameAgeNorms.First();
                    norma2 = sameAgeNorms.Last();
                    // Norms are sorted by age, so norma1 ends as the last one younger than the
                    // patient and norma2 as the first one older. A norm whose age equals the
                    // patient's exactly is neither: ages 9, 12 and 15 with a patient of 12
                    // interpolate between 9 and 15. Below the youngest or above the oldest norm,
                    // both bounds are the same norm and its value is used unchanged.
                    foreach (var norma in sameAgeNorms)
                    {
                        if (norma.Age < edadReal && norma.Age != null)
                        {
                            norma1 = norma;
                        }
                        if (norma.Age > edadReal && norma.Age != null)
                        {
                            norma2 = norma;
                            break;
                        }
                    }
                }
            }
            else
            {
                return new KeyValuePair<double?, double?>(null, null);
            }


            double normStandartValue1 = norma1.StandardValue;
            double normStandartValue2 = norma2.StandardValue;

            // Each bound's deviation falls back to the other bound's, then to the list-wide
            // deviation, then to 0.
            double deviation1 = norma1.Deviation ?? norma2.Deviation ?? gDeviation ?? 0;
            double deviation2 = norma2.Deviation ?? norma1.Deviation ?? gDeviation ?? 0;

            // A norm without age is placed at MinEdadForNorms for the slope calculation.
            double edad1 = norma1.Age ?? MinEdadForNorms;
            double edad2 = norma2.Age ?? MinEdadForNorms;

            // Slope of the standard value per year. Both 0/0 from equal bounds and x/0 from two
            // distinct norms of the same age are reset to 0, leaving the lower norm's value.
            double m1 = (normStandartValue2 - normStandartValue1) / (edad2 - edad1);
            m1 = double.IsNaN(m1) || double.IsInfinity(m1) ? 0 : m1;

            double nuevaNormStandardValue = (normStandartValue1 + (edadReal - edad1) * m1);


            double m2 = (deviation2 - deviation1) / (edad2 - edad1);
            m2 = double.IsNaN(m2) || double.IsInfinity(m2) ? 0 : m2;

            // The deviation is projected along its own line from norma1's age, the same way as the
            // standard value.
            double nuevaDeviation = (deviation1 + (edadReal - edad1) * m2);

            return new KeyValuePair<double?, double?>(nuevaNormStandardValue, nuevaDeviation);
        }

        private static List<Norm> GetNormas(List<Norm> norms, NewSex sex, NewRace race, List<Norm> normsPosibles)
        {
            // Keeps norms whose sex and race are unset or equal to the patient's, so a norm with
            // neither set applies to everyone. The result is ordered by ascending age, with null
            // ages first.
            normsPosibles = norms
               .Where(e => (!e.NewSex.HasValue || e.NewSex.Value == sex) && (!e.NewRace.HasValue || e.NewRace.Value == race))
               .OrderBy(e => e.Age)
               .ToList();
            return normsPosibles;
        }

        /// <summary>
        /// Any string other than exactly _hombre, including null or a different casing, maps to
        /// Sex.Female.
        /// </summary>
        public static Sex selectorSexo(string sexo)
        {
            if (sexo == _hombre)
            {
                return Sex.Male;
            }
            else
            {
                return Sex.Female;
            }
        }

        /// <summary>
        /// Inverse mapping: every Sex value other than Male yields _mujer.
        /// </summary>
        public static string selectorSexo(Sex sexo)
        {
            if (sexo == Sex.Male)
            {
                return _hombre;
            }
            else
            {
                return _mujer;
            }
        }

        /// <summary>
        /// Every legacy Sex value other than Male becomes NewSex.Mujer.
        /// </summary>
        public static NewSex ConvertSexo(Sex sexo)
        {
            if (sexo == Sex.Male)
            {
                return NewSex.Hombre;
            }
            else
            {
                return NewSex.Mujer;
            }
        }

        /// <summary>
        /// Every NewSex value other than Hombre becomes Sex.Female.
        /// </summary>
        public static Sex ConvertNewSexo(NewSex sexo)
        {
            if (sexo == NewSex.Hombre)
            {
                return Sex.Male;
            }
            else
            {
                return Sex.Female;
            }
        }

        /// <summary>
        /// Other maps to No_Definida and Negra to Negra; every remaining legacy race falls through to
        /// Blanca.
        /// </summary>
        public static NewRace ConvertRaze(Race race)
        {
            if (race == Race.Other)
            {
                return NewRace.No_Definida;
            }
            else if (race == Race.Negra)
            {
                return NewRace.Negra;
            }
            else
                return NewRace.Blanca;
        }

        /// <summary>
        /// No_Definida maps to Other and Negra to Negra; every remaining new race falls through to
        /// Blanca.
        /// </summary>
        public static Race ConvertNewRaze(NewRace race)
        {
            if (race == NewRace.No_Definida)
            {
                return Race.Other;
            }
            else if (race == NewRace.Negra)
            {
                return Race.Negra;
            }
            else
                return Race.Blanca;
        }

        /// <summary>
        /// Builds one configuration from all studies of a legacy treatment. Each analysis name is
        /// turned into a report name, which is compared with the upper-cased names of the current
        /// reports. The configuration takes the first study's type name and a fresh GUID, so the
        /// collection must not be empty.
        /// </summary>
        public static Configuration ConvertConfigurationOldTreatment(ICollection<Models.Treatment.Study> studyCollection)
        {
            Configuration configuration = new Configuration();

            // The current reports are loaded once before the loops, so every lookup in this
            // conversion uses the same list.
            var gReports = NewGiocondaModel.GetNewGiocondaModel(false,true).GetCurrentReports();
            foreach (Models.Treatment.Study study in studyCollection)
            {
                foreach (Analysis analysis in study.StudyType.Analyses)
                {
                    // GetNameReport may itself add reports to configuration for analyses that map
                    // to several reports; the name it returns is then looked up and added here.
                    string nameReport = GetNameReport(analysis, gReports, configuration);

                    var gReport = gReports.FirstOrDefault(e => e.Name.ToUpper().Equals(nameReport));
                    if (gReport != null)
                    {
                        configuration.Reports.Add(gReport);
                    }
                }
            }

            configuration.Name = studyCollection.First().StudyType.Name;
            configuration.Guid = Guid.NewGuid();
            return configuration;
        }

        /// <summary>
        /// Produces one configuration per legacy study type and skips reports already present, so
        /// each report appears once per configuration. Each configuration gets the study type's
        /// name and its own new GUID.
        /// </summary>
        public static List<Configuration> ConvertConfigurationOldTreatment(ICollection<StudyType> studyTypes)
        {
            List<Configuration> configuration = new List<Configuration>();

            List<Report> reports = NewGiocondaModel.GetNewGiocondaModel(false, true).GetCurrentReports();

            foreach (StudyType studyType in studyTypes)
            {
                Configuration current = new Configuration();

                foreach (Analysis analysis in studyType.Analyses)
                {
                    string nameReport = GetNameReport(analysis, reports, current);

                    var gReport = reports.FirstOrDefault(e => e.Name.ToUpper().Equals(nameReport));
                    if (gReport != null && !current.Reports.Contains(gReport))
                    {
                        current.Reports.Add(gReport);
                    }
                }
                current.Name = studyType.Name;
                current.Guid = Guid.NewGuid();
                configuration.Add(current);
            }
            return configuration;
        }

        /// <summary>
        /// Maps a legacy analysis name to a report name and, for combined analyses, adds extra
        /// reports directly to the given configuration. For example, STEINER-VERDASCO adds STEINER
        /// and JARABAK here and returns MCNAMARA for the caller to add. Unlisted names are returned
        /// upper-cased, so they match a report with the same name.
        /// </summary>
        private static string GetNameReport(Analysis studyType, List<Report> reports, Configuration configuracion)
        {
            string nameReport = string.Empty;
            // Matching uses the upper-cased analysis name, so every case label has to be written
            // in upper case.
            switch (studyType.Name.ToUpper())
            {

                case ".MCNAMARA.":
                    nameReport = "MCNAMARA";
                    break;
                case ".RICKETTS.":
                case ".RICKETTS.+VERT":
                    nameReport = "RICKETTS";
                    break;
                case ".STEINER-JARABAK.":
                case "STEINER-JARABAK":
                    nameReport = "STEINER";
                    // Steiner-Jarabak adds STEINER here, unless the configuration already has it,
                    // and returns JARABAK.
                    var steinerReports = reports.FirstOrDefault(e => e.Name.ToUpper().Equals(nameReport));
                    if (steinerReports != null && !configuracion.Reports.Contains(steinerReports))
                    {
                        configuracion.Reports.Add(steinerReports);
                    }
                    nameReport = "JARABAK";
                    break;
                case ("STEINER-VERDASCO"):
                    nameReport = "STEINER";
                    var steinerVerdascoReports = reports.FirstOrDefault(e => e.Name.ToUpper().Equals(nameReport));
                    if (steinerVerdascoReports != null && !configuracion.Reports.Contains(steinerVerdascoReports))
                    {
                        configuracion.Reports.Add(steinerVerdascoReports);
                    }

                    nameReport = "JARABAK";
                    var jarabakReports = reports.FirstOrDefault(e => e.Name.ToUpper().Equals(nameReport));
                    if (jarabakReports != null && !configuracion.Reports.Contains(jarabakReports))
                    {
                        configuracion.Reports.Add(jarabakReports);
                    }

                    nameReport = "MCNAMARA";
                    break;
                case ("CEFALOMETRÍA DE TEJIDOS BLANDOS"):
                case ("ARNETT ARMONIA FACIAL"):
                case ("ARNETT PROYECCIONES A LA PERPENDICULAR"):
                case ("ARNETT"):
                    // Four soft-tissue analyses all map to the same report.
                    nameReport = "TEJ.BLANDOS";
                    break;
                default:
                    nameReport = studyType.Name.ToUpper();
                    break;
            }
            return nameReport;
        }

        #endregion

        #region Firmar

        /// <summary>
        /// Native routine from VerificarJPG.dll; both strings are passed by reference and its byte
        /// result is interpreted by the wrapper below.
        /// </summary>
        [DllImport("VerificarJPG.dll", CharSet = CharSet.Auto, SetLastError = true, ExactSpelling = true)]
        private static extern byte VerificarFirmaJPG(ref string clavePublica, ref string JpgPath);

        /// <summary>
        /// Returns true only when the native check returns exactly 1; any other value counts as not
        /// verified. A missing DLL surfaces to the caller as a DllNotFoundException.
        /// </summary>
        public static bool VerificarFirmaImagenJpg(string path)
        {
            String clavePublica = "3027022100CF7F94826317CF556E9FBF5C3974E35A73E9BF2F8F1D84B0FD1772C7B3A0829102022725";
            return VerificarFirmaJPG(ref clavePublica, ref path) == 1;
        }
        #endregion

        #region Metodos de conversiones
        /// <summary>
        /// Converts a legacy treatment into a new Case. Only the first study is converted, with its
        /// images, VV reference points and traced entities; a treatment without studies becomes an
        /// empty case. When no configuration is given and studies exist, one is derived from the
        /// studies, and explorationPatientClinic is updated in place with its GUID.
        /// </summary>
        public static Case ConvertOlsTreatment_NewCase(Models.Treatment.Treatment treatment, Configuration configuration, ExplorationPatientClinic explorationPatientClinic, Dictionary<Guid, Byte[]> images)
        {


            //Caso Especial pues quieren modificar todos los anteriores casos via configuracion.
            if (configuration == null && treatment.StudyCollection.Count > 0)
            {
                configuration = CaseCommonFunctions.ConvertConfigurationOldTreatment(treatment.StudyCollection);
            }

            explorationPatientClinic.IdConfiguration = configuration?.Guid;

            Case caso;
            if (treatment.StudyCollection.Count > 0)
            {

                // The case is dated with the first study's date and takes the treatment's title
                // and patient; the active study then receives the legacy study's id, exploration
                // data and notes.
                caso = new Case(configuration, treatment.StudyCollection.First().Date, treatment.TreatmentData.Title, treatment.TreatmentData.Patient);

                caso.ActiveStudy.Id = treatment.StudyCollection.First().Id;
                caso.ActiveStudy.Exploration.ExplorationType = treatment.StudyCollection.FirstOrDefault().Exploration.ExplorationType;
                caso.ActiveStudy.Exploration.IdExplorationClinic = treatment.StudyCollection.FirstOrDefault().Exploration.IdExplorationClinic;
                caso.ActiveStudy.Notes = treatment.StudyCollection.FirstOrDefault().Notes;
                caso.ActiveStudy.IdPatient_ExplorationClinic = treatment.StudyCollection.FirstOrDefault().IdPatient_ExplorationClinic;

                // Each legacy image is recreated; when images holds bytes under the same Id, those
                // bytes are loaded into it, and images without bytes are still added.
                foreach (Models.Treatment.CalibratedImage item in treatment.StudyCollection.FirstOrDefault().Images)
                {
                    CalibratedImage calibratedImage = CreateCalibratedImagen(item);
                    Byte[] originalBytes = null;
                    if (images != null)
                    {
                        if (images.Keys.Contains(calibratedImage.Id))
                        {
                            originalBytes = images[calibratedImage.Id];
                            calibratedImage.SetOriginalBytesIntoStream(originalBytes);
                        }
                    }

                    caso.ActiveStudy.Images.Add(calibratedImage);
                    // The image is registered both in the active study's image list and in the
                    // case.
                    caso.AddImage(calibratedImage);



                    // VV points are read from the image settings only when both coordinates are
                    // present; if several images carry them, the last image processed wins.
                    if (calibratedImage.ImageSettings.Keys.Contains("VV1X") && calibratedImage.ImageSettings.Keys.Contains("VV1Y"))
                    {
                        caso.ActiveStudy.SetVV1(new Point(calibratedImage.ImageSettings["VV1X"], calibratedImage.ImageSettings["VV1Y"]));
                    }
                    if (calibratedImage.ImageSettings.Keys.Contains("VV2X") && calibratedImage.ImageSettings.Keys.Contains("VV2Y"))
                    {
                        caso.ActiveStudy.SetVV2(new Point(calibratedImage.ImageSettings["VV2X"], calibratedImage.ImageSettings["VV2Y"]));
                    }
                }

                // Creamos la cefalometría
                Models.Treatment.Study oldStudy = treatment.StudyCollection.FirstOrDefault();

                // Dependant recalculation is switched off while landmarks and structures are
                // inserted in bulk, and switched back on once insertion is done.
                Entity.CalculateDependants = false;
                try
                {
                if (caso.ActiveStudy != null && caso.ActiveStudy.MainImage != null)
                {
                    // Lateral radiographs are converted entity by entity through the mapping
                    // tables; any other main image type goes to FillCasoFrontal, which uses its
                    // own abbreviation switch.
                    if (caso.ActiveStudy.MainImage.ImageType == NewImageType.RxLateral)
                    {
                        // Old landmarks are mapped by abbreviation and unknown abbreviations are
                        // skipped. Some abbreviations share a GUID (C' and NTP, ME and ME'), so
                        // only the first of such a pair to be encountered is added.
                        foreach (Models.Treatment.DistinctivePointEntity oldPoint in oldStudy.LayersStudy.DistinctivePointLayer.Entities)
                        {
                            Point posicion = oldPoint.Position;
                            NewDistinctivePoint newPunto = GetNewPointByOldId(oldPoint.Abbreviation);
                            Console.WriteLine(oldPoint.Name + " --> " + oldPoint.Abbreviation);
                            if (newPunto != null && !caso.ActiveStudy.Cephalometry.AddedDistinctivePoints.Any(e => e.BoundTaxonomyElement.Guid == newPunto.Guid))
                            {
                                CreateDistinctiveEntity(caso, newPunto, posicion);
                            }
                        }

                        // Tracks structures already created, so each new structure is created only
                        // once across all analysis layers, whether it came from a StructureEntity
                        // or a ContourEntity. Within a layer, structure entities are processed
                        // before contours, so a structure wins over a contour of the same name.
                        List<NewStructure> usedStructures = new List<NewStructure>();
                        foreach (Models.Treatment.AnalysisLayer item in oldStudy.LayersStudy.AnalysisLayersCollection)
                        {
                            foreach (Models.Treatment.StructureEntity item2 in item.Entities.OfType<Models.Treatment.StructureEntity>())
                            {
                                var controlPoints = item2.ControlPoints;
                                NewStructure newStructure = GetStructureByOldName(item2.Name);
                                if (newStructure != null && !usedStructures.Contains(newStructure))
                                {
                                    usedStructures.Add(newStructure);
                                    CreateStructureEntity(caso, newStructure, controlPoints);
                                }
                            }
                            foreach (Models.Treatment.ContourEntity item2 in item.Entities.OfType<Models.Treatment.ContourEntity>())
                            {
                                var pointCollection = item2.PointCollection;
                                NewStructure newStructure = GetStructureByOldName(item2.Name);
                                if (newStructure != null && !usedStructures.Contains(newStructure))
                                {
                                    usedStructures.Add(newStructure);
                                    CreateContourEntity(caso, newStructure, pointCollection);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Frontal conversion receives the old entities as name-keyed dictionaries
                        // of landmark positions, structure control points and contour curves;
                        // names must be unique per dictionary or ToDictionary throws.
                        FillCasoFrontal(oldStudy.LayersStudy.DistinctivePointLayer.Entities.OfType<Models.Treatment.DistinctivePointEntity>().ToDictionary(e => e.Abbreviation, e => e.Position),
                            oldStudy.LayersStudy.AnalysisLayersCollection.SelectMany(e => e.Entities).OfType<Models.Treatment.StructureEntity>().Distinct().ToDictionary(e => e.Name, e => e.ControlPoints),
                            oldStudy.LayersStudy.AnalysisLayersCollection.SelectMany(e => e.Entities).OfType<Models.Treatment.ContourEntity>().Distinct().ToDictionary(e => e.Name, e => e.PointCollection)
                            , caso);
                    }
                }

                }
                finally
                {
                    Entity.CalculateDependants = true;
                }
            }
            else
            {
                //Creaos un caso vacío
                caso = new Case(configuration, DateTime.Now, treatment.TreatmentData.Title, treatment.TreatmentData.Patient);
            }


            if (treatment.StudyCollection.Count > 0)
            {
                // The study state is copied only when a legacy study exists; an empty case keeps
                // its default state.
                caso.ActiveStudy.Cephalometry.StudyState = (StudyState)treatment.StudyCollection.FirstOrDefault().StudyState;
            }
            caso.IsLocked = treatment.IsLocked;


            // The case id comes from explorationPatientClinic, not from the treatment, and
            // FileName is set to a fixed text marking the case as converted.
            caso.Id = explorationPatientClinic.IdTreatment;
            caso.FileName = "Caso antiguo convertido a nuevo";

            // Consultant data is copied field by field into the active study's existing consultant
            // object.
            caso.ActiveStudy.Consultant.Id = treatment.TreatmentData.Consultant.Id;
            caso.ActiveStudy.Consultant.IPConsultant = treatment.TreatmentData.Consultant.IPConsultant;
            caso.ActiveStudy.Consultant.NameConsultant = treatment.TreatmentData.Consultant.NameConsultant;

            return caso;
        }

        /// <summary>
        /// Recreates a frontal tracing. Selected landmarks are mapped by abbreviation, and two
        /// incisal papilla points are derived as midpoints. Structures get extra control points
        /// taken from landmark positions, and the mandible contour is assembled from three ramus
        /// contours. MISI, MISD, MIII and MIID, plus the landmarks each present structure needs
        /// below, must exist in points, or the indexer throws.
        /// </summary>
        private static void FillCasoFrontal(Dictionary<string, Point> points,
            Dictionary<string, Dictionary<string, Point>> structures,
            Dictionary<string, PointCollection> contours,
            Case caso)
        {
            // Only the abbreviations listed in the switch are converted; each is resolved either
            // by GUID or by name within a fixed projection, and every other key is skipped by
            // continue.
            foreach (KeyValuePair<string, Point> item in points)
            {
                NewDistinctivePoint newPunto = null;
                switch (item.Key)
                {
                    case "CG":
                        newPunto = GetPoint("f2586c1b-2e90-4339-905a-b2f89248437a");
                        break;
                    case "ZR":
                        newPunto = GetPoint("a89907eb-e612-4954-b651-996127d42b99");
                        break;
                    case "ZL":
                        newPunto = GetPoint("99b6be13-e7ef-4f12-b831-ed68e542e949");
                        break;
                    case "AZ":
                        newPunto = GetPoint("0983e363-ac45-479e-beaa-91d3db2c68f8");
                        break;
                    case "ZA":
                        newPunto = GetPoint("3df7ecf9-8799-4d11-a185-d7f7fb1fd66d");
                        break;
                    case "ND":
                        newPunto = GetPoint("c13358a1-5979-4395-9434-297b4d639428");
                        break;
                    case "NI":
                        newPunto = GetPoint("630027bf-71fa-421b-89ec-4f0bfb405846");
                        break;
                    case "ANS":
                        newPunto = GetPointByName("ESPINA NASAL ANTERIOR");
                        break;
                    case "JR":
                        newPunto = GetPoint("52dc9518-291c-4954-bd6b-033a8db306eb");
                        break;
                    case "JL":
                        newPunto = GetPoint("ecaa902a-93bc-4815-898e-15ac3032443e");
                        break;
                    case "AGD":
                        newPunto = GetPoint("cf9a55d3-3b5b-4ed5-a3e8-cc9fce488271");
                        break;
                    case "AGI":
                        newPunto = GetPoint("08a8f9a1-fb5b-4040-a654-909ae3057d1a");
                        break;
                    case "ICI":
                        newPunto = GetPoint("fd00806e-1aa8-479d-9e51-bb31f29bf781");
                        break;
                    case "ICD":
                        newPunto = GetPoint("9b658121-c310-43d5-9d3f-6befa4bd4a22");
                        break;
                    case "V6SD":
                        newPunto = GetPointByName("VESTIBULAR MOLAR SUP. DCHO.");
                        break;
                    case "V6SI":
                        newPunto = GetPointByName("VESTIBULAR MOLAR SUP. IZQ.");
                        break;
                    case "V6ID":
                        newPunto = GetPointByName("VESTIBULAR MOLAR INF. DCHO.");
                        break;
                    case "V6II":
                        newPunto = GetPointByName("VESTIBULAR MOLAR INF. IZQ.");
                        break;
                    case "O6I":
                        newPunto = GetPointByName("OMI");
                        break;
                    case "O6D":
                        newPunto = GetPointByName("OCLUSAL MOLAR DERECHO");
                        break;
                    case "ME":
                        newPunto = GetPointByName("MENTON");
                        break;
                    default:
                        continue;
                }
                CreateDistinctiveEntity(caso, newPunto, item.Value);
            }
            NewDistinctivePoint _newPoint = GetPointByName("PAPILA INTERINCISAL SUP.");
            // Midpoint of the two upper incisal points, e.g. MISI (10,20) and MISD (14,24) give
            // (12,22); the lower papilla below uses MIII and MIID the same way.
            Point _point = new Point((points["MISI"].X + points["MISD"].X) / 2, (points["MISI"].Y + points["MISD"].Y) / 2);
            CreateDistinctiveEntity(caso, _newPoint, _point);

            _newPoint = GetPointByName("PAPILA INTERINCISAL INF.");
            _point = new Point((points["MIII"].X + points["MIID"].X) / 2, (points["MIII"].Y + points["MIID"].Y) / 2);
            CreateDistinctiveEntity(caso, _newPoint, _point);
            foreach (KeyValuePair<string, Dictionary<string, Point>> item in structures)
            {
                NewStructure newStructure = GetStructureByOldName(item.Key);
                if (newStructure == null)
                {
                    continue;
                }
                Dictionary<string, Point> controlPoints = item.Value;
                // Switches on the new structure's GUID to add landmark positions as named control
                // points: the nasal structures take NINF plus one side point, the molars their A6
                // and O6 points, and the incisors four points each. Add throws if one of these
                // keys already exists in the dictionary.
                switch (newStructure.Guid.ToString())
                {
                    case ("ed23cc62-9a1c-4358-8c3c-3d318b25c3a8"):
                        controlPoints.Add("CONTROL_1", points["NINF"]);
                        controlPoints.Add("CONTROL_2", points["NSD"]);
                        break;
                    case ("bca2b015-416a-416a-8901-cb409be3de41"):
                        controlPoints.Add("CONTROL_1", points["NINF"]);
                        controlPoints.Add("CONTROL_2", points["NSI"]);
                        break;
                    case ("176941e9-5f13-445d-97d9-77ed1f1d65ab"):
                        controlPoints.Add("CONTROL_AMD", points["A6SD"]);
                        controlPoints.Add("CONTROL_OMD", points["O6SD"]);
                        // For this structure CONTROL_5 is renamed to CONTROL_3 by removing it and
                        // adding the same point under the new key; CONTROL_5 must be present.
                        Point _tmp = controlPoints["CONTROL_5"];
                        controlPoints.Remove("CONTROL_5");
                        controlPoints.Add("CONTROL_3", _tmp);
                        break;
                    case ("08eb8b22-8654-4935-9506-f94a1e272fca"):
                        controlPoints.Add("CONTROL_AMI", points["A6SI"]);
                        controlPoints.Add("CONTROL_OMI", points["O6SI"]);
                        break;
                    case ("05691fd0-accd-4aeb-aa10-91a3777c80a9"):
                        controlPoints.Add("CONTROL_AMD", points["A6ID"]);
                        controlPoints.Add("CONTROL_OMD", points["O6ID"]);
                        break;
                    case ("a24820e2-80dd-47f8-b7f2-064fb40b1118"):
                        controlPoints.Add("CONTROL_AMI", points["A6II"]);
                        controlPoints.Add("CONTROL_OMI", points["O6II"]);
                        break;
                    case ("38b4c245-c231-4830-a24b-ae7700f9005e"):
                        controlPoints.Add("CONTROL_AII", points["AIID"]);
                        controlPoints.Add("CONTROL_DII", points["DIID"]);
                        controlPoints.Add("CONTROL_MII", points["MIID"]);
                        controlPoints.Add("CONTROL_III", points["IIID"]);
                        break;
                    case ("9b3ce751-a831-4bed-aec3-b4dec3740317"):
                        controlPoints.Add("CONTROL_AII", points["AIII"]);
                        controlPoints.Add("CONTROL_DII", points["DIII"]);
                        controlPoints.Add("CONTROL_MII", points["MIII"]);
                        controlPoints.Add("CONTROL_III", points["IIII"]);
                        break;
                    case ("7ebf5e71-f286-49f6-8fdf-daa21bff05f8"):
                        controlPoints.Add("CONTROL_ASI", points["AISD"]);
                        controlPoints.Add("CONTROL_DSI", points["DISD"]);
                        controlPoints.Add("CONTROL_MSI", points["MISD"]);
                        controlPoints.Add("CONTROL_ISI", points["ISD"]);
                        break;
                    case ("553ee417-bad6-41a8-9650-3c8ebaf1e5c0"):
                        controlPoints.Add("CONTROL_ASI", points["AISI"]);
                        controlPoints.Add("CONTROL_DSI", points["DISI"]);
                        controlPoints.Add("CONTROL_MSI", points["MISI"]);
                        controlPoints.Add("CONTROL_ISI", points["ISI"]);
                        break;
                }
                CreateStructureEntity(caso, newStructure, controlPoints);
            }
            foreach (KeyValuePair<string, PointCollection> item in contours)
            {
                // Contours are recreated one to one whenever their old name maps to a new
                // structure; unmapped names are skipped.
                NewStructure newStructure = GetStructureByOldName(item.Key);
                PointCollection pointCollection = item.Value;
                if (newStructure == null)
                {
                    continue;
                }
                CreateContourEntity(caso, newStructure, pointCollection);
            }
            // Calcular contorno de la mandibula.

            List<Point> rightRamus = contours["Rama Derecha (Comenzando por el antegonial)"].GetPoints;
            // All three ramus contours must be present in contours under these exact names, or the
            // indexer throws.
            List<Point> leftRamus = contours["Rama Izquierda (Comenzando por el antegonial)"].GetPoints;
            List<Point> horizontalRamus = contours["Rama Horizontal"].GetPoints;
            // The mandible outline is the right ramus reversed, then the horizontal ramus in
            // increasing X without its first point, then the left ramus without its first point.
            // For example, right R1,R2,R3, horizontal H1,H2,H3 with H1 left of H3, and left L1,L2
            // give R3,R2,R1,H2,H3,L2.
            rightRamus.Reverse();
            if (horizontalRamus.First().X > horizontalRamus.Last().X)
            {
                horizontalRamus.Reverse();
            }
            horizontalRamus.RemoveAt(0);
            rightRamus.AddRange(horizontalRamus);
            leftRamus.RemoveAt(0);

            rightRamus.AddRange(leftRamus);
            // The combined outline is stored under the structure named MANDÍBULA, found by
            // case-insensitive name.
            CreateContourEntity(caso, GetStructureByName("MANDÍBULA"), new PointCollection(rightRamus));
        }

        private static void CreateDistinctiveEntity(Case caso, NewDistinctivePoint newPunto, Point position)
        {
            // Creates a landmark entity tied to the active study's cephalometry, places it at the
            // given position and registers it there.
            DistinctivePointEntity distinctivePointEntity = new DistinctivePointEntity(newPunto, caso.ActiveStudy.Cephalometry);
            distinctivePointEntity.Position = position;
            caso.ActiveStudy.Cephalometry.AddDistinctivePointEntity(distinctivePointEntity, false);
        }

        private static void CreateContourEntity(Case caso, NewStructure newStructure, PointCollection pointCollection)
        {
            // Contours and structures differ only in what they carry: a contour stores a full
            // point collection, a structure its named control points. Both wrap the taxonomy
            // structure in a new StructureDraw.
            StructureDraw _structureDraw = new StructureDraw(newStructure);
            StructureEntity structureEntity = new StructureEntity(_structureDraw, caso.ActiveStudy.Cephalometry);
            structureEntity.PointCollection = pointCollection;
            caso.ActiveStudy.Cephalometry.AddStructureEntitiy(structureEntity);
        }

        private static void CreateStructureEntity(Case caso, NewStructure newStructure, Dictionary<string, Point> controlPoints)
        {
            StructureDraw _structureDraw = new StructureDraw(newStructure);
            StructureEntity structureEntity = new StructureEntity(_structureDraw, caso.ActiveStudy.Cephalometry);
            structureEntity.ControlPoints = controlPoints;
            caso.ActiveStudy.Cephalometry.AddStructureEntitiy(structureEntity);
        }

        private static Configuration CrearConfiguracion(StudyType studyType)
        {
            //Recibimos el tipo de estudio que estaban utilizando anteriormente para insertarlo en la nube para cefalometrías.
            return new Configuration();
        }

        private static CalibratedImage CreateCalibratedImagen(Models.Treatment.CalibratedImage oldImage)
        {
            NewImageType gNewImageType = null;
            // The image type is decided by name: any legacy type whose upper-cased name contains
            // FRONTAL becomes RxFrontal, and everything else RxLateral. The source Uri's original
            // string is kept as AssociatedId.
            if (!oldImage.ImageType.Name.ToUpper().Contains("FRONTAL"))
            {
                gNewImageType = NewImageType.RxLateral;
            }
            else
            {
                gNewImageType = NewImageType.RxFrontal;
            }
            CalibratedImage calibratedImage = new CalibratedImage(gNewImageType)
            {
                CorrectionX = oldImage.CorrectionX,
                CorrectionY = oldImage.CorrectionY,
                Date = oldImage.Date,
                Dpi = oldImage.Dpi,
                Id = oldImage.Id,
                Notes = oldImage.Notes,
                AssociatedId = oldImage.Uri.OriginalString
            };

            // The image starts without original bytes; the caller loads them afterwards when they
            // are available.
            calibratedImage.SetOriginalBytesIntoStream(null);

            // Legacy settings, including the VV coordinates read later by the case conversion, are
            // copied into the new image's settings. Contains compares the full key and value pair,
            // so an equal pair is simply reassigned.
            foreach (KeyValuePair<string, Double> item in oldImage.ImageSettings)
            {
                if (!calibratedImage.ImageSettings.Contains(item))
                {
                    calibratedImage.ImageSettings.Add(item.Key, item.Value);
                }
                else
                {
                    calibratedImage.ImageSettings[item.Key] = item.Value;
                }
            }
            return calibratedImage;
        }


        /// <summary>
        /// Maps legacy landmark abbreviations, compared case-sensitively, to GUIDs of distinctive
        /// points in the current model. Several abbreviations share one GUID, e.g. C' and NTP, or
        /// ME and ME'.
        /// </summary>
        private static Dictionary<string, string> DiccionarioRelacionPuntos = new Dictionary<string, string>()
          {
              {"16",  "09766b97-5e54-4612-a689-51c3f6e2d28b"},
              {"46", "11c76ab9-09a3-47bb-847c-c11d977c4442"},
              {"AG", "995310a7-a242-4709-aaeb-360a23176271"},
              {"AGD", "cf9a55d3-3b5b-4ed5-a3e8-cc9fce488271"},
              {"AGI", "08a8f9a1-fb5b-4040-a654-909ae3057d1a"},
              {"DenM", "0cd24dde-9291-4674-9e6a-a5001548ed56"},
              {"A4R", "7f9feb75-2cdb-4dfe-9c08-a67bdac35aad"},
              {"A6ID", "624288d9-b3ac-4d73-831e-b7358e2815de"},
              {"A6II", "77a8688f-8256-41fd-9cf8-1b00013719ec"},
              {"A6SD", "58b9801d-6caf-400d-ae70-feb1720053ee"},
              {"A6SI", "d65ea806-8e69-4a3a-9b58-b757ddb2ab86"},
              {"B1R", "63eb8721-4610-463e-b75e-e69b53665df0"},
              {"A1R", "8a9db6bb-cca9-41c7-8e54-69b48a83bfbd"},
              {"AIID", "9cc85c5c-63bb-41c9-b492-c26b6abe0c24"},
              {"AIII", "757cbdc4-fc03-4c09-9bfd-794c10fa6585"},
              {"AISD", "54adfea2-9a15-4377-abd7-b4eb5fc26ce7"},
              {"AISI", "28852753-b81c-4e76-a5ea-05b050d8528f"},
              {"AZ", "0983e363-ac45-479e-beaa-91d3db2c68f8"},
              {"ZA", "3df7ecf9-8799-4d11-a185-d7f7fb1fd66d"},
              {"AR", "b4528e77-2ba8-4123-a6d6-3da604aafa96"},
              {"AB'", "38610191-a5fb-473d-be8d-a5c8752886fd"},
              {"BA", "1c23e108-d1d4-4448-bd51-562870190277"},
              {"BPL", "e1dc5f14-9a7d-4a25-9e19-3416bfc230f5"},
              {"LLP", "12350b05-4fa7-4e1e-9fc6-433648299029"},
              {"ULP", "37e37876-db7e-4281-bad5-5c40794f1dd2"},
              {"DCCB", "5a55c4a3-a2ec-4cfa-a144-198b4ae390cc"},
              {"XI", "39738df7-2189-4283-be3b-56dfcccb3845"},
              {"D", "0d041856-5aaf-439a-b9bc-5ec82477fa6f"},
              {"CEP", "880e671a-2e1d-44d5-bbf0-7519f8f58aa0"},
              {"DC", "2bf6ed59-c499-404f-bca7-7095572194b6"},
              {"CF", "edc282b8-0673-4cac-8af5-c6be40a5252e"},
              {"PNS","5531c3ad-5cfc-4886-9233-0458fc6b5c44"},
              {"C1S", "6bee101f-0e82-4e32-ae71-40fadcf74604"},
              {"C2BA", "c9af5e55-9169-4654-9f3c-09b75ac2b67f"},
              {"CL", "d7e281a8-608f-4a6d-9966-97fa015b7d8b"},
              {"ES", "e49bdba6-3f29-4810-a1f6-b416d4baea0b"},
              {"C1", "2dc040a0-55da-455a-91fc-fee9f61ef9fb"},
              {"CO", "a2bb3f0c-1105-44f5-828f-502d1460cdf8"},
              {"CG", "f2586c1b-2e90-4339-905a-b2f89248437a"},
              {"C'", "45b2f1cb-2224-49bf-bdf3-ec9d5f8942bc"},
              {"NTP", "45b2f1cb-2224-49bf-bdf3-ec9d5f8942bc"},
              {"DIID", "e365ef65-6d10-426d-80a5-8a6833cdf2d7"},
              {"DIII", "1f9c4dc4-a137-4ddf-87bf-1775dee96a11"},
              {"DISD", "98076438-0409-4400-b212-5cf88f309c8c"},
              {"DISI", "e0f6359f-885b-49a7-ba88-9e66986d209b"},
              {"ANS","0dc0843c-6dc5-4106-8295-79d077793414"},
              {"EN", "e42d8fa9-870c-4b3e-b756-1ab060be2299"},
              {"G", "06bdb76f-22de-43eb-add6-16723ffdc4a8"},
              {"GN", "1bd3275e-efa2-413d-8459-89b4b15b4148"},
              {"GO", "ea451e5e-359a-4aef-9987-b4685febaea7"},
              {"H", "adf562b0-91a2-4506-a295-07476b15c453"},
              {"H2", "0188b284-4573-4dd5-8a26-3c21dc839f6b"},
              {"Hi", "b58772c2-813d-4ca7-9aeb-fb541a30d038"},
              {"ICD", "9b658121-c310-43d5-9d3f-6befa4bd4a22"},
              {"ICI", "fd00806e-1aa8-479d-9e51-bb31f29bf781"},
              {"B3", "162204a5-a1de-4fc2-84bd-9bf2173fe000"},
              {"A3", "1c04c3e9-e106-40a4-bb24-ad854b45674c"},
              {"B1", "0ea578fa-99dc-45d5-9cc7-b294024283aa"},
              {"A1", "52c4ed1d-2772-4a3e-82f3-6f82ebc99586"},
              {"IIID", "c9b08fec-8b7d-40e1-879a-c0957f191d71"},
              {"IIII", "81ec6f5d-db66-405d-aec1-6f9cf41b612b"},
              {"ISI", "56e4bab2-3ee2-44ca-8f2f-228f3d2a8382"},
              {"ISD", "a5558ae9-c8ec-4928-9737-2f7d6dc1d6d0"},
              {"R3", "bb3623cc-5ab6-4adc-8452-149f1103d88b"},
              {"B1L", "0d16b2ee-df3e-4894-a5e3-5f8a895ed46d"},
              {"A1L", "9cb37e17-e0b8-41b5-a766-1496b1e8efd7"},
              {"CB'", "bc7e59d3-b81c-40d7-b06e-96d0d758512d"},
              {"M", "cb4ac47d-f0d1-4532-a716-a03b7e435c7e"},
              {"ME", "34900ef4-453f-471a-abe2-26936b998997"},
              {"ME'", "34900ef4-453f-471a-abe2-26936b998997"},
              {"MIID", "e7427eb9-3b6a-4dcd-afec-e49128e48763"},
              {"MIII", "d43893f2-ab8c-4683-ac71-6cc7b9c940f7"},
              {"MISD", "f23c2c01-4a7e-4cfd-abd4-b84b4af04529"},
              {"MISI", "80f7a11a-8c02-4e34-8dec-fb55069c3660"},
              {"B6", "be38042a-9c04-43f1-8f45-f86c41772aa8"},
              {"A6", "c16d0836-76f3-459f-a72a-3101f9f47205"},
              {"ND", "c13358a1-5979-4395-9434-297b4d639428"},
              {"NINF", "26c8b89c-6194-44fa-b244-d8d2349b72ca"},
              {"NI", "630027bf-71fa-421b-89ec-4f0bfb405846"},
              {"NSD", "47e62d3f-bef1-467e-a668-d74db69e6f72"},
              {"NSI", "c423e31b-ffe7-4e7b-905f-f4b49f3e43b2"},
              {"N", "7004f593-ac8a-4769-af39-a9a810e08a92"},
              {"N'", "d4258273-408d-4dd2-97df-eb5c468d912e"},
              {"NSES", "84af8886-9222-476d-8a69-4cc7d76fc1b8"},
              {"O6II", "2049cca2-7cf9-4dfc-8d50-102a02359025"},
              {"O6I", "a87d4bca-d786-4ee5-b4a6-1a9a3a75b5ba"},
              {"O6SI", "15b11855-08b1-4286-ae24-cd09ac56a6a6"},
              {"OCC", "61e20fc1-21d4-40dd-be45-2ef50a27476c"},
              {"OCI", "5aa67046-e37e-4a77-ab75-7a7fa9bc3fba"},
              {"OCM", "965bf0ae-33f9-49e8-908c-76e7dc163216"},
              {"O6D", "2c421255-2e15-4f66-8740-87a52c69e1ba"},
              {"O6ID", "eb4af0be-845f-43b6-90ff-4c6d07b9cd26"},
              {"O6SD", "7e4299d7-5eeb-4106-974b-7e4964c3fd55"},
              {"OR", "93747395-e842-45ed-a2d8-d540c2db0ebc"},
              {"PG", "82a8a24a-dd0c-4b8f-aaf1-c9919fd76827"},
              {"PG'", "54a02f5e-ed4d-4ca2-8a0c-bc9b35da2524"},
              {"PR", "1db33cfc-df8b-4760-ad68-6ea876c5dea2"},
              {"PostF", "b42ad414-b694-416b-a674-620353fbbdab"},
              {"PS", "84413e48-48e5-4af2-8d45-99f4adaa0008"},
              {"JR", "52dc9518-291c-4954-bd6b-033a8db306eb"},
              {"JL", "ecaa902a-93bc-4815-898e-15ac3032443e"},
              {"PT", "3aad25ae-b8ad-4327-9a1d-cfe03559e422"},
              {"PTI", "313e7452-21fe-445b-ae05-863848ab3bc0"},
              {"PstF", "da50527f-7736-432f-ab46-b99e4f95723c"},
              {"PU", "df84003c-9aa3-409a-a943-681c95576a23"},
              {"AP", "c67c271c-891e-4d19-bb50-21643d138ea6"},
              {"B", "9ed7c70d-681f-41ce-9f1d-09a5cc3de2d9"},
              {"RA1", "aace8ec5-4d92-4f39-bd85-bb4e0e2d5d55"},
              {"OR'", "a38b0975-dda3-4efb-864b-ff89ae399068"},
              {"S", "85f48e56-aca6-45bb-917e-cd4282d28449"},
              {"SI", "64e1cb32-3f18-42d1-9e1e-a2ee291f3b7e"},
              {"STMS", "d0f5b8bb-93d5-475e-be7f-5e8610cde7cd"},
              {"SN", "5545de42-8ae3-4535-9c63-d1bd411fd558"},
              {"SP'", "02d81df6-3a34-45e4-ad5b-acf6f0312dd5"},
              {"SupF", "bdd06b42-6004-41d8-9c2c-13c0fb613d3b"},
              {"PM", "b6ceb1e3-9708-4000-bccc-c71a549f52b2"},
              {"SM", "2c837254-13fb-40a1-a5da-42faa7770a4c"},
              {"Ss", "83f20595-2300-4804-9d95-a633624664b5"},
              {"ZR", "a89907eb-e612-4954-b651-996127d42b99"},
              {"ZL", "99b6be13-e7ef-4f12-b831-ed68e542e949"},
              {"PC", "601b3337-595e-4b9e-b85f-648da4c03bac"},
              {"LL", "39fbfdb1-2333-464a-bac8-7a0eb5033f75"},
              {"UL", "c1d86745-13c0-4f94-8b52-2949d2a2be42"},
              {"V6ID", "7a3b25ef-f504-4230-852f-802bc04bc154"},
              {"V6II", "9222ddce-3a5a-4123-a9e3-806610f44c7c"},
              {"V6SD", "983768f5-34cc-4583-b1df-511702d15c3e"},
              {"V6SI", "c6cba763-0baf-463d-b371-3270c5df5377"},
          };

        /// <summary>
        /// Maps legacy structure and contour names to GUIDs of structures in the current model;
        /// keys must match the old names exactly, including case.
        /// </summary>
        private static Dictionary<string, string> DiccionarioRelacionEstructuras = new Dictionary<string, string>()
          {
            { "Arco zigomotico derecho", "4dd05eb0-d256-420e-9ff2-38b7e7feb19a" }, //Arco zigomotico Derecho
            { "Arco zigomotico izquierdo", "e9a8cb36-6ece-4b0a-8a54-6c035d217797" }, //Arco zigomotico Izquierdo
            { "Base Esfenoide", "c7e50c8d-5e7b-483b-97c4-63c03ff7a794" }, //Base del Esfenoide
            { "Canino Inferior", "8c380f73-2eae-44e6-b9df-5396bf7c45ae" }, //Canino Inferior
            { "Canino Superior", "3ca55a98-718e-44bb-85be-ef24492d29ca" }, //Canino Superior
            { "CaninoD", "c1305c48-5afe-4fe5-a3cf-0d346c73179d" },
            { "CaninoI", "39e2bc77-4b8e-4710-85a2-3d58c0f994b5" },
            { "Circunferencia Bimler", "71d3fcf1-b827-422f-906d-3b3388fdaf40" }, //Circunferencia Bimler
            { "Cresta Galli", "78f1e845-508f-438f-8f46-9e51cdd8c5b2" }, //Cresta Galli
            { "Incisivo Inferior", "399626bc-7297-4640-8224-880aa17311d9" }, //Incisivo Inferior
            { "Incisivo Superior", "208d40d5-b0f1-4d10-ad91-5a572a456adb" }, //Incisivo Superior
            { "IncisivoID", "38b4c245-c231-4830-a24b-ae7700f9005e" }, //IncisivoID
            { "IncisivoII", "9b3ce751-a831-4bed-aec3-b4dec3740317" }, //Incisivo II
            { "IncisivoSD", "7ebf5e71-f286-49f6-8fdf-daa21bff05f8" }, //IncisivoSD
            { "IncisivoSI", "553ee417-bad6-41a8-9650-3c8ebaf1e5c0" }, //IncisivoSI
            { "Molar Inferior", "54fad58b-9a96-4612-ab67-f9e845b2726c" }, //Molar Inferior
            { "Molar Superior", "9a184913-7f57-4422-b8f0-0f9d1bc91a8a" }, //Molar Superior
            { "MolarID", "05691fd0-accd-4aeb-aa10-91a3777c80a9" }, //MolarID
            { "MolarII", "a24820e2-80dd-47f8-b7f2-064fb40b1118" }, //MolarII
            { "MolarSD", "176941e9-5f13-445d-97d9-77ed1f1d65ab" }, //MolarSD
            { "MolarSI", "08eb8b22-8654-4935-9506-f94a1e272fca" }, //MolarSI
            { "Nasal Derecho", "ed23cc62-9a1c-4358-8c3c-3d318b25c3a8" }, //Nasal Derecho
            { "Nasal Izquierdo", "bca2b015-416a-416a-8901-cb409be3de41" }, //Nasal Izquierdo
            { "Nasion", "177a1c6f-0404-446d-af7b-4650e87b8b3d" }, //Nasion
            { "Orbita", "ca86c204-521d-49dd-a4d2-f5fe19b0589d" }, //Orbita
            { "orbita derecha", "a2454548-3b97-428f-a97f-c81ff15c5346" }, //Orbita Derecha
            { "orbita izquierda", "3f98acf4-1625-4d8b-82aa-641826642aae" }, //Orbita Izquierda
            { "Porion", "e2b83be0-e4a4-4d49-88e3-75fe67a55557" }, //Porion
            { "Proceso Yugal derecho", "b0eda496-8f5f-4f6a-88ca-cd979f5cb7bd" }, //Proceso yugal derecho
            { "Proceso yugal izquierdo", "edb48919-bac7-45a8-892e-5989d75bba00" }, //Proceso yugal izquierdo
            { "Silla Turca", "5ffa4e2c-8f7c-4880-8a51-268a88f68377" }, //Silla turca
            { "Fosa", "a4a67368-d6dd-4b4c-88fa-ff1dc7242f9e" },
            { "Mandibula desde la Sinfisis", "30bbb9aa-c0bb-42a7-9b40-3b34ca781469" }, //Mandibula desde la sinfisis
            { "Maxilar (Partiendo desde la parte frontal)", "c2e1d5d0-2ff1-49d5-b908-e73a75d535c5" }, //Maxilar
            { "Perfil Inferior (Desde el labio)", "c3e4c710-fea2-4960-abfc-79c024bafef5" }, //Perfil inferior
            { "Perfil Superior (Desde la ceja)", "cbeaed12-e135-4906-9101-96792a2eefdc" }, //Perfil superior
            { "Rama Derecha (Comenzando por el antegonial)", "19298824-3324-484d-9d60-3b79e88cfdbe" }, //Rama derecha
            { "Rama Horizontal", "60bd480f-800d-4abd-a187-4d874a891762" }, //Rama horizontal
            { "Rama Izquierda (Comenzando por el antegonial)", "d78c2c2e-c32d-43e0-9127-27068a2dc53b" }, //Rama izquierda
            { "Sinfisis", "866bec2d-fbdc-47bb-86fd-732135162967" }, //Sinfisis
          };

        public static NewStructure GetStructureByOldName(String name)
        {
            // Returns null for a name not in the table; for a known name the GUID must exist among
            // the model's structures, since First throws otherwise.
            NewStructure returnValue = null;
            string guidEstructura;
            DiccionarioRelacionEstructuras.TryGetValue(name, out guidEstructura);
            if (!string.IsNullOrEmpty(guidEstructura))
            {
                returnValue = NewGiocondaModel.GetNewGiocondaModel(false, false).NewStructures.First(e => e.Guid == new Guid(guidEstructura));
            }

            return returnValue;
        }

        public static NewStructure GetStructureByName(String name)
        {
            // Case-insensitive match on the structure name; throws when no structure has that
            // name.
            return NewGiocondaModel.GetNewGiocondaModel(false, false).NewStructures.First(e => e.Name.ToUpper() == name.ToUpper());
        }

        public static NewDistinctivePoint GetNewPointByOldId(String abbreviation)
        {
            // Returns null for an unknown abbreviation; a known one resolves through GetPoint,
            // which throws if the model lacks that GUID.
            NewDistinctivePoint returnValue = null;
            string guidPoint;
            DiccionarioRelacionPuntos.TryGetValue(abbreviation, out guidPoint);
            if (!string.IsNullOrEmpty(guidPoint))
            {
                returnValue = GetPoint(guidPoint);
            }

            return returnValue;
        }


        private static NewDistinctivePoint GetPoint(String guidEPunto)
        {
            // Looks up a distinctive point by GUID in the current model and throws if none
            // matches.
            return NewGiocondaModel.GetNewGiocondaModel(false, false).DistinctivePoints.First(e => e.Guid == new Guid(guidEPunto));
        }
        private static NewDistinctivePoint GetPointByName(String namePunto)
        {
            // Matches by case-insensitive name and also requires the point's projection GUID to
            // equal one fixed value, so points with the same name in other projections are
            // ignored.
            return NewGiocondaModel.GetNewGiocondaModel(false, false).DistinctivePoints.First(e => e.Name.ToUpper() == namePunto.ToUpper() && e.GuidProjection.Value.ToString() == "1f0f19b9-7c87-4173-a47c-f698413a82e6");
        }

        private static DistinctivePointEntity GetPuntoByGuid(String guidPunto, Cephalometry ceph)
        {
            // Delegates to the cephalometry with the shared navigation control; warping reads the
            // Position of whatever entity comes back.
            return ceph.GetPuntoByGuidExistsOrNot(guidPunto, DUMMYNAVIGATIONCONTROLCASOEXCEPCION);
        }

        private static StructureEntity GetStructureByGuid(String guidStructure, Cephalometry ceph)
        {
            // Compares GUIDs as strings in Guid.ToString's default lower-case hyphenated form, so
            // the argument must be written that way; returns null when the cephalometry has no
            // such structure.
            return ceph.GetStructureEntities().FirstOrDefault(e => (e.BoundTaxonomyElement as StructureDraw).NewStructure.Guid.ToString() == guidStructure);
        }

        #endregion

        /// <summary>
        /// Builds the triangle mesh for warping the image from the base tracing to the final one;
        /// every TriangleComplex pairs three base-tracing points with the corresponding three
        /// final-tracing points. Fans along the soft-tissue profile follow curve segments cut
        /// between landmarks, and fixed triangles link skeletal landmarks. Image corners and
        /// right-edge points are placed identically in both halves. All structures and landmarks
        /// looked up must exist in both cephalometries.
        /// </summary>
        public static List<TriangleComplex> CalculateTrianglesWarping(Cephalometry baseCephalometry, Cephalometry finalCephalometry)
        {
            List<TriangleComplex> triangles = new List<TriangleComplex>();

            // The structure GUIDs are those the structure table gives to the lower profile (BP1),
            // upper profile (BP2), upper and lower incisors, upper and lower molars, symphysis,
            // maxilla (MDC) and mandible from the symphysis (MBC).
            StructureEntity BP1_base = GetStructureByGuid("c3e4c710-fea2-4960-abfc-79c024bafef5", baseCephalometry);
            StructureEntity BP1_final = GetStructureByGuid("c3e4c710-fea2-4960-abfc-79c024bafef5", finalCephalometry);
            StructureEntity BP2_base = GetStructureByGuid("cbeaed12-e135-4906-9101-96792a2eefdc", baseCephalometry);
            StructureEntity BP2_final = GetStructureByGuid("cbeaed12-e135-4906-9101-96792a2eefdc", finalCephalometry);

            StructureEntity BCS_base = GetStructureByGuid("208d40d5-b0f1-4d10-ad91-5a572a456adb", baseCephalometry);
            StructureEntity BCS_final = GetStructureByGuid("208d40d5-b0f1-4d10-ad91-5a572a456adb", finalCephalometry);
            StructureEntity BCI_base = GetStructureByGuid("399626bc-7297-4640-8224-880aa17311d9", baseCephalometry);
            StructureEntity BCI_final = GetStructureByGuid("399626bc-7297-4640-8224-880aa17311d9", finalCephalometry);
            StructureEntity MSE_base = GetStructureByGuid("9a184913-7f57-4422-b8f0-0f9d1bc91a8a", baseCephalometry);
            StructureEntity MSE_final = GetStructureByGuid("9a184913-7f57-4422-b8f0-0f9d1bc91a8a", finalCephalometry);
            StructureEntity MIE_base = GetStructureByGuid("54fad58b-9a96-4612-ab67-f9e845b2726c", baseCephalometry);
            StructureEntity MIE_final = GetStructureByGuid("54fad58b-9a96-4612-ab67-f9e845b2726c", finalCephalometry);
            StructureEntity SIN_base = GetStructureByGuid("866bec2d-fbdc-47bb-86fd-732135162967", baseCephalometry);
            StructureEntity SIN_final = GetStructureByGuid("866bec2d-fbdc-47bb-86fd-732135162967", finalCephalometry);
            StructureEntity MDC_base = GetStructureByGuid("c2e1d5d0-2ff1-49d5-b908-e73a75d535c5", baseCephalometry);
            StructureEntity MDC_final = GetStructureByGuid("c2e1d5d0-2ff1-49d5-b908-e73a75d535c5", finalCephalometry);
            StructureEntity MBC_base = GetStructureByGuid("30bbb9aa-c0bb-42a7-9b40-3b34ca781469", baseCephalometry);
            StructureEntity MBC_final = GetStructureByGuid("30bbb9aa-c0bb-42a7-9b40-3b34ca781469", finalCephalometry);

            // Landmarks are fetched by the GUIDs the abbreviation table assigns, so each variable
            // name follows that table's abbreviation, e.g. DC, GN, EN and PG'.
            DistinctivePointEntity DC_base = GetPuntoByGuid("2bf6ed59-c499-404f-bca7-7095572194b6", baseCephalometry);
            DistinctivePointEntity DC_final = GetPuntoByGuid("2bf6ed59-c499-404f-bca7-7095572194b6", finalCephalometry);

            DistinctivePointEntity Gn_base = GetPuntoByGuid("1bd3275e-efa2-413d-8459-89b4b15b4148", baseCephalometry);
            DistinctivePointEntity Gn_final = GetPuntoByGuid("1bd3275e-efa2-413d-8459-89b4b15b4148", finalCephalometry);

            DistinctivePointEntity EN_base = GetPuntoByGuid("e42d8fa9-870c-4b3e-b756-1ab060be2299", baseCephalometry);
            DistinctivePointEntity EN_final = GetPuntoByGuid("e42d8fa9-870c-4b3e-b756-1ab060be2299", finalCephalometry);

            DistinctivePointEntity PG_base = GetPuntoByGuid("54a02f5e-ed4d-4ca2-8a0c-bc9b35da2524", baseCephalometry);
            DistinctivePointEntity PG_final = GetPuntoByGuid("54a02f5e-ed4d-4ca2-8a0c-bc9b35da2524", finalCephalometry);

            DistinctivePointEntity N_base = GetPuntoByGuid("7004f593-ac8a-4769-af39-a9a810e08a92", baseCephalometry);
            DistinctivePointEntity N_final = GetPuntoByGuid("7004f593-ac8a-4769-af39-a9a810e08a92", finalCephalometry);

            DistinctivePointEntity NP_base = GetPuntoByGuid("d4258273-408d-4dd2-97df-eb5c468d912e", baseCephalometry);
            DistinctivePointEntity NP_final = GetPuntoByGuid("d4258273-408d-4dd2-97df-eb5c468d912e", finalCephalometry);

            DistinctivePointEntity OR_base = GetPuntoByGuid("93747395-e842-45ed-a2d8-d540c2db0ebc", baseCephalometry);
            DistinctivePointEntity OR_final = GetPuntoByGuid("93747395-e842-45ed-a2d8-d540c2db0ebc", finalCephalometry);

            DistinctivePointEntity BA_base = GetPuntoByGuid("1c23e108-d1d4-4448-bd51-562870190277", baseCephalometry);
            DistinctivePointEntity BA_final = GetPuntoByGuid("1c23e108-d1d4-4448-bd51-562870190277", finalCephalometry);

            DistinctivePointEntity LL_base = GetPuntoByGuid("39fbfdb1-2333-464a-bac8-7a0eb5033f75", baseCephalometry);
            DistinctivePointEntity LL_final = GetPuntoByGuid("39fbfdb1-2333-464a-bac8-7a0eb5033f75", finalCephalometry);

            DistinctivePointEntity UL_base = GetPuntoByGuid("c1d86745-13c0-4f94-8b52-2949d2a2be42", baseCephalometry);
            DistinctivePointEntity UL_final = GetPuntoByGuid("c1d86745-13c0-4f94-8b52-2949d2a2be42", finalCephalometry);

            DistinctivePointEntity A_base = GetPuntoByGuid("c67c271c-891e-4d19-bb50-21643d138ea6", baseCephalometry);
            DistinctivePointEntity A_final = GetPuntoByGuid("c67c271c-891e-4d19-bb50-21643d138ea6", finalCephalometry);

            DistinctivePointEntity B_base = GetPuntoByGuid("9ed7c70d-681f-41ce-9f1d-09a5cc3de2d9", baseCephalometry);
            DistinctivePointEntity B_final = GetPuntoByGuid("9ed7c70d-681f-41ce-9f1d-09a5cc3de2d9", finalCephalometry);

            DistinctivePointEntity Ss_base = GetPuntoByGuid("83f20595-2300-4804-9d95-a633624664b5", baseCephalometry);
            DistinctivePointEntity Ss_final = GetPuntoByGuid("83f20595-2300-4804-9d95-a633624664b5", finalCephalometry);

            DistinctivePointEntity SM_base = GetPuntoByGuid("2c837254-13fb-40a1-a5da-42faa7770a4c", baseCephalometry);
            DistinctivePointEntity SM_final = GetPuntoByGuid("2c837254-13fb-40a1-a5da-42faa7770a4c", finalCephalometry);

            DistinctivePointEntity SN_base = GetPuntoByGuid("5545de42-8ae3-4535-9c63-d1bd411fd558", baseCephalometry);
            DistinctivePointEntity SN_final = GetPuntoByGuid("5545de42-8ae3-4535-9c63-d1bd411fd558", finalCephalometry);

            DistinctivePointEntity CL_base = GetPuntoByGuid("d7e281a8-608f-4a6d-9966-97fa015b7d8b", baseCephalometry);
            DistinctivePointEntity CL_final = GetPuntoByGuid("d7e281a8-608f-4a6d-9966-97fa015b7d8b", finalCephalometry);

            DistinctivePointEntity ME_base = GetPuntoByGuid("34900ef4-453f-471a-abe2-26936b998997", baseCephalometry);
            DistinctivePointEntity ME_final = GetPuntoByGuid("34900ef4-453f-471a-abe2-26936b998997", finalCephalometry);

            DistinctivePointEntity B1_base = GetPuntoByGuid("0ea578fa-99dc-45d5-9cc7-b294024283aa", baseCephalometry);
            DistinctivePointEntity B1_final = GetPuntoByGuid("0ea578fa-99dc-45d5-9cc7-b294024283aa", finalCephalometry);

            DistinctivePointEntity B1L_base = GetPuntoByGuid("0d16b2ee-df3e-4894-a5e3-5f8a895ed46d", baseCephalometry);
            DistinctivePointEntity B1L_final = GetPuntoByGuid("0d16b2ee-df3e-4894-a5e3-5f8a895ed46d", finalCephalometry);

            DistinctivePointEntity B1R_base = GetPuntoByGuid("63eb8721-4610-463e-b75e-e69b53665df0", baseCephalometry);
            DistinctivePointEntity B1R_final = GetPuntoByGuid("63eb8721-4610-463e-b75e-e69b53665df0", finalCephalometry);

            KeyValuePair<string, Point> BCI_control_base = BCI_base.ControlPoints.FirstOrDefault();
            KeyValuePair<string, Point> BCI_control_final = BCI_final.ControlPoints.FirstOrDefault();

            DistinctivePointEntity A1_base = GetPuntoByGuid("52c4ed1d-2772-4a3e-82f3-6f82ebc99586", baseCephalometry);
            DistinctivePointEntity A1_final = GetPuntoByGuid("52c4ed1d-2772-4a3e-82f3-6f82ebc99586", finalCephalometry);

            DistinctivePointEntity A1L_base = GetPuntoByGuid("9cb37e17-e0b8-41b5-a766-1496b1e8efd7", baseCephalometry);
            DistinctivePointEntity A1L_final = GetPuntoByGuid("9cb37e17-e0b8-41b5-a766-1496b1e8efd7", finalCephalometry);

            DistinctivePointEntity A1R_base = GetPuntoByGuid("8a9db6bb-cca9-41c7-8e54-69b48a83bfbd", baseCephalometry);
            DistinctivePointEntity A1R_final = GetPuntoByGuid("8a9db6bb-cca9-41c7-8e54-69b48a83bfbd", finalCephalometry);

            KeyValuePair<string, Point> BCS_control_base = BCS_base.ControlPoints.FirstOrDefault();
            KeyValuePair<string, Point> BCS_control_final = BCS_final.ControlPoints.FirstOrDefault();

            DistinctivePointEntity ANS_base = GetPuntoByGuid("0dc0843c-6dc5-4106-8295-79d077793414", baseCephalometry);
            DistinctivePointEntity ANS_final = GetPuntoByGuid("0dc0843c-6dc5-4106-8295-79d077793414", finalCephalometry);

            DistinctivePointEntity PNS_base = GetPuntoByGuid("5531c3ad-5cfc-4886-9233-0458fc6b5c44", baseCephalometry);
            DistinctivePointEntity PNS_final = GetPuntoByGuid("5531c3ad-5cfc-4886-9233-0458fc6b5c44", finalCephalometry);

            DistinctivePointEntity M_base = GetPuntoByGuid("cb4ac47d-f0d1-4532-a716-a03b7e435c7e", baseCephalometry);
            DistinctivePointEntity M_final = GetPuntoByGuid("cb4ac47d-f0d1-4532-a716-a03b7e435c7e", finalCephalometry);

            DistinctivePointEntity AG_base = GetPuntoByGuid("995310a7-a242-4709-aaeb-360a23176271", baseCephalometry);
            DistinctivePointEntity AG_final = GetPuntoByGuid("995310a7-a242-4709-aaeb-360a23176271", finalCephalometry);

            DistinctivePointEntity A6_base = GetPuntoByGuid("c16d0836-76f3-459f-a72a-3101f9f47205", baseCephalometry);
            DistinctivePointEntity A6_final = GetPuntoByGuid("c16d0836-76f3-459f-a72a-3101f9f47205", finalCephalometry);

            // CONTROL_9 of the upper molar and CONTROL_14 of the lower molar must exist in both
            // tracings, or the dictionary indexer throws.
            Point CONTROL9SUPERIORBASE = MSE_base.ControlPoints["CONTROL_9"];
            Point CONTROL9SUPERIORFINAL = MSE_final.ControlPoints["CONTROL_9"];

            DistinctivePointEntity B6 = GetPuntoByGuid("be38042a-9c04-43f1-8f45-f86c41772aa8", baseCephalometry);
            DistinctivePointEntity B6_final = GetPuntoByGuid("be38042a-9c04-43f1-8f45-f86c41772aa8", finalCephalometry);

            Point CONTROL14BASE = MIE_base.ControlPoints["CONTROL_14"];
            Point CONTROL14FINAL = MIE_final.ControlPoints["CONTROL_14"];


            DistinctivePointEntity OCC_base = GetPuntoByGuid("61e20fc1-21d4-40dd-be45-2ef50a27476c", baseCephalometry);
            DistinctivePointEntity OCC_final = GetPuntoByGuid("61e20fc1-21d4-40dd-be45-2ef50a27476c", finalCephalometry);

            DistinctivePointEntity OCM_base = GetPuntoByGuid("965bf0ae-33f9-49e8-908c-76e7dc163216", baseCephalometry);
            DistinctivePointEntity OCM_final = GetPuntoByGuid("965bf0ae-33f9-49e8-908c-76e7dc163216", finalCephalometry);

            DistinctivePointEntity S_base = GetPuntoByGuid("85f48e56-aca6-45bb-917e-cd4282d28449", baseCephalometry);
            DistinctivePointEntity S_final = GetPuntoByGuid("85f48e56-aca6-45bb-917e-cd4282d28449", finalCephalometry);

            DistinctivePointEntity G_base = GetPuntoByGuid("06bdb76f-22de-43eb-add6-16723ffdc4a8", baseCephalometry);
            DistinctivePointEntity G_final = GetPuntoByGuid("06bdb76f-22de-43eb-add6-16723ffdc4a8", finalCephalometry);

            //Perfil superior hasta el labio superior.
            PointCollection ulSegment_base = StaticBezier.NextPoints(BP2_base.PointCollection, UL_base.Position);
            // The upper profile segment after UL is reduced by StaticBezier.MaxDistancia to a
            // single point, used below as the upper lip anchor; the lower lip and chin segments
            // are reduced the same way.
            Point ulAux_base = StaticBezier.MaxDistancia(ulSegment_base);

            PointCollection ulSegment_final = StaticBezier.NextPoints(BP2_final.PointCollection, UL_final.Position);
            Point ulAux_final = StaticBezier.MaxDistancia(ulSegment_final);

            //Perfil inferior hasta el labio inferior.
            PointCollection llSegment_base = StaticBezier.PreviousPoints(BP1_base.PointCollection, LL_base.Position);
            Point llAux_base = StaticBezier.MaxDistancia(llSegment_base);

            PointCollection llSegment_final = StaticBezier.PreviousPoints(BP1_final.PointCollection, LL_final.Position);
            Point llAux_final = StaticBezier.MaxDistancia(llSegment_final);

            //Perfil del mentón.
            PointCollection chinSegment = StaticBezier.NextPoints(BP1_base.PointCollection, PG_base.Position);
            // The chin segment is the part of the lower profile after PG and before ME, obtained
            // by cutting the curve twice.
            chinSegment = StaticBezier.PreviousPoints(chinSegment, ME_base.Position);
            Point chinAux_base = StaticBezier.MaxDistancia(chinSegment);

            chinSegment = StaticBezier.NextPoints(BP1_final.PointCollection, PG_final.Position);
            chinSegment = StaticBezier.PreviousPoints(chinSegment, ME_final.Position);
            Point chinAux_final = StaticBezier.MaxDistancia(chinSegment);

            //Para buscar la intersección de los perfiles.
            Point CONTROL13PBASE = new Point((BP1_final.PointCollection.StartPoint.X + BP2_final.PointCollection.Last.X) / 2,
              (BP1_final.PointCollection.StartPoint.Y + BP2_final.PointCollection.Last.Y) / 2);

            // CONTROL13PBASE is the midpoint of the final lower profile's start and the final
            // upper profile's end. Its copy, CONTROL13PBASEPROY, is the final-tracing mouth point
            // shared by the lip fans and the central triangles.
            Point CONTROL13PBASEPROY = CONTROL13PBASE;

            Vector diferencia = CONTROL13PBASE - CONTROL13PBASEPROY;

            if (diferencia.Length > 0)
            {
                double longitud = diferencia.Length;
                diferencia.Normalize();
                diferencia = diferencia * longitud / 6;
                CONTROL13PBASEPROY = CONTROL13PBASE - diferencia;
            }

            // Midpoints of the lip anchors fix the heights of the right-edge points in the closing
            // lip triangles at the end.
            Point lipsMid_base = new Point((llAux_base.X + ulAux_base.X) / 2, (llAux_base.Y + ulAux_base.Y) / 2);
            Point lipsMid_final = new Point((llAux_final.X + ulAux_final.X) / 2, (llAux_final.Y + ulAux_final.Y) / 2);

            // The final image's ink canvas size defines the frame; it is also stored as
            // TriangleComplex's static viewport size before any triangle is created here.
            double DISTHORLIMG1 = finalCephalometry.ParentStudy.MainImage.InkCanvasSize.X;
            TriangleComplex.ViewPortWidth = DISTHORLIMG1;

            double DISTVERLIMG2 = finalCephalometry.ParentStudy.MainImage.InkCanvasSize.Y;
            TriangleComplex.ViewPortHeight = DISTVERLIMG2;

            // Midpoint of M and AG, used as a shared vertex of the lower mandible triangles in
            // each tracing.
            Point mandibleMid_base = new Point((M_base.Position.X + AG_base.Position.X) / 2, (M_base.Position.Y + AG_base.Position.Y) / 2);
            Point mandibleMid_final = new Point((M_final.Position.X + AG_final.Position.X) / 2, (M_final.Position.Y + AG_final.Position.Y) / 2);

            //Triangulos entre los labios.
            if (llSegment_final.Count > 0 && ulSegment_final.Count > 0)
            {
                // The lip fans only run when both final lip segments have points. gap is an eighth
                // of the vector from the lower lip start to the upper lip end, and both end
                // tangents are scaled to its length. For example, a vector (0,16) gives gap (0,2),
                // tangents of length 2 and normal (2,0), so CONTROL13PBASEPROY moves by (1,0).
                Vector gap = ulSegment_final.Last - llSegment_final.StartPoint;
                Vector upperTangent = ulSegment_final.Last - ulSegment_final.GetPoints[ulSegment_final.Count - 2];
                Vector lowerTangent = llSegment_final.StartPoint - llSegment_final.GetPoints[1];
                gap /= 8;
                upperTangent.Normalize();
                upperTangent *= gap.Length;
                lowerTangent.Normalize();
                lowerTangent *= gap.Length;
                Vector normal = new Vector(gap.Y, -gap.X);
                CONTROL13PBASEPROY += normal / 2;

                // The final upper lip curve is extended past its end along its tangent and then
                // down to the mouth point, so the final curve ends at CONTROL13PBASEPROY while the
                // base curve ends at BP2's last point.
                List<Point> points = ulSegment_final.GetPoints;
                points.Add(ulSegment_final.Last + upperTangent);
                points.Add(CONTROL13PBASEPROY + gap);
                points.Add(CONTROL13PBASEPROY);
                ulSegment_final = new PointCollection(points);

                // Twenty divisions are split into two fans, around the maxilla start and the
                // mandible end; see GetTrianglesMultipunto. Base and final curves are sampled
                // separately, and triangles appear only when both sample lists have equal length.
                List<TriangleComplex> triangulosLabioSuperior = GetTrianglesMultipunto(20, ulSegment_base, UL_base.Position, BP2_base.PointCollection.Last, ulSegment_final, UL_final.Position, CONTROL13PBASEPROY, MDC_base.PointCollection.StartPoint, MDC_final.PointCollection.StartPoint, MBC_base.PointCollection.Last, MBC_final.PointCollection.Last, true);
                triangles.AddRange(triangulosLabioSuperior);

                // The lower lip curve is extended the same way at its start, then reversed, and
                // the base lower curve is reversed as well, so both run from the LL end towards
                // the mouth.
                points = llSegment_final.GetPoints;
                points.Insert(0, llSegment_final.StartPoint + lowerTangent);
                points.Insert(0, CONTROL13PBASEPROY - gap);
                points.Insert(0, CONTROL13PBASEPROY);
                points.Reverse();
                llSegment_final = new PointCollection(points);

                List<Point> llPoints_base = llSegment_base.GetPoints;
                llPoints_base.Reverse();

                List<TriangleComplex> triangulosLabioInferior = GetTrianglesMultipunto(20, new PointCollection(llPoints_base), LL_base.Position, BP1_base.PointCollection.StartPoint, llSegment_final, LL_final.Position, CONTROL13PBASEPROY, SIN_base.PointCollection.StartPoint, SIN_final.PointCollection.StartPoint, MBC_base.PointCollection.Last, MBC_final.PointCollection.Last, false);
                triangles.AddRange(triangulosLabioInferior);
            }

            // Four fixed triangles join the mandible end, maxilla start, symphysis start and
            // profile ends to the mouth point of the final tracing.
            TriangleComplex triangle = new TriangleComplex(MBC_base.PointCollection.Last, MDC_base.PointCollection.StartPoint, BP2_base.PointCollection.Last, MBC_final.PointCollection.Last, MDC_final.PointCollection.StartPoint, CONTROL13PBASEPROY);
            triangles.Add(triangle);

            triangle = new TriangleComplex(MBC_base.PointCollection.Last, BP2_base.PointCollection.Last, SIN_base.PointCollection.StartPoint, MBC_final.PointCollection.Last, CONTROL13PBASEPROY, SIN_final.PointCollection.StartPoint);
            triangles.Add(triangle);

            triangle = new TriangleComplex(MBC_base.PointCollection.Last, MDC_base.PointCollection.StartPoint, BP1_base.PointCollection.StartPoint, MBC_final.PointCollection.Last, MDC_final.PointCollection.StartPoint, CONTROL13PBASEPROY);
            triangles.Add(triangle);

            triangle = new TriangleComplex(MBC_base.PointCollection.Last, BP1_base.PointCollection.StartPoint, SIN_base.PointCollection.StartPoint, MBC_final.PointCollection.Last, CONTROL13PBASEPROY, SIN_final.PointCollection.StartPoint);
            triangles.Add(triangle);

            //Perfil superior hasta N'.
            PointCollection npSegment_base = StaticBezier.PreviousPoints(BP2_base.PointCollection, NP_base.Position);
            PointCollection npSegment_final = StaticBezier.PreviousPoints(BP2_final.PointCollection, NP_final.Position);
            // The forehead part of the upper profile up to N' fans to OR on one side and to the
            // top-right corner on the other; that corner is the same in both tracings.
            List<TriangleComplex> triangulosFrente = GetTriangles(10, npSegment_base, npSegment_base.StartPoint, NP_base.Position, npSegment_final, npSegment_final.StartPoint, NP_final.Position, OR_base.Position, OR_final.Position, new Point(DISTHORLIMG1, 0), new Point(DISTHORLIMG1, 0));
            triangles.AddRange(triangulosFrente);

            PointCollection enSegment_base = StaticBezier.PreviousPoints(BP2_base.PointCollection, EN_base.Position);
            PointCollection enSegment_final = StaticBezier.PreviousPoints(BP2_final.PointCollection, EN_final.Position);
            // The nasal root is the part of the upper profile between N' and EN, cut from the part
            // before EN.
            PointCollection noseRootSegment_base = StaticBezier.NextPoints(enSegment_base, NP_base.Position);
            PointCollection noseRootSegment_final = StaticBezier.NextPoints(enSegment_final, NP_final.Position);
            List<TriangleComplex> triangulosNariz = GetTriangles(10, noseRootSegment_base, NP_base.Position, EN_base.Position, noseRootSegment_final, NP_final.Position, EN_final.Position, OR_base.Position, OR_final.Position, new Point(DISTHORLIMG1, 0), new Point(DISTHORLIMG1, 0));
            triangles.AddRange(triangulosNariz);

            // Skeletal triangles linking OR, EN, ANS, PNS, BA and AG follow, built directly from
            // landmark positions in each tracing.
            triangle = new TriangleComplex(OR_base.Position, EN_base.Position, ANS_base.Position, OR_final.Position, EN_final.Position, ANS_final.Position);
            triangles.Add(triangle);

            triangle = new TriangleComplex(BA_base.Position, OR_base.Position, PNS_base.Position, BA_final.Position, OR_final.Position, PNS_final.Position);
            triangles.Add(triangle);

            triangle = new TriangleComplex(OR_base.Position, ANS_base.Position, PNS_base.Position, OR_final.Position, ANS_final.Position, PNS_final.Position);
            triangles.Add(triangle);

            triangle = new TriangleComplex(BA_base.Position, PNS_base.Position, AG_base.Position, BA_final.Position, PNS_final.Position, AG_final.Position);
            triangles.Add(triangle);

            // Triangles that use (0,0), (0,height) or (width,height) in both halves keep those
            // image border points in place while the landmarks move.
            triangle = new TriangleComplex(BA_base.Position, AG_base.Position, new Point(0, DISTVERLIMG2), BA_final.Position, AG_final.Position, new Point(0, DISTVERLIMG2));
            triangles.Add(triangle);

            triangle = new TriangleComplex(BA_base.Position, new Point(0, DISTVERLIMG2), new Point(0, 0), BA_final.Position, new Point(0, DISTVERLIMG2), new Point(0, 0));
            triangles.Add(triangle);

            triangle = new TriangleComplex(BA_base.Position, new Point(0, 0), OR_base.Position, BA_final.Position, new Point(0, 0), OR_final.Position);
            triangles.Add(triangle);

            triangle = new TriangleComplex(new Point(0, 0), BP2_base.PointCollection.StartPoint, OR_base.Position, new Point(0, 0), BP2_final.PointCollection.StartPoint, OR_final.Position);
            triangles.Add(triangle);

            triangle = new TriangleComplex(new Point(0, 0), new Point(DISTHORLIMG1, 0), BP2_base.PointCollection.StartPoint, new Point(0, 0), new Point(DISTHORLIMG1, 0), BP2_final.PointCollection.StartPoint);
            triangles.Add(triangle);

            triangle = new TriangleComplex(MBC_base.PointCollection.Last, AG_base.Position, PNS_base.Position, MBC_final.PointCollection.Last, AG_final.Position, PNS_final.Position);
            triangles.Add(triangle);

            triangle = new TriangleComplex(AG_base.Position, M_base.Position, new Point(0, DISTVERLIMG2), AG_final.Position, M_final.Position, new Point(0, DISTVERLIMG2));
            triangles.Add(triangle);

            triangle = new TriangleComplex(M_base.Position, BP1_base.PointCollection.Last, new Point(0, DISTVERLIMG2), M_final.Position, BP1_final.PointCollection.Last, new Point(0, DISTVERLIMG2));
            triangles.Add(triangle);

            triangle = new TriangleComplex(M_base.Position, ME_base.Position, BP1_base.PointCollection.Last, M_final.Position, ME_final.Position, BP1_final.PointCollection.Last);
            triangles.Add(triangle);

            triangle = new TriangleComplex(M_base.Position, ME_base.Position, new Point(DISTHORLIMG1, DISTVERLIMG2), M_final.Position, ME_final.Position, new Point(DISTHORLIMG1, DISTVERLIMG2));
            triangles.Add(triangle);

            triangle = new TriangleComplex(BP1_base.PointCollection.Last, ME_base.Position, new Point(DISTHORLIMG1, DISTVERLIMG2), BP1_final.PointCollection.Last, ME_final.Position, new Point(DISTHORLIMG1, DISTVERLIMG2));
            triangles.Add(triangle);

            triangle = new TriangleComplex(ME_base.Position, M_base.Position, chinAux_base, ME_final.Position, M_final.Position, chinAux_final);
            triangles.Add(triangle);

            triangle = new TriangleComplex(M_base.Position, PG_base.Position, chinAux_base, M_final.Position, PG_final.Position, chinAux_final);
            triangles.Add(triangle);

            // chinOffset pushes the chin anchor away from M by the same distance again, giving an
            // outer point that bounds the soft chin triangles; e.g. M (100,200) and anchor
            // (120,230) give (140,260).
            Vector chinOffset_base = chinAux_base - M_base.Position;
            Vector chinOffset_final = chinAux_final - M_final.Position;

            triangle = new TriangleComplex(chinAux_base, PG_base.Position, chinAux_base + chinOffset_base, chinAux_final, PG_final.Position, chinAux_final + chinOffset_final);
            triangles.Add(triangle);

            triangle = new TriangleComplex(ME_base.Position, chinAux_base, chinAux_base + chinOffset_base, ME_final.Position, chinAux_final, chinAux_final + chinOffset_final);
            triangles.Add(triangle);

            triangle = new TriangleComplex(ME_base.Position, chinAux_base + chinOffset_base, new Point(DISTHORLIMG1, DISTVERLIMG2), ME_final.Position, chinAux_final + chinOffset_final, new Point(DISTHORLIMG1, DISTVERLIMG2));
            triangles.Add(triangle);

            triangle = new TriangleComplex(chinAux_base + chinOffset_base, PG_base.Position, new Point(DISTHORLIMG1, DISTVERLIMG2), chinAux_final + chinOffset_final, PG_final.Position, new Point(DISTHORLIMG1, DISTVERLIMG2));
            triangles.Add(triangle);

            // Vertical drop from the lower profile end to the bottom edge, taken at that end's X
            // in each tracing separately.
            triangle = new TriangleComplex(BP1_base.PointCollection.Last, new Point(BP1_base.PointCollection.Last.X, DISTVERLIMG2), new Point(0, DISTVERLIMG2), BP1_final.PointCollection.Last, new Point(BP1_final.PointCollection.Last.X, DISTVERLIMG2), new Point(0, DISTVERLIMG2));
            triangles.Add(triangle);

            triangle = new TriangleComplex(BP1_base.PointCollection.Last, new Point(DISTHORLIMG1, DISTVERLIMG2), new Point(BP1_base.PointCollection.Last.X, DISTVERLIMG2), BP1_final.PointCollection.Last, new Point(DISTHORLIMG1, DISTVERLIMG2), new Point(BP1_final.PointCollection.Last.X, DISTVERLIMG2));
            triangles.Add(triangle);

            // Right-edge points take their Y from the landmark they face, e.g. (width, SN.Y), so
            // the right edge is divided at landmark heights in each tracing independently.
            triangle = new TriangleComplex(EN_base.Position, new Point(DISTHORLIMG1, 0), new Point(DISTHORLIMG1, SN_base.Position.Y), EN_final.Position, new Point(DISTHORLIMG1, 0), new Point(DISTHORLIMG1, SN_final.Position.Y));
            triangles.Add(triangle);

            //Nariz.
            PointCollection noseSegment_base = StaticBezier.NextPoints(BP2_base.PointCollection, EN_base.Position);
            PointCollection noseSegment_final = StaticBezier.NextPoints(BP2_final.PointCollection, EN_final.Position);
            // The nasal dorsum is the upper profile between EN and SN; its fan closes on ANS and
            // on the right edge at SN's height.
            noseSegment_base = StaticBezier.PreviousPoints(noseSegment_base, SN_base.Position);
            noseSegment_final = StaticBezier.PreviousPoints(noseSegment_final, SN_final.Position);
            List<TriangleComplex> triangulosDorsoNasal = GetTriangles(10, noseSegment_base, EN_base.Position, SN_base.Position, noseSegment_final, EN_final.Position, SN_final.Position, ANS_base.Position, ANS_final.Position, new Point(DISTHORLIMG1, SN_base.Position.Y), new Point(DISTHORLIMG1, SN_final.Position.Y));
            triangles.AddRange(triangulosDorsoNasal);

            triangle = new TriangleComplex(new Point(DISTHORLIMG1, SN_base.Position.Y), new Point(DISTHORLIMG1, UL_base.Position.Y), SN_base.Position, new Point(DISTHORLIMG1, SN_final.Position.Y), new Point(DISTHORLIMG1, UL_final.Position.Y), SN_final.Position);
            triangles.Add(triangle);

            triangle = new TriangleComplex(PNS_base.Position, ANS_base.Position, A_base.Position, PNS_final.Position, ANS_final.Position, A_final.Position);
            triangles.Add(triangle);

            triangle = new TriangleComplex(SIN_base.PointCollection.StartPoint, mandibleMid_base, MBC_base.PointCollection.Last, SIN_final.PointCollection.StartPoint, mandibleMid_final, MBC_final.PointCollection.Last);
            triangles.Add(triangle);

            // The triangle B, SM, M links the soft-tissue chin landmark to the bony landmarks on
            // each side.
            triangle = new TriangleComplex(B_base.Position, SM_base.Position, M_base.Position, B_final.Position, SM_final.Position, M_final.Position);
            triangles.Add(triangle);

            //Mentón blando.
            PointCollection smSegment_base = StaticBezier.NextPoints(BP1_base.PointCollection, SM_base.Position);
            PointCollection smSegment_final = StaticBezier.NextPoints(BP1_final.PointCollection, SM_final.Position);
            // The soft chin segment is the lower profile between SM and PG; it fans to M and to
            // the right edge at SM's height.
            smSegment_base = StaticBezier.PreviousPoints(smSegment_base, PG_base.Position);
            smSegment_final = StaticBezier.PreviousPoints(smSegment_final, PG_final.Position);
            List<TriangleComplex> triangulosMenton = GetTriangles(10, smSegment_base, SM_base.Position, PG_base.Position, smSegment_final, SM_final.Position, PG_final.Position, M_base.Position, M_final.Position, new Point(DISTHORLIMG1, SM_base.Position.Y), new Point(DISTHORLIMG1, SM_final.Position.Y));
            triangles.AddRange(triangulosMenton);

            triangle = new TriangleComplex(new Point(DISTHORLIMG1, SM_base.Position.Y), new Point(DISTHORLIMG1, PG_base.Position.Y), PG_base.Position, new Point(DISTHORLIMG1, SM_final.Position.Y), new Point(DISTHORLIMG1, PG_final.Position.Y), PG_final.Position);
            triangles.Add(triangle);

            triangle = new TriangleComplex(new Point(DISTHORLIMG1, PG_base.Position.Y), new Point(DISTHORLIMG1, DISTVERLIMG2), PG_base.Position, new Point(DISTHORLIMG1, PG_final.Position.Y), new Point(DISTHORLIMG1, DISTVERLIMG2), PG_final.Position);
            triangles.Add(triangle);

            triangle = new TriangleComplex(ANS_base.Position, SN_base.Position, A_base.Position, ANS_final.Position, SN_final.Position, A_final.Position);
            triangles.Add(triangle);

            triangle = new TriangleComplex(A_base.Position, Ss_base.Position, MDC_base.PointCollection.StartPoint, A_final.Position, Ss_final.Position, MDC_final.PointCollection.StartPoint);
            triangles.Add(triangle);

            //Labio superior.
            PointCollection snSegment_base = StaticBezier.NextPoints(BP2_base.PointCollection, SN_base.Position);
            PointCollection snSegment_final = StaticBezier.NextPoints(BP2_final.PointCollection, SN_final.Position);
            // The upper lip is cut twice: first from SN to UL, then split at Ss into a subnasal
            // part fanning to A and a part from Ss to UL fanning to the maxilla start.
            PointCollection snUlSegment_base = StaticBezier.PreviousPoints(snSegment_base, UL_base.Position);
            PointCollection snUlSegment_final = StaticBezier.PreviousPoints(snSegment_final, UL_final.Position);
            PointCollection snSsSegment_base = StaticBezier.PreviousPoints(snUlSegment_base, Ss_base.Position);
            PointCollection snSsSegment_final = StaticBezier.PreviousPoints(snUlSegment_final, Ss_final.Position);
            List<TriangleComplex> triangulosSubnasal = GetTriangles(10, snSsSegment_base, SN_base.Position, Ss_base.Position, snSsSegment_final, SN_final.Position, Ss_final.Position, A_base.Position, A_final.Position, new Point(DISTHORLIMG1, UL_base.Position.Y), new Point(DISTHORLIMG1, UL_final.Position.Y));
            triangles.AddRange(triangulosSubnasal);

            PointCollection ssUlSegment_base = StaticBezier.NextPoints(snUlSegment_base, Ss_base.Position);
            PointCollection ssUlSegment_final = StaticBezier.NextPoints(snUlSegment_final, Ss_final.Position);
            List<TriangleComplex> triangulosSuperiorAL = GetTriangles(10, ssUlSegment_base, Ss_base.Position, UL_base.Position, ssUlSegment_final, Ss_final.Position, UL_final.Position, MDC_base.PointCollection.StartPoint, MDC_final.PointCollection.StartPoint, new Point(DISTHORLIMG1, UL_base.Position.Y), new Point(DISTHORLIMG1, UL_final.Position.Y));
            triangles.AddRange(triangulosSuperiorAL);

            triangle = new TriangleComplex(LL_base.Position, new Point(DISTHORLIMG1, LL_base.Position.Y), new Point(DISTHORLIMG1, SM_base.Position.Y), LL_final.Position, new Point(DISTHORLIMG1, LL_final.Position.Y), new Point(DISTHORLIMG1, SM_final.Position.Y));
            triangles.Add(triangle);

            #region TRIANGULOS INFERIORES LABIO
            PointCollection llSmSegment_base = StaticBezier.NextPoints(BP1_base.PointCollection, LL_base.Position);
            PointCollection llSmSegment_final = StaticBezier.NextPoints(BP1_final.PointCollection, LL_final.Position);
            // The lower lip segment between LL and SM fans to B and to the right edge at SM's
            // height.
            llSmSegment_base = StaticBezier.PreviousPoints(llSmSegment_base, SM_base.Position);
            llSmSegment_final = StaticBezier.PreviousPoints(llSmSegment_final, SM_final.Position);
            List<TriangleComplex> triangulosInferiorAL = GetTriangles(10, llSmSegment_base, LL_base.Position, SM_base.Position, llSmSegment_final, LL_final.Position, SM_final.Position, B_base.Position, B_final.Position, new Point(DISTHORLIMG1, SM_base.Position.Y), new Point(DISTHORLIMG1, SM_final.Position.Y));
            triangles.AddRange(triangulosInferiorAL);
            #endregion

            triangle = new TriangleComplex(LL_base.Position, B_base.Position, SIN_base.PointCollection.StartPoint, LL_final.Position, B_final.Position, SIN_final.PointCollection.StartPoint);
            triangles.Add(triangle);

            triangle = new TriangleComplex(SIN_base.PointCollection.StartPoint, B_base.Position, mandibleMid_base, SIN_final.PointCollection.StartPoint, B_final.Position, mandibleMid_final);
            triangles.Add(triangle);

            triangle = new TriangleComplex(B_base.Position, M_base.Position, mandibleMid_base, B_final.Position, M_final.Position, mandibleMid_final);
            triangles.Add(triangle);

            triangle = new TriangleComplex(AG_base.Position, MBC_base.PointCollection.Last, mandibleMid_base, AG_final.Position, MBC_final.PointCollection.Last, mandibleMid_final);
            triangles.Add(triangle);

            triangle = new TriangleComplex(PNS_base.Position, MDC_base.PointCollection.StartPoint, MBC_base.PointCollection.Last, PNS_final.Position, MDC_final.PointCollection.StartPoint, MBC_final.PointCollection.Last);
            triangles.Add(triangle);

            triangle = new TriangleComplex(PNS_base.Position, A_base.Position, MDC_base.PointCollection.StartPoint, PNS_final.Position, A_final.Position, MDC_final.PointCollection.StartPoint);
            triangles.Add(triangle);

            triangle = new TriangleComplex(UL_base.Position, new Point(DISTHORLIMG1, UL_base.Position.Y), new Point(DISTHORLIMG1, lipsMid_base.Y), UL_final.Position, new Point(DISTHORLIMG1, UL_final.Position.Y), new Point(DISTHORLIMG1, lipsMid_final.Y));
            triangles.Add(triangle);

            triangle = new TriangleComplex(LL_base.Position, new Point(DISTHORLIMG1, lipsMid_base.Y), new Point(DISTHORLIMG1, LL_base.Position.Y), LL_final.Position, new Point(DISTHORLIMG1, lipsMid_final.Y), new Point(DISTHORLIMG1, LL_final.Position.Y));
            triangles.Add(triangle);

            // Midpoint of UL and LL in the base tracing, used as a base vertex of the two closing
            // lip triangles.
            Point lipsCenter = new Point((UL_base.Position.X + LL_base.Position.X) / 2, (UL_base.Position.Y + LL_base.Position.Y) / 2);

            triangle = new TriangleComplex(lipsCenter, UL_base.Position, new Point(DISTHORLIMG1, lipsMid_base.Y), CONTROL13PBASEPROY, UL_final.Position, new Point(DISTHORLIMG1, lipsMid_final.Y));
            triangles.Add(triangle);

            triangle = new TriangleComplex(lipsCenter, new Point(DISTHORLIMG1, lipsMid_base.Y), LL_base.Position, CONTROL13PBASEPROY, new Point(DISTHORLIMG1, lipsMid_final.Y), LL_final.Position);
            triangles.Add(triangle);

            return triangles;
        }


        /// <summary>
        /// Para calcuar los triágnulos de los bordes del perfil.
        /// </summary>
        private static List<TriangleComplex> GetTriangles(Int32 divisions,
          PointCollection pointCollection, Point startPointCollection, Point endPointCollection,
          PointCollection _pointCollection, Point _startPointCollection, Point _endPointCollection, Point leftPoint, Point _leftPoint, Point rightPoint, Point _rightPoint)
        {
            // Samples both curves with StaticBezier.GetSegments, frames each sample list with its
            // start and end landmarks, and fans triangles from leftPoint over consecutive samples;
            // a non-default rightPoint adds a second fan over the same samples. The base and final
            // lists must have the same length, or GenerateTriangles returns no triangles for them.
            List<TriangleComplex> trinagles = new List<TriangleComplex>();

            List<Point> segments = StaticBezier.GetSegments(divisions, pointCollection);
            segments.Insert(0, startPointCollection);
            segments.Add(endPointCollection);

            List<Point> _segments = StaticBezier.GetSegments(divisions, _pointCollection);
            _segments.Insert(0, _startPointCollection);
            _segments.Add(_endPointCollection);

            trinagles.AddRange(GenerateTriangles(segments, _segments, leftPoint, _leftPoint));

            // A rightPoint equal to (0,0), the default Point value, means there is no right fan.
            if (rightPoint != new Point())
            {
                // Both lists are reversed together, so base and final samples stay paired by index
                // for the second fan.
                segments.Reverse();
                _segments.Reverse();
                trinagles.AddRange(GenerateTriangles(segments, _segments, rightPoint, _rightPoint));
            }

            return trinagles;
        }

        //Metodo para separar el tirangulo mandibula en dos, para que respete los puntos MBC y MDC
        private static List<TriangleComplex> GetTrianglesMultipunto(Int32 divisions,
          PointCollection pointCollection, Point startPointCollection, Point endPointCollection,
          PointCollection _pointCollection, Point _startPointCollection, Point _endPointCollection, Point firstPoint, Point _firstPoint, Point secondPoint, Point _secondPoint, Boolean reverse)
        {
            // Splits the fan in two so that both anchors, here the maxilla start and the mandible
            // end, are respected. The first divisions/2 samples fan to firstPoint, one bridging
            // triangle joins the last of them to both anchors, and the remaining samples fan to
            // secondPoint.
            List<TriangleComplex> trinagles = new List<TriangleComplex>();

            List<Point> segments = StaticBezier.GetSegments(divisions, pointCollection);
            segments.Insert(0, startPointCollection);
            segments.Add(endPointCollection);

            List<Point> _segments = StaticBezier.GetSegments(divisions, _pointCollection);
            _segments.Insert(0, _startPointCollection);
            _segments.Add(_endPointCollection);

            // With 20 divisions _firstHalfEnd is 10: the first fan covers samples 0 to 9, the
            // bridge uses sample 9, and the second fan starts again at sample 9, so both fans
            // share that sample.
            Int32 _firstHalfEnd = (divisions / 2);

            trinagles.AddRange(GenerateTriangles(segments.Take(_firstHalfEnd).ToList(), _segments.Take(_firstHalfEnd).ToList(), firstPoint, _firstPoint, reverse));
            // reverse orders the bridging triangle's vertices here and is also passed on to
            // GenerateTriangles for both fans.
            if (reverse)
            {
                trinagles.Add(new TriangleComplex(segments[_firstHalfEnd - 1], secondPoint, firstPoint,
                _segments[_firstHalfEnd - 1], _secondPoint, _firstPoint));
            }
            else
            {
                trinagles.Add(new TriangleComplex(segments[_firstHalfEnd - 1], firstPoint, secondPoint,
                _segments[_firstHalfEnd - 1], _firstPoint, _secondPoint));
            }

            trinagles.AddRange(GenerateTriangles(segments.Skip(_firstHalfEnd - 1).ToList(), _segments.Skip(_firstHalfEnd - 1).ToList(), secondPoint, _secondPoint, reverse));

            return trinagles;
        }

        private static List<TriangleComplex> GenerateTriangles(List<Point> segments, List<Point> _segments, Point leftPoint, Point _leftPoint, Boolean reverse = false)
        {
            // Fans triangles from the pivot point over each consecutive pair of samples, pairing
            // base triangle i with final triangle i; n samples give n-1 triangles. Lists of
            // different lengths yield an empty list.
            List<TriangleComplex> returnTrinagles = new List<TriangleComplex>();
            if (segments.Count != _segments.Count)
            {
                return returnTrinagles;
            }

            for (int i = 0; i < segments.Count() - 1; i++)
            {
                Point x = leftPoint;

                Point y;
                Point y1;
                Point a = _leftPoint;
                Point b;
                Point c;
                // reverse only picks the initial order of the two samples; the orientation test
                // below may swap them again.
                if (reverse)
                {
                    y = segments[i];
                    y1 = segments[i + 1];

                    b = _segments[i];
                    c = _segments[i + 1];
                }
                else
                {
                    y = segments[i + 1];
                    y1 = segments[i];

                    b = _segments[i + 1];
                    c = _segments[i];
                }

                Point3D A_L = new Point3D(leftPoint.X, leftPoint.Y, 0);
                Point3D B_L = new Point3D(y.X, y.Y, 0);
                Point3D C_L = new Point3D(y1.X, y1.Y, 0);

                Vector3D AB_L = A_L - B_L;
                Vector3D AC_L = A_L - C_L;
                // The z component of (pivot - y) × (pivot - y1) gives the winding, and when it is
                // negative the samples are swapped so every base triangle has the same
                // orientation. For example, pivot (0,0), y (0,1) and y1 (1,0) give z = -1; after
                // the swap y is (1,0), y1 is (0,1) and z is 1.
                if (Vector3D.CrossProduct(AB_L, AC_L).Z < 0)
                {
                    Point aux_1 = y;
                    y = y1;
                    y1 = aux_1;
                }

                Point3D A_LP = new Point3D(_leftPoint.X, _leftPoint.Y, 0);
                Point3D B_LP = new Point3D(b.X, b.Y, 0);
                Point3D C_LP = new Point3D(c.X, c.Y, 0);

                Vector3D AB_LP = A_LP - B_LP;
                Vector3D AC_LP = A_LP - C_LP;
                Vector3D result = Vector3D.CrossProduct(AB_LP, AC_LP);
                // The final triangle is checked separately with the same test, so each half gets
                // the same winding regardless of the other.
                if (result.Z < 0)
                {
                    Point aux_2 = b;
                    b = c;
                    c = aux_2;
                }

                // Vertex order pairs x with a, y with b and y1 with c, base first and final
                // second.
                TriangleComplex T1_1 = new TriangleComplex(x, y, y1, a, b, c);

                returnTrinagles.Add(T1_1);
            }
            return returnTrinagles;
        }

        /// <summary>
        /// Single instance created with the class and shared by every GetPuntoByGuid call.
        /// </summary>
        private static NavigationControl DUMMYNAVIGATIONCONTROLCASOEXCEPCION = new NavigationControl();

    }
}

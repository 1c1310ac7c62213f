/*
 * Resolves landmark points and numeric measures by running configurable operation scripts.
 * CalculatePoint either returns a point the user already placed or, for a synthetic point, runs
 * its calculation through SolveOperation. SolveOperation turns every actual parameter into a named
 * script variable: literals are used directly, while nested calculations and other points are
 * resolved recursively. It then adds the parent contour points and VV1/VV2, runs the script and
 * reads ResultPoint or ResultDouble back according to the declared result type. SolveMeasure and
 * SolveDoubleMeasure collect the placed points of every study and scale the numeric result by its
 * kind, and a "Media(...)" script averages standardized scores of other calculations. Byte-file
 * helpers and a native JPEG check complete the class.
 */
namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    using Zenvidor.Panacea.Gioconda.Commons;
    using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
    using static Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.Draw;
    using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;

    public static class TreatmentCommonFunctions
    {
        /// <summary>
        /// Both strings are marshalled by reference and the native routine reports its outcome as a
        /// single byte.
        /// </summary>
        [DllImport("VerificarJPG.dll", EntryPoint = "VerificarFirmaJPG", ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern byte VerificarFirmaJPG(ref string clavePublica, ref string JpgPath);

        /// <summary>
        /// Returns default(Point), i.e. (0,0), for every failure: a non-synthetic point not placed,
        /// a script that yields no point, or any exception. SolveOperation relies on (0,0) to mean
        /// "not entered".
        /// </summary>
        public static Point CalculatePoint(DistinctivePoint calculatedPoint, List<DistinctivePointEntity> puntosInsertados, List<ContourEntity> contourEnities, bool recalcular, Point? vv1, Point? vv2)
        {
            try
            {
                // With recalcular false, a point already placed with the same taxonomy Id wins
                // over its calculation; the first match in the list is returned.
                if (!recalcular)
                {
                    foreach (DistinctivePointEntity puntosIn in puntosInsertados)
                        if (puntosIn.BoundTaxonomyElement.Id.Equals(calculatedPoint.Id))
                            return puntosIn.Position;
                }
                if (calculatedPoint.IsSynthetic)
                {
                    OparationReturnType returnType;
                    ContourEntity parent = null;
                    // The contour whose DistinctivePoints contain this point becomes the parent,
                    // and the last match in the list is the one kept. The parent supplies the
                    // "parentPointCollection" script variable.
                    if (contourEnities != null)
                        foreach (ContourEntity contourEntity in contourEnities)
                            foreach (DistinctivePoint distPoint in ((Contour)contourEntity.BoundTaxonomyElement).DistinctivePoints)
                                if (calculatedPoint.Id.Equals(distPoint.Id))
                                    parent = contourEntity;

                    // The contour list is passed on so that nested calculations inside the script
                    // can find their own parent contours.
                    object operationResult = TreatmentCommonFunctions.SolveOperation(calculatedPoint.Calculation.ActualParameterCollection, calculatedPoint.Calculation.Operation, puntosInsertados,contourEnities,parent, out returnType,vv1,vv2);
                    if (returnType != OparationReturnType.Point)
                    {
                        Log.AddEntry("El calculo del punto calculado \"" + calculatedPoint.Name + "\" no devuelve un punto", LogType.WARNING, VerboseMode.NORMAL, true);
                        return new Point();
                    }
                    else
                        return (Point)operationResult;
                }
                else
                {
                    Log.AddEntry("El punto \"" + calculatedPoint.Name + "\" no ha sido introducido", LogType.WARNING, VerboseMode.NORMAL, false);
                    return new Point();
                }
            }
            catch
            {
                Log.AddEntry("El punto \"" + calculatedPoint.Name + "\" no es calculable", LogType.WARNING, VerboseMode.NORMAL, true);
                return new Point();
            }

        }

        /// <summary>
        /// Convenience overload that discards the script variables dictionary.
        /// </summary>
        public static object SolveOperation(IList<ActualParameter> actualParameters, Operation operation, List<DistinctivePointEntity> puntosInsertados, List<ContourEntity> contourEntities, ContourEntity parent, out OparationReturnType returnType , Point? vv1, Point? vv2)
        {

            Dictionary<string, object> variable;
            return SolveOperation(actualParameters, operation, puntosInsertados, contourEntities, parent, out returnType, out variable, vv1,vv2);
        }

        public delegate List<Exception> LockEvent(bool islock);

        public delegate List<Exception> SaveEvent(Treatment treatment, string invoker);

        /// <summary>
        /// Gathers the placed points from every study's distinctive point layer. It passes null for
        /// the contours and the parent, so scripts reached from here never receive
        /// "parentPointCollection".
        /// </summary>
        private static double SolveMeasure(Calculation calculation, Treatment treatment, double scaleInkCanvaTo_mm,Point? vv1, Point? vv2 )
        {
            List<DistinctivePointEntity> puntosInsertados = new List<DistinctivePointEntity>();
            List<ContourEntity> contourEntities = new List<ContourEntity>();

            foreach (var study in treatment.StudyCollection)
            {
                foreach (DistinctivePointEntity distinctiveEntities in study.LayersStudy.DistinctivePointLayer.Entities)
                {
                    puntosInsertados.Add(distinctiveEntities);
                }
            }

            OparationReturnType returnType;
            var operationResult = TreatmentCommonFunctions.SolveOperation(calculation.ActualParameterCollection, calculation.Operation, puntosInsertados,null,null,out returnType,vv1,vv2);

            // Angles are returned unchanged, scalars are converted from canvas units to
            // millimetres, and proportions become percentages. For example, a scalar of 42 with a
            // scale of 0.1 gives 4.2, and a proportion of 0.35 gives 35.
            if (returnType == OparationReturnType.Angle)
                return (double)operationResult;

            else if (returnType == OparationReturnType.Scalar)
                return (double)operationResult*scaleInkCanvaTo_mm;

            else if (returnType == OparationReturnType.Proportion)
                return (double)operationResult * 100;

            else
            {
                // A non-numeric or failed result comes back as 0, which callers cannot tell apart
                // from a genuine zero.
                Log.AddEntry("El calculo \"" + calculation.Name + "\" no devuelve un valor numérico", LogType.INFO, VerboseMode.NORMAL, false);
                return 0;

            }

        }

        /// <summary>
        /// A script that starts exactly with "Media(" is never executed. Its text is read as a list
        /// of calculation names whose standardized scores are averaged; any other script is solved
        /// directly.
        /// </summary>
        public static double SolveMeasure(Calculation calculation, GiocondaModel giocondaModel, Treatment treatment, double scaleInkCanvaTo_mm,Point? vv1, Point? vv2)
        {
            double measure;

            if (!calculation.Operation.OperationScript.StartsWith("Media("))
            {
                measure = SolveMeasure(calculation, treatment, scaleInkCanvaTo_mm,vv1,vv2);
            }
            else
            {
                // For example, "Media(A,B)" becomes "A,B)", then "A,B", then the names ["A","B"].
                // Names must match Calculation.Name exactly, so a space after a comma becomes part
                // of the next name.
                var measuresNames = calculation.Operation.OperationScript.Remove(0, "Media(".Length);

                measuresNames = measuresNames.Replace(")", "");

                var measures = measuresNames.Split(',');

                Dictionary<Calculation, double> measureDic = new Dictionary<Calculation, double>();

                foreach (var measureName in measures)
                {
                    var calcMeasure = giocondaModel.Calculations.FirstOrDefault(x => (x).Name.Equals(measureName));

                    var value = SolveMeasure(calcMeasure, treatment, scaleInkCanvaTo_mm,vv1,vv2);

                    // The dictionary is keyed by Calculation, so listing the same name twice makes
                    // Add throw.
                    measureDic.Add(calcMeasure, value);
                }

                // The norms are chosen using the first study's main image date, so an empty
                // StudyCollection makes First() throw.
                var studyDate = treatment.StudyCollection.First().MainImageDate;
                measure = 0;
                foreach (var iMeasure in measureDic)
                {
                    // The norm entry is chosen by the patient's sex, race and birthday together
                    // with the study date.
                    var standardKey = iMeasure.Key.GetKey(treatment.TreatmentData.Patient.Sex, treatment.TreatmentData.Patient.Race, treatment.TreatmentData.Patient.BirthDay, studyDate);
                    // Each measure contributes the floor of its z-score. For example, value 85,
                    // normal 80 and deviation 3 give 1.67, floored to 1; value 75 gives -1.67,
                    // floored to -2.
                    measure += Math.Floor((iMeasure.Value - iMeasure.Key.MeasureStandardData[standardKey].Normal) / iMeasure.Key.MeasureStandardData[standardKey].Deviation);
                }
                // Split always yields at least one name, so the count is never zero. For example,
                // scores 1 and -2 average to -0.5.
                measure /= measureDic.Count;
            }

            return measure;

        }



        /// <summary>
        /// Solves a calculation without contours. Any exception is logged, returnType becomes Error
        /// and the result is null.
        /// </summary>
        public static object SolveCalculation(Calculation calculation, List<DistinctivePointEntity> puntosInsertados, out OparationReturnType returnType, Point? vv1, Point? vv2)
        {
            object result = null;
            try
            {
                Log.AddEntry("Comienzo de la resolución del  cáculo \"" + calculation.Name + "\"", LogType.INFO, VerboseMode.DEBUG, false);

                result = SolveOperation(calculation.ActualParameterCollection, calculation.Operation, puntosInsertados, null, null,out returnType,vv1,vv2);

                if (returnType == OparationReturnType.Error)
                {
                    Log.AddEntry("El cáculo \"" + calculation.Name + "\" a producido un error al evaluarse.", LogType.INFO, VerboseMode.NORMAL, false);
                }
                Log.AddEntry("Cálculo \"" + calculation.Name + "\" terminado", LogType.INFO, VerboseMode.DEBUG, false);
            }
            catch (Exception ex)
            {
                GenericLog<Zenvidor.Panacea.Gioconda.Commons.Log>.AddException(ex);
                returnType = OparationReturnType.Error;
            }

            return result;
        }

        /// <summary>
        /// Este CanculatePoint puede devolver las variables computadas en el calculo del punto. Utilizado en la visualización de las conexiones.
        /// </summary>
        public static Point CalculatePoint(DistinctivePoint calculatedPoint, List<DistinctivePointEntity> puntosInsertados, List<ContourEntity> contourEnities, out Dictionary<string, object> variables, bool recalcular, Point? vv1, Point? vv2)
        {
            // Stays null when a placed point is returned or the point is not synthetic, because
            // then no script runs.
            variables = null;
            try
            {
                if (!recalcular)
                {
                    foreach (DistinctivePointEntity puntosIn in puntosInsertados)
                        if (puntosIn.BoundTaxonomyElement.Id.Equals(calculatedPoint.Id))
                            return puntosIn.Position;
                }
                if (calculatedPoint.IsSynthetic)
                {
                    OparationReturnType returnType;
                    object operationResult;
                    ContourEntity parent = null;
                    foreach (ContourEntity contourEntity in contourEnities)
                        foreach (DistinctivePoint distPoint in ((Contour)contourEntity.BoundTaxonomyElement).DistinctivePoints)
                            if (calculatedPoint.Id.Equals(distPoint.Id))
                                parent = contourEntity;

                    // This is the only path that fills variables, which hold the parameters and
                    // the script's outputs.
                    operationResult = TreatmentCommonFunctions.SolveOperation(calculatedPoint.Calculation.ActualParameterCollection, calculatedPoint.Calculation.Operation, puntosInsertados, contourEnities, parent, out returnType, out variables, vv1, vv2);
                    if (returnType != OparationReturnType.Point)
                    {
                        Log.AddEntry("El calculo del punto calculado \"" + calculatedPoint.Name + "\" no devuelve un punto", LogType.INFO, VerboseMode.NORMAL, false);
                        return new Point();
                    }
                    else
                        return (Point)operationResult;
                }
                else
                {
                    Log.AddEntry("El punto \"" + calculatedPoint.Name + "\" no ha sido introducido", LogType.WARNING, VerboseMode.NORMAL, false);
                    return new Point();
                }
            }
            catch
            {
                Log.AddEntry("El punto \"" + calculatedPoint.Name + "\" no es calculable", LogType.WARNING, VerboseMode.NORMAL, false);
                return new Point();
            }

        }

        /// <summary>
        /// Resuelve una operación  y se le puede pasar una variable por referencia con los resultados del la resolución de la operación. Útil para los cálculos de los puntos de conexión
        /// </summary>
        public static object SolveOperation(IList<ActualParameter> actualParameters, Operation operation, List<DistinctivePointEntity> puntosInsertados, List<ContourEntity> contourEntities, ContourEntity parent, out OparationReturnType returnType, out Dictionary<string, object> variables, Point? vv1, Point? vv2)
        {
            // Every call builds a fresh dictionary, so recursive calls never share variables with
            // their caller.
            object result = null;
            Dictionary<ActualParameter, ParameterBase> dicParameters = new Dictionary<ActualParameter, ParameterBase>();
            variables = new Dictionary<string, object>();
            object variable = null;
            // Error is the starting value, so an operation with no resolvable parameters and an
            // unknown result type still reports failure.
            returnType = OparationReturnType.Error;


            Log.AddEntry("Comienzo de la resolución de la operación \"" + operation.Name + "\"", LogType.INFO, VerboseMode.DEBUG, false);
            // Actual parameters are paired positionally with the operation's formal parameters.
            // There must be at least as many actual parameters as formal ones, and any extra
            // actual parameter has no entry, so the lookup further down throws.
            for (int parameterNum = 0; parameterNum < operation.Parameters.Count; parameterNum++)
            {
                dicParameters.Add(actualParameters[parameterNum], operation.Parameters[parameterNum]);
            }

            foreach (var actualParameter in actualParameters)
            {
                if (actualParameter.IsLiteralValue)
                {
                    // A ListParameterItem literal is unwrapped to its Value before being handed to
                    // the script.
                    if (actualParameter.LiteralValue is ListParameterItem)
                        variable = ((ListParameterItem)actualParameter.LiteralValue).Value;
                    else
                        variable = actualParameter.LiteralValue;
                }
                else
                {

                    Log.AddEntry("Comienzo de la resolución del parameter con id :** " + actualParameter.Id + " ** para el parametro \"" + dicParameters[actualParameter].Name + "\" de la operación: " + operation.Name, LogType.INFO, VerboseMode.DEBUG, false);
                    if (actualParameter.CalculatedValue is Calculation)
                    {
                        ContourEntity calculationParent = null;
                        // The contour whose CalculatedPoints include this nested calculation
                        // becomes that calculation's parent, and the last match is kept.
                        if (contourEntities != null)
                        {
                            foreach (ContourEntity contourEntity in contourEntities)
                                foreach (Calculation calculation in ((Contour)contourEntity.BoundTaxonomyElement).CalculatedPoints)
                            {
                                if (actualParameter.CalculatedValue.Id == calculation.Id)
                                    calculationParent = contourEntity;
                            }
                        }
                        Calculation child = (Calculation)actualParameter.CalculatedValue;
                        // The recursive call sets returnType, which decides below whether the
                        // value is converted to a PuntoBoo.
                        variable = TreatmentCommonFunctions.SolveOperation(child.ActualParameterCollection, child.Operation, puntosInsertados, contourEntities, calculationParent, out returnType, vv1,vv2);
                    }
                    else if (actualParameter.CalculatedValue is DistinctivePoint)
                    {
                        // recalcular is false, so a point the user already placed is used in
                        // preference to its calculation.
                        variable = TreatmentCommonFunctions.CalculatePoint((DistinctivePoint)actualParameter.CalculatedValue, puntosInsertados, contourEntities, false,vv1,vv2);
                        returnType = OparationReturnType.Point;
                        Log.AddEntry("El parametro \"" + dicParameters[actualParameter].Name+ "\" ha sido sustituido por el punto: " + actualParameter.CalculatedValue.Name + " con valor: (" + ((Point)variable).X + "," + ((Point)variable).Y + ")", LogType.INFO, VerboseMode.DEBUG, false);
                        // A resolved point at (0,0) is CalculatePoint's failure value. The whole
                        // operation stops here, returning null with Error.
                        if (((Point)variable).X == 0 && ((Point)variable).Y == 0)
                        {
                            Log.AddEntry("El parametro \"" + dicParameters[actualParameter].Name + "\" no podido ser sustituido por el punto: " + actualParameter.CalculatedValue.Name + ". Probablemente no haya sido introducido", LogType.INFO, VerboseMode.NORMAL, false);
                            returnType = OparationReturnType.Error;
                            return null;
                        }
                    }
                    else
                    {
                        Log.AddEntry("El actual parameter con id :** " + actualParameter.Id + " ** para el parametro \"" + dicParameters[actualParameter].Name + "\" de la operación: " + operation.Name + " no puede evaluarse. (Probablemente sea un parametro calculado)", LogType.INFO, VerboseMode.NORMAL, false);
                        variable = null;
                        returnType = OparationReturnType.Error;

                    }
                    // Scripts receive points as PuntoBoo objects carrying X and Y, not as WPF
                    // Points.
                    if (returnType == OparationReturnType.Point)
                        variable = new PuntoBoo() { PuntoX = ((Point)variable).X, PuntoY = ((Point)variable).Y };

                    // An error in a nested parameter is only logged, and evaluation carries on
                    // with the remaining parameters.
                    if (returnType == OparationReturnType.Error)
                        Log.AddEntry("La evaluación del actual parameter con id :** " + actualParameter.Id + " ** para el parametro \"" + dicParameters[actualParameter].Name + "\" de la operación: " + operation.Name + " a generado un error.", LogType.INFO, VerboseMode.NORMAL, false);


                    Log.AddEntry("Fin de la resolución del parameter con id :** " + actualParameter.Id + " ** para el parametro \"" + dicParameters[actualParameter].Name + "\" de la operación: " + operation.Name, LogType.INFO, VerboseMode.DEBUG, false);

                   

                }
                // Each variable is named after its formal parameter, so two formal parameters with
                // the same name make Add throw.
                variables.Add(dicParameters[actualParameter].Name, variable);
            }
            if (parent != null)
            {
                variables.Add("parentPointCollection", parent.PointCollection);
            }
            // VV1 and VV2 are supplied only when both have a value.
            if (vv1.HasValue&&vv2.HasValue)
            {
                variables.Add("VV1", new PuntoBoo { PuntoX=vv1.Value.X, PuntoY=vv1.Value.Y});
                variables.Add("VV2", new PuntoBoo { PuntoX = vv2.Value.X, PuntoY = vv2.Value.Y });
            }

            // The same dictionary is both the input and the by-ref output, so the script's results
            // land beside the inputs. A failed script is only logged, and its results are still
            // read below.
            bool succeed = Scripts.Execute(variables, operation.OperationScript, out variables);
            if (!succeed)
            {
                Log.AddEntry("El script de la operacion \"" + operation.Name + "\" contiene algún error", LogType.WARNING, VerboseMode.NORMAL, false);
            }

            try
            {
                // The result is read according to the data type name. "Point" reads ResultPoint
                // and "Double" reads ResultDouble, with the measure kind taken from the ResultType
                // name. A missing key or wrong type throws and is turned into Error. Any other
                // name leaves result null and returnType as the last parameter resolution set it.
                switch (operation.ResultType.DataType.Name)
                {
                    case "Point":
                        result = new Point(((PuntoBoo)variables["ResultPoint"]).PuntoX, ((PuntoBoo)variables["ResultPoint"]).PuntoY);
                        returnType = OparationReturnType.Point;
                        break;
                    case "Double":
                        result = (double)variables["ResultDouble"];
                        if ((operation.ResultType).Name == "Escalar")
                            returnType = OparationReturnType.Scalar;
                        else if ((operation.ResultType).Name == "Angulo")
                            returnType = OparationReturnType.Angle;
                        else if ((operation.ResultType).Name == "Proporción")
                            returnType = OparationReturnType.Proportion;
                        else
                            returnType = OparationReturnType.Error;
                        break;
                    case "Error":
                        result = null;
                        returnType = OparationReturnType.Error;
                        break;
                    default:
                        break;
                }
            }
            catch
            {
                Log.AddEntry("El script de la operacion \"" + operation.Name + "\" contiene algún error", LogType.WARNING, VerboseMode.NORMAL, false);
                result = null;
                returnType = OparationReturnType.Error;
            }
            Log.AddEntry("Operación \"" + operation.Name + "\" terminada", LogType.INFO, VerboseMode.DEBUG, false);
            return result;
        }

        /// <summary>
        /// Works like the private SolveMeasure but also returns the script variables. It does not
        /// interpret "Media(" scripts, and it returns proportions without the ×100 scaling.
        /// </summary>
        public static double SolveDoubleMeasure(Calculation calculation, GiocondaModel giocondaModel, Treatment treatment, double scaleInkCanvaTo_mm, out Dictionary<string, object> variables, Point? vv1, Point? vv2)
        {
            List<DistinctivePointEntity> puntosInsertados = new List<DistinctivePointEntity>();
            List<ContourEntity> contourEntities = new List<ContourEntity>();

            foreach (var study in treatment.StudyCollection)
            {
                foreach (DistinctivePointEntity distinctiveEntities in study.LayersStudy.DistinctivePointLayer.Entities)
                {
                    puntosInsertados.Add(distinctiveEntities);
                }
            }

            OparationReturnType returnType;
            object operationResult = TreatmentCommonFunctions.SolveOperation(calculation.ActualParameterCollection, calculation.Operation, puntosInsertados, null, null, out returnType, out variables, vv1,vv2);

            if (returnType == OparationReturnType.Angle)
                return (double)operationResult;

            else if (returnType == OparationReturnType.Scalar)
                return (double)operationResult * scaleInkCanvaTo_mm;

            else if (returnType == OparationReturnType.Proportion)
                return (double)operationResult;

            else
            {
                Log.AddEntry("El calculo \"" + calculation.Name + "\" no devuelve un valor numérico", LogType.INFO, VerboseMode.NORMAL, false);
                return 0;

            }

        }


        /// <summary>
        /// Exceptions from File.ReadAllBytes reach the caller.
        /// </summary>
        public static byte[] ReadByteArrayFromFile(string fileName)
        {
            return File.ReadAllBytes(fileName);

        }


        /// <summary>
        /// FileMode.Create overwrites an existing file. Any exception is swallowed and reported as
        /// false.
        /// </summary>
        public static bool WriteByteArrayToFile(byte[] buff, string fileName)
        {
            bool writeResult = false;

            try
            {
                using (var filewriteStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
                using (BinaryWriter binWriter = new BinaryWriter(filewriteStream))
                {
                    binWriter.Write(buff);

                    // Closing the BinaryWriter flushes it and closes the FileStream under it.
                    binWriter.Close();
                }

                writeResult = true;
            }
            catch (Exception)
            {
            }

            return writeResult;
        }

        /// <summary>
        /// Returns true only when the native routine returns 1 for the fixed key and the given
        /// path.
        /// </summary>
        public static bool VerificarFirmaImagenJpg(string path)
        {
            //clave a comparar
            string clave = "3027022100CF7F94826317CF556E9FBF5C3974E35A73E9BF2F8F1D84B0FD1772C7B3A0829102022725";
            //clave publica
            return TreatmentCommonFunctions.VerificarFirmaJPG(ref clave, ref path) == 1;
        }
    }
}

/*
 * Saves the report being edited in ReportsMenu and builds display names for guide lines.
 * GuardarReport and FinalizarReport run the same steps: show a loading window, refuse to save a
 * superposition report while any sketch on its pages lacks a reference line or distinctive point,
 * otherwise hand the report to NewGiocondaModel.AddReportAndSaveModel, and hide the window in a
 * finally block. They differ in how they report failure. ComponerNombre names a guide line from
 * its calculated end points, using ExtraerNombrePorPunto to phrase each point from the script of
 * its calculus.
 */
using System;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using System.Linq;
using System.Windows;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule
{
    public static class Functions
    {
        /// <summary>
        /// Guarda el documento y devuelve el documento guardado para su impresión
        /// </summary>
        /// <param name="bytesSerializados"></param>
        /// <returns></returns>
        public static Report GuardarReport(out byte[] bytesSerializados)
        {
            Report reporte = null;
            bytesSerializados = new byte[0];
            try
            {
                Cargando.MostrarVentanaCargando("Guardando Informe");
                bool superpositionInvalida = false;

                if (ReportsMenu.EditingReport.IsSuperPosition)
                {
                    // Only direct children of each page that are SketchElement are checked. The
                    // inner break stops at the first sketch missing either setting and the outer
                    // break then stops the page loop, so a failure on page 2 means page 3 is never
                    // scanned.
                    foreach (var page in ReportsMenu.EditingReport.Pages)
                    {
                        foreach (var sktElement in page.Children.OfType<SketchElement>())
                        {
                            if (sktElement.SuperpositionReferenceLineDraw == null || sktElement.SuperpositionNewDistintivePoint == null)
                            {
                                superpositionInvalida = true;
                                break;
                            }
                        }

                        if (superpositionInvalida)
                        {
                            break;
                        }
                    }
                }

                // When the check fails nothing is saved; the user only gets a message explaining
                // what to set in the drawing's superposition properties.
                if (superpositionInvalida)
                {
                    CustomMessage.Show("No se puede guardar la Cefalometria superposición",
                        "Alguna de las páginas contiene un dibujo el cual no tiene establecida un plano o un punto de referencia para realizar la superposición. Vaya a las opciones del dibujo y las propiedades de superposición establecca la recta y el punto de superposición",
                        MessageBoxButton.OK, CustomMessageType.Info);
                    reporte = null;
                }
                else
                {
                    if (ReportsMenu.EditingReport != null)
                    {
                        NewGiocondaModel.AddReportAndSaveModel(ReportsMenu.EditingReport, null);
                        reporte = ReportsMenu.EditingReport;

                    }
                }
            }
            finally
            {
                // Runs on success, refusal or exception, so the loading window never stays open;
                // exceptions from saving still reach the caller, as this method has no catch.
                Cargando.OcultarVentanaCargando();
            }
            return reporte;
        }

        public static bool? FinalizarReport(out byte[] bytesSerializados)
        {
            // Three-state result: true when the check passes and saving throws nothing, null when
            // the superposition check blocks saving, false when any exception is thrown in the try
            // block.
            bool? workSpaceCreated = true;
            bytesSerializados = new byte[0];
            try
            {
                Cargando.MostrarVentanaCargando("Guardando y cerrando Informe");
                bool superpositionInvalida = false;

                if (ReportsMenu.EditingReport.IsSuperPosition)
                {
                    foreach (var page in ReportsMenu.EditingReport.Pages)
                    {
                        foreach (var sktElement in page.Children.OfType<SketchElement>())
                        {
                            if (sktElement.SuperpositionReferenceLineDraw == null || sktElement.SuperpositionNewDistintivePoint == null)
                            {
                                superpositionInvalida = true;
                                break;
                            }
                        }

                        if (superpositionInvalida)
                        {
                            break;
                        }
                    }
                }

                if (superpositionInvalida)
                {
                    CustomMessage.Show("No se puede guardar la Cefalometria superposición",
                        "Alguna de las páginas contiene un dibujo el cual no tiene establecida un plano o un punto de referencia para realizar la superposición. Vaya a las opciones del dibujo y las propiedades de superposición establecca la recta y el punto de superposición",
                        MessageBoxButton.OK, CustomMessageType.Info);
                    workSpaceCreated = null;
                }
                else
                {
                    if (ReportsMenu.EditingReport != null)
                    {
                        NewGiocondaModel.AddReportAndSaveModel(ReportsMenu.EditingReport, null);

                    }
                }
            }
            catch (Exception)
            {
                // Any exception, including one from the save itself, is swallowed and reported
                // only as false; the finally block then hides the loading window.
                workSpaceCreated = false;
            }
            finally
            {
                Cargando.OcultarVentanaCargando();
            }
            return workSpaceCreated;
        }

        /// <summary>
        /// Builds a name for a guide line and also writes it into parametro.Name. Any element that
        /// is not a NewGuideLine, or a line with no calculated end point, gets an empty name.
        /// </summary>
        public static string ComponerNombre(GiocondaElement parametro)
        {
            string nombre = "";
            bool puntosCalculados = false;
            if (parametro is NewGuideLine)
            {
                var recta = parametro as NewGuideLine;
                if (recta.PointA is AuxCalculatedPoint)
                {
                    nombre += ExtraerNombrePorPunto(recta.PointA);
                    puntosCalculados = true;
                }
                if (recta.PointB is AuxCalculatedPoint)
                {
                    // The separator is added only when PointA gave a part: both points calculated
                    // give "A x B", only PointB calculated gives just "B".
                    if (puntosCalculados)
                    {
                        nombre += " x ";
                    }

                    nombre += ExtraerNombrePorPunto(recta.PointB);
                }
            }
            parametro.Name = nombre;
            return nombre;
        }

        /// <summary>
        /// Método que permite extraer características específicas de puntos para determinar el nombre, se lanza desde el método ComponerNombre
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public static string ExtraerNombrePorPunto(GiocondaElement point)
        {
            string resultado = "";
            // The as cast yields null for anything but an AuxCalculatedPoint; ComponerNombre only
            // passes points it has already tested with is.
            var p = point as AuxCalculatedPoint;
            // A perpendicular-line script takes the point as parameter 0 and the line as parameter
            // 1: every "PLANO" is removed from the line name and the point abbreviation goes in
            // brackets, so a line named "PLANOX" with point "P" yields "PLANO PERPENDICULAR A X
            // (P)".
            if (p.Calculus.Operation.Script.Contains("RectaPerpP"))
            {
                resultado = "PLANO PERPENDICULAR A " + (p.Calculus.Parameters[1] as CalculatedParameter).GiocondaElement.Name.Replace("PLANO", "") + " (" + ((p.Calculus.Parameters[0] as CalculatedParameter).GiocondaElement as NewDistinctivePoint).Abbreviation + ")";
            }
            // Checked second, so a script matching both patterns gets the intersection name; a
            // script matching neither leaves the result empty.
            if (p.Calculus.Operation.Script.Contains("Interseccion(R1,R2)"))
            {
                resultado = (p.Calculus.Parameters[0] as CalculatedParameter).GiocondaElement.Name + " x " + (p.Calculus.Parameters[1] as CalculatedParameter).GiocondaElement.Name;
            }


            return resultado;
        }
    }
}

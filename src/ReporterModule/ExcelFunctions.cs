/*
 * Builds a FlexCel workbook from a case's active study. It then either saves the workbook to a
 * path the user picks or uploads its bytes to the patient's Documentos folder on the remote
 * service. Both entry points share CreateFile, which makes one sheet for patient data and one
 * sheet per distinct measurement table. Every write goes through the single ExcelFile, with
 * ActiveSheet switched first, so sheet names, widths and cells land on whichever sheet is active.
 * Each cell is styled through StyleXls before its value is set, using the colors, borders and font
 * sizes of the table's StyleTable. For measures with norms, the font color is chosen by how many
 * deviations the value lies from the norm.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.GestionaLinkService;
using Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using System.Diagnostics;
using System.Windows;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.ReporterModule
{
    public sealed class ExcelFunctions
    {
        /// <summary>
        /// Picks which branch StyleXls applies. Values start at 1 so the int overload can cast a
        /// number straight to a member. Norma and DC1 to DC3 are the bands for a measure under one,
        /// one to two, two to three, and three or more deviations from its norm.
        /// </summary>
        public enum CellType
        {
            Cabeceras = 1,
            CabeceraPaciente = 2,
            Datos = 3,
            DatosPaciente = 4,
            Subtabla = 5,
            Norma = 6,
            DC1 = 7,
            DC2 = 8,
            DC3 = 9
        }

        #region Eventos CONTROLES

        /// <summary>
        /// Asks the user for a target path and builds the workbook there; cancelling the dialog
        /// writes nothing.
        /// </summary>
        public static void ExportarExcel(Case caso)
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog
            {
                FileName = caso.Patient.FullName + "_" + DateTime.Now.ToShortDateString().Replace('/', '-'),
                Filter = "Excel files (*.xlsx)|*.xlsx",
                AddExtension = true,
                FilterIndex = 2,
                RestoreDirectory = true,
                OverwritePrompt = true,
                Title = "Exportar a Excel el tratamiento de Gioconda (.xlsx)"
            };

            // ShowDialog is modal, and only OK leads to CreateAndSaveFile.
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string ruta = saveFileDialog1.FileName;
                CreateAndSaveFile(ruta, caso);
            }
        }

        /// <summary>
        /// Builds the same workbook as the local export but keeps it in memory and uploads its
        /// bytes as a new file in the patient's documents folder. Nothing is sent when that folder
        /// can be neither found nor created.
        /// </summary>
        public static void ExportarExcelToGestiona(Case caso)
        {
            XlsFile xls = new XlsFile(true);
            CreateFile(xls, caso);
            // CreateFile leaves the last table sheet active; switching back to sheet 1 makes the
            // stored file open on the patient data.
            xls.ActiveSheet = 1;

            using (MemoryStream ms = new MemoryStream())
            {
                xls.Save(ms);
                // ToArray returns the whole stream content regardless of position, so the size
                // below matches the saved workbook exactly.
                Byte[] xlsBinary = ms.ToArray();

                int idCarpetaDocumentos = GetIdCarpetaDocuemtos(caso);

                // GetIdCarpetaDocuemtos returns -1 only after it has already shown the folder
                // creation error, so this branch just skips the upload.
                if (idCarpetaDocumentos > -1)
                {
                    // The document date is the study date, while the upload time is the current
                    // moment. The title joins the study name, its short date and the .xlsx
                    // extension.
                    FicheroDescriptor ficheroDescriptor = new FicheroDescriptor
                    {
                        IdFichero = 0,
                        BinaryFile = xlsBinary,
                        TamanyoFichero = xlsBinary.Length,
                        TipoFichero = FicheroType.Excel,
                        IdMembershipCreadorFichero = GestionaRequest.GetProfesionalLogadoId,
                        IdCarpetaAlmacenFichero = idCarpetaDocumentos,
                        FechaAltaFichero = DateTime.Now,
                        FechaFichero = caso.ActiveStudy.Date,
                        DescripcionFichero = "Estudio cefalométrico exportado desde Gioconda",
                        Path = "",
                        TituloFichero = caso.ActiveStudy.Name + " " + caso.ActiveStudy.Date.ToShortDateString() + ".xlsx",
                        NivelMaximoAccesoJerarquiaRol = 0
                    };

                    // Sends the descriptor and a flag set to true through the SetFichero request,
                    // asking for an int result.
                    object result = new GestionaRequest(10000).StartSyncRequest("SetFichero", new object[] { ficheroDescriptor, true }, typeof(int));

                    if (result is int)
                    {
                        CustomMessage.Show("Excel enviado", "El archivo está disponible en Gestiona en la ficha del paciente en el apartado de Documentos médicos", MessageBoxButton.OK, CustomMessageType.QUESTION);
                    }
                    else
                    {
                        CustomMessage.ShowGestionaError("guardar el excel en los documentos del paciente", result);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the id of the patient's folder named Documentos on the remote service and creates
        /// that folder when none exists. Returns -1 only when creation fails.
        /// </summary>
        public static int GetIdCarpetaDocuemtos(Case caso)
        {
            int idCarpetaDocumentos;
            // Folders are looked up by owner (the case's patient id), folder type Normal and the
            // name Documentos.
            object resultSetCarpetaAlmacenFichero = new GestionaRequest(10000).StartSyncRequest("GetCarpetaByIdPropietarioTipoCarpetaNombre", 
                new object[]{caso.GestionaIdPaciente, TipoCarpetaType.Normal, null, "Documentos"}, 
                typeof(int[]));
            int[] listCarpetas = resultSetCarpetaAlmacenFichero as int[];
            if (listCarpetas != null && listCarpetas.Any())
            {
                // When several folders match, the lowest id wins, so repeated exports keep landing
                // in the same folder; ids 42 and 17 give 17.
                idCarpetaDocumentos = listCarpetas.OrderBy(e => e).First();
            }
            else
            {
                // The new folder hangs under the case's own folder id. It is owned by the patient,
                // and the logged-in professional is recorded as its creator.
                CarpetaAlmacenFicherosDescriptor descriptorCarpeta = new CarpetaAlmacenFicherosDescriptor
                {
                    IdCarpetaAlmacenFichero = 0,
                    IdPropietarioCarpeta = caso.GestionaIdPaciente.Value,
                    IdCarpetaAlmacenFicheroPadre = caso.GestionaIdCarpeta.Value,
                    NombreCarpeta = "Documentos",
                    EsPublica = true,
                    IdMembershipCreadorCarpeta = GestionaRequest.GetProfesionalLogadoId,
                    CarpetaType = TipoCarpetaType.Normal
                };

                object retorno = new GestionaRequest(10000).StartSyncRequest("SetCarpetaAlmacenFichero",new object[]{descriptorCarpeta},typeof(int));
                // Any reply that is not an int is treated as an error object and passed to the
                // error dialog.
                if (retorno is int)
                {// devuelve el id de la carpeta.
                    idCarpetaDocumentos = (int)retorno;
                }
                else
                {
                    CustomMessage.ShowGestionaError("crear la carpeta de docuentos del paciente", retorno);
                    return -1;
                }
            }
            return idCarpetaDocumentos;
        }

        #endregion

        #region funciones

        /// <summary>
        /// Writes the workbook to the chosen path, then offers to open it.
        /// </summary>
        private static void CreateAndSaveFile(string ruta, Case caso)
        {
            var xls = new XlsFile(true);
            CreateFile(xls, caso);
            // Sheet 1 is made active before saving so the file opens on the patient data rather
            // than the last table.
            xls.ActiveSheet = 1;
            xls.Save(ruta);
            var result = CustomMessage.Show("Abrir excel", "¿Desea abrir el archivo excel recién creado?", MessageBoxButton.YesNo, CustomMessageType.QUESTION);
            if (result == MessageBoxResult.Yes)
            {
                // Process.Start with a file path opens it in the program the system associates
                // with .xlsx files.
                Process.Start(ruta);
            }
        }

        /// <summary>
        /// Fills xls with one patient sheet followed by one sheet per measurement table of the
        /// active study, in the order the study's reports list them. The study must have at least
        /// one table, because the first table also supplies the styles for the patient sheet.
        /// </summary>
        private static void CreateFile(ExcelFile xls, Case caso)
        {
            Study study = caso.ActiveStudy;

            var listPlantillas =
                study.Configuration.Reports.SelectMany(e => e.GetDependants<TableElement>()).Distinct().ToList();

            // One extra sheet for the patient data: with 3 tables the workbook gets 4 sheets, and
            // the tables go to sheets 2, 3 and 4.
            xls.NewFile(listPlantillas.Count + 1);

            // datos paciente.
            TableElement paciente = listPlantillas[0];
            CreateHojaPatient(caso.Patient, xls, paciente, caso);

            // i runs from 1 to the table count, so table i-1 goes to sheet i+1 and its name gets a
            // 1-based prefix, such as "1. " for the first table.
            for (int i = 1; i <= listPlantillas.Count; i++)
            {
                var clase = listPlantillas[i - 1];
                xls.ActiveSheet = i + 1;
                string name = i + ". " + clase.Name;
                xls.SheetName = name;

                // Set after the sheet switch because, like SheetName, it applies to the active
                // sheet. PrintHeaderXLS then overrides the width of each used column.
                xls.DefaultColWidth = 2925;

                int numberofcolumns = PrintHeaderXLS(clase, xls);

                // Aquí se hace el Excel con los valores de las medidas
                for (int index2 = 0; index2 < clase.Table.Children.Count; index2++)
                {
                    // Row 1 holds the headers, so child 0 goes to row 2 and each later child one
                    // row below.
                    int fila = index2 + 2;
                    var child = clase.Table.Children[index2];
                    if (child is SubTable)
                    {
                        // A subtable row is a band across every table column, up to
                        // numberofcolumns, with its name only in column 1.
                        StyleXls(xls, clase, numberofcolumns, fila, CellType.Subtabla);
                        xls.SetCellValue(fila, 1, child.Name);
                    }

                    else
                    {
                        // Every child that is not a SubTable is handled as a Measure.
                        var measure = child as Measure;

                        // evaluamos la formula
                        List<Line> lineasResultado;
                        // The formula is solved once per measure against the study's cephalometry,
                        // and the result is reused for every column of that row.
                        object formulaResultado = CaseCommonFunctions.SolveCalculation(measure.Calculus, study.Cephalometry, out lineasResultado);

                        // miramos si existe normas para esta medida para asignarle normales o 1d/2d
                        var normaDesviacion = CaseCommonFunctions.GetNormaDeviation(measure.Norms, study);
                        // A missing norm becomes 0 and a missing deviation becomes 1, so the ratio
                        // below never works on nulls.
                        double norma = normaDesviacion.Key ?? 0;
                        double desviacion = (double)(normaDesviacion.Value ?? 1);

                        // pintamos cada medida en las columnas.
                        for (int j = 0; j < clase.NewColumns.Count; j++)
                        {
                            int columna = j + 1;
                            NewColumn column = clase.NewColumns[j];

                            // tratamos datos para hacer datos de impresión
                            SolidBrush colorSolidBrush;
                            // Builds the column's text from the measure, the column definition,
                            // the study, the patient and the already solved formula result; the
                            // returned brush is not used for the sheet.
                            string text = NewPrintableChartEntity.FullSolveColumn("", measure, column, study.Cephalometry, study, study.ParentCase.Patient, study.MainImageDate, formulaResultado, out colorSolidBrush);

                            // pintamos la celda en función de la diferencia existente entre la norma y la medida.
                            if (Settings.GetNode<PrintersSettings>().ColorNorma && column.ColumnType == NewColumnType.StudyValue && formulaResultado is double)
                            {
                                if (measure.Norms.Count > 0)
                                {
                                    // Distance to the norm in deviations. For a value of 85 with
                                    // norm 82 and deviation 2, |85-82|/2 = 1.5, which lands in
                                    // DC1; 82.5 gives 0.25 and Norma; 89 gives 3.5 and DC3.
                                    double resta = Math.Abs(((double)formulaResultado - norma) / desviacion);
                                    if (resta < 1)
                                    {
                                        StyleXls(xls, clase, columna, fila, CellType.Norma);
                                    }
                                    else if (resta < 2)
                                    {
                                        StyleXls(xls, clase, columna, fila, CellType.DC1);
                                    }
                                    else if (resta < 3)
                                    {
                                        StyleXls(xls, clase, columna, fila, CellType.DC2);
                                    }
                                    else
                                    {
                                        StyleXls(xls, clase, columna, fila, CellType.DC3);
                                    }
                                }
                                else
                                {
                                    // A formula column of a measure without norms has nothing to
                                    // compare against, so it gets the plain data style.
                                    StyleXls(xls, clase, columna, fila, CellType.Datos);
                                }
                            }
                            else
                            {
                                StyleXls(xls, clase, columna, fila, CellType.Datos);
                            }
                            // Each cell is styled first, then receives its value.
                            xls.SetCellValue(fila, columna, text);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes seven label and value rows on sheet 1: name, last name, birth date, sex, race,
        /// study date and image date. Labels go in column 1 with the header style, values in column
        /// 2 with the data style, all colored from the given table's StyleTable.
        /// </summary>
        private static void CreateHojaPatient(Models.Treatment.Patient patient, ExcelFile xls, TableElement table, Case caso)
        {
            xls.ActiveSheet = 1;
            xls.SheetName = "Datos paciente";

            // fila advances after each pair and columna resets to 1, so row n holds the n-th label
            // in column A and its value in column B.
            int fila = 1;
            int columna = 1;
            StyleXls(xls, table, columna, fila, CellType.CabeceraPaciente);
            xls.SetCellValue(fila, columna, "Nombre");
            columna++;
            StyleXls(xls, table, columna, fila, CellType.DatosPaciente);
            xls.SetCellValue(fila, columna, patient.PatientName);
            fila++;

            columna = 1;
            StyleXls(xls, table, columna, fila, CellType.CabeceraPaciente);
            xls.SetCellValue(fila, columna, "Apellidos");
            columna++;
            StyleXls(xls, table, columna, fila, CellType.DatosPaciente);
            xls.SetCellValue(fila, columna, patient.PatientLastName);
            fila++;

            columna = 1;
            StyleXls(xls, table, columna, fila, CellType.CabeceraPaciente);
            xls.SetCellValue(fila, columna, "Fecha Nacimiento");
            columna++;
            StyleXls(xls, table, columna, fila, CellType.DatosPaciente);
            xls.SetCellValue(fila, columna, GlobalCommonFunctions.GetFechaChula(patient.BirthDay));
            fila++;

            columna = 1;
            StyleXls(xls, table, columna, fila, CellType.CabeceraPaciente);
            xls.SetCellValue(fila, columna, "Sexo");
            columna++;
            StyleXls(xls, table, columna, fila, CellType.DatosPaciente);
            // Any sex other than Female is written as "Hombre".
            string sexo = "Hombre";
            if (patient.Sex == Models.Taxonomy.Sex.Female)
            {
                sexo = "Mujer";
            }
            xls.SetCellValue(fila, columna, sexo);
            fila++;

            columna = 1;
            StyleXls(xls, table, columna, fila, CellType.CabeceraPaciente);
            xls.SetCellValue(fila, columna, "Raza");
            columna++;
            StyleXls(xls, table, columna, fila, CellType.DatosPaciente);
            // Race is written as the text its ToString returns.
            xls.SetCellValue(fila, columna, patient.Race.ToString());
            fila++;

            columna = 1;
            StyleXls(xls, table, columna, fila, CellType.CabeceraPaciente);
            xls.SetCellValue(fila, columna, "Fecha Estudio");
            columna++;
            StyleXls(xls, table, columna, fila, CellType.DatosPaciente);
            xls.SetCellValue(fila, columna, GlobalCommonFunctions.GetFechaChula(caso.ActiveStudy.Date));
            fila++;

            columna = 1;
            StyleXls(xls, table, columna, fila, CellType.CabeceraPaciente);
            xls.SetCellValue(fila, columna, "Fecha Radiografia");
            columna++;
            StyleXls(xls, table, columna, fila, CellType.DatosPaciente);
            xls.SetCellValue(fila, columna, GlobalCommonFunctions.GetFechaChula(caso.ActiveStudy.MainImageDate));
        }

        /// <summary>
        /// Genera y estiliza las cabeceras y devuelve el numero de columnas que ha generado
        /// </summary>
        /// <param name="clase"></param>
        /// <param name="xls"></param>
        /// <returns></returns>
        private static int PrintHeaderXLS(TableElement clase, ExcelFile xls)
        {
            // Aquí se hacen las cabeceras del Excel
            for (int index = 0; index < clase.NewColumns.Count; index++)
            {
                // FlexCel columns are 1-based, so header index 0 goes to column 1.
                int ext = index + 1;
                NewColumn header = clase.NewColumns[index];
                // Row 0 is passed here, but the Cabeceras style always formats row 1, which is
                // where the header text is written.
                StyleXls(xls, clase, ext, 0, CellType.Cabeceras);
                // Column width is in 1/256 of a character: a header width of 10 gives (10 + 0.75)
                // * 256 = 2752, and the cast to int drops any fraction.
                double width = (header.Width + 0.75) * 256; // 0.75 van unas pequeñas medidas de separacion de contenido.
                xls.SetColWidth(ext, (int)width);
                xls.SetCellValue(1, ext, header.Header);
            }

            // The count tells CreateFile how far subtable bands must reach.
            return clase.NewColumns.Count;
        }

        /// <summary>
        /// Lets callers pass the style as a plain number. 1 maps to Cabeceras and 9 to DC3; any
        /// other number falls into the default branch and styles nothing.
        /// </summary>
        private static void StyleXls(ExcelFile xls, TableElement table, int xlsColum, int xlsRow, int tipo)
        {
            StyleXls(xls, table, xlsColum, xlsRow, (CellType)tipo);
        }

        /// <summary>
        /// Every branch reads the cell's current visible format, changes it, registers it with
        /// AddFormat and applies the returned format index, so formatting not touched here is kept.
        /// Header and measure colors come from the table's StyleTable; only the band font colors
        /// come from the global measure settings.
        /// </summary>
        private static void StyleXls(ExcelFile xls, TableElement table, int xlsColum, int xlsRow, CellType tipo)
        {
            TFlxFormat fmt;
            switch (tipo)
            {
                case CellType.Cabeceras:
                    // Header styling always targets row 1, whatever xlsRow holds.
                    fmt = xls.GetCellVisibleFormatDef(1, xlsColum);
                    fmt.Borders.Right.Style = TFlxBorderStyle.Thick;
                    fmt.Borders.Right.Color = Color.FromArgb(table.StyleTable.ColorLetraCabecera.R, table.StyleTable.ColorLetraCabecera.G, table.StyleTable.ColorLetraCabecera.B);
                    fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
                    fmt.FillPattern.FgColor = Color.FromArgb(table.StyleTable.ColorFondoCabecera.R, table.StyleTable.ColorFondoCabecera.G, table.StyleTable.ColorFondoCabecera.B);
                    fmt.Font.Color = Color.FromArgb(table.StyleTable.ColorLetraCabecera.R, table.StyleTable.ColorLetraCabecera.G, table.StyleTable.ColorLetraCabecera.B);
                    // Size20 is in twentieths of a point, so a size of 11 becomes 220; any
                    // fractional size is dropped before scaling.
                    fmt.Font.Size20 = ((int)table.StyleTable.FontSizeCabecera) * 20;
                    fmt.HAlignment = THFlxAlignment.center;
                    fmt.VAlignment = TVFlxAlignment.center;
                    xls.SetCellFormat(1, xlsColum, xls.AddFormat(fmt));
                    break;

                case CellType.CabeceraPaciente:
                    // Label and value columns are both widened to the same fixed width every time
                    // a patient cell is styled; repeating this per row changes nothing further.
                    xls.SetColWidth(xlsColum, 6582);
                    fmt = xls.GetCellVisibleFormatDef(xlsRow, xlsColum);
                    fmt.Borders.Bottom.Style = TFlxBorderStyle.Thick;
                    fmt.Borders.Bottom.Color = Color.FromArgb(table.StyleTable.ColorLetraCabecera.R, table.StyleTable.ColorLetraCabecera.G, table.StyleTable.ColorLetraCabecera.B);
                    fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
                    fmt.FillPattern.FgColor = Color.FromArgb(table.StyleTable.ColorFondoCabecera.R, table.StyleTable.ColorFondoCabecera.G, table.StyleTable.ColorFondoCabecera.B);
                    fmt.Font.Color = Color.FromArgb(table.StyleTable.ColorLetraCabecera.R, table.StyleTable.ColorLetraCabecera.G, table.StyleTable.ColorLetraCabecera.B);
                    fmt.Font.Size20 = 12 * 20;
                    fmt.HAlignment = THFlxAlignment.center;
                    fmt.VAlignment = TVFlxAlignment.center;
                    xls.SetCellFormat(xlsRow, xlsColum, xls.AddFormat(fmt));
                    break;

                // Plain measure cell: a thick right border in the header text color separates the
                // columns, over the measure background and text colors.
                case CellType.Datos:
                    fmt = xls.GetCellVisibleFormatDef(xlsRow, xlsColum);
                    fmt.Borders.Right.Style = TFlxBorderStyle.Thick;
                    fmt.Borders.Right.Color = Color.FromArgb(table.StyleTable.ColorLetraCabecera.R, table.StyleTable.ColorLetraCabecera.G, table.StyleTable.ColorLetraCabecera.B);
                    fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
                    fmt.FillPattern.FgColor = Color.FromArgb(table.StyleTable.ColorFondoMedida.R, table.StyleTable.ColorFondoMedida.G, table.StyleTable.ColorFondoMedida.B);
                    fmt.Font.Color = Color.FromArgb(table.StyleTable.ColorLetraMedida.R, table.StyleTable.ColorLetraMedida.G, table.StyleTable.ColorLetraMedida.B);
                    fmt.Font.Size20 = ((int)table.StyleTable.FontSizeMedida) * 20;
                    fmt.HAlignment = THFlxAlignment.center;
                    fmt.VAlignment = TVFlxAlignment.center;
                    xls.SetCellFormat(xlsRow, xlsColum, xls.AddFormat(fmt));
                    break;

                // Same layout as the patient label style, a thick bottom border, but with the
                // measure background, text color and font size.
                case CellType.DatosPaciente:
                    xls.SetColWidth(xlsColum, 6582);
                    fmt = xls.GetCellVisibleFormatDef(xlsRow, xlsColum);
                    fmt.Borders.Bottom.Style = TFlxBorderStyle.Thick;
                    fmt.Borders.Bottom.Color = Color.FromArgb(table.StyleTable.ColorLetraCabecera.R, table.StyleTable.ColorLetraCabecera.G, table.StyleTable.ColorLetraCabecera.B);
                    fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
                    fmt.FillPattern.FgColor = Color.FromArgb(table.StyleTable.ColorFondoMedida.R, table.StyleTable.ColorFondoMedida.G, table.StyleTable.ColorFondoMedida.B);
                    fmt.Font.Color = Color.FromArgb(table.StyleTable.ColorLetraMedida.R, table.StyleTable.ColorLetraMedida.G, table.StyleTable.ColorLetraMedida.B);
                    fmt.Font.Size20 = ((int)table.StyleTable.FontSizeMedida) * 20;
                    fmt.HAlignment = THFlxAlignment.center;
                    fmt.VAlignment = TVFlxAlignment.center;
                    xls.SetCellFormat(xlsRow, xlsColum, xls.AddFormat(fmt));
                    break;

                case CellType.Subtabla:
                    // Here xlsColum is the number of columns to band, not a single column. Cells 1
                    // to xlsColum on the row are filled, and only the last one gets the thick
                    // right border; with a count of 0 nothing is styled.
                    for (int i = 1; i <= xlsColum; i++)
                    {
                        fmt = xls.GetCellVisibleFormatDef(xlsRow, i);
                        if (i == xlsColum)
                        {
                            fmt.Borders.Right.Style = TFlxBorderStyle.Thick;
                            fmt.Borders.Right.Color = Color.FromArgb(table.StyleTable.ColorLetraCabecera.R, table.StyleTable.ColorLetraCabecera.G, table.StyleTable.ColorLetraCabecera.B);
                        }
                        fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
                        fmt.FillPattern.FgColor = Color.FromArgb(table.StyleTable.ColorFondoSubtabla.R, table.StyleTable.ColorFondoSubtabla.G, table.StyleTable.ColorFondoSubtabla.B);
                        fmt.Font.Color = Color.FromArgb(table.StyleTable.ColorLetraSubtabla.R, table.StyleTable.ColorLetraSubtabla.G, table.StyleTable.ColorLetraSubtabla.B);
                        fmt.Font.Size20 = ((int)table.StyleTable.FontSizeSubtabla) * 20;
                        fmt.HAlignment = THFlxAlignment.center;
                        fmt.VAlignment = TVFlxAlignment.center;
                        xls.SetCellFormat(xlsRow, i, xls.AddFormat(fmt));
                    }
                    break;
                // The four band styles differ only in font color, taken from the measure settings.
                // SetValues then adds the border, fill, size and alignment they share.
                case CellType.Norma:
                    fmt = xls.GetCellVisibleFormatDef(xlsRow, xlsColum);
                    SetColor(fmt, Settings.GetNode<MedidaSettings>().ColorNorma);
                    SetValues(xls, xlsColum, fmt, table, xlsRow);
                    break;
                case CellType.DC1:
                    fmt = xls.GetCellVisibleFormatDef(xlsRow, xlsColum);
                    SetColor(fmt, Settings.GetNode<MedidaSettings>().Color1D);
                    SetValues(xls, xlsColum, fmt, table, xlsRow);
                    break;
                case CellType.DC2:
                    fmt = xls.GetCellVisibleFormatDef(xlsRow, xlsColum);
                    SetColor(fmt, Settings.GetNode<MedidaSettings>().Color2D);
                    SetValues(xls, xlsColum, fmt, table, xlsRow);
                    break;
                case CellType.DC3:
                    fmt = xls.GetCellVisibleFormatDef(xlsRow, xlsColum);
                    SetColor(fmt, Settings.GetNode<MedidaSettings>().Color3D);
                    SetValues(xls, xlsColum, fmt, table, xlsRow);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Only the RGB parts are copied; the WPF color's alpha is dropped.
        /// </summary>
        private static void SetColor(TFlxFormat fmt, System.Windows.Media.Color color)
        {
            fmt.Font.Color = Color.FromArgb(color.R, color.G, color.B);
        }

        /// <summary>
        /// Finishes a band style with the same border, background, font size and alignment as the
        /// Datos style. It keeps the font color that SetColor already set, then registers and
        /// applies the format.
        /// </summary>
        private static void SetValues(ExcelFile xls, int xlsColum, TFlxFormat fmt, TableElement table, int xlsRow)
        {
            fmt.Borders.Right.Style = TFlxBorderStyle.Thick;
            fmt.Borders.Right.Color = Color.FromArgb(table.StyleTable.ColorLetraCabecera.R, table.StyleTable.ColorLetraCabecera.G, table.StyleTable.ColorLetraCabecera.B);
            fmt.FillPattern.Pattern = TFlxPatternStyle.Solid;
            fmt.FillPattern.FgColor = Color.FromArgb(table.StyleTable.ColorFondoMedida.R, table.StyleTable.ColorFondoMedida.G, table.StyleTable.ColorFondoMedida.B);
            fmt.Font.Size20 = ((int)table.StyleTable.FontSizeMedida) * 20;
            fmt.HAlignment = THFlxAlignment.center;
            fmt.VAlignment = TVFlxAlignment.center;
            xls.SetCellFormat(xlsRow, xlsColum, xls.AddFormat(fmt));
        }

        #endregion
    }
}

/*
 * Draws a table of cephalometric measurements onto a System.Drawing Graphics page. Every element
 * is laid out in millimetres and converted to page pixels through the parent page entity. Print
 * drives a fixed order: optional pre-header text, the column header band, one subheader band or
 * measurement row per table child, then the footer, and finally the drawn size in ChartWidth and
 * ChartHeight. The running offsets _offsetX_in_mm and _offsetY_in_mm are shared state that each
 * drawing method resets or advances, so the methods depend on that order. Cell text comes from the
 * static FullSolveColumn, which picks a value, norm, deviation, token or graded difference by
 * column type and falls back to a per-column script.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    /// <summary>
    /// The height, distance and separation fields below are in millimetres and are converted to
    /// page pixels only when a rectangle or text point is built.
    /// </summary>
    public class NewPrintableChartEntity : NewPrintableElement
    {
        #region Atributos
        /// <summary>
        /// Format for every numeric cell: fixed-point with two decimals under the current culture,
        /// so 81.9 prints as "81.90", or "81,90" where the culture uses a comma.
        /// </summary>
        private static readonly string DecimalStringConversion = "f2";
        private double ColumnSeparation = 1;
        private int DefaultSize = 11;
        private TableElement _chart;
        /// <summary>
        /// These initial brushes, fonts and sizes are replaced by the constructor helper from the
        /// table's StyleTable, so they only stand when that helper is not run.
        /// </summary>
        private Brush FooterBrush = new SolidColorBrush(Color.FromArgb(190, 25, 47, 107));
        private double FooterHeight = 3;
        private Brush HeaderBrush = new SolidColorBrush(Color.FromArgb(190, 25, 47, 107));
        private Brush HeaderBrushFont = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
        private string HeaderFont = "Trebuchet MS";
        private double HeaderHeight = 9;
        private double HeaderTextDistanceFromLeft = 3;
        private double HeaderTextDistanceFromTop = 2.91;
        /// <summary>
        /// Widest X offset reached, in mm. PrintHeader sets it to the full column run, or the first
        /// printed row sets it when no header is drawn, and Print turns it into ChartWidth at the
        /// end.
        /// </summary>
        private double _maxOffsetX;
        /// <summary>
        /// Running cursor within the table, in mm; X restarts at the initial position for every row
        /// while Y only grows.
        /// </summary>
        private double _offsetX_in_mm;
        private double _offsetY_in_mm;
        private NewPageEntity _pageEntityParent;
        private Point _posicionInicial;
        private Brush RowBrush = new SolidColorBrush(Color.FromArgb(190, 245, 245, 245));
        private Brush RowBrushFont = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
        private string RowFont = "Trebuchet MS";
        private double RowHeight = 4;
        private double RowTextDistanceFromLeft = 5;
        private double RowTextDistanceFromTop = 0.21;
        private double SeparationRowHeight = 3;
        private Brush SubHeaderBrush = new SolidColorBrush(Color.FromArgb(190, 185, 185, 185));
        private Brush SubHeaderBrushFont = new SolidColorBrush(Color.FromArgb(190, 25, 47, 107));
        private string SubHeaderFont = "Trebuchet MS";
        private double SubHeaderHeight = 5;
        private double SubHeaderTextDistanceFromLeft = 5;
        private double SubHeaderTextDistanceFromTop = 0.91;
        private Study _study;
        private DateTime _mainImageDate;
        private Cephalometry _cephalometry;
        /// <summary>
        /// Set after the header or a subheader band so the next measurement row gets 3 mm of extra
        /// height and its text moves down 3 mm; cleared once that row is drawn.
        /// </summary>
        private bool _isPreviewSubtableTop = false;
        /// <summary>
        /// Set by Print when the next table child is a subtable, giving the current row 2 mm of
        /// extra height below its text.
        /// </summary>
        private bool _isPreviewSubtableDown = false;
        /// <summary>
        /// The columns actually drawn, kept in a list separate from the table's own so the
        /// evaluation layout can replace them without touching the chart.
        /// </summary>
        private List<NewColumn> _newColumns;
        /// <summary>
        /// Static, so every instance shares it and the static FullSolveColumn writes it. PrintRow
        /// clears it per row; once a column returns "N.D.", the remaining columns of that row print
        /// "N.D." without being solved.
        /// </summary>
        private static string _lastValue = "";
        private bool _isEvaluacion = false;
        #region Colores de medidas relativas
        /// <summary>
        /// The four deviation colours are read from the MedidaSettings preferences when the
        /// instance is created; PrintRow picks one by how many norm deviations the study value lies
        /// from the norm.
        /// </summary>
        readonly Color COLOR_1DC = EasyPreferences.Settings.GetNode<MedidaSettings>().Color1D;

        readonly Color COLOR_2DC = EasyPreferences.Settings.GetNode<MedidaSettings>().Color2D;

        readonly Color COLOR_3DC = EasyPreferences.Settings.GetNode<MedidaSettings>().Color3D;

        readonly Color COLOR_NORMA = EasyPreferences.Settings.GetNode<MedidaSettings>().ColorNorma;
        #endregion
        #endregion

        #region Constructor

        /// <summary>
        /// Always uses the ordinary column layout. A Study supplies itself and its cephalometry;
        /// any other IStudiable is treated as a Treatment, whose case's active study supplies
        /// patient data and whose own cephalometry supplies the values.
        /// </summary>
        public NewPrintableChartEntity(TableElement chart, IStudiable study, NewPageEntity pageEntityParent)
            : base(chart)
        {
            if (study is Study)
            {
                NewPrintableChartEntityMethod(chart, study as Study, pageEntityParent, new Point(0, 0), study.Cephalometry);
            }
            else
            {
                Treatment trat = study as Treatment;
                NewPrintableChartEntityMethod(chart, trat.Case.ActiveStudy, pageEntityParent, new Point(0, 0), trat.Cephalometry);
            }
        }

        /// <summary>
        /// Only a Study or a retraced Treatment is initialised; for any other IStudiable _chart
        /// stays null and Print draws nothing. For a retraced treatment the evaluation flag is set
        /// before the helper runs, because the helper reads _isEvaluacion to build its columns.
        /// </summary>
        public NewPrintableChartEntity(TableElement chart, IStudiable study, NewPageEntity pageEntityParent, Point position)
            : base(chart)
        {
            if (study is Study)
            {
                NewPrintableChartEntityMethod(chart, study as Study, pageEntityParent, position, study.Cephalometry);
            }
            else
            {
                Treatment trat = study as Treatment;
                if (trat != null && trat.TreatmentType == TreatmentTypeEnum.Retrazado)
                {
                    _isEvaluacion = true;
                    NewPrintableChartEntityMethod(chart, trat.Case.ActiveStudy, pageEntityParent, position, trat.Cephalometry);
                }
            }
        }

        /// <summary>
        /// Shared constructor body: stores the sources, sizes each band from its StyleTable font
        /// size plus a fixed margin, copies the style colours and fonts, and builds the column
        /// list.
        /// </summary>
        private void NewPrintableChartEntityMethod(TableElement chart, Study study, NewPageEntity pageEntityParent, Point position, Cephalometry cephalometry)
        {
            _posicionInicial = position;
            _pageEntityParent = pageEntityParent;
            _chart = chart;
            _study = study;
            _mainImageDate = _study.MainImageDate;
            _cephalometry = cephalometry;
            HeaderHeight = NewPageEntity.ConvertPointToMM(chart.StyleTable.FontSizeCabecera) + 5; //Espacio que ocupa el texto más 5 mm que se suman por seguridad.
            FooterHeight = NewPageEntity.ConvertPointToMM(chart.StyleTable.FontSizePie) + 3; //Espacio que ocupa el texto más 3 mm que se suman por seguridad.
            SubHeaderHeight = NewPageEntity.ConvertPointToMM(chart.StyleTable.FontSizeSubtabla) + 2; //Espacio que ocupa el texto más 2 mm que se suman por seguridad.
            RowHeight = NewPageEntity.ConvertPointToMM(chart.StyleTable.FontSizeMedida) + 1.5; //Espacio que ocupa el texto más 1.5 mm que se suman por seguridad.
            SeparationRowHeight = 1; //Altura de la separación entre fases.

            ColumnSeparation = 1; // Separación entre las columnas

            HeaderTextDistanceFromTop = 2;
            HeaderTextDistanceFromLeft = 3;
            SubHeaderTextDistanceFromTop = 1;
            SubHeaderTextDistanceFromLeft = 1.5;
            RowTextDistanceFromTop = .21;
            RowTextDistanceFromLeft = 4;

            // Each style colour becomes a WPF brush here. The drawing code later casts these to
            // SolidColorBrush for ConvertBrush, so they must stay solid brushes.
            HeaderBrush = new SolidColorBrush(chart.StyleTable.ColorFondoCabecera);
            HeaderBrushFont = new SolidColorBrush(chart.StyleTable.ColorLetraCabecera);
            RowBrush = new SolidColorBrush(chart.StyleTable.ColorFondoMedida);
            SubHeaderBrush = new SolidColorBrush(chart.StyleTable.ColorFondoSubtabla);
            RowBrushFont = new SolidColorBrush(chart.StyleTable.ColorLetraMedida);
            FooterBrush = new SolidColorBrush(chart.StyleTable.ColorFondoPie);
            SubHeaderBrushFont = new SolidColorBrush(chart.StyleTable.ColorLetraSubtabla);
            HeaderFont = chart.StyleTable.FontTypeCabecera;
            SubHeaderFont = chart.StyleTable.FontTypeSubtabla;
            RowFont = chart.StyleTable.FontTypeMedida;

            _newColumns = _chart.NewColumns.ToList();

            // Evaluation layout: the table's first column widened to 70 mm, then a Clínica column
            // and an Alumno column. Through FullSolveColumn, the clinic column reads the active
            // study's cephalometry and the student column reads the treatment's.
            if (_isEvaluacion)
            {
                _newColumns.Clear();
                NewColumn apoyoInicial = (NewColumn)_chart.NewColumns[0].Clone();
                int count = _chart.NewColumns.Count;
                apoyoInicial.Width = 70;
                NewColumn studentColumn = new NewColumn()
                {
                    ColumnType = NewColumnType.StudyValue,
                    Header = "Alumno",
                    SubHeader = "",
                    Width = 18,
                    TextAlignment = TextAlignment.Right
                };
                NewColumn studentClinicColumn = new NewColumn()
                {
                    ColumnType = NewColumnType.StudyBaseValue,
                    Header = "Clínica",
                    SubHeader = "",
                    Width = 18,
                    TextAlignment = TextAlignment.Right
                };
                _newColumns.Add(apoyoInicial);
                _newColumns.Add(studentClinicColumn);
                _newColumns.Add(studentColumn);

                // Only when the configured table had more than four columns are the difference,
                // norm deviation and graded precision columns added. That gives six columns and 70
                // + 18 * 4 + 25 = 167 mm of column width before separations.
                if (count > 4)
                {
                    NewColumn studentDiffColumn = new NewColumn()
                    {
                        ColumnType = NewColumnType.DifRetrazado,
                        Header = "Dif.",
                        SubHeader = "",
                        Width = 18,
                        TextAlignment = TextAlignment.Right
                    };
                    NewColumn studentDeviationColumn = new NewColumn()
                    {
                        ColumnType = NewColumnType.Deviation,
                        Header = "DS.",
                        SubHeader = "",
                        Width = 18,
                        TextAlignment = TextAlignment.Right
                    };
                    NewColumn studentEvaluationColumn = new NewColumn()
                    {
                        ColumnType = NewColumnType.Precision,
                        Header = "Precisión",
                        SubHeader = "",
                        Width = 25,
                        TextAlignment = TextAlignment.Left
                    };
                    _newColumns.Add(studentDiffColumn);
                    _newColumns.Add(studentDeviationColumn);
                    _newColumns.Add(studentEvaluationColumn);
                }
            }
        }

        #endregion Constructor

        #region Propiedades
        /// <summary>
        /// Size of the drawn table in page pixels, filled in at the end of Print from the widest X
        /// offset and the final Y offset.
        /// </summary>
        public int ChartWidth { get; set; }

        public int ChartHeight { get; set; }

        #endregion

        #region Métodos

        /// <summary>
        /// Draws nothing, not even the spacer row, when the footer colour is opaque white;
        /// SolidColorBrush.ToString gives the #AARRGGBB form compared here.
        /// </summary>
        private void PrintFooter(System.Drawing.Graphics graphics)
        {
            if (!FooterBrush.ToString().Equals("#FFFFFFFF"))
            {
                // A separation row goes in first so the footer band sits below the last
                // measurement. The band then spans every column width plus one separation each.
                PrintEmptyRow(graphics);
                _offsetX_in_mm = _posicionInicial.X;
                double width = 0;
                foreach (NewColumn newColumnEntity in _newColumns)
                {
                    width += newColumnEntity.Width + ColumnSeparation;
                }
                Rect rect = new Rect(_pageEntityParent.Convert_mmToPagePixelsX(Position.X + _offsetX_in_mm), _pageEntityParent.Convert_mmToPagePixelsY(Position.Y + _offsetY_in_mm), 0, 0);
                // Convert.ToInt16 rounds the pixel sizes to whole numbers and throws if a value
                // passes 32767.
                rect.Width = Convert.ToInt16(_pageEntityParent.Convert_mmToPagePixelsX(width));
                rect.Height = Convert.ToInt16(_pageEntityParent.Convert_mmToPagePixelsY(FooterHeight));
                graphics.FillRectangle(ConvertBrush((SolidColorBrush)FooterBrush), ConvertRect(rect));
            }
        }
        /// <summary>
        /// Spacer row between the last row and the footer: each column gets a RowBrush block
        /// SeparationRowHeight tall, with the gaps between columns left unpainted.
        /// </summary>
        private void PrintEmptyRow(System.Drawing.Graphics graphics)
        {
            _offsetX_in_mm = _posicionInicial.X;
            foreach (NewColumn newColumnEntity in _newColumns)
            {
                Rect rect = new Rect(_pageEntityParent.Convert_mmToPagePixelsX(Position.X + _offsetX_in_mm), _pageEntityParent.Convert_mmToPagePixelsY(Position.Y + _offsetY_in_mm), 0, 0);
                rect.Width = (_pageEntityParent.Convert_mmToPagePixelsX(newColumnEntity.Width));
                rect.Height = (_pageEntityParent.Convert_mmToPagePixelsY(SeparationRowHeight));
                // The last column is widened by one separation so the spacer reaches the same
                // right edge as the footer band, which counts a separation after every column.
                if (newColumnEntity == _newColumns[_newColumns.Count - 1])
                {
                    rect.Width += _pageEntityParent.Convert_mmToPagePixelsX(ColumnSeparation);
                }
                graphics.FillRectangle(ConvertBrush((SolidColorBrush)RowBrush), ConvertRect(rect));
                _offsetX_in_mm += newColumnEntity.Width + ColumnSeparation;
            }
            // Y advances once for the whole spacer, not once per column.
            _offsetY_in_mm += SeparationRowHeight;
        }

        /// <summary>
        /// Draws one table child at the current Y: a SubTable becomes a shaded band carrying its
        /// name, a Measure becomes a row of cells, and Y advances by the height used. Null children
        /// are skipped without moving the cursor.
        /// </summary>
        private void PrintRow(System.Drawing.Graphics graphics, GiocondaElement giocondaElement)
        {
            if (giocondaElement == null) return;
            Rect rect;
            FormattedText formattedText = null;
            Point point;
            string text = null;

            _offsetX_in_mm = _posicionInicial.X;
            if (giocondaElement is SubTable)
            {
                // A subheader counts like the header, so the row after it gets the extra top
                // spacing.
                _isPreviewSubtableTop = true;
                _maxOffsetX = Math.Max(_maxOffsetX, _offsetX_in_mm);
                _offsetX_in_mm = _posicionInicial.X;
                // The band is one rectangle across all columns, filled before the per-column texts
                // so the texts sit on top of it.
                var totalWidth = _newColumns.Sum(e => e.Width);
                Rect rect2 = new Rect(_pageEntityParent.Convert_mmToPagePixelsX(Position.X + _offsetX_in_mm), _pageEntityParent.Convert_mmToPagePixelsY(Position.Y + _offsetY_in_mm), 0, 0);
                rect2.Width = _pageEntityParent.Convert_mmToPagePixelsX(totalWidth + (ColumnSeparation * _newColumns.Count - 1));
                rect2.Height = _pageEntityParent.Convert_mmToPagePixelsY(SubHeaderHeight);
                graphics.FillRectangle(ConvertBrush((SolidColorBrush)SubHeaderBrush), ConvertRect(rect2));
                foreach (NewColumn newColumnEntity in _newColumns)
                {
                    point = new Point(_pageEntityParent.Convert_mmToPagePixelsX(Position.X + _offsetX_in_mm + SubHeaderTextDistanceFromLeft), _pageEntityParent.Convert_mmToPagePixelsY(Position.Y + SubHeaderTextDistanceFromTop + _offsetY_in_mm));
                    string columnText = newColumnEntity.SubHeader;
                    // The measures column shows the subtable's name; every other column shows its
                    // own SubHeader text.
                    if (newColumnEntity.ColumnType == NewColumnType.MeasureName)
                    {
                        columnText = giocondaElement.Name;
                    }
                    // The font size is the StyleTable point size converted to mm and then to page
                    // pixels, so text scales with the page just as the rectangles do.
                    graphics.DrawString(columnText, new System.Drawing.Font(SubHeaderFont, (float)_pageEntityParent.Convert_mmToPagePixelsY(NewPageEntity.ConvertPointToMM(_chart.StyleTable.FontSizeSubtabla)), System.Drawing.GraphicsUnit.Pixel), ConvertBrush((SolidColorBrush)SubHeaderBrushFont), Convert.ToInt32(point.X), Convert.ToInt32(point.Y));
                    _offsetX_in_mm += (newColumnEntity.Width + ColumnSeparation);
                }

                _offsetY_in_mm += SubHeaderHeight;
            }
            else
            {
                // Any child that is not a SubTable is treated as a Measure.
                Measure measure = giocondaElement as Measure;
                Calculus calculus = measure.Calculus;
                double exceptionFont = 0;
                double exceptionFont2 = 0;
                double exceptionFont3 = 0;

                _lastValue = "";
                List<Line> lines;
                // The measure is solved once against the cephalometry chosen at construction, and
                // that result is passed to every column as the study value.
                object calculo = CaseCommonFunctions.SolveCalculation(measure.Calculus, _cephalometry, out lines);
                foreach (NewColumn newColumnEntity in _newColumns)
                {
                    rect = new Rect(_pageEntityParent.Convert_mmToPagePixelsX(Position.X + _offsetX_in_mm), _pageEntityParent.Convert_mmToPagePixelsY(Position.Y + _offsetY_in_mm), 0, 0);
                    rect.Width = (_pageEntityParent.Convert_mmToPagePixelsX(newColumnEntity.Width));

                    // These paddings apply to the whole row: 3 mm above when the row follows the
                    // header or a subheader, 2 mm below when a subheader follows, and both add to
                    // the cell height.
                    if (_isPreviewSubtableTop) exceptionFont = 3;
                    if (_isPreviewSubtableDown) exceptionFont2 = 2;
                    // For this column type, left-aligned text is moved 3 mm further left.
                    if (newColumnEntity.ColumnType == NewColumnType.NewUCLAEvaluationColumn) exceptionFont3 = 3;

                    rect.Height = (_pageEntityParent.Convert_mmToPagePixelsY(RowHeight + exceptionFont + exceptionFont2));

                    System.Drawing.SolidBrush rowFontSolidBrush = null;
                    if (_lastValue != "N.D.")
                    {
                        // rowFontSolidBrush is non-null only for the graded precision column. When
                        // the row has already gone "N.D." it stays null and the cell uses the
                        // normal text colour.
                        text = FullSolveColumn(text, measure, newColumnEntity, _cephalometry, _study, _study.ParentCase.Patient, _mainImageDate, calculo, out rowFontSolidBrush);
                    }
                    else
                    {
                        text = _lastValue;
                    }

                    // Left text starts RowTextDistanceFromLeft into the cell, right text is
                    // anchored half that distance before the cell's right edge, and anything else
                    // is anchored at the cell's centre.
                    if (newColumnEntity.TextAlignment == TextAlignment.Left)
                    {
                        point = new Point(_pageEntityParent.Convert_mmToPagePixelsX(Position.X + _offsetX_in_mm + RowTextDistanceFromLeft - exceptionFont3), _pageEntityParent.Convert_mmToPagePixelsY(Position.Y + RowTextDistanceFromTop + exceptionFont + _offsetY_in_mm));
                    }
                    else if (newColumnEntity.TextAlignment == TextAlignment.Right)
                    {
                        point = new Point(_pageEntityParent.Convert_mmToPagePixelsX(Position.X + _offsetX_in_mm + newColumnEntity.Width - (RowTextDistanceFromLeft/2)), _pageEntityParent.Convert_mmToPagePixelsY(Position.Y + RowTextDistanceFromTop + exceptionFont + _offsetY_in_mm));
                    }
                    else
                    {
                        point = new Point(_pageEntityParent.Convert_mmToPagePixelsX(Position.X + _offsetX_in_mm + (newColumnEntity.Width / 2)), _pageEntityParent.Convert_mmToPagePixelsY(Position.Y + RowTextDistanceFromTop + exceptionFont + _offsetY_in_mm));
                    }

                    // FormattedText is used only to measure the string. Its width moves the anchor
                    // so right-aligned text ends at the anchor and centred text is centred on it,
                    // while GDI+ does the drawing.
                    formattedText = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(RowFont), (float)_pageEntityParent.Convert_mmToPagePixelsY(NewPageEntity.ConvertPointToMM(_chart.StyleTable.FontSizeMedida)), RowBrushFont);
                    formattedText.TextAlignment = newColumnEntity.TextAlignment;

                    // Empty strings keep the anchor where it is.
                    if (newColumnEntity.TextAlignment == TextAlignment.Right)
                    {
                        if (!text.Equals(""))
                        {
                            point.X -= formattedText.MinWidth;
                        }
                    }
                    else if (newColumnEntity.TextAlignment == TextAlignment.Center)
                    {
                        if (!text.Equals(""))
                        {
                            point.X -= (formattedText.MinWidth / 2);
                        }
                    }

                    System.Drawing.SolidBrush measureColorBrush = ConvertBrush((SolidColorBrush)RowBrushFont);
                    // Colour-by-norm applies only when the printer preference is on, and only to
                    // the study value column of a measure that has norms.
                    if (EasyPreferences.Settings.GetNode<PrintersSettings>().ColorNorma)
                        if (newColumnEntity.ColumnType == NewColumnType.StudyValue && measure.Norms.Count > 0)
                        {
                            double valor = 0;
                            List<Line> lineas = new List<Line>();
                            // The colour is judged from the value in the study's own cephalometry.
                            // This can differ from the row's displayed value when the constructor
                            // was given a treatment.
                            object studyValue = calculus?.GetValue(_study.Cephalometry, out lineas);
                            if (studyValue is double)
                                valor = (double)studyValue;
                            KeyValuePair<double?, double?> normaDeviation = CaseCommonFunctions.GetNormaDeviation(measure.Norms, _study);
                            // A missing norm defaults to 0 and a missing deviation to 1, so the
                            // value then counts as deviations from zero.
                            double valorStandard = normaDeviation.Key ?? 0;
                            double valorDesviation = normaDeviation.Value ?? 1;
                            var failDeviation = Math.Abs((valor - valorStandard) / valorDesviation);
                            // A zero deviation with the value on the norm gives 0/0, which counts
                            // as on the norm.
                            failDeviation = double.IsNaN(failDeviation) ? 0 : failDeviation;

                            // Bands by number of deviations: a value of 84 with norm 80 and
                            // deviation 3 gives 1.33, under 2, so COLOR_1DC. A result of exactly 1
                            // also falls in the COLOR_1DC band.
                            if (failDeviation < 1)
                                measureColorBrush = ConvertBrush(new SolidColorBrush(COLOR_NORMA));
                            else if (failDeviation < 2)
                                measureColorBrush = ConvertBrush(new SolidColorBrush(COLOR_1DC));
                            else if (failDeviation < 3)
                                measureColorBrush = ConvertBrush(new SolidColorBrush(COLOR_2DC));
                            else
                                measureColorBrush = ConvertBrush(new SolidColorBrush(COLOR_3DC));
                        }

                    // Each cell's background is filled before its text, and the separation between
                    // cells is left unpainted.
                    graphics.FillRectangle(ConvertBrush((SolidColorBrush)RowBrush), ConvertRect(rect));
                    // The graded brush from FullSolveColumn takes precedence over the norm colour
                    // or the default text colour.
                    graphics.DrawString(text, new System.Drawing.Font(RowFont, (float)_pageEntityParent.Convert_mmToPagePixelsY(NewPageEntity.ConvertPointToMM(_chart.StyleTable.FontSizeMedida)), System.Drawing.GraphicsUnit.Pixel), rowFontSolidBrush ?? measureColorBrush, (float)point.X, (float)point.Y);
                    _offsetX_in_mm += (newColumnEntity.Width + ColumnSeparation);
                }
                // The row height includes both paddings, so the next row starts below the bottom
                // padding as well.
                _offsetY_in_mm += RowHeight + exceptionFont + exceptionFont2;

                // Only the first row after a band gets the top padding.
                _isPreviewSubtableTop = false;
            }
            // When no header was printed, the first child sets the table width from where its
            // cursor ended.
            if (_maxOffsetX == 0)
            {
                _maxOffsetX = _offsetX_in_mm;
            }
        }

        /// <summary>
        /// Builds one cell's text from the column type. It uses studyValue, the measure solved
        /// against the row's cephalometry, and the norm and deviation matching the patient and
        /// image date. Only the precision column sets brush, and the result is also stored in the
        /// shared _lastValue that PrintRow checks.
        /// </summary>
        public static string FullSolveColumn(string text, Measure measure, NewColumn columnEntity, Cephalometry cephalometry, Study study, Patient patient, DateTime mainImage, object studyValue, out System.Drawing.SolidBrush brush)
        {
            double valor;
            KeyValuePair<double?, double?> normaDeviation = CaseCommonFunctions.GetNormaDeviation(measure.Norms, patient, mainImage);
            brush = null;

            // The measures column shows the name even when the measure has no calculus; every
            // later branch needs a calculus and otherwise yields "N.D.".
            if (columnEntity.ColumnType == NewColumnType.MeasureName)
            {
                text = measure.Name;
            }
            else if (measure.Calculus == null)
            {
                text = "N.D.";
            }
            else if (columnEntity.ColumnType == NewColumnType.StudyValue)
            {
                // Double values print with two decimals, and angle operations get a º suffix, so
                // 81.9 from a three-point angle prints "81.90º". A string result is shown as is,
                // and anything else becomes "N.D.".
                if (studyValue is double)
                {
                    valor = (double)studyValue;
                    text = valor.ToString(DecimalStringConversion);
                    if (measure.Calculus.Operation == Operation.Angulo2R || measure.Calculus.Operation == Operation.Angulo3P || measure.Calculus.Operation == Operation.SumaAngulos)
                        text += "º";
                }
                else if (studyValue is string)
                {
                    text = (string)studyValue;
                }
                else
                {
                    text = "N.D.";
                }
            }
            else if (columnEntity.ColumnType == NewColumnType.StudyBaseValue)
            {

                // The clinic column solves the measure again against the given study's
                // cephalometry, which in the evaluation layout belongs to the case's active study,
                // and adds no angle suffix.
                List<Line> lines;
                object calculo = CaseCommonFunctions.SolveCalculation(measure.Calculus, study.Cephalometry, out lines);
                if (calculo is double)
                {
                    valor = (double)calculo;
                    text = valor.ToString(DecimalStringConversion);
                }
                else if (calculo is string)
                {
                    text = (string)calculo;
                }
                else
                {
                    text = "N.D.";
                }

            }
            else if (columnEntity.ColumnType == NewColumnType.DifRetrazado)
            {
                // The difference is the row's value minus the study cephalometry value: 82.40
                // against 81.90 prints "0.50". If either one is not a double, the cell shows
                // "N.D.".
                List<Line> lines;
                object calculo = CaseCommonFunctions.SolveCalculation(measure.Calculus, study.Cephalometry, out lines);
                if (studyValue is double && calculo is double)
                {
                    valor = (double)studyValue - (double)calculo;
                    text = valor.ToString(DecimalStringConversion);
                }
                else
                {
                    text = "N.D.";
                }
            }
            else if (columnEntity.ColumnType == NewColumnType.Precision)
            {
                // The precision column grades that same difference against the norm's deviation;
                // with no norm deviation it shows "-".
                List<Line> lines;
                object calculo = CaseCommonFunctions.SolveCalculation(measure.Calculus, study.Cephalometry, out lines);
                if (studyValue is double && calculo is double)
                {
                    double diferencia = (double)studyValue - (double)calculo;
                    if (measure.Norms != null && normaDeviation.Value != null)
                    {
                        double deviation = (double)normaDeviation.Value;
                        text = EvaluationTextAndColor(diferencia, deviation, out brush);
                    }
                    else
                    {
                        text = "-";
                    }

                }
                else
                {
                    text = "N.D.";
                }
            }
            else if (columnEntity.ColumnType == NewColumnType.Norm)
            {
                // Shows the norm value alone, with two decimals.
                if (measure.Norms != null && normaDeviation.Key != null)
                {
                    valor = (double)normaDeviation.Key;
                    text = valor.ToString(DecimalStringConversion);
                }
                else
                {
                    text = "-";
                }
            }
            else if (columnEntity.ColumnType == NewColumnType.NormAndDeviation)
            {
                // Shows the norm and deviation together, each rounded to one decimal: norm 81.27
                // with deviation -2.04 prints "81.3±2".
                if (measure.Norms != null && normaDeviation.Key != null)
                {
                    double deviation = (double)normaDeviation.Value;
                    text = Math.Round((double)normaDeviation.Key, 1) + "±" + Math.Round(Math.Abs(deviation), 1);
                }
                else
                {
                    text = "-";
                }
            }
            else if (columnEntity.ColumnType == NewColumnType.Deviation)
            {
                // The deviation is always shown as a positive number.
                if (measure.Norms != null && normaDeviation.Value != null)
                {
                    double deviation = (double)normaDeviation.Value;
                    valor = Math.Abs(deviation);
                    text = valor.ToString(DecimalStringConversion);
                }
                else
                {
                    text = "-";
                }
            }
            else if (columnEntity.ColumnType == NewColumnType.Braqui || columnEntity.ColumnType == NewColumnType.Meso || columnEntity.ColumnType == NewColumnType.Dolico)
            {
                // A non-double value counts as 0, and a missing norm or deviation becomes 0 or 1.
                // The deviation count is truncated toward zero: 85 with norm 80 and deviation 2
                // gives 2.5, so two bullets in the Braqui column; 79 gives -0.5,
                // truncated to 0, so the Meso column gets its single bullet;
                // 74 gives -3, so three bullets in the Dolico column.
                double value = studyValue as double? ?? 0;
                var cuenta = normaDeviation;
                double standardValue = cuenta.Key ?? 0;
                double standardDeviation = cuenta.Value ?? 1;
                double fails = (value - standardValue) / standardDeviation;
                // A zero deviation divides to infinity, or to NaN when the value equals the norm,
                // which is replaced by 0 before truncation.
                fails = double.IsInfinity(fails) || double.IsNaN(fails) ? 0 : fails;
                int tokenValue = Convert.ToInt16(Math.Truncate(fails));
                if (columnEntity.ColumnType == NewColumnType.Braqui)
                    text = tokenValue >= 1 ? new string('●', tokenValue) : "";
                else if (columnEntity.ColumnType == NewColumnType.Meso)
                    text = tokenValue == 0 ? "●" : "";
                else if (columnEntity.ColumnType == NewColumnType.Dolico)
                    text = tokenValue <= -1 ? new string('●', -tokenValue) : "";
            }
            else if (columnEntity.ColumnType == NewColumnType.Interpretacion)
            {
                // Within one deviation either side, inclusive, the cell shows the norm
                // interpretation text; above that, the positive deviation text; otherwise, the
                // negative one. With norm 80 and deviation 2, a value of 82 is exactly 1 and still
                // reads as the norm. With no norm it shows "-".
                var cuenta = normaDeviation;
                double? valorStandard = cuenta.Key;
                double? desviation = cuenta.Value;
                double value = studyValue as double? ?? 0;
                var failsDeviations = ((value - valorStandard) / desviation);
                // A zero deviation with the value on the norm gives 0/0, which reads as the norm.
                failsDeviations = failsDeviations.HasValue && double.IsNaN(failsDeviations.Value) ? 0 : failsDeviations;
                if (failsDeviations == null)
                {
                    text = "-";
                }
                else if (failsDeviations >= -1 && failsDeviations <= 1)
                {
                    text = measure.InterpetracionNorma ?? string.Empty;
                }
                else
                {
                    if (failsDeviations > 1)
                    {
                        text = measure.DesviacionPositiva ?? string.Empty;
                    }
                    else
                    {
                        text = measure.DesviacionNegativa ?? string.Empty;
                    }
                }
            }
            else if (columnEntity.ColumnType == NewColumnType.DMixta || columnEntity.ColumnType == NewColumnType.DPermanteHombre || columnEntity.ColumnType == NewColumnType.DPermanteMujer)
            {
                // Norms of another race are dropped and those without a race are kept. The rest
                // are split by sex in ascending age order, so the last entry of each list is the
                // oldest.
                NewRace raze = CaseCommonFunctions.ConvertRaze(patient.Race);
                List<Norm> standardDatasMale = new List<Norm>();
                List<Norm> standardDatasFemale = new List<Norm>();
                List<Norm> standardDatasNull = new List<Norm>();
                if (measure.Norms.Count > 0)
                {
                    foreach (Norm standardData in measure.Norms.OrderBy(e => e.Age))
                    {
                        if (standardData.NewRace != null && standardData.NewRace != raze)
                        {
                            continue;
                        }

                        switch (standardData.NewSex)
                        {
                            case NewSex.Hombre:
                                {
                                    standardDatasMale.Add(standardData);
                                }
                                break;

                            case NewSex.Mujer:
                                {
                                    standardDatasFemale.Add(standardData);
                                }
                                break;

                            case null:
                                {
                                    standardDatasNull.Add(standardData);
                                }
                                break;
                        }
                    }

                    switch (columnEntity.ColumnType)
                    {
                        // DMixta shows the first sex-less norm as minimum/maximum, or "SIN NORMAS"
                        // when there is none.
                        // DPermanteHombre reads the male list and DPermanteMujer the female
                        // list, both through GetTextMcNamara.
                        case NewColumnType.DMixta:
                            if (standardDatasNull.FirstOrDefault() != null)
                            {
                                text = standardDatasNull.FirstOrDefault().ValorMinimo + "/" + standardDatasNull.FirstOrDefault().ValorMaximo;
                            }
                            else
                            {
                                text = "SIN NORMAS";
                            }
                            break;

                        case NewColumnType.DPermanteHombre:
                            text = GetTextMcNamara(standardDatasMale);
                            break;

                        case NewColumnType.DPermanteMujer:
                            text = GetTextMcNamara(standardDatasFemale);
                            break;
                    }
                }
                else
                {
                    // A measure with no norms at all shows "SIN NORMAS" in all three of these
                    // columns.
                    text = "SIN NORMAS";
                }
            }
            else
            {
                // Any other column type is computed by its script.
                text = SolveColumn(columnEntity, measure, cephalometry, patient, mainImage, studyValue);
            }
            // Every path ends here, so _lastValue always holds the text of the last cell solved.
            _lastValue = text;
            return text;
        }

        /// <summary>
        /// Grades a student-minus-clinic difference by how many norm deviations it spans and
        /// returns the label with its colour. A difference of 0.3 with deviation 2 gives 0.15,
        /// under 0.5, so "Bien" in pale green. The bounds are 0.1, 0.5, 1 and 2, each exclusive.
        /// </summary>
        private static string EvaluationTextAndColor(double dif, double deviation, out System.Drawing.SolidBrush brush)
        {
            string text;
            var failDeviation = Math.Abs(dif / deviation);
            // No difference against a zero deviation gives 0/0, which grades as no difference.
            failDeviation = double.IsNaN(failDeviation) ? 0 : failDeviation;

            if (failDeviation < 0.1)
            {
                text = "Muy bien";
                brush = ConvertBrush(new SolidColorBrush(System.Windows.Media.Colors.Green));
            }
            else if (failDeviation < 0.5)
            {
                text = "Bien";
                brush = ConvertBrush(new SolidColorBrush(System.Windows.Media.Colors.PaleGreen));
            }
            else if (failDeviation < 1)
            {
                text = "Regular";
                brush = ConvertBrush(new SolidColorBrush(System.Windows.Media.Colors.Yellow));
            }
            else if (failDeviation < 2)
            {
                text = "Mal";
                brush = ConvertBrush(new SolidColorBrush(System.Windows.Media.Colors.Orange));
            }
            else
            {
                text = "Muy mal";
                brush = ConvertBrush(new SolidColorBrush(System.Windows.Media.Colors.Red));
            }
            return text;
        }

        /// <summary>
        /// Uses the last norm of the list, which is the oldest when the caller built the list in
        /// age order. Both bounds give "min/max", a single bound is shown by itself, neither bound
        /// falls back to the standard value, and an empty list gives "SIN NORMAS".
        /// </summary>
        private static string GetTextMcNamara(List<Norm> standarDatas)
        {
            Norm standarData = standarDatas.LastOrDefault();
            string text = "SIN NORMAS";
            if (standarData != null)
            {
                if (standarData.ValorMaximo != null && standarData.ValorMinimo != null)
                {
                    text = standarData.ValorMinimo + "/" + standarData.ValorMaximo;
                }
                else if (standarData.ValorMaximo != null)
                {
                    text = standarData.ValorMaximo.ToString();
                }
                else if (standarData.ValorMinimo != null)
                {
                    text = standarData.ValorMinimo.ToString();
                }
                else
                {
                    text = standarData.StandardValue.ToString();
                }
            }
            return text;
        }

        /// <summary>
        /// Returns true for every measure.
        /// </summary>
        private bool DependentStructuresVisible(Measure measure)
        {
            return true;
        }

        /// <summary>
        /// Draws one header cell per column along the current Y, then sets the table width, moves Y
        /// below the header and marks the next row for its extra top spacing.
        /// </summary>
        private void PrintHeader(System.Drawing.Graphics graphics)
        {
            Rect rect;
            Point point;
            bool preColumn = false;
            foreach (NewColumn newColumnEntity in _newColumns)
            {
                rect = new Rect(_pageEntityParent.Convert_mmToPagePixelsX(Position.X + _offsetX_in_mm), _pageEntityParent.Convert_mmToPagePixelsY(Position.Y + _offsetY_in_mm), 0, 0);
                rect.Width = (_pageEntityParent.Convert_mmToPagePixelsX(newColumnEntity.Width));
                rect.Height = (_pageEntityParent.Convert_mmToPagePixelsY(HeaderHeight));
                // An extended column's background covers itself, one separation and the next
                // column, e.g. 70 + 1 + 18 = 89 mm. The next column's own background is then
                // skipped through preColumn, though its header text is still drawn in its normal
                // place.
                if (newColumnEntity.IsExtended)
                {
                    // When the extended column is second to last, one more separation is added so
                    // the merged block also covers the trailing gap.
                    if (newColumnEntity == _newColumns[_newColumns.Count - 2])
                    {
                        rect.Width += _pageEntityParent.Convert_mmToPagePixelsX(ColumnSeparation);
                    }
                    if (_newColumns.IndexOf(newColumnEntity) < _newColumns.Count - 1)
                    {
                        rect.Width += _pageEntityParent.Convert_mmToPagePixelsX(ColumnSeparation + _newColumns.ElementAt(_newColumns.IndexOf(newColumnEntity) + 1).Width);
                    }

                    graphics.FillRectangle(ConvertBrush((SolidColorBrush)HeaderBrush), ConvertRect(rect));
                    preColumn = true;
                }
                else if (preColumn)
                {
                    preColumn = false;
                }
                else
                {
                    graphics.FillRectangle(ConvertBrush((SolidColorBrush)HeaderBrush), ConvertRect(rect));
                }

                point = new Point(_pageEntityParent.Convert_mmToPagePixelsX(Position.X + _offsetX_in_mm + HeaderTextDistanceFromLeft), _pageEntityParent.Convert_mmToPagePixelsY(Position.Y + _offsetY_in_mm + HeaderTextDistanceFromTop));
                graphics.DrawString(newColumnEntity.Header, new System.Drawing.Font(HeaderFont, (float)_pageEntityParent.Convert_mmToPagePixelsY(NewPageEntity.ConvertPointToMM(_chart.StyleTable.FontSizeCabecera)), System.Drawing.GraphicsUnit.Pixel), ConvertBrush((SolidColorBrush)HeaderBrushFont), Convert.ToInt32(point.X), Convert.ToInt32(point.Y));
                _offsetX_in_mm += (newColumnEntity.Width + ColumnSeparation);
            }
            // The header run fixes the table width for ChartWidth, since later rows reset X to the
            // same start.
            _maxOffsetX = _offsetX_in_mm;
            _offsetY_in_mm += HeaderHeight;
            _isPreviewSubtableTop = true;
        }

        /// <summary>
        /// Runs the column's script with Valor (the study value, or 0 when not a double), Norma and
        /// DS as inputs, then reads back Resultado. A double prints with two decimals, with
        /// infinity or NaN shown as 0.00; a string is used as is; any other result, or none, leaves
        /// "N.A.". The literal script "Resultado=ResultadoDoble" is not run and also gives "N.A.".
        /// Asterisks become bullets, matching the token columns.
        /// </summary>
        private static string SolveColumn(NewColumn column, Measure measure, Cephalometry cephalometry, Patient patient, DateTime mainImage, object studyValue)
        {
            Dictionary<string, object> variables = new Dictionary<string, object>();
            string text = "N.A.";
            NewRace race = CaseCommonFunctions.ConvertRaze(patient.Race);

            double valor = studyValue as double? ?? 0;
            variables.Add("Valor", valor);
            var cuenta = CaseCommonFunctions.GetNormaDeviation(measure.Norms, patient, mainImage);
            variables.Add("Norma", cuenta.Key);
            variables.Add("DS", cuenta.Value);
            if (column.Script.Equals("Resultado=ResultadoDoble"))
            {
            }
            else
            {
                bool solve = Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.Scripts.Execute(variables, column.Script, out variables);
                if (variables.ContainsKey("Resultado"))
                {
                    // The result is matched by its runtime type name, so only boxed double and
                    // string results are recognised.
                    switch (variables["Resultado"].GetType().Name)
                    {
                        case "Double":
                        case "double":
                            valor = (double)variables["Resultado"];
                            if (double.IsInfinity(valor) || double.IsNaN(valor))
                                valor = 0;

                            text = valor.ToString(DecimalStringConversion);
                            break;

                        case "string":
                        case "String":
                            text = (string)variables["Resultado"];
                            break;
                    }
                }
            }
            return text.Replace('*', '●');
        }

        /// <summary>
        /// Returns the main image date captured at construction.
        /// </summary>
        private DateTime Date()
        {
            return _mainImageDate;
        }

        /// <summary>
        /// Prints the style's header text as a separate text element at the table's initial
        /// position. When that text is non-empty, the table starts 5 mm below it; otherwise Y stays
        /// at 0.
        /// </summary>
        private void PrintPreHeader(System.Drawing.Graphics graphics)
        {
            var text = new Text();
            text.Value = _chart.StyleTable.TextoCabecera;
            var textEntity = new TextElement(text);

            var preHeader = new NewPrintableTextEntity(textEntity, _study, _pageEntityParent, _posicionInicial);
            preHeader.Print(graphics);
            if (text.Value != "") _offsetY_in_mm = _pageEntityParent.Convert_PagePixelsTommY(preHeader.TextHeight) + 5;
        }

        /// <summary>
        /// The pre-header sets Y starting from zero, so the initial Y position is added only after
        /// it is printed.
        /// </summary>
        public override void Print(System.Drawing.Graphics graphics)
        {
            if (_chart == null) return;
            _offsetX_in_mm = _posicionInicial.X;
            _offsetY_in_mm = 0;
            PrintPreHeader(graphics);
            _offsetY_in_mm += _posicionInicial.Y;

            // A header font size of zero or less turns the header band off.
            if (_chart.StyleTable.FontSizeCabecera > 0)
                PrintHeader(graphics);

            for (int i = 0; i < _chart.Table.Children.Count; i++)
            {
                GiocondaElement giocondaElement = _chart.Table.Children[i];

                // Looks one child ahead so a row directly above a subtable gets its bottom
                // padding; the last child never does.
                if (i != _chart.Table.Children.Count - 1 && _chart.Table.Children[i + 1] is SubTable)
                {
                    _isPreviewSubtableDown = true;
                }
                else
                {
                    _isPreviewSubtableDown = false;
                }

                PrintRow(graphics, giocondaElement);
            }

            PrintFooter(graphics);
            // Converts the widest X offset and the final Y offset to whole page pixels for the
            // caller.
            ChartWidth = Convert.ToInt16(_pageEntityParent.Convert_mmToPagePixelsX(_maxOffsetX));
            ChartHeight = Convert.ToInt16(_pageEntityParent.Convert_mmToPagePixelsY(_offsetY_in_mm));
        }

        #endregion Métodos
    }
}

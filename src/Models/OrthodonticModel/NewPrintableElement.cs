/*
 * Base for the elements printed on a report page. Subclasses implement Print against a GDI+
 * Graphics and use the helpers here. Formatted text goes through three steps: GetFlowDocument
 * parses a XAML string, GetFormattedText fills each run's $ placeholders through ReplaceFields and
 * lays the runs out one line per paragraph, and PrintFlowDocument draws each run with a GDI+ font
 * sized the same way. All sizes pass through _parentPage's millimetre-to-pixel conversions, so a
 * subclass must set that field before printing text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using System.Windows.Markup;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;
using Brush = System.Windows.Media.Brush;
using Pen = System.Drawing.Pen;
using TextElement = System.Windows.Documents.TextElement;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public abstract class NewPrintableElement
    {
        /// <summary>
        /// Owning page, which supplies the pixel conversions and, through ParentReport, the report
        /// data for placeholders. The base constructor does not set it, so each subclass must.
        /// </summary>
        internal NewPageEntity _parentPage;

        public abstract void Print(System.Drawing.Graphics graphics);

        public NewPrintableElement(Element element)
        {
            Element = element;
            IsVisible = true;
        }

        #region Propiedades

        public Element Element { get; set; }

        public bool IsVisible { get; set; }

        public Point Position { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        #endregion

        #region Métodos para imprimir en pantalla

        public void PrintText(DrawingContext drawingContext, string text, Point position, double size, Typeface typeFace, Brush brush)
        {
            // Always formats with the es-es culture, whatever the current culture is.
            var culture = new CultureInfo("es-es");
            var st = new FormattedText(text, culture, System.Windows.FlowDirection.LeftToRight, typeFace, size, brush);
            drawingContext.DrawText(st, position);
        }

        /// <summary>
        /// Print text in Graphics Object
        /// </summary>
        /// <param name="graphics">Graphics object to print the string</param>
        /// <param name="text">Name String</param>
        /// <param name="measurePosition">Position to set the string</param>
        /// <param name="size">Size of the font</param>
        /// <param name="typeface"></param>
        /// <param name="DefaultMeasureBrushFont"></param>
        public void PrintText(System.Drawing.Graphics graphics, string text, Point measurePosition, double size, Typeface typeface, Brush DefaultMeasureBrushFont)
        {
            // The size is taken as pixels and only the family name is carried over, so the
            // typeface's style, weight and stretch are dropped. The brush must be a
            // SolidColorBrush or null: any other brush type makes the cast throw, and null becomes
            // transparent in ConvertBrush.
            using (var font = new Font(typeface.FontFamily.Source, (float)size, System.Drawing.GraphicsUnit.Pixel))
            using (var brush = ConvertBrush((SolidColorBrush)DefaultMeasureBrushFont))
                graphics.DrawString(text, font, brush, ConvertPoint(measurePosition));
        }
        #endregion

        #region MetodosConversion

        /// <summary>
        /// Convert Point to PointF
        /// </summary>
        /// <param name="measurePosition">Measure position</param>
        /// <returns>Measure position converted</returns>
        internal PointF ConvertPoint(Point measurePosition)
        {
            return new PointF((float)measurePosition.X, (float)measurePosition.Y);
        }

        
        /// <summary>
        /// Convert Rect to RectF
        /// </summary>
        /// <param name="rectangle">Rect object</param>
        /// <returns>RectF In float rect</returns>
        internal static System.Drawing.RectangleF ConvertRect(Rect rectangle)
        {
            var rec = new System.Drawing.RectangleF();
            rec.X = (float)rectangle.X;
            rec.Y = (float)rectangle.Y;
            rec.Height = (float)rectangle.Height;
            rec.Width = (float)rectangle.Width;
            return rec;
        }
        
        /// <summary>
        /// Convert Color to converted Drawing Color
        /// </summary>
        /// <param name="color">Color to convert</param>
        /// <returns>Converted color</returns>
        internal static System.Drawing.Color ConvertColor(Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Convert Drawign Color to converted Brush
        /// </summary>
        /// <param name="solidColorBrush">Color to convert</param>
        /// <returns>Converted Brush color</returns>
        internal static System.Drawing.SolidBrush ConvertBrush(SolidColorBrush solidColorBrush)
        {
            // A null brush becomes fully transparent, so an unset Background or Foreground paints
            // nothing instead of throwing.
            if (solidColorBrush == null)
            {
                solidColorBrush = new SolidColorBrush(Colors.Transparent);
            }
            return new System.Drawing.SolidBrush(ConvertColor(solidColorBrush.Color));
        }

        #endregion

        #region Lineas y recuadros

        /// <summary>
        /// Draw a rectangle and returns a path
        /// </summary>
        /// <param name="gfx">Graph</param>
        /// <param name="Bounds">Rect rounded</param>
        /// <param name="CornerRadius">Corner radius</param>
        /// <param name="DrawPen">Pen to paint</param>
        /// <param name="FillColor">Filler color</param>
        protected void DrawRoundedRectangle(Graphics gfx, RectangleF Bounds, int CornerRadius, Pen DrawPen, System.Drawing.Color FillColor)
        {
            //Aumentamos la inflación de la région del pen y así no pasa nada porque aumente su tamaño sino
            //se sale del rectangulo y se comma parte.
            var penWidthInflate = Convert.ToInt32(Math.Ceiling(DrawPen.Width));
            // Grows the bounds on every side by the pen width rounded up, so a 0.5 pen adds 1 and
            // a 4.0 pen adds 4, and the outline falls outside the requested rectangle. The line
            // below also changes the caps of the caller's own pen.
            Bounds = RectangleF.Inflate(Bounds, penWidthInflate, penWidthInflate);

            DrawPen.StartCap = DrawPen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
            // CornerRadius is the width and height of each arc's bounding box, so the visible
            // corner radius is half the value passed. The four arcs run clockwise from the
            // top-left, and CloseAllFigures joins them with straight edges.
            var gfxPath = new System.Drawing.Drawing2D.GraphicsPath();

            //Arriba izq
            gfxPath.AddArc(Bounds.X, Bounds.Y, CornerRadius, CornerRadius, 180, 90);
            //Arriba der
            gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius, Bounds.Y,
                                        CornerRadius, CornerRadius, 270, 90);
            //Abajo der
            gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius,
                                        Bounds.Y + Bounds.Height - CornerRadius, CornerRadius, CornerRadius, 0, 90);
            //Abajo izq
            gfxPath.AddArc(Bounds.X, Bounds.Y + Bounds.Height - CornerRadius, CornerRadius, CornerRadius, 90, 90);
            //Cerramos

            gfxPath.CloseAllFigures();
            // Fills first and outlines second so the outline stays on top. The callers pass
            // Transparent, so only the outline shows.
            using (var fillBrush = new System.Drawing.SolidBrush(FillColor))
                gfx.FillPath(fillBrush, gfxPath);
            gfx.DrawPath(DrawPen, gfxPath);
            gfxPath.Dispose();
        }

        #endregion

        #region Scripts/Patrones
        /// <summary>
        /// Cadena de búsqueda para reemplazar los campos del report del estudio
        /// </summary>
        protected Dictionary<Run, Rect> GetFormattedText( FlowDocument doc , DateTime date , Patient paitient , Prescriptor prescriptor, ref int TextHeight , ref int TextWidth, ref double valorRestar)
        {
            // Returns each placed Run with its rectangle in page pixels, relative to the text
            // origin. Only a paragraph end starts a new line, so there is no wrapping. The
            // document's runs are rewritten in place with their placeholders filled, and
            // TextHeight, TextWidth and valorRestar are outputs.
            if (doc == null)
                throw new ArgumentNullException("doc");

            Dictionary<Run, Rect> formattedLocations = new Dictionary<Run, Rect>();
            var currentX = 0f;
            var currentY = 0f;

            // Starts negative so the first paragraph end flushes even if no run was measured.
            // After each flush the value is 0, so a later paragraph end with no runs before it
            // adds no height.
            var maxLineHeight = -1f;

            var lineLocations = new Dictionary<Run, Rect>();

            // Fallbacks for a document with no elements. TextHeight is overwritten after the first
            // element, and TextWidth never drops below 20.
            TextHeight = 5;
            TextWidth = 20;
            IEnumerable<TextElement> runsAndParagraps = GetRunsAndParagraphs(doc);

            // Placeholders are filled over a materialized list, so run text does not change during
            // the TextPointer walk. The second loop walks the document again and measures the new
            // text.
            foreach (var TextElement in runsAndParagraps.ToList())
            {
                var RunElement = TextElement as Run;
                //Reemplazamos los textos que se deban en todos los origenes de texto del reporte
                if (RunElement != null)
                {
                    RunElement.Text = ReplaceFields(RunElement.Text , paitient , prescriptor , date , _parentPage);
                }
            }
            foreach (var TextElement in runsAndParagraps)
            {
                var RunElement = TextElement as Run;
                if (RunElement != null)
                {
                    // An empty run that starts a line is measured as a single space, so an empty
                    // paragraph still gets a line height. The size goes from points to mm to
                    // vertical page pixels, the same conversion PrintFlowDocument uses, so
                    // measured widths match the drawn text.
                    var text = new FormattedText(RunElement.Text == "" && lineLocations.Count == 0 ? " " : RunElement.Text,
                                                 System.Globalization.CultureInfo.CurrentCulture, doc.FlowDirection,
                                                 new Typeface(RunElement.FontFamily, RunElement.FontStyle, RunElement.FontWeight, RunElement.FontStretch),
                                                 _parentPage.Convert_mmToPagePixelsY(NewPageEntity.ConvertPointToMM(RunElement.FontSize)), RunElement.Foreground);
                    var runHeight = (float)text.Height;
                    
                    //  Save the tallest run so all runs can be verticaly aligned inside line
                    maxLineHeight = maxLineHeight > runHeight ? maxLineHeight : runHeight;
                    // valorRestar ends up holding the tallest run height of the line measured
                    // last.
                    valorRestar = maxLineHeight;

                    if( !( text.Width == 0 && text.Height == 0 ) )
                        lineLocations.Add(RunElement, new Rect(currentX, 0, text.WidthIncludingTrailingWhitespace, text.Height));
                    // Add the width of the run to the current width
                    currentX += (float)text.WidthIncludingTrailingWhitespace;
                }
                else if (maxLineHeight != 0)
                {
                    //  Los runs de la última línea no han timer height fijo
                    //  Children runs inside Paragraphs have been formated in order to keep Paragraphs Line Height value as in the Flow Document
                    var doParagraph = TextElement as Paragraph;

                    foreach (var run in lineLocations)
                    {
                        //  Shift of margins
                        double YMargin = maxLineHeight - run.Value.Height + currentY;
                        // Each run's top is lowered by the difference to the tallest run so all
                        // runs on the line share a bottom edge. For example, runs 12 and 18 high
                        // on a line at currentY 0 get Y 6 and Y 0, and the next line starts at 18.
                        if (YMargin < 0)
                            YMargin = 0;
                        double XMargin = run.Value.X;
                        // Only the paragraph's left margin is applied. Other margins and the line
                        // height do not move lines.
                        if (doParagraph!=null && !double.IsNaN(doParagraph.Margin.Left))
                            XMargin += (float)doParagraph.Margin.Left;


                        // Runs still pending when the walk ends never reach this point and are not
                        // returned.
                        formattedLocations.Add(run.Key, new Rect(XMargin, YMargin, run.Value.Width, run.Value.Height));
                    }
                    lineLocations.Clear();
                    currentY += maxLineHeight;
                    maxLineHeight = 0;

                    currentX = 0;
                }

                // Height is the sum of the flushed line heights. Width is the largest running X,
                // which is recorded after every run, before X is reset to 0.
                TextHeight = Convert.ToInt32(currentY);
                TextWidth = Math.Max(TextWidth,Convert.ToInt32(currentX));

            }
            return formattedLocations;
        }


    
        /// <summary>
        /// Replacemente the patterns $XXXX by the correct information
        /// </summary>
        /// <param name="p">Original text</param>
        /// <returns>Converted text</returns>
        public static string ReplaceFields(string p, Patient patient, Prescriptor prescriptor, DateTime date, NewPageEntity parentPage)
        {
            // Works on a copy and returns the input text unchanged when the page has no
            // ParentReport. Each token takes the patient's matching _forPrint value when it is
            // non-null, and otherwise a value computed from the patient, prescriptor, date or
            // report. Replace changes every occurrence of a token.
            var copyText = string.Copy(p);
            if (parentPage.ParentReport != null)
            {
                if (copyText.Contains("$EDAD"))
                {
                    copyText = copyText.Replace("$EDAD", patient._forPrintAge ?? patient.Age(date));
                }

                if (copyText.Contains("$FECHANACIMIENTO"))
                {
                    copyText = copyText.Replace("$FECHANACIMIENTO", patient._forPrintBirthDate ?? patient.BirthDay.ToShortDateString());
                }
                // $FECHANACIMIENTO is handled first because $FECHA is its prefix. In the other
                // order, the longer token would be partly overwritten.
                if (copyText.Contains("$FECHA"))
                {
                    copyText = copyText.Replace("$FECHA", patient._forPrintDateStudy ?? date.ToShortDateString());
                }

                if (copyText.Contains("$PRESCRIPTOR"))
                {
                    copyText = copyText.Replace("$PRESCRIPTOR", patient._forPrintPrescriptorName ?? prescriptor.Clave);
                }

                // Male gives "H ", anything else gives "M ", both with a trailing space.
                var PrintSex = "M ";
                if (patient.Sex == Sex.Male)
                {
                    PrintSex = "H ";
                }

                if (copyText.Contains("$SEXO"))
                {
                    copyText = copyText.Replace("$SEXO", patient._forPrintSex ?? PrintSex);
                }

                //Nombre del estudio
                if (copyText.Contains("$NOMBREREPORT"))
                {
                    copyText = copyText.Replace("$NOMBREREPORT", patient._forPrintReportName ?? parentPage.ParentReport.Name);
                }

                //Nombre de la proyección
                if (copyText.Contains("$NOMBRE PROYECCION"))
                {
                    copyText = copyText.Replace("$NOMBRE PROYECCION", patient._forPrintNombreProyeccion ?? parentPage.ParentReport.Projection.Name);
                }

                // Must come after $NOMBREREPORT and $NOMBRE PROYECCION, which both begin with
                // $NOMBRE. Otherwise those tokens would become the patient name plus leftover
                // text.
                if (copyText.Contains("$NOMBRE"))
                {
                    copyText = copyText.Replace("$NOMBRE", patient._forPrintName ?? patient.PatientName);
                }
                if (copyText.Contains("$APELLIDOS"))
                {
                    copyText = copyText.Replace("$APELLIDOS", patient._forPrintPatientLastName ?? patient.PatientLastName);
                }
            }
            return copyText;
        }

        #endregion

       
        public static FlowDocument GetFlowDocument(string stringToConvert)
        {
            FlowDocument flowDoc = null;


            // Null or empty input gives an empty document. Otherwise the string is read as UTF-8
            // XAML: invalid XAML makes Load throw, and a root that is not a FlowDocument makes the
            // cast throw.
            if (!string.IsNullOrEmpty(stringToConvert))
            {
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(stringToConvert)))
                {
                    flowDoc = (FlowDocument)XamlReader.Load(stream);
                    stream.Close();
                }
            }
            else
            {
                flowDoc = new FlowDocument();
            }
            return flowDoc;


        }

        protected void PrintFlowDocument(FlowDocument flowDoc, System.Drawing.Graphics graphics , DateTime date , Patient paitient , Prescriptor prescriptor, Color? colorFont , Point posicionInicial , ref int TextHeight , ref int TextWidth, ref double valorRestar)
        {
            // Layout comes first and also fills the placeholders, so the text drawn below is
            // already replaced. The three ref values come back from that layout.
            var locationDictionary = GetFormattedText(flowDoc , date , paitient , prescriptor , ref TextHeight , ref TextWidth, ref valorRestar);

            foreach (var kvp in locationDictionary)
            {
                System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;

                // Italic and oblique both map to GDI+ italic. Only the exact Bold weight sets
                // bold, so other heavy weights print regular, and only an underline in the first
                // decoration is carried over.
                if (kvp.Key.FontStyle == FontStyles.Italic) fontStyle = System.Drawing.FontStyle.Italic;
                if (kvp.Key.FontStyle == FontStyles.Oblique) fontStyle = System.Drawing.FontStyle.Italic;
                if (kvp.Key.TextDecorations.Any())
                {
                    var decoration = kvp.Key.TextDecorations[0];
                    //Underline
                    if (decoration.Location == TextDecorationLocation.Underline)
                    {
                        fontStyle |= System.Drawing.FontStyle.Underline;
                    }
                }
                if (kvp.Key.FontWeight == FontWeights.Bold) fontStyle |= System.Drawing.FontStyle.Bold;
                // Uses the same size conversion as the layout, in pixel units, so the GDI+ glyphs
                // match the measured widths.
                var cFont = new System.Drawing.Font(kvp.Key.FontFamily.Source, (float)_parentPage.Convert_mmToPagePixelsY(NewPageEntity.ConvertPointToMM(kvp.Key.FontSize)), fontStyle, System.Drawing.GraphicsUnit.Pixel);
                var brush = ConvertBrush((SolidColorBrush)kvp.Key.Foreground);

                if (colorFont.HasValue)
                {
                    brush.Dispose();
                    brush = ConvertBrush(new SolidColorBrush(colorFont.Value));
                }

                using (var backgroundBrush = ConvertBrush((SolidColorBrush)kvp.Key.Background))
                if (kvp.Key.Background != null) // FillRectangle for segments
                    graphics.FillRectangle(backgroundBrush, ConvertRect(kvp.Value));

                // Layout positions are already page pixels, while posicionInicial is in
                // millimetres and is converted per axis before being added.
                graphics.DrawString(kvp.Key.Text, cFont, brush, (float)kvp.Value.X + (float)_parentPage.Convert_mmToPagePixelsX(posicionInicial.X), (float)kvp.Value.Y + (float)_parentPage.Convert_mmToPagePixelsY(posicionInicial.Y));
                brush.Dispose();
                cFont.Dispose();
            }
        }

        protected IEnumerable<TextElement> GetRunsAndParagraphs(FlowDocument doc)
        {
            // Reports an element only at its closing tag, so Runs come out in document order and
            // each Paragraph follows the runs it holds. GetFormattedText relies on that order to
            // end lines. Other elements are skipped, though runs inside them are still reported.
            // The walk is lazy, so each enumeration starts again.
            TextPointer navigator = doc.ContentStart;
            while (navigator != null && navigator.CompareTo(doc.ContentEnd) <= 0)
            {
                if (navigator.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.ElementEnd)
                {
                    var currentRun = navigator.Parent as Run;

                    if (currentRun != null)
                        yield return currentRun;
                    else
                    {
                        var doParagraph = navigator.Parent as Paragraph;
                        if (doParagraph != null)
                            yield return doParagraph;
                    }
                }
                navigator = navigator.GetNextContextPosition(LogicalDirection.Forward);
            }
        }

    }
}

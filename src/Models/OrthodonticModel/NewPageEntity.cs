/*
 * Renders one report page through GDI+ by walking the bound page's child elements and handing each
 * one to a matching printable entity, which draws it onto a Graphics surface. Before any drawing,
 * Print or ExportBitmap stores the paper size in millimetres and the surface size in pixels in
 * instance fields. Every unit conversion and image scale method below reads those fields, so that
 * setup must come first. The studies are kept sorted by date, each with an optional colour, and
 * the first one is the reference for patient data, single-study content and superposition. With
 * several studies, text is repeated per study and tracings are overlaid, aligned on a base point
 * and reference line taken from the reference study. ExportBitmap and Export run the same drawing
 * into a white GDI+ bitmap or a WPF Image control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using System.Windows;
using System.Drawing.Imaging;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Data;
using System.IO;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using System.Windows.Input;
using Point = System.Windows.Point;
using Color = System.Windows.Media.Color;
using Image = System.Windows.Controls.Image;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public class NewPageEntity : IDisposable
    {
        /// <summary>
        /// A4 sides in millimetres; the constructor and the header/footer layout choose which is
        /// the width and which is the height from the page orientation.
        /// </summary>
        private const int A4LongSide_mm = 297;
        private const int A4ShortSide_mm = 210;
        /// <summary>
        /// Screen resolution that ProportionXImageDPIScreenDPI and ProportionYImageDPIScreenDPI
        /// divide by, to compare the output resolution with a 96 DPI display.
        /// </summary>
        public const int DefaultResolutionScreenDPI = 96;
        public static readonly double inchInmm = 25.4;

        private string DefaultFooter = "";
        private string DefaultHeader = "";

        /// <summary>
        /// Passed unchanged to every sketch entity created in PrintContent.
        /// </summary>
        private readonly int _growYears;

        /// <summary>
        /// Studies to draw, each with an optional colour; a null colour means the study has no
        /// colour of its own. The constructor rebuilds this in date order.
        /// </summary>
        private readonly Dictionary<IStudiable, Color?> _istudiables;

        /// <summary>
        /// Drawing surface size in pixels. Every mm/pixel conversion and canvas scale multiplies by
        /// these and divides by the paper size, so Print, ExportBitmap or SetDimensionGraphics must
        /// set them before drawing; until then they hold 100.
        /// </summary>
        internal double _xSideInPixels = 100;
        internal double _ySideInPixels = 100;
        /// <summary>
        /// Paper size in millimetres, set from the orientation in the constructor. Print overwrites
        /// it with its width and height, and later exports then keep using those values.
        /// </summary>
        private double _paperXSide_mm;
        private double _paperYSide_mm;

        private bool _disposed;

        private const int FooterDistanceToEnd = 20;


        private bool _visualizarPuntosDistintivos = false;

        #region public members

        public bool VisualizarPuntosDistintivos
        {
            get { return _visualizarPuntosDistintivos; }
            set { _visualizarPuntosDistintivos = value; }
        }

        private Page _page;

        public Page BoundTaxonomyPage { get; private set; }

        public String Header { get; set; }

        public String Footer { get; set; }

        public Orientation Orientation { get; set; }

        public TypeImpresion TypeImpresion { get; set; }

        public Report ParentReport { get; set; }

        /// <summary>
        /// Output dots per inch divided by 96. Example: 2100 pixels across 210 mm (8.27 in) is 254
        /// DPI, so the ratio is about 2.65.
        /// </summary>
        public double ProportionXImageDPIScreenDPI
        {
            get { return _xSideInPixels / Convert_mmToInches(_paperXSide_mm) / DefaultResolutionScreenDPI; }
        }

        public double ProportionYImageDPIScreenDPI
        {
            get { return _ySideInPixels / Convert_mmToInches(_paperYSide_mm) / DefaultResolutionScreenDPI; }
        }

        public NewPageEntity(Page page, Dictionary<IStudiable, Color?> istudiables, int growYears, Report parentReport)
        {
            this._page = page;
            _growYears = growYears;
            BoundTaxonomyPage = page;

            // ToDictionary builds a new dictionary whose entries are added in ascending Date
            // order, so its first entry, used as the reference throughout PrintContent, is the
            // earliest study. Later changes to the caller's dictionary are not seen here.
            _istudiables = istudiables.OrderBy(e => e.Key.Date).ToDictionary(e => e.Key, e => e.Value);

            this.TypeImpresion = page.TypeImpresion;
            this.Orientation = page.Orientation;
            this.ParentReport = parentReport;

            this.Header = this.DefaultHeader;
            this.Footer = this.DefaultFooter;

            // Vertical pages get 210 mm across and 297 mm down; horizontal pages get the reverse.
            if (this.BoundTaxonomyPage.Orientation == Orientation.Vertical)
            {
                this._paperYSide_mm = A4LongSide_mm;
                this._paperXSide_mm = A4ShortSide_mm;
            }
            else
            {
                this._paperXSide_mm = A4LongSide_mm;
                this._paperYSide_mm = A4ShortSide_mm;
            }
        }

        #region Redimensionado

        /// <summary>
        /// In default mode, the presence of the EncabezadoV/H.jpg or PieV/H.jpg file only switches
        /// each strip on; the picture actually drawn is the matching GlobalCommonFunctions default.
        /// Otherwise the page's own header and footer images are drawn when they exist.
        /// </summary>
        private void PrintEncabezadoPie(Graphics graphics)
        {
            Orientation orientacion = this.BoundTaxonomyPage.Orientation;
            // The root folder comes from the application property RutaGioconda and is concatenated
            // as it is, so the file checks only match if that value ends with a path separator.
            string rutaRaizPreferencias = System.Windows.Application.Current.Properties["RutaGioconda"] + @"Preferencias\imagenesInformes";
            string orientation = "V";
            int anchoPage = A4ShortSide_mm;
            int largoPage = A4LongSide_mm;
            // The width is the short side on vertical pages and the long side on horizontal ones;
            // the letter V or H also selects the file name suffix.
            if (orientacion == Orientation.Horizontal)
            {
                orientation = "H";
                anchoPage = A4LongSide_mm;
                largoPage = A4ShortSide_mm;
            }

            //Asignar imagenes por defecto
            if (this.BoundTaxonomyPage.IsHeaderFooterDefault)
            {
                if (System.IO.File.Exists(rutaRaizPreferencias + @"\Encabezado" + orientation + ".jpg"))
                {
                    if (orientation == "V")
                    {
                        // The vertical default header is 10 narrower than the page and starts 5
                        // from the left, so its right edge ends 5 from the page edge and both side
                        // gaps are equal.
                        this.CrearImageElement_EncabezadoPie(graphics, anchoPage - 10, 8, GlobalCommonFunctions.CabeceraVerticalDefault, 5);
                    }
                    else
                    {
                        this.CrearImageElement_EncabezadoPie(graphics, anchoPage, 0, GlobalCommonFunctions.CabeceraHorizontalDefault);

                    }
                }

                if (System.IO.File.Exists(rutaRaizPreferencias + @"\Pie" + orientation + ".jpg"))
                {
                    if (orientation == "V")
                    {
                        // Footers start at the page length minus 30; with the strip height of 30,
                        // the bottom edge lands on the page edge, for example 297 − 30 = 267 on a
                        // vertical page.
                        CrearImageElement_EncabezadoPie(graphics, anchoPage, largoPage - 30, GlobalCommonFunctions.PieVerticalDefault);

                    }
                    else
                    {
                        CrearImageElement_EncabezadoPie(graphics, anchoPage, largoPage - 30, GlobalCommonFunctions.PieHorizontalDefault);
                    }
                }
            }
            else
            {
                // A custom header is drawn at full page width from the top-left corner, with no
                // margin.
                if (this.BoundTaxonomyPage.GetHeaderImage() != null)
                {
                    var headerBitmap = this.BoundTaxonomyPage.GetHeaderImage();
                    this.CrearImageElement_EncabezadoPie(graphics, anchoPage, 0, headerBitmap);
                }
                if (this.BoundTaxonomyPage.GetFooterImage() != null)
                {
                    this.CrearImageElement_EncabezadoPie(graphics, anchoPage, largoPage - 30, this.BoundTaxonomyPage.GetFooterImage());
                }
            }
        }

        /// <summary>
        /// Wraps the bitmap in a temporary ImageElement with the given width and a fixed height of
        /// 30, and lets NewPrintableImageEntity draw it with no calibrated image. The largoPage
        /// parameter is the strip's top position, not the page length.
        /// </summary>
        private void CrearImageElement_EncabezadoPie(Graphics graphics, int anchoPage, int largoPage, BitmapImage bitmap, int marginLeft = 0)
        {
            ImageElement imageElement = new ImageElement();
            imageElement.FixedSource = bitmap;
            imageElement.Position = new System.Windows.Point(marginLeft, largoPage);
            imageElement.Size = new Rect(0, 0, anchoPage, 30);
            NewPrintableImageEntity printableImageCanvas = new NewPrintableImageEntity(imageElement, null, this, imageElement.Position);
            printableImageCanvas.Print(graphics);
            // The bitmap is frozen only after it has been drawn, and it is read-only from then on.
            bitmap.Freeze();
            bitmap = null;
        }

        #endregion

        #region Print

        /// <summary>
        /// Draws onto a surface supplied by the caller. width and height replace the paper size in
        /// millimetres, and the visible clip becomes the pixel size, so every conversion maps the
        /// whole paper onto the visible area. Example: width 210 and a clip width of 827 give about
        /// 3.94 pixels per millimetre.
        /// </summary>
        public void Print(Graphics graphics, double offsetX, double offsetY, double width, double height)
        {
            this._paperXSide_mm = width;
            this._paperYSide_mm = height;
            this._xSideInPixels = graphics.VisibleClipBounds.Width;
            this._ySideInPixels = graphics.VisibleClipBounds.Height;

            // These quality settings are fixed here; ExportBitmap chooses its own from its
            // highQuality flag.
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            PrintContent(graphics, offsetX, offsetY);

        }

        /// <summary>
        /// Walks the page children once, in order, and builds one printable entity per element.
        /// Whatever is left in printableElement after the switch is printed at the end, so branches
        /// that print by themselves set it to null.
        /// </summary>
        private void PrintContent(Graphics graphics, double offsetX, double offsetY)
        {
            // The header and footer are drawn first, so page elements drawn afterwards paint over
            // them.
            PrintEncabezadoPie(graphics);

            // At least one study is required: with an empty set the key is null and the next line
            // throws. The earliest study supplies the patient data, the prescriptor and all
            // single-study content.
            IStudiable referenceStudiable = this._istudiables.FirstOrDefault().Key;
            String patientName = referenceStudiable.Case.Patient.PatientName;
            String patientLastName = referenceStudiable.Case.Patient.PatientLastName;
            String prescriptor = referenceStudiable.Prescriptor.Clave;

            foreach (var element in BoundTaxonomyPage.Children)
            {
                NewPrintableElement printableElement = null;
                switch (element.GetType().Name)
                {
                    case "TextElement":
                        Point position = element.Position;
                        // With several studies, a text element is either printed once or stacked
                        // once per study, and each copy is moved down by the height of the
                        // previous copy.
                        if (this._istudiables.Count > 1)
                        {
                            // Los textos sin $EDAD, $FECHA ni $PRESCRIPTOR (p. ej. los de la sección de datos del paciente
                            // con $FECHANACIMIENTO) se imprimen una sola vez; el resto, una vez por cada estudio.
                            TextElement textElement = (TextElement)element;
                            String textValue = textElement.Text.Value;
                            // $FECHANACIMIENTO is removed before the checks because it contains
                            // $FECHA and would otherwise count as a per-study token. Example:
                            // "Nacido $FECHANACIMIENTO" prints once with no colour, while "Edad
                            // $EDAD" prints once per study in that study's colour.
                            textValue = textValue.Replace("$FECHANACIMIENTO", "");
                            bool imprimirUnaVez = !textValue.Contains("$EDAD") && !textValue.Contains("$FECHA") && !textValue.Contains("$PRESCRIPTOR");
                            foreach (var item in _istudiables)
                            {
                                Color? r = null;
                                if (!imprimirUnaVez)
                                {
                                    // Per-study copies take the study's colour, which stays null
                                    // when the study has none.
                                    r = item.Value;
                                }
                                printableElement = new NewPrintableTextEntity((TextElement)element, item.Key, this, position, r);
                                printableElement.Print(graphics);
                                // The text height comes back in page pixels and is converted to
                                // millimetres, because element positions are in millimetres. Point
                                // is a struct, so element.Position itself is not moved.
                                position.Y = position.Y + this.Convert_PagePixelsTommY(((NewPrintableTextEntity)printableElement).TextHeight);
                                if (imprimirUnaVez)
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // With a single study, the text entity is built here and printed after
                            // the switch.
                            printableElement = new NewPrintableTextEntity((TextElement)element, referenceStudiable, this, element.Position);
                        }
                        break;
                    // Text boxes always use the reference study, even when studies are compared.
                    case "TextBoxElement": printableElement = new NewPrintableTextBoxEntity((TextBoxElement)element, referenceStudiable, this, element.Position); break;
                    case "SketchElement":

                        SketchElement sketchElement = (SketchElement)element;
                        // Line colour rule: the reference study's colour wins, then the sketch's
                        // own colour if it is not default (all channels zero), otherwise black.
                        KeyValuePair<IStudiable, Color?> istudiable = this._istudiables.FirstOrDefault();
                        Color colorDeLinea = Colors.Black;
                        if (istudiable.Value.HasValue)
                        {

                            colorDeLinea = (Color)istudiable.Value;
                        }
                        else
                        {
                            if (sketchElement.Color != default(Color))
                            {
                                colorDeLinea = sketchElement.Color;
                            }
                        }
                        // Caso de un solo estudio
                        if (this._istudiables.Count == 1)
                        {
                            // The offsets are multiplied by 10 before the surface is translated.
                            // The surface state is saved first and restored once this tracing
                            // has been printed.
                            System.Drawing.Drawing2D.GraphicsState estadoGrafico = graphics.Save();
                            graphics.TranslateTransform((float)(offsetX * 10), (float)(offsetY * 10));

                            // Caso de superposición desde LateralRetraido
                            Treatment t = istudiable.Key as Treatment;
                            bool mustPrintNewSketch = false;
                            // For a Retrazado treatment, a faded copy is drawn first from the
                            // parent's cephalometry, with alpha 75 and measures hidden, and the
                            // main tracing is then drawn over it with IsRetrazado set.
                            if (t != null && t.TreatmentType == TreatmentTypeEnum.Retrazado)
                            {
                                SketchElement sketchElementClone = (SketchElement)sketchElement.Clone();
                                colorDeLinea.A = 75;
                                NewPrintableSketchEntity printRetrazadoSketch = new NewPrintableSketchEntity(sketchElementClone, t.Parent.Cephalometry, istudiable.Key.MainImage, colorDeLinea, this, this._growYears, element.Position) { IsHideMeasures = true, IsRetrazado = true };
                                printRetrazadoSketch.Print(graphics);
                                // Color is a struct, so setting alpha back to 255 restores full
                                // opacity for the main tracing drawn next.
                                colorDeLinea.A = 255;
                                mustPrintNewSketch = true;
                            }
                            printableElement = new NewPrintableSketchEntity(sketchElement, istudiable.Key.Cephalometry, istudiable.Key.MainImage, colorDeLinea, this, this._growYears, element.Position) { IsRetrazado = mustPrintNewSketch };
                            printableElement.Print(graphics);
                            // This tracing is already printed, so the variable is cleared to keep
                            // the code after the switch from printing it again.
                            printableElement = null;
                            graphics.Restore(estadoGrafico);
                        }
                        else
                            if (this._istudiables.Count > 1)
                            {
                                // Caso de comparación (SUPERPOSICION)
                                if (sketchElement.SuperpositionNewDistintivePoint != null && sketchElement.SuperpositionReferenceLineDraw != null)
                                {
                                    //Calcular el resto de tomas en base al puntos de superposición con la cefalometría por defecto:
                                    //** Calculo el Punto de Base del punto de anatomía de dentro de la VTO para luego tomar como vector la linea:
                                    // Cuando se hace la comparación de cefalos, solo se calcula el puntoBase para el punto de superposición, nada más
                                    Point superpositionBasePoint = new Point();
                                    // The base point is computed once, from the reference study's
                                    // cephalometry. A missing point or any failure is rethrown
                                    // with the point's name, which stops the whole page.
                                    try
                                    {
                                        List<Line> lineasAuxiliares = new List<Line>();
                                        Point? aux1 = CaseCommonFunctions.CalculateBasePoint(sketchElement.SuperpositionNewDistintivePoint, istudiable.Key.Cephalometry, false, out lineasAuxiliares);
                                        if (!aux1.HasValue)
                                            throw new Exception();
                                        superpositionBasePoint = (Point)aux1;
                                    }
                                    catch
                                    {
                                        throw new Exception("La cefalometría o VTO no tienen el punto de superposición: " + sketchElement.SuperpositionNewDistintivePoint.Name);
                                    }

                                    // ******** USO LA CLASE GUIDELINE ENTITY PARA CALCULAR LA GUIA REAL
                                    GuidelineEntity referenceLine;
                                    // The reference line is also resolved from the reference study
                                    // only, and any failure is rethrown with the line's name.
                                    try
                                    {
                                        referenceLine = new GuidelineEntity(sketchElement.SuperpositionReferenceLineDraw, istudiable.Key.Cephalometry);
                                    }
                                    catch
                                    {
                                        throw new Exception("La cefalometría o VTO no tienen la linea de superposición: " + sketchElement.SuperpositionReferenceLineDraw.Name);
                                    }
                                    //************************************************************************************************

                                    //Dibujar cada uno de los SKETCHES superpuestos:
                                    CalibratedImage mainImage = istudiable.Key.MainImage; //image (por defecto)
                                    // TransalteForSuperpostion is static and shared by every
                                    // NewPrintableSketchEntity, so it is reset to the origin
                                    // before the first overlaid tracing.
                                    NewPrintableSketchEntity.TransalteForSuperpostion = new Point(); //Establezco el translate a 0,0 para que empiece el bucle
                                    
                                    bool isFirstSuperImpostion = true;
                                    // Studies are drawn in date order, with the reference study's
                                    // image as the common calibration. A study with a null colour
                                    // keeps the colour of the one before it; for example, red
                                    // followed by null draws both tracings red.
                                    foreach (var s in this._istudiables)
                                    {
                                        if (s.Value != null)
                                        {
                                            colorDeLinea = (Color)s.Value;
                                        }
                                        NewPrintableSketchEntity aux_printableSketchEntity = new NewPrintableSketchEntity(sketchElement, s.Key.Cephalometry, s.Key.MainImage, colorDeLinea,
                                                                                                                         this, _growYears, element.Position, sketchElement.SuperpositionNewDistintivePoint, superpositionBasePoint,
                                                                                                                         referenceLine, mainImage, false);
                                        aux_printableSketchEntity.IsFirstSuperImpostion = isFirstSuperImpostion;
                                        aux_printableSketchEntity.Print(graphics);
                                        // After the reference tracing is drawn, its new
                                        // superposition centre replaces the base point, so every
                                        // later study is aligned to where the reference actually
                                        // landed on the page.
                                        if (isFirstSuperImpostion)
                                        {
                                            superpositionBasePoint = aux_printableSketchEntity.NewCenterSuperimposition;
                                            isFirstSuperImpostion = false;
                                        }
                                        printableElement = null; //no necesitamos el printable, ya se ha impreso por dentro
                                    }
                                }
                            }
                        break;
                    case "TableElement":
                        // Charts are drawn only for a single study; in comparisons they are
                        // skipped.
                        if (this._istudiables.Count == 1) printableElement = new NewPrintableChartEntity((TableElement)element, referenceStudiable, this, element.Position);
                        break;

                    case "ImageElement":
                        ImageElement imageElement = element as ImageElement;
                        CalibratedImage image = null;
                        Study estudio = null;
                        // An image is resolved only when there is exactly one study, it is a
                        // Study, and the element names an image type; in every other case the
                        // printable receives a null image.
                        if (this._istudiables.Count == 1 && this._istudiables.ElementAt(0).Key is Study && imageElement.AssociateImageType != null)
                        {
                            estudio = (Study)this._istudiables.ElementAt(0).Key;
                            image = estudio.Images.FirstOrDefault(e => e.ImageType == imageElement.AssociateImageType);
                        }

                        #region Impresión con doble radiografía lateral
                        bool esDosImagenesLateral = false;
                        SketchElement sketchelement = GetLinkedSketch(imageElement);
                        // When a linked sketch requests special superposition, the lateral
                        // radiograph is printed first as a base, and the element's own image is
                        // then printed over it with the two-image flag set.
                        if (sketchelement != null && sketchelement.IsSpecialSuperposition && estudio != null)
                        {
                            //1º Imprimimos la imagen de base
                            NewImageType tipoImagenOriginal = imageElement.AssociateImageType;
                            CalibratedImage imagenOriginal = image;
                            try
                            {
                                image = image = estudio.Images.FirstOrDefault(e => e.ImageType == NewImageType.RxLateral);
                                // The element's image type is switched to RxLateral only for the
                                // base print. The finally block restores the type and the image
                                // even if printing throws, so the shared page element is left
                                // unchanged.
                                imageElement.AssociateImageType = NewImageType.RxLateral;
                                NewPrintableImageEntity imagenBase = new NewPrintableImageEntity(imageElement, image, this, element.Position);
                                imagenBase.Print(graphics);
                                esDosImagenesLateral = true;
                            }
                            finally
                            {
                                imageElement.AssociateImageType = tipoImagenOriginal;
                                image = imagenOriginal;
                            }
                        }
                        #endregion

                        printableElement = new NewPrintableImageEntity(imageElement, image, this, element.Position, esDosImagenesLateral);
                        break;
                    default: break;
                }

                if (printableElement != null)
                {
                    printableElement.Print(graphics);
                }
            }
        }

        /// <summary>
        /// Returns the first sketch whose LinkedImage is this same element instance, or null when
        /// no sketch is linked to it.
        /// </summary>
        private SketchElement GetLinkedSketch(ImageElement imageElement)
        {
            return this.BoundTaxonomyPage.Children.OfType<SketchElement>().FirstOrDefault(e => e.LinkedImage == imageElement);
        }

        #endregion

        /// <summary>
        /// Creates a bitmap export from the page content.
        /// </summary>
        /// <param name="offsetX">The offset on X axis in millimeters.</param>
        /// <param name="offsetY">The offset on Y axis in millimeters.</param>
        /// <param name="longSideInPixels">The long side size of the resulting bitmap.</param>
        public System.Drawing.Bitmap ExportBitmap(double offsetX, double offsetY, double longSideInPixels, bool highQuality)
        {
            int X_PropotionPW;
            int Y_PropotionPH;

            // The short side keeps the A4 ratio: a long side of 2970 pixels gives round(210 × 2970
            // / 297) = 2100, so a vertical page is 2100 × 2970 and a horizontal one 2970 × 2100.
            int shortSideInPixels = (int)Math.Round(A4ShortSide_mm * longSideInPixels / A4LongSide_mm);

            if (this.BoundTaxonomyPage.Orientation == Orientation.Vertical)
            {
                Y_PropotionPH = Convert.ToInt32(longSideInPixels);
                X_PropotionPW = shortSideInPixels;
            }
            else
            {
                X_PropotionPW = Convert.ToInt32(longSideInPixels);
                Y_PropotionPH = shortSideInPixels;
            }

            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(X_PropotionPW, Y_PropotionPH);

            Graphics graphics = Graphics.FromImage(bmp);

            if (highQuality)
            {
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            }
            else
            {
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;
            }

            // The pixel size is stored before drawing, so every conversion inside PrintContent
            // maps the paper onto this bitmap. The paper size stays as the constructor or the last
            // Print call left it.
            this._xSideInPixels = X_PropotionPW;
            this._ySideInPixels = Y_PropotionPH;

            // The bitmap is filled with white first, because a new bitmap starts out transparent.
            graphics.Clear(System.Drawing.Color.White);
            PrintContent(graphics, offsetX, offsetY);
            graphics.Dispose();

            //Dots per inch
            float xAux = (float)(this._xSideInPixels / Convert_mmToInches(this._paperXSide_mm));
            // The resolution is pixels over paper inches: 2100 pixels across 210 mm (8.27 in)
            // gives 254 DPI, which is stored in the bitmap's metadata.
            float yAux = (float)(this._ySideInPixels / Convert_mmToInches(this._paperYSide_mm));

            bmp.SetResolution(xAux, yAux);

            // The caller owns the returned bitmap and must dispose it; Export does so.
            return bmp;
        }

        public void SetMainImage(CalibratedImage mainImage)
        {
        }

        /// <summary>
        /// Example: 2 inches are 50.8 mm.
        /// </summary>
        public static double ConvertInchTo_mm(double inches)
        {
            return inches * inchInmm;
        }

        internal static double Convert_mmToInches(double mm)
        {
            return mm / inchInmm;
        }

        /// <summary>
        /// Scale from ink canvas units to page pixels, based on the image's calibrated width in
        /// millimetres.
        /// </summary>
        public double ScaleXCanvasPage(CalibratedImage image)
        {
            return ScaleXCanvasPage(GetImageMmWidthFromCalibratedImage(image), image);
        }

        public double ScaleYCanvasPage(CalibratedImage image)
        {
            return ScaleYCanvasPage(GetImageMmHeightFromCalibratedImage(image), image);
        }

        /// <summary>
        /// Scales the main image related to the bitmap image (canvas).
        /// </summary>
        /// <returns></returns>
        public double ScaleXCanvasPage(double mainImage_mmWidth, CalibratedImage image)
        {
            // The width in millimetres becomes page pixels and is then divided by the ink canvas
            // width. Example: 100 mm at 2100 pixels per 210 mm is 1000 pixels, and a canvas 500
            // wide gives a scale of 2.
            double xPagePixels = mainImage_mmWidth * _xSideInPixels / _paperXSide_mm;
            return xPagePixels / image.InkCanvasSize.X;
        }

        /// <summary>
        /// Scales the main image related to the bitmap image (canvas).
        /// </summary>
        /// <returns></returns>
        public double ScaleYCanvasPage(double mainImage_mmHeight, CalibratedImage image)
        {
            // Same computation as the X scale but with heights, so a page or canvas with different
            // proportions gets different X and Y scales.
            double yPagePixels = mainImage_mmHeight * _ySideInPixels / _paperYSide_mm;
            return yPagePixels / image.InkCanvasSize.Y;
        }

        public static double ScaleInkCanvas_mm(CalibratedImage image)
        {
            // Millimetres per ink canvas unit, independent of the page: a width of 254 mm over a
            // canvas 500 wide gives 0.508.
            return GetImageMmWidthFromCalibratedImage(image) / image.InkCanvasSize.X;
        }

        /// <summary>
        /// X and Y are scaled separately, so the page's pixel size must be set before this is
        /// called.
        /// </summary>
        internal Point ConvertInkCanvasToPagePixel(Point pointInkCanvas, CalibratedImage image)
        {
            return new Point
            {
                X = pointInkCanvas.X * this.ScaleXCanvasPage(image),
                Y = pointInkCanvas.Y * this.ScaleYCanvasPage(image)
            };
        }

        #endregion

        #region Distances calculation

        /// <summary>
        /// Maps a position in millimetres to page pixels, using a separate ratio for each axis.
        /// </summary>
        internal Point Convert_mmToPagePixels(Point position_mm)
        {
            return new Point
            {
                X = this.Convert_mmToPagePixelsX(position_mm.X),
                Y = this.Convert_mmToPagePixelsY(position_mm.Y)
            };
        }
        /// <summary>
        /// Convert the MM X value to pixels relative to page width.
        /// </summary>
        /// <param name="mm">MM X value.</param>
        /// <returns></returns>
        public double Convert_mmToPagePixelsX(double mm)
        {
            // The inches cancel out, so the result equals mm × pixel width ÷ paper width. Example:
            // 10 mm on 2100 pixels across 210 mm gives 100 pixels.
            return Convert_mmToInches(mm) * (_xSideInPixels / Convert_mmToInches(_paperXSide_mm));
        }

        /// <summary>
        /// Convert the MM Y value to pixels relative to page height.
        /// </summary>
        /// <param name="mm">The MM Y value.</param>
        /// <returns></returns>
        public double Convert_mmToPagePixelsY(double mm)
        {
            return Convert_mmToInches(mm) * (_ySideInPixels / Convert_mmToInches(_paperYSide_mm));
        }

        internal double Convert_PagePixelsTommX(double pixels)
        {
            // Inverse of Convert_mmToPagePixelsX: on the same page, 100 pixels give back 10 mm.
            return ConvertInchTo_mm(pixels / (_xSideInPixels / Convert_mmToInches(_paperXSide_mm)));
        }

        internal double Convert_PagePixelsTommY(double pixels)
        {
            // PrintContent uses this to turn a text height in pixels into millimetres when it
            // stacks copies.
            return ConvertInchTo_mm(pixels / (_ySideInPixels / Convert_mmToInches(_paperYSide_mm)));
        }



        /// <summary>
        /// Changes only the pixel size; the paper size keeps its last value, so the mm-to-pixel
        /// ratio changes along with it.
        /// </summary>
        public void SetDimensionGraphics(float x, float y)
        {
            this._xSideInPixels = x;
            this._ySideInPixels = y;
        }

        #endregion

        #region Export PDF i SVG

        public static double ConvertPointToMM(double points)
        {
            // Typographic points at 72 per inch: 72 points are 25.4 mm, and 12 points are about
            // 4.23 mm.
            return ((points / 72) * inchInmm);
        }
        #endregion

        internal System.Drawing.RectangleF ConvertRect(Rect rectangle)
        {
            // Narrows a WPF Rect of doubles to a GDI+ RectangleF of floats.
            return new System.Drawing.RectangleF
            {
                X = (float)rectangle.X,
                Y = (float)rectangle.Y,
                Height = (float)rectangle.Height,
                Width = (float)rectangle.Width
            };
        }

        #region Absoluts

        /// <summary>
        /// Gets the image pixel width from a CalibratedImage instance.
        /// </summary>
        /// <param name="image">The input image.</param>
        /// <returns></returns>
        public static double GetImagePixelWidthFromCalibratedImage(CalibratedImage image)
        {
            // A null image yields 0 instead of throwing.
            double width = 0;
            if (image != null)
            {
                width = image.ImageSize.Width;
            }
            return width;
        }

        /// <summary>
        /// Gets the image pixel height from a CalibratedImage instance.
        /// </summary>
        /// <param name="image">The input image.</param>
        /// <returns></returns>
        public static double GetImagePixelHeightFromCalibratedImage(CalibratedImage image)
        {
            double height = 0;
            if (image != null)
            {
                height = image.ImageSize.Height;
            }
            return height;
        }

        /// <summary>
        /// Gets the image pixel width (mm) from a CalibratedImage instance.
        /// </summary>
        /// <param name="image">The input image.</param>
        /// <returns></returns>
        public static double GetImageMmWidthFromCalibratedImage(CalibratedImage image)
        {
            // Pixel width over DPI gives inches, which are then converted to millimetres: 1000
            // pixels at 100 DPI are 10 inches, or 254 mm. A null image yields 0.
            double mmWidth = 0;
            double dpi = 0;

            if (image != null)
            {
                if (image.Dpi != 0.0)
                {
                    dpi = image.Dpi;
                    mmWidth = ConvertInchTo_mm(image.ImageSize.Width / dpi);
                }
            }
            return mmWidth;
        }

        /// <summary>
        /// Gets the image pixel height (mm) from a CalibratedImage instance.
        /// </summary>
        /// <param name="image">The input image.</param>
        /// <returns></returns>
        public static double GetImageMmHeightFromCalibratedImage(CalibratedImage image)
        {
            // Same computation for the height, so the X and Y sizes share one DPI value.
            double mmHeight = 0;
            double dpi = 0;

            if (image != null)
            {
                if (image.Dpi != 0.0)
                {
                    dpi = image.Dpi;
                    mmHeight = ConvertInchTo_mm(image.ImageSize.Height / dpi);
                }
            }
            return mmHeight;
        }

        #endregion

        public Image Export(double offsetX, double offsetY, double longSideInPixels, bool highQuality)
        {
            // Wraps ExportBitmap's output in a WPF Image control for display.
            Image image = new Image();
            Bitmap bitmap = ExportBitmap(offsetX, offsetY, longSideInPixels, highQuality);

            Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            // The bits are locked read-only so BitmapSource.Create can read the pixel buffer; the
            // buffer size passed is stride times height, which covers every row.
            BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadOnly, bitmap.PixelFormat);

            BitmapSource bitmapSrc = System.Windows.Media.Imaging.BitmapSource.Create(
                bitmap.Width, bitmap.Height,
                bitmap.HorizontalResolution, bitmap.VerticalResolution,
                System.Windows.Media.PixelFormats.Pbgra32, null,
                bitmapData.Scan0, bitmapData.Stride * bitmap.Height, bitmapData.Stride);

            // Unlocking and disposing happen only after the BitmapSource has been created from the
            // locked buffer.
            bitmap.UnlockBits(bitmapData);

            image.Source = bitmapSrc;

            bitmap.Dispose();

            return image;
        }

        #region Dispose methods: IDisposable interface

        ~NewPageEntity()
        {
            // The finalizer passes false, so only the non-managed branch of the cleanup runs.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // SuppressFinalize after explicit disposal keeps the finalizer from running for this
            // object.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    // dispose-only, i.e. non-finalizable logic
                }
            }
            this._disposed = true;
        }
        #endregion
    }
}

/*
 * Draws one cephalometric tracing onto a GDI+ page: measures with their value text, anatomical
 * structure curves, reference and simple lines, and optionally added landmark points and free
 * structures. Print may walk the drawings twice. The first walk goes to a scratch bitmap and only
 * records the bounding box of the sketch points in the min/max fields; that box gives
 * _knownOffset, which recentres the tracing on the main image's ink canvas before the real walk.
 * Every point passes through Transform, which either shifts and scales it or, for a superimposed
 * tracing, translates, rotates and scales it around a shared centre, then adds the page offset.
 * The scale factors are computed lazily and cached. The two static print flags and
 * TransalteForSuperpostion are shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Point = System.Windows.Point;
using PointCollection = System.Windows.Media.PointCollection;
using Image = System.Drawing.Image;
using Pen = System.Drawing.Pen;
using Color = System.Windows.Media.Color;
using DashStyle = System.Drawing.Drawing2D.DashStyle;
using System.Windows.Controls;
using PenStyle = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.PenStyle;
using Draw = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Draw;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public class NewPrintableSketchEntity : NewPrintableElement
    {
        /// <summary>
        /// When true, Print outlines the ink canvas with dashed turquoise edges and two diagonals
        /// before the tracing.
        /// </summary>
        private readonly bool _printBox;

        private const double DefaultMeasureSize = 10;

        /// <summary>
        /// Never shown on screen; it is only the host canvas that GuidelineEntity and
        /// MeasureDrawEntity need to build their line entities.
        /// </summary>
        private Canvas _panelDibujo = new Canvas();

        /// <summary>
        /// Transform uses the superimposition path only when this and _lineSuperImposition are both
        /// set and IsFirstSuperImpostion is false.
        /// </summary>
        private BasePoint _centerSuperImposition;
        private Point _centerSuperImpositionPosition;

        private Cephalometry _cephalometry;
        private Color _color;
        private Graphics _graphics;
        private CalibratedImage _image;
        private GuidelineEntity _lineSuperImposition;
        /// <summary>
        /// Bounding box of drawn sketch points in ink-canvas units, filled by Transform. The
        /// extreme starting values let the first qualifying point set both ends of each range.
        /// </summary>
        private double _minX = Double.MaxValue,
                       _minY = Double.MaxValue,
                       _maxX = Double.MinValue,
                       _maxY = Double.MinValue;
        private CalibratedImage _referenceMainImage;
        private double _offsetX;
        private double _offsetY;
        private Point _position;
        private double? _scaleX;
        private double? _scaleY;
        private SketchElement _sketch;
        /// <summary>
        /// Shift added to every non-superimposed point before scaling; Print sets it to the
        /// main-canvas centre minus the measured tracing centre.
        /// </summary>
        private TranslateTransform _knownOffset = new TranslateTransform();
        /// <summary>
        /// Built together on the first superimposed Transform call and then reused, so they keep
        /// the scale and centre in force at that moment.
        /// </summary>
        private RotateTransform _superImpostionRotateTransform;
        private TranslateTransform _superImpostionTranslateTransform;
        private ScaleTransform _superImpostionScaleTransform;
        /// <summary>
        /// Caches this tracing's own computed superimposition centre so CalculateBasePoint runs at
        /// most once.
        /// </summary>
        private Point? _thisCenterSuperImposition;
        /// <summary>
        /// Static, so setting either flag affects every tracing printed afterwards, not just one
        /// instance.
        /// </summary>
        private static bool _isPrintEstructurasLibres = false;
        private static bool _isPrintDistintivePoint = false;
        /// <summary>
        /// Static shift added to the reference centre of every superimposed tracing, shared by all
        /// instances.
        /// </summary>
        public static Point TransalteForSuperpostion = new Point();

        /// <summary>
        /// Chains to the full constructor with no position and no superimposition, so
        /// SetRealPosition leaves the position at (0,0).
        /// </summary>
        public NewPrintableSketchEntity(SketchElement sketch,
                                        Cephalometry cephalometry,
                                        CalibratedImage mainImage,
                                        Color color,
                                        NewPageEntity parentPageEntity,
                                        int growYears,
                                        bool printBox) : this(sketch,
                                                              cephalometry,
                                                              mainImage,
                                                              color,
                                                              parentPageEntity,
                                                              growYears,
                                                              null,
                                                              null,
                                                              new Point(),
                                                              null,
                                                              null,
                                                              false)
        {
            // Assigned again because the chained call passes false for printBox.
            _printBox = printBox;             
        }

        public NewPrintableSketchEntity(SketchElement sketch,
                                        Cephalometry cephalometry, 
                                        CalibratedImage mainImage,
                                        Color color,
                                        NewPageEntity parentPageEntity,
                                        int growYears,
                                        Point? position = null,
                                        BasePoint centerSuperImposition = null,
                                        Point centerSuperImpositionPosition = new Point(),
                                        GuidelineEntity lineSuperImposition = null,
                                        CalibratedImage referenceMainImage = null,
                                        bool printBox = false) : base(sketch)
        {
            _printBox = printBox;
            // A missing position becomes (0,0), which SetRealPosition treats as "no position
            // given".
            NewPrintableSketchEntityMethod(sketch, cephalometry, mainImage, color, parentPageEntity, growYears, position ?? new Point(0, 0), centerSuperImposition, centerSuperImpositionPosition,
                                           lineSuperImposition, referenceMainImage);
        }

        private CalibratedImage MainImage
        {
            get
            {
                // The main image comes from the parent Study, or else from the parent cast as
                // Treatment. The sizes and corrections below use this image, while the
                // constructor's mainImage is only passed to the page scale calls.
                if (_cephalometry.Parent is Study)
                {
                    return (_cephalometry.Parent as Study)?.GetMainImage();
                }
                return (_cephalometry.Parent as OrthodonticModel.Treatment).MainImage;
            }
        }

        public double ScaleX
        {
            get
            {
                // Computed once and cached. The image path is used when the sketch has no fixed
                // Size or when a superimposition centre is set.
                if (_scaleX == null)
                {
                    if (_sketch.Size == null || _centerSuperImposition != null)
                    {
                        double correctionX = 1;
                        // The correction divides the page scale. If there is no parent, or reading
                        // it throws, 1 is used so the scale is left unchanged.
                        if (_cephalometry.Parent != null)
                        {
                            try
                            {
                                correctionX = MainImage.CorrectionX;
                            }
                            catch (Exception)
                            {
                                correctionX = 1;
                            }
                        }
                        // Image width in inches is pixels over dpi, e.g. 2000 px at 200 dpi gives
                        // 10 inches, then converted to millimetres for the page scale. A dpi of
                        // zero gives 0 mm rather than an infinite width.
                        double imageSizeX = NewPageEntity.GetImageMmWidthFromCalibratedImage(MainImage);
                        _scaleX = _parentPage.ScaleXCanvasPage(imageSizeX, _image)/correctionX;
                    }
                    else
                    {
                        // Si la entidad del sketch tiene marcado un tamaño, obtenerlo y escalarlo 
                        // a uno del tamaño de la hoja. 
                        _scaleX = _parentPage.ScaleXCanvasPage(_sketch.Size.Value.Width, _image);
                        // With a fixed Size, both axes take the width-based factor. Whichever of
                        // ScaleX or ScaleY is read first decides the shared value, because the
                        // other then finds its field already cached.
                        _scaleY = _scaleX; // Gracias a que se ha escalado con tamaño final fijo, podemos exigir que el escalado sea también fijo.
                    }

                }
                return _scaleX.Value;
            }
        }

        public double ScaleY
        {
            get
            {
                // Unlike ScaleX, this is recomputed on every read while a superimposition centre
                // is set, rather than served from the cache.
                if (_scaleY == null || _centerSuperImposition != null)
                {
                    if (_sketch.Size == null)
                    {
                        double correctionY = 1;
                        if (_cephalometry.Parent != null)
                        {
                            try
                            {
                                correctionY = MainImage.CorrectionY;
                            }
                            catch (Exception)
                            {
                                correctionY = 1;
                            }
                        }
                        // Idem, pero con el alto.
                        double imageSizeY = NewPageEntity.GetImageMmHeightFromCalibratedImage(MainImage);
                        _scaleY = _parentPage.ScaleYCanvasPage(imageSizeY, _image)/correctionY;
                    }
                    else
                    {
                        // Si la entidad del sketch tiene marcado un tamaño, obtenerlo y escalarlo 
                        // a uno del tamaño de la hoja. 
                        _scaleY = _parentPage.ScaleYCanvasPage(_sketch.Size.Value.Height, _image);
                        _scaleX = _scaleY; // Gracias a que se ha escalado con tamaño final fijo, podemos exigir que el escalado sea también fijo.
                    }
                }
                
                return _scaleY.Value;
            }
        }

        public Color Color
        {
            get { return _color; }
            private set { _color = value; }
        }

        public static bool IsPrintEstructurasLibres
        {
            get { return _isPrintEstructurasLibres; }
            set { _isPrintEstructurasLibres = value; }
        }

        public static bool IsPrintDistintivePoint
        {
            get { return _isPrintDistintivePoint; }
            set { _isPrintDistintivePoint = value; }
        }

        /// <summary>
        /// Adds the element's Position, the internal offsets and the sketch's temporary offset in
        /// millimetres, then converts the sum to page pixels; Transform adds it to every point
        /// last.
        /// </summary>
        private double OffsetX
        {
            get
            {
                double x = Position.X + _offsetX + _position.X + _sketch.TempOffset.X;

                return _parentPage.Convert_mmToPagePixelsX(x);
            }
        }

        private double OffsetY
        {
            get
            {
                double y = Position.Y + _offsetY + _position.Y + _sketch.TempOffset.Y;

                return _parentPage.Convert_mmToPagePixelsY(y);
            }
        }

        /// <summary>
        /// The fields must be assigned before SetRealPosition runs, because it reads ScaleX, ScaleY
        /// and MainImage, which depend on _parentPage, _sketch, _image and _cephalometry.
        /// </summary>
        private void NewPrintableSketchEntityMethod(SketchElement sketch, Cephalometry cephalometry, CalibratedImage mainImage, Color? color, NewPageEntity parentPageEntity, int growYears, Point position, BasePoint centerSuperImposition, Point centerSuperImpositionPosition,
                                                    GuidelineEntity lineSuperImposition, CalibratedImage referenceMainImage)
        {
            _parentPage = parentPageEntity;
            _cephalometry = cephalometry;
            _sketch = sketch;
            _position = position;
            _image = mainImage;
            _centerSuperImposition = centerSuperImposition;
            _centerSuperImpositionPosition = centerSuperImpositionPosition;
            _lineSuperImposition = lineSuperImposition;
            _referenceMainImage = referenceMainImage;
            // Only a tracing without both a centre and a line gets its position recentred; a full
            // superimposition keeps the position it was given.
            if (_centerSuperImposition == null || _lineSuperImposition == null)
            {
                SetRealPosition();
            }
            // The passed colour wins, and the sketch colour is the fallback.
            Color = color ?? _sketch.Color;
        }

        private void SetRealPosition()
        {
            // Recentres only when a non-zero position was given. It replaces _position with the
            // top-left corner that centres the scaled ink canvas on the centre of the sketch's
            // rectangle.
            if (_position != new Point())
            {
                // Obtener los puntos con 0 como offset
                Rect rect = _sketch.GetSize();
                rect.Location = _sketch.Position;
                Point puntoUpperLeft = rect.TopLeft;
                Point puntoLowerRight = rect.BottomRight;

                double centroEnX = (puntoUpperLeft.X + puntoLowerRight.X)/2;
                double centroEnY = (puntoUpperLeft.Y + puntoLowerRight.Y)/2;

                // The ink-canvas size times the scale is in page pixels, so it is converted back
                // to millimetres to match the sketch rectangle.
                double deltaEnX = _parentPage.Convert_PagePixelsTommX(MainImage.InkCanvasSize.X*ScaleX);
                double deltaEnY = _parentPage.Convert_PagePixelsTommY(MainImage.InkCanvasSize.Y*ScaleY);

                // For example, a sketch at (20,30) sized 100×80 has its centre at (70,70); with a
                // scaled canvas of 60×40 mm the position becomes (40,50).
                _position = new Point(centroEnX - deltaEnX/2, centroEnY - deltaEnY/2);
            }
        }

        public override void Print(Graphics graphics)
        {
            // Measuring pass target: drawing into a throwaway 100×100 bitmap lets
            // PrintDefinedGraphics fill the bounding box without marking the page.
            _minX = Double.MaxValue;
            _minY = Double.MaxValue;
            _maxX = Double.MinValue;
            _maxY = Double.MinValue;
            var scratchBitmap = new Bitmap(100, 100);
            _graphics = Graphics.FromImage(scratchBitmap);
            

            if (!IsRetrazado)
            {
                PrintDefinedGraphics();
            }
            else
            {
                // A retraced sketch skips measuring and takes the whole ink canvas as its box, so
                // its centre equals the canvas centre and _knownOffset becomes zero.
                _minX = 0;
                _minY = 0;
                _maxX = MainImage.InkCanvasSize.X;
                _maxY = MainImage.InkCanvasSize.Y;
            }

            Point centerMainImage = new Point(MainImage.InkCanvasSize.X/2, MainImage.InkCanvasSize.Y/2);
            // If no point was recorded, the centre is (0,0), because Double.MinValue is
            // -Double.MaxValue and the two ends sum to zero.
            Point centerActualImage = new Point((_maxX + _minX)/2, (_maxY + _minY)/2);

            _graphics.Dispose();
            scratchBitmap.Dispose();
            // From here on, all drawing goes to the real page graphics.
            _graphics = graphics;

            // Pinta los cuadrados de recorte de las hojas
            if (_printBox)
            {
                // Four dashed edges in ink-canvas coordinates, passed through PrintLine so they
                // get the same clipping and transform as the tracing.
                PrintLine(new Point(0, 0), new Point(0, MainImage.InkCanvasSize.Y), 1, Colors.Turquoise,
                          PenStyle.Dash);
                PrintLine(new Point(0, MainImage.InkCanvasSize.Y),
                          new Point(MainImage.InkCanvasSize.X, MainImage.InkCanvasSize.Y), 1, Colors.Turquoise,
                          PenStyle.Dash);
                PrintLine(MainImage.InkCanvasSize, new Point(MainImage.InkCanvasSize.X, 0), 1, Colors.Turquoise,
                          PenStyle.Dash);
                PrintLine(new Point(MainImage.InkCanvasSize.X, 0), new Point(0, 0), 1, Colors.Turquoise, PenStyle.Dash);

                // Thin diagonals, one dashed and one dotted, crossing at the canvas centre.
                PrintLine(new Point(0, 0), MainImage.InkCanvasSize, 0.2, Colors.Turquoise, PenStyle.Dash);
                PrintLine(new Point(MainImage.InkCanvasSize.X, 0), new Point(0, MainImage.InkCanvasSize.Y), 0.2,
                          Colors.Turquoise, PenStyle.Point);
            }

            // Captures the clip region so it can be put back once the tracing is drawn.
            var clipRectangle = graphics.Clip;
            if (_sketch.LinkedImage == null)
            {
                Point sizeOrig = MainImage.InkCanvasSize;
                // An unset canvas size falls back to 170×170 so the rectangle is not empty.
                if (sizeOrig == new Point(0, 0))
                {
                    sizeOrig = new Point(170, 170);
                }
                // The page-pixel area the tracing covers: it starts at the page offset and spans
                // the canvas size times the scale, each value rounded to a whole number.
                FinalPixelsRectangle = new RectangleF(
                     Convert.ToInt32(OffsetX),
                     Convert.ToInt32(OffsetY),
                     Convert.ToInt32(sizeOrig.X * ScaleX),
                     Convert.ToInt32(sizeOrig.Y * ScaleY));

                // For example, a 1000×800 canvas has its centre at (500,400). A measured box from
                // (100,50) to (700,650) has its centre at (400,350), giving a shift of (100,50).
                _knownOffset = new TranslateTransform(centerMainImage.X - centerActualImage.X,
                                                      centerMainImage.Y - centerActualImage.Y);
                // The reference tracing publishes its centre mapped the way Transform maps plain
                // points, without the page offset. For example, (300,200) plus (100,50) at scale
                // 0.5 gives (200,125).
                if (IsFirstSuperImpostion)
                {
                    Point calcCenter = new Point(_centerSuperImpositionPosition.X, _centerSuperImpositionPosition.Y);
                    calcCenter.X += (float) _knownOffset.X;
                    calcCenter.Y += (float) _knownOffset.Y;
                    calcCenter.X *= (float) ScaleX;
                    calcCenter.Y *= (float) ScaleY;
                    NewCenterSuperimposition = calcCenter;
                }
            }
            else
            {
                // hay un linked Image, el tamaño será el del padre
                ImageElement linkedImage = _sketch.LinkedImage;
                Point final;
                // With a linked image the tracing covers the image area from the page origin,
                // using the image's own millimetre size when it has one and the scaled canvas
                // otherwise.
                if (linkedImage.Size == null)
                {
                    final = new Point(0, 0);
                    final.X = MainImage.InkCanvasSize.X*ScaleX;
                    final.Y = MainImage.InkCanvasSize.Y*ScaleY;
                }
                else
                {
                    final = _parentPage.Convert_mmToPagePixels(new Point(linkedImage.Size.Value.Width,
                                                                         linkedImage.Size.Value.Height));
                }

                FinalPixelsRectangle = new RectangleF(
                    0, 0,
                     Convert.ToInt32(final.X),
                     Convert.ToInt32(final.Y));

                // No recentring is applied when a linked image sets the frame.
                _knownOffset = new TranslateTransform();
            }
            // Real pass, now using the final _knownOffset and the page graphics.
            PrintDefinedGraphics();
            graphics.Clip = clipRectangle;
        }

        public RectangleF FinalPixelsRectangle { get; set; }
        public bool IsHideMeasures { get; set; }
        public bool IsRetrazado { get; set; }

        private void PrintDefinedGraphics()
        {
            // Each drawing is dispatched by its runtime type; kinds not listed here are not
            // printed.
            foreach (Draw draw in _sketch.Sketch.Children)
            {
                if (draw is MeasureDraw)
                {
                    PrintMeasureDraw(draw as MeasureDraw);
                }
                else if (draw is StructureDraw)
                {
                    PrintStructureDraw(draw as StructureDraw);
                }
                else if (draw is ReferenceLineDraw)
                {
                    PrintReferenceLineDraw(draw as ReferenceLineDraw);
                }
                else if (draw is SimpleLineDraw)
                {
                    PrintSimpleLineDraw(draw as SimpleLineDraw);
                }
            }
            // Landmarks and free structures come from the cephalometry itself rather than the
            // sketch, and are printed only while the static flags are on.
            if (IsPrintDistintivePoint)
            {
                foreach (DistinctivePointEntity distinctivePointEntity in _cephalometry.AddedDistinctivePoints)
                {
                    PrintDistinctivePointEntity(_graphics, distinctivePointEntity);
                }
            }
            if (IsPrintEstructurasLibres)
            {
                // Free structures are the ones whose bound structure has an empty Guid, so they
                // were not printed through a StructureDraw above.
                foreach (StructureEntity structureEntityCeph in 
                    _cephalometry.GetStructureEntities().Where(e => ((StructureDraw)e.BoundTaxonomyElement).NewStructure.Guid == Guid.Empty))
                {
                    PrintStructureEntity(structureEntityCeph);
                }
            }
        }

        private void PrintReferenceLineDraw(ReferenceLineDraw draw)
        {
            if (draw.IsVisible)
            {
                // The GuidelineEntity works out the line segments on the hidden canvas; it is
                // disposed once they are printed.
                GuidelineEntity gl = new GuidelineEntity(_panelDibujo, draw, _cephalometry);
                Color lineColor = draw.Color ?? Color;
                // When the tracing colour is translucent (alpha below 200), it overrides the
                // drawing's own colour so that overlaid tracings stay faded.
                if (Color.A < 200)
                {
                    lineColor = Color;
                }
                PrintLineEntities(gl.LineEntities, lineColor);
                gl.Dispose();
            }
        }
        private void PrintSimpleLineDraw(SimpleLineDraw draw) {
            Color lineColor = draw.Color ?? Color;
            if (Color.A < 200) {
                lineColor = Color;
            }
            // Line width is a quarter of the printer line thickness setting, as for all tracing
            // lines; a missing pen style draws continuous.
            PrintLine(draw.PointA, draw.PointB, EasyPreferences.Settings.GetNode<PrintersSettings>().LineThickness/4, lineColor, draw.PenStyle ?? PenStyle.Solid, false, draw.IsDirected);
        }

        private void PrintLineEntities(List<LineEntity> list, Color color)
        {
            foreach (LineEntity lineEntity in list)
            {
                if (lineEntity != null)
                {
                    PrintLineEntity(lineEntity, color);
                }
            }
        }

        private void PrintLineEntity(LineEntity lineEntity, Color color)
        {
            // Segments that are unlinked or hidden are skipped.
            if (lineEntity.IsLinked && lineEntity.IsVisible)
            {
                PrintLine(lineEntity.PointA, lineEntity.PointB,
                          EasyPreferences.Settings.GetNode<PrintersSettings>().LineThickness/4, color,
                          lineEntity.PenStyle, lineEntity.IsArrowed);
            }
        }

        /// <summary>
        /// Intersects the infinite lines through A1-A2 and B1-B2 using decimal arithmetic. For
        /// example, A (0,0)-(0,1) and B (-2,1)-(2,3) give -8 over -4, so ua is 2 and the result is
        /// (0,2).
        /// </summary>
        protected static Point CalcularInterseccion(Point lineaAPunto1, Point lineaAPunto2, Point lineaBPunto1,
                                                    Point lineaBPunto2)
        {
            decimal uaParte1 = ((decimal) lineaAPunto1.Y - (decimal) lineaBPunto1.Y)*((decimal) lineaBPunto2.X - (decimal) lineaBPunto1.X) -
                               ((decimal) lineaAPunto1.X - (decimal) lineaBPunto1.X)*((decimal) lineaBPunto2.Y - (decimal) lineaBPunto1.Y);
            decimal uaParte2 = ((decimal) lineaAPunto2.X - (decimal) lineaAPunto1.X)*((decimal) lineaBPunto2.Y - (decimal) lineaBPunto1.Y) - ((decimal) lineaAPunto2.Y - (decimal) lineaAPunto1.Y)*((decimal) lineaBPunto2.X - (decimal) lineaBPunto1.X);

            // Parallel lines make the denominator zero, and decimal division by zero throws
            // DivideByZeroException.
            decimal ua = uaParte1/uaParte2;

            return new Point(
                (double) ((decimal) lineaAPunto1.X + ua*((decimal) lineaAPunto2.X - (decimal) lineaAPunto1.X)),
                (double) ((decimal) lineaAPunto1.Y + ua*((decimal) lineaAPunto2.Y - (decimal) lineaAPunto1.Y)));
        }

        private double DistanciaPuntos(Point puntoA, Point puntoB)
        {
            return (puntoA - puntoB).Length;
        }


        private void PrintStructureDraw(StructureDraw draw)
        {
            // Matches the cephalometry's structure entity by its NewStructure; a drawing with no
            // match prints nothing.
            var structureEntity =
                _cephalometry.GetStructureEntities().FirstOrDefault(
                    e => ((StructureDraw) e.BoundTaxonomyElement).NewStructure == draw.NewStructure);

            if (structureEntity != null)
            {
                PrintStructureEntity(structureEntity);
            }
        }

        private void PrintStructureEntity(StructureEntity structureEntityCeph)
        {
            
            if (structureEntityCeph.IsHidden)
                return;

            // A single-curve structure draws all its points as one Bezier run; otherwise each
            // collection is drawn as its own run. GDI+ DrawBeziers needs 3n+1 points in each run.
            if (!structureEntityCeph.IsServeralPointAssigned)
            {
                var bezier = (BezierEntity)structureEntityCeph.BoundFreeEntity;
                var points = new List<PointF>();

                foreach (var point in bezier.PointCollection)
                {
                    var graphicPoint = ConvertPoint(point);
                    graphicPoint = Transform(graphicPoint);

                    points.Add(graphicPoint);
                }
                using (var brush = ConvertBrush(new SolidColorBrush(Color)))
                using (var pen = new Pen(brush, (float)EasyPreferences.Settings.GetNode<PrintersSettings>().LineThickness / 4f))
                    _graphics.DrawBeziers(pen, points.ToArray());
            }
            else
            {
                var bezier = (BezierEntity)structureEntityCeph.BoundFreeEntity;

                foreach (var pointCollection in bezier.SeveralPointCollection)
                {
                    var pointCollectionConverted = new List<PointF>();

                    foreach (var point in pointCollection)
                    {
                        var graficPoint = ConvertPoint(point);
                        graficPoint = Transform(graficPoint);
                        pointCollectionConverted.Add(graficPoint);
                    }
                   using (var brush = ConvertBrush(new SolidColorBrush(Color)))
                   using (var pen = new Pen(brush, (float)EasyPreferences.Settings.GetNode<PrintersSettings>().LineThickness / 4f))
                       _graphics.DrawBeziers(pen, pointCollectionConverted.ToArray());
                }
            }
        }

        private void PrintMeasureDraw(MeasureDraw draw)
        {
            // The entity builds the measure's lines, landmarks and text on the hidden canvas; it
            // is disposed after printing.
            var measureDrawEntity = new MeasureDrawEntity(_panelDibujo, draw, _cephalometry);
            PrintLineEntities(measureDrawEntity.LineEntities, Color);
            if (!IsHideMeasures)
            {
                PrintMeasureValue(measureDrawEntity);
            }
            PrintLineEntities(measureDrawEntity.LandMarkEntities, Color);

            PrintLandMarks(measureDrawEntity.AngleLandMark);

            measureDrawEntity.Dispose();
        }

        private void PrintLandMarks(Path path)
        {
            
        }

        private void PrintMeasureValue(MeasureDrawEntity mde)
        {
            // Text is drawn only for a visible measure with non-empty text.
            if (((MeasureDraw) mde.BoundTaxonomyElement).IsMeasureVisible && mde.MeasureDisplay.Text != "")
            {
                var measureText = mde.MeasureDisplay;
                var measureTextPosition = Transform(ConvertPoint(measureText.Position));

                // The font is a fixed 9 points, turned into millimetres and then vertical page
                // pixels, so it does not follow the tracing scale.
                using (var font = new Font(measureText.Font.Source,
                                           (float)_parentPage.Convert_mmToPagePixelsY(NewPageEntity.ConvertPointToMM(9)), GraphicsUnit.Pixel))
                using (var brush = ConvertBrush(new SolidColorBrush(measureText.FillColor)))
                    _graphics.DrawString(measureText.Text, font, brush, measureTextPosition.X,
                                         measureTextPosition.Y);
            }
        }

        private void PrintDistinctivePointEntity(Graphics graphics, DistinctivePointEntity distinctivePointEntity)
        {
            if (distinctivePointEntity.IsVisible)
            {
                PointF graphicPoint = ConvertPoint(distinctivePointEntity.Position);

                graphicPoint = Transform(graphicPoint);
                // The transformed point is the top-left corner of a 2.5×2.5 black disc.
                using (var brush = ConvertBrush(new SolidColorBrush(Colors.Black)))
                    graphics.FillEllipse(brush, graphicPoint.X, graphicPoint.Y, 2.5f, 2.5f);
            }
        }

        private void PrintLine(Point startPoint, Point endPoint, double thickness, Color color, PenStyle penStyle, bool isArrowed = false, bool isDirected = false)
        {
            // Ends are first pulled onto the ink-canvas border in sketch coordinates, so lines
            // never run outside the image area.
            UpdatePointsNotDrawingOut(ref startPoint, ref endPoint);
            
            var graphicStartPoint = Transform(ConvertPoint(startPoint));
            var graphicEndPoint = Transform(ConvertPoint(endPoint));
            var brush = ConvertBrush(new SolidColorBrush(color));
            var pen = new Pen(brush, (float)thickness);

            // Pen styles not listed keep the GDI+ default solid line.
            switch (penStyle)
            {
                case PenStyle.Dash:
                    pen.DashStyle = DashStyle.Dash;
                    break;
                case PenStyle.Point:
                    pen.DashStyle = DashStyle.Dot;
                    break;
                case PenStyle.PointDash:
                    pen.DashStyle = DashStyle.DashDot;
                    break;
                case PenStyle.Solid:
                    pen.DashStyle = DashStyle.Solid;
                    break;
            }

            // Arrowed lines get a filled barbed head at both ends, all measured in multiples of
            // the line thickness.
            if (isArrowed)
            {
                var path = new GraphicsPath();
                var pointA = new Point(graphicStartPoint.X, graphicStartPoint.Y);
                var pointB = new Point(graphicEndPoint.X, graphicEndPoint.Y);
                var vector = pointB - pointA;
                vector.Normalize();
                // The shaft is shortened by 1.5× thickness at each end so the stroke does not
                // cover the arrow tips.
                var delta = -(vector * thickness * 1.5);
                _graphics.DrawLine(pen, ConvertPoint(pointA - delta), ConvertPoint(pointB + delta));
                
                // Each head runs from the tip 30× thickness along the line, 10× to each side, with
                // a notch at 20×. At thickness 0.5 that is 15 long, 5 per side and notched at 10.
                var orthogonalVector = new Vector(vector.Y, -vector.X) * thickness * DefaultMeasureSize;
                var end = pointA + vector * thickness * 30 + orthogonalVector;
                path.AddLine((float)pointA.X, (float) pointA.Y, (float) end.X, (float) end.Y);
                var start = end;
                end = pointA + vector * thickness * 20;
                path.AddLine((float)start.X, (float)start.Y, (float)end.X, (float)end.Y);
                start = end;
                end = pointA + vector * thickness * 30 - orthogonalVector;
                path.AddLine((float)start.X, (float)start.Y, (float)end.X, (float)end.Y);
                path.AddLine((float)end.X, (float)end.Y, (float)pointA.X, (float)pointA.Y);
                // Reversing the direction builds the second head pointing outward at B.
                vector.Negate();
                orthogonalVector = new Vector(vector.Y, -vector.X) * thickness * DefaultMeasureSize;
                end = pointB + vector * thickness * 30 + orthogonalVector;
                path.AddLine((float)pointB.X, (float)pointB.Y, (float)end.X, (float)end.Y);
                start = end;
                end = pointB + vector * thickness * 20;
                path.AddLine((float)start.X, (float)start.Y, (float)end.X, (float)end.Y);
                start = end;
                end = pointB + vector * thickness * 30 - orthogonalVector;
                path.AddLine((float)start.X, (float)start.Y, (float)end.X, (float)end.Y);
                path.AddLine((float)end.X, (float)end.Y, (float)pointB.X, (float)pointB.Y);
                _graphics.FillPath(brush, path);
                path.Dispose();
            }
            else if(isDirected)
            {
                var path = new GraphicsPath();

                path.AddLine(0, 0, (float)1.3, (float)-2.5);
                path.AddLine(0, 0, (float) -1.3, (float) -2.5);
                // Directed lines get an open V cap at the start point: two strokes 1.3 to each
                // side and 2.5 deep, in pen-width units.
                pen.CustomStartCap = new CustomLineCap(null,path);

                _graphics.DrawLine(pen,graphicStartPoint,graphicEndPoint);
                path.Dispose();

            }
            else
            {
                _graphics.DrawLine(pen, graphicStartPoint, graphicEndPoint);
            }
            pen.Dispose();
            brush.Dispose();
        }
        
        private void UpdatePointsNotDrawingOut(ref Point startPoint, ref Point endPoint)
        {
            // The end is clipped against the already clipped start; both stay on the same line, so
            // the order does not change the segment's direction.
            startPoint = UpdatePointNotDrawingOut(startPoint, endPoint);
            endPoint = UpdatePointNotDrawingOut(endPoint, startPoint);
        }

        private Point UpdatePointNotDrawingOut(Point updatePoint, Point referencePoint)
        {
            Point resultPoint = updatePoint;
            // Each border (x=0, y=0, x=width, y=height) is checked in turn against the updated
            // point, so a point beyond a corner can move twice. For example, (-100,400) towards
            // (100,600) becomes (0,500).
            if (resultPoint.X < 0)
            {
                resultPoint = CalcularInterseccion(new Point(0, 0), new Point(0, 1), updatePoint, referencePoint);
            }
            if (resultPoint.Y < 0)
            {
                resultPoint = CalcularInterseccion(new Point(0, 0), new Point(1, 0), updatePoint, referencePoint);
            }
            if (resultPoint.X > MainImage.InkCanvasSize.X)
            {
                resultPoint = CalcularInterseccion(new Point(MainImage.InkCanvasSize.X, 0),
                                                   new Point(MainImage.InkCanvasSize.X, 1), updatePoint, referencePoint);
            }
            if (resultPoint.Y > MainImage.InkCanvasSize.Y)
            {
                resultPoint = CalcularInterseccion(new Point(0, MainImage.InkCanvasSize.Y),
                                                   new Point(1, MainImage.InkCanvasSize.Y), updatePoint, referencePoint);
            }
            return resultPoint;
        }

        private PointF Transform(PointF pointF)
        {
            PointF thisPointf = pointF;
            // A superimposed, non-reference tracing is mapped so its centre point and line land on
            // the reference ones. _knownOffset and the min/max box are not used here.
            if (_centerSuperImposition != null && _lineSuperImposition != null && !IsFirstSuperImpostion)
            {
                Point thisPoint;
                if (_superImpostionTranslateTransform == null)
                {
                    Point thisInitSuperImpositionPosition = FindCenterSuperImpositionPoint();
                    var thisLine = new GuidelineEntity((_lineSuperImposition.BoundTaxonomyElement) as ReferenceLineDraw, _cephalometry);
                    var thisVector = thisLine.PointB - thisLine.PointA;
                    var lineVector = _lineSuperImposition.PointB - _lineSuperImposition.PointA;
                    if (TransalteForSuperpostion == new Point())
                    {
                        TransalteForSuperpostion = new Point();
                    }
                    // Moves this tracing's own centre onto the reference centre plus the shared
                    // static shift. For example, (400,300) to (420,310) gives a shift of (20,10).
                    _superImpostionTranslateTransform = new TranslateTransform((_centerSuperImpositionPosition.X - thisInitSuperImpositionPosition.X + TransalteForSuperpostion.X), (_centerSuperImpositionPosition.Y - thisInitSuperImpositionPosition.Y + TransalteForSuperpostion.Y));
                    // Rotates by the signed angle in degrees from this tracing's line to the
                    // reference line, about the shifted reference centre. For example, (100,0) to
                    // (0,100) gives 90.
                    _superImpostionRotateTransform = new RotateTransform(Vector.AngleBetween(thisVector, lineVector), _centerSuperImpositionPosition.X + TransalteForSuperpostion.X, 
                        _centerSuperImpositionPosition.Y + TransalteForSuperpostion.Y);
                    // Scales about the same centre, so the centre stays fixed on the page.
                    _superImpostionScaleTransform = new ScaleTransform(ScaleX, ScaleY, _centerSuperImpositionPosition.X + TransalteForSuperpostion.X, _centerSuperImpositionPosition.Y + TransalteForSuperpostion.Y);
                }
                // Applied in the order translate, rotate, scale, which the centres above depend
                // on.
                thisPoint = _superImpostionTranslateTransform.Transform(new Point(thisPointf.X, thisPointf.Y));
                thisPoint = _superImpostionRotateTransform.Transform(thisPoint);
                thisPoint = _superImpostionScaleTransform.Transform(thisPoint);
                thisPointf = ConvertPoint(thisPoint);

            }
            else
            {
                // Aqui se controla el cambio de coordenadas del que no corrige nada salvo el sitio donde se dibuja
                // Si el punto de medida es (0, 0) no se puede corregir el tema de estar cerca del limite y no pintarse nada
                // Todos aquellos puntos que no sirven de referencia se saltan por no valer nada ni aparecer en el doc.
                if (pointF.X != 0 && pointF.Y != 0 && thisPointf.X > 0 && thisPointf.Y > 0)
                {
                    // Only points with both coordinates positive enlarge the box; unplaced points
                    // at zero would pull the centre towards the origin.
                    _minX = thisPointf.X < _minX ? thisPointf.X : _minX;
                    _minY = thisPointf.Y < _minY ? thisPointf.Y : _minY;
                    _maxX = thisPointf.X > _maxX ? thisPointf.X : _maxX;
                    _maxY = thisPointf.Y > _maxY ? thisPointf.Y : _maxY;
                }
                // Recentre first, then scale, so the shift is in ink-canvas units.
                thisPointf.X += (float)_knownOffset.X;
                thisPointf.Y += (float)_knownOffset.Y;
                thisPointf.X *= (float)ScaleX;
                thisPointf.Y *= (float)ScaleY;
            }
            // Both branches end in page pixels at the element's place on the sheet.
            thisPointf.X += (float)OffsetX;
            thisPointf.Y += (float)OffsetY;

            return thisPointf;
        }

        private Point FindCenterSuperImpositionPoint()
        {
            // If the base point cannot be calculated on this cephalometry, the reference position
            // is used, which makes the translation just the static shift.
            if (_thisCenterSuperImposition == null)
            {
                List<Line> overridedLines = new List<Line>();
                _thisCenterSuperImposition = CaseCommonFunctions.CalculateBasePoint(_centerSuperImposition, _cephalometry,
                                                                                   false, out overridedLines) 
                                             ??
                                            _centerSuperImpositionPosition;
                
            }
            return _thisCenterSuperImposition.Value;
        }

        /// <summary>
        /// Written by Print only for the reference tracing with no linked image: its centre in
        /// scaled units without the page offset.
        /// </summary>
        public Point NewCenterSuperimposition { get; set; }

        /// <summary>
        /// Marks the reference tracing, which is drawn with the plain mapping even when
        /// superimposition fields are set.
        /// </summary>
        public bool IsFirstSuperImpostion { get; set; }
    }
}

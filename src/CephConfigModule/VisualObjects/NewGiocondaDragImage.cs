/*
 * Shows one report element as a bitmap preview on a page canvas and lets the user move, resize,
 * nudge, select and delete it. Drawing goes through DrawIntoImage, which queues AsyncDrawElement
 * on the dispatcher; that method renders the element with GDI+ into a 600x600 bitmap, crops it and
 * hands it to DibujarBitmap, which makes it the WPF Source and keeps the GDI handle in Tag until
 * the next draw or Dispose. Position lives in a TranslateTransform and is copied to
 * Elemento.Position on every move, while the stored size is half of Width and Height because a 0.5
 * LayoutTransform halves what is shown. The mouse handlers share _lastPointPosition, _isResizing
 * and _isEnabledResize, and a sketch's linked image is looked up in the same container and moved
 * or resized with it. The Initialized handler must run before any draw, because it finds the
 * parent canvas and page and creates the page entity.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using GuidelineEntity = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.GuidelineEntity;
using CalibratedImage = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.CalibratedImage;
using Orientation = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Orientation;
using Point = System.Windows.Point;

#endregion

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    /// <summary>
    ///     Esta clase representa la imagen que se le asignará a un Elemento cuando
    ///     éste sea arrastrado hacia el Canvas de la página.
    /// </summary>
    public class NewGiocondaDragImage : System.Windows.Controls.Image, ISelectable
    {
        #region Delegates

        /// <summary>
        ///     Delegado que permite ocultar el menú de propiedades.
        /// </summary>
        /// <returns></returns>
        public delegate bool HidePropertiesMenuHandler();

        /// <summary>
        ///     Delegado que permite mostrar el menú de propiedades.
        /// </summary>
        /// <param name="sender">Elemento que llamó al delegado.</param>
        /// <param name="element">Elemento de Gioconda.</param>
        /// <param name="isNew">Determina si el Elemento de Gioconda es un nuevo Elemento.</param>
        /// <returns>True si se logra mostrar el menú. False de lo contrario.</returns>
        public delegate bool ShowPropiertiesMenuHandler(ISelectable sender, Models.NewTaxonomy.GiocondaElement element,
            bool isNew);

        #endregion

        /// <summary>
        ///     Eliminar un objeto generalmente Hbitmap
        /// </summary>
        /// <param name="hObject">Objeto, imagen, etc</param>
        /// <returns>La operacion resulto exitosa a no</returns>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        #region Internal attributes

        /// <summary>
        /// Last pointer position in Contenedor coordinates; each mouse move adds the difference
        /// from this point to the translation, so it is reset on mouse down to avoid a jump at the
        /// start of a drag.
        /// </summary>
        private Point _lastPointPosition = new Point(0, 0);
        /// <summary>
        /// Canvas that holds this image; set in the Initialized handler and used for bounds checks
        /// and removal.
        /// </summary>
        private Canvas _padreCanvas;
        /// <summary>
        /// PageData found two levels above the canvas (canvas, then Grid, then PageData); owns the
        /// element list that removal updates.
        /// </summary>
        private PageData _abueloPageData;

        /// <summary>
        /// Offset of the image on the canvas, kept equal to Elemento.Position by every move path.
        /// </summary>
        private TranslateTransform _translateTransform = new TranslateTransform {X = 0, Y = 0};
        /// <summary>
        /// Halves the laid-out size, which is why Width and Height are always twice Elemento.Size.
        /// </summary>
        private ScaleTransform _scaleTransform = new ScaleTransform(0.5, 0.5);
        /// <summary>
        /// Becomes true once a sketch, image or text box has been drawn and is never set back, so
        /// tables and plain text never show the resize grip.
        /// </summary>
        private bool _isEnabledResize = false; // Determina si es posible cambiar el ancho y alto de la imagen
        /// <summary>
        /// True from a mouse down on the bottom-right grip until mouse up; switches MouseMove from
        /// dragging to resizing.
        /// </summary>
        private bool _isResizing = false; // Determina si el tamaño de la imagen está cambiando
        /// <summary>
        /// Most recently queued draw, kept so a newer draw can drop it while it is still pending.
        /// </summary>
        private DispatcherOperation _operation;
        /// <summary>
        /// Created in the Initialized handler; AsyncDrawElement reads it without a null check, so
        /// no draw may run before that handler.
        /// </summary>
        private NewPageEntity _pageEntity = null;
        /// <summary>
        /// Set only while the properties menu is being shown on mouse down, so element changes
        /// raised at that moment do not start a redraw.
        /// </summary>
        private bool _ignoreChanges = false;

        #endregion //

        #region Properties

        /// <summary>
        ///     Obtiene o establece el Elemento asociado al objeto.
        /// </summary>
        public Models.NewTaxonomy.Element Elemento { get; set; }

        /// <summary>
        ///     Indica o establece si el Elemento fue seleccionado.
        /// </summary>
        public bool IsSelected
        {
            // Selection is stored as the presence of an Effect, so any non-null Effect reads as
            // selected.
            get
            {
                // The red glow set below is the only effect this class applies.
                return Effect != null;
            }
            // Setting true replaces any existing Effect; setting false removes it, whatever it
            // was.
            set
            {
                if (value)
                {
                    // A zero-depth, zero-direction shadow draws an even red halo around all edges
                    // instead of an offset shadow.
                    var shadow = new DropShadowEffect
                                     {
                                         Direction = 0,
                                         Color = Colors.Red,
                                         BlurRadius = 6,
                                         ShadowDepth = 0,
                                         Opacity = 1
                                     };
                    Effect = shadow;
                }
                else
                {
                    Effect = null;
                }
            }
        }

        #endregion //

        #region Events

        /// <summary>
        ///     Se produce cuando el Elemento de Gioconda que respalda esta imagen debe mostrar el
        ///     menú de propiedades.
        /// </summary>
        public event ShowPropiertiesMenuHandler ShowProperties;

        /// <summary>
        ///     Cuando sucede el evento ShowProperties, éste delegado se encarga de llamar
        ///     a los suscriptores y mostrar el menú.
        /// </summary>
        /// <param name="isNew"></param>
        public void OnShowProperties(bool isNew)
        {
            // The menu is raised only on the transition to selected and only if someone listens,
            // so repeated clicks on an already selected image do not raise it again.
            if (!IsSelected && ShowProperties != null)
            {
                // Selection is set before the handler runs, so the handler already sees this image
                // as selected.
                IsSelected = true;
                ShowProperties(this, Elemento, isNew);
            }
        }

        /// <summary>
        ///     Se produce cuando el Elemento de Gioconda que respalda esta imagen debe ocultar el
        ///     menú de propiedades.
        /// </summary>
        public event HidePropertiesMenuHandler HideProperties;

        /// <summary>
        ///     Cuando sucede el evento HideProperties, éste delegado se encarga de llamar
        ///     a los suscriptores y ocultar el menú.
        /// </summary>
        public void OnHideProperties()
        {
            // Without a subscriber the selection is left as it is.
            if (HideProperties != null)
            {
                IsSelected = false;
                HideProperties();
            }
        }

        #endregion //

        #region Constructors

        /// <summary>
        ///     Crea una nueva instancia de ésta clase.
        /// </summary>
        /// <param name="elemento">Elemento de Gioconda.</param>
        public NewGiocondaDragImage(Models.NewTaxonomy.Element elemento)
        {
            // The element's HasChanged event drives every redraw, so each change to the element
            // repaints the preview.
            Elemento = elemento;
            Elemento.HasChanged += Elemento_HasChanged;
            // Read-only elements get no input handlers, not even Initialized, so they are never
            // made movable, focusable or sized from the element.
            if (!elemento.ReadOnly)
            {
                MouseMove += NewGiocondaDragImage_MouseMove;
                PreviewMouseLeftButtonUp += NewGiocondaDragImage_PreviewMouseLeftButtonUp;
                PreviewMouseLeftButtonDown += NewGiocondaDragImage_PreviewMouseLeftButtonDown;
                GotFocus += NewGiocondaDragImage_GotFocus;
                Initialized += NewGiocondaDragImage_Initialized;
                Drop += NewGiocondaDragImage_Drop;
                PreviewKeyDown += NewGiocondaDragImage_PreviewKeyDown;
                // Move is the default cursor; MouseMove switches to the diagonal cursor over the
                // resize grip.
                Cursor = Cursors.SizeAll;
                Focusable = true;
            }
            // The preview bitmap is shown at half size through the layout scale, and
            // nearest-neighbour scaling keeps its pixels as drawn instead of blending them;
            // caching keeps the rendered result between frames.
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.NearestNeighbor);
            RenderOptions.SetCachingHint(this, CachingHint.Cache);

        }

        /// <summary>
        /// Fired by the element on every change; skipped while _ignoreChanges is set during mouse
        /// down.
        /// </summary>
        private void Elemento_HasChanged(object sender)
        {
            if (!_ignoreChanges)
                DrawIntoImage(Elemento);
        }

        

        /// <summary>
        /// Queues the redraw instead of drawing at once. If an earlier draw is still queued it is
        /// aborted, so a burst of changes ends in one draw of the latest state; a draw that has
        /// already started runs to the end.
        /// </summary>
        private void DrawIntoImage(Models.NewTaxonomy.Element elemento)
        {
            if (_operation != null && _operation.Status != DispatcherOperationStatus.Completed)
                _operation.Abort();

            _operation =
                Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                       () => AsyncDrawElement(elemento));
        }

        #endregion //

        #region Methods

        /// <summary>
        /// Runs on the UI thread through the dispatcher. Nothing is drawn without an example case,
        /// because every branch renders the element against data of its active study.
        /// </summary>
        private void AsyncDrawElement(Models.NewTaxonomy.Element elemento)
        {
            if (ReportsMenu.ExampleCase == null) return;
            // Portrait and landscape pass the same two numbers in swapped order to the page entity
            // before any printing.
            if (_pageEntity.BoundTaxonomyPage.Orientation == Orientation.Vertical)
            {
                _pageEntity.SetDimensionGraphics(594, 420);
            }
            else
            {
                _pageEntity.SetDimensionGraphics(420, 594);
            }
        
                // Every element is drawn into a fixed 600x600 canvas starting at the top-left
                // corner, then cropped to the size the printable entity reports; larger content is
                // cut at 600.
                var bitmap = new Bitmap(600, 600);
                var originalBitmap = bitmap;
                var graphics = Graphics.FromImage(bitmap);
                // The page entity gets the study's main image before any entity prints, so
                // sketches and images can use it.
                _pageEntity.SetMainImage(ReportsMenu.ExampleCase.ActiveStudy.GetMainImage());
                // Fills the canvas with white first, which the sketch and text branches later turn
                // transparent.
                ConfigurarGraphics(graphics);
                if (elemento is Models.NewTaxonomy.TableElement)
                {
                    var taxTable = new NewPrintableChartEntity((elemento as Models.NewTaxonomy.TableElement),
                                                                ReportsMenu.ExampleCase.ActiveStudy,
                                                                _pageEntity);
                    taxTable.Print(graphics);
                    
                    // A table that reports no size would give an empty crop, so a 30x30 area is
                    // kept instead.
                    if (taxTable.ChartWidth == 0 || taxTable.ChartHeight == 0)
                    {
                        
                        taxTable.ChartWidth = taxTable.ChartHeight = 30;
                    }
                    // The crop returns a new bitmap; the graphics object still draws on the first
                    // one and is disposed at the end.
                    bitmap = CropBitmap(bitmap, 0, 0, taxTable.ChartWidth, taxTable.ChartHeight);
                }
                else if (elemento is Models.NewTaxonomy.SketchElement)
                {
                    NewPrintableSketchEntity sketchEntity;
                    var sketElm = (elemento as Models.NewTaxonomy.SketchElement);
                    // Only when both a superposition point and a reference line are set is the
                    // superposition path used; otherwise the sketch is drawn on its own.
                    if (sketElm.SuperpositionNewDistintivePoint == null || sketElm.SuperpositionReferenceLineDraw == null)
                    {
                        sketchEntity = new NewPrintableSketchEntity((elemento as Models.NewTaxonomy.SketchElement),
                                                                    ReportsMenu.ExampleCase.ActiveStudy.Cephalometry,
                                                                    ReportsMenu.ExampleCase.ActiveStudy.MainImage,
                                                                    (elemento as Models.NewTaxonomy.SketchElement).
                                                                        Color, _pageEntity , 0,
                                                                    true);
                    }
                    else
                    {
                        // This is a static value shared by all sketch entities, reset to the
                        // origin before this superposition draw.
                        NewPrintableSketchEntity.TransalteForSuperpostion = new Point(0, 0);
                        List<Line> init;

                        // If no base point can be computed, the origin (0,0) is used.
                        var initialBasePoint =
                            CaseCommonFunctions.CalculateBasePoint(sketElm.SuperpositionNewDistintivePoint,
                                                                   ReportsMenu.ExampleCase.ActiveStudy.Cephalometry,
                                                                   false, out init) ?? new Point();

                        // The reference line is looked up as a guideline entity in the study's
                        // cephalometry, using the line stored on the element.
                        var guideLineEntity =
                            ReportsMenu.ExampleCase.ActiveStudy.Cephalometry.
                                        FindEntityFromGiocondaElement<GuidelineEntity>(sketElm.
                                                                                           SuperpositionReferenceLineDraw);
                        sketchEntity = new NewPrintableSketchEntity(elemento as Models.NewTaxonomy.SketchElement,
                                                                    ReportsMenu.ExampleCase.ActiveStudy.Cephalometry,
                                                                    ReportsMenu.ExampleCase.ActiveStudy.MainImage,
                                                                    (elemento as Models.NewTaxonomy.SketchElement).
                                                                        Color, _pageEntity , 0, null,
                                                                    sketElm.SuperpositionNewDistintivePoint,
                                                                    initialBasePoint, guideLineEntity);
                        sketchEntity.IsFirstSuperImpostion = true;
                        
                    }
                    // After printing, FinalPixelsRectangle gives the drawn area that the crop
                    // below keeps.
                    sketchEntity.Print(graphics);
                    _isEnabledResize = true;

                    // All white pixels become transparent, including white inside the drawing, so
                    // the page shows through both background and white strokes.
                    bitmap.MakeTransparent(System.Drawing.Color.White);
                    // The rectangle's size is rounded to whole pixels for the crop; a size past
                    // 600 is clamped by CropBitmap.
                    bitmap = CropBitmap(bitmap, 0, 0,
                                        Convert.ToInt32(sketchEntity.FinalPixelsRectangle.Width),
                                        Convert.ToInt32(sketchEntity.FinalPixelsRectangle.Height));
                }
                else if (elemento is Models.NewTaxonomy.ImageElement)
                {
                    // When elemento is an ImageElement
                    NewPrintableImageEntity imageEntity = GetImageElementEntity(elemento);
                    // Image elements are not cropped, so their preview is always the full 600x600
                    // canvas stretched to Width and Height.
                    _isEnabledResize = true;
                    imageEntity.Print(graphics);
                }
                else if (elemento is Models.NewTaxonomy.TextElement)
                {
                    var textEntity =
                        new NewPrintableTextEntity((elemento as Models.NewTaxonomy.TextElement),
                                                    ReportsMenu.ExampleCase.ActiveStudy,
                                                    _pageEntity);
                    textEntity.Print(graphics);
                    // Same 30x30 fallback as for tables when the text reports no size.
                    if (textEntity.TextWidth == 0 || textEntity.TextHeight == 0)
                    {
                        textEntity.TextWidth = textEntity.TextHeight = 30;
                    }
                    bitmap = CropBitmap(bitmap, 0, 0, textEntity.TextWidth, textEntity.TextHeight);
                    // Transparency is applied after cropping here, unlike the sketch branch, so it
                    // works on the cropped copy.
                    bitmap.MakeTransparent(System.Drawing.Color.White);
                }
                else if (elemento is Models.NewTaxonomy.TextBoxElement)
                {
                    // Width and Height are reset from the element's size before drawing, so a text
                    // box resized by MouseMove shows its new size.
                    InitializeImage();
                    var textBoxEntity =
                        new NewPrintableTextBoxEntity((elemento as Models.NewTaxonomy.TextBoxElement),
                                                        ReportsMenu.ExampleCase.ActiveStudy,
                                                        _pageEntity);
                    _isEnabledResize = true;
                    textBoxEntity.Print(graphics);
                    // Same 30x30 fallback when the box reports no size.
                    if (textBoxEntity.BoxWidth == 0 || textBoxEntity.BoxHeight == 0)
                    {
                        textBoxEntity.BoxWidth = textBoxEntity.BoxHeight = 30;
                    }
                    bitmap = CropBitmap(bitmap, 0, 0, textBoxEntity.BoxWidth, textBoxEntity.BoxHeight);
                }
            // Reaches here with whichever bitmap the branch left; for an element of none of these
            // types it is the blank white canvas.
            DibujarBitmap(ref bitmap);
            bitmap.Dispose();
            bitmap = null;
            graphics.Dispose();
            graphics = null;
            originalBitmap.Dispose();
        }

        /// <summary>
        /// Picks the first study image whose type matches the element's associated type; if none
        /// matches, the entity gets null as its image.
        /// </summary>
        private NewPrintableImageEntity GetImageElementEntity(Models.NewTaxonomy.Element elemento)
        {
            var imageElement = elemento as Models.NewTaxonomy.ImageElement;
            CalibratedImage calibratedImage = ReportsMenu.ExampleCase.ActiveStudy.Images.FirstOrDefault(e => e.ImageType == imageElement.AssociateImageType);
            return new NewPrintableImageEntity(elemento as Models.NewTaxonomy.ImageElement, calibratedImage, _pageEntity);
        }

        /// <summary>
        /// The order matters: the old handle in Tag is deleted only after the new Source is built,
        /// and the new handle is stored afterwards, so the handle deleted next time is always the
        /// previous one.
        /// </summary>
        private void DibujarBitmap(ref Bitmap bitmap)
        {
            // GetHbitmap makes a separate GDI copy, so the caller can dispose the bitmap right
            // after this returns.
            IntPtr hbitmap = bitmap.GetHbitmap();
            Source = Imaging.CreateBitmapSourceFromHBitmap(hbitmap, IntPtr.Zero, Int32Rect.Empty,
                                                           BitmapSizeOptions.FromEmptyOptions());

            DisposeSource();
            Tag = hbitmap;
        }

        

        /// <summary>
        /// Clears to white so the later white-to-transparent step can find the background, then
        /// sets high-quality smoothing, anti-aliased text and bicubic scaling for all printing.
        /// </summary>
        private void ConfigurarGraphics(Graphics graphics)
        {
            graphics.Clear(System.Drawing.Color.White);
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            graphics.CompositingQuality = CompositingQuality.Default;
        }

        /// <summary>
        /// Clamps the requested size to the bitmap and returns a new copy in the same pixel format;
        /// the input bitmap is left as it is and the caller owns both.
        /// </summary>
        public Bitmap CropBitmap(System.
                                     Drawing.Bitmap bitmap,
                                 int cropX,
                                 int cropY,
                                 int cropWidth,
                                 int cropHeight)
        {
            // Example: on a 600-high bitmap with cropY 0 and cropHeight 700, 0+700 > 600, so the
            // height becomes 600-0 = 600.
            cropHeight = cropY + cropHeight <= bitmap.Height ? cropHeight : bitmap.Height - cropY;
            cropWidth = cropX + cropWidth <= bitmap.Width ? cropWidth : bitmap.Width - cropX;
            Rectangle rect = new Rectangle(cropX, cropY, cropWidth, cropHeight);
            return bitmap.Clone(rect, bitmap.PixelFormat);
        }

        #endregion //

        #region Event Handlers

        /// <summary>
        /// Only a properties menu dropped onto an image element is acted on; the menu's Link
        /// receives this image.
        /// </summary>
        private void NewGiocondaDragImage_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof (SketchPropertiesDropDownMenu))
                && Elemento is Models.NewTaxonomy.ImageElement)
            {
                var dropMenu =
                    (SketchPropertiesDropDownMenu)e.Data.GetData(typeof (SketchPropertiesDropDownMenu));
                dropMenu.Link(this);
            }
        }

        /// <summary>
        ///     Cuando se obtiene el foco, marca el objeto como seleccionado.
        /// </summary>
        private void NewGiocondaDragImage_GotFocus(object sender, RoutedEventArgs e)
        {
            ((NewGiocondaDragImage)sender).IsSelected = true;
        }

        /// <summary>
        /// Each arrow key moves the image one unit by shifting the remembered pointer position by
        /// one and applying the difference, the same way mouse dragging does. Example: with the
        /// translation at (40,20), Down gives (40,21), which is copied to Elemento.Position.
        /// </summary>
        private void NewGiocondaDragImage_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down)
            {
                var newPosition = new Point(_lastPointPosition.X, _lastPointPosition.Y + 1);
                _translateTransform.X += newPosition.X - _lastPointPosition.X;
                _translateTransform.Y += newPosition.Y - _lastPointPosition.Y;
                _lastPointPosition = newPosition;
                Elemento.Position = new Point(_translateTransform.X, _translateTransform.Y);
            }
            else if (e.Key == Key.Up)
            {
                var newPosition = new Point(_lastPointPosition.X, _lastPointPosition.Y - 1);
                _translateTransform.X += newPosition.X - _lastPointPosition.X;
                _translateTransform.Y += newPosition.Y - _lastPointPosition.Y;
                _lastPointPosition = newPosition;
                Elemento.Position = new Point(_translateTransform.X, _translateTransform.Y);
            }
            else if (e.Key == Key.Left)
            {
                var newPosition = new Point(_lastPointPosition.X - 1, _lastPointPosition.Y);
                _translateTransform.X += newPosition.X - _lastPointPosition.X;
                _translateTransform.Y += newPosition.Y - _lastPointPosition.Y;
                _lastPointPosition = newPosition;
                Elemento.Position = new Point(_translateTransform.X, _translateTransform.Y);
            }
            else if (e.Key == Key.Right)
            {
                var newPosition = new Point(_lastPointPosition.X + 1, _lastPointPosition.Y);
                _translateTransform.X += newPosition.X - _lastPointPosition.X;
                _translateTransform.Y += newPosition.Y - _lastPointPosition.Y;
                _lastPointPosition = newPosition;
                Elemento.Position = new Point(_translateTransform.X, _translateTransform.Y);
            }
            else if (e.Key == Key.Delete)
            {
                // Delete removes the image from the canvas and the element from the page, then
                // hides the menu; the linked image is left in place and HasChanged stays
                // subscribed.
                _padreCanvas.Children.Remove(this);
                _abueloPageData.RemoveChild(Elemento);
                OnHideProperties();
            }

            // After any key other than Delete, a sketch's linked image is moved to the same
            // position, even when the key did not move anything.
            if (e.Key != Key.Delete && Elemento is Models.NewTaxonomy.SketchElement)
            {
                var linkedImage = FindLinkedImage();
                if (linkedImage != null) linkedImage.Move(Elemento.Position);
            }
            // Every key is marked handled, not only arrows and Delete, so no key press reaches
            // handlers further on.
            e.Handled = true;
        }

        /// <summary>
        /// The image must sit in a Canvas inside a Grid inside a PageData; the casts fail
        /// otherwise.
        /// </summary>
        private void NewGiocondaDragImage_Initialized(object sender, EventArgs e)
        {
            _padreCanvas = Parent as Canvas;
            _abueloPageData = (PageData)((Grid)_padreCanvas.Parent).Parent;

            // The page entity is built with the active study alone, drawn in black.
            var newAssociatedStudies = new Dictionary<IStudiable, System.Windows.Media.Color?>()
                                                 {
                                                     { ReportsMenu.ExampleCase.ActiveStudy, Colors.Black},
                                                 }; // de momento no está leyendo los cefalos superpuestos
            
            _pageEntity = new NewPageEntity(_abueloPageData.Page, newAssociatedStudies, 0, ReportsMenu.EditingReport);

            // The image starts at the position stored in the element.
            _translateTransform.X = Elemento.Position.X;
            _translateTransform.Y = Elemento.Position.Y;
            // Sets Width and Height to twice the stored size before the layout scale halves them.
            // Example: a size of 80x40 gives Width 160 and Height 80, shown as 80x40.
            InitializeImage();
            RenderTransform = _translateTransform;
            LayoutTransform = _scaleTransform;
            // Fill stretches the preview bitmap to Width and Height whatever its pixel size, which
            // also stretches uncropped image elements.
            Stretch = Stretch.Fill;
            // The first draw is queued only here, once the page entity exists.
            DrawIntoImage(Elemento);
        }

        private void InitializeImage()
        {
            // With no stored size, Width and Height are left unchanged.
            if (Elemento.Size != null)
            {
                Width = Elemento.Size.Value.Width*2;
                // A zero size becomes 100, which the layout scale shows as 50.
                if (Width == 0)
                {
                    Width = 100;
                }
                Height = Elemento.Size.Value.Height*2;
                if (Height == 0)
                {
                    Height = 100;
                }
            }
        }

        private void NewGiocondaDragImage_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Pointer position in the image's own coordinates, used to test for the resize grip.
            Point relativePosition1 = Mouse.GetPosition(this);

            // Starts the drag from the current pointer position so the first MouseMove applies
            // only the movement since this press.
            _lastPointPosition = Mouse.GetPosition(_abueloPageData.Contenedor);
            // Fades the image to 70% while it is held; mouse up fades it back.
            var da = new DoubleAnimation(0.7, new Duration(TimeSpan.FromMilliseconds(200)));
            BeginAnimation(OpacityProperty, da);

            // The grip is the 10-unit square at the bottom-right corner, and only counts when
            // resizing is enabled.
            if (_isEnabledResize && relativePosition1.X > (ActualWidth - 10) &&
                relativePosition1.Y > (ActualHeight - 10))
            {
                _isResizing = true;
            }
            // Capturing the mouse keeps MouseMove and mouse up coming to this image while the
            // pointer leaves it.
            Mouse.Capture(this);
            // Redraws are suppressed only for the time the properties menu is being raised, then
            // enabled again.
            _ignoreChanges = true;
            OnShowProperties(false);
            _ignoreChanges = false;
            ((NewGiocondaDragImage)sender).IsSelected = true;
            e.Handled = true;
        }

        private void NewGiocondaDragImage_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var opacityAnimation = new DoubleAnimation(1.0, new Duration(TimeSpan.FromMilliseconds(200)));
            BeginAnimation(OpacityProperty, opacityAnimation);
            // Releases the capture taken on mouse down.
            Mouse.Capture(null);

            // Taking focus lets the arrow keys and Delete reach this image and marks it selected
            // through GotFocus.
            Focus();
            _isResizing = false;
            e.Handled = true;
        }

        #endregion //

        #region Public Methods

        /// <summary>
        ///     Mueve el objeto de imagen hacia un punto del Canvas.
        /// </summary>
        /// <param name="nuevoPunto">Nuevo punto a dónde debe moverse.</param>
        public void Move(Point nuevoPunto)
        {
            // Sets position and translation to the same point, keeping the two in step; used by
            // the image this one is linked to.
            Elemento.Position = nuevoPunto;
            _translateTransform.X = nuevoPunto.X;
            _translateTransform.Y = nuevoPunto.Y;
        }

        /// <summary>
        /// Only affects image elements: their size is cleared, then set to the main X-ray size in
        /// mm when the report's main photo type matches the image's type. Width and Height are not
        /// changed here.
        /// </summary>
        public void ResetScale()
        {
            var image = Elemento as Models.NewTaxonomy.ImageElement;

            if (image != null)
            {
                Elemento.Size = null;

                if (ReportsMenu.EditingReport.Projection.MainPhoto == image.AssociateImageType)
                {
                    Elemento.Size = ReportsMenu.EditingReport.Projection.MainRx.SizeIn_mm;
                }
            }
        }

        /// <summary>
        ///     Remueve el objeto de imagen del Canvas y el Elemento de Gioconda respectivo
        ///     del PageData.
        /// </summary>
        public void RemoveFromPageData()
        {
            // Unlike the Delete key, this neither hides the properties menu nor unsubscribes from
            // HasChanged.
            _padreCanvas.Children.Remove(this);
            _abueloPageData.RemoveChild(Elemento);
        }

        #endregion //

        #region Private Methods

        /// <summary>
        /// Handles the cursor, dragging and resizing. With the button down and no resize in
        /// progress the image is dragged; leaving the parent canvas turns the drag into a
        /// drag-and-drop of the element; during a resize the size follows the pointer.
        /// </summary>
        private void NewGiocondaDragImage_MouseMove(object sender, MouseEventArgs e)
        {
            Point relativePosition1 = Mouse.GetPosition(this);

            // Determina si se cambia el tipo de cursor si se está sobre un objeto
            bool isOver = relativePosition1.X > (ActualWidth - 10) && relativePosition1.Y > (ActualHeight - 10)
                          && _isEnabledResize;
            // && binds before ||, so the diagonal cursor is kept for the whole resize and
            // otherwise set only over the grip when not already shown.
            if (_isResizing || isOver && Cursor != Cursors.SizeNWSE)
            {
                Cursor = Cursors.SizeNWSE;
            }
            else if (!isOver && Cursor != Cursors.SizeAll)
            {
                Cursor = Cursors.SizeAll;
            }

            // A drag is a move only while no resize started on mouse down.
            if (e.LeftButton == MouseButtonState.Pressed && !_isResizing)
            {
                // Este código solo se ejecuta si no se logra hacer resize
                Point relativePosition2 = Mouse.GetPosition(_padreCanvas);

                // The pointer must stay within the canvas bounds, edges included, for the image to
                // keep moving.
                if (relativePosition2.X >= 0 && relativePosition2.Y >= 0 && relativePosition2.X <= _padreCanvas.ActualWidth && relativePosition2.Y <= _padreCanvas.ActualHeight)
                {
                    // Indica si puede seguirse moviendo el objeto
                    Point position = Mouse.GetPosition(_abueloPageData.Contenedor);
                    // The movement is the difference in Contenedor coordinates since the last
                    // event, so the grab offset within the image stays constant.
                    _translateTransform.X += position.X - _lastPointPosition.X;
                    _translateTransform.Y += position.Y - _lastPointPosition.Y;
                    _lastPointPosition = position;
                    Elemento.Position = new Point(_translateTransform.X, _translateTransform.Y);
                    var linkedImage = FindLinkedImage();
                    // A sketch's linked image is moved to the same position.
                    if (linkedImage != null) linkedImage.Move(Elemento.Position);
                }
                else
                {
                    // Este código se ejecuta si el objeto se debe eliminar
                    _padreCanvas.Children.Remove(this);
                    // Leaving the canvas takes the element off the page, together with its linked
                    // image, stops listening for its changes and hides the menu before handing it
                    // to drag and drop.
                    _abueloPageData.RemoveChild(Elemento);
                    var linkedImage = FindLinkedImage();
                    if (linkedImage != null) linkedImage.RemoveFromPageData();
                    Elemento.HasChanged -= Elemento_HasChanged;
                    OnHideProperties();
                    // Starts a move drag of the element with the canvas's parent as source;
                    // DoDragDrop returns only when the drop ends.
                    DragDrop.DoDragDrop(_padreCanvas.Parent, Elemento, DragDropEffects.Move);
                }
            }
            else if (e.LeftButton == MouseButtonState.Pressed && _isResizing)
            {
                // Este código se ejecuta si el Elemento puede ser modificado de tamaño
                Point position = Mouse.GetPosition(_abueloPageData.Contenedor);
                // Pointer position in the image's own coordinates; the new size is derived from
                // it.
                Point relativePosition2 = Mouse.GetPosition(this);
                double newWidth; // Valor que determina el nuevo ancho del objeto
                double newHeight; // Valor que determina el nuevo alto del objeto

                // A sketch without a stored size gets one from the main X-ray: pixel size divided
                // by dpi gives inches, converted to mm. Example: 2000 px at 100 dpi is 20 inches
                // before conversion.
                if (Elemento is Models.NewTaxonomy.SketchElement && Elemento.Size == null)
                {
                    var cefaRx = ReportsMenu.ExampleCase.ActiveStudy.MainImage;
                    newWidth = NewPageEntity.ConvertInchTo_mm(cefaRx.ImageSize.Width / cefaRx.Dpi);
                    newHeight = NewPageEntity.ConvertInchTo_mm(cefaRx.ImageSize.Height / cefaRx.Dpi);

                    Elemento.Size = new Rect(0, 0, newWidth, newHeight);
                }
                else
                {
                    // Every other case reads the stored size; with none stored it takes half the
                    // actual size, as the stored size is half of Width and Height.
                    newWidth = Elemento.Size.HasValue ? Elemento.Size.Value.Width : ActualWidth/2;
                    newHeight = Elemento.Size.HasValue ? Elemento.Size.Value.Height : ActualHeight/2;
                }

                // For a text box the factor cancels out, so the new width and height equal the
                // pointer position. Sizes of 5 or less become 10, and half is stored. Example: a
                // pointer at (120,60) stores a size of 60x30.
                if (Elemento is Models.NewTaxonomy.TextBoxElement)
                {
                    double factor = relativePosition2.X/newWidth;
                    newWidth = newWidth*factor;
                    factor = relativePosition2.Y/newHeight;
                    newHeight = newHeight*factor;
                    if (newWidth <= 5)
                    {
                        newWidth = 10;
                    }
                    if (newHeight <= 5)
                    {
                        newHeight = 10;
                    }

                    Elemento.Size = new Rect(0, 0, (newWidth/2), (newHeight/2));
                    DrawIntoImage(Elemento);
                }
                else
                {
                    // Width and Height are first set to the stored size, not twice it, and the
                    // ratios below are taken against these values.
                    Width = newWidth;
                    Height = newHeight;
                    if (Elemento is Models.NewTaxonomy.ImageElement &&
                        (Elemento as Models.NewTaxonomy.ImageElement).IsFreeRatio)
                    {
                        // A free-ratio image follows the pointer on both axes, as the text box
                        // does, with the same 5-to-10 minimum.
                        double factor = relativePosition2.X/Width;
                        newWidth = newWidth*factor;
                        factor = relativePosition2.Y/Height;
                        newHeight = newHeight*factor;
                        if (newWidth <= 5)
                        {
                            newWidth = 10;
                        }
                        if (newHeight <= 5)
                        {
                            newHeight = 10;
                        }
                        Width = newWidth;
                        Height = newHeight;
                        DrawIntoImage(Elemento);
                    }
                    else
                    {
                        // A fixed-ratio image follows the axis where the pointer is closer to the
                        // edge and scales the other by the same factor. Example: with 100x50 and
                        // the pointer at (80,45), the gaps are 20 and 5, so the factor is 45/50 =
                        // 0.9, giving 90x45.
                        if (Width - relativePosition2.X < Height - relativePosition2.Y)
                        {
                            var factor = relativePosition2.X/Width;
                            Width = relativePosition2.X;
                            Height = Height*factor;
                        }
                        else
                        {
                            var factor = relativePosition2.Y/Height;
                            Height = relativePosition2.Y;
                            Width = Width*factor;
                        }
                    }
                    // The stored size is always half of Width and Height, matching the 0.5 layout
                    // scale.
                    Elemento.Size = new Rect(0, 0, Width/2, Height/2);
                    var linkedImage = FindLinkedImage();
                    if (linkedImage != null)
                    {
                        // The linked image gets the same size and dimensions, so both stay the
                        // same size on the page.
                        linkedImage.Elemento.Size = Elemento.Size;
                        linkedImage.Width = Width;
                        linkedImage.Height = Height;
                    }
                    // Keeps the drag origin current so a move after the resize does not jump.
                    _lastPointPosition = position;
                }
            }
        }

        /// <summary>
        /// Busca la imagen vinculada al objeto.
        /// </summary>
        /// <returns></returns>
        private NewGiocondaDragImage FindLinkedImage()
        {
            // Only sketches have a linked image; for any other element, or when none is set or
            // none is found in Contenedor, the result is null.
            if (Elemento is Models.NewTaxonomy.SketchElement)
            {
                var elemento = Elemento as Models.NewTaxonomy.SketchElement;

                if (elemento.LinkedImage != null)
                {
                    // The image is found by comparing each drag image's element with the sketch's
                    // linked element.
                    NewGiocondaDragImage linkedImage =
                        _abueloPageData.Contenedor.Children.OfType<NewGiocondaDragImage>().Where(
                            elm => elm.Elemento == elemento.LinkedImage).FirstOrDefault();
                    if (linkedImage != null) return linkedImage;
                }
            }
            return null;
        }

        /// <summary>
        /// Stops redraws for the element and deletes the current GDI bitmap handle; the class does
        /// not declare IDisposable, so this must be called explicitly.
        /// </summary>
        public void Dispose()
        {
            Elemento.HasChanged -= Elemento_HasChanged;
            DisposeSource();
        }

        /// <summary>
        /// Elimina el backgorund de la imagen que acompaña al usercontrol
        /// </summary>
        private void DisposeSource()
        {
            // Tag holds the handle of the bitmap now shown, as set by DibujarBitmap; clearing it
            // after deletion keeps the same handle from being deleted twice.
            if (Tag != null)
            {
                DeleteObject((IntPtr)Tag);
                Tag = null;
            }
        }
        #endregion //
    }
}

/*
 * Hosts one report page as a WPF drop target and rebuilds the page's on-screen elements from its
 * model. Dropped or inserted items are turned into model elements and added to the page's
 * Children, then Initialize clears the canvas and makes one NewGiocondaDragImage per element. The
 * newest visual is then selected through ShowProperties. Clicks and property requests from the
 * element visuals are passed up through this control's own events, with this page attached.
 * Orientation and header changes raised by the model resize the page and redraw the header and
 * footer backgrounds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.IO;
using Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using System.Windows.Media.Effects;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    /// <summary>
    /// Interaction logic for PageData.xaml
    /// </summary>
    public partial class PageData : UserControl, ISelectable
    {
        /// <summary>
        /// The model page being shown. Initialize assigns it and subscribes to its events, and
        /// Drop, InsertCenteredElement and RemoveChild edit its Children.
        /// </summary>
        private Models.NewTaxonomy.Page _page;

        /// <summary>
        /// Extra width and height added to the page for its shadow margin. Pagina_SizeChanged
        /// subtracts it again to size the inner GridPage.
        /// </summary>
        private double _tamañoSombra = 20;

        /// <summary>
        /// Selection is shown only by Effect: true adds a red glow and false clears it. The getter
        /// just tests Effect for null, so any other effect set on this control would also read as
        /// selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return Effect != null;
            }
            set
            {
                if (value)
                {
                    // A ShadowDepth of 0 keeps the glow centred, so it rings the page evenly
                    // instead of falling to one side.
                    DropShadowEffect effects = new DropShadowEffect();
                    effects.Direction = 0;
                    effects.Color = Colors.Red;
                    effects.BlurRadius = 9;
                    effects.ShadowDepth = 0;
                    effects.Opacity = 1;
                    Effect = effects;                    
                }
                else
                {
                    Effect = null;
                }

            }
        }

        /// <summary>
        /// Handlers receive the selected item, its model element, whether it is new, and the page
        /// that raised the event. PageData ignores the bool they return.
        /// </summary>
        public delegate bool ShowPropertiesMenuHandler(ISelectable giocondaImagen, Models.NewTaxonomy.GiocondaElement element, bool isNew, PageData pageData);
        public event ShowPropertiesMenuHandler ShowProperties;

        public delegate bool HidePropertiesMenuHandler();
        public event HidePropertiesMenuHandler HideProperties;
        

        public PageData()
        {
            InitializeComponent();

            this.AllowDrop = true;
            this.Drop += new DragEventHandler(PageData_Drop);
            this.DragOver += new DragEventHandler(PageData_DragOver);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(PageData_MouseLeftButtonDown);

            this.MouseDoubleClick += new MouseButtonEventHandler(PageData_MouseDoubleClick);
            // Clipping keeps elements dragged past the page edge from being drawn outside it.
            this.ClipToBounds = true;
        }

        private void PageData_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OnAmpliarPagina(_page);
        }

        private void PageData_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking empty page area selects the page itself. Handled stops the press from
            // bubbling on to ancestor elements.
            OnShowProperties(this,_page,false);
            e.Handled = true;
        }
        

        private void PageData_DragOver(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// Turns the dropped data into a page element, rebuilds the visuals, and selects the new
        /// one. The first data format found wins, in the order tested below. Raw Table and Sketch
        /// data get a new wrapping element, text items are added as clones, and ready-made element
        /// objects are added as they are.
        /// </summary>
        private void PageData_Drop(object sender, DragEventArgs e)
        {
            // Read-only pages ignore drops. Initialize also removes this handler for them.
            if (_page != null && _page.ReadOnly)
            {
                return;
            }

            if (e.Data.GetDataPresent(typeof(SketchPropertiesDropDownMenu)))
            {
            }
            else
            {
                if (e.Data.GetDataPresent(typeof(Models.NewTaxonomy.Table)))
                {
                    Models.NewTaxonomy.Table tabla = (Models.NewTaxonomy.Table)e.Data.GetData(typeof(Models.NewTaxonomy.Table));
                    Models.NewTaxonomy.TableElement tablaElemento = new Models.NewTaxonomy.TableElement(tabla);
                    if (tablaElemento.Name.Equals(""))
                    {
                        tablaElemento.Name = "Nueva Tabla";
                    }
                    // The drop point is taken relative to this control, then translated into
                    // Contenedor coordinates, because element positions are drawn on that canvas.
                    tablaElemento.Position = this.TranslatePoint(e.GetPosition(this), Contenedor);
                    _page.Children.Add(tablaElemento);
                }
                else
                {
                    if (e.Data.GetDataPresent(typeof(Models.NewTaxonomy.NewImageType)))
                    {
                        Models.NewTaxonomy.NewImageType nuevaImagen = (Models.NewTaxonomy.NewImageType)e.Data.GetData(typeof(Models.NewTaxonomy.NewImageType));

                        Models.NewTaxonomy.ImageElement imagenElemento = new Models.NewTaxonomy.ImageElement();
                        if (imagenElemento.Name.Equals(""))
                        {
                            imagenElemento.Name = "Nueva Imagen";
                        }
                        imagenElemento.AssociateImageType = nuevaImagen;
                        imagenElemento.Position = this.TranslatePoint(e.GetPosition(this), Contenedor);

                        // Only when the dropped image type is the projection's main photo does the
                        // element get the main radiograph's millimetre size.
                        if (nuevaImagen == ReportsMenu.EditingReport.Projection.MainPhoto)
                        {
                            imagenElemento.Size = ReportsMenu.EditingReport.Projection.MainRx.SizeIn_mm;
                        }
                        
                        _page.Children.Add(imagenElemento);
                    }
                    else
                    {
                        if (e.Data.GetDataPresent(typeof(Models.NewTaxonomy.TextElement)))
                        {
                            Models.NewTaxonomy.TextElement texto = (Models.NewTaxonomy.TextElement)e.Data.GetData(typeof(Models.NewTaxonomy.TextElement));
                            if (texto.Name.Equals(""))
                            {
                                texto.Name = "Nuevo Texto";
                            }
                            texto.Position = this.TranslatePoint(e.GetPosition(this), Contenedor);
                            // The dragged text object keeps its new Name and Position, but a clone
                            // is added. The same dragged object can be dropped again without two
                            // page children sharing one instance.
                            _page.Children.Add(texto.Clone() as Models.NewTaxonomy.TextElement);
                        }
                        else
                        {
                            if (e.Data.GetDataPresent(typeof(Models.NewTaxonomy.TextBoxElement)))
                            {
                                Models.NewTaxonomy.TextBoxElement texto = (Models.NewTaxonomy.TextBoxElement)e.Data.GetData(typeof(Models.NewTaxonomy.TextBoxElement));
                                if (texto.Name.Equals(""))
                                {
                                    texto.Name = "Nuevo Caja de Texto";
                                }
                                texto.Position = this.TranslatePoint(e.GetPosition(this), Contenedor);
                                _page.Children.Add(texto.Clone() as Models.NewTaxonomy.TextBoxElement);
                            }
                            else
                            {

                                if (e.Data.GetDataPresent(typeof(Models.NewTaxonomy.Sketch)))
                                {
                                    Models.NewTaxonomy.Sketch croquis = (Models.NewTaxonomy.Sketch)e.Data.GetData(typeof(Models.NewTaxonomy.Sketch));
                                    Models.NewTaxonomy.SketchElement sketchElemento = new Models.NewTaxonomy.SketchElement(croquis);
                                    if (sketchElemento.Name.Equals(""))
                                    {
                                        sketchElemento.Name = "Nuevo Dibujo";
                                    }
                                    sketchElemento.Position = this.TranslatePoint(e.GetPosition(this), Contenedor);
                                    _page.Children.Add(sketchElemento);
                                }
                                else
                                {
                                    if (e.Data.GetDataPresent(typeof(Models.NewTaxonomy.TableElement)))
                                    {
                                        Models.NewTaxonomy.TableElement tablaElement =
                                            (Models.NewTaxonomy.TableElement)e.Data.GetData(typeof(Models.NewTaxonomy.TableElement));
                                        if (tablaElement.Name.Equals(""))
                                        {
                                            tablaElement.Name = "Nueva Tabla";
                                        }
                                        tablaElement.Position = this.TranslatePoint(e.GetPosition(this), Contenedor);

                                        _page.Children.Add(tablaElement);
                                    }
                                    else
                                    {
                                        if (e.Data.GetDataPresent(typeof(Models.NewTaxonomy.ImageElement)))
                                        {
                                            Models.NewTaxonomy.ImageElement imagenElement = (Models.NewTaxonomy.ImageElement)e.Data.GetData(typeof(Models.NewTaxonomy.ImageElement));

                                            if (imagenElement.Name.Equals(""))
                                            {
                                                imagenElement.Name = "Nueva Imagen";
                                            }
                                            imagenElement.Position = this.TranslatePoint(e.GetPosition(this), Contenedor);
                                            // Shrinks each side that exceeds the control to the
                                            // control size minus 50. For example, on a landscape
                                            // page 317 wide, an image 400 wide becomes 267; the
                                            // height is checked the same way on its own.
                                            double tam1 = imagenElement.Size.Value.Width;
                                            double tam2 = imagenElement.Size.Value.Height;
                                            if (tam1 > this.Width)
                                                tam1 = this.Width - 50;
                                            if (tam2 > this.Height)
                                                tam2 = this.Height - 50;
                                            imagenElement.Size = new Rect(0, 0, tam1, tam2);

                                            _page.Children.Add(imagenElement);
                                        }
                                        else
                                        {
                                            if (e.Data.GetDataPresent(typeof(Models.NewTaxonomy.SketchElement)))
                                            {
                                                Models.NewTaxonomy.SketchElement sketchElement = (Models.NewTaxonomy.SketchElement)e.Data.GetData(typeof(Models.NewTaxonomy.SketchElement));

                                                if (sketchElement.Name.Equals(""))
                                                {
                                                    sketchElement.Name = "Nuevo Dibujo";
                                                }
                                                sketchElement.Position = this.TranslatePoint(e.GetPosition(this), Contenedor);
                                                // The linked image is added before the sketch. This
                                                // makes the sketch the last child, so it is drawn
                                                // above the image and is the one selected after the
                                                // rebuild.
                                                if (sketchElement.LinkedImage != null)
                                                {
                                                    if (sketchElement.LinkedImage.Name.Equals(""))
                                                    {
                                                        sketchElement.LinkedImage.Name = "Nueva Imagen";
                                                    }
                                                    sketchElement.LinkedImage.Position = this.TranslatePoint(e.GetPosition(this), Contenedor); ;
                                                    _page.Children.Add(sketchElement.LinkedImage);
                                                }
                                                _page.Children.Add(sketchElement);
                                            }

                                        }

                                    }
                                }
                            }
                        }

                    }
                }

                // Rebuilds every visual from the model, so the new element gets its
                // NewGiocondaDragImage. Visuals are created in Children order, so the last visual
                // belongs to the last element added.
                Initialize(_page);
                if (Contenedor.Children.Count > 0)
                {
                    NewGiocondaDragImage imagen = Contenedor.Children[Contenedor.Children.Count - 1] as NewGiocondaDragImage;
                    OnShowProperties(imagen, imagen.Elemento, false);
                    // Focus is applied on Loaded because the new visual is not yet in the visual
                    // tree when it is created.
                    imagen.Loaded += (a, b) => {
                        imagen.Focus();
                    };
                }
                
            }
        }

        /// <summary>
        /// Divides each coordinate by the matching scale. For example, (100, 50) with scale (2,
        /// 0.5) gives (50, 100). If either scale part is zero, the point comes back unchanged
        /// rather than being divided.
        /// </summary>
        private Point Reescalar(Point puntoOriginal, Point puntoEscala)
        {
            if (puntoEscala.X != 0 && puntoEscala.Y != 0)
            {
                return new Point(puntoOriginal.X / puntoEscala.X, puntoOriginal.Y / puntoEscala.Y);
            }
            return puntoOriginal;

        }
        #region MetodosPublicos


        /// <summary>
        /// Binds this control to a page and rebuilds everything from it. Drop and
        /// InsertCenteredElement call it again after each change.
        /// </summary>
        public void Initialize(Models.NewTaxonomy.Page Page)
        {
            // The handlers are removed from the previous page before adding them to the new one.
            // Since Drop calls this again with the same page, this keeps exactly one subscription
            // instead of one more per rebuild.
            if (_page != null)
            {
                _page.OrientationChanged -= new Models.NewTaxonomy.Page.OrientationChangedMenuHandler(_page_OrientationChanged);
                _page.CabeceraChanged -= new Models.NewTaxonomy.Page.CabeceraChangedMenuHandler(Page_CabeceraChanged);
                
            }
            
            Page.OrientationChanged += new Models.NewTaxonomy.Page.OrientationChangedMenuHandler(_page_OrientationChanged);
            Page.CabeceraChanged += new Models.NewTaxonomy.Page.CabeceraChangedMenuHandler(Page_CabeceraChanged);
            


            _page = Page;

            // A read-only page turns off dropping and detaches the Drop handler.
            if (_page.ReadOnly == true)
            {
                this.AllowDrop = false;
                this.Drop -= new DragEventHandler(PageData_Drop);
            }

            // Landscape is 297 by 210 units and portrait 210 by 297, each side plus the 20-unit
            // shadow margin. Landscape therefore ends up 317 by 230.
            double ancho, alto;
            if (_page.Orientation == Models.NewTaxonomy.Orientation.Horizontal)
            {
                ancho = 297 + _tamañoSombra;
                alto = 210 + _tamañoSombra;
            }
            else
            {
                ancho = 210 + _tamañoSombra;
                alto = 297 + _tamañoSombra;
            }
            this.Width = ancho;
            this.Height = alto;

            // Animated values override local ones, and an earlier orientation animation keeps
            // holding its end value. These zero-length animations replace it, so the new size
            // actually shows.
            DoubleAnimation anchoAnim = new DoubleAnimation(ancho, new Duration(TimeSpan.FromMilliseconds(00)));
            this.BeginAnimation(WidthProperty, anchoAnim);

            DoubleAnimation altoAnim = new DoubleAnimation(alto, new Duration(TimeSpan.FromMilliseconds(00)));
            this.BeginAnimation(HeightProperty, altoAnim);

            Establecer_EncabezadoPie(_page.Orientation);
            // Existing visuals are disposed before the canvas is cleared, while they can still be
            // found among its children.
            DisposeNewGiocondaDragImage();
            Contenedor.Children.Clear();
            // Only Element children get a visual. Each visual's show and hide requests are sent up
            // through this control's events.
            foreach (Models.NewTaxonomy.Element element in _page.Children.OfType<Models.NewTaxonomy.Element>())
            {
                NewGiocondaDragImage newImagenMove = new NewGiocondaDragImage(element);
                newImagenMove.ShowProperties +=new NewGiocondaDragImage.ShowPropiertiesMenuHandler(imagen_ShowProperties);
                newImagenMove.HideProperties += new NewGiocondaDragImage.HidePropertiesMenuHandler(imagen_HideProperties);

                Contenedor.Children.Add(newImagenMove);
                newImagenMove.IsSelected = false;

            }
        }

        private void Page_CabeceraChanged()
        {
            Establecer_EncabezadoPie(_page.Orientation);
        }

        
        private void Establecer_EncabezadoPie(Models.NewTaxonomy.Orientation newOrientation)
        {
            // The default images are looked up in the folder below the "RutaGioconda" application
            // path, with a suffix of V for portrait and H for landscape.
            string rutaImagen = (string)Application.Current.Properties["RutaGioconda"] + "Preferencias\\imagenesInformes";
            string direccion = "V";
            if (newOrientation == Models.NewTaxonomy.Orientation.Horizontal)
            {
                direccion = "H";
            }
            // Both bands are reset to white first, so a missing file or image leaves a blank band
            // instead of the previous orientation's picture.
            BorderCabecera.Background = new SolidColorBrush(Colors.White);
            BorderPie.Background = new SolidColorBrush(Colors.White);
            if (_page.IsHeaderFooterDefault)
            {

                // The file check only decides whether a default header is shown. The bitmap itself
                // comes from the preloaded GlobalCommonFunctions images for that orientation.
                if (File.Exists(rutaImagen + @"\Encabezado" + direccion + ".jpg"))
                {
                    BitmapImage imagenDefecto;
                    if (direccion == "V")
                    {
                        imagenDefecto = GlobalCommonFunctions.CabeceraVerticalDefault;
                    }
                    else
                    {
                        imagenDefecto = GlobalCommonFunctions.CabeceraHorizontalDefault;
                    }

                    ImageBrush lienzo = new ImageBrush(imagenDefecto);

                    lienzo.TileMode = TileMode.None;
                    lienzo.Stretch = Stretch.Uniform;
                    BorderCabecera.Background = lienzo;
                }

                if (File.Exists(rutaImagen + @"\Pie" + direccion + ".jpg"))
                {
                    BitmapImage imagenDefecto;
                    if (direccion == "V")
                    {
                        imagenDefecto = GlobalCommonFunctions.PieVerticalDefault;
                    }
                    else
                    {
                        imagenDefecto = GlobalCommonFunctions.PieHorizontalDefault;
                    }
                                        
                    ImageBrush lienzo = new ImageBrush(imagenDefecto);
                    lienzo.TileMode = TileMode.None;
                    lienzo.Stretch = Stretch.Uniform;
                    BorderPie.Background = lienzo;
                }
            }
            else
            {

                // Custom header and footer images come from the page. They are used only when the
                // bitmap and its StreamSource are both present.
                BitmapImage encabezado = _page.GetHeaderImage();
                if (encabezado != null && encabezado.StreamSource != null)
                {
                    ImageBrush lienzo = new ImageBrush(encabezado);

                    lienzo.TileMode = TileMode.None;
                    lienzo.Stretch = Stretch.Uniform;
                    BorderCabecera.Background = lienzo;
                }

                BitmapImage pie = _page.GetFooterImage();
                if (pie != null && pie.StreamSource != null)
                {
                    ImageBrush lienzo = new ImageBrush(pie);
                    lienzo.TileMode = TileMode.None;
                    lienzo.Stretch = Stretch.Uniform;
                    BorderPie.Background = lienzo;
                }
            }
        }

        /// <summary>
        /// Resizes the page when the model reports an orientation change. Nothing happens if the
        /// model already has the new orientation, and it always returns false.
        /// </summary>
        bool _page_OrientationChanged(Models.NewTaxonomy.Orientation newOrientation)
        {
            if (_page.Orientation != newOrientation)
            {
                // The variables are swapped twice, so the result is still correct. For landscape,
                // ancho is 230 and alto is 317, and then width is animated to alto (317) and
                // height to ancho (230). This matches the sizes set in Initialize.
                double ancho = 0, alto = 0;
                if (newOrientation == Models.NewTaxonomy.Orientation.Horizontal)
                {
                    ancho = 210 + _tamañoSombra;
                    alto = 297 + _tamañoSombra; ;
                }
                else
                {
                    alto = 210 + _tamañoSombra;
                    ancho = 297 + _tamañoSombra;
                }
                Establecer_EncabezadoPie(newOrientation);
                // The 200 ms animations hold their end values, which is why Initialize must
                // replace them with zero-length animations.
                DoubleAnimation anchoAnim = new DoubleAnimation(alto, new Duration(TimeSpan.FromMilliseconds(200)));
                DoubleAnimation altoAnim = new DoubleAnimation(ancho, new Duration(TimeSpan.FromMilliseconds(200)));


                this.BeginAnimation(WidthProperty, anchoAnim);
                this.BeginAnimation(HeightProperty, altoAnim);
            }
            return false;
        }
        bool imagen_HideProperties()
        {
            OnHideProperties();
            return false;
        }
        bool imagen_ShowProperties(ISelectable sender, Models.NewTaxonomy.GiocondaElement element, bool isNew)
        {
            OnShowProperties(sender, element, isNew);
            return false;
        }


        /// <summary>
        /// Elimina el elemento de la página
        /// </summary>
        public void RemoveChild(Models.NewTaxonomy.Element elemento)
        {
            // Only the model is changed here. The canvas visuals stay as they are until Initialize
            // runs again.
            if (_page.Children.Contains(elemento))
                _page.Children.Remove(elemento);
        }

        /// <summary>
        /// Keeps the shadow margin outside the inner grid: a 317 by 230 page gives a 297 by 210
        /// GridPage.
        /// </summary>
        private void Pagina_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // This guard stops the subtraction from giving a negative size, which a WPF Width or
            // Height will not accept.
            if (Pagina.Width >= _tamañoSombra && Pagina.Height >= _tamañoSombra)
            {
                GridPage.Width = Pagina.Width - _tamañoSombra;
                GridPage.Height = Pagina.Height - _tamañoSombra;
            }
        }
        /// <summary>
        /// Adds an image, text or text box element at the canvas origin (0,0), then rebuilds and
        /// selects it the same way Drop does. Read-only pages are left unchanged. Image elements
        /// are added as they are, while text elements are added as clones.
        /// </summary>
        internal void InsertCenteredElement(Models.NewTaxonomy.Element elemento)
        {
            if (_page != null && _page.ReadOnly)
            {
                return;
            }
            
            if (elemento is Models.NewTaxonomy.ImageElement)
            {
                Models.NewTaxonomy.ImageElement imagenElement = (Models.NewTaxonomy.ImageElement)elemento;

                if (imagenElement.Name.Equals(""))
                {
                    imagenElement.Name = "Nueva Imagen";
                }
                imagenElement.Position = new Point(0,0);

                _page.Children.Add(imagenElement);

            }
            else
            {
                if (elemento is Models.NewTaxonomy.TextElement)
                {
                    Models.NewTaxonomy.TextElement texto = (Models.NewTaxonomy.TextElement)elemento;
                    if (texto.Name.Equals(""))
                    {
                        texto.Name = "Nuevo Texto";
                    }
                    texto.Position = new Point(0, 0);
                    _page.Children.Add(texto.Clone() as Models.NewTaxonomy.TextElement);
                }
                else
                {
                    if (elemento is Models.NewTaxonomy.TextBoxElement)
                    {
                        Models.NewTaxonomy.TextBoxElement texto = (Models.NewTaxonomy.TextBoxElement)elemento;
                        if (texto.Name.Equals(""))
                        {
                            texto.Name = "Nueva Caja de Texto";
                        }
                        texto.Position = new Point(0, 0);
                        _page.Children.Add(texto.Clone() as Models.NewTaxonomy.TextBoxElement);
                    }

                }
            }

            // Initialize runs even when the element matched none of the types above.
            Initialize(_page);
            if (Contenedor.Children.Count > 0)
            {
                NewGiocondaDragImage imagen = Contenedor.Children[Contenedor.Children.Count - 1] as NewGiocondaDragImage;
                OnShowProperties(imagen, imagen.Elemento, false);
                imagen.Loaded += (a, b) =>
                {
                    imagen.Focus();
                };
            }

        }
        /// <summary>
        /// Disposes every drag-image visual now on the canvas. Initialize calls it before clearing
        /// the canvas.
        /// </summary>
        internal void DisposeNewGiocondaDragImage()
        {
            foreach (NewGiocondaDragImage newGiocondaDragImage in Contenedor.Children.OfType<NewGiocondaDragImage>())
            {
                newGiocondaDragImage.Dispose();
            }
        }
        #endregion


        #region properties
        /// <summary>
        /// The setter only replaces the reference. It does not subscribe to page events, resize the
        /// page or rebuild the visuals the way Initialize does.
        /// </summary>
        public Models.NewTaxonomy.Page Page
        {
            get { return _page; }
            set { _page = value; }
        }


        #endregion

        public delegate void AmpliarPaginaMenuHandler(Models.NewTaxonomy.Page page);

        public event AmpliarPaginaMenuHandler AmpliarPagina;
        /// <summary>
        /// Raised on a double-click with the page shown here. Nothing happens when no handler is
        /// attached.
        /// </summary>
        public void OnAmpliarPagina(Models.NewTaxonomy.Page page)
        {
            if (AmpliarPagina != null)
            {
                AmpliarPagina(page);                
            }

        }

        /// <summary>
        /// Adds this page to every show-properties request, both from its own clicks and from its
        /// element visuals, so handlers know which page holds the element.
        /// </summary>
        public void OnShowProperties(ISelectable sender, Models.NewTaxonomy.GiocondaElement element, bool isNew)
        {
            if (ShowProperties != null)
            {
                ShowProperties(sender, element, isNew, this);                
            }

        }

        public void OnHideProperties()
        {
            if (HideProperties != null)
            {
                HideProperties();                
            }

        }
    }
}

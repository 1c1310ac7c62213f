/*
 * Drives a sketch's properties drop-down: it shows whether the sketch is linked to a page image,
 * lets the user drag an icon to start a link, and moves the sketch onto the linked image's page
 * with that image's position and size. Initialize must run first, because it sets Sketch and
 * _myGiocondaImage, which all the handlers read. It also sets the panel's state from the sketch
 * and binds the colour picker. Link and the unlink handler then keep the caption, the buttons, the
 * thumbnail and the transparency choice in step with Sketch.LinkedImage.
 */
#region

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Binding = System.Windows.Data.Binding;

#endregion

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    public partial class SketchPropertiesDropDownMenu
    {
        private NewGiocondaDragImage _giocondaImage;
        private NewGiocondaDragImage _myGiocondaImage;

        public SketchPropertiesDropDownMenu()
        {
            InitializeComponent();
        }

        public SketchElement Sketch { get; set; }

        public void Initialize(NewGiocondaDragImage giocondaConSketch)
        {
            IsExpanded = false;
            Sketch = giocondaConSketch.Elemento as SketchElement;
            _myGiocondaImage = giocondaConSketch;
            if (Sketch.LinkedImage != null)
            {
                MostrarAsociacion();
                if (Sketch.LinkedImage.AssociateImageType == NewImageType.FotoLateral)
                {
                    MenuConTransparencia.Visibility = Visibility.Visible;
                    // Setting these radio buttons raises their Checked handlers, which write the
                    // same value back to IsSpecialSuperposition, so nothing changes.
                    conTranparencia.IsChecked = Sketch.IsSpecialSuperposition;
                    sinTranparencia.IsChecked = !Sketch.IsSpecialSuperposition;
                }
                else
                {
                    MenuConTransparencia.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                MenuConTransparencia.Visibility = Visibility.Hidden;
            }
            // The two-way binding lets a colour picked in ColorPickerSketch write back to the
            // sketch's ColorProperty, and a colour change on the sketch updates the picker.
            var binding = new Binding
                              {
                                  Path = new PropertyPath(SketchElement.ColorProperty),
                                  Source = Sketch,
                                  Mode = System.Windows.Data.BindingMode.TwoWay
                              };
            ColorPickerSketch.SetBinding(FenraNix.ColorPicker.SelectedColorProperty, binding);
        }

        /// <summary>
        /// The menu has nothing to check, so it always reports valid.
        /// </summary>
        public override bool Validate()
        {
            return true;
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The menu itself is the drag payload, with only the Link effect offered, so a drop
            // target receives this object.
            System.Windows.DragDrop.DoDragDrop(this, this, System.Windows.DragDropEffects.Link);
        }

        /// <summary>
        /// The link is set on both sides: the sketch points to the image and the image points back
        /// to the sketch.
        /// </summary>
        public void Link(NewGiocondaDragImage imagen)
        {
            var image = imagen.Elemento as ImageElement;
            Sketch.LinkedImage = image;
            image.LinkedSketch = Sketch;
            if (Sketch.LinkedImage != null)
            {
                MostrarAsociacion();
                imagen.ResetScale();
                var pagina = GetPagina(imagen);
                // The sketch element is removed from its current page, and that page is rebuilt,
                // before the element is added to the target page. If both are the same page, it is
                // removed and then added again.
                var paginaVieja = GetPagina(_myGiocondaImage);
                paginaVieja.RemoveChild(_myGiocondaImage.Elemento);
                paginaVieja.Initialize(paginaVieja.Page);
                // Copying Position and Size places the sketch exactly over the linked image.
                _myGiocondaImage.Elemento.Position = imagen.Elemento.Position;
                _myGiocondaImage.Elemento.Size = imagen.Elemento.Size;
                pagina.Page.Children.Add(_myGiocondaImage.Elemento);
                pagina.Initialize(pagina.Page);
                _myGiocondaImage.IsSelected = true;
                _myGiocondaImage.Focus();
                if (Sketch.LinkedImage.AssociateImageType == NewImageType.FotoLateral)
                {
                    MenuConTransparencia.Visibility = Visibility.Visible;
                }
                else
                {
                    // Only lateral photos offer the overlay, so any earlier choice is cleared
                    // here.
                    MenuConTransparencia.Visibility = Visibility.Hidden;
                    Sketch.IsSpecialSuperposition = false;
                }
            }
            else
            {
                MenuConTransparencia.Visibility = Visibility.Hidden;
                Sketch.IsSpecialSuperposition = false;
            }
        }

        /// <summary>
        /// Walks up the Parent chain from imagen until it reaches a PageData. The caller must pass
        /// an element that sits inside a page.
        /// </summary>
        private PageData GetPagina(NewGiocondaDragImage imagen)
        {
            System.Windows.FrameworkElement v = imagen;
            while (!(v is PageData))
            {
                if (!(v.Parent is PageData))
                {
                    v = v.Parent as System.Windows.FrameworkElement;
                }
                else
                {
                    v = v.Parent as PageData;
                }
            }
            return v as PageData;
        }

        private void MostrarAsociacion()
        {
            Letrero.Text = "Desasociar Imagen";
            BotonEliminar.Visibility = Visibility.Visible;
            // FixedSource is preferred. Otherwise the bitmap comes from the image type. If neither
            // is set, the thumbnail keeps whatever source it already had.
            if(Sketch.LinkedImage.FixedSource != null)
            {
                ImagenLinkada.Source = Sketch.LinkedImage.FixedSource;
            }
            else
            {
                if (Sketch.LinkedImage.AssociateImageType != null)
                {
                    ImagenLinkada.Source = Sketch.LinkedImage.AssociateImageType.GetOriginalBitmap();
                }
            }
            StackPanel_ImagenLinkada.Visibility = Visibility.Visible;
            ImagenLinkada.Visibility = Visibility.Visible;
            ImagenLink.Visibility = Visibility.Hidden;
        }

        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Only Sketch.LinkedImage and the transparency choice are cleared. The sketch keeps the page, position and size that
        /// Link gave it, and the panel returns to its unlinked look.
        /// </summary>
        private void Image_MouseLeftButtonUp_Desasociar(object sender, MouseButtonEventArgs e)
        {
            Sketch.LinkedImage = null;
            Letrero.Text = "Arrastre el icono sobre una imagen para asociar el dibujo actual";
            BotonEliminar.Visibility = Visibility.Hidden;
            StackPanel_ImagenLinkada.Visibility = Visibility.Hidden;
            ImagenLinkada.Visibility = Visibility.Hidden;
            ImagenLinkada.Source = null;
            ImagenLink.Visibility = Visibility.Visible;
            MenuConTransparencia.Visibility = Visibility.Hidden;
            Sketch.IsSpecialSuperposition = false;
        }

        /// <summary>
        /// The two radio buttons share one parent, so checking one unchecks the other and
        /// IsSpecialSuperposition always follows the visible choice.
        /// </summary>
        private void sinTranparencia_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            Sketch.IsSpecialSuperposition = false;
        }

        private void conTranparencia_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            Sketch.IsSpecialSuperposition = true;
        }
    }
}

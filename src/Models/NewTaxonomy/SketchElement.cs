/*
 * Places a sketch on a page with a colour and a size. Setting Sketch binds this element's Name
 * two-way to the sketch's Name, and colour changes raise the element's change event. When no
 * explicit size has been given, GetSize falls back to the millimetre size of the main image of the
 * projection that owns the sketch. The remaining properties hold superposition settings and a
 * temporary offset for callers to use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class SketchElement : Element
    {
        protected static BitmapSource _icon;

        public SketchElement()
        {
        }

        public SketchElement(Sketch sketch)
        {
            Sketch = sketch;
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        /// <summary>
        /// Registered as a dependency property with black as the default. The Color_Changed
        /// callback turns every change into a HasChanged notification for the owning element.
        /// </summary>
        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register("Color", typeof(Color), typeof(SketchElement),
                new PropertyMetadata(Colors.Black, Color_Changed));

        private Sketch _sketch;

        public Sketch Sketch
        {
            get
            {
                return _sketch;
            }
            set
            {
                _sketch = value;

                // SetBinding replaces any earlier binding on NameProperty, so only the latest
                // sketch is linked. Renaming either side then updates the other.
                Binding binding = new Binding();
                binding.Path = new PropertyPath(GiocondaElement.NameProperty);
                binding.Source = _sketch;
                binding.Mode = BindingMode.TwoWay;
                BindingOperations.SetBinding(this, GiocondaElement.NameProperty, binding);

            }
        }

        private static void Color_Changed(DependencyObject dpObject, DependencyPropertyChangedEventArgs e)
        {
            (dpObject as SketchElement).OnHasChangedHandlerEvent(dpObject);
        }

        public override BitmapSource Icon
        {
            get { return _icon ?? (_icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoDibujos.png", UriKind.RelativeOrAbsolute))); }
        }

        public ImageElement LinkedImage { get; set; }

        public Rect GetSize()
        {
            // This fallback needs _sketch to be set and a Projection with its GuidProjection in
            // the model; without them the size is empty, as for an image without pixels.
            if (!Size.HasValue)
            {
                
                NewGiocondaModel model = NewGiocondaModel.GetNewGiocondaModel(false, false);
                IEnumerable<Projection> projecciones = model.GetElements<Projection>();
                Projection projeccion = projecciones.FirstOrDefault(e => _sketch != null && e.Guid == _sketch.GuidProjection);
                if (projeccion == null)
                {
                    return new Rect(0, 0, 0, 0);
                }
                
                NewImageType proyeccionMainIr = projeccion.MainRx;
                return proyeccionMainIr.SizeIn_mm;
            }
            else
            {
                return Size.Value;
            }
        }

        public Point TempOffset { get; set; }

        public bool IsSpecialSuperposition { get; set; }

        public bool IsSuperposition { get; set; }

        public ReferenceLineDraw SuperpositionReferenceLineDraw { get; set; }

        public BasePoint SuperpositionNewDistintivePoint { get; set; }
    }
}

/*
 * The drag and drop of image cards in the study's image screen (MenuSeleccionImagenesEstudio), the
 * other piece of KayImagesViewer (KayImagesViewer.cs). A card dragged out of a viewer is
 * that viewer's DragFicha; a card something is dropped on is the target viewer's DropFicha, and
 * the drop raises DropOnFicha. Releasing the left button on a card raises FichaMouseLeftButtonUp
 * with the card as sender. NombreTituloText is shown above the cards. A viewer takes drops where
 * its XAML sets AllowDrop, which its cards inherit.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public partial class KayImagesViewer
    {
        public event DragEventHandler DropOnFicha;
        public event MouseButtonEventHandler FichaMouseLeftButtonUp;

        private Ficha _fichaPulsada;
        private Point _puntoPulsado;
        private TextBlock _titulo;

        static KayImagesViewer()
        {
            EventManager.RegisterClassHandler(typeof(KayImagesViewer), PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler((s, e) => ((KayImagesViewer)s).FichaPulsada(e)));
            EventManager.RegisterClassHandler(typeof(KayImagesViewer), MouseMoveEvent, new MouseEventHandler((s, e) => ((KayImagesViewer)s).FichaArrastrada(e)));
            EventManager.RegisterClassHandler(typeof(KayImagesViewer), DropEvent, new DragEventHandler((s, e) => ((KayImagesViewer)s).FichaSoltada(e)));
            // The card marks its own button release handled, so handled events are heard too.
            EventManager.RegisterClassHandler(typeof(KayImagesViewer), MouseLeftButtonUpEvent, new MouseButtonEventHandler((s, e) => ((KayImagesViewer)s).FichaLiberada(e)), true);
        }

        /// <summary>The card last dragged out of this viewer.</summary>
        public Ficha DragFicha { get; private set; }

        /// <summary>The card of this viewer something was last dropped on.</summary>
        public Ficha DropFicha { get; private set; }

        public string NombreTituloText
        {
            get { return _titulo == null ? null : _titulo.Text; }
            set
            {
                if (_titulo == null)
                {
                    var contenido = (UIElement)Content;
                    Content = null;
                    _titulo = new TextBlock();
                    DockPanel.SetDock(_titulo, Dock.Top);
                    Content = new DockPanel { Children = { _titulo, contenido } };
                }
                _titulo.Text = value;
            }
        }

        private Ficha FichaBajo(object origen)
        {
            var elemento = origen as DependencyObject;
            while (elemento != null && !(elemento is Ficha) && elemento != this)
            {
                elemento = elemento is Visual ? VisualTreeHelper.GetParent(elemento) : LogicalTreeHelper.GetParent(elemento);
            }
            return elemento as Ficha;
        }

        private void FichaPulsada(MouseButtonEventArgs e)
        {
            _fichaPulsada = FichaBajo(e.OriginalSource);
            _puntoPulsado = e.GetPosition(this);
        }

        private void FichaArrastrada(MouseEventArgs e)
        {
            if (_fichaPulsada == null || e.LeftButton != MouseButtonState.Pressed) return;
            Vector desplazamiento = e.GetPosition(this) - _puntoPulsado;
            if (System.Math.Abs(desplazamiento.X) < SystemParameters.MinimumHorizontalDragDistance &&
                System.Math.Abs(desplazamiento.Y) < SystemParameters.MinimumVerticalDragDistance) return;
            DragFicha = _fichaPulsada;
            _fichaPulsada = null;
            DragDrop.DoDragDrop(DragFicha, DragFicha, DragDropEffects.Copy);
        }

        private void FichaSoltada(DragEventArgs e)
        {
            DropFicha = FichaBajo(e.OriginalSource);
            if (DropFicha != null && DropOnFicha != null)
            {
                DropOnFicha(this, e);
            }
        }

        private void FichaLiberada(MouseButtonEventArgs e)
        {
            _fichaPulsada = null;
            var ficha = FichaBajo(e.OriginalSource);
            if (ficha != null && FichaMouseLeftButtonUp != null)
            {
                FichaMouseLeftButtonUp(ficha, e);
            }
        }
    }
}

/*
 * Shows one kind of model element as a collapsible group. Initialize<T> picks the source list from
 * the element type and an optional parent element, fills the ListBox sorted by Name, and sets the
 * header icon and title for that type. The New and Import buttons only forward their clicks as
 * events with no arguments, so the owner decides what they do. Each list row can be dragged out as
 * a copy of its bound element, and _isDragging keeps one mouse press from starting more than one
 * drag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using System.Windows.Input;
namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    /// <summary>
    /// Interaction logic for InformationObjectPages.xaml
    /// </summary>
    public partial class InformationObjectPages : UserControl
    {
        /// <summary>
        /// Set to true when a drag starts and stays true until a mouse move is seen with the left
        /// button released; while it is true, moves with the button held start no new drag.
        /// </summary>
        private Boolean _isDragging = false;
        public InformationObjectPages()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Called through the XAML Click; the null check skips the call when nobody has subscribed.
        /// </summary>
        protected void Button_ClickNuevo(object sender, RoutedEventArgs e)
        {
            if (BottonClickNuevo != null)
                BottonClickNuevo();
        }

        protected void Button_ClickImportar(object sender, RoutedEventArgs e)
        {
            if (BottonClickImportar != null)
                BottonClickImportar();
        }

        /// <summary>
        /// Uses Collapsed rather than Hidden, so hiding the buttons also frees their Auto-height
        /// row for the list.
        /// </summary>
        public bool MostrarBotones
        {
            get { return Panel_Botones.Visibility == Visibility.Visible ? true : false; }
            set
            {
                if (value)
                    Panel_Botones.Visibility = Visibility.Visible;
                else
                    Panel_Botones.Visibility = Visibility.Collapsed; 
            }
        }



        public delegate void BottonClickNuevoHandler();
        public event BottonClickNuevoHandler BottonClickNuevo;

        public delegate void BottonClickImportarHandler();
        public event BottonClickImportarHandler BottonClickImportar;



        /// <summary>
        /// Write-only and additive: each assignment appends to the items already in the list and
        /// never clears them, so calling Initialize twice on one control shows both sets. The
        /// sequence is enumerated here, so any sort passed in runs at assignment time.
        /// </summary>
        public IEnumerable<GiocondaElement> ObjetosListView
        {
            set
            {
                foreach (var objeto in value)
                {
                    listViewDatos.Items.Add(objeto);
                }
            }
        }

        /// <summary>
        /// Appends a single element at the end, outside the Name order that Initialize applied.
        /// </summary>
        public GiocondaElement InsertObjetoInListView
        {
            set
            {
                listViewDatos.Items.Add(value);
            }
        }



        /// <summary>
        /// With no elementBase, the list holds every element of type T in the model returned by
        /// GetNewGiocondaModel(false, false); with one, it holds the elements that depend on it.
        /// Types are compared by FullName, so only the exact types named here get their special
        /// case and header; for any other T the list is filled but the icon and title are left
        /// unchanged.
        /// </summary>
        public void Initialize<T>(GiocondaElement elementBase) where T : GiocondaElement
        {

            if (elementBase == null)
            {
                if (typeof(T).FullName != typeof(NewImageType).FullName)
                {
                    ObjetosListView = NewGiocondaModel.GetNewGiocondaModel(false, false).GetElements<T>().OfType<GiocondaElement>().OrderBy(e => e.Name);
                }
                else
                {
                    // Study image types are listed in full, including those not in the model,
                    // whether or not elementBase is given.
                    ObjetosListView = NewGiocondaModel.AllImageTypesIncludingNotInModel.ToList().OrderBy(e => e.Name);
                }

            }
            else
            {
                if (typeof(T).FullName == typeof(ImageElement).FullName)
                {
                    // For static images only the dependants with no AssociateImageType are kept,
                    // so an image tied to an image type does not appear here.
                    ObjetosListView = elementBase.GetDependants<ImageElement>().Where(e => e.AssociateImageType == null).OfType<GiocondaElement>().OrderBy(e => e.Name);
                }
                else if (typeof(T).FullName == typeof(NewImageType).FullName)
                {
                    ObjetosListView = NewGiocondaModel.AllImageTypesIncludingNotInModel.ToList().OrderBy(e => e.Name);
                }
                else
                {
                    ObjetosListView = elementBase.GetDependants<T>().OfType<GiocondaElement>().OrderBy(e => e.Name);
                }
            }
            // Each branch loads the header icon from a pack URI in this assembly or in the
            // Models.NewTaxonomy assembly and sets the Spanish title; the checks are separate ifs,
            // but at most one matches a given T.
            if (typeof(T).FullName == typeof(Table).FullName)
            { imagenPrincipal.Source = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoTablasSuperior.png", UriKind.RelativeOrAbsolute)); label_TituloPrincipal.Content = "Tablas"; }
            if (typeof(T).FullName == typeof(Sketch).FullName)
            { imagenPrincipal.Source = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoDibujosSuperior.png", UriKind.RelativeOrAbsolute)); label_TituloPrincipal.Content = "Dibujos"; }
            if (typeof(T).FullName == typeof(ImageElement).FullName)
            { imagenPrincipal.Source = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoImagenesSuperior.png", UriKind.RelativeOrAbsolute)); label_TituloPrincipal.Content = "Imágenes estáticas"; }
            if (typeof(T).FullName == typeof(TextElement).FullName)
            { imagenPrincipal.Source = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoTextosSuperior.png", UriKind.RelativeOrAbsolute)); label_TituloPrincipal.Content = "Textos"; }
            if (typeof(T).FullName == typeof(TextBoxElement).FullName)
            { imagenPrincipal.Source = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoTextosSuperior.png", UriKind.RelativeOrAbsolute)); label_TituloPrincipal.Content = "Cajas de texto"; }
            if (typeof(T).FullName == typeof(NewImageType).FullName)
            { imagenPrincipal.Source = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoImagenesSuperior.png", UriKind.RelativeOrAbsolute)); label_TituloPrincipal.Content = "Imágenes de estudio"; }
            if (typeof(T).FullName == typeof(Measure).FullName)
            { imagenPrincipal.Source = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoMedidas.png", UriKind.RelativeOrAbsolute)); label_TituloPrincipal.Content = "Medidas"; }
            if (typeof(T).FullName == typeof(NewDistinctivePoint).FullName)
            { imagenPrincipal.Source = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoPunto.png", UriKind.RelativeOrAbsolute)); label_TituloPrincipal.Content = "Puntos Disitintivos"; }
            if (typeof(T).FullName == typeof(NewStructure).FullName)
            { imagenPrincipal.Source = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoEstructura.png", UriKind.RelativeOrAbsolute)); label_TituloPrincipal.Content = "Estructuras"; }
            if (typeof(T).FullName == typeof(BaseCephalometry).FullName)
            { imagenPrincipal.Source = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoCefalometria.png", UriKind.RelativeOrAbsolute)); label_TituloPrincipal.Content = "Cefalometias"; }
        }

        /// <summary>
        /// Attached to every ListBoxItem through the ItemContainerStyle, so sender is the row under
        /// the mouse and its DataContext is the element it shows.
        /// </summary>
        private void element_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_isDragging && e.LeftButton == MouseButtonState.Pressed)
            {
                _isDragging = true;
                object aux = ((ListBoxItem)sender).DataContext;
                // DoDragDrop runs its own loop and returns only once the drop ends or is
                // cancelled; the element is offered with Copy as the only allowed effect.
                DragDrop.DoDragDrop((ListBoxItem)sender, aux as GiocondaElement, DragDropEffects.Copy);
            }
            else
            {
                // _isDragging is cleared only here, on a move with the button up, so after a drop
                // the mouse must pass over a row with the button released before the next drag can
                // start.
                if (_isDragging && e.LeftButton == MouseButtonState.Released)
                {
                    _isDragging = false;
                    return;
                }
            }
        }
    }
}

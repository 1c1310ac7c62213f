/*
 * Builds one collapsible group of analysis elements of a single type T, with a header icon and
 * title chosen from T and one row per element. Initialize picks the elements and hands them to the
 * ObjetosListView setter, which sorts them and creates the rows. The elements are either every
 * element of T in the model with a given projection or the dependants of a base element. In
 * ordering mode, points and structures get sortable rows, and their OrderChanged events rewrite
 * the Order of every element in the group and record them in
 * ListadoComponentesAnalisisMenu.listOrdenElement.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using System.Linq;
using System;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Desacoplar Esta clase obliga entre otros a sacar toda la lógica de eventos de la misma")]
    public partial class InformationObjectReport : UserControl
    {
        #region Variables locales
        private bool _isDragging;
        /// <summary>
        /// When true, the setter builds ElementReportSortableItem rows instead of read-only
        /// ElementReport rows.
        /// </summary>
        private bool _isOrdenacion;
        /// <summary>
        /// Calculated distinctive points always get plain rows, even in ordering mode.
        /// </summary>
        private bool _isDistintivePointCalculados;


        /// <summary>
        /// The sorted snapshot the rows were built from; elemento_OrderChanged reorders it in place
        /// so that list position and Order stay in step.
        /// </summary>
        private List<GiocondaElement> _objetosListView;
        public IEnumerable<GiocondaElement> ObjetosListView
        {
            internal get { return _objetosListView; }
            set
            {
                // value is usually a deferred LINQ query, so Count, First and ToList each run it
                // again; ToList below fixes the result. The first element's type decides the sort
                // key for the whole sequence: Order for points and structures, and Name for
                // anything else or for an empty sequence.
                if (value.Count() > 0)
                {
                    if (value.First() is NewDistinctivePoint)
                    {
                        value = value.OrderBy(e => (e as NewDistinctivePoint).Order);
                    }
                    else if (value.Count() > 0 && value.First() is NewStructure)
                    {
                        value = value.OrderBy(e => (e as NewStructure).Order);
                    }
                    else
                    {
                        value = value.OrderBy(e => e.Name);
                    }

                }
                else
                {
                    value = value.OrderBy(e => e.Name);
                }
                _objetosListView = value.ToList();
                // Rows are appended to WrapPanel_Objetos and the panel is not cleared here, so
                // every assignment adds a further set of rows.
                foreach (GiocondaElement item in _objetosListView)
                {

                    // The flags read here must already be set, which is why Initialize assigns
                    // them before assigning this property.
                    if (_isOrdenacion && !_isDistintivePointCalculados)
                    {
                        ElementReportSortableItem elementReportSortableItem = new ElementReportSortableItem();
                        // Only points and structures react to reordering; other types get a
                        // sortable row whose moves change nothing here.
                        if ((item is NewDistinctivePoint) || (item is NewStructure))
                        {
                            elementReportSortableItem.OrderChanged += new OrderChangedHandler(elemento_OrderChanged);
                        }
                        elementReportSortableItem.Initialize(item);
                        WrapPanel_Objetos.Children.Add(elementReportSortableItem);

                    }
                    else
                    {
                        ElementReport elementReport = new ElementReport();
                        elementReport.Initialize(item);
                        WrapPanel_Objetos.Children.Add(elementReport);
                    }

                }
            }
        }
        #endregion

		#region Constructor
		/// <summary>
		/// Inicializa una nueva instancia de <see cref="InformationObjectReport"/>.
		/// </summary>
		public InformationObjectReport () 
		{
			this.InitializeComponent();
		}
		#endregion

        /// <summary>
        /// A null elementBase with GuidProyection set selects elements by projection from the
        /// model; any other call takes elementBase's dependants of type T.
        /// </summary>
        public void Initialize<T>(GiocondaElement elementBase, bool isOrdenacion, Guid? GuidProyection = null, bool isDistintivePointCalculados = false) where T : GiocondaElement
        {
            _isDragging = false;
            _isOrdenacion = isOrdenacion;
            _isDistintivePointCalculados = isDistintivePointCalculados;
            if (elementBase == null && GuidProyection.HasValue)
            {
                if (typeof(T).FullName == typeof(NewDistinctivePoint).FullName)
                {
                    // Distinctive points are split by Calculus. With isDistintivePointCalculados
                    // true only those with a Calculus are shown, otherwise only those without one,
                    // so the two groups never overlap.
                    var listaElementosEmbedidos = NewGiocondaModel.GetNewGiocondaModel(false, false).GetElements<T>().Where(e => e.GuidProjection == GuidProyection).OfType<GiocondaElement>();

                    if (isDistintivePointCalculados)
                    {
                        ObjetosListView = listaElementosEmbedidos.Where(e => (e as NewDistinctivePoint).Calculus != null);
                    }
                    else
                    {
                        ObjetosListView = listaElementosEmbedidos.Where(e => (e as NewDistinctivePoint).Calculus == null);
                    }
                }
                else
                {
                    ObjetosListView = NewGiocondaModel.GetNewGiocondaModel(false, false).GetElements<T>().Where(e => e.GuidProjection == GuidProyection).OfType<GiocondaElement>();


                }
            }
            else
            {
                ObjetosListView = elementBase.GetDependants<T>().OfType<GiocondaElement>();
            }


            // T is matched by exact full type name, so only the types listed below get an icon and
            // title; any other T keeps the empty header from the XAML.
            if (typeof(T).FullName == typeof(Table).FullName)
            {
                imagenPrincipal.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoTablasSuperior.png", System.UriKind.RelativeOrAbsolute));

                label_TituloPrincipal.Content = "Tablas";
            }
            if (typeof(T).FullName == typeof(Sketch).FullName)
            {
                imagenPrincipal.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoDibujosSuperior.png", System.UriKind.RelativeOrAbsolute));
                label_TituloPrincipal.Content = "Dibujos";
            }
            if (typeof(T).FullName == typeof(ImageElement).FullName)
            {
                imagenPrincipal.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoImagenesSuperior.png", System.UriKind.RelativeOrAbsolute));
                label_TituloPrincipal.Content = "Imágenes estáticas";
            }
            if (typeof(T).FullName == typeof(TextElement).FullName)
            {
                imagenPrincipal.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoTextosSuperior.png", System.UriKind.RelativeOrAbsolute));
                label_TituloPrincipal.Content = "Textos";
            }
            if (typeof(T).FullName == typeof(NewImageType).FullName)
            {
                imagenPrincipal.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoImagenesSuperior.png", System.UriKind.RelativeOrAbsolute));
                label_TituloPrincipal.Content = "Imágenes";
            }
             if (typeof(T).FullName == typeof(Measure).FullName)
            {
                imagenPrincipal.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoMedidas.png", System.UriKind.RelativeOrAbsolute));
                label_TituloPrincipal.Content = "Medidas";

            }
             if (typeof(T).FullName == typeof(NewDistinctivePoint).FullName)
            {
                imagenPrincipal.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoPunto.png", System.UriKind.RelativeOrAbsolute));
                // The title depends on whether this group holds calculated points.
                if (isDistintivePointCalculados)
                {
                    label_TituloPrincipal.Content = "Puntos Disitintivos Calculados";
                    this._isDragging = false;
                }
                else
                {
                    label_TituloPrincipal.Content = "Puntos Disitintivos";
                    this._isDragging = true;
                }

            }
            if (typeof(T).FullName == typeof(NewStructure).FullName)
            {
                imagenPrincipal.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoEstructura.png", System.UriKind.RelativeOrAbsolute));
                label_TituloPrincipal.Content = "Estructuras";
                this._isDragging = true;
            }
            if (typeof(T).FullName == typeof(NewGuideLine).FullName)
            {
                imagenPrincipal.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoLinea.png", System.UriKind.RelativeOrAbsolute));
                label_TituloPrincipal.Content = "Planos o Líneas guía";

            }
            if (typeof(T).FullName == typeof(BaseCephalometry).FullName)
            {
                imagenPrincipal.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoCefalometria.png", System.UriKind.RelativeOrAbsolute));
                label_TituloPrincipal.Content = "Cefalometias";

            }
        }

        /// <summary>
        /// Manejador para cambio de orden en elementType del análisis
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="newOrder"></param>
        private void elemento_OrderChanged(ElementReportSortableItem sender, int newOrder)
        {
            // Moves the dragged element to index newOrder, which must lie between 0 and the count
            // after removal or Insert throws. Example: points [A,B,C] with C dropped at 0 give
            // [C,A,B].
            _objetosListView.Remove(sender.Element);
            _objetosListView.Insert(newOrder, sender.Element);

            // Points and structures are numbered separately from 0 in their new list order, so the
            // example yields C=0, A=1, B=2 even when structures are interleaved.
            int numptoDefault = 0, numestrDefault = 0;
            foreach (var item in _objetosListView)
            {
                if (item is NewDistinctivePoint)
                {
                    (item as NewDistinctivePoint).Order = numptoDefault;
                    numptoDefault++;
                }
                else if (item is NewStructure)
                {
                    (item as NewStructure).Order = numestrDefault;
                    numestrDefault++; 
                }

                    // Every element of the group, whatever its type, is added once to this list,
                    // which is reached through the type and so shared by all instances; the
                    // Contains check keeps repeated drags from adding duplicates.
                    if (!ListadoComponentesAnalisisMenu.listOrdenElement.Contains(item))
                    {
                        ListadoComponentesAnalisisMenu.listOrdenElement.Add(item);
                    }
            }
        }

        #region Events


        public delegate void BottonClickNuevoHandler();
        public event BottonClickNuevoHandler BottonClickNuevo;

        public delegate void BottonClickImportarHandler();
        public event BottonClickImportarHandler BottonClickImportar;
         
        #endregion

    }
}

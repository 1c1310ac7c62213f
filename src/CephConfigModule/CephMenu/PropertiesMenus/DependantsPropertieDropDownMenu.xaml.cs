/*
 * Lists every model element that depends on a chosen element, filling the list on a background
 * thread each time the menu expands. Initialize only stores the element. Expanding clears the
 * panel, shows the loading panel and starts ProcessingBckg, which scans the model and posts each
 * match to the UI thread, where InsertDependent adds it in sorted order. A last posted call hides
 * the loading panel. Collapsing or unloading aborts a running scan, and a click on a listed
 * dependant is passed on through ShowDependant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using System.Windows;
using System.Threading;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using System.Windows.Threading;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    public partial class DependantsPropertieDropDownMenu : DropDownMenu
    {
        /// <summary>
        /// Element stored by Initialize and read by each scan started on expand.
        /// </summary>
        GiocondaElement _element;
        /// <summary>
        /// The scan thread, kept so a later expand, collapse or unload can abort it.
        /// </summary>
        Thread _chargeDependants;
        /// <summary>
        /// Raised on each expand; posted work from a scan of an earlier expand is dropped.
        /// </summary>
        volatile int _scanGeneration;
        public DependantsPropertieDropDownMenu()
        {
            InitializeComponent();
            // The handler detaches itself, so it runs once.
            this.Unloaded += DependantsPropertieDropDownMenu_Unloaded;
        }

        private void DependantsPropertieDropDownMenu_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_chargeDependants != null && _chargeDependants.IsAlive)
            {
                _chargeDependants.Abort();
            }
            this.Unloaded -= DependantsPropertieDropDownMenu_Unloaded;
        }

        public event ShowDependentHanler ShowDependant;

        void OnShowDependant(GiocondaElement element)
        {
            if (ShowDependant != null)
                ShowDependant(element);
        }

        /// <summary>
        /// Inicializa el control. Configura mediante el elemento sus dependientes
        /// </summary>
        /// <param name="element"></param>
        public void Initialize(GiocondaElement element)
        {
            _element = element;
        }

        /// <summary>
        /// Forwards a click on a listed dependant to this menu's own ShowDependant listeners.
        /// </summary>
        void elemetMenu_ShowDependent(GiocondaElement element)
        {
            OnShowDependant(element);
        }
        public override bool Validate()
        {
            return true;
        }

        private void DropDownMenu_Expanded(object sender, RoutedEventArgs e)
        {
            _scanGeneration++;
            PanelElementos.Children.Clear();
            PanelCargando.Visibility = Visibility.Visible;

            // Only one scan runs at a time: a scan still running from an earlier expand is aborted
            // before a new one starts.
            if (_chargeDependants != null && _chargeDependants.IsAlive)
            {
                _chargeDependants.Abort();
            }
            // The lambda reads _element when the thread runs, so it scans whatever element
            // Initialize stored last.
            ThreadStart threadStart = new ThreadStart(() => ProcessingBckg(_element));
            _chargeDependants = new Thread(threadStart);
            _chargeDependants.Priority = ThreadPriority.AboveNormal;
            _chargeDependants.Start();

        }

        public void ProcessingBckg(GiocondaElement element)
        {
            // A drawn wrapper is swapped for the model object it shows, so the Contains test below
            // compares against that model object.
            if (element is MeasureDraw)
                element = ((MeasureDraw)element).Measure;
            else if (element is ReferenceLineDraw)
                element = ((ReferenceLineDraw)element).GuideLine;
            else if (element is StructureDraw)
                element = ((StructureDraw)element).NewStructure;

            int generation = _scanGeneration;
            NewGiocondaModel model = NewGiocondaModel.GetNewGiocondaModel();
            List<GiocondaElement> addedList = new List<GiocondaElement>();
            // Only other elements of the listed model types are asked for their dependants; an
            // element whose list includes the chosen one is posted, and addedList keeps it from
            // being posted twice.
            foreach (GiocondaElement x in model.GiocondaElements)
            {
                List<GiocondaElement> dependants = new List<GiocondaElement>();
                if (x != element && (x is Measure || x is NewStructure || x is NewGuideLine || x is NewDistinctivePoint || x is Sketch || x is Table))
                {
                    dependants = x.GetDependants();
                    if (!addedList.Contains(x) && dependants.Contains(element))
                    {
                        // Panel children can only be touched on the Dispatcher's thread, so each
                        // insert is queued there at Background priority instead of being done
                        // here.
                        Dispatcher.BeginInvoke(new Action<GiocondaElement, int>(InsertIfCurrent), DispatcherPriority.Background, x, generation);
                        addedList.Add(x);
                    }
                }
                //La medida puede suponer una restricción sobre el punto, aunque no se pueda localizar desde el móldel de Gioconda
                MeasureDraw measuredraw = x as MeasureDraw;
                // A MeasureDraw anchored on the chosen point adds its Measure; the addedList check
                // is made against that Measure, so a measure already found by the first test is
                // not posted again.
                if (measuredraw != null && element is NewDistinctivePoint
                   && measuredraw.MeasureAnchorPoint == element
                   && !addedList.Contains(measuredraw.Measure))
                {
                    Dispatcher.BeginInvoke(new Action<GiocondaElement, int>(InsertIfCurrent), DispatcherPriority.Background, measuredraw.Measure, generation);
                    addedList.Add(measuredraw.Measure);
                }
            }

            // Queued after every insert from this scan at the same priority, so the loading panel
            // hides only once those inserts have run.
            Dispatcher.BeginInvoke(new Action<int>(HideIfCurrent), DispatcherPriority.Background, generation);
        }

        private void InsertIfCurrent(GiocondaElement element, int generation)
        {
            if (generation == _scanGeneration)
                InsertDependent(element);
        }

        private void HideIfCurrent(int generation)
        {
            if (generation == _scanGeneration)
                HideCargando();
        }

        public void HideCargando()
        {
            PanelCargando.Visibility = Visibility.Collapsed;
        }

        public delegate void InsertDependentHandler(GiocondaElement element);
        /// <summary>
        /// Rebuilds the panel on each call: the current items are taken out, the new one joins
        /// them, and all are re-added sorted by element type name, then by upper-cased name, so a
        /// Measure comes before a NewStructure whatever their names.
        /// </summary>
        public void InsertDependent(GiocondaElement element)
        {
            List<ElementDependent> children = PanelElementos.Children.OfType<ElementDependent>().ToList();
            PanelElementos.Children.Clear();

            var elementDependent = new ElementDependent();
            elementDependent.Initialize(element);
            elementDependent.ShowDependent += new ShowDependentHanler(elemetMenu_ShowDependent);
            children.Add(elementDependent);

            foreach (ElementDependent ed in children.OrderBy(e => e.Element.GetType().Name).ThenBy(e => e.Element.Name.ToUpperInvariant()))
            {
                PanelElementos.Children.Add(ed);
            }
        }
        /// <summary>
        /// Collapsing stops a running scan; inserts it has already queued still reach the panel.
        /// </summary>
        private void DropDownMenu_Collapsed(object sender, RoutedEventArgs e)
        {
            if (_chargeDependants != null && _chargeDependants.IsAlive)
            {
                _chargeDependants.Abort();
            }
        }
    }
}

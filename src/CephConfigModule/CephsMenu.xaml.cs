/*
 * Shows each cephalometry of the report being edited as a CephData tab, placed ahead of the two
 * fixed tabs '+' and 'Importar', and keeps the tabs in step with the report's Cephalometries list.
 * Selecting '+' creates and inserts a new base cephalometry. Selecting 'Importar' puts an
 * ImportacionMenu inside that tab, and its closing callback either adds a clone of the chosen
 * cephalometry or returns to the last tab. A delete request from a CephData removes it from both
 * the list and the tabs. InitializeHeader wires the shared header to ReportsMenu, and Dispose
 * undoes that wiring and the tab handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule
{
    /// <summary>
    /// Lógica de interacción para CephsMenu.xaml
    /// </summary>
    public partial class CephsMenu : GiocondaMenu
    {      
        /// <summary>
        /// Index of the last CephData tab that was selected, used to return to it when an import is
        /// cancelled.
        /// </summary>
        int _lastSelectedIndex;
        private Report _report;
        private Window _ventana;

        public CephsMenu(Window ventana): base(ventana)
        {
            _ventana = ventana;
            this.InitializeComponent();            
            this.Loaded += new RoutedEventHandler(CephsMenu_Loaded);            
        }

        /// <summary>
        /// Builds the tabs on the first load only, then detaches itself so a later Loaded event
        /// does not insert the tabs a second time.
        /// </summary>
        void CephsMenu_Loaded(object sender, RoutedEventArgs e)
        {
            Initialize();            
            this.Loaded -= new RoutedEventHandler(CephsMenu_Loaded);
        }

        private ImportacionMenu _menuImportacion = null;
        public void Initialize()
        {            
            _report = ReportsMenu.EditingReport;
            // Makes sure there is at least one cephalometry: an empty report gets a new
            // BaseCephalometry for its projection before any tab is built.
            if (!_report.Cephalometries.Any())
            {
                BaseCephalometry baseCephalometria = new BaseCephalometry(_report.Projection.Guid, _report.Name);
                _report.Cephalometries.Add(baseCephalometria);
            }
            
            // Each tab is inserted at index 0, so the tabs end up in reverse list order before the
            // fixed tabs: for cephalometries A, B the order becomes B, A, +, Importar.
            foreach (var item in _report.Cephalometries)
            {
                CephData nuevaCefalometria = new CephData(item, _report);                
                nuevaCefalometria.BottonClickBorrarCefalometria += nuevaCefalometria_BottonClickBorrarCefalometria;
                CephsContainerTab.Items.Insert(0, nuevaCefalometria);
            }
            // Index 0 is always a CephData here, because the list was made non-empty above.
            CephsContainerTab.SelectedIndex = 0;


            // Superposition reports and VTO editing cannot add or import cephalometries, so both
            // fixed tabs are hidden.
            if (_report.IsSuperPosition || ReportsMenu._isEditVTO)
            {
                AñadirNuevaCefalometria.Visibility = Visibility.Collapsed;
                ImportarCefalometia.Visibility = Visibility.Collapsed;
            }

        }

        #region Eventos
        private void nuevaCefalometria_BottonClickBorrarCefalometria(CephData ceph)
        {
            _report.Cephalometries.Remove(ceph.Cefalometria);
            // The handler is detached during the removal, so a selection shift onto '+' or
            // 'Importar' caused by the removal does not create a cephalometry or open the import
            // menu.
            CephsContainerTab.SelectionChanged -= TabControl_SelectionChanged;
            CephsContainerTab.Items.Remove(ceph);
            CephsContainerTab.SelectionChanged += TabControl_SelectionChanged;
            _lastSelectedIndex = 0;
            // The handler is attached again, so this change does run it. Index 0 is a CephData
            // while any remain; otherwise it is the '+' tab, which creates a new cephalometry.
            CephsContainerTab.SelectedIndex = 0;
        }

        #endregion
        #region Interaccion control
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_report == null) // para cefalometries que terminan de navegar entre modulos y eliminan _report.
                    return;
                if (e.AddedItems.Count > 0)
                {
                    if (!(e.AddedItems[0] is CephData) && e.AddedItems[0] is TabItem)// Control usado tanto en tiempo de Design como en el ejecutable
                    {
                        TabItem itemSelected = (TabItem)e.AddedItems[0];
                        if (itemSelected.Header.Equals("+"))
                        {

                            BaseCephalometry baseCephalometria = new BaseCephalometry(_report.Projection.Guid, _report.Name);

                            _report.Cephalometries.Add(baseCephalometria);
                            CephData nuevaCefalometria = new CephData(baseCephalometria, _report);
                            nuevaCefalometria.BottonClickBorrarCefalometria += nuevaCefalometria_BottonClickBorrarCefalometria;
                            // The new tab goes first and is selected, matching the order used in
                            // Initialize.
                            CephsContainerTab.Items.Insert(0, nuevaCefalometria);
                            CephsContainerTab.SelectedIndex = 0;
                        }
                        else // selecciono importar
                        {                                           
                            // A new import menu is built on every visit to the tab, set up for the
                            // report's projection and the BaseCephalometry type.
                            _menuImportacion = new ImportacionMenu();
                            _menuImportacion.Initialize(_report.Projection.Guid, typeof(BaseCephalometry), true);                            
                            _menuImportacion.HiddeImportacion += new ImportacionMenu.ImportacionHideHandler(ImportarElemento);
                            itemSelected.Content = _menuImportacion;
                        }
                    }
                    else //seteo de indice para volver de importar
                    {
                        // Saved so that ImportarElemento can go back to this tab when the import
                        // is cancelled.
                        _lastSelectedIndex = CephsContainerTab.SelectedIndex;
                    }
                }
            }
            catch { }
        }
       
        protected void ImportarElemento(MessageBoxResult resultadoTipo, List<GiocondaElement> importedEement)
        {
            // Unhooking here and clearing the field leaves Dispose nothing to detach for this
            // menu; the next visit to the tab builds a new menu.
            _menuImportacion.HiddeImportacion -= new ImportacionMenu.ImportacionHideHandler(ImportarElemento);
            _menuImportacion = null;
            if (resultadoTipo == MessageBoxResult.OK)
            {
                if (importedEement.Count > 0)
                {
                    // Only the first imported element is used. The report receives the object
                    // returned by Clone, not the imported instance.
                    BaseCephalometry nuevaBaseCephalometria = importedEement.FirstOrDefault() as BaseCephalometry;
                    BaseCephalometry nuevoBaseCephalometria = (BaseCephalometry)nuevaBaseCephalometria.Clone();
                    _report.Cephalometries.Add(nuevoBaseCephalometria);                    
                    CephData nuevaCefalometria = new CephData(nuevoBaseCephalometria, _report);
                    nuevaCefalometria.BottonClickBorrarCefalometria += nuevaCefalometria_BottonClickBorrarCefalometria;
                    CephsContainerTab.Items.Insert(0, nuevaCefalometria);
                    CephsContainerTab.SelectedIndex = 0;
                }
            }
            else if (resultadoTipo == MessageBoxResult.Cancel)
            {
                // Cancel returns to the last CephData tab. Any other result, including OK with an
                // empty list, leaves the Importar tab selected.
                CephsContainerTab.SelectedIndex = _lastSelectedIndex;
            }
        }
        #endregion

        public override void InitializeHeader()
        {
            GiocondaMainWindow ventana = ParentWindow as GiocondaMainWindow;
            // Extra text for the subheader, set only while a VTO is being edited and null
            // otherwise.
            String textoAdicionalPaso7 = null;
            if (ReportsMenu._isEditVTO)
            {
                textoAdicionalPaso7 = "Finalize y guarde el VTO";
            }
            ventana.Header.Initialize(true, PanelesVentanas.CephAnalysis2, false, false, false, true, true);
            ReportsMenu.NavegacionPasosAnalsis.Initialize(PanelesVentanas.CephAnalysis2);
            ventana.Header.InitializeSubHeader(true, "Modifique o cree las medidas y tablas pertenecientes al estudio", "Creación del estudio.", new Color(), true, "Finalizar", textoAdicionalPaso7, new Color(), ReportsMenu.NavegacionPasosAnalsis, false);

            // While this screen is shown, the shared header's finalize and save actions go to
            // ReportsMenu; Dispose sets them back to null.
            ventana.Header.ActionClick = ReportsMenu.FinalizeReport_ActionClick;
            ventana.Header.SaveReportClick = ReportsMenu.SaveReport_ActionClick;
        }

        public override void Volver()
        {
            ReportsMenu.BackWithoutSave();
        }        


        public override void Dispose()
        {
            if (_menuImportacion != null)
            {
                _menuImportacion.HiddeImportacion -= new ImportacionMenu.ImportacionHideHandler(ImportarElemento);
            }
            _menuImportacion = null;


            // Each CephData loses its report reference and its delete handler, so the tabs no
            // longer point to the report or call back into this menu.
            foreach (CephData item in CephsContainerTab.Items.OfType<CephData>())
            {
                item._report = null;                
                item.BottonClickBorrarCefalometria -= new BorrarCefalometriaHandler(nuevaCefalometria_BottonClickBorrarCefalometria);
            }
            SketchsData._lastInstance = null;

            GiocondaMainWindow ventana = ParentWindow as GiocondaMainWindow;
            ventana.Header.ActionClick = null;
            ventana.Header.SaveReportClick = null;
        }
    }
}

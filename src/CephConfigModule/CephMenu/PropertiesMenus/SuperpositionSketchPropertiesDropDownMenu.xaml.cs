/*
 * Lets the user choose the reference line and the reference point used to superimpose a sketch.
 * Initialize takes the sketch element from the given image. The line combo gets the sketch's
 * dependent reference lines. The point combo gets the sketch's named dependent points plus the
 * model's distinctive points for its projection. Any choice already stored on the element is then
 * preselected. Selection handlers write each new choice straight back to the SketchElement, so
 * they are held off while the combos are filled and preselected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    /// <summary>
    /// Lógica de interacción para SuperpositionSketchPropertiesDropDownMenu.xaml
    /// </summary>
    public partial class SuperpositionSketchPropertiesDropDownMenu : DropDownMenu
    {

        #region Fields
        private NewGiocondaDragImage _giocondaImage;
        /// <summary>
        /// Report being edited when the menu was built; Initialize copies its superposition flag
        /// onto the sketch element.
        /// </summary>
        private Report _report;
        private NewGiocondaDragImage _myGiocondaImage;
        #endregion

        #region Properties
        public SketchElement SketchElement { get; set; }
        #endregion

        #region Contructors
        public SuperpositionSketchPropertiesDropDownMenu()
        {
            InitializeComponent();
            // Read only here, so the menu keeps the report that was being edited at construction
            // time.
            _report = ReportsMenu.EditingReport;
            
        }
        #endregion

        #region Methods
        #region Public

        public void Initialize(NewGiocondaDragImage giocondaConSketch)
        {
            IsExpanded = false;
            // Elemento is expected to be a SketchElement, since every later step dereferences
            // SketchElement.
            SketchElement = giocondaConSketch.Elemento as SketchElement;
            _myGiocondaImage = giocondaConSketch;
            FillCombosRectasPuntos();
            SketchElement.IsSuperposition = _report.IsSuperPosition;
             //previene que se cambie el valor de los comboboxs al inicializar el menú
            ComboBox_PuntoReferencia.SelectionChanged -= PuntoReferencia_SelectionChanged;
            ComboBox_RectaReferencia.SelectionChanged -= RectaReferencia_SelectionChanged;

            // Filling reattached the handlers at its end, which is why they are removed again
            // above; a null stored choice leaves that combo without a selection.
            if (SketchElement.SuperpositionNewDistintivePoint != null)
            {
                ComboBox_PuntoReferencia.SelectedItem = SketchElement.SuperpositionNewDistintivePoint;
            }
            if (SketchElement.SuperpositionReferenceLineDraw != null)
            {
                ComboBox_RectaReferencia.SelectedItem = SketchElement.SuperpositionReferenceLineDraw;
            }
              
            //vuelve a asignar los eventos de cambio de valor de los combobox
            ComboBox_PuntoReferencia.SelectionChanged += PuntoReferencia_SelectionChanged;
            ComboBox_RectaReferencia.SelectionChanged += RectaReferencia_SelectionChanged;
        }

        private void FillCombosRectasPuntos()
        {
            ComboBox_PuntoReferencia.SelectionChanged -= PuntoReferencia_SelectionChanged; //previene que se cambie el valor de los comboboxs al inicializar el menú
            ComboBox_RectaReferencia.SelectionChanged -= RectaReferencia_SelectionChanged;
                //ReferenceLines
            var referenceLines = (SketchElement).GetDependants<ReferenceLineDraw>();
            // Reference lines are listed alphabetically by their guide line name.
            foreach (ReferenceLineDraw item in referenceLines.OrderBy(e => e.GuideLine.Name))
            {
                ComboBox_RectaReferencia.Items.Add(item);
            }

            // Points
            List<BasePoint> points = SketchElement.GetDependants<BasePoint>().Where(e => !string.IsNullOrEmpty(e.Name)).ToList();
            // Adds the model's distinctive points for the sketch's projection; GuidProjection must
            // have a value here.
            points.AddRange(NewGiocondaModel.GetNewGiocondaModel(false, false).GetDistinctivePoints(SketchElement.Sketch.GuidProjection.Value).OfType<BasePoint>());
            // Distinct drops points present in both lists, so each appears once in the combo.
            points = points.Distinct().ToList();
            // The final order comes from SketchData.CompareTypePoints, not from the order of the
            // source lists.
            points.Sort(SketchData.CompareTypePoints);
            foreach (BasePoint item in points)
            {
                ComboBox_PuntoReferencia.Items.Add(item);
            }

            ComboBox_PuntoReferencia.SelectionChanged += PuntoReferencia_SelectionChanged; //vuelve a asignar los eventos de cambio de valor de los combobox
            ComboBox_RectaReferencia.SelectionChanged += RectaReferencia_SelectionChanged;

        }
        public override bool Validate()
        {
            return true;
        }
        #endregion
        #region Private
        /// <summary>
        /// Walks up the Parent chain from the image until it reaches a PageData; the image needs
        /// such an ancestor for the loop to end with a result.
        /// </summary>
        private PageData GetPagina(NewGiocondaDragImage imagen)
        {
            FrameworkElement current = imagen;
            while (!(current is PageData))
            {
                current = current.Parent is PageData ? current.Parent as PageData : current.Parent as FrameworkElement;
            }
            return current as PageData;
        }
        private void PuntoReferencia_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // AddedItems[0] is the newly selected point, since the combo selects one item at a
            // time.
            SketchElement.SuperpositionNewDistintivePoint = (BasePoint)e.AddedItems[0];
        }

        private void RectaReferencia_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SketchElement.SuperpositionReferenceLineDraw = (ReferenceLineDraw)e.AddedItems[0];
        }
        #endregion
        #endregion
    }

}

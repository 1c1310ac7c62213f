/*
 * Shows one measure as a sortable list row: a text box edits the measure's Name through a two-way
 * binding, and the middle column holds either an associate button or a properties button, picked
 * by whether Measure.Calculus is set. The associate, properties and delete buttons only raise
 * events that pass this row to the owner, which does the actual work. After the owner links a
 * drawing, it calls MedidaAsociada so the row swaps to the properties button. Hover handlers raise
 * IluminationDraw with the measure and a true or false flag, but only for measures that have a
 * Calculus.
 */
namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu
{
    using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media.Animation;
    using System.Windows.Input;
    using Zenvidor.Panacea.Gioconda.Models.Taxonomy;

    /// <summary>
    /// Interaction logic for MeasureData.xaml
    /// </summary>
    public partial class MeasureData : SortableItem
    {
        /// <summary>
        /// Set when the properties button is clicked, and cleared by the next MouseLeave of its
        /// border, which that leave then marks handled.
        /// </summary>
        private bool _isClickPropiedades = false;

        public MeasureData(){
            this.InitializeComponent();
        }
        public MeasureData(Measure measure)
        {
            this.InitializeComponent();
            this.Initialize(measure);
            System.Windows.Data.Binding myBinding = new Binding("Name");
            myBinding.Source = measure;
            myBinding.Mode = BindingMode.TwoWay;
            this.Name.SetBinding(Zenvidor.Panacea.Gioconda.FenraNix.TextBoxSampled.TextProperty, myBinding);
            // A measure that already has a Calculus counts as associated: the associate button is
            // disabled and hidden, and the properties button is shown in the same grid cell.
            if (this.Measure.Calculus != null)
            {
                AsociarMedida.IsEnabled = false;
                BorderAsociarMedida.Visibility = Visibility.Hidden;
                BorderPropiedadesMedida.Visibility = Visibility.Visible;
            }
            this.Name.Focus();
        }
		
		
		
        /// <summary>
        /// This field contain the measure that was selected
        /// </summary>
        private Measure _measure;

        /// <summary>
        /// Get or set the measure.
        /// </summary>
        public Measure Measure
        {
            get { return _measure; }

            // The setter replaces the measure without rebinding the name box or updating the
            // buttons.
            set { _measure = value; }
        }
		

        /// <summary>
        /// This event occur when the user click on the option to associate the measure.
        /// </summary>
        public event AssociateDrawHandler AssociateDraw;
        public void onAssociateDraw()
        {
            if (this.AssociateDraw != null)
            {
                this.AssociateDraw(this);
            }
        }


        /// <summary>
        /// This event occur when the user click on a option to delete a measure and it's associate.
        /// </summary>
        public event AssociateDrawHandler DeleteMeasure;
        public void onDeleteMeasure()
        {
            if (this.DeleteMeasure != null)
            {
                this.DeleteMeasure(this);
            }
        }

        /// <summary>
        /// This event occur when the user click on the option to view the measure properties.
        /// </summary>
        public event AssociateDrawHandler ViewPropertiesMeasure;
        public void onViewPropiertiesMeasure()
        {
            if (this.ViewPropertiesMeasure != null)
            {
                ViewPropertiesMeasure(this);
            }
        }


        /// <summary>
        /// This event occur when mouse Over in the measure
        /// </summary>
        public event IluminateMeasureHandler IluminationDraw;
        public void onIluminationAssociateDraw(bool isSelected)
        {
            if (this.IluminationDraw != null)
            {
                // Passes the measure itself, not the row, with isSelected telling listeners
                // whether to highlight or clear its drawing.
                this.IluminationDraw(this.Measure, isSelected);
            }
        }

        /// <summary>
        /// Initialize the user control
        /// </summary>
        /// <param name="measure"></param>
        public void Initialize(Measure measure)
        {
            this._measure = measure;
        }
		
		
        private void AsociarMedida_Click(object sender, RoutedEventArgs e)
        {
            onAssociateDraw();
        }

        /// <summary>
        /// Does nothing while Calculus is still null, leaving the associate button in place; once
        /// it is set the switch is one-way, since no code here shows the associate button again.
        /// </summary>
        public void MedidaAsociada()
        {
            if (this.Measure.Calculus != null)
            {
                AsociarMedida.IsEnabled = false;
                BorderAsociarMedida.Visibility = Visibility.Hidden;
                BorderPropiedadesMedida.Visibility = Visibility.Visible;
            }
        }

        private void BorrarMedida_Click(object sender, RoutedEventArgs e)
        {
            onDeleteMeasure();
        }

        private void Measure_MouseEnter(object sender, MouseEventArgs e)
        {
            // Measures without a Calculus have no linked drawing, so hovering them raises nothing.
            if (this.Measure.Calculus != null)
            {
                onIluminationAssociateDraw(true);
            }

        }

        private void Measure_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.Measure.Calculus != null)
            {
                onIluminationAssociateDraw(false);
            }
        }

        private void PropiedadesMedida_Click(object sender, RoutedEventArgs e)
        {
            this._isClickPropiedades = true;
            onViewPropiertiesMeasure();
        }

        private void BorderPropiedadesMedida_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this._isClickPropiedades == true)
            {
                // Marking the event handled keeps this leave from bubbling to ancestors; only the
                // first leave after a click is stopped this way.
                e.Handled = true;
                this._isClickPropiedades = false;
            }
        }
    }
}

/*
 * Shows a report's name on a button and passes clicks on through ClickReport. After a click the
 * button stays marked as clicked until Release is called, and meanwhile mouse enter and leave
 * events on it are marked handled. Initialize must run first, because it stores the report and
 * attaches the mouse handlers. Calling it twice attaches those handlers twice.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    /// <summary>
    /// Interaction logic for ReportButton.xaml
    /// </summary>
    public partial class ReportButton : UserControl
    {
        private bool _clicked;
        private Report _report;

        public ReportButton()
        {
            InitializeComponent();
        }

        public delegate void ClickReportHandler(ReportButton sender, Button buttonClicked);
        public ClickReportHandler ClickReport;

        public ReportType ReportType { get; set; }
        
        public Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Report Report
        {
            get { return _report; }
        }

        /// <summary>
        /// Report.Name reads the field assigned on the previous line, so a null report throws.
        /// Read-only reports get the ButtonWrapReadOnly style.
        /// </summary>
        public void Initialize(Report report)
        {
            this._report = report;
            this.TextBock_NombreCefalometria.Text = Report.Name;
            
            if (report.ReadOnly)
            {
                Botoncico.Style = this.Resources["ButtonWrapReadOnly"] as Style;
            }

            Botoncico.MouseLeave += new MouseEventHandler(Botoncico_MouseLeave_Leave);
            Botoncico.MouseEnter += new MouseEventHandler(Botoncico_MouseLeave_Leave);
        }

        void Botoncico_MouseLeave_Leave(object sender, MouseEventArgs e)
        {
            e.Handled = this._clicked;
        }


        /// <summary>
        /// The flag is set before ClickReport is raised, so subscribers already see the button as
        /// held.
        /// </summary>
        private void AnalisisButton_Click(object sender, RoutedEventArgs e)
        {
            this._clicked = true;
            
            ClickReportHandler handler = this.ClickReport;
            if (handler != null)
                handler(this, this.Botoncico);
        }

        /// <summary>
        /// The flag is cleared before the synthetic MouseLeave is raised. Because of that order,
        /// the leave handler leaves the event unhandled and later listeners receive it.
        /// </summary>
        public void Release()
        {
            this._clicked = false;

            MouseEventArgs mevArgs = new MouseEventArgs(System.Windows.Input.Mouse.PrimaryDevice, 0);
            mevArgs.RoutedEvent = Mouse.MouseLeaveEvent;
            this.Botoncico.RaiseEvent(mevArgs);
        }


      
    }
}

/*
 * Drives the step bar of the analysis editor. Initialize picks which step buttons are visible from
 * the static editing state in ReportsMenu, resets them, and marks one step as current. A click on
 * a step maps the button's x:Name to a PanelesVentanas value, runs the projection checks for that
 * step and asks the parent window to validate. It then either re-initializes the bar and asks the
 * parent window to show the panel, or leaves both as they are. Subscribers to BottonClickPaso hear
 * about every click that passes the checks, whether or not the panel changed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.FenraNix;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    /// <summary>
    /// Lógica de interacción para NavegacionPasosAnalisis.xaml
    /// </summary>
    public partial class NavegacionPasosAnalisis : UserControl
    {

        /// <summary>
        /// Receives the PanelesVentanas value the clicked step maps to; it is raised even when the
        /// parent window did not switch to that panel.
        /// </summary>
        public delegate void BottonClickPasoHandler(
            PanelesVentanas resultado);

        public event BottonClickPasoHandler BottonClickPaso;

        public delegate void BottonClickVolverPasoHandler();

        public event BottonClickVolverPasoHandler BottonClickPasoVolver;

        public delegate void BottonClickFinalizarHandler();

        public event BottonClickFinalizarHandler BottonClickFinalizar;

        /// <summary>
        /// The _parent window.
        /// </summary>
        private readonly GiocondaMainWindow _parentWindow;
        /// <summary>
        /// Background and highlight of the current step; the current step is also disabled and half
        /// transparent, so it cannot be clicked again.
        /// </summary>
        private readonly Brush ColorBotonActual = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFC04D8B"));
        private readonly Brush ColorBotonHabilitado = Brushes.White;
        private Brush ColorBotonDeshabilitado = new SolidColorBrush(Colors.White);
        private Brush ColorBotonDeshabilitadoFuente = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFDDDDDD"));

        /// <summary>
        /// Runs Initialize with EdHome, which reads ReportsMenu.EditingReport, so an editing report
        /// must already be set when the control is created; the window is kept for validation and
        /// panel switching on clicks.
        /// </summary>
        public NavegacionPasosAnalisis(GiocondaMainWindow window)
        {
            this.InitializeComponent();

            this._parentWindow = window;

            this.Initialize(PanelesVentanas.EdHome);
        }

        /// <summary>
        /// Shows the steps for the editing mode and marks the current step.
        /// </summary>
        public void Initialize(PanelesVentanas paso)
        {
            // Superposition mode is checked first, so it wins when both flags are set.
            var isEdSuperPosition = ReportsMenu.EditingReport.IsSuperPosition;
            var isEdVto = ReportsMenu._isEditVTO;

            if (isEdSuperPosition)
            {
                this.Paso1.Visibility = System.Windows.Visibility.Visible;
                this.Paso1a.Visibility = System.Windows.Visibility.Collapsed;
                this.Paso1b.Visibility = System.Windows.Visibility.Collapsed;
                this.Paso1c.Visibility = System.Windows.Visibility.Collapsed;
                this.Paso4.Visibility = System.Windows.Visibility.Collapsed;

                this.Paso2.SubTitulo = "Creación de áreas de superposición";

                // Only visible buttons are reset; the collapsed ones keep whatever enabled state
                // and colors they had, which does not matter while they are hidden.
                this.ResetButton(Paso1);
                this.ResetButton(Paso2);
                this.ResetButton(Paso3);
            }
            else if (isEdVto)
            {
                // VTO mode hides every step except Paso2 and Paso3.
                this.Paso1.Visibility = System.Windows.Visibility.Collapsed;
                this.Paso1a.Visibility = System.Windows.Visibility.Collapsed;
                this.Paso1b.Visibility = System.Windows.Visibility.Collapsed;
                this.Paso1c.Visibility = System.Windows.Visibility.Collapsed;
                this.Paso4.Visibility = System.Windows.Visibility.Collapsed;
                this.Paso2.SubTitulo = "Creación de áreas de VTO";

                this.ResetButton(Paso2);
                this.ResetButton(Paso3);
            }
            else
            {
                this.Paso1.Visibility = System.Windows.Visibility.Visible;
                this.Paso1a.Visibility = System.Windows.Visibility.Visible;
                this.Paso1b.Visibility = System.Windows.Visibility.Visible;
                this.Paso1c.Visibility = System.Windows.Visibility.Visible;
                this.Paso4.Visibility = System.Windows.Visibility.Visible;

                this.ResetButton(Paso1);
                this.ResetButton(Paso1a);
                this.ResetButton(Paso1b);
                this.ResetButton(Paso1c);
                this.ResetButton(Paso2);
                this.ResetButton(Paso3);
                this.ResetButton(Paso4);

                this.Paso2.SubTitulo = "Creación de cefalometrias";
            }

            // Every visible button was just reset, so after this switch exactly one step is marked
            // current, and a PanelesVentanas value not listed here leaves none marked. For
            // example, Initialize(EdPaso2Tecnica) in normal mode resets all seven buttons and then
            // disables and colors only Paso2.
            switch (paso)
            {
                case PanelesVentanas.EdHome:
                    this.EstablecerActual(Paso1);
                    break;

                case PanelesVentanas.EdPaso1Rx:
                    this.EstablecerActual(Paso1a);
                    break;

                case PanelesVentanas.EdPaso1Photo:
                    this.EstablecerActual(Paso1b);
                    break;

                case PanelesVentanas.EdPaso1Ajuste:
                    this.EstablecerActual(Paso1c);
                    break;

                case PanelesVentanas.EdPaso2Tecnica:
                    this.EstablecerActual(Paso2);
                    break;

                case PanelesVentanas.EdPaso3Analisis:
                    this.EstablecerActual(Paso3);
                    break;

                case PanelesVentanas.EdPaso4Resultado:
                    this.EstablecerActual(Paso4);
                    break;
            }
        }

        /// <summary>
        /// Undoes EstablecerActual: enabled, plain background and highlight, fully opaque.
        /// </summary>
        private void ResetButton(EvviFen button)
        {
            button.IsEnabled = true;
            button.Fondo = this.ColorBotonHabilitado;
            button.Resalto = this.ColorBotonHabilitado;
            button.Opacity = 1;
        }

        /// <summary>
        /// Public so callers can mark a step without a full Initialize; it does not clear a step
        /// that was marked before.
        /// </summary>
        public void EstablecerActual(EvviFen button)
        {
            button.IsEnabled = false;
            button.Fondo = this.ColorBotonActual;
            button.Resalto = this.ColorBotonActual;
            button.Opacity = 0.5;
        }

        /// <summary>
        /// The screen of the analysis editor that shows a step: the projection (Paso1), its
        /// images (Paso1a to Paso1c), the cephalometries (Paso2), the report pages (Paso3) and the
        /// list of components (Paso4).
        /// </summary>
        private static PanelesVentanas ToMenuPanel(PanelesVentanas paso)
        {
            switch (paso)
            {
                case PanelesVentanas.EdPaso1Rx:
                case PanelesVentanas.EdPaso1Photo:
                case PanelesVentanas.EdPaso1Ajuste:
                    return PanelesVentanas.MenuCephConfProjectionImages;
                case PanelesVentanas.EdPaso2Tecnica:
                    return PanelesVentanas.MenuCephConfCeph;
                case PanelesVentanas.EdPaso3Analisis:
                    return PanelesVentanas.MenuCephConfPage;
                case PanelesVentanas.EdPaso4Resultado:
                    return PanelesVentanas.MenuCephConfPageLayer;
                default:
                    return PanelesVentanas.MenuCephConfProjection;
            }
        }

        protected void ButtonFinalizar_Click(object sender, RoutedEventArgs e)
        {
            if (this.BottonClickFinalizar != null)
                this.BottonClickFinalizar();
        }

        protected void EvviFen_Click(object sender, RoutedEventArgs e)
        {
            // The step is chosen by the button's x:Name from the XAML, so renaming a button makes
            // its click fall through the switch and go to EdHome.
            var name = ((EvviFen)sender).Name;
            var resultado = PanelesVentanas.EdHome;

            var report = ReportsMenu.EditingReport;

            bool cancel = false;
            // Validate on the parent window is called on every click, before the step is known;
            // its result gates the final panel switch and blocks Paso4 outright.
            bool isValid = this._parentWindow.Validate();
            switch (name)
            {
                case "Paso1":
                    resultado = PanelesVentanas.EdHome;
                    break;
                case "Paso1a":
                    resultado = PanelesVentanas.EdPaso1Rx;
                    break;
                case "Paso1b":
                    // The projection checks only apply when the report has a projection; with no
                    // projection every step passes them.
                    if (report.Projection != null && report.Projection.MainRx == null )
                    {
                        System.Windows.CustomMessage.Show("Asocie una radiografía a la proyección", "Antes de poder ir al próximo paso es necesario asociar una radiografía a la proyección para poder calibrar la radiografía");
                        cancel = true;
                    }
                    resultado = PanelesVentanas.EdPaso1Photo;
                    break;
                case "Paso1c":
                    if (report.Projection != null && (report.Projection.MainRx == null || report.Projection.MainPhoto == null))
                    {
                        System.Windows.CustomMessage.Show("Asocie una radiografía y una fotografía a la proyección", "Antes de poder ir al próximo paso es necesario asociar una radiografía y una imagen a la proyección para poder realizar el ajuste");
                        cancel = true;
                    }
                    resultado = PanelesVentanas.EdPaso1Ajuste;
                    break;
                case "Paso2":
                    if (report.Projection != null && report.Projection.MainRx == null)
                    {
                        System.Windows.CustomMessage.Show("Asocie una radiografía a la proyección", "Antes de poder ir al próximo paso es necesario asociar una radiografía a la proyección para poder calibrar la radiografía");
                        cancel = true;
                    }
                    else if (report.Projection != null && report.Projection.MainRx.DPI.X == 0)
                    {
                        System.Windows.CustomMessage.Show("Debe calibrar la imagen", "Antes de poder ir al próximo paso es necesario calibrar la imagen");
                        cancel = true;
                    }
                    resultado = PanelesVentanas.EdPaso2Tecnica;
                    break;
                case "Paso3":
                    if (report.Projection != null && report.Projection.MainRx == null)
                    {
                        System.Windows.CustomMessage.Show("Asocie una radiografía a la proyección", "Antes de poder ir al próximo paso es necesario asociar una radiografía a la proyección para poder calibrar la radiografía");
                        cancel = true;
                    }
                    else if (report.Projection != null && report.Projection.MainRx.DPI.X == 0)
                    {
                        System.Windows.CustomMessage.Show("Debe calibrar la imagen", "Antes de poder ir al próximo paso es necesario calibrar la imagen");
                        cancel = true;
                    }
                    resultado = PanelesVentanas.EdPaso3Analisis;
                    break;
                case "Paso4":
                    if (report.Projection != null && report.Projection.MainRx == null)
                    {
                        System.Windows.CustomMessage.Show("Asocie una radiografía a la proyección", "Antes de poder ir al próximo paso es necesario asociar una radiografía a la proyección para poder calibrar la radiografía");
                        cancel = true;
                    }
                    // Unlike the other steps, Paso4 is cancelled when validation fails.
                    if (!isValid)
                    {
                        cancel = true;
                    }

                    resultado = PanelesVentanas.EdPaso4Resultado;
                    break;
            }
            // A cancelled click leaves the bar and panel unchanged and raises no event; the
            // message shown above is the only feedback.
            if (!cancel)
            {
                bool mostrar;
                // mostrar lets a step be shown even when validation fails: always for EdHome and
                // EdPaso4Resultado, and for EdPaso1Rx only while the current panel's type full
                // name matches the given string exactly.
                switch (resultado)
                {
                    case PanelesVentanas.EdHome:
                        mostrar = true;
                        break;
                    case PanelesVentanas.EdPaso4Resultado:
                        mostrar = true;
                        break;
                    default:
                        mostrar = resultado == PanelesVentanas.EdPaso1Rx && this._parentWindow.GetCurrentPanel().GetType().FullName.Equals("Zenvidor.Panacea.Gioconda.Editing.EdCalibracionyRetoque");
                        break;
                }
                // Example: clicking Paso2 with a calibrated radiograph while Validate returns
                // false gives cancel false, mostrar false and isValid false, so the bar and panel
                // stay as they are but BottonClickPaso still fires with EdPaso2Tecnica.
                if (mostrar || isValid)
                {
                    // The bar is re-marked for the new step before the parent window shows the
                    // panel with the editing report.
                    this.Initialize(resultado);
                    this._parentWindow.ShowPanel(ToMenuPanel(resultado), report);
                }

                if (this.BottonClickPaso != null) this.BottonClickPaso(resultado);
            }
        }
    }
}

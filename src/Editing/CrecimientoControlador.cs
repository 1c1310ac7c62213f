/*
 * Drives the growth-prediction stage by stacking two new ink canvases over the hidden parent
 * canvas, one showing the base cephalometry in black and one showing the grown copy in green. The
 * growth amount lives in Treatment.Values under Crecimiento. On first open it is suggested from
 * the patient's age and sex, and later edits in the stage's text box are debounced by a one-second
 * timer. Each application rebuilds the growth canvas, clones the base into Treatment.Cephalometry
 * and, for a positive amount, runs the simplified Ricketts growth on that copy. Dispose removes
 * both canvases, shows the parent canvas again and detaches the handlers.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Timers;
using System.Windows.Threading;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Editing.AuxClasses;
using Zenvidor.Panacea.Gioconda.FenraNix;
using System.Windows.Ink;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using System.Linq;
using static Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences.Settings;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Line = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Line;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;
using Sketch = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Sketch;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;



#endregion

namespace Zenvidor.Panacea.Gioconda.Editing
{
    public class CrecimientoControlador : TreatmentControlador
    {
        /// <summary>
        /// Debounce timer for the growth text box. Its Tick handler is attached only when the timer
        /// starts from idle and is detached on the tick, so at most one handler is ever attached.
        /// </summary>
        private DispatcherTimer _timer = new DispatcherTimer();
        readonly Canvas _originalDiapocanvas;
        Canvas _growthDiapocanvas;
        /// <summary>
        /// Sketch drawn on both canvases; FillSketchs picks it first, and SetSketch replaces it
        /// with whatever sketch is applied later.
        /// </summary>
        Sketch _growthSketch;
 

        public CrecimientoControlador(NavigationControl navigationControl, IStudiable studiable , EdEstudio estudioWindow, Dictionary<ButtonId, FlagButtonState> buttonStates, Undoer deshacer, GiocondaMainWindow parentWindow) :
           base(navigationControl, studiable, estudioWindow, buttonStates, deshacer, parentWindow)
        {
            // Loads this stage's button preferences; Dispose writes CustomizeBotonera's value back
            // to the same setting.
            CustomizeBotonera.LastInstance.BotonesIniciales = EasyPreferences.Settings.BotoneraSettings.DefaultButtonsCrecimiento;
            
            FillSketchs();
            _navigationControl = navigationControl;

            // Create a new diapositive canvas for the superimposed cephalometry
            _originalDiapocanvas = navigationControl.AddNewInkCanvas(navigationControl.InkCanvas);
            // With clipping off, tracings can draw beyond the canvas bounds instead of being cut
            // at its edge.
            _originalDiapocanvas.ClipToBounds = false;
            _growthDiapocanvas = navigationControl.AddNewInkCanvas(navigationControl.InkCanvas);
            _growthDiapocanvas.ClipToBounds = false;

            // Clone the parent cephalometry
            if (Treatment.BaseCephalometry.AddedDistinctivePoints.Count==0)
            {
                // The copy runs only when the base has no points yet, so a treatment reopened
                // later keeps its existing base cephalometry.
                Treatment.Parent.Cephalometry.Clone(Treatment.BaseCephalometry);
            }

            //ocultamos todos los elementos
            foreach (DistinctivePointEntity entity in Treatment.BaseCephalometry.AddedDistinctivePoints)
            {
                // Base points start hidden; VisibleCephalometryBase later shows them together with
                // the original canvas when that toggle is pressed.
                entity.IsVisible = false;
            }
         
            // Set invisible the parent ink canvas
            navigationControl.InkCanvas.Visibility = Visibility.Hidden;

            // Assign the elements of the stage
            InitCrecimiento(Treatment.Values);
            // Green matches the colour SetColor gives the grown cephalometry.
            _editorSnapShot.BorderColor = new SolidColorBrush(Colors.Green);
            _editorSnapShot.IsShowBotoneraImagen = false;
            _editorSnapShot.IsShowBlockUnblock = false;
            _editorSnapShot.IsShowEncajar = false;


            //BOTONERA PARA VTO PREDICCION CRECIMIENTO
            ShowButton(ButtonId.Dientes, false);
            // This stage has a single step, so teeth, orthopedics and navigation buttons are
            // hidden, while the display toggles and the original-cephalometry toggle stay usable.
            EnableButton(ButtonId.Dientes, false);
            ShowButton(ButtonId.Ortopedia, false);
            EnableButton(ButtonId.Ortopedia, false);
            ShowButton(ButtonId.SiguienteEnd, false);
            EnableButton(ButtonId.SiguienteEnd, false);
            ShowButton(ButtonId.Siguiente, false);
            ShowButton(ButtonId.Anterior, false);
            ShowButton(ButtonId.VerCefalometriaOriginal, true);
            EnableButton(ButtonId.VerCefalometriaOriginal, true);

            ShowButton(ButtonId.VerCefalometriaCrecimiento, false);
            ShowButton(ButtonId.VerCefalometriaOriginalPreRelacionCentrica, false);
            
            EnableButton(ButtonId.VerCefalometriaCrecimiento, false);
            ShowButton(ButtonId.VerPuntos, true);
            EnableButton(ButtonId.VerPuntos, true);
            ShowButton(ButtonId.VerTodo, false);
            ShowButton(ButtonId.VerTrazados, true);
            EnableButton(ButtonId.VerTrazados, true);
            ShowButton(ButtonId.VerHalo, true);
            EnableButton(ButtonId.VerHalo, true);
            ShowButton(ButtonId.VerAbreviatura, true);
            EnableButton(ButtonId.VerAbreviatura, true);
            ShowButton(ButtonId.VerTooltip, true);
            EnableButton(ButtonId.VerTooltip, true);
            ShowButton(ButtonId.VerImagen, true);
            EnableButton(ButtonId.VerImagen, true);
            ShowButton(ButtonId.Lupa, false);
            ShowButton(ButtonId.Encajar, false);
            ShowButton(ButtonId.Deshacer, false);
            ShowButton(ButtonId.Rehacer, false);
            ShowButton(ButtonId.VerVV, false);
            _editorSnapShot.DescriptionSnapShot.Label3 = "Previsión de crecimiento";
            EstudioWindow.SetSnapShot(_editorSnapShot,this);
        }

        private void InitCrecimiento(Dictionary<Enum, object> values)
        {
            // Detaching first keeps the programmatic text writes below from starting the debounce
            // timer; the handler is reattached after growth is applied.
            _controlCrecimiento.TextoCrecimiento.TextChanged -= TextoCrecimiento_TextChanged;
            // Points Diapocanvas at the growth canvas and focuses the amount box.
            InsertRemainingGrowth();

            // First open, suggest the remaining growth; e.g. a boy aged 15.5 gets 1.5, shown as
            // "1.50".
            if (!Treatment.Values.ContainsKey(CrecimientoValueType.Crecimiento))
            {
                // Insertar crecimiento a modo sugerencia
                double initialGrowth = GetCrecimientoRemanente();
                _controlCrecimiento.VTOCrecimientoText = initialGrowth.ToString("N2");
                Treatment.Values.Add(CrecimientoValueType.Crecimiento, initialGrowth);
            }
            else
            {
                {
                    // The stored value is boxed as double, so the nullable unboxing works and a
                    // null entry counts as 0.
                    double growthValue = (double?)Treatment.Values[CrecimientoValueType.Crecimiento] ?? 0;

                    _controlCrecimiento.VTOCrecimientoText = growthValue.ToString("N2");

                    VisibleCephalometryBase(IsPressed(ButtonId.VerCefalometriaOriginal));
                    SetColor(Colors.Green, Treatment.Cephalometry);
                }
                
            }

            // Growth is applied from the parsed text box value rather than the stored one, which
            // is why the text was written first.
            AplicarCrecimiento(_controlCrecimiento);
            _controlCrecimiento.TextoCrecimiento.TextChanged += TextoCrecimiento_TextChanged;
            // Position on the Grow stage.
            ChangeStage(StagesCrecimiento.NoStages); 
        }

        /// <summary>
        /// Compares the typed value with the stored amount and, when they differ, starts or
        /// restarts the one-second timer, so growth is recomputed once typing pauses; an unchanged
        /// value, such as a reformat, does nothing.
        /// </summary>
        void TextoCrecimiento_TextChanged(object sender, EventArgs e)
        {
            Double valorActual = (double?)Treatment.Values[CrecimientoValueType.Crecimiento] ?? 0;

            if (_controlCrecimiento.TextoCrecimiento.DoubleValue != valorActual)
            {

                if (!_timer.IsEnabled)
                {
                    _timer.Tick += _timer_Tick;
                    _timer.Interval = new TimeSpan(0, 0, 1);
                    _timer.Start();
                }
                else
                {
                    // Stop then Start restarts the full one-second countdown.
                    _timer.Stop();
                    _timer.Start();
                }
            }

        }

        /// <summary>
        /// Obtiene la cantidad de crecimiento remanente que pueda tener el paciente.
        /// </summary>
        /// <returns>Un número entre 0 y 2</returns>
        private double GetCrecimientoRemanente()
        {
            Treatment ortreaTratamiento = Treatment;

            // Age in years at the date of the main image, not the current date.
            double edad = ortreaTratamiento.Parent.ParentCase.Patient.Years( ortreaTratamiento.Parent.MainImageDate);

            double crecimientoRemanente = 0;

            // Growth is assumed to end at 17 for males and 14 otherwise, capped at 2 years: a girl
            // of 12.3 gets 1.7, a girl of 10 gets 2, and a boy of 17 or older gets 0.
            if (ortreaTratamiento.Parent.ParentCase.Patient.Sex == Sex.Male) // HOMBRE
            {
                if (edad < 17)
                    crecimientoRemanente = Math.Min(2, 17 - edad);
            }
            else
            {
                if (edad < 14)
                    crecimientoRemanente = Math.Min(2, 14 - edad);
            }

            return crecimientoRemanente;
        }

        /// <summary>
        /// DispatcherTimer ticks on the UI thread, so the canvases can be rebuilt here directly;
        /// detaching and stopping makes each run fire only once.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {

            Cargando.MostrarVentanaCargando("Calculando crecimiento...");
            AplicarCrecimiento(_controlCrecimiento);
            Cargando.OcultarVentanaCargando();

            _timer.Tick -= _timer_Tick;
            _timer.Stop();
        }

        private void FillSketchs()
        {
            // The VTO report is found by its Guid. The loop does not break, so the last sketch
            // whose upper-cased name starts with "VTO PASO 5" wins; if none matches, _growthSketch
            // is left unchanged.
            Report vtoReport = NewGiocondaModel.GetNewGiocondaModel(false, false).GetCurrentReports().FirstOrDefault(e => e.Guid == NewGiocondaModel.VTOGuid);
            
            foreach (Sketch sketch in vtoReport.GetDependants<Sketch>())
            {
                if (sketch.Name.ToUpper().StartsWith("VTO PASO 5"))
                {
                    _growthSketch = sketch;
                }
            }
        }

        VTOCrecimiento _controlCrecimiento
        {
            get
            {
                // The stage dictionary holds only the NoStages entry, built as a VTOCrecimiento in
                // InitalizeStagesDictionary.
                return (VTOCrecimiento)StagesControls[StagesCrecimiento.NoStages];
            }
        }

        protected override Dictionary<Enum, UserControl> InitalizeStagesDictionary()
        {
            var dictionary = new Dictionary<Enum, UserControl>
            {
                { StagesCrecimiento.NoStages,new VTOCrecimiento()}
            };

          

            return dictionary;
        }

        protected override void SetSketch(Sketch sketch, Cephalometry cephalometry= null, Canvas diapocanvas = null, bool isVisibleMeasures=true)
        {
            // Stored so that VisibleCephalometryBase redraws the base with the same sketch later.
            _growthSketch = sketch;
            // The base is drawn without measures and only while its canvas is visible; the grown
            // copy always gets measures. Colours are set after each base.SetSketch call.
            if (_originalDiapocanvas.Visibility == Visibility.Visible)
            {
                //set the sketch only to the parent ceph
                base.SetSketch(sketch,Treatment.BaseCephalometry, _originalDiapocanvas, false);
                SetColor(Colors.Black, Treatment.BaseCephalometry);
            }
            //set the sketch to the growth ceph
            base.SetSketch(sketch, Treatment.Cephalometry, _growthDiapocanvas, true);
            SetColor(Colors.Green, Treatment.Cephalometry);
        }

        /// <summary>
        /// Discards the growth canvas and makes a fresh one, then clones the base into
        /// Treatment.Cephalometry on it. Each application therefore starts from the ungrown base
        /// instead of compounding on earlier growth.
        /// </summary>
        private void ResetToParentCephalometry()
        {
            _navigationControl.RemoveInkCanvas(_growthDiapocanvas);
            _growthDiapocanvas = _navigationControl.AddNewInkCanvas(_navigationControl.InkCanvas);
            _growthDiapocanvas.ClipToBounds = false;
            _navigationControl.InkCanvas.Visibility = Visibility.Hidden;
            
            CloneParentCephalometry(Treatment.BaseCephalometry, Treatment.Cephalometry, _growthDiapocanvas);
            
            Diapocanvas = _growthDiapocanvas;
        }

        /// <summary>
        /// Points get outline, fill and main colour, structures get only the outline colour, and
        /// among draw entities only guidelines and measures are recoloured. A null argument means
        /// Treatment.Cephalometry.
        /// </summary>
        private void SetColor(Color color, Cephalometry cephalometry = null)
        {
            if (cephalometry==null)
            {
                cephalometry = Treatment.Cephalometry;
            }
            foreach (var entity in cephalometry.AddedDistinctivePoints)
            {
                entity.AlternativeOutlineColor = color;
                entity.AlternativeFillColor = color;
                entity.Color = color;
            }
            foreach (var entity in cephalometry.GetStructureEntities())
            {
                entity.AlternativeOutlineColor = color;
            }
            foreach (var entity in cephalometry.DrawEntities)
            {
                if (entity is GuidelineEntity)
                {
                    (entity as GuidelineEntity).AlternativeOutlineColor = color;
                }
                if (entity is MeasureDrawEntity)
                {
                    (entity as MeasureDrawEntity).Color = color;
                }
            }
        }


        protected override void UpdateAtButtonClick(ButtonId buttonPressed, params object[] parameters)
        {
   
            // Only the original-cephalometry toggle needs handling here; other buttons are
            // ignored.
            switch (buttonPressed)
            {
                case ButtonId.VerCefalometriaOriginal:
                    VisibleCephalometryBase(IsPressed(ButtonId.VerCefalometriaOriginal));
                
                    break;
            }

        }

        /// <summary>
        /// When hiding, the sketch is not redrawn and only the canvas is hidden; ChangeVisibility
        /// runs in both cases.
        /// </summary>
        private void VisibleCephalometryBase(bool isVisible)
        {
            Color color = Colors.Black;
            if (isVisible)
            {
                base.SetSketch(_growthSketch, Treatment.BaseCephalometry, _originalDiapocanvas, false);
                SetColor(color, Treatment.BaseCephalometry);
              
            }
            _originalDiapocanvas.Visibility = (isVisible ? Visibility.Visible : Visibility.Hidden);
            ChangeVisibility(Treatment.BaseCephalometry);         
            
        }

        public override void Recomenzar()
        {
            MessageBoxResult result = CustomMessage.Show(
               "Recomenzar prediccioón de crecimiento",
                "Esta acción no puede deshacerse, se perderán todas las acciones y datos introducidos en el tratamiento. ¿Está seguro?",
                MessageBoxButton.YesNo,
                CustomMessageType.Warning,
                "");

            // After the values are cleared, Crecimiento is missing, so InitCrecimiento suggests a
            // fresh amount from age and sex again.
            if (result == MessageBoxResult.Yes)
            {
                Cargando.MostrarVentanaCargando("Recomenzado prediccioón de crecimiento...");
                VaciarTreatmentActual();
                InitCrecimiento(Treatment.Values);
                Cargando.OcultarVentanaCargando();
            }
        }

        private void VaciarTreatmentActual()
        {
            // Clears every treatment value, not just the growth amount.
            Treatment.Values.Clear();
        }

        private void InsertRemainingGrowth()
        {
            Diapocanvas = _growthDiapocanvas;
            _controlCrecimiento.TextoCrecimiento.Focus();
        }

        private void AplicarCrecimiento(VTOCrecimiento controlCrecimiento)
        {
            ResetToParentCephalometry();

            // A positive amount is stored and applied. For zero or a negative amount, the value is
            // only stored and the growth canvas keeps the plain, ungrown clone.
            if (controlCrecimiento.TextoCrecimiento.DoubleValue>0)
            {
                Treatment.Values[CrecimientoValueType.Crecimiento] = controlCrecimiento.TextoCrecimiento.DoubleValue;
                // Grows Treatment.Cephalometry from the base using the point groups inherited from
                // the base controller, then the dependent drawings and points are recalculated.
                VTOControlador.CalculateGrowthRickettsSimplified(Treatment.BaseCephalometry, Treatment.Cephalometry, NavigationControl, Treatment.Parent.MainImage, (double?)Treatment.Values[CrecimientoValueType.Crecimiento],
                    _puntosRigidos, _puntosMandibulares, _puntosSinfisales,
                    _puntosMaxilares, _puntosDentalesMolarInferior, _puntosDentalesMolarSuperior,
                    _puntosBlandosPerfilSuperior, _puntosBlandosPerfilInferior);
                Cephalometry.CalculateDrawDependants();
                Cephalometry.CalculatePointDependants();
            }
            else
            {
                Treatment.Values[CrecimientoValueType.Crecimiento] = controlCrecimiento.TextoCrecimiento.DoubleValue;
            }


           
            // The growth canvas was just rebuilt, so base visibility and the green colouring must
            // be reapplied.
            VisibleCephalometryBase(IsPressed(ButtonId.VerCefalometriaOriginal));

            SetColor(Colors.Green, Treatment.Cephalometry);
        }

        public override void Dispose()
        {
            // Saves the possibly customised buttons back to the preferences before tearing down
            // the canvases and restoring the parent canvas.
            EasyPreferences.Settings.BotoneraSettings.DefaultButtonsCrecimiento = CustomizeBotonera.LastInstance.BotonesIniciales;
            _navigationControl.RemoveInkCanvas(_growthDiapocanvas);
            _navigationControl.RemoveInkCanvas(_originalDiapocanvas);
            _navigationControl.InkCanvas.Visibility = Visibility.Visible;
            
            // Detaching both handlers keeps a pending tick or text edit from running against a
            // disposed stage.
            _controlCrecimiento.TextoCrecimiento.TextChanged -= TextoCrecimiento_TextChanged;
            _timer.Tick -= _timer_Tick;
            _timer.Stop();
            base.Dispose();
        }

        protected override Line GetReferenceLine(bool isHorizontal)
        {
            // Unit-length reference lines from the origin along the x axis or the y axis.
            return isHorizontal
                       ? new Line(new Point(0, 0), new Point(1, 0))
                       : new Line(new Point(0, 0), new Point(0, 1));
        }
        
    }
}

/*
 * Builds the property menu for one Measure by adding drop-down panels chosen by its
 * Calculus.Operation, and passes their events on to its own listeners. The visual and general
 * measure panels appear only for a drawn measure inside a sketch. The per-operation panel, the
 * element, norm and interpretation panels, and the final Initialize call all require a Calculus.
 * Swapping a distance's two elements and confirming deletion are handled here directly.
 */
using System.Windows;
using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus
{
    public class MeasureMenu : GenericMenu
    {
        #region Propiedades

        /// <summary>
        /// Forwarded from the statistical measure panel, with that panel as the sender.
        /// </summary>
        public event AddMeasureToComplexMeasureHandler AddMeasureToComplexMeasure;

        private readonly Measure _measure;
        private readonly MeasureDraw _measureDraw;

        private Sketch _containerSketch;
        private SketchData _containerSketchData;

        private void OnAddMeasureToComplexMeasureHanler(StadisticMeasurePropertieDropDownMenu sender)
        {
            var handler = AddMeasureToComplexMeasure;

            if (handler!=null) handler(sender);
        }

        #endregion

        #region Constructores

        /// <summary>
        /// Panels appear in the order AddDropDownMenu is called, and Initialize runs last with the
        /// title.
        /// </summary>
        public MeasureMenu(Sketch containerSketch, MeasureDraw posibleDraw, Measure measure, bool isNew, bool isInSketch,
                           SketchData containerSketchData)
        {
            _measure = measure;
            _containerSketch = containerSketch;
            _measureDraw = posibleDraw;
            _containerSketchData = containerSketchData;

            // Outside a sketch the HideButtonAnadir button is shown; without sketch data the
            // BotonesOcultar group is hidden.
            if (!isInSketch) HideButtonAnadir.Visibility = Visibility.Visible;

            if (containerSketchData == null)
            {
                BotonesOcultar.Visibility = Visibility.Hidden;
            }

            // The visual panel is skipped for operations built from other measures (sums, division
            // and proportions), while the general measure panel is added for every drawn measure
            // in a sketch and receives the cephalometry of ReportsMenu.ExampleCase's active study.
            if (_measureDraw != null && _measure.Calculus != null && isInSketch)
            {
                if (_measure.Calculus.Operation != Operation.SumaAngulos && _measure.Calculus.Operation != Operation.SumaDistancias && _measure.Calculus.Operation != Operation.DivisionMedidas && _measure.Calculus.Operation != Operation.ProporcionMedidas && _measure.Calculus.Operation != Operation.ProporcionAngulos)
                {
                        var visualMeasureProperties = new VisualMeasurePropertieDropDownMenu();
                        visualMeasureProperties.Initialize(_measureDraw);
                        AddDropDownMenu(visualMeasureProperties);
                }

                var measureProperties = new MeasurePropertieDropDownMenu();
                measureProperties.Initialize(_measureDraw, ReportsMenu.ExampleCase.ActiveStudy.Cephalometry);
                AddDropDownMenu(measureProperties);
            }

            // Without a Calculus no further panels are added and Initialize is never called.
            // Angle, distance, angle-sum, distance-sum and statistical operations each add their
            // own panel; any other operation adds none before the shared panels.
            if (_measure.Calculus != null)
            {
                if (_measure.Calculus.Operation == Operation.Angulo2R || _measure.Calculus.Operation == Operation.Angulo3P)
                {
                    var angleProperties = new AngleMeasurePropertieDropDownMenu();
                    angleProperties.Initialize(_measure,_measureDraw);
                    AddDropDownMenu(angleProperties);
                }

                if (_measure.Calculus.Operation == Operation.DistanciaPaPsR || _measure.Calculus.Operation == Operation.DistanciaPaR)
                {
                    var distanceProperties = new DistanceMeasurePropertieDropDownMenu();
                    distanceProperties.Initialize(_measure,_measureDraw);
                    distanceProperties.InvertirParameterMeasure += DistanceMeasureProperties_InvertirParameterMeasure;
                    AddDropDownMenu(distanceProperties);
                }

                if (_measure.Calculus.Operation == Operation.SumaAngulos)
                {
                    var sumAngleMeasureProperties = new SumAngleMeasurePropertieDropDownMenu();
                    sumAngleMeasureProperties.Initialize(_measure,_measureDraw);
                    AddDropDownMenu(sumAngleMeasureProperties);
                }

                if (_measure.Calculus.Operation == Operation.SumaDistancias)
                {
                    var sumDistanceMeasureProperties = new SumDistanceMeasurePropertieDropDownMenu();
                    sumDistanceMeasureProperties.Initialize(_measure,_measureDraw);
                    AddDropDownMenu(sumDistanceMeasureProperties);
                }

                if (_measure.Calculus.Operation == Operation.Estadistico)
                {
                    var stadisticMeasureProperties =
                        new StadisticMeasurePropertieDropDownMenu();
                    stadisticMeasureProperties.Initialize(_measure, _measureDraw);
                    stadisticMeasureProperties.AddMeasureToComplexMeasure += stadisticMeasurePropertieDropDownMenu_AddMeasureToComplexMeasure;
                    AddDropDownMenu(stadisticMeasureProperties);
                }

                // The element panel is kept in MenuElementosMedida so the inversion handler can
                // refresh it after a swap.
                var elementProperties = new ElementOfMeasurePropertieDropDownMenu();
                MenuElementosMedida = elementProperties;
                elementProperties.Initialize(_measure);
                elementProperties.SustituirParameter += elementProperties_SustituirParameter;
                AddDropDownMenu(elementProperties);

                var normProperties = new NormPropertiesDropDownMenu();
                MenuNormas = normProperties;
                normProperties.Initialize(_measure.Norms,_measure);
                AddDropDownMenu(normProperties);

                var measureInterpretationProperties = new InterpretacionPropertiesDropDownMenu();
                measureInterpretationProperties.Initialize(_measure);
                AddDropDownMenu(measureInterpretationProperties);

                // isNew is passed through unchanged, and the title embeds the operation's Name
                // inside "Medida (...)".
                Initialize(_measure, "Medida (" + _measure.Calculus.Operation.Name + ")", isNew);
            }
        }

        private void stadisticMeasurePropertieDropDownMenu_AddMeasureToComplexMeasure(StadisticMeasurePropertieDropDownMenu sender)
        {
            OnAddMeasureToComplexMeasureHanler(sender);
        }

        /// <summary>
        /// Swaps the GiocondaElement of the first two parameters; the list must hold at least two
        /// entries and both must be CalculatedParameter, or the index or the casts throw.
        /// </summary>
        private void DistanceMeasureProperties_InvertirParameterMeasure(Measure measure)
        {
            GiocondaElement aux = ((CalculatedParameter) (measure.Calculus.Parameters[0])).GiocondaElement;
            ((CalculatedParameter) (measure.Calculus.Parameters[0])).GiocondaElement =
                ((CalculatedParameter) (measure.Calculus.Parameters[1])).GiocondaElement;
            ((CalculatedParameter) (measure.Calculus.Parameters[1])).GiocondaElement = aux;

            if (_measureDraw != null)
            {
                // Flipping IsVisible twice ends at its starting value; only the two assignments
                // themselves have an effect.
                _measureDraw.IsVisible = !_measureDraw.IsVisible;
                _measureDraw.IsVisible = !_measureDraw.IsVisible;
            }
            // Re-initialising the element panel shows the swapped order. MenuElementosMedida is
            // always set when this handler runs, because both are set up in the same Calculus
            // branch.
            MenuElementosMedida.Initialize(measure);
        }

        #endregion

        #region Getter and Setters

        public Measure MeasureElement
        {
            get { return _measure; }
        }

        public ElementOfMeasurePropertieDropDownMenu MenuElementosMedida { get; set; }

        public NormPropertiesDropDownMenu MenuNormas { get; set; }

        #endregion

        #region Eventos

        /// <summary>
        /// Forwarded unchanged from the element panel's SustituirParameter.
        /// </summary>
        public event SustituirParameterHanler SustituirParameter;

        private void OnSustituirParameter(Measure measure, CalculatedParameter parameter)
        {
            var handler = SustituirParameter;

            if (handler != null) handler(measure, parameter);
        }

        private void elementProperties_SustituirParameter(Measure measure, CalculatedParameter parameter)
        {
            OnSustituirParameter(measure, parameter);
        }

        /// <summary>
        /// The confirmation text opens with a sentence chosen by SketchsData.SelectedCreation
        /// (table, sketch or both), and any other value adds no opening sentence. Only a Yes answer
        /// hides the menu with HideResult.Eliminar; No leaves everything as it was.
        /// </summary>
        protected override void HideButtonEliminar_Click(object sender, RoutedEventArgs e)
        {
            var remarquePoint = "";

            if (SketchsData.SelectedCreation == SketchData.SelectedCreationType.Table)
            {
                remarquePoint = "Va a eliminar la medida de la tabla. ";
            }
            else if (SketchsData.SelectedCreation == SketchData.SelectedCreationType.Sketch)
            {
                remarquePoint = "Va a eliminar la medida de el dibujo. ";
            }
            else if (SketchsData.SelectedCreation == SketchData.SelectedCreationType.Both)
            {
                remarquePoint = "Va a eliminar la medida de la tabla y del dibujo. " ;
            }
            
            if (MessageBoxResult.Yes ==
                CustomMessage.Show("Eliminar elemento", remarquePoint + "¿Está seguro que desea eliminar el elemento?", MessageBoxButton.YesNo, CustomMessageType.Question))
            {
                OnHide(HideResult.Eliminar);
            }
        }
        #endregion
    }
}

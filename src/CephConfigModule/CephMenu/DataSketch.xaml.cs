/*
 * Drives the left-hand creation menus of a cephalometric analysis editor and the freehand tracing
 * of structures on the navigation control's ink canvas. Hovering a menu item fills and shows a
 * help popup, and clicking one starts a measure, guide line, structure or import flow through
 * shared helpers of the class. Requests from other classes to replace an element block the menu
 * and record what is being replaced in fields such as _sustituyendoParametro,
 * _sustituyendoBasePoint, _addingMeasure and _associatingParentNewDistinctivePoint. Tracing runs
 * as mouse down, move, then up: ComienzaPerfil starts a path, DibujandoPerfil fits Bézier pieces
 * as the pointer moves, and TerminaPerfil turns the curve into a structure and restores the menu.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.ComponentModel;
using System.Xml.Serialization;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;

using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu.PropertiesMenus;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.ModulesCommons;


namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu
{
    /// <summary>
    /// Lógica de interacción para DataSketch.xaml
    /// </summary>
    /// <summary>
    /// Esta Clase implementa la lógica de los dos menus de la izquierda de la ventana del Estudio inicial
    /// Trata ambos menús de igual forma
    /// </summary>
    public sealed partial class SketchData : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Fills the upper help popup from the hovered item's Name, so each case label must match
        /// the Name of its menu item exactly. A name with no case leaves the text and image that
        /// the previous hover set.
        /// </summary>
        private void MenuItem_MouseEnter(object sender, MouseEventArgs e)
        {
            // The cast throws if this handler is attached to anything other than a MenuItem.
            MenuItem item = (MenuItem)sender;

            switch (item.Name)
            {
                case "DPaRecta":
                    this.DescriptionPopupSuperior.HeaderText = "Distancia de un punto a una recta";
                    this.DescriptionPopupSuperior.StepDescriptionText = "Calcula la distancia minima que existe entre un punto y una recta.";
                    // Pack URIs load the sample images from the taxonomy assembly's resources, so
                    // a wrong resource path fails while the BitmapImage is built, during the
                    // hover.
                    this.DescriptionPopupSuperior.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/distancia-p-a-recta.png", UriKind.RelativeOrAbsolute));
                    break;
                case "DPaP":
                    this.DescriptionPopupSuperior.HeaderText = "Distancia de punto a punto";
                    this.DescriptionPopupSuperior.StepDescriptionText = "Calcula la distancia minima que existe entre dos puntos.";
                    this.DescriptionPopupSuperior.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/distancia-p-a-p.png", UriKind.RelativeOrAbsolute));
                    break;
                case "DPaPsR":
                    this.DescriptionPopupSuperior.HeaderText = "Distancia de punto a punto sobre una recta";
                    this.DescriptionPopupSuperior.StepDescriptionText = "Calcula la distancia minima que existe entre dos puntos, los cuales han sido proyectados sobre una recta.";
                    this.DescriptionPopupSuperior.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/distancia-p-a-p-proyectados-sobre-recta.png", UriKind.RelativeOrAbsolute));
                    break;
                case "Ang2R":
                    this.DescriptionPopupSuperior.HeaderText = "Ángulo entre dos rectas";
                    this.DescriptionPopupSuperior.StepDescriptionText = "Calcula el ángulo formado por dos rectas. Se podrá calcular cualquiera de los ángulos que forman las rectas selecionadas";
                    this.DescriptionPopupSuperior.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/angulo-2-rectas.png", UriKind.RelativeOrAbsolute));
                    break;
                case "Ang3P":
                    this.DescriptionPopupSuperior.HeaderText = "Ángulo formado por tres puntos";
                    this.DescriptionPopupSuperior.StepDescriptionText = "Calcula el ángulo formado por tres puntos. Se podrá calcular cualquiera de los ángulos que se puedan formar con los tres puntos, tan solo modificando las opciones del ángulo.";
                    this.DescriptionPopupSuperior.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/angulo-3p.png", UriKind.RelativeOrAbsolute));
                    break;
                case "SumaM":
                    this.DescriptionPopupSuperior.HeaderText = "Suma de dos medidas";
                    this.DescriptionPopupSuperior.StepDescriptionText = "Calcula el total de la suma de dos medidas";
                    this.DescriptionPopupSuperior.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/suma_medidas.png", UriKind.RelativeOrAbsolute));
                    break;
                case "MasMedidas":
                    this.DescriptionPopupSuperior.HeaderText = "Otras medidas compuestas";
                    this.DescriptionPopupSuperior.StepDescriptionText = "Realiza la suma, media o moda de varias medidas.";
                    this.DescriptionPopupSuperior.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/medidas-complejas.png", UriKind.RelativeOrAbsolute));
                    break;
                case "SumaA":
                    this.DescriptionPopupSuperior.HeaderText = "Suma de dos ángulos";
                    this.DescriptionPopupSuperior.StepDescriptionText = "Calcula el total de la suma de los grados de dos ángulos.";
                    this.DescriptionPopupSuperior.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/suma-de-ángulos.png", UriKind.RelativeOrAbsolute));
                    break;
                case "SumaD":
                    this.DescriptionPopupSuperior.HeaderText = "Suma de dos distancias";
                    this.DescriptionPopupSuperior.StepDescriptionText = "Calcula el total de la suma de dos distancias.";
                    this.DescriptionPopupSuperior.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/suma-de-distancias.png", UriKind.RelativeOrAbsolute));
                    break;
                case "DivisionMedidas":
                    this.DescriptionPopupSuperior.HeaderText = "División de dos medidas";
                    this.DescriptionPopupSuperior.StepDescriptionText = "Calcula la división entre dos medidas.";
                    this.DescriptionPopupSuperior.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/division.png", UriKind.RelativeOrAbsolute));
                    break;
                case "ProporcionDistancias":
                    this.DescriptionPopupSuperior.HeaderText = "Calculo de una proporción";
                    this.DescriptionPopupSuperior.StepDescriptionText = "Calcula la relación o proporcion entre dos distancias.";
                    this.DescriptionPopupSuperior.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/proporción.png", UriKind.RelativeOrAbsolute));
                    break;
                // The three proportion entries share one header and sample image and differ only
                // in whether distances, angles or general measures are compared.
                case "ProporcionAngulos":
                    this.DescriptionPopupSuperior.HeaderText = "Calculo de una proporción";
                    this.DescriptionPopupSuperior.StepDescriptionText = "Calcula la relación o proporcion entre dos ángulos.";
                    this.DescriptionPopupSuperior.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/proporción.png", UriKind.RelativeOrAbsolute));
                    break;
                case "ProporcionMedidas":
                    this.DescriptionPopupSuperior.HeaderText = "Calculo de una proporción";
                    this.DescriptionPopupSuperior.StepDescriptionText = "Calcula la relación o proporcion entre dos medidas.";
                    this.DescriptionPopupSuperior.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/proporción.png", UriKind.RelativeOrAbsolute));
                    break;
                case "ImportacionEstructuras":
                    this.DescriptionPopupSuperior.HeaderText = "Importación de estructuras";
                    this.DescriptionPopupSuperior.StepDescriptionText = "Realiza la importación de estructuras de otras cefalometrias.";
                    this.DescriptionPopupSuperior.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/iconoBotonImportarPagina.png", UriKind.RelativeOrAbsolute));
                    break;
                case "ImportacionGuideLines":
                    this.DescriptionPopupSuperior.HeaderText = "Importación de planos o líneas guía";
                    this.DescriptionPopupSuperior.StepDescriptionText = "Realiza la importación de planos o íneas guía de otras cefalometrias.";
                    this.DescriptionPopupSuperior.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/iconoBotonImportarPagina.png", UriKind.RelativeOrAbsolute));
                    break;
                case "ImportacionMedidas":
                    this.DescriptionPopupSuperior.HeaderText = "Importación de medidas";
                    this.DescriptionPopupSuperior.StepDescriptionText = "Realiza la importación medidas de otras cefalométrias.";
                    this.DescriptionPopupSuperior.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/iconoBotonImportarPagina.png", UriKind.RelativeOrAbsolute));
                    break;
                case "Estructura":
                    this.DescriptionPopupSuperior.HeaderText = "Creación de estructuras";
                    this.DescriptionPopupSuperior.StepDescriptionText = "Permite la creaión de estructuras libres o perfiles ";
                    this.DescriptionPopupSuperior.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoEstructura.png", UriKind.RelativeOrAbsolute));
                    break;
                case "GL2P":
                    this.DescriptionPopupSuperior.HeaderText = "Creacion de plano o línea guía entre dos puntos";
                    this.DescriptionPopupSuperior.StepDescriptionText = "Permite la creación de un plano o línea guía entre dos puntos, los cuales pueden existir o crearse nuevos en el momento de creacioón del plano/línea guía.";
                    this.DescriptionPopupSuperior.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/linea-guia.png", UriKind.RelativeOrAbsolute));
                    break;
                case "GL1R1P":
                    this.DescriptionPopupSuperior.HeaderText = "Creacion de plano o línea guía paralela a una recta por un punto";
                    this.DescriptionPopupSuperior.StepDescriptionText = "Permite la creación de un plano o línea guía, la cual es paralela a una recta que se seleccione y un determinado punto.";
                    this.DescriptionPopupSuperior.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/Linea-guia-paralela-a-otra-por-un-punto.png", UriKind.RelativeOrAbsolute));
                    break;
                case "GL1R1PP":
                    this.DescriptionPopupSuperior.HeaderText = "Creacion de plano o línea guía perpendicular a una recta por un punto";
                    this.DescriptionPopupSuperior.StepDescriptionText = "Permite la creación de un plano o línea guía, la cual es perpendicular a una recta que se seleccione y un determinado punto.";
                    this.DescriptionPopupSuperior.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/perpendicular_a_guia.png", UriKind.RelativeOrAbsolute));
                    break;
                case "GL2RBISECT":
                    this.DescriptionPopupSuperior.HeaderText = "Creación de plano o línea guía bisectriz a partir de dos rectas";
                    this.DescriptionPopupSuperior.StepDescriptionText = "Permite la creación de un plano o línea guía, la cual es bisectriz a dos rectas que se seleccionan.";
                    this.DescriptionPopupSuperior.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/BisectrizR1-R2.png", UriKind.RelativeOrAbsolute));
                    break;         
            }

            // The popup is shown on every hover, even for an unmatched name, and is laid out as a
            // banner stretched across the top with fixed margins. Its cancel button is collapsed,
            // and MenuItem_MouseLeave hides the popup again.
            this.DescriptionPopupSuperior.Show();
            this.DescriptionPopupSuperior.CancelButton.Visibility = Visibility.Collapsed;
            this.DescriptionPopupSuperior.HorizontalAlignment = HorizontalAlignment.Stretch;
            this.DescriptionPopupSuperior.VerticalAlignment = VerticalAlignment.Top;
            this.DescriptionPopupSuperior.Margin = new Thickness(50,80,50,50);
   
            // Called with null on every hover, after the popup has been filled and placed.
            this.OnCancelProperties(null);
        }


        /// <summary>
        /// Pairs with MenuItem_MouseEnter: leaving any item hides the popup, so moving between
        /// items fills it and shows it again.
        /// </summary>
        private void MenuItem_MouseLeave(object sender, MouseEventArgs e)
        {
            this.DescriptionPopupSuperior.Hide();
        }

        #region Interrelaciones con otras clases
        /// <summary>
        /// Pide a la clase un Deseo de Parametro solo o el Current Point que se situa en el centro de la pantalla
        /// </summary>
        /// <param name="measure"></param>
        /// <param name="parameter"></param>
        internal void SustituirParameter(Measure measure, CalculatedParameter parameter)
        {
            // Turning off hit testing on the menu stops a new creation flow from starting while
            // the user picks the replacement. Among the methods here, only TerminaPerfil sets it
            // back to true.
            this.Menu.IsHitTestVisible = false;
            this.DescriptionPopup.HeaderText = "Sustitucion de :" + measure.Name;
            // The prompt names the expected parameter by its description and script name, then
            // adds a line with "Anterior: " and the name of the element currently bound to it.
            this.DescriptionPopup.StepDescriptionText = "Seleccione " + parameter.ParameterBase.Description + " (" + parameter.ParameterBase.NameForScript + ")\n" +
                                                        "Anterior: " + parameter.GiocondaElement.Name;
            this.DescriptionPopup.SampleImageSource = measure.Calculus.Operation.SampleImage;

            this.DescriptionPopup.Show();

            // _addingPoint is true only when the parameter being replaced is a point, so a point
            // selection is expected. Any other parameter type leaves it false.
            this._addingPoint = parameter.ParameterBase.ParameterType == ParameterType.Point;
            // The measure and its parameter are kept together as one pair, holding the pending
            // replacement until a selection is made.
            this._sustituyendoParametro = new KeyValuePair<Measure, CalculatedParameter>(measure, parameter);
        }

        /// <summary>
        /// Pide a la clase un nuevo punto o una nueva recta que sustituirá al punto base de la línea guía
        /// </summary>
        /// <param name="guideLine"></param>
        /// <param name="basePoint"></param>
        internal void SustituirPunto(NewGuideLine guideLine, BasePoint basePoint)
        {
            this.Menu.IsHitTestVisible = false;
            this.DescriptionPopup.HeaderText = "Sustitucion de :" + guideLine.Name;
            // Distinctive points and intersection points are replaced by choosing a point. Any
            // other base point is derived from a line, so a line is requested instead and
            // _addingPoint is cleared.
            if (basePoint is NewDistinctivePoint || basePoint.Calculus.Operation == Operation.Interseccion)
            {
                this.DescriptionPopup.StepDescriptionText = "Seleccione el nuevo punto.\nAnterior :" + basePoint.Name;
                this.DescriptionPopup.SampleImageSource = basePoint.Icon;
                this._addingPoint = true;
            }
            else
            {
                // Assumes the base point's calculus holds a CalculatedParameter at index 1. A
                // shorter parameter collection or another type at that index makes this line
                // throw.
                this.DescriptionPopup.StepDescriptionText = "Seleccione la nueva recta.\nAnterior :" + ((CalculatedParameter)basePoint.Calculus.Parameters[1]).GiocondaElement.Name;
                this.DescriptionPopup.SampleImageSource = basePoint.Calculus.Operation.SampleImage;
                this._addingPoint = false;
            }

            this.DescriptionPopup.Show();

            // Recorded after the popup is shown; the pair names the guide line and the base point
            // of it that the next selection replaces.
            this._sustituyendoBasePoint = new KeyValuePair<NewGuideLine, BasePoint>(guideLine, basePoint);
        }

        /// <summary>
        /// Pide a la clase la siguiente medida que se añadirá a la medida compuesta
        /// </summary>
        /// <param name="sender"></param>
        internal void AddMeasureToComplexMeasure(StadisticMeasurePropertieDropDownMenu sender)
        {
            // Follows the same blocking pattern as the replacement requests: the menu is disabled
            // and the popup asks for the next measure of the composed measure.
            this.Menu.IsHitTestVisible = false;
            this.DescriptionPopup.HeaderText = "Añadiendo medida a :" + sender.Measure.Name;
            this.DescriptionPopup.SampleImageSource = sender.Measure.Calculus.Operation.SampleImage;
            this.DescriptionPopup.StepDescriptionText = "Seleccione la siguiente medida";

            this.DescriptionPopup.Show();
            // Collapsed after Show, so the popup offers no NoMoreRepeatersButton while measures
            // are added one at a time.
            this.DescriptionPopup.NoMoreRepeatersButton.Visibility = Visibility.Collapsed;

            // Keeps the requesting drop-down menu, not only its measure, as the pending target.
            this._addingMeasure = sender;
        }

        /// <summary>
        ///  Se llama desde la clase Script que hazo de intermediaria entre la estructura el menu. Asocia la estructura con el punto.
        ///  Se usa para añadir un punto a una estructura ya mostrda en pantalla. Hace una petición de medio del método SustituirEstructura()
        /// </summary>
        /// <param name="sender"></param>
        internal void OnPuntoASobreEstructuraMenuClick(NewDistinctivePoint sender)
        {
            // Must be set before SustituirEstructura runs, because that method reads the point's
            // name for the popup header. A null sender would throw there.
            this._associatingParentNewDistinctivePoint = sender;
            this.SustituirEstructura();
        }

        /// <summary>
        /// Deseo de un nueva estructura que sustituirá a la actual
        /// </summary>
        private void SustituirEstructura()
        {
            this.Menu.IsHitTestVisible = false;
            this.DescriptionPopup.HeaderText = "Punto sobre estructura :" + _associatingParentNewDistinctivePoint.Name;
            this.DescriptionPopup.StepDescriptionText = "Seleccione la estructura a la que pertenece el punto";
            // A throwaway NewStructure is built only to borrow its icon for the prompt.
            this.DescriptionPopup.SampleImageSource = new NewStructure().Icon;
            this.DescriptionPopup.Show();
        }

        #endregion

        internal void CambiarAmbitoCreacion(string ambito)
        {
        }

        #region Trazado de Estructuras

        /// <summary>
        /// Runs the tracing step only while the left button pressed during structure creation is
        /// still down, so ordinary moves over the canvas do nothing here.
        /// </summary>
        private void InkCanvas_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (this._isCreatingStrucurePressedButton)
                DibujandoPerfil();
        }

        /// <summary>
        /// Starts a trace only when a structure is being created. Marking the event handled keeps
        /// the InkCanvas from processing the press itself, and the flag set afterwards gates the
        /// move and release handlers.
        /// </summary>
        private void InkCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsCreatingStructure)
            {
                ComienzaPerfil();
                e.Handled = true;
                this._isCreatingStrucurePressedButton = true;
            }
        }

        /// <summary>
        /// Ends the trace only if this handler set started it, so a release whose press began
        /// elsewhere is left to the canvas.
        /// </summary>
        private void InkCanvas_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this._isCreatingStrucurePressedButton)
            {
                TerminaPerfil();
                e.Handled = true;
                this._isCreatingStrucurePressedButton = false;
            }
        }

        /// <summary>
        /// Each raw sample gets a small black marker on the canvas and an entry in
        /// _contourTempPoints. The two lists grow together, and ClearEllipses empties the markers.
        /// </summary>
        private void AddEllipse(Point point)
        {
            this._tempEllipses.Add(DibujaInkCanvas.InsertaPunto(SizeTempContourMarks, Brushes.Black, this.controlNavigation.InkCanvas,  point));
            this._contourTempPoints.Add(point);
        }

        private void DibujandoPerfil()
        {
            // The curve tolerance scales with the zoom. With PrecisionDibujo = 2 and
            // CurrentScaleValue = 1.5, a fitted piece is committed only when BestBezier returns
            // more than 3.
            double distanciaMinimaDelPerfil = PrecisionDibujo * this.controlNavigation.CurrentScaleValue;
            Point coordenadasRaton = Mouse.GetPosition(this.controlNavigation.InkCanvas);

            // This is the straight-line distance from the last kept sample. _contourTempPoints is
            // not empty here, because ComienzaPerfil adds the start point and ClearEllipses keeps
            // one point whenever it had two or more. For example, last (10,10) and mouse (13,14)
            // give 5, and the sample is taken only if 5 exceeds DistanciaMinimaEntrePuntos.
            double distaciaRespectoAlAnterior = Math.Sqrt(Math.Pow(coordenadasRaton.X - this._contourTempPoints[this._contourTempPoints.Count - 1].X, 2) + Math.Pow(coordenadasRaton.Y - this._contourTempPoints[this._contourTempPoints.Count - 1].Y, 2));
            if (distaciaRespectoAlAnterior > DistanciaMinimaEntrePuntos)
            {
                AddEllipse(coordenadasRaton);
                Point cp1 = new Point(), cp2 = new Point(), cp3 = new Point(), cp4 = new Point();

                // The variable is reused for the value BestBezier returns after fitting a cubic to
                // all pending samples; cp1 to cp4 receive the fitted control points.
                distaciaRespectoAlAnterior = StaticBezier.BestBezier(this._contourTempPoints, out cp1, out cp2, out cp3, out cp4);
                if (distaciaRespectoAlAnterior > distanciaMinimaDelPerfil)
                {
                    // Only cp2, cp3 and cp4 are appended. A PolyBezierSegment takes points in
                    // triples (two controls and an end point), and each piece starts where the
                    // previous one, or the figure's StartPoint, ended.
                    _bezOri.Points.Add(cp2);
                    _bezOri.Points.Add(cp3);
                    _bezOri.Points.Add(cp4);

                    // The segment is re-added and a fresh PathGeometry is assigned to
                    // _patOri.Data, so the white preview path shows the new points.
                    this._pathFigurePerfil.Segments.Clear();
                    this._pathFigurePerfil.Segments.Add(this._bezOri);

                    PathGeometry pathGeometry = new PathGeometry();
                    pathGeometry.Figures.Add(this._pathFigurePerfil);
                    _patOri.Data = pathGeometry;
                    _patOri.Stroke = System.Windows.Media.Brushes.White;
                    _patOri.StrokeThickness = Models.OrthodonticModel.StructureEntity.GetDefaultContourThickness / 2;

                    // After a commit the markers are removed and the pending samples shrink to the
                    // previous sample plus the mouse position. For example, [A,B,C,M] becomes [C]
                    // here and then [C,M], so the next fit starts near the end of the committed
                    // piece.
                    ClearEllipses();
                    this._contourTempPoints.Add(coordenadasRaton);
                    // Marks that at least one piece exists, which TerminaPerfil needs before it
                    // creates a structure.
                    this._perfilDibujado = true;
                }
            }
        }

        /// <summary>
        /// A new PolyBezierSegment is made for each trace, so pieces from an earlier structure are
        /// not carried over. The mouse position becomes both the figure's StartPoint and the first
        /// sample.
        /// </summary>
        private void ComienzaPerfil()
        {
            this._bezOri = new PolyBezierSegment();
            this._pathFigurePerfil.StartPoint = Mouse.GetPosition(this.controlNavigation.InkCanvas);
            // Samples are cleared before ClearEllipses runs, so its keep-one rule finds nothing to
            // keep and the list is empty until the start point is added.
            this._contourTempPoints.Clear();
            this.ClearEllipses();
            this.AddEllipse(this._pathFigurePerfil.StartPoint);
            this._pathFigurePerfil.Segments.Clear();
            this._perfilDibujado = false;
            // The image is frozen while tracing and unfrozen in TerminaPerfil. _patOri is added
            // here and removed there; adding it again without removing it would throw, since a WPF
            // element can have only one parent panel.
            this.controlNavigation.FreezeImage();
            this.controlNavigation.InkCanvas.Children.Add(this._patOri);
            // Capturing the mouse keeps move and release events coming to the canvas even when the
            // pointer leaves it, so the release still reaches TerminaPerfil.
            Mouse.Capture(this.controlNavigation.InkCanvas);
        }

        private void TerminaPerfil()
        {
            // Capture is released first, so the rest of the UI gets the mouse again whatever the
            // outcome.
            Mouse.Capture(null);
            Point cp1 = new Point(), cp2 = new Point(), cp3 = new Point(), cp4 = new Point();

            // With more than four leftover samples, the tail of the stroke is fitted once more and
            // appended if BestBezier returns more than -1. This alone can make a short stroke
            // count as drawn.
            if (this._contourTempPoints.Count > 4)
            {
                if (StaticBezier.BestBezier(this._contourTempPoints, out cp1, out cp2, out cp3, out cp4) > -1)
                {
                    _bezOri.Points.Add(cp2);
                    _bezOri.Points.Add(cp3);
                    _bezOri.Points.Add(cp4);

                    this._perfilDibujado = true;
                }
            }

            // Without any committed piece nothing is created, but the cleanup below still runs.
            if (this._perfilDibujado)
            {
                StructureDraw miShape = new StructureDraw(this._newStructure);

                List<Point> points = new List<Point>();
                // The start point and every control point are divided by CurrentScaleValue so they
                // are stored at zoom 1: at scale 2, (300,120) becomes (150,60). The stored list is
                // the start point followed by triples of control, control and end points.
                points.Add(new Point(this._pathFigurePerfil.StartPoint.X / this.controlNavigation.CurrentScaleValue, this._pathFigurePerfil.StartPoint.Y / controlNavigation.CurrentScaleValue));

                foreach (Point point in _bezOri.Points)
                {
                    points.Add(new Point(point.X / this.controlNavigation.CurrentScaleValue, point.Y / controlNavigation.CurrentScaleValue));
                }
                this._newStructure.SamplePointCollection = new Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.PointCollection(points);

                // The draw is added to _sketch and handed to the properties menu. Then both
                // _lastDraw and _newStructure are cleared, so another structure needs
                // Estructura_Click again.
                this._lastDraw = miShape;
                this._sketch.Children.Add(_lastDraw);
                this.OnShowPropiertiesMenu(_lastDraw, true);
                this._lastDraw = null;
                this._newStructure = null;
                this.CreateSampleStructure(miShape, true);
            }

            // Cleanup runs on both outcomes: the preview path and markers are removed, the image
            // is unfrozen, the prompt is hidden, and the menu, including
            // MenuItemLineaGuiaANDEstrucuture, is enabled again.
            this.controlNavigation.InkCanvas.Children.Remove(this._patOri);
            this.ClearEllipses();

            this.controlNavigation.UnFreezeImage();

            this.DescriptionPopup.Hide();
            this.Menu.IsHitTestVisible = true;
            this.MenuItemLineaGuiaANDEstrucuture.IsEnabled = true;
        }

        /// <summary>
        /// Removes every marker, then keeps only the second-to-last sample as the seed for the next
        /// fit. For example, [A,B,C] becomes [B], while a list of zero or one sample is left as it
        /// is.
        /// </summary>
        private void ClearEllipses()
        {
            foreach (Ellipse gr in this._tempEllipses)
            {
                this.controlNavigation.InkCanvas.Children.Remove(gr);
            }

            this._tempEllipses.Clear();


            if (this._contourTempPoints.Count > 1)
            {
                Point penultimo = this._contourTempPoints[this._contourTempPoints.Count - 2];
                this._contourTempPoints.Clear();
                this._contourTempPoints.Add(penultimo);
            }
        }

        #endregion



        #region MenuItems Click

        /// <summary>
        /// Each measure item maps to one Operation and leaves the rest of the flow to
        /// CreateMeasure.
        /// </summary>
        private void DPaP_Click(object sender, RoutedEventArgs e)
        {
            this.CreateMeasure(Operation.DistanciaPuntoAPunto);
        }

        private void DPaR_Click(object sender, RoutedEventArgs e)
        {
            this.CreateMeasure(Operation.DistanciaPaR);
        }

        private void DPaPsR_Click(object sender, RoutedEventArgs e)
        {
            this.CreateMeasure(Operation.DistanciaPaPsR);
        }

        private void Ang2R_Click(object sender, RoutedEventArgs e)
        {
            this.CreateMeasure(Operation.Angulo2R);
        }

        private void Ang3P_Click(object sender, RoutedEventArgs e)
        {
            this.CreateMeasure(Operation.Angulo3P);
        }

        private void DivisionMedida_Click(object sender, RoutedEventArgs e)
        {
            this.CreateMeasure(Operation.DivisionMedidas);
        }

        private void ProporcionMedida_Click(object sender, RoutedEventArgs e)
        {
            this.CreateMeasure(Operation.ProporcionMedidas);
        }

        private void ProporcionDistancia_Click(object sender, RoutedEventArgs e)
        {
            this.CreateMeasure(Operation.ProporcionDistancias);
        }

        private void ProporcionAngulo_Click(object sender, RoutedEventArgs e)
        {
            this.CreateMeasure(Operation.ProporcionAngulos);
        }

        private void SumaM_Click(object sender, RoutedEventArgs e)
        {
            this.CreateMeasure(Operation.SumaMedidas);
        }

        private void SumaA_Click(object sender, RoutedEventArgs e)
        {
            this.CreateMeasure(Operation.SumaAngulos);
        }

        private void SumaD_Click(object sender, RoutedEventArgs e)
        {
            this.CreateMeasure(Operation.SumaDistancias);
        }


        /// <summary>
        /// The composed-measures item (sum, mean or mode of several measures) uses
        /// Operation.Estadistico.
        /// </summary>
        private void OtrasMedidas_Click(object sender, RoutedEventArgs e)
        {
            this.CreateMeasure(Operation.Estadistico);
        }

        /// <summary>
        /// The guide line items differ only in the first GuideLineStep passed to
        /// GuideLineNextPoint. The two-point line starts at FirstPoint, the parallel and
        /// perpendicular lines at their line step, and the bisector at its first line.
        /// </summary>
        private void GL2P_Click(object sender, RoutedEventArgs e)
        {
            this.GuideLineNextPoint(GuideLineStep.FirstPoint);
        }

        /// <summary>
        /// Prepares a fresh NewStructure tied to the sketch's GuidProjection before tracing. The
        /// ink-canvas handlers then draw it while IsCreatingStructure holds, and TerminaPerfil
        /// re-enables the menu disabled below.
        /// </summary>
        private void Estructura_Click(object sender, RoutedEventArgs e)
        {
            this._lastDraw = null;
            this._newStructure = new NewStructure(this._sketch.GuidProjection);
            this.DescriptionPopup.HeaderText = "Creación de estructura";
            this.DescriptionPopup.StepDescriptionText = "Dibuje la estructura de un sólo trazo pulsando el botón izquierdo\ndesplaze el ratón para dibujar manteniendo pulsado el botón.\nSuelte el botón izquierdo cuand haya terminado";
            this.DescriptionPopup.SampleImageSource = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/Measures/estructura.png", UriKind.RelativeOrAbsolute));


            this.DescriptionPopup.Show();

            this.Menu.IsHitTestVisible = false;
        }

        #region Click ReferenceLines

        private void GL1R1P_Click(object sender, RoutedEventArgs e)
        {
            this.GuideLineNextPoint(GuideLineStep.ParalelLine);
        }

        private void GL1R1PP_Click(object sender, RoutedEventArgs e)
        {
            this.GuideLineNextPoint(GuideLineStep.PerpendicularLine);
        }

        private void GL2RBISECT_Click(object sender, RoutedEventArgs e)
        {
            this.GuideLineNextPoint(GuideLineStep.BisectrizLine1);
        }

        #endregion

        // AQUI EMPIEZA LA FUNCION IMPORTAR

        private void ImportacionEstructuras_Click(object sender, RoutedEventArgs e)
        {
            // Each import item passes the draw type to import to OnImportar: structures, reference
            // lines or measures.
            this.OnImportar(typeof(Models.NewTaxonomy.StructureDraw));
        }

        private void ImportacionGuideLines_Click(object sender, RoutedEventArgs e)
        {
            this.OnImportar(typeof(Models.NewTaxonomy.ReferenceLineDraw));
        }

        private void ImportacionMedidas_Click(object sender, RoutedEventArgs e)
        {
            this.OnImportar(typeof(Models.NewTaxonomy.MeasureDraw));
        }
        #endregion
    }
}

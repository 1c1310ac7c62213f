/*
 * Sets the true vertical (VV) of a cephalometric study and rotates the images to match it. The two
 * entry buttons open a shared popup that holds one action control. The VV can come from the
 * study's default X-ray points, from the photo's matrix, from two Frankfurt points, or from two
 * markers placed on a temporary navigation control that covers the main one. Each route writes the
 * VV keys into cleaned copies of the image settings, passes them to the controller, and then
 * rotates by the signed angle between the VV line and the vector (0, 1). Manual rotation applies
 * slider changes about the canvas centre to the images, the VV, the marked points and the
 * structures, and multiplies them into a matrix so Cancel or accept can recover the total. Every
 * route ends in Finish, which disposes the temporary markers and overlay, detaches the Cancel
 * handler and hides the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.Editing
{ public partial class _3EstablecerVV : UserControl, IDisposable
{
 

    /// <summary>
    /// One action control instance is created with this object and reused as the popup body for
    /// every route; its panels and buttons are shown or collapsed per route rather than rebuilt.
    /// </summary>
    private _3ActionControlNew _3ActionControlNew=new _3ActionControlNew();


    #region Constructores

    /// <summary>
    /// Constructor por defecto
    /// </summary>
    public _3EstablecerVV()
    {
      // With this constructor the menu and controller stay null and no button is wired, so none of
      // the handlers below can run from an instance built this way.
      InitializeComponent();   
    }

    /// <summary>
    /// Constructor con parámetros
    /// </summary>
    /// <param name="menuEdEstudio">El menú principal al que asoción el user control</param>
    /// <param name="controlador">Controlador al que pertenece el user control</param>
    public _3EstablecerVV(EdEstudio menuEdEstudio, CephalometryControlador controlador)
    {
      InitializeComponent();
      _menuEdEstudio = menuEdEstudio;
      _controlador = controlador;

      // Conectamos eventos      
      EstabelecerButton.Click += new RoutedEventHandler(EstablecerVV);
      RotarButton.Click += new RoutedEventHandler(Rotar_Click);
      // Every route button lives on the shared action control, and each handler is attached once
      // here for the lifetime of the control.
      _3ActionControlNew.Frankfurt.Click += new RoutedEventHandler(frankfurt_Click);
      _3ActionControlNew.Rx.Click += new RoutedEventHandler(rx_Click);
      _3ActionControlNew.Foto.Click += new RoutedEventHandler(foto_Click);
      _3ActionControlNew.ManualVV.Click += new RoutedEventHandler(manualVV_Click);
      _3ActionControlNew.Auto_Rotar.Click += new RoutedEventHandler(autoRotar_Click);
      _3ActionControlNew.botonAceptarRotar.Click += new RoutedEventHandler(aceptarRotar_Click);
      _3ActionControlNew.botonAceptarVV.Click += new RoutedEventHandler(aceptarVV_Click);


      // Both accept buttons start collapsed; Rotar_Click and manualVV_Click reveal the one that
      // fits their route.
      _3ActionControlNew.botonAceptarVV.Visibility = Visibility.Collapsed;
      _3ActionControlNew.botonAceptarRotar.Visibility = Visibility.Collapsed;

    }

    #endregion Constructores

    #region Funciones Para Estabelcer la Vertical Verdadera ( VV )

    /// <summary>
    /// Turns everything back by the angle held in _combinedRotation, about the pivot recovered from
    /// that matrix. It repeats the steps rotationChanged performs on the images, the VV, the points
    /// and the structures, and then closes the step through Finish.
    /// </summary>
    private void CancelRotarOrVVButton_Click(object sender, RoutedEventArgs e)
    {
      // M11 and M12 are the cosine and sine of the accumulated rotation, so Atan2 gives its
      // signed size in degrees, in the range -180 to 180.
      double angle = Math.Atan2(_combinedRotation.M12, _combinedRotation.M11) * 180 / Math.PI;

      // The pivot is the fixed point of the matrix, found by solving x(1-c)+y·s=OffsetX and
      // -x·s+y(1-c)=OffsetY with c=M11 and s=M12. Example: a 90° turn about (10,0) has OffsetX 10
      // and OffsetY -10, so x=(10·1-1·(-10))/(1+1)=10.
      double x = ((_combinedRotation.OffsetX * (1 - _combinedRotation.M11) - _combinedRotation.M12 * _combinedRotation.OffsetY) / (Math.Pow(1 - _combinedRotation.M11, 2) + Math.Pow(_combinedRotation.M12, 2)));
      // Continuing the example, y=(-10+10·1)/(1-0)=0, which recovers the pivot (10,0).
      double y = (_combinedRotation.OffsetY + (x * _combinedRotation.M12)) / (1 - _combinedRotation.M11);
      // With no rotation, 1-M11 is zero and both divisions above give no usable value, so the
      // pivot is set to the origin; a zero-degree turn does not depend on it anyway.
      if (angle == 0)
      {
        x = 0;
        y = 0;
      }

      // Negating the angle turns the images back about the recovered pivot.
      RotateTransform rotation = new RotateTransform(-angle, x, y);
      _controlador.Study.GetMainImage().PushRotation(rotation);
      if (_controlador.Study.GetSecondaryImage() != null)
        _controlador.Study.GetSecondaryImage().PushRotation(rotation);

      // The VV points get the same transform, so they stay on the same spot of the rotated image.
      Point vv1 = rotation.Transform(_controlador.Study.GetVV1());
      Point vv2 = rotation.Transform(_controlador.Study.GetVV2());
      _controlador.Study.SetVV1(vv1);
      _controlador.Study.SetVV2(vv2);

      if (_controlador.Study.GetSecondaryImage() == null)
        _menuEdEstudio.controlNavigation.InicializarImagenes(_controlador.Study.GetMainImage().GetOriginalBitmap(), null, _controlador.Study.GetMainImage().ImageSettings, null);
      else
        _menuEdEstudio.controlNavigation.InicializarImagenes(_controlador.Study.GetMainImage().GetOriginalBitmap(), _controlador.Study.GetSecondaryImage().GetOriginalBitmap(), _controlador.Study.GetMainImage().ImageSettings, _controlador.Study.GetSecondaryImage().ImageSettings);

      // Dependant calculation is switched off for the whole batch of point and structure moves and
      // switched back on before the sketch is reset.
      Entity.CalculateDependants = false;
      foreach (DistinctivePointEntity point in _controlador.Study.Cephalometry.AddedDistinctivePoints)
      {
        point.Position = rotation.Transform(point.Position);
      }
      foreach (StructureEntity structureEntity in _controlador.Study.Cephalometry.GetStructureEntities())
      {
        structureEntity.Transform(rotation);
      }
     
      Entity.CalculateDependants = true;

      _controlador.Study.Cephalometry.ReSetSketch();

      // Finish disposes the rotation centre marker and detaches this handler from the Cancel
      // button.
      Finish();
    }

    private void aceptarVV_Click(object sender, RoutedEventArgs e)
    {
      AcceptEstablecerVV();
    }

    private void aceptarRotar_Click(object sender, RoutedEventArgs e)
    {
      AcceptRotarManual();
    }

    /// <summary>
    /// Comando para iniciar la rotación asistida de la imagen principal.
    /// </summary>
    public void Rotar_Click(object sender, RoutedEventArgs e)
    {
      // Shows the slider panel and its accept button and hides the VV route panel, since both
      // routes share one action control.
      _3ActionControlNew.PanelRotar.Visibility = Visibility.Visible;
      _3ActionControlNew.Panel_VV.Visibility = Visibility.Collapsed;
      _3ActionControlNew.botonAceptarRotar.Visibility = Visibility.Visible;
      _3ActionControlNew.botonAceptarVV.Visibility = Visibility.Collapsed;

      _menuEdEstudio.CurrentActionPopup.BorderCustomControl.Child = _3ActionControlNew;
      _menuEdEstudio.CurrentActionPopup.Header.Text = "Rotar para alinear con la vertical verdadera";
      _menuEdEstudio.CurrentActionPopup.StepDescription.Text = "Utilice el deslizador o pulse auto";
      // Each route that opens the popup adds this handler on entry, and Finish removes it again.
      _menuEdEstudio.CurrentActionPopup.CancelButton.Click += new RoutedEventHandler(CancelRotarOrVVButton_Click);

      _menuEdEstudio.CurrentActionPopup.ShowIn(_menuEdEstudio);

      // Inicialización de las variables a usar
      Point imageSize = _menuEdEstudio.ActualStudy.GetMainImage().InkCanvasSize;
      // The pivot for every slider step is the centre of the ink canvas. It is held in a marker
      // entity so rotationChanged can read its position, and Finish disposes it.
      _centroRotacion = new ControlPointEntity(_menuEdEstudio.controlNavigation.InkCanvas, (new Point(imageSize.X / 2, imageSize.Y / 2)));


      // The rotation is applied only when a drag of the thumb ends, not on every change of the
      // slider value.
      Thumb Thu = GetThumb(_3ActionControlNew.SliderRotacion);
      // Removing the handler before adding it keeps a single subscription when this command runs
      // repeatedly, because removing an absent handler does nothing. Resetting Value in between is
      // a change made in code and raises no DragCompleted.
      Thu.DragCompleted -= rotationChanged;
      _3ActionControlNew.SliderRotacion.Value = 0;
      _lastValue = 0;
      Thu.DragCompleted += rotationChanged;


      // Each rotation session starts from identity, so Cancel and accept act only on the rotations
      // made since this popup opened.
      _combinedRotation = Matrix.Identity;
    }

    private void autoRotar_Click(object sender, RoutedEventArgs e)
    {
      AutorRotar();
    }

    /// <summary>
    /// Rotates so that the current VV line points along (0, 1). Example: a VV from (0,0) to (10,10)
    /// gives an angle of 45°; a VV from (10,10) to (0,0) is first negated into the same vector.
    /// </summary>
    private void AutorRotar()
    {

      // Rotación automática
      Vector ideal = new Vector(0, 1);
      Point vv1 = _controlador.Study.GetVV1();
      Point vv2 = _controlador.Study.GetVV2();
      Vector actual = vv2 - vv1;
      // Flipping an upward vector keeps the angle to (0, 1) within -90 to 90 degrees, so the image
      // is never turned upside down.
      if (actual.Y < 0)
        actual.Negate();
      // AngleBetween returns the signed angle in degrees from actual to ideal.
      double anguloRotacion = Vector.AngleBetween(actual, ideal);
      // A null centre leaves the choice of pivot to the controller.
      Rotar(anguloRotacion, null);
      Finish();
    }

    /// <summary>
    /// All automatic and accepted rotations go through the controller; only the slider and Cancel
    /// push rotations onto the images directly, and Accept registers the slider's as done.
    /// </summary>
    private void Rotar(double angle, Point? center)
    {
      _controlador.RotateImage(angle, center);
    }

    /// <summary>
    /// Actualizador de la imagen, cada vez que se termina de arrastrar el deslizador que permite la
    /// rotación de la imagen interactivamente.
    /// </summary>
    private void rotationChanged(object sender, DragCompletedEventArgs e)
    {
      // The slider holds an absolute angle, while each drag applies only the change since the
      // previous drag. Example: a last value of 10 and a new value of 25 rotate by 15 degrees.
      double realValue = _3ActionControlNew.SliderRotacion.Value - _lastValue;
      _lastValue = _3ActionControlNew.SliderRotacion.Value;

      Point centro = _centroRotacion.Position;
      var rotation = new RotateTransform(realValue, centro.X, centro.Y);

      // Rotamos la imagen
      _controlador.Study.GetMainImage().PushRotation(rotation);

      // Actualizamos los puntos de la vertical verdadera
      Point vv1 = rotation.Transform(_controlador.Study.GetVV1());
      Point vv2 = rotation.Transform(_controlador.Study.GetVV2());
      _controlador.Study.SetVV1(vv1);
      _controlador.Study.SetVV2(vv2);

      // The secondary image, when present, is rotated by the same transform so both images stay
      // aligned.
      if (_controlador.Study.GetSecondaryImage() != null)
        _controlador.Study.GetSecondaryImage().PushRotation(rotation);

      // Se muestra la nueva imagen rote.
      if (_controlador.Study.GetSecondaryImage() == null)
        _menuEdEstudio.controlNavigation.InicializarImagenes(_controlador.Study.GetMainImage().GetOriginalBitmap(), null, _controlador.Study.GetMainImage().ImageSettings, null);
      else
        _menuEdEstudio.controlNavigation.InicializarImagenes(_controlador.Study.GetMainImage().GetOriginalBitmap(), _controlador.Study.GetSecondaryImage().GetOriginalBitmap(), _controlador.Study.GetMainImage().ImageSettings, _controlador.Study.GetSecondaryImage().ImageSettings);

      // Deshabilitado de los elementos del stage actual, no permitiendo mover nada aunque se haya
      // dibujado previamente. Con esto, por ejemplo no se podrán mover maxilares si nos vamos
      // hasta contorno y volvemos.

      _menuEdEstudio.controlNavigation.IsHitTestVisible = false;
      
      // Every child of every canvas in the navigation grid is made non-interactive while the
      // entities are moved, and it is enabled again afterwards.
      foreach (var canvas in _menuEdEstudio.controlNavigation.GridNavigation.Children.OfType<Canvas>())
        foreach (var child in canvas.Children.OfType<UIElement>())
          child.IsHitTestVisible = false;

      // Rotación de los puntos que se han marcado hasta el momento.
      IEnumerable<DistinctivePointEntity> distinctivePointEntities = DistinctivePointEntitiesToRotate();
      // Points are moved in taxonomy order; see DistinctivePointEntitiesToRotate.
      foreach (DistinctivePointEntity point in distinctivePointEntities)
      {
        point.Position = rotation.Transform(point.Position);
      }
      foreach (StructureEntity structureEntity in _controlador.Study.Cephalometry.GetStructureEntities())
      {
        structureEntity.Transform(rotation);
      }

      Entity.CalculateDependants = true;

      foreach (var canvas in _menuEdEstudio.controlNavigation.GridNavigation.Children.OfType<Canvas>())
        foreach (var child in canvas.Children.OfType<UIElement>())
          child.IsHitTestVisible = true;

      // Hit testing on the navigation control is restored only after all points and structures
      // have been moved.
      _menuEdEstudio.controlNavigation.IsHitTestVisible = true;


      // Finalmente caculamos la matriz de rotación para que pueda ser
      // deshecha con cancelar.
      _combinedRotation *= rotation.Value;

      // Se actualiza la vertical Verdadera.
      _controlador.ShowVV();
    }

    /// <summary>
    /// Returns the added points sorted by the Order of their taxonomy element. The sort is deferred
    /// and runs when the caller enumerates; a point whose bound element is not a
    /// NewDistinctivePoint makes the cast throw at that moment.
    /// </summary>
    private IEnumerable<DistinctivePointEntity> DistinctivePointEntitiesToRotate()
    {
      // Obtenemos una enumeración con los objetos de la imagen ordenados por el campo Order
      // de su entidad en la Taxonomía. Esto es necesario al dibujar las estructuras
      // (Maxilares, Mandibulas y Contorno) ya que estas se hacen con una serie de puntos y estos
      // puntos se marcan en un orden específico.

      IEnumerable<DistinctivePointEntity> distinctivePointEntities = _controlador.Study.Cephalometry.AddedDistinctivePoints
        .OrderBy(point => ((NewDistinctivePoint)(point.BoundTaxonomyElement)).Order);

      return distinctivePointEntities;
    }

    /// <summary>
    /// Registers the accumulated slider rotation, already applied by rotationChanged, with the
    /// controller's undo, using the same angle and fixed-point pivot recovery as
    /// CancelRotarOrVVButton_Click, and then closes the step.
    /// </summary>
    private void AcceptRotarManual()
    {
      double angle = Math.Atan2(_combinedRotation.M12, _combinedRotation.M11) * 180 / Math.PI;

      double x = ((_combinedRotation.OffsetX * (1 - _combinedRotation.M11) - _combinedRotation.M12 * _combinedRotation.OffsetY) / (Math.Pow(1 - _combinedRotation.M11, 2) + Math.Pow(_combinedRotation.M12, 2)));
      double y = (_combinedRotation.OffsetY + (x * _combinedRotation.M12)) / (1 - _combinedRotation.M11);
      if (angle == 0)
      {
        x = 0;
        y = 0;
      }

      _controlador.RotateImage(angle, new Point(x, y), true);
      Finish();
    }
   
    /// <summary>
    /// Comando para iniciar la inserción de la vertical verdadera. Aquí se configuran los
    /// diferentes controles y botones del paso completo, dependiendo de qué modos de
    /// introducción de los puntos se pueden mostrar. (Rx, Foto, Frankfurt, Manual) Si no hay
    /// ninguno mostramos estas opciones no se muestran.
    /// </summary>
    public void EstablecerVV(object sender, RoutedEventArgs e)
    {
      // Shows the route chooser. The VV accept button is Hidden rather than Collapsed, so it keeps
      // its layout space until the manual route shows it.
      _3ActionControlNew.Panel_VV.Visibility = Visibility.Visible;
      _3ActionControlNew.PanelRotar.Visibility = Visibility.Collapsed;
      _3ActionControlNew.botonAceptarVV.Visibility = Visibility.Hidden;
      _menuEdEstudio.CurrentActionPopup.BorderCustomControl.Child = _3ActionControlNew;
      _menuEdEstudio.CurrentActionPopup.Header.Text = "Establecer Vertical Verdadera";
      _menuEdEstudio.CurrentActionPopup.StepDescription.Text = "Seleccione el modo de introducción";
      _menuEdEstudio.CurrentActionPopup.CancelButton.Click += new RoutedEventHandler(CancelRotarOrVVButton_Click);

      _menuEdEstudio.CurrentActionPopup.ShowIn(_menuEdEstudio);

      // The photo route needs a secondary image, so it is hidden when there is none.
      if (_controlador.Study.GetSecondaryImage() == null)
        _3ActionControlNew.Foto.Visibility = Visibility.Collapsed; // Foto
      else
        _3ActionControlNew.Foto.Visibility = Visibility.Visible; // Foto


      // The Frankfurt route is offered only when StudyState casts to 4 or more.
      if ((int)_controlador.Study.StudyState < 4)
        _3ActionControlNew.Frankfurt.Visibility = Visibility.Collapsed; // Frankfut
      else
        _3ActionControlNew.Frankfurt.Visibility = Visibility.Visible; // Frankfurt

      // No slider rotation belongs to this route, so Cancel must find identity here, not the
      // total left by an earlier rotation session.
      _combinedRotation = Matrix.Identity;
    }

    /// <summary>
    /// Crea un <see cref="NavigationControl"/> para que el usuario marque el nuevo VV.
    /// </summary>
    private void CreateAndConfigureNewNavigationControl()
    {
      // Deleting first always leaves _navigationControlForVV null, so the block below runs on
      // every call and starts from fresh markers.
      DeleteNewNavigatoinControlIfNeeded();

      if (_navigationControlForVV == null)
      {
        _navigationControlForVV = new NavigationControl();
        IDictionary<string, double> imageSetting_2 = null;
        BitmapSource bitmap_2 = null;

        if (_controlador.Study.GetSecondaryImage() != null)
        {
          imageSetting_2 = _controlador.Study.GetSecondaryImage().ImageSettings;
          bitmap_2 = _controlador.Study.GetSecondaryImage().GetOriginalBitmap();
        }

        // The temporary control shows the original bitmaps with the current settings of both
        // images; without a secondary image its bitmap and settings stay null.
        _navigationControlForVV.InicializarImagenes(
          _controlador.Study.GetMainImage().GetOriginalBitmap(), 
          bitmap_2, 
          _controlador.Study.GetMainImage().ImageSettings, 
          imageSetting_2);

        // The main navigation control is hidden, and the temporary one is inserted at its index in
        // the same parent panel so it takes its place in the layout.
        // DeleteNewNavigatoinControlIfNeeded reverses both steps.
        _menuEdEstudio.controlNavigation.Visibility = Visibility.Collapsed;
        int cookedIndex = (_menuEdEstudio.controlNavigation.Parent as Panel).Children.IndexOf(_menuEdEstudio.controlNavigation);

        (_menuEdEstudio.controlNavigation.Parent as Panel).Children.Insert(cookedIndex, _navigationControlForVV);
        // A span of 99 columns makes the overlay cover every column of the parent grid.
        Grid.SetColumnSpan(_navigationControlForVV, 99);
        _navigationControlForVV.ClickOnImagen += _navigationControl_ClickOnImagen;
        _menuEdEstudio.CurrentActionPopup.StepDescription.Text = "Introduzca el primer punto";
        // Accept stays disabled until the second point is placed.
        _3ActionControlNew.botonAceptarVV.IsEnabled = false;
      }
    }

    /// <summary>
    /// Tears down everything the manual and slider routes create: the overlay control, both VV
    /// markers with their Moving handlers, the line and the rotation centre. Each one is set to
    /// null, so the method can run any number of times.
    /// </summary>
    private void DeleteNewNavigatoinControlIfNeeded()
    {
      if (_navigationControlForVV != null)
      {
        // The main control is made visible again before the overlay is removed.
        _menuEdEstudio.controlNavigation.Visibility = Visibility.Visible;
        (_menuEdEstudio.controlNavigation.Parent as Panel).Children.Remove(_navigationControlForVV);
        _navigationControlForVV.InkCanvas.Children.Clear();
        _navigationControlForVV.ClickOnImagen -= _navigationControl_ClickOnImagen;

        _navigationControlForVV.Dispose();
        _navigationControlForVV = null;
      }

      if (_vv1 != null)
      {
        _vv1.Moving -= _vv_Moving;
        _vv1.Dispose();
        _vv1 = null;
      }

      if (_vv2 != null)
      {
        _vv2.Moving -= _vv_Moving;
        _vv2.Dispose();
        _vv2 = null;
      }

      if (_lineVV != null)
      {
        _lineVV.Dispose();
        _lineVV = null;
      }

      if (_centroRotacion != null)
      {
        _centroRotacion.Dispose();
        _centroRotacion = null;
      }
    }

    /// <summary>
    /// Manejador del evento de hacer click sobre el <see cref="NavigationControl"/>.
    /// </summary>
    /// <param name="sender">Objeto que ha sido pulsado.</param>
    /// <param name="PuntoImagen">Punto de la imagen en el que se ha producido el click.</param>
    private void _navigationControl_ClickOnImagen(object sender, Point PuntoImagen)
    {
      // Clicks fill _vv1 first and then _vv2. Once both exist, later clicks change nothing, and
      // the markers are adjusted by dragging instead.
      if (_vv1 == null)
      {
        _vv1 = new ControlPointEntity(_navigationControlForVV.InkCanvas, PuntoImagen);
        _vv1.Moving += _vv_Moving;
        // One-way bindings to the overlay's zoom make the markers and the line follow its zoom
        // level.
        Binding vv1ZoomBinding = new Binding
        {
          Path = new PropertyPath(NavigationControl.ZoomProperty),
          Source = _navigationControlForVV,
          Mode = BindingMode.OneWay
        };
        BindingOperations.SetBinding(_vv1, Entity.ZoomProperty, vv1ZoomBinding);
        _menuEdEstudio.CurrentActionPopup.StepDescription.Text = "Introduzca el segundo punto";
      }
      else if (_vv2 == null)
      {
        
        _vv2 = new ControlPointEntity(_navigationControlForVV.InkCanvas, PuntoImagen);
        _vv2.Moving += _vv_Moving;
        Binding vv2ZoomBinding = new Binding
        {
          Path = new PropertyPath(NavigationControl.ZoomProperty),
          Source = _navigationControlForVV,
          Mode = BindingMode.OneWay
        };
        BindingOperations.SetBinding(_vv2, Entity.ZoomProperty, vv2ZoomBinding);
        _menuEdEstudio.CurrentActionPopup.StepDescription.Text = "Corrija los puntos si es necesario y pulse Aceptar cuando haya terminado";
        _3ActionControlNew.botonAceptarVV.IsEnabled = true;

        // The line is drawn only once both ends exist; after that, _vv_Moving keeps its ends on
        // the markers.
        _lineVV = new LineEntity(_navigationControlForVV.InkCanvas, new Line(_vv1.Position, _vv2.Position));
        // The guideline Grosor setting is divided by 10, so a setting of 20 gives a thickness of
        // 2.
        _lineVV.Thickness = EasyPreferences.Settings.GuidelinesSettings.Grosor / 10.0;
        Binding lineZoomBinding = new Binding
        {
          Path = new PropertyPath(NavigationControl.ZoomProperty),
          Source = _navigationControlForVV,
          Mode = BindingMode.OneWay
        };
        BindingOperations.SetBinding(_lineVV, Entity.ZoomProperty, lineZoomBinding);

        // The title is read from the first AssemblyTitleAttribute of the resource assembly, which
        // must carry one or the index below throws.
        object[] assemblyName = Application.ResourceAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
        string Nombre = ((AssemblyTitleAttribute)assemblyName[0]).Title;
        // When the title contains DBO, the VV is accepted as soon as the second point lands, and
        // the editor moves on to contours.
        if (Nombre.Contains("DBO"))
        {
          // Aceptamos la Vertical Verdadera
          aceptarVV_Click(null, null);
          _controlador.GotoContours();
        }
      }

    }

    /// <summary>
    /// Se hace responsable de reajustar el inicio y el final de la línea según se ha movido el vv.
    /// </summary>
    private void _vv_Moving(Entity sender, Point distance)
    {
      // Fires for either marker; before the second click _lineVV is null and there is nothing to
      // update.
      if (_lineVV != null)
      {
        _lineVV.PointA = _vv1.Position;
        _lineVV.PointB = _vv2.Position;
      }
    }

    /// <summary>
    /// Aceptar la Vertical Verdadera estableciéndole manualmente.
    /// </summary>
    private void AcceptEstablecerVV()
    {
      // The dictionaries must be built before Finish, because Finish disposes the markers whose
      // positions they read. Without a secondary image the second dictionary is empty.
      Dictionary<string, double> imageSettings_1 = SetVVInCalibratedImage(_controlador.Study.GetMainImage());
      Dictionary<string, double> imageSettings_2 = SetVVInCalibratedImage(_controlador.Study.GetSecondaryImage());

      _controlador.ChangeImageDictionaries(imageSettings_1, imageSettings_2, false);

      // Rotación automática para que se establezca la rotación en vertical verdadera.
      Vector ideal = new Vector(0, 1);
      // The VV is read back from the study after the new dictionaries are applied, then turned to
      // (0, 1) in the same way as AutorRotar.
      Point vv1 = _controlador.Study.GetVV1();
      Point vv2 = _controlador.Study.GetVV2();

      Vector actual = vv2 - vv1;
      if (actual.Y < 0)
        actual.Negate();

      double anguloRotacion = Vector.AngleBetween(actual, ideal);
      Rotar(anguloRotacion, null);

      Finish();
    }

    /// <summary>
    /// Creamos un diccionario con los parámetros de calibración dependeinto de como se haya
    /// establecido la Vertical Verdadera.
    /// </summary>
    /// <param name="calibratedImage">La imagen a calibrar.</param>
    private Dictionary<string, double> SetVVInCalibratedImage(CalibratedImage calibratedImage)
    {
      // A null image yields an empty dictionary.
      Dictionary<string, double> imageDictionary = new Dictionary<string, double>();

      if (calibratedImage != null)
      {
        // The cleaned copy has no VV keys, so the Add calls below cannot hit a duplicate key.
        imageDictionary = GetCleanVVDictionary(calibratedImage);

        // Añadimos los nuevos valores de la Vertical Verdadera.
        Point point1 = _vv1.Position;
        Point point2 = _vv2.Position;

        // On the manual route, each image gets IsReferenceImageForVV set to 0 and the positions of
        // both markers stored in its settings.
        imageDictionary.Add("IsReferenceImageForVV", 0.0);

        imageDictionary.Add("VV1X", point1.X);
        imageDictionary.Add("VV1Y", point1.Y);
        imageDictionary.Add("VV2X", point2.X);
        imageDictionary.Add("VV2Y", point2.Y);
      }

      return imageDictionary;
    }

    /// <summary>
    /// Finaliza el proceso de calibración.
    /// </summary>
    private void Finish()
    {
      // Clears the overlay, the markers and the rotation centre, removes one Cancel subscription
      // and hides the popup.
      DeleteNewNavigatoinControlIfNeeded();

      _menuEdEstudio.CurrentActionPopup.CancelButton.Click -= CancelRotarOrVVButton_Click;
      _menuEdEstudio.CurrentActionPopup.Hide();
    }

    /// <summary>
    /// Comando que inicia la inserción manual de la Vertical Verdadera.
    /// </summary>         
    public void manualVV_Click(object sender, RoutedEventArgs e)
    {
      // Both route panels are collapsed and only the VV accept button shows;
      // CreateAndConfigureNewNavigationControl disables it until two points exist.
      _3ActionControlNew.Panel_VV.Visibility = Visibility.Collapsed;
      _3ActionControlNew.PanelRotar.Visibility = Visibility.Collapsed;
      _3ActionControlNew.botonAceptarVV.Visibility = Visibility.Visible;
      _menuEdEstudio.CurrentActionPopup.BorderCustomControl.Child = _3ActionControlNew;
      _menuEdEstudio.CurrentActionPopup.Header.Text = "Establecer Vertical Verdadera";
      _menuEdEstudio.CurrentActionPopup.StepDescription.Text = "Seleccione el modo de introducción";
      // EstablecerVV already added this handler when it opened the popup; removing it first keeps
      // one subscription, which Finish removes.
      _menuEdEstudio.CurrentActionPopup.CancelButton.Click -= CancelRotarOrVVButton_Click;
      _menuEdEstudio.CurrentActionPopup.CancelButton.Click += new RoutedEventHandler(CancelRotarOrVVButton_Click);

      _menuEdEstudio.CurrentActionPopup.ShowIn(_menuEdEstudio);

      CreateAndConfigureNewNavigationControl();
    }

    /// <summary>
    /// Takes the VV from the photo: the secondary image's final matrix maps the vertical from (0,0)
    /// to (0,100) into main canvas units, and both images get the same VV. A secondary image must
    /// exist; EstablecerVV hides this route when there is none.
    /// </summary>
    private void foto_Click(object sender, RoutedEventArgs e)
    {
      // VV a partir de las imágnes ya introducidas
      Dictionary<string, double> tempDictionary1 = GetCleanVVDictionary(_controlador.Study.GetMainImage());
      Dictionary<string, double> tempDictionary2 = GetCleanVVDictionary(_controlador.Study.GetSecondaryImage());
      // On this route only the secondary dictionary gets the IsReferenceImageForVV key.
      tempDictionary2.Add("IsReferenceImageForVV", 0);

      Matrix matrix = _controlador.Study.GetSecondaryImage().FinalMatrix;
      // Offsets are divided by the main image's ratio of pixels to canvas units. Example: an
      // ImageSize width of 2000 and an InkCanvasSize.X of 1000 give a ratio of 2, so an OffsetX of
      // 300 becomes 150.
      matrix.OffsetX = matrix.OffsetX / (_controlador.Study.GetMainImage().ImageSize.Width / _controlador.Study.GetMainImage().InkCanvasSize.X);
      matrix.OffsetY = matrix.OffsetY / (_controlador.Study.GetMainImage().ImageSize.Height / _controlador.Study.GetMainImage().InkCanvasSize.Y);

      // Mapping two points 100 units apart on the y axis gives the photo's vertical direction
      // after its matrix.
      Point vv1 = matrix.Transform(new Point(0,0));
      Point vv2 = matrix.Transform(new Point(0, 100));

      tempDictionary1.Add("VV1X", vv1.X);
      tempDictionary1.Add("VV1Y", vv1.Y);
      tempDictionary1.Add("VV2X", vv2.X);
      tempDictionary1.Add("VV2Y", vv2.Y);
      tempDictionary2.Add("VV1X", vv1.X);
      tempDictionary2.Add("VV1Y", vv1.Y);
      tempDictionary2.Add("VV2X", vv2.X);
      tempDictionary2.Add("VV2Y", vv2.Y);

      _controlador.ChangeImageDictionaries(tempDictionary1, tempDictionary2, false);

      Vector ideal = new Vector(0, 1);
      Vector actual = vv2 - vv1;
      if (actual.Y < 0)
        actual.Negate();
      double anguloRotacion = Vector.AngleBetween(actual, ideal);
      Rotar(anguloRotacion, null);

      Finish();
    }


    public void rx_Click(object sender, RoutedEventArgs e)
    {
      // Establecemos los valores para la rotación
      SetRxRotation();

      Finish();
    }

    /// <summary>
    /// Maps the study's default VV points through the main image's final matrix, scaled to canvas
    /// units as in foto_Click. It writes them to the settings of both images and rotates so the VV
    /// lies along (0, 1).
    /// </summary>
    private void SetRxRotation()
    {
      Dictionary<string, double> tempDictionary1 =  GetCleanVVDictionary(_controlador.Study.GetMainImage());
      tempDictionary1.Add("IsReferenceImageForVV", 0);

      Matrix matrix = _controlador.Study.GetMainImage().FinalMatrix;
      matrix.OffsetX = matrix.OffsetX / (_controlador.Study.GetMainImage().ImageSize.Width / _controlador.Study.GetMainImage().InkCanvasSize.X);
      matrix.OffsetY = matrix.OffsetY / (_controlador.Study.GetMainImage().ImageSize.Height / _controlador.Study.GetMainImage().InkCanvasSize.Y);

      Point vv1 = matrix.Transform(_controlador.Study.DefaultPointVV1());
      Point vv2 = matrix.Transform(_controlador.Study.DefaultPointVV2());

      tempDictionary1.Add("VV1X", vv1.X);
      tempDictionary1.Add("VV1Y", vv1.Y);
      tempDictionary1.Add("VV2X", vv2.X);
      tempDictionary1.Add("VV2Y", vv2.Y);

      // Without a secondary image, the second dictionary stays empty.
      Dictionary<string, double> tempDictionary2 = new Dictionary<string, double>();

      if (_controlador.Study.GetSecondaryImage() != null)
      {
        tempDictionary2 = GetCleanVVDictionary(_controlador.Study.GetSecondaryImage());
        tempDictionary2.Add("VV1X", vv1.X);
        tempDictionary2.Add("VV1Y", vv1.Y);
        tempDictionary2.Add("VV2X", vv2.X);
        tempDictionary2.Add("VV2Y", vv2.Y);
      }

      _controlador.ChangeImageDictionaries(tempDictionary1, tempDictionary2, false);

      Vector ideal = new Vector(0, 1);
      Vector actual = vv2 - vv1;
      if (actual.Y < 0)
        actual.Negate();
      double anguloRotacion = Vector.AngleBetween(actual, ideal);
      Rotar(anguloRotacion, null);
    }

    /// <summary>
    /// Runs the X-ray route first. It then recomputes the VV from the main image matrix, tilted by
    /// the angle of the line between two points found by fixed GUIDs, and rotates once more.
    /// </summary>
    public void frankfurt_Click(object sender, RoutedEventArgs e)
    {
      // Aplicamos la rotación a los valores de VV
      SetRxRotation();

      Dictionary<string, double> tempDictionary1 = GetCleanVVDictionary(_controlador.Study.GetMainImage());
      tempDictionary1.Add("IsReferenceImageForVV", 0);

      Matrix matrix = _controlador.Study.GetMainImage().FinalMatrix;
      matrix.OffsetX = matrix.OffsetX / (_controlador.Study.GetMainImage().ImageSize.Width / _controlador.Study.GetMainImage().InkCanvasSize.X);
      matrix.OffsetY = matrix.OffsetY / (_controlador.Study.GetMainImage().ImageSize.Height / _controlador.Study.GetMainImage().InkCanvasSize.Y);

      // Recuperamos los puntos de orientación de Frankfurt
      // Está hardcodeado porque a) No podemos usar por defecto los métodos de la taxonomía como en otros casos.
      // y b) No van a cambiar más nunca.
      DistinctivePointEntity PoDer = _controlador.Study.Cephalometry.FindPointEntityFromGuid("93747395-e842-45ed-a2d8-d540c2db0ebc");
      // Both points must exist in the cephalometry, or reading Position below throws; this route
      // is offered only from StudyState 4 upward.
      DistinctivePointEntity PoIzq = _controlador.Study.Cephalometry.FindPointEntityFromGuid("1db33cfc-df8b-4760-ad68-6ea876c5dea2");

      // Calculamos los puntos VV
      Point vv1 = matrix.Transform(new Point(0, 0));      
      // Calculamos el ángulo de rotación y rotamos los puntos del traslado anterior.
      double alpha = -Vector.AngleBetween(PoDer.Position - PoIzq.Position, new Vector(1, 0));
      // alpha is the angle of PoDer-PoIzq measured from (1,0): for PoIzq at (0,0) and PoDer at
      // (10,10), AngleBetween gives -45, so alpha is 45. Matrix.Rotate appends a turn about the
      // origin, so vv1 above stays the untilted mapped origin, while vv2 is the mapped (0,100)
      // turned by alpha.
      matrix.Rotate(alpha); 

      Point vv2 = matrix.Transform(new Point(0, 100));

      tempDictionary1.Add("VV1X", vv1.X);
      tempDictionary1.Add("VV1Y", vv1.Y);
      tempDictionary1.Add("VV2X", vv2.X);
      tempDictionary1.Add("VV2Y", vv2.Y);

      Dictionary<string, double> tempDictionary2 = new Dictionary<string, double>();

      if (_controlador.Study.GetSecondaryImage() != null)
      {
        tempDictionary2 = GetCleanVVDictionary(_controlador.Study.GetSecondaryImage());
        tempDictionary2.Add("VV1X", vv1.X);
        tempDictionary2.Add("VV1Y", vv1.Y);
        tempDictionary2.Add("VV2X", vv2.X);
        tempDictionary2.Add("VV2Y", vv2.Y);
      }

      _controlador.ChangeImageDictionaries(tempDictionary1, tempDictionary2, false);

      Vector ideal = new Vector(0, 1);
      Vector actual = vv2 - vv1;
      if (actual.Y < 0)
        actual.Negate();
      double anguloRotacion = Vector.AngleBetween(actual, ideal);
      Rotar(anguloRotacion, null);

      Finish();
    }

    /// <summary>
    /// Returns a new dictionary copied from the image settings, minus the four VV coordinates and
    /// IsReferenceImageForVV. Callers can then Add those keys back without duplicate-key errors,
    /// and the image's own settings stay unchanged until ChangeImageDictionaries.
    /// </summary>
    public static Dictionary<string, double> GetCleanVVDictionary(CalibratedImage calibratedImage)
    {
      Dictionary<string, double> tempDictionary =

        calibratedImage.ImageSettings.ToDictionary(e => e.Key, e => e.Value);

      RemoveKey(tempDictionary, "VV1X");
      RemoveKey(tempDictionary, "VV1Y");
      RemoveKey(tempDictionary, "VV2X");
      RemoveKey(tempDictionary, "VV2Y");
      RemoveKey(tempDictionary, "IsReferenceImageForVV");

      return tempDictionary;
    }

    /// <summary>
    /// Works the same whether or not the key is present.
    /// </summary>
    private static void RemoveKey(Dictionary<string, double> tempDictionary, string key)
    {
      if (tempDictionary.ContainsKey(key))
      {
        tempDictionary.Remove(key);
      }
    }

    private Thumb GetThumb(Slider slider)
    {
      // ApplyTemplate makes sure the template parts exist before PART_Track is looked up.
      slider.ApplyTemplate(); 
      Track track = slider.Template.FindName("PART_Track", slider) as Track; 
      Thumb thumb = track == null ? null : track.Thumb; 
      if (thumb == null) 
      { 
          // Falls back to a depth-first search of the slider's visual tree.
          thumb = GetThumbONo(slider) as Thumb; 
      } 
      if (thumb == null) 
      {
          // As a last resort, loads a fresh copy of the template and takes the Track at child
          // index 3 of its root Grid; this relies on that exact layout.
          thumb = ((((slider.Template.LoadContent() as Border).Child as Grid).Children[3] as Track).Thumb);
      } 
      return thumb; 
    }

    /// <summary>
    /// Searches depth-first and returns the first Thumb found, or null when the subtree holds none.
    /// </summary>
    private DependencyObject GetThumbONo(DependencyObject root) 
    { 
        if (root is Thumb) return root; 
        DependencyObject result = null; 
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++) 
        { 
            result = GetThumbONo(VisualTreeHelper.GetChild(root, i)); 
            if (result is Thumb) return result; 
        } 
        return result; 
    }

    #endregion Funciones Para Estabelcer la Vertical Verdadera ( VV )
      #region IDisposable Members

    /// <summary>
    /// The finalizer path only marks the object as disposed; handlers and WPF objects are touched
    /// only from Dispose.
    /// </summary>
    ~_3EstablecerVV()
    {
      DisposeObject(false);
    }

    public void Dispose()
    {
      DisposeObject(true);

      // This object will be cleaned up by the Dispose method.
      GC.SuppressFinalize(this);
    }

    private void DisposeObject(bool disposing)
    {
      // Repeated calls return at once.
      if (_disposed) return;

      if (disposing)
      {
        EstabelecerButton.Click-= EstablecerVV;
        RotarButton.Click-=  Rotar_Click;
        _3ActionControlNew.Rx.Click-= rx_Click;
        _3ActionControlNew.Foto.Click-= foto_Click;
        _3ActionControlNew.ManualVV.Click-= manualVV_Click;
        _3ActionControlNew.Auto_Rotar.Click-= autoRotar_Click;
        _3ActionControlNew.botonAceptarRotar.Click-= aceptarRotar_Click;
        _3ActionControlNew.botonAceptarVV.Click-= aceptarVV_Click;

        // The thumb is located the same way Rotar_Click found it, and then its drag handler is
        // removed.
        Thumb Thu = GetThumb(_3ActionControlNew.SliderRotacion);
        Thu.DragCompleted -= rotationChanged;

        _menuEdEstudio.CurrentActionPopup.CancelButton.Click-=CancelRotarOrVVButton_Click;
        EstabelecerButton.Click-=EstablecerVV;
        RotarButton.Click-= Rotar_Click;

        // Removes any overlay and markers still open, then drops the action control.
        DeleteNewNavigatoinControlIfNeeded();
        _3ActionControlNew = null;
      }
      _disposed = true;
    }

    #endregion

    private EdEstudio _menuEdEstudio;
    private CephalometryControlador _controlador;

    /// <summary>
    /// Slider value at the end of the previous drag, used to turn absolute slider values into
    /// per-drag changes.
    /// </summary>
    private double _lastValue = 0;
    private bool _disposed;
    /// <summary>
    /// Markers for the two manual VV points: _vv1 is set on the first click and _vv2 on the second.
    /// </summary>
    private ControlPointEntity _vv1;
    private ControlPointEntity _vv2;
    private LineEntity _lineVV;
    /// <summary>
    /// Product of all slider rotations since Rotar_Click, or identity once EstablecerVV opens;
    /// Cancel and accept recover an angle and a pivot from it.
    /// </summary>
    private Matrix _combinedRotation;
    private ControlPointEntity _centroRotacion;
    /// <summary>
    /// Temporary overlay for placing the manual VV points; it is non-null only while the manual
    /// route is open.
    /// </summary>
    private NavigationControl _navigationControlForVV;
}
}

/*
 * Runs the step that fits a facial photo over the radiograph. The Ajustar toggle opens a popup and
 * replaces the study's navigation area with two navigation controls, the radiograph on the left
 * and the photo on the right, both showing working clones of the study images. Clicks alternate
 * left, right, left, right and are counted in PuntosInsertados, each one creating a named control
 * point. After the fourth point, Ajuste computes a transform from the two point pairs, writes it
 * into the photo clone's settings and reloads the left view to preview the fit. Recomenzar clears
 * the points and the fit. Aceptar hands both settings dictionaries to the controller, while Cancel
 * closes the step through Exit3AjusteFoto without passing anything on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using System.Windows.Threading;
using System.Windows.Automation;
using Ink = System.Windows.Controls.InkCanvas;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    /// <summary>
    /// Interaction logic for _2AjusteFoto.xaml
    /// </summary>
    public partial class _2AjusteFoto : UserControl, IDisposable 
    {
        #region Constructor
        /// <summary>
        /// Only builds the XAML; with no menu or controller, no button handler is attached, so the
        /// buttons do nothing.
        /// </summary>
        public _2AjusteFoto()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the study menu and controller and attaches the four button handlers that
        /// DisposeObject later removes.
        /// </summary>
        public _2AjusteFoto(EdEstudio menuEdEstudio, CephalometryControlador controlador)
        {
            InitializeComponent();

            this._menuEdEstudio = menuEdEstudio;
            this._controlador = controlador;
            this._2ActionControlNew.botonAceptar.Click += new RoutedEventHandler(botonAceptar_Click);
            this._2ActionControlNew.botonAjuste.Click += new RoutedEventHandler(botonAjuste_Click);
            this._2ActionControlNew.botonRecomenzar.Click += new RoutedEventHandler(botonRecomenzar_Click);
            this.botonAjustar.Click += new RoutedEventHandler(botonAjustar_Click);
            // The Ajustar toggle is enabled only when the studiable item has a secondary image;
            // otherwise the step cannot be opened from it.
            if (_controlador.Studiable.SecondaryImage == null)
            {
                _menuEdEstudio.EnableButton(this.botonAjustar, false);
            }
            else
            {
                _menuEdEstudio.EnableButton(this.botonAjustar, true);
            }
        }
        #endregion //Constructor

        /// <summary>
        /// Holds the Aceptar, Ajuste and Recomenzar buttons. botonAjustar_Click places it in the
        /// action popup, and that same call creates the working images and controls its handlers
        /// use.
        /// </summary>
        private _2ActionControlNew _2ActionControlNew = new _2ActionControlNew();
        private EdEstudio _menuEdEstudio;
        private CephalometryControlador _controlador;
        private bool _disposed = false;

        ImageSettingsDictionary ImageSettings;
        NavigationControl _navigationControlLeftForCalibrate;
        NavigationControl _navigationControlRightForCalibrate;
        /// <summary>
        /// PuntoF1 and PuntoF2 are the photo points, PuntoR1 and PuntoR2 the radiograph points. The
        /// fit pairs R1 with F1 and R2 with F2, and DisposePoints releases all four.
        /// </summary>
        ControlPointEntity PuntoF1;
        ControlPointEntity PuntoF2;
        /// <summary>
        /// Counts the points placed, from 0 to 4: even values wait for a radiograph click, odd
        /// values for a photo click, and 4 lets Ajuste run.
        /// </summary>
        int PuntosInsertados;
        ControlPointEntity PuntoR1;
        ControlPointEntity PuntoR2;
        /// <summary>
        /// Working clones of the study's main and secondary images. The fit is written into these,
        /// and the controller only receives their settings in botonAceptar_Click.
        /// </summary>
        CalibratedImage _newMainImage;
        CalibratedImage _newSecondaryImage;
        bool ImagenAjustada;

        #region Botones codebehind
        /// <summary>
        /// After a Yes confirmation, returns to the state just after InsertNavigationsControl
        /// without recreating the controls. The points are gone and the counter is 0, the photo's
        /// fit is cleared, the left view shows only the radiograph with Difusor at 1, and both
        /// action buttons are disabled until four new points exist.
        /// </summary>
        private void botonRecomenzar_Click(object sender, RoutedEventArgs e)
        {
            switch (CustomMessage.Show("Se va a recomenzar el ajuste", "¿Desea continuar?", MessageBoxButton.YesNo, CustomMessageType.Warning))
            {
                case MessageBoxResult.Yes:
                    DisposePoints();
                    PuntosInsertados = 0;
                    _menuEdEstudio.CurrentActionPopup.StepDescription.Text = "Inserte el primer punto en la radiografía (izquierda) para comenzar el ajuste";
                    _newSecondaryImage.ClearAjuste();
                    // Passing null for the second bitmap and its settings reloads the left view
                    // without the photo that botonAjuste_Click had passed alongside the
                    // radiograph.
                    _navigationControlLeftForCalibrate.InicializarImagenes(_newMainImage.GetOriginalBitmap(),null, _newMainImage.ImageSettings, null);
                    _navigationControlLeftForCalibrate.AdjustNavigation(ImageSettings);
                    _navigationControlLeftForCalibrate.GetDifusor.Value = 1;
                    // Only the four size entries are copied, so the right view gets the photo's
                    // sizes but none of its fit or RM entries.
                    ImageSettingsDictionary temp = new ImageSettingsDictionary();
                    temp["ResizedPixelWidth"] = _newSecondaryImage.ImageSettings["ResizedPixelWidth"];
                    temp["ResizedPixelHeight"] = _newSecondaryImage.ImageSettings["ResizedPixelHeight"];
                    temp["PixelWidth"] = _newSecondaryImage.ImageSettings["PixelWidth"];
                    temp["PixelHeight"] = _newSecondaryImage.ImageSettings["PixelHeight"];
                    _navigationControlRightForCalibrate.InicializarImagenes(_newSecondaryImage.GetOriginalBitmap(), null, temp, null);
                    Ajustes.RecalculateMatrix(_newSecondaryImage);
                    this._2ActionControlNew.botonAceptar.IsEnabled = false;
                    this._2ActionControlNew.botonAjuste.IsEnabled = false;
                    break;
                case MessageBoxResult.No:
                    break;
            }
        }

        // 1ER PASO: Pulsar botón, liberar el menú de navegación y mostrar navigationControlLeft. Cambiar la cabecera de la ventanita
        public void botonAjustar_Click(object sender, RoutedEventArgs e)
        {
            _menuEdEstudio.CurrentActionPopup.BorderCustomControl.Child = this._2ActionControlNew;
            _menuEdEstudio.CurrentActionPopup.Header.Text = "Ajustar foto sobre rx";
            _menuEdEstudio.CurrentActionPopup.StepDescription.Text = "Inserte un nuevo punto de referencia en la radiografía (izquierda)";
            _menuEdEstudio.CurrentActionPopup.ShowIn(_menuEdEstudio);
            // Cancel is attached on every open and detached in Exit3AjusteFoto, so repeated
            // close-and-reopen cycles keep a single subscription.
            _menuEdEstudio.CurrentActionPopup.CancelButton.Click += new RoutedEventHandler(botonCancelar_Click);
            _menuEdEstudio.controlNavigation.Visibility = System.Windows.Visibility.Collapsed;
            // Builds fresh clones and controls each time, so a reopened step starts from the
            // study's current images with the counter at 0.
            InsertNavigationsControl();
            // Both buttons wait for the points: the fourth click enables Ajuste, and only a
            // completed fit enables Aceptar.
            this._2ActionControlNew.botonAceptar.IsEnabled = false;
            this._2ActionControlNew.botonAjuste.IsEnabled = false;
        }

        /// <summary>
        /// Leaves the step through the shared teardown; nothing is passed to the controller here.
        /// </summary>
        private void botonCancelar_Click(object sender, RoutedEventArgs e)
        {
            Exit3AjusteFoto();
            _menuEdEstudio.CurrentActionPopup.CancelButton.Click -= new RoutedEventHandler(botonCancelar_Click);
        }

        private void botonAjuste_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing until all four points exist. The fourth click, on the photo, is also
            // what enables this button.
            if (PuntosInsertados == 4)
            {
                _menuEdEstudio.CurrentActionPopup.StepDescription.Text = "Imagen ajustada";

                //CALCULO DE MATRICES DE TRANSFORMACIÓN PARA QUE AMBOS PUNTOS COINCIDAN Y AJUSTAN LA IMAGEN A LAS CRISTAS
               
                System.Windows.Point pointLabel = _navigationControlLeftForCalibrate.RealSizePoint(PuntoR1.Position);
                System.Windows.Point pointNavigation = _navigationControlLeftForCalibrate.RealSizePoint(PuntoR2.Position);

                System.Windows.Point pointLabel2 = _navigationControlRightForCalibrate.RealSizePoint(PuntoF1.Position);
                System.Windows.Point pointNavigation2 = _navigationControlRightForCalibrate.RealSizePoint(PuntoF2.Position);

                // Radiograph points are converted to real-size pixels and then mapped through the
                // main image's AdjustMatrix, while photo points are only converted to real size.
                // AdjustBitmaps then pairs R1 with F1 and R2 with F2 in those frames.
                pointLabel = _newMainImage.AdjustMatrix.Transform(pointLabel);
                pointNavigation = _newMainImage.AdjustMatrix.Transform(pointNavigation);

                // The result is read back through Ajustes.LastTransform in the lines below, so the
                // stored entries come from this call.
                Ajustes.AdjustBitmaps(pointLabel, pointNavigation, pointLabel2, pointNavigation2);

                // The Difusor value is captured before the left view is reloaded and written back
                // afterwards, keeping the user's setting across the reload.
                double difusor=_navigationControlLeftForCalibrate.GetDifusor.Value;

                // Add is used only when M11 is missing. When an earlier Ajuste press or the stored
                // study already wrote these keys, the indexer overwrites them, so pressing Ajuste
                // again recomputes the fit in place.
                if (_newSecondaryImage.ImageSettings.ContainsKey("M11"))
                {
                    _newSecondaryImage.ImageSettings["M11"] = Ajustes.LastTransform.M11;
                    _newSecondaryImage.ImageSettings["M12"] = Ajustes.LastTransform.M12;
                    _newSecondaryImage.ImageSettings["M21"] = Ajustes.LastTransform.M21;
                    _newSecondaryImage.ImageSettings["M22"] = Ajustes.LastTransform.M22;
                    _newSecondaryImage.ImageSettings["OffsetX"] = Ajustes.LastTransform.OffsetX;
                    _newSecondaryImage.ImageSettings["OffsetY"] = Ajustes.LastTransform.OffsetY;
                    // Width, height and DPI are taken from the main image's calibrated bitmap, not
                    // from the photo.
                    _newSecondaryImage.ImageSettings["Widht"] = _newMainImage.GetCalibrateBitmap().PixelWidth;
                    _newSecondaryImage.ImageSettings["Height"] = _newMainImage.GetCalibrateBitmap().PixelHeight;
                    _newSecondaryImage.ImageSettings["DpiX"] = _newMainImage.GetCalibrateBitmap().DpiX;
                    _newSecondaryImage.ImageSettings["DpiY"] = _newMainImage.GetCalibrateBitmap().DpiY;
                }
                else
                {
                    _newSecondaryImage.ImageSettings.Add("M11", Ajustes.LastTransform.M11);
                    _newSecondaryImage.ImageSettings.Add("M12", Ajustes.LastTransform.M12);
                    _newSecondaryImage.ImageSettings.Add("M21", Ajustes.LastTransform.M21);
                    _newSecondaryImage.ImageSettings.Add("M22", Ajustes.LastTransform.M22);
                    _newSecondaryImage.ImageSettings.Add("OffsetX", Ajustes.LastTransform.OffsetX);
                    _newSecondaryImage.ImageSettings.Add("OffsetY", Ajustes.LastTransform.OffsetY);
                    _newSecondaryImage.ImageSettings.Add("Widht", _newMainImage.GetCalibrateBitmap().PixelWidth);
                    _newSecondaryImage.ImageSettings.Add("Height", _newMainImage.GetCalibrateBitmap().PixelHeight);
                    _newSecondaryImage.ImageSettings.Add("DpiX", _newMainImage.GetCalibrateBitmap().DpiX );
                    _newSecondaryImage.ImageSettings.Add("DpiY", _newMainImage.GetCalibrateBitmap().DpiY);
                }

                // Reloads the left view with both the radiograph and the photo and their full
                // settings, now including the new fit entries, to preview the result. The right
                // view is reloaded with size entries only.
                _navigationControlLeftForCalibrate.InicializarImagenes(_newMainImage.GetOriginalBitmap(), _newSecondaryImage.GetOriginalBitmap(), _newMainImage.ImageSettings, _newSecondaryImage.ImageSettings);
                ImageSettingsDictionary temp = new ImageSettingsDictionary();
                temp["ResizedPixelWidth"] = _newSecondaryImage.ImageSettings["ResizedPixelWidth"];
                temp["ResizedPixelHeight"] = _newSecondaryImage.ImageSettings["ResizedPixelHeight"];
                temp["PixelWidth"] = _newSecondaryImage.ImageSettings["PixelWidth"];
                temp["PixelHeight"] = _newSecondaryImage.ImageSettings["PixelHeight"];
                _navigationControlRightForCalibrate.InicializarImagenes(_newSecondaryImage.GetOriginalBitmap(), null, temp, null);

                _navigationControlLeftForCalibrate.GetDifusor.Value=difusor; 

                ImagenAjustada = true;

                // Ajuste stays enabled and the counter stays at 4, so the same four points can be
                // fitted again.
                this._2ActionControlNew.botonAceptar.IsEnabled = true;
            }
        }


        /// <summary>
        /// Puts back the study's six RM entries that InsertNavigationsControl removed from both
        /// clones, hands both dictionaries to the controller and closes the step. Add is used
        /// unchecked because the clones lost these keys when the step opened. If the study's main
        /// image has no RM11, neither clone gets RM entries.
        /// </summary>
        private void botonAceptar_Click(object sender, RoutedEventArgs e)
        {
            ImageSettingsDictionary originalSettings = _controlador.Study.GetMainImage().ImageSettings;
            if (originalSettings.ContainsKey("RM11"))
            {
                _newMainImage.ImageSettings.Add("RM11", originalSettings["RM11"]);
                _newMainImage.ImageSettings.Add("RM12", originalSettings["RM12"]);
                _newMainImage.ImageSettings.Add("RM21", originalSettings["RM21"]);
                _newMainImage.ImageSettings.Add("RM22", originalSettings["RM22"]);
                _newMainImage.ImageSettings.Add("ROffsetX", originalSettings["ROffsetX"]);
                _newMainImage.ImageSettings.Add("ROffsetY", originalSettings["ROffsetY"]);
                _newSecondaryImage.ImageSettings.Add("RM11", originalSettings["RM11"]);
                _newSecondaryImage.ImageSettings.Add("RM12", originalSettings["RM12"]);
                _newSecondaryImage.ImageSettings.Add("RM21", originalSettings["RM21"]);
                _newSecondaryImage.ImageSettings.Add("RM22", originalSettings["RM22"]);
                _newSecondaryImage.ImageSettings.Add("ROffsetX", originalSettings["ROffsetX"]);
                _newSecondaryImage.ImageSettings.Add("ROffsetY", originalSettings["ROffsetY"]);
            }

            _controlador.ChangeImageDictionaries(_newMainImage.ImageSettings, _newSecondaryImage.ImageSettings, false);
            Exit3AjusteFoto();

            // The first AssemblyTitleAttribute of the application's resource assembly decides the
            // follow-up: when its title contains DBO, the controller goes on with GotoVV;
            // otherwise the step just closes.
            object[] titleAttributes = Application.ResourceAssembly.GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), false);
            string title = ((System.Reflection.AssemblyTitleAttribute)titleAttributes[0]).Title;
            if (title.Contains("DBO"))
            {
                _controlador.GotoVV();
            }
        }
        #endregion //Clicks

        #region NavigationEvent Handlers

        /// <summary>
        /// Accepts radiograph clicks only when the counter is 0 or 2, so a left click out of turn
        /// is ignored. For example, at count 0 it creates R1 and the counter becomes 1, after which
        /// only a photo click is accepted. The prompt then asks for the matching photo point.
        /// </summary>
        private void ClickNavigationLeft(object sender, Point PuntoImagen)
        {
            if (PuntosInsertados == 0 || PuntosInsertados == 2)
            {
                _menuEdEstudio.CurrentActionPopup.StepDescription.Text = "Inserte un punto en la fotografía (derecha) que esté referenciado con el anterior";

                if (PuntosInsertados == 0)
                {
                    PuntoR1 = new ControlPointEntity(_navigationControlLeftForCalibrate.InkCanvas, PuntoImagen);
                    PuntoR1.Name = "R1";
                    // The marker's Zoom follows the left control's Zoom one way, so the point
                    // tracks the control as the user zooms.
                    Binding bindingR1 = new Binding()
                    {
                        Path = new PropertyPath(NavigationControl.ZoomProperty),
                        Source = _navigationControlLeftForCalibrate,
                        Mode = BindingMode.OneWay
                    };
                    BindingOperations.SetBinding(PuntoR1, ControlPointEntity.ZoomProperty, bindingR1);
                }
                
                if (PuntosInsertados == 2)
                {
                    PuntoR2 = new ControlPointEntity(_navigationControlLeftForCalibrate.InkCanvas, PuntoImagen);
                    PuntoR2.Name = "R2";
                    Binding bindingR2 = new Binding()
                    {
                        Path = new PropertyPath(NavigationControl.ZoomProperty),
                        Source = _navigationControlLeftForCalibrate,
                        Mode = BindingMode.OneWay
                    };
                    BindingOperations.SetBinding(PuntoR2, ControlPointEntity.ZoomProperty, bindingR2);
                }

                PuntosInsertados++;
            }
        }

        /// <summary>
        /// Mirrors the left handler for counts 1 and 3, with the binding source now the right
        /// control. Count 3 creates F2, enables Ajuste and moves the counter to 4. From then on
        /// both handlers ignore clicks until Recomenzar or a reopen resets the counter.
        /// </summary>
        private void ClickNavigationRight(object sender, Point PuntoImagen)
        {
            if (PuntosInsertados == 1 || PuntosInsertados == 3)
            {
                if (PuntosInsertados == 1)
                {
                    PuntoF1 = new ControlPointEntity(_navigationControlRightForCalibrate.InkCanvas, PuntoImagen);
                    _menuEdEstudio.CurrentActionPopup.StepDescription.Text = "Inserte un nuevo punto de referencia en la radiografía (izquierda)";
                    PuntoF1.Name = "F1";
                    Binding bindingF1 = new Binding()
                    {
                        Path = new PropertyPath(NavigationControl.ZoomProperty),
                        Source = _navigationControlRightForCalibrate,
                        Mode = BindingMode.OneWay
                    };
                    BindingOperations.SetBinding(PuntoF1, ControlPointEntity.ZoomProperty, bindingF1);
                }

                if (PuntosInsertados == 3)
                {
                    PuntoF2 = new ControlPointEntity(_navigationControlRightForCalibrate.InkCanvas, PuntoImagen);
                    _menuEdEstudio.CurrentActionPopup.StepDescription.Text = "Pulse \"Ajustar\" para comprobar el resultado";
                    PuntoF2.Name = "F2";
                    Binding bindingF2 = new Binding()
                    {
                        Path = new PropertyPath(NavigationControl.ZoomProperty),
                        Source = _navigationControlRightForCalibrate,
                        Mode = BindingMode.OneWay
                    };
                    BindingOperations.SetBinding(PuntoF2, ControlPointEntity.ZoomProperty, bindingF2);
                    this._2ActionControlNew.botonAjuste.IsEnabled = true;
                }
                
                PuntosInsertados++;
            }
        }
        #endregion //NavigationEvent Handlers

        #region Métodos cefalometry
        /// <summary>
        /// Starts a fresh session in this order: reset the counter, clone both study images, strip
        /// their RM entries, build the left control with radiograph plus photo and the right
        /// control with the photo and its sizes only, reset the photo clone's matrix, then mount
        /// both controls and attach their click handlers.
        /// </summary>
        private void InsertNavigationsControl()
        {
            PuntosInsertados = 0;

            _newMainImage = _controlador.Study.GetMainImage().Clone();
            _newSecondaryImage = _controlador.Study.GetSecondaryImage().Clone();

            // The six RM entries are treated as a set keyed on RM11, matching how
            // botonAceptar_Click writes them together. Removing them here lets that method add
            // them back with Add.
            if (_newMainImage.ImageSettings.ContainsKey("RM11"))
            {
                _newMainImage.ImageSettings.Remove("RM11");
                _newMainImage.ImageSettings.Remove("RM12");
                _newMainImage.ImageSettings.Remove("RM21");
                _newMainImage.ImageSettings.Remove("RM22");
                _newMainImage.ImageSettings.Remove("ROffsetX");
                _newMainImage.ImageSettings.Remove("ROffsetY");
            }
            if (_newSecondaryImage.ImageSettings.ContainsKey("RM11"))
            {
                _newSecondaryImage.ImageSettings.Remove("RM11");
                _newSecondaryImage.ImageSettings.Remove("RM12");
                _newSecondaryImage.ImageSettings.Remove("RM21");
                _newSecondaryImage.ImageSettings.Remove("RM22");
                _newSecondaryImage.ImageSettings.Remove("ROffsetX");
                _newSecondaryImage.ImageSettings.Remove("ROffsetY");
            }

            _navigationControlLeftForCalibrate = new NavigationControl();
            _navigationControlLeftForCalibrate.InicializarImagenes(_newMainImage.GetOriginalBitmap(), _newSecondaryImage.GetOriginalBitmap(), _newMainImage.ImageSettings, _newSecondaryImage.ImageSettings);
            _navigationControlLeftForCalibrate.AdjustNavigation(ImageSettings);

            _navigationControlRightForCalibrate = new NavigationControl();
            ImageSettingsDictionary temp = new ImageSettingsDictionary();
            temp["ResizedPixelWidth"] = _newSecondaryImage.ImageSettings["ResizedPixelWidth"];
            temp["ResizedPixelHeight"] = _newSecondaryImage.ImageSettings["ResizedPixelHeight"];
            temp["PixelWidth"] = _newSecondaryImage.ImageSettings["PixelWidth"];
            temp["PixelHeight"] = _newSecondaryImage.ImageSettings["PixelHeight"];
            _navigationControlRightForCalibrate.InicializarImagenes(_newSecondaryImage.GetOriginalBitmap(), null, temp, null);

            Ajustes.RecalculateMatrix(_newSecondaryImage);

            _menuEdEstudio.BorderLeftForNavigation.Child = _navigationControlLeftForCalibrate;
            _menuEdEstudio.BorderRightForNavigation.Child = _navigationControlRightForCalibrate;

            // Handlers are attached last, once both controls hold their images; Exit3AjusteFoto
            // detaches them before disposing the controls.
            _navigationControlLeftForCalibrate.ClickOnImagen+= new NavigationControl.ClickOnImagenHandler(ClickNavigationLeft);
            _navigationControlRightForCalibrate.ClickOnImagen += new NavigationControl.ClickOnImagenHandler(ClickNavigationRight);

        }

        /// <summary>
        /// Shared by Cancel and Aceptar. It hides the popup, restores the normal navigation control
        /// and empties both borders, then unhooks, clears and disposes each calibrate control and
        /// drops the points. The null checks let it run even if InsertNavigationsControl never ran,
        /// and nulling the fields makes a second call skip them.
        /// </summary>
        private void Exit3AjusteFoto()
        {

            _menuEdEstudio.CurrentActionPopup.Hide();
            _menuEdEstudio.CurrentActionPopup.CancelButton.Click -= new RoutedEventHandler(botonCancelar_Click);

            _menuEdEstudio.controlNavigation.Visibility = System.Windows.Visibility.Visible;

            _menuEdEstudio.BorderLeftForNavigation.Child = null;
            _menuEdEstudio.BorderRightForNavigation.Child = null;

            if (_navigationControlLeftForCalibrate != null)
            {
                _navigationControlLeftForCalibrate.ClickOnImagen -= new NavigationControl.ClickOnImagenHandler(ClickNavigationLeft);
                // The control points were created on this InkCanvas, so its children are cleared
                // before the control is disposed.
                _navigationControlLeftForCalibrate.InkCanvas.Children.Clear();
                _navigationControlLeftForCalibrate.Dispose();
                _navigationControlLeftForCalibrate = null;
            }

            if (_navigationControlRightForCalibrate != null)
            {
                _navigationControlRightForCalibrate.ClickOnImagen -= new NavigationControl.ClickOnImagenHandler(ClickNavigationRight);
                _navigationControlRightForCalibrate.InkCanvas.Children.Clear();
                _navigationControlRightForCalibrate.Dispose();
                _navigationControlRightForCalibrate = null;
            }

            DisposePoints();
        }

        /// <summary>
        /// Disposes and nulls each point that exists. The null checks let it handle any subset,
        /// such as only R1 and F1 after a partial session, and repeated calls from Recomenzar,
        /// Exit3AjusteFoto and DisposeObject.
        /// </summary>
        private void DisposePoints()
        {
            if (PuntoF1 != null)
            {
                PuntoF1.Dispose();
                PuntoF1 = null;
            }
            if (PuntoF2 != null)
            {
                PuntoF2.Dispose();
                PuntoF2 = null;
            }
            if (PuntoR1 != null)
            {
                PuntoR1.Dispose();
                PuntoR1 = null;
            }
            if (PuntoR2 != null)
            {
                PuntoR2.Dispose();
                PuntoR2 = null;
            }
        }
        #endregion //Métodos Cefalometry

        #region Destructor and Dispose
        // Finalizer - destructor
        ~_2AjusteFoto()
        {
            // With disposing false, DisposeObject only sets the flag; the points and handlers are
            // managed objects left to the collector.
            DisposeObject(false);   // Dispose unmanaged resources
        }

        // Called directly
        public void Dispose()
        {
            DisposeObject(true);
            // Once the explicit Dispose has run, the finalizer is skipped.
            System.GC.SuppressFinalize(this);
        }

        // Obviously, the one method that does the real work
        private void DisposeObject(bool disposing)
        {
            // Repeated calls return here, so the points are released and the handlers removed only
            // once.
            if (_disposed)
                return;

            if (disposing)
            {
                // 'disposing=true' means the Dispose() method was called explicitly or implicitly
                // therefore managed resources can be disposed also.

                DisposePoints();

                // Removes the handlers attached in the second constructor. The calibrate controls
                // are released by Exit3AjusteFoto, not here.
                this._2ActionControlNew.botonAceptar.Click -= new RoutedEventHandler(botonAceptar_Click);
                this._2ActionControlNew.botonAjuste.Click -= new RoutedEventHandler(botonAjuste_Click);
                this._2ActionControlNew.botonRecomenzar.Click -= new RoutedEventHandler(botonRecomenzar_Click);
                this.botonAjustar.Click -= new RoutedEventHandler(botonAjustar_Click);

            }
            // Done
            _disposed = true;
        }
        #endregion //Destructor and Dispose

    }
}

/*
 * Base window that owns the open case and its save workflow. Derived windows pass a required save
 * handler to the constructor, and optional AutoSave and LockTreatment handlers are attached
 * through events. The IsModifiedCase dependency property tracks unsaved changes. Its static
 * callback enables or disables the header's save buttons through the static _header, which the
 * Loaded handler takes from the element named "Header". On closing, the window asks whether to
 * save when changes are pending and may cancel the close. Once closed, it shuts down the whole
 * application.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using System.ComponentModel;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Study = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Study;
using Treatment = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Treatment;
using Gio = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Gio;

namespace Zenvidor.Panacea.Gioconda.ModulesCommons
{
    public abstract class GiocondaWindow : Window
    {
        #region Variables
        protected Case _case;
        protected GiocondaModel _giocondaModel;
        /// <summary>
        /// Static and reassigned on every Loaded, so it refers to the header of the window loaded
        /// most recently; the static change callback relies on it.
        /// </summary>
        static GiocondaHeaderControl _header;
        /// <summary>
        /// Static mirror of the last value written to IsModifiedCase by any window.
        /// </summary>
        public static bool _isModifiedCase = false;
        EventHandler _showMainPanel;
        public CabeceraGiocondaControl.EventHandlerButtonClick SaveAsClick;
        protected Treatment _treatment;
        public bool IsTaxonomies = false;
        #endregion VarIables
        #region Properties
        /// <summary>
        /// Dependency property registered under the name "IsModifiedCase", default false, calling
        /// OnIsModifiedCase on change; IsModifiedCase reads and writes it.
        /// </summary>
        public DependencyProperty TextoObservacionesProperty = IsModifiedCaseProperty;
        private static readonly DependencyProperty IsModifiedCaseProperty = DependencyProperty.Register("IsModifiedCase", typeof(bool), typeof(GiocondaWindow), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsArrange, OnIsModifiedCase));
        public GiocondaHeaderControl Header
        {
            get { return _header; }
        }

        public Treatment Treatment
        {
            get { return _treatment; }
            set { _treatment = value; }
        }

        public Case Case
        {
            get { return _case; }
            set
            {
                // Refuses a case that has already been disposed, and disposes the previous case
                // when a different one replaces it, so the window owns the case it holds.
                if (value != null && value.IsDisposed)
                    throw new ObjectDisposedException("Case", "Está intentando asignar un caso que se ha cerrado");
                if (_case != null && _case != value)
                    _case.Dispose();
                // A non-blank patient name gives a title such as "Gioconda - " plus the full name;
                // otherwise the title is just "Gioconda".
                if (value != null && value.Patient != null && !String.IsNullOrWhiteSpace(value.Patient.PatientName))
                {
                    this.Title = "Gioconda - " + value.Patient.FullName;
                }
                else
                {
                    this.Title = "Gioconda";
                }
                _case = value;
            }
        }

        public GiocondaModel GiocondaModel
        {
            get { return _giocondaModel; }
        }
        public bool IsModifiedCase
        {
            get
            {
                return (bool)GetValue(TextoObservacionesProperty);
            }
            set
            {
                SetValue(TextoObservacionesProperty, value);
            }
        }

        static void OnIsModifiedCase(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {

            // True enables Save and Save As. False disables only Save, so Save As stays as it was.
            // Report saving is enabled either way.
            if ((bool)arg.NewValue)
            {
                _isModifiedCase = true;
                _header.IsEnableBotonGuardar = true;
                _header.IsEnableBotonGuardarComo = true;
            }
            else
            {
                _isModifiedCase = false;
                _header.IsEnableBotonGuardar = false;
            }
            _header.IsEnableBotonGuardarReport = true;
        }
        public Study ActiveStudy
        {
            get
            {
                if (Case == null)
                    return null;
                else
                    return Case.ActiveStudy;
            }
            set
            {

                if (Case != null) Case.ActiveStudy = value;
            }
        }
        #endregion Properties
        #region Events
        #region Save
        public event CaseCommonFunctions.SaveEvent Save;
        public event CaseCommonFunctions.SaveEvent AutoSave;
        public event CaseCommonFunctions.LockEvent LockTreatment;

        public event VoidHandler SaveReportClick;
        public void OnSaveReportClick()
        {
            VoidHandler handler = SaveReportClick;
            if (handler != null)
                handler();
        }
        #endregion Save
        #endregion Events

        /// <summary>
        /// Marked as an error, so code cannot call it and must pass a case, a save handler and a
        /// title.
        /// </summary>
        [Obsolete("No se permite utilizar el constructor sin parámetros. Utilice el constructor con parámetros", true)]
        public GiocondaWindow()
        {
        }

        public GiocondaWindow(Case caso, CaseCommonFunctions.SaveEvent save, string titulo)
        {
            // A save handler is required because RaiseEventSave calls Save directly.
            if (save == null) throw new Exception();

            Title = titulo;
            // Assigns the field rather than the Case property, so no case is disposed and the
            // title given here is kept.
            _case = caso;
            this.Loaded += new RoutedEventHandler(GiocondaWindow_Loaded);
            this.Save = save;
            this.Closing += new CancelEventHandler(window_Closing);
            this.Closed += new EventHandler(window_Closed);
        }
        void GiocondaWindow_Loaded(object sender, RoutedEventArgs e)
        {
            _header = (GiocondaHeaderControl)FindName("Header");
            _header.SaveAsClick += new GiocondaHeaderControl.EventHandlerButtonClick(GiocondaWindow_SaveAsClick);
        }

        private void GiocondaWindow_SaveAsClick(object sender)
        {
            CabeceraGiocondaControl.EventHandlerButtonClick handler = SaveAsClick;
            if (handler != null)
                handler(this);
            // Runs after the SaveAsClick subscribers have received this window.
            Gio.SaveAs(Case, true);


        }


        public List<Exception> RaiseEventSave(string invoker, bool showErrorMessage)
        {
            // A null or empty list means the save succeeded and clears the modified flag, which in
            // turn disables the Save button.
            List<Exception> list = Save(Case, invoker);
            if (list == null || list.Count == 0)
            {
                IsModifiedCase = false;
            }
            return list;
        }
        public List<Exception> RaiseEventSave(string invoker)
        {
            return RaiseEventSave(invoker, true);
        }

        /// <summary>
        /// Calls AutoSave only when there are unsaved changes and otherwise returns an empty list.
        /// It leaves the modified flag unchanged whatever the outcome.
        /// </summary>
        public List<Exception> RaiseEventAutoSave(string invoker)
        {
            List<Exception> list=new List<Exception>();
            if (IsModifiedCase && AutoSave != null)
            {
                list = AutoSave(_case, invoker);
            }
            return list;
        }
        public List<Exception> RaiseEventLock(bool islock)
        {
            if (LockTreatment == null)
                return new List<Exception>();
            return LockTreatment(islock);
        }
        void window_Closed(object sender, EventArgs e)
        {
            // Closing any GiocondaWindow ends the whole application.
            Application.Current.Shutdown();
        }
        void window_Closing(object sender, CancelEventArgs e)
        {
            MessageBoxResult result = MessageBoxResult.Yes;
            string message = "Va a cerrar Gioconda. ¿Desea guardar los cambios?";

            // Restores a minimized window before the confirmation dialogs are shown.
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }
            
            // When IsTaxonomies is true, the close is confirmed only through the warning about
            // losing unsaved data.
            if (!IsTaxonomies )
            {
                if (IsModifiedCase&&Case!=null)
                {
                    // Yes saves, No clears the flag and closes without saving, and Cancel stops
                    // the close through the check at the end.
                    result = CustomMessage.Show("Guardado", message, MessageBoxButton.YesNoCancel, CustomMessageType.Question);
                    if (result == MessageBoxResult.Yes)
                    {
                        List<Exception> list = RaiseEventSave("cerrar", false);
                        // Example: the save returns one error and the user answers No to
                        // continuing, so the result becomes Cancel and the close is stopped.
                        if (list != null && list.Count != 0 && System.Windows.MessageBoxResult.No == CustomMessage.Show("Error al guardar", "No se pudo guardar el estudio. ¿Desea continuar cerrando?", MessageBoxButton.YesNo, CustomMessageType.Error))
                        {
                            result = MessageBoxResult.Cancel;
                        }
                    }
                    else if (result == MessageBoxResult.No)
                    {
                        IsModifiedCase = false;
                    }
                }
                else
                {
                    // With no pending changes or no case, any answer other than Yes cancels the
                    // close.
                    if (CustomMessage.Show("Cerrar Gioconda","Va a cerrar la aplicación, ¿Desea continuar?", MessageBoxButton.YesNoCancel, CustomMessageType.Warning) != System.Windows.MessageBoxResult.Yes)
                        e.Cancel = true;
                }
            }
            else
            {
                if (CustomMessage.Show("Cerrar Gioconda","Va a cerrar la aplicación perderá los datos no guardados, ¿Desea continuar?", MessageBoxButton.YesNoCancel, CustomMessageType.Warning) != MessageBoxResult.Yes)
                    e.Cancel = true;
            }

            if (result == MessageBoxResult.Cancel)
            {
                e.Cancel = true;
            }

        }

    }
}

/*
 * The wizard step where a report's projection is chosen, working on ReportsMenu.EditingReport.
 * When the list raises ProjectionChanged, the handler may ask for confirmation and switch the
 * projection. On a switch it clears the sketches, tables and pages that depended on the old one,
 * then refreshes the list and builds calibrated images. Validate gates moving to the next step on
 * a title and a checked projection. InitializeHeader wires the main window's header buttons and
 * Dispose unhooks them, so the two must be called in pairs.
 */
namespace Zenvidor.Panacea.Gioconda.CephConfigModule
{
    using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
    using Zenvidor.Panacea.Gioconda.FenraNix;
    using Zenvidor.Panacea.Gioconda.ModulesCommons;
    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for ProjectionMenu.xaml
    /// </summary>
    public partial class ProjectionMenu : GiocondaMenu
    {
        /// <summary>
        /// The report we're editing
        /// </summary>
        private readonly Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Report _report;
        #region fields.
        /// <summary>
        /// Stores the flag from the last ProjectionChanged that had a different projection; the
        /// handler itself branches on its local parameter.
        /// </summary>
        private bool _isNewProyection = false;
        private bool _popupMostrado = false;
        private Window _ventana;
        #endregion

        public ProjectionMenu(Window ventana)
            : base(ventana)
        {
            // The report is taken from the shared editing state rather than passed in, so it must
            // be set before this menu is built.
            _report = ReportsMenu.EditingReport;

            if (_report == null)
                throw new ArgumentNullException("report");
            _ventana = ventana;

            this.InitializeComponent();
            // The list is filled with the report's current projection before the handler is
            // attached, so this initial fill cannot trigger the switch logic.
            this.ListaProyeccion.Initialize(_report.Projection);
            this.ListaProyeccion.ProjectionChanged += ListaProyeccion_ProjectionChanged;
            this.reportInformationData.Initialize(_report);
        }

        /// <summary>
        /// Runs only when the clicked projection differs from the report's. A switch from an
        /// existing projection needs one or two confirmations; a first assignment is silent.
        /// </summary>
        void ListaProyeccion_ProjectionChanged(Projection projectionClicked, ProjectionButton projectionButtonClicked, bool isNewProyection)
        {
            var actualProjection = _report.Projection;
            if (actualProjection != projectionClicked)
            {
                _isNewProyection = isNewProyection;
                var cephalometries = _report.Cephalometries.ToList();
                var pages = _report.Pages.ToList();

                // Starting at No means that with no previous projection nothing is asked, and the
                // code falls through to the first-assignment branch below.
                MessageBoxResult result = MessageBoxResult.No;

                if (actualProjection != null)
                {
                    result = CustomMessage.Show("Eliminacion", "Se eliminaran todos los datos relacionados con la proyección anterior. ¿Desea continuar?", MessageBoxButton.YesNo, CustomMessageType.Question);
                    if (result == MessageBoxResult.Yes)
                    {
                        _report.Projection = projectionClicked;

                        // Every cephalometry loses its sketches and tables and is re-pointed at
                        // the new projection. The report's pages are cleared inside this loop, so
                        // they are cleared only when at least one cephalometry exists.
                        foreach (BaseCephalometry ceph in _report.Cephalometries)
                        {
                            ceph.Sketches.Clear();
                            ceph.Tables.Clear();
                            _report.Pages.Clear();
                            ceph.GuidProjection = projectionClicked.Guid;
                        }

                    }
                    else
                    {
                        // Declining clears the local flag, so the navigation at the end is skipped
                        // and the report keeps its old projection.
                        isNewProyection = false;
                    }
                }


                if (result == MessageBoxResult.Yes && projectionClicked != null && actualProjection != null && projectionClicked != actualProjection)
                {
                    bool deleteOldProjection = true;
                    if (actualProjection != null)
                    {
                        // A second confirmation is asked only when the model can no longer find
                        // the old projection by its Guid.
                        if (Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewGiocondaModel.GetNewGiocondaModel(false, false).FindElementByGuid<Projection>(actualProjection.Guid) == null)
                        {
                            deleteOldProjection = CustomMessage.Show("Eliminacion", "La anterior proyección asignada a este análisis será eliminada puesto que sólo se usaba en este análisis. ¿Desea continuar?", MessageBoxButton.YesNo, CustomMessageType.Question) == MessageBoxResult.Yes;
                        }
                    }

                    if (!deleteOldProjection)
                    {
                        // Declining the second question restores the old projection and points
                        // every cephalometry back at its Guid; the sketches and tables cleared
                        // above stay cleared.
                        _report.Projection = actualProjection;
                        _report.Pages.Clear();
                        _report.Pages.AddRange(pages);
                        _report.Cephalometries.Clear();
                        _report.Cephalometries.AddRange(cephalometries);
                        foreach (BaseCephalometry ceph in _report.Cephalometries)
                        {
                            ceph.GuidProjection = actualProjection.Guid;
                        }

                    }
                }
                else
                {
                    // A first assignment sets both the projection and the report's GuidProjection,
                    // taking the Guid from the button's own projection when it has one.
                    if (actualProjection == null)
                    {
                        _report.Projection = projectionClicked;
                        if (projectionButtonClicked.Projection != null)
                        {
                            _report.GuidProjection = projectionButtonClicked.Projection.Guid;
                        }
                    }
                }

                // Re-initializing shows whichever projection the report ended up with, which also
                // reverts the list's selection when the user declined.
                this.ListaProyeccion.Initialize(_report.Projection);
                if (_report.Projection != null)
                {
                    // MainRx is always calibrated once a projection is set; MainPhoto is optional
                    // and is calibrated only when present.
                    ImageTypeData.GenerateCalibratedImage(_report.Projection.MainRx, false);

                    if (_report.Projection.MainPhoto != null)
                    {
                        ImageTypeData.GenerateCalibratedImage(_report.Projection.MainPhoto, false);
                    }
                }


                // For a newly created projection, the user goes straight on to the create panel,
                // but only once the title box is filled; otherwise the box is flagged and a
                // warning is shown.
                if (isNewProyection)
                {
                    if (string.IsNullOrEmpty(reportInformationData.TextBoxSuperior.Text))
                    {
                        reportInformationData.TextBoxSuperior.IsErrorVisible = true;
                        CustomMessage.Show("Antes de continuar al siguiente paso", "Rellene los campos necesarios", MessageBoxButton.OK, CustomMessageType.Warning);
                    }
                    else
                    {
                        // The as-cast yields null when the parent is not a GiocondaMainWindow, and
                        // the next line would then throw.
                        var parent = ParentWindow as GiocondaMainWindow;

                        parent.ShowPanel(PanelesVentanas.MenuCephConfProjectionImages, null);
                    }
                }
            }
            else//if Actual Exam is equal to the clicked button
            {
                // Clicking the projection already assigned just keeps its button checked.
                projectionButtonClicked.Cheked = true;
            }
        }


        /// <summary>
        /// Go back to previous step discarding all changes.
        /// </summary>
        public override void Volver()
        {
            ReportsMenu.BackWithoutSave();
        }

        /// <summary>
        /// Fails on a missing title, an unchecked projection, or both, then flags the title box and
        /// shows one combined warning. With both missing, the message reads "Rellene los campos
        /// necesarios y seleccione o cree una proyección".
        /// </summary>
        public override bool Validate()
        {
            bool isValid = false;
            string errorMessage = "";

            System.Windows.Media.Brush buttonError = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFC04D8B"));
            System.Windows.Media.Brush buttonClean = new SolidColorBrush(Colors.Transparent);
            if (string.IsNullOrEmpty(reportInformationData.TextBoxSuperior.Text) || !ListaProyeccion.HasProyeccionCheked)
            {
                if (string.IsNullOrEmpty(reportInformationData.TextBoxSuperior.Text))
                {
                    reportInformationData.TextBoxSuperior.IsErrorVisible = true;
                    errorMessage = "Rellene los campos necesarios";
                }
                if (!ListaProyeccion.HasProyeccionCheked)
                {
                    if (string.IsNullOrEmpty(errorMessage))
                        errorMessage = "Debe seleccionar o crear una proyección";
                    else
                        errorMessage += " y seleccione o cree una proyección";
                }
                CustomMessage.Show("Antes de continuar", errorMessage, MessageBoxButton.OK, CustomMessageType.Warning);
            }
            else
            {
                isValid = true;
            }
            return isValid;
        }


        /// <summary>
        /// Undoes InitializeHeader: detaches the list handler and clears both header callbacks so
        /// they stop pointing at ReportsMenu actions.
        /// </summary>
        public override void Dispose()
        {
            ListaProyeccion.ProjectionChanged -= ListaProyeccion_ProjectionChanged;

            GiocondaMainWindow ventana = ParentWindow as GiocondaMainWindow;
            ventana.Header.ActionClick = null;
            ventana.Header.SaveReportClick = null;
        }

        /// <summary>
        /// Finalize and save go through ReportsMenu, and the save tooltip names a superposition or
        /// a cephalometry according to the editing report.
        /// </summary>
        public override void InitializeHeader()
        {
            bool isSuperpositon = ReportsMenu.EditingReport.IsSuperPosition;

            string saveMessage;
            if (isSuperpositon) saveMessage = "Finalize y guarde la superposición";
            else saveMessage = "Finalize y guarde la cefalometría";


            GiocondaMainWindow ventana = ParentWindow as GiocondaMainWindow;
            ventana.Header.ActionClick = ReportsMenu.FinalizeReport_ActionClick;
            ventana.Header.SaveReportClick = ReportsMenu.SaveReport_ActionClick;
            
            ReportsMenu.NavegacionPasosAnalsis.Initialize(PanelesVentanas.NavegationSteps_Proyecion);

            ventana.Header.Initialize(true, PanelesVentanas.NavegationSteps_Proyecion, false, false, false, true, true);
            ventana.Header.InitializeSubHeader(true,
                                               "Creación de proyecciones",
                                               "Creación o asignación de la proyección.",
                                               default(Color),
                                               true,
                                               "Finalizar",
                                               saveMessage,
                                               default(Color),
                                               ReportsMenu.NavegacionPasosAnalsis,
                                               true
                                               );

        }


    }
}

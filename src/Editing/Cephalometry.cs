using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Composite.Regions;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.ModulesCommons.SharedEditorParts;
using Zenvidor.Panacea.Gioconda.ModulesCommons.SharedStatisticsParts;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy.Entities;
using Zenvidor.Panacea.Editor.Actions;
using System.Windows.Controls.Primitives;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls.NotificationServices;
using Zenvidor.Panacea.Gioconda.Models.Preferences.Services.ConfigurationPreferences;
using Zenvidor.Panacea.Gioconda.Models.Preferences;
using Zenvidor.Panacea.Gioconda.Models.Preferences.Services.ImagePreferences;
using Zenvidor.Panacea.Gioconda.Monitoring.ClassFactory;
using Zenvidor.Panacea.Gioconda.Models.Preferences.Services.ExportDocumentPreferences;
using Zenvidor.Panacea.Gioconda.Models.Preferences.Services.WorkspacePreferences;
using Zenvidor.Panacea.Gioconda.Models.Treatment.TreatmentAnalysis.AnalysisResultsGenerator;
using Zenvidor.Panacea.Gioconda.Gestiona.ServicioGestiona;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Commons.KeyboardShortcuts;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using System.Windows.Media.Effects;
using Zenvidor.Panacea.Gioconda.Models.Preferences.Services.OrthodonticMeasurementsPreferences;
using System.Windows.Ink;
using Zenvidor.Panacea.Gioconda.ModulesCommons.Viewer.Image_Viewer;
using Zenvidor.Panacea.Gioconda.Models.Treatment.TreatmentAnalysis.AnalysisResultsGenerator.TreatmentAnalysisParts;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    public partial class Cephalometry
    {
        #region Eventos
        /// <summary>
        /// Evento despachado cuando se cierra este estudio.
        /// </summary>
        public event StudyEventHandler Closed;
        #endregion
    }
}

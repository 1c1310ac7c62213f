/*
 * Declares the delegate types the modules pass around as callbacks: folder and record lookup,
 * image checks, refresh and deletion, resource creation, image calibration, loading and saving
 * configurations, treatment setup, path lookup and DICOM upload.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.FenraNix;

namespace Zenvidor.Panacea.Gioconda
{
    public delegate List<TreeViewItem> NewGetCarpetasHandler(Models.OrthodonticModel.Study study, Models.Treatment.ExplorationPatientClinic explorationPatientClinic);

    public delegate List<Ficha> NewGetFichasHandler(object carpeta);

    public delegate bool IsFileImageHandler(System.IO.FileInfo file);

    public delegate void RefreshImagesHandler(bool foreceReloadHermes);

    public delegate void DeleteImageHandler(string associatedId);

    /// <summary>
    /// The created resource's id is returned through the out parameter.
    /// </summary>
    public delegate void CreateSourceHandler(DateTime studyDate, string md, string patient, string type, string name, string uri, out System.String resourceId);

    public delegate void SetCalibrateImageDelegate(Models.OrthodonticModel.CalibratedImage calibratedImage, string asociatedId, byte[] bytes, object folder, int imageNumber, int totalImagesToSet);

    public delegate List<Models.NewTaxonomy.Configuration> GetConfigurationsHandler();

    /// <summary>
    /// The case is passed by ref so the handler can replace the caller's instance; the result pairs
    /// a panel to show, which may be null, with an object.
    /// </summary>
    public delegate KeyValuePair<PanelesVentanas?, object> InicializarTreatmentHandler(Models.Treatment.ExplorationPatientClinic explorationPatientClinic, ref Models.OrthodonticModel.Case caso, Guid idConsultant, Models.NewTaxonomy.Configuration configuration);

    /// <summary>
    /// Takes the configurations to save and, separately, those to delete.
    /// </summary>
    public delegate void GuardarConfiguraciones(List<Models.NewTaxonomy.Configuration> configurations, List<Models.NewTaxonomy.Configuration> deleteConfiguration);
    
    public delegate string GetMondongoPathHandler();    

    public delegate void UploadAndUpdateDicom();
}

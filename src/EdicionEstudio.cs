/*
 * Decides which panel to open when a study is edited, and fills studies and cases with data.
 * Before editing, it asks the user to confirm if the study's cephalometry state is 255 or its case
 * is locked. InicializarTreatment sets the configuration on a case, creating the case when none is
 * given, and returns null on success, or the panel to fall back to; EditarEstudio pairs a panel
 * with the case for its caller.
 * InitializeTreatmentData copies patient, prescriptor and exploration fields from a clinic record
 * into a study and its parent case. ConvertOlsTreatment_NewCase builds a new case from a legacy
 * treatment's first study: it copies its data and images through CreateCalibratedImagen, and maps
 * points and structures to the new taxonomy, skipping those with no counterpart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using ImageType = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.NewImageType;
using CalibratedImage = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.CalibratedImage;
using DistinctivePointEntity = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.DistinctivePointEntity;
using Entity = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Entity;
using StructureEntity = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.StructureEntity;
using Case = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Case;
using Study = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Study;
using Treatment = Zenvidor.Panacea.Gioconda.Models.Treatment.Treatment;
using OldDistinctivePointEntity = Zenvidor.Panacea.Gioconda.Models.Treatment.DistinctivePointEntity;
using OldEntity = Zenvidor.Panacea.Gioconda.Models.Treatment.Entity;
using OldCalibratedImage = Zenvidor.Panacea.Gioconda.Models.Treatment.CalibratedImage;
using OldStructureEntity = Zenvidor.Panacea.Gioconda.Models.Treatment.StructureEntity;
using ContourEntity = Zenvidor.Panacea.Gioconda.Models.Treatment.ContourEntity;
using LayerBase = Zenvidor.Panacea.Gioconda.Models.Treatment.LayerBase;
using AnalysisLayer = Zenvidor.Panacea.Gioconda.Models.Treatment.AnalysisLayer;
using Colors = System.Windows.Media.Colors;
namespace Zenvidor.Panacea.Gioconda
{
    /// <summary>
    /// Holds only static methods and no fields, so no state is shared between calls.
    /// </summary>
    public class EdicionEstudio
    {
        #region Métodos públicos
        /// <summary>
        /// Edita el estudio con la configuración indicada.
        /// </summary>
        /// <remarks>
        /// Devuelve un par donde el que izquierda es el panel que se debe cargar, la derecha el caso inicializado.
        /// </remarks>
        public static KeyValuePair<PanelesVentanas?, object> EditarEstudio(Models.NewTaxonomy.Configuration configuracion)
        {
            // A default pair has a null panel and a null value, and it is returned unchanged
            // whenever the existing-case branch below is taken.
            KeyValuePair<PanelesVentanas?, object> retorno = new KeyValuePair<PanelesVentanas?, object>();

            // Starting at Yes lets the lock prompt appear when the discard prompt was never shown,
            // and suppresses it when the user answered No or Cancel to the discard prompt.
            MessageBoxResult dialogResult = MessageBoxResult.Yes;

            Treatment treatment = null;
            Case caso = null;

            if (caso != null)
            {
                Study estudio = caso.ActiveStudy;
                // The discard warning is shown only for StudyState 255; any other value skips it.
                if ((int)estudio.Cephalometry.StudyState == 255)
                {
                    dialogResult = CustomMessage.Show("Información",
                        "El estudio esta descartado, sí lo edita volvera al estado de pendiente. ¿Desea continuar?.",
                        MessageBoxButton.YesNoCancel, CustomMessageType.Question);
                }

                // A locked case triggers its own confirmation, but only while the previous answer
                // is still Yes, so the user is never asked twice after declining.
                if (estudio.ParentCase.IsLocked)
                {
                    if (dialogResult == MessageBoxResult.Yes)
                    {
                        dialogResult = CustomMessage.Show("Información",
                            "El estudio esta bloqueado, ¿Desea continuar?.",
                            MessageBoxButton.YesNoCancel, CustomMessageType.Question);
                    }
                }
            }
            else
            {
                // caso is passed by reference so the case left in it by InicializarTreatment
                // becomes the pair's value.
                PanelesVentanas? panel = InicializarTreatment(ref caso, configuracion);

                // The pair sends the caller to the study menu with the case, unless
                // InicializarTreatment returned a panel to fall back to.
                retorno = new KeyValuePair<PanelesVentanas?, object>(panel ?? PanelesVentanas.STUDY_MENU, caso);
            }
            return retorno;
        }
        #endregion
        #region Métodos privados
        /// <summary>
        /// With a null clinic record the study is left untouched. Any exception raised while
        /// copying is caught and ignored, so fields assigned before it keep their new values and
        /// the remaining fields keep their old ones.
        /// </summary>
        public static void InitializeTreatmentData(ExplorationPatientClinic explorationPatientClinic, Study study)
        {
            try
            {
                if (explorationPatientClinic != null)
                {
                    study.ParentCase.Patient.IdPatientClinic = explorationPatientClinic.IdPatient;
                    study.ParentCase.Patient.PatientName = explorationPatientClinic.NamePatient;
                    study.ParentCase.Patient.PatientLastName = explorationPatientClinic.LastNamePatient;
                    study.ParentCase.Patient.Race = explorationPatientClinic.RacePatient;
                    study.ParentCase.Patient.BirthDay = explorationPatientClinic.BirthDatePatient;
                    // The prescriptor is written through the parent case's active study, not
                    // through study itself, so it reaches study only when study is that active
                    // study.
                    study.ParentCase.ActiveStudy.Prescriptor.IdPrescriptorClinic = explorationPatientClinic.IdPrescriptor;
                    study.ParentCase.ActiveStudy.Prescriptor.Clave = explorationPatientClinic.KeyPrescriptor;
                    study.Exploration.IdExplorationClinic = explorationPatientClinic.IdExploration;
                    study.Exploration.ExplorationType = explorationPatientClinic.KeyExploration;
                    study.IdPatient_ExplorationClinic = explorationPatientClinic.IdExplorationPatientClinic;
                    study.Date = explorationPatientClinic.ExplorationDate;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Inicializar treatmen.
        /// </summary>
        /// <remarks>
        /// Se devolvera nulo si todo ha ido bien.
        /// </remarks>
        public static PanelesVentanas? InicializarTreatment(ref Case caso, Models.NewTaxonomy.Configuration configuration)
        {
            // Null means success; the non-null values name the panel the caller should return to.
            PanelesVentanas? retorno = null;
            List<Exception> listaExceptionsInitializeTrea = new List<Exception>();
            // After each Manage call the list is inspected, and any entry in it is treated as a
            // failure of the step before.
            ExceptionManager.Manage(listaExceptionsInitializeTrea,
                "cargar estudios para un prescriptor. (GiocondaMainwindow.GiocondaMainWindow_OcultarPanelNuevoEstudio)",
                false);
            // On this branch the error box is shown and retorno stays null.
            if (listaExceptionsInitializeTrea.Count > 0)
            {
                //Hay error.
                CustomMessage.Show("Error",
                    "Error a cargar de la BBDD de Gioconda. Contacte con el administrador de la red",
                    MessageBoxButton.OK, CustomMessageType.Error);
            }
            else if (configuration != null)
            {
                //Se carga la configuración si no han habido errores.
                if (caso == null)
                {
                    ExceptionManager.Manage(listaExceptionsInitializeTrea,
                        "inicializar un tratamiento. (MenuSeleccionImagenesEstudio.MenuSeleccionImagenesEstudio)", false);
                    // correcto records whether the list was still empty at this point; it is read
                    // only on the locked-case path below.
                    bool correcto = !listaExceptionsInitializeTrea.Any();
                    // The new case comes with one study, made with the given configuration.
                    caso = new Case(configuration, DateTime.Now, string.Empty, new Patient());
                    Study estudio = caso.ActiveStudy;
                    estudio.Configuration = configuration;

                    ExceptionManager.Manage(listaExceptionsInitializeTrea,
                        "cargar tratamiento recien incializado. (MenuSeleccionImagenesEstudio.MenuSeleccionImagenesEstudio)",
                        false);
                    // Only an empty list after the third Manage call counts as a loaded case;
                    // otherwise the failure branch sends the user back to image selection.
                    if (!listaExceptionsInitializeTrea.Any())
                    {
                        if (estudio.ParentCase.IsLocked)
                        {
                            // The lock prompt appears only when the case is locked and correcto is
                            // true; answering anything but Yes returns STUDY_SELECT_IMAGES, while
                            // Yes keeps the null result.
                            if (correcto)
                            {
                                MessageBoxResult dialogResult = CustomMessage.Show("Información",
                                    "El estudio esta bloqueado. ¿Desea continuar?.",
                                    MessageBoxButton.YesNoCancel, CustomMessageType.Question);
                                if (dialogResult != MessageBoxResult.Yes)
                                {
                                    retorno = PanelesVentanas.STUDY_SELECT_IMAGES;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The error path shows the failure message and always returns
                        // STUDY_SELECT_IMAGES.
                        ExceptionManager.Manage(listaExceptionsInitializeTrea, "Inicializando estudio", false);
                        CustomMessage.Show("Información", "El estudio no ha podido ser inicializado.",
                                    MessageBoxButton.OK, CustomMessageType.Error);
                        retorno = PanelesVentanas.STUDY_SELECT_IMAGES;
                    }
                }
                // Runs for every non-null configuration, including when caso was passed in already
                // set, so the active study always ends up with the given configuration.
                caso.ActiveStudy.Configuration = configuration;
            }
            else
            {
                // Without a configuration nothing is initialised and the user is sent to the
                // saved-cases selector.
                retorno = PanelesVentanas.SAVED_CASES_SELECTOR;
            }
            return retorno;
        }
        /// <summary>
        /// Only the first study of StudyCollection is converted, and First throws
        /// InvalidOperationException when the collection is empty. Images are always copied, while
        /// points and structures are added only when a new-taxonomy match exists.
        /// </summary>
        private static Case ConvertOlsTreatment_NewCase(Treatment treatment, ExplorationPatientClinic explorationPatientClinic, Models.NewTaxonomy.Configuration configuration)
        {
            // The caller's clinic record is changed as a side effect: it is tied to the
            // configuration the new case is built with.
            explorationPatientClinic.IdConfiguration = configuration.Guid;
            Case newCase = new Case(configuration,
                                    treatment.StudyCollection.First().Date, treatment.TreatmentData.Title, treatment.TreatmentData.Patient);

            // The new case takes its id from the clinic record's treatment id, while the active
            // study keeps the legacy study id.
            newCase.Id = explorationPatientClinic.IdTreatment;
            // A fixed file name marks every case produced by this conversion.
            newCase.FileName = "Caso antiguo convertido a nuevo";

            newCase.ActiveStudy.Id = treatment.StudyCollection.First().Id;
            newCase.ActiveStudy.Consultant.Id = treatment.TreatmentData.Consultant.Id;
            newCase.ActiveStudy.Consultant.IPConsultant = treatment.TreatmentData.Consultant.IPConsultant;
            newCase.ActiveStudy.Consultant.NameConsultant = treatment.TreatmentData.Consultant.NameConsultant;
            newCase.ActiveStudy.Exploration.ExplorationType = treatment.StudyCollection.FirstOrDefault().Exploration.ExplorationType;
            newCase.ActiveStudy.Exploration.IdExplorationClinic =
                                treatment.StudyCollection.FirstOrDefault().Exploration.IdExplorationClinic;
            newCase.ActiveStudy.Notes = treatment.StudyCollection.FirstOrDefault().Notes;
            newCase.ActiveStudy.IdPatient_ExplorationClinic =
                    treatment.StudyCollection.FirstOrDefault().IdPatient_ExplorationClinic;

            // Images are converted one by one in their original order and appended to the active
            // study.
            foreach (OldCalibratedImage ci in treatment.StudyCollection.FirstOrDefault().Images)
            {
                CalibratedImage newImage = CreateCalibratedImagen(ci);
                newCase.ActiveStudy.Images.Add(newImage);
            }

            // The typed foreach casts every element of the layer's Entities to the legacy point
            // type, so an element of another type throws InvalidCastException.
            foreach (OldDistinctivePointEntity point in treatment.StudyCollection.FirstOrDefault().LayersStudy.DistinctivePointLayer.Entities)
            {
                // Points are matched by their abbreviation; a point with no counterpart in the new
                // taxonomy is skipped silently.
                NewDistinctivePoint newPoint = CaseCommonFunctions.GetNewPointByOldId(point.Abbreviation);

                if (newPoint != null)
                {
                    DistinctivePointEntity entity = new DistinctivePointEntity(newPoint, newCase.ActiveStudy.Cephalometry)
                                                    {
                                                        Position = point.Position,
                                                        ToolTip = point.ToolTip
                                                    };

                    newCase.ActiveStudy.Cephalometry.AddDistinctivePointEntity(entity, false);
                }
            }

            // structureForList limits each new structure to one entity across all analysis layers,
            // and the first match wins. Within a layer, structure entities are handled before
            // contours. For example, if layer A holds a contour and layer B a structure entity for
            // the same structure, A is visited first and its contour is kept.
            List<NewStructure> structureForList = new List<NewStructure>();
            foreach (AnalysisLayer analysisLayer in treatment.StudyCollection.FirstOrDefault().LayersStudy.AnalysisLayersCollection)
            {
                foreach (OldStructureEntity entityOld in analysisLayer.Entities.OfType<OldStructureEntity>())
                {
                    NewStructure newStructure = CaseCommonFunctions.GetStructureByName(entityOld.Name);
                    if (newStructure != null && !structureForList.Contains(newStructure))
                    {
                        structureForList.Add(newStructure);
                        StructureDraw drw = new StructureDraw(newStructure)
                                            {
                                                Description = newStructure.Description
                                            };
                        StructureEntity entity = new StructureEntity(drw, newCase.ActiveStudy.Cephalometry);
                        // Legacy structure entities carry their control points over, while the
                        // contour branch below carries its point collection over instead.
                        entity.ControlPoints = entityOld.ControlPoints;
                        entity.Name = entityOld.Name;
                        entity.Position = entityOld.Position;
                        entity.InkCanvasParent = entityOld.InkCanvasParent;
                        entity.IsLinked = entityOld.IsLinked;
                        entity.IsSelected = entityOld.IsSelected;
                        entity.IsFix = entityOld.IsFix;
                        newCase.ActiveStudy.Cephalometry.AddStructureEntitiy(entity);
                    }
                }

                // Contours are converted into StructureEntity objects too, but their StructureDraw
                // gets no Description, unlike the branch above.
                foreach (ContourEntity entityOld in analysisLayer.Entities.OfType<ContourEntity>())
                {
                    NewStructure newStructure = CaseCommonFunctions.GetStructureByName(entityOld.Name);
                    if (newStructure != null && !structureForList.Contains(newStructure))
                    {
                        structureForList.Add(newStructure);
                        structureForList.Add(newStructure);
                        StructureDraw drw = new StructureDraw(newStructure);
                        StructureEntity entity = new StructureEntity(drw, newCase.ActiveStudy.Cephalometry)
                                                {
                                                    PointCollection = entityOld.PointCollection,
                                                    Name = entityOld.Name,
                                                    Position = entityOld.Position,
                                                    InkCanvasParent = entityOld.InkCanvasParent,
                                                    IsLinked = entityOld.IsLinked,
                                                    IsSelected = entityOld.IsSelected,
                                                    IsFix = entityOld.IsFix
                                                };
                        
                        newCase.ActiveStudy.Cephalometry.AddStructureEntitiy(entity);
                    }
                }
            }
            return newCase;
        }
        /// <summary>
        /// The legacy type name is upper-cased in the current culture and compared case-sensitively
        /// with each new type name, and the first match wins. For example, a name "Frontal" becomes
        /// "FRONTAL" and matches only a type named exactly that. With no match imageTypeNew stays
        /// null and the image is still built with it.
        /// </summary>
        private static CalibratedImage CreateCalibratedImagen(OldCalibratedImage oldImage)
        {
            string name = "";
            ImageType imageTypeNew = null;
            foreach (ImageType imageType in NewGiocondaModel.GetNewGiocondaModel(false).ImageTypes)
            {
                // The name depends only on the old image, so every pass computes the same value;
                // one legacy spelling is rewritten to the new name before the comparison.
                switch (oldImage.ImageType.Name)
                {
                    //Cambian los nombres
                    case "Radigorafia Lateral": //Tenia nombre diferente
                        name = "RADIOGRAFÍA LATERAL";
                        break;
                    default:
                        name = oldImage.ImageType.Name.ToUpper();
                        break;
                }
                if (imageType.Name == name)
                {
                    imageTypeNew = imageType;
                    break;
                }
            }
            // AssociatedId keeps the legacy Uri's OriginalString, the text the Uri was created
            // from, rather than a normalised form.
            CalibratedImage newCalibratedImgage = new CalibratedImage(imageTypeNew)
                                                  {
                                                      CorrectionX = oldImage.CorrectionX,
                                                      CorrectionY = oldImage.CorrectionY,
                                                      Date = oldImage.Date,
                                                      Dpi = oldImage.Dpi,
                                                      Id = oldImage.Id,
                                                      Notes = oldImage.Notes,
                                                      AssociatedId = oldImage.Uri.OriginalString
                                                  };

            foreach (var item in oldImage.ImageSettings)
            {
                if(!newCalibratedImgage.ImageSettings.Contains(item))
                    newCalibratedImgage.ImageSettings.Add(item.Key, item.Value);
            }
            return newCalibratedImgage;
        }
        #endregion
    }
}

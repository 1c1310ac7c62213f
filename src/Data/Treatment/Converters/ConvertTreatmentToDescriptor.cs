/*
 * Converts a whole treatment to a TreatmentDescriptor and rebuilds one from it. Convert copies the
 * patient, prescriber, consultant and model version into flat descriptors and hands studies and
 * the optional superimposition to their converters. ConvertBack needs the ModelVersion as its
 * parameter, whose model resolves study types, image types, analysis types and report pages by id.
 * For each study, a ModelAndLoadedEntities context is shared by the layer converters. They collect
 * the loaded entities, which are then attached to the analysis layers whose contours, structures
 * or guidelines they are bound to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;
using System.Windows.Data;
using System.Windows;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using System.Windows.Media.Effects;

namespace Zenvidor.Panacea.Gioconda.Data.Treatment.Converters
{
    [ValueConversion(typeof(Models.Treatment.Treatment), typeof(TreatmentDescriptor))]
    public sealed class ConvertTreatmentToDescriptor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Models.Treatment.Treatment t = (Models.Treatment.Treatment)value;
            TreatmentData td = t.TreatmentData;
            // An empty or null consultant name is replaced on the model itself, not only on the
            // descriptor, so converting a treatment changes its consultant name to this fixed
            // text.
            if (String.IsNullOrEmpty(td.Consultant.NameConsultant))
                td.Consultant.NameConsultant = "-No asignado-";
            ConsultantDescriptor consultantDescriptor = new ConsultantDescriptor() { Id = td.Consultant.Id, NameConsultant = td.Consultant.NameConsultant, IPConsultant = td.Consultant.IPConsultant };
            PrescriptorDescriptor prescriptorDescriptor = new PrescriptorDescriptor() { IdPrescriptorClinic = td.Prescriptor.IdPrescriptorClinic, Clave = td.Prescriptor.Clave, Email = td.Prescriptor.Email };
            // Sex is sent as "F" or "M" through the Sex overload of ConvertSexType, and Race as
            // its enum's integer value.
            PatientDescriptor patientDescriptor = new PatientDescriptor() { IdPatientClinic = td.Patient.IdPatientClinic, PatientName = td.Patient.PatientName, PatientLastName = td.Patient.PatientLastName, BirthDay = td.Patient.BirthDay, Sex = ConvertSexType(td.Patient.Sex), Race = (int)td.Patient.Race, Observ = td.Patient.Observ };
            TreatmentDataDescriptor treatmentDataDescriptor = new TreatmentDataDescriptor() { IdTreatment = t.Id, Prescriptor = prescriptorDescriptor, Consultant = consultantDescriptor, Patient = patientDescriptor, Title = td.Title, Notes = td.Notes };
            ModelVersionDescriptor modelVersionDescriptor = new ModelVersionDescriptor() { Id = t.ModelVersion.Id, Version = t.ModelVersion.Version, SubVersion = t.ModelVersion.SubVersion, CreationDate = t.ModelVersion.CreationDate, HashMd5 = t.ModelVersion.HashMd5, Description = t.ModelVersion.Description };
            ConvertStudyCollectionToDescriptor converterStudies = new ConvertStudyCollectionToDescriptor();
            // The study converter returns a List<StudyDescriptor>, which is cast directly and
            // turned into an array when the treatment descriptor is assembled.
            List<StudyDescriptor> listStudyDescriptor = (List<StudyDescriptor>)converterStudies.Convert(t.StudyCollection, null, null, null);
            SuperImpositionElementDescriptor superImpositionElementDescriptor = null;
            // A treatment without a superimposition sends a null element descriptor instead of
            // calling the converter.
            if (t.SuperImposition != null)
            {
                ConvertSuperImpositionElementToDescriptor converterSI = new ConvertSuperImpositionElementToDescriptor();
                superImpositionElementDescriptor = (SuperImpositionElementDescriptor)converterSI.Convert(t.SuperImposition, null, null, null);
            }
            TreatmentDescriptor o = new TreatmentDescriptor() { IdTreatment = t.Id, IsLocked = t.IsLocked, ModelVersion = modelVersionDescriptor, TreatmentData = treatmentDataDescriptor, SuperImpositionElementDescriptor = superImpositionElementDescriptor, ListStudyDescriptor = listStudyDescriptor.ToArray() };
            return o;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TreatmentDescriptor data = (TreatmentDescriptor)value;
            Models.Treatment.Treatment o = new Models.Treatment.Treatment();
            // The parameter has to be a ModelVersion, and the cast throws for anything else. Its
            // model is the source for every id lookup below.
            ModelVersion modelVersion = (ModelVersion)parameter;
            GiocondaModel giocondaModelParameter = modelVersion.GetGiocondaModel();
            o.Id = data.IdTreatment;
            o.SetModelVersion(modelVersion);
            o.TreatmentData.Notes = data.TreatmentData.Notes;
            o.TreatmentData.Title = data.TreatmentData.Title;
            Prescriptor prescriptor = new Prescriptor(data.TreatmentData.Prescriptor.IdPrescriptorClinic, data.TreatmentData.Prescriptor.Clave, data.TreatmentData.Prescriptor.Email);
            o.TreatmentData.SetPrescriptor(prescriptor);
            // The sex string goes through the string overload of ConvertSexType. "F" or "f" gives
            // Female, and any other text, including an empty string, gives Male.
            Patient patient = new Patient(data.TreatmentData.Patient.IdPatientClinic, data.TreatmentData.Patient.PatientName, data.TreatmentData.Patient.PatientLastName, data.TreatmentData.Patient.BirthDay, ConvertSexType(data.TreatmentData.Patient.Sex), (Race)data.TreatmentData.Patient.Race, data.TreatmentData.Patient.Observ);
            o.TreatmentData.SetPatient(patient);
            o.IsLocked = data.IsLocked;
            // The consultant is filled field by field into the object the new treatment already
            // holds, rather than being replaced.
            o.TreatmentData.Consultant.Id = data.TreatmentData.Consultant.Id;
            o.TreatmentData.Consultant.IPConsultant = data.TreatmentData.Consultant.IPConsultant;
            o.TreatmentData.Consultant.NameConsultant = data.TreatmentData.Consultant.NameConsultant;
            foreach (StudyDescriptor studyDescriptor in data.ListStudyDescriptor)
            {
                // An id that the model cannot resolve gives null. The study then gets a
                // placeholder type with an empty Guid, and still keeps the descriptor's study
                // id.
                StudyType studyType = (StudyType)giocondaModelParameter.FindElementByGuid(studyDescriptor.IdStudyType);
                Study study;
                if (studyType == null)
                {
                    studyType = new StudyType() { Id = Guid.Empty };
                    study = new Study(studyType) { Id = studyDescriptor.IdStudy };
                }
                else
                    study = new Study(studyType) { Id = studyDescriptor.IdStudy };
                study.Date = studyDescriptor.Date;
                study.Notes = studyDescriptor.Notes;
                study.StudyState = (StudyState)studyDescriptor.StudyState;
                study.Title = studyDescriptor.Title;
                study.IdPatient_ExplorationClinic = studyDescriptor.IdPaciente_ExploracionClinic;
                Exploration exploration = new Exploration(studyDescriptor.IdExplorationClinic, studyDescriptor.ExplorationClinicTypeName);
                study.SetExploration(exploration);
                // The study joins the treatment before its pages, images and layers are filled,
                // and the later steps add to this same object.
                o.StudyCollection.Add(study);
                if (studyDescriptor.ReportPages != null)
                {
                    foreach (Guid pageId in studyDescriptor.ReportPages)
                    {
                        // Every listed page id must exist in the model's Pages, since First throws
                        // InvalidOperationException when nothing matches.
                        Page page = giocondaModelParameter.Pages.Where(e => e.Id.Equals(pageId)).First();
                        study.ReportPages.Add(page);
                    }
                }
                foreach (CalibratedImageDescriptor calibratedImageDescriptor in studyDescriptor.ListCalibratedImageDescriptor)
                {
                    // The image type is looked up in the model by id. RelativeOrAbsolute lets the
                    // stored URI string be either a relative path or an absolute URI.
                    CalibratedImage calibratedImage = new CalibratedImage((ImageType)giocondaModelParameter.FindElementByGuid(calibratedImageDescriptor.IdImageType)) { Id = calibratedImageDescriptor.IdCalibratedImage, Dpi = calibratedImageDescriptor.Dpi, Notes = calibratedImageDescriptor.Notes, Uri = new Uri(calibratedImageDescriptor.UriString, UriKind.RelativeOrAbsolute) };
                    foreach (KeyValuePair<string, double> imageSetting in calibratedImageDescriptor.ImageSettingsDictionariesDescriptor.DictionarySettings)
                    {
                        calibratedImage.ImageSettings.Add(imageSetting.Key, imageSetting.Value);
                    }
                    study.Images.Add(calibratedImage);
                }
                LayerStudyDescriptor layersStudyDescriptor = studyDescriptor.LayerStudyDescriptor;
                // Without a layer descriptor, the study keeps the LayersStudy it was created with.
                if (layersStudyDescriptor != null)
                {
                    study.LayersStudy.Id = layersStudyDescriptor.IdLayersStudy;
                    study.LayersStudy.IsMainImageVisible = layersStudyDescriptor.IsMainImageVisible;
                    study.LayersStudy.IsSecundaryImageVisible = layersStudyDescriptor.IsSecundaryImageVisible;
                    study.LayersStudy.SecundaryImageOpacity = layersStudyDescriptor.SecundaryImageOpacity;
                    study.LayersStudy.AnalysisType = (AnalysisType)giocondaModelParameter.FindElementByGuid(layersStudyDescriptor.IdAnalysisType);
                    // Each study gets a new context with an empty entity list, so entities loaded
                    // for one study are never matched against another study's layers.
                    ModelAndLoadedEntities modelAndLoadedEntities = new ModelAndLoadedEntities(giocondaModelParameter, new List<Entity>(), study.LayersStudy, o);
                    ConvertDistinctivePointLayerToDescriptor distinctivePointLayerConverter = new ConvertDistinctivePointLayerToDescriptor();
                    // The distinctive point layer is rebuilt first. Its ConvertBack fills
                    // LoadedEntities, which the analysis and global layer converters and the
                    // linking pass below then use.
                    study.LayersStudy.SetDistinctivePointLayer((DistinctivePointLayer)distinctivePointLayerConverter.ConvertBack(layersStudyDescriptor.DistinctivePointLayerDescriptor, null, modelAndLoadedEntities, null));
                    // Keeps the context pointing at this study's layer set before the analysis and
                    // global layers are rebuilt with it.
                    modelAndLoadedEntities.LayersStudy = study.LayersStudy;
                    ConvertAnalisysLayerToDescriptor analisysLayerConverter = new ConvertAnalisysLayerToDescriptor();
                    foreach (AnalisysLayerDescriptor alDesc in layersStudyDescriptor.ListAnalisysLayerDescriptor)
                    {
                        AnalysisLayer analysislayer = (AnalysisLayer)analisysLayerConverter.ConvertBack(alDesc, null, modelAndLoadedEntities, null);
                        study.LayersStudy.AnalysisLayersCollection.Add(analysislayer);
                    }
                    ConvertGlobalLayerToDescriptor globalLayerConverter = new ConvertGlobalLayerToDescriptor();
                    foreach (GlobalLayerDescriptor alDesc in layersStudyDescriptor.ListGlobalLayerDescriptor)
                    {
                        GlobalLayer globalLayer = (GlobalLayer)globalLayerConverter.ConvertBack(alDesc, null, modelAndLoadedEntities, null);
                        study.LayersStudy.GlobalLayerCollection.Add(globalLayer);
                    }
                    // Links every loaded entity to each analysis layer whose analysis holds a
                    // contour, structure or guideline with the id of the entity's bound taxonomy
                    // element. Each loaded entity is read as a BoundEntity. The Contains checks
                    // keep an entity at most once per layer: an entity bound to contour X is added
                    // to every layer whose analysis lists X, but only once to each.
                    foreach (AnalysisLayer al in study.LayersStudy.AnalysisLayersCollection)
                    {
                        foreach (BoundEntity entity in modelAndLoadedEntities.LoadedEntities)
                        {
                            foreach (Contour c in al.Analysis.Contours)
                            {
                                if (c.Id.Equals(entity.BoundTaxonomyElement.Id))
                                {
                                    if (!al.Entities.Contains(entity))
                                        al.Entities.Add(entity);
                                }
                            }
                            foreach (Structure s in al.Analysis.Structures)
                            {
                                if (s.Id.Equals(entity.BoundTaxonomyElement.Id))
                                {
                                    if (!al.Entities.Contains(entity))
                                        al.Entities.Add(entity);
                                }
                            }
                            foreach (Guideline l in al.Analysis.GuideLines)
                            {
                                if (l.Id.Equals(entity.BoundTaxonomyElement.Id))
                                {
                                    if (!al.Entities.Contains(entity))
                                        al.Entities.Add(entity);
                                }
                            }
                        }
                    }
                    // UpdateParent runs only after every layer of this study has been rebuilt and
                    // linked.
                    foreach (DistinctivePointEntity entity in study.LayersStudy.DistinctivePointLayer.Entities)
                    {
                        entity.UpdateParent();
                    }
                }

            }
            return o;
        }

        /// <summary>
        /// Maps the transfer string to Sex. "F" and "f" give Female, "M" and "m" give Male, and
        /// every other value, null included, falls to the default and gives Male.
        /// </summary>
        private static Sex ConvertSexType(string sex)
        {
            Sex result;
            switch (sex)
            {
                case "F":
                case "f":
                    result = Sex.Female;
                    break;
                case "M":
                case "m":
                    result = Sex.Male;
                    break;
                default:
                    result = Sex.Male;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Maps Sex to "F" or "M". Any other enum value leaves the empty string, which the string
        /// overload then reads back as Male.
        /// </summary>
        private static string ConvertSexType(Sex sex)
        {
            string result = "";
            switch (sex)
            {
                case Sex.Female:
                    result = "F";
                    break;
                case Sex.Male:
                    result = "M";
                    break;
                default:
                    break;
            }
            return result;
        }
    }

    /// <summary>
    /// Carries shared state through one study's rebuild as the converter parameter: the model for
    /// id lookups, the list of entities loaded so far, the layer set being filled and the treatment
    /// being built. LoadedEntities is the list that the layer converters add to and the linking
    /// pass reads.
    /// </summary>
    class ModelAndLoadedEntities
    {
        public ModelAndLoadedEntities(GiocondaModel giocondaModel, List<Entity> loadedEntities, LayersStudy layersStudy, Models.Treatment.Treatment treatment)
        {
            this.GiocondaModel = giocondaModel;
            this.LoadedEntities = loadedEntities;
            this.LayersStudy = layersStudy;
            this.Treatment = treatment;
        }

        public GiocondaModel GiocondaModel { get; set; }
        public List<Entity> LoadedEntities { get; set; }
        public LayersStudy LayersStudy { get; set; }
        public Models.Treatment.Treatment Treatment { get; set; }

    }
}

/*
 * Turns a collection of studies into a list of study descriptors. For each study it converts the
 * images and the layer set through their own converters and copies the scalar fields. Related
 * objects (study type, exploration, report pages) are replaced by their ids, which the treatment
 * rebuild later resolves against the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Data;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;

namespace Zenvidor.Panacea.Gioconda.Data.Treatment.Converters
{
    [ValueConversion(typeof(System.Collections.Generic.ICollection<Study>), typeof(List<StudyDescriptor>))]
    public class ConvertStudyCollectionToDescriptor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ICollection<Study> data = (ICollection<Study>)value;
            List<StudyDescriptor> o = new List<StudyDescriptor>();
            foreach (Study study in data)
            {
                ConvertCallibratedImageCollectionToDescriptor imageConverter = new ConvertCallibratedImageCollectionToDescriptor();
                // The image converter must return a List<CalibratedImageDescriptor>, since the
                // result is cast to that type and then turned into an array.
                List<CalibratedImageDescriptor> imagesDescriptors = (List<CalibratedImageDescriptor>)imageConverter.Convert(study.Images, null, null, null);
                ConvertLayersStudyToDescriptor layerConverter = new ConvertLayersStudyToDescriptor();
                LayerStudyDescriptor layerStudyDescriptor = (LayerStudyDescriptor)layerConverter.Convert(study.LayersStudy, null, null, null);
                StudyDescriptor studyDescriptor = new StudyDescriptor();
                studyDescriptor.IdStudy = study.Id;
                studyDescriptor.Date = study.Date;
                studyDescriptor.Notes = study.Notes;
                studyDescriptor.Title = study.Title;
                // The state is sent as a byte, so its enum values have to lie in 0 to 255. The
                // rebuild casts the byte back to StudyState.
                studyDescriptor.StudyState = (byte)study.StudyState;
                // StudyType and Exploration must be non-null here, because only their ids and the
                // exploration type name are sent.
                studyDescriptor.IdStudyType = study.StudyType.Id;
                studyDescriptor.IdExplorationClinic = study.Exploration.IdExplorationClinic;
                studyDescriptor.IdPaciente_ExploracionClinic = study.IdPatient_ExplorationClinic;
                studyDescriptor.ListCalibratedImageDescriptor = imagesDescriptors.ToArray();
                studyDescriptor.LayerStudyDescriptor = layerStudyDescriptor;
                studyDescriptor.ExplorationClinicTypeName = study.Exploration.ExplorationType;
                // A study without report pages leaves ReportPages unset on the descriptor, and the
                // rebuild skips the page lookup when it finds it null. Pages go out as ids only:
                // two pages give a two-element Guid array in the same order.
                if (study.ReportPages != null)
                {
                    List<Guid> pagesIds = new List<Guid>();
                    foreach (Page page in study.ReportPages)
                    {
                        pagesIds.Add(page.Id);
                    }
                    studyDescriptor.ReportPages = pagesIds.ToArray();
                }
                o.Add(studyDescriptor);                
            }
            return o;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            List<StudyDescriptor> studyDescriptorList = (List<StudyDescriptor>)value;
            return new List<Study>();
        }
    }
}

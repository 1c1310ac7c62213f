/*
 * Holds one patient's exploration record for display and converts it to and from a serializable
 * form. ExplorationPatientClinic keeps brushes, colors and computed display strings.
 * ToSerializable copies it into ExplorationPatientClinicConverted, which stores colors as text and
 * snapshots each computed string. Unconvert rebuilds a live object by parsing those strings back
 * with ColorConverter. Setting IdClinica reads the "Clinics" dictionary from the application's
 * Properties to fill in the clinic name and brush. Only SuperpositionColor raises PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    public class ExplorationPatientClinic : INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults to black. The converted constructor overwrites this field directly, so
        /// restoring a color raises no PropertyChanged.
        /// </summary>
        private Color _colorSuperposicion = Colors.Black;
        /// <summary>
        /// Starts empty, so StudyTypeText yields only the id suffix when never set, for example "
        /// (12-7)".
        /// </summary>
        private string _studyTypeText = "";
        private int _idClinica;

        public ExplorationPatientClinic()
        {

        }

        /// <summary>
        /// Builds a fresh record from separate values; StudyStateEnum, IdTreatment, the brushes and
        /// the visibilities keep their type defaults.
        /// </summary>
        public ExplorationPatientClinic(int idPatient, string namePatient, string lastNamePatient,
            DateTime? birthDate, Sex sex, Race racePatient, int idExplorationPatient,
            int idExploration, string keyExploration, int idPrescriptor, string keyPrescriptor,DateTime explorationDate,
            string ipConsultant, string notes, int idClinica)
        {
            IdPatient = idPatient;
            NamePatient = namePatient;
            LastNamePatient = lastNamePatient;
            // A null birth date leaves BirthDatePatient at DateTime's default value, which Age and
            // BirthDatePatientString then work from.
            if (birthDate.HasValue)
            {
                BirthDatePatient = birthDate.Value;
            }
            SexPatient = sex;
            RacePatient = racePatient;
            IdExplorationPatientClinic = idExplorationPatient;
            IdExploration = idExploration;
            KeyExploration = keyExploration;
            IdPrescriptor = idPrescriptor;
            KeyPrescriptor = keyPrescriptor;
            ExplorationDate = explorationDate;
            IsLoked = false;
            IpConsultant = ipConsultant;
            Notes = notes;
            // The setter also fills ClinicaString and ClinicaColor when the application holds a
            // "Clinics" entry.
            IdClinica = idClinica;

        }

        /// <summary>
        /// Rebuilds a live record from the serializable form. IpConsultant, IdStudyType and
        /// IdConfiguration are not carried by that form and stay at their defaults. StudyTypeText
        /// is not assigned, so its stored text stays empty.
        /// </summary>
        public ExplorationPatientClinic(ExplorationPatientClinicConverted converted)
        {
            // Parses the text that Color.ToString wrote in the converted form, a "#AARRGGBB"
            // string, back into a Color.
            _colorSuperposicion = (Color) ColorConverter.ConvertFromString(converted.SuperpositionColor);
            IdPatient = converted.IdPatient;
            NamePatient = converted.NamePatient;
            LastNamePatient = converted.LastNamePatient;
            BirthDatePatient = converted.BirthDatePatient;
            SexPatient = converted.SexPatient;
            RacePatient = converted.RacePatient;
            IdExplorationPatientClinic = converted.IdExplorationPatientClinic;
            IdExploration = converted.IdExploration;
            KeyExploration = converted.KeyExploration;
            IdPrescriptor = converted.IdPrescriptor;
            KeyPrescriptor = converted.KeyPrescriptor;
            IsLoked = converted.IsLoked;
            IdTreatment = converted.IdTreatment;
            ExplorationDate = converted.ExplorationDate;
            StudyStateEnum = converted.StudyStateEnum;
            // A null or empty color string means no brush, matching the null check made when
            // converting.
            if (!string.IsNullOrEmpty(converted.OverColor))
            {
                OverColor = new SolidColorBrush((Color) ColorConverter.ConvertFromString(converted.OverColor));
            }
            else
            {
                OverColor = null;
            }
            if (!string.IsNullOrEmpty(converted.TimeColor))
            {
                TimeColor = new SolidColorBrush((Color) ColorConverter.ConvertFromString(converted.TimeColor));
            }
            else
            {
                TimeColor = null;
            }
            TimeColorVisibility = converted.TimeColorVisibility;
            LabelTeletrabajoVisibility = converted.LabelTeletrabajoVisibility;
            Notes = converted.Notes;
            ToolTip = converted.ToolTip;
            // ClinicaString and ClinicaColor are not copied; assigning IdClinica recomputes them
            // through its setter, which matters because ClinicaColor is not serialized.
            IdClinica = converted.IdClinica;

        }

        public int IdPatient { get; set; }
        public string NamePatient { get; set; }
        public string LastNamePatient { get; set; }
        public DateTime BirthDatePatient { get; set; }
        public Sex SexPatient { get; set; }
        public System.Windows.Media.ImageSource ImageSourceLocked
        {
            get { 
                 // While locked, every read builds a new BitmapImage from a pack URI pointing into
                 // this assembly's resources; while unlocked the result is null.
                 if (IsLoked)
            return new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/" + typeof(ExplorationPatientClinic).Assembly.GetName().Name + ";component/MixedClasses/img/candado.png"));
                 else
                 {
                     return null;
                 }
            }
        }
        public string StringSexPatient { get {
            // Female and Male map to short bracketed tags; any other value falls through the
            // switch to a fixed fallback text.
            switch (SexPatient)
            {

                case Sex.Female:
                    {
                        return " {M} ";
                    }
                case Sex.Male:
                    {
                        return " {H} ";
                    }
            }
            return "Pero comor no tienes sessso";
        } }
        public Race RacePatient { get; set; }
        public int IdExplorationPatientClinic { get; set; }
        public int IdExploration { get; set; }
        public string KeyExploration { get; set; }
        public int IdPrescriptor { get; set; }
        public string KeyPrescriptor { get; set; }
        public bool IsLoked { get; set; }
        public string IpConsultant { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// The getter appends both ids to the stored text, so text "Study" with ids 12 and 7 gives
        /// "Study (12-7)". The setter stores only the raw text.
        /// </summary>
        public string StudyTypeText { get { return _studyTypeText + " (" + IdExplorationPatientClinic + "-" + IdExploration + ")"; } set { _studyTypeText = value; } }
        public Guid? IdStudyType { get; set; }
        public Guid? IdConfiguration { get; set; }
        public Guid IdTreatment { get; set; }
        public DateTime ExplorationDate { get; set; }

        public System.Windows.Media.Brush ColorEntregado {
            get 
            {
                // Discarded studies get a fixed brush parsed from hex, and states ordered before
                // Handed in the enum get red. Handed and every later state get a second hex-parsed
                // brush. Each read builds a new brush, except for the shared red one.
                if (StudyStateEnum == StudyState.Discart)
                {
                    return
                            new System.Windows.Media.SolidColorBrush(
                                (System.Windows.Media.Color) 
                                System.Windows.Media.ColorConverter.ConvertFromString("#FFA67326"));
                }
                else if (StudyStateEnum < StudyState.Handed)
                {
                    return System.Windows.Media.Brushes.Red;
                }
                else
                {
                    return
                            new System.Windows.Media.SolidColorBrush(
                                (System.Windows.Media.Color)
                                System.Windows.Media.ColorConverter.ConvertFromString("#FF666666"));
                }
            }
        }
        public string DatosSexoEdadString {
            get
            {
                // Joins the short birth date, the sex tag and the "years/months" value from Age,
                // then a fixed suffix.
                return BirthDatePatientString + StringSexPatient + " " + Age+" años";
            }
        }
        public string FullName
        {
            get
            {
                return LastNamePatient + ", " + NamePatient;
            }
        }
        public string ExplorationDateString
        {
            // ToShortDateString follows the current culture, so this string and
            // BirthDatePatientString vary with the machine's settings.
            get { return ExplorationDate.ToShortDateString(); }
        }
        public string BirthDatePatientString { get { return BirthDatePatient.ToShortDateString(); } }
        public string Age
        {
            
            get
            {
                // Gives whole years and leftover months as "years/months". Months is the month
                // difference, minus one when today's day is before the birth day. A negative month
                // count borrows one year.
                int monthsResult = Convert.ToInt16(DateTime.Now.Month - BirthDatePatient.Month);
                if (DateTime.Now.Day < BirthDatePatient.Day)
                {
                    monthsResult--;
                }
                int yearsResult = Convert.ToInt16(DateTime.Now.Year - BirthDatePatient.Year);
                // For example, birth month 5 day 20 and today month 3 day 10, with the years 34
                // apart: months is 3-5 = -2, then -3 because of the day, years drops from 34 to
                // 33, months becomes 12-3 = 9, and the result is "33/9".
                yearsResult = monthsResult < 0 ? yearsResult - 1 : yearsResult;
                monthsResult = monthsResult < 0 ? 12 + monthsResult : monthsResult;
                return Convert.ToString(yearsResult) + "/" + Convert.ToString(monthsResult);
            }
        }
        public string StudyStateString
        {
            get
            {
                // Known states map to fixed Spanish display labels. Any other value falls back to
                // its enum name, and Enum.GetName returns null for a value the enum does not
                // define.
                switch (StudyStateEnum)
                {
                    case StudyState.ReadyForStudy:
                        return "Preparado para estudio";
                    case StudyState.CalibratedImages:
                        return "Imágenes Calibradas";
                    case StudyState.Contours:
                        return "Contornos Realizados";
                    case StudyState.Done:
                        return "Realizado";
                    case StudyState.Handed:
                        return "Entregado";
                    case StudyState.Pending:
                        return "Pendiente";
                    case StudyState.Verified:
                        return "Verificado";
                    case StudyState.Printed:
                        return "Impreso";
                    case StudyState.Discart:
                        return "Descartado";
                }
                return Enum.GetName(StudyStateEnum.GetType(), StudyStateEnum);
            }
        }
        public StudyState StudyStateEnum { get; set; }
        public System.Windows.Media.Brush OverColor { get; set; }

        public Color SuperpositionColor
        {
            get { return _colorSuperposicion; }
            set
            {
                _colorSuperposicion = value;
                // The handler is copied to a local before the null check so it cannot become null
                // between the check and the call. The event is raised even when the new color
                // equals the old one.
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("SuperpositionColor"));
                }
            }
        }

        public System.Windows.Media.Brush TimeColor { get; set; }

        public System.Windows.Visibility TimeColorVisibility { get; set; }
        public System.Windows.Visibility LabelTeletrabajoVisibility { get; set; }
        public System.Windows.Visibility InicializadoVisibility { get {
            // Hidden only when both IdConfiguration and IdStudyType are null; if either is set,
            // the result is Visible.
            if (IdConfiguration == null && IdStudyType == null)
            {
                return System.Windows.Visibility.Hidden;
            }
            else
            {
                return System.Windows.Visibility.Visible;
            }
        } }
        public string ToolTip { get; set; }

        public int IdClinica
        {
            get
            {
                return _idClinica;
            }
            set
            {
                _idClinica = value;
                // Without a "Clinics" entry in Application.Current.Properties, only the id is
                // stored, and ClinicaString and ClinicaColor keep their previous values.
                if(System.Windows.Application.Current.Properties.Contains("Clinics"))
                {
                    var clinics = (System.Collections.Generic.Dictionary<int, Zenvidor.Panacea.Gioconda.GiocondaServiceReference.ClinicaDescriptor>)System.Windows.Application.Current.Properties["Clinics"];
                    // An id missing from the dictionary makes the indexer throw
                    // KeyNotFoundException after _idClinica has already been updated. The clinic's
                    // color text is parsed by ColorConverter into a new brush.
                    ClinicaString = clinics[IdClinica].Name;
                    ClinicaColor=
                                new  System.Windows.Media.SolidColorBrush(
                                (System.Windows.Media.Color) 
                                System.Windows.Media.ColorConverter.ConvertFromString(clinics[IdClinica].Color));
                }
            }

        }
        public string ClinicaString { get; set; }
        public System.Windows.Media.SolidColorBrush ClinicaColor { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The snapshot is taken at call time, so computed strings such as Age and StudyStateString
        /// are frozen in the copy.
        /// </summary>
        public ExplorationPatientClinicConverted ToSerializable()
        {
            return new ExplorationPatientClinicConverted(this);
        }

    }

    /// <summary>
    /// Plain field holder marked Serializable. Brushes and colors are kept as color text, and the
    /// computed display strings are copied as values.
    /// </summary>
    [Serializable]
    public class ExplorationPatientClinicConverted
    {

        public ExplorationPatientClinicConverted(ExplorationPatientClinic explorationPatientClinic)
        {
            // Color.ToString gives the hex text that the reverse constructor parses back with
            // ColorConverter.
            SuperpositionColor = explorationPatientClinic.SuperpositionColor.ToString();
            IdPatient = explorationPatientClinic.IdPatient;
            NamePatient = explorationPatientClinic.NamePatient;
            LastNamePatient = explorationPatientClinic.LastNamePatient;
            BirthDatePatient = explorationPatientClinic.BirthDatePatient;
            SexPatient = explorationPatientClinic.SexPatient;
            StringSexPatient = explorationPatientClinic.StringSexPatient;
            RacePatient = explorationPatientClinic.RacePatient;
            IdExplorationPatientClinic = explorationPatientClinic.IdExplorationPatientClinic;
            IdExploration = explorationPatientClinic.IdExploration;
            KeyExploration = explorationPatientClinic.KeyExploration;
            IdPrescriptor = explorationPatientClinic.IdPrescriptor;
            KeyPrescriptor = explorationPatientClinic.KeyPrescriptor;
            IsLoked = explorationPatientClinic.IsLoked;
            StudyTypeText = explorationPatientClinic.StudyTypeText;
            IdTreatment = explorationPatientClinic.IdTreatment;
            ExplorationDate = explorationPatientClinic.ExplorationDate;
            Notes = explorationPatientClinic.Notes;
            IdClinica = explorationPatientClinic.IdClinica;
            // Each brush is cast to SolidColorBrush, so a brush of another type throws
            // InvalidCastException here; only the brush's Color is kept, as text.
            if (explorationPatientClinic.ColorEntregado != null)
            {
                ColorEntregado = ((System.Windows.Media.SolidColorBrush)explorationPatientClinic.ColorEntregado).Color.ToString();
            }
            else
            {
                ColorEntregado = null;
            }
            // Unconvert does not read these display strings back; the rebuilt object recomputes
            // them from its own fields on each read.
            DatosSexoEdadString = explorationPatientClinic.DatosSexoEdadString;
            FullName = explorationPatientClinic.FullName;
            ExplorationDateString = explorationPatientClinic.ExplorationDateString;
            BirthDatePatientString = explorationPatientClinic.BirthDatePatientString;
            Age = explorationPatientClinic.Age;
            StudyStateString = explorationPatientClinic.StudyStateString;
            StudyStateEnum = explorationPatientClinic.StudyStateEnum;
            if (explorationPatientClinic.OverColor != null)
            {
                OverColor = ((System.Windows.Media.SolidColorBrush)explorationPatientClinic.OverColor).Color.ToString();
            }
            else
            {
                OverColor = null;
            }
            if (explorationPatientClinic.TimeColor != null)
            {
                TimeColor = ((System.Windows.Media.SolidColorBrush)explorationPatientClinic.TimeColor).Color.ToString();
            }
            else
            {
                TimeColor = null;
            }
            TimeColorVisibility = explorationPatientClinic.TimeColorVisibility;
            LabelTeletrabajoVisibility = explorationPatientClinic.LabelTeletrabajoVisibility;
            ToolTip = explorationPatientClinic.ToolTip;
            ClinicaString = explorationPatientClinic.ClinicaString;
            // The brush is copied by reference, and because the field is NonSerialized it is lost
            // when this object is serialized.
            ClinicaColor = explorationPatientClinic.ClinicaColor;
        }

        public int IdPatient;
        public string NamePatient;
        public string LastNamePatient;
        public DateTime BirthDatePatient;
        public Sex SexPatient;
        public string StringSexPatient;
        public Race RacePatient;
        public int IdExplorationPatientClinic;
        public int IdExploration;
        public string KeyExploration;
        public int IdPrescriptor;
        public string KeyPrescriptor;
        public bool IsLoked;
        public string StudyTypeText;
        public Guid IdTreatment;
        public DateTime ExplorationDate;
        public string ColorEntregado;

        public string DatosSexoEdadString;
        public string FullName;
        public string ExplorationDateString;
        public string BirthDatePatientString;
        public string Age;
        public string StudyStateString;
        public StudyState StudyStateEnum;
        public string OverColor;
        public string SuperpositionColor;
        public string TimeColor;
        public System.Windows.Visibility TimeColorVisibility;
        public System.Windows.Visibility LabelTeletrabajoVisibility;
        public string ToolTip;
        public string Notes;
        public int IdClinica;
        public string ClinicaString;
        [NonSerialized]
        public System.Windows.Media.SolidColorBrush ClinicaColor;
        /// <summary>
        /// Inverse of ToSerializable, going through the ExplorationPatientClinic constructor that
        /// takes this form.
        /// </summary>
        public ExplorationPatientClinic Unconvert()
        {
            return new ExplorationPatientClinic(this);
        }
    }
}

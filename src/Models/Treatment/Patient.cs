/*
 * Patient record whose name, last name and birth date are WPF dependency properties and whose
 * other fields are plain properties. Age and Years both measure from BirthDay to a reference date,
 * or to the current clock when none is given. StringFormat builds a one-line summary from the
 * names, the birth date, a sex code and the result of Age. The public _forPrint strings are not
 * read or written anywhere in this class.
 */
using System;
using System.Windows;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    [Serializable]
    public class Patient : DependencyObject
    {
        #region Class members

        /// <summary>
        /// Uses plain PropertyMetadata with an empty-string default, so unlike the last name and
        /// birth date it carries no AffectsRender flag.
        /// </summary>
        public static DependencyProperty PatientNameProperty =
            DependencyProperty.Register("PatientName", typeof (string), typeof (Patient), new PropertyMetadata(string.Empty));

        public static DependencyProperty PatientLastNameProperty =
            DependencyProperty.Register("PatientLastName", typeof (string), typeof (Patient),
                                        new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The DateTime.Now default is evaluated once, when the type is initialized, so every
        /// patient whose birth date was never set shares that same instant.
        /// </summary>
        public static DependencyProperty PatientBirthDayProperty =
            DependencyProperty.Register("PatientBirthDay", typeof (DateTime), typeof (Patient),
                                        new FrameworkPropertyMetadata(DateTime.Now, FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion

        public string _forPrintName;
        public string _forPrintPatientLastName;
        public string _forPrintSex;
        public string _forPrintDateStudy;
        public string _forPrintBirthDate;
        public string _forPrintAge;
        public string _forPrintPrescriptorName;
        public string _forPrintNombreProyeccion;
        public string _forPrintReportName;

        public Patient()
        {
        }

        /// <summary>
        /// Mail is not set here and stays null until assigned.
        /// </summary>
        public Patient(int idPatientClinic, string patientName, string patientLastName, DateTime birthDay, Sex sex, Race race,
                       string observ)
        {
            IdPatientClinic = idPatientClinic;
            PatientName = patientName;
            PatientLastName = patientLastName;
            BirthDay = birthDay;
            Sex = sex;
            Race = race;
            Observ = observ;
        }

        ///<summary>Nombre del paciente</summary>
        public string PatientName
        {
            get { return GetValue(PatientNameProperty) as string; }
            set { SetValue(PatientNameProperty, value); }
        }

        ///<summary>Apellidos del paciente</summary>
        public string PatientLastName
        {
            get { return GetValue(PatientLastNameProperty) as string; }
            set { SetValue(PatientLastNameProperty, value); }
        }


        ///<summary>Fecha de nacimiento del paciente</summary>
        public DateTime BirthDay
        {
            get { return (DateTime) GetValue(PatientBirthDayProperty); }
            set { SetValue(PatientBirthDayProperty, value); }
        }

        public Sex Sex { get; set; }

        // Este es el identificador que asigna la clínica del paciente.
        public int IdPatientClinic { get; set; }

        public string Observ { get; set; }

        public Race Race { get; set; }

        public string Mail { get; set; }

        /// <summary>
        /// Builds "LastName, Name"; a null part concatenates as an empty string.
        /// </summary>
        public string FullName
        {
            get { return PatientLastName + ", " + PatientName; }
        }

        /// <summary>
        /// Counts whole months from month and year only, ignoring the day. Example: born March
        /// 2000, reference January 2024 gives months -2 and years 24, corrected to 23 and 10,
        /// returning "23/10". Any exception in the conversion returns "0".
        /// </summary>
        public string Age(DateTime? referenceDate)
        {
            DateTime now = referenceDate.HasValue ? referenceDate.Value : DateTime.Now;

            try
            {
                int months = Convert.ToInt16(now.Month - BirthDay.Month);
                int years = Convert.ToInt16(now.Year - BirthDay.Year);

                years = months < 0 ? years - 1 : years;
                months = months < 0 ? 12 + months : months;

                return Convert.ToString(years)  + "/" + Convert.ToString(months);
            }
            catch
            {
                return "0";
            }
        }

        /// <summary>
        /// Gives fractional years from month and year only; the month difference can be negative.
        /// Example: March 2000 to January 2024 gives 24 + (-2)/12 = 23.83.
        /// </summary>
        public double Years(DateTime? referenceDate)
        {
            DateTime now = referenceDate.HasValue ? referenceDate.Value : DateTime.Now;

            try
            {
                double years = now.Year - BirthDay.Year;
                double months = now.Month - BirthDay.Month;

                return years +  months / 12;
            }
            catch
            {
                return 0;
            }

        }

        /// <summary>
        /// Any Sex value other than Male gets the "M/F" code. The date uses the current culture's
        /// short format, so the result looks like "Last, Name 01/03/2000 {V/M} 23/10 años."
        /// </summary>
        public string StringFormat(DateTime? referenceDate)
        {
            string resultado = PatientLastName + ", " + PatientName + " " + BirthDay.ToShortDateString() + " {";
            if (Sex == Sex.Male)
            {
                resultado += "V/M";
            }
                
            else
            {
                    resultado += "M/F";
            }
                

            resultado = resultado + "} " + Age(referenceDate) + " " + "años.";
            return resultado;
        }
    }
}

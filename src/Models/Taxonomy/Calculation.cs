/*
 * Models a calculated result: an Operation to evaluate, texts for negative, positive and neutral
 * results, the structures involved and the actual parameters passed in. While IsMeasure is on, it
 * owns a MeasureStandardData table of norms keyed by sex, race and age range. GetKey finds the
 * patient's range through GetAgeRangeString, and StandardDataNext moves from one range to the next
 * one up. All range parsing expects text in the form "min#max".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenvidor.Panacea.Gioconda.Commons;


namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class Calculation : CalculatedElement
    {
        #region Public Properties

        public Operation Operation { get; set; }
        public String NegativeResultDescription { get; set; }
        public String PositiveResultDescription { get; set; }
        public String NeutralResultDescription { get; set; }
        public MeasureStandardData MeasureStandardData { get { return _measureStandardData; } }

        /// <summary>
        /// Turning this on creates an empty standard table only when none exists, so norms already
        /// entered survive setting it to true twice. Turning it off discards the table, after which
        /// MeasureStandardData returns null.
        /// </summary>
        public bool IsMeasure
        {
            get { return _isMeasure; }
            set
            {
                _isMeasure = value;
                if (value)
                {
                    {
                        if (_measureStandardData == null)
                        {
                            _measureStandardData = new MeasureStandardData();
                        }
                    }
                }
                else
                {
                    _measureStandardData = null;
                }
            }
        }

        /// <summary>
        /// Recreates the list whenever the field is null, so this getter never returns null.
        /// </summary>
        public List<Structure> StructureList
        {
            get
            {
                if (_structureList == null)
                {
                    _structureList = new List<Structure>();
                }
                return _structureList;
            }
        }

        public IList<ActualParameter> ActualParameterCollection { get { return _actualParameterCollection; } }
        

        #endregion Public Properties

        #region Private

        readonly IList<ActualParameter> _actualParameterCollection = new List<ActualParameter>();
        private bool _isMeasure;
        private MeasureStandardData _measureStandardData = new MeasureStandardData();
        private List<Structure> _structureList = new List<Structure>();

        public bool IsGrow { set; get; }

        /// <summary>
        /// Age is elapsed days divided by 365.0, so 3650 days gives 10.0. Only keys of the given
        /// sex are scanned; race is ignored. The first range that holds the age wins, with min
        /// inclusive and max exclusive, so 10.0 matches "8#12" but not "6#10". A range that cannot
        /// be parsed is logged and skipped. If nothing matches, the miss is logged and the AgeRange
        /// of the first key in dictionary order is returned.
        /// </summary>
        public string GetAgeRangeString(DateTime birthDate, DateTime refenceDate, Sex sex)
        {
            var edad = (refenceDate - birthDate).Days / 365.0;
            if (_measureStandardData != null)
            {
                foreach (StandardKey standardKey in _measureStandardData.Keys)
                {
                    if (standardKey.Sex == sex)
                    {
                        try
                        {
                            var min = System.Convert.ToDouble(standardKey.AgeRange.Split('#')[0], CultureInfo.InvariantCulture);
                            var max = System.Convert.ToDouble(standardKey.AgeRange.Split('#')[1], CultureInfo.InvariantCulture);
                            if ((edad >= min) && (edad < max))
                            {
                                return standardKey.AgeRange;
                            }
                        }
                        catch
                        {
                           Log.AddException(new Exception("El rango de edad no tiene el formato correcto 00.00#00.00 :"+ Name));
                        }
                    }
                }
                Log.AddException(new Exception("La edad del paciente excede los rangos de edad introducidos en la medida :" + Name));
            }
            return _measureStandardData == null ? null : _measureStandardData.Keys.FirstOrDefault().AgeRange;
        }

        /// <summary>
        /// Counts the age ranges defined for Male with Race.Blanca; entries for other sex and race
        /// combinations are not counted.
        /// </summary>
        public int GetRangeNumber()
        {
            var c = 0;
            foreach (var standardKey in _measureStandardData.Keys)
            {
                if ((standardKey.Sex == Sex.Male) && (standardKey.Race == Race.Blanca))
                {
                    c++;
                }
            }
            return c;
        }

        /// <summary>
        /// Collects the entries with the key's race and sex, sorted by MinAge, and returns the
        /// entry after the one whose MinAge equals key.MinAge. With ranges 6#9, 9#12 and 12#15 and
        /// a key at 9, the 12#15 data is returned. If the key is the last range or is not found,
        /// the last entry is returned. With no matching entries, a zero StandardData is returned.
        /// Two ranges with the same MinAge make SortedDictionary.Add throw.
        /// </summary>
        public StandardData StandardDataNext(StandardKey key)
        {
            StandardData standardDataNext = new StandardData();
            System.Collections.Generic.SortedDictionary<double, StandardData> ageWithStandardData = new SortedDictionary<double, StandardData>();
            foreach (StandardKey age in MeasureStandardData.Keys)
            {
                if ((age.Race == key.Race) && (age.Sex == key.Sex))
                {
                    ageWithStandardData.Add(age.MinAge, MeasureStandardData[age]);
                }
            }

            bool find = false;
            bool next = false;

            foreach (double age in ageWithStandardData.Keys)
            {
                if(!find)
                    standardDataNext = ageWithStandardData[age];
                if (next)
                {
                    find = true;
                    next = false;
                }

                if (key.MinAge == age)
                    next = true;

            }

            return standardDataNext;
        }

        /// <summary>
        /// The age range comes from GetAgeRangeString, which matches on sex alone, so race only
        /// affects later lookups with this key.
        /// </summary>
        public StandardKey  GetKey(Sex sex, Race race, DateTime birthDay, DateTime date)
        {
            StandardKey key = new StandardKey();
            key.Sex = sex;
            key.Race = race;
            key.AgeRange = GetAgeRangeString(birthDay, date, key.Sex);

            return key;
        }

        #endregion Private
    }
}

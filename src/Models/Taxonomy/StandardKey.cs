/*
 * Identifies one norm entry by race, sex, and an age range stored as text in the form "min#max".
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public struct StandardKey 
    {
        public Race Race { get; set; }
        public Sex Sex { get; set; }
        public String AgeRange { get; set; }

        /// <summary>
        /// Both bounds are parsed from AgeRange on every read, with a dot as decimal separator
        /// whatever the culture, so "6.5#9" gives MinAge 6.5 and MaxAge 9.
        /// </summary>
        public double MinAge
        {
            get
            {
                var ret = AgeRange.Split('#');
                return System.Convert.ToDouble(ret[0], System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public double MaxAge
        {
            get
            {
                var ret = AgeRange.Split('#');
                return System.Convert.ToDouble(ret[1], System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}

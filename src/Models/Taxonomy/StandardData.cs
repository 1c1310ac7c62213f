/*
 * One norm entry: the normal value and its deviation for a standard key.
 */
using System;


namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public struct StandardData 
    {

        public double Normal { get; set; }
        public double Deviation { get; set; }
    }
}

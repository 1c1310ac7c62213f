/*
 * Serializable record that pairs a clinic exploration id with its type text. Name and ToString
 * both return that type, so any list showing this object displays the type.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    [Serializable]
    public class Exploration
    {
        public Exploration()
        {
            // Starts with id 0 and an empty type rather than null, so ToString returns text on a
            // new instance.
            this.IdExplorationClinic = 0;
            this.ExplorationType = "";
        }

        public Exploration(int idExplorationClinic, string explorationType)
        {
            this.IdExplorationClinic = idExplorationClinic;
            this.ExplorationType = explorationType;
        }

        public int IdExplorationClinic
        {
            get;
            set;
        }

        public string ExplorationType
        {
            get;
            set;
        }

        public string Name
        {
            get { return ExplorationType; }
        }

        public override string ToString()
        {
            return Name;
        }

    }
}

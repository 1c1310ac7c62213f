/*
 * Values shared by the log: how much it writes (VerboseModes, numbered as VerboseMode.txt writes
 * them: 0, 1, 2 and 4) and the kind of each entry (EntryType), from exceptions down to extended
 * information.
 */
namespace Zenvidor.Panacea.Gioconda.Commons
{
    public static class Constants
    {
        public enum VerboseModes { None = 0, Default = 1, Extended = 2, Complete = 4 }

        public enum EntryType { WarningException, Warning, Information, InformationExtended }
    }
}

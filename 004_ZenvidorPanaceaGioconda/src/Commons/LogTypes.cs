/*
 * Enumerates log categories and verbosity levels passed with each log entry.
 */
namespace Zenvidor.Panacea.Gioconda.Commons
{
    public enum LogType { Default, Script, BBDD }

    public enum VerboseMode { None, Default, Extended, Complete }
}

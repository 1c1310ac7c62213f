/*
 * Enumerates log categories and verbosity levels passed with each log entry. Log.AddEntry writes
 * only the Default, Extended and Complete levels (and errors at any level).
 */
namespace Zenvidor.Panacea.Gioconda.Commons
{
    public enum LogType { Default, Script, BBDD, Info, INFO, Information, MENU, FullLog, Error, ERROR, WARNING, FUNCTIONAL_LOG, Report, Api_Core_Event }

    public enum VerboseMode { None, Default, Extended, Complete, Low, Basic, MostMinimal, SomeDetails, Normal, NORMAL, Medium, High, DEBUG, Debug, VERBOSE, Engineer, Maintainer, EXECUTION, STRUCTURAL, OPERATIVE, PRODUCTION, LIGHTPRODUCTION, ApplicationState, ApplicationProcess, ApplicationProcessShort, Layout }
}

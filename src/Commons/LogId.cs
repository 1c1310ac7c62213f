/*
 * Codes of the log entries the study editor writes (its window opened or closed, an editor
 * action that failed, which takes the exception code -1001 of the other exception entries);
 * Log.AddEntry and Log.AddException take them as their int code.
 */
namespace Zenvidor.Panacea.Gioconda.Commons
{
    public static class LogId
    {
        public const int Ui_Window_Event_Open = 1;
        public const int Ui_Window_Event_Close = 2;
        public const int Common_Obj_Do = -1001;
    }
}

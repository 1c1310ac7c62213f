/*
 * The kind of a CustomMessage: it picks the icon shown beside the text and, for OldCase, the row of
 * buttons. The members are the ones the callers of CustomMessage.Show name.
 */
namespace System.Windows
{
    public enum CustomMessageType
    {
        Alert,
        Alerta,
        Confirm,
        ConfirmDelete,
        Critical,
        Done,
        Eliminacion,
        EliminacionElementos,
        Error,
        Exclamation,
        ExportarReport,
        Guardado,
        Idea,
        ImportarReport,
        Info,
        Informacion,
        Information,
        Note,
        OkOnly,
        OldCase,
        Pregunta,
        QUESTION,
        Question,
        Success,
        Validacion,
        Warning,
        Warrning
    }
}

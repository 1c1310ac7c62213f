/*
 * Callback of GestionaRequest: hands a request's result, or the Exception it ended with,
 * to the caller that started it.
 */
namespace Zenvidor.Panacea.Gioconda.GestionaLinkService
{
    public delegate void ResultHandler(GestionaRequest gestionaRequest, object result);
}

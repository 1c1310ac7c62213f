/*
 * Callback of GestionaRequest: the bytes of a request's body written so far, out of
 * totalBytes.
 */
namespace Zenvidor.Panacea.Gioconda.GestionaLinkService
{
    public delegate void WrittenBytesHandler(GestionaRequest gestionaRequest, long writtenBytes, long totalBytes);
}

/*
 * Callback of GestionaRequest: the bytes of an answer read so far; totalBytes is -1 when
 * the server sends no length. GestionaRequest also posts its written-bytes reports as this type.
 */
namespace Zenvidor.Panacea.Gioconda.GestionaLinkService
{
    public delegate void ReadedBytesHandler(GestionaRequest gestionaRequest, long readedBytes, long totalBytes);
}

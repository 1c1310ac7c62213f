using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    /// <summary>
    /// Evento que muestra la ventana con las imágenes del estudio.
    /// </summary>
    public delegate void ShowVisorImagenesEvent(Study study);
}

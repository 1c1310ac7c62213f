using System.Windows.Controls.Primitives;

namespace Zenvidor.Panacea.Gioconda.Editing.AuxClasses
{
    /// <summary>
    /// Método que añade un manejador de eventos a un botón que no está en el xaml de GiocondaWindow.
    /// Habitualmente son herramientas creadas en el constructor del DatabaseTools a medida que se cargan
    /// más editores que estaban ocultos.
    /// </summary>
    public delegate void AddCustomHandlerHandler(ToggleButton button);
}

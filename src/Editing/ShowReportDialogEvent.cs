using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using System.Windows;
namespace Zenvidor.Panacea.Gioconda.Editing
{
    /// <summary>
    /// Evento que muestra el reporte que se utiliza como PAC y que anteriormente usaba el módulo PAC
    /// </summary>
    public delegate void ShowReportDialogEvent(Study study, Point inkCanvasSize, GiocondaWindow thisWindow);
}

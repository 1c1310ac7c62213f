/*
 * Keys for STO values: State first, then the initial profile and tissue points, then the Maxilar,
 * Mandibula and Mentoplastia shift entries; values run upward from 0 in declaration order.
 */
using Zenvidor.Panacea.Gioconda.Models.Preferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public enum STOValueType
    {
        State, InicialPointsPerfilSuperiorSTO, InicialPointsPerfilInferiorSTO, InitUpperTissuePoint, 
        InitLowerTissuePoint, AllInitPoints, MaxilarShift, MaxilarAntShift, MaxilarPostShift,
        MandibulaShift, MentoplastiaShift, InicialILI, InicialPG,InicialME, RectaReferencia,
        Arcadas, EjePuntosCustom, IncisivePuntoDown, IncisivePuntoX, JarabeADientesBajo, MorphingVTO,
        MorphingVTOSoft, PerfilBlandoInf, PerfilBlandoSup, Plan2, Plan3, Plan4, Pretreatment_UpperTissue,
        PuntoXPlaneOclusal, PuntosFijadosPerfilInferior, PuntosIniciales, PuntosInicialesInf,
        PuntosPerfilInferior, PuntosPerfilSuperior, ArcadasCoordinadas
    }
}

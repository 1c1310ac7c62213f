/*
 * Keys for VTO values: initial and displacement entries, discrepancy, expansion, space,
 * extraction, stripping and molar settings, plus profile, tissue and maxilar point sets. Members
 * are numbered from 0 in declaration order, so inserting or reordering a member shifts every later
 * value.
 */
using Zenvidor.Panacea.Gioconda.Models.Preferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public enum VTOValueType
    {
        Crecimiento, InicialA, DesplazamientoA, InicialDC, DesplazamientoDC,
        Discrepancia, Expansion, Fase, InicialDesplazamientoCondilo, DesplazamientoCondilo,
        InicialRotacionMandibular, RotacionMandibular, InicialIncisivos, Incisivos,
        InicialPrimerMolar, PrimerMolar, Extraccion, Stripping, Espace,
        State, InicialPointsPerfilSuperior, InicialPointsPerfilInferior,
        InicialIncisivoSuperior, IncisivoSuperior, InicialIncisivoInferior, 
        IncisivoInferior, EspaceD, EspaceI, ExtraccionD, ExtraccionI, 
        PrimerMolarD, PrimerMolarI, IncisivosDesp, InitUpperTissuePoint, 
        InicialPointsMaxilar, InitMaxilaryPoint, DistintivePointsPerfilInferior,

        /// <summary>
        /// The block from DesplazamientoMS onward repeats earlier keys as Sup-suffixed variants;
        /// adding new members at the end keeps the earlier numbers unchanged.
        /// </summary>
        DesplazamientoMS, DesplazamientoIS, InicialMS, InicialIS,
        DiscrepanciaSup, EspaceDSup, EspaceISup, ExpansionSup,
        ExtraccionDSup, ExtraccionISup, StrippingSup, PrimerMolarSup,
        InicialPrimerMolarSup, PrimerMolarDSup, PrimerMolarISup,
        InicialIncisivosSup, IncisivosSup, IncisivosDespSup
    }
}

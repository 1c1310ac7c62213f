/*
 * Keys for VTO values: initial and displacement entries, discrepancy, expansion, space,
 * extraction, stripping and molar settings, plus profile, tissue and maxilar point sets. Members
 * are numbered from 0 in declaration order, so inserting or reordering a member shifts every later
 * value.
 */
using Zenvidor.Panacea.Gioconda.Models.Preferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    /// <summary>
    /// Members take no explicit values, so the underlying type is int and default(VTOValueType) is
    /// Crecimiento, 0.
    /// </summary>
    public enum VTOValueType
    {
        /// <summary>
        /// In this block an initial key sits just before its displaced or final form, so that form
        /// is one higher, as with InicialA 1 and DesplazamientoA 2 or InicialPrimerMolar 14 and
        /// PrimerMolar 15.
        /// </summary>
        Crecimiento, InicialA, DesplazamientoA, InicialDC, DesplazamientoDC,
        Discrepancia, Expansion, Fase, InicialDesplazamientoCondilo, DesplazamientoCondilo,
        InicialRotacionMandibular, RotacionMandibular, InicialIncisivos, Incisivos,
        InicialPrimerMolar, PrimerMolar, Extraccion, Stripping, Espace,
        /// <summary>
        /// State is 19 here but 0 in STOValueType, and InitUpperTissuePoint is 33 here but 3 there,
        /// so casting a number from one enum to the other does not give the key with the same name.
        /// </summary>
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
        /// <summary>
        /// The Sup copies get new numbers: DesplazamientoMS, first of the block, is 37 and
        /// EspaceDSup is 42, against 26 for EspaceD.
        /// </summary>
        DiscrepanciaSup, EspaceDSup, EspaceISup, ExpansionSup,
        ExtraccionDSup, ExtraccionISup, StrippingSup, PrimerMolarSup,
        InicialPrimerMolarSup, PrimerMolarDSup, PrimerMolarISup,
        InicialIncisivosSup, IncisivosSup, IncisivosDespSup,
        /// <summary>
        /// From A, 55, to the last member the names follow case-sensitive ordinal order, so placing
        /// a new name by that order instead of at the end renumbers every member after it.
        /// </summary>
        A, A1, AfterSUPDDimensions, AlturaConvexidadTubArticular,
        AlturaConvexidadTubArticularBn, ApiceIncisivoSuperior, B, BasionOriginal, ContornoMaxilar,
        ContornoPorfilSuperior, Convexity, DesplazamientoD, DesplazamientoII, DesplazamientoISS,
        DesplazamientoMOS, DesplazamientoMaxilarSuperior, DesplazamientoPerfilInferior,
        DesplazamientoPerfilSuperior, DiscrepanciaInf, DiscrepancyValue, DistanciaH,
        DistanciaPuntoIncisivoALinearRefVertical, DistanciaPuntoMentoPlanoBasePogon, DistanciaV, DmI, DmS,
        /// <summary>
        /// Inf-suffixed copies start here, with EspaceDInf at 83.
        /// </summary>
        Downs_MP_FH, Downs_MP_NB, EspaceDInf, EspaceIInf, ExpansionInf, ExtraccionDInf,
        ExtraccionIInf, GrowthMeasured, H_Prdl_B, ISPOINT, Ii, IncisionCentralAlturaCervical,
        IncisivoInfRotacion, IncisivoInferiorPositionOriginal, IncisivosInf, IncisivosInferiores,
        IneciviInfPos, IneciviSupPos, InitialMidIncisorLineTop, InitialOclusalLineTop, Is, L1ToMP,
        L6Vertical, LI_apodO1_O2, Left1Position, Left6Position, Left6PositionBehind,
        LowerDentalArchWidth,
        MandibulaEntity,
        MolarIferpios,
        MolaresInferiores, NL, N_Perp_Pg_Ref, N_Ref_Pg_Ref, Nl_Perp_Pg, NormalLowerLipRelationship,
        NormalUpperLipRelationship, PERFIL_SUPERIOR, PerfilBlandoInferior, PerfilInferiorEntity,
        PerfilMandibular, PerfilMaxilar, PerfilMaxilarSuperior, PerfilTejidosBlandosInferior,
        Prdl_Perp_H, PrimermolarDInf, PrimermolarIInf, PuntoA2PlanoBaseCraneal,
        PuntoAonA, PuntoGnonionProyectadoPlanoBasePogon, PuntoPogonionProyectadoPlanoBasePogon,
        Right1Position, Right6Position,
        Rigth1BetweenLagPointAO2PProlongOrgE1, Rigth1RightProlongOrgE1,
        STOIncisivoInf, STOIncisivoSup, STOIncisivosInf, STOIncisivosSup, STOMaxilar,
        STOMaxilarTitulo, STOMolarINFDerecho, STOMolarSUPIzquierdo, STOPerfilBlandoSuperior,
        STOPerfilBlandoinferior, STOPerfilI, STOPerfilS, STOSegmentIncInf, STOSegmentMolarInf,
        STOSegmentMolarSup, SUPDiscpresency, Silla, StrippingInf, U1ToANS_PNS, U1ToFH, UDDimensionOriginal,
        UDDiscpresency, UDStripping, UpperDentalArchWidth, VectorSuperioDesIncisivoSuperior,
        /// <summary>
        /// The ordinal order puts Y19 (165) before Y6 (166) and the lowercase names last.
        /// </summary>
        VectorSuperiorDesMolarSup, Y10, Y11, Y15, Y19, Y6, Y7, Y8, Y9, eitBdelplandientouceroMax,
        /// <summary>
        /// The last member is 171, so the enum holds 172 values and a member appended here gets
        /// 172.
        /// </summary>
        sCADeploridelplanndtouceroMx
    }
}

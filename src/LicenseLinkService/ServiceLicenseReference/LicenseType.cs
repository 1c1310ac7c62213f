/*
 * The kinds of licence the licence client reads from the licence kept under RutaGioconda. The
 * start stores the verified one in Application.Current.Properties["LicenseType"]; the screens
 * switch features on it (remote store for Gestiona and the Consulta kinds, the badge of the
 * preferences, the trial limits).
 */
namespace Zenvidor.Panacea.Gioconda.LicenseLinkService.ServiceLicenseReference
{
    public enum LicenseType
    {
        Professional,
        FULL,
        Trial,
        kVisorTrial,
        Laboratory,
        Gestiona,
        ConsultaGratuita,
        ConsultaPro,
        MasterAlumno,
        MasterPuesto,
        MasterProfesor,
        ProfesionalLocal,
        ProfesionalSesion
    }
}

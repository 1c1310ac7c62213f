/*
 * Enumerations of the Gestiona web handler's contracts, which can't be had. Written from their
 * callers, with only the values they read or write, and the one value the stand-in server
 * (stubs/GestionaServer) writes where a descriptor it sends holds an enum no caller reads; an
 * enum that no caller opens stays empty.
 */
namespace Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService
{
    public enum AseguradoraMedicaState
    {
        Activa,
        Eliminada
    }

    public enum AvisoState { }

    public enum AvisoType { }

    public enum CitaModoSolicitudType { }

    public enum CitaState { }

    public enum CitaType { }

    public enum ClinicaState
    {
        Activa,
        Eliminada
    }

    public enum CobroState { }

    public enum ContratoProfesionalType
    {
        Contratado
    }

    public enum CosteType { }

    public enum CuentaType { }

    public enum DatoType { }

    public enum DetallePlanTratamientoState { }

    public enum FicheroType
    {
        GIO,
        Imagen,
        imagen,
        FotoImagen,
        Excel,
        dato
    }

    public enum FormaCobroType { }

    public enum FormularioState { }

    public enum FormularioType { }

    public enum GuardadoCuestionarioType { }

    public enum IngresoGastoGeneralState { }

    public enum ListadoType { }

    public enum MaestroPruebaExternaState { }

    public enum MembershipCreateStatus { }

    public enum ModuloDatoType { }

    public enum ModuloType { }

    public enum PresupuestoState { }

    public enum ProductoContratadoType { }

    public enum ProfesionalState
    {
        Activo,
        Logado
    }

    public enum ProveedorState { }

    public enum PruebaExternaState { }

    public enum RemitenteState { }

    public enum SerieFacturacionState { }

    public enum SexType
    {
        Hombre,
        Mujer,
        Masculino = Hombre,
        Femenino = Mujer
    }

    public enum TargetType { }

    public enum TarifaDetallePlanTratamientoState { }

    public enum TipoBusqueda { }

    public enum TipoCarpetaType
    {
        Normal,
        Sistema,
        sistema,
        Salud20,
        CarpetaPropia,
        AlbumMixto,
        AlbumEstudio,
        albumSistema,
        albumPublicoSalud20
    }

    public enum TrabajoPruebaExternaState { }

    public enum UsuarioComunState { }

    public enum VisibilidadProfesionalState
    {
        Visible
    }
}

/*
 * These enumerations number the stages of tracing a radiograph, the stages of the STO and VTO
 * prediction sets, the internal tool states and the choice of growth engine. The tracing stages
 * take 0 to 10, the VTO stages start at 100 and the STO stages at 200, so their numbers do not
 * overlap when stored as plain integers.
 */
namespace Zenvidor.Panacea.Gioconda.Editing
{
    /// <summary>
    /// Representa posibles estados del objeto de edición. Serán la traducción del Editor.Mode en lenguaje
    /// más comprensible para un humano, derivado de intuición atendiendo a la imagen.
    /// </summary>
    public enum Stages
    {
        /// <summary>
        /// Default shares the value 0 with ConfigRx, so the two compare equal and cannot be told
        /// apart once stored.
        /// </summary>
        Default = ConfigRx,
        ConfigRx = 0,
        PhotoAdjust = 1,
        StablishVV = 2,
        DiscardNonPresentStructures = 3,
        InsertContours = 4,
        ModifyContours = 5,
        InsertNotCalculatedPoints = 6,
        InsertCalculatePoints = 7,
        InsertErrorCalculatePoints = 8,
        Ended = 9,
        Paused=10,
    }

    public enum StagesSTO
    {
        /// <summary>
        ///    Estado del set.sto por defecto.
        /// </summary>
        Default = InsertSTOName,
        InsertSTOName = 200,
        /// <summary>
        /// Every later member is an offset from InsertSTOName, so Final is 208, and changing the
        /// base shifts the whole set.
        /// </summary>
        InsertDentalChanges = InsertSTOName + 1,
        CoordinationArcades = InsertSTOName + 2,
        MaxilarChanges = InsertSTOName + 3,
        AutorrotacionMandibular = InsertSTOName + 4,
        MandibularChanges = InsertSTOName + 5,
        OcclusalPlaneRotation = InsertSTOName + 6,
        MentonChanges = InsertSTOName + 7,
        Final = InsertSTOName + 8,
    }

    public enum StagesVTO
    {
        InsertVTOName = 100,
        /// <summary>
        /// These values follow implicitly from 100, with InsertRemainingGrowth at 101 and Modify at
        /// 108, so inserting a member renumbers the ones after it and the aliases Ortopedia (102)
        /// and Dientes (104).
        /// </summary>
        InsertRemainingGrowth,
        PredictableMaxilarChanges,
        PredictableMandibulaChanges,
        MandibulaRotation,
        LowerIncisalChanges,
        LowerMolarChanges,
        UpperDentalChanges,
        Modify,
        /// <summary>
        /// Estado del set.vto por defecto.
        /// </summary>
        Default = InsertVTOName,
        /// <summary>
        /// Etapa de la relación céntrica previa: la del nombre; las cefalometrías original y
        /// previa a la relación céntrica se superponen en las etapas que le siguen.
        /// </summary>
        PreRelacionCentrica = InsertVTOName,
        /// <summary>
        /// Estado de la versión de trabajo por defecto.
        /// </summary>
        Dientes = LowerIncisalChanges,
        /// <summary>
        /// Estado de la versión limitada a ortopedia.
        /// </summary>
        Ortopedia = PredictableMaxilarChanges,
    }

    public enum StagesCrecimiento
    {
        NoStages = 0,
    }

    /// <summary>
    /// Define los distintos estados de la herramienta de forma que cada uno de ellos restrinja los tipos de deteccciones
    /// permitidos.
    /// </summary>
    internal enum States
    {
        /// <summary>
        /// NoState is 0, the value an unset field of this type holds.
        /// </summary>
        NoState,
        InsertPoint,
        InsertPointCalculated,
        Moving,
        DibujandoEstructuraLibre,
        DibujandoPerfil,
        DibujarPerfil,
        DibujarPerfilMediantePuntos,
        DibujandoPerfilMediantePuntos, 
        DibujarEstructuraLibre
    }

    public enum TipoCrecimiento
    {
        /// <summary>
        /// Oscar is 0 and so is the default, and the members after it are numbered 1 to 4 in order.
        /// </summary>
        Oscar,
        /// <summary>
        /// Módulo que utiliza el motor de crecimiento de Orthoframe FaceGeme.
        /// </summary>
        Gioconda,
        Ricketts,
        Ninguno,
        RickettsSimplificado,
    }
}

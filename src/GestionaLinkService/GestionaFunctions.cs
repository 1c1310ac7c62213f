/*
 * Builds a new Gioconda case for a patient stored in Gestiona and saves it as a .gio file in that
 * patient's system folder. The method makes a chain of synchronous GestionaRequest calls: it finds
 * or creates the "~PACIENTE" folder, reads the patient record, and picks the reports from the
 * last-used configuration or falls back to Ricketts. It then wraps everything in one active study,
 * serializes the case with BinaryFormatter, and uploads it with SetFichero followed by UpdateGio.
 * Each call waits up to its timeout plus five seconds. When a folder or file request fails, the
 * method shows the error through CustomMessage and returns null. The optional descriptor carries
 * the file id and treatment plan id from an earlier save.
 */
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Preferences;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService;
using Patient = Zenvidor.Panacea.Gioconda.Models.Treatment.Patient;
using Report = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Report;
using Study = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Study;
using Gio = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Gio;
using EasyPreferences = Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;

namespace Zenvidor.Panacea.Gioconda.GestionaLinkService
{
    /// <summary>
    /// Conjunto de funciones específicas para Gestiona.
    /// </summary>
    public static class GestionaFunctions
    {
        /// <summary>
        /// Genera un estudio dependiendo del paciente dado a la función
        /// </summary>
        /// <param name="idPaciente">El identificador en gestiona del paciente</param>
        /// <param name="returnSaveGiocondaPatientDescriptor">Objeto que contiene los datos devueltos por la función SendGiocondaToGestiona, se utiliza para cojer el idFichero y el idPlanTratamiento</param>
        /// <returns>El estudio generado</returns>
        public static Case GenerateGioInGestiona(Guid idPaciente, ReturnSaveGiocondaPatientDescriptor returnSaveGiocondaPatientDescriptor = null)
        {
            // Stays null on every failure path, so callers must treat null as "nothing was created
            // or saved".
            Case giocondaCase = null;

            #region Obtener carpetas del sitema del paciente

            // Asks for the ids of every system folder named "~PACIENTE" owned by the patient;
            // StartSyncRequest waits up to 10 s + 5 s = 15 s for the answer.
            var folderRequestResult = new GestionaRequest(10 * 1000).StartSyncRequest("GetCarpetaByIdPropietarioTipoCarpetaNombre", new object[]
                                                                                      {
                                                                                          idPaciente,
                                                                                          TipoCarpetaType.Sistema,
                                                                                          null,
                                                                                          "~PACIENTE" 
                                                                                      }, typeof(int[]));

            #endregion

            #region Crear la carpeta del sistema del paciente, si es que no existe

            // The "as" cast turns an exception, error text or null result into null, so any failed
            // lookup falls through to creating a new folder.
            int[] folderIds = folderRequestResult as int[];
            int folderId = -1;
            if (folderIds != null && folderIds.Any())
            {
                // When several folders match, the lowest id wins, e.g. [12, 7] gives 7, so
                // repeated calls keep choosing the same folder.
                folderId = folderIds.OrderBy(e => e).First();
            }
            else
            {
                #region Crear la carpeta del paciente en Gestiona

                // The folder is created public, owned by the patient and attributed to the
                // logged-in professional; IdCarpetaAlmacenFichero is -1 for the record being
                // created, and the new id is expected back as an int.
                CarpetaAlmacenFicherosDescriptor carpetaAlmacenFicherosDescriptor = new CarpetaAlmacenFicherosDescriptor()
                                                                                    {
                                                                                        IdCarpetaAlmacenFichero = -1,
                                                                                        IdPropietarioCarpeta = idPaciente,
                                                                                        IdCarpetaAlmacenFicheroPadre = null,
                                                                                        NombreCarpeta = "~PACIENTE",
                                                                                        EsPublica = true,
                                                                                        IdMembershipCreadorCarpeta = GestionaRequest.GetProfesionalLogadoId,
                                                                                        CarpetaType = TipoCarpetaType.Sistema
                                                                                    };
                var folderCreationResult = new GestionaRequest(10 * 1000).StartSyncRequest("SetCarpetaAlmacenFichero", new object[]
                                                                                          {
                                                                                              carpetaAlmacenFicherosDescriptor
                                                                                          }, typeof(int));

                // Anything other than an int (an Exception, raw error text, or null after a
                // timeout) aborts the whole build before any patient data is read.
                if (folderCreationResult is int)
                {
                    folderId = (int)folderCreationResult;
                }
                else
                {
                    CustomMessage.ShowGestionaError("crear la carpeta de sistema del paciente", folderCreationResult);
                    return null;

                }

                #endregion
            }
            #endregion

            #region Obtener datos del paciente en Gestiona

            // The result is used through repeated "as PacienteDescriptor" casts to copy name,
            // surnames, notes, birth date and contact email into the local Patient model.
            var patientRequestResult = new GestionaRequest(10 * 1000).StartSyncRequest("GetPacienteById", new object[]
                                                                                       {
                                                                                           idPaciente
                                                                                       }, typeof(PacienteDescriptor));
            if (!(patientRequestResult is PacienteDescriptor))
            {
                CustomMessage.ShowGestionaError("obtener los datos del paciente", patientRequestResult);
                return null;
            }
            // Sex defaults to Male, and only SexType.Mujer maps to Female.
            Sex sex = Sex.Male;
            if ((patientRequestResult as PacienteDescriptor).Sexo == SexType.Mujer)
                sex = Sex.Female;
            Patient giocondaPatient = new Patient
                                      {
                                          IdPatientClinic = 0,
                                          Observ = (patientRequestResult as PacienteDescriptor).Observaciones,
                                          PatientLastName = (patientRequestResult as PacienteDescriptor).ApellidosPaciente,
                                          PatientName = (patientRequestResult as PacienteDescriptor).NombrePaciente,
                                          Sex = sex,
                                          BirthDay = (patientRequestResult as PacienteDescriptor).FechaNacimiento,
                                          Mail = (patientRequestResult as PacienteDescriptor).EmailContacto
                                      };
            // Each call creates a case with a fresh Guid. GestionaIdFichero starts as -1 without a
            // descriptor and is overwritten later with the id that SetFichero returns.
            giocondaCase = new Case(giocondaPatient)
                           {
                               Id = Guid.NewGuid(),
                               Observaciones = "",
                               GestionaIdCarpeta = folderId,
                               GestionaIdFichero = returnSaveGiocondaPatientDescriptor == null ? -1 : returnSaveGiocondaPatientDescriptor.IdFichero,
                               GestionaIdPaciente = idPaciente
                           };

            #endregion

            #region Crear los informes del estudio (los de la última configuración, y si no hay ninguno, Ricketts)

            // The preference "LastConfiguration/GUID" holds a comma-separated list of report
            // GUIDs. Reports are added in that list order, and entries with no matching current
            // report are skipped without notice.
            var taxonomy = new Models.NewTaxonomy.Configuration();
            //primero intenta coger el último 
            var lastGuids = EasyPreferences.Settings.GetNode("LastConfiguration").GetAttribute("GUID");
            if (!string.IsNullOrEmpty(lastGuids))
            {
                foreach (var guid in lastGuids.Split(','))
                {
                    // Both sides are upper-cased, so the case the GUID is stored in doesn't
                    // matter; a GUID listed twice adds its report twice.
                    var report = NewGiocondaModel.GetNewGiocondaModel(false, false).GetNormalCurrentReports().FirstOrDefault(e => e.Guid.ToString().ToUpper() == guid.ToUpper());
                    if (report != null)
                        taxonomy.Reports.Add(report);
                }
            }
            //si no encuentra ninguno, entonces el por defecto
            if (!taxonomy.Reports.Any())
            {
                var ricketsReport = NewGiocondaModel.GetNewGiocondaModel(false, false).GetNormalCurrentReports().FirstOrDefault(e => e.Guid == Models.NewTaxonomy.NewGiocondaModel.RikettsGuid);
                taxonomy.Reports.Add(ricketsReport);
            }

            #endregion

            #region Crear y añadir el estudio por defecto al estudio de Gestiona (si existe)

            // The study is stamped with the current time and named "Estudio ". Its plan id is
            // Guid.Empty unless a descriptor supplies IdPlanTratamiento.
            var giocondaStudy = new Study(taxonomy, giocondaCase)
            {
                Date = DateTime.Now,
                Name = "Estudio ",
                GestionaIdPlanTratamiento = returnSaveGiocondaPatientDescriptor == null ? Guid.Empty : returnSaveGiocondaPatientDescriptor.IdPlanTratamiento
            };
            // The study is both added and made active, so the serialized case carries it as the
            // current study.
            giocondaCase.AddStudy(giocondaStudy);
            giocondaCase.ActiveStudy = giocondaStudy;

            #endregion

            #region Serializar la estructura y guardar el fichero en Gestiona

            // The Gio snapshot is serialized into memory, and the stream is kept open because its
            // bytes are sent twice: in the file descriptor and again in UpdateGio.
            Gio saveGio = Gio.GenerateGio(giocondaCase);

            var memoryStreamHandle = new MemoryStream();
            var formatter = new BinaryFormatter();

            formatter.Serialize(memoryStreamHandle, saveGio);
            // IdFichero is 0 without a descriptor, otherwise the earlier file id. The title is the
            // patient Guid followed by ".gio", and TamanyoFichero equals the byte length of the
            // serialized data.
            FicheroDescriptor ficheroDescriptor = new FicheroDescriptor
                                                  {
                                                      IdFichero = returnSaveGiocondaPatientDescriptor == null ? 0 : returnSaveGiocondaPatientDescriptor.IdFichero.Value,
                                                      BinaryFile = memoryStreamHandle.ToArray(),
                                                      TamanyoFichero = memoryStreamHandle.ToArray().Length,
                                                      TipoFichero = FicheroType.GIO,
                                                      IdMembershipCreadorFichero = GestionaRequest.GetProfesionalLogadoId,
                                                      IdCarpetaAlmacenFichero = giocondaCase.GestionaIdCarpeta.Value,
                                                      FechaAltaFichero = DateTime.Now,
                                                      FechaFichero = DateTime.Now,
                                                      DescripcionFichero = "",
                                                      Path = "",
                                                      TituloFichero = idPaciente + ".gio",
                                                      NivelMaximoAccesoJerarquiaRol = 0
                                                  };

       #endregion

            #region Guardar el gio en GESTIONA
            // SetFichero is expected to return the stored file's id as an int; any other result
            // shows an error and makes the method return null.
            var fileRequestResult = new GestionaRequest(10 * 1000).StartSyncRequest("SetFichero", new object[]
                                                                                    {
                                                                                        ficheroDescriptor,
                                                                                        true,
                                                                                    }, typeof(int));
            if (fileRequestResult is int)
            {
                int idFichero = Convert.ToInt32(fileRequestResult);
                giocondaCase.GestionaIdFichero = idFichero;
                // The same bytes are sent again under the returned id with a 20 s timeout (wait up
                // to 25 s); the bool result is not checked.
                new GestionaRequest(20 * 1000).StartSyncRequest("UpdateGio", new object[]
                                                                {
                                                                    idFichero,
                                                                    memoryStreamHandle.ToArray()
                                                                }, typeof(bool));
            }
            else
            {
                CustomMessage.ShowGestionaError("crear el fichero de Gioconda en Gestiona", fileRequestResult);
                giocondaCase = null;
            }
            // Disposed on both the success and the error path, only after UpdateGio has read the
            // bytes.
            memoryStreamHandle.Dispose();
            #endregion



            return giocondaCase;
        }

     
    }
}

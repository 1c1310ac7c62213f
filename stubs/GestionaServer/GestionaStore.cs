/*
 * Stand-in for the Gestiona service's store, which can't be had: the patients, folders and files
 * of one clinic, kept in memory for as long as the server runs. Each public method answers the
 * call of the same name that the client makes (GestionaHost finds it by name), taking the
 * parameters in the order the client sends them. The sign-in accepts any user; the clinic, its
 * one insurer and the signed-in professional are made when the store is.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService;

namespace Gioconda.GestionaServer
{
    public sealed class GestionaStore
    {
        /// <summary>Known types of a call's parameters: the contracts and arrays, as the client sends them.</summary>
        public static readonly Type[] ContractTypes = typeof(ExceptionDescriptor).Assembly.GetTypes()
            .Where(type => type.Namespace == typeof(ExceptionDescriptor).Namespace && type.IsSerializable)
            .SelectMany(type => new[] { type, type.MakeArrayType() })
            .Concat(new[] { typeof(string[]), typeof(int[]), typeof(Guid[]) }).ToArray();

        private readonly string _baseUrl;
        private readonly Guid _idMembershipGerente = Guid.NewGuid();
        private readonly Guid _idProfesional = Guid.NewGuid();
        private readonly Guid _idClinica = Guid.NewGuid();
        private readonly Dictionary<Guid, PacienteDescriptor> _pacientes = new Dictionary<Guid, PacienteDescriptor>();
        private readonly Dictionary<int, CarpetaAlmacenFicherosDescriptor> _carpetas = new Dictionary<int, CarpetaAlmacenFicherosDescriptor>();
        private readonly Dictionary<int, FicheroDescriptor> _ficheros = new Dictionary<int, FicheroDescriptor>();
        private readonly Dictionary<Guid, string> _accesosSalud20 = new Dictionary<Guid, string>();
        private int _lastIdCarpeta;
        private int _lastIdFichero;

        public GestionaStore(string baseUrl)
        {
            _baseUrl = baseUrl;
        }

        #region Sign-in and clinic

        public AddressesDescriptor GetNegocioAndSpecificProxyAddressesByCif(string cif)
        {
            // The business's own address is this server; the client appends the slash.
            return new AddressesDescriptor { DireccionNegocio = _baseUrl.TrimEnd('/') };
        }

        public Guid GetIdMembershipGerente()
        {
            return _idMembershipGerente;
        }

        public Guid[] GetIdProfesionalByIdMembership(Guid idMembership)
        {
            return idMembership == _idMembershipGerente ? new[] { _idProfesional } : new Guid[0];
        }

        public ClinicaDescriptor[] GetClinicasByIdNegocio(int idNegocio)
        {
            return new[] { new ClinicaDescriptor { IdClinica = _idClinica, Estado = ClinicaState.Activa } };
        }

        public ProfesionalDescriptor[] GetProfesionalesEnAgenda(Guid idClinica)
        {
            return new[]
            {
                new ProfesionalDescriptor
                {
                    IdProfesional = _idProfesional,
                    NombreProfesional = "Profesional",
                    ApellidosProfesional = "de la clínica",
                    Estado = ProfesionalState.Logado,
                    TipoContrato = ContratoProfesionalType.Contratado,
                    Visibilidad = VisibilidadProfesionalState.Visible
                }
            };
        }

        public AseguradoraMedicaDescriptor[] GetAseguradorasMedicasByIdClinica(Guid idClinica)
        {
            return new[] { new AseguradoraMedicaDescriptor { CodigoAseguradoraMedica = "PRIVADO", Estado = AseguradoraMedicaState.Activa } };
        }

        /// <summary>
        /// GET Comunes/SyncProxyAccess.ashx. Any user signs in (status 2 before the first comma,
        /// as the client reads it); the other types do their work and answer OK.
        /// </summary>
        public string SyncProxyAccess(string type, NameValueCollection query)
        {
            switch (type)
            {
                case "login":
                case "restauratepass":
                    return "{\"status\":2,\"username\":\"" + query["username"] + "\"}";
                case "setPassAccesoSalud20":
                    _accesosSalud20[new Guid(query["IdPaciente"])] = query["Mail"];
                    return "OK";
                case "pasteAlbumToAlbum":
                    var idAlbum = Convert.ToInt32(query["IdAlbum"]);
                    foreach (var fichero in FicherosDeCarpeta(Convert.ToInt32(query["IdAlbumCopiedCut"])).ToList())
                    {
                        var copia = Copiar(fichero, true);
                        copia.IdFichero = ++_lastIdFichero;
                        copia.IdCarpetaAlmacenFichero = idAlbum;
                        _ficheros[copia.IdFichero] = copia;
                    }
                    return "OK";
                default:
                    throw new NotSupportedException("Tipo " + type + " no admitido");
            }
        }

        #endregion

        #region Patients

        public PacienteDescriptor GetPacienteById(Guid idPaciente)
        {
            PacienteDescriptor paciente;
            if (!_pacientes.TryGetValue(idPaciente, out paciente))
                throw new KeyNotFoundException("No existe el paciente " + idPaciente);
            return paciente;
        }

        public bool SetPaciente(PacienteDescriptor paciente, Guid idProfesionalEjecutor, Guid idClinicaEjecutora)
        {
            if (paciente.IdClinica == null)
                paciente.IdClinica = idClinicaEjecutora;
            _pacientes[paciente.IdPaciente] = paciente;
            return true;
        }

        /// <summary>
        /// Saves a new patient with a treatment plan, an album and the record of the patient's
        /// case file, whose id the client then saves the .gio under.
        /// </summary>
        public ReturnSaveGiocondaPatientDescriptor SetPacienteFromGioconda(PacienteDescriptor paciente, string nombrePlan, string observacionesPlan, string nombreCarpeta, Guid idProfesionalEjecutor, Guid idClinicaEjecutora)
        {
            SetPaciente(paciente, idProfesionalEjecutor, idClinicaEjecutora);
            var idAlbum = SetCarpetaAlmacenFichero(new CarpetaAlmacenFicherosDescriptor
            {
                IdPropietarioCarpeta = paciente.IdPaciente,
                NombreCarpeta = nombreCarpeta,
                EsPublica = true,
                IdMembershipCreadorCarpeta = idProfesionalEjecutor,
                CarpetaType = TipoCarpetaType.AlbumMixto
            });
            var idFichero = SetFichero(new FicheroDescriptor
            {
                IdCarpetaAlmacenFichero = idAlbum,
                TipoFichero = FicheroType.GIO,
                TituloFichero = paciente.IdPaciente + ".gio",
                BinaryFile = new byte[0],
                FechaAltaFichero = DateTime.Now,
                FechaFichero = DateTime.Now,
                IdMembershipCreadorFichero = idProfesionalEjecutor
            }, true);
            return new ReturnSaveGiocondaPatientDescriptor { IdPaciente = paciente.IdPaciente, IdFichero = idFichero, IdPlanTratamiento = Guid.NewGuid() };
        }

        public PacienteSimpleDescriptor[] GetBusquedaPaciente(string cadenaBuscada, short? numeroResultados)
        {
            var encontrados = BuscarPacientes(cadenaBuscada);
            if (numeroResultados.HasValue)
                encontrados = encontrados.Take(numeroResultados.Value);
            return encontrados.Select(e => new PacienteSimpleDescriptor
            {
                IdPaciente = e.IdPaciente,
                NombrePaciente = e.NombrePaciente,
                ApellidosPaciente = e.ApellidosPaciente,
                NumHistoriaClinica = e.NumHistoriaClinica
            }).ToArray();
        }

        /// <summary>GET Gestiona/AutoComplete.ashx: names as suggestions, each with its patient's id as data.</summary>
        public string AutoComplete(string query)
        {
            var encontrados = BuscarPacientes(query).ToList();
            var text = new StringBuilder("{\"query\":\"" + Json(query) + "\",\"suggestions\":[");
            text.Append(string.Join(",", encontrados.Select(e => "\"" + Json(e.NombrePaciente + " " + e.ApellidosPaciente) + "\"")));
            text.Append("],\"data\":[");
            text.Append(string.Join(",", encontrados.Select(e => "\"{\\\"IdPaciente\\\":\\\"" + e.IdPaciente + "\\\"}\"")));
            return text.Append("]}").ToString();
        }

        public string GetNextNumeroHistorial(object idClinica)
        {
            int numero;
            var numeros = _pacientes.Values.Select(e => int.TryParse(e.NumHistoriaClinica, out numero) ? numero : 0);
            return ((numeros.Any() ? numeros.Max() : 0) + 1).ToString();
        }

        public bool ExistsNumerohistorial(string numeroHistorial, Guid? idPaciente)
        {
            return _pacientes.Values.Any(e => e.NumHistoriaClinica == numeroHistorial && e.IdPaciente != idPaciente);
        }

        private IEnumerable<PacienteDescriptor> BuscarPacientes(string cadena)
        {
            cadena = (cadena ?? "").Trim();
            return _pacientes.Values.Where(e => (e.NombrePaciente + " " + e.ApellidosPaciente + " " + e.NumHistoriaClinica)
                .IndexOf(cadena, StringComparison.CurrentCultureIgnoreCase) >= 0);
        }

        private static string Json(string text)
        {
            return (text ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        #endregion

        #region Folders

        /// <summary>Saves a folder: a new one when its id is not stored (the client sends 0 or -1), else a change.</summary>
        public int SetCarpetaAlmacenFichero(CarpetaAlmacenFicherosDescriptor carpetaDescriptor)
        {
            if (!_carpetas.ContainsKey(carpetaDescriptor.IdCarpetaAlmacenFichero))
                carpetaDescriptor.IdCarpetaAlmacenFichero = ++_lastIdCarpeta;
            _carpetas[carpetaDescriptor.IdCarpetaAlmacenFichero] = carpetaDescriptor;
            return carpetaDescriptor.IdCarpetaAlmacenFichero;
        }

        public int[] GetCarpetaByIdPropietarioTipoCarpetaNombre(Guid? idPropietarioCarpeta, TipoCarpetaType? carpetaType, bool? esPublica, string nombreCarpeta)
        {
            return _carpetas.Values.Where(e => e.IdPropietarioCarpeta == idPropietarioCarpeta &&
                                               (carpetaType == null || e.CarpetaType == carpetaType) &&
                                               (esPublica == null || e.EsPublica == esPublica) &&
                                               (nombreCarpeta == null || e.NombreCarpeta == nombreCarpeta))
                .Select(e => e.IdCarpetaAlmacenFichero).ToArray();
        }

        /// <summary>The id of the system folder of that name that belongs to no patient, or -1.</summary>
        public int GetCarpetaSistema(string nombreCarpeta)
        {
            var carpeta = _carpetas.Values.FirstOrDefault(e => e.IdPropietarioCarpeta == null && e.NombreCarpeta == nombreCarpeta);
            return carpeta == null ? -1 : carpeta.IdCarpetaAlmacenFichero;
        }

        public CarpetaAlmacenFicherosDescriptor[] GetCarpetasAlmacenFicheroDescriptorByIdPacienteIdClinica(Guid idPaciente, Guid? idClinica, TipoCarpetaType[] listaTiposDevueltos)
        {
            return _carpetas.Values.Where(e => e.IdPropietarioCarpeta == idPaciente &&
                                               (listaTiposDevueltos == null || listaTiposDevueltos.Length == 0 || listaTiposDevueltos.Contains(e.CarpetaType)))
                .ToArray();
        }

        public int GetIdCarpetaSalud20ByIdPaciente(Guid idPaciente)
        {
            var carpeta = _carpetas.Values.FirstOrDefault(e => e.IdPropietarioCarpeta == idPaciente && e.CarpetaType == TipoCarpetaType.Salud20);
            return carpeta == null ? -1 : carpeta.IdCarpetaAlmacenFichero;
        }

        /// <summary>Deletes the folder with its files and every folder under it.</summary>
        public bool DeleteRecursivelyCarpetaById(int idCarpetaAlmacenFicheros)
        {
            if (!_carpetas.Remove(idCarpetaAlmacenFicheros))
                return false;
            foreach (var fichero in FicherosDeCarpeta(idCarpetaAlmacenFicheros).ToList())
                _ficheros.Remove(fichero.IdFichero);
            foreach (var hija in _carpetas.Values.Where(e => e.IdCarpetaAlmacenFicheroPadre == idCarpetaAlmacenFicheros).ToList())
                DeleteRecursivelyCarpetaById(hija.IdCarpetaAlmacenFichero);
            return true;
        }

        #endregion

        #region Files

        /// <summary>
        /// Saves a file into its folder: a new one when its id is not stored (the client sends 0 or
        /// -1), else it replaces the stored one. The flag (store in the database) is always so here.
        /// </summary>
        public int SetFichero(FicheroDescriptor ficheroDescriptor, bool enBaseDeDatos)
        {
            if (!_carpetas.ContainsKey(ficheroDescriptor.IdCarpetaAlmacenFichero))
                throw new KeyNotFoundException("No existe la carpeta " + ficheroDescriptor.IdCarpetaAlmacenFichero);
            if (!_ficheros.ContainsKey(ficheroDescriptor.IdFichero))
                ficheroDescriptor.IdFichero = ++_lastIdFichero;
            ficheroDescriptor.TamanyoFichero = ficheroDescriptor.BinaryFile == null ? 0 : ficheroDescriptor.BinaryFile.Length;
            _ficheros[ficheroDescriptor.IdFichero] = ficheroDescriptor;
            return ficheroDescriptor.IdFichero;
        }

        /// <summary>Saves a file over the one of the same title in its folder, keeping that one's id.</summary>
        public int SetFicheroOverrideByName(FicheroDescriptor ficheroDescriptor)
        {
            var anterior = FicherosDeCarpeta(ficheroDescriptor.IdCarpetaAlmacenFichero).FirstOrDefault(e => e.TituloFichero == ficheroDescriptor.TituloFichero);
            ficheroDescriptor.IdFichero = anterior == null ? 0 : anterior.IdFichero;
            return SetFichero(ficheroDescriptor, true);
        }

        public bool UpdateGio(int idFichero, byte[] fileBytes)
        {
            FicheroDescriptor fichero;
            if (!_ficheros.TryGetValue(idFichero, out fichero))
                return false;
            fichero.BinaryFile = fileBytes;
            fichero.TamanyoFichero = fileBytes.Length;
            fichero.FechaFichero = DateTime.Now;
            return true;
        }

        public FicheroDescriptor GetFicheroById(int idFichero)
        {
            FicheroDescriptor fichero;
            if (!_ficheros.TryGetValue(idFichero, out fichero))
                throw new KeyNotFoundException("No existe el fichero " + idFichero);
            return fichero;
        }

        /// <summary>
        /// The files of a folder whose extension (or whole title) is one of those asked for, all
        /// when none is; with isEmptyByteArray their contents are left out.
        /// </summary>
        public FicheroDescriptor[] GetFilesByIdCarpeta(int idCarpeta, string[] extensions, bool isEmptyByteArray)
        {
            return FicherosDeCarpeta(idCarpeta)
                .Where(e => extensions == null || extensions.Length == 0 || extensions.Any(x =>
                    string.Equals(x, e.TituloFichero, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals("." + x, Path.GetExtension(e.TituloFichero ?? ""), StringComparison.OrdinalIgnoreCase)))
                .Select(e => Copiar(e, !isEmptyByteArray)).ToArray();
        }

        /// <summary>The patient's case file: the last .gio saved in one of the patient's folders, or none.</summary>
        public FicheroDescriptor GetGioByIdPaciente(Guid idPaciente)
        {
            return _ficheros.Values.Where(e => e.TipoFichero == FicheroType.GIO && e.BinaryFile != null && e.BinaryFile.Length > 0 &&
                                               _carpetas.ContainsKey(e.IdCarpetaAlmacenFichero) &&
                                               _carpetas[e.IdCarpetaAlmacenFichero].IdPropietarioCarpeta == idPaciente)
                .OrderBy(e => e.FechaFichero).LastOrDefault();
        }

        public bool DeleteFicheroById(int idFichero)
        {
            return _ficheros.Remove(idFichero);
        }

        public bool DeleteFicheroByNombreIdCarpeta(string name, int idCarpeta)
        {
            var fichero = FicherosDeCarpeta(idCarpeta).FirstOrDefault(e => e.TituloFichero == name);
            return fichero != null && _ficheros.Remove(fichero.IdFichero);
        }

        private IEnumerable<FicheroDescriptor> FicherosDeCarpeta(int idCarpeta)
        {
            return _ficheros.Values.Where(e => e.IdCarpetaAlmacenFichero == idCarpeta).OrderBy(e => e.IdFichero);
        }

        private static FicheroDescriptor Copiar(FicheroDescriptor fichero, bool conContenido)
        {
            return new FicheroDescriptor
            {
                IdFichero = fichero.IdFichero,
                BinaryFile = conContenido ? fichero.BinaryFile : new byte[0],
                TamanyoFichero = fichero.TamanyoFichero,
                TipoFichero = fichero.TipoFichero,
                IdMembershipCreadorFichero = fichero.IdMembershipCreadorFichero,
                IdCarpetaAlmacenFichero = fichero.IdCarpetaAlmacenFichero,
                FechaAltaFichero = fichero.FechaAltaFichero,
                FechaFichero = fichero.FechaFichero,
                DescripcionFichero = fichero.DescripcionFichero,
                Path = fichero.Path,
                TituloFichero = fichero.TituloFichero,
                NivelMaximoAccesoJerarquiaRol = fichero.NivelMaximoAccesoJerarquiaRol
            };
        }

        #endregion
    }
}

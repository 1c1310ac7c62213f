// Tests of GestionaLinkService's client of the remote patient and file store (GestionaRequest),
// run against the Gestiona stand-in server (stubs/GestionaServer) started in this process on a free port.
extern alias GestionaServer;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Xunit;
using Zenvidor.Panacea.Gioconda.GestionaLinkService;
using Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService;
using GestionaHost = GestionaServer::Gioconda.GestionaServer.GestionaHost;

namespace Gioconda.Tests
{
    /// <summary>
    /// One stand-in for all the tests. The client takes its URL base as the sign-in leaves it
    /// (GestionaRequest.LastBaseUrl), so the preferences, which need WPF, are never read.
    /// </summary>
    public sealed class GestionaServerFixture : IDisposable
    {
        /// <summary>
        /// Runs once for all tests of GestionaTests through IClassFixture, so every test shares one
        /// running server and the static URL base set here.
        /// </summary>
        public GestionaServerFixture()
        {
            Host = new GestionaHost(FreePort());
            Host.Start();
            GestionaRequest.LastBaseUrl = Host.BaseUrl;
        }

        public GestionaHost Host { get; private set; }

        /// <summary>A loopback port that nothing listens on when this returns.</summary>
        public static int FreePort()
        {
            // Port 0 makes the system pick an unused port, which can only be read from
            // LocalEndpoint after Start has bound it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            // Stopping releases the port, so the caller can bind it or, as ClosedBaseUrl does,
            // rely on nothing answering there.
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            Host.Stop();
        }
    }

    public class GestionaTests : IClassFixture<GestionaServerFixture>
    {
        /// <summary>
        /// Each call gets its own GestionaRequest with a 10000 timeout; a failed call comes back as
        /// an Exception object instead of being thrown, so callers check the result's type.
        /// </summary>
        private static object Call(string method, object[] parameters, Type resultType)
        {
            return new GestionaRequest(10000).StartSyncRequest(method, parameters, resultType);
        }

        /// <summary>Finds or creates a patient's folder as ExcelFunctions.GetIdCarpetaDocuemtos does.</summary>
        private static int FolderOf(Guid idPaciente, string name, TipoCarpetaType type)
        {
            // Arguments go in the order the remote method takes them: owner, folder type, null,
            // then name.
            var found = Call("GetCarpetaByIdPropietarioTipoCarpetaNombre", new object[] { idPaciente, type, null, name }, typeof(int[])) as int[];
            if (found != null && found.Any())
                return found.OrderBy(e => e).First();
            var created = Call("SetCarpetaAlmacenFichero", new object[]
            {
                new CarpetaAlmacenFicherosDescriptor
                {
                    // The id -1 asks the server for a new folder; its answer is the new folder's
                    // id.
                    IdCarpetaAlmacenFichero = -1, IdPropietarioCarpeta = idPaciente, NombreCarpeta = name,
                    EsPublica = true, IdMembershipCreadorCarpeta = GestionaRequest.GetProfesionalLogadoId, CarpetaType = type
                }
            }, typeof(int));
            // Guards the cast below, since an error answer would arrive here as an Exception.
            Assert.IsType<int>(created);
            return (int)created;
        }

        [Fact]
        public void SignInFindsTheBusinessAddressAndAcceptsTheUser()
        {
            // As LoginGestiona does: the business's address by CIF (parameters as a string[]),
            // then the user's sign-in as a GET whose status is the digit before the first comma.
            var helper = new GestionaRequest(15000) { GiocondaExtendURL = "Gioconda/ashx/GiocondaHelper.ashx?method=" };
            var addresses = helper.StartSyncRequest("GetNegocioAndSpecificProxyAddressesByCif", new string[] { "B00000000" }, typeof(AddressesDescriptor)) as AddressesDescriptor;
            Assert.NotNull(addresses);
            // The business address is returned without the trailing slash that the URL base
            // carries.
            Assert.Equal(GestionaRequest.LastBaseUrl, addresses.DireccionNegocio + "/");

            var login = new GestionaRequest(15000) { Verb = "GET", GiocondaExtendURL = "Comunes/SyncProxyAccess.ashx?gioconda=true&type=login&username=ana&pass=x&CIF=B00000000" };
            var answer = login.StartSyncRequest("", null, typeof(string)) as string;
            Assert.NotNull(answer);
            // For an answer such as "12,ok" the first field is "12", whose last character "2" is
            // the status the sign-in accepts.
            var first = answer.Split(',')[0];
            Assert.Equal("2", first.Substring(first.Length - 1));
        }

        [Fact]
        public void SavedPatientIsReadBackById()
        {
            // As the patient form does: the signed-in professional, the clinic, then the save.
            var idProfesional = GestionaRequest.GetProfesionalLogadoId;
            // A non-empty id shows the server answered, because an unanswered read gives
            // Guid.Empty.
            Assert.NotEqual(Guid.Empty, idProfesional);
            var clinicas = Call("GetClinicasByIdNegocio", new object[] { 1 }, typeof(ClinicaDescriptor[])) as ClinicaDescriptor[];
            // Clinics marked Eliminada are skipped so the patient is saved under a clinic still in
            // use.
            var clinica = clinicas.First(e => e.Estado != ClinicaState.Eliminada);
            var paciente = new PacienteDescriptor
            {
                IdPaciente = Guid.NewGuid(), NombrePaciente = "Ana", ApellidosPaciente = "Ruiz Gil",
                FechaNacimiento = new DateTime(2010, 5, 4), Sexo = SexType.Masculino, NumHistoriaClinica = "17",
                Aseguradoras = new[] { "PRIVADO" }, IdProfesional = idProfesional
            };

            // The boxed bool result is compared with true; an Exception result would fail this
            // too.
            Assert.Equal(true, Call("SetPaciente", new object[] { paciente, idProfesional, clinica.IdClinica }, typeof(bool)));

            var leido = Call("GetPacienteById", new object[] { paciente.IdPaciente }, typeof(PacienteDescriptor)) as PacienteDescriptor;
            Assert.NotNull(leido);
            Assert.Equal("Ana", leido.NombrePaciente);
            Assert.Equal("Ruiz Gil", leido.ApellidosPaciente);
            Assert.Equal(new DateTime(2010, 5, 4), leido.FechaNacimiento);
            Assert.Equal(clinica.IdClinica, leido.IdClinica);
            Assert.Equal(new[] { "PRIVADO" }, leido.Aseguradoras);
            // The form writes Masculino and the case opener reads Hombre: one value.
            Assert.Equal(SexType.Hombre, leido.Sexo);
        }

        [Fact]
        public void FileUploadedIntoFolderIsListedAndDownloaded()
        {
            var idPaciente = Guid.NewGuid();
            // A fresh patient id gives a new, empty folder, so the listing below holds only this
            // test's file.
            var idCarpeta = FolderOf(idPaciente, "Documentos", TipoCarpetaType.Normal);
            var bytes = new byte[] { 1, 2, 3, 4, 5 };
            var fichero = new FicheroDescriptor
            {
                IdFichero = 0, BinaryFile = bytes, TamanyoFichero = bytes.Length, TipoFichero = FicheroType.Excel,
                IdCarpetaAlmacenFichero = idCarpeta, FechaAltaFichero = DateTime.Now, FechaFichero = DateTime.Now,
                DescripcionFichero = "", Path = "", TituloFichero = "Estudio.xls"
            };

            // IdFichero 0 marks a new file record; the returned value is its id.
            var idFichero = Call("SetFichero", new object[] { fichero, true }, typeof(int));
            Assert.IsType<int>(idFichero);

            // Only files with the "xls" extension are listed, and Single fails if the folder holds
            // anything else.
            var lista = Call("GetFilesByIdCarpeta", new object[] { idCarpeta, new[] { "xls" }, true }, typeof(List<FicheroDescriptor>)) as List<FicheroDescriptor>;
            Assert.NotNull(lista);
            Assert.Equal("Estudio.xls", lista.Single().TituloFichero);
            Assert.Equal((int)idFichero, lista.Single().IdFichero);

            var descargado = Call("GetFicheroById", new object[] { (int)idFichero }, typeof(FicheroDescriptor)) as FicheroDescriptor;
            Assert.Equal(bytes, descargado.BinaryFile);
        }

        [Fact]
        public void GioCaseOfPatientIsSavedAndReadBack()
        {
            // The calls of GestionaFunctions.GenerateGioInGestiona: the patient's system folder,
            // the file record, then the case's bytes under its id; the case opener reads it back.
            var idPaciente = Guid.NewGuid();
            // A patient with no case yet reads back as null rather than as an error.
            Assert.Null(Call("GetGioByIdPaciente", new object[] { idPaciente }, typeof(FicheroDescriptor)));
            var idCarpeta = FolderOf(idPaciente, "~PACIENTE", TipoCarpetaType.Sistema);
            var gio = new byte[] { 9, 8, 7 };
            var idFichero = Call("SetFichero", new object[]
            {
                new FicheroDescriptor
                {
                    IdFichero = 0, BinaryFile = gio, TamanyoFichero = gio.Length, TipoFichero = FicheroType.GIO,
                    IdCarpetaAlmacenFichero = idCarpeta, FechaAltaFichero = DateTime.Now, FechaFichero = DateTime.Now,
                    TituloFichero = idPaciente + ".gio"
                },
                true
            }, typeof(int));
            Assert.IsType<int>(idFichero);
            var guardado = new byte[] { 1, 1, 2, 3, 5, 8 };
            // UpdateGio replaces the bytes stored under the file id, so the read below must return
            // these six bytes, not the three saved with the record.
            Assert.Equal(true, Call("UpdateGio", new object[] { (int)idFichero, guardado }, typeof(bool)));

            var leido = Call("GetGioByIdPaciente", new object[] { idPaciente }, typeof(FicheroDescriptor)) as FicheroDescriptor;
            Assert.NotNull(leido);
            Assert.Equal(guardado, leido.BinaryFile);
            Assert.Equal(idCarpeta, leido.IdCarpetaAlmacenFichero);
            Assert.Equal((int)idFichero, leido.IdFichero);
        }

        /// <summary>
        /// The port was free a moment ago, so a connection to this URL base is refused instead of
        /// timing out.
        /// </summary>
        private static string ClosedBaseUrl()
        {
            return "http://127.0.0.1:" + GestionaServerFixture.FreePort() + "/";
        }

        [Fact]
        public void SyncCallToAServerThatIsDownReturnsItsExceptionAtOnce()
        {
            var baseUrl = GestionaRequest.LastBaseUrl;
            // The base is swapped only for this test and restored in finally, because the
            // fixture's server is shared.
            GestionaRequest.LastBaseUrl = ClosedBaseUrl();
            try
            {
                var watch = System.Diagnostics.Stopwatch.StartNew();
                var result = Call("GetIdMembershipGerente", new object[] { }, typeof(Guid));
                Assert.IsAssignableFrom<Exception>(result);
                // A refused connection must return well before the 10000 timeout passed in Call.
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(5), "waited " + watch.Elapsed);
            }
            finally
            {
                GestionaRequest.LastBaseUrl = baseUrl;
            }
        }

        [Fact]
        public void ProfessionalIdReadWhileTheServerIsDownIsEmptyAndAskedAgainLater()
        {
            // Nothing cached yet and no server at the URL base: the read gives Guid.Empty rather
            // than throwing, and the next read, with the server back, asks again.
            typeof(GestionaRequest).GetField("_getProfesionalLogadoId", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // With the cached id cleared just above, the next read has to go to the server at the
            // current URL base.
            var baseUrl = GestionaRequest.LastBaseUrl;
            GestionaRequest.LastBaseUrl = ClosedBaseUrl();
            try
            {
                // The empty result is not kept as the cached value, which is why the read after
                // the restore asks the server again and gets a real id.
                Assert.Equal(Guid.Empty, GestionaRequest.GetProfesionalLogadoId);
            }
            finally
            {
                GestionaRequest.LastBaseUrl = baseUrl;
            }
            // Running after the finally, this read sees the working URL base again.
            Assert.NotEqual(Guid.Empty, GestionaRequest.GetProfesionalLogadoId);
        }

        [Fact]
        public void ErrorAnswerComesBackAsException()
        {
            var idPaciente = Guid.NewGuid();
            // This id was never saved, so the server answers with an error that names it.
            var result = Call("GetPacienteById", new object[] { idPaciente }, typeof(PacienteDescriptor));

            var exception = Assert.IsAssignableFrom<Exception>(result);
            Assert.Contains(idPaciente.ToString(), exception.Message);
            // A filled stack trace shows the exception was really thrown and caught, not just
            // built from the answer.
            Assert.False(string.IsNullOrEmpty(exception.StackTrace));
        }
    }
}

// Tests of the start (App): the licence check the start runs before choosing its first
// panel. No licence file sends the program to licence registration with no message; a licence
// file that is corrupt or whose signature does not match its text is refused as InvalidLicense,
// which the start shows as "Licencia corrupta". Functions.ProcessArgs reads App.TipoLicencia, and
// App derives from System.Windows.Application, which does not load under Mono: it has no test.
using System;
using System.IO;
using Xunit;
using Zenvidor.Panacea.Gioconda.LicenseLinkService;

// Mono's loader has crashed the test host when test classes loaded the program in parallel, so
// the classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Gioconda.Tests
{
    public class StartTests : IDisposable
    {
        private readonly string _rutaGioconda = Path.Combine(Path.GetTempPath(), "gio-start-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public StartTests()
        {
            Directory.CreateDirectory(_rutaGioconda + "License\\");
            LicenseServiceCaller.RutaGioconda = _rutaGioconda;
        }

        public void Dispose()
        {
            Directory.Delete(_rutaGioconda, true);
        }

        private void WriteLicence(string text)
        {
            File.WriteAllText(_rutaGioconda + "License\\license.lic", text);
        }

        [Fact]
        public void WithoutLicenceTheStartGoesToRegistrationWithNoError()
        {
            LicenseServiceCaller.ErrorType? error;
            Assert.Null(LicenseServiceCaller.VerifyLicense(out error));
            Assert.Null(error);
            Assert.Null(LicenseServiceCaller.GetCif());
        }

        [Fact]
        public void ATamperedOrCorruptLicenceIsInvalid()
        {
            const string fields = "Email=clinica@example.com\nCif=B12345678\nType=FULL\nExpires=2099-12-31\n";
            LicenseServiceCaller.ErrorType? error;

            // A signature that the licence server did not make over this text.
            WriteLicence(fields + "Signature=" + Convert.ToBase64String(new byte[256]) + "\n");
            Assert.Null(LicenseServiceCaller.VerifyLicense(out error));
            Assert.Equal(LicenseServiceCaller.ErrorType.InvalidLicense, error);
            Assert.Null(LicenseServiceCaller.GetCif());

            // No signature line, and a signature that is not base64.
            WriteLicence(fields);
            Assert.Null(LicenseServiceCaller.VerifyLicense(out error));
            Assert.Equal(LicenseServiceCaller.ErrorType.InvalidLicense, error);
            WriteLicence(fields + "Signature=not base64!\n");
            Assert.Null(LicenseServiceCaller.VerifyLicense(out error));
            Assert.Equal(LicenseServiceCaller.ErrorType.InvalidLicense, error);
        }
    }
}

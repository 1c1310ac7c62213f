// Tests of ModulesCommons: the image-extension rule that picks which files of a folder
// are taken as images. The model-version read (GetModelVersion) and the licence removal read
// Application.Current, which does not load under Mono, so they have no test here.
using System.IO;
using Xunit;
using Zenvidor.Panacea.Gioconda;

namespace Gioconda.Tests
{
    public class ModulesCommonsTests
    {
        [Fact]
        public void ImageFilesAreKnownByTheirExtensionWhateverItsCase()
        {
            Assert.True(ModulesCommonsFunctions.IsFileImage(new FileInfo("rx.JPG")));
            Assert.True(ModulesCommonsFunctions.IsFileImage(new FileInfo("foto.png")));
            Assert.True(ModulesCommonsFunctions.IsFileImage(new FileInfo("perfil.Bmp")));
            Assert.True(ModulesCommonsFunctions.IsFileImage(new FileInfo("sonrisa.gif")));
            // Only the last extension counts, and .jpeg and .tiff are not in the list.
            Assert.False(ModulesCommonsFunctions.IsFileImage(new FileInfo("rx.jpeg")));
            Assert.False(ModulesCommonsFunctions.IsFileImage(new FileInfo("scan.tiff")));
            Assert.False(ModulesCommonsFunctions.IsFileImage(new FileInfo("caso.jpg.gio")));
            Assert.False(ModulesCommonsFunctions.IsFileImage(new FileInfo("sinextension")));
        }
    }
}

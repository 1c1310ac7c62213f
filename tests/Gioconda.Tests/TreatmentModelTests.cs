// Tests of the old treatment model (Models.Treatment) that opening an old .gio rests on: the file
// holds a TreatmentDescriptor, written and read with BinaryFormatter, from which ConvertTreatmentToDescriptor
// rebuilds the treatment. Under Mono neither the converters (WPF IValueConverters), nor Treatment
// (its Patient is a DependencyObject with framework metadata), nor Gio.GetGio (GlobalCommonFunctions
// has WPF-typed fields) load, so their error paths are not tested here: only the model's own file
// rule is.
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;
using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;
using Zenvidor.Panacea.Gioconda.Models.Treatment;

namespace Gioconda.Tests
{
    public class TreatmentModelTests
    {
        [Fact]
        public void ImageSettingsOfAnOldGioComeBackAsTheModelsDictionary()
        {
            var settings = new ImageSettingsDictionary();
            settings.Add("Brillo", 0.25);
            settings.Add("Contraste", -1);
            var image = new CalibratedImageDescriptor { UriString = "img/lateral.png", ImageSettingsDictionariesDescriptor = new ImageSettingsDictionariesDescriptor { DictionarySettings = settings } };

            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, image);
            stream.Position = 0;
            var read = (CalibratedImageDescriptor)new BinaryFormatter().Deserialize(stream);

            // Rebuilt through the dictionary's deserialization constructor, with every entry.
            var readSettings = Assert.IsType<ImageSettingsDictionary>(read.ImageSettingsDictionariesDescriptor.DictionarySettings);
            Assert.Equal(settings, readSettings);
        }
    }
}

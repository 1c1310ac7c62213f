// Tests of the orthodontic model (Models.OrthodonticModel) that saving and opening a .gio rests
// on. None of the model's three jobs loads under Mono: a Case builds a Study (field of type Color, PresentationCore)
// and holds a Models.Treatment.Patient (its type initializer needs PresentationFramework); Gio.Save
// and Gio.GetGio go through GlobalCommonFunctions (field of a PresentationCore type), GetGio first
// sets Entity.CalculateDependants (Entity has a Canvas field) and, on a file that isn't a case,
// shows CustomMessage (a Window); CaseCommonFunctions, which converts an old treatment,
// has a static NavigationControl field (PresentationFramework). What does load is Converts, which
// writes each study's prescriptor, exploration and consultant into the descriptors the .gio holds,
// and Line, the guide line the sketch keys its calculated points by.
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using Xunit;
using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Converters;
using Zenvidor.Panacea.Gioconda.Models.Treatment;

namespace Gioconda.Tests
{
    public class OrthodonticModelTests
    {
        private static T ThroughGioFile<T>(T descriptor)
        {
            // A .gio is the BinaryFormatter image of the descriptors.
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, descriptor);
            stream.Position = 0;
            return (T)new BinaryFormatter().Deserialize(stream);
        }

        [Fact]
        public void AStudysPrescriptorExplorationAndConsultantComeBackFromTheGioDescriptors()
        {
            var prescriptor = new Prescriptor { Clave = "DR-7", Email = "dr@clinic.test", IdPrescriptorClinic = 12 };
            var exploration = new Exploration(34, "Lateral");
            var consultant = new Consultant { NameConsultant = "Consulta 2", IPConsultant = "127.0.0.1" };

            var readPrescriptor = Converts.ObjectFromDescriptor(ThroughGioFile(Converts.DescriptorFromObject(prescriptor)));
            var readExploration = Converts.ObjectFromDescriptor(ThroughGioFile(Converts.DescriptorFromObject(exploration)));
            var readConsultant = Converts.ObjectFromDescriptor(ThroughGioFile(Converts.DescriptorFromObject(consultant)));

            Assert.Equal(("DR-7", "dr@clinic.test", 12), (readPrescriptor.Clave, readPrescriptor.Email, readPrescriptor.IdPrescriptorClinic));
            Assert.Equal((34, "Lateral"), (readExploration.IdExplorationClinic, readExploration.ExplorationType));
            Assert.Equal(("Consulta 2", "127.0.0.1"), (readConsultant.NameConsultant, readConsultant.IPConsultant));
        }

        [Fact]
        public void TwoPointPairsOnOneLineMakeEqualLinesAndDistinctVerticalLinesDiffer()
        {
            // y = 2x + 1, once from its X intercept and once from two other points.
            var fromIntercept = new Line(new Point(-0.5, 0), new Point(1, 3));
            var fromOtherPoints = new Line(new Point(1, 3), new Point(2, 5));

            Assert.True(fromIntercept == fromOtherPoints);
            Assert.Single(new HashSet<Line> { fromIntercept, fromOtherPoints });
            Assert.False(new Line(new Point(1, 1), new Point(1, 4)) == new Line(new Point(5, 1), new Point(5, 4)));
        }
    }
}

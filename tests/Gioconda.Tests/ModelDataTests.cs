// Tests of the model and report data that the program reads at start (part 012's ResourceReports
// and Models/giocondamodel.xml, made by tests/ModelDataGenerator). Under Mono the model objects
// that the descriptors turn into (NewDistinctivePoint, Measure, Report, ...) can't load, as each
// holds a WPF image (its _icon field, PresentationCore), and so can't NewGiocondaModel (its static
// model holds a List<Report>) or GlobalCommonFunctions; the tests read the entries as the program
// does up to its descriptors, and run a measure's script as the tracing does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Zenvidor.Panacea.Gioconda.ReportResources;
using PuntoBoo = Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.Draw.PuntoBoo;

namespace Gioconda.Tests
{
    public class ModelDataTests
    {
        // The image types' template URIs use the pack scheme, which WindowsBase registers.
        static ModelDataTests()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(System.IO.Packaging.PackUriHelper).TypeHandle);
        }

        // As Cephalometry.UpgradePoints and NewGiocondaModel.GetCommonsFromByteArray read it.
        static NewGiocondaModel.CommonsDataForSerialize Commons()
        {
            var bytes = (byte[])ResourceReports.ResourceManager.GetObject("commonsdata");
            return new NewGiocondaModel.CommonsDataForSerialize { SerializedBytes = bytes };
        }

        // As NewGiocondaModel.GetReportFromByteArray reads a fixed report, up to its descriptor.
        static ReportDescriptor Report(string resource)
        {
            using (var stream = new MemoryStream((byte[])ResourceReports.ResourceManager.GetObject(resource)))
            {
                return (ReportDescriptor)new BinaryFormatter().Deserialize(stream);
            }
        }

        [Fact]
        public void CommonsHoldTheLandmarksStructureAndMeasuresWithTheirNormsAndSounds()
        {
            var commons = Commons();

            Assert.Equal(new[] { "S", "N", "A", "B" }, commons.Points.Select(e => e.Abbreviation));
            var lateral = commons.Points[0].GuidProjection;
            Assert.All(commons.Points, e => Assert.Equal(lateral, e.GuidProjection));
            Assert.Equal(new Guid(NewStructure.SILLA_TURCAGUID), commons.Structures.Single().Guid);
            Assert.Contains(commons.NewImageTypes, e => e.Name == "Rx Lateral" && e.PatternImage.OriginalString.EndsWith("/rayosxlateral.png"));

            var anb = commons.Measures.Single(e => e.Name == "ANB");
            Assert.Equal("Ángulo entre 3 puntos", anb.Calculus.Operation.Name);
            Assert.Equal(2, anb.Norms.Single().StandardValue);
            // The measure's points are the commons' own landmarks, so the model shares them.
            var points = anb.Calculus.Parameters.OfType<CalculatedParameterDescriptor>().Select(e => e.GiocondaElement).ToList();
            Assert.Equal(new[] { "A", "N", "B" }, points.Cast<NewDistinctivePointDescriptor>().Select(e => e.Abbreviation));
            Assert.All(points, p => Assert.Contains(commons.Points, e => e.Guid == p.Guid));

            // MainMaster plays a landmark's sound by its abbreviation: a WAV for each, none for others.
            foreach (var point in commons.Points)
            {
                var sound = (byte[])ResourceReports.ResourceManager.GetObject(point.Abbreviation);
                Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(sound, 0, 4));
            }
            Assert.Null(ResourceReports.ResourceManager.GetObject("Xi"));
        }

        [Fact]
        public void EveryFixedReportReadsAndTheNamedOnesMeasureOnTheirPages()
        {
            // The report entries of ResourceReports (the Guid-named ones), which the start reads all.
            var names = typeof(ResourceReports).GetProperties().Select(e => e.Name).Where(e => e.Replace("_", "").Length == 32).ToList();
            Assert.Equal(22, names.Count);
            foreach (var name in names)
            {
                var report = Report(name);
                Assert.Equal(Guid.Parse(name.TrimStart('_').Replace('_', '-')), report.Guid);
                Assert.NotEmpty(report.Cephalometries);
                Assert.NotEmpty(report.Pages);
                Assert.NotNull(report.Projection.MainRx);
            }

            var ricketts = Report("_74735dd2_a38b_42cb_b806_dcfb3f4cde71");
            var commons = Commons();
            var table = ricketts.Cephalometries.Single().Tables.Single();
            Assert.Equal(commons.Measures.Select(e => e.Guid), table.Children.Select(e => e.Guid));
            var tableElement = (TableElementDescriptor)ricketts.Pages.Single().Children.Single();
            Assert.Same(table, tableElement.Table);
            Assert.Equal(TableElement.DefaultColumnStyle.Ricketts, tableElement.ColumnDefault);
            // The tracing draws the structure and both measures.
            Assert.Equal(3, ricketts.Cephalometries.Single().Sketches.Single().Children.Count);

            // The VTO editor picks its step sketches by name.
            var vto = Report("_6711a0a8_aca5_414f_9955_30a2c61c0a91");
            Assert.Equal(Enumerable.Range(1, 5).Select(i => "VTO Paso " + i), vto.Cephalometries.Single().Sketches.Select(e => e.Name));
        }

        // Runs a shipped measure as the tracing does (CaseCommonFunctions): each parameter binds its
        // landmark's traced position, or its fixed value, under its script name.
        static double Measure(string name, Dictionary<string, PuntoBoo> traced)
        {
            var measure = Commons().Measures.Single(e => e.Name == name);
            var variables = new Dictionary<string, object>();
            foreach (var parameter in measure.Calculus.Parameters)
            {
                var point = (parameter as CalculatedParameterDescriptor)?.GiocondaElement as NewDistinctivePointDescriptor;
                variables.Add(parameter.ParameterBase.NameForScript, point != null ? traced[point.Abbreviation] : (parameter as FixParameterDescriptor).Value);
            }
            Assert.True(Scripts.Execute(variables, measure.Calculus.Operation.Script, out var result));
            return (double)result["ResultDouble"];
        }

        [Fact]
        public void TheShippedMeasuresAreComputedFromTracedPoints()
        {
            var traced = new Dictionary<string, PuntoBoo>
            {
                { "S", new PuntoBoo(10, 20) }, { "N", new PuntoBoo(40, 60) }, { "A", new PuntoBoo(40, 100) }, { "B", new PuntoBoo(30, 100) }
            };

            // (Mono's Vector.AngleBetween is unsigned, so only the angle's size is checked.)
            Assert.Equal(14.0362, Math.Abs(Measure("ANB", traced)), 4);
        }

        [Fact]
        public void TheOldModelResourceLoadsWithItsStudyType()
        {
            // The resource PantallaCargandoInicial copies into the Models folder, read as
            // GiocondaModel.LoadXML reads that file.
            var assembly = typeof(ResourceReports).Assembly;
            byte[] bytes;
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream("Gioconda.g.resources")))
            {
                reader.GetResourceData("models/giocondamodel.xml", out _, out var data);
                bytes = data.Skip(4).ToArray(); // a stream resource: its length, then its bytes
            }
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, bytes);
            try
            {
                var model = GiocondaModel.LoadXML(file);
                Assert.Equal("Estudio cefalométrico", model.StudyTypes.Single().Name);
                Assert.Equal("Lateral", model.AnalysisTypes.Single().Name);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}

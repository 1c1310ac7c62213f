// Tests of the model and report data that the program reads at start (ReportResources' ResourceReports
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
using Zenvidor.Panacea.Gioconda.Editing.AuxClasses;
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
                return (ReportDescriptor)new BinaryFormatter { Binder = new NewGiocondaModel.ReportBinder() }.Deserialize(stream);
            }
        }

        [Fact]
        public void AReportReadsNoTypeItsDescriptorsDontHold()
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, new System.Collections.ArrayList { "ANB" });
                stream.Position = 0;
                Assert.Throws<System.Runtime.Serialization.SerializationException>(() => new BinaryFormatter { Binder = new NewGiocondaModel.ReportBinder() }.Deserialize(stream));
            }
        }

        [Fact]
        public void CommonsHoldTheLandmarksStructureAndMeasuresWithTheirNormsAndSounds()
        {
            var commons = Commons();

            Assert.Equal(new[] { "S", "N", "A", "B" }, commons.Points.Take(4).Select(e => e.Abbreviation));
            var lateral = commons.Points[0].GuidProjection;
            Assert.All(commons.Points.Take(4), e => Assert.Equal(lateral, e.GuidProjection));
            Assert.Contains(commons.Structures, e => e.Guid == new Guid(NewStructure.SILLA_TURCAGUID));
            Assert.Contains(commons.NewImageTypes, e => e.Name == "Rx Lateral" && e.PatternImage.OriginalString.EndsWith("/rayosxlateral.png"));

            var anb = commons.Measures.Single(e => e.Name == "ANB");
            Assert.Equal("Ángulo entre 3 puntos", anb.Calculus.Operation.Name);
            Assert.Equal(2, anb.Norms.Single().StandardValue);
            // The measure's points are the commons' own landmarks, so the model shares them.
            var points = anb.Calculus.Parameters.OfType<CalculatedParameterDescriptor>().Select(e => e.GiocondaElement).ToList();
            Assert.Equal(new[] { "A", "N", "B" }, points.Cast<NewDistinctivePointDescriptor>().Select(e => e.Abbreviation));
            Assert.All(points, p => Assert.Contains(commons.Points, e => e.Guid == p.Guid));

            // MainMaster plays a landmark's sound by its abbreviation (quote marks as underscores): a WAV
            // for each, none for others.
            foreach (var point in commons.Points)
            {
                var sound = (byte[])ResourceReports.ResourceManager.GetObject(point.Abbreviation.Replace('\'', '_'));
                Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(sound, 0, 4));
            }
            Assert.Null(ResourceReports.ResourceManager.GetObject("Co"));
        }

        // The report entries of ResourceReports (the Guid-named ones), which the start reads all.
        static List<string> ReportNames()
        {
            return typeof(ResourceReports).GetProperties().Select(e => e.Name).Where(e => e.Replace("_", "").Length == 32).ToList();
        }

        [Fact]
        public void EveryFixedReportReadsAndMeasuresOnItsPages()
        {
            var names = ReportNames();
            Assert.Equal(22, names.Count);
            foreach (var name in names)
            {
                var report = Report(name);
                Assert.Equal(Guid.Parse(name.TrimStart('_').Replace('_', '-')), report.Guid);
                Assert.NotEmpty(report.Cephalometries);
                Assert.NotNull(report.Projection.MainRx);
                // The Excel export takes the first table of a study's reports for the patient sheet.
                Assert.Contains(report.Pages, p => p.Children.OfType<TableElementDescriptor>().Any());
            }

            var ricketts = Report("_74735dd2_a38b_42cb_b806_dcfb3f4cde71");
            var commons = Commons();
            var table = ricketts.Cephalometries.Single().Tables.Single();
            Assert.Equal(commons.Measures.Where(e => e.GuidProjection == ricketts.GuidProjection).Select(e => e.Guid), table.Children.Select(e => e.Guid));
            var tableElement = (TableElementDescriptor)ricketts.Pages[0].Children.Single();
            Assert.Same(table, tableElement.Table);
            Assert.Equal(TableElement.DefaultColumnStyle.Ricketts, tableElement.ColumnDefault);
            // The tracing draws the structures, the reference lines and both measures, and a tracing page prints it.
            var sketch = ricketts.Cephalometries.Single().Sketches.Single();
            Assert.Equal(2, sketch.Children.OfType<MeasureDrawDescriptor>().Count());
            var tracing = ricketts.Pages.Single(p => p.TypeImpresion == TypeImpresion.Trasparencia);
            Assert.Same(sketch, tracing.Children.OfType<SketchElementDescriptor>().Single().Sketch);

            // The VTO editor picks its step sketches by name.
            var vto = Report("_6711a0a8_aca5_414f_9955_30a2c61c0a91");
            Assert.Equal(Enumerable.Range(1, 5).Select(i => "VTO Paso " + i), vto.Cephalometries.Single().Sketches.Select(e => e.Name));
        }

        // Runs a shipped measure as the tracing does (CaseCommonFunctions): each parameter binds its
        // landmark's traced position, or its fixed value, under its script name.
        static Dictionary<string, object> Run(CalculusDescriptor calculus, Dictionary<string, PuntoBoo> traced)
        {
            var variables = new Dictionary<string, object>();
            foreach (var parameter in calculus.Parameters)
            {
                var point = (parameter as CalculatedParameterDescriptor)?.GiocondaElement as NewDistinctivePointDescriptor;
                variables.Add(parameter.ParameterBase.NameForScript, point != null ? traced[point.Abbreviation] : (parameter as FixParameterDescriptor).Value);
            }
            Assert.True(Scripts.Execute(variables, calculus.Operation.Script, out var result));
            return result;
        }

        static double Measure(string name, Dictionary<string, PuntoBoo> traced)
        {
            return (double)Run(Commons().Measures.Single(e => e.Name == name).Calculus, traced)["ResultDouble"];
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

        // ReportVTO's _needPointsVTO and _needStructuresVTO, written out in the program's constant names:
        // ReportVTO can't load under Mono (its base Report holds a WPF image).
        static readonly string[] VtoLandmarks =
        {
            NewDistinctivePoint.INCISAL_DEL_INCISIVO_SUPERIORGUID, NewDistinctivePoint.PUNTO_A_DE_DOWNSGUID, NewDistinctivePoint.CENTROIDE_CONDILARGUID,
            NewDistinctivePoint.GNATIONGUID, NewDistinctivePoint.INCISAL_DEL_INCISIVO_INFERIORGUID, NewDistinctivePoint.DISTAL_MOLAR_INFERIOR_GUID,
            NewDistinctivePoint.DISTAL_MOLAR_SUPERIOR_GUID, NewDistinctivePoint.OCLUSAL_MOLARGUID, NewDistinctivePoint.OCLUSAL_CANINOGUID,
            NewDistinctivePoint.APICE_DEL_INCISIVO_INFERIORGUID, NewDistinctivePoint.LABIAL_DEL_INCISIVO_INFERIORGUID, NewDistinctivePoint.APICE_DEL_INCISIVO_SUPERIORGUID,
            NewDistinctivePoint.LABIAL_DEL_INCISIVO_SUPERIORGUID, NewDistinctivePoint.CCGUID, NewDistinctivePoint.BASIONGUID, NewDistinctivePoint.NASIONGUID,
            NewDistinctivePoint.PTERIGOIDEOGUID, NewDistinctivePoint.GONIONGUID, NewDistinctivePoint.ESPINA_NASAL_ANTERIORGUID, NewDistinctivePoint.MENTONGUID,
            NewDistinctivePoint.POGONIONGUID, NewDistinctivePoint.CENTRO_DE_LA_RAMA_MANDIBULARGUID, NewDistinctivePoint.SUPRAPOGONIONGUID,
            NewDistinctivePoint.ANTEGONIALGUID, NewDistinctivePoint.R2GUID, NewDistinctivePoint.NASION_BLANDOGUID, NewDistinctivePoint.PUNTO_A_BLANDOGUID,
            NewDistinctivePoint.ESTETICO_DE_RICKETTSGUID, NewDistinctivePoint.ESPINA_NASAL_POSTERIORGUID, NewDistinctivePoint.VERTICE_DEL_LABIO_SUPERIORGUID,
            NewDistinctivePoint.PUNTO_B_BLANDOGUID, NewDistinctivePoint.SUBNASALEGUID, NewDistinctivePoint.PUNTO_B_DE_DOWNSGUID, NewDistinctivePoint.POGONION_BLANDOGUID,
            NewDistinctivePoint.ORBITALGUID, NewDistinctivePoint.VERTICE_DEL_LABIO_INFERIORGUID, NewDistinctivePoint.COLUMELAGUID, NewDistinctivePoint.MENTON_BLANDOGUID,
            NewDistinctivePoint.SILLA_TURCAGUID, NewDistinctivePoint.GLABELLAGUID
        };

        static readonly string[] VtoStructures =
        {
            NewStructure.MANDIBULAGUID, NewStructure.SINFISISGUID, NewStructure.MAXILARGUID, NewStructure.ORBITALGUID, NewStructure.NASIONGUID,
            NewStructure.PORIONGUID, NewStructure.SILLA_TURCAGUID, NewStructure.INCISIVO_INFERIORGUID, NewStructure.INCISIVO_SUPERIORGUID,
            NewStructure.MOLAR_INFERIORGUID, NewStructure.MOLAR_SUPERIORGUID, NewStructure.PERFIL_INFERIORGUID, NewStructure.PERFIL_SUPERIORGUID
        };

        [Fact]
        public void TheVtoNeededLandmarksAndStructuresAreInTheCommons()
        {
            // ReportVTO.GetDependants looks each up in FullElements, which the commons fill, with no
            // ContainsKey; the tracing asks for a landmark of the study's projection at its template position.
            var commons = Commons();
            var lateral = commons.Points.Single(e => e.Abbreviation == "S").GuidProjection;
            Assert.Equal(40, VtoLandmarks.Distinct().Count());
            foreach (var guid in VtoLandmarks)
            {
                var point = commons.Points.Single(e => e.Guid == new Guid(guid));
                Assert.Equal(lateral, point.GuidProjection);
                Assert.NotEqual(default(System.Windows.Point), point.SamplePosition);
            }
            Assert.All(VtoStructures, guid => Assert.Equal(lateral, commons.Structures.Single(e => e.Guid == new Guid(guid)).GuidProjection));

            // Every lateral report traces the VTO report's outlines and reference lines, which the STO and
            // growth read from a study's tracing without a check.
            var vto = Report("_6711a0a8_aca5_414f_9955_30a2c61c0a91").Cephalometries.Single().Sketches[0].Children;
            Assert.Equal(VtoStructures.Select(e => new Guid(e)).OrderBy(e => e), vto.OfType<StructureDrawDescriptor>().Select(e => e.NewStructure.Guid).OrderBy(e => e));
            var reports = ReportNames().Select(Report).Where(r => r.GuidProjection == lateral).ToList();
            Assert.Equal(21, reports.Count);
            foreach (var report in reports)
            {
                var children = report.Cephalometries.Single().Sketches[0].Children;
                Assert.Equal(vto.OfType<StructureDrawDescriptor>().Select(e => e.NewStructure.Guid),
                    children.OfType<StructureDrawDescriptor>().Select(e => e.NewStructure.Guid));
                Assert.Equal(vto.OfType<ReferenceLineDrawDescriptor>().Select(e => e.GuideLine.Guid),
                    children.OfType<ReferenceLineDrawDescriptor>().Select(e => e.GuideLine.Guid));
            }

            // The default contour mode draws each such outline through the landmarks ManualStructurePoints
            // lists for it, taking each with First() among the tracing's landmarks, which the commons give.
            foreach (var outline in ManualStructurePoints.List.Where(e => commons.Structures.Any(s => s.Guid == new Guid(e.Key))))
            {
                foreach (var guid in outline.Value)
                {
                    var point = commons.Points.Single(e => e.Guid == new Guid(guid));
                    Assert.Equal(lateral, point.GuidProjection);
                    Assert.NotEqual(default(System.Windows.Point), point.SamplePosition);
                }
            }

            // The growth prediction turns about CC (taken with First() among the model's landmarks) at
            // its calculated position: where Ba-N crosses Pt-Gn, here on the template.
            var traced = commons.Points.ToDictionary(e => e.Abbreviation, e => new PuntoBoo(e.SamplePosition.X, e.SamplePosition.Y));
            var cc = commons.Points.Single(e => e.Guid == new Guid(NewDistinctivePoint.CCGUID));
            var at = (PuntoBoo)Run(cc.Calculus, traced)["ResultPoint"];
            Assert.Equal(cc.SamplePosition.X, at.PuntoX, 1);
            Assert.Equal(cc.SamplePosition.Y, at.PuntoY, 1);
        }

        [Fact]
        public void TheSuperpositionFilterFindsAReportOverlaidOnSAndSN()
        {
            // SeleccionSuperposiciones and the treatment superpositions offer the reports with a sketch
            // element that has a superposition point; the element restores its point and line only when
            // IsSuperposition is set, and the line is offered among its sketch's reference lines.
            var found = ReportNames().Select(Report).Where(r => r.Pages.SelectMany(p => p.Children).OfType<SketchElementDescriptor>()
                .Any(e => e.SuperpositionNewDistintivePoint != null)).ToList();
            var report = Assert.Single(found);
            Assert.Contains("RICKETTS", report.Name);
            var page = report.Pages.Single(p => p.Children.OfType<SketchElementDescriptor>().Any());
            Assert.Equal(TypeImpresion.Trasparencia, page.TypeImpresion);
            var element = page.Children.OfType<SketchElementDescriptor>().Single();
            Assert.True(element.IsSuperposition);
            Assert.Equal(new Guid(NewDistinctivePoint.SILLA_TURCAGUID), element.SuperpositionNewDistintivePoint.Guid);
            var line = element.SuperpositionReferenceLineDraw;
            Assert.Contains(line, element.Sketch.Children);
            Assert.Equal(new[] { "S", "N" }, new[] { line.GuideLine.PointA, line.GuideLine.PointB }.Cast<NewDistinctivePointDescriptor>().Select(e => e.Abbreviation));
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

// Makes the model and report data that the program reads at start (part 012's ResourceReports and
// Models/giocondamodel.xml), through the program's own descriptors and serializers: the commons
// (points, structure, measures, image types) through NewGiocondaModel.CommonsDataForSerialize, the
// image table through its ImagesForSerialize, each fixed report as the ReportDescriptor that
// NewGiocondaModel.GetReportSerializedByteArray writes, and the old taxonomy model as
// GiocondaModel.CommitModelXML writes it. The descriptors are built directly, as the model objects
// they come from name WPF types that Mono can't load. Sounds are blank WAVs.
// Run (Mono): mono ModelDataGenerator.exe <repository root>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors;
using Tax = Zenvidor.Panacea.Gioconda.Models.Taxonomy;

namespace Gioconda.ModelDataGenerator
{
    public static class Program
    {
        static readonly Guid Lateral = new Guid("3e1c6f0a-5b2d-4c1e-9f3a-7d8e2b4c6a01");
        static readonly Guid Frontal = new Guid("3e1c6f0a-5b2d-4c1e-9f3a-7d8e2b4c6a02");
        static readonly DateTime Version = new DateTime(2020, 1, 1);
        const string Red = "\u00ff\0\0\u00ff", Black = "\0\0\0\u00ff", White = "\u00ff\u00ff\u00ff\u00ff";

        // The reports that GlobalCommonFunctions.GetListaGuidsReportsFijos lists (it can't load under
        // Mono, as that class holds WPF images).
        static readonly string[] FixedReports =
        {
            "_8b3244ec-5e8a-4ca5-843d-d7652bcc669e", "_0f415d5e-a48d-4180-bf01-1cefd2513ca2", "_38a1f7bc-01da-4427-9be2-6729517839f5",
            "_4f6c28e2-05a4-4fb0-bdbe-c1431f0dc9f5", "_566da3b4-18a2-40a3-a34a-aead9e3b6081", "_5c15c9a6-1eaa-4133-8661-a3681678d46a",
            "_62ce5155-fc34-48da-87ab-de1a4d3bbdda", "_6711a0a8-aca5-414f-9955-30a2c61c0a91", "_74735dd2-a38b-42cb-b806-dcfb3f4cde71",
            "_79a1e793-6bbe-4fc6-b6b9-2606b94a4bed", "_90fad0f4_5123_4d5f_9a76_d680355952d6", "_928d5c8a-4b26-4b0b-88d4-7c2cb68d5c01",
            "_94176707-a9c5-45f4-8db0-f535efe68d96", "_9d189865-ec54-4011-ac03-781251378199", "_9ff1a7f5-39ae-4349-bbaa-02cb3cc30f3e",
            "bc089e9d-0dd2-4a29-9458-726d30b97109", "dac538b3-5625-4b4f-ba27-67c042fd5f5d", "dc62d372-f834-4448-92d9-bb92b6c135c9",
            "e6219f2f-8a47-4759-8e44-72c25fbd74b3", "ec169f0b-8571-4edc-9571-bce182444a3d", "ee29f056-776a-4676-9e86-7e6c147c335f",
            "_3c7cd802-43fc-44af-9b0f-4a390ec7b17c"
        };

        // One Guid per element and report, so every run writes the same bytes.
        static Guid Id(Guid owner, int n)
        {
            var b = owner.ToByteArray();
            b[15] ^= (byte)n; b[14] ^= (byte)(n >> 8); b[13] ^= 0x5a;
            return new Guid(b);
        }

        static NewImageTypeDescriptor Image(string guid, string name, string template)
        {
            var uri = new Uri("pack://application:,,,/Gioconda;component/Imagenes/plantillas/" + template);
            return new NewImageTypeDescriptor(name, "", true, new Guid(guid), null, false, new Point(300, 300),
                new List<KeyValuePair<string, double>>(), NewImageTypeKind.Rx, uri, null);
        }

        static NewDistinctivePointDescriptor Landmark(string guid, string abbreviation, string name, int order, double x, double y)
        {
            return new NewDistinctivePointDescriptor(name, name, true, new Guid(guid), Lateral, false, null, abbreviation,
                Red, order, new Point(x, y), NewDistinctivePoint.DistinctivePointTissueKind.Hard, name, null, true);
        }

        static OperationDescriptor Operation(string guid, string name, ResultType type, string script, params ParameterBaseDescriptor[] parameters)
        {
            var op = new OperationDescriptor(name, "", true, new Guid(guid), null, false, type, script);
            op.Parameters.AddRange(parameters);
            return op;
        }

        static MeasureDescriptor Measure(string guid, string name, string description, OperationDescriptor op, object[] arguments,
            NormDescriptor norm, string positive, string negative)
        {
            var id = new Guid(guid);
            var calculus = new CalculusDescriptor(name, "", true, Id(id, 1), Lateral, false, op);
            for (int i = 0; i < arguments.Length; i++)
            {
                var b = op.Parameters[i];
                var pb = new ParameterBaseDescriptor(b.DefaultValue, b.Description, b.NameForScript, b.ParameterType);
                calculus.Parameters.Add(arguments[i] is GiocondaElementDescriptor element
                    ? (ParameterDescriptor)new CalculatedParameterDescriptor(b.NameForScript, "", true, Id(id, 2 + i), Lateral, false, pb, 0, element)
                    : new FixParameterDescriptor(b.NameForScript, "", true, Id(id, 2 + i), Lateral, false, pb, 0, arguments[i]));
            }
            var measure = new MeasureDescriptor(name, description, true, id, Lateral, false, calculus, description, positive, negative, "");
            measure.Norms.Add(norm);
            return measure;
        }

        public static void Main(string[] args)
        {
            string root = args.Length > 0 ? args[0] : ".";
            string data = Path.Combine(root, "012_ZenvidorPanaceaGiocondaReportRes", "src", "Data");
            Directory.CreateDirectory(data);
            // Registers the pack scheme of the image templates' URIs as WPF does (Mono's WindowsBase
            // registers a parser that serializes such a URI as an empty one).
            UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);

            // Commons: four landmarks, the sella structure, an angle and a distance with norms.
            var rxLateral = Image("09fdc92f-0d99-4f3d-8f80-241eb72fb6a9", "Rx Lateral", "rayosxlateral.png");
            var rxFrontal = Image("8b2ccf78-2165-4e3f-a4d9-f4b7f5bbd2c3", "Rx Frontal", "rayosxfrontal.png");
            var s = Landmark("85f48e56-aca6-45bb-917e-cd4282d28449", "S", "Silla", 1, 60, 80);
            var n = Landmark("7004f593-ac8a-4769-af39-a9a810e08a92", "N", "Nasion", 2, 130, 70);
            var a = Landmark("c2a7e1d4-3b6f-4e58-9a0c-51d2f7e8b301", "A", "Punto A", 3, 128, 130);
            var b2 = Landmark("c2a7e1d4-3b6f-4e58-9a0c-51d2f7e8b302", "B", "Punto B", 4, 122, 170);
            var sella = new NewStructureDescriptor("Silla turca", "Silla turca", true, new Guid(NewStructure.SILLA_TURCAGUID), Lateral, false,
                NewStructureType.Fix, null, new Dictionary<string, Point>(), "", 1, false, new List<NewDistinctivePointDescriptor>());
            var angle = Operation("6a0f3c2e-1d4b-4e7a-8c5f-2b9d0e1a7c01", "Ángulo entre 3 puntos", ResultType.Angle,
                "DrawResultLine1=Recta(P1,P2)\nDrawResultLine2=Recta(P2,P3)\nAngulo(Recta(P1,P2), Recta(P2,P3), Signo, IsReversed)",
                new ParameterBaseDescriptor(null, "Primer punto", "P1", ParameterType.Point),
                new ParameterBaseDescriptor(null, "Segunda punto (vértice)", "P2", ParameterType.Point),
                new ParameterBaseDescriptor(null, "Tercer punto", "P3", ParameterType.Point),
                new ParameterBaseDescriptor(0, "Positive/Negative", "Signo", ParameterType.Fix),
                new ParameterBaseDescriptor(0, "Reverse/NotReverse", "IsReversed", ParameterType.Fix));
            var distance = Operation("6a0f3c2e-1d4b-4e7a-8c5f-2b9d0e1a7c02", "Distancia P a P", ResultType.Scalar,
                "DrawResultLine1=Recta(P1,P2)\nDistanciaPaP(P1,P2)",
                new ParameterBaseDescriptor(null, "Primer punto", "P1", ParameterType.Point),
                new ParameterBaseDescriptor(null, "Segundo punto", "P2", ParameterType.Point));
            // Fixed values are doubles: the script's four-argument Angulo takes only doubles.
            var anb = Measure("d41b8e2f-7c3a-4f69-b5e0-8a1c2d3e4f01", "ANB", "Relación sagital entre maxilar y mandíbula", angle,
                new object[] { a, n, b2, 0.0, 0.0 }, new NormDescriptor(null, 2, null, null, null, null, 2), "Clase II", "Clase III");
            var sn = Measure("d41b8e2f-7c3a-4f69-b5e0-8a1c2d3e4f02", "S-N", "Longitud de la base craneal anterior", distance,
                new object[] { s, n }, new NormDescriptor(null, 3, null, null, null, null, 71), "Base craneal larga", "Base craneal corta");

            var commons = new NewGiocondaModel.CommonsDataForSerialize
            {
                Version = Version,
                Points = new List<NewDistinctivePointDescriptor> { s, n, a, b2 },
                Structures = new List<NewStructureDescriptor> { sella },
                GuideLines = new List<NewGuideLineDescriptor>(),
                Measures = new List<MeasureDescriptor> { anb, sn },
                NewImageTypes = new List<NewImageTypeDescriptor> { rxLateral, rxFrontal }
            };
            File.WriteAllBytes(Path.Combine(data, "commonsdata.dat"), commons.SerializedBytes);

            // The image table: no stored template pictures (the templates are the program's PNGs).
            var imagesType = typeof(NewGiocondaModel).GetNestedType("ImagesForSerialize", BindingFlags.NonPublic);
            var images = Activator.CreateInstance(imagesType, true);
            imagesType.GetProperty("Version").SetValue(images, Version, null);
            imagesType.GetProperty("Images").SetValue(images, new Dictionary<Guid, byte[]>(), null);
            File.WriteAllBytes(Path.Combine(data, "imagesdata.dat"), (byte[])imagesType.GetProperty("SerializedBytes").GetValue(images, null));

            // The fixed reports, named as GlobalCommonFunctions lists them.
            // (NewGiocondaModel's Guids, written out: its static constructor names the report types.)
            Guid vtoGuid = new Guid("6711a0a8-aca5-414f-9955-30a2c61c0a91"), frontalGuid = new Guid("94176707-a9c5-45f4-8db0-f535efe68d96");
            var names = new Dictionary<Guid, string>
            {
                { new Guid("74735dd2-a38b-42cb-b806-dcfb3f4cde71"), "Ricketts" }, { vtoGuid, "VTO" }, { new Guid("8b3244ec-5e8a-4ca5-843d-d7652bcc669e"), "STO" },
                { new Guid("3c7cd802-43fc-44af-9b0f-4a390ec7b17c"), "Crecimiento" }, { new Guid("62ce5155-fc34-48da-87ab-de1a4d3bbdda"), "Auxiliar Lateral" },
                { frontalGuid, "Auxiliar Frontal" }
            };
            var resources = new List<string> { "commonsdata.dat", "imagesdata.dat" };
            int other = 0;
            foreach (var entry in FixedReports)
            {
                var guid = Guid.Parse(entry.TrimStart('_').Replace('_', '-'));
                string name = names.ContainsKey(guid) ? names[guid] : "Informe " + (++other);
                bool frontal = guid == frontalGuid;
                // The named reports trace and measure; the others hold an empty tracing and page.
                var report = Report(guid, name, frontal ? rxFrontal : rxLateral, frontal || !names.ContainsKey(guid), guid == vtoGuid, sella, anb, sn);
                string resource = entry.Replace("-", "_");
                File.WriteAllBytes(Path.Combine(data, resource + ".rpt"), Serialize(report));
                resources.Add(resource + ".rpt");
            }

            // Landmark sounds, looked up by abbreviation.
            foreach (var point in commons.Points)
            {
                File.WriteAllBytes(Path.Combine(data, point.Abbreviation + ".wav"), BlankWav());
                resources.Add(point.Abbreviation + ".wav");
            }
            WriteResx(Path.Combine(root, "012_ZenvidorPanaceaGiocondaReportRes", "src", "ResourceReports.resx"), resources);

            // The old taxonomy model: one study type of one lateral analysis type.
            var model = new Tax.GiocondaModel();
            model.AnalysisTypes.Add(new Tax.AnalysisType { Id = new Guid("7b9e4d21-0c3f-4a8e-b1d6-5e2f3a4c8d01"), Name = "Lateral" });
            model.StudyTypes.Add(new Tax.StudyType { Id = new Guid("7b9e4d21-0c3f-4a8e-b1d6-5e2f3a4c8d02"), Name = "Estudio cefalométrico" });
            string models = Path.Combine(root, "012_ZenvidorPanaceaGiocondaReportRes", "src", "Models");
            Directory.CreateDirectory(models);
            using (var file = new FileStream(Path.Combine(models, "giocondamodel.xml"), FileMode.Create))
            {
                new BinaryFormatter().Serialize(file, model);
            }
        }

        static ReportDescriptor Report(Guid guid, string name, NewImageTypeDescriptor rx, bool empty, bool vto,
            NewStructureDescriptor structure, params MeasureDescriptor[] measures)
        {
            bool frontal = rx.Name == "Rx Frontal";
            Guid projectionGuid = frontal ? Frontal : Lateral;
            var projection = new ProjectionDescriptor(frontal ? "Frontal" : "Lateral", "", true, projectionGuid, null, false, rx, null);
            var report = new ReportDescriptor(name, name, true, guid, projectionGuid, false, projection,
                NewRace.No_Definida, NewSex.No_Definido, DateTime.MinValue, Version, Version);
            var cephalometry = new CephalometryDescriptor(name, "", true, Id(guid, 1), projectionGuid, false);
            report.Cephalometries.Add(cephalometry);
            var page = new PageDescriptor("P.1", "", true, Id(guid, 2), projectionGuid, false, null, null, true, Orientation.Vertical, TypeImpresion.Normal);
            report.Pages.Add(page);
            if (empty)
            {
                return report;
            }

            // The tracing: the structure and each measure's lines (five steps in the VTO).
            int steps = vto ? 5 : 1;
            for (int i = 1; i <= steps; i++)
            {
                var sketch = new SketchDescriptor(vto ? "VTO Paso " + i : "Trazado", "", true, Id(guid, 10 * i), projectionGuid, false);
                sketch.Children.Add(new StructureDrawDescriptor(structure.Name, "", true, Id(guid, 10 * i + 1), projectionGuid, false, true, structure));
                for (int m = 0; m < measures.Length; m++)
                {
                    sketch.Children.Add(new MeasureDrawDescriptor(measures[m].Name, "", true, Id(guid, 10 * i + 2 + m), projectionGuid, false, true,
                        false, false, true, true, true, true, 3, Black, 1, null, null, measures[m]));
                }
                cephalometry.Sketches.Add(sketch);
            }

            // The table of measures, shown on the page with the preset columns.
            var table = new TableDescriptor("Medidas", "", true, Id(guid, 3), projectionGuid, false);
            table.Children.AddRange(measures);
            cephalometry.Tables.Add(table);
            var style = new TableStyleSettingsDescriptor("Defecto", name, 12, "Arial", Black, White, 10, "Arial", White, Black,
                10, "Arial", White, Black, 10, "Arial", White, Black);
            page.Children.Add(new TableElementDescriptor("Medidas", "", true, Id(guid, 4), projectionGuid, false, new Point(10, 30),
                new Rect(10, 30, 190, 60), null, table, style, TableElement.DefaultColumnStyle.Ricketts, true));
            return report;
        }

        // As NewGiocondaModel.GetReportSerializedByteArray writes a report.
        static byte[] Serialize(ReportDescriptor report)
        {
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, report);
            return stream.ToArray();
        }

        static byte[] BlankWav()
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            const int samples = 800; // 0.1 s of silence, 8 kHz, 8-bit mono
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples); w.Write(Enumerable.Repeat((byte)128, samples).ToArray());
            return stream.ToArray();
        }

        // Each entry a ResXFileRef of type byte[], the way Visual Studio stores a file resource.
        static void WriteResx(string path, IEnumerable<string> files)
        {
            var text = new StringBuilder();
            text.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<root>\n");
            text.Append("  <resheader name=\"resmimetype\"><value>text/microsoft-resx</value></resheader>\n");
            text.Append("  <resheader name=\"version\"><value>2.0</value></resheader>\n");
            text.Append("  <resheader name=\"reader\"><value>System.Resources.ResXResourceReader, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value></resheader>\n");
            text.Append("  <resheader name=\"writer\"><value>System.Resources.ResXResourceWriter, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value></resheader>\n");
            text.Append("  <assembly alias=\"System.Windows.Forms\" name=\"System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" />\n");
            foreach (var file in files)
            {
                text.Append("  <data name=\"" + Path.GetFileNameWithoutExtension(file) + "\" type=\"System.Resources.ResXFileRef, System.Windows.Forms\">\n");
                text.Append("    <value>Data\\" + file + ";System.Byte[], mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value>\n  </data>\n");
            }
            text.Append("</root>\n");
            File.WriteAllText(path, text.ToString());
        }
    }
}

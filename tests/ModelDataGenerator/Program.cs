// Makes the model and report data that the program reads at start (ReportResources' ResourceReports and
// Models/giocondamodel.xml), through the program's own descriptors and serializers: the commons
// (points, structure, measures, image types) through NewGiocondaModel.CommonsDataForSerialize, the
// image table through its ImagesForSerialize, each fixed report as the ReportDescriptor that
// NewGiocondaModel.GetReportSerializedByteArray writes, and the old taxonomy model as
// GiocondaModel.CommitModelXML writes it. The descriptors are built directly, as the model objects
// they come from name WPF types that Mono can't load. Sounds are blank WAVs. Guids of landmarks and
// structures are the program's own (NewDistinctivePoint and NewStructure constants, as ReportVTO and
// the treatment controllers name them); template positions are in mm on the face-right templates.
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
        static readonly Guid Lines = new Guid("5d2e8b41-7a3c-4f10-9e6b-0c4a1f2d3e00");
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

        // One Guid per element and report, so every run writes the same bytes. The owner's last bytes stay,
        // so owners that differ only there (the measures) give no element the same Guid.
        static Guid Id(Guid owner, int n)
        {
            var b = owner.ToByteArray();
            b[10] ^= (byte)n; b[11] ^= (byte)(n >> 8); b[13] ^= 0x5a;
            return new Guid(b);
        }

        static NewImageTypeDescriptor Image(string guid, string name, string template)
        {
            var uri = new Uri("pack://application:,,,/Gioconda;component/Imagenes/plantillas/" + template);
            return new NewImageTypeDescriptor(name, "", true, new Guid(guid), null, false, new Point(300, 300),
                new List<KeyValuePair<string, double>>(), NewImageTypeKind.Rx, uri, null);
        }

        static int _order;

        static NewDistinctivePointDescriptor Landmark(string guid, string abbreviation, string name, double x, double y,
            bool soft = false, Guid? projection = null, CalculusDescriptor calculus = null)
        {
            return new NewDistinctivePointDescriptor(name, name, true, new Guid(guid), projection ?? Lateral, false, calculus, abbreviation,
                Red, ++_order, new Point(x, y), soft ? NewDistinctivePoint.DistinctivePointTissueKind.Soft : NewDistinctivePoint.DistinctivePointTissueKind.Hard,
                name, null, true);
        }

        // A structure drawn on its landmarks: those with a script (chosen by the Guid) from their points,
        // the others (mandible, symphysis, maxilla, profiles) by hand over them. No sample stroke: its
        // PointCollection names WPF types in its methods, so Mono can neither write nor read it.
        static NewStructureDescriptor Structure(string guid, string name)
        {
            return new NewStructureDescriptor(name, name, true, new Guid(guid), Lateral, false, NewStructureType.Fix, null,
                new Dictionary<string, Point>(), "", ++_order, false, new List<NewDistinctivePointDescriptor>());
        }

        static OperationDescriptor Operation(string guid, string name, ResultType type, string script, params ParameterBaseDescriptor[] parameters)
        {
            var op = new OperationDescriptor(name, "", true, new Guid(guid), null, false, type, script);
            op.Parameters.AddRange(parameters);
            return op;
        }

        // A calculus on the projection of its first argument (a landmark).
        static CalculusDescriptor Calculus(Guid id, string name, OperationDescriptor op, object[] arguments)
        {
            var projection = ((GiocondaElementDescriptor)arguments[0]).GuidProjection;
            var calculus = new CalculusDescriptor(name, "", true, Id(id, 1), projection, false, op);
            for (int i = 0; i < arguments.Length; i++)
            {
                var b = op.Parameters[i];
                var pb = new ParameterBaseDescriptor(b.DefaultValue, b.Description, b.NameForScript, b.ParameterType);
                calculus.Parameters.Add(arguments[i] is GiocondaElementDescriptor element
                    ? (ParameterDescriptor)new CalculatedParameterDescriptor(b.NameForScript, "", true, Id(id, 2 + i), projection, false, pb, 0, element)
                    : new FixParameterDescriptor(b.NameForScript, "", true, Id(id, 2 + i), projection, false, pb, 0, arguments[i]));
            }
            return calculus;
        }

        static MeasureDescriptor Measure(string guid, string name, string description, OperationDescriptor op, object[] arguments,
            NormDescriptor norm, string positive, string negative)
        {
            var id = new Guid(guid);
            var calculus = Calculus(id, name, op, arguments);
            var measure = new MeasureDescriptor(name, description, true, id, calculus.GuidProjection, false, calculus, description, positive, negative, "");
            measure.Norms.Add(norm);
            return measure;
        }

        public static void Main(string[] args)
        {
            string root = args.Length > 0 ? args[0] : ".";
            string data = Path.Combine(root, "src", "ReportResources", "Data");
            Directory.CreateDirectory(data);
            // Registers the pack scheme of the image templates' URIs as WPF does (Mono's WindowsBase
            // registers a parser that serializes such a URI as an empty one).
            UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);

            // Commons: the landmarks, structures and guide lines of the tracings, two lateral measures and a
            // frontal one with norms. The lateral landmarks are S, N, A and B, those ReportVTO._needPointsVTO
            // lists (which the VTO, STO, growth and centric-relation jobs look up) and Pr, which the porion
            // structure draws on; lateral template in mm, face to the right, S-N 71 mm.
            var rxLateral = Image("09fdc92f-0d99-4f3d-8f80-241eb72fb6a9", "Rx Lateral", "rayosxlateral.png");
            var rxFrontal = Image("8b2ccf78-2165-4e3f-a4d9-f4b7f5bbd2c3", "Rx Frontal", "rayosxfrontal.png");
            var s = Landmark(NewDistinctivePoint.SILLA_TURCAGUID, "S", "Silla", 60, 80);
            var n = Landmark(NewDistinctivePoint.NASIONGUID, "N", "Nasion", 130, 70);
            var a = Landmark(NewDistinctivePoint.PUNTO_A_DE_DOWNSGUID, "A", "Punto A", 128, 130);
            var b2 = Landmark(NewDistinctivePoint.PUNTO_B_DE_DOWNSGUID, "B", "Punto B", 122, 170);
            var ba = Landmark(NewDistinctivePoint.BASIONGUID, "Ba", "Basion", 50, 120);
            var pt = Landmark(NewDistinctivePoint.PTERIGOIDEOGUID, "PT", "Pterigoideo", 72, 102);
            var gn = Landmark(NewDistinctivePoint.GNATIONGUID, "Gn", "Gnation", 120, 190);
            var dc = Landmark(NewDistinctivePoint.CENTROIDE_CONDILARGUID, "DC", "Centroide condilar", 56, 116);
            var xi = Landmark(NewDistinctivePoint.CENTRO_DE_LA_RAMA_MANDIBULARGUID, "Xi", "Centro de la rama mandibular", 68, 140);
            var pm = Landmark(NewDistinctivePoint.SUPRAPOGONIONGUID, "Pm", "Suprapogonion", 123, 176);
            var pg = Landmark(NewDistinctivePoint.POGONIONGUID, "Pg", "Pogonion", 124, 182);
            var me = Landmark(NewDistinctivePoint.MENTONGUID, "Me", "Mentón", 112, 194);
            var ag = Landmark(NewDistinctivePoint.ANTEGONIALGUID, "Ag", "Antegonial", 70, 176);
            var go = Landmark(NewDistinctivePoint.GONIONGUID, "Go", "Gonion", 58, 168);
            var r2 = Landmark(NewDistinctivePoint.R2GUID, "R2", "R2", 50, 142);
            var ans = Landmark(NewDistinctivePoint.ESPINA_NASAL_ANTERIORGUID, "ANS", "Espina nasal anterior", 136, 118);
            var pns = Landmark(NewDistinctivePoint.ESPINA_NASAL_POSTERIORGUID, "PNS", "Espina nasal posterior", 86, 122);
            var or = Landmark(NewDistinctivePoint.ORBITALGUID, "Or", "Orbital", 118, 94);
            var pr = Landmark(NewDistinctivePoint.PORIONGUID, "Pr", "Porion", 40, 95);
            var a1 = Landmark(NewDistinctivePoint.INCISAL_DEL_INCISIVO_SUPERIORGUID, "A1", "Incisal del incisivo superior", 135, 150);
            var a1l = Landmark(NewDistinctivePoint.LABIAL_DEL_INCISIVO_SUPERIORGUID, "A1L", "Labial del incisivo superior", 137, 141);
            var a1r = Landmark(NewDistinctivePoint.APICE_DEL_INCISIVO_SUPERIORGUID, "A1R", "Ápice del incisivo superior", 124, 122);
            var b1 = Landmark(NewDistinctivePoint.INCISAL_DEL_INCISIVO_INFERIORGUID, "B1", "Incisal del incisivo inferior", 132, 147);
            var b1l = Landmark(NewDistinctivePoint.LABIAL_DEL_INCISIVO_INFERIORGUID, "B1L", "Labial del incisivo inferior", 131, 156);
            var b1r = Landmark(NewDistinctivePoint.APICE_DEL_INCISIVO_INFERIORGUID, "B1R", "Ápice del incisivo inferior", 117, 168);
            var a6 = Landmark(NewDistinctivePoint.DISTAL_MOLAR_SUPERIOR_GUID, "A6", "Distal del molar superior", 98, 146);
            var b6 = Landmark(NewDistinctivePoint.DISTAL_MOLAR_INFERIOR_GUID, "B6", "Distal del molar inferior", 97, 150);
            var ocm = Landmark(NewDistinctivePoint.OCLUSAL_MOLARGUID, "OCM", "Oclusal molar", 100, 148);
            var occ = Landmark(NewDistinctivePoint.OCLUSAL_CANINOGUID, "OCC", "Oclusal canino", 122, 148);
            var g = Landmark(NewDistinctivePoint.GLABELLAGUID, "G", "Glabela", 139, 48, true);
            var n2 = Landmark(NewDistinctivePoint.NASION_BLANDOGUID, "N'", "Nasion blando", 137, 70, true);
            var en = Landmark(NewDistinctivePoint.ESTETICO_DE_RICKETTSGUID, "EN", "Punta nasal", 166, 104, true);
            var cl = Landmark(NewDistinctivePoint.COLUMELAGUID, "CL", "Columela", 158, 115, true);
            var sn2 = Landmark(NewDistinctivePoint.SUBNASALEGUID, "Sn", "Subnasal", 148, 121, true);
            var a2 = Landmark(NewDistinctivePoint.PUNTO_A_BLANDOGUID, "A'", "Punto A blando", 145, 130, true);
            var ul = Landmark(NewDistinctivePoint.VERTICE_DEL_LABIO_SUPERIORGUID, "UL", "Vértice del labio superior", 149, 143, true);
            var ll = Landmark(NewDistinctivePoint.VERTICE_DEL_LABIO_INFERIORGUID, "LL", "Vértice del labio inferior", 146, 157, true);
            var bb = Landmark(NewDistinctivePoint.PUNTO_B_BLANDOGUID, "B'", "Punto B blando", 138, 171, true);
            var pg2 = Landmark(NewDistinctivePoint.POGONION_BLANDOGUID, "Pg'", "Pogonion blando", 140, 186, true);
            var me2 = Landmark(NewDistinctivePoint.MENTON_BLANDOGUID, "Me'", "Mentón blando", 127, 203, true);
            // The other landmarks that ManualStructurePoints lists for the profiles, symphysis, mandible and
            // maxilla, which the default contour mode draws through: each between its neighbours there.
            var pn = Landmark(NewDistinctivePoint.PUENTE_NASALGUID, "PN", "Puente nasal", 151, 86, true);
            var stms = Landmark(NewDistinctivePoint.STOMION_SUPERIORGUID, "STMS", "Stomion superior", 142, 150, true);
            var stmi = Landmark(NewDistinctivePoint.STOMION_INFERIORGUID, "STMI", "Stomion inferior", 142, 152, true);
            var ntp = Landmark(NewDistinctivePoint.CUELLOGUID, "NTP", "Cuello", 102, 206, true);
            var ads = Landmark(NewDistinctivePoint.ANTERIOR_DENTAL_DE_LA_SINFISISGUID, "ADS", "Anterior dental de la sínfisis", 127, 160);
            var ps = Landmark(NewDistinctivePoint.POSTERIOR_DE_LA_SINFISISGUID, "PS", "Posterior de la sínfisis", 105, 182);
            var pds = Landmark(NewDistinctivePoint.POSTERIOR_DENTAL_DE_LA_SINFISISGUID, "PDS", "Posterior dental de la sínfisis", 119, 158);
            var ra = Landmark(NewDistinctivePoint.RAMA_ASCENDENTEGUID, "RA", "Rama ascendente", 53, 152);
            var ar = Landmark(NewDistinctivePoint.ARTICULAREGUID, "Ar", "Articulare", 53, 126);
            var pc = Landmark(NewDistinctivePoint.POSTERIOR_DEL_CONDILOGUID, "Pc", "Posterior del cóndilo", 51, 115);
            var sc = Landmark(NewDistinctivePoint.SUPERIOR_DEL_CONDILOGUID, "SC", "Superior del cóndilo", 56, 109);
            var es = Landmark(NewDistinctivePoint.ESCOTADURA_SIGMOIDEAGUID, "ES", "Escotadura sigmoidea", 66, 121);
            var cr = Landmark(NewDistinctivePoint.CORONOIDESGUID, "CR", "Coronoides", 76, 112);
            var r1 = Landmark(NewDistinctivePoint.INTERNO_RAMA_ASCENDENTEGUID, "R1", "Interno rama ascendente", 76, 140);
            var adm = Landmark(NewDistinctivePoint.ANTERIOR_DENTAL_DE_MAXILARGUID, "ADM", "Anterior dental de maxilar", 134, 137);
            var pdm = Landmark(NewDistinctivePoint.POSTERIOR_DENTAL_MAXILARGUID, "PDM", "Posterior dental maxilar", 94, 134);
            // CC, where Ba-N crosses the facial axis Pt-Gn, is calculated (the growth prediction turns
            // about it): its template position is that crossing.
            var crossing = Operation("6a0f3c2e-1d4b-4e7a-8c5f-2b9d0e1a7c03", "Intersección de dos rectas", ResultType.Point,
                "DrawResultLine1=Recta(P1,P2)\nDrawResultLine2=Recta(P3,P4)\nIntersecion(Recta(P1,P2), Recta(P3,P4))",
                new ParameterBaseDescriptor(null, "Primer punto de la primera recta", "P1", ParameterType.Point),
                new ParameterBaseDescriptor(null, "Segundo punto de la primera recta", "P2", ParameterType.Point),
                new ParameterBaseDescriptor(null, "Primer punto de la segunda recta", "P3", ParameterType.Point),
                new ParameterBaseDescriptor(null, "Segundo punto de la segunda recta", "P4", ParameterType.Point));
            var cc = Landmark(NewDistinctivePoint.CCGUID, "CC", "Centro del cráneo", 73.73, 105.17, false, null,
                Calculus(new Guid(NewDistinctivePoint.CCGUID), "CC", crossing, new object[] { ba, n, pt, gn }));
            // Frontal: the jugal processes, for the maxillary width.
            var jr = Landmark(NewDistinctivePoint.PROCESO_YUGAL_DERECHOGUID, "JR", "Proceso yugal derecho", 119, 165, false, Frontal);
            var jl = Landmark(NewDistinctivePoint.PROCESO_YUGAL_IZQUIERDOGUID, "JL", "Proceso yugal izquierdo", 181, 165, false, Frontal);

            // The structures ReportVTO._needStructuresVTO lists.
            var sella = Structure(NewStructure.SILLA_TURCAGUID, "Silla turca");
            var structures = new List<NewStructureDescriptor>
            {
                sella, Structure(NewStructure.NASIONGUID, "Nasion"), Structure(NewStructure.ORBITALGUID, "Órbita"),
                Structure(NewStructure.PORIONGUID, "Porion"), Structure(NewStructure.MAXILARGUID, "Maxilar"),
                Structure(NewStructure.MANDIBULAGUID, "Mandíbula"), Structure(NewStructure.SINFISISGUID, "Sínfisis"),
                Structure(NewStructure.INCISIVO_SUPERIORGUID, "Incisivo superior"), Structure(NewStructure.INCISIVO_INFERIORGUID, "Incisivo inferior"),
                Structure(NewStructure.MOLAR_SUPERIORGUID, "Molar superior"), Structure(NewStructure.MOLAR_INFERIORGUID, "Molar inferior"),
                Structure(NewStructure.PERFIL_SUPERIORGUID, "Perfil superior"), Structure(NewStructure.PERFIL_INFERIORGUID, "Perfil inferior")
            };
            // The VTO's reference lines. The model takes its landmarks from the reports: these lines, the
            // structures (by their Guid) and the measures make the VTO report reach all ReportVTO needs.
            var lines = new List<NewGuideLineDescriptor>();
            foreach (var line in new[]
            {
                new { Name = "S-N", A = s, B = n }, new { Name = "Ba-N", A = ba, B = n }, new { Name = "Eje facial", A = pt, B = gn },
                new { Name = "CC-N", A = cc, B = n }, new { Name = "Eje condilar", A = dc, B = xi }, new { Name = "Eje del cuerpo mandibular", A = xi, B = pm },
                new { Name = "Plano mandibular", A = ag, B = me }, new { Name = "Borde posterior de la rama", A = r2, B = go },
                new { Name = "Plano palatino", A = pns, B = ans }, new { Name = "A-Pg", A = a, B = pg }, new { Name = "Línea E", A = en, B = pg2 },
                new { Name = "Frente", A = g, B = n2 }, new { Name = "Columela", A = cl, B = sn2 }, new { Name = "Labio superior", A = a2, B = ul },
                new { Name = "Labio inferior", A = ll, B = bb }, new { Name = "Mentón blando", A = pg2, B = me2 }
            })
            {
                lines.Add(new NewGuideLineDescriptor(line.Name, line.Name, true, Id(Lines, lines.Count + 1), Lateral, false, line.A, line.B));
            }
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
            // Fixed values are doubles: the script's four-argument Angulo takes only doubles. IsReversed 1
            // measures from N-A to N-B, which WPF's signed Vector.AngleBetween gives positive when A is
            // ahead of B (face to the right, y down): ANB 2.7 on the template.
            var anb = Measure("d41b8e2f-7c3a-4f69-b5e0-8a1c2d3e4f01", "ANB", "Relación sagital entre maxilar y mandíbula", angle,
                new object[] { a, n, b2, 0.0, 1.0 }, new NormDescriptor(null, 2, null, null, null, null, 2), "Clase II", "Clase III");
            var sn = Measure("d41b8e2f-7c3a-4f69-b5e0-8a1c2d3e4f02", "S-N", "Longitud de la base craneal anterior", distance,
                new object[] { s, n }, new NormDescriptor(null, 3, null, null, null, null, 71), "Base craneal larga", "Base craneal corta");
            var jj = Measure("d41b8e2f-7c3a-4f69-b5e0-8a1c2d3e4f03", "JR-JL", "Anchura maxilar", distance,
                new object[] { jr, jl }, new NormDescriptor(null, 3, null, null, null, null, 62), "Maxilar ancho", "Maxilar estrecho");

            var commons = new NewGiocondaModel.CommonsDataForSerialize
            {
                Version = Version,
                Points = new List<NewDistinctivePointDescriptor> { s, n, a, b2, ba, pt, gn, cc, dc, xi, pm, pg, me, ag, go, r2, ans, pns, or, pr,
                    a1, a1l, a1r, b1, b1l, b1r, a6, b6, ocm, occ, g, n2, en, cl, sn2, a2, ul, ll, bb, pg2, me2,
                    pn, stms, stmi, ntp, ads, ps, pds, ra, ar, pc, sc, es, cr, r1, adm, pdm, jr, jl },
                Structures = structures,
                GuideLines = lines,
                Measures = new List<MeasureDescriptor> { anb, sn, jj },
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
            Guid rickettsGuid = new Guid("74735dd2-a38b-42cb-b806-dcfb3f4cde71"), superpositionGuid = new Guid("0f415d5e-a48d-4180-bf01-1cefd2513ca2");
            var names = new Dictionary<Guid, string>
            {
                { rickettsGuid, "Ricketts" }, { vtoGuid, "VTO" }, { new Guid("8b3244ec-5e8a-4ca5-843d-d7652bcc669e"), "STO" },
                { new Guid("3c7cd802-43fc-44af-9b0f-4a390ec7b17c"), "Crecimiento" }, { new Guid("62ce5155-fc34-48da-87ab-de1a4d3bbdda"), "Auxiliar Lateral" },
                { frontalGuid, "Auxiliar Frontal" }, { superpositionGuid, "Superposición RICKETTS" }
            };
            var resources = new List<string> { "commonsdata.dat", "imagesdata.dat" };
            int other = 0;
            foreach (var entry in FixedReports)
            {
                var guid = Guid.Parse(entry.TrimStart('_').Replace('_', '-'));
                string name = names.ContainsKey(guid) ? names[guid] : "Informe " + (++other);
                // Every report traces and measures on a page of its table; the VTO draws all the structures
                // and lines in each of its steps, the lateral others in their one sketch (the STO and growth
                // run on the outlines a study's tracing holds).
                var report = guid == frontalGuid
                    ? Report(guid, name, rxFrontal, new[] { "Trazado" }, new NewStructureDescriptor[0], new NewGuideLineDescriptor[0], jj)
                    : guid == vtoGuid
                    ? Report(guid, name, rxLateral, Enumerable.Range(1, 5).Select(i => "VTO Paso " + i).ToArray(), structures, lines, anb, sn)
                    : Report(guid, name, rxLateral, new[] { "Trazado" }, structures, lines, anb, sn);
                // Ricketts prints its tracing; the superposition report overlays tracings on S and S-N,
                // as SeleccionSuperposiciones and the treatment superpositions look for.
                if (guid == rickettsGuid || guid == superpositionGuid)
                {
                    TracingPage(report, guid == superpositionGuid ? s : null);
                }
                string resource = entry.Replace("-", "_");
                File.WriteAllBytes(Path.Combine(data, resource + ".rpt"), Serialize(report));
                resources.Add(resource + ".rpt");
            }

            // Landmark sounds, looked up by abbreviation with its quote marks as underscores (MainMaster).
            foreach (var point in commons.Points)
            {
                string sound = point.Abbreviation.Replace('\'', '_');
                File.WriteAllBytes(Path.Combine(data, sound + ".wav"), BlankWav());
                resources.Add(sound + ".wav");
            }
            WriteResx(Path.Combine(root, "src", "ReportResources", "ResourceReports.resx"), resources);

            // The old taxonomy model: one study type of one lateral analysis type.
            var model = new Tax.GiocondaModel();
            model.AnalysisTypes.Add(new Tax.AnalysisType { Id = new Guid("7b9e4d21-0c3f-4a8e-b1d6-5e2f3a4c8d01"), Name = "Lateral" });
            model.StudyTypes.Add(new Tax.StudyType { Id = new Guid("7b9e4d21-0c3f-4a8e-b1d6-5e2f3a4c8d02"), Name = "Estudio cefalométrico" });
            string models = Path.Combine(root, "src", "ReportResources", "Models");
            Directory.CreateDirectory(models);
            using (var file = new FileStream(Path.Combine(models, "giocondamodel.xml"), FileMode.Create))
            {
                new BinaryFormatter().Serialize(file, model);
            }
        }

        static ReportDescriptor Report(Guid guid, string name, NewImageTypeDescriptor rx, string[] sketches,
            IEnumerable<NewStructureDescriptor> structures, IEnumerable<NewGuideLineDescriptor> lines, params MeasureDescriptor[] measures)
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

            // The tracing: the structures, reference lines and each measure's lines, in each sketch.
            for (int i = 1; i <= sketches.Length; i++)
            {
                var sketch = new SketchDescriptor(sketches[i - 1], "", true, Id(guid, 100 * i), projectionGuid, false);
                foreach (var structure in structures)
                {
                    sketch.Children.Add(new StructureDrawDescriptor(structure.Name, "", true, Id(guid, 100 * i + sketch.Children.Count + 1), projectionGuid, false, true, structure));
                }
                foreach (var line in lines)
                {
                    sketch.Children.Add(new ReferenceLineDrawDescriptor(line.Name, "", true, Id(guid, 100 * i + sketch.Children.Count + 1), projectionGuid, false, true, line,
                        false, true, "", null, null, false));
                }
                foreach (var measure in measures)
                {
                    sketch.Children.Add(new MeasureDrawDescriptor(measure.Name, "", true, Id(guid, 100 * i + sketch.Children.Count + 1), projectionGuid, false, true,
                        false, false, true, true, true, true, 3, Black, 1, null, null, measure));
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

        // A horizontal tracing page ("Imprimir trazados") showing the report's first sketch. Given a point,
        // the sketch element is a superposition on that point and on the sketch's first reference line.
        static void TracingPage(ReportDescriptor report, NewDistinctivePointDescriptor superposition)
        {
            var sketch = report.Cephalometries[0].Sketches[0];
            var page = new PageDescriptor("P.2", "", true, Id(report.Guid, 5), report.GuidProjection, false, null, null, true,
                Orientation.Horizontal, TypeImpresion.Trasparencia);
            page.Children.Add(new SketchElementDescriptor("Trazado", "", true, Id(report.Guid, 6), report.GuidProjection, false, new Point(10, 10),
                new Rect(10, 10, 277, 190), null, sketch, Black, superposition != null, false,
                superposition != null ? sketch.Children.OfType<ReferenceLineDrawDescriptor>().First() : null, superposition));
            report.Pages.Add(page);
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

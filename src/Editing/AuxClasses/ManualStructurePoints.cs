/*
 * Holds a fixed table that maps each key GUID string to an array of GUID strings for the basic
 * points that must be drawn by hand, and builds one flat list of all those values from it. Both
 * are public static fields set up once, when the type is first used. Every caller shares the same
 * instances, so a change made at run time is seen everywhere. The flat list is computed from the
 * table only at that moment, so later edits to the table never reach it.
 */
using System.Collections.Generic;
using System.Linq;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.Editing.AuxClasses {
    /// <summary>
    /// Clase auxiliar para obtener los puntos básicos de la estructura que necesita que se pinten manualmente.
    /// </summary>
    public class ManualStructurePoints {
        /// <summary>
        /// Keys must be unique, or the collection initializer throws ArgumentException while the
        /// type initializes, and first use then fails with TypeInitializationException. Values need
        /// not be unique and arrays may share values: cb4ac47d-f0d1-4532-a716-a03b7e435c7e appears
        /// in both the third and fourth arrays, and the last array starts and ends with the same
        /// GUID. Keys are compared with the default ordinal, case-sensitive string comparer, so a
        /// key in different letter case is not found. The arrays themselves are mutable and shared
        /// by every reader.
        /// </summary>
        public static Dictionary<string, string[]> List = new Dictionary<string, string[]> {
                                                                                                {
                                                                                                    "cbeaed12-e135-4906-9101-96792a2eefdc",
                                                                                                    new[]
                                                                                                    {
                                                                                                        "06bdb76f-22de-43eb-add6-16723ffdc4a8",
                                                                                                        "d4258273-408d-4dd2-97df-eb5c468d912e",
                                                                                                        "86df296f-c885-48be-beee-0eeb50455e35",
                                                                                                        "e42d8fa9-870c-4b3e-b756-1ab060be2299",
                                                                                                        "d7e281a8-608f-4a6d-9966-97fa015b7d8b",
                                                                                                        "5545de42-8ae3-4535-9c63-d1bd411fd558",
                                                                                                        "83f20595-2300-4804-9d95-a633624664b5",
                                                                                                        "c1d86745-13c0-4f94-8b52-2949d2a2be42",
                                                                                                        "d0f5b8bb-93d5-475e-be7f-5e8610cde7cd"
                                                                                                    }
                                                                                                },
                                                                                                {
                                                                                                    "c3e4c710-fea2-4960-abfc-79c024bafef5",
                                                                                                    new[]
                                                                                                    {
                                                                                                        "64e1cb32-3f18-42d1-9e1e-a2ee291f3b7e",
                                                                                                        "39fbfdb1-2333-464a-bac8-7a0eb5033f75",
                                                                                                        "2c837254-13fb-40a1-a5da-42faa7770a4c",
                                                                                                        "54a02f5e-ed4d-4ca2-8a0c-bc9b35da2524",
                                                                                                        "34900ef4-453f-471a-abe2-26936b998997",
                                                                                                        "45b2f1cb-2224-49bf-bdf3-ec9d5f8942bc"
                                                                                                    }
                                                                                                },
                                                                                                {
                                                                                                    "866bec2d-fbdc-47bb-86fd-732135162967",
                                                                                                    new[]
                                                                                                    {
                                                                                                        "8ac03635-8816-4c57-9dc5-6e8ee5a44e0c",
                                                                                                        "9ed7c70d-681f-41ce-9f1d-09a5cc3de2d9",
                                                                                                        "b6ceb1e3-9708-4000-bccc-c71a549f52b2",
                                                                                                        "82a8a24a-dd0c-4b8f-aaf1-c9919fd76827",
                                                                                                        "cb4ac47d-f0d1-4532-a716-a03b7e435c7e",
                                                                                                        "84413e48-48e5-4af2-8d45-99f4adaa0008",
                                                                                                        "d7d8669f-ba44-4511-b4ba-2575af35edf3"
                                                                                                    }
                                                                                                },
                                                                                                {
                                                                                                    "30bbb9aa-c0bb-42a7-9b40-3b34ca781469",
                                                                                                    new[]
                                                                                                    {
                                                                                                        "cb4ac47d-f0d1-4532-a716-a03b7e435c7e",
                                                                                                        "995310a7-a242-4709-aaeb-360a23176271",
                                                                                                        "aace8ec5-4d92-4f39-bd85-bb4e0e2d5d55",
                                                                                                        "b4528e77-2ba8-4123-a6d6-3da604aafa96",
                                                                                                        "601b3337-595e-4b9e-b85f-648da4c03bac",
                                                                                                        "2dc040a0-55da-455a-91fc-fee9f61ef9fb",
                                                                                                        "e49bdba6-3f29-4810-a1f6-b416d4baea0b",
                                                                                                        "4dded44a-1c66-444d-a417-fc9b58d21c2a",
                                                                                                        "bb3623cc-5ab6-4adc-8452-149f1103d88b"
                                                                                                    }
                                                                                                },
                                                                                                {
                                                                                                    "c2e1d5d0-2ff1-49d5-b908-e73a75d535c5",
                                                                                                    new[]
                                                                                                    {
                                                                                                        "0cd24dde-9291-4674-9e6a-a5001548ed56",
                                                                                                        "c67c271c-891e-4d19-bb50-21643d138ea6",
                                                                                                        "0dc0843c-6dc5-4106-8295-79d077793414",
                                                                                                        "5531c3ad-5cfc-4886-9233-0458fc6b5c44",
                                                                                                        "f2c85ee1-3eac-465a-9c05-51c3a1bb7e14"
                                                                                                    }
                                                                                                },
                                                                                                {
                                                                                                    "a4a67368-d6dd-4b4c-88fa-ff1dc7242f9e", //Cuello 
                                                                                                    new[]
                                                                                                    {"e674b25d-6dc4-4546-866e-46e12778bc46", "bdd06b42-6004-41d8-9c2c-13c0fb613d3b", "b42ad414-b694-416b-a674-620353fbbdab", "e674b25d-6dc4-4546-866e-46e12778bc46"}
                                                                                                }
                                                                                            };


        /// <summary>
        /// Takes the values of every array in the dictionary's enumeration order and reverses the
        /// whole sequence, so within one array the points come out last to first. Duplicates are
        /// kept: the six arrays hold 9, 6, 7, 9, 5 and 4 values, so the list has 40 entries and the
        /// repeated GUIDs appear more than once. Static initializers run in textual order, so this
        /// field must stay below List. Placed above it, List would still be null, SelectMany would
        /// throw and the type would fail to initialize.
        /// </summary>
        public static List<string> GuidsPoints =
            List.SelectMany(e => e.Value).Reverse().ToList();
    }
}

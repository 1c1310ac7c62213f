/*
 * Describes the treatment-prediction report as one shared instance whose dependency walk pulls in
 * a fixed set of landmarks and structures. Two Guid arrays list the 40 landmarks and 13 structures
 * the report needs. When GetDependants is asked for landmarks or structures, it resolves each Guid
 * through the FullElements registry and appends every element not yet visited. The visited list is
 * passed by reference and shared with the rest of the walk, so each element is reported at most
 * once, however many paths reach it.
 */
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Reports
{
    public class ReportVTO : Report
    {
        /// <summary>
        /// The constructor is private, so this property is the only way to reach the report.
        /// </summary>
        public static ReportVTO Instance{
            get { return ReportVTO._instance; }
        }

        /// <summary>
        /// Created when the type is first used, so every caller sees the same object and the same
        /// Guid arrays.
        /// </summary>
        private static ReportVTO _instance = new ReportVTO();

        /// <summary>
        /// Landmark Guids, resolved in GetDependants only when T is exactly NewDistinctivePoint;
        /// they are appended in the order listed here.
        /// </summary>
        public Guid[] _needPointsVTO = 
        {
            new Guid("52c4ed1d-2772-4a3e-82f3-6f82ebc99586"),

            new Guid("c67c271c-891e-4d19-bb50-21643d138ea6"),

            new Guid("2bf6ed59-c499-404f-bca7-7095572194b6"),

            new Guid("1bd3275e-efa2-413d-8459-89b4b15b4148"),

            new Guid("0ea578fa-99dc-45d5-9cc7-b294024283aa"),

            new Guid("be38042a-9c04-43f1-8f45-f86c41772aa8"),

            new Guid("c16d0836-76f3-459f-a72a-3101f9f47205"),

            new Guid("965bf0ae-33f9-49e8-908c-76e7dc163216"),

            new Guid("61e20fc1-21d4-40dd-be45-2ef50a27476c"),

            new Guid("63eb8721-4610-463e-b75e-e69b53665df0"),

            new Guid("0d16b2ee-df3e-4894-a5e3-5f8a895ed46d"),

            new Guid("8a9db6bb-cca9-41c7-8e54-69b48a83bfbd"),

            new Guid("9cb37e17-e0b8-41b5-a766-1496b1e8efd7"),

            new Guid("f47aece2-37be-48a8-975c-16cfd2c7deff"),

            new Guid("1c23e108-d1d4-4448-bd51-562870190277"),

            new Guid("7004f593-ac8a-4769-af39-a9a810e08a92"),

            new Guid("3aad25ae-b8ad-4327-9a1d-cfe03559e422"),

            new Guid("ea451e5e-359a-4aef-9987-b4685febaea7"),

            new Guid("0dc0843c-6dc5-4106-8295-79d077793414"),

            new Guid("cb4ac47d-f0d1-4532-a716-a03b7e435c7e"),

            new Guid("82a8a24a-dd0c-4b8f-aaf1-c9919fd76827"),

            new Guid("39738df7-2189-4283-be3b-56dfcccb3845"),

            new Guid("b6ceb1e3-9708-4000-bccc-c71a549f52b2"),

            new Guid("995310a7-a242-4709-aaeb-360a23176271"),

            new Guid("eb482d92-99f9-418a-a39f-ecbb3186efe0"),

            new Guid("d4258273-408d-4dd2-97df-eb5c468d912e"),

            new Guid("83f20595-2300-4804-9d95-a633624664b5"),

            new Guid("e42d8fa9-870c-4b3e-b756-1ab060be2299"),

            new Guid("5531c3ad-5cfc-4886-9233-0458fc6b5c44"),

            new Guid("c1d86745-13c0-4f94-8b52-2949d2a2be42"),

            new Guid("2c837254-13fb-40a1-a5da-42faa7770a4c"),

            new Guid("5545de42-8ae3-4535-9c63-d1bd411fd558"),

            new Guid("9ed7c70d-681f-41ce-9f1d-09a5cc3de2d9"),

            new Guid("54a02f5e-ed4d-4ca2-8a0c-bc9b35da2524"),

            new Guid("93747395-e842-45ed-a2d8-d540c2db0ebc"),

            new Guid("39fbfdb1-2333-464a-bac8-7a0eb5033f75"),

            new Guid("d7e281a8-608f-4a6d-9966-97fa015b7d8b"),

            new Guid("34900ef4-453f-471a-abe2-26936b998997"),

            new Guid("85f48e56-aca6-45bb-917e-cd4282d28449"),

            new Guid("06bdb76f-22de-43eb-add6-16723ffdc4a8")
        };

        /// <summary>
        /// Structure Guids, used in the same way when T is exactly NewStructure.
        /// </summary>
        public Guid[] _needStructuresVTO = 
        {
            new Guid("30bbb9aa-c0bb-42a7-9b40-3b34ca781469"),

new Guid("866bec2d-fbdc-47bb-86fd-732135162967"),

new Guid("c2e1d5d0-2ff1-49d5-b908-e73a75d535c5"),

new Guid("ca86c204-521d-49dd-a4d2-f5fe19b0589d"),

new Guid("177a1c6f-0404-446d-af7b-4650e87b8b3d"),

new Guid("e2b83be0-e4a4-4d49-88e3-75fe67a55557"),

new Guid("5ffa4e2c-8f7c-4880-8a51-268a88f68377"),

new Guid("399626bc-7297-4640-8224-880aa17311d9"),

new Guid("208d40d5-b0f1-4d10-ad91-5a572a456adb"),

new Guid("54fad58b-9a96-4612-ab67-f9e845b2726c"),

new Guid("9a184913-7f57-4422-b8f0-0f9d1bc91a8a"),

new Guid("c3e4c710-fea2-4960-abfc-79c024bafef5"),

new Guid("cbeaed12-e135-4906-9101-96792a2eefdc")
        };




        /// <summary>
        /// Private, so the shared Instance is the only ReportVTO.
        /// </summary>
        private ReportVTO() : base() { }

        /// <summary>
        /// Returns a new empty list on each read, so anything added to the result is gone on the
        /// next access.
        /// </summary>
        public List<Page> Pages
        {
            get { return new List<Page>(); }
        }

        /// <summary>
        /// As with Pages, each read gets a new empty list.
        /// </summary>
        public List<BaseCephalometry> Cephalometries
        {
            get { return new List<BaseCephalometry>(); }
        }


        /// <summary>
        /// Marks this report visited, collects it if it is a T, then adds its required landmarks or
        /// structures. It does not recurse into them, so their own dependants are not gathered
        /// here.
        /// </summary>
        public override void GetDependants<T>(ref List<GiocondaElement> elementosExaminados, ref List<T> elementosTExaminados)
        {
            if (elementosExaminados.Contains(this))
                return;

            elementosExaminados.Add(this);

            if (this is T)
                elementosTExaminados.Add(this as T);

            // The comparison is on the exact type: a walk for GiocondaElement or for a subclass
            // gets none of the listed elements.
            if (typeof(T) == typeof(NewDistinctivePoint))
            {
                foreach (Guid dp in _needPointsVTO)
                {
                    // This indexer lookup has no ContainsKey check, so every listed Guid must
                    // already be registered before the walk runs.
                    GiocondaElement elem = FullElements[dp];
                    // Skips elements that another path already reached, which keeps each one once
                    // in both lists.
                    if(!elementosExaminados.Contains(elem))
                    {
                        elementosExaminados.Add(elem);
                        elementosTExaminados.Add(elem as T);
                    }
                }
            }

            // Same procedure for the structure list.
            if (typeof(T) == typeof(NewStructure))
            {
                foreach (Guid dp in _needStructuresVTO)
                {
                    GiocondaElement estrc = FullElements[dp];
                    if (!elementosExaminados.Contains(estrc))
                    {
                        elementosExaminados.Add(estrc);
                        elementosTExaminados.Add(estrc as T);
                    }
                }
            }
        }
    }
}

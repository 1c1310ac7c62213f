/*
 * Defines a landmark point for a projection: fixed identifier strings for every known landmark,
 * WPF dependency properties for display and position, and plain fields for order, tissue kind and
 * owning structure. Each point built with an owner projection is registered in a shared static map
 * keyed by that projection, so all points of one projection can be found later. The Script getter
 * also clears the point's calculus when it has no usable operation. GetDependants walks from the
 * point into its calculus and its parent structure, collecting every element reached and, apart
 * from those, the elements of a requested type.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Commons;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class NewDistinctivePoint : BasePoint
    {
        /// <summary>
        /// Hides the base AllPoints with a map from owner projection Guid to the points created for
        /// it. Only the constructor taking a non-null projection writes to it, and the shown code
        /// only adds, never removes, so every such point stays listed for the life of the process.
        /// </summary>
        public new static Dictionary<Guid, List<NewDistinctivePoint>> AllPoints = new Dictionary<Guid, List<NewDistinctivePoint>>();

        /// <summary>
        /// Identifiers are kept as strings so they can be const; callers build a Guid from them, as
        /// the static points below do with new Guid(...).
        /// </summary>
        public const string OCLUSAL_MOLARGUID = "965bf0ae-33f9-49e8-908c-76e7dc163216";
        public const string OCLUSAL_CANINOGUID = "61e20fc1-21d4-40dd-be45-2ef50a27476c";
        public const string INCISAL_DEL_INCISIVO_INFERIORGUID = "0ea578fa-99dc-45d5-9cc7-b294024283aa";
        public const string INCISAL_DEL_INCISIVO_SUPERIORGUID = "52c4ed1d-2772-4a3e-82f3-6f82ebc99586";
        public const string APICE_DEL_INCISIVO_SUPERIORGUID = "8a9db6bb-cca9-41c7-8e54-69b48a83bfbd";
        public const string APICE_DEL_INCISIVO_INFERIORGUID = "63eb8721-4610-463e-b75e-e69b53665df0";
        public const string NASIONGUID = "7004f593-ac8a-4769-af39-a9a810e08a92";
        public const string POGONIONGUID = "82a8a24a-dd0c-4b8f-aaf1-c9919fd76827";
        public const string ORBITALGUID = "93747395-e842-45ed-a2d8-d540c2db0ebc";
        public const string PORIONGUID = "1db33cfc-df8b-4760-ad68-6ea876c5dea2";
        public const string CENTROIDE_DE_FRANKFURTGUID = "edc282b8-0673-4cac-8af5-c6be40a5252e";
        public const string PUNTO_A_DE_DOWNSGUID = "c67c271c-891e-4d19-bb50-21643d138ea6";
        public const string CENTRO_DE_LA_RAMA_MANDIBULARGUID = "39738df7-2189-4283-be3b-56dfcccb3845";
        public const string ESCOTADURA_SIGMOIDEAGUID = "e49bdba6-3f29-4810-a1f6-b416d4baea0b";
        public const string INTERNO_RAMA_ASCENDENTEGUID = "bb3623cc-5ab6-4adc-8452-149f1103d88b";
        public const string R4GUID = "a9551bf5-a716-4e07-a053-b72e24ed3d98";
        public const string R2GUID = "eb482d92-99f9-418a-a39f-ecbb3186efe0";
        public const string SUPRAPOGONIONGUID = "b6ceb1e3-9708-4000-bccc-c71a549f52b2";
        public const string POGONION_BLANDOGUID = "54a02f5e-ed4d-4ca2-8a0c-bc9b35da2524";
        public const string ESTETICO_DE_RICKETTSGUID = "e42d8fa9-870c-4b3e-b756-1ab060be2299";
        public const string BASIONGUID = "1c23e108-d1d4-4448-bd51-562870190277";
        public const string PTERIGOIDEOGUID = "3aad25ae-b8ad-4327-9a1d-cfe03559e422";
        public const string POSTERIOR_DE_LA_FOSAGUID = "b42ad414-b694-416b-a674-620353fbbdab";
        public const string SUPERIOR_DE_LA_FOSAGUID = "bdd06b42-6004-41d8-9c2c-13c0fb613d3b";
        public const string MENTONGUID = "cb4ac47d-f0d1-4532-a716-a03b7e435c7e";
        public const string ANTEGONIALGUID = "995310a7-a242-4709-aaeb-360a23176271";
        public const string GNATIONGUID = "1bd3275e-efa2-413d-8459-89b4b15b4148";
        public const string ESPINA_NASAL_ANTERIORGUID = "0dc0843c-6dc5-4106-8295-79d077793414";
        public const string ESPINA_NASAL_POSTERIORGUID = "5531c3ad-5cfc-4886-9233-0458fc6b5c44";
        public const string CENTROIDE_CONDILARGUID = "2bf6ed59-c499-404f-bca7-7095572194b6";
        public const string DISTAL_MOLAR_SUPERIOR_GUID = "c16d0836-76f3-459f-a72a-3101f9f47205";
        public const string VERTICE_DEL_LABIO_INFERIORGUID = "39fbfdb1-2333-464a-bac8-7a0eb5033f75";
        public const string LABIAL_DEL_INCISIVO_SUPERIORGUID = "9cb37e17-e0b8-41b5-a766-1496b1e8efd7";
        public const string DISTAL_MOLAR_INFERIOR_GUID = "be38042a-9c04-43f1-8f45-f86c41772aa8";
        public const string SILLA_TURCAGUID = "85f48e56-aca6-45bb-917e-cd4282d28449";
        public const string PUENTE_NASALGUID = "86df296f-c885-48be-beee-0eeb50455e35";
        public const string ARTICULAREGUID = "b4528e77-2ba8-4123-a6d6-3da604aafa96";
        public const string LABIAL_DEL_INCISIVO_INFERIORGUID = "0d16b2ee-df3e-4894-a5e3-5f8a895ed46d";
        public const string SUTURA_ZIGOMATICA_DERECHAGUID = "a89907eb-e612-4954-b651-996127d42b99";
        public const string SUTURA_ZIGOMATICA_IZQUIERDAGUID = "99b6be13-e7ef-4f12-b831-ed68e542e949";
        public const string ARCO_ZIGOMATICO_DERECHOGUID = "0983e363-ac45-479e-beaa-91d3db2c68f8";
        public const string ARCO_ZIGOMATICO_IZQUIERDOGUID = "3df7ecf9-8799-4d11-a185-d7f7fb1fd66d";
        public const string ANTEGONIAL_DERECHOGUID = "cf9a55d3-3b5b-4ed5-a3e8-cc9fce488271";
        public const string PROCESO_YUGAL_DERECHOGUID = "52dc9518-291c-4954-bd6b-033a8db306eb";
        public const string PROCESO_YUGAL_IZQUIERDOGUID = "ecaa902a-93bc-4815-898e-15ac3032443e";
        public const string ANTEGONIAL_IZQUIERDOGUID = "08a8f9a1-fb5b-4040-a654-909ae3057d1a";
        public const string OCLUSAL_MOLAR_DERECHOGUID = "602d9b13-5d07-4aee-ac0b-9dd8f490e22f";
        public const string OMIGUID = "66e7b736-a7b4-47a9-aaf4-27cf9cc98183";
        public const string VESTIBULAR_MOLAR_SUP__DCHO_GUID = "983768f5-34cc-4583-b1df-511702d15c3e";
        public const string VESTIBULAR_MOLAR_INF__DCHO_GUID = "7a3b25ef-f504-4230-852f-802bc04bc154";
        public const string VESTIBULAR_MOLAR_SUP__IZQ_GUID = "c6cba763-0baf-463d-b371-3270c5df5377";
        public const string VESTIBULAR_MOLAR_INF__IZQ_GUID = "9222ddce-3a5a-4123-a9e3-806610f44c7c";
        public const string CUSPIDE_CANINO_INF__DCHA_GUID = "9b658121-c310-43d5-9d3f-6befa4bd4a22";
        public const string CUSPIDE_CANINO_INF_IZQ_GUID = "fd00806e-1aa8-479d-9e51-bb31f29bf781";
        public const string PAPILA_INTERINCISAL_SUP_GUID = "eb31b1bf-d934-4712-94c5-3aefc938c4d0";
        public const string PAPILA_INTERINCISAL_INF_GUID = "9b4de50a-02dc-4c49-bacb-4c767483d64e";
        public const string CRESTA_GALLIGUID = "f2586c1b-2e90-4339-905a-b2f89248437a";
        public const string NASAL_DERECHOGUID = "c13358a1-5979-4395-9434-297b4d639428";
        public const string NASAL_IZQUIERDOGUID = "630027bf-71fa-421b-89ec-4f0bfb405846";
        public const string PUNTO_B_DE_DOWNSGUID = "9ed7c70d-681f-41ce-9f1d-09a5cc3de2d9";
        public const string CONDILIONGUID = "a2bb3f0c-1105-44f5-828f-502d1460cdf8";
        public const string RAMA_ASCENDENTEGUID = "aace8ec5-4d92-4f39-bd85-bb4e0e2d5d55";
        public const string GLABELLAGUID = "06bdb76f-22de-43eb-add6-16723ffdc4a8";
        public const string SUBNASALEGUID = "5545de42-8ae3-4535-9c63-d1bd411fd558";
        public const string COLUMELAGUID = "d7e281a8-608f-4a6d-9966-97fa015b7d8b";
        public const string VERTICE_DEL_LABIO_SUPERIORGUID = "c1d86745-13c0-4f94-8b52-2949d2a2be42";
        public const string NASION_BLANDOGUID = "d4258273-408d-4dd2-97df-eb5c468d912e";
        public const string PUNTO_B_BLANDOGUID = "2c837254-13fb-40a1-a5da-42faa7770a4c";
        public const string CUELLOGUID = "45b2f1cb-2224-49bf-bdf3-ec9d5f8942bc";
        public const string GONIONGUID = "ea451e5e-359a-4aef-9987-b4685febaea7";
        public const string POSTERIOR_DEL_CONDILOGUID = "601b3337-595e-4b9e-b85f-648da4c03bac";
        public const string OCLUSAL_INCISALGUID = "5aa67046-e37e-4a77-ab75-7a7fa9bc3fba";
        public const string VV1GUID = "066fa00c-8163-42b9-b57a-2b2d15223e5c";
        public const string VV2GUID = "7d57423c-fec1-425d-a407-c15553d42838";
        public const string MENTON_BLANDOGUID = "34900ef4-453f-471a-abe2-26936b998997";
        public const string STOMION_SUPERIORGUID = "d0f5b8bb-93d5-475e-be7f-5e8610cde7cd";
        public const string STOMION_INFERIORGUID = "64e1cb32-3f18-42d1-9e1e-a2ee291f3b7e";
        public const string ANTERIOR_DENTAL_DE_MAXILARGUID = "0cd24dde-9291-4674-9e6a-a5001548ed56";
        public const string CUELLO_ARNETTGUID = "74aa6fb5-8b9d-444b-a55e-9af7a5b7e9eb";
        public const string CORONOIDESGUID = "4dded44a-1c66-444d-a417-fc9b58d21c2a";
        public const string CENTRO_DE_LA_SINFISISGUID = "0d041856-5aaf-439a-b9bc-5ec82477fa6f";
        public const string CUSPIDE_DEL_CANINO_INFERIORGUID = "162204a5-a1de-4fc2-84bd-9bf2173fe000";
        public const string CUSPIDE_DEL_CANINO_SUPERIORGUID = "1c04c3e9-e106-40a4-bb24-ad854b45674c";
        public const string CCGUID = "f47aece2-37be-48a8-975c-16cfd2c7deff";
        public const string PUNTO_A_BLANDOGUID = "83f20595-2300-4804-9d95-a633624664b5";
        public const string SUPERIOR_DEL_CONDILOGUID = "2dc040a0-55da-455a-91fc-fee9f61ef9fb";
        public const string BORDE_POSTERIOR_LABIO_SUPERIOR_ARNETTGUID = "37e37876-db7e-4281-bad5-5c40794f1dd2";
        public const string BORDE_POSTERIOR_LABIO_INFERIOR_ARNETTGUID = "12350b05-4fa7-4e1e-9fc6-433648299029";
        public const string REBORDE_INFRAORBITARIO_ARNETTGUID = "a38b0975-dda3-4efb-864b-ff89ae399068";
        public const string MALAR_ARNETTGUID = "bc7e59d3-b81c-40d7-b06e-96d0d758512d";
        public const string SUBPUPILAR_ARNETTGUID = "02d81df6-3a34-45e4-ad5b-acf6f0312dd5";
        public const string BASE_ALARGUID = "38610191-a5fb-473d-be8d-a5c8752886fd";
        public const string POSTERIOR_DE_LA_SINFISISGUID = "84413e48-48e5-4af2-8d45-99f4adaa0008";
        public const string PTERIGOIDEO_INFERIORGUID = "313e7452-21fe-445b-ae05-863848ab3bc0";
        public const string _16_CERVERAGUID = "09766b97-5e54-4612-a689-51c3f6e2d28b";
        public const string _46_CERVERAGUID = "11c76ab9-09a3-47bb-847c-c11d977c4442";
        public const string HGUID = "98f3281a-abfd-497f-aede-5ee8530659e5";
        public const string H2GUID = "0188b284-4573-4dd5-8a26-3c21dc839f6b";
        public const string PUNTA_DE_LA_UVULAGUID = "df84003c-9aa3-409a-a943-681c95576a23";
        public const string BORDE_POSTERIOR_DE_LA_LENGUAGUID = "e1dc5f14-9a7d-4a25-9e19-3416bfc230f5";
        public const string PTO__POSTERIOR_DE_LA_FARINGEGUID = "da50527f-7736-432f-ab46-b99e4f95723c";
        public const string HIOIDESGUID = "b58772c2-813d-4ca7-9aeb-fb541a30d038";
        public const string INFERIOR_DE_LA_FOSAGUID = "e674b25d-6dc4-4546-866e-46e12778bc46";
        public const string POSTERIOR_DENTAL_MAXILARGUID = "f2c85ee1-3eac-465a-9c05-51c3a1bb7e14";
        public const string ANTERIOR_DENTAL_DE_LA_SINFISISGUID = "8ac03635-8816-4c57-9dc5-6e8ee5a44e0c";
        public const string POSTERIOR_DENTAL_DE_LA_SINFISISGUID = "d7d8669f-ba44-4511-b4ba-2575af35edf3";
        /// <summary>
        /// Holds the same string as VV1GUID, so a Guid built from either constant compares equal
        /// and both name one point.
        /// </summary>
        public const string PUNTO_REFERENCIA_VERTICAL_VERDADERA_1GUID = "066fa00c-8163-42b9-b57a-2b2d15223e5c";
        /// <summary>
        /// Holds the same string as VV2GUID, so both constants resolve to the same Guid.
        /// </summary>
        public const string PUNTO_REFERENCIA_VERTICAL_VERDADERA_2GUID = "7d57423c-fec1-425d-a407-c15553d42838";
        public const string ESPINA_NASAL_SUPERIORGUID = "546a9e32-0e9c-4595-93fa-af1dbe68e38f";
        public const string ESPINA_NASAL_SUPERIORPOSTERIORGUID = "73e205fa-0a37-4234-8c74-43c2c4f1f08c";
         
        /// <summary>
        /// Because Soft is the first member it is the enum's default value, which is why the
        /// constructor sets Hard explicitly.
        /// </summary>
        public enum DistinctivePointTissueKind
        {
            Soft,
            Hard
        }

        /// <summary>
        /// Order, tissue kind, recalculation flag and parent structure are plain fields, not
        /// dependency properties, so setting them runs no change callback and raises no WPF
        /// property notification.
        /// </summary>
        private int _order;
        private NewStructure _parentStructure;
        private DistinctivePointTissueKind _tissueKind;
        private bool _isRecalculated;

        // Propiedades de dependencias

        public static readonly DependencyProperty SamplePositionProperty = DependencyProperty.Register("SamplePosition", typeof(Point), typeof(NewDistinctivePoint), new PropertyMetadata(new Point(), OnChangedProperty));
        /// <summary>
        /// Unlike the other three properties, Abbreviation is registered with no change callback,
        /// so changing it does not run OnChangedProperty; its default is empty while Color and
        /// Tooltip default to null.
        /// </summary>
        public static readonly DependencyProperty AbbreviationProperty = DependencyProperty.Register("Abbreviation", typeof(string), typeof(NewDistinctivePoint), new PropertyMetadata("", null));
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Color?), typeof(NewDistinctivePoint), new PropertyMetadata(null, OnChangedProperty));
        public static readonly DependencyProperty TooltipProperty = DependencyProperty.Register("Tooltip", typeof(string), typeof(NewDistinctivePoint), new PropertyMetadata(null, OnChangedProperty));

        // Propiedades
        public Point SamplePosition
        {
            // Backed by SamplePositionProperty, whose metadata defaults to new Point() (0,0) and
            // runs OnChangedProperty on every change.
            get { return (Point)GetValue(SamplePositionProperty); }
            set { SetValue(SamplePositionProperty, value); }
        }

        /// <summary>
        /// Built with the parameterless constructor, so the owner projection is null and this
        /// shared instance is never added to AllPoints.
        /// </summary>
        public static readonly NewDistinctivePoint EspinaNasalSuperiorDistinctivePoint = new NewDistinctivePoint
        {
            Abbreviation = "ENS",
            Name = "Espina Nasal Superior",
            Color = Colors.Red,
            Guid = new Guid(ESPINA_NASAL_SUPERIORGUID)
        };

        /// <summary>
        /// Like the point above, it is created without an owner projection and so stays out of
        /// AllPoints; it differs only in abbreviation, name and Guid.
        /// </summary>
        public static readonly NewDistinctivePoint EspinaNasalSuperiorPosteriorDistinctivePoint = new NewDistinctivePoint
        {
            Abbreviation = "ENSP",
            Name = "Espina Nasal Superior Posterior",
            Color = Colors.Red,
            Guid = new Guid(ESPINA_NASAL_SUPERIORPOSTERIORGUID)
        };

        public Color? Color
        {
            // The stored value is nullable, so a point with no colour set returns null rather than
            // a default colour.
            get { return (Color?)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public string Abbreviation
        {
            get { return (string)GetValue(AbbreviationProperty); }
            set { SetValue(AbbreviationProperty, value); }
        }

        public string Tooltip
        {
            get { return (string)GetValue(TooltipProperty); }
            set { SetValue(TooltipProperty, value); }
        }

        public int Order
        {
            // Order is stored as given with no range check; negative or duplicate orders are
            // accepted.
            get { return _order; }
            set
            {
                _order = value;
            }
        }

        public bool IsRecalculated
        {
            get { return _isRecalculated; }
            set
            {
                _isRecalculated = value;
            }
        }

        /// <summary>
        /// Defaults to Hard from the constructor, not to the enum default Soft.
        /// </summary>
        public DistinctivePointTissueKind TissueKind
        {
            get { return _tissueKind; }
            set
            {
                _tissueKind = value;
            }
        }

        /// <summary>
        /// Followed by GetDependants, so a point whose structure is set pulls that structure and
        /// its own dependants into the collected lists.
        /// </summary>
        public NewStructure ParentStructure
        {
            get { return _parentStructure; }
            set
            {
                _parentStructure = value;
            }
        }

        /// <summary>
        /// Starts empty rather than null, so Script returns an empty string until a value is
        /// assigned.
        /// </summary>
        private String _script = string.Empty;

        public string Script
        {
            get
            {
                // The text is copied first so the return value does not depend on the Calculus
                // clearing below.
                var script = _script;
                // Reading Script has a side effect: when there is no calculus, or its operation
                // name is empty, Calculus is set to null, so later checks such as the one in
                // GetDependants skip it.
                if (Calculus == null || Calculus.Operation.Name == "")
                {
                    Calculus = null;
                }
                return script;
            }
            set
            {
                _script = value;
            }
        }

        /// <summary>
        /// Passes null as the owner projection, so points made this way are not registered in
        /// AllPoints.
        /// </summary>
        public NewDistinctivePoint()
            : this(null)
        {
        }

        /// <summary>
        /// The base constructor runs first with the same projection, then these defaults are
        /// applied, so values set in an object initializer, as in the static points above, override
        /// them.
        /// </summary>
        public NewDistinctivePoint(Guid? ownerProjection)
            : base(ownerProjection)
        {
            IsCloned = false;
            Name = "Nuevo punto distintivo";
            Abbreviation = "";
            TissueKind = DistinctivePointTissueKind.Hard;
            // Registration happens only for a non-null projection; the first point of a projection
            // creates its list, and each later one is appended. Creating two points for the same
            // projection Guid leaves a list of two.
            if (ownerProjection != null)
            {
                if (!AllPoints.ContainsKey(ownerProjection.Value))
                    AllPoints.Add(ownerProjection.Value, new List<NewDistinctivePoint>());
                // The point adds itself during construction, so it is listed before any object
                // initializer has set its name, abbreviation or Guid.
                AllPoints[ownerProjection.Value].Add(this);
            }


        }

        /// <summary>
        /// Obtiene las dependencias del objeto junto con las de su cálculo y su estructura padre
        /// </summary>
        /// <param name="elementosExaminados">Lista de elementos ya examinados</param>
        /// <param name="elementosTExaminados">Lista de elementos del tipo de T ya examinados</param>
        /// <typeparam name="T">Tipo de objetos con dependencias a buscar</typeparam>
        public override void GetDependants<T>(ref List<GiocondaElement> elementosExaminados, ref List<T> elementosTExaminados)
        {
            // The examined list is a visited set, so a chain that leads back to this point, for
            // example through its calculus or structure, stops here instead of recursing again.
            // Contains on a List is a linear search, so the cost grows with the number of elements
            // already examined.
            if (!elementosExaminados.Contains(this))
            {
                // The point is marked as visited before its calculus and structure are walked,
                // which is what makes the cycle check above take effect during the recursion.
                elementosExaminados.Add(this);
                // A point that is a T is added to the typed list once; the extra Contains check
                // keeps that list free of duplicates even if other code has already added the
                // point.
                if ((this is T) && (!elementosTExaminados.Contains(this as T)))
                {
                    elementosTExaminados.Add(this as T);
                }
                // The calculus is walked before the parent structure, so its dependants appear
                // earlier in both lists; both lists are shared through ref, so every nested call
                // adds to the same collections.
                if (Calculus != null)
                {
                    Calculus.GetDependants(ref elementosExaminados, ref elementosTExaminados);
                }
                // A null structure is skipped, so a point with neither calculus nor structure
                // yields only itself.
                if (ParentStructure != null)
                {
                    ParentStructure.GetDependants(ref elementosExaminados, ref elementosTExaminados);
                }
            }
        }

    }
}

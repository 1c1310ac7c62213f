/*
 * Shared state and geometry for treatment editors that work on a cephalometry. LinkCephalometry,
 * or CloneParentCephalometry after it copies a parent tracing, attaches every point and structure
 * to the canvas and zoom. It then sorts the points into group lists by taxonomy GUID and picks out
 * the named structures by GUID. Derived classes move points through GetTransform, which rotates
 * around a centre or projects a drag onto the reference lines they supply, and apply the resulting
 * transforms to contour lists with Transform. Distances measured along those lines or the occlusal
 * plane are converted from canvas pixels to millimetres using the main image's long side and DPI.
 * The morphing helpers pass the warped triangles and images to the navigation control only when
 * the DirectX check succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.MelnelioCommonCustomControls;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    /// <summary>
    /// Base for the treatment editors. Derived classes supply the reference lines and fill
    /// _listVisiblePoints. All group lists and entity fields below are shared state that is rebuilt
    /// each time a cephalometry is linked.
    /// </summary>
    public abstract class TreatmentControlador : BaseControlador
    {
        /// <summary>
        /// Fixed GUIDs of the two temporary molar pivot points. SetPuntosMolares uses them to find
        /// a pivot that was already added to a cephalometry, instead of creating a second one.
        /// </summary>
        private static readonly Guid ApiceMolarSuperiorGuid = new Guid("B8D21B78-DE74-4547-B0C4-B50F68D7F503");
        private static readonly Guid ApiceMolarInferiorGuid = new Guid("257580C7-EFBA-4228-AF61-D9CB57850326");
        /// <summary>
        /// Taxonomy elements made only in this class, so the pivot points can be bound to something
        /// and found again by GUID.
        /// </summary>
        private static readonly Models.NewTaxonomy.NewDistinctivePoint TempDistinctivePointApiceMolarSuperior = new Models.NewTaxonomy.NewDistinctivePoint() { Guid = ApiceMolarSuperiorGuid, Abbreviation = "MS", Name = "Apice Molar Superior" };
        private static readonly Models.NewTaxonomy.NewDistinctivePoint TempDistinctivePointApiceMolarInferior = new Models.NewTaxonomy.NewDistinctivePoint() { Guid = ApiceMolarInferiorGuid, Abbreviation = "MI", Name = "Apice Molar Inferior" };
        /// <summary>
        /// Structure references filled by InitializeEntities from structure GUIDs. They are never
        /// reset, so a structure that is absent from the current cephalometry keeps the reference
        /// from an earlier call.
        /// </summary>
        protected StructureEntity _baseEntity;
        protected StructureEntity _incisivoInfEntity;
        protected StructureEntity _incisivoSuperiorEntity;
        protected StructureEntity _mandibulaEntity;
        protected StructureEntity _maxilarEntity;
        protected StructureEntity _molarInfEntity;
        protected StructureEntity _molarSuperiorEntity;
        protected StructureEntity _nasionEntity;
        protected NavigationControl _navigationControl;
        protected StructureEntity _orbitaEntity;
        protected StructureEntity _perfilInferiorEntity;
        protected StructureEntity _perfilSuperiorEntity;
        protected StructureEntity _porionEntity;
        /// <summary>
        /// Molar pivot points. SetPuntosMolares creates them as a pair, and
        /// OrganizeDistinctivePoints adds them back to the molar and dental lists after each
        /// regrouping.
        /// </summary>
        protected DistinctivePointEntity _puntoMolarInferiorPivote;
        protected DistinctivePointEntity _puntoMolarSuperiorPivote;
        protected StructureEntity _sillaEntity;
        protected StructureEntity _sinfisisEntity;
        /// <summary>
        /// Landmark groups. They are readonly and are cleared and refilled by
        /// OrganizeDistinctivePoints. One point can sit in more than one list, for example a
        /// soft-tissue point is both in _puntosBlandos and in one of the profile lists.
        /// </summary>
        protected readonly List<DistinctivePointEntity> _puntosBlandos = new List<DistinctivePointEntity>();
        protected readonly List<DistinctivePointEntity> _puntosBlandosPerfilInferior = new List<DistinctivePointEntity>();
        protected readonly List<DistinctivePointEntity> _puntosBlandosPerfilSuperior = new List<DistinctivePointEntity>();
        protected readonly List<DistinctivePointEntity> _puntosDentalesIncisivoInferior = new List<DistinctivePointEntity>();
        protected readonly List<DistinctivePointEntity> _puntosDentalesIncisivoSuperior = new List<DistinctivePointEntity>();
        protected readonly List<DistinctivePointEntity> _puntosDentalesInferiores = new List<DistinctivePointEntity>();
        protected readonly List<DistinctivePointEntity> _puntosDentalesMolarInferior = new List<DistinctivePointEntity>();
        protected readonly List<DistinctivePointEntity> _puntosDentalesMolarSuperior = new List<DistinctivePointEntity>();
        protected readonly List<DistinctivePointEntity> _puntosDentalesSuperiores = new List<DistinctivePointEntity>();
        protected readonly List<DistinctivePointEntity> _puntosFosales = new List<DistinctivePointEntity>();
        protected readonly List<DistinctivePointEntity> _puntosMandibulares = new List<DistinctivePointEntity>();
        protected readonly List<DistinctivePointEntity> _puntosMaxilares = new List<DistinctivePointEntity>();
        protected readonly List<DistinctivePointEntity> _puntosRigidos = new List<DistinctivePointEntity>();
        protected readonly List<DistinctivePointEntity> _puntosSinfisales = new List<DistinctivePointEntity>();
        protected readonly List<DistinctivePointEntity> _puntosOclusales = new List<DistinctivePointEntity>();
        /// <summary>
        /// Points of the treatment cephalometry that ChangeVisibility leaves editable and linked.
        /// Every other treatment point is fixed.
        /// </summary>
        protected readonly List<DistinctivePointEntity> _listVisiblePoints = new List<DistinctivePointEntity>();
        /// <summary>
        /// Sibling treatment of type PreRelacionCentrica from the same parent, or null when there
        /// is none. ChangeVisibility hides its base tracing and measures.
        /// </summary>
        protected Models.OrthodonticModel.Treatment _preRelacionCentricaTreatment;
        protected TreatmentControlador(NavigationControl navigationControl, IStudiable studiable, EdEstudio estudioWindow, Dictionary<ButtonId, FlagButtonState> buttonStates, Undoer deshacer, GiocondaMainWindow parentWindow) : base(navigationControl, studiable, estudioWindow, buttonStates, deshacer, parentWindow)
        {
            // This runs after the base constructor, which must already have set Studiable, because
            // Treatment casts it. FirstOrDefault yields null when the parent has no such
            // treatment.
            _preRelacionCentricaTreatment = Treatment.Parent.GetTreatmentsList().FirstOrDefault(treatment => treatment.TreatmentType == TreatmentTypeEnum.OriginalPreRelacionCentrica);
        }

        /// <summary>
        /// Typed view of Studiable. It uses a direct cast, so a Studiable that is not a Treatment
        /// throws InvalidCastException here.
        /// </summary>
        protected Models.OrthodonticModel.Treatment Treatment
        {
            get { return (Models.OrthodonticModel.Treatment)Studiable; }
        }

        /// <summary>
        /// Implemented by derived classes. true asks for the horizontal reference line and false
        /// for the vertical one. Both DistanciaPuntos and the H/V shifts of GetTransform use the
        /// returned line's direction.
        /// </summary>
        protected abstract Line GetReferenceLine(bool isHorizontal);


        /// <summary>
        /// Recupera o crea los puntos pivote de los ápices molares
        /// </summary>
        protected void SetPuntosMolares(Canvas inkCanvas, Cephalometry ceph)
        {
            // An already-held pivot is reused. Otherwise the method looks for one that was added
            // to this cephalometry earlier, by its fixed GUID.
            if (_puntoMolarSuperiorPivote == null)
            {
                _puntoMolarSuperiorPivote = ceph.AddedDistinctivePoints.FirstOrDefault(e => e.BoundTaxonomyElement.Guid.Equals(ApiceMolarSuperiorGuid));
            }
            // A disposed pivot cannot be drawn again, so it is dropped from the cephalometry and a
            // new pair is created below.
            if (_puntoMolarSuperiorPivote != null && _puntoMolarSuperiorPivote.IsDiposed)
            {
                ceph.AddedDistinctivePoints.Remove(_puntoMolarSuperiorPivote);
                _puntoMolarSuperiorPivote = null;
            }

            if (_puntoMolarInferiorPivote == null)
            {
                _puntoMolarInferiorPivote = ceph.AddedDistinctivePoints.FirstOrDefault(e => e.BoundTaxonomyElement.Guid.Equals(ApiceMolarInferiorGuid));
            }
            if (_puntoMolarInferiorPivote != null && _puntoMolarInferiorPivote.IsDiposed)
            {
                ceph.AddedDistinctivePoints.Remove(_puntoMolarInferiorPivote);
                _puntoMolarInferiorPivote = null;
            }

            // Both pivots are created together whenever the upper one is missing, drawn in red,
            // and added to the cephalometry with the false flag.
            if (_puntoMolarSuperiorPivote == null)
            {
                _puntoMolarSuperiorPivote = new DistinctivePointEntity(TempDistinctivePointApiceMolarSuperior, Treatment.Cephalometry) { InkCanvasParent = inkCanvas, AlternativeOutlineColor = Colors.Red, AlternativeFillColor = Colors.Red, Color = Colors.Red };
                // One-way binding to the navigation control's zoom, so the point's Zoom follows
                // the view's zoom level while the point never writes back.
                var binding = new System.Windows.Data.Binding
                {
                    Path = new PropertyPath(NavigationControl.ZoomProperty),
                    Source = _navigationControl,
                    Mode = System.Windows.Data.BindingMode.OneWay
                };

                System.Windows.Data.BindingOperations.SetBinding(_puntoMolarSuperiorPivote, Entity.ZoomProperty, binding);

                _puntoMolarInferiorPivote = new DistinctivePointEntity(TempDistinctivePointApiceMolarInferior, Treatment.Cephalometry) { InkCanvasParent = inkCanvas, AlternativeOutlineColor = Colors.Red, AlternativeFillColor = Colors.Red, Color = Colors.Red };
                binding = new System.Windows.Data.Binding
                {
                    Path = new PropertyPath(NavigationControl.ZoomProperty),
                    Source = _navigationControl,
                    Mode = System.Windows.Data.BindingMode.OneWay
                };

                System.Windows.Data.BindingOperations.SetBinding(_puntoMolarInferiorPivote, Entity.ZoomProperty, binding);

                ceph.AddDistinctivePointEntity(_puntoMolarSuperiorPivote, false);
                ceph.AddDistinctivePointEntity(_puntoMolarInferiorPivote, false);
            }

            // OrganizeDistinctivePoints may already have added the pivots. The check on the upper
            // pivot guards all four lists, so neither pivot is added twice.
            if (!_puntosDentalesMolarSuperior.Contains(_puntoMolarSuperiorPivote))
            {
                _puntosDentalesMolarSuperior.Add(_puntoMolarSuperiorPivote);
                _puntosDentalesSuperiores.Add(_puntoMolarSuperiorPivote);

                _puntosDentalesMolarInferior.Add(_puntoMolarInferiorPivote);
                _puntosDentalesInferiores.Add(_puntoMolarInferiorPivote);
            }
        }

        /// <summary>
        /// Maps each structure to its field by the GUID of its NewStructure. Guid.ToString() gives
        /// the lowercase hyphenated form, which matches the lowercase literals. Unknown GUIDs are
        /// skipped, and a later duplicate overwrites an earlier one.
        /// </summary>
        protected void InitializeEntities(Cephalometry cephalometry)
        {
            foreach (StructureEntity structureEntity in cephalometry.GetStructureEntities())
            {
                // The as-cast yields null for a structure not bound to a StructureDraw, and
                // reading NewStructure then throws NullReferenceException. Every structure must
                // therefore carry a StructureDraw.
                switch ((structureEntity.BoundTaxonomyElement as Models.NewTaxonomy.StructureDraw).NewStructure.Guid.ToString())
                {
                    case "866bec2d-fbdc-47bb-86fd-732135162967":
                        _sinfisisEntity = structureEntity;
                        continue;
                    case "30bbb9aa-c0bb-42a7-9b40-3b34ca781469":
                        _mandibulaEntity = structureEntity;
                        continue;
                    case "399626bc-7297-4640-8224-880aa17311d9":
                        _incisivoInfEntity = structureEntity;
                        continue;
                    case "54fad58b-9a96-4612-ab67-f9e845b2726c":
                        _molarInfEntity = structureEntity;
                        continue;
                    case "c7e50c8d-5e7b-483b-97c4-63c03ff7a794":
                        _baseEntity = structureEntity;
                        continue;
                    case "c2e1d5d0-2ff1-49d5-b908-e73a75d535c5":
                        _maxilarEntity = structureEntity;
                        continue;
                    case "cbeaed12-e135-4906-9101-96792a2eefdc":
                        _perfilSuperiorEntity = structureEntity;
                        continue;
                    case "c3e4c710-fea2-4960-abfc-79c024bafef5":
                        _perfilInferiorEntity = structureEntity;
                        continue;
                    case "208d40d5-b0f1-4d10-ad91-5a572a456adb":
                        _incisivoSuperiorEntity = structureEntity;
                        continue;
                    case "9a184913-7f57-4422-b8f0-0f9d1bc91a8a":
                        _molarSuperiorEntity = structureEntity;
                        continue;
                    case "5ffa4e2c-8f7c-4880-8a51-268a88f68377":
                        _sillaEntity = structureEntity;
                        continue;
                    case "177a1c6f-0404-446d-af7b-4650e87b8b3d":
                        _nasionEntity = structureEntity;
                        continue;
                    case "ca86c204-521d-49dd-a4d2-f5fe19b0589d":
                        _orbitaEntity = structureEntity;
                        continue;
                    case "e2b83be0-e4a4-4d49-88e3-75fe67a55557":
                        _porionEntity = structureEntity;
                        continue;
                }
            }
        }
        /// <summary>
        /// The order matters. The target is emptied first so the clone does not mix with old
        /// content, then the parent is copied into it, then the copy is attached to the canvas and
        /// regrouped.
        /// </summary>
        protected void CloneParentCephalometry(Cephalometry oldCeph, Cephalometry newCeph, Canvas inkCanvas)
        {
            newCeph.Clean();
            oldCeph.Clone(newCeph);
            LinkCephalometry(newCeph, inkCanvas);
        }
        /// <summary>
        /// Attaches a cephalometry to the canvas and zoom, then rebuilds the point groups and
        /// structure fields. It must run before any method that reads those lists or fields.
        /// </summary>
        protected void LinkCephalometry(Cephalometry newCeph, Canvas inkCanvas)
        {
            foreach (DistinctivePointEntity distinctivePointEntity in newCeph.AddedDistinctivePoints)
            {
                // Every point starts hidden and fixed. ChangeVisibility later decides which
                // treatment points become editable.
                distinctivePointEntity.InkCanvasParent = inkCanvas;
                distinctivePointEntity.IsVisible = false;
                distinctivePointEntity.IsFix = true;
                distinctivePointEntity.VisibilityType = VisibilityType.Default;
                var binding = new System.Windows.Data.Binding
                {
                    Path = new PropertyPath(NavigationControl.ZoomProperty),
                    Source = NavigationControl,
                    Mode = System.Windows.Data.BindingMode.OneWay
                };

                System.Windows.Data.BindingOperations.SetBinding(distinctivePointEntity, Entity.ZoomProperty, binding);
            }

            foreach (StructureEntity structureEntity in newCeph.GetStructureEntities())
            {
                structureEntity.InkCanvasParent = inkCanvas;

                // Calculated structures are redrawn only after InkCanvasParent is set, so they
                // draw onto the new canvas.
                if (structureEntity.IsCalculatedStructure)
                {
                    structureEntity.Redraw();
                }

                structureEntity.VisibilityType = VisibilityType.Default;
                structureEntity.IsFix = true;
                // Structure visibility follows the current state of the VerTrazados button, while
                // points stay hidden.
                structureEntity.IsVisible = GetIsVisible(ButtonId.VerTrazados);
                var binding = new System.Windows.Data.Binding
                {
                    Path = new PropertyPath(NavigationControl.ZoomProperty),
                    Source = NavigationControl,
                    Mode = System.Windows.Data.BindingMode.OneWay
                };

                System.Windows.Data.BindingOperations.SetBinding(structureEntity, Entity.ZoomProperty, binding);
            }

            // Diapocanvas is set before the grouping steps. The lists are rebuilt from newCeph's
            // points, and the structure fields come from newCeph's structures.
            Diapocanvas = inkCanvas;
            OrganizeDistinctivePoints(newCeph);
            InitializeEntities(newCeph);
        }
        /// <summary>
        /// Every point is marked free and filed into its groups by lowercase GUID string. Points
        /// with an unknown GUID stay free but go into no list.
        /// </summary>
        protected void OrganizeDistinctivePoints(Cephalometry ceph)
        {
            // Clasifica los puntos existentes en el cephalometry
            _puntosMandibulares.Clear();
            // Clearing first makes the method repeatable: calling it again regroups without
            // duplicating entries.
            _puntosSinfisales.Clear();
            _puntosMaxilares.Clear();
            _puntosBlandos.Clear();
            _puntosBlandosPerfilSuperior.Clear();
            _puntosBlandosPerfilInferior.Clear();
            _puntosFosales.Clear();
            _puntosRigidos.Clear();
            _puntosDentalesSuperiores.Clear();
            _puntosDentalesInferiores.Clear();
            _puntosDentalesIncisivoSuperior.Clear();
            _puntosDentalesIncisivoInferior.Clear();
            _puntosDentalesMolarSuperior.Clear();
            _puntosDentalesMolarInferior.Clear();
            _puntosOclusales.Clear();

            // UpgradePoints runs before the loop, so the grouping sees the points as they stand
            // after that call.
            ceph.UpgradePoints();

            foreach (DistinctivePointEntity distinctivePointEntity in ceph.AddedDistinctivePoints)
            {
                distinctivePointEntity.IsFree = true;
                switch (distinctivePointEntity.BoundTaxonomyElement.Guid.ToString())
                {
                    //Oclusales
                    case "965bf0ae-33f9-49e8-908c-76e7dc163216":
                    case "61e20fc1-21d4-40dd-be45-2ef50a27476c":
                    case "5aa67046-e37e-4a77-ab75-7a7fa9bc3fba":
                        _puntosOclusales.Add(distinctivePointEntity);
                        break;

                    //Mandibulares
                    case "995310a7-a242-4709-aaeb-360a23176271"://Ar
                    case "b4528e77-2ba8-4123-a6d6-3da604aafa96"://Go
                    case "ea451e5e-359a-4aef-9987-b4685febaea7"://Mf
                    case "2bf6ed59-c499-404f-bca7-7095572194b6"://Mf
                    case "bb3623cc-5ab6-4adc-8452-149f1103d88b"://Co
                    case "eb482d92-99f9-418a-a39f-ecbb3186efe0"://Pg
                    case "e49bdba6-3f29-4810-a1f6-b416d4baea0b"://Gn
                    case "a9551bf5-a716-4e07-a053-b72e24ed3d98"://Id
                    case "a2bb3f0c-1105-44f5-828f-502d1460cdf8"://Ra'
                    case "aace8ec5-4d92-4f39-bd85-bb4e0e2d5d55"://Li
                    case "601b3337-595e-4b9e-b85f-648da4c03bac"://Me
                    case "2dc040a0-55da-455a-91fc-fee9f61ef9fb"://Id´
                        _puntosMandibulares.Add(distinctivePointEntity);
                        break;

                    //Maxilares
                    case "c67c271c-891e-4d19-bb50-21643d138ea6"://A
                    case "0dc0843c-6dc5-4106-8295-79d077793414"://A´
                    case "5531c3ad-5cfc-4886-9233-0458fc6b5c44"://Sum
                    case "546a9e32-0e9c-4595-93fa-af1dbe68e38f"://Is
                    case "73e205fa-0a37-4234-8c74-43c2c4f1f08c"://Sm
                    case "0cd24dde-9291-4674-9e6a-a5001548ed56"://ANS
                    case "f2c85ee1-3eac-465a-9c05-51c3a1bb7e14"://PNS
                        _puntosMaxilares.Add(distinctivePointEntity);
                        break;

                    //Sinfisales Tejido blando
                    case "82a8a24a-dd0c-4b8f-aaf1-c9919fd76827"://Ar'
                    case "1bd3275e-efa2-413d-8459-89b4b15b4148"://Go´
                    case "cb4ac47d-f0d1-4532-a716-a03b7e435c7e"://Mf'
                    case "b6ceb1e3-9708-4000-bccc-c71a549f52b2"://Co'
                    case "8ac03635-8816-4c57-9dc5-6e8ee5a44e0c"://Pg'
                    case "9ed7c70d-681f-41ce-9f1d-09a5cc3de2d9"://Gn'
                    case "0d041856-5aaf-439a-b9bc-5ec82477fa6f"://Id'
                    case "d7d8669f-ba44-4511-b4ba-2575af35edf3"://Ra'
                    case "84413e48-48e5-4af2-8d45-99f4adaa0008"://Me'
                        _puntosSinfisales.Add(distinctivePointEntity);
                        break;

                    //Perfil inferior o blandos mandíbula
                    case "39fbfdb1-2333-464a-bac8-7a0eb5033f75"://Sto
                    case "54a02f5e-ed4d-4ca2-8a0c-bc9b35da2524"://B Blando
                    case "34900ef4-453f-471a-abe2-26936b998997"://b
                    case "64e1cb32-3f18-42d1-9e1e-a2ee291f3b7e"://Pog Blando
                    case "2c837254-13fb-40a1-a5da-42faa7770a4c"://Gn Blando
                    case "74aa6fb5-8b9d-444b-a55e-9af7a5b7e9eb"://me Blando
                    case "45b2f1cb-2224-49bf-bdf3-ec9d5f8942bc"://Cm Blando
                        _puntosBlandos.Add(distinctivePointEntity);
                        _puntosBlandosPerfilInferior.Add(distinctivePointEntity);
                        break;

                    //Bases
                    case "3aad25ae-b8ad-4327-9a1d-cfe03559e422":
                    // These three GUIDs go only to _puntosFosales.
                    case "bdd06b42-6004-41d8-9c2c-13c0fb613d3b":
                    case "b42ad414-b694-416b-a674-620353fbbdab":
                        _puntosFosales.Add(distinctivePointEntity);
                        break;
                    //perfil superior o blandos maxilares
                    case "d7e281a8-608f-4a6d-9966-97fa015b7d8b"://Prn
                    case "5545de42-8ae3-4535-9c63-d1bd411fd558"://A Blando
                    case "d4258273-408d-4dd2-97df-eb5c468d912e"://Sn
                    case "e42d8fa9-870c-4b3e-b756-1ab060be2299"://Ls
                    case "c1d86745-13c0-4f94-8b52-2949d2a2be42"://Sm'
                    case "83f20595-2300-4804-9d95-a633624664b5"://Ns
                    case "d0f5b8bb-93d5-475e-be7f-5e8610cde7cd"://PC
                        _puntosBlandos.Add(distinctivePointEntity);
                        _puntosBlandosPerfilSuperior.Add(distinctivePointEntity);
                        break;

                    //Rigidos
                    case "1db33cfc-df8b-4760-ad68-6ea876c5dea2"://S
                    case "93747395-e842-45ed-a2d8-d540c2db0ebc"://N
                    case "edc282b8-0673-4cac-8af5-c6be40a5252e"://Or
                    case "85f48e56-aca6-45bb-917e-cd4282d28449"://Po
                        _puntosRigidos.Add(distinctivePointEntity);
                        break;

                    //Dentales superiores
                    case "52c4ed1d-2772-4a3e-82f3-6f82ebc99586"://I Sup
                    case "8a9db6bb-cca9-41c7-8e54-69b48a83bfbd"://I Sup Corona
                    case "9cb37e17-e0b8-41b5-a766-1496b1e8efd7"://ii Sup Apice
                        _puntosDentalesSuperiores.Add(distinctivePointEntity);
                        _puntosDentalesIncisivoSuperior.Add(distinctivePointEntity);
                        break;

                    case "c16d0836-76f3-459f-a72a-3101f9f47205"://ms Sup Molar
                        _puntosDentalesSuperiores.Add(distinctivePointEntity);
                        _puntosDentalesMolarSuperior.Add(distinctivePointEntity);
                        break;

                    // This upper dental point goes only to the upper dental list, not to an
                    // incisor or molar list.
                    case "1c04c3e9-e106-40a4-bb24-ad854b45674c":
                        _puntosDentalesSuperiores.Add(distinctivePointEntity);
                        break;

                    //Dentales inferiores
                    case "0ea578fa-99dc-45d5-9cc7-b294024283aa"://i Inf
                    case "63eb8721-4610-463e-b75e-e69b53665df0"://i Inf Corona
                    case "0d16b2ee-df3e-4894-a5e3-5f8a895ed46d"://i Inf Apice
                        _puntosDentalesInferiores.Add(distinctivePointEntity);
                        _puntosDentalesIncisivoInferior.Add(distinctivePointEntity);
                        break;

                    // This lower point goes to both the lower dental list and the lower molar
                    // list. The next case goes only to the lower dental list.
                    case "be38042a-9c04-43f1-8f45-f86c41772aa8":
                        _puntosDentalesInferiores.Add(distinctivePointEntity);
                        _puntosDentalesMolarInferior.Add(distinctivePointEntity);
                        break;
                    case "162204a5-a1de-4fc2-84bd-9bf2173fe000":
                        _puntosDentalesInferiores.Add(distinctivePointEntity);
                        break;
                }
            }

            //Se añaden los puntos molares pivote temporales si existen
            if (_puntoMolarSuperiorPivote != null)
            {
                // The pivots are not in AddedDistinctivePoints under a group GUID, so they are
                // added back by hand to keep them moving with the molars. The inferior pivot is
                // assumed to exist whenever the superior one does, because SetPuntosMolares
                // creates them together.
                _puntosDentalesMolarSuperior.Add(_puntoMolarSuperiorPivote);
                _puntosDentalesSuperiores.Add(_puntoMolarSuperiorPivote);

                _puntosDentalesMolarInferior.Add(_puntoMolarInferiorPivote);
                _puntosDentalesInferiores.Add(_puntoMolarInferiorPivote);
            }
        }

        /// <summary>
        /// Converts canvas pixels to millimetres using the calibrated main image of the treatment's
        /// parent study.
        /// </summary>
        public double CalculateMM(double pixelsInkCanvas)
        {
            CalibratedImage zenvidorImage = ((Models.OrthodonticModel.Treatment)Studiable).Parent.GetMainImage();

            return CalculateMM(pixelsInkCanvas, zenvidorImage);
        }

        /// <summary>
        /// Converts through three steps: canvas pixels to image pixels by the ratio of the image's
        /// long side to NavigationControl.InkCanvasLongSide, then to inches by DPI, then to mm.
        /// Example: with a long side of 3000 px and InkCanvasLongSide of 1000, 10 canvas px become
        /// 30 image px, which is 0.1 inch at 300 dpi, then multiplied by inchInmm. A DPI of zero
        /// would divide by zero.
        /// </summary>
        public static double CalculateMM(double pixelsInkCanvas, CalibratedImage mainImage)
        {
            // Only the longer side counts, so portrait and landscape images scale the same way.
            double longSide = mainImage.ImageSize.Height > mainImage.ImageSize.Width
            ? mainImage.ImageSize.Height
            : mainImage.ImageSize.Width;

            //Se saca el ratio
            double pixelsImage = (longSide / NavigationControl.InkCanvasLongSide) * pixelsInkCanvas;

            //Se saca pulgadas
            double inches = pixelsImage / mainImage.Dpi;

            //Se saca mm
            double mm = inches * NewPageEntity.inchInmm;

            return mm;
        }

        /// <summary>
        /// Distance in mm between two points measured along the derived class's horizontal
        /// reference line.
        /// </summary>
        public double DistanciaPuntosHorizontal(Point punto1, Point punto2)
        {
            return DistanciaPuntos(punto1, punto2, isHorizontal: true);
        }

        public double DistanciaPuntosVertical(Point punto1, Point punto2)
        {
            return DistanciaPuntos(punto1, punto2, isHorizontal: false);
        }

        /// <summary>
        /// The derived class chooses the line, and the isHorizontal flag is passed on unchanged to
        /// the line-distance helper. The pixel result is then converted with CalculateMM.
        /// </summary>
        private double DistanciaPuntos(Point punto1, Point punto2, bool isHorizontal)
        {
            Line referenceLine = GetReferenceLine(isHorizontal);

            Point startPoint = referenceLine.PointA;
            Point endPoint = referenceLine.PointB;

            double sobreRecta = CalcularDistanciaPaPSobreRecta(punto1, punto2, startPoint, endPoint, isHorizontal);
            return CalculateMM(sobreRecta);
        }

        public double CalculatePixels(double mm)
        {
            CalibratedImage zenvidorImage = ((Models.OrthodonticModel.Treatment)Studiable).Parent.GetMainImage();

            return CalculatePixels(mm, zenvidorImage);
        }

        /// <summary>
        /// Exact inverse of CalculateMM, done in reverse order: mm to inches, inches to image
        /// pixels by DPI, then image pixels to canvas pixels by dividing by the long-side ratio. So
        /// CalculatePixels(CalculateMM(x)) returns x.
        /// </summary>
        public static double CalculatePixels(double mm, CalibratedImage mainImage)
        {
            //Se saca el ratio
            double longSide = mainImage.ImageSize.Height > mainImage.ImageSize.Width
                ? mainImage.ImageSize.Height
                : mainImage.ImageSize.Width;

            //Se saca pulgadas
            double inches = mm / NewPageEntity.inchInmm;

            //Se saca pixeles de la imagen
            double pixelsImage = inches * mainImage.Dpi;

            //Se saca ratio
            double pixelsInkCanvas = pixelsImage / (longSide / NavigationControl.InkCanvasLongSide);

            return pixelsInkCanvas;
        }

        /// <summary>
        /// Keeps only the part of a drag that runs along the line. The original position is the
        /// current position minus distance, and the drag vector is projected onto the line's
        /// direction by length times cos. Example: a line direction (1,0) and a drag (3,4) give an
        /// angle of 53.13 degrees, cos 0.6, length 5, so the point ends at the original plus (3,0)
        /// and (3,0) is returned. The line must have non-zero length to be normalized.
        /// </summary>
        protected static Point OnlyRecta(Point distance, Models.OrthodonticModel.Entity sender, Line line)
        {
            Point position = new Point(sender.Position.X - distance.X, sender.Position.Y - distance.Y);
            Vector v1 = distance - new Point();
            Vector v2 = line.GetVector();

            // Vector.AngleBetween returns degrees, hence the conversion to radians before
            // Math.Cos.
            double angle = Vector.AngleBetween(v2, v1);
            double cos = Math.Cos(angle * Math.PI / 180.0);

            double desplazamientosobrellinea = v1.Length;
            v2.Normalize();
            v2 = Vector.Multiply(v2, desplazamientosobrellinea * cos);
            sender.Position = position + v2;

            return new Point(v2.X, v2.Y);
        }

        /// <summary>
        /// Turns a drag into a pure rotation about puntoCentro. The point keeps its original
        /// distance from the centre but takes the direction of where it was dragged. Example:
        /// centre (0,0), original (10,0), dragged to (0,5) gives radius 10, so the point moves to
        /// (0,10) and 90 degrees is returned. The result is a signed angle in degrees from the old
        /// direction to the new one.
        /// </summary>
        protected static double OnlyRotate(Point distance, Models.OrthodonticModel.Entity sender, Point puntoCentro)
        {
            Point position = new Point(sender.Position.X - distance.X, sender.Position.Y - distance.Y);
            Vector v1 = position - puntoCentro;
            double radius = v1.Length;
            Vector v2 = sender.Position - puntoCentro;
            v2.Normalize();
            v2 *= radius;
            sender.Position = puntoCentro + v2;

            double angle = Vector.AngleBetween(v1, v2);

            return angle;
        }

        /// <summary>
        /// Pushes the current landmark positions into their structures as control points, so the
        /// contours follow moved landmarks. It needs the lists and entity fields already filled.
        /// First throws InvalidOperationException if the looked-up profile point is missing.
        /// </summary>
        protected void InsertControlPoints()
        {
            // One mandibular GUID is left out of the mandible's control points, while the other
            // points of that group are used.
            Cephalometry.InsertControlPointsInStructures(_mandibulaEntity, _puntosMandibulares.Where(e => e.BoundTaxonomyElement.Guid.ToString() != "2bf6ed59-c499-404f-bca7-7095572194b6").Select(e => e.Position).ToList());
            Cephalometry.InsertControlPointsInStructures(_sinfisisEntity, _puntosSinfisales.Select(e => e.Position).ToList());
            Cephalometry.InsertControlPointsInStructures(_maxilarEntity, _puntosMaxilares.Select(e => e.Position).ToList());

            List<Point> pointsInferior = _puntosBlandosPerfilInferior.Select(e => e.Position).ToList();
            Cephalometry.InsertControlPointsInStructures(_perfilInferiorEntity, pointsInferior);

            List<Point> pointsSuperior = _puntosBlandosPerfilSuperior.Select(e => e.Position).ToList();
            Cephalometry.InsertControlPointsInStructures(_perfilSuperiorEntity, pointsSuperior);

            // This lookup compares GUID text case-insensitively. The point found anchors a special
            // control point on the upper profile, next to the list of regular profile points.
            Point ablando = _puntosBlandosPerfilSuperior.First(e => string.Equals(e.BoundTaxonomyElement.Guid.ToString(), "83f20595-2300-4804-9d95-a633624664b5", StringComparison.InvariantCultureIgnoreCase)).Position;
            Cephalometry.InsertSpecialControlPointABlando(_perfilSuperiorEntity, ablando, pointsSuperior);

            Cephalometry.InsertControlPointsInStructures(_perfilInferiorEntity, _puntosBlandosPerfilInferior.Select(e => e.Position).ToList());
            Point bblando = _puntosBlandosPerfilInferior.First(e => string.Equals(e.BoundTaxonomyElement.Guid.ToString(), "2c837254-13fb-40a1-a5da-42faa7770a4c", StringComparison.InvariantCultureIgnoreCase)).Position;
            Cephalometry.InsertSpecialControlPointBBlando(_perfilInferiorEntity, bblando, pointsInferior);
        }

        /// <summary>
        /// Both occlusal points must exist. GetPuntoFromLocalList returns null for a missing GUID,
        /// and reading Position would then throw NullReferenceException.
        /// </summary>
        protected void GetPointsRectaOclusal(out Point point1Recta, out Point point2Recta)
        {
            point1Recta = GetPuntoFromLocalList(_puntosOclusales, "965bf0ae-33f9-49e8-908c-76e7dc163216").Position; //"Incisivo Superior"
            point2Recta = GetPuntoFromLocalList(_puntosOclusales, "61e20fc1-21d4-40dd-be45-2ef50a27476c").Position; //"Molar Superior"
        }

        /// <summary>
        /// Distance in mm between two points measured along the occlusal line, passed as an
        /// explicit line with the horizontal flag set.
        /// </summary>
        protected double DistanciaPuntosPlanoOclusalmm(Point punto1, Point punto2)
        {
            Point point1Recta;
            Point point2Recta;
            GetPointsRectaOclusal(out point1Recta, out point2Recta);

            double sobreRecta = CalcularDistanciaPaPSobreRecta(punto1, punto2, point1Recta, point2Recta, true);
            return CalculateMM(sobreRecta);
        }

        protected double DistanciaPuntosPlanoOclusalmmY(Point punto1, Point punto2)
        {
            Point point1Recta;
            Point point2Recta;
            GetPointsRectaOclusal(out point1Recta, out point2Recta);

            // The occlusal direction is rotated 90 degrees into (-y, x) and flipped so its X is
            // not negative, which keeps the sign of the result stable whichever way the line was
            // traced. Example: (10,0) becomes (0,10) and is kept, while (0,10) becomes (-10,0) and
            // is flipped to (10,0).
            var v1 = point1Recta - point2Recta;
            v1 = new Vector(-v1.Y, v1.X);
            if (v1.X < 0) { v1.Negate(); }

            var sobrePerpendiculatOclusal = CalcularDistanciaPaPSobreRecta(punto1, punto2, point1Recta, point1Recta + v1, false);
            return CalculateMM(sobrePerpendiculatOclusal);
        }

        /// <summary>
        /// Builds the transform for a dragged entity and moves the entity to match. Dg rotates
        /// about referenceCenterPoint and adds the angle in degrees to each given Treatment.Values
        /// key. H and V project the drag onto the reference line. Any other shift translates by the
        /// raw drag without moving the sender.
        /// </summary>
        protected Transform GetTransform(Point distance, Models.OrthodonticModel.Entity sender, ShiftType shiftType, Point referenceCenterPoint, params Enum[] types)
        {
            Transform transform;
            switch (shiftType)
            {
                case ShiftType.Dg:

                    Point point = referenceCenterPoint;
                    double angle = OnlyRotate(distance, sender, point);
                    transform = new RotateTransform(angle, point.X, point.Y);

                    foreach (Enum type in types)
                    {
                        // Each Values entry must already hold a boxed double, or the cast throws.
                        // The angles add up, so repeated drags accumulate in the value.
                        Treatment.Values[type] = (double)Treatment.Values[type] + angle;
                    }
                    break;

                case ShiftType.H:

                    Line referenceHorizontalLine = GetReferenceLine(true);

                    Point translate = OnlyRecta(distance, sender, referenceHorizontalLine);
                    transform = new TranslateTransform(translate.X, translate.Y);
                    break;

                case ShiftType.V:

                    Line referenceVerticalLine = GetReferenceLine(false);

                    Point translate2 = OnlyRecta(distance, sender, referenceVerticalLine);
                    transform = new TranslateTransform(translate2.X, translate2.Y);
                    break;

                default:
                    transform = new TranslateTransform(distance.X, distance.Y);
                    break;
            }

            return transform;
        }

        /// <summary>
        /// Busca puntos por guid en la lista indicada
        /// </summary>
        /// <param name="listaPuntosBusqueda">Lista en la que se buscará</param>
        /// <param name="guidText">El guid a buscar</param>
        /// <returns>La entidad correspondiente o null si no se encuentra</returns>
        protected static DistinctivePointEntity GetPuntoFromLocalList(IEnumerable<DistinctivePointEntity> listaPuntosBusqueda, string guidText)
        {
            // Matches on the lowercase form that Guid.ToString() produces, so guidText must be
            // lowercase to be found.
            return listaPuntosBusqueda.FirstOrDefault(e => e.BoundTaxonomyElement.Guid.ToString() == guidText);
        }

        /// <summary>
        /// Walks the contour in steps of three, treating each element at index i as an anchor with
        /// its neighbours i-1 and i+1 as handles, and moves all three with the same transform so
        /// the handles follow their anchor. The first anchor has no back handle and the last has
        /// none forward. With 3n+1 points every input point appears once in the output, in order.
        /// </summary>
        protected List<Point> Transform(List<Point> perfilSuperior, List<KeyValuePair<double, Transform>> transforms, bool isGreaterThan = true, bool removeTransformAfterPass = false)
        {
            var points = new List<Point>();

            Transform currentTransform = null;

            for (int i = 0; i < perfilSuperior.Count; i += 3)
            {
                // The edge flags stop index i-1 and i+1 from being read outside the list. The
                // placeholder points used in their place are transformed but never added.
                bool firstPassBack = false, lastPassBack = false;
                if (i == 0)
                {
                    firstPassBack = true;
                }

                if (i + 1 >= perfilSuperior.Count)
                {
                    lastPassBack = true;
                }

                var pointBack = firstPassBack ? new Point() : perfilSuperior[i - 1];
                var point = perfilSuperior[i];
                var pointForward = lastPassBack ? new Point() : perfilSuperior[i + 1];

                // By default each anchor picks its transform afresh. With removeTransformAfterPass
                // the previous transform is carried into GetTransform, where it can be removed
                // from the list.
                if (!removeTransformAfterPass)
                {
                    currentTransform = null;
                }
                GetTransform(transforms, point, ref currentTransform, isGreaterThan);

                pointBack = currentTransform.Transform(pointBack);
                point = currentTransform.Transform(point);
                pointForward = currentTransform.Transform(pointForward);

                if (!firstPassBack)
                {
                    points.Add(pointBack);
                }

                points.Add(point);

                if (!lastPassBack)
                {
                    points.Add(pointForward);
                }
            }
            
            return points;
        }

        /// <summary>
        /// Picks the first entry in list order whose Y threshold the point passes: point.Y + 1 &gt;
        /// key when isGreaterThan is true, or point.Y - 1 &lt; key otherwise. When nothing matches,
        /// the identity TranslateTransform is used, so the order of the list decides which
        /// threshold wins.
        /// </summary>
        protected void GetTransform(List<KeyValuePair<double, Transform>> transforms, Point point, ref Transform currentTransform, bool isGreaterThan = true)
        {
            Transform previousTransform = currentTransform;
            currentTransform = new TranslateTransform();
            foreach (var transform in transforms)
            {
                if (isGreaterThan)
                {
                    if (point.Y + 1 > transform.Key)
                    {
                        currentTransform = transform.Value;
                        // On a match the carried transform is kept. When no entry matches,
                        // previousTransform is still the transform of the last anchor and is
                        // removed from the caller's list. Example: with [(100, T1)] and anchors at
                        // Y 150 then 90, the first gets T1, the second gets the identity, and T1
                        // is removed.
                        previousTransform = null;
                        break;
                    }
                }
                else
                {
                    if (point.Y - 1 < transform.Key)
                    {
                        currentTransform = transform.Value;
                        previousTransform = null;
                        break;
                    }
                }
            }
            RemoveTransform(transforms, previousTransform);
        }

        private void RemoveTransform(List<KeyValuePair<double, Transform>> transforms, Transform previousTransform)
        {
            // Matches by reference, and only the first matching entry is removed. This changes the
            // list the caller passed in.
            int index = transforms.FindIndex(e => e.Value == previousTransform);
            if (index > -1)
            {
                transforms.RemoveAt(index);
            }
        }

        /// <summary>
        /// Ignores its argument and applies the base visibility to both the base and the treatment
        /// cephalometry. It then overrides points and measures as below.
        /// </summary>
        protected override void ChangeVisibility(Cephalometry cephalometry)
        {
            // Se baja un nivel para hacer visible y no visible
            base.ChangeVisibility(Treatment.BaseCephalometry);
            base.ChangeVisibility(Treatment.Cephalometry);

            foreach (DistinctivePointEntity distinctivePointEntity in Treatment.Cephalometry.AddedDistinctivePoints)
            {
                var isVisible = _listVisiblePoints.Contains(distinctivePointEntity);
                // A treatment point stays visible only if it is listed and already visible. Listed
                // points become movable and linked, and all others become fixed.
                distinctivePointEntity.IsVisible = isVisible && distinctivePointEntity.IsVisible;
                distinctivePointEntity.IsFix = !isVisible;
                distinctivePointEntity.IsLinked = isVisible;
            }

            // The base tracing is only a background reference, so its points are hidden and fixed
            // and its measure displays are turned off.
            foreach (DistinctivePointEntity distinctivePointEntity in Treatment.BaseCephalometry.AddedDistinctivePoints)
            {
                distinctivePointEntity.IsVisible = false;
                distinctivePointEntity.IsFix = true;
            }
            foreach (BoundEntity drawEntity in Treatment.BaseCephalometry.DrawEntities)
            {
                if (drawEntity is MeasureDrawEntity)
                {
                    MeasureDrawEntity mde = drawEntity as MeasureDrawEntity;
                    mde.IsMesureDisplayVisible = false;
                }
            }

            // Se hacen siempre no visibles las mediciones del tratamiento de relación céntrica previo
            if (_preRelacionCentricaTreatment != null)
            {
                base.ChangeVisibility(_preRelacionCentricaTreatment.BaseCephalometry);

                foreach (DistinctivePointEntity distinctivePointEntity in _preRelacionCentricaTreatment.BaseCephalometry.AddedDistinctivePoints)
                {
                    distinctivePointEntity.IsVisible = false;
                    distinctivePointEntity.IsFix = true;
                }
                foreach (BoundEntity drawEntity in _preRelacionCentricaTreatment.BaseCephalometry.DrawEntities)
                {
                    if (drawEntity is MeasureDrawEntity)
                    {
                        MeasureDrawEntity mde = drawEntity as MeasureDrawEntity;
                        mde.IsMesureDisplayVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Turns changes in two mm values into one pixel translation. The X change runs along the
        /// occlusal direction from p0 to p1, and the Y change runs along that direction rotated by
        /// (-y, x). Example: an occlusal direction of (1,0), with X going from 0 to 2 mm and Y
        /// unchanged, gives a translation of (CalculatePixels(2), 0).
        /// </summary>
        protected TranslateTransform GetReferenceTransform(double textoDesplazamientoX, double textoDesplazamientoY, double oldTextoDesplazamientoX, double oldTextoDesplazamientoY)
        {
            Point p0;
            Point p1;
            GetPointsRectaOclusal(out p0, out p1);

            var v = p1 - p0;
            v.Normalize();
            // Only the difference from the old value is applied, so each call moves by the
            // increment since the last update instead of the full offset.
            var translateX = Vector.Multiply(v, CalculatePixels(textoDesplazamientoX - oldTextoDesplazamientoX));

            var v2 = new Vector(-v.Y, v.X);
            var translateY = Vector.Multiply(v2, CalculatePixels(textoDesplazamientoY - oldTextoDesplazamientoY));

            var tr = translateX + translateY;
            return new TranslateTransform(tr.X, tr.Y);
        }

        /// <summary>
        /// The warp triangles are built from the base and the treatment cephalometry, so the image
        /// preview follows how the tracing has been moved.
        /// </summary>
        protected void CalculateLinesMorphing()
        {
            if (D3DX11ImageSource.IsDirectxRightInstalled(Treatment.BaseCephalometry.ParentStudy.MainImage.GetCalibrateBitmap()))
            {
                NavigationControl.UpdateTriangles(CaseCommonFunctions.CalculateTrianglesWarping(Treatment.BaseCephalometry, Treatment.Cephalometry).ToArray());
            }
        }

        /// <summary>
        /// Sends the main image, and the secondary image when the parent study has one, to the
        /// navigation control for warping. Without a secondary image, null is passed.
        /// </summary>
        protected void UpdateImageForMorphing(NavigationControl navigationControl, IStudiable studiable)
        {
            if (D3DX11ImageSource.IsDirectxRightInstalled(Treatment.BaseCephalometry.ParentStudy.MainImage.GetCalibrateBitmap()))
            {
                BitmapSource bitmap1 = studiable.MainImage.GetCalibrateBitmap();
                BitmapSource secundaryBitmap = null;

                if (studiable.Cephalometry.ParentStudy.GetSecondaryImage() != null)
                {
                    secundaryBitmap = studiable.Cephalometry.ParentStudy.GetSecondaryImage().GetCalibrateBitmap();
                }
                navigationControl.UpdateImageForMorphing(bitmap1, secundaryBitmap);
            }
        }
    }
}

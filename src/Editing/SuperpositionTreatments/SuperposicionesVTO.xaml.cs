/*
 * Builds a panel for choosing which tracings of a treatment to superimpose, and returns the choice
 * through an event. Initialize stores the treatment and lists only the reports whose sketch
 * elements carry a superposition point. Selecting a report rebuilds the list of studies. For a VTO
 * with a finishing age, it first clones the base cephalometry, frees its points and sorts them
 * into the per-region lists held in fields, then passes those lists to the growth calculation.
 * Accept packs the selected cephalometries with their colours, plus the report, into the event
 * payload; Back raises the same event with null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.ModulesCommons;
using Zenvidor.Panacea.Gioconda.Models;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.FenraNix;

namespace Zenvidor.Panacea.Gioconda.Editing.SuperpositionTreatments
{
    /// <summary>
    /// Lógica de interacción para SuperposicionesVTO.xaml
    /// </summary>
    public partial class SuperposicionesVTO : GiocondaMenu
    {
        /// <summary>
        /// Set by Initialize. SelectionChanged reads the treatment's type, base and result
        /// cephalometries and its values, so it must be assigned before any report is selected.
        /// </summary>
        private Treatment _treatment;
        /// <summary>
        /// Supplied by the caller in Initialize. This is the cephalometry that the green growth
        /// study item carries.
        /// </summary>
        private Cephalometry _growthCeph;
        /// <summary>
        /// Point groups rebuilt by every GetGrowthCeph call from the taxonomy GUID of each point.
        /// Several are passed to CalculateGrowthRickettsSimplified. All of them stay null until the
        /// first growth calculation.
        /// </summary>
        private List<DistinctivePointEntity> _puntosMandibulares;
        private List<DistinctivePointEntity> _puntosSinfisales;
        private List<DistinctivePointEntity> _puntosMaxilares;
        private List<DistinctivePointEntity> _puntosBlandos;
        private List<DistinctivePointEntity> _puntosBlandosPerfilSuperior;
        private List<DistinctivePointEntity> _puntosBlandosPerfilInferior;
        private List<DistinctivePointEntity> _puntosFosales;
        private List<DistinctivePointEntity> _puntosRigidos;
        private List<DistinctivePointEntity> _puntosDentalesSuperiores;
        private List<DistinctivePointEntity> _puntosDentalesInferiores;
        private List<DistinctivePointEntity> _puntosDentalesIncisivoSuperior;
        private List<DistinctivePointEntity> _puntosDentalesIncisivoInferior;
        private List<DistinctivePointEntity> _puntosDentalesMolarSuperior;
        private List<DistinctivePointEntity> _puntosDentalesMolarInferior;
        private List<DistinctivePointEntity> _puntosOclusales;

        public SuperposicionesVTO()
        {
            InitializeComponent();


        }

        /// <summary>
        /// Subscribers receive null when the user goes back, and an anonymous object with Estudios
        /// and Report when the user accepts.
        /// </summary>
        public delegate void ClosePopupSuperposicionesHandler(object custom);

        public event ClosePopupSuperposicionesHandler ClosePopupSuperposiciones;

        /// <summary>
        /// Assigns the fields before filling the combo, because selecting a report inside the loop
        /// immediately runs SelectionChanged, which reads _treatment.
        /// </summary>
        public void Initialize(Treatment treatment, Cephalometry growthCeph)
        {

            _treatment = treatment;
            _growthCeph = growthCeph;

            foreach (var report in NewGiocondaModel.GetNewGiocondaModel(false, false).GetCurrentReports())
            {
                // A report is offered only if at least one of its sketch elements has a
                // superposition point. If no report qualifies, the combo stays empty and so does
                // the study list.
                bool sketchElementHasSuperposition = report.GetDependants<SketchElement>().Any(e => e.SuperpositionNewDistintivePoint != null);
                if (sketchElementHasSuperposition) //hay que recorrer cada sketch element del report y ver si contine un punto alternativo etc,etc
                {
                    ComboBox_Reports.Items.Add(report);

                    // Setting SelectedItem raises SelectionChanged straight away. The match is
                    // case-sensitive. If several report names contain RICKETTS, the last one
                    // listed stays selected; if none does, nothing is selected until the user
                    // picks a report.
                    if (report.Name.Contains("RICKETTS"))
                    {
                        ComboBox_Reports.SelectedItem = report;
                    }
                }
            }
        }

        private void Volver_Click(object sender, RoutedEventArgs e)
        {
            // A null payload tells the subscriber that no superposition was chosen.
            OnOcultarPanel(null);
        }

        private void SeleccionEstudios_Click(object sender, RoutedEventArgs e)
        {
            // Superposition needs at least two studies. With zero or one selected, only a warning
            // is shown and the event is not raised, so the panel stays open.
            if (ListBoxEstudios.SelectedItems.Count < 2)
            {
                CustomMessage.Show("No ha seleccionado estudios suficientes", "No ha seleccionado el número de estudios suficientes para poder realizar una superposión, debe de seleccionar al menos dos estudios", MessageBoxButton.OK, CustomMessageType.Warning);
            }
            else
            {
                // Keys are cephalometries, so Dictionary.Add throws ArgumentException if two
                // selected items carry the same Cephalometry instance.
                Dictionary<Cephalometry, Color> listaDeCefalometrias = new Dictionary<Cephalometry, Color>();

                foreach (ItemSuperposicion item in ListBoxEstudios.SelectedItems)
                {
                    listaDeCefalometrias.Add(item.Cephalometry, item.ColorEstudio);
                }

                // The as-cast gives null if no report is selected. In that case SelectionChanged
                // has left the list empty, so the two-study check above already stops it.
                OnOcultarPanel(new { Estudios = listaDeCefalometrias, Report = ComboBox_Reports.SelectedItem as Report });
            }
        }

        private void OnOcultarPanel(object custom)
        {
            // The null check prevents a NullReferenceException when no handler is attached;
            // raising the event then does nothing.
            if (ClosePopupSuperposiciones != null)
                ClosePopupSuperposiciones(custom);
        }

        public override void InitializeHeader()
        {
            // Precondition: ParentWindow must be a GiocondaMainWindow, because the as-cast result
            // is used without a null check.
            GiocondaMainWindow mainWindow = ParentWindow as GiocondaMainWindow;

            mainWindow.Header.Initialize(false, PanelesVentanas.VTO, false, false, false, false, true);

            mainWindow.Header.InitializeSubHeader(false, null, null, default(Color), true, null, null, default(Color), null, false);
        }

        #region le hace falta
        public override void Volver()
        {
        }

        public override void Dispose()
        {
        }
        #endregion

        private void ComboBox_Reports_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Report selectedReport = ComboBox_Reports.SelectedItem as Report;

            // The list is cleared first, so switching reports rebuilds it rather than appending.
            // With no report, or a treatment that is neither VTO nor STO, it stays empty and
            // Accept can only warn.
            ListBoxEstudios.Items.Clear();

            if (selectedReport != null)
            {
                if (_treatment.TreatmentType == TreatmentTypeEnum.VTO)
                {
                    // Each study is added and then preselected, so accepting without changes
                    // superimposes all of them. The colours fixed here are the ones Accept
                    // forwards.
                    ItemSuperposicion superposition = new ItemSuperposicion(_treatment.BaseCephalometry, "Cefalometría original", Colors.Black);
                    ListBoxEstudios.Items.Add(superposition);
                    ListBoxEstudios.SelectedItems.Add(superposition);

                    // Unboxes the stored value. A null entry, or a value of 0 or below, skips the
                    // growth study. Example: a value of 14 produces the label "Cefalometría con
                    // crecimiento (14 años)".
                    double? ageOfFinalizacion = (double?)_treatment.Values[VTOValueType.Crecimiento];

                    if (ageOfFinalizacion != null && ageOfFinalizacion > 0)
                    {
                        // Must run before the growth call. It recreates the point lists passed
                        // below, which would otherwise be null on the first selection or still
                        // hold points from an earlier clone.
                        Cephalometry growthCephalometry = GetGrowthCeph();

                        VTOControlador.CalculateGrowthRickettsSimplified(
                            _treatment.BaseCephalometry,
                            growthCephalometry,
                            null, _treatment.Parent.MainImage, ageOfFinalizacion.Value, _puntosRigidos, _puntosMandibulares, _puntosSinfisales,_puntosMaxilares,_puntosDentalesMolarInferior,_puntosDentalesMolarSuperior,_puntosBlandosPerfilSuperior,_puntosBlandosPerfilInferior);

                        superposition = new ItemSuperposicion(growthCephalometry, "Cefalometría con crecimiento (" + ageOfFinalizacion + " años)", Colors.Green);
                        ListBoxEstudios.Items.Add(superposition);
                        ListBoxEstudios.SelectedItems.Add(superposition);
                    }

                    superposition = new ItemSuperposicion(_treatment.Cephalometry, "VTO", Colors.Red);
                    ListBoxEstudios.Items.Add(superposition);
                    ListBoxEstudios.SelectedItems.Add(superposition);
                }

                if (_treatment.TreatmentType == TreatmentTypeEnum.STO)
                {
                    // STO lists only the original and the result; there is no growth study.
                    ItemSuperposicion superposition = new ItemSuperposicion(_treatment.BaseCephalometry, "Cefalometría original", Colors.Black);
                    ListBoxEstudios.Items.Add(superposition);
                    ListBoxEstudios.SelectedItems.Add(superposition);

                    superposition = new ItemSuperposicion(_treatment.Cephalometry, "STO", Colors.Red);
                    ListBoxEstudios.Items.Add(superposition);
                    ListBoxEstudios.SelectedItems.Add(superposition);
                }
            }
        }

        /// <summary>
        /// Builds a fresh copy of the base cephalometry and sorts its added distinctive points into
        /// the point-group fields by the GUID of each point's bound taxonomy element.
        /// </summary>
        private Cephalometry GetGrowthCeph()
        {

            // Creating new lists on every call stops repeated report selections from piling up
            // points from earlier clones.
            _puntosMandibulares = new List<DistinctivePointEntity>();
            _puntosSinfisales = new List<DistinctivePointEntity>();
            _puntosMaxilares = new List<DistinctivePointEntity>();
            _puntosBlandos = new List<DistinctivePointEntity>();
            _puntosBlandosPerfilSuperior = new List<DistinctivePointEntity>();
            _puntosBlandosPerfilInferior = new List<DistinctivePointEntity>();
            _puntosFosales = new List<DistinctivePointEntity>();
            _puntosRigidos = new List<DistinctivePointEntity>();
            _puntosDentalesSuperiores = new List<DistinctivePointEntity>();
            _puntosDentalesInferiores = new List<DistinctivePointEntity>();
            _puntosDentalesIncisivoSuperior = new List<DistinctivePointEntity>();
            _puntosDentalesIncisivoInferior = new List<DistinctivePointEntity>();
            _puntosDentalesMolarSuperior = new List<DistinctivePointEntity>();
            _puntosDentalesMolarInferior = new List<DistinctivePointEntity>();
            _puntosOclusales = new List<DistinctivePointEntity>();

            // The loop below marks and sorts the points of this copy, not those of the base
            // cephalometry.
            Cephalometry growthCephalometry = new Cephalometry(null);

            _treatment.BaseCephalometry.Clone(growthCephalometry);

            foreach (DistinctivePointEntity distinctivePoint in growthCephalometry.AddedDistinctivePoints)
            {
                // Every point is marked free, including points whose GUID matches no case and so
                // end up in no list.
                distinctivePoint.IsFree = true;

                // Guid.ToString() yields lowercase, hyphenated digits, so the case labels must be
                // written in that form to match. Stacked labels share the body that follows them;
                // the comments between labels do not split a group.
                switch (distinctivePoint.BoundTaxonomyElement.Guid.ToString())
                {
                    case "965bf0ae-33f9-49e8-908c-76e7dc163216":
                    //punto B dental
                    case "61e20fc1-21d4-40dd-be45-2ef50a27476c":
                    //pmo
                    case "5aa67046-e37e-4a77-ab75-7a7fa9bc3fba":
                        //st1
                        _puntosOclusales.Add(distinctivePoint);
                        break;

                    case "995310a7-a242-4709-aaeb-360a23176271":
                    //infradental (para C)
                    case "b4528e77-2ba8-4123-a6d6-3da604aafa96":
                    //p (pogonio sin forzar)
                    case "ea451e5e-359a-4aef-9987-b4685febaea7":
                    //punto B (apoyo en Po)
                    case "2bf6ed59-c499-404f-bca7-7095572194b6":
                    //punto B inferior para b2b7
                    case "bb3623cc-5ab6-4adc-8452-149f1103d88b":
                    //me
                    case "eb482d92-99f9-418a-a39f-ecbb3186efe0":
                    //Me estructura libre
                    case "e49bdba6-3f29-4810-a1f6-b416d4baea0b":
                    //Go
                    case "a9551bf5-a716-4e07-a053-b72e24ed3d98":
                    //Lti inferior
                    case "a2bb3f0c-1105-44f5-828f-502d1460cdf8":
                    //BordeAnteriorRamaAsc
                    case "aace8ec5-4d92-4f39-bd85-bb4e0e2d5d55":
                    //BordePosteriorRamaAsc (para GoBBa)
                    case "601b3337-595e-4b9e-b85f-648da4c03bac":
                    //infradental
                    case "2dc040a0-55da-455a-91fc-fee9f61ef9fb":
                        _puntosMandibulares.Add(distinctivePoint);
                        break;
                    case "c67c271c-891e-4d19-bb50-21643d138ea6":
                    //ENA
                    case "0dc0843c-6dc5-4106-8295-79d077793414":
                    //Na
                    case "5531c3ad-5cfc-4886-9233-0458fc6b5c44":
                    //ENP
                    case "546a9e32-0e9c-4595-93fa-af1dbe68e38f":
                    //supradental
                    case "73e205fa-0a37-4234-8c74-43c2c4f1f08c":
                    //A
                    case "0cd24dde-9291-4674-9e6a-a5001548ed56":
                    case "f2c85ee1-3eac-465a-9c05-51c3a1bb7e14":
                        //supradental (para C)
                        _puntosMaxilares.Add(distinctivePoint);
                        break;
                    case "82a8a24a-dd0c-4b8f-aaf1-c9919fd76827":
                    //Login sinfisario
                    case "1bd3275e-efa2-413d-8459-89b4b15b4148":
                    //Logon superior
                    case "cb4ac47d-f0d1-4532-a716-a03b7e435c7e":
                    //Login inferior
                    case "b6ceb1e3-9708-4000-bccc-c71a549f52b2":
                    //Logon inferior
                    case "8ac03635-8816-4c57-9dc5-6e8ee5a44e0c":
                    //Ai
                    case "9ed7c70d-681f-41ce-9f1d-09a5cc3de2d9":
                    //metalveolar superior
                    case "0d041856-5aaf-439a-b9bc-5ec82477fa6f":
                    //coteh
                    case "d7d8669f-ba44-4511-b4ba-2575af35edf3":
                    //LingualSuperior
                    case "84413e48-48e5-4af2-8d45-99f4adaa0008":
                        //LingualInferior
                        _puntosSinfisales.Add(distinctivePoint);
                        break;
                    case "39fbfdb1-2333-464a-bac8-7a0eb5033f75":
                    //TOP2
                    case "54a02f5e-ed4d-4ca2-8a0c-bc9b35da2524":
                    //NBA
                    case "34900ef4-453f-471a-abe2-26936b998997":
                    //PORN
                    case "64e1cb32-3f18-42d1-9e1e-a2ee291f3b7e":
                    //Ls blanda
                    case "2c837254-13fb-40a1-a5da-42faa7770a4c":
                    //Li blanda
                    case "74aa6fb5-8b9d-444b-a55e-9af7a5b7e9eb":
                    //UT
                    case "45b2f1cb-2224-49bf-bdf3-ec9d5f8942bc":
                        //BORDE INFERIOR OREJA
                        _puntosBlandos.Add(distinctivePoint);
                        //SING a Gn
                        _puntosBlandosPerfilInferior.Add(distinctivePoint);
                        break;
                    case "3aad25ae-b8ad-4327-9a1d-cfe03559e422":
                    //Soft Glabella
                    case "bdd06b42-6004-41d8-9c2c-13c0fb613d3b":
                    //SOFT NASION
                    case "b42ad414-b694-416b-a674-620353fbbdab":
                        //INFERIOR TEJIDO
                        _puntosFosales.Add(distinctivePoint);
                        break;
                    //necesarios para el perfil blando
                    case "d7e281a8-608f-4a6d-9966-97fa015b7d8b":
                    //Ls
                    case "5545de42-8ae3-4535-9c63-d1bd411fd558":
                    //Li
                    case "d4258273-408d-4dd2-97df-eb5c468d912e":
                    //Tt
                    case "e42d8fa9-870c-4b3e-b756-1ab060be2299":
                    //nsellion
                    case "c1d86745-13c0-4f94-8b52-2949d2a2be42":
                    //dapoint
                    case "83f20595-2300-4804-9d95-a633624664b5":
                    //BASE überstadter
                    case "d0f5b8bb-93d5-475e-be7f-5e8610cde7cd":
                        // Points in this group go into both the general soft-tissue list and the
                        // upper-profile list, just as the earlier soft-tissue group also feeds the
                        // lower-profile list.
                        _puntosBlandos.Add(distinctivePoint);
                        _puntosBlandosPerfilSuperior.Add(distinctivePoint);
                        break;
                    //Rigidos
                    case "1db33cfc-df8b-4760-ad68-6ea876c5dea2":
                    //A_vtoarriba
                    case "93747395-e842-45ed-a2d8-d540c2db0ebc":
                    //lingula
                    case "edc282b8-0673-4cac-8af5-c6be40a5252e":
                    case "85f48e56-aca6-45bb-917e-cd4282d28449":
                        _puntosRigidos.Add(distinctivePoint);
                        break;
                    case "52c4ed1d-2772-4a3e-82f3-6f82ebc99586":
                    //incisi superior
                    case "8a9db6bb-cca9-41c7-8e54-69b48a83bfbd":
                    //punto alternativo incisivo inferior
                    case "9cb37e17-e0b8-41b5-a766-1496b1e8efd7":
                        // Dental points are filed twice, in the arch list and in the incisor or
                        // molar list. The single-list cases below go into the arch list only.
                        _puntosDentalesSuperiores.Add(distinctivePoint);
                        _puntosDentalesIncisivoSuperior.Add(distinctivePoint);
                        break;
                    case "c16d0836-76f3-459f-a72a-3101f9f47205":
                        _puntosDentalesSuperiores.Add(distinctivePoint);
                        _puntosDentalesMolarSuperior.Add(distinctivePoint);
                        break;
                    case "1c04c3e9-e106-40a4-bb24-ad854b45674c":
                        _puntosDentalesSuperiores.Add(distinctivePoint);
                        break;
                    //puntos dentales inferiores
                    case "0ea578fa-99dc-45d5-9cc7-b294024283aa":
                    //VTO incisivo inferior
                    case "63eb8721-4610-463e-b75e-e69b53665df0":
                    //punto alternativo incisivo inferior
                    case "0d16b2ee-df3e-4894-a5e3-5f8a895ed46d":
                        _puntosDentalesInferiores.Add(distinctivePoint);
                        _puntosDentalesIncisivoInferior.Add(distinctivePoint);
                        break;
                    case "be38042a-9c04-43f1-8f45-f86c41772aa8":
                        _puntosDentalesInferiores.Add(distinctivePoint);
                        _puntosDentalesMolarInferior.Add(distinctivePoint);
                        break;
                    case "162204a5-a1de-4fc2-84bd-9bf2173fe000":
                        _puntosDentalesInferiores.Add(distinctivePoint);
                        break;
                }
            }

            // The caller receives the clone. The point groups stay in the fields for the growth
            // calculation that follows.
            return growthCephalometry;
        }

    }
}

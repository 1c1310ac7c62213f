/*
 * The evolution of a case (MenuEvolucion): the patient and the case's studies in date order,
 * oldest first, one line each with its date and name. SetClinica keeps the clinic and patient of
 * the remote store that the patient screen loaded, for the case shown next.
 */
using System;
using System.Linq;
using System.Windows;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Case = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Case;

namespace Zenvidor.Panacea.Gioconda
{
    public sealed partial class Evolucion : GiocondaMenu
    {
        /// <summary>Clinic of the remote store the current patient belongs to.</summary>
        public static Guid? IdClinica { get; private set; }

        /// <summary>The current patient in the remote store.</summary>
        public static Guid? IdPaciente { get; private set; }

        private readonly Case _case;

        public Evolucion(Case caso, Window parentWindow)
            : base(parentWindow)
        {
            InitializeComponent();
            _case = caso;
        }

        public static void SetClinica(Guid idClinica, Guid? idPaciente)
        {
            IdClinica = idClinica;
            IdPaciente = idPaciente;
        }

        public override void Initialize()
        {
            base.Initialize();
            if (_case == null) return;
            Paciente.Text = _case.Patient != null ? _case.Patient.FullName : "";
            ListaEstudios.ItemsSource = _case.GetStudiesList().OrderBy(e => e.Date).Select(e => e.Date.ToShortDateString() + "  " + e.Name).ToList();
        }

        public override void InitializeHeader()
        {
            var parentWindow = ParentWindow as GiocondaMainWindow;
            if (parentWindow == null) return;
            parentWindow.Header.Initialize(true, PanelesVentanas.MenuEvolucion, true, true, true, false, true);
            parentWindow.Header.InitializeSubHeader(false);
        }

        public override void Volver()
        {
            ShowOtherPanel(false, PanelesVentanas.MenuEditorCaso);
        }
    }
}

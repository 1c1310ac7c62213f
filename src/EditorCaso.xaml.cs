/*
 * The panel of the open case (MenuEditorCaso), where a case opened from a file, from the command
 * line or from the open-cases screen lands. Its header navigator (CaseGiocondaMenu) offers the
 * studies, patient data, comparisons and superpositions; below it the case's studies are listed,
 * newest first: a double click makes one the active study and opens its tracing, and "Nuevo
 * estudio" starts a new study in the case. Without an open case it hands on to the main menu,
 * also when the header's "Cerrar" drops the case after another panel has closed its study here.
 */
using System.Windows;
using System.Windows.Input;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.UserControls;
using Study = Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Study;

namespace Zenvidor.Panacea.Gioconda
{
    public sealed partial class EditorCaso : CaseGiocondaMenu
    {
        public EditorCaso(Window parentWindow)
            : base(parentWindow, PanelesVentanas.MenuEditorCaso)
        {
            InitializeComponent();
            Loaded += EditorCaso_Loaded;
        }

        private void EditorCaso_Loaded(object sender, RoutedEventArgs e)
        {
            if (MainWindow.Case == null)
                ShowOtherPanel(false, PanelesVentanas.MenuInicial);
        }

        private GiocondaMainWindow MainWindow
        {
            get { return (GiocondaMainWindow)ParentWindow; }
        }

        public override void Initialize()
        {
            if (MainWindow.Case == null)
            {
                ShowOtherPanel(false, PanelesVentanas.MenuInicial);
                return;
            }
            base.Initialize();
            ListaEstudios.ItemsSource = MainWindow.Case.GetStudiesList();
        }

        public override void InitializeHeader()
        {
            MainWindow.Header.Initialize(true, PanelesVentanas.MenuEditorCaso, true, true, true, false, true);
            MainWindow.Header.InitializeSubHeader(false);
        }

        public override void Volver()
        {
            ShowOtherPanel(false, PanelesVentanas.MenuInicial);
        }

        public override bool CerrarEstudio()
        {
            bool canClose = base.CerrarEstudio();
            if (canClose)
                ShowOtherPanel(false, PanelesVentanas.MenuInicial);
            return canClose;
        }

        public override void Dispose()
        {
        }

        private void NuevoEstudio_Click(object sender, RoutedEventArgs e)
        {
            var study = new Study(null, MainWindow.Case);
            MainWindow.Case.AddStudy(study);
            MainWindow.Case.ActiveStudy = study;
            ShowOtherPanel(true, PanelesVentanas.MenuSeleccionConfiguraciones, PanelesVentanas.PatientInfo);
        }

        private void ListaEstudios_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var study = ListaEstudios.SelectedItem as Study;
            if (study == null) return;
            MainWindow.Case.ActiveStudy = study;
            ShowOtherPanel(true, PanelesVentanas.MenuCefalometria, study);
        }
    }
}

/*
 * Lists a case's studies as StudyControl entries; when one raises ActualizeCase, the parent
 * navigation header is initialized again. Initialize must be called before Case is set, because
 * each StudyControl is built with the stored window and the handler uses the stored navigator.
 */
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using System.ComponentModel;

namespace Zenvidor.Panacea.Gioconda.UserControls
{
    /// <summary>
    /// Lógica de interacción para CaseControl.xaml
    /// </summary>
    public partial class CaseControl : UserControl
    {
        private Window _parentWindow;
        private NavigationHeaderExpander _parentNavigator;

        public event ExpanderHandler Expander;

        public CaseControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window parentWindow, NavigationHeaderExpander parentNavigator)
        {

            _parentWindow = parentWindow;

            // A null window is accepted only in design mode.
            if (_parentWindow == null && (!DesignerProperties.GetIsInDesignMode(this)))
                throw new System.Exception("Solo puede pasasrse una ventana nula en modo de diseño");
            _parentNavigator = parentNavigator;
        }

        public Case Case
        {
            // Write-only: every set clears the list first, so null leaves it empty. A study with
            // an empty name is renamed "Estudio" on the model itself, not only on screen.
            set
            {
                StackPanelStudies.Children.Clear();
                if (value != null)
                {
                    int count = 1;
                    foreach (Study study in value.GetStudiesList())
                    {
                        if (string.IsNullOrEmpty(study.Name))
                        {
                            study.Name = "Estudio";
                        }

                        StudyControl newStudy = new StudyControl(_parentWindow, study);
                        StackPanelStudies.Children.Add(newStudy);
                        newStudy.ActualizeCase += subStudy_ActualizeCase;

                        count++;
                    }
                }
            }
        }

        private void subStudy_ActualizeCase()
        {
            _parentNavigator.Initialize();
        }
    }
}

/*
 * Offers the analysis reports available for the active study's projection in a popup list with
 * multiple selection, and keeps the study's report set in step with that selection. Initialize
 * fills and preselects the list while its change handler is detached. After that, each user change
 * is mirrored to the study through AddReport and RemoveReport, and the main window is marked as
 * modified. The handler puts back any deselection that would leave the study with no reports.
 */
using System;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using System.Windows.Media.Animation;
using Zenvidor.Panacea.Gioconda.Models.Preferences;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.ModulesCommons
{
    using Configuration = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Configuration;
    /// <summary>
    /// Interaction logic for ReportSettingsSelector.xaml
    /// </summary>
    public partial class ReportSettingsSelector : UserControl
    {
      /// <summary>
      /// Static, so every selector attaches the same handler to its button when IsShowButton is set
      /// to true.
      /// </summary>
      public static RoutedEventHandler Cambiar_ConfiguracionButtonClicked;
      Study _activeStudy;
      public void Collapse()
      {
        // The popup's IsOpen is bound two-way to this toggle, so unchecking it closes the popup.
        toggleButton.IsChecked = false;
      }

      public ReportSettingsSelector()
        {
            InitializeComponent();
        }

      public bool IsShowButton
      {
        get
        {
          return Cambiar_ConfiguracionButton.Visibility == Visibility.Visible;
        }
        set
        {
          Cambiar_ConfiguracionButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
          if (Cambiar_ConfiguracionButtonClicked != null && value)
          {
            // Detaching before attaching keeps the handler attached once, however many times the
            // property is set to true.
            Cambiar_ConfiguracionButton.Click -= Cambiar_ConfiguracionButtonClicked;
            Cambiar_ConfiguracionButton.Click += Cambiar_ConfiguracionButtonClicked;
          }
        }
      }
      internal void Initialize( Case _caso)
      {
        _activeStudy = _caso.ActiveStudy;
        // Detached while the list is rebuilt, so clearing and preselecting do not call AddReport
        // or RemoveReport on the study or mark the case modified.
        ListBoxConfiguraciones.SelectionChanged -= ListBoxConfiguraciones_SelectionChanged;
        ListBoxConfiguraciones.Items.Clear();
        Configuration config = _activeStudy.Configuration;
        // Offers only reports whose projection matches the study configuration, sorted by trimmed
        // name ignoring case in the current culture, so "abc" and " ABC" sort together.
        foreach (Report report in NewGiocondaModel.GetNewGiocondaModel(false,false).GetNormalCurrentReports().Where(e => e.Projection == config.Projection).OrderBy(e => e.Name.Trim(), StringComparer.CurrentCultureIgnoreCase))
        {
          ListBoxConfiguraciones.Items.Add(report);
        }
        // Preselects the reports the study already holds.
        foreach (Report report in _caso.ActiveStudy.Configuration.Reports)
        {
          ListBoxConfiguraciones.SelectedItems.Add(report);
        }
        ListBoxConfiguraciones.SelectionChanged += ListBoxConfiguraciones_SelectionChanged;
        IsShowButton = false;
      }

      private void ListBoxConfiguraciones_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
          // Deselecting the last report leaves zero selected; the removed items are selected again
          // with the handler detached, so the study keeps at least one report and this handler
          // does not run again.
          if (ListBoxConfiguraciones.SelectedItems.Count == 0)
          {
            ListBoxConfiguraciones.SelectionChanged -= ListBoxConfiguraciones_SelectionChanged;
            foreach (object _object in e.RemovedItems)
            {
              ListBoxConfiguraciones.SelectedItems.Add(_object);
            }
            ListBoxConfiguraciones.SelectionChanged += ListBoxConfiguraciones_SelectionChanged;
            CustomMessage.Show("El estudio necesita como minimo una cefalometria",
                                        "No es posible dejar el estudio sin cefalometrias, esta ultima no puede ser eliminada",
                                         MessageBoxButton.OK, CustomMessageType.Warning);
            return;
          }
          else
          {
            // Mirrors only the difference reported by the event, for example adding one report and
            // removing none.
            foreach (Report report in e.AddedItems)
            {
              _activeStudy.AddReport(report);
            }
            foreach (Report report in e.RemovedItems)
            {
              _activeStudy.RemoveReport(report);
            }
          }

          // The flag is set on the main window only when it is a GiocondaMainWindow.
          GiocondaMainWindow giocondaMainWindow = Application.Current.MainWindow as GiocondaMainWindow;
          if (giocondaMainWindow != null)
            giocondaMainWindow.IsModifiedCase = true;
      }          



      private void MenuItemPrincipal_Loaded(object sender, RoutedEventArgs e)
      {
      }
    }
}

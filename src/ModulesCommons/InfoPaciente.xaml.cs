/*
 * Fills a patient panel from a case and lets the user open case editing, open the clinical viewer
 * or invite the patient by e-mail. Initialize must run before any button is clicked, because every
 * click handler reads the stored case. The invite flow adds a popup to the first Grid found under
 * the main window. Its Accept and Cancel handlers raise the static InvitarSalud event, detach
 * themselves and remove the popup again.
 */
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.FenraNix;
using KayCommonCustomControls = Zenvidor.Panacea.Gioconda.FenraNix;

namespace Zenvidor.Panacea.Gioconda.ModulesCommons
{
  /// <summary>
  /// Interaction logic for InfoPaciente.xaml
  /// </summary>
  public sealed partial class InfoPaciente : UserControl
  {
    /// <summary>
    /// Set by Initialize; the edit, viewer and invite handlers all read it, so they need Initialize
    /// to have run first.
    /// </summary>
    Models.OrthodonticModel.Case _case;

    public InfoPaciente()
    {
      InitializeComponent();
    }

    public void Initialize(Models.OrthodonticModel.Case caso)
    {
      _case = caso;
      // Formats the birth date as day/month/year with two-digit day and month and an unpadded
      // year, for example 5 March 2001 becomes "05/03/2001".
      FechaNacimiento.Text = caso.Patient.BirthDay.Day.ToString().PadLeft(2, '0') + "/" +
                             caso.Patient.BirthDay.Month.ToString().PadLeft(2, '0') + "/" +
                             caso.Patient.BirthDay.Year.ToString();
      NombrePaciente.Text = caso.Patient.PatientName;
      ApellidosPaciente.Text = caso.Patient.PatientLastName;
      ObservacionesCaso.Text = caso.Observaciones;
      ComboBoxSexo.Text = CaseCommonFunctions.selectorSexo(caso.Patient.Sex);
      if ((LicenseLinkService.ServiceLicenseReference.LicenseType?)System.Windows.Application.Current.Properties["LicenseType"] != LicenseLinkService.ServiceLicenseReference.LicenseType.kVisorTrial)
      {
        EvolucionPaciente.Visibility = Visibility.Collapsed;
        InvitarSalud20Paciente.Visibility = Visibility.Collapsed;
      }
      EvolucionPaciente.Visibility = Visibility.Collapsed;
      InvitarSalud20Paciente.Visibility = Visibility.Collapsed;
    }

    private void EditarPaciente_Click(object sender, RoutedEventArgs e)
    {
      // Hands the stored case to the menu so the edit panel opens on this same case.
      KayCommonCustomControls.GiocondaMenu.ShowOtherPanel(true, KayCommonCustomControls.PanelesVentanas.MenuDatosPaciente,
                                                          _case);
    }

    /// <summary>
    /// Write-only; true shows the Edit button and false collapses it, so it takes no layout space.
    /// </summary>
    public bool IsEditarPacienteVisible
    {
      set
      {
        if (value)
        {
          EditarPaciente.Visibility = Visibility.Visible;
        }
        else
        {
          EditarPaciente.Visibility = Visibility.Collapsed;
        }
      }
    }

    public string TituloCaso
    {
      set
      {
        // A null, empty or whitespace-only title falls back to "Caso", so the header is never
        // blank.
        if (!string.IsNullOrWhiteSpace(value))
        {
          tituloCaso.Text = value;
        }
        else
        {
          tituloCaso.Text = "Caso";
        }
      }
    }

    /// <summary>
    /// Static, so one subscription receives invitations from every InfoPaciente instance; it
    /// carries the patient id and the e-mail typed in the popup.
    /// </summary>
    public static event InvitarSaludHandler InvitarSalud;
    PopupInvitarSalud20Control popupInvitarSalud20Control;
    private void InvitarSalud20Paciente_Click(object sender, RoutedEventArgs e)
    {
      // Each click removes any popup still open, then builds a new popup and overwrites the field,
      // so the Accept and Cancel handlers always act on the latest popup.
      if (popupInvitarSalud20Control != null && popupInvitarSalud20Control.Parent is Grid)
      {
        DipsosePopup();
      }
      popupInvitarSalud20Control = new PopupInvitarSalud20Control();
      Grid gridPadre = GetFirstGrid();
      gridPadre.Children.Add(popupInvitarSalud20Control);
      // Places the popup in row 5 across five columns of the host grid, with ZIndex 2 so it draws
      // above that grid's other children.
      Grid.SetColumnSpan(popupInvitarSalud20Control, 5);
      Grid.SetRow(popupInvitarSalud20Control, 5);
      Panel.SetZIndex(popupInvitarSalud20Control, 2);
      // Prefills the stored patient e-mail; the user can edit it before accepting.
      popupInvitarSalud20Control.TextBox.Text = _case.Patient.Mail;
      popupInvitarSalud20Control.TextBox.SampleText = "email del paciente";
      popupInvitarSalud20Control.ButtonAceptar.Click += new RoutedEventHandler(ButtonAceptar_Click);
      popupInvitarSalud20Control.ButtonCancelar.Click += new RoutedEventHandler(ButtonCancelar_Click);
    }

    void ButtonCancelar_Click(object sender, RoutedEventArgs e)
    {
      DipsosePopup();
    }

    void ButtonAceptar_Click(object sender, RoutedEventArgs e)
    {
      // Sends the text as it stands when Accept is pressed, not the prefilled address.
      InvitarSalud(_case.GestionaIdPaciente.Value, popupInvitarSalud20Control.TextBox.Text);
      DipsosePopup();
    }

    private void DipsosePopup()
    {
      // Removing a newly created delegate still detaches the earlier one, because delegates
      // compare equal when their target and method match.
      popupInvitarSalud20Control.ButtonAceptar.Click -= new RoutedEventHandler(ButtonAceptar_Click);
      popupInvitarSalud20Control.ButtonCancelar.Click -= new RoutedEventHandler(ButtonCancelar_Click);
      ((Grid)popupInvitarSalud20Control.Parent).Children.Remove(popupInvitarSalud20Control);
    }

    /// <summary>
    /// Starts at the main window's content and steps down through ContentControl.Content or
    /// Decorator.Child until it reaches a Grid; if the chain ends in null first, it returns null.
    /// </summary>
    private Grid GetFirstGrid()
    {
      FrameworkElement fe = Application.Current.MainWindow.Content as FrameworkElement ;
      while (!(fe is Grid) && fe != null )
      {
        if (fe is ContentControl)
        {
          fe = (FrameworkElement)(fe as ContentControl).Content;
        }
        else if (fe is Decorator)
        {
          fe = (FrameworkElement)(fe as Decorator).Child;
        }
      }
      return fe as Grid;
    }

    private void EvolucionPaciente_Click(object sender, RoutedEventArgs e)
    {
      KayCommonCustomControls.GiocondaMenu.ShowOtherPanel(true, KayCommonCustomControls.PanelesVentanas.MenuEvolucion, _case);
    }
  }
}

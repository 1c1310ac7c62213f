/*
 * Container for one treatment that owns a patient, a prescriber, a consultant, a title and notes.
 * None of these references can become null.
 */
using System;
using System.Windows;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
  [Serializable]  
  public class TreatmentData
  {
    /// <summary>
    /// Readonly with no setter, so the consultant is always the instance created here and can only
    /// be changed through its own members.
    /// </summary>
    private readonly Consultant _consultant = new Consultant();
    private string _notes = "";
    /// <summary>
    /// Starts as an empty Patient, so Patient is never null even before SetPatient is called.
    /// </summary>
    private Patient _patient = new Patient();
    private Prescriptor _prescriptor = new Prescriptor();

    private string _title = "";

    public Prescriptor Prescriptor
    {
      get { return _prescriptor; }
    }

    public Consultant Consultant
    {
      get { return _consultant; }
    }

    public Patient Patient
    {
      get { return _patient; }
    }

    ///<summary>
    ///Título que se le asigna al tratamiento.
    ///También se puede asignar un título inventado
    ///</summary>
    public string Title
    {
      get { return _title; }
      // A null title is stored as an empty string; Notes below follows the same rule.
      set
      {
        if (value == null)
        {
          _title = "";
        }
        else
        {
          _title = value;
        }
      }
    }

    ///<summary>Notas asociadas al tratamiento.</summary>
    public string Notes
    {
      get { return _notes; }
      set
      {
        if (value == null)
        {
          _notes = "";
        }
        else
        {
          _notes = value;
        }
      }
    }

    /// <summary>
    /// Rejects null, which keeps the non-null guarantee of the Patient property; SetPrescriptor
    /// does the same for Prescriptor.
    /// </summary>
    public void SetPatient(Patient patient)
    {
      if (patient == null)
      {
        throw new ArgumentNullException();
      }

      _patient = patient;
    }

    public void SetPrescriptor(Prescriptor prescriptor)
    {
      if (prescriptor == null)
      {
        throw new ArgumentNullException();
      }

      _prescriptor = prescriptor;
    }
  }
}

/*
 * Prescriber record holding the clinic's identifier, an email address, a key string and the study
 * types linked to it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
  [Serializable]  
  public class Prescriptor
  {
    public Prescriptor()
    {
    }

    /// <summary>
    /// The name argument is stored in Clave; no separate name property exists.
    /// </summary>
    public Prescriptor(int idPrescriptorClinic, string name, string email)
    {
      IdPrescriptorClinic = idPrescriptorClinic;
      Clave = name;
      Email = email;
    }
    ///<summary>Este es el identificador que asigna la clínica del prescriptor.</summary>
    public int IdPrescriptorClinic { get; set; }

    ///<summary> Correo electrónico </summary>
    public string Email { get; set; }

    /// <summary>
    /// Clave para prescriptores
    /// </summary>
    public string Clave { get; set; }

    /// <summary>
    /// Not initialized here, so it stays null until assigned.
    /// </summary>
    public ICollection<StudyType> StudyTypeCollection { get; set; }
  }
}

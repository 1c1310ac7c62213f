/*
 * Same byte-fetch callback shape as GetBytesFromResource, with an extra leading integer clinic id.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Zenvidor.Panacea.Gioconda.Models.Preferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public delegate Byte[] GetBytesFromResourceClinic(int idClinic, String associatedId, Int64? maxSizeKb);
}

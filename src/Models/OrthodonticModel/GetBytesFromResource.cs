/*
 * Callback that returns raw bytes for an associated id, given an optional, nullable size limit in
 * kilobytes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Zenvidor.Panacea.Gioconda.Models.Preferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public delegate Byte[] GetBytesFromResource(String associatedId, Int64? maxSizeKb);
}

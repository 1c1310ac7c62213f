/*
 * Callback that reports, as two flags, whether reports can currently be printed and whether they
 * can be edited.
 */
using System.Windows;
using System.Windows.Controls;

using Zenvidor.Panacea.Gioconda.Models.Preferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public delegate void ChangedReportsHandler(bool canPrint, bool canEdit);
}

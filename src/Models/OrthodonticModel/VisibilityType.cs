/*
 * Display levels; Default is value 0, so it is also the default value. Default, Reduced and
 * Extended set how much of a marker is drawn. visible, selectId and measureId are the kinds whose
 * lines and points follow IsVisible directly; NonSelectable and VisibleAndPossibleToModify mark
 * landmarks shown for comparison, the first fixed and the second editable.
 */
using Zenvidor.Panacea.Gioconda.Models.Preferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public enum VisibilityType {Default, Reduced, Extended, visible, selectId, measureId, NonSelectable, VisibleAndPossibleToModify}
}

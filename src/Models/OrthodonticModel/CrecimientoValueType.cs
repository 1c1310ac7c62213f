/*
 * Key enum with a single member; Crecimiento has value 0, so it is also the default value.
 */
using Zenvidor.Panacea.Gioconda.Models.Preferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public enum CrecimientoValueType
    {
        Crecimiento
    }
}

/*
 * Invalid is -1, so VTO is 0 and is the enum's default value.
 */
using Zenvidor.Panacea.Gioconda.Models.Preferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public enum TreatmentTypeEnum {Invalid = -1, VTO, STO, Crecmiento, Retrazado, OriginalPreRelacionCentrica }
}

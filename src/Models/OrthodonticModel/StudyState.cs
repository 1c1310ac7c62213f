/*
 * Study progress states numbered 0 to 7 in order; Discart is pinned to 255.
 */
using Zenvidor.Panacea.Gioconda.Models.Preferences;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    public enum StudyState { Pending, ReadyForStudy, CalibratedImages, Contours, Done, Verified, Printed, Handed, Discart = 255 };
}

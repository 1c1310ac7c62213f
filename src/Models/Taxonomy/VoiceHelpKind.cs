/*
 * Voice help mode: none, synthetic speech, or a sound.
 */
namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    public enum VoiceHelpKind
    {
        None,
        Synthetic,
        Sound
    }
}

/*
 * Step control holding validate, continue, pause and restart toggles; its code only loads the
 * markup.
 */
namespace Zenvidor.Panacea.Gioconda.Editing
{
    public partial class _5IntroduccionPuntos
    {
        public _5IntroduccionPuntos()
        {
            this.InitializeComponent();
        }
    }
}

/*
 * Text lookup for the messages of the evaluation edition's start. No translations ship with the
 * program, so each text is shown as written.
 */
namespace Zenvidor.Panacea.GiocondaDemo
{
    public static class Lg
    {
        public static string Gt(string text)
        {
            return text;
        }
    }
}

namespace Zenvidor.Panacea.Gioconda.Commons.ScriptCommons
{
    /// <summary>
    /// A Token is a Command, or a Variable that is the result of a Command
    /// </summary>
    public class Token
    {
        /// <summary>
        /// Stores the Token Type
        /// </summary>
        public TokenType Type;

        /// <summary>
        /// Stores the Token if it is not a Command. Store the Token result.
        /// </summary>
        public object Value;
    }
}

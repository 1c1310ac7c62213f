/*
 * Declares an internal class Commons that holds no state and defines only an empty constructor.
 */
namespace Zenvidor.Panacea.Gioconda.Modules.PreferencesModule
{
    internal class Commons
    {
        #region Constructors 

        /// <summary>
        /// Initializes a new instance of the Commons class.
        /// </summary>
        public Commons()
        {
        }

        #endregion Constructors 
    }
}

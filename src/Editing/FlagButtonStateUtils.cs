/*
 * Reads and changes the pressed, enabled and visible bits of a FlagButtonState value through pure
 * functions that return a new value and store nothing, so callers must assign the result back. The
 * three setters all go through ActiveFlag, and TogglePressed combines IsPressed with Press.
 */
namespace Zenvidor.Panacea.Gioconda.Editing
{
    public static class FlagButtonStateUtils
    {
        #region Métodos Privados

        private static bool IsActive(FlagButtonState flagButtonState, FlagButtonState baseState)
        {
            // True only when every bit of baseState is also set in the state, whatever the other
            // bits are.
            return (baseState & flagButtonState) == baseState;
        }

        #endregion

        #region Métodos Públicos

        public static bool IsPressed(this FlagButtonState flagButtonState)
        {
            return IsActive(flagButtonState, FlagButtonState._Pressed);
        }

        public static bool IsEnabled(this FlagButtonState flagButtonState)
        {
            return IsActive(flagButtonState, FlagButtonState._Enabled);
        }

        public static bool IsVisible(this FlagButtonState flagButtonState)
        {
            return IsActive(flagButtonState, FlagButtonState._Visible);
        }

        public static FlagButtonState TogglePressed(FlagButtonState flagButtonState)
        {
            // E.g. a state of Enabled|Pressed comes back as Enabled, and Enabled alone comes back
            // as Enabled|Pressed.
            return Press(flagButtonState, !IsPressed(flagButtonState));
        }

        public static FlagButtonState ActiveFlag(FlagButtonState flagButtonState, FlagButtonState baseFlag,
                                                 bool isPressed)
        {
            // OR sets, and AND with the complement clears, only the base bits; e.g. clearing
            // Pressed from Visible|Pressed leaves Visible.
            if (isPressed)
                flagButtonState = flagButtonState | baseFlag;
            else
                flagButtonState = flagButtonState & ~baseFlag;
            return flagButtonState;
        }

        public static FlagButtonState Press(FlagButtonState flagButtonState, bool isPressed)
        {
            return ActiveFlag(flagButtonState, FlagButtonState._Pressed, isPressed);
        }

        public static FlagButtonState Enable(FlagButtonState flagButtonState, bool isEnable)
        {
            return ActiveFlag(flagButtonState, FlagButtonState._Enabled, isEnable);
        }

        public static FlagButtonState Visible(FlagButtonState flagButtonState, bool isVisible)
        {
            return ActiveFlag(flagButtonState, FlagButtonState._Visible, isVisible);
        }

        #endregion
    }
}

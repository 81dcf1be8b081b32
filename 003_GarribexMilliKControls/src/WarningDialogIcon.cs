/*
 * Icon choices for a warning dialog, numbered 0 to 8. None is 5, so the default value of the type
 * is Asterisk, not None.
 */
namespace Garribex.MilliKControls
{
    public enum WarningDialogIcon
    {
        // Fields
        Asterisk = 0,
        Error = 1,
        Exclamation = 2,
        Hand = 3,
        Information = 4,
        None = 5,
        Question = 6,
        Stop = 7,
        Warning = 8
    }
}

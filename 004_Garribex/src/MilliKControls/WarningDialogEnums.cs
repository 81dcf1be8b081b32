/*
 * Option sets for the warning dialog: which group of buttons it offers and which icon it shows,
 * each member with a fixed numeric value.
 */
namespace Garribex.MilliKControls
{
    public enum WarningDialogButtons
    {
        AbortRetryIgnore = 0,
        OK = 1,
        OKCancel = 2,
        RetryCancel = 3,
        YesNo = 4,
        YesNoCancel = 5,
        Acknowledge = 6
    }

    public enum WarningDialogIcon
    {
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

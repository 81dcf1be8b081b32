/*
 * Button sets named for a warning dialog. The values are explicit, so Acknowledge is 6 even though
 * it is listed second.
 */
namespace Garribex.MilliKControls
{
    public enum WarningDialogButtons
    {
        // Fields
        AbortRetryIgnore = 0,
        Acknowledge = 6,
        OK = 1,
        OKCancel = 2,
        RetryCancel = 3,
        YesNo = 4,
        YesNoCancel = 5
    }
}

/*
 * Declares two enums: MultiDisplayType (single or all channels) and SelectedMode.
 */
namespace Garribex.MilliK.Forms
{
    public enum MultiDisplayType
    {
        SingleChannel,
        AllChannels
    }

    public enum SelectedMode
    {
        None,
        Single,
        Multi,
        Settings,
        Instrument
    }
}

/*
 * Two kinds of tick mark, with explicit values that fix Major at 0 and Minor at 1.
 */
namespace Garribex.MilliKControls
{
    public enum TickType
    {
        // Fields
        Major = 0,
        Minor = 1
    }
}

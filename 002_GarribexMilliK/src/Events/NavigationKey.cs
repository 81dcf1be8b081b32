/*
 * Names four navigation keys, NavigationKey1 through NavigationKey4.
 */
namespace Garribex.MilliK.Events
{
    public enum NavigationKey
    {
        NavigationKey1,
        NavigationKey2,
        NavigationKey3,
        NavigationKey4
    }
}

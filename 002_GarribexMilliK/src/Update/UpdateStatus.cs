/*
 * Outcomes of an update check, from NoDevice to UpdateAvailable.
 */
namespace Garribex.MilliK.Update
{
    public enum UpdateStatus
    {
        NoDevice,
        NoUpdateOnDevice,
        NoNewerUpdateOnDevice,
        NoLibraries,
        IncorrectLibraryVersions,
        UpdateAvailable
    }
}

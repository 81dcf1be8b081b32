/*
 * Enumerates the five SetpointStatus states, from Started to Stopped.
 */
namespace Garribex.MilliK
{
    public enum SetpointStatus
    {
        Started,
        Update,
        Executing,
        Finishing,
        Stopped
    }
}

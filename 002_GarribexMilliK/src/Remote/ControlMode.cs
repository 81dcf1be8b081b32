/*
 * Control-mode options: Local, Remote or ForceLocal.
 */
namespace Garribex.MilliK.Remote
{
    public enum ControlMode
    {
        Local,
        Remote,
        ForceLocal
    }
}

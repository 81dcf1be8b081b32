/*
 * Contract for checking remote state, fetching pending commands, answering them, and setting local
 * mode.
 */
namespace Garribex.MilliK.Remote
{
    public interface IRemote
    {
        bool GetIsRemote();
        void SetLocal();
        bool GetIsCommand();
        CommandDetails GetCommand();
        void SetResponse(CommandDetails command, string response);
    }
}

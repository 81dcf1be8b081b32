/*
 * Implements IRemote by passing each call straight to the static Wrapper and returning its result,
 * with no state or checks of its own.
 */
using Garribex.MilliK;
using Garribex.MilliK.Remote;

namespace Garribex.MilliK.Remote
{
	public class MilliKRemote : IRemote
	{		
		public bool GetIsRemote()
		{
			return Wrapper.GetRemoteStatus();
		}
		
		public void SetLocal()
		{
			Wrapper.SetLocal();
		}
		
		public bool GetIsCommand()
		{
			return Wrapper.PollForCommand();
		}
		
		public CommandDetails GetCommand()
		{
			return Wrapper.GetCommand();
		}
		
		public void SetResponse(CommandDetails command, string response)
		{
			Wrapper.SetResponse(command, response);
		}
	}
}

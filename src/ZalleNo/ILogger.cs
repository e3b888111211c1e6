/*
 * Logger contract that turns a raw message into the final log text.
 */
namespace ZalleNo
{
	public interface ILogger
	{
	string BuildLogMessage(string message);

	}
}

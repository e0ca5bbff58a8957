/*
 * Declares a settable kill switch, matching the read-only one in IConfig.
 */
namespace Match.Tournament
{
	public interface IConfigPrivate
	{
		int KillSwitch { get; set; }
	}
}

/*
 * Writable KillSwitch; a class that implements this and IConfig can back both with one property.
 */
namespace Match.Tournament
{
	public interface IConfigPrivate
	{
		int KillSwitch { get; set; }
	}
}

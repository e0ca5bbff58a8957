/*
 * Remote data sources: Legacy = 0 or BrainCloud.
 */
namespace Match
{
	public enum RemoteSource
	{
		Legacy,
		BrainCloud
	}
}

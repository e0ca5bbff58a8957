/*
 * Fetches server time asynchronously, returning the Response together with the time as a long.
 */
using System.Threading.Tasks;

namespace Match
{
	public interface IServerTimeSource
	{
		Task<(Response response, long time)> GetTimeAsync();
	}
}

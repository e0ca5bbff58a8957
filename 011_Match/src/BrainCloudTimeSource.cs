using System.Threading.Tasks;

namespace Match
{
	/// <summary>
	/// The server time from the backend's time service, as a task that completes when the service answers.
	/// </summary>
	public class BrainCloudTimeSource : IServerTimeSource
	{
		public static readonly BrainCloudTimeSource Instance = new BrainCloudTimeSource();

		public Task<(Response response, long time)> GetTimeAsync()
		{
			var completion = new TaskCompletionSource<(Response response, long time)>();
			The.BrainCloud.TimeServerApi.GetTime(result => completion.TrySetResult(result));
			return completion.Task;
		}
	}
}

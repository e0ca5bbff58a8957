/*
 * Shows the active time source, server time, local time, uptime and the last BrainCloud time query
 * result. Update also starts a new BrainCloud query whenever no task tagged by this mode is still
 * running.
 */
using System;
using System.Threading.Tasks;
using Lime;

namespace Match.Overlay.Modes
{
	public class TimerServer : OverlayMode
	{
		/// <summary>
		/// Written by the async query and read each frame; Description stays null, so nothing
		/// follows the label until the first query finishes.
		/// </summary>
		readonly TimeServerStatus brainCloudTimeServerStatus = new TimeServerStatus();
		readonly object updateTaskTag = new object();
		
		public TimerServer() : base("TimerServer")
		{
		}
		
		public override void Update(float delta)
		{
			AddInfoString("Implementation: " + TimeServer.GetServerTimeSource().GetType().Name);
			AddInfoString($"Current Time: {TimeServer.GetTime()}");
			AddInfoString($"Current Local Time: {TimeServer.GetLocalTime()}");
			AddInfoString("BrainCloud Server Time: " + brainCloudTimeServerStatus.Description);
			AddInfoString($"Uptime: {The.Progress.Uptime}");
			UpdateLegacyAndBrainCloudTime();
		}
		
		void UpdateLegacyAndBrainCloudTime()
		{
			// The tag check keeps at most one query in flight across frames.
			if (The.World.Tasks.AnyTagged(updateTaskTag))
			{
				return;
			}
			The.World.Tasks.Add(Toolbox.YieldUntilIsCompleted(Update(BrainCloudTimeSource.Instance, brainCloudTimeServerStatus)), updateTaskTag);

			static async System.Threading.Tasks.Task Update(IServerTimeSource implementation, TimeServerStatus status)
			{
				var (response, newTime) = await implementation.GetTimeAsync();
				if (response.IsSuccess)
				{
					// The returned time is multiplied by 1000 before the millisecond conversion,
					// so it is treated as seconds.
					status.Description = $"{Toolbox.DateTimeFromUnixTimeMilliseconds(newTime * 1000)} | {newTime}";
				}
				else
				{
					status.Description = $"{response.Type} | {response.InternalReasonCode} | {response.ErrorMessage}";
				}
			}
		}

		class TimeServerStatus
		{
			public string Description;
		}
	}
}

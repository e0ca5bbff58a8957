/*
 * Runs the shared notification check as an Android job: the check runs on a thread-pool task, and
 * the job is reported finished once that task ends, whether or not it failed.
 */
using Android.App.Job;
using Android.App;
using Lime;
using Task = System.Threading.Tasks.Task;

namespace TravelMatch.Android
{
	[Service(Permission = "android.permission.BIND_JOB_SERVICE", Enabled = true, Exported = true)]
	public class NotificationJobService : JobService
	{
		public const int JobId = 1;

		public override bool OnStartJob (JobParameters jobParameters)
		{
			Logger.Write ("[NotificationService] OnStartJob");

			Task.Run (() => NotificationScheduler.CheckForNotifications (this)).ContinueWith (t => JobFinished (jobParameters, false));


			// Returning true tells the system work continues after return; JobFinished ends the
			// job and asks for no reschedule.
			return true;
		}

		public override bool OnStopJob (JobParameters jobParameters)
		{
			Logger.Write ("[NotificationService] OnStopJob");
			return false;
		}
	}
}

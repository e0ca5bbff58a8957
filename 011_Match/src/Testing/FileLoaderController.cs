using System;
using System.Collections.Generic;
using Lime;

namespace Match.Testing
{
	/// <summary>The buttons of a test file loader; a pressed button runs its task on the model, one task at a time.</summary>
	public abstract class FileLoaderController
	{
		protected readonly IFileLoaderModel LoaderModel;
		public List<ButtonSetting> ButtonSettings { get; protected set; }
		private string runningTask;

		protected FileLoaderController(IFileLoaderModel loaderModel)
		{
			LoaderModel = loaderModel;
		}

		/// <summary>Ignored while another task runs; a failure goes to the log under the button's label.</summary>
		protected void RunTask(string label, Func<TaskResult<FileLoaderContext>, IEnumerator<object>> task)
		{
			if (runningTask == null) {
				runningTask = label;
				The.World.Tasks.Add(RunTaskTask(task));
			}
		}

		private IEnumerator<object> RunTaskTask(Func<TaskResult<FileLoaderContext>, IEnumerator<object>> task)
		{
			var context = new TaskResult<FileLoaderContext> { Value = new FileLoaderContext() };
			yield return task(context);
			if (context.Value.HasError) {
				Logger.Write(runningTask + ": " + context.Value.ErrorMessage);
			}
			runningTask = null;
		}
	}
}

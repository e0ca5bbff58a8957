/*
 * Sets up a file-loader panel for exported profiles with three buttons, each running one of the
 * model's list-loading tasks for local storage, remote storage or both.
 */
using Lime;

namespace Match.Testing;

public sealed class BrainCloudProfileLoaderController : FileLoaderController
{
	public BrainCloudProfileLoaderController(BrainCloudProfileLoaderModel loaderModel) : base(loaderModel)
	{
		ButtonSettings = new([
			new ButtonSetting("Load from local storage", label => RunTask(label, loaderModel.LoadLocalFileListTask)),
			new ButtonSetting("Load from remote storage", label => RunTask(label, loaderModel.LoadRemoteFileListTask)),
			new ButtonSetting("Load both storages", label => RunTask(label, loaderModel.LoadBothFileListTask)),
		]);
	}
}

/*
 * Sets up a file-loader panel for bundle diffs with four buttons: three run the model's
 * list-loading tasks for local, remote or both storages, and one toggles other platforms.
 */
using Lime;

namespace Match.Testing;

public sealed class BundlesDiffLoaderController : FileLoaderController
{
	public BundlesDiffLoaderController(BundlesDiffLoaderModel loaderModel) : base(loaderModel)
	{
		ButtonSettings = new([
			new ButtonSetting("Load from local storage", label => RunTask(label, loaderModel.LoadLocalFileListTask)),
			new ButtonSetting("Load from remote storage", label => RunTask(label, loaderModel.LoadRemoteFileListTask)),
			new ButtonSetting("Load both storages", label => RunTask(label, loaderModel.LoadBothFileListTask)),
			new ButtonSetting("Show/Hide other platforms", label => RunTask(label, loaderModel.ToggleOtherPlatforms)),
		]);
	}
}

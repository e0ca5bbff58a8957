/*
 * Base start-level dialog not tied to a city: Build creates the subtype, fills the shared data,
 * shows the dialog and then runs the initializer's hooks in order.
 */
using Lime;
using Application = Lime.Application;

namespace Match.ScreensAndDialogs.StartLevelDialog
{
	public class CityIndependentStartLevelDialog : Dialog
	{
		protected StartLevelDialogData data;

		protected virtual StartLevelDialogInitializer startLevelDialogInitializer { get; } = new StartLevelDialogInitializer();

		protected CityIndependentStartLevelDialog(string path) : base(path, "Show", Layer.Dialog, true, DataTracking.PurchaseLocation.None)
		{
		}

		public CityIndependentStartLevelDialog() : this("Shell/StartLevelDialogNEW")
		{
		}

		public static T Build<T>(StartLevelDialogData data) where T : CityIndependentStartLevelDialog, new()
		{
			T val = new T();
			val.data = data;
			// PreInit must run before Initialize, because it writes the dialog, root and level
			// values into the data the initializer receives.
			val.PreInit();
			val.startLevelDialogInitializer.Initialize(data);
			val.Show("Show");
			val.startLevelDialogInitializer.OnShowing();
			val.startLevelDialogInitializer.AfterShow();
			return val;
		}

		protected virtual void PreInit()
		{
			data.Dialog = this;
			data.Root = base.Root;
			// The level index is fixed at 1 here; subclasses can override PreInit to change these
			// values.
			data.LevelIndex = 1;
			data.CornerstoneNum = Mathf.RandomInt(int.MaxValue);
		}
	}
}

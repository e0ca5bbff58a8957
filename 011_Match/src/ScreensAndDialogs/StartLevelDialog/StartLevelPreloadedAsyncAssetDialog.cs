/*
 * Base for the start-level dialog, which can reuse a scene preloaded in a static slot. The
 * constructor takes the preloaded asset if there is one, otherwise it loads by path, and then
 * clears the slot. Close starts the next preload. InitializeTask fills data.Root and data.Dialog
 * before calling the initializer. Showing, after-show, back button and close are forwarded to
 * StartLevelDialogInitializer. Attaching a DLC bundle discards any preloaded scene.
 */
using System;
using System.Collections.Generic;
using Lime;
using RainbowDash;

namespace Match.ScreensAndDialogs.StartLevelDialog;

public abstract class StartLevelPreloadedAsyncAssetDialog : AsyncDialog
{
	public const string Path = "Shell/StartLevelDialogNEW";

	protected StartLevelDialogData data;

	/// <summary>
	/// Shared by all instances; null when nothing is preloaded or the asset was consumed.
	/// </summary>
	private static DialogAssetLoader preloadingAsset;

	private Vector2 originalPosition;

	protected virtual StartLevelDialogInitializer StartLevelDialogInitializer { get; set; }

	protected StartLevelPreloadedAsyncAssetDialog(StartLevelDialogData data, bool shouldShade = true)
		: base((preloadingAsset != null) ? RequestInitializeForPreloaded(preloadingAsset) : RequestInitializeForPath("Shell/StartLevelDialogNEW"), "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None, true, shouldShade)
	{
		// The base call has already taken the asset, so the slot is cleared to keep the next
		// dialog from reusing it.
		preloadingAsset = null;
		this.data = data;
		Showing += delegate
		{
			StartLevelDialogInitializer.OnShowing();
		};
	}

	static StartLevelPreloadedAsyncAssetDialog()
	{
		// Once a bundle is attached, the preloaded scene is dropped, so the next dialog loads the
		// path again.
		DLCBundle.BundleAttached += delegate
		{
			DisposeAsset();
		};
	}

	protected override IEnumerator<object> InitializeTask()
	{
		// Set before Initialize because the initializer reaches widgets through data.Root.
		data.Root = Root;
		data.Dialog = this;
		StartLevelDialogInitializer.Initialize(data);
		yield break;
	}

	protected override bool HandleAndroidBackButton()
	{
		StartLevelDialogInitializer.BackButton_Clicked();
		return true;
	}

	protected override void AfterShow()
	{
		base.AfterShow();
		StartLevelDialogInitializer.AfterShow();
	}

	protected override string GetCustomRotationAnimation()
	{
		// This matches a landscape ratio of 1.5, since 1/1.5 is about 0.66667, within 0.0001 of
		// 0.6666.
		if (The.Application.IsPortraitOrientation && Math.Abs(1f / The.Application.LandscapeAspectRatio - 0.6666) < 0.0001)
		{
			return "iPhone4SPortrait";
		}
		return base.GetCustomRotationAnimation();
	}

	protected override void OnOrientationChanged()
	{
		data.HighscoresPanel?.OrientationChanged();
		base.OnOrientationChanged();
	}

	private void SetTierCheatHandler(int t)
	{
		CityData city = data.City.Data(The.Progress);
		// For an unfinished level, tier 0 is ignored. Other tiers first grow the stats lists with
		// empty entries until the indices exist. A completed level is expected to have its entries
		// already.
		if (!city.IsLevelCompleted(data.LevelIndex, data.SubLevelIndex))
		{
			if (t == 0)
			{
				return;
			}
			while (city.Levels.Count <= data.LevelIndex)
			{
				city.Levels.Add(new LevelStats());
			}
			if (data.SubLevelIndex >= 0)
			{
				if (city.Levels[data.LevelIndex].BranchLevels == null)
				{
					city.Levels[data.LevelIndex].BranchLevels = new List<LevelStats>();
				}
				while (city.Levels[data.LevelIndex].BranchLevels.Count <= data.SubLevelIndex)
				{
					city.Levels[data.LevelIndex].BranchLevels.Add(new LevelStats());
				}
			}
		}
		// A negative sub-index selects the main level's stats.
		LevelStats levelStats = ((data.SubLevelIndex < 0) ? city.Levels[data.LevelIndex] : city.Levels[data.LevelIndex].BranchLevels[data.SubLevelIndex]);
		levelStats.rating = t;
		// The dialog is closed and then reopened, so it is rebuilt with the new rating.
		data.Closed = true;
		Close();
		data.OnReopen();
	}

	public override void FillDebugMenuItems(Menu menu)
	{
		Section section = menu.Section("Main");
		section.Item("Get many Boosts", StartLevelDialogInitializer.GetManyBoostsCheat, null, false, Platform.All);
		// Labels mark the current tier. The replay item goes through data.SetTierCheatHandler,
		// while the other three items use the private handler.
		if (data.SetTierCheatHandler != null)
		{
			int normalLevelTier = data.NormalLevelTier;
			Section tierSection = menu.Section("Set Current Tier");
			tierSection.Item((normalLevelTier == 0) ? "Tier 1 (current)" : "Tier 1", delegate
			{
				SetTierCheatHandler(0);
			}, null, false, Platform.All);
			tierSection.Item((normalLevelTier == 1) ? "Tier 2 (current)" : "Tier 2", delegate
			{
				SetTierCheatHandler(1);
			}, null, false, Platform.All);
			tierSection.Item((normalLevelTier == 2) ? "Tier 3 (current)" : "Tier 3", delegate
			{
				SetTierCheatHandler(2);
			}, null, false, Platform.All);
			tierSection.Item((normalLevelTier == 3) ? "Tier 3 replay (current)" : "Tier 3 replay", delegate
			{
				data.SetTierCheatHandler(3);
			}, null, false, Platform.All);
		}
		section.Item("Reset BoosterSuggestion cooldown", delegate
		{
			The.Progress.PreLevelBoosterHighlightStats ??= new PreLevelBoosterHighlight();
			The.Progress.PreLevelBoosterHighlightStats.LastTimeShowed = DateTime.MinValue;
		}, null, false, Platform.All);
		base.FillDebugMenuItems(menu);
	}

	public static WaitPredicate PreloadAsset()
	{
		// Reuses an existing loader, so repeated calls share one load.
		preloadingAsset ??= new DialogAssetLoader("Shell/StartLevelDialogNEW");
		return preloadingAsset.LoadAsync();
	}

	public static void DisposeAsset()
	{
		if (preloadingAsset == null)
		{
			return;
		}
		if (preloadingAsset.IsLoaded)
		{
			// A loaded scene is disposed now. A pending one is disposed once its main-thread
			// initialization delivers the node.
			preloadingAsset.Asset.UnlinkAndDispose();
		}
		else
		{
			preloadingAsset.InitializeOnMainThread += delegate(Frame node)
			{
				node.Dispose();
			};
		}
		preloadingAsset = null;
	}

	public override void Close(string animation)
	{
		// Unsubscribed here so the wheel event no longer reaches this dialog's initializer after
		// close.
		WheelOfFortuneFree.OnBoosterGifted -= StartLevelDialogInitializer.OnWheelOfFortuneUsed;
		data.Locker?.Dispose();
		data.Locker = null;
		data.TutorialDialog?.Dispose();
		// Starts preloading the scene for the next start-level dialog.
		PreloadAsset();
		base.Close(animation);
	}

	public override void Close()
	{
		Close("Hide");
	}
}

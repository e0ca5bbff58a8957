/*
 * Asks before leaving the pre-level dialog and warns that a bonus will be lost. BtnOk only hides
 * the dialog; BtnClose hides it and then calls onOk if one was given. Extra moves take precedence
 * over a rewarded-video booster in the title. With neither, the title names the coin reward.
 */
using System;
using Lime;
using Match.Advertisement;

namespace Match.ScreensAndDialogs.StartLevelDialog;

public class StartLevelExitConfirmationDialog : Dialog
{
	public StartLevelExitConfirmationDialog(Action onOk, bool isHard, bool extraMoves, BoosterType? rewardedVideoBooster)
		: base("Shell/ExitConfirmationPreLevel", "Show")
	{
		base.Root["BtnOk"].Clicked = delegate
		{
			Hide();
		};
		base.Root["BtnClose"].Clicked = delegate
		{
			Hide();
			onOk?.Invoke();
		};
		if (isHard)
		{
			Toolbox.ApplyHardLevelDecoration(base.Root);
		}
		string bonus = (extraMoves ? "[49]+5 Moves" : (rewardedVideoBooster.HasValue ? Boosters.GetLocalization(rewardedVideoBooster.Value) : null));
		((Widget)base.Root.Find<RichText>("Title")).Text = ((bonus == null) ? "[24480]If you quit now,\n you will lose <sp>{0} coins</sp> bonus!".Localize(StartOfLevelMultiplierAdvertisement.GetRewardText(false)) : "[27362]If you quit now, you will lose your bonus: <sp>{0}</sp>".Localize(bonus));
	}

	protected override bool HandleAndroidBackButton()
	{
		// Back only hides the dialog and never calls onOk.
		Hide();
		return true;
	}
}

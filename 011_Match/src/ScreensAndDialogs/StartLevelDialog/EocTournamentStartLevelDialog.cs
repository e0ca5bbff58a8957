/*
 * Start-level dialog for the EoC tournament, loaded from its own scene path. PreInit tags the
 * shared data with the tournament city, the root and this dialog before
 * EocTournamentStartLevelDialogInitializer fills it, and Close releases what setup acquired.
 */
using JetBrains.Annotations;
using Lime;
using Match.Tutorial;

namespace Match.ScreensAndDialogs.StartLevelDialog
{
	public class EocTournamentStartLevelDialog : CityIndependentStartLevelDialog
	{
		[NotNull]
		protected override StartLevelDialogInitializer startLevelDialogInitializer { get; } =
			new EocTournamentStartLevelDialogInitializer();

		public EocTournamentStartLevelDialog() : base("Shell/Events/EoCTournament/EoCStartLevelDialog")
		{
		}

		protected override void PreInit()
		{
			data.City = City.EoCTournament;
			data.Root = Root;
			data.Dialog = this;
			data.EocTournamentLevel = true;
		}

		public override void Close(string animation)
		{
			// Unhooks the handler the initializer subscribed, then releases the locker and the
			// tutorial dialog before the base close runs.
			WheelOfFortuneFree.OnBoosterGifted -= startLevelDialogInitializer.OnWheelOfFortuneUsed;
			data.Locker?.Dispose();
			data.Locker = null;
			data.TutorialDialog?.Dispose();
			base.Close(animation);
		}

		public override void Close()
		{
			Close("Hide");
		}

		/// <summary>
		/// The Android back button acts like the dialog's back button, and the press is reported as
		/// handled.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			startLevelDialogInitializer.BackButton_Clicked();
			return true;
		}

		protected override void AfterShow()
		{
			base.AfterShow();
			// Tutorials and the surprise reward run as a task on the root after the base show, and
			// then the locker is released.
			Root.Tasks.Add(startLevelDialogInitializer.ShowTutorialsAndSurpriseReward);
			data.Locker?.Dispose();
			data.Locker = null;
		}

		protected override string GetCustomRotationAnimation()
		{
			// The current scene was made for iPhone 4 so we had to make this exception
			if (The.Application.IsPortraitOrientation
			    && System.Math.Abs(1 / The.Application.LandscapeAspectRatio - 0.6666) < 0.0001)
			{
				return "iPhone4SPortrait";
			}

			return base.GetCustomRotationAnimation();
		}
		protected override void OnOrientationChanged()
		{
			data?.HighscoresPanel?.OrientationChanged();

			base.OnOrientationChanged();
		}
	}
}

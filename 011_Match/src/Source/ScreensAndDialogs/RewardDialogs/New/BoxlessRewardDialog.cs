/*
 * Reward dialog without a chest that shows the rewards, an optional description and a claim
 * button. It uses a default scene and background unless paths are given. After the base
 * initialization it sets the text, plays the intro animations and closes when claim is pressed.
 * Background rendering and updating are disabled while it is shown.
 */
using Lime;
using System.Collections.Generic;
using Match.RewardDialogs.New;

namespace Match.Source.ScreensAndDialogs.RewardDialogs.New
{
	public class BoxlessRewardDialog : BasicRewardDialog
	{
		private const string scenePath = "Shell/BoxlessRewardDialog.Sam";
		private const string backgroundPath = "Shell/UiScenes/CoolShadeLess";
		private Widget buttonClaim;
		private Widget hudBottomBar;
		private IText descriptionText;

		/// <summary>
		/// Must be set before initialization runs; it is applied only once, in InitializeTask.
		/// </summary>
		public string Description;

		protected override bool DisableBackgroundRendering => true;
		protected override bool DisableBackgroundUpdating => true;

		public BoxlessRewardDialog(IEnumerable<ChestBonus> rewards, bool showManually = false)
			: this(scenePath, backgroundPath, rewards, showManually)
		{
		}

		public BoxlessRewardDialog(string scenePath, string backgroundPath, IEnumerable<ChestBonus> rewards, bool showManually = false)
			: base(scenePath, rewards, backgroundPath, showManually)
		{
			RewardClicked += OnRewardButtonClick;
			StartLoading();
		}

		protected override IEnumerator<object> InitializeTask()
		{
			// Waits for the base initialization first, because boxRewardItems and the scene
			// widgets used below come from it.
			yield return base.InitializeTask();
			descriptionText = Root["DialogGroup/TextGroup/Text"] as IText;
			buttonClaim = Root["Dialog/BtnOk"];
			hudBottomBar = Root["HUDBarBott"];

			if (Description != null)
			{
				descriptionText.Text = Description;
			}

			hudBottomBar.RunAnimation("Shown");
			Root["TextGroup"].RunAnimation("StartRewardAnim");
			// The marker is picked by reward count, for example "Get3" for three items;
			// TryRunAnimation lets a count with no marker pass.
			Root["Rewards"].TryRunAnimation($"Get{boxRewardItems.Length}");
			Root["Dialog"].RunAnimation("ShowClaim");

			buttonClaim.Clicked += OnClaimButtonClicked;
		}

		private void OnClaimButtonClicked()
		{
			// The handler unhooks itself before closing, so repeated taps close the dialog only
			// once.
			buttonClaim.Clicked -= OnClaimButtonClicked;
			Close();
		}
	}
}

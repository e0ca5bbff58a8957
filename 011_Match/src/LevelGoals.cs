/*
 * Shows a level's goals before play and picks the host character's skin and decorations from the
 * level and the city. It loads from a preloaded loader when one is given, and otherwise from the
 * scene path. InitializeTask fills the goal panel and may swap the default character for a
 * city-specific one or for a level's override animation. After showing, a 1.5 s timer starts; the
 * dialog closes itself when the timer runs out or on a mouse press, and Close then invokes Closed.
 */
using System;
using Lime;
using Match.ScreensAndDialogs.Map;
using TravelMatch.Types;
using TravelMatch.Types.Sam;
using Yuzu;
using Match.ScreensAndDialogs.GameScreen;
using System.Collections.Generic;
using TravelMatch.Types.Configs;

namespace Match
{
	public class LevelGoals : AsyncDialog
	{
		public Action Closed;

		/// <summary>
		/// Seconds left before auto-close. It is positive only between AfterShow and Close, and
		/// Update counts it down.
		/// </summary>
		float timer;
		private readonly LevelInfo levelInfo;
		private readonly bool isEocTournament;
		private readonly City city;
		readonly GoalsPanelFiller goalsPanelFiller;
		/// <summary>
		/// Index into the city's SO config list; -1 falls back to the override or default character
		/// path.
		/// </summary>
		readonly int soLevelIndex;

		public LevelGoals(
			DialogAssetLoader loader,
			City city,
			LevelInfo levelInfo,
			GoalsPanelFiller goalsPanelFiller,
			int soLevelIndex,
			bool isEocTournament = false,
			string showAnimation = "Show")
			: base(
				loader != null
					? AsyncDialog.RequestInitializeForPreloaded(loader)
					: AsyncDialog.RequestInitializeForPath("Shell/LevelGoals.Sam"),
				showAnimation)
		{
			this.isEocTournament = isEocTournament;
			this.levelInfo = levelInfo;
			this.city = city;
			this.goalsPanelFiller = goalsPanelFiller;
			this.soLevelIndex = soLevelIndex;
		}

		protected override IEnumerator<object> InitializeTask()
		{
			var isHardLevel = levelInfo.IsHard;
			// The tournament skin wins over the hard-level skin, which wins over the city's own
			// skin.
			var skin = isEocTournament ? SamSkin.EoCTournament : isHardLevel ? SamSkin.GodMode : (SamSkin)city.GetSamSkin();
			Root.Find<SamWidget>("Sam").Skin = skin;
			if (isHardLevel) {
				Root["HardLevel"].Visible = true;
				Root.ApplyHardLevelDecoration();
			}
			if (isEocTournament) {
				Root.ApplyEoCTournamentDecoration();
			}
			Root.Updating += Update;
			goalsPanelFiller.FillGoalPanel(Root, true);
			// Everest cities skip every character change unless Everest.AllowSecretaryGroup is
			// set.
			if (!(city.IsEverest() && !Everest.AllowSecretaryGroup)) {
				if (city.UsingNewLVLRotation() && soLevelIndex != -1) {
					Root["Sam"].Visible = false;

					var secretaryGroup = Root["SecretaryGroupNew"];
					var so = city.GetSOConfigs()[soLevelIndex];
					Frame characterNode;
					// A separate scene holds one character and plays Def; otherwise a shared scene
					// selects the character by its animation name.
					if (city.UsingSeparateCharacterScenes()) {
						characterNode = (Lime.Frame)Node.Load(city.GetCharacterScenePath(so.Character));
						characterNode.RunAnimation("Def");
					} else {
						characterNode = (Lime.Frame)Node.Load(city.GetCharactersScenePath());
						characterNode.RunAnimation(so.Character);
					}

					if (city == City.Halloween2018 || city == City.Halloween2021 || city == City.Halloween2024) { 
						Halloween2018.TransformCharacterForDialogs(characterNode);

						(secretaryGroup as Frame).ClipByWidget = Root["ClippingGroup"];
						(secretaryGroup as Frame).ClipChildren = ClipMethod.ScissorTest;
					}

					// When the character scene has this marker, a zero-length update applies the
					// current animation, so the marker's position is current before it is copied
					// onto the character.
					var fixNode = characterNode.TryFind<Widget>("FixPositionOnLevelGoals");
					if (fixNode != null) {
						characterNode.Update(0);
						characterNode.Position = fixNode.Position;
					}

					secretaryGroup.PushNode(characterNode);
					secretaryGroup.Visible = true;
				} else if (!string.IsNullOrEmpty(levelInfo.secretaryOverride)) {
					var realAnimation = city.ConvertLegacySecretaryOverrides(levelInfo.secretaryOverride);
					var secretaryGroup = Root["SecretaryGroup"];
					Root["Sam"].Visible = false;
					secretaryGroup.Visible = true;
					secretaryGroup.RunAnimation(realAnimation);
					if (city == City.BBQParty || city == City.BBQParty2_ || city == City.BBQParty3_ || city == City.BBQParty2023 || city == City.BBQParty2024) {
						(secretaryGroup as Frame).ClipChildren = ClipMethod.ScissorTest;
					}
					if (Toolbox.IsSkinEnabled(Skins.Carnival)) {
						// Adds the Carnival variant of the chosen animation when the skin is on;
						// TryRunAnimation tolerates a scene without that variant.
						secretaryGroup.TryRunAnimation("Carnival" + realAnimation);
					}
				} else {
					Root["SecretaryGroup"].Visible = false;
				}
			}
			Root["LvlTypeClearCells"].Visible = levelInfo.cellBreakAnimationOnLevelGoals;
			(Root["Title"] as IText).OverflowMode = TextOverflowMode.Minify;
			yield break;
		}

		protected override void AfterShow()
		{
			base.AfterShow();
			timer = 1.5f;
		}

		public override void Close()
		{
			if (isEocTournament) {
				var animation = "HideEoC";
				// Closing while the timer still runs, for example after a tap 0.5 s into the 1.5
				// s, plays the faster EoC hide.
				if (timer > 0) {
					animation = "HideEoC_SpeedUp";
				}
				base.Close(animation);
			} else {
				base.Close();
			}
			// Zeroed so Update stops counting down and cannot close the dialog a second time.
			timer = 0;
			Closed.SafeInvoke();
		}

		private void Update(float delta)
		{
			if (timer > 0) {
				timer -= delta;
				// A press closes early, but only once AfterShow has started the timer.
				if (timer <= 0 || Root.Input.WasMousePressed(0)) {
					Close();
				}
			}
		}

		public Widget GetEoCTournamentFlyingStarsAnimation()
		{
			return Root["EoCTournamentFlyingStarsAnimation"];
		}
	}
}

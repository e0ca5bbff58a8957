/*
 * Shows the league ladder for the local player: it names each league from the config's lowest to
 * highest, marks the current one and sets the portrait. When newLeague is passed, comparing it
 * with the current league picks the demotion, unchanged, champion or promotion texts, and
 * ChangeLeagueTask animates the move. Without it, only a description of the current league is
 * shown. A tap closes the dialog once it is shown and no league animation is running.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.Tournament;
using Yuzu;

namespace Match.ScreensAndDialogs
{
	public class TournamentLeaguesDialog : Dialog
	{
		enum ChangeLeagueState
		{
			NotChanged,
			Promotion,
			Demotion,
			Champion
		}

		/// <summary>
		/// newLeague of -1 means there is no league change to present.
		/// </summary>
		public TournamentLeaguesDialog(TournamentProgress tournamentProgress, int newLeague = -1) : base ("Shell/Events/Tournament/TournamentLeaguesDialog", "Show", Layer.Dialog, false)
		{
			for (int i = The.EventManager.ActualTournament.Config.LowestLeague; i <= The.EventManager.ActualTournament.Config.HighestLeague; i++) {
				// TryFind skips leagues that have no widget in the scene.
				var w = Root.TryFind<Widget> ($"League_{i}/Text");
				if (w != null) {
					w.Text = The.EventManager.ActualTournament.GetLocalizedLeagueName (i,"");
				}
			}


			Root.Updated += Update;

			var leftPortrait = Root ["PortraitCurrentLeagueGroup"];
			leftPortrait ["PortraitCurrentLeague"].RunAnimation (tournamentProgress.LocalPlayer.League.ToString(), null);
			leftPortrait ["Text"].Text = The.EventManager.ActualTournament.GetLocalizedLeagueName (tournamentProgress.LocalPlayer.League,"");

			// w0 is the current league's widget, which ChangeLeagueTask later hides or celebrates.
			var w0 = Root ["League_" + tournamentProgress.LocalPlayer.League];
			w0.RunAnimation ("Shown");


			Widget w1 = null;
			var toChangeState = ChangeLeagueState.NotChanged;
			Widget titleText = Root ["Title"];
			if (newLeague != -1) {
				// The switch cases -1, 0 and 1 stand for a lower, the same and a higher league.
				int typeOfChanging = newLeague.CompareTo (tournamentProgress.LocalPlayer.League);

				string descriptionText = string.Empty;

				switch (typeOfChanging) {
					case -1:
						descriptionText = "[18421]Your league was changed to {0} league!".Localize (The.EventManager.ActualTournament.GetLocalizedLeagueName (newLeague, "B"));
						titleText.Text = "[18426]Demotion";
						toChangeState = ChangeLeagueState.Demotion;
						break;
					case 0:
						// With an unchanged league, a champion rank takes priority over the
						// max-league text, and that over the plain league text.
						if (The.EventManager.ActualTournament.IsChampionRank (tournamentProgress.LocalPlayer.League, The.EventManager.ActualTournament.GetPlayerRank(tournamentProgress))) {
							descriptionText = "[18424] You're Champion!";
							titleText.Text = "[18427]Champion!";
							toChangeState = ChangeLeagueState.Champion;
						} else if (The.EventManager.ActualTournament.IsMaxLeague (tournamentProgress.LocalPlayer.League)) { //not champion But max league
							descriptionText = "[18432] You're in {0} league (still max league but not champion)".Localize (The.EventManager.ActualTournament.GetLocalizedLeagueName (tournamentProgress.LocalPlayer.League,"T"));
							titleText.Text = "[18418]{0} League".Localize (The.EventManager.ActualTournament.GetLocalizedLeagueName (tournamentProgress.LocalPlayer.League,"I"));
							toChangeState = ChangeLeagueState.NotChanged;
						} else {
							descriptionText = "[18420]You're in {0} league!".Localize (The.EventManager.ActualTournament.GetLocalizedLeagueName (newLeague,"T"));
							titleText.Text = "[18418]{0} League".Localize (The.EventManager.ActualTournament.GetLocalizedLeagueName (newLeague, "I"));
							toChangeState = ChangeLeagueState.NotChanged;
						}
						break;
					case 1:
						descriptionText = "[18419]Congratulations! You have been promoted to {0} league!".Localize (The.EventManager.ActualTournament.GetLocalizedLeagueName (newLeague, "B"));
						titleText.Text = "[18428]Promotion!";
						toChangeState = ChangeLeagueState.Promotion;
						break;
				}

				Root ["DescriptionText"].Text = descriptionText;
				w1 = Root ["League_" + newLeague];
				// Blocks tap-to-close until ChangeLeagueTask clears it.
				isPlayingPromoAnimation = true;
				Root.Tasks.Add (ChangeLeagueTask (w0, w1, toChangeState, leftPortrait,newLeague));
			} else {
				if (The.EventManager.ActualTournament.IsMaxLeague (tournamentProgress.LocalPlayer.League)) { // max league but not champion
					Root ["DescriptionText"].Text = "[18431]You're in {0} league (highest league but not a champion!)".Localize(The.EventManager.ActualTournament.GetLocalizedLeagueName (tournamentProgress.LocalPlayer.League,"T"));
				}
				else {
					Root ["DescriptionText"].Text = "[18413] You're in {0} League! Place in the promotion zone to move up the ranks and face tougher opponents. The higher the league, the better the reward!".Localize(The.EventManager.ActualTournament.GetLocalizedLeagueName (tournamentProgress.LocalPlayer.League,"T"));
				}
			}
		}

		IEnumerator<object> ChangePortraitLeagueTask(Widget portraitWidget, int newLeague, bool promotion)
		{
			// Waits until the dialog is shown, plus 0.2 s, then plays the portrait animation. The
			// marker's CustomAction swaps the cup and the league name when the animation reaches
			// that marker.
			while (!IsShown) {
				yield return null;
			}

			yield return 0.2f;

			if (promotion) {
				portraitWidget.RunAnimation ("Promotion");

				portraitWidget.DefaultAnimation.Markers ["PromotionChangeCupHere"].CustomAction = () => {
					portraitWidget ["PortraitCurrentLeague"].RunAnimation (newLeague.ToString());
					portraitWidget ["Text"].Text = The.EventManager.ActualTournament.GetLocalizedLeagueName (newLeague,"");
				};

			} else {
				portraitWidget.RunAnimation ("Demotion");

				portraitWidget.DefaultAnimation.Markers ["DemotionChangeCupHere"].CustomAction = () => {
					portraitWidget ["PortraitCurrentLeague"].RunAnimation (newLeague.ToString());
					portraitWidget ["Text"].Text = The.EventManager.ActualTournament.GetLocalizedLeagueName (newLeague,"");
				};
			}

		}

		IEnumerator<object> ChangeLeagueTask(Node w0, Node w1, ChangeLeagueState changeLeagueState, Widget portraitWidget, int newLeague)
		{
			while (!IsShown) {
				yield return null;
			}

			// SalutesGroup is raised to layer 99 so the celebration is drawn above the league
			// widgets.
			yield return 0.2f;
			(Root ["SalutesGroup"] as Node).Layer = 99;

			switch (changeLeagueState) {
				case ChangeLeagueState.NotChanged:
					w0.RunAnimation ("NotChanged");
					// Yielding a node waits for its running animation to end before the next step.
					yield return w0;
					break;
				case ChangeLeagueState.Champion:
					w0.RunAnimation ("Champion");
					yield return w0;
					(Root ["SalutesGroup"] as Node).RunAnimation ("Promotion");
					(Root ["FireworkGroup"] as Node).RunAnimation ("Promotion");
					break;
				default:
					// The old league hides and then the new one plays Promotion or Demotion, each
					// on layer 99 only while it animates. The portrait change runs as its own
					// task, so it may still be playing after the flag below is cleared.
					w0.RunAnimation ("Hide");
					w0.Layer = 99;
					yield return w0;
					w0.Layer = 0;
					w1.RunAnimation (changeLeagueState == ChangeLeagueState.Promotion ? "Promotion" : "Demotion");
					w1.Layer = 99;
					yield return w1;
					w1.Layer = 0;
					Root.Tasks.Add (ChangePortraitLeagueTask (portraitWidget, newLeague, changeLeagueState == ChangeLeagueState.Promotion));

					// Only promotions add salutes and fireworks, 0.2 s after the new league's
					// animation.
					if (changeLeagueState == ChangeLeagueState.Promotion) {
						yield return 0.2f;
						(Root ["SalutesGroup"] as Node).RunAnimation ("Promotion");
						(Root ["FireworkGroup"] as Node).RunAnimation ("Promotion");
					}
					break;
			}
			isPlayingPromoAnimation = false;
		}

		/// <summary>
		/// True while ChangeLeagueTask runs, so Update ignores taps until then.
		/// </summary>
		bool isPlayingPromoAnimation = false;
		
		void Update(float dt)
		{
			// Closes when the first touch is released, but only once IsShown is true and no league
			// animation is playing.
			if (Window.Current.Input.WasKeyReleased (Key.Touch0) && IsShown && !isPlayingPromoAnimation) {
				Close ();
			}
		}
	}
}

/*
 * A tournament promotion that plays the given goal type's animation on several widgets, animates
 * the medal between mark and line views, and opens a TournamentDiagram when the medal is tapped.
 * It subscribes to SocialManager.ProgressLoaded so the dialog closes when progress loads. The
 * overridden Close sets closing and unsubscribes, so every exit path detaches that handler.
 * Close(bool) reports the accept choice and the hide flag once before closing.
 */
using System.Collections.Generic;
using Lime;
using System.Collections;
using Match.Tutorial;

namespace Match
{
	using ScreensAndDialogs;
	using Social;
	using Tournament;

	public class PromoTournament : Dialog
	{
		public delegate void CloseHandler(bool accepted, bool hideRemainder);

		CloseHandler onClose;

		bool closing;

		bool hideRemainder;

		protected override bool DisableBackgroundRendering => true;
		protected override bool DisableBackgroundUpdating => true;
		bool diagramShown = false;
		bool needSwitch;

		public PromoTournament(TournamentGoalType goalType, CloseHandler onClose, bool hideCheckGroup = false, string scenePath = "Shell/Events/Tournament/PromoTournament")
			: base(scenePath)
		{
			this.onClose = onClose;
			Root["CityName"].Text = "[16714]Gummy Tournament";
			Root["BtnClose"].Clicked = () => { Close(false); };
			Root["BtnOk"].Clicked = () => { Close(true); };

			Root["MedalGroup1"].HitTestTarget = true;
			Root["MedalGroup1"].Clicked = ShowDiagram;

			Root["TournamentText"].RunAnimation(goalType.ToString());
			Root["MedalGroup1/Goals"].RunAnimation(goalType.ToString());
			Root["GoalsDiagram"].RunAnimation(goalType.ToString());
			Root["GoalsText"].RunAnimation(goalType.ToString());
			Root["TournamentTextGroup"].RunAnimation(goalType.ToString());

			var content = Root["Content"];

			var checkGroup = Root["HideReminderCheckGroup"];
			checkGroup.Visible = !hideCheckGroup;
			var check = checkGroup["Check"];
			checkGroup["BtnCheck"].Clicked = () =>
			{
				if (closing || check.DefaultAnimation.IsRunning) return;
				hideRemainder = !hideRemainder;
				check.RunAnimation(hideRemainder ? "Check" : "Uncheck");
			};

			// When the check group is hidden, the medal task treats the diagram as shown and moves
			// the medal to the line view once, without alternating.
			diagramShown = hideCheckGroup;

			Root["Dialog"].RunAnimation("Start");

			Root.Tasks.Add(MedalButtonTask);
			The.SocialManager.ProgressLoaded += ProgressLoaded;
		}

		private void ProgressLoaded(bool manual)
		{
			// Skips the close when closing is already under way.
			if (closing) return;
			Close();
		}

		public override void Close()
		{
			closing = true;
			The.SocialManager.ProgressLoaded -= ProgressLoaded;
			base.Close();
		}

		public void Close(bool accepted)
		{
			if (closing) return;
			if (onClose != null)
			{
				onClose(accepted, hideRemainder);
			}
			// The overridden Close also sets this flag, so the flag holds no matter which path
			// closes the dialog.
			closing = true;
			Close();
		}

		/// <summary>
		/// Runs each frame on the dialog root. In diagram mode it moves the medal to the line view
		/// once. Otherwise it alternates between mark and line every second, counting the timer
		/// down by frame delta; for example, a timer of 1 with 0.016 s frames takes about 63
		/// frames. Setting needSwitch ends a wait early without a toggle, and the timer resets to 1
		/// after every wait.
		/// </summary>
		IEnumerator<object> MedalButtonTask()
		{
			var medal = Root["MedalGroup1"];
			medal.RunAnimation("ShowMark", "0");
			bool medalInDiagramMode = false, isMark = true;
			double timer = 1;
			while (true)
			{
				yield return medal;

				if (diagramShown)
				{
					if (!medalInDiagramMode && isMark)
					{
						medalInDiagramMode = true;
						isMark = false;
						medal.RunAnimation("ToLine");
						needSwitch = false;
					}
				}
				else
				{
					// Leaving diagram mode restores the mark view once.
					if (medalInDiagramMode && !isMark)
					{
						medalInDiagramMode = false;
						isMark = true;
						medal.RunAnimation("ToMark");
						needSwitch = false;
					}
					else
					{
						if (!medalInDiagramMode)
						{
							while (timer > 0 && !needSwitch)
							{
								timer -= Task.Current.Delta;
								yield return null;
							}
							timer = 1;
							if (!needSwitch)
							{
								if (isMark)
								{
									medal.RunAnimation("ToLine");
									isMark = false;
								}
								else
								{
									medal.RunAnimation("ToMark");
									isMark = true;
								}
							}

							needSwitch = false;
						}
					}
				}
			}
		}

		private void ShowDiagram()
		{
			new TournamentDiagram();
		}

		protected override bool HandleAndroidBackButton()
		{
			Close(false);
			return true;
		}
	}
}

/*
 * Shows the cascade event's dialog from the scene for that event. It resets the event's collected
 * item counter, builds a full-view progress bar at the current score, and shows the main prize
 * amount from the last stage's rewards. A per-frame handler refreshes the time-left label. Both
 * buttons and the Android back button close the dialog.
 */
using Lime;
using Yuzu;
using TravelMatch.Types.Components;

namespace Match.Events
{
	/// <summary>
	/// CascadeEventDialog it show when event starts
	/// </summary>
	public class CascadeEventDialog : Dialog
	{
		readonly CascadeEvent @event;
		readonly Widget timeWidget;

		public CascadeEventDialog(CascadeEvent @event)
			: base("Shell/Events/CascadeEvents/" + @event.Progress.Name + "/CascadeDialog")
		{
			this.@event = @event;
			@event.CurrentCollectedItems = 0;

			timeWidget = Root.Find<Widget>("TimeLeftToGet");			
			Root.Updating += Update;
			Root["BtnClose"].Clicked += Close;
			Root["BtnPlay"].Clicked += Close;

			new CascadeEventProgressBar(Root["ProgressBar"], @event, 0, false, null, true);

			var rewards = Toolbox.ReplaceBonusesThatShouldNotBeShown(@event.Progress.Rewards[@event.StageCount - 1].Value);

			@event.ReduceRewards(rewards);

			Root["Dialog/Prize/MainPrizeGroup/Price"].Components.GetOrAdd<CounterComponent>().SetCount(rewards[0].Amount);
		}

		void Update(float delta)
		{
			// Text is only written while time remains, so at zero the label keeps its last value.
			var timeLeft = @event.GetTimeLeft();
			if (timeLeft.TotalSeconds > 0)
			{
				timeWidget.Text = "[8171]Time left: {0}".Localize(Toolbox.GetFormattedTime(timeLeft));
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
	}
}

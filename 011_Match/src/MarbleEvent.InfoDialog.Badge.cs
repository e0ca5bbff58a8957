/*
 * Builds the map badge for the marble event. InitInternal loads an event-specific layout, and a
 * click runs the opened callback and then the event dialog. Visibility comes from the event's
 * enabled, active and completed state, with the ShowAllowed gate on top. Update rewrites the
 * countdown every frame. Because InitOnce is false, InitInternal can run more than once, so it
 * first unlinks any earlier root.
 */
using System;
using Lime;
using RainbowDash;
using TravelMatch.Types;

namespace Match
{
	public partial class MarbleEvent
	{
		public class Badge : EventBadge<MarbleEvent>
		{
			/// <summary>
			/// External gate; ShouldShow returns it only while the event is enabled, active and not
			/// completed.
			/// </summary>
			public bool ShowAllowed;

			private Widget timerText;

			private IMapInternals map;

			private Action onDialogOpened;

			private Action onDialogClosed;

			public Badge(IMapInternals map, MarbleEvent @event, Action onDialogOpened = null, Action onDialogClosed = null)
				: base(@event)
			{
				this.map = map;
				this.onDialogOpened = onDialogOpened;
				this.onDialogClosed = onDialogClosed;
				InitOnce = false;
			}

			protected override void InitInternal()
			{
				// Detaches the layout from an earlier initialisation so that a repeat run does not
				// leave two badges.
				Root?.Unlink();
				MarbleEventProgress marbleEventProgress = The.Progress.MarbleEventProgress;
				// With the Halloween skin and marble 1 the shared Halloween badge is used;
				// otherwise the base-name folder is used, for example "RUESpringEvent" loads
				// ".../SpringEvent/EventBadge".
				string path = ((Toolbox.IsSkinEnabled(Skins.Halloween) && marbleEventProgress.Marble == 1) ? "Shell/Events/MarbleEvents/HalloweenBadge" : $"Shell/Events/MarbleEvents/{GetBaseEventName(marbleEventProgress)}/EventBadge");
				Root = Node.Load<Widget>(path, null, false);
				Root.MinMaxSize = Root.Size;
				Root.Visible = false;
				timerText = Root["Timer"];
				Root.RunAnimation("Def");
				onClick = delegate
				{
					onDialogOpened.SafeInvoke();
					@event.ShowDialog(map, onDialogClosed);
				};
				// In the QA environment, adds an empty frame whose Id is the current config's
				// event name.
				if (Toolbox.QAEnvironment())
				{
					Node child = new Frame
					{
						Id = @event.config.EventName
					};
					child.AddToNode(Root);
				}
			}

			protected override void OnClick()
			{
				onClick();
			}

			/// <summary>
			/// Hides when the event is disabled, inactive or completed.
			/// </summary>
			public override bool ShouldHide()
			{
				if (@event.IsEnabled() && @event.IsActive())
				{
					return @event.IsCompleted();
				}
				return true;
			}

			public override bool ShouldShow()
			{
				if (!@event.IsEnabled())
				{
					return false;
				}
				if (@event.IsActive() && !@event.IsCompleted())
				{
					return ShowAllowed;
				}
				return false;
			}

			public override TimeSpan GetTimeLeft()
			{
				return @event.GetTimeLeft();
			}

			public override void Update(float delta)
			{
				TimeSpan timeLeft = GetTimeLeft();
				timerText.Text = Toolbox.GetFormattedTime(timeLeft, true, false, false);
			}
		}
	}
}

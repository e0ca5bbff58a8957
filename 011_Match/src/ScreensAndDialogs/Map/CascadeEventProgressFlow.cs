/*
 * Map flow steps for the cascade event. The two progress steps share a base that plays the
 * collected items on the dialog's overlay group, and their threshold checks are complementary, so
 * when the base condition holds exactly one of them shows. A third step shows the event-ended
 * popup.
 */
using System.Collections.Generic;
using Match.Events;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map
	{
		/// <summary>
		/// Plays the cascade event items collected since the last showing on the screen's cascade overlay.
		/// </summary>
		public abstract class CascadeEventProgressFlow<T> : MapFlowEvent<T> where T : IMapInternals
		{
			/// <summary>
			/// Read on every access, so each check sees the event manager's current cascade event
			/// rather than one captured earlier.
			/// </summary>
			protected static CascadeEvent Event => The.EventManager.ActualCascadeEvent;

			public override bool ShouldShow(T map) => Event.IsActive() && Event.CurrentCollectedItems > 0;

			public override IEnumerator<object> PlayEventTask(T map)
			{
				// Only a Dialog map has a Root to search; for any other map, or a missing overlay
				// group, the task ends without yielding.
				var overlay = (map as Dialog)?.Root.TryFind<Lime.Widget>("CascadeEventUIOverlayGroup");
				if (overlay != null) {
					yield return new CascadeEventFlow(Event, overlay).Perform(map.City);
				}
			}
		}

		public class CascadeEventThresholdPassedFlow<T> : CascadeEventProgressFlow<T> where T : IMapInternals
		{
			public CascadeEventThresholdPassedFlow(Rewards rewards = null) { }

			/// <summary>
			/// Paired with the negated check below, so the two progress steps never both pass.
			/// </summary>
			public override bool ShouldShow(T map) => base.ShouldShow(map) && Event.IsThresholdPassed();
		}

		public class CascadeEventThresholdNotPassedFlow<T> : CascadeEventProgressFlow<T> where T : IMapInternals
		{
			public CascadeEventThresholdNotPassedFlow(Rewards rewards = null) { }

			public override bool ShouldShow(T map) => base.ShouldShow(map) && !Event.IsThresholdPassed();
		}

		/// <summary>Shows the cascade event's end message once the event is over.</summary>
		public class CascadeEventEnded<T> : MapFlowEvent<T> where T : IMapInternals
		{
			/// <summary>
			/// Built once per step instance, bound to the cascade event that is current when the
			/// step is constructed.
			/// </summary>
			readonly CascadeEventEndedPopup popup = new CascadeEventEndedPopup(The.EventManager.ActualCascadeEvent);

			public override bool ShouldShow(T map) => popup.ShouldShow(false, TimeServer.GetTime(), true);

			public override IEnumerator<object> PlayEventTask(T map) => popup.ShowTask();
		}
	}
}

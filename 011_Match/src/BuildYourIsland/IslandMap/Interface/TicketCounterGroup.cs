/*
 * Turns a resource counter into the ticket counter: it supplies a real show/hide animation, adds
 * an attention animation and forwards button clicks as a tickets event, starting hidden with the
 * plus button shown.
 */
using Lime;
using Match.BuildYourIsland.IslandMap.Interface.TicketCounter;

namespace Match.BuildYourIsland.IslandMap.Interface
{
	public class TicketCounterGroup : ResourceCounter
	{
		Animations.ShowHide showHideAni;
		public Animations.ShowHide AttentionAni { get; private set; }

		public override Animations.ShowHide ShowHideAni {
			get { return showHideAni; }
		}

		/// <summary>
		/// Hides the base IntroTicketsAni, so code holding this object as a ResourceCounter sees
		/// the base instance instead of this one.
		/// </summary>
		public IntroTickets IntroTicketsAni { get; private set; }


		public TicketCounterGroup(Widget root, EventQueue queue) : base(root)
		{
			showHideAni = new Animations.ShowHide(root);
			AttentionAni = new Animations.ShowHide(root.Animations.Find("AttentionShowHide"));
			IntroTicketsAni = new IntroTickets(root, ResourceFlyTarget);

			Button.Clicked += () => {
				queue.Enqueue(BasicEventInstanced<TicketsClicked>.Instance);
			};

			ShowHideAni.Hide(instant: true);
			PlusShowHideAni.Show(instant: true);
			AttentionAni.Hide(instant: true);
		}
	}
}

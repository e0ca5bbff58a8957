using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.BuildYourIsland.TicketMania;

public class MapBadge : Badge
{
	public bool NeedShowTutorialOnPromo;

	/// <summary>The part shown over the badge while the event is locked.</summary>
	public FadingPart LockedContainer => new FadingPart(Root["LockedContainer"]);

	public Effects _FX => new Effects(Root["FX"]);

	/// <summary>The event asks for no friends, so there are always enough.</summary>
	public bool IsEnoughFriendsForEvent => true;

	/// <summary>Shows the ticket total less the items still flying in.</summary>
	public void RefreshItemsCount(bool immediate, int pending) => SetCount(@event.IslandEvent.EconomyManager.Tickets - pending, immediate);

	/// <summary>Loads the external scenes that the badge scene refers to.</summary>
	public void AddPostLoadJunk() => Root.LoadExternalScenes();

	public IEnumerator<object> FadeIn(float duration) => Toolbox.FadeIn(Root, duration);

	/// <summary>Shows the claim marker; the wait lasts until it is shown.</summary>
	public WaitPredicate ReceiveItemAndAnimate() => ClaimShowHide.Show();

	public void SetupAnimation(Node node, string marker) => node.RunAnimation(marker);

	/// <summary>Refreshes the timer text.</summary>
	public void RefreshMessage() => Update(0);

	public class FadingPart
	{
		private readonly Widget root;

		public FadingPart(Widget root) => this.root = root;

		public bool Shown => root.Visible && root.Opacity > 0;

		public IEnumerator<object> FadeOut(float duration) => Toolbox.FadeOut(root, duration);
	}

	/// <summary>The badge's effect layer: the count of incoming items and the item pack animation.</summary>
	public class Effects
	{
		private readonly Widget root;

		public Effects(Widget root) => this.root = root;

		public void AddIcon(int count) => root["Count"].Text = count.ToString();

		public IEnumerator<object> AnimateItemPack(int count)
		{
			root["Count"].Text = count.ToString();
			root.RunAnimation("ItemPack");
			yield return root;
		}
	}

	public MapBadge(TicketMania @event)
		: base(@event, manualControl: false)
	{
		base.Clicked = delegate
		{
			// The tutorial flag is read and cleared before opening so it is shown once at most.
			bool needTutorial = NeedShowTutorialOnPromo;
			NeedShowTutorialOnPromo = false;
			// Without a visible dialog acting as island badge handler the click does nothing.
			if (Dialog.VisibleDialogs.OfType<IIslandBadgeHandler>().FirstOrDefault() is IIslandBadgeHandler handler)
			{
				TicketManiaPromoDialog promo = new TicketManiaPromoDialog(@event, handler.PromoState, true, needTutorial);
				promo.Closed += delegate
				{
					handler.OnPromoDialogClosed(promo.IsCTAClicked);
				};
			}
		};
	}
}

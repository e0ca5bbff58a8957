/*
 * Ticket event icon on the game screen. On setup it switches the goals panel to the ticket marker,
 * loads the event's icon scene into a cleared node, and shows a count of 0. It is shown only while
 * the event is active, when SoIndex is -1 and Tier is 2 or less.
 */
using Lime;
using Match.ScreensAndDialogs.GameScreen;

namespace Match.BuildYourIsland.TicketMania;

public class GameScreenIcon : GameScreenEventIcon<Match.BuildYourIsland.TicketMania.TicketMania>
{
	public GameScreenIcon(Match.BuildYourIsland.TicketMania.TicketMania @event)
		: base(@event, null)
	{
	}

	protected override void InitializeInternal(GameScreenPayload levelPayload, Widget root)
	{
		root["Goals"].RunAnimation("TicketMania");
		root.RunAnimation("Shown");
		Node node = root["TicketMania"];
		// Cleared first so the loaded scene doesn't pile onto earlier contents.
		node.Nodes.Clear();
		node.ContentsPath = @event.GetFolderPath() + "/GameScreenIcon";
		node.LoadExternalScenes();
		node.RunAnimation("Idle", "GhostAnim");
		Update(0);
	}

	public override void Update(int count)
	{
		Root["LikeCounter"].Text = count.ToString();
	}

	public override bool ShouldBeShown(GameScreenPayload levelPayload)
	{
		if (levelPayload.SoIndex == -1 && levelPayload.Tier <= 2)
		{
			return @event.IsActive();
		}
		return false;
	}
}

/*
 * Event types the starter pack screen queues: purchase, exit and reward clicks.
 */
namespace Match.BuildYourIsland.StarterPack;

public class PurchaseClicked : BasicEventInstanced<PurchaseClicked>
{
}
public class ExitClicked : BasicEventInstanced<ExitClicked>
{
}
public class RewardClicked : BasicEvent<RewardGroup>
{
}

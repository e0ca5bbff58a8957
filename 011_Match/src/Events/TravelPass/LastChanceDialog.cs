/*
 * Offers the premium travel pass for purchase and shows the rewards it would grant in a reward
 * list. Exit and back both queue ExitClicked. HandleEvent ends the loop on exit or on a successful
 * claim purchase, recording the purchase in IsPurchased, and hands any other event to the base.
 */
using System.Linq;
using System.Collections.Generic;
using Lime;
using Match.Events.TravelPass.CommonRewardList;

namespace Match.Events.TravelPass;

public class LastChanceDialog : CommonRewardListDialog
{
    public bool IsPurchased { get; protected set; }

    protected Product Product => Purchases.TravelPassPremium;

    protected City? city;

    public LastChanceDialog(TravelPassEvent @event, City? city) : base($"{@event.GetFolderPath()}/LastChanceDialog", GetRewards(@event), null)
    {
        this.city = city;
    }

    /// <summary>
    /// Lets subclasses pass a batch-load list that differs from the slot list; the public
    /// constructor passes null for the slot list.
    /// </summary>
    protected LastChanceDialog(string scenePath, IReadOnlyCollection<ChestBonus> batchLoadRewards, IEnumerable<ChestBonus> slotRewards, City? city) : base(scenePath, batchLoadRewards, slotRewards)
    {
        this.city = city;
    }

    private static List<ChestBonus> GetRewards(TravelPassEvent @event)
    {
        // Stage 0 premium rewards, minus avatar elements and extra lives, come first. They are
        // followed by the premium rewards of completed later stages, reversed as one sequence so
        // the last reward of the last completed stage leads.
        return TravelPassEvent.CombineRewards(@event.GetStage(0).PremiumBranch.Rewards
            .Where(b => !b.IsAvatarElement && !b.IsExtraLives)
            .Concat(@event.GetStages()
                .Skip(1)
                .Where(s => s.IsCompleted())
                .SelectMany(s => s.PremiumBranch.Rewards).Reverse()));
    }

    protected override IEnumerator<object> InitializeTask()
    {
        yield return base.InitializeTask();
        Root!["BtnExit"].Clicked += () => eventQueue!.Enqueue(ExitClicked.Instance);
        Root!["BtnClaim"].Components.Add(new PriceComponent(Product, "PriceState"));
    }

    protected override bool HandleAndroidBackButton()
    {
        eventQueue!.Enqueue(ExitClicked.Instance);
        // Returning true marks the back press as consumed.
        return true;
    }

    public override IEnumerator<object> HandleEvent(object @event, TaskResult<bool> wasHandled)
    {
        wasHandled.Value = true;
        switch (@event)
        {
            case ExitClicked:
                breakLoop = true;
                break;
            case ClaimClicked:
                {
                    var isPurchased = new TaskResult<bool>();
                    yield return Purchases.MakePurchaseTask(Product, city, isPurchased);
                    if (isPurchased.Value)
                    {
                        IsPurchased = true;
                        breakLoop = true;
                    }

                    break;
                }
            default:
                wasHandled.Value = false;
                break;
        }

        if (!wasHandled.Value)
        {
            yield return base.HandleEvent(@event, wasHandled);
        }
    }
}

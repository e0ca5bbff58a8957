/*
 * Routes avatar purchases to per-currency resources. Economy holds one Resource for each of coins,
 * pearls, tickets and vouchers, and forwards spend and purchase-dialog requests by ResourceType.
 * Any other type throws ArgumentException. Each Resource reads and writes its balance in global
 * progress or in the Build Your Island economy manager. The base TrySpend checks the balance
 * before writing the reduced amount.
 */
using System;
using Lime;
using System.Collections.Generic;
using Match.Components;

namespace Match.Avatars
{
    public class Economy
    {
        /// <summary>
        /// Only these four types are supported, so Gems, for instance, throws in both methods
        /// below.
        /// </summary>
        Dictionary<ResourceType, Resource> resources = new Dictionary<ResourceType, Resource> {
            [ResourceType.Coins] = new Gold(),
            [ResourceType.Pearls] = new Pearls(),
            [ResourceType.Tickets] = new Tickets(),
            [ResourceType.Vouchers] = new Vouchers(),
        };

        public bool TrySpend(ResourceType type, int amount)
        {
            if (!resources.TryGetValue(type, out Resource resource))
            {
                throw new ArgumentException($"Unknown resource type {type}");
            }
            return resource.TrySpend(amount);
        }

        /// <summary>
        /// Opens the shop for that resource with the needed amount, passing onExit through to it.
        /// </summary>
        public void ShowPurchaseDialog(ResourceType type, int needResourceAmount, Action<Dialog, bool> onExit)
        {
            if (!resources.TryGetValue(type, out Resource resource))
            {
                throw new ArgumentException($"Unknown resource type {type}");
            }
            resource.ShowPurchaseDialog(needResourceAmount, onExit);
        }
    }

    public class Gold : Resource
    {
        public override int Amount => The.Progress.Gold;

        public override void SetAmount(int amount)
        {
            The.Progress.Gold = amount;
        }

        public override void ShowPurchaseDialog(int needResourceAmount, Action<Dialog, bool> onExit)
        {
            CompactShopBuilder.ShowCoinsOrDefault(
                The.Progress.GetCurrentCity(),
                needResourceAmount,
                onExit);
        }
    }

    public class Pearls : Resource
    {
        public override int Amount => The.EventManager.BuildYourIsland.EconomyManager.Pearls;

        public override void SetAmount(int amount)
        {
            // Pearls cannot be set directly, so only the difference from the current balance is
            // applied. For example, a balance of 30 set to 20 calls DecreasePearls(10), and an
            // equal amount does nothing.
            if (amount > Amount)
            {
                The.EventManager.BuildYourIsland.EconomyManager.IncreasePearls(amount - Amount);
            }
            else if (amount < Amount)
            {
                The.EventManager.BuildYourIsland.EconomyManager.DecreasePearls(Amount - amount);
            }
        }

        public override void ShowPurchaseDialog(int needResourceAmount, Action<Dialog, bool> onExit)
        {
            CompactShopBuilder.ShowPearlsOrDefault(The.Progress.GetCurrentCity(), needResourceAmount, onExit);
        }
    }

    public class Tickets : Resource
    {
        public override int Amount => The.EventManager.BuildYourIsland.EconomyManager.Tickets;

        public override void SetAmount(int amount)
        {
            if (amount > Amount)
            {
                // Works like Pearls.SetAmount: a raise of 5 calls IncreaseTickets(5).
                The.EventManager.BuildYourIsland.EconomyManager.IncreaseTickets(amount - Amount);
            }
            else if (amount < Amount)
            {
                The.EventManager.BuildYourIsland.EconomyManager.DecreaseTickets(Amount - amount);
            }
        }

        public override void ShowPurchaseDialog(int needResourceAmount, Action<Dialog, bool> onExit)
        {
            // Tickets open the full shop on the tickets page with no city, unlike the compact
            // shops used for the other resources.
            new ShopBuilder()
                .SetRequestedPage(ShopPages.Tickets)
                .SetCity(null)
                .SetRequiredPages(new[] { ShopPages.Tickets })
                .SetOnExitAction(onExit)
                .Build(ShopType.Avatars);
        }
    }

    public class Vouchers : Resource
    {
        public override int Amount => The.Progress.Vouchers;

        public override void SetAmount(int amount)
        {
            The.Progress.Vouchers = amount;
        }

        public override void ShowPurchaseDialog(int needResourceAmount, Action<Dialog, bool> onExit)
        {
            CompactShopBuilder.ShowVouchersOrDefault(The.Progress.GetCurrentCity(), needResourceAmount, onExit);
        }
    }

    public abstract class Resource
    {
        public abstract int Amount { get; }

        public abstract void SetAmount(int amount);

        public abstract void ShowPurchaseDialog(int needResourceAmount, Action<Dialog, bool> onExit);

        /// <summary>
        /// Spending exactly the balance succeeds and leaves 0. For example, with Amount 100,
        /// spending 30 sets 70, while spending 120 returns false and changes nothing.
        /// </summary>
        public bool TrySpend(int spendAmount)
        {
            if (Amount >= spendAmount)
            {
                SetAmount(Amount - spendAmount);
                return true;
            }
            return false;
        }
    }
}

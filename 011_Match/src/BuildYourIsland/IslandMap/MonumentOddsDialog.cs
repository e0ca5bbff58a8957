/*
 * Lists a monument's possible chest rewards, each shown with equal odds. Initialization detaches
 * the slot template, creates one reward item per config, loads them in parallel, and clones extra
 * slots on the asset thread pool. It then fills and attaches each slot and shows the reward count.
 * Cancel and Android back both close the dialog.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.Animations;
using Match.RewardDialogs.New;

namespace Match.BuildYourIsland.IslandMap
{
    public class MonumentOddsDialog : AsyncDialog
    {
        private IReadOnlyList<ChestBonusConfig> rewards;

        public MonumentOddsDialog(BuildYourIsland @event, IReadOnlyList<ChestBonusConfig> rewards) 
            : base(@event.GetFolderPath() + "/MonumentOddsDialog")
        {
            this.rewards = rewards;
            StartLoading();
        }
        
        protected override IEnumerator<object> InitializeTask()
        {
            var template = Root["SlotTemplate"];
            template.Unlink();
            
            var items = rewards.Select(r => new BasicRewardDialog.ChestBonusItem(r.TryGenerateBonus(false))).ToArray();
            // The template itself becomes the first slot, so only items.Length - 1 clones are
            // made; with no rewards nothing is attached.
            var slots = new List<Widget> {template};

            yield return items.Select(i => i.Loader.LoadAsyncTask()).RunParallel();
            yield return AssetLoader.ThreadPool.EnqueueAssetsSafeWorkAndWait(()=>
            {
                for (int i = 1; i < items.Length; i++)
                {
                    slots.Add(template.Clone<Widget>());
                }
            });
            
            for (int i = 0; i < items.Length; i++)
            {
                var slot = slots[i];
                slot.Visible = true;
                items[i].Setup(slot["Reward"]);
                // Odds are uniform: 3 rewards show 33.33% each and 4 show 25%.
                slot["Odds"].Text = $"{100f / items.Length:0.##}%";
                Root["Slots"].AddNode(slot);
            }
            
            var counter = new CountAnimation(Root.Animations.Find("RewardCount"));
            counter.Set(rewards.Count);
            
            Root["BtnCancel"].Clicked += Close;
        }

        protected override bool HandleAndroidBackButton()
        {
            Close();
            return base.HandleAndroidBackButton();
        }
    }
    
}

/*
 * Game-screen icon showing the total resource boost from active events. The constructor sums
 * ResourceBoosterAmount over every IResourceBoosterEvent in The.EventManager.Events and records
 * whether the level has art, science or tech resources. The icon is shown only when both the sum
 * is positive and resources exist. InitializeInternal writes the sum as a percentage, and
 * orientation changes rerun the position and text-property animations.
 */
namespace Match
{
    using Lime;
    using Match.ScreensAndDialogs.GameScreen;

    public class ResourcesBoostGameScreenIcon : GameScreenIcon
    {
        private readonly float resourceBoostAmount;
        private readonly bool hasResources;

        public ResourcesBoostGameScreenIcon(LevelInfo info) : base(null)
        {
            hasResources = info.HasArtResource || info.HasScienceResource || info.HasTechResource;
            resourceBoostAmount = 0f;
            // The total is fixed at construction, so events changed later are not reflected.
            foreach (var gameEvent in The.EventManager.Events)
            {
                if (gameEvent is IResourceBoosterEvent resourceBoosterEvent)
                {
                    resourceBoostAmount += resourceBoosterEvent.ResourceBoosterAmount;
                }
            }
        }

        protected override void InitializeInternal(GameScreenPayload levelPayload, Widget root)
        {
            root["Goals"].RunAnimation("ResourcesBoost");
            // Boosts of 0.1 and 0.15 sum to 0.25, which becomes 25 and then "+25%", floored and
            // formatted with no decimals.
            root["LikeCounter"].Text = string.Format("[]+{0}%", (resourceBoostAmount * 100f).Floor().Localize("N0")).Localize();
            root.RunAnimation("AdBonus", "TextColor");
            root.RunAnimation("Shown");
        }

        /// <summary>
        /// Does nothing, because the displayed value never changes after construction.
        /// </summary>
        public override void Update(int count)
        {
        }

        public override bool ShouldBeShown(GameScreenPayload levelPayload)
        {
            return resourceBoostAmount > 0f && hasResources;
        }

        public override void OnOrientationChanged(bool isVertical)
        {
            SetTextProperties(isVertical);
            Root.RunAnimation(isVertical ? "Vertical" : "HorisAdBonus", "Position");
        }

        protected override void SetTextProperties(bool isVertical)
        {
            Root.RunAnimation(isVertical ? "AdBonusVertical" : "AdBonusHorizontal", "TextProperties");
        }
    }
}

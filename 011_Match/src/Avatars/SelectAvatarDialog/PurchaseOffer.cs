/*
 * Popup offering to buy a paid avatar element, placed above the element it was shown for. Clicking
 * BtnPurchase enqueues PurchaseAvatarElementButtonClicked carrying the current AvatarElement.
 * While the popup points at an element, that element's currency badge is hidden. Moving or hiding
 * the popup shows the badge again if the element is still locked.
 */
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using Match.Components;
using Match.Avatars.Paid;
using Match.Avatars.SelectAvatarDialog.Events;

namespace Match.Avatars.SelectAvatarDialog
{
    public class PurchaseOffer : InterfaceElement
    {
        public AvatarElement AvatarElement;
        public bool IsShown => showHide.IsShown;

        private readonly ShowHide showHide;

        public PurchaseOffer(Widget root, EventQueue eventQueue) : base(root, eventQueue)
        {
            showHide = new ShowHide(root.Animations.Find("ShowHide"));
            showHide.Hide(instant: true);

            root["BtnPurchase"].Clicked += () =>
            {
                eventQueue.Enqueue(new PurchaseAvatarElementButtonClicked {Value = AvatarElement});
            };
            
            root.Visible = true;
        }

        public void Show(AvatarElement avatarElement)
        {
            // Elements without a paid model are ignored, and the popup stays as it was.
            if (avatarElement?.Model is not PaidAvatarElementModel model)
            {
                return;
            }

            if (AvatarElement != null && !AvatarElement.Model.IsUnlocked(The.Progress))
            {
                AvatarElement.CurrencyIndication.Show();
            }

            AvatarElement = avatarElement;

            // Centres the popup horizontally on the element's bounds, at their top edge, measured
            // in the popup's parent space.
            var rectangle = avatarElement.Root.CalcAABBInSpaceOf(root.ParentWidget);
            root.Position = new Vector2((rectangle.Left + rectangle.Right) / 2, rectangle.Top);
            
            root["Caption/Price"].Text = model.Cost.Localize();
            root["Content"].RunAnimation(model.ResourceType, "ResourceType");
            
            avatarElement.CurrencyIndication.Hide();
            showHide.Show();
        }

        public void Hide(bool instant = false)
        {
            if (AvatarElement != null && !AvatarElement.Model.IsUnlocked(The.Progress))
            {
                AvatarElement.CurrencyIndication.Show(instant);
            }
            
            // After Hide, a purchase click carries null.
            AvatarElement = null;
            showHide.Hide(instant);
        }

        /// <summary>
        /// True only while the popup is shown and the pointer is outside it and its children.
        /// </summary>
        public bool IsMouseNotOverAndShown()
        {
            return !root.IsMouseOverThisOrDescendant() && showHide.IsShown;
        }
    }
}

/*
 * Wraps one selectable cell of the avatar picker. It fills a template widget with one element
 * model's sprite and reports clicks to the dialog's event queue. It also drives the cell's check
 * mark, new badge and currency badge animations. Select and Deselect toggle the check mark and the
 * widget's Enabled flag, and selecting also records the element as seen in the library.
 */
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using Match.Components;
using Match.Avatars.SelectAvatarDialog.Events;

namespace Match.Avatars.SelectAvatarDialog
{
    public class AvatarElement
    {
        public readonly AvatarElementModel Model;
        public readonly AvatarElementType Type;
        public readonly Widget Root;

        private readonly AvatarLibrary library;
        private readonly CheckAvatarAnimation checkMark;
        private readonly ShowHide newIndication;

        public readonly ShowHide CurrencyIndication;

        /// <summary>
        /// When set, Select and Deselect leave the check mark alone but still change Enabled and
        /// the seen state.
        /// </summary>
        public bool CheckMarkDisabled { get; set; }

        public AvatarElement(AvatarLibrary library, Widget widget, AvatarElementModel model, AvatarElementType type,
            EventQueue eventQueue)
        {
            Model = model;
            Type = type;
            this.library = library;

            checkMark = new CheckAvatarAnimation(widget.Animations.Find("CheckAnimation"));
            newIndication = new ShowHide(widget.Animations.Find(model.SeenTypeAnimationName));
            CurrencyIndication = new ShowHide(widget.Animations.Find("CurrencyIndication"));
            
            // Plays the TypeAvatarTemplate animation keyed by type. Inside Avatar, only the image
            // named after that type is then shown and given the model's sprite.
            widget.RunAnimation(type, "TypeAvatarTemplate");
            
            widget.Find<Image>(type.ToString()).Sprite = new SerializableSprite(model.AssetPath);
            foreach (var avatar in Toolbox.GetEnumValues<AvatarElementType>())
            {
                var image = widget["Avatar"].Find<Image>(avatar.ToString());
                if (avatar == type)
                {
                    image.Visible = true;
                    image.Sprite = new SerializableSprite(model.AssetPath);
                }
                else
                {
                    image.Visible = false;
                }
            }

            widget.HitTestTarget = true;
            widget.Clicked += () => { eventQueue.Enqueue(new AvatarElementClicked { Value = this}); };

            // Badge states are set instantly, so a newly built cell does not animate into place.
            if (!model.IsSeen)
            {
                newIndication.Show(instant: true);
            }
            else
            {
                newIndication.Hide(instant: true);
            }
            CurrencyIndication.Hide(instant: true);

            // Root is assigned before SetupAvatarElement, so the model gets a fully built cell.
            Root = widget;
            
            model.SetupAvatarElement(this, The.Progress);
        }

        public void Select(bool instant)
        {
            if (!CheckMarkDisabled)
            {
                checkMark.Show(instant);
            }
            MarkAsSeen();

            // The selected cell is disabled until Deselect enables it again.
            Root.Enabled = false;
        }

        /// <summary>
        /// Hides the new badge and records the element as seen in the library.
        /// </summary>
        public void MarkAsSeen(bool instant = false)
        {
            newIndication.Hide(instant);

            library.MarkAvatarElementAsSeen(Model);
        }

        public WaitPredicate ShowPurchaseCheckAnimation()
        {
            return checkMark.ShowPurchase();
        }

        public void Deselect()
        {
            if (!CheckMarkDisabled)
            {
                checkMark.Hide(instant: false);
            }

            Root.Enabled = true;
        }
    }
}

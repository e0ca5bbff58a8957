/*
 * Holds the player's avatar as three parts: portrait, frame and background. Each part is kept both
 * as serialized AvatarElementData in Data and as an AvatarElementModel, found in an AvatarLibrary
 * by element Id. The progress constructor clones the stored user avatar and resolves the models.
 * It then swaps in defaults for any part that is missing or still locked, and saves the result
 * through the library when something changed for the live progress. The data constructor builds a
 * view of any avatar data without validation. ApplyToWidget turns the models into sprites on child
 * images named after the three parts.
 */
using Lime;
using System;
using Match.Avatars.Paid;
using ProtoBuf;
using Yuzu;

namespace Match.Avatars
{
    public class Avatar
    {
        /// <summary>
        /// Deep copy of the source data, so edits made here stay local until saved. Equals and
        /// GetElementId read from it.
        /// </summary>
        public AvatarData Data;
        
        private AvatarElementModel portraitModel;
        public AvatarElementModel Portrait => portraitModel;

        private AvatarElementModel frameModel;
        public AvatarElementModel Frame => frameModel;

        private AvatarElementModel backgroundModel;
        public AvatarElementModel Background => backgroundModel;
        
        public Avatar(GameProgress progress, AvatarLibrary library)
        {
            // Cloning keeps the fixes made by TryValidateAndFix off the stored progress until
            // library.Save runs.
            Data = progress.AvatarsProgress.UserAvatar.DeepClone();

            // A failed lookup leaves the model null, which TryValidateAndFix treats as
            // unavailable.
            library.TryGetModelByAvatarElementId(Data.Portrait.Id, out portraitModel);
            library.TryGetModelByAvatarElementId(Data.Frame.Id, out frameModel);
            library.TryGetModelByAvatarElementId(Data.Background.Id, out backgroundModel);

            var validated = TryValidateAndFix(progress, library);
            
            // Saving only happens for the live progress. Avatars built for any other progress are
            // fixed in memory only.
            if (validated && ReferenceEquals(progress, The.Progress))
            {
                library.Save(this);
            }
        }
        
        /// <summary>
        /// The library defaults to one built from the current avatar config. No validation is done,
        /// so any of the three models stays null if its Id is unknown.
        /// </summary>
        public Avatar(AvatarData data, AvatarLibrary library = null)
        {
            if (library == null)
            {
                library = new AvatarLibrary(The.Config.AvatarsConfig);
            }
            Data = data.DeepClone();
            
            library.TryGetModelByAvatarElementId(data.Portrait.Id, out portraitModel);
            library.TryGetModelByAvatarElementId(data.Frame.Id, out frameModel);
            library.TryGetModelByAvatarElementId(data.Background.Id, out backgroundModel);
        }

        /// <summary>
        /// True when any part has no model, or its model is not unlocked for the given progress.
        /// Unlike TryValidateAndFix, this checks locks for any progress and changes nothing.
        /// </summary>
        public bool IsInvalid(GameProgress progress)
        {
            return portraitModel == null
                   || frameModel == null
                   || backgroundModel == null
                   || !portraitModel.IsUnlocked(progress)
                   || !frameModel.IsUnlocked(progress)
                   || !backgroundModel.IsUnlocked(progress);
        }

        public bool TryValidateAndFix(GameProgress progress, AvatarLibrary library)
        {
            // For the live progress, a part must exist and be unlocked. For any other progress,
            // existing is enough.
            bool IsAvailable(AvatarElementModel model)
            {
                return model != null && (!ReferenceEquals(progress, The.Progress) || model.IsUnlocked(progress));
            }
            
            var changed = false;
            if (!IsAvailable(portraitModel))
            {
                // Replaces the part with its default and resolves its model again. This counts as
                // a change even if the default's lookup also fails.
                Data.Portrait = AvatarLibraryHelper.DefaultAvatarPortrait;
                library.TryGetModelByAvatarElementId(Data.Portrait.Id, out portraitModel);
                changed = true;
            }

            if (!IsAvailable(frameModel))
            {
                Data.Frame = AvatarLibraryHelper.DefaultAvatarFrame;
                library.TryGetModelByAvatarElementId(Data.Frame.Id, out frameModel);
                changed = true;
            }

            if (!IsAvailable(backgroundModel))
            {
                Data.Background = AvatarLibraryHelper.DefaultAvatarBackground;
                library.TryGetModelByAvatarElementId(Data.Background.Id, out backgroundModel);
                changed = true;
            }

            // True means Data now differs from what was loaded. The first constructor uses this to
            // decide whether to save.
            return changed;
        }

        /// <summary>
        /// Prefers the skin variant. For an AssetPath of Avatars/P1 and skin dark, it returns
        /// Avatars/P1_dark if Avatars/P1_dark.sprite exists, and otherwise Avatars/P1. It throws
        /// ArgumentException when even the base sprite file is absent. Returned paths carry no
        /// .sprite extension.
        /// </summary>
        private string GetPath(AvatarElementModel model, string skin)
        {
            if (!string.IsNullOrWhiteSpace(skin))
            {
                var modelPath = model.AssetPath + "_" + skin;
                if (AssetBundle.Current.FileExists(modelPath + ".sprite"))
                {
                    return modelPath;
                }
            }

            if (!AssetBundle.Current.FileExists(model.AssetPath + ".sprite"))
            {
                throw new ArgumentException("Avatar element not found");
            }

            return model.AssetPath;
        }

        /// <summary>
        /// The widget must contain images named Portrait, Frame and Background. All three models
        /// must be set, since GetPath reads their AssetPath.
        /// </summary>
        public void ApplyToWidget(Widget widget, string skin = null)
        {
            UpdateAvatarElementVisuals(widget.Find<Image>(nameof(Portrait)), GetPath(portraitModel, skin));
            UpdateAvatarElementVisuals(widget.Find<Image>(nameof(Frame)), GetPath(frameModel, skin));
            UpdateAvatarElementVisuals(widget.Find<Image>(nameof(Background)), GetPath(backgroundModel, skin));
        }

        private void UpdateAvatarElementVisuals(Image image, string path)
        {
            image.Sprite = new SerializableSprite(path);
        }

        /// <summary>
        /// Switches one part by the model's own type: it sets the matching model field, then copies
        /// the model's Name and Type into the matching entry of Data. Throws for any type other
        /// than the three parts.
        /// </summary>
        public void SetAvatarElement(AvatarElementModel model)
        {
            var modelData = model.Data;
            switch (modelData.Type)
            {
                case AvatarElementType.Portrait: portraitModel = model;
                    break;
                case AvatarElementType.Frame: frameModel = model;
                    break;
                case AvatarElementType.Background: backgroundModel = model;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            var avatarElementData = GetElementDataByType(modelData.Type);
            avatarElementData.Name = modelData.Name;
            avatarElementData.Type = modelData.Type;
        }

        public string GetElementId(AvatarElementType type)
        {
            return GetElementDataByType(type).Id;
        }

        public AvatarElementModel GetElementModel(AvatarElementType type)
        {
            return type switch
            {
                AvatarElementType.Portrait => Portrait,
                AvatarElementType.Frame => Frame,
                AvatarElementType.Background => Background,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }

        /// <summary>
        /// Returns the entry inside Data itself, so writes through the result change Data.
        /// </summary>
        private AvatarElementData GetElementDataByType(AvatarElementType type)
        {
            return type switch
            {
                AvatarElementType.Portrait => Data.Portrait,
                AvatarElementType.Frame => Data.Frame,
                AvatarElementType.Background => Data.Background,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }
        
        /// <summary>
        /// Two avatars are equal when both have data and their background, frame and portrait Ids
        /// all match. Names and models are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Avatar avatar
                   && avatar.Data != null
                   && Data != null
                   && avatar.Data.Background.Id == Data.Background.Id
                   && avatar.Data.Frame.Id == Data.Frame.Id
                   && avatar.Data.Portrait.Id == Data.Portrait.Id;
        }
    }
}

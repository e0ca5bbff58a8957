/*
 * Extends Map's BasicCollectible with two read-only properties that call their getter methods on
 * every read. It also adds nested static classes whose constants all alias Status.NotShownYet, so
 * code using any of those names gets that same single status value.
 */
namespace Match.ScreensAndDialogs.Map
{
	public partial class Map
	{
		public abstract partial class BasicCollectible
		{
			// The Moscow book's pages (016's MoscowBook.cs) show a collectible's first text and its character's widget.
			public string InitialString => GetInitialString();
			public string CharacterRootWidgetName => GetCharacterRootWidgetName();

			/// <summary>
			/// The names some cities give to the state before their character is introduced.
			/// </summary>
			protected static class CollectibleStatus
			{
				/// <summary>
				/// Every name here equals NotShownYet, so a check such as status ==
				/// CollectibleStatus.Ready is true exactly when status is NotShownYet. Two of these
				/// names can't share one switch, because their case labels would be duplicates.
				/// </summary>
				public const Status Absent = Status.NotShownYet, Active = Status.NotShownYet, Appeared = Status.NotShownYet,
					Appearing = Status.NotShownYet, FeatureUnlocked = Status.NotShownYet, Hidden = Status.NotShownYet,
					Hide = Status.NotShownYet, Idle = Status.NotShownYet, Inactive = Status.NotShownYet,
					Initialization = Status.NotShownYet, Introducing = Status.NotShownYet,
					NeedToIntroduceCharacter = Status.NotShownYet, Neighbors = Status.NotShownYet, New = Status.NotShownYet,
					NoIntroduced = Status.NotShownYet, NotObtained = Status.NotShownYet, Reached = Status.NotShownYet,
					Ready = Status.NotShownYet, ShouldBeCollected = Status.NotShownYet, Targeted = Status.NotShownYet,
					Unavailable = Status.NotShownYet, Uncollected = Status.NotShownYet, Undone = Status.NotShownYet,
					Unintroduced = Status.NotShownYet, Unknown = Status.NotShownYet, Unlocked = Status.NotShownYet,
					WillTalk = Status.NotShownYet;
			}

			protected static class CollectibleContentManager
			{
				public static class Status
				{
					/// <summary>
					/// The enum is written as BasicCollectible.Status because inside
					/// CollectibleContentManager the bare name Status means this nested class, not
					/// the collectible's enum.
					/// </summary>
					public const BasicCollectible.Status Introduce = BasicCollectible.Status.NotShownYet;
				}
			}
		}
	}
}

using ProtoBuf;
using Yuzu;

namespace Match.ScreensAndDialogs.StartLevelDialog
{
	/// <summary>
	/// Needed to trace whether we want to show highlighting for booster to let player know what the cool stuff can be done
	/// </summary>
	[ProtoContract]
	public class PreLevelBoosterHighlight
	{
		/// <summary>
		/// Defaults to the earliest date, so a player with no saved value counts as never shown.
		/// </summary>
		[YuzuMember, ProtoMember(1)]
		public System.DateTime LastTimeShowed = System.DateTime.MinValue;

		public PreLevelBoosterHighlight DeepClone() => (PreLevelBoosterHighlight)MemberwiseClone();

		[YuzuBeforeSerialization]
		public void BeforeYuzuSerialization()
		{
			// Yuzu serialization stores the time with an unspecified kind, converted from UTC
			// first.
			LastTimeShowed = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LastTimeShowed);
		}
	}
}

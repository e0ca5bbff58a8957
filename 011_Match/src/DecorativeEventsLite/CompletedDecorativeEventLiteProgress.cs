/*
 * Stores what remains of a finished decorative event: its name, the per-spot progress and whether
 * the passport tutorial was shown. It is serialized by both Yuzu and protobuf. Before a Yuzu
 * write, SpotsProgress is copied into SpotsProgressSorted so that spots are written in key order.
 * After a Yuzu read, that sorted copy is turned back into the dictionary. When Cloning is set, the
 * dictionary is also written under its own name, and the rebuild after reading is skipped.
 */
using System;
using System.Collections.Generic;
using Yuzu;
using ProtoBuf;

namespace Match.DecorativeEventsLite;

[ProtoContract]
public class CompletedDecorativeEventLiteProgress : ICloneable
{
	[YuzuOptional("SpotsProgressOrigin")]
	[YuzuSerializeIf(nameof(SerializeIfCloning))]
	[ProtoMember(2)]
	public Dictionary<int, int> SpotsProgress = new Dictionary<int, int>();

	[YuzuMember(nameof(SpotsProgress))]
	public SortedDictionary<int, int> SpotsProgressSorted = new SortedDictionary<int, int>();

	[YuzuMember]
	[ProtoMember(1)]
	public string EventName;

	[YuzuMember]
	[ProtoMember(3)]
	public bool PassportTutorialShown;

	[YuzuOptional]
	[YuzuSerializeIf(nameof(SerializeIfCloning))]
	public bool Cloning;

	public bool SerializeIfCloning()
	{
		return Cloning;
	}

	[YuzuBeforeSerialization]
	public void BeforeYuzuSerialization()
	{
		// A null dictionary stays null in the sorted copy rather than becoming an empty one.
		SpotsProgressSorted = SpotsProgress == null ? null : new SortedDictionary<int, int>(SpotsProgress);
	}

	[YuzuAfterDeserialization]
	public void AfterYuzuDeserialization()
	{
		// While cloning, SpotsProgress was read directly from its own serialized field, so
		// rebuilding it from the sorted copy is not needed.
		if (Cloning) {
			return;
		}
		SpotsProgress = SpotsProgressSorted == null ? null : new Dictionary<int, int>(SpotsProgressSorted);
	}

	/// <summary>
	/// This is the static form of SerializeIfCloning and takes the instance as object; any other
	/// type fails the cast.
	/// </summary>
	public static bool Yuzu_SerializeIfCloning_Static(object instance, object _)
	{
		return ((CompletedDecorativeEventLiteProgress)instance).SerializeIfCloning();
	}

	public CompletedDecorativeEventLiteProgress DeepClone()
	{
		// MemberwiseClone would leave both dictionaries shared with the original, so each is
		// replaced with its own copy.
		var clone = (CompletedDecorativeEventLiteProgress)MemberwiseClone();
		clone.SpotsProgress = SpotsProgress == null ? null : new Dictionary<int, int>(SpotsProgress);
		clone.SpotsProgressSorted = SpotsProgressSorted == null ? null : new SortedDictionary<int, int>(SpotsProgressSorted);
		return clone;
	}

	object ICloneable.Clone()
	{
		return DeepClone();
	}
}

/*
 * Keeps, in the saved application data, the last time each DLC bundle was attached, and uses it to
 * decide when a bundle is obsolete. A bundle counts as obsolete once more seconds than the
 * configured limit have passed since its last attachment. InitializeDLCData subscribes to bundle
 * attachment so every attach refreshes the timestamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using Yuzu;

namespace Match;

[ProtoContract]
public class DLCData : ICloneable
{
	[YuzuMember]
	[ProtoMember(1)]
	public Dictionary<string, DateTime> LastAttachment = new Dictionary<string, DateTime>();

	public DLCData DeepClone()
	{
		// MemberwiseClone would share the dictionary, so it is rebuilt. DateTime values are
		// structs and copy with it.
		var clone = (DLCData)MemberwiseClone();
		if (LastAttachment != null) {
			clone.LastAttachment = new Dictionary<string, DateTime>(LastAttachment.Count);
			foreach (var pair in LastAttachment)
				clone.LastAttachment.Add(pair.Key, pair.Value);
		}
		return clone;
	}

	object ICloneable.Clone() => DeepClone();
}

public static class DLCDataHelper
{
	public static int TimeToConsiderBundleObsolete => The.Config.TimeToConsiderBundleObsolete;
	private static DLCData DLCData => The.ApplicationData.DLCData;

	private static void BundleAttached(DLCBundle bundle) => RefreshLastAttachmentDate(bundle.Name);

	/// <summary>
	/// Always overwrites, unlike EnsureLastAttachmentDateExists, which only fills a missing entry.
	/// </summary>
	public static void RefreshLastAttachmentDate(string bundleName) => DLCData.LastAttachment[bundleName] = TimeServer.GetTime(false);

	public static void InitializeDLCData()
	{
		DLCBundle.BundleAttached += BundleAttached;
	}

	public static void EnsureLastAttachmentDateExists(string bundleName)
	{
		if (!DLCData.LastAttachment.ContainsKey(bundleName))
			DLCData.LastAttachment[bundleName] = TimeServer.GetTime(false);
	}

	public static void RemoveLastAttachmentDate(string bundleName) => DLCData.LastAttachment.Remove(bundleName);

	public static bool IsBundleObsolete(string bundleName)
	{
		return GetTimeLeftToObsoleteBundle(bundleName) <= TimeSpan.Zero;
	}

	public static TimeSpan GetTimeLeftToObsoleteBundle(string bundleName)
	{
		// With a 3600-second limit and an attachment 1000 seconds ago, 2600 seconds remain. A
		// bundle with no recorded date reports the full period, so it never counts as obsolete.
		if (DLCData.LastAttachment.TryGetValue(bundleName, out var lastAttachmentDatetime)) {
			var currentTime = TimeServer.GetTime(false);
			TimeSpan timeSpan = currentTime - lastAttachmentDatetime;
			return TimeSpan.FromSeconds(TimeToConsiderBundleObsolete) - timeSpan;
		} else {
			return TimeSpan.FromSeconds(TimeToConsiderBundleObsolete);
		}
	}

	public static bool HasAttachmentDate(string bundleName) => DLCData.LastAttachment.ContainsKey(bundleName);

	public static DateTime GetLastAttachmentDate(string bundleName) => DLCData.LastAttachment[bundleName];

	public static void SetAllBundlesObsolete()
	{
		// Keys are copied to an array because assigning entries while enumerating Keys would break
		// the enumeration. Resetting to default DateTime, year 1, makes the remaining time
		// negative for every tracked bundle. Untracked bundles stay non-obsolete.
		foreach (var key in DLCData.LastAttachment.Keys.ToArray())
			DLCData.LastAttachment[key] = default;

		The.ApplicationData.Save();
	}
}

/*
 * Saved state of a secondary level and the tech, art and science collected there.
 * CollectedResources wraps these counts as a Resources value with zero gems, and its setter
 * ignores every other component.
 */
using System.Collections.Generic;
using Lime;
using ProtoBuf;

namespace Match
{
	[ProtoContract]
	public class SecondaryLevel
	{
		[ProtoMember(1)]
		public SecondaryLevelStatus Status;

		[ProtoMember(2)]
		public int CollectedTechResources;

		[ProtoMember(3)]
		public int CollectedArtResources;

		[ProtoMember(4)]
		public int CollectedSciResources;

		public Resources CollectedResources
		{
			get
			{
				return new Resources(0, CollectedTechResources, CollectedSciResources, CollectedArtResources);
			}
			set
			{
				CollectedArtResources = value.Art;
				CollectedTechResources = value.Tech;
				CollectedSciResources = value.Science;
			}
		}

		/// <summary>
		/// Counts the entries that Toolbox.MakeResourcePair produces for the collected resources.
		/// </summary>
		public int GetCollectedResourceCount()
		{
			return GetCollectedResources().Count;
		}

		public List<NameValuePair<int>> GetCollectedResources()
		{
			return Toolbox.MakeResourcePair(CollectedResources, false);
		}
	}
}

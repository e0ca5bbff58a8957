/*
 * Keeps a serialized list of markers, each pairing an id with an ambient ogg path and a volume. An
 * editor button resets the list to two default entries, and paths are stored relative to the
 * ambient audio folder.
 */
using System.Collections.Generic;
using Lime;
using Yuzu;

namespace TravelMatch.Types.Components.Sound
{
	[TangerineMenuPath("Sound/")]
	[TangerineRegisterComponent]
	[AllowedComponentOwnerTypes(typeof(Widget))]
	public class SoundMarkersComponent : NodeComponent
	{
		[YuzuMember]
		public List<SoundMarker> SoundMarkers { get; } = new List<SoundMarker>();

		/// <summary>
		/// Clears before adding, so repeated presses always leave exactly the two default entries.
		/// </summary>
		[TangerineCreateButton(Name = $"Reset to Default")]
		public void ResetToDefault()
		{
			SoundMarkers.Clear();
			SoundMarkers.Add(new SoundMarker{Id = "Port", AmbientPath = "PortAtmo"});
			SoundMarkers.Add(new SoundMarker{Id = "City", AmbientPath = "CityStreets"});
		}

		public class SoundMarker 
		{
			[YuzuMember] 
			public string Id { get; set; }

			/// <summary>
			/// The editor converts paths through ToFullPath and ToShortPath, so the stored value is
			/// relative to Audio/Ambient/.
			/// </summary>
			[YuzuMember]
			[TangerineFileProperty(new[] { "ogg" }, nameof(ToFullPath), nameof(ToShortPath), true, true)]
			public string AmbientPath { get; set; }

			[YuzuMember]
			public float Volume { get; set; } = 1f;
			
			private const string AmbientFolderPath = "Audio/Ambient/";

			/// <summary>
			/// Strips the prefix only when it is present, e.g. "Audio/Ambient/PortAtmo" becomes
			/// "PortAtmo"; any other path is returned unchanged.
			/// </summary>
			public static string ToShortPath(string fullPath)
			{
				if (!fullPath.StartsWith(AmbientFolderPath))
				{
					return fullPath;
				}
				return fullPath.Substring(AmbientFolderPath.Length);
			}

			public static string ToFullPath(string path)
			{
				return AmbientFolderPath + path;
			}
		}
	}
}

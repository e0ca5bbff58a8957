/*
 * Lists the sample paths of playing sounds and fades each label out after its sound stops. Each
 * update, every playing channel's entry is reset to full alpha or added, then every entry is drawn
 * with its alpha and lowered by 5.
 */
using System.Collections.Generic;
using System.Linq;

using Lime;



using System.Runtime.CompilerServices;

namespace Match.Overlay.Modes
{
	public class Sounds : OverlayMode
	{
		private List<SoundDebugLabelInfo> soundDebugLabelsInfo = new List<SoundDebugLabelInfo>();

		public Sounds() : base("Sounds") { }

		public override void Update(float delta)
		{
			foreach (var sound in SoundManager.GetAllPlayingSounds())
			{
				// Entries are matched by channel reference, since == on an interface type compares
				// references.
				SoundDebugLabelInfo soundDebugLabelInfo = soundDebugLabelsInfo.FirstOrDefault(e => e.Channel == sound);

				if (soundDebugLabelInfo == null)
					soundDebugLabelsInfo.Add(new SoundDebugLabelInfo(sound, 255));
				else
					soundDebugLabelInfo.Alpha = 255;
			}

			var forRemove = new List<SoundDebugLabelInfo>();

			foreach (var item in soundDebugLabelsInfo)
			{
				var alpha = item.Alpha;
				var key = item.Channel;

				AddInfoString(key.SamplePath, new Color4(255, 255, 255, alpha), new Color4(0, 0, 0, alpha));

				// Alpha is a byte that starts at 255, a multiple of 5, so it reaches exactly 0
				// without wrapping; a stopped sound stays listed for 51 updates.
				item.Alpha -= 5;

				if (item.Alpha <= 0)
					forRemove.Add(item);
			}

			// Removal happens after the loop because changing the list while enumerating it would
			// throw.
			foreach (var item in forRemove)
				soundDebugLabelsInfo.Remove(item);
		}

		private class SoundDebugLabelInfo
		{
			public readonly IAudioChannel Channel;
			public byte Alpha;

			public SoundDebugLabelInfo(IAudioChannel channel, byte alpha)
			{
				Channel = channel;
				Alpha = alpha;
			}
		}
	}
}

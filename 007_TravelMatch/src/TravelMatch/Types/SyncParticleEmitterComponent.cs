/*
 * Gives every particle emitter that shares a Tag the same random seed. The first emitter with a
 * tag draws a random seed into a static map, and later ones reuse it. All registered emitters then
 * reset their random state. The static list and map are shared by all instances and outlive them.
 * Detaching or disposing turns custom seeding off and unregisters the emitter.
 */
using Lime;
using System;
using System.Collections.Generic;
using Yuzu;

namespace TravelMatch.Types
{
	[TangerineRegisterComponent]
	[AllowedComponentOwnerTypes(typeof(ParticleEmitter))]
	public class SyncParticleEmitterComponent : NodeComponent
	{
		[YuzuMember]
		[TangerineStaticProperty]
		public string Tag
		{
			get { return tag; }
			set {
				if (value != tag) {
					tag = value;
					ApplySeed();
				}
			}
		}
		private string tag;

		/// <summary>
		/// Entries are added per tag but never removed, so a tag keeps its seed for as long as the
		/// process runs.
		/// </summary>
		private static Dictionary<string, int> seedMap = new Dictionary<string, int>();
		private static List<ParticleEmitter> registredEmitters = new List<ParticleEmitter>();

		private void ApplySeed()
		{
			if (Owner == null)
				return;
			var emitter = Owner as ParticleEmitter;
			if (!registredEmitters.Contains(emitter)) {
				registredEmitters.Add(emitter);
			}
			int seed;
			if (!seedMap.TryGetValue(Tag, out seed)) {
				seedMap[Tag] = Mathf.RandomInt(int.MaxValue);
			}
			emitter.UseCustomSeed = true;
			emitter.Seed = seedMap[Tag];
			// Every registered emitter is reset, including those with other tags, so a change on
			// one component restarts all of them.
			foreach (var e in registredEmitters) {
				e.ResetRandom();
			}
		}

		protected override void OnOwnerChanged(Node oldOwner)
		{
			base.OnOwnerChanged(oldOwner);
			// Clean up
			if (oldOwner != null && Owner == null) {
				var emitter = oldOwner as ParticleEmitter;
				emitter.UseCustomSeed = false;
				registredEmitters.Remove(emitter);
				return;
			}
			if (Toolbox.IsNullOrWhiteSpace(Tag))
				return;
			ApplySeed();
		}

		public override void Dispose()
		{
			// Clean up
			if (Owner != null) {
				var emitter = Owner as ParticleEmitter;
				emitter.UseCustomSeed = false;
				registredEmitters.Remove(emitter);
			}
			base.Dispose();
		}
	}
}

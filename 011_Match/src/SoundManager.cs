using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
	/// <summary>
	/// Plays the game's sounds, music, jingles and voice-overs by name from the audio folders. One music plays at a
	/// time; a sound with an id doesn't start again while one with that id still plays.
	/// </summary>
	public class SoundManager
	{
		public static readonly SoundManager Instance = new SoundManager();

		static readonly List<(string Path, Sound Sound)> playing = new List<(string, Sound)>();
		readonly Stack<string> musicStack = new Stack<string>();
		readonly Dictionary<string, Sound> byId = new Dictionary<string, Sound>();
		Sound music;

		/// <summary>The name of the music that plays, or null.</summary>
		public string Music { get; private set; }

		public static void Initialize() => AudioSystem.Active = true;

		public static string GetVoiceLocation() => "Audio/Voice/";

		public static IEnumerable<IAudioChannel> GetAllPlayingSounds()
		{
			playing.RemoveAll(p => p.Sound.IsStopped);
			return playing.Select(p => p.Sound.Channel).ToList();
		}

		public static void StopAllSounds(string name)
		{
			foreach (var p in playing.Where(p => p.Path.EndsWith("/" + name)).ToList()) {
				p.Sound.Stop();
			}
		}

		static Sound Play(string path, AudioChannelGroup group, bool looping = false, float priority = 0.5f, float fadeinTime = 0,
			bool paused = false, float volume = 1, float pan = 0, float pitch = 1)
		{
			var sound = AudioSystem.Play(path, group, looping, priority, fadeinTime, paused, volume, pan, pitch);
			playing.Add((path, sound));
			return sound;
		}

		public Sound PlaySound(string name, string id = null, float fadeIn = 0, int priority = 50, float volume = 1, float minPitch = 1,
			float maxPitch = 1, bool loop = false, int repeatCount = 0)
		{
			if (id != null && byId.TryGetValue(id, out var current) && !current.IsStopped) {
				return current;
			}
			Sound PlayOnce()
			{
				var played = Play("Audio/Sounds/" + name, AudioChannelGroup.Effects, loop, priority / 100f,
					fadeIn, volume: volume, pitch: Mathf.Lerp(Mathf.RandomFloat(), minPitch, maxPitch));
				if (id != null) {
					byId[id] = played;
				}
				return played;
			}
			var sound = PlayOnce();
			if (repeatCount > 0 && !loop) {
				The.World.Tasks.Add(RepeatTask(sound, repeatCount, PlayOnce));
			}
			return sound;
		}

		/// <summary>Plays the sound again each time the last play ends, repeatCount times.</summary>
		static IEnumerator<object> RepeatTask(Sound sound, int repeatCount, System.Func<Sound> playOnce)
		{
			for (var i = 0; i < repeatCount; i++) {
				while (!sound.IsStopped) {
					yield return null;
				}
				sound = playOnce();
			}
		}

		static IEnumerator<object> ResumeTask(Sound sound, float delay, float fadeIn)
		{
			yield return delay;
			sound.Resume(fadeIn);
		}

		public Sound PlayJingle(string name) => Play("Audio/Jingles/" + name, AudioChannelGroup.Music);

		public Sound PlayVoice(string name, bool looping = false, float priority = 2, float fadeinTime = 0, bool paused = false,
			float volume = 1, float pan = 0, float pitch = 1) =>
			Play(GetVoiceLocation() + name, AudioChannelGroup.Voice, looping, priority, fadeinTime, paused, volume, pan, pitch);

		/// <summary>Replaces the music; a null name plays the current music again. With a delay the new music starts paused and plays when the delay has passed.</summary>
		public Sound PlayMusic(string name, bool loop = true, float fadeIn = 0, float delay = 0)
		{
			name ??= Music;
			if (name == null) {
				return null;
			}
			StopMusic(fadeIn);
			Music = name;
			music = Play("Audio/Music/" + name, AudioChannelGroup.Music, loop, fadeinTime: fadeIn, paused: delay > 0);
			if (delay > 0) {
				The.World.Tasks.Add(ResumeTask(music, delay, fadeIn));
			}
			return music;
		}

		/// <summary>Returns the name of the music it stopped, or null when none was playing.</summary>
		public string StopMusic(float fadeOut = 0.5f)
		{
			var stopped = music != null ? Music : null;
			music?.Stop(fadeOut);
			music = null;
			return stopped;
		}

		public void StopAmbient()
		{
			foreach (var p in playing.Where(p => p.Path.StartsWith("Audio/Ambient/")).ToList()) {
				p.Sound.Stop();
			}
		}

		public void PushMusic() => musicStack.Push(Music);

		public void PopMusic()
		{
			if (musicStack.Count > 0) {
				PlayMusic(musicStack.Pop());
			}
		}
	}
}

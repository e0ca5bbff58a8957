/*
 * Pairs a per-frame action with the keys that describe it, for listing in the cheat overlay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lime;
using Match.Testing;
using RainbowDash;

namespace Match
{
	public class KeyBoundCheat
	{
		public readonly List<Key> Keys;
		public readonly string Description;
		public readonly Action<float> Action;

		public KeyBoundCheat(string description, Action<float> action, params Key[] keys)
		{
			Description = description;
			Action = action;
			Keys = keys.ToList();
		}

		public void Invoke(float delta)
		{
			Action?.Invoke(delta);
		}

		/// <summary>
		/// Keys are joined with " + " and the last is followed by " - ": keys Control and A with
		/// description X give "Control + A - X". With no keys only the description is left.
		/// </summary>
		public override string ToString()
		{
			var builder = new StringBuilder();

			for (int i = 0; i < Keys.Count; i++) {
				builder.Append(i < Keys.Count - 1 ? $"{Keys[i]} + " : $"{Keys[i]} - ");
			}

			builder.Append(Description);
			return builder.ToString();
		}
	}
}

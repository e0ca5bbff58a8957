/*
 * Builds a KeyBoundCheat whose action is wrapped in key checks: each condition is called with its
 * key in the order added, and the action runs only when all pass and the focused widget is not a
 * text input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
	public class KeyBoundCheatBuilder
	{
		private string description;
		private List<(Func<Key, bool> keysCondition, Key key)> keysConditions;
		private List<Key> keysDescription;

		public KeyBoundCheatBuilder(string description)
		{
			this.description = description;
			keysConditions = new List<(Func<Key, bool>, Key)>();
			keysDescription = new List<Key>();
		}

		public KeyBoundCheatBuilder AddKeyCondition(
			Func<Key, bool> keysCondition,
			Key key,
			bool addKeyToDescription = true)
		{
			keysConditions.Add((keysCondition, key));
			// Keys added with addKeyToDescription false are still checked but not shown; shown
			// keys are unique and sorted by Code at build time.
			if (addKeyToDescription && !keysDescription.Contains(key)) {
				keysDescription.Add(key);
			}

			return this;
		}

		private Key[] GetSortedKeysDescription() =>
			keysDescription.Distinct().OrderBy(key => key.Code).ToArray();
		

		public KeyBoundCheat Build(Action<float> action) => new KeyBoundCheat(
			description,
			delta =>
		{
			foreach (var (keyCondition, key) in keysConditions) {
				if (!keyCondition(key)) {
					return;
				}
			}

			if (Widget.Focused is IText)
			{
				return;
			}

			action(delta);
		}, GetSortedKeysDescription());
	}
}

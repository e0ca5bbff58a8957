// Stand-in for engine members the game's event dialogs call (namespace Lime): layout refresh, animation at a speed, list helpers, first touch.
using System;
using System.Collections.Generic;

namespace Lime
{
	public partial class Widget
	{
		// No layout pass here.
		public void RefreshLayout() { }
	}

	public partial class Node
	{
		public bool TryRunAnimation(string markerId, float speed)
		{
			AnimationSpeed = speed;
			return TryRunAnimation(markerId);
		}
	}

	public partial class NodeList
	{
		// Trades the places of two children; their parent stays the same.
		public void Swap(int index1, int index2)
		{
			var items = (List<Node>)Items;
			(items[index1], items[index2]) = (items[index2], items[index1]);
		}
	}

	public partial class WindowInput
	{
		public bool WasTouchBegan() => WasTouchBegan(0);
	}

	public static partial class Mathf
	{
		public static T RandomOf<T>(this Random random, params T[] items) => items[random.Next(items.Length)];
	}
}

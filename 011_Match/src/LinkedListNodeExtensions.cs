/*
 * Extension methods on linked list nodes: one searches forward from a node for the first value
 * that matches a predicate, and two lazily walk the nodes before or after a node.
 */
using System;
using System.Collections.Generic;

namespace Match
{
	public static class LinkedListNodeExtensions
	{
		/// <summary>
		/// Tests the starting node itself first; returns null for a null predicate or when no node
		/// matches.
		/// </summary>
		public static LinkedListNode<T> FindFirstNode<T>(this LinkedListNode<T> node, Func<T, bool> predicate)
		{
			if (predicate == null)
			{
				return null;
			}

			while (node != null)
			{
				if (predicate(node.Value))
				{
					return node;
				}

				node = node.Next;
			}

			return null;
		}

		/// <summary>
		/// The starting node is excluded, and a null node yields an empty sequence.
		/// </summary>
		public static IEnumerable<LinkedListNode<T>> EnumeratePrevious<T>(this LinkedListNode<T> node)
		{
			node = node?.Previous;

			while (node != null)
			{
				yield return node;
				node = node.Previous;
			}
		}

		public static IEnumerable<LinkedListNode<T>> EnumerateNext<T>(this LinkedListNode<T> node)
		{
			node = node?.Next;

			while (node != null)
			{
				yield return node;
				node = node.Next;
			}
		}
	}
}

/*
 * Wraps an array so that a using block disposes every item that implements IDisposable.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Match
{
	/// <summary>An array whose disposable items a using block disposes.</summary>
	public sealed class DisposableArray<T> : IEnumerable<T>, IDisposable
	{
		public DisposableArray(T[] items)
		{
			Enumerable = items;
		}

		public IReadOnlyList<T> Enumerable { get; }

		public void Dispose()
		{
			// The as cast passes over items that are not IDisposable, including null items.
			foreach (var item in Enumerable) {
				(item as IDisposable)?.Dispose();
			}
		}

		public IEnumerator<T> GetEnumerator() => Enumerable.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}

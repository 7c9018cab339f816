using System;
using System.Collections;
using System.Collections.Generic;

namespace ConvexHull.Singletons {
	/// <summary>
	/// A read-only view of an array; the default value is empty.
	/// </summary>
	public readonly struct ReadOnlyArray<T> : IReadOnlyList<T> {
		readonly T[] m_array;

		public ReadOnlyArray(T[] _array) => m_array = _array;

		public int Count => m_array?.Length ?? 0;

		public T this[int _index] => m_array[_index];

		public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)(m_array ?? Array.Empty<T>())).GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}

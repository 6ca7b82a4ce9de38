/// <summary>
/// A min-heap in a fixed array, ordered by CompareTo, where each item keeps its own slot in
/// HeapIndex so Contains and UpdateItem need no search. Add sifts a new item up from the end;
/// RemoveFirst moves the last item to the root and sifts it down. UpdateItem only sifts up, so it
/// suits a key that has dropped. Contains needs a slot below count that holds that item, so a
/// HeapIndex left from an earlier heap gives false.
/// </summary>
public class Heap<T> where T : IHeapItem<T> {
		private T[] items;
		private int count;

		public Heap (int maxSize)
		{
			items = new T[maxSize];
		}

		public int Count {
			get { return count; }
		}

		public void Add (T item)
		{
			item.HeapIndex = count;
			items [count++] = item;
			SortUp (item);
		}

		public T RemoveFirst ()
		{
			T first = items [0];
			items [0] = items [--count];
			items [0].HeapIndex = 0;
			SortDown (items [0]);
			return first;
		}

		public void UpdateItem (T item)
		{
			SortUp (item);
		}

		public bool Contains (T item)
		{
			return item.HeapIndex < count && Equals (items [item.HeapIndex], item);
		}

		private void SortUp (T item)
		{
			while (item.HeapIndex > 0 && item.CompareTo (items [(item.HeapIndex - 1) / 2]) < 0) {
				Swap (item, items [(item.HeapIndex - 1) / 2]);
			}
		}

		private void SortDown (T item)
		{
			while (true) {
				int child = item.HeapIndex * 2 + 1;
				if (child >= count) {
					return;
				}
				if (child + 1 < count && items [child + 1].CompareTo (items [child]) < 0) {
					child++;
				}
				if (items [child].CompareTo (item) >= 0) {
					return;
				}
				Swap (item, items [child]);
			}
		}

		private void Swap (T a, T b)
		{
			items [a.HeapIndex] = b;
			items [b.HeapIndex] = a;
			int index = a.HeapIndex;
			a.HeapIndex = b.HeapIndex;
			b.HeapIndex = index;
		}
}

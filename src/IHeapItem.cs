/*
 * Contract for items kept in a heap, each storing its current heap position.
 */
using System;

public interface IHeapItem<T> : IComparable<T>
{
    int HeapIndex
    {
        get;
        set;
    }
}

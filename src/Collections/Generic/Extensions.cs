/*
 * Resizes a List<T> in place to an exact count, padding the end with default(T) or cutting items
 * off the end.
 */
using System;
using System.Collections.Generic;

namespace Common.Collections.Generic
{
    public static class Extensions
    {
        public static void SetLength<T>(this List<T> list, int size)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }
            if (size < 0)
            {
                throw new ArgumentOutOfRangeException("size");
            }
            int count = list.Count;
            if (count < size)
            {
                int capacity = list.Capacity;
                if (capacity < size)
                {
                    // Reserves capacity once before the add loop; e.g. capacity 8 and size 10 give
                    // max(10, 8 + 4) = 12.
                    list.Capacity = Math.Max(size, capacity + (capacity / 2));
                }
                while (count < size)
                {
                    list.Add(default(T));
                    count++;
                }
            }
            else
            {
                // Also reached when the count already equals size, where it removes zero items.
                list.RemoveRange(size, list.Count - size);
            }
        }
    }
}

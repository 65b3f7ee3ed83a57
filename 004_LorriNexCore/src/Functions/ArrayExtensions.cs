/*
 * Provides two collection helpers. One calls an action for every index of an array of any rank,
 * stepping through the indices with ArrayTraverse; the other cuts a sequence into fixed-size
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorriNex.Core.Functions;

public static class ArrayExtensions
{
    public static void ForEach(this Array array, Action<Array, int[]> action)
    {
        // An empty array gets no calls; otherwise the first call receives all-zero indices.
        if (array.LongLength == 0)
        {
            return;
        }

        var walker = new ArrayTraverse(array);
        // The same Position array is passed on every call and then changed in place, so an action
        // that keeps the indices must copy them.
        do action(array, walker.Position);
        while (walker.Step());
    }

    public static List<List<T>> ChunkBy<T>(this IEnumerable<T> source, int chunkSize)
    {
        return source
            .Select((x, i) => new { Index = i, Value = x })
            .GroupBy(x => x.Index / chunkSize)
            .Select(x => x.Select(v => v.Value).ToList())
            .ToList();
    }
}

internal class ArrayTraverse
{
    private readonly int[] maxLengths;
    public int[] Position;

    public ArrayTraverse(Array array)
    {
        maxLengths = new int[array.Rank];
        for (var i = 0; i < array.Rank; ++i)
        {
            // Stores the highest valid index for each dimension.
            maxLengths[i] = array.GetLength(i) - 1;
        }

        Position = new int[array.Rank];
    }

    /// <summary>
    /// Advances like an odometer with the first dimension fastest. For a 2×3 array the positions
    /// run [0,0], [1,0], [0,1], [1,1], [0,2], [1,2], and the call after the last returns false.
    /// </summary>
    public bool Step()
    {
        for (var i = 0; i < Position.Length; ++i)
        {
            if (Position[i] < maxLengths[i])
            {
                Position[i]++;
                for (var j = 0; j < i; j++)
                {
                    Position[j] = 0;
                }

                return true;
            }
        }

        return false;
    }
}

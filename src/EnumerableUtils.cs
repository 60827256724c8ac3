using System.Collections.Generic;

namespace Renraro.EnumerableUtils
{
    /// <summary>
    /// Extensions for sequences.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Splits the sequence into arrays of at most size elements, in order.
        /// </summary>
        public static IEnumerable<T[]> Chunk<T>(this IEnumerable<T> source, int size)
        {
            var chunk = new List<T>(size);
            foreach (T item in source)
            {
                chunk.Add(item);
                if (chunk.Count == size)
                {
                    yield return chunk.ToArray();
                    chunk.Clear();
                }
            }
            if (chunk.Count > 0)
            {
                yield return chunk.ToArray();
            }
        }
    }
}

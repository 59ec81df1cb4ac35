/*
 * Wraps System.Random to draw numbers within ranges and to pick elements from sequences, either
 * uniformly or by float weight, with or without repeats. The unseeded methods share one static
 * generator seeded from the current time. The seeded overloads build a fresh generator on each
 * call, so equal seeds give equal results. The Select and SelectInDuplicate methods return default
 * or an empty sequence for null or empty input instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Script.Core
{
    public class MyRandom
    {
        /// <summary>
        /// One generator is shared by every unseeded overload and by Select, SelectInDuplicate and
        /// Shuffle.
        /// </summary>
        static readonly Random RandomSource = new Random(DateTime.Now.GetHashCode());
        public static int Range(int min, int max)
        {
            // The upper bound is exclusive, so Range(1, 6) yields 1 to 5.
            return RandomSource.Next(min, max);
        }
        public static float Range(float min, float max)
        {
            // Scales [0,1) onto [min,max), subtracting in double precision. For example, min 2,
            // max 4 and a draw of 0.25 give 2.5.
            double val = RandomSource.NextDouble() * ((double)max - min) + min;
            return (float)val;
        }
        public static int Range(int seed, int min, int max)
        {
            // A new generator per call means the same seed always returns the same value for the
            // same bounds.
            Random rand = new Random(seed);
            return rand.Next(min, max);
        }
        public static float Range(int seed, float min, float max)
        {
            Random rand = new Random(seed);
            double val = rand.NextDouble() * ((double)max - min) + min;
            return (float)val;
        }
        public static T Select<T>(IEnumerable<T> entries)
        {
            if (entries == null)
            {
                return default(T);
            }
            // Each Count() call enumerates the sequence again.
            if (entries.Count() == 0)
            {
                return default(T);
            }
            if (entries.Count() == 1)
            {
                return entries.First();
            }
            int index = RandomSource.Next(0, entries.Count());
            return entries.ElementAt(index);
        }
        public static IEnumerable<T> Select<T>(IEnumerable<T> entries, int count)
        {
            if (entries == null)
            {
                return Enumerable.Empty<T>();
            }
            if (count <= 0)
            {
                return Enumerable.Empty<T>();
            }
            if (entries.Count() == 0)
            {
                return Enumerable.Empty<T>();
            }
            // When count matches the size, the whole sequence is shuffled. A larger count makes
            // Take return every element.
            if (entries.Count() == count)
            {
                return Shuffle(entries);
            }
            // OrderBy is deferred, so the random keys are drawn on enumeration, and each
            // enumeration gives a new order.
            return entries.OrderBy(t => RandomSource.Next()).Take(count);
        }
        public static T Select<T>(IEnumerable<KeyValuePair<T, float>> entries)
        {
            if (entries == null)
            {
                return default(T);
            }
            if (entries.Count() == 0)
            {
                return default(T);
            }
            if (entries.Count() == 1)
            {
                return entries.First().Key;
            }
            var array = entries.ToArray();
            var sum = array.Sum(t => t.Value);
            float accum = 0;
            float point = Range(0f, 1f);
            // Walks the cumulative weight fractions and picks the first element whose fraction
            // reaches the point. For example, with weights a=1 and b=3 (sum 4) and a point of 0.3,
            // a reaches only 0.25 and b reaches 1.0, so b is chosen.
            return array.First(t => (accum += t.Value) / sum >= point).Key;
        }
        /// <summary>
        /// this method allows duplicate result
        /// </summary>
        public static IEnumerable<T> SelectInDuplicate<T>(IEnumerable<T> entries, int count)
        {
            if (entries == null)
            {
                return Enumerable.Empty<T>();
            }
            if (count <= 0)
            {
                return Enumerable.Empty<T>();
            }
            if (entries.Count() == 0)
            {
                return Enumerable.Empty<T>();
            }
            var array = entries.ToArray();
            var list = new List<T>();
            for (var i = 0; i < count; i++)
            {
                // Each draw is independent, so the same element can appear more than once.
                int index = RandomSource.Next(0, entries.Count());
                list.Add(array[index]);
            }
            return list;
        }
        /// <summary>
        /// this method allows duplicate result
        /// </summary>
        public static IEnumerable<T> SelectInDuplicate<T>(IEnumerable<KeyValuePair<T, float>> entries, int count)
        {
            if (entries == null)
            {
                return Enumerable.Empty<T>();
            }
            if (count <= 0)
            {
                return Enumerable.Empty<T>();
            }
            if (entries.Count() == 0)
            {
                return Enumerable.Empty<T>();
            }
            var array = entries.ToArray();
            var sum = array.Sum(t => t.Value);
            var list = new List<T>();
            for (var i = 0; i < count; i++)
            {
                // accum is captured by the lambda and must restart at zero for every draw.
                float accum = 0;
                float point = Range(0f, 1f);
                var pair = array.First(t => (accum += t.Value) / sum >= point);
                list.Add(pair.Key);
            }
            return list;
        }
        public static IEnumerable<T> Shuffle<T>(IEnumerable<T> entries)
        {
            if (entries.Count() == 0)
            {
                return Enumerable.Empty<T>();
            }
            if (entries.Count() == 1)
            {
                return entries;
            }
            // The order is lazy, like in Select, and is re-randomized on every enumeration.
            return entries.OrderBy(t => RandomSource.Next());
        }
    }
}

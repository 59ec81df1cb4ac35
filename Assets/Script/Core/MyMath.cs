/*
 * Clamps a comparable value into a range, returning min when it is below and max when it is above.
 */
using System;

namespace Assets.Script.Core
{
    public static class MyMath
    {
        public static T Clamp<T>(T val, T min, T max) where T : IComparable<T>
        {
            if (val.CompareTo(min) < 0)
            {
                return min;
            }
            if (val.CompareTo(max) > 0)
            {
                return max;
            }
            return val;
        }
    }
}
